using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class LIMITS_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("property")]
        public OSARemotableTypes.PROPERTY_LIMIT_TYPE[] property;
        
        /// <remarks/>
        [XmlAttributeAttribute("sys-name")]
        public string sysname;
    }
}
