using System;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Xml.Schema;


namespace OSARemotableTypes
{
	/// <summary>
	/// class declaration for USERINFO_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class USERINFO_TYPE
	{
		/// <summary>
		/// declaration for attribute metadata
		/// </summary>
		[XmlArrayItemAttribute("property", IsNullable = false)]
		public PROPERTY_TYPE[] metadata;
	}
	
	
	/// <summary>
	/// class declaration for PROPERTY_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class PROPERTY_TYPE
	{
		/// <summary>
		/// declaration for attribute sysname
		/// </summary>
		[XmlAttributeAttribute("sys-name")]
		public string sysname;
		/// <summary>
		/// declaration for attribute Value
		/// </summary>
		[XmlTextAttribute()]
		public string Value;
	}

	
	/// <summary>
	/// class declaration for GETLOGINUSER_ARG_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class GETLOGINUSER_ARG_TYPE
	{
		
		/// <summary>
		/// With no XmlElement attribute, the XML element name is the field name "UISessionId" as
		/// written.
		/// </summary>
		public string UISessionId;
	}


	/// <summary>
	/// class declaration for GETUSERINFO_ARG_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class GETUSERINFO_ARG_TYPE
	{
		
		/// <summary>
		/// "user-info" carries a full CREDENTIALS_TYPE, so the account id and any opaque password
		/// element go along with the device info.
		/// </summary>
		[XmlElementAttribute("user-info")]
		public CREDENTIALS_TYPE userinfo;
		/// <summary>
		/// declaration for attribute deviceinfo
		/// </summary>
		[XmlElementAttribute("device-info")]
		public DEVICE_INFO_TYPE deviceinfo;
	}
	
	/// <summary>
	/// class declaration for DEVICE_SETTING_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class DEVICE_SETTING_TYPE
	{
		/// <summary>
		/// declaration for attribute osainfo
		/// </summary>
		[XmlArrayAttribute("osa-info")]
		[XmlArrayItemAttribute("property", IsNullable = false)]
		public PROPERTY_TYPE[] osainfo;
		/// <summary>
		/// declaration for attribute systemsetting
		/// </summary>
		[XmlElementAttribute("system-setting")]
		public SYSTEM_SETTING_TYPE systemsetting;

	}
	
	/// <summary>
	/// class declaration for SYSTEM_SETTING_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class SYSTEM_SETTING_TYPE
	{
		/// <summary>
		/// declaration for attribute autoclearsetting
		/// </summary>
		[XmlElementAttribute("auto-clear-setting")]
		public string autoclearsetting;
		/// <summary>
		/// declaration for attribute usbdevicedriver
		/// </summary>
		[XmlElementAttribute("usb-device-driver")]
		public USB_DEVICE_DRIVER_TYPE usbdevicedriver;
		/// <summary>
		/// declaration for attribute security
		/// </summary>
		public SECURITY_TYPE security;
	}
	
	
	/// <summary>
	/// class declaration for USB_DEVICE_DRIVER_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class USB_DEVICE_DRIVER_TYPE
	{

		/// <summary>
		/// Unlike the other fields of this type, this one has no attribute, so its element name is
		/// "encryption" exactly as the field name.
		/// </summary>
		public string encryption;
		/// <summary>
		/// declaration for attribute drivertype
		/// </summary>
		[XmlArrayAttribute("driver-type")]
		[XmlArrayItemAttribute("property", IsNullable = false)]
		public PROPERTY_TYPE[] drivertype;
	}
	
	
	/// <summary>
	/// class declaration for SECURITY_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class SECURITY_TYPE
	{
		/// <summary>
		/// declaration for attribute port
		/// </summary>
		public PORT_TYPE port;
		/// <summary>
		/// declaration for attribute ssl
		/// </summary>
		public SSL_TYPE ssl;
	}
	/// <summary>
	/// class declaration for PORT_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class PORT_TYPE
	{
		/// <summary>
		/// declaration for attribute server
		/// </summary>
		[XmlArrayItemAttribute("property", IsNullable = false)]
		public PROPERTY_TYPE[] server;
		/// <summary>
		/// declaration for attribute client
		/// </summary>
		[XmlArrayItemAttribute("property", IsNullable = false)]
		public PROPERTY_TYPE[] client;
	}
	
	
	/// <summary>
	/// class declaration for SSL_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class SSL_TYPE
	{
		/// <summary>
		/// declaration for attribute encryptionlevel
		/// </summary>
		[XmlElementAttribute("encryption-level")]
		public string encryptionlevel;
	}

	
	/// <summary>
	/// class declaration for CONFIGURATION_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class CONFIGURATION_TYPE
	{
		/// <summary>
		/// declaration for attribute hardware
		/// </summary>
		[XmlArrayItemAttribute("property", IsNullable = false)]
		public PROPERTY_TYPE[] hardware;
		/// <summary>
		/// declaration for attribute software
		/// </summary>
		[XmlArrayItemAttribute("property", IsNullable = false)]
		public PROPERTY_TYPE[] software;
	}
	
	/// <summary>
	/// class declaration for SECURITY_SOAPHEADER_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	[XmlRootAttribute("Security", Namespace = "urn:schemas-sc-jp:mfp:osa-1-1", IsNullable = false)]
	public class SECURITY_SOAPHEADER_TYPE : SoapHeader
	{
		/// <summary>
		/// declaration for attribute licensekey
		/// </summary>
		[XmlElementAttribute("license-key")]
		public string licensekey;
		
		/// <summary>
		/// No XmlElement attribute, so this goes out as "Credentials" with a capital C next to the
		/// hyphenated "license-key"; renaming the field changes the wire name. Because the class
		/// derives from SoapHeader, the web service reads it as the "Security" SOAP header set by
		/// XmlRoot.
		/// </summary>
		public CREDENTIALS_TYPE Credentials;
	}

	/// <summary>
	/// class declaration for CREDENTIALS_BASE_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	[XmlIncludeAttribute(typeof(CREDENTIALS_TYPE))]
	public class CREDENTIALS_BASE_TYPE
	{
		/// <summary>
		/// declaration for attribute accountid
		/// </summary>
		[XmlElementAttribute("account-id", IsNullable = true)]
		public string accountid;
	}


	/// <summary>
	/// class declaration for CREDENTIALS_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class CREDENTIALS_TYPE : CREDENTIALS_BASE_TYPE
	{
		/// <summary>
		/// declaration for attribute datatype
		/// </summary>
		[XmlElementAttribute("data-type")]
		public string datatype;
		/// <summary>
		/// declaration for attribute metadata
		/// </summary>
		public OPAQUE_DATA_TYPE metadata;
	}   /// <summary>
	/// class declaration for OPAQUE_DATA_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class OPAQUE_DATA_TYPE
	{
		/// <summary>
		/// declaration for attribute Any
		/// </summary>
		[XmlAnyElementAttribute()]
		public System.Xml.XmlElement[] Any;
		/// <summary>
		/// declaration for attribute AnyAttr
		/// </summary>
		[XmlAnyAttributeAttribute()]
		public System.Xml.XmlAttribute[] AnyAttr;
	}
}
