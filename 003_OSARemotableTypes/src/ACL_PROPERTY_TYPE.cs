using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class ACL_PROPERTY_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("setting")]
        public OSARemotableTypes.ACL_SETTING_TYPE[] setting;
        
        /// <remarks/>
        [XmlAttributeAttribute("sys-name")]
        public string sysname;
    }
}
