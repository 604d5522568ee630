using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class LIMITS_DOC_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("limits")]
        public OSARemotableTypes.LIMITS_TYPE[] limits;
        
        /// <remarks/>
        [XmlElementAttribute("action-for-suspended-job")]
        public string actionforsuspendedjob;
    }
}
