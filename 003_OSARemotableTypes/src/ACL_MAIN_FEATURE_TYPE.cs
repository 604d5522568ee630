using System;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    /// <remarks/>
    [Serializable]
    [XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class ACL_MAIN_FEATURE_TYPE {
        
		/// <remarks/>
		[XmlArrayAttribute("setting-constraints")]
        [XmlArrayItemAttribute("property", IsNullable = false)]
        public OSARemotableTypes.ACL_PROPERTY_TYPE[] settingconstraints;

        /// <remarks/>
        [XmlElementAttribute("sub-feature")]
        public OSARemotableTypes.ACL_SUB_FEATURE_TYPE[] subfeature;

		/// <remarks/>
		[XmlAttributeAttribute("sys-name")]
        public string sysname;
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool allow;
    }
}
