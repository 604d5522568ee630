using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class AUTH_EXTENSION_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("data-type")]
        public string datatype;
        
        /// <remarks/>
		[XmlElementAttribute("extension-info")]
		public OSARemotableTypes.AUTH_EXTENSION_INFO_ABSTRACT_TYPE extensioninfo;
        
        /// <remarks/>
        [XmlArrayItemAttribute("property", IsNullable = false)]
        public OSARemotableTypes.PROPERTY_TYPE[] metadata;
	}
}
