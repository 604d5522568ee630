using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_MODE_EXITED_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        
    }
}
