using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_SYSTEM_ERROR_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        
        /// <remarks/>
        [XmlArrayItemAttribute("error", IsNullable = false)]
        public OSARemotableTypes.ERROR_TYPE[] errorList;
    }
}
