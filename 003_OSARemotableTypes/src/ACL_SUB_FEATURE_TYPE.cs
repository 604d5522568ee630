using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class ACL_SUB_FEATURE_TYPE {
        
        /// <remarks/>
        [XmlArrayItemAttribute("detail", IsNullable = false)]
        public OSARemotableTypes.ACL_DETAIL_TYPE[] details;
        
        /// <remarks/>
        [XmlAttributeAttribute("sys-name")]
        public string sysname;
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool allow;
    }
}
