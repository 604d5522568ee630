using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class ACCESS_POINT_TYPE {
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public OSARemotableTypes.E_ADDRESSPOINT_TYPE URLType;
        
        /// <remarks/>
        [XmlTextAttribute()]
        public string Value;
    }
}
