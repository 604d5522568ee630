using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class EVENT_DATA_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("user-info")]
        public CREDENTIALS_TYPE userinfo;
        
        /// <remarks/>
        [XmlElementAttribute("device-info")]
        public DEVICE_INFO_TYPE deviceinfo;
        
        /// <remarks/>
        public OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE details;
    }
}
