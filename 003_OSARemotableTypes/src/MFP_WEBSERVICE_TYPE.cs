using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class MFP_WEBSERVICE_TYPE {
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public string name;
        
        /// <remarks/>
        [XmlAttributeAttribute(DataType="positiveInteger")]
        public string port;

		/// <remarks/>
		[XmlTextAttribute()]
		public string Value;
	}
}
