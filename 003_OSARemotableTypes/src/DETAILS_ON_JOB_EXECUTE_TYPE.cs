using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class DETAILS_ON_JOB_EXECUTE_TYPE : DETAILS_ON_OSAJOB_TYPE {
        
	}
}
