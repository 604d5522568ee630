using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class ACL_DOC_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("user-info")]
        public OSARemotableTypes.CREDENTIALS_BASE_TYPE userinfo;
        
        /// <remarks/>
        [XmlElementAttribute("mfp-feature")]
        public ACL_MAIN_FEATURE_TYPE[] mfpfeature;
    }
}
