using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_HKEY_PRESSED_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("key-id")]
        public OSARemotableTypes.E_MFP_KEY_ID_TYPE keyid;
    }
}
