using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_JOB_COMPLETED_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        /// <remarks/>
        [XmlArrayAttribute("inserted-elements")]
        [XmlArrayItemAttribute("property", IsNullable = false)]
        public OSARemotableTypes.INSERTED_ELEMENT_TYPE[] insertedelements;
        
        /// <remarks/>
        public OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE JobResults;
    }
}
