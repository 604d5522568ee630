using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JOB_RESULTS_COPY_TYPE))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JOB_RESULTS_SCAN_TYPE))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JOB_RESULTS_PRINT_TYPE))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JOB_RESULTS_DOCFILING_TYPE))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JOB_RESULTS_BASE_TYPE))]
    public abstract class JOB_RESULTS_ABSTRACT_TYPE {
        
    }
}
