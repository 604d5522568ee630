using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class COUNTER_TYPE {
        
        /// <remarks/>
        [XmlAttributeAttribute("sys-name")]
        public string sysname;
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public OSARemotableTypes.E_POS_MARK_TYPE at;
		
		/// <remarks/>
		[XmlIgnoreAttribute()]
		public bool atSpecified;

		/// <remarks/>
		[XmlTextAttribute(DataType="nonNegativeInteger")]
        public string Value;
    }
}
