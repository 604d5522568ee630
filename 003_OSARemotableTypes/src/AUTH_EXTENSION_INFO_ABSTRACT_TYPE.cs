using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AUTH_EXTENSION_INFO_SSFC_TYPE))]
    public abstract class AUTH_EXTENSION_INFO_ABSTRACT_TYPE {
        
    }
}
