using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class LIMIT_TYPE {
        
        /// <remarks/>
        [XmlAttributeAttribute("sys-name")]
        public string sysname;
        
        /// <remarks/>
        [XmlTextAttribute(DataType="nonNegativeInteger")]
        public string Value;
    }
}
