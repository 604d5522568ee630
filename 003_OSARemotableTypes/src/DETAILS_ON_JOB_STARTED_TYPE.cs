using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_JOB_STARTED_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("mfp-job-id")]
        public MFP_JOB_ID_TYPE mfpjobid;
        
        /// <remarks/>
        [XmlElementAttribute("job-mode")]
        public OSARemotableTypes.JOB_MODE_TYPE jobmode;
    }
}
