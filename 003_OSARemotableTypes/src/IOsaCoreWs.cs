/*
 * Declares the remoting contract between the web service and the simulator for the printer's core
 * SOAP operations. Every method takes the caller's security header as a surrogate type first and
 * the WSDL build number by ref, so the simulator can hand its own build back in generic. Values
 * that the SOAP response carries besides its main result travel as out parameters. Because each
 * result is typed object, a caller has to test for SoapExceptionSurrogate before casting to the
 * expected result type.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace OSARemotableTypes
{
    /// <summary>
    /// Printer core operations that the web service forwards to the simulator over remoting.
    /// Each method returns its result as object, or a SoapExceptionSurrogate that the web service
    /// throws as a SOAP fault.
    /// </summary>
    public interface IOsaCoreWs
    {
        object CreateJob(SecurityHeaderSurrogate sec, E_MFP_JOB_TYPE jobtype, string UISessionId, ref WSDL_BUILD_NUMBER_TYPE generic);
        object CancelJob(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic);
        object ExecuteJob(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic);
        object CloseJob(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic);
        object NotifyReadEnd(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic);
        object Subscribe(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, E_EVENT_ID_TYPE eventtype, ACCESS_POINT_TYPE sinkURL, bool action, ref WSDL_BUILD_NUMBER_TYPE generic);
        /// <summary>
        /// The simulator's Device keeps the access control list and limits of the last EnableDevice
        /// call, and ShowScreen's log-off check looks at whether EnableDevice was called.
        /// </summary>
        object EnableDevice(SecurityHeaderSurrogate sec, ACL_DOC_TYPE xmldocacl, LIMITS_DOC_TYPE xmldoclimits, ref WSDL_BUILD_NUMBER_TYPE generic);
        object GetJobSettableElements(SecurityHeaderSurrogate sec, ARG_SETTABLE_TYPE arg, ref WSDL_BUILD_NUMBER_TYPE generic);
        object GetTotalCounters(SecurityHeaderSurrogate sec, ref WSDL_BUILD_NUMBER_TYPE generic);
        object SetJobElements(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, XML_DOC_SET_TYPE configdata, ref WSDL_BUILD_NUMBER_TYPE generic);
        object GetJobStatus(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, ref WSDL_BUILD_NUMBER_TYPE generic);
        /// <summary>
        /// The pair of out flags follows the XmlSerializer convention: moreresultsSpecified says
        /// whether moreresults is written to the response at all.
        /// </summary>
        object GetJobResults(SecurityHeaderSurrogate sec, GETJOBRESULTS_ARG1_TYPE arg, ref WSDL_BUILD_NUMBER_TYPE generic, out bool moreresults, out bool moreresultsSpecified);
        object ShowScreen(SecurityHeaderSurrogate sec, string UISessionId, SHOWSCREEN_TYPE screenaddr, ref WSDL_BUILD_NUMBER_TYPE generic);
        object GetLoginUser(SecurityHeaderSurrogate sec, GETLOGINUSER_ARG_TYPE arg, ref WSDL_BUILD_NUMBER_TYPE generic, out string productfamily, out string productversion, out string operationversion);
        /// <summary>
        /// Takes the same arguments as CreateJob; the device keeps the credentials ReserveJob gets
        /// until the next CreateJob uses them.
        /// </summary>
        object ReserveJob(SecurityHeaderSurrogate sec, E_MFP_JOB_TYPE jobtype, string UISessionId, ref WSDL_BUILD_NUMBER_TYPE generic);
        object GetDeviceSettings(SecurityHeaderSurrogate sec, ref WSDL_BUILD_NUMBER_TYPE generic, out DEVICE_SETTING_TYPE devicesetting, out CONFIGURATION_TYPE configuration, out SCREEN_INFO_TYPE[] screens);
        object SetDeviceContext(SecurityHeaderSurrogate sec, string UISessionId, PROPERTY_TYPE[] property, ref WSDL_BUILD_NUMBER_TYPE generic);
    }

}//end of namespace OSARemotableTypes
