using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class MFP_JOB_ID_TYPE {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("JobId", typeof(OSA_JOB_ID_TYPE))]
        [System.Xml.Serialization.XmlElementAttribute("session-id", typeof(string))]
        public object Item;
    }
}
