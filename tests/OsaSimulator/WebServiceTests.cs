using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using OsaSimulator.Core;
using OsaSimulator.UI;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// MFPCoreWS as an application calls it: raw SOAP 1.1 requests to the web service that
    /// 001_MfpWebServices/host/start.sh hosts, which forwards each call to the fixture's simulator.
    /// </summary>
    [Collection("Simulator")]
    public class WebServiceTests : IClassFixture<WebServiceTests.Host>
    {
        /// <summary>
        /// The hosted service must listen on this fixed address and port; nothing here discovers
        /// it.
        /// </summary>
        private const string Url = "http://127.0.0.1:8089/MFPCoreWS.asmx";
        /// <summary>
        /// One namespace serves three purposes: the method element, the SOAPAction value and the
        /// "o" XPath prefix.
        /// </summary>
        private const string Osa = "urn:schemas-sc-jp:mfp:osa-1-1";

        /// <summary>
        /// The hosted web service (started once the fixture's simulator is up, as the README
        /// orders it) and the stand-in application server that receives scans.
        /// </summary>
        public sealed class Host : IDisposable
        {
            public readonly OsaApplicationTests.AppServer App;

            public Host()
            {
                // The service is started before the application server, and Dispose shuts them
                // down in the reverse order.
                Script("start.sh");
                App = new OsaApplicationTests.AppServer();
            }

            public void Dispose()
            {
                App.Dispose();
                Script("stop.sh");
            }

            private static void Script(string name)
            {
                ProcessStartInfo psi = new ProcessStartInfo("bash", "001_MfpWebServices/host/" + name);
                // The script path is relative, so it only resolves with the repository root as the
                // working directory.
                psi.WorkingDirectory = SimulatorFixture.RepoRoot;
                psi.UseShellExecute = false;
                using (Process p = Process.Start(psi))
                {
                    p.WaitForExit();
                    // A failing script fails the fixture's constructor, and then every test in the
                    // class fails with it.
                    Assert.Equal(0, p.ExitCode);
                }
            }
        }

        private readonly SimulatorFixture _fixture;
        private readonly Host _host;

        public WebServiceTests(SimulatorFixture fixture, Host host)
        {
            _fixture = fixture;
            _host = host;
        }

        /// <summary>Posts one SOAP 1.1 call and returns the response envelope, a fault included.</summary>
        private static XmlDocument Call(string method, string body, string header = "", string generic = null)
        {
            // Body and header are spliced in as raw text, so callers must pass well-formed XML
            // already in the right namespace. The generic attribute is written only when a version
            // is given.
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                + "<soap:Header>" + header + "</soap:Header><soap:Body>"
                + "<" + method + " xmlns=\"" + Osa + "\"" + (generic == null ? "" : " generic=\"" + generic + "\"") + ">"
                + body + "</" + method + "></soap:Body></soap:Envelope>";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"" + Osa + "/" + method + "\"");
            byte[] bytes = Encoding.UTF8.GetBytes(envelope);
            using (Stream s = request.GetRequestStream())
            {
                s.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                // A WebException without a response, such as a refused connection, is not caught
                // and fails the test directly.
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                // A SOAP fault comes with status 500.
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                XmlDocument doc = new XmlDocument();
                // A response that is not XML makes LoadXml throw instead of returning a document.
                doc.LoadXml(reader.ReadToEnd());
                return doc;
            }
        }

        private static XmlNode Select(XmlDocument doc, string xpath)
        {
            // XPath prefixes are looked up in this manager, so the XPath strings must use exactly
            // "soap" and "o".
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            ns.AddNamespace("o", Osa);
            return doc.SelectSingleNode(xpath, ns);
        }

        /// <summary>Asserts a client fault and returns its OSA detail's sub-code.</summary>
        private static string ClientFault(XmlDocument doc, string message)
        {
            XmlNode fault = Select(doc, "//soap:Fault");
            Assert.True(fault != null, doc.OuterXml);
            Assert.Equal("soap:Client", Select(doc, "//soap:Fault/faultcode").InnerText);
            Assert.Contains(message, Select(doc, "//soap:Fault/faultstring").InnerText);
            // If the fault has no osa-detail sub-code, Select returns null and reading InnerText
            // throws.
            return Select(doc, "//soap:Fault/detail/o:osa-detail/o:sub-code").InnerText;
        }

        /// <summary>The UI session an application gets from the panel.</summary>
        private static string UiSessionId()
        {
            // An existing session is reused, so repeated calls within a test pass the same UI
            // session id.
            if (Device.UiSession == null)
            {
                Device.UiSession = new UISession();
            }
            return Device.UiSession.UISessionId;
        }

        /// <summary>Creates a scan job and returns its JobId element as the service sent it.</summary>
        private static string CreateScanJob()
        {
            XmlDocument created = Call("CreateJob", "<job-type>SCAN</job-type><UISessionId>" + UiSessionId() + "</UISessionId>");
            XmlNode jobId = Select(created, "//o:CreateJobResponse/o:JobId");
            Assert.True(jobId != null, created.OuterXml);
            // The element's outer XML is returned so later bodies can splice the JobId in
            // unchanged.
            return jobId.OuterXml;
        }

        /// <summary>
        /// A scan job's settings in the structure of the settable elements (xml_doc_dsc.xml): every
        /// complex element in its order, with the properties that differ from the defaults.
        /// </summary>
        private static string ScanSettings(string colorMode, string httpUrl, string fileName)
        {
            return "<config-data><complex sys-name=\"scan\">"
                + "<property sys-name=\"color-mode\">" + colorMode + "</property>"
                + "<property sys-name=\"special-mode\">NONE</property>"
                + "<complex sys-name=\"special-settings\"><complex sys-name=\"preview-settings\"/></complex>"
                + "<complex sys-name=\"delivery-info\">"
                + "<property sys-name=\"transfer-protocol\">HTTP</property>"
                + "<property sys-name=\"file-name\">" + fileName + "</property>"
                + "<complex sys-name=\"ftp-destination\"><property sys-name=\"delivery-access-point\"/><property sys-name=\"url-type\">IP_ADDRESS</property>"
                + "<property sys-name=\"dest-path\"/><complex sys-name=\"security\"><complex sys-name=\"credentials\"/></complex></complex>"
                + "<complex sys-name=\"http-destination\"><property sys-name=\"url\">" + httpUrl + "</property></complex>"
                + "<complex sys-name=\"smb-destination\"><complex sys-name=\"security\"><complex sys-name=\"credentials\"/></complex></complex>"
                + "</complex></complex></config-data>";
        }

        private static bool WaitUntil(Func<bool> condition)
        {
            // Polls up to 300 times, 100 ms apart, so roughly 30 seconds in all. The final check
            // after the loop decides the result, so a condition that becomes true on the last
            // sleep still passes.
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        [Fact]
        public void ScanJobLifeCycleThroughTheHostedService()
        {
            // The user opens the application on the panel; the application then runs a scan job
            // that delivers to its own upload URL.
            _fixture.OnUi(() => Device.ControlPanel.ShowUrl(_host.App.Url("/app/")));
            // The test takes a non-null _conversation on HTTPProxy as the sign that the panel
            // loaded the application page.
            Assert.True(WaitUntil(() => HTTPProxy._conversation != null), "the application page was not opened");

            string jobId = CreateScanJob();
            XmlDocument set = Call("SetJobElements", jobId + ScanSettings("AUTO", _host.App.Url("/upload"), "ws-lifecycle"));
            Assert.True(Select(set, "//o:SetJobElementsResponse") != null, set.OuterXml);
            XmlDocument executed = Call("ExecuteJob", jobId);
            Assert.True(Select(executed, "//o:ExecuteJobResponse") != null, executed.OuterXml);

            string status = null;
            Assert.True(WaitUntil(() =>
            {
                // Each poll sends a new GetJobStatus request, and status keeps the last value for
                // the failure message.
                status = Select(Call("GetJobStatus", jobId), "//o:job-status/o:status").InnerText;
                return status == "FINISHED";
            }), "job status " + status);
            // The upload should appear in the app server's file list as the file-name setting plus
            // ".pdf".
            Assert.True(WaitUntil(() => new WebClient().DownloadString(_host.App.Url("/files")).Contains("ws-lifecycle.pdf")));

            XmlDocument closed = Call("CloseJob", jobId);
            Assert.True(Select(closed, "//o:CloseJobResponse") != null, closed.OuterXml);
            XmlDocument id = new XmlDocument();
            // JobId is parsed to read its uid attribute; after CloseJob the simulator must no
            // longer know that uid.
            id.LoadXml(jobId);
            Assert.Null(Device.JobManager[id.DocumentElement.GetAttribute("uid")]);
        }

        [Fact]
        public void AnUnknownJobIdGivesTheSoapFaultWithTheOsaDetail()
        {
            XmlDocument answer = Call("GetJobStatus", "<JobId uid=\"no-such-job\"><job-type>SCAN</job-type></JobId>");

            // The faultstring carries the general message, while the OSA sub-code carries the
            // specific reason.
            Assert.Equal("Resource not found.", ClientFault(answer, "Invalid resource."));
        }

        [Fact]
        public void CreateJobTakesScanOrPrintInTheCurrentUiSessionOnly()
        {
            // COPY is a job type the operations know but do not run.
            XmlDocument copy = Call("CreateJob", "<job-type>COPY</job-type><UISessionId>" + UiSessionId() + "</UISessionId>");
            Assert.Equal("Action not supported.", ClientFault(copy, "not supported"));

            XmlDocument otherSession = Call("CreateJob", "<job-type>SCAN</job-type><UISessionId>UI-of-another-session</UISessionId>");
            // An id that is not the device's current UI session is refused, even with a valid job
            // type.
            Assert.Equal("A UI session id is required.", ClientFault(otherSession, "Invalid UI session id."));
        }

        [Fact]
        public void TheRequestVersionDecidesWhatGetJobResultsAndSubscribeAccept()
        {
            string jobId = CreateScanJob();
            try
            {
                // Job results exist from interface version 1.0.0.23 on.
                ClientFault(Call("GetJobResults", "<arg>" + jobId + "</arg>", "", "1.0.0.19"), "GetJobResults is not supported");
                // The response echoes the request's version in its own generic attribute.
                XmlDocument results = Call("GetJobResults", "<arg>" + jobId + "</arg>", "", "1.0.0.24");
                Assert.Equal("1.0.0.24", Select(results, "//o:GetJobResultsResponse/@generic").Value);
                Assert.True(Select(results, "//o:executed-jobs/o:JobResults/o:properties/o:property[@sys-name='color-mode']") != null, results.OuterXml);
                // The request takes arg alone, as the contract has it.
                using (WebClient client = new WebClient())
                {
                    Assert.DoesNotContain("name=\"sec\"", client.DownloadString(Url + "?wsdl"));
                }

                // Long polling is refused to the first interface version.
                XmlDocument polling = Call("Subscribe", jobId + "<event-type>LONG_POLLING</event-type>"
                    + "<sinkURL URLType=\"SOAP\">" + _host.App.Url("/MFPCoreWS") + "</sinkURL><action>true</action>", "", "1.0.0.19");
                ClientFault(polling, "Invalid version");
            }
            finally
            {
                // The job is closed even when an assertion fails, so it does not stay in the
                // shared JobManager for later tests.
                Call("CloseJob", jobId);
            }
        }

        [Fact]
        public void SetJobElementsRefusesValuesOutsideTheSettableElements()
        {
            string jobId = CreateScanJob();
            try
            {
                // SEPIA is not in color-mode's allowed list; MONOCHROME is, but not with the default JPEG compression.
                XmlDocument sepia = Call("SetJobElements", jobId + ScanSettings("SEPIA", _host.App.Url("/upload"), "refused"));
                Assert.Equal("Invalid arguments.", ClientFault(sepia, "The arguments are not valid."));

                // The JobId alone, with no config-data, is refused as invalid arguments.
                XmlDocument none = Call("SetJobElements", jobId);
                Assert.Equal("Invalid arguments.", ClientFault(none, "The arguments are not valid."));

                // This call's result is not checked; the refusal is expected later, when
                // ExecuteJob runs.
                Call("SetJobElements", jobId + ScanSettings("MONOCHROME", _host.App.Url("/upload"), "refused"));
                ClientFault(Call("ExecuteJob", jobId), "The arguments are not valid in this context.");
            }
            finally
            {
                Call("CloseJob", jobId);
            }
        }

        [Fact]
        public void TheSecurityHeaderIsReadWhereTheOperationsNeedIt()
        {
            string ui = UiSessionId();
            // EnableDevice takes only the external authority's account, which is off by default.
            XmlDocument enable = Call("EnableDevice",
                "<xml-doc-acl><user-info><account-id>user1</account-id></user-info></xml-doc-acl><xml-doc-limits/>",
                "<Security xmlns=\"" + Osa + "\"><Credentials><account-id>user1</account-id>"
                + "<metadata><password>pass1</password></metadata></Credentials></Security>");
            // With the external authority off, even a well-formed account and password are
            // rejected.
            ClientFault(enable, "Invalid user credentials.");

            // ShowScreen refuses a header that carries a data type.
            XmlDocument show = Call("ShowScreen", "<UISessionId>" + ui + "</UISessionId><screen-addr><app-screen>" + _host.App.Url("/app/") + "</app-screen></screen-addr>",
                "<Security xmlns=\"" + Osa + "\"><Credentials><account-id>user1</account-id><data-type>text</data-type></Credentials></Security>");
            ClientFault(show, "credentials");
        }
    }
}
