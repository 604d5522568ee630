using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class MFP_EXTENSIONS_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("logout-mode")]
        public string logoutmode;
        
        /// <remarks/>
		[XmlElementAttribute("auth-extension")]
		public OSARemotableTypes.AUTH_EXTENSION_TYPE[] authextension;
	}
}
