using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class JOB_RESULTS_COPY_TYPE : OSARemotableTypes.JOB_RESULTS_BASE_TYPE{
        
        /// <remarks/>
        public OSARemotableTypes.RESOURCE_LIST_COPY_TYPE resources;
    }
}
