using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_FILE_TRANSFERRED_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("mfp-job-id")]
        public OSARemotableTypes.MFP_JOB_ID_TYPE mfpjobid;
        
        /// <remarks/>
        public string filename;
        
        /// <remarks/>
        [XmlElementAttribute("page-count", DataType="nonNegativeInteger")]
        public string pagecount;
        
        /// <remarks/>
        public bool result;
    }
}
