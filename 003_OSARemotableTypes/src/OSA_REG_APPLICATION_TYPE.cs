using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class OSA_REG_APPLICATION_TYPE {
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public string key;
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public string name;
    }
}
