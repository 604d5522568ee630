/*
 * Acts as the device side of an external accounting authority session: it checks a user's
 * credentials with the MFPCoreWS service, clears each job against access rules and usage limits,
 * and registers the device with a Hello call. AuthorizeJob sends each job by type to a per-type
 * method that picks a color mode and an ACL feature name. All of these end in CheckACLandLimits,
 * which checks Device.Acl and then calls GetLimits to ask the service for limits. Results flow
 * back through shared static Device state: ControlPanel flags such as isJobNativeJob and
 * EALoginSuccess steer every step, and SheetCount receives the allowed sheet total. SendHello must
 * run before jobs are cleared, because it sets EaSession.AuthExEnabled, which decides whether
 * GetLimits sends extended credentials through AuthorizeEx.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using OSARemotableTypes;
using OsaSimulator.Debug;
using System.Web.Services.Protocols;
using System.Net;
using System.Globalization;
using OsaSimulator.Utility;
using OsaSimulator.WS;
using System.Xml;
using log4net;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using OsaSimulator.AppWS;
using OsaSimulator.Core;

namespace OsaSimulator.Core
{
    /// <summary>
    /// MXEaSession extends EaSession.
    /// It instantiates MFPCoreWS to enable calls to MFP Core Web Services.
    /// This class authenticates and Authorizes the Jobs.
    /// </summary>
    public class MxEaSession : EaSession
    {
        /// <summary>
        /// One logger per class, named after the declaring type; every Begin/End trace below is
        /// guarded by IsInfoEnabled so no message is built when info logging is off.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Reply of the last successful Hello call, written only by SendHello and read through
        /// HelloReturnValue; stays null until a Hello reply arrives, and keeps its old value when a
        /// Hello call fails.
        /// </summary>
        private MFP_EXTENSIONS_TYPE _mfpExtReturn;

        #region Properties

        /// <summary>
        /// returns the hello return from hello that exposes all the extensions the MFP supports.
        /// </summary>
        public MFP_EXTENSIONS_TYPE HelloReturnValue
        {
            get
            {
                // Can be null; SendHello checks for that before reading authextension.
                return _mfpExtReturn;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates the external authority session.
        /// </summary>
        public MxEaSession()
            : base()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Used to Authenticate the User based on the Credentials
        /// sends the OSA parameters and obtains an Authentication
        /// signal from the MFPCore WS.
        /// </summary>
        /// <param name="cred">
        /// The login credentials obtained from the User via login screen.
        /// The username/email Id/PIN and password.
        /// </param>
        /// <returns>
        /// true if Authentication succeeded.
        /// </returns>
        public override bool AuthenticateUserCredentials(CREDENTIALS_TYPE cred)
        {
            // Returns true only after the service hands back an ACL document; every failure path
            // clears isJobNativeJob, shows a dialog and returns false, so the caller only receives
            // a bool.
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthenticateUserCredentials() Begin ");
            }
            // if external authority disabled, stop immediately
            if ((!Enabled) || !(Device.UserConfig.ExternalAuthorityAuthenticationEnabled))
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("MxEaSession::AuthenticateUserCredentials() End ");
                }
                // With either the session's Enabled flag or the user setting off, the login is
                // accepted without any service call and _Acl is left as it was.
                return true;
            }

            // call authentication service
            string wsdlVersion = Device.WsdlVersion;
            // Starts null so the check after the try can tell a call that returned no document
            // from one that returned an ACL.
            ACL_DOC_TYPE acl = null;
            // A new proxy is made for each call and is not kept after the method returns.
            MFPCoreWS mfpCoreWS = Device.CreateMfpCoreWS();

            try
            {
                // wsdlVersion is a local copy of Device.WsdlVersion passed by ref, so any version
                // the service writes back stays in this method. The product family number is
                // turned to text with the invariant culture so the request does not depend on the
                // machine's locale.
                acl = mfpCoreWS.Authenticate(cred, Device.GetDeviceInfo(), ref wsdlVersion,
                                             Device.Config.Product_family.ToString(CultureInfo.InvariantCulture),
                                             Device.Config.Product_version, Device.Config.Operation_version);
            }
            catch (SoapException ex)
            {
                // server threw SOAP exception, display to user.
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
                // Cleared on every failure so the next job is not handled by the native device-job
                // paths, which read the control panel's job log.
                Device.ControlPanel.isJobNativeJob = false;
                // The control panel is the owner, so the box is modal to it; the trailing 0 passes
                // no MessageBoxOptions.
                MessageBox.Show(Device.ControlPanel, InternalErrors.AUTHENTICATE_FAILED_ERRORMSG + "\r\n\r\n" + ex.Message,
                    Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "Exception occured in AuthenticateUserCredentials is: {0}", ex.Message));
                
                return false;
            }
            catch (WebException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }

                // A WebException means no reply came back, so the user is asked whether to turn on
                // offline support before the failure itself is reported.
                DialogResult dialogResult = MessageBox.Show(InternalErrors.EA_CONCTN_FAILURE, Generic.ApplicationTitle, MessageBoxButtons.YesNo);
                // Only a Yes while offline support is still off changes anything: the flag is set
                // first, then saved, then passed to the control panel so its menu matches the
                // saved setting. A Yes when it is already on does nothing.
                if ((DialogResult.Yes == dialogResult) &&( Device.UserConfig.EAOfflineSupport == false))
                {
                    Device.UserConfig.EAOfflineSupport = true;
                    UserConfig.Save(Device.UserConfig);
                    Device.ControlPanel.AddRemoveOfflineSupport(Device.UserConfig.EAOfflineSupport);
                }

                // Turning on offline support does not rescue this login; the method still reports
                // the failure and returns false.
                Device.ControlPanel.isJobNativeJob = false;
                MessageBox.Show(Device.ControlPanel, InternalErrors.AUTHENTICATE_FAILED_ERRORMSG + "\r\n\r\n" + ex.Message,
                    Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "Exception occured in AuthenticateUserCredentials is: {0}", ex.Message));
               
                return false;
            }

            // A null reply with no exception is also a failure; the resource message
            // AUTHENTICATEREQFAILED is filled with an empty argument.
            if (acl == null)
            {
                // client threw exception, display to user.
                if (log.IsInfoEnabled)
                {
                    log.Info("MxEaSession::AuthenticateUserCredentials() End ");
                }
                Device.ControlPanel.isJobNativeJob = false;
                MessageBox.Show(Device.ControlPanel,
                    Resource.ResourceManager.FormatMessage("AUTHENTICATEREQFAILED",
                    new object[] { "" }),
                    Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return false;
            }
            // _Acl, from EaSession, is replaced only when the service returned a document, so a
            // failed login leaves the earlier ACL in place.
            _Acl = acl;
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthenticateUserCredentials() End ");
            }
            // Authentication succeeded
            return true;
        }


        /// <summary>
        /// Authorization request, obtains info about ACL and limits of a job.
        /// before carrying out a print/scan/fax or copy.
        /// </summary>
        /// <param name="j">Job to be authorized</param>
        /// <returns> Returns true if authorization succeeded.</returns>
        public override bool AuthorizeJob(Job j)
        {
            // Dispatch by job type. Each per-type method chooses a color mode and an ACL feature
            // name and ends in CheckACLandLimits, which may throw OsaException for non-eOSA jobs
            // instead of returning false.
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeJob() Begin");
            }
            // The null check comes before the disabled check, so a null job throws even when the
            // external authority is off.
            if (j == null)
            {
                throw new ArgumentNullException("j", Resource.ResourceManager["INVARGS"]);
            }

            // if external authority disabled, stop immediately
            if ((!Enabled) || !(Device.UserConfig.ExternalAuthorityAuthenticationEnabled))
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("MxEaSession::AuthorizeJob() End");
                }
                return true;
            }

            // Starts false so that a job type with no case below, which reaches default, is
            // refused.
            bool authResult = false;

            switch (j.JobId.jobtype)
            {
                case E_MFP_JOB_TYPE.SCAN:
                    // Fax kinds arrive as scan jobs. The fax flags are read from Device, not from
                    // the job, so they must already be set for the fax path to be taken.
                    if (Device.IsFaxjob || Device.IsIFaxjob || Device.IsDFFaxjob)
                    {
                        authResult = AuthorizeFaxJob(j);
                    }
                    else
                    {
                        authResult = AuthorizeScanJob(j);
                    }
                    break;

                case E_MFP_JOB_TYPE.PRINT:
                    authResult = AuthorizePrintJob(j);
                    break;

                case E_MFP_JOB_TYPE.COPY:
                    authResult = AuthorizeCopyJob(j);
                    break;

                case E_MFP_JOB_TYPE.DOCFILING:
                    authResult = AuthorizeDocFilingJob(j);
                    break;
                default:
                    break;
            }

            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeJob() End");
            }
            return authResult;
        }

        /// <summary>
        /// This method calls web service for retrieving LIMIT_DOC_TYPE.
        /// </summary>
        /// <param name="jobType">Job to be authorized</param>
        /// <returns></returns>
        private LIMITS_DOC_TYPE GetLimits(Job jobType)
        {
            // Builds the request for the service's limits call and returns its reply. Returns null
            // for a job type with no job mode, or when an eOSA job's call fails. A failed call for
            // any other job shows dialogs and returns the empty document made below, whose limits
            // field is null, which CheckACLandLimits treats as a refusal.
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::GetLimits() Begin");
            }

            string wsdlVersion = Device.WsdlVersion;
            MFPCoreWS mfpCoreWS = Device.CreateMfpCoreWS();
            
            // cred carries only the account id and goes to Authorize; newCredentials below also
            // carries metadata and goes to AuthorizeEx.
            CREDENTIALS_BASE_TYPE cred = new CREDENTIALS_BASE_TYPE();
            // GetNativeJobAccId is refreshed from the job log on every call, whether or not the
            // job is native.
            Device.ControlPanel.GetNativeJobAccId = Device.ControlPanel.PropertyJobLogItems["Account Id"];
            // Native device jobs take the account from the control panel's job log, and other jobs
            // take it from the UI session. The same choice is made twice, once for each credential
            // object.
            if (Device.ControlPanel.isJobNativeJob)
            {
                cred.accountid = Device.ControlPanel.PropertyJobLogItems["Account Id"];
            }
            else
            {
                cred.accountid = Device.UiSession.AccountId;
            }
            
            CREDENTIALS_TYPE newCredentials = new CREDENTIALS_TYPE();
            if (Device.ControlPanel.isJobNativeJob)
            {
                newCredentials.accountid = Device.ControlPanel.PropertyJobLogItems["Account Id"];
            }
            else
            {
                newCredentials.accountid = Device.UiSession.AccountId;
            }
            OPAQUE_DATA_TYPE metadata1 = new OPAQUE_DATA_TYPE();
            // Six fixed slots: 0 computer-name and 1 filename from the printer data log, 2 to 4
            // the first three user metadata entries, and 5 the fourth entry when charge codes are
            // on. Slots whose condition is not met stay null.
            metadata1.Any = new XmlElement[6];

            // Fetches user info when none is cached yet, before the metadata below reads it. The
            // operation is constructed with null arguments, and UserInfofromEA is called only after
            // a successful external login, so Device.UserInfo may stay null.
            if (Device.UserInfo == null)
            {
                WSDL_BUILD_NUMBER_TYPE wsdlBuildNumber = WSDL_BUILD_NUMBER_TYPE.Item10019;
                string loginWsdlVersion;
                string strMfpStatus;
                string optionExtensions;
                GetLoginUserOperation getLogin = new GetLoginUserOperation(null, null, ref wsdlBuildNumber, out loginWsdlVersion, out strMfpStatus, out optionExtensions);
                if (Device.ControlPanel.EALoginSuccess)
                {
                    Device.UserInfo = getLogin.UserInfofromEA(false);
                }
            }
            // AuthExEnabled is set by SendHello when the Hello reply lists AuthorizeEx. The same
            // test below chooses AuthorizeEx, so metadata is filled only when it will be sent.
            if (Device.EaSession.AuthExEnabled && Device.OSA40Model())
            {
                if (Device.ControlPanel.PrinterDataInfoJobLogItems.Count > 0)
                {
                    // Only the two keys below are copied; other printer data log keys are ignored.
                    foreach (string key in Device.ControlPanel.PrinterDataInfoJobLogItems.Keys)
                    {
                        if (key == "computer-name")
                        {
                            //Create WS BODY to send the PrinterDataInfo usercredentials
                            XmlElement element1 = (new XmlDocument()).CreateElement("property", OsaNamespaceUri);
                            // Each property element is created in its own new XmlDocument in the
                            // OSA namespace. A sys-name attribute holds the key name and the inner
                            // text holds the value, for example sys-name="filename" with the file
                            // name as text.
                            XmlAttribute attribute1 = element1.OwnerDocument.CreateAttribute("sys-name");
                            metadata1.Any[0] = element1;
                            attribute1.Value = key;
                            metadata1.Any[0].InnerText = Device.ControlPanel.PrinterDataInfoJobLogItems.Get(key);
                            metadata1.Any[0].Attributes.Append(attribute1);
                        }
                        if (key == "filename")
                        {
                            XmlElement element2 = (new XmlDocument()).CreateElement("property", OsaNamespaceUri);
                            XmlAttribute attribute2 = element2.OwnerDocument.CreateAttribute("sys-name");
                            metadata1.Any[1] = element2;
                            attribute2.Value = key;
                            metadata1.Any[1].InnerText = Device.ControlPanel.PrinterDataInfoJobLogItems.Get(key);
                            metadata1.Any[1].Attributes.Append(attribute2);
                        }
                    }

                }

                //Create WS BODY to send the user credentials--
                if (Device.ControlPanel.EALoginSuccess)
                {
                    // User properties are built differently from the ones above: the attribute
                    // name is the metadata entry's sysname and the attribute value is its Value,
                    // with no inner text. Device.UserInfo.metadata must have at least three
                    // entries here, and four when charge codes are on.
                    XmlElement element3 = (new XmlDocument()).CreateElement("property", OsaNamespaceUri);
                    XmlAttribute attribute3 = element3.OwnerDocument.CreateAttribute(Device.UserInfo.metadata[0].sysname);
                    metadata1.Any[2] = element3;
                    attribute3.Value = Device.UserInfo.metadata[0].Value;
                    metadata1.Any[2].Attributes.Append(attribute3);

                    XmlElement element4 = (new XmlDocument()).CreateElement("property", OsaNamespaceUri);
                    XmlAttribute attribute4 = element4.OwnerDocument.CreateAttribute(Device.UserInfo.metadata[1].sysname);
                    metadata1.Any[3] = element4;
                    attribute4.Value = Device.UserInfo.metadata[1].Value;
                    metadata1.Any[3].Attributes.Append(attribute4);

                    XmlElement element5 = (new XmlDocument()).CreateElement("property", OsaNamespaceUri);
                    XmlAttribute attribute5 = element5.OwnerDocument.CreateAttribute(Device.UserInfo.metadata[2].sysname);
                    metadata1.Any[4] = element5;
                    attribute5.Value = Device.UserInfo.metadata[2].Value;
                    metadata1.Any[4].Attributes.Append(attribute5);

                    // The fourth user entry is sent only with charge code support on; otherwise
                    // slot 5 stays null.
                    if (Device.UserConfig.ChargeCodeSupport == true)
                    {
                        XmlElement element6 = (new XmlDocument()).CreateElement("property", OsaNamespaceUri);
                        XmlAttribute attribute6 = element6.OwnerDocument.CreateAttribute(Device.UserInfo.metadata[3].sysname);
                        metadata1.Any[5] = element6;
                        attribute6.Value = Device.UserInfo.metadata[3].Value;
                        metadata1.Any[5].Attributes.Append(attribute6);
                    }
}
            }
                
            // Attached in every case, so when the extended branch is skipped the metadata holds
            // six null slots.
            newCredentials.metadata = metadata1;

            MFP_JOB_ID_TYPE mfpJobIdType = new MFP_JOB_ID_TYPE();
            // The job's own id is wrapped as the item of the MFP job id.
            mfpJobIdType.Item = jobType.JobId;

            JOBSETTINGS_TYPE jobSettings = new JOBSETTINGS_TYPE();

            jobSettings.jobmode = new JOB_MODE_TYPE();
            // A native device job sends the job mode chosen on the control panel unchanged; the
            // switch below derives modes only for other jobs.
            if (Device.ControlPanel.isJobNativeJob)
            {
                jobSettings.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
            }
            else
            {
                switch (jobType.JobId.jobtype)
                {
                    case E_MFP_JOB_TYPE.SCAN:
                        // The fax line choice maps to a job mode: null, empty, auto or line1 give
                        // JOB_MODE_FAX_SEND, line2 gives JOB_MODE_FAX_SEND2, and line3 gives
                        // JOB_MODE_FAX_SEND3. Any other value leaves sysname unset.
                        if (Device.IsFaxjob || Device.IsDFFaxjob)
                        {
                            COMPLEX_SET_TYPE fax = jobType.Elements.complex[0];
                            SuperDuperComplexNestedStructureNavigationHelper hlp = new SuperDuperComplexNestedStructureNavigationHelper();

                            FaxSend faxJob = jobType as FaxSend;
                            PROPERTY_SET_TYPE ps = null;
                            ps = faxJob.LineSelect;
                            if (ps == null || string.IsNullOrEmpty(ps.Value))
                            {
                                jobSettings.jobmode.sysname = "JOB_MODE_FAX_SEND";
                            }
                            else
                            {
                                switch (ps.Value)
                                {
                                    case "auto":
                                    case "line1":
                                        jobSettings.jobmode.sysname = "JOB_MODE_FAX_SEND";
                                        break;
                                    case "line2":
                                        jobSettings.jobmode.sysname = "JOB_MODE_FAX_SEND2";
                                        break;
                                    case "line3":
                                        jobSettings.jobmode.sysname = "JOB_MODE_FAX_SEND3";
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else if (Device.IsIFaxjob)
                        {
                            // Internet fax uses a single job mode with no line choice.
                            jobSettings.jobmode.sysname = "JOB_MODE_INTERNET_FAX_SEND";
                        }
                        else if (Device.ControlPanel.isJobNativeJob)
                        {
                            jobSettings.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
                        }
                        else
                        {
                            // The transfer protocol is read from the typed ScanJob property for
                            // eOSA jobs. Otherwise it is found by name inside the delivery-info
                            // complex of the job's first complex element.
                            COMPLEX_SET_TYPE scanJobComplex = jobType.Elements.complex[0];
                            SuperDuperComplexNestedStructureNavigationHelper hlp = new SuperDuperComplexNestedStructureNavigationHelper();
                            COMPLEX_SET_TYPE deliveryInfoComplex = hlp.LocateComplex("delivery-info", scanJobComplex);

                            ScanJob scanJob = jobType as ScanJob;
                            PROPERTY_SET_TYPE ps = null;
                            if (jobType.IseOSA)
                            {
                                ps = scanJob.TransferProtocol;
                            }
                            else
                            {
                                ps = hlp.LocateProperty("transfer-protocol", deliveryInfoComplex, true);
                            }

                            // No protocol falls back to FTP send. FTP, SMB and HTTP map to their
                            // own job modes, and any other value leaves sysname unset. For
                            // example, SMB gives JOB_MODE_SCAN_TO_SMB.
                            if (ps == null || string.IsNullOrEmpty(ps.Value))
                            {
                                jobSettings.jobmode.sysname = "JOB_MODE_FTP_SEND";
                            }
                            else
                            {
                                switch (ps.Value)
                                {
                                    case "FTP":
                                        jobSettings.jobmode.sysname = "JOB_MODE_FTP_SEND";
                                        break;

                                    case "SMB":
                                        jobSettings.jobmode.sysname = "JOB_MODE_SCAN_TO_SMB";
                                        break;

                                    case "HTTP":
                                        jobSettings.jobmode.sysname = "JOB_MODE_SCAN_TO_HTTP";
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                        break;

                    case E_MFP_JOB_TYPE.PRINT:
                        jobSettings.jobmode.sysname = "JOB_MODE_PRINT";
                        if ((Device.ControlPanel.isJobNativeJob) && (Device.ControlPanel.NativeJobModeSelected.CompareTo("JOB_MODE_LIST_PRINT") == 0))
                        {
                            jobSettings.jobmode.sysname = "JOB_MODE_LIST_PRINT";
                        }
                        break;

                    case E_MFP_JOB_TYPE.COPY:
                        if (Device.ControlPanel.isJobNativeJob)
                        {
                            jobSettings.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
                        }
                        else
                        {
                            jobSettings.jobmode.sysname = "JOB_MODE_COPIER";
                        }
                        break;

                    case E_MFP_JOB_TYPE.DOCFILING:
                        // Stored-document jobs are sent as reprints.
                        jobSettings.jobmode.sysname = "JOB_MODE_REPRINT";
                        break;

                    default:
                        // A job type with no job mode ends here with null before any service call,
                        // and CheckACLandLimits then returns false.
                        if (log.IsInfoEnabled)
                        {
                            log.Info("MxEaSession::GetLimits() End");
                        }
                        return null;
                }
            }
            // Starts as an empty document so that, after a non-eOSA failure below, the method
            // still returns an object whose limits are null.
            LIMITS_DOC_TYPE limit = new LIMITS_DOC_TYPE();
            try
            {
                // Same test as for the metadata: AuthorizeEx gets newCredentials with metadata,
                // while Authorize gets cred with only the account id. Both calls take the device
                // info, job settings and product values.
                if (Device.EaSession.AuthExEnabled && Device.OSA40Model())
                {
                    limit = mfpCoreWS.AuthorizeEx(mfpJobIdType, newCredentials, Device.GetDeviceInfo(),
                      jobSettings, ref wsdlVersion, Device.Config.Product_family.ToString(CultureInfo.InvariantCulture),
                      Device.Config.Product_version, Device.Config.Operation_version);
                }
                else{
                limit = mfpCoreWS.Authorize(mfpJobIdType, cred, Device.GetDeviceInfo(),
                    jobSettings, ref wsdlVersion, Device.Config.Product_family.ToString(CultureInfo.InvariantCulture), 
                    Device.Config.Product_version, Device.Config.Operation_version);
                }
            }
            catch (SoapException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }

                // eOSA jobs fail quietly with null, and no dialog is shown.
                if (jobType.IseOSA)
                {
                    return null;
                }
                MessageBox.Show(Device.ControlPanel, InternalErrors.AUTHORIZE_FAILED_ERRORMSG + "\r\n\r\n" + ex.Message,
                     Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                Trace.WriteLine("Exception occured in GetLimits is: {0}", ex.Message);
            }
            catch (WebException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
                if (jobType.IseOSA)
                {
                    return null;
                }
                // Same offline prompt as in AuthenticateUserCredentials: a Yes while offline
                // support is off turns it on, saves it and updates the control panel. The
                // authorization error is shown after either answer.
                DialogResult dialogResult = MessageBox.Show(InternalErrors.EA_CONCTN_FAILURE, Generic.ApplicationTitle, MessageBoxButtons.YesNo);

                if ((DialogResult.Yes == dialogResult) && (Device.UserConfig.EAOfflineSupport == false))
                {
                    Device.UserConfig.EAOfflineSupport = true;
                    UserConfig.Save(Device.UserConfig);
                    Device.ControlPanel.AddRemoveOfflineSupport(Device.UserConfig.EAOfflineSupport);
                }
                MessageBox.Show(Device.ControlPanel, InternalErrors.AUTHORIZE_FAILED_ERRORMSG + "\r\n\r\n" + ex.Message,
                    Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                Trace.WriteLine("Exception occured in GetLimits is: {0}", ex.Message);
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::GetLimits() End");
            }
            return limit;
        }

        /// <summary>
        /// Checks the job against the ACL and the limits returned by the external authority.
        /// </summary>
        /// <param name="j">Job to be authorized</param>
        /// <param name="aclJobMode">ACL feature name of the job</param>
        /// <param name="jobElementColorMode">Color mode of the job</param>
        /// <returns>true if the job is allowed.</returns>
        private bool CheckACLandLimits(Job j, string aclJobMode, string jobElementColorMode)
        {
            // Runs two gates in order. First, after an external login, the cached Device.Acl is
            // checked: a denied SCAN-TO-HDD feature refuses the job, and the feature named by
            // aclJobMode is checked for the job's color mode. Second, unless a native job's mode
            // needs no authorize call, GetLimits asks the service, and the limit for the job's
            // type and color must be positive. Refusals return false for eOSA jobs and throw
            // OsaException for others. A missing matching limit returns false with no message.
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::CheckACLandLimits() Begin");
            }
            if (Device.ControlPanel.EALoginSuccess)
            {
                // The color name is passed through Utils.AdjustColorModetoACL before it is
                // compared with ACL setting names and limit names below.
                jobElementColorMode = Utils.AdjustColorModetoACL(jobElementColorMode);

                if (Device.Acl.mfpfeature != null)
                {
                    foreach (ACL_MAIN_FEATURE_TYPE aclFeature in Device.Acl.mfpfeature)
                    {
                        // Both spellings are accepted. This test runs on every feature reached
                        // before the job's own feature, so a denied SCAN-TO-HDD that comes earlier
                        // in the list refuses any kind of job.
                        if ((aclFeature.sysname == "SCAN-TO-HDD") || (aclFeature.sysname == "SCAN_TO_HDD"))
                        {
                            if (aclFeature.allow.Equals(false))
                            {
                                return DisplayAuthAccessDenied(j);
                            }
                        }
                        
                        // Only the first feature whose sysname equals aclJobMode is checked. The
                        // break after it ends the feature loop, so features listed after it are
                        // not looked at, including a denied SCAN-TO-HDD.
                        if (aclJobMode == aclFeature.sysname)
                        {
                            // A matching feature with no setting constraints passes the ACL gate.
                            if (aclFeature.settingconstraints == null)
                            {
                                break;
                            }

                            foreach (ACL_PROPERTY_TYPE prop in aclFeature.settingconstraints)
                            {
                                // Only the color-mode constraint is checked; other constraint
                                // properties are ignored.
                                if ("color-mode" == prop.sysname)
                                {
                                    foreach (ACL_SETTING_TYPE setting in prop.setting)
                                    {
                                        // ACL must be checked for sub-feature if its a fax job
                                        if (Device.IsFaxjob || Device.IsIFaxjob)
                                        {
                                            // For fax and internet fax jobs the color settings
                                            // themselves are not compared. Instead, the FAX-SEND
                                            // or IFAX-SEND sub-feature must not be denied. This
                                            // check repeats once for each color setting in the
                                            // constraint.
                                            foreach (ACL_SUB_FEATURE_TYPE subFeature in aclFeature.subfeature)
                                            {
                                                if (Device.IsFaxjob)
                                                {
                                                    if (subFeature.sysname == "FAX-SEND")
                                                    {
                                                        if (subFeature.allow == false)
                                                        {
                                                            return DisplayAuthAccessDenied(j);
                                                        }
                                                    }
                                                }
                                                else if (Device.IsIFaxjob)
                                                {
                                                    if (subFeature.sysname == "IFAX-SEND")
                                                    {
                                                        if (subFeature.allow == false)
                                                        {
                                                            return DisplayAuthAccessDenied(j);
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        else if (setting.sysname == jobElementColorMode)
                                        {
                                            // A color setting whose name matches and whose value
                                            // is false refuses the job, for example
                                            // jobElementColorMode MONOCHROME meeting a MONOCHROME
                                            // setting set to false. Names that match no setting
                                            // pass.
                                            if (setting.Value == false)
                                            {
                                                return DisplayAuthAccessDenied(j);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // With no feature list at all, non-eOSA jobs are refused with an OsaException
                    // carrying a server fault code, and eOSA jobs get false.
                    if (!j.IseOSA)
                    {
                        string errorMessage = Resource.ResourceManager.FormatMessage("AUTHENTICATEACCESSDENIED", new object[] { "" });
                        throw new OsaException(errorMessage, SoapException.ServerFaultCode,
                        Resource.ResourceManager.FormatMessage("AUTHENTICATEACCESSDENIED", new object[] { "" }));
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Is this a device job which requires authorization
            if ((Device.ControlPanel.isJobNativeJob) && (IsCallAuthorizeRequired(Device.ControlPanel.NativeJobModeSelected) == false))
            {
                // Native job does not require authorize call
                return true;
            }

            // call authorize and retrieves limits
            LIMITS_DOC_TYPE jobLimits = GetLimits(j);

            // GetLimits returns null only for an unknown job type or an eOSA failure, and any
            // dialog has already been shown there, so this step just refuses.
            if (jobLimits == null)
            {
                return false;
            }

            LIMITS_TYPE[] limits = jobLimits.limits;

            // A native job with no limits is marked ERROR and leaves native mode before the
            // refusal; for a non-eOSA job the refusal is an OsaException.
            if ((limits == null) && (Device.ControlPanel.isJobNativeJob))
            {
                j.Status = OSARemotableTypes.E_JOB_STATUS_TYPE.ERROR;
                Device.ControlPanel.isJobNativeJob = false;
                if (!j.IseOSA)
                {
                    string errorMessage = Resource.ResourceManager.FormatMessage("AUTHORIZEREQFAILED", new object[] { "" });
                    throw new OsaException(errorMessage, SoapException.ServerFaultCode,
                    Resource.ResourceManager.FormatMessage("AUTHORIZEREQFAILED", new object[] { "" }));
                }
                return false;
            }

            // Other jobs with no limits, including the empty document GetLimits returns after a
            // failed call, are refused quietly.
            if (limits == null)
            {
                return false;
            }
            // Print job has only job element Limit, others have job set &
            // can have multiple job element limits.
            string jobType = string.Empty;

            // The job type string must equal a limit's sysname. Native jobs map their job mode
            // through GetJobLimitsType, and other jobs use their job kind. A non-native
            // stored-document job matches none of the branches and keeps the empty string.
            if (Device.ControlPanel.isJobNativeJob)
            {
                jobType = GetJobLimitsType(Device.ControlPanel.NativeJobModeSelected);
            }
            else if (j.JobId.jobtype == E_MFP_JOB_TYPE.PRINT)
            {
                jobType = "PRINT";
            }
            else if (j.JobId.jobtype == E_MFP_JOB_TYPE.SCAN)
            {
                if (Device.IsFaxjob || Device.IsDFFaxjob)
                {
                    jobType = "FAX-SEND";
                }
                else if (Device.IsIFaxjob)
                {
                    jobType = "I-FAX-SEND";
                }
                else
                {
                    jobType = "SCANNER";
                }
            }
            else if (j.JobId.jobtype == E_MFP_JOB_TYPE.COPY)
            {
                jobType = "COPY";
            }

            // Only the first limit named for the job type is examined; the break after it stops
            // the search whatever the result.
            foreach (LIMITS_TYPE lim in limits)
            {
                if (jobType == lim.sysname)
                {
                    foreach (PROPERTY_LIMIT_TYPE plim in lim.property)
                    {
                        if ("color-mode" == plim.sysname)
                        {
                            // Each entry is tried in turn. A parse error in one entry is logged by
                            // the catch blocks below, and the next entry is tried.
                            foreach (LIMIT_TYPE l in plim.limit)
                            {
                                try
                                {
                                    // Only the entry whose name matches the job's color mode
                                    // decides. For native jobs, allowed results also write
                                    // Device.ControlPanel.SheetCount.
                                    if (l.sysname == jobElementColorMode)
                                    {
                                        
                                        if (Device.ControlPanel.isJobNativeJob)
                                        {
                                            // Both counts come from the native job's resource log
                                            // and may be null.
                                            string docSetCount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                                            string copySetCount = Device.ControlPanel.ResourceJobLogItems.Get("Copies Count");
                                            if (Device.OSA40Model())
                                            {
                                                // The limit value is the remaining count. Above 0
                                                // the job is limited by it; 0 or less sends the job
                                                // to DisplayAuthErrorMessage, which refuses it.
                                                int limitCurCount = int.Parse(l.Value, CultureInfo.InvariantCulture);
                                                //Limited Job Case
                                                if (limitCurCount > 0)
                                                {
                                                    // Without both counts the job is allowed and
                                                    // SheetCount is left as it was.
                                                    if (docSetCount == null || copySetCount == null)
                                                    {
                                                        return true;
                                                    }
                                                    else
                                                    {
                                                        // The quota is compared with the sheet count alone.
                                                        // When it is enough, SheetCount becomes sheets times
                                                        // copies. Example: limit 10, 4 sheets and 3 copies
                                                        // give 10 >= 4, so SheetCount is 12 and the job is
                                                        // allowed.
                                                        int curDocSet = int.Parse(docSetCount, CultureInfo.InvariantCulture);
                                                        Device.ControlPanel.SheetCount = curDocSet;
                                                        // if job is allowed, enough quota for this job
                                                        if (limitCurCount >= curDocSet)
                                                        {
                                                            Device.ControlPanel.SheetCount = curDocSet * int.Parse(copySetCount, CultureInfo.InvariantCulture);
                                                            return true;
                                                        }
                                                        else
                                                        {
                                                            // When the sheets exceed the limit, the server's
                                                            // action for a suspended job decides SheetCount, and
                                                            // every action still returns true. Example with
                                                            // limit 3, 5 sheets and 2 copies: CONTINUE gives 10,
                                                            // STOP and DELETE give 3, and the two
                                                            // AFTER_PROCESSING_CURRENT_SET actions give 5. With
                                                            // 1 copy the AFTER actions give 3, and an unknown
                                                            // action leaves SheetCount at 5.
                                                            string suspendState = jobLimits.actionforsuspendedjob.ToUpper(CultureInfo.InvariantCulture);
                                                            switch (suspendState)
                                                            {
                                                                case "CONTINUE":
                                                                    // With more than one copy, all sheets of all copies
                                                                    // are counted; a single copy counts its sheets once.
                                                                    if (int.Parse(copySetCount) > 1)
                                                                    {
                                                                        Device.ControlPanel.SheetCount = int.Parse(copySetCount) * int.Parse(docSetCount);
                                                                    }
                                                                    else
                                                                    {
                                                                        Device.ControlPanel.SheetCount = int.Parse(docSetCount);
                                                                    }
                                                                    return true;

                                                                case "STOP":
                                                                    // Stopping caps the count at the remaining limit.
                                                                    Device.ControlPanel.SheetCount = int.Parse(l.Value);
                                                                    return true;

                                                                case "STOP_AFTER_PROCESSING_CURRENT_SET":

                                                                    // With several copies, one set of sheets is counted;
                                                                    // with one copy, the count is capped at the limit.
                                                                    if (int.Parse(copySetCount) > 1)
                                                                    {
                                                                        Device.ControlPanel.SheetCount = int.Parse(docSetCount);
                                                                    }
                                                                    else
                                                                    {
                                                                        Device.ControlPanel.SheetCount = int.Parse(l.Value);
                                                                    }
                                                                    return true;

                                                                case "DELETE":
                                                                    Device.ControlPanel.SheetCount = int.Parse(l.Value);
                                                                    return true;

                                                                case "DELETE_AFTER_PROCESSING_CURRENT_SET":
                                                                    if (int.Parse(copySetCount) > 1)
                                                                    {
                                                                        Device.ControlPanel.SheetCount = int.Parse(docSetCount);
                                                                    }
                                                                    else
                                                                    {
                                                                        Device.ControlPanel.SheetCount = int.Parse(l.Value);
                                                                    }
                                                                    return true;

                                                                default:
                                                                    return true;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    //Unlimited Job Case
                                                    return DisplayAuthErrorMessage(j);
                                                }
                                            }
                                            //OSA2.5 model
                                            else
                                            {
                                                // For the other models, a positive limit allows the
                                                // job with no quota comparison, and SheetCount
                                                // becomes sheets times copies. Example: limit 1, 4
                                                // sheets and 3 copies give SheetCount 12.
                                                if (int.Parse(l.Value, CultureInfo.InvariantCulture) > 0)
                                                {
                                                    if (docSetCount == null || copySetCount == null)
                                                    {
                                                        return true;
                                                    }
                                                    else
                                                    {
                                                        Device.ControlPanel.SheetCount = 
                                                            int.Parse(docSetCount, CultureInfo.InvariantCulture) * 
                                                            int.Parse(copySetCount, CultureInfo.InvariantCulture);
                                                        return true;
                                                    }
                                                }
                                                else
                                                {
                                                    return DisplayAuthErrorMessage(j);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Jobs that are not native only need a positive limit,
                                            // and SheetCount is not touched.
                                            if (int.Parse(l.Value, CultureInfo.InvariantCulture) > 0)
                                            {
                                                return true;
                                            }
                                            else
                                            {
                                                return DisplayAuthErrorMessage(j);
                                            }
                                        }
                                    }
                                }
                                catch (ArgumentNullException ex)
                                {
                                    if (log.IsErrorEnabled)
                                    {
                                        log.Error(ex.Message, ex);
                                    }
                                }
                                catch (FormatException ex)
                                {
                                    if (log.IsErrorEnabled)
                                    {
                                        log.Error(ex.Message, ex);
                                    }
                                }
                                catch (OverflowException ex)
                                {
                                    if (log.IsErrorEnabled)
                                    {
                                        log.Error(ex.Message, ex);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::CheckACLandLimits() End");
            }
            // Reached when no limit or color entry matched, and the job is refused without any
            // message.
            return false;
        }

        /// <summary>
        /// Refusal after a limits check that never returns true. SheetCount is zeroed first, even
        /// for eOSA jobs, which then just get false. A native job is cancelled and leaves native
        /// mode before the throw. The OsaException carries a client fault code, with
        /// AUTHORIZEACCESSDENIED for native jobs or ACCDENIED otherwise, and ACCESSPROB as detail.
        /// </summary>
        private static bool DisplayAuthErrorMessage(Job j)
        {
            Device.ControlPanel.SheetCount = 0;
            string errMsgKey = string.Empty;
            if (j.IseOSA)
            {
                return false;
            }
            if (Device.ControlPanel.isJobNativeJob)
            {
                j.ProcessJobCancel();
                Device.ControlPanel.isJobNativeJob = false;
                errMsgKey = "AUTHORIZEACCESSDENIED";
            }
            else
            {
                errMsgKey = "ACCDENIED";
            }
            string errorMessage = Resource.ResourceManager.FormatMessage(errMsgKey, new object[] { "" });
            throw new OsaException(errorMessage, SoapException.ClientFaultCode,
            Resource.ResourceManager.FormatMessage("ACCESSPROB", new object[] { "" }));
        }

        /// <summary>
        /// Reports access denied.
        /// returns false for an eOSA job, else throws an exception.
        /// </summary>
        /// <param name="j"></param>
        /// <returns></returns>
        private bool DisplayAuthAccessDenied(Job j)
        {
            //eOSA job, return false
            if (j.IseOSA)
            {
                return false;
            }
            
            //If Devx job, throw exception, and cancel job quietly
            if (Device.ControlPanel.isJobNativeJob)
            {
                j.ProcessJobCancel();
                Device.ControlPanel.isJobNativeJob = false;
                string errorMessage = Resource.ResourceManager.FormatMessage("AUTHENTICATEACCESSDENIED", new object[] { "" });
                throw new OsaException(errorMessage, SoapException.ServerFaultCode,
                Resource.ResourceManager.FormatMessage("AUTHENTICATEACCESSDENIED", new object[] { "" }));
            }
            else
            {
                // Unlike DisplayAuthErrorMessage, these refusals carry a server fault code and
                // leave SheetCount unchanged.
                string errorMessage = Resource.ResourceManager.FormatMessage("ACCDENIED", new object[] { "" });
                throw new OsaException(errorMessage, SoapException.ServerFaultCode,
                Resource.ResourceManager.FormatMessage("ACCDENIED", new object[] { "" }));
            }
        }

        /// <summary>
        /// Utility method for mapping jobmode to limits type
        /// </summary>
        /// <param name="jobMode"></param>
        /// <returns></returns>
        public static string GetJobLimitsType(string jobMode)
        {
            // Maps a device job mode to the limit name that CheckACLandLimits compares with each
            // limit's sysname. For example, JOB_MODE_META_FTP gives SCANNER and
            // JOB_MODE_POLLING_MODE2 gives FAX2-SEND. An unknown or null mode gives an empty
            // string. The End message is logged only for an unmatched mode, since every match
            // returns at once.
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::GetJobLimitsType() Begin");
            }
            switch (jobMode)
            {
                case "JOB_MODE_COPIER":
                    return "COPY";

                case "JOB_MODE_PRINT":
                case "JOB_MODE_DIRECT_PRINT_EMAIL":
                case "JOB_MODE_DIRECT_PRINT_WEB":
                case "JOB_MODE_DIRECT_PRINT_FTP":
                case "JOB_MODE_DIRECT_PRINT_USB":
                case "JOB_MODE_DIRECT_PRINT_SMB":
                    return "PRINT";

                case "JOB_MODE_SCAN_TO_DESKTOP":
                case "JOB_MODE_SCAN_TO_SMB":
                case "JOB_MODE_SCAN_TO_USB":
                case "JOB_MODE_FTP_SEND":
                case "JOB_MODE_E_MAIL_SEND":
                case "JOB_MODE_META_E_MAIL":
                case "JOB_MODE_META_FTP":
                case "JOB_MODE_META_DESKTOP":
                case "JOB_MODE_META_SMB":
                case "JOB_MODE_TWAIN_PRE_SCAN":
                case "JOB_MODE_TWAIN":
                case "JOB_MODE_SCAN_TO_HTTP":
                    return "SCANNER";

                case "JOB_MODE_REPRINT":
                    return "DOC-FILING-PRINT";

                case "JOB_MODE_LIST_PRINT":
                    return "LIST-PRINT";

                case "JOB_MODE_FAX_SEND":
                case "JOB_MODE_PC_FAX_SEND":
                case "JOB_MODE_POLLING_MODE":
                case "JOB_MODE_MULTI_POLLING":
                    return "FAX-SEND";

                case "JOB_MODE_PC_FAX_SEND2":
                case "JOB_MODE_POLLING_MODE2":
                case "JOB_MODE_FAX_SEND2":
                    return "FAX2-SEND";

                case "JOB_MODE_INTERNET_FAX_SEND":
                case "JOB_MODE_PC_I_FAX_SEND":
                case "JOB_MODE_DIRECT_SMTP_SEND":
                case "JOB_MODE_PC_DIRECT_SMTP_SEND":
                    return "I-FAX-SEND";

                case "JOB_MODE_SCAN_TO_HDD":
                    return "SCAN-TO-HDD";

                default:
                    break;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::GetJobLimitsType() End");
            }
            return string.Empty;
        }

        /// <summary>
        /// Lists native job modes that are cleared without the limits call, such as receives,
        /// relays, transfers and polling prints. CheckACLandLimits lets a native job in one of
        /// these modes through after the ACL check. Any other mode, null included, needs the call
        /// and gives true.
        /// </summary>
        public static bool IsCallAuthorizeRequired(string jobMode)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::IsCallAuthorizeRequired() Begin");
            }
            switch (jobMode)
            {
                case "JOB_MODE_INTERNET_FAX_RECEIVE":
                case "JOB_MODE_INTERNET_FAX_PRINT":
                case "JOB_MODE_FAX_RECEIVE":
                case "JOB_MODE_FAX_RECEIVE2":
                case "JOB_MODE_FAX_PRINT":
                case "JOB_MODE_FAX_PRINT2":
                case "JOB_MODE_DIRECT_SMTP_RECEIVE":
                case "JOB_MODE_DIRECT_SMTP_PRINT":
                case "JOB_MODE_POLLING_PRINT":
                case "JOB_MODE_POLLING_PRINT2":
                case "JOB_MODE_MULTI_POLLING_PRINT":
                case "JOB_MODE_MULTI_POLLING_PRINT2":
                case "JOB_MODE_E_MAIL_FTP_SEND":
                case "JOB_MODE_RESEND":
                case "JOB_MODE_TRF_FAX":
                case "JOB_MODE_TRF_FAX2":
                case "JOB_MODE_TRF_I_FAX":
                case "JOB_MODE_TRF_DIRECT_SMTP":
                case "JOB_MODE_RELAY_FAX":
                case "JOB_MODE_RELAY_FAX2":
                case "JOB_MODE_RELAY_I_FAX":
                case "JOB_MODE_RELAY_DIRECT_SMTP":
                case "JOB_MODE_RELAY_E_MAIL":
                case "JOB_MODE_SCAN_TO_MEMBOX":
                case "JOB_MODE_AUTOTRF_E_MAIL":
                case "JOB_MODE_AUTOTRF_FTP":
                case "JOB_MODE_AUTOTRF_DESKTOP":
                case "JOB_MODE_AUTOTRF_SMB":
                case "JOB_MODE_ADMINTRF_E_MAIL":
                case "JOB_MODE_ADMINTRF_FTP":
                case "JOB_MODE_ADMINTRF_DESKTOP":
                case "JOB_MODE_ADMINTRF_SMB":
                case "JOB_MODE_REMOTE_POLLING":
                case "JOB_MODE_REMOTE_POLLING2":
                case "JOB_MODE_LOST_JOB":
                case "JOB_MODE_UNKNOWN": 
                case "JOB_MODE_JMODE_NON":
                    return false;
                default:
                    break;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::IsCallAuthorizeRequired() End");
            }
            return true;
        }

        /// <summary>
        /// Turns the native job's Color Mode entry into a color name for the ACL and limits checks.
        /// On a monochrome model, on a specific device name, or with no entry, FULL_COLOR and AUTO
        /// become FULL-COLOR and everything else, empty included, becomes MONOCHROME. Otherwise
        /// only FULL_COLOR and AUTO are rewritten, and other values pass through. Example: an empty
        /// entry gives MONOCHROME, and AUTO gives FULL-COLOR on any model.
        /// </summary>
        private string GetNativeJobColorSetting()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::GetNativeJobColorSetting() Begin");
            }
            string jobColor = Device.ControlPanel.PropertyJobLogItems.Get("Color Mode");
            if (string.IsNullOrEmpty(jobColor) || Device.SimulatorConfig.DeviceName == "MX-B Series" || Device.OSAMonochromeModel())
            {
                if ("FULL_COLOR" == jobColor || "AUTO" == jobColor)
                {
                    jobColor = "FULL-COLOR"; //improper setting in the devx simulator - auto setting must be a drop down box
                }
                else
                {
                    jobColor = "MONOCHROME";
                }
            }
            else
            {
                if ("FULL_COLOR" == jobColor || "AUTO" == jobColor)
                {
                    jobColor = "FULL-COLOR";
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::GetNativeJobColorSetting() End");
            }
            return jobColor;

        }

        /// <summary>
        /// Chooses the scan job's color in this order. Application compatibility on with no
        /// color-mode property in the virtual model gives MONOCHROME. A native job reads its job
        /// log. Two specific device names give MONOCHROME. Otherwise the typed ScanJob's ColorMode
        /// is used. All scan jobs are checked under the IMAGE-SEND feature.
        /// </summary>
        private bool AuthorizeScanJob(Job scanJob)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeScanJob() Begin");
            }
            bool isColorModeAvailable = Utils.CheckColorModePropertyInVirtualModel(scanJob.JobId.jobtype);
            // Get Job color, the label for dropdown option only contains "Auto Color detection" - No other color option for scanjob
            string colorTuple = string.Empty;
            if (Device.ControlPanel.EnableApplicationCompatibility && isColorModeAvailable == false)
            {
                colorTuple = "MONOCHROME";
            }
            else if (Device.ControlPanel.isJobNativeJob)
            {
                colorTuple = GetNativeJobColorSetting();
            }
            else
            {
                //For Half-VGA devices No option to select color mode on UI. Hence consider that job is MONOCHROME.
                if (Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 32 Series" || Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 35 Series")
                {
                    colorTuple = "MONOCHROME";
                }
                else
                {
                    ScanJob scanJobTyped = scanJob as ScanJob;
                    colorTuple = scanJobTyped.ColorMode.Value;
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeScanJob() End");
            }
            return CheckACLandLimits(scanJob, "IMAGE-SEND", colorTuple);

        }

        /// <summary>
        /// Fax jobs are always checked as MONOCHROME under IMAGE-SEND; the fax sub-feature test in
        /// CheckACLandLimits handles the fax-specific part.
        /// </summary>
        private bool AuthorizeFaxJob(Job faxjob)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeScanJob() Begin");
            }
            bool isColorModeAvailable = Utils.CheckColorModePropertyInVirtualModel(faxjob.JobId.jobtype);
            // Get Job color, the label for dropdown option only contains "Auto Color detection" - No other color option for scanjob
            string colorTuple = string.Empty;
            colorTuple = "MONOCHROME";
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeScanJob() End");
            }
            return CheckACLandLimits(faxjob, "IMAGE-SEND", colorTuple);

        }

        private bool AuthorizePrintJob(Job printJob)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizePrintJob() Begin");
            }
            // AUTO is only a starting value, and every branch below replaces it. The branches are
            // tried in order: compatibility mode without a color property, the native job log,
            // monochrome device names or models, then the ColorMode of a DFPrint or PrintJob.
            string colorTuple = "AUTO";
            bool isColorModeAvailable = Utils.CheckColorModePropertyInVirtualModel(printJob.JobId.jobtype);
            if (Device.ControlPanel.EnableApplicationCompatibility && isColorModeAvailable == false)
            {
                colorTuple = "MONOCHROME";
            }
            else if (Device.ControlPanel.isJobNativeJob)
            {
                colorTuple = GetNativeJobColorSetting();
            }
            else if ((Device.SimulatorConfig.DeviceName == "MX-B Series") || (Device.OSAMonochromeModel()) || (Device.SimulatorConfig.DeviceName
                == "MX-B 35 Printer Series"))
            //The third condition in above "if" is for MX-B350P or MX-B 355 model.
            {
                colorTuple = "MONOCHROME";
            }
            else if (Device.IsDFPrintjob)
            {
                DFPrint pj = printJob as DFPrint;
                colorTuple = pj.ColorMode.Value;
            }
            else
            {
                PrintJob pj = printJob as PrintJob;
                colorTuple = pj.ColorMode.Value;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizePrintJob() End");
            }
            return CheckACLandLimits(printJob, "PRINT", colorTuple);
        }

        private bool AuthorizeCopyJob(Job copyJob)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeCopyJob() Begin");
            }
            // Native copies read their job log, and other copies use the typed CopyJob's
            // ColorMode. Copies are checked under the COPY feature.
            string colorTuple = string.Empty;
            if (Device.ControlPanel.isJobNativeJob)
            {
                colorTuple = GetNativeJobColorSetting();
            }
            else
            {
                CopyJob cj = copyJob as CopyJob;
                colorTuple = cj.ColorMode.Value;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeCopyJob() End");
            }
            return CheckACLandLimits(copyJob, "COPY", colorTuple);
        }

        private bool AuthorizeDocFilingJob(Job docfilJob)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeDocFilingJob() Begin");
            }
            // Non-native stored-document jobs are checked as FULL_COLOR, and CheckACLandLimits
            // passes the name through AdjustColorModetoACL.
            string colorTuple = "FULL_COLOR";
            if (Device.ControlPanel.isJobNativeJob)
            {
                colorTuple = GetNativeJobColorSetting();
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::AuthorizeDocFilingJob() End");
            }
            // Native stored-document jobs get an extra denial check across the whole feature list,
            // without the early stop CheckACLandLimits applies after the job's own feature.
            if (Device.ControlPanel.isJobNativeJob)
            {
                foreach (ACL_MAIN_FEATURE_TYPE aclFeature in Device.Acl.mfpfeature)
                {
                    if ((aclFeature.sysname == "SCAN-TO-HDD") || (aclFeature.sysname == "SCAN_TO_HDD"))
                    {
                        if (aclFeature.allow.Equals(false))
                        {
                            return DisplayAuthAccessDenied(docfilJob);
                        }
                    }
                }

                // EA always gives this privilege to Scan to HDD job from error message
                if (Device.ControlPanel.NativeJobModeSelected.CompareTo("JOB_MODE_SCAN_TO_HDD") == 0 &&
                    Device.OSA20Model() && Device.SimulatorConfig.DeviceName != "AR2 Series")
                {
                    // Native scan-to-HDD jobs on an OSA20 model, except on one device name, are
                    // allowed here without the limits call.
                    return true;
                }
            }
            return CheckACLandLimits(docfilJob, "DOC-FILING-PRINT", colorTuple);
        }

        /// <summary>
        /// Used to send the Hello request to the webservice and gets the
        /// ACL settings for authorizing users.
        /// </summary>
        protected override void SendHello(object o)
        {
            // Runs the Hello registration. helloResponse is reset at the start and set in the
            // finally block, so a thread waiting on it is released whether the Hello call succeeds
            // or throws one of the caught exceptions. The wait cursor is restored in the same
            // finally block.
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::SendHello() Begin");
            }
            Cursor.Current = Cursors.WaitCursor;
            Device.ControlPanel.helloResponse.Reset();

            string wsdlVersion = Device.WsdlVersion;
            MFPCoreWS mfpCoreWS = Device.CreateMfpCoreWS();

            CREDENTIALS_TYPE credentials = new CREDENTIALS_TYPE();
            // The external authority's own user name and password go in the credentials: the
            // account id holds the name, and a single password element in the OSA namespace holds
            // the password.
            credentials.accountid = _eaUserName;
            credentials.metadata = new OPAQUE_DATA_TYPE();
            string xmlNamespace = OsaNamespaceUri;
            XmlElement element = (new XmlDocument()).CreateElement("password", xmlNamespace);
            element.InnerText = _eaPassword;
            credentials.metadata.Any = new XmlElement[] { element };

            //Create xml for osa_registered_applications
            //The name and key of the registered application is extracted from the registered_apps
            //list in configuration
            OSA_REG_APPLICATION_TYPE[] registeredApplications =
                new OSA_REG_APPLICATION_TYPE[Device.UserConfig.RegisteredOsaApps.Count];

            // Each configured entry is split on '|', and only its first part is sent as the name;
            // the key is the entry's position. Example: a third entry App|x is sent as name App
            // with key 2.
            for (int i = 0; i < Device.UserConfig.RegisteredOsaApps.Count; ++i)
            {
                registeredApplications[i] = new OSA_REG_APPLICATION_TYPE();
                string[] details = ((string)Device.UserConfig.RegisteredOsaApps[i]).Split('|');
                registeredApplications[i].name = details[0];
                registeredApplications[i].key = i.ToString(CultureInfo.InvariantCulture);
            }

            MFP_WEBSERVICE_TYPE[] wsr = new MFP_WEBSERVICE_TYPE[1];
            wsr[0] = new MFP_WEBSERVICE_TYPE();
            wsr[0].name = "MFPCoreWS";
            // The advertised port follows the proxy URL's scheme: 443 for an https URL and 80
            // otherwise. The path is fixed.
            if (mfpCoreWS.Url.StartsWith("https"))
            {
                wsr[0].port = "443";
            }
            else
            {
                wsr[0].port = "80";
            }
            wsr[0].Value = "/MfpWebServices/MFPCoreWS.asmx";

            //Read the ACL and limits documents
            XmlSerializer xs = new XmlSerializer(typeof(ACL_DOC_TYPE));
            string xml_doc_acl = "\\xml_doc_acl.xml";
            LIMITS_DOC_TYPE xml_doc_limitsdoc = new LIMITS_DOC_TYPE();
            LIMITS_TYPE[] XMLDOC_DOC_LIMITS = null;
            ACL_DOC_TYPE xml_doc_acldoc = null;
            // DTDs are ignored and no resolver is set, so reading the two data files fetches
            // nothing outside them.
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.DtdProcessing = DtdProcessing.Ignore;
            readerSettings.XmlResolver = null;

            try
            {
                // The ACL document comes from a data file found through Utils.GetDataItemPath; its
                // userinfo is replaced by an empty credentials object before sending.
                using (TextReader reader = new StreamReader(Utils.GetDataItemPath(xml_doc_acl)))
                {
                    xml_doc_acldoc = (ACL_DOC_TYPE)xs.Deserialize(XmlReader.Create(reader, readerSettings));
                }
                xml_doc_acldoc.userinfo = new CREDENTIALS_BASE_TYPE();

                // The limits file holds a bare LIMITS_TYPE array, so a new serializer is made for
                // that type and the array is wrapped in xml_doc_limitsdoc.
                xs = new XmlSerializer(typeof(LIMITS_TYPE[]));
                using (TextReader reader = new StreamReader(Utils.GetDataItemPath("\\xml_doc_limits.xml")))
                {
                    XMLDOC_DOC_LIMITS = (LIMITS_TYPE[])xs.Deserialize(XmlReader.Create(reader, readerSettings));
                }
                xml_doc_limitsdoc.limits = XMLDOC_DOC_LIMITS;
            }
            catch (FileLoadException exFileLoad)
            {
                // File errors are shown but do not stop Hello. The call below still goes out with
                // whatever was loaded, possibly null documents.
                if (log.IsErrorEnabled)
                {
                    log.Error(exFileLoad.Message, exFileLoad);
                }
                MessageBox.Show(Device.ControlPanel, Generic.Helloexception + "\r\n\r\n" + exFileLoad.Message,
                     Generic.FILE_ERROR_ACLLIMITS, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            catch (FileNotFoundException exFileNotFound)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exFileNotFound.Message, exFileNotFound);
                }
                MessageBox.Show(Device.ControlPanel, Generic.Helloexception + "\r\n\r\n" + exFileNotFound.Message,
                     Generic.FILE_ERROR_ACLLIMITS, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            catch (DirectoryNotFoundException exDirNotFound)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exDirNotFound.Message, exDirNotFound);
                }
                MessageBox.Show(Device.ControlPanel, Generic.Helloexception + "\r\n\r\n" + exDirNotFound.Message,
                     Generic.FILE_ERROR_ACLLIMITS, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            catch (IOException exFileIo)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exFileIo.Message, exFileIo);
                }
                MessageBox.Show(Device.ControlPanel, Generic.Helloexception + "\r\n\r\n" + exFileIo.Message,
                     Generic.FILE_ERROR_ACLLIMITS, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            catch (ArgumentNullException exArgNull)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exArgNull.Message, exArgNull);
                }
                MessageBox.Show(Device.ControlPanel, Generic.Helloexception + "\r\n\r\n" + exArgNull.Message,
                     Generic.FILE_ERROR_ACLLIMITS, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            catch (ArgumentException exArgNull)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exArgNull.Message, exArgNull);
                }
                MessageBox.Show(Device.ControlPanel, Generic.Helloexception + "\r\n\r\n" + exArgNull.Message,
                     Generic.FILE_ERROR_ACLLIMITS, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            catch (InvalidOperationException exInvalidXml)
            {
                // A data file that is not well-formed XML, as the serializer reports it.
                if (log.IsErrorEnabled)
                {
                    log.Error(exInvalidXml.Message, exInvalidXml);
                }
                MessageBox.Show(Device.ControlPanel, Generic.Helloexception + "\r\n\r\n" + exInvalidXml.Message,
                     Generic.FILE_ERROR_ACLLIMITS, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }


             try
            {

                // The request is written to the trace view before the call, so it appears even if
                // the call fails.
                TraceView.WriteMessageRequest("Hello", MessageEndpoint.MFP, MessageEndpoint.EA, MessageType.WS,
                    new object[] { mfpCoreWS.Url, Device.DeviceInfo, credentials, registeredApplications, 
                    wsr, xml_doc_acldoc, XMLDOC_DOC_LIMITS, Device.Counters, wsdlVersion});

                MFP_EXTENSIONS_TYPE mfpExtTyp = null;
                string EAwsdlVersion = "1.0.0.23";
                // The extended Hello runs only on OSA35 or OSA40 models with the session enabled,
                // and only when IC card support, offline support, or a service version equal to
                // EAwsdlVersion applies. All other cases use the plain Hello below with no
                // extensions.
                if ((Device.OSA35Model() || Device.OSA40Model()) && Device.EaSession.Enabled
                    && (Device.UserConfig.ICCardSupport || Device.UserConfig.EAOfflineSupport || wsdlVersion == EAwsdlVersion))
                {
                    //creating mfpExtTyp only if necessary
                    if (Device.UserConfig.ICCardSupport || Device.UserConfig.EAOfflineSupport || Device.UserConfig.ChargeCodeSupport == true)
                    {
                        mfpExtTyp = new MFP_EXTENSIONS_TYPE();
                        // Three fixed slots: 0 the IC card type, 1 offline-support and 2
                        // Class-Code. Slots for settings that are off stay null.
                        mfpExtTyp.authextension = new AUTH_EXTENSION_TYPE[3];
                    }
                    if (Device.UserConfig.ICCardSupport)
                    {
                        mfpExtTyp.authextension[0] = new AUTH_EXTENSION_TYPE();
                        mfpExtTyp.authextension[0].datatype = Device.UserConfig.ICCardType;
                    }
                    //only adding extension if offlinemode exists. However we can always create extension object with FALSE value
                    if (Device.UserConfig.EAOfflineSupport)
                    {
                        mfpExtTyp.authextension[1] = new AUTH_EXTENSION_TYPE();
                        mfpExtTyp.authextension[1].datatype = "offline-support";
                    }
                    if (Device.UserConfig.ChargeCodeSupport == true)
                    {
                        mfpExtTyp.authextension[2] = new AUTH_EXTENSION_TYPE();
                        mfpExtTyp.authextension[2].datatype = "Class-Code";
                    }

                    // The reply is kept in _mfpExtReturn, which HelloReturnValue reads below. The
                    // product family is written in base 10.
                    _mfpExtReturn = mfpCoreWS.Hello(Device.GetDeviceInfo(), credentials, registeredApplications, wsr, 
                        xml_doc_acldoc, xml_doc_limitsdoc, Device.Counters, mfpExtTyp, ref wsdlVersion,
                        Convert.ToString(Device.Config.Product_family, 10), Device.Config.Product_version, Device.Config.Operation_version);
                    
                    if (Device.OSA40Model() && Device.UserConfig.EAOfflineSupport)
                    {
                        // On an OSA40 model with offline support, the control panel can go offline
                        // but not online, and no switch to offline mode is pending.
                        Device.ControlPanel.MenuOfflineItem.Enabled = true;
                        Device.ControlPanel.MenuOnlineItem.Enabled = false;
                        Device.ControlPanel.GotoOfflineModeSelected = false; 
                    }
                    
                    if (HelloReturnValue != null)
                    {
                        if (HelloReturnValue.authextension != null)
                        {
                            for (int i = 0; i < HelloReturnValue.authextension.Length; i++)
                            {

                                // Any AuthorizeEx entry in the reply turns on AuthExEnabled, which
                                // GetLimits reads to choose AuthorizeEx and send user metadata.
                                // Nothing here turns it off again.
                                if (HelloReturnValue.authextension[i].datatype == "AuthorizeEx")
                                {
                                    Device.EaSession.AuthExEnabled = true;
                                }
                            }
                        }
                        
                        if (HelloReturnValue.authextension == null)
                        {
                            // A reply with no extensions shows the IC card error whether or not IC
                            // card support is on. With extensions, the card-type error needs IC
                            // card support on and no matching type.
                            MessageBox.Show(Device.ControlPanel, InternalErrors.EAICCARDERROR, Generic.ApplicationTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                        }
                        else
                        {
                            if (!IsICCardSupported(HelloReturnValue) && Device.UserConfig.ICCardSupport == true)
                            {
                                MessageBox.Show(Device.ControlPanel, InternalErrors.ICCARDTYPEERROR,
                                Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                            }
                        }
                    }
                    else
                    {
                        // With no reply at all, the IC card error appears only when IC card
                        // support is on.
                        if (HelloReturnValue == null && Device.UserConfig.ICCardSupport == true)
                        {
                            MessageBox.Show(Device.ControlPanel, InternalErrors.EAICCARDERROR, Generic.ApplicationTitle,
                              MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                        }
                    }
                }
                else
                {
                    // Plain Hello: mfpExtTyp is still null here, so no extensions are sent.
                    _mfpExtReturn = mfpCoreWS.Hello(Device.GetDeviceInfo(), credentials, registeredApplications, wsr, 
                        xml_doc_acldoc, xml_doc_limitsdoc, Device.Counters, mfpExtTyp, 
                        ref wsdlVersion, Device.Config.Product_family.ToString(CultureInfo.InvariantCulture),
                        Device.Config.Product_version, Device.Config.Operation_version);
                }

                // The response trace is written only after a Hello call that returned.
                TraceView.WriteMessageResponse("Hello", MessageEndpoint.EA, MessageEndpoint.MFP, MessageType.WS, null);
            }
            catch (SoapException exSoap)
            {
                // Service, network and serialization failures are shown to the user and not
                // rethrown, and _mfpExtReturn keeps its previous value.
                if (log.IsErrorEnabled)
                {
                    log.Error(exSoap.Message, exSoap);
                }
                MessageBox.Show(Device.ControlPanel, InternalErrors.HELLO_FAILED_ERRORMSG + "\r\n\r\n" + exSoap.Message,
                    Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            catch (WebException exWeb)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exWeb.Message, exWeb);
                }
                MessageBox.Show(Device.ControlPanel, InternalErrors.EACOMMERRORMSG, Generic.ApplicationTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            catch (InvalidOperationException exInvalidOper)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exInvalidOper.Message, exInvalidOper);
                }
                MessageBox.Show(Device.ControlPanel, InternalErrors.HELLO_FAILED_ERRORMSG + "\r\n\r\n" + exInvalidOper.Message,
                     Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                // Set runs last, so waiters see _mfpExtReturn and AuthExEnabled already updated
                // when Hello succeeded.
                Device.ControlPanel.helloResponse.Set();
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::SendHello() End");
            }
        }

        /// <summary>
        /// Searches the Hello reply's extensions for a datatype equal to the configured IC card
        /// type; the caller checks that authextension is not null first. GetLength(0) is the length
        /// of this one-dimensional array.
        /// </summary>
        private static bool IsICCardSupported(MFP_EXTENSIONS_TYPE mfpExtTyp)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::IsICCardSupported() Begin");
            }
            int size = mfpExtTyp.authextension.GetLength(0);
            for (int i = 0; i < size; ++i)
            {
                string dataType = mfpExtTyp.authextension[i].datatype;
                if (dataType == Device.UserConfig.ICCardType)
                {
                    return true;
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("MxEaSession::IsICCardSupported() End");
            }
            return false;
        }
        #endregion
    }
}
