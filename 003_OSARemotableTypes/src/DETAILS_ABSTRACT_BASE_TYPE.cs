using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [XmlIncludeAttribute(typeof(DETAILS_ON_OSAJOB_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_MODE_EXITED_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_CREATE_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_EXECUTE_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_CANCEL_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_CLOSE_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_COMPLETED_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_USER_LOGOUT_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_HKEY_PRESSED_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_SCAN_COMPLETED_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_JOB_STARTED_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_SYSTEM_ERROR_TYPE))]
    [XmlIncludeAttribute(typeof(DETAILS_ON_FILE_TRANSFERRED_TYPE))]
    public abstract class DETAILS_ABSTRACT_BASE_TYPE {
        
    }
}
