using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class INSERTED_ELEMENT_TYPE {
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public string name;
        
        /// <remarks/>
        [XmlTextAttribute()]
        public string Value;
    }
}
