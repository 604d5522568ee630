using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class AUTH_EXTENSION_INFO_SSFC_TYPE : OSARemotableTypes.AUTH_EXTENSION_INFO_ABSTRACT_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("system-code-1")]
        public string systemcode1;
        
        /// <remarks/>
        [XmlElementAttribute("system-code-2")]
        public string systemcode2;
        
        /// <remarks/>
        [XmlElementAttribute("system-code-3")]
        public string systemcode3;
        
        /// <remarks/>
        [XmlElementAttribute("system-code-4")]
        public string systemcode4;
        
        /// <remarks/>
        [XmlElementAttribute("system-code-5")]
        public string systemcode5;
    }
}
