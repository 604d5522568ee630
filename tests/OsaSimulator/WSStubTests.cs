/*
 * Calls the simulator through the same remoting interfaces the web service uses, against the
 * shared "Simulator" fixture. Because of that fixture, Device state such as UiSession, Config and
 * JobManager is global across tests. Remote returns a proxy on the configured remoting port.
 * Operations return plain objects, so a fault arrives as a SoapExceptionSurrogate value instead of
 * being thrown across remoting. Tests that change shared settings restore them in finally blocks.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using OSARemotableTypes;
using OsaSimulator.Core;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// Calls the simulator as the web service does: over remoting, on the SimulatorWSInterop URI
    /// that Startup registers.
    /// </summary>
    [Collection("Simulator")]
    public class WSStubTests
    {
        /// <summary>
        /// The fixture is taken only so that xUnit starts the simulator before these tests run;
        /// nothing from it is kept.
        /// </summary>
        public WSStubTests(SimulatorFixture fixture)
        {
        }

        private static T Remote<T>()
        {
            string uri = "tcp://localhost:" + Device.SimulatorConfig.RemotingPort + "/SimulatorWSInterop";
            // GetObject only builds a proxy, so a wrong port or URI shows up as a failure on the
            // first call, not here.
            return (T)Activator.GetObject(typeof(T), uri);
        }

        [Fact]
        public void CreateJobOverRemotingReturnsTheNewJobsId()
        {
            // A fresh session is created so that the id passed to CreateJob is the device's
            // current one.
            Device.UiSession = new UISession();
            string uiSessionId = Device.UiSession.UISessionId;
            WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;

            object result = Remote<IOsaCoreWs>().CreateJob(new SecurityHeaderSurrogate(), E_MFP_JOB_TYPE.SCAN, uiSessionId, ref generic);

            OSA_JOB_ID_TYPE jobId = Assert.IsType<OSA_JOB_ID_TYPE>(result);
            Assert.False(string.IsNullOrEmpty(jobId.uid));
            // The job must be registered in JobManager under the returned id, not merely described
            // in the result.
            Assert.NotNull(Device.JobManager[jobId]);
        }

        [Fact]
        public void AJobOnceTheQueueIsAtItsLimitIsRefused()
        {
            int limit = Device.Config.ScanJobCountLimit;
            int active = Device.JobManager.AciveScanJobCount;
            // Setting the limit to the current count plus one leaves room for exactly one more
            // job. For example, with 2 active jobs the limit becomes 3: the first CreateJob
            // succeeds and the second must throw.
            Device.Config.ScanJobCountLimit = active + 1;
            try
            {
                Device.JobManager.CreateJob(E_MFP_JOB_TYPE.SCAN);

                Assert.ThrowsAny<ApplicationException>(() => Device.JobManager.CreateJob(E_MFP_JOB_TYPE.SCAN));
            }
            finally
            {
                Device.Config.ScanJobCountLimit = limit;
                // The count is put back along with the limit so the job created here does not
                // count against later tests in the shared fixture.
                Device.JobManager.AciveScanJobCount = active;
            }
        }

        [Fact]
        public void AnUnknownJobIdComesBackAsAClientFaultSurrogate()
        {
            OSA_JOB_ID_TYPE unknown = new OSA_JOB_ID_TYPE();
            unknown.uid = "no-such-job";
            unknown.jobtype = E_MFP_JOB_TYPE.SCAN;
            WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;

            object result = Remote<IOsaCoreWs>().CancelJob(new SecurityHeaderSurrogate(), unknown, ref generic);

            SoapExceptionSurrogate surrogate = Assert.IsType<SoapExceptionSurrogate>(result);
            // Throw turns the surrogate back into a SoapException on this side, so its fault code
            // can be checked.
            SoapException e = Assert.Throws<SoapException>(() => surrogate.Throw());
            Assert.Equal(SoapException.ClientFaultCode, e.Code);
        }

        [Fact]
        public void EOsaCountFoldersAnswersJsonFromTheUserProfileStore()
        {
            string json = Remote<IEOsaCoreWs>().eOsaCountFolders(1, 1, "");

            // The pattern is anchored at both ends, so any extra field or whitespace in the JSON
            // fails the match.
            Match reply = Regex.Match(json, "^\\{\"result\":true,\"count\":(\\d+)\\}$");
            Assert.True(reply.Success, json);
            // The store always holds the MAIN and QUICK system folders.
            Assert.True(int.Parse(reply.Groups[1].Value) >= 2, json);
        }
    }
}
