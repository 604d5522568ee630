using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class PROPERTY_LIMIT_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("limit")]
        public OSARemotableTypes.LIMIT_TYPE[] limit;
        
        /// <remarks/>
        [XmlAttributeAttribute("sys-name")]
        public string sysname;
    }
}
