/*
 * Simulates the AR-series device side of extended authority (EA) exchanges over the MFPCoreWS SOAP
 * service: checking user credentials, authorizing a job against returned limits, and sending the
 * Hello registration. AuthenticateUserCredentials and AuthorizeJob return true without contacting
 * the service when the session or EA authentication is disabled. For the "AR2 Series" device they
 * also send product family and versions; for any other device they send nulls. AuthorizeJob passes
 * the returned limits to CheckLimits, which looks up one color-mode entry for the job's limits
 * element. Several failure paths clear the shared Device.ControlPanel.isJobNativeJob flag.
 * SendHello resets the panel's helloResponse event at the start and sets it in its finally block.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using log4net;

using OSARemotableTypes;
using OsaSimulator.AppWS;
using OsaSimulator.Utility;
using OsaSimulator.Debug;
using OsaSimulator.WS;

/// <summary>
/// Handles EA specific functionality
/// </summary>
namespace OsaSimulator.Core
{
	/// <summary>
	/// Represents an extended authority (EA) session with an AR series
	/// device
	/// </summary>
    public class ArEaSession : EaSession
	{
		/// <summary>
		/// Creates a new <see cref="ArEaSession"/> instance.
		/// </summary>
		public ArEaSession () {}

		/// <summary>
		/// Authenticates the User Credentials
		/// </summary>
		/// <param name="cred">The cred.</param>
		/// <returns></returns>
        public override bool AuthenticateUserCredentials( CREDENTIALS_TYPE cred ) 
        {
            if(log.IsInfoEnabled)
            {
                log.Info("ArEaSession::AuthenticateUserCredentials() Begin");
            }

			// The null check comes before the enabled check, so a null credential throws even when
			// EA is switched off.
			if (cred == null) 
			{
				throw new ArgumentNullException("cred", Resource.ResourceManager["INVARGS"]);
			}

			// When EA is off, authentication counts as passed and the service is not called.
			if (!this.Enabled || !Device.UserConfig.ExternalAuthorityAuthenticationEnabled)
			{
                if(log.IsInfoEnabled)
                {
				    log.Info("ArEaSession::AuthenticateUserCredentials() End");
                }
				return true;
			}

			MFPCoreWS ws = Device.CreateMfpCoreWS();
			// The version goes by ref into the call, so the service may change this local copy;
			// nothing here writes it back to Device.WsdlVersion.
			string wsdlVersion = Device.WsdlVersion;
			ACL_DOC_TYPE merged = null;
			try
			{
				// This is an exact, case-sensitive match on the configured name, and only this
				// name selects the overload with product data.
				if (Device.SimulatorConfig.DeviceName == "AR2 Series") 
				{
					merged = ws.Authenticate(cred, Device.GetDeviceInfo(), ref wsdlVersion, 
						Device.Config.Product_family.ToString(CultureInfo.InvariantCulture), 
						Device.Config.Product_version, Device.Config.Operation_version);
				}
				else 
				{
					merged = ws.Authenticate(cred, Device.GetDeviceInfo(), ref wsdlVersion, null, null, null);
				}
			}
			catch (SoapException soap)
			{
				if(log.IsErrorEnabled)
				{
					log.Error(soap.Message, soap);
				}
                if(log.IsInfoEnabled)
                {
				    log.Info("ArEaSession::AuthenticateUserCredentials() END");
                }
			    // Clearing the flag sends later reads of it in AuthorizeJob and CheckLimits down
			    // the non-native path.
			    Device.ControlPanel.isJobNativeJob=false;
				// The dialog is modal on the control panel, so false is returned only after the
				// user dismisses it.
				MessageBox.Show(Device.ControlPanel, InternalErrors.AUTHENTICATE_FAILED_ERRORMSG + "\r\n\r\n" + soap.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Trace.WriteLine (string.Format(CultureInfo.InvariantCulture, "Exception occured in AuthenticateUserCredentials is: {0}", soap.Message));
				return false;
			}
			catch (WebException web)
			{
				if(log.IsErrorEnabled)
				{
					log.Error(web.Message, web);
				}
                if(log.IsInfoEnabled)
                {
				    log.Info("ArEaSession::AuthenticateUserCredentials() END");
                }
				Device.ControlPanel.isJobNativeJob=false;
				MessageBox.Show(Device.ControlPanel, InternalErrors.AUTHENTICATE_FAILED_ERRORMSG + "\r\n\r\n" + web.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Trace.WriteLine (string.Format(CultureInfo.InvariantCulture, "Exception occured in AuthenticateUserCredentials is: {0}", web.Message));
				return false;
			}

			// A call that returns without an exception but with no ACL document still counts as
			// failed authentication.
			if (merged == null)
			{
                if(log.IsInfoEnabled)
                {
				    log.Info("ArEaSession::AuthenticateUserCredentials() END");
                }

                Device.ControlPanel.isJobNativeJob=false;

				MessageBox.Show(
					Device.ControlPanel,
					Resource.ResourceManager.FormatMessage("AUTHENTICATEREQFAILED", ""),
					Generic.ApplicationTitle,
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error
					);

				return false;
			}

            if(log.IsInfoEnabled)
            {
			    log.Info("ArEaSession::AuthenticateUserCredentials() END");
            }

			// Success needs only a non-null ACL; its contents are not inspected here.
			return true;
		}

		/// <summary>
		/// Authorizes Job.
		/// </summary>
		/// <param name="j">The j.</param>
		/// <returns></returns>
        public override bool AuthorizeJob( Job j ) 
        {
			if (log.IsInfoEnabled)
			{
				log.Info("ArEaSession::AuthorizeJob() Begin");
			}

			if (j == null) 
			{
				throw new ArgumentNullException("j", Resource.ResourceManager["INVARGS"]);
			}

			bool answer = true;
			// As with authentication, a disabled session authorizes every job.
			if (!this.Enabled || !Device.UserConfig.ExternalAuthorityAuthenticationEnabled)
			{
				if (log.IsInfoEnabled)
				{
					log.Info("ArEaSession::AuthorizeJob() End");
				}
				return answer;
			}

			string wsdlVersion = Device.WsdlVersion;
			MFPCoreWS ws = Device.CreateMfpCoreWS();
			// The credential sent for authorization holds only the account id of the current UI
			// session.
			CREDENTIALS_BASE_TYPE cred = new CREDENTIALS_BASE_TYPE();
			cred.accountid = Device.UiSession.AccountId;

			MFP_JOB_ID_TYPE jobid = new MFP_JOB_ID_TYPE();
			jobid.Item = j.JobId;

			JOBSETTINGS_TYPE js = new JOBSETTINGS_TYPE();
			js.jobmode = new JOB_MODE_TYPE();
		
			// Native jobs report the mode chosen on the panel; all other jobs report an FTP send
			// mode.
			if (Device.ControlPanel.isJobNativeJob) 
			{
				js.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
			} 
			else 
			{
				js.jobmode.sysname = "JOB_MODE_FTP_SEND";
			}

			// User information is fetched from the EA only while Device.UserInfo is null, then
			// kept on the device for later calls.
			if (Device.UserInfo == null) 
			{
				WSDL_BUILD_NUMBER_TYPE tempVersion = WSDL_BUILD_NUMBER_TYPE.Item10022;
				tempVersion = WSDL_BUILD_NUMBER_TYPE.Item10023;

				string functionMetadata = null;
				string eaInfoMetadata = null;
				string eaInfoMetadata2 = null;
				GetLoginUserOperation getUserInfo = new GetLoginUserOperation(null, null, ref tempVersion, out functionMetadata, out eaInfoMetadata, out eaInfoMetadata2);
				Device.UserInfo = getUserInfo.UserInfofromEA(false);
			}
		
			LIMITS_DOC_TYPE soapMerged = new LIMITS_DOC_TYPE();
			LIMITS_TYPE[] merged = null;
		
			try 
			{
				if (Device.SimulatorConfig.DeviceName == "AR2 Series") 
				{
					soapMerged = ws.Authorize(
						jobid, cred, Device.GetDeviceInfo(),
						js, ref wsdlVersion,
						Device.Config.Product_family.ToString(CultureInfo.InvariantCulture), 
						Device.Config.Product_version, Device.Config.Operation_version);
					merged = soapMerged.limits;
				}
				else 
				{
					// Non-AR2 devices pass null for product family and versions.
					soapMerged = ws.Authorize(
						jobid, cred, Device.GetDeviceInfo(),
						js, ref wsdlVersion, null, null, null);
					merged = soapMerged.limits;
				}
			}
			catch (SoapException soap) 
			{
				if (log.IsErrorEnabled) 
				{
					log.Error(soap.Message, soap);
				}
				if (log.IsInfoEnabled)
				{
					log.Info("ArEaSession::AuthorizeJob() End");
				}
				MessageBox.Show(Device.ControlPanel, InternalErrors.AUTHORIZE_FAILED_ERRORMSG + "\r\n\r\n" + soap.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

				return false;
			} 
			catch (WebException web) 
			{
				if (log.IsErrorEnabled) 
				{
					log.Error(web.Message, web);
				}
				if (log.IsInfoEnabled)
				{
					log.Info("ArEaSession::AuthorizeJob() End");
				}
				MessageBox.Show(Device.ControlPanel, InternalErrors.AUTHORIZE_FAILED_ERRORMSG + "\r\n\r\n" + web.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

				return false;
			}

			// Native jobs with no limits throw after being set to ERROR, and the native flag is
			// cleared first; other jobs just return false.
			if (merged == null) 
			{	
				// A native job with no limits is marked ERROR, has its flag cleared, and ends with
				// a server-fault OsaException instead of returning false.
				if(Device.ControlPanel.isJobNativeJob) 
				{
					j.Status = E_JOB_STATUS_TYPE.ERROR;					
					Device.ControlPanel.isJobNativeJob = false;
					string faultMessage=Resource.ResourceManager.FormatMessage("AUTHORIZEREQFAILED", "");
					throw new OsaException(faultMessage, SoapException.ServerFaultCode,Resource.ResourceManager.FormatMessage("AUTHORIZEREQFAILED", ""));				
				}
	
				if (log.IsInfoEnabled) 
				{
					log.Info("ArEaSession::AuthorizeJob() End");
				}

				return false;
			}
			
			string jobElement = "SCANNER";

			// Job types other than COPY, PRINT, SCAN and DOCFILING are rejected here with
			// ArgumentOutOfRangeException.
			switch (j.JobId.jobtype) 
			{
				case E_MFP_JOB_TYPE.COPY: 
					jobElement = "COPY"; 
					break;
				case E_MFP_JOB_TYPE.PRINT: 
					jobElement = "PRINT"; 
					break;
				case E_MFP_JOB_TYPE.SCAN:
					jobElement = "SCANNER"; 
					break;
				case E_MFP_JOB_TYPE.DOCFILING:
					jobElement = "DOC-FILING-PRINT"; 
					break;
				default: 
					throw new ArgumentOutOfRangeException("Job type", Resource.ResourceManager["INVARGS"]);
			}

			if (log.IsInfoEnabled) 
			{
				log.Info("ArEaSession::AuthorizeJob() End");
			}

			// Every limit check here uses the MONOCHROME entry.
			string colorType = "MONOCHROME";
		
			// For native jobs, MxEaSession decides whether limits matter and maps the panel mode
			// to a limits element name; non-native jobs are checked under SCANNER.
			if(Device.ControlPanel.isJobNativeJob) 
			{
				if(!MxEaSession.IsCallAuthorizeRequired(Device.ControlPanel.NativeJobModeSelected)) 
				{
					return true;
				}
				jobElement = MxEaSession.GetJobLimitsType(Device.ControlPanel.NativeJobModeSelected);
			} 
			else 
			{
				jobElement = "SCANNER"; 
			}
			// Jobs mapped to SCAN-TO-HDD skip the limits check and are authorized.
			if(jobElement == "SCAN-TO-HDD") 
			{
				return true;
			}
			return CheckLimits(j, jobElement, colorType, merged);
		}

		/// <summary>
		/// Checks the limits.
		/// </summary>
		/// <param name="j">The j.</param>
		/// <param name="jobTypeLimit">The job type limit.</param>
		/// <param name="jobElementColorMode">The job element color mode.</param>
		/// <param name="limits">The limits.</param>
		/// <returns></returns>
		private static bool CheckLimits(Job j, string jobTypeLimit, string jobElementColorMode, LIMITS_TYPE[] limits)
		{
			if (log.IsInfoEnabled)
			{
				log.Info("ArEaSession::CheckLimits() Begin");
			}
			string errorMessage;
			// The path searched is limits, then the entry whose sysname matches, then its
			// "color-mode" property, then the limit whose sysname is the color mode. Example:
			// SCANNER › color-mode › MONOCHROME = "5" gives 5 > 0, so true; "0" or "-1" throws. If
			// no entry, property or limit matches, the method returns false.
			foreach (LIMITS_TYPE l in limits) 
			{
				if (jobTypeLimit == l.sysname) 
				{
					foreach (PROPERTY_LIMIT_TYPE p in l.property) 
					{
						if ("color-mode" == p.sysname) 
						{
							foreach (LIMIT_TYPE e in p.limit) 
							{
								if (e.sysname == jobElementColorMode) 
								{
									// int.Parse throws FormatException when the value is not an
									// integer; that exception is not caught here.
									if (int.Parse(e.Value, CultureInfo.InvariantCulture) > 0) 
									{
										if (log.IsInfoEnabled) 
										{
											log.Info("ArEaSession::CheckLimits() End");
										}
										return true;
									} 
									else 
									{
										errorMessage = string.Empty;
										if(Device.ControlPanel.isJobNativeJob) 
										{
											// A denied native job is cancelled and its flag
											// cleared before the exception, and it uses a
											// different message key from non-native jobs.
											j.ProcessJobCancel();						
											Device.ControlPanel.isJobNativeJob=false;
											errorMessage="AUTHORIZEACCESSDENIED";
										}
										else 
										{
											errorMessage="ACCDENIED";		
										}

										string faultMessage=Resource.ResourceManager.FormatMessage(errorMessage, "");

										// A denial is a client fault with an access-problem
										// detail, while the missing-limits case in AuthorizeJob is
										// a server fault.
										throw new OsaException(faultMessage, SoapException.ClientFaultCode,Resource.ResourceManager.FormatMessage("ACCESSPROB", ""));
									}
								}
							}
						}
					}
					// Only the first entry whose sysname matches is searched; later entries with
					// the same name are ignored.
					break;
				}
			}
			if (log.IsInfoEnabled) 
			{
				log.Info("ArEaSession::CheckLimits() End");
			}
			return false;
		}		

		/// <summary>
		/// Sends the hello.
		/// </summary>
		/// <param name="o">The o.</param>
        protected override void SendHello( object o) 
        {
            if(log.IsInfoEnabled)
            {
                log.Info("ArEaSession::SendHello() Begin");
            }

            // The wait cursor is put back to the default in the finally block, whatever the call's
            // outcome.
            Cursor.Current = Cursors.WaitCursor;

            // Waiters on helloResponse block from here until the finally block sets it again, on
            // success or failure.
            Device.ControlPanel.helloResponse.Reset();

			string wsdlVersion = Device.WsdlVersion;
            MFPCoreWS ws = Device.CreateMfpCoreWS();

            CREDENTIALS_TYPE eaCredential = new CREDENTIALS_TYPE();
			// The EA credential comes from the base session's stored user name and password; the
			// password goes in as an XML element in the OSA namespace inside opaque metadata.
			eaCredential.accountid = _eaUserName;
            eaCredential.metadata = new OPAQUE_DATA_TYPE();

			XmlDocument xrDoc = new XmlDocument();
			string eaCredNsUri = OsaNamespaceUri;

			XmlElement password = xrDoc.CreateElement("password", eaCredNsUri);

            password.InnerText = _eaPassword;
            eaCredential.metadata.Any = new XmlElement[] { password };

            OSA_REG_APPLICATION_TYPE[] osaApplications = new OSA_REG_APPLICATION_TYPE[Device.UserConfig.RegisteredOsaApps.Count];

            for (int i = 0; i < Device.UserConfig.RegisteredOsaApps.Count; i++) 
			{
                osaApplications[i] = new OSA_REG_APPLICATION_TYPE();
                // Each registered app string is split on '|' and only its first part is sent as
                // the name. The key is the list index, so "App|x" at index 0 gives name "App" and
                // key "0".
                string[] eaApp = ((string) Device.UserConfig.RegisteredOsaApps[i]).Split('|');
                osaApplications[i].name = eaApp[0];
                osaApplications[i].key = i.ToString(CultureInfo.InvariantCulture);
            }

            MFP_WEBSERVICE_TYPE[] mfpWsInfo = new MFP_WEBSERVICE_TYPE[1];
            mfpWsInfo[0] = new MFP_WEBSERVICE_TYPE();
            mfpWsInfo[0].name = "MFPCoreWS";

			// The port is chosen from the URL scheme: https gives 443 and anything else gives 80.
			// The service path is fixed.
			if (ws.Url.StartsWith("https"))
			{
				mfpWsInfo[0].port = "443";
			}
			else 
			{
				mfpWsInfo[0].port = "80";
			}

			mfpWsInfo [0].Value= "/MfpWebServices/MFPCoreWS.asmx";

			XmlSerializer s = new XmlSerializer(typeof(ACL_DOC_TYPE));
			// The ACL template is read from a data file. Its user info and feature list are then
			// replaced before sending, so only its other fields come from the file.
			TextReader r = new StreamReader (Utils.GetDataItemPath(@"\xml_doc_acl.xml"));
			ACL_DOC_TYPE acl;
			try 
			{
				acl = (ACL_DOC_TYPE)s.Deserialize(r);
			} 
			finally 
			{
				if (r != null) r.Dispose();
			}
			acl.userinfo = new CREDENTIALS_BASE_TYPE();
			acl.mfpfeature = new ACL_MAIN_FEATURE_TYPE[0];
			acl.userinfo.accountid = "";
            
			// Limits
			LIMITS_DOC_TYPE limit = new LIMITS_DOC_TYPE();
			LIMITS_TYPE[] limits = null;
			// The limits file holds a bare LIMITS_TYPE array, which is wrapped in a
			// LIMITS_DOC_TYPE for the Hello call.
			s = new XmlSerializer(typeof(LIMITS_TYPE[]));
			r = new StreamReader(Utils.GetDataItemPath("\\xml_doc_limits.xml"));
			try 
			{
				limits = (LIMITS_TYPE[])s.Deserialize(r);
			} 
			finally 
			{
				if (r != null) r.Dispose();
			}
			limit.limits = limits;
			try 
			{
				// The request is traced before the call. The response is traced only if Hello
				// returns without throwing.
				TraceView.WriteMessageRequest(
					"Hello",
					MessageEndpoint.MFP, MessageEndpoint.EA, MessageType.WS,
					ws.Url, Device.DeviceInfo, eaCredential, osaApplications, mfpWsInfo, acl, limits, Device.Counters, wsdlVersion);

				MFP_EXTENSIONS_TYPE extensions = null;
				// Unlike the other two methods, Hello always sends the product family (as a
				// base-10 string) and versions, whatever the device name.
				ws.Hello (
					Device.GetDeviceInfo (),
					eaCredential, osaApplications, mfpWsInfo, acl, limit, Device.Counters, extensions,
					ref wsdlVersion, Convert.ToString(Device.Config.Product_family, 10),
					Device.Config.Product_version, Device.Config.Operation_version);

				TraceView.WriteMessageResponse("Hello", MessageEndpoint.EA, MessageEndpoint.MFP, MessageType.WS, null);
			}
			catch (SoapException soap)
			{
				if(log.IsErrorEnabled)
				{
					log.Error(soap.Message, soap);
				}
				// This dialog shows only the fixed Hello failure text, not the SOAP message.
				MessageBox.Show(Device.ControlPanel, InternalErrors.HELLO_FAILED_ERRORMSG + "\r\n\r\n", Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (WebException web)
			{
				if(log.IsErrorEnabled)
				{
					log.Error(web.Message, web);
				}

				MessageBox.Show(Device.ControlPanel, InternalErrors.EACOMMERRORMSG, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
            catch (System.InvalidOperationException ioe)
            {
                if(log.IsErrorEnabled)
                {
                    log.Error(ioe.Message, ioe);
                }
				MessageBox.Show(Device.ControlPanel, InternalErrors.HELLO_FAILED_ERRORMSG + "\r\n\r\n" + ioe.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }			
			finally 
			{
				Cursor.Current = Cursors.Default;
                Device.ControlPanel.helloResponse.Set();
			}

            if(log.IsInfoEnabled)
            {
                log.Info("ArEaSession::SendHello() End");
            }
        }

		#region Instance Variables
		/// <summary>
		/// One static logger is shared by all instances and named after this class.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion

	}
}
