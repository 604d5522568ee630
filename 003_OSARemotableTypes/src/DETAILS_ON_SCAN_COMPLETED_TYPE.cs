using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_SCAN_COMPLETED_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        
        /// <remarks/>
        [XmlElementAttribute("mfp-job-id")]
        public OSARemotableTypes.MFP_JOB_ID_TYPE mfpjobid;
        
        /// <remarks/>
        [XmlElementAttribute("page-count")]
        public string PageCount;
		
		/// <remarks/>
		[XmlElementAttribute("original-source")]
		public string originalsource;
	}
}
