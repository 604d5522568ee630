using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.UI;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// An OSA application on the panel: registered on the applications menu, its pages shown
    /// through the page proxy, and key and job events delivered to it. The application is the
    /// stand-in server (stubs/OsaAppServer), run on a free loopback port for this class.
    /// </summary>
    [Collection("Simulator")]
    public class OsaApplicationTests : IClassFixture<OsaApplicationTests.AppServer>
    {
        /// <summary>
        /// The stand-in application server (also the stand-in authority), a child process of the
        /// test run on a free loopback port; WaitFor reads the calls it logged.
        /// </summary>
        public sealed class AppServer : IDisposable
        {
            private readonly Process _process;
            private readonly List<string> _lines = new List<string>();

            public AppServer()
            {
                Port = FreePort();
                string exe = Path.Combine(SimulatorFixture.RepoRoot, "stubs", "OsaAppServer", "bin", "Debug", "net48", "OsaAppServer.exe");
                ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" --port " + Port);
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                _process = new Process();
                _process.StartInfo = psi;
                _process.OutputDataReceived += (sender, e) =>
                {
                    lock (_lines)
                    {
                        if (e.Data != null)
                        {
                            _lines.Add(e.Data);
                        }
                    }
                };
                _process.Start();
                _process.BeginOutputReadLine();
                WaitFor("Listening on");
            }

            /// <summary>A loopback port that nothing listens on.</summary>
            public static int FreePort()
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }

            /// <summary>Waits until the server has logged a line holding text.</summary>
            public void WaitFor(string text)
            {
                DateTime end = DateTime.Now.AddSeconds(30);
                while (true)
                {
                    lock (_lines)
                    {
                        if (_lines.Any(l => l.Contains(text)))
                        {
                            return;
                        }
                    }
                    Assert.True(DateTime.Now < end, "the stand-in server did not log \"" + text + "\"");
                    Thread.Sleep(50);
                }
            }

            public int Port { get; private set; }

            public string Url(string path)
            {
                return "http://127.0.0.1:" + Port + path;
            }

            /// <summary>What the server answers at path, e.g. "/events" or "/files".</summary>
            public string Get(string path)
            {
                using (WebClient client = new WebClient())
                {
                    client.Proxy = null;
                    return client.DownloadString(Url(path));
                }
            }

            public void Dispose()
            {
                if (!_process.HasExited)
                {
                    _process.Kill();
                }
                _process.WaitForExit();
                _process.Dispose();
            }
        }

        private readonly SimulatorFixture _fixture;
        private readonly AppServer _server;

        public OsaApplicationTests(SimulatorFixture fixture, AppServer server)
        {
            _fixture = fixture;
            _server = server;
        }

        private static string Get(string url)
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadString(url);
            }
        }

        /// <summary>The stand-in's first page, as the applications menu addresses it through the page proxy.</summary>
        private string AppPageThroughProxy()
        {
            return HTTPProxy.PathOfProxy() + "app/?SimOriginalHost=127.0.0.1:" + _server.Port + "&Protocol=http";
        }

        private static IOsaCoreWs Remote()
        {
            string uri = "tcp://localhost:" + Device.SimulatorConfig.RemotingPort + "/SimulatorWSInterop";
            return (IOsaCoreWs)Activator.GetObject(typeof(IOsaCoreWs), uri);
        }

        /// <summary>Creates a scan job and subscribes the stand-in's event sink to it, as an application does.</summary>
        private OSA_JOB_ID_TYPE CreateSubscribedJob(E_EVENT_ID_TYPE eventType)
        {
            WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
            if (Device.UiSession == null)
            {
                Device.UiSession = new UISession();
            }
            OSA_JOB_ID_TYPE job = Assert.IsType<OSA_JOB_ID_TYPE>(
                Remote().CreateJob(new SecurityHeaderSurrogate(), E_MFP_JOB_TYPE.SCAN, Device.UiSession.UISessionId, ref generic));
            Assert.Null(Remote().Subscribe(new SecurityHeaderSurrogate(), job, eventType, Sink(), true, ref generic));
            return job;
        }

        private void Unsubscribe(OSA_JOB_ID_TYPE job, E_EVENT_ID_TYPE eventType)
        {
            WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
            Remote().Subscribe(new SecurityHeaderSurrogate(), job, eventType, Sink(), false, ref generic);
        }

        private ACCESS_POINT_TYPE Sink()
        {
            ACCESS_POINT_TYPE sink = new ACCESS_POINT_TYPE();
            sink.Value = _server.Url("/MFPCoreWS");
            return sink;
        }

        /// <summary>Waits until the stand-in has received an event line equal to the given one, count times.</summary>
        private void AssertEventReceived(string line, int count)
        {
            int received = 0;
            for (int i = 0; i < 150 && received < count; i++)
            {
                Thread.Sleep(200);
                received = Get(_server.Url("/events")).Split('\n').Count(l => l == line);
            }
            Assert.Equal(count, received);
        }

        [Fact]
        public void ARegisteredApplicationAppearsInTheRebuiltMenu()
        {
            string address = _server.Url("/app/");
            int before = Device.UserConfig.RegisteredOsaApps.Count;
            try
            {
                _fixture.OnUi(() =>
                {
                    ControlPanel panel = Device.ControlPanel;
                    // The registration dialog is modal: once its loop runs, fill it in and press OK.
                    panel.BeginInvoke(new MethodInvoker(() =>
                    {
                        OSAAppReg dialog = Application.OpenForms.OfType<OSAAppReg>().Single();
                        dialog.AppName = "Stand-in application";
                        dialog.AppAddress = address;
                        ((Button)dialog.AcceptButton).PerformClick();
                    }));
                    MenuItem register = (MenuItem)typeof(ControlPanel)
                        .GetField("menuRegisterApp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                    register.PerformClick();
                });

                // The panel's menu screen, served by the page proxy, and the HTML menu both list it.
                string mapped = HTTPProxy.MapUrl(address) + "&amp;Protocol=http";
                string menu = Get(HTTPProxy.PathOfProxy() + "osa_menu.xml");
                Assert.Contains("<input value=\"Stand-in application\" disabled=\"false\" onclick=\"" + mapped, menu);
                string html = File.ReadAllText(global::OsaSimulator.Utility.Utils.GetDataItemPath("\\osa_menu.html"));
                Assert.Contains(mapped.Replace("://localhost", "://127.0.0.1"), html);
            }
            finally
            {
                while (Device.UserConfig.RegisteredOsaApps.Count > before)
                {
                    Device.UserConfig.RegisteredOsaApps.RemoveAt(before);
                }
                UserConfig.Save(Device.UserConfig);
            }
        }

        [Fact]
        public void AnApplicationPageComesBackThroughThePageProxyTransformed()
        {
            string page = Get(AppPageThroughProxy());

            Assert.Contains("<p>Stand-in OSA application</p>", page);
            Assert.Contains("<a href=\"next\">", page);
            // The model's XSL renders the XHTML as HTML: no XHTML namespace, an HTML meta tag.
            Assert.DoesNotContain("xmlns", page);
            Assert.Contains("<META http-equiv=\"Content-Type\"", page);
        }

        [Fact]
        public void ThePageProxyKeepsEveryHeaderAndTakesTheBodyThatFollowsThem()
        {
            HTTPRequest request = new HTTPRequest("GET /a HTTP/1.1\r\nCookie: x=1\r\nCookie: y=2\r\nHost: h\r\n\r\n");
            Assert.Equal("x=1, y=2", request.Headers["Cookie"]);
            Assert.Equal("h", request.Headers["Host"]);

            HTTPResponse sized = new HTTPResponse(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nhelloXYZ"));
            Assert.Equal("hello", System.Text.Encoding.ASCII.GetString(sized.Body));
            HTTPResponse chunked = new HTTPResponse(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\ntransfer-encoding: chunked\r\n\r\n5\r\nhello\r\n0\r\n\r\n"));
            Assert.Equal("hello", System.Text.Encoding.ASCII.GetString(chunked.Body));
        }

        [Fact]
        public void ARelativeLinkOfAnApplicationPageReachesItsServerThroughThePageProxy()
        {
            Get(AppPageThroughProxy());

            // The page's link "next", as the browser asks the proxy for it: a path with no original host.
            string page = Get(HTTPProxy.PathOfProxy() + "app/next");

            Assert.Contains("<p>Next page</p>", page);
        }

        [Fact]
        public void AKeyPressReachesASubscribedApplicationAsAnEvent()
        {
            OSA_JOB_ID_TYPE job = CreateSubscribedJob(E_EVENT_ID_TYPE.ON_HKEY_PRESSED);
            try
            {
                _fixture.OnUi(() => ((Button)Device.ControlPanel.Controls.Find(E_MFP_KEY_ID_TYPE.KEY_COPY.ToString(), true)[0]).PerformClick());

                AssertEventReceived("ON_HKEY_PRESSED -", 1);
            }
            finally
            {
                Unsubscribe(job, E_EVENT_ID_TYPE.ON_HKEY_PRESSED);
            }
        }

        /// <summary>The settings an application sends: the settable defaults, with some values replaced.</summary>
        private static COMPLEX_SET_TYPE[] Settings(COMPLEX_DSC_TYPE[] settable, IDictionary<string, string> values)
        {
            if (settable == null)
            {
                return null;
            }
            return settable.Select(dsc =>
            {
                COMPLEX_SET_TYPE complex = new COMPLEX_SET_TYPE();
                complex.sysname = dsc.sysname;
                complex.property = dsc.property == null ? null : dsc.property.Select(p =>
                {
                    PROPERTY_SET_TYPE property = new PROPERTY_SET_TYPE();
                    property.sysname = p.sysname;
                    property.Value = values.ContainsKey(p.sysname) ? values[p.sysname] : p.value;
                    return property;
                }).ToArray();
                complex.complex = Settings(dsc.complex, values);
                return complex;
            }).ToArray();
        }

        [Fact]
        public void AFinishedScanJobDeliversItsFileAndReachesASubscribedApplicationAsAnEvent()
        {
            // The user opens the application first: the page proxy then knows where it runs.
            Get(AppPageThroughProxy());
            OSA_JOB_ID_TYPE job = CreateSubscribedJob(E_EVENT_ID_TYPE.ON_JOB_COMPLETED);
            try
            {
                WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
                ARG_SETTABLE_TYPE arg = new ARG_SETTABLE_TYPE();
                arg.Item = job;
                XML_DOC_DSC_TYPE settable = Assert.IsType<XML_DOC_DSC_TYPE>(
                    Remote().GetJobSettableElements(new SecurityHeaderSurrogate(), arg, ref generic));
                XML_DOC_SET_TYPE settings = new XML_DOC_SET_TYPE();
                settings.complex = Settings(settable.complex, new Dictionary<string, string>
                {
                    { "transfer-protocol", "HTTP" },
                    { "url", _server.Url("/upload") }
                });
                Assert.Null(Remote().SetJobElements(new SecurityHeaderSurrogate(), job, settings, ref generic));

                Assert.Null(Remote().ExecuteJob(new SecurityHeaderSurrogate(), job, ref generic));

                // The job reports itself completed when queued, and again once its file is delivered.
                AssertEventReceived("ON_JOB_COMPLETED " + job.uid, 2);
                Assert.Contains("scan.pdf", Get(_server.Url("/files")).Split('\n'));
            }
            finally
            {
                Unsubscribe(job, E_EVENT_ID_TYPE.ON_JOB_COMPLETED);
            }
        }
    }
}
