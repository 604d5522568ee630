/*
 * Answers a job-results request with one scan result loaded from an offline job log file. The
 * request is served only for build numbers Item10023 and Item10024 on OSA35 or OSA40 models; every
 * other combination gets a client fault. When an EA session is enabled, the class-code property of
 * the loaded result is overwritten with a value from the current user's metadata. The constructor
 * reports moreresults as false and marks it unspecified, so results are always presented as
 * complete.
 */
using OSARemotableTypes;
using OsaSimulator.Core;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.IO;
using log4net;
using System.Reflection;
using OsaSimulator.Utility;

namespace OsaSimulator.WS
{
    /// <summary>
    /// This class defines the logic for the GetJobResultsOperation operation
    /// </summary>
    public class GetJobResultsOperation : Operation
    {
        private GETJOBRESULTS_ARG1_TYPE _arg;
        private WSDL_BUILD_NUMBER_TYPE _generic;
        private bool _moreresults;

        public GetJobResultsOperation(SecurityHeaderSurrogate sec, GETJOBRESULTS_ARG1_TYPE arg, WSDL_BUILD_NUMBER_TYPE generic, out bool moreresults, out bool moreresultsSpecified) : base(sec, generic)
        {
            _arg = arg;
            _generic = generic;
            //Currently results are always returned in full, and morereults flag is always set to false
            _moreresults = false;
            moreresults = _moreresults;
            // Under the XmlSerializer convention, a false Specified flag leaves the moreresults
            // element out of the serialized reply.
            moreresultsSpecified = false;
        }

        public override object Execute_Impl()
        {          
            // The array is typed as the abstract results type but created as
            // JOB_RESULTS_SCAN_TYPE[1], so it can only hold scan results; storing another subtype
            // would throw ArrayTypeMismatchException.
            JOB_RESULTS_ABSTRACT_TYPE[] jobresults = new JOB_RESULTS_SCAN_TYPE[1];

            if (WSDL_BUILD_NUMBER_TYPE.Item10023 == _generic || WSDL_BUILD_NUMBER_TYPE.Item10024 == _generic)
            {
                if (Device.OSA35Model() || Device.OSA40Model())
                {

                    JOB_RESULTS_SCAN_TYPE jobResultScanType = null;
                    // The log lives in a subfolder named after the simulated device; for example,
                    // a device named Dev1 reads \Dev1\EAOfflineJoblog.xml. Unlike the Fill methods
                    // in GetDeviceSettingsOperation, file and deserialization errors here are not
                    // caught.
                    string datafilefromdirectory = "\\" + Device.SimulatorConfig.DeviceName + "\\EAOfflineJoblog.xml";
                    XmlSerializer xmlserializerobject = new XmlSerializer(typeof(JOB_RESULTS_SCAN_TYPE));
                    using (TextReader textReaderObj = new StreamReader(Utils.GetDataItemPath(datafilefromdirectory)))
                    {
                        jobResultScanType = (JOB_RESULTS_SCAN_TYPE)xmlserializerobject.Deserialize(textReaderObj);
                    }

                    // Only the first class-code property is considered. When the EA session is
                    // disabled, the loop stops there and the value from the file is kept.
                    for (int index = 0; index < jobResultScanType.properties.Length; index++)
                    {
                        if ("class-code" == jobResultScanType.properties[index].sysname)
                        {
                            if (!Device.EaSession.Enabled)
                            {
                                break;
                            }
                            // Takes the value of the fourth entry of the current user's metadata;
                            // the user metadata must therefore hold at least four entries whenever
                            // an EA session is enabled.
                            jobResultScanType.properties[index].Value = Device.UserInfo.metadata[3].Value;
                            break;
                        }
                    }

                    jobresults[0] = jobResultScanType;

                }
                else
                {
                    throw new OsaException(Resource.ResourceManager.FormatMessage("GETJOBRESULTSNOTSUPPORTED", new object[] { "" }),
                       SoapException.ClientFaultCode, "");
                }
            }
            else
            {
                throw new OsaException(Resource.ResourceManager.FormatMessage("GETJOBRESULTSNOTSUPPORTED", new object[] { "" }),
                       SoapException.ClientFaultCode, "");
            }

            return jobresults;
        }

        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
