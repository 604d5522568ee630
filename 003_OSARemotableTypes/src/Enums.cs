using System;
using System.Xml.Serialization;

namespace OSARemotableTypes
{
	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum E_JOB_MARK_TYPE
	{
		/// <remarks/>
		reserved,

		/// <remarks/>
		completed,
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum E_JOB_STATUS_TYPE
	{
		/// <remarks/>
		READY,

		/// <remarks/>
		QUEUED,

		/// <remarks/>
		STARTED,

		/// <remarks/>
		CANCELED,

		/// <remarks/>
		SUSPENDED,

		/// <remarks/>
		FINISHED,

		/// <remarks/>
		ERROR,

		/// <remarks/>
		SCANNED,
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum E_MFP_JOB_TYPE
	{
		/// <remarks/>
		COPY,
		/// <remarks/>
		PRINT,
		/// <remarks/>
		SCAN,
		/// <remarks/>
		DOCFILING
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum E_EVENT_ID_TYPE
	{
		/// <remarks/>
		ON_JOB_CREATE,

		/// <remarks/>
		ON_JOB_EXECUTE,

		/// <remarks/>
		ON_JOB_CANCEL,

		/// <remarks/>
		ON_JOB_CLOSE,

		/// <remarks/>
		ON_JOB_STARTED,

		/// <remarks/>
		ON_JOB_COMPLETED,

		/// <remarks/>
		ON_USER_LOGOUT,

		/// <remarks/>
		ON_SYSTEM_ERROR,

		/// <remarks/>
		ON_HKEY_PRESSED,

		/// <remarks/>
		ON_MODE_EXITED,

		/// <remarks/>
		ON_SCAN_COMPLETED,

		/// <remarks/>
		ON_FILE_TRANSFERRED,

		/// <remarks/>
		LONG_POLLING,

		/// <remarks/>
		MODEL_INFORMATION_CHANGE,
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum E_MFP_KEY_ID_TYPE
	{
		/// <remarks/>
		KEY_BW_START,

		/// <remarks/>
		KEY_COLOR_START,

		/// <remarks/>
		KEY_COPY,

		/// <remarks/>
		KEY_IMGSND,

		/// <remarks/>
		KEY_PRINT,

		/// <remarks/>
		KEY_DOC_FILING,

		/// <remarks/>
		KEY_JOB_STATUS,

		/// <remarks/>
		KEY_CLEAR,

		/// <remarks/>
		KEY_CLEAR_ALL,

		/// <remarks/>
		KEY_SPECIAL_FUNCTIONS,

		/// <remarks/>
		KEY_CUSTOM_SETTINGS,

		/// <remarks/>
		KEY_PROGRAM,

		/// <remarks/>
		KEY_STOP,

		/// <remarks/>
		KEY_HOME,

		/// <remarks/>
		KEY_OSA,

		/// <remarks/>
		KEY_MODE,

		/// <remarks/>
		KEY_OTHER,
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum E_LOGOUT_CAUSE_TYPE
	{
		/// <remarks/>
		HKEY,
		/// <remarks/>
		TIMEOUT,
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum E_ADDRESSPOINT_TYPE
	{
		/// <remarks/>
		EMAIL,

		/// <remarks/>
		SOAP,
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum ELEMENT_CONSTRAINT_ATTR_TYPE
	{
		/// <remarks/>
		minLength,
		/// <remarks/>
		maxLength,
		/// <remarks/>
		minValue,
		/// <remarks/>
		maxValue,
		/// <remarks/>
		regex
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum ELEMENT_VALUE_TYPE_TYPE
	{
		/// <remarks/>
		@bool,
		/// <remarks/>
		integer,
		/// <remarks/>
		@string,
		/// <remarks/>
		list,
		/// <remarks/>
		sequence,
		/// <remarks/>
		choice,
		/// <remarks/>
		all,
		/// <remarks/>
		operation,
	}

	/// <remarks/>
	[Serializable]
	[XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public enum E_MFP_SHOWSCREEN_TYPE
	{
		/// <remarks/>
		TOP_LEVEL_SCREEN,
		/// <remarks/>
		OSA_APPLICATIONS,
		/// <remarks/>
		LOGIN_SCREEN,
	}
}
