/// <summary>EosaCreateFolderOperation class.</summary>
namespace OsaSimulator.WS
{
	using System;
	using System.IO;
	using System.Reflection;
	using OsaSimulator.Core;
	using OsaSimulator.Utility;
	using OSARemotableTypes;
	using OsaSimulator.Properties;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Web.Script.Serialization;


	/// <summary>Manage the create folder operation.</summary>
	class eOsaCreateFolderOperation
	{
		private DFOperation _df;

		/// <summary>Create a new instance of the <see cref="eOsaCreateFolderOperation"/> class.</summary>
		public eOsaCreateFolderOperation(DFOperation df)
		{
			this._df = df;
		}

		public string CreateFolder(int eOsaVersion, string folderName, string pwd, string initial)
		{
			string retVal = string.Empty;

			// Only version 1 is accepted. Any other value returns the bare string "InvalidArgs"
			// rather than JSON, and DFOperation is never called.
			if (1 != eOsaVersion)
			{
				return "InvalidArgs";
			}
			// The result is turned into JSON text. Success gives {"result":true,"folderId":...}
			// and failure gives {"result":false,"errCode":...}, so callers must handle both shapes
			// as well as the plain-string version error.
			DFOperation.CreateFolderResult res = _df.CreateFolder(eOsaVersion, folderName, pwd, initial);
			JavaScriptSerializer serializer = new JavaScriptSerializer();

			if (res.result)
			{
				var data = new
				{
					result = res.result,
					folderId = res.folderId
				};
				// JavaScriptSerializer uses the anonymous type's member names as JSON keys, so
				// renaming a member changes the key the client reads.
				retVal = serializer.Serialize(data);
			}
			else
			{
				var data = new
				{
					result = res.result,
					errCode = res.errCode
				};
				retVal = serializer.Serialize(data);
			}
			return retVal;
		}
	}
}
namespace OsaSimulator.WS
{
	using System;
	using System.IO;
	using System.Reflection;
	using OsaSimulator.Core;
	using OsaSimulator.Utility;
	using OSARemotableTypes;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Web.Script.Serialization;

	/// <summary>Manage the delete file operation.</summary>
	class eOsaDeleteFileOperation
	{
		/// <summary>
		/// This is the data-filing operation set from the constructor and used by every DeleteFile
		/// call. A null here only fails once DeleteFile runs.
		/// </summary>
		private DFOperation _df;
		public eOsaDeleteFileOperation(DFOperation df)
		{
			_df = df;
		}

		/// <summary>
		/// This follows the same pattern as folder creation. A wrong version returns the plain
		/// string "InvalidArgs", success returns the file id, and failure returns the error code.
		/// </summary>
		public string DeleteFile(int eOsaVersion, int fileId, string pwd)
		{
			string retVal = string.Empty;

			if (1 != eOsaVersion)
			{
				return "InvalidArgs";
			}
			DFOperation.DeleteFileResult res = this._df.DeleteFile(eOsaVersion, fileId, pwd);
			JavaScriptSerializer serializer = new JavaScriptSerializer();

			if (res.result)
			{
				var data = new
				{
					result = res.result,
					fileID = res.fileId
				};
				retVal = serializer.Serialize(data);
			}
			else
			{
				var data = new
				{
					result = res.result,
					errCode = res.errCode
				};
				retVal = serializer.Serialize(data);
			}
			return retVal;
		}
	}
}
namespace OsaSimulator.WS
{
	using System;
	using System.IO;
	using System.Reflection;
	using OsaSimulator.Core;
	using OsaSimulator.Utility;
	using OSARemotableTypes;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Web.Script.Serialization;

	/// <summary>Manage the delete folder operation.</summary>
	class eOsaDeleteFolderOperation
	{
		private DFOperation _df;

		/// <summary>Create a new instance of the <see cref="eOsaDeleteFolderOperation"/> class.</summary>
		public eOsaDeleteFolderOperation(DFOperation df)
		{
			this._df = df;

		}

		/// <summary>
		/// Returns {"result":true,"folderId":...} when DFOperation reports success,
		/// {"result":false,"errCode":...} otherwise. Any version other than 1 returns the unquoted
		/// string "InvalidArgs".
		/// </summary>
		public string DeleteFolder(int eOsaVersion, int folderId, string pwd)
		{
			string retVal = string.Empty;

			if (1 != eOsaVersion)
			{
				return "InvalidArgs";
			}
			DFOperation.DeleteFolderResult res = _df.DeleteFolder(eOsaVersion, folderId, pwd);
			JavaScriptSerializer serializer = new JavaScriptSerializer();

			if (res.result)
			{
				var data = new
				{
					result = res.result,
					folderId = res.folderId
				};
				retVal = serializer.Serialize(data);
			}
			else
			{
				var data = new
				{
					result = res.result,
					errCode = res.errCode
				};
				retVal = serializer.Serialize(data);
			}

			return retVal;
		}
	}
}
/// <summary>EosaEnableDeviceOperation class.</summary>
namespace OsaSimulator.WS
{
	using System;
	using System.IO;
	using System.Reflection;
	using OsaSimulator.Core;
	using OsaSimulator.Utility;
	using OSARemotableTypes;
	using OsaSimulator.Properties;
	using System.Diagnostics;
	using System.Windows.Forms;

	/// <summary>Manage the enable device operation.</summary>
	class eOsaEnableDeviceOperation
	{
		/// <summary>
		/// Returns the constant string "EnableDevice" and touches no device state.
		/// </summary>
		public string EnableDevice()
		{
			string retVal = "EnableDevice";
			
			return retVal;
		}
	}
}
namespace OsaSimulator.WS
{
	using global::OSARemotableTypes;
	using global::OsaSimulator.Core;
	using global::OsaSimulator.Utility;
	using global::OsaSimulator.WS;
	using log4net;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Reflection;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Windows.Forms;
	using MessageBox = global::OsaSimulator.MessageBox;
	using System.Web.Services.Protocols;
	using System.Web.Script.Serialization;
	
	/// <summary>EosaExecuteJobOperation class.</summary>
	class eOsaExecuteJobOperation
	{
		/// <summary>
		/// This is the job built by the latest CreateJobObject call on this instance. If a later
		/// call names an unknown job type, the field keeps the earlier job.
		/// </summary>
		private Job job;
		private string retJobId = string.Empty;
		/// <summary>
		/// This field is static, so every instance and thread shares it. It holds the uid of the
		/// job most recently handled here, and it is written twice in ExecJobOperation.
		/// </summary>
		public static string currUid = string.Empty;
		/// <summary>
		/// In this class the logger is used only by the integer checks in ValidatorJobParameters.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Creates and starts a job of the given type.
		/// Returns a JSON string holding the job id, or the error code if the job could not be started.
		/// </summary>
		/// <param name="eOsaVersion">version of eosa</param>
		/// <param name="jobType">Job Operation to be executed</param>
		/// <returns></returns>
		public string ExecJobOperation(int eOsaVersion, string jobType, string[] inParams)
		{
			//If jobType param is empty or the version is wrong return InvalidArgs
			if (string.IsNullOrEmpty(jobType) || eOsaVersion != 1)
			{
				string errCode = InternalErrors.INVALID_ARGS;
				var data = new
				{
					result = false,
					errCode = errCode
				};
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				string msg = serializer.Serialize(data);
				return msg;
			}
			// SCAN, COPY, FAXSEND and IFAXSEND are refused while the control panel's
			// paperNotDetect flag is set. PRINT, DOCFILING, DFFAXSEND, DFSCAN and DFPRINT skip
			// this check.
			if (("SCAN" == jobType && Device.ControlPanel.scanJobSettingDetails.paperNotDetect)
				|| ("COPY" == jobType && Device.ControlPanel.scanJobSettingDetails.paperNotDetect)
				|| ("FAXSEND" == jobType && Device.ControlPanel.scanJobSettingDetails.paperNotDetect)
				|| ("IFAXSEND" == jobType && Device.ControlPanel.scanJobSettingDetails.paperNotDetect))
			{
				string errCode = InternalErrors.ORIGINAL_NOT_DETECTED;
				var data = new
				{
					result = false,
					errCode = errCode
				};
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				string msg = serializer.Serialize(data);
				return msg;
			}

			bool isValidJobType = false;
			// An OsaException from job creation is swallowed. isValidJobType then stays false and
			// the request falls through to the InvalidArgs reply below. Any Device flag that
			// CreateJobObject had already set stays set.
			try
			{
				isValidJobType = CreateJobObject(jobType);
			}
			catch (OsaException)
			{
				//	No implementation
			}
			// The uid is captured before the type check, so currUid is updated even when the
			// request is then rejected as InvalidArgs.
			if (job != null)
			{
				retJobId = this.job.JobId.uid;
				currUid = this.retJobId;
			}
			if (!isValidJobType)
			{
				string errCode = InternalErrors.INVALID_ARGS;
				var data = new
				{
					result = false,
					errCode = errCode
				};
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				string msg = serializer.Serialize(data);
				return msg;
			}
			Dictionary<string, string> jsonDataDict = null;
			Dictionary<string, string> jsonEventDict = null;
			XML_DOC_SET_TYPE xmlElements = null;
			// inParams must be non-null and hold at least one element. Its first element is a JSON
			// object of setting names to values.
			string data1 = inParams[0];
			jsonDataDict = UtilityFunctions.ParseJsonToDictionary(data1);
			// If the first element does not parse, settings and validation are skipped.
			// xmlElements stays null, and that null is later written into job.Elements.
			if (jsonDataDict != null)
			{
				// SetJobSettings returns null when the settable-elements description cannot be
				// read. That null is assigned to Elements before validation runs.
				xmlElements = SetJobSettings(jobType, job, jsonDataDict);
				/* If the parameters added for the job was incorrect */
				job.Elements = xmlElements;
				if (!job.ValidateJobParameters())
				{
					string errCode = InternalErrors.INVALID_ARGS;
					var data = new
					{
						result = false,
						errCode = errCode
					};
					JavaScriptSerializer serializer = new JavaScriptSerializer();
					string msg = serializer.Serialize(data);
					return msg;
				}
			}
			/* Check if the job is authorized or not */
			if (!JobExecutionEngine.IsAuthorized(job))
			{
				var data = new
				{
					result = false,
					errCode = "AccessDenied"
				};
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				string msg = serializer.Serialize(data);
				return msg;
			}
			// The optional second element maps event names to callback URLs. Only the four keys in
			// the switch subscribe, matched case-sensitively, and any other key is ignored without
			// error.
			if (inParams.Length > 1)
			{
				string data2 = inParams[1];
				jsonEventDict = UtilityFunctions.ParseJsonToDictionary(data2);
				if (jsonEventDict != null)
				{
					foreach (KeyValuePair<string, string> item in jsonEventDict)
					{
						switch (item.Key)
						{
							case "startedUrl":
								Device.EventManager.Subscribe(E_EVENT_ID_TYPE.ON_JOB_STARTED, item.Value);
								break;
							case "scannedUrl":
								Device.EventManager.Subscribe(E_EVENT_ID_TYPE.ON_SCAN_COMPLETED, item.Value);
								break;
							case "completedUrl":
								Device.EventManager.Subscribe(E_EVENT_ID_TYPE.ON_JOB_COMPLETED, item.Value);
								break;
							case "filetransferredUrl":
								Device.EventManager.Subscribe(E_EVENT_ID_TYPE.ON_FILE_TRANSFERRED, item.Value);
								break;

						}
					}
				}
			}

			// Captures the uid again and reassigns Elements just before the worker starts, so both
			// hold their final values when the thread begins.
			if (this.job != null)
			{
				retJobId = this.job.JobId.uid;
				currUid = this.retJobId;
				this.job.Elements = xmlElements;
			}
			// The job runs on a new thread. The method returns {"result":true,"info":uid} at once,
			// and that reply says nothing about whether execution later succeeds.
			ParameterizedThreadStart start = new ParameterizedThreadStart(AsyncExecute);			

			var thread = new Thread(start);
			thread.Start(job);
			var data3 = new
			{
				result = true,
				info = this.retJobId
			};
			JavaScriptSerializer serializer3 = new JavaScriptSerializer();
			string msg3 = serializer3.Serialize(data3);
			return msg3;
		}

		/// <summary>
		/// lock(this) serializes jobs started from the same instance: a second call's worker waits
		/// until the first ExecuteJob returns. Jobs started from different instances do not share
		/// this lock.
		/// </summary>
		private void AsyncExecute(object job)
		{
			lock (this)
			{
				// The argument arrives as object because ParameterizedThreadStart passes object. A
				// null or non-Job value makes the worker exit without doing anything.
				if (job != null)
				{
					var j = job as Job;
					if (j != null)
					{
						try
						{
							// Only OsaException is caught here. Any other exception type leaves
							// the worker thread unhandled.
							OsaSimulator.Core.Device.JobExecutionEngine.ExecuteJob(j);
						}
						catch (OsaException)
						{
							// Runs on the worker thread, which waits while the dialog is shown on
							// the control panel's thread, modal to the panel.
							DialogResult dr = MessageBox.Show(OsaSimulator.Core.Device.ControlPanel, InternalErrors.ACCESS_DENIED, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
							if (dr == DialogResult.OK)
							{
								// Once the error dialog is acknowledged with OK, the panel returns
								// to the OSA applications screen.
								OsaSimulator.UI.UIProxy.ShowOsaApplicationsScreen();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Based on the Job type, instantiate a Job object
		/// </summary>
		/// <param name="jobType">Type of Job</param>
		/// <returns></returns>
		private bool CreateJobObject(string jobType)
		{
			// Matching is case-sensitive, so "scan" falls to default and returns false. The nine
			// listed names return true. The FAX, IFAX and DF variants create SCAN or PRINT jobs
			// and mark the variant through a static Device flag.
			bool isValidJobType = false;
			switch (jobType)
			{
				case "SCAN":
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.SCAN);
					isValidJobType = true;
					break;
				case "PRINT":
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.PRINT);
					isValidJobType = true;
					break;
				case "COPY":
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.COPY);
					isValidJobType = true;
					break;
				case "DOCFILING":
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.DOCFILING);
					isValidJobType = true;
					break;
				case "FAXSEND":
					// Each variant flag is set before CreateJob runs and is only ever set to true
					// in this class.
					OsaSimulator.Core.Device.IsFaxjob = true;
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.SCAN);
					isValidJobType = true;
					break;
				case "IFAXSEND":
					OsaSimulator.Core.Device.IsIFaxjob = true;
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.SCAN);
					isValidJobType = true;
					break;	
				case "DFFAXSEND":
					OsaSimulator.Core.Device.IsDFFaxjob = true;
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.SCAN);
					isValidJobType = true;
					break;
				case "DFSCAN":
					OsaSimulator.Core.Device.IsDFScanjob = true;
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.SCAN);
					isValidJobType = true;
					break;
				case "DFPRINT":
					OsaSimulator.Core.Device.IsDFPrintjob = true;
					this.job = OsaSimulator.Core.Device.JobManager.CreateJob(E_MFP_JOB_TYPE.PRINT);
					isValidJobType = true;
					break;
				default:
					isValidJobType = false;
					break;
			}
			// IseOSA is set on whatever job the field holds. For an unknown type, that can be a
			// job left from an earlier call.
			if (this.job != null)
			{
				this.job.IseOSA = true;
			}
			return isValidJobType;
		}

		/// <summary>
		/// For Each "jobSettings" key find out the appropraite "Valid" job setting param
		///a. Get the appropriate XML_DOC_DSC_TYPE object
		///b. Convert to XML_DOC_SET_TYPE XML type and Locate the Property Type
		///c. Using serializer and deserializer update the value in XML_DOC_SET_TYPE
		///d. Assign the XML_DOC_SET_TYPE to job.Elements object
		/// </summary>
		/// <param name="jobType"></param>
		/// <param name="job"></param>
		/// <param name="coll"></param>
		public static XML_DOC_SET_TYPE SetJobSettings(string jobType, Job job, Dictionary<string, string> coll)
		{
			// Loads the settable-elements description for the job type. It deserializes that
			// description, starts from the job's current Elements or a settable copy of the
			// description, and writes each accepted pair into the matching property. Returns null
			// when the description cannot be read or re-read.
			var settablesOperation = new eOsaGetJobSettableElementsOperation();
			string settablesXml = settablesOperation.GetFilePath(jobType);
			settablesXml = UtilityFunctions.GetXmlString(settablesXml);
			XML_DOC_DSC_TYPE xmlSettables;
			XmlSerializer serializer;
			GetJobSettableElementsResponse newSettings;
			try
			{
				// This namespace must match the description's root element, or Deserialize throws
				// the InvalidOperationException handled below.
				serializer = new XmlSerializer(typeof(GetJobSettableElementsResponse), "urn:schemas-sc-jp:mfp:osa-1-1");
				var sr = new StringReader(settablesXml);
				var xmlSr = new XmlTextReader(sr);
				newSettings = (GetJobSettableElementsResponse)serializer.Deserialize(xmlSr);
				xmlSettables = newSettings.xmldocout;
			}
			catch (System.ArgumentNullException argNullEx)
			{
				// One source of this exception is settablesXml being null, because new
				// StringReader(null) throws ArgumentNullException.
				System.Diagnostics.Trace.Write(argNullEx.Message);
				return null;
			}
			catch (System.InvalidOperationException invalidOpEx)
			{
				System.Diagnostics.Trace.Write(invalidOpEx.Message);
				return null;
			}
			XML_DOC_SET_TYPE xmlElements;
			// Existing Elements are reused, so values set by earlier calls survive. Defaults come
			// from converting the description only when the job has none.
			if (job.Elements == null)
			{
				xmlElements = UtilityFunctions.DSC_ConvertToSettable(xmlSettables);
			}
			else
			{
				xmlElements = job.Elements;
			}
			foreach (KeyValuePair<string, string> pair in coll)
			{
				// The field check must run first. Its && short-circuit guarantees that
				// IsParameterValueValid finds the property, which it dereferences. Pairs failing
				// either check are skipped silently, with no error returned.
				if (IsParameterFieldValid(xmlSettables, pair) && IsParameterValueValid(xmlSettables, pair))
				{
					// For each accepted pair, the whole element set is serialized to XML, edited
					// as a DOM and deserialized again.
					MemoryStream memStream = new MemoryStream();
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(XML_DOC_SET_TYPE));
					xmlSerializer.Serialize(memStream, xmlElements);
					memStream.Seek(0, SeekOrigin.Begin);
					XmlDocument xmlDoc;
					xmlDoc = new XmlDocument();
					xmlDoc.Load(memStream);
					// GetElementsByTagName searches every depth, so properties inside nested
					// blocks are found too. The first case-insensitive sys-name match wins; for
					// example, key "copies" matches sys-name "Copies".
					var properties = xmlDoc.GetElementsByTagName("property");
					for (int i = 0; i < properties.Count; i++)
					{
						// Every property element must carry a sys-name attribute, or
						// Attributes["sys-name"] is null and reading Value throws.
						string propName = properties[i].Attributes["sys-name"].Value;
						if (!(string.Compare(propName, pair.Key, true, CultureInfo.InvariantCulture) == 0))
						{
							continue;
						}
						// InnerText replaces the element's whole content with the raw string. When
						// no property matches, the document is still round-tripped unchanged.
						properties[i].InnerText = pair.Value;
						break;
					}

					try
					{
						var xmlSettablesSerializer = new XmlSerializer(typeof(XML_DOC_SET_TYPE));
						var sr = new System.IO.StringReader(xmlDoc.OuterXml);
						var xmlSr = new XmlTextReader(sr);

						// Deserializing back means the next pair edits a set that already holds
						// this change. Only ArgumentNullException is caught here; other
						// deserialization exceptions propagate to the caller.
						xmlElements = (XML_DOC_SET_TYPE)xmlSettablesSerializer.Deserialize(xmlSr);
					}
					catch (System.ArgumentNullException argNullEx)
					{
						System.Diagnostics.Trace.Write(argNullEx.Message);
						return null;
					}
				}
			}
			return xmlElements;
		}

		/// <summary>
		/// IsParameterValueValid
		/// -- Workhorse function for ValidateEosaJobParameters function
		/// -- Verifies the value of the eOSA parameter
		/// </summary>
		/// <param name="settableProperties"></param>
		/// <param name="pair"></param>
		/// <returns></returns>
		private static bool IsParameterValueValid(XML_DOC_DSC_TYPE settableProperties, KeyValuePair<string, string> pair)
		{
			// Finds the property by key in the settable form of complex[0]. It then looks up the
			// descriptor by that property's sysname in the description's complex[0], then
			// complex[1].
			var navHelper = new SuperDuperComplexNestedStructureNavigationHelper();
			XML_DOC_SET_TYPE settablePropertySet = UtilityFunctions.DSC_ConvertToSettable(settableProperties);
			// complex[0] must exist in both forms. The key itself is searched only in the first
			// block, while its descriptor may come from the second.
			COMPLEX_SET_TYPE complexJobProperties = settablePropertySet.complex[0];
			/* Locate the settable property */
			PROPERTY_SET_TYPE property = navHelper.LocateProperty(pair.Key, complexJobProperties, true);
			/* Locate the settable property and its child node such as allowed value list */
			PROPERTY_DSC_TYPE settableProperty = GetSettableProperty(settableProperties.complex[0].property, property.sysname);

			if (settableProperty != null && ValidatorJobParameters(settableProperty, pair))
				return true;
			else if (settableProperties.complex.Length > 1)
			{
				// Falls back to the second complex block, when there is one.
				settableProperty = GetSettableProperty(settableProperties.complex[1].property, property.sysname);

				if (settableProperty != null && ValidatorJobParameters(settableProperty, pair))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Iterates through a list of PROPERTY_DSC_TYPE and returns the object whose name parameter is matching.
		/// </summary>
		/// <param name="settableProps">PROPERTY_DSC_TYPE list to be iterated.</param>
		/// <param name="name">Name to be used for searching</param>
		/// <returns>Returns the object in the list whose name parameter is matching.</returns>
		private static PROPERTY_DSC_TYPE GetSettableProperty(PROPERTY_DSC_TYPE[] settableProps, string name)
		{
			// This is a linear, case-insensitive, culture-invariant search that returns the first
			// match or null. A null array throws in the foreach.
			foreach (var settableProperty in settableProps)
			{
				if (string.Compare(name, settableProperty.sysname, true,
					   CultureInfo.InvariantCulture) == 0)
				{
					return settableProperty;
				}
			}
			return null;
		}
		
		

		/// <summary>
		/// ValidatorJobParameters
		/// -- Validates each parameters
		/// -- Each parameter can be of type list/integer/bool(boolean)/string
		/// -- If the type is list, check the allowedValueList for the allowed values and validate
		/// -- If the type is integer, get the minValue and maxValue of the integer from appinfo and check that the value is within bounds
		/// -- If the type is bool, check the value for upper and lower cases against allowedValueList values
		/// -- If the type is string, get the minlength and maxlength of the value from appinfo and check the length.
		/// </summary>
		private static bool ValidatorJobParameters(PROPERTY_DSC_TYPE settableProperty, KeyValuePair<string, string> pair)
		{
			// Starts as true. Types other than the four below pass, as do list or bool entries
			// with no allowedValueList and integer or string entries with no appInfo.
			bool retVal = true;
			switch (settableProperty.isType.ToString())
			{
				case "list":
					/* Wherever there is coma seperated value, split it and then validate it*/
					if (settableProperty.allowedValueList != null)
					{
						// SpecialMode values are comma-separated, and every item must exactly
						// match an allowed entry, with no trimming. With list {A,B,C}, "A,B"
						// passes, "A, B" fails on " B", and an empty value fails.
						if (pair.Key == "SpecialMode")
						{
							string[] val = pair.Value.Split(',');
							bool res = true;
							foreach (string v in val)
							{
								string res1 = Array.Find(settableProperty.allowedValueList, element => element.Equals(v));
								if (string.IsNullOrEmpty(res1))
								{
									res = false;
								}
							}
							return res;
						}
						/* for non co-ma seperated values, validation is iterative*/
						foreach (string sVal in settableProperty.allowedValueList)
						{
							if (pair.Value == sVal)
							{
								return true;
							}
						}
						return false;
					}
					break;
				/*
				 * minValue and maxValue are validated.
				 */
				case "integer":
					// Only constraints named minValue or maxValue are compared, and other names
					// are ignored. A failed bound sets false but later constraints are still
					// checked; with min 1 and max 99, "0" fails and "50" passes.
					if (settableProperty.appInfo != null)
					{
						foreach (ELEMENT_CONSTRAINT_TYPE obj in settableProperty.appInfo)
						{
							try
							{
								string strValue = obj.name.ToString();
								// The value and the constraint are converted on every pass. A
								// conversion error logs and ends the loop, leaving the result as
								// earlier constraints set it.
								int value = System.Convert.ToInt32(pair.Value, CultureInfo.InvariantCulture);
								int element = System.Convert.ToInt32(obj.Value, CultureInfo.InvariantCulture);

								if (strValue.CompareTo("minValue") == 0)
								{
									if (value < element)
									{
										if (pair.Value.CompareTo("PagesPerFile") == 0)
											retVal = false;
										else
											retVal = false;
									}
								}
								else if (strValue.CompareTo("maxValue") == 0)
								{
									if (value > element)
									{
										if (pair.Value.CompareTo("PagesPerFile") == 0)
											retVal = false;
										else
											retVal = false;
									}
								}
							}
							catch (ArgumentException e)
							{
								if (log.IsErrorEnabled) { log.Error(e.Message); }
								break;
							}
							catch (FormatException e)
							{
								if (log.IsErrorEnabled) { log.Error(e.Message); }
								break;
							}
							catch (OverflowException e)
							{
								if (log.IsErrorEnabled) { log.Error(e.Message); }
								break;
							}
						}
					}
					break;
				/*
				 * bool values are validated
				 */
				case "bool":
					if (settableProperty.allowedValueList != null)
					{
						foreach (string sVal in settableProperty.allowedValueList)
						{
							// A value passes if it equals an allowed entry's all-upper or
							// all-lower form. Allowed "true" accepts "true" or "TRUE" but not
							// "True".
							if ((pair.Value == sVal.ToUpperInvariant()) || (pair.Value == sVal.ToLowerInvariant()))
							{
								return true;
							}
						}
						return false;
					}
					break;
				/*
				 * minLength and maxLength of the obj are validated
				 */
				case "string":
					// Only constraints named minLength or maxLength are checked; for example,
					// maxLength 8 rejects a nine-character value. Null or empty values skip both
					// checks and pass. A non-numeric constraint value throws out of the method.
					if (settableProperty.appInfo != null)
					{
						foreach (ELEMENT_CONSTRAINT_TYPE obj in settableProperty.appInfo)
						{
							string szVal = obj.name.ToString();
							int iVal = System.Convert.ToInt32(obj.Value, CultureInfo.InvariantCulture);

							if (szVal.CompareTo("minLength") == 0)
							{
								if (!string.IsNullOrEmpty(pair.Value) && pair.Value.Length < iVal)
								{
									retVal = false;
								}
							}
							else if (szVal.CompareTo("maxLength") == 0)
							{
								if (!string.IsNullOrEmpty(pair.Value) && pair.Value.Length > iVal)
								{
									retVal = false;
								}
							}
						}
					}
					break;
			}
			return retVal;
		}

		#region SetJobSettings()
		/// <summary>
		/// SetJobSettings()
		/// a. IsParameterFieldValid(): Verify whether the field is valid or not. Returns boolean value.
		/// b. IsParameterValueValid(): Verify whether the value is valid or not. Returns boolean value.
		/// c. GetSettableProperty(): Gets a settable property from settable property collection
		/// d. ValidatorJobParameters(): Validates each parameter against various query fields. Such as isType, allowedValueList, appInfo
		/// </summary>
		/// <param name="settableProperties"></param>
		/// <param name="pair"></param>
		/// <returns></returns>
		private static bool IsParameterFieldValid(XML_DOC_DSC_TYPE settableProperties, KeyValuePair<string, string> pair)
		{
			// A key is a valid field when LocateProperty finds it in complex[0] of the
			// description's settable form. A null result means the key is rejected.
			var navHelper = new SuperDuperComplexNestedStructureNavigationHelper();
			XML_DOC_SET_TYPE settablePropertySet = UtilityFunctions.DSC_ConvertToSettable(settableProperties);
			COMPLEX_SET_TYPE complexJobProperties = settablePropertySet.complex[0];
			/* Locate the settable property */
			/* If the property is null, we have got an invalid property */
			bool status = navHelper.LocateProperty(pair.Key, complexJobProperties, true) != null;
			return status;
		}
		#endregion

		private enum TRANSTYPE
		{
			HTTP = 0,
			FTP = 1,
			SMB = 2,
			NONE = 3,
		}
    }
}
namespace OsaSimulator.WS
{
	/// <summary>
	/// This is the XML shape of the device settings reply in the osa-1-1 namespace. It has four
	/// version attributes and device-info, device-setting, configuration and screens child
	/// elements.
	/// </summary>
	[System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class GetDeviceSettingsResponse
    {        
        [System.Xml.Serialization.XmlAttribute("generic")]
        public string genericversion;
        [System.Xml.Serialization.XmlAttribute("product-family")]
        public string productfalimy;
        [System.Xml.Serialization.XmlAttribute("product-version")]
        public string productversion;
        [System.Xml.Serialization.XmlAttribute("operation-version")]
        public string operationversion;

        [System.Xml.Serialization.XmlElement("device-info")]
        public OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo;
        [System.Xml.Serialization.XmlElement("device-setting")]
        public OSARemotableTypes.DEVICE_SETTING_TYPE devicesettings;
        [System.Xml.Serialization.XmlElement("configuration")]
        public OSARemotableTypes.CONFIGURATION_TYPE configuration;

        [System.Xml.Serialization.XmlElement("screens")]
        public SCREENS_INFO_TYPE screens;
		
		/// <summary>
		/// XmlSerializer requires a public parameterless constructor on each type it handles.
		/// </summary>
		public GetDeviceSettingsResponse()
		{
			
		}
		
		
		    /// <summary>
		    /// This wrapper makes each screen entry serialize as a &lt;screen&gt; child inside one
		    /// &lt;screens&gt; element.
		    /// </summary>
		    public class SCREENS_INFO_TYPE
    {
        [System.Xml.Serialization.XmlElement("screen")]
        public OSARemotableTypes.SCREEN_INFO_TYPE[] screen;
		public SCREENS_INFO_TYPE()
		{
		}
    }
    }
}
namespace OsaSimulator.WS
{
	using global::OSARemotableTypes;
	using global::OsaSimulator.Core;
	using global::OsaSimulator.Utility;
	using System;
	using System.Globalization;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Web.Script;
	using System.Web.Script.Serialization;

	/// <summary>Manage the GetDeviceSettings operation.</summary>
	class eOsaGetDeviceSettingsOperation
	{
		/// <summary>
		/// Holds the version passed to the most recent call.
		/// </summary>
		private int eosaVersion;

		/// <summary>Returns the device settings as JSON holding the settings XML.</summary>
		/// <param name="version">The eOsa version.</param>
		
		public string GetDeviceSettingsOperation(int version)
		{
			eosaVersion = version;
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			if (1 != eosaVersion)
			{
				var data = new
				{
					result = false,
					errCode = "InvalidArgs"
				};
				string msg = serializer.Serialize(data);
				return msg;
			}
			var securityHeaderSurrogate = new SecurityHeaderSurrogate();

			WSDL_BUILD_NUMBER_TYPE wsdlBuildNumberType;
			
			#region GetWSDLBuildNumberType
			// Writes a one-element document holding Device.WsdlVersion and deserializes it to get
			// the typed value. The element name written must be the root name this serializer
			// expects.
			XmlSerializer vSerializer = new XmlSerializer(typeof(WSDL_BUILD_NUMBER_TYPE));
			using (MemoryStream stream = new MemoryStream())
			{
				using (StreamReader rd = new StreamReader(stream))
				{
					// The XmlWriter is disposed before the stream is rewound, which flushes its
					// buffered output; reading earlier could find an incomplete document.
					using (XmlWriter writer = XmlWriter.Create(stream))
					{
						writer.WriteStartDocument();
						writer.WriteStartElement("WSDL_BUILD_NUMBER_TYPE");
						writer.WriteString(Device.WsdlVersion);
						writer.WriteEndElement();
						writer.WriteEndDocument();                       
					}
					// The writer left the position at the end, so the stream is rewound before the
					// reader starts.
					stream.Position = 0; // Set  the position to the beginning of the stream.
					wsdlBuildNumberType = (WSDL_BUILD_NUMBER_TYPE)vSerializer.Deserialize(rd);                   
				}
			}
			#endregion
            DEVICE_SETTING_TYPE devicesettings;
            CONFIGURATION_TYPE configuration;
            SCREEN_INFO_TYPE[] screens;   
			// The constructor fills devicesettings, configuration and screens through its out
			// parameters, while the device info comes from Execute.
			var operation = new GetDeviceSettingsOperation(securityHeaderSurrogate,ref wsdlBuildNumberType, out devicesettings, out configuration, out screens);
			
			object deviceInfoResult = operation.Execute();
			
			GetDeviceSettingsResponse response = new GetDeviceSettingsResponse();
            response.genericversion = Device.WsdlVersion;
            response.productfalimy = Device.Config.Product_family.ToString(CultureInfo.InvariantCulture);
            response.productversion = Device.Config.Product_version;
            response.operationversion = Device.Config.Operation_version;
            // The cast requires Execute to return a DEVICE_INFO_TYPE; anything else throws
            // InvalidCastException.
            response.deviceinfo = (DEVICE_INFO_TYPE)deviceInfoResult;
            response.devicesettings = devicesettings;
            response.configuration = configuration;
            // The wrapper is always created, so <screens> is written even when the screens array
            // is null.
            response.screens = new GetDeviceSettingsResponse.SCREENS_INFO_TYPE();
            response.screens.screen = screens;

			XmlSerializer serializer1 = new XmlSerializer(typeof(GetDeviceSettingsResponse), "urn:schemas-sc-jp:mfp:osa-1-1");
			
			string retVal;
			using (MemoryStream stream = new MemoryStream())
			{
				using (StreamReader rd = new StreamReader(stream))
				{
					XmlWriterSettings settings = new XmlWriterSettings();
					settings.Indent = true;
					settings.Encoding = System.Text.Encoding.UTF8;
					using (XmlWriter writer = XmlWriter.Create(stream, settings))
					{
						XmlSerializerNamespaces nsSerializer = new XmlSerializerNamespaces();
						// An empty prefix makes the osa namespace the default namespace. Supplying
						// this set also keeps the serializer from adding xsi and xsd declarations.
						nsSerializer.Add("", "urn:schemas-sc-jp:mfp:osa-1-1");
						serializer1.Serialize(writer, response, nsSerializer); 
					}
					// Same reason as before: the writer has been disposed and flushed, and the
					// stream is rewound before ReadToEnd.
					stream.Position = 0;
					retVal = rd.ReadToEnd();
				}
			}
			var data1 = new
			{
				result = true,
				data = retVal
			};
			string msg1 = serializer.Serialize(data1);
			msg1 = msg1.Replace("\\u003c", "<");
			msg1 = msg1.Replace("\\u003e", ">");
			return msg1;
		}
	}
}
namespace OsaSimulator.WS
{
	using System;
	using System.IO;
	using System.Reflection;
	using OsaSimulator.Core;
	using OsaSimulator.Utility;
	using OSARemotableTypes;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Web.Script.Serialization;


	/// <summary>Manage the get file attributes operation.</summary>
	class eOsaGetFileAttributesOperation
	{
		/// <summary>
		/// This is the data-filing operation set from the constructor that supplies file
		/// attributes.
		/// </summary>
		private DFOperation _df;

		/// <summary>Create a new instance of the <see cref="eOsaGetFileAttributesOperation"/> class.</summary>
		public eOsaGetFileAttributesOperation(DFOperation df)
		{
			this._df = df;
		}

		/// <summary>
		/// Success returns the attributes XML under "data", and failure returns "errCode". Any
		/// version other than 1 returns the bare string "InvalidArgs".
		/// </summary>
		public string GetFileAttributes(int eOsaVersion, int fileId, string pwd)
		{
			string retVal = string.Empty;

			if (1 != eOsaVersion)
			{
				return "InvalidArgs";
			}
			DFOperation.GetFileAttributesResult res = _df.GetFileAttributes( eOsaVersion, fileId, pwd);
			JavaScriptSerializer serializer = new JavaScriptSerializer();

			if (res.result)
			{
				var data = new
				{
					result = res.result,
					data = res.xmlData
				};
               
				retVal = serializer.Serialize(data);
				retVal = retVal.Replace("\\u003c", "<");
				retVal = retVal.Replace("\\u003e", ">");
			}
			else
			{
				var data = new
				{
					result = res.result,
					errCode = res.errCode
				};
				retVal = serializer.Serialize(data);
			}
			return retVal;
		}
	}
}
namespace OsaSimulator.WS
{
	using System;
	using System.IO;
	using System.Reflection;
	using OsaSimulator.Core;
	using OsaSimulator.Utility;
	using OSARemotableTypes;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Web.Script.Serialization;

	/// <summary>Manage the get free space operation.</summary>
	class eOsaGetFreeSpaceOperation
	{
		private DFOperation _df;
		public eOsaGetFreeSpaceOperation(DFOperation df)
		{
			_df = df;
		}

		/// <summary>
		/// Success returns six values from DFOperation, main, quick and user plus their area
		/// counterparts, and failure returns "errCode". Version 1 is the only one accepted.
		/// </summary>
		public string GetFreeSpace(int eOsaVersion)
		{
			string retVal = string.Empty;
			
			if (1 != eOsaVersion)
			{
				return "InvalidArgs";
			}
			DFOperation.GetFreeSpaceResult res = _df.GetFreeSpace(eOsaVersion);
			JavaScriptSerializer serializer = new JavaScriptSerializer();

			if (res.result)
			{
				var data = new
				{
					result = res.result,
					main = res.main,
					quick = res.quick,
					user = res.user,
					mainArea = res.mainArea,
					quickArea = res.quickArea,
					userArea = res.userArea
				};
				retVal = serializer.Serialize(data);
			}
			else
			{
				var data = new
				{
					result = res.result,
					errCode = res.errCode
				};
				retVal = serializer.Serialize(data);
			}
			return retVal;
		}
	}
}
namespace OsaSimulator.WS
{
	using System;
	using System.IO;
	using System.Reflection;
	using OsaSimulator.Core;
	using OsaSimulator.Utility;
	using OSARemotableTypes;
	using OsaSimulator.Properties;
	using System.Diagnostics;
	using System.Windows.Forms;

	/// <summary>EosaGetJobResultsOperation class.</summary>
	class eOsaGetJobResultsOperation
	{
		/// <summary>
		/// Returns the constant string "GetJobResults" and reads no job state.
		/// </summary>
		public string GetJobResults()
		{
			string retVal = "GetJobResults";

			return retVal;
		}
	}
}
namespace OsaSimulator.WS
{
	/// <summary>
	/// SetJobSettings deserializes the settable-elements description into this type. Its
	/// xml-doc-out element supplies the allowed values and constraints used in validation.
	/// </summary>
	[System.Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
	public class GetJobSettableElementsResponse
	{
		[System.Xml.Serialization.XmlElementAttribute("xml-doc-out")]
		public OSARemotableTypes.XML_DOC_DSC_TYPE xmldocout;

		public GetJobSettableElementsResponse()
		{
		}
	}
}
