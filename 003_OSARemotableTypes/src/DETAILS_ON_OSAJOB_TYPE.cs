using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_CREATE_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_CLOSE_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_EXECUTE_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_CANCEL_TYPE))]
    public class DETAILS_ON_OSAJOB_TYPE : OSARemotableTypes.DETAILS_ABSTRACT_BASE_TYPE {
        
		/// <remarks/>
		public OSA_JOB_ID_TYPE JobId;

	}
}
