/*
 * Lists the WSDL build numbers that an XML document may name, bound to the same schema namespace
 * as the other enums.
 */
namespace OSARemotableTypes
{
	using System;
	using System.Web.Services;

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-sc-jp:mfp:osa-1-1")]
    public enum WSDL_BUILD_NUMBER_TYPE {
        
        [System.Xml.Serialization.XmlEnumAttribute("1.0.0.19")]
        Item10019,
        
        [System.Xml.Serialization.XmlEnumAttribute("1.0.0.20")]
        Item10020,
        
        [System.Xml.Serialization.XmlEnumAttribute("1.0.0.21")]
        Item10021,
        
        [System.Xml.Serialization.XmlEnumAttribute("1.0.0.22")]
        Item10022,
        
        [System.Xml.Serialization.XmlEnumAttribute("1.0.0.23")]
        Item10023,
        
        [System.Xml.Serialization.XmlEnumAttribute("1.0.0.24")]
        Item10024,
    }
}
