using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
   /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_USER_LOGOUT_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        
        /// <remarks/>
        public E_LOGOUT_CAUSE_TYPE cause;
        
        /// <remarks/>
        [XmlElementAttribute("last-screen")]
        public SCREEN_INFO_TYPE lastscreen;
    }
}
