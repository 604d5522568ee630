using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Xml.Schema;


namespace OSARemotableTypes
{
	/// <summary>
	/// class declaration for SHOWSCREEN_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class SHOWSCREEN_TYPE
	{
		
		[XmlElementAttribute("default-screen", typeof(SCREEN_INFO_TYPE))]
		[XmlElementAttribute("app-screen", typeof(string))]
		[XmlElementAttribute("mfp-screen", typeof(E_MFP_SHOWSCREEN_TYPE))]
		public object Item;
	}
	
	/// <summary>
	/// class declaration for SCREEN_INFO_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class SCREEN_INFO_TYPE
	{
		/// <summary>
		/// declaration for attribute mainmode
		/// </summary>
		[XmlElementAttribute("main-mode")]
		public string mainmode;
		/// <summary>
		/// declaration for attribute submode
		/// </summary>
		[XmlElementAttribute("sub-mode")]
		public string submode;
		/// <summary>
		/// declaration for attribute appaddress
		/// </summary>
		[XmlElementAttribute("app-address", DataType = "anyURI")]
		public string appaddress;
	}
	
	
	/// <summary>
	/// class declaration for GETJOBRESULTS_ARG1_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class GETJOBRESULTS_ARG1_TYPE
	{
		
		[XmlElementAttribute("JobId", typeof(OSA_JOB_ID_TYPE))]
		[XmlElementAttribute("at_offset", typeof(string), DataType = "integer")]
		[XmlElementAttribute("list", typeof(GETJOBRESULTS_ARG2_TYPE))]
		public object Item;
	}
	
	
	/// <summary>
	/// class declaration for GETJOBRESULTS_ARG2_TYPE
	/// </summary>
	[SerializableAttribute()]
	[DesignerCategoryAttribute("code")]
	[DebuggerStepThroughAttribute()]
	[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class GETJOBRESULTS_ARG2_TYPE
	{
		/// <summary>
		/// declaration for attribute JobId
		/// </summary>
		private OSA_JOB_ID_TYPE jobIdField;
		/// <summary>
		/// declaration for attribute numberofresults
		/// </summary>
		private string numberofresultsField;
		public OSA_JOB_ID_TYPE JobId
		{
			get
			{
				return this.jobIdField;
			}
			set
			{
				this.jobIdField = value;
			}
		}
		/// <summary>
		/// declaration for attribute numberofresults
		/// </summary>
		[XmlElementAttribute("number-of-results", DataType = "integer")]
		public string numberofresults
		{
			get
			{
				return this.numberofresultsField;
			}
			set
			{
				this.numberofresultsField = value;
			}
		}
	}
	
	
	/// <summary>
	/// class declaration for OSA_JOB_ID_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class OSA_JOB_ID_TYPE
	{
		
		[XmlElementAttribute("job-type")]
		public E_MFP_JOB_TYPE jobtype;
		
		public string UISessionId;
		/// <summary>
		/// declaration for attribute uid
		/// </summary>
		[XmlAttributeAttribute()]
		public string uid;
	}
	
	
	/// <summary>
	/// class declaration for COMPLEX_SET_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class COMPLEX_SET_TYPE
	{
		/// <summary>
		/// declaration for attribute property
		/// </summary>
		[XmlElementAttribute("property")]
		public PROPERTY_SET_TYPE[] property;
		/// <summary>
		/// declaration for attribute complex
		/// </summary>
		[XmlElementAttribute("complex")]
		public COMPLEX_SET_TYPE[] complex;
		/// <summary>
		/// declaration for attribute sysname
		/// </summary>
		[XmlAttributeAttribute("sys-name")]
		public string sysname;
	}
	
	
	/// <summary>
	/// class declaration for PROPERTY_SET_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class PROPERTY_SET_TYPE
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
	/// class declaration for XML_DOC_SET_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class XML_DOC_SET_TYPE
	{
		/// <summary>
		/// declaration for attribute property
		/// </summary>
		[XmlElementAttribute("property")]
		public PROPERTY_SET_TYPE[] property;
		/// <summary>
		/// declaration for attribute complex
		/// </summary>
		[XmlElementAttribute("complex")]
		public COMPLEX_SET_TYPE[] complex;
	}
	
	
	/// <summary>
	/// class declaration for COMPLEX_DSC_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class COMPLEX_DSC_TYPE
	{
		/// <summary>
		/// declaration for attribute property
		/// </summary>
		[XmlElementAttribute("property")]
		public PROPERTY_DSC_TYPE[] property;
		/// <summary>
		/// declaration for attribute complex
		/// </summary>
		[XmlElementAttribute("complex")]
		public COMPLEX_DSC_TYPE[] complex;
		/// <summary>
		/// declaration for attribute sysname
		/// </summary>
		[XmlAttributeAttribute("sys-name")]
		public string sysname;
		/// <summary>
		/// declaration for attribute isType
		/// </summary>
		[XmlAttributeAttribute()]
		public ELEMENT_VALUE_TYPE_TYPE isType;
		/// <summary>
		/// declaration for attribute minOccurs
		/// </summary>
		[XmlAttributeAttribute(DataType = "nonNegativeInteger")]
		public string minOccurs;
		/// <summary>
		/// declaration for attribute maxOccurs
		/// </summary>
		[XmlAttributeAttribute(DataType = "nonNegativeInteger")]
		public string maxOccurs;
	}
	
	
	/// <summary>
	/// class declaration for PROPERTY_DSC_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class PROPERTY_DSC_TYPE
	{
		/// <summary>
		/// declaration for attribute appInfo
		/// </summary>
		[XmlArrayItemAttribute("hasConstraint", IsNullable = false)]
		public ELEMENT_CONSTRAINT_TYPE[] appInfo;
	

		/// <summary>
		/// declaration for attribute value
		/// </summary>
		public string value;
		/// <summary>
		/// declaration for attribute allowedValueList
		/// </summary>
		[XmlArrayItemAttribute("allowed", IsNullable = false)]
		public string[] allowedValueList;
		/// <summary>
		/// declaration for attribute sysname
		/// </summary>
		[XmlAttributeAttribute("sys-name")]
		public string sysname;
		/// <summary>
		/// declaration for attribute isType
		/// </summary>
		[XmlAttributeAttribute()]
		public ELEMENT_VALUE_TYPE_TYPE isType;
		/// <summary>
		/// declaration for attribute minOccurs
		/// </summary>
		[XmlAttributeAttribute(DataType = "nonNegativeInteger")]
		public string minOccurs;
		/// <summary>
		/// declaration for attribute maxOccurs
		/// </summary>
		[XmlAttributeAttribute(DataType = "nonNegativeInteger")]
		public string maxOccurs;
	}
	
	/// <summary>
	/// class declaration for ELEMENT_CONSTRAINT_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class ELEMENT_CONSTRAINT_TYPE
	{
		/// <summary>
		/// declaration for attribute name
		/// </summary>
		[XmlAttributeAttribute()]
		public ELEMENT_CONSTRAINT_ATTR_TYPE name;
		/// <summary>
		/// declaration for attribute Value
		/// </summary>
		[XmlTextAttribute()]
		public string Value;
	}
	
	/// <summary>
	/// class declaration for METAELEMENT_DSC_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class METAELEMENT_DSC_TYPE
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
	/// class declaration for XML_DOC_DSC_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class XML_DOC_DSC_TYPE
	{
		/// <summary>
		/// declaration for attribute deviceinfo
		/// </summary>
		[XmlElementAttribute("device-info")]
		public DEVICE_INFO_TYPE deviceinfo;
		/// <summary>
		/// declaration for attribute metadata
		/// </summary>
		[XmlArrayItemAttribute("meta-element", IsNullable = false)]
		public METAELEMENT_DSC_TYPE[] metadata;
		/// <summary>
		/// declaration for attribute property
		/// </summary>
		[XmlElementAttribute("property")]
		public PROPERTY_DSC_TYPE[] property;
		/// <summary>
		/// declaration for attribute complex
		/// </summary>
		[XmlElementAttribute("complex")]
		public COMPLEX_DSC_TYPE[] complex;
	}
	
	
	/// <summary>
	/// class declaration for DEVICE_INFO_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class DEVICE_INFO_TYPE
	{
		/// <summary>
		/// declaration for attribute serialnumber
		/// </summary>
		[XmlElementAttribute("serial-number")]
		public string serialnumber;
		/// <summary>
		/// declaration for attribute modelname
		/// </summary>
		public string modelname;
		/// <summary>
		/// declaration for attribute location
		/// </summary>
		public string location;
		/// <summary>
		/// declaration for attribute mac_address
		/// </summary>
		public string mac_address;
		/// <summary>
		/// declaration for attribute network_address
		/// </summary>
		public string network_address;
		/// <summary>
		/// declaration for attribute name
		/// </summary>
		public string name;
		/// <summary>
		/// declaration for attribute uuid
		/// </summary>
		[XmlAttributeAttribute()]
		public string uuid;
		/// <summary>
		/// declaration for attribute machineid
		/// </summary>
		[XmlAttributeAttribute()]
		public string machineid;
		/// <summary>
		/// declaration for attribute osaversion
		/// </summary>
		[XmlAttributeAttribute()]
		public string osaversion;
	}
	
	/// <summary>
	/// class declaration for ARG_SETTABLE_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class ARG_SETTABLE_TYPE
	{
	
		[XmlElementAttribute("JobId", typeof(OSA_JOB_ID_TYPE))]
		[XmlElementAttribute("job-type", typeof(E_MFP_JOB_TYPE))]
		[XmlElementAttribute("ui-job", typeof(UI_USER_TYPE))]
		public object Item;
	}
	
	
	/// <summary>
	/// class declaration for UI_USER_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class UI_USER_TYPE
	{
		/// <summary>
		/// declaration for attribute jobtype
		/// </summary>
		[XmlElementAttribute("job-type")]
		public E_MFP_JOB_TYPE jobtype;
		/// <summary>
		/// declaration for attribute UISessionId
		/// </summary>
		public string UISessionId;
	}
	
	
	/// <summary>
	/// class declaration for JOBSETTINGS_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOBSETTINGS_TYPE
	{
		/// <summary>
		/// declaration for attribute jobmode
		/// </summary>
		[XmlElementAttribute("job-mode")]
		public JOB_MODE_TYPE jobmode;
		/// <summary>
		/// declaration for attribute property
		/// </summary>
		[XmlElementAttribute("property")]
		public PROPERTY_SET_TYPE[] property;
	}
	
	/// <summary>
	/// class declaration for JOB_MODE_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_MODE_TYPE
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
	/// class declaration for ACCESS_POINT_ABSTRACT_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	[XmlIncludeAttribute(typeof(ACCESS_POINT_FTP_TYPE))]
	[XmlIncludeAttribute(typeof(ACCESS_POINT_MAILTO_TYPE))]
	public abstract class ACCESS_POINT_ABSTRACT_TYPE
	{

	}


	/// <summary>
	/// class declaration for ACCESS_POINT_MAILTO_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class ACCESS_POINT_MAILTO_TYPE : ACCESS_POINT_ABSTRACT_TYPE
	{
		
		[XmlElementAttribute("dest-address")]
		public string[] destaddress;
	}
	
	
	/// <summary>
	/// class declaration for ACCESS_POINT_FTP_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class ACCESS_POINT_FTP_TYPE : ACCESS_POINT_ABSTRACT_TYPE
	{
		/// <summary>
		/// declaration for attribute destaddress
		/// </summary>
		[XmlElementAttribute("dest-address")]
		public string destaddress;
		/// <summary>
		/// declaration for attribute destpath
		/// </summary>
		[XmlElementAttribute("dest-path")]
		public string destpath;
		/// <summary>
		/// declaration for attribute security
		/// </summary>
		public CREDENTIALS_BASE_TYPE Security;
	}
	
	
	/// <summary>
	/// class declaration for RESOURCE_ACCESSPOINT_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class RESOURCE_ACCESSPOINT_TYPE
	{
		/// <summary>
		/// declaration for attribute accesspoint
		/// </summary>
		[XmlElementAttribute("access-point")]
		public ACCESS_POINT_ABSTRACT_TYPE[] accesspoint;
		/// <summary>
		/// declaration for attribute fileinfo
		/// </summary>
		[XmlArrayAttribute("file-info")]
		[XmlArrayItemAttribute("property", IsNullable = false)]
		public PROPERTY_SET_TYPE[] fileinfo;
	}
	
	
	/// <summary>
	/// class declaration for JOB_COUNT_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_COUNT_TYPE
	{
		/// <summary>
		/// declaration for attribute at
		/// </summary>
		[XmlAttributeAttribute()]
		public E_JOB_MARK_TYPE at;
		/// <summary>
		/// declaration for attribute Value
		/// </summary>
		[XmlTextAttribute(DataType = "nonNegativeInteger")]
		public string Value;
	}
	
	
	/// <summary>
	/// class declaration for RESOURCE_PAPER_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class RESOURCE_PAPER_TYPE
	{
		/// <summary>
		/// declaration for attribute sheetcount
		/// </summary>
		[XmlElementAttribute("sheet-count", DataType = "positiveInteger")]
		public string sheetcount;
		/// <summary>
		/// declaration for attribute invalidsheetcount
		/// </summary>
		[XmlElementAttribute("invalid-sheet-count", DataType = "nonNegativeInteger")]
		public string invalidsheetcount;
		/// <summary>
		/// declaration for attribute copiescount
		/// </summary>
		[XmlElementAttribute("copies-count")]
		public JOB_COUNT_TYPE[] copiescount;
		/// <summary>
		/// declaration for attribute pagecount
		/// </summary>
		[XmlElementAttribute("page-count")]
		public JOB_COUNT_TYPE[] pagecount;
		/// <summary>
		/// declaration for attribute property
		/// </summary>
		[XmlElementAttribute("property")]
		public PROPERTY_SET_TYPE[] property;
	}
	
	
	/// <summary>
	/// class declaration for RESOURCE_LIST_ABSTRACT_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	[XmlIncludeAttribute(typeof(RESOURCE_LIST_PRINT_TYPE))]
	[XmlIncludeAttribute(typeof(RESOURCE_LIST_SCAN_TYPE))]
	[XmlIncludeAttribute(typeof(RESOURCE_LIST_DOCFILING_TYPE))]
	[XmlIncludeAttribute(typeof(RESOURCE_LIST_COPY_TYPE))]
	public abstract class RESOURCE_LIST_ABSTRACT_TYPE
	{
		
	}


	/// <summary>
	/// class declaration for RESOURCE_LIST_COPY_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	[XmlIncludeAttribute(typeof(RESOURCE_LIST_PRINT_TYPE))]
	public class RESOURCE_LIST_COPY_TYPE : RESOURCE_LIST_ABSTRACT_TYPE
	{

		/// <summary>
		/// declaration for attribute paperout
		/// </summary>
		[XmlElementAttribute("paper-out")]
		public RESOURCE_PAPER_TYPE[] paperout;
	}


	/// <summary>
	/// class declaration for RESOURCE_LIST_PRINT_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class RESOURCE_LIST_PRINT_TYPE : RESOURCE_LIST_COPY_TYPE
	{
	}
	
	
	/// <summary>
	/// class declaration for RESOURCE_LIST_SCAN_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class RESOURCE_LIST_SCAN_TYPE : RESOURCE_LIST_ABSTRACT_TYPE
	{
		/// <summary>
		/// declaration for attribute paperout
		/// </summary>
		[XmlElementAttribute("paper-out")]
		public RESOURCE_PAPER_TYPE[] paperout;
		/// <summary>
		/// declaration for attribute deliveryinfo
		/// </summary>
		[XmlElementAttribute("delivery-info")]
		public RESOURCE_ACCESSPOINT_TYPE[] deliveryinfo;
	}


	/// <summary>
	/// class declaration for RESOURCE_LIST_DOCFILING_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class RESOURCE_LIST_DOCFILING_TYPE : RESOURCE_LIST_ABSTRACT_TYPE
	{
		/// <summary>
		/// declaration for attribute paperout
		/// </summary>
		[XmlElementAttribute("paper-out")]
		public RESOURCE_PAPER_TYPE[] paperout;
	}


	/// <summary>
	/// class declaration for TDSTAMP_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class TDSTAMP_TYPE
	{
		/// <summary>
		/// declaration for attribute mark
		/// </summary>
		[XmlAttributeAttribute()]
		public E_TDSTAMP_MARK_TYPE mark;
		/// <summary>
		/// declaration for attribute Value
		/// </summary>
		[XmlTextAttribute()]
		public System.DateTime Value;
	}
	
	
	/// <summary>
	/// class declaration for RAW_DATA
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class RAW_DATA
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
	
	
	/// <summary>
	/// class declaration for SUB_ERROR_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class SUB_ERROR_TYPE
	{
		/// <summary>
		/// declaration for attribute code
		/// </summary>
		public E_OSA_ERROR_SUBCODE_TYPE code;
		/// <summary>
		/// declaration for attribute description
		/// </summary>
		public string description;
		/// <summary>
		/// declaration for attribute raw
		/// </summary>
		public RAW_DATA raw;
	}
	
	
	/// <summary>
	/// class declaration for ERROR_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class ERROR_TYPE
	{
		/// <summary>
		/// declaration for attribute severity
		/// </summary>
		public E_OSA_ERROR_SEVERITY_TYPE severity;
		/// <summary>
		/// declaration for attribute code
		/// </summary>
		public E_OSA_ERROR_MAINCODE_TYPE code;
		/// <summary>
		/// declaration for attribute description
		/// </summary>
		public string description;
		/// <summary>
		/// declaration for attribute suberrorList
		/// </summary>
		[XmlArrayItemAttribute("sub-error", IsNullable = false)]
		[XmlArrayAttribute("sub-errorList")]
		public SUB_ERROR_TYPE[] suberrorList;
	}
	
	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_ABSTRACT_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	[XmlIncludeAttribute(typeof(JOB_STATUS_DETAILS_ERROR_TYPE))]
	[XmlIncludeAttribute(typeof(JOB_STATUS_DETAILS_SUSPENDED_TYPE))]
	[XmlIncludeAttribute(typeof(JOB_STATUS_DETAILS_STARTED_TYPE))]
	[XmlIncludeAttribute(typeof(JOB_STATUS_DETAILS_FINISHED_TYPE))]
	[XmlIncludeAttribute(typeof(JOB_STATUS_DETAILS_SCANNED_TYPE))]
	[XmlIncludeAttribute(typeof(JOB_STATUS_DETAILS_CANCELED_TYPE))]
	[XmlIncludeAttribute(typeof(JOB_STATUS_DETAILS_QUEUED_TYPE))]
	[XmlIncludeAttribute(typeof(JOB_STATUS_DETAILS_READY_TYPE))]
	public abstract class JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{

	}


	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_QUEUED_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_DETAILS_QUEUED_TYPE : JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{
		
		[XmlElementAttribute("pos_in-queue", DataType = "positiveInteger")]
		public string pos_inqueue;
		/// <summary>
		/// declaration for attribute queue_at
		/// </summary>
		public System.DateTime queue_at;
	}
	
	
	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_CANCELED_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_DETAILS_CANCELED_TYPE : JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{
		
		public System.DateTime canceled_at;
	}
	
	
	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_SUSPENDED_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_DETAILS_SUSPENDED_TYPE : JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{
		/// <summary>
		/// declaration for attribute errorList
		/// </summary>
		[XmlArrayItemAttribute("error", IsNullable = false)]
		public ERROR_TYPE[] errorList;
	}
	
	
	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_READY_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_DETAILS_READY_TYPE : JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{
	}
	
	
	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_ERROR_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_DETAILS_ERROR_TYPE : JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{
		/// <summary>
		/// declaration for attribute errorList
		/// </summary>
		[XmlArrayItemAttribute("error", IsNullable = false)]
		public ERROR_TYPE[] errorList;
	}
	
	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_FINISHED_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_DETAILS_FINISHED_TYPE : JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{
		/// <summary>
		/// declaration for attribute started_at
		/// </summary>
		public System.DateTime started_at;
		/// <summary>
		/// declaration for attribute stopped_at
		/// </summary>
		public System.DateTime stopped_at;
		/// <summary>
		/// declaration for attribute errorList
		/// </summary>
		[XmlArrayItemAttribute("error", IsNullable = false)]
		public ERROR_TYPE[] errorList;
	}
	
	
	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_STARTED_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_DETAILS_STARTED_TYPE : JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{
		/// <summary>
		/// declaration for attribute started_at
		/// </summary>
		public System.DateTime started_at;
		/// <summary>
		/// declaration for attribute errorList
		/// </summary>
		[XmlArrayItemAttribute("error", IsNullable = false)]
		public ERROR_TYPE[] errorList;
	}


	/// <summary>
	/// class declaration for JOB_STATUS_DETAILS_SCANNED_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_DETAILS_SCANNED_TYPE : JOB_STATUS_DETAILS_ABSTRACT_TYPE
	{
		
		[XmlElementAttribute("page-count", DataType = "positiveInteger")]
		public string PageValue;

		[XmlElementAttribute("original-source")]
		public string originalsource;
	}
	
	
	/// <summary>
	/// class declaration for JOB_STATUS_TYPE
	/// </summary>
	[SerializableAttribute()]
	[XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class JOB_STATUS_TYPE
	{
		/// <summary>
		/// declaration for attribute status
		/// </summary>
		public E_JOB_STATUS_TYPE status;
		/// <summary>
		/// declaration for attribute details
		/// </summary>
		public JOB_STATUS_DETAILS_ABSTRACT_TYPE details;
	}
}
