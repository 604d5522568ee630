/*
 * Receives the calls of three remoting interfaces and hands each one to a freshly built operation
 * object. Each core OSA method logs its own name, builds an operation from the security header,
 * the call's arguments and the WSDL build number, and returns whatever that operation's Execute
 * gives back. The eOsa methods pass the page's version number and plain values to an eOsa
 * operation and return its text answer; those for files and folders first get a DFOperation on the
 * user profile folder. The proxy getters read Device.UserConfig, and the simulator methods forward
 * to a new SimulatorWSStub.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using log4net;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.UI;
using OsaSimulator.Utility;

namespace OsaSimulator.WS
{
    /// <summary>
    /// The remoting server behind every web method. Startup registers it as the SingleCall service
    /// "SimulatorWSInterop", so each call gets a new instance and keeps no state here; the device
    /// state lives in Device. The core methods return the operation's result, or the
    /// SoapExceptionSurrogate Operation.Execute makes of a fault.
    /// </summary>
    public class WSStub : MarshalByRefObject, IOsaCoreWs, IEOsaCoreWs, IOsaSimulatorWS
    {
        /// <summary>
        /// One logger for the class, named after WSStub; only the IOsaCoreWs methods write to it,
        /// each with a single Info entry naming the method as it is entered.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Contructor
        /// </summary>
        public WSStub()
        {
        }

        #region IOsaCoreWs

        /// <summary>
        /// The UI session id and job type are handed over unchanged; nothing is checked here, so
        /// empty or null values reach CreateJobOperation as sent.
        /// </summary>
        public object CreateJob(SecurityHeaderSurrogate sec, E_MFP_JOB_TYPE jobtype, string UISessionId, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            // The IsInfoEnabled test skips the call to Info when that level is off; each core
            // method below repeats the same guard with its own name.
            if (log.IsInfoEnabled)
                log.Info("WSStub::CreateJob()");
            // generic is passed to the operation by value, so the ref argument returns to the
            // caller exactly as it came in; CancelJob, ExecuteJob and the other core methods that
            // omit the ref keyword behave the same way.
            return new CreateJobOperation(sec, jobtype, UISessionId, generic).Execute();
        }

        /// <summary>
        /// The operation instance is built, executed once and dropped within the call, in line with
        /// the SingleCall registration, so nothing here carries over to the next call.
        /// </summary>
        public object CancelJob(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::CancelJob()");
            return new CancelJobOperation(sec, JobId, generic).Execute();
        }

        public object ExecuteJob(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::ExecuteJob()");
            return new ExecuteJobOperation(sec, JobId, generic).Execute();
        }

        public object CloseJob(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::CloseJob()");
            return new CloseJobOperation(sec, JobId, generic).Execute();
        }

        public object NotifyReadEnd(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::NotifyReadEnd()");
            return new NotifyReadEndOperation(sec, JobId, generic).Execute();
        }

        /// <summary>
        /// The bool action and the sink URL are passed through uninterpreted with the job id and
        /// event type; their meaning is settled by SubscribeOperation.
        /// </summary>
        public object Subscribe(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, E_EVENT_ID_TYPE eventtype, ACCESS_POINT_TYPE sinkURL, bool action, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::Subscribe()");
            return new SubscribeOperation(sec, JobId, eventtype, sinkURL, action, generic).Execute();
        }

        /// <summary>
        /// The ACL and limits documents are forwarded as received; null is not rejected at this
        /// level.
        /// </summary>
        public object EnableDevice(SecurityHeaderSurrogate sec, ACL_DOC_TYPE xmldocacl, LIMITS_DOC_TYPE xmldoclimits, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::EnableDevice()");
            return new EnableDeviceOperation(sec, xmldocacl, xmldoclimits, generic).Execute();
        }

        /// <summary>
        /// The selection comes in one ARG_SETTABLE_TYPE argument with no job id, unlike
        /// SetJobElements below, which names the job explicitly.
        /// </summary>
        public object GetJobSettableElements(SecurityHeaderSurrogate sec, ARG_SETTABLE_TYPE arg, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::GetJobSettableElements()");
            return new GetJobSettableElementsOperation(sec, arg, generic).Execute();
        }

        /// <summary>
        /// There is no argument beyond the header and build number, so the answer comes entirely
        /// from the operation and device state.
        /// </summary>
        public object GetTotalCounters(SecurityHeaderSurrogate sec, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::GetTotalCounters()");
            return new GetTotalCountersOperation(sec, generic).Execute();
        }

        /// <summary>
        /// configdata is forwarded together with the job id; any check that the job exists or that
        /// the data fits it happens inside the operation.
        /// </summary>
        public object SetJobElements(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, XML_DOC_SET_TYPE configdata, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::SetJobElements()");
            return new SetJobElementsOperation(sec, JobId, configdata, generic).Execute();
        }

        public object GetJobStatus(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::GetJobStatus()");
            return new GetJobStatusOperation(sec, JobId, generic).Execute();
        }

        /// <summary>
        /// The two out flags go to the operation's constructor, which must assign them before it
        /// returns, as C# requires of out parameters; the caller receives those values whatever
        /// Execute returns.
        /// </summary>
        public object GetJobResults(SecurityHeaderSurrogate sec, GETJOBRESULTS_ARG1_TYPE arg, ref WSDL_BUILD_NUMBER_TYPE generic, out bool moreresults, out bool moreresultsSpecified)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::GetJobResults()");
            return new GetJobResultsOperation(sec, arg, generic, out moreresults, out moreresultsSpecified).Execute();
        }

        /// <summary>
        /// screenaddr and the UI session id are passed through; this method itself opens no form.
        /// </summary>
        public object ShowScreen(SecurityHeaderSurrogate sec, string UISessionId, SHOWSCREEN_TYPE screenaddr, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::ShowScreen()");
            return new ShowScreenOperation(sec, UISessionId, screenaddr, generic).Execute();
        }

        /// <summary>
        /// Here generic is passed by ref, so a change made by the operation reaches the caller; the
        /// three out strings must be set inside the constructor, before Execute runs.
        /// </summary>
        public object GetLoginUser(SecurityHeaderSurrogate sec, GETLOGINUSER_ARG_TYPE arg, ref WSDL_BUILD_NUMBER_TYPE generic, out string productfamily, out string productversion, out string operationversion)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::GetLoginUser()");
            return new GetLoginUserOperation(sec, arg, ref generic, out productfamily, out productversion, out operationversion).Execute();
        }

        /// <summary>
        /// Same arguments as CreateJob, but generic goes by ref here, so the operation's change to
        /// it is returned to the caller.
        /// </summary>
        public object ReserveJob(SecurityHeaderSurrogate sec, E_MFP_JOB_TYPE jobtype, string UISessionId, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::ReserveJob()");
            return new ReserveJobOperation(sec, jobtype, UISessionId, ref generic).Execute();
        }

        /// <summary>
        /// The settings, configuration and screen array are assigned through out by the operation's
        /// constructor, so they are set before Execute runs and are returned whatever Execute
        /// yields.
        /// </summary>
        public object GetDeviceSettings(SecurityHeaderSurrogate sec, ref WSDL_BUILD_NUMBER_TYPE generic, out DEVICE_SETTING_TYPE devicesetting, out CONFIGURATION_TYPE configuration, out SCREEN_INFO_TYPE[] screens)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::GetDeviceSettings()");
            return new GetDeviceSettingsOperation(sec, ref generic, out devicesetting, out configuration, out screens).Execute();
        }

        /// <summary>
        /// The property array is handed over as is; null or empty arrays are not filtered here.
        /// </summary>
        public object SetDeviceContext(SecurityHeaderSurrogate sec, string UISessionId, PROPERTY_TYPE[] property, ref WSDL_BUILD_NUMBER_TYPE generic)
        {
            if (log.IsInfoEnabled)
                log.Info("WSStub::SetDeviceContext()");
            return new SetDeviceContextOperation(sec, UISessionId, property, ref generic).Execute();
        }

        #endregion

        #region IEOsaCoreWs

        /// <summary>
        /// The document filing store: file.xml and folder.xml, which Startup seeds into the user
        /// profile folder.
        /// </summary>
        private static DFOperation DocumentFiling()
        {
            // A new DFOperation on the same Utils.UserProfileDir folder is made for every files
            // and folders call, so no instance is shared between calls while they all work on one
            // store.
            return new DFOperation(Utils.UserProfileDir);
        }

        /// <summary>
        /// The eOsa methods return the operation's string unchanged and log nothing here; for
        /// eOsaGetLoginUser that string is JSON holding result and either xmlUserInfo or errCode.
        /// </summary>
        public string eOsaValidateVKey(int version, string vkey, int mode)
        {
            return new eOsaValidateVKeyOperation().ValidateVKeyOperation(version, vkey, mode);
        }

        public string eOsaCapability(int version)
        {
            return new eOsaCapabilityOperation().CapabilityOperation(version);
        }

        public string eOsaGetDeviceSettings(int version)
        {
            return new eOsaGetDeviceSettingsOperation().GetDeviceSettingsOperation(version);
        }

        public string eOsaGetTotalCounters(int version)
        {
            return new eOsaGetTotalCountersOperation().GetTotalCounters(version);
        }

        public string eOsaSetDeviceContext(int version, string listParams)
        {
            return new eOsaSetDeviceContextOperation().SetDeviceContext(version, listParams);
        }

        public string eOsaShowAppScreen(int version, string uri)
        {
            return new eOsaShowAppScreenOperation().ShowAppScreen(version, uri);
        }

        public string eOsaShowMFPScreen(int version, string mainscreen, string subscreen)
        {
            return new eOsaShowMFPScreenOperation().ShowMFPScreen(version, mainscreen, subscreen);
        }

        public string eOsaSubscribe(int version, string evtType, string url, bool action)
        {
            return new eOsaSubscribeOperation().Subscribe(version, evtType, url, action);
        }

        public string eOsaGetJobSettableElements(int version, string jobType, int fileId, string pwd)
        {
            return new eOsaGetJobSettableElementsOperation().GetJobElements(version, jobType, fileId, pwd);
        }

        /// <summary>
        /// inParams is forwarded as the same array; how its entries are read for the given job type
        /// is left to eOsaExecuteJobOperation.
        /// </summary>
        public string eOsaExecuteJob(int version, string jobType, string[] inParams)
        {
            return new eOsaExecuteJobOperation().ExecJobOperation(version, jobType, inParams);
        }

        public string eOsaCancelJob(int version, string jobType, string jobId)
        {
            return new eOsaCancelJobOperation().CancelJob(version, jobType, jobId);
        }

        public string eOsaGetJobStatus(int version, string jobType, string jobId)
        {
            return new eOsaGetJobStatusoperation().GetJobStatus(version, jobType, jobId);
        }

        public string eOsaResumeJob(int version, string jobType, string jobId, string inParams)
        {
            return new eOsaResumeJobOperation().ResumeJob(version, jobType, jobId, inParams);
        }

        public string eOsaNotifyReadEnd(int version, string jobType, string jobId)
        {
            return new eOsaNotifyReadEndOperation().NotifyReadEnd(version, jobType, jobId);
        }

        public string eOsaCheckParams(int version, string jobType, string jobParams)
        {
            return new eOsaCheckParamsOperation().CheckParams(version, jobType, jobParams);
        }

        /// <summary>
        /// The operation builds a core GetLoginUserOperation with a null header and session and a
        /// fixed build number, and wraps its user info as XML inside JSON; missing user info or
        /// metadata gives AuthDisabled.
        /// </summary>
        public string eOsaGetLoginUser(int version)
        {
            return new eOsaGetLoginUserOperation().GetLoginUser(version);
        }

        /// <summary>
        /// Files and folders calls give their operation the store from DocumentFiling; the other
        /// eOsa calls construct their operation with no arguments.
        /// </summary>
        public string eOsaCountFiles(int version, int folderType, int folderId, string pwd)
        {
            return new eOsaCountFilesOperation(DocumentFiling()).CountFiles(version, folderType, folderId, pwd);
        }

        /// <summary>
        /// start, num, sortKey and sortOrder are forwarded unchecked; paging and sorting are
        /// applied by eOsaListFilesOperation.
        /// </summary>
        public string eOsaListFiles(int version, int folderType, int folderId, string pwd, int start, int num, int sortKey, int sortOrder)
        {
            return new eOsaListFilesOperation(DocumentFiling()).ListFiles(version, folderType, folderId, pwd, start, num, sortKey, sortOrder);
        }

        public string eOsaDeleteFile(int version, int fileId, string pwd)
        {
            return new eOsaDeleteFileOperation(DocumentFiling()).DeleteFile(version, fileId, pwd);
        }

        public string eOsaMoveFile(int version, int fileId, int folderType, int folderId, string pwd)
        {
            return new eOsaMoveFileOperation(DocumentFiling()).MoveFile(version, fileId, folderType, folderId, pwd);
        }

        public string eOsaGetFileAttributes(int version, int fileId, string pwd)
        {
            return new eOsaGetFileAttributesOperation(DocumentFiling()).GetFileAttributes(version, fileId, pwd);
        }

        /// <summary>
        /// All seven values reach the operation exactly as given, including the new password and
        /// file name.
        /// </summary>
        public string eOsaUpdateFileAttributes(int version, int fileId, string pwd, string newPwd, string fileName, int property, bool publicPDF)
        {
            return new eOsaUpdateFileAttributesOperation(DocumentFiling()).UpdateFileAttributes(version, fileId, pwd, newPwd, fileName, property, publicPDF);
        }

        public string eOsaGetThumbnail(int version, int fileId, string pwd, int page)
        {
            return new eOsaGetThumbnaillOperation(DocumentFiling()).GetThumbnail(version, fileId, pwd, page);
        }

        public string eOsaCountFolders(int version, int folderType, string initial)
        {
            return new eOsaCountFoldersOperation(DocumentFiling()).CountFolders(version, folderType, initial);
        }

        public string eOsaListFolders(int version, int folderType, string initial, int start, int num, int sortKey, int sortOrder)
        {
            return new eOsaListFoldersOperation(DocumentFiling()).ListFolders(version, folderType, initial, start, num, sortKey, sortOrder);
        }

        public string eOsaCreateFolder(int version, string folderName, string pwd, string initial)
        {
            return new eOsaCreateFolderOperation(DocumentFiling()).CreateFolder(version, folderName, pwd, initial);
        }

        public string eOsaDeleteFolder(int version, int folderId, string pwd)
        {
            return new eOsaDeleteFolderOperation(DocumentFiling()).DeleteFolder(version, folderId, pwd);
        }

        public string eOsaUpdateFolderAttributes(int version, int folderId, string password, string newPassword, string folderName, string initial)
        {
            return new eOsaUpdateFolderAttributesOperation(DocumentFiling()).UpdateFolderAttributes(version, folderId, password, newPassword, folderName, initial);
        }

        public string eOsaGetFreeSpace(int version)
        {
            return new eOsaGetFreeSpaceOperation(DocumentFiling()).GetFreeSpace(version);
        }

        /// <summary>
        /// eOsaEnableDevice and eOsaGetJobResults take no version argument, unlike every other eOsa
        /// method, and pass nothing to their operations.
        /// </summary>
        public string eOsaEnableDevice()
        {
            return new eOsaEnableDeviceOperation().EnableDevice();
        }

        public string eOsaGetJobResults()
        {
            return new eOsaGetJobResultsOperation().GetJobResults();
        }

        public string ProxyHostName()
        {
            // The proxy getters read the current Device.UserConfig on each call and keep no copy,
            // so the next call sees whatever value is there at that moment.
            return Device.UserConfig.ProxyHost;
        }

        public int ProxyHttpPort()
        {
            return Device.UserConfig.ProxyHttpPort;
        }

        public string ProxyUsername()
        {
            return Device.UserConfig.ProxyUsername;
        }

        /// <summary>
        /// The proxy password decoded from the user configuration, as EventManager decodes it.
        /// </summary>
        public string ProxyPassword()
        {
            // DecryptString yields a SecureString; to hand back a plain string its characters are
            // copied into an unmanaged BSTR and read back from there.
            SecureString sstr = Preferences.DecryptString(Device.UserConfig.ProxyPassword);
            IntPtr ptr = Marshal.SecureStringToBSTR(sstr);
            try
            {
                // PtrToStringBSTR builds a managed copy, so the returned string stays valid after
                // the BSTR is freed below.
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                // The finally frees the unmanaged copy of the password even if reading it throws.
                Marshal.FreeBSTR(ptr);
            }
        }

        #endregion

        #region IOsaSimulatorWS

        /// <summary>
        /// Each IOsaSimulatorWS method creates a new SimulatorWSStub for the call and returns its
        /// answer unchanged, adding no logging or checks here.
        /// </summary>
        public string QueryConfig(string name)
        {
            return new SimulatorWSStub().QueryConfig(name);
        }

        public bool LogData(string name, string data)
        {
            return new SimulatorWSStub().LogData(name, data);
        }

        public bool LogHeaders(string name, string headerString)
        {
            return new SimulatorWSStub().LogHeaders(name, headerString);
        }

        /// <summary>
        /// Nothing is returned; an exception thrown inside SimulatorWSStub propagates to the
        /// remoting caller.
        /// </summary>
        public void MakeDummyWebserviceCall()
        {
            new SimulatorWSStub().MakeDummyWebserviceCall();
        }

        #endregion
    }
}
