using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [XmlIncludeAttribute(typeof(JOB_RESULTS_PRINT_TYPE))]
    [XmlIncludeAttribute(typeof(JOB_RESULTS_DOCFILING_TYPE))]
    [XmlIncludeAttribute(typeof(JOB_RESULTS_COPY_TYPE))]
    [XmlIncludeAttribute(typeof(JOB_RESULTS_SCAN_TYPE))]

    public class JOB_RESULTS_BASE_TYPE : OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE { 
        
        /// <remarks/>
        [XmlElementAttribute("mfp-job-id")]
        public OSARemotableTypes.MFP_JOB_ID_TYPE mfpjobid;
        
        /// <remarks/>
        [XmlElementAttribute("job-mode")]
        public OSARemotableTypes.JOB_MODE_TYPE jobmode;
        
        /// <remarks/>
        [XmlElementAttribute("job-status")]
        public JOB_STATUS_TYPE jobstatus;
        
        /// <remarks/>
        [XmlElementAttribute("timestamp")]
        public TDSTAMP_TYPE[] timestamp;
        
        /// <remarks/>
        [XmlElementAttribute("user-info")]
        public CREDENTIALS_BASE_TYPE userinfo;
        
        /// <remarks/>
        [XmlElementAttribute("device-info")]
        public DEVICE_INFO_TYPE deviceinfo;
        
        /// <remarks/>
        [XmlArrayItemAttribute("property", IsNullable = false)]
        public PROPERTY_SET_TYPE[] properties;
    }
}
