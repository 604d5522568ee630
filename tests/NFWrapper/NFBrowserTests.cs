/*
 * Tests the panel's single NFBrowser against a local PageServer and against a TCP proxy that
 * answers one connection. Each test sets up the browser, subscribes to DocumentCompleted, starts
 * the browser and navigates inside _simulator.OnUi. It then waits on the test thread until the
 * handler has run. Afterwards it unsubscribes and stops the browser on the UI thread again, so the
 * next test finds the browser idle. The first test checks the query string and headers the browser
 * builds from its session, device, language and port settings; the second checks that the request
 * line sent to the proxy holds the absolute address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NFWrapper;
using OsaSimulator.Core;
using Tests.OsaSimulator;
using Xunit;

namespace Tests.NFWrapper
{
    /// <summary>
    /// Only one NFBrowser may live in a process, so these tests drive the panel's own browser on
    /// the panel's UI thread, whose message loop runs the browser's timer.
    /// </summary>
    [Collection("Simulator")]
    public class NFBrowserTests
    {
        private readonly SimulatorFixture _simulator;

        public NFBrowserTests(SimulatorFixture simulator)
        {
            _simulator = simulator;
        }

        /// <summary>
        /// Spins on the test thread rather than pumping messages, because the browser's timer runs
        /// on the UI thread's own message loop; returns false after ten seconds.
        /// </summary>
        private static bool WaitUntil(Func<bool> condition)
        {
            return SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(10));
        }

        [Fact]
        public void NavigateFetchesPageWithOsaHeadersAndRaisesDocumentCompleted()
        {
            // The panel's one browser instance, shared by both tests.
            NFBrowser browser = Device.ControlPanel.NFbrowser;
            using (PageServer server = new PageServer(new Dictionary<string, string> { { "/app/start.html", "<html><body>start</body></html>" } }))
            {
                List<Uri> completed = new List<Uri>();
                WebBrowserDocumentCompletedEventHandler onCompleted = (sender, e) => completed.Add(e.Url);
                string url = server.BaseUrl + "app/start.html";
                _simulator.OnUi(() =>
                {
                    browser.UISessionId = "session-7";
                    browser.DeviceId = "device-3";
                    browser.Language = "en-US";
                    browser.XWSPort = "80;443";
                    browser.DocumentCompleted += onCompleted;
                    browser.StartBrowser();
                    Assert.True(browser.Navigate(url));
                });
                try
                {
                    // Only the count is polled from this thread; the recorded addresses are copied
                    // on the UI thread below.
                    Assert.True(WaitUntil(() => completed.Count > 0));
                    // The list is filled on the panel's thread; read it there too.
                    Uri[] seen = null;
                    _simulator.OnUi(() => seen = completed.ToArray());
                    Assert.Equal(new[] { new Uri(url) }, seen);
                    // Exactly one request is expected, so the page was fetched only once.
                    KeyValuePair<Uri, System.Collections.Specialized.NameValueCollection> request = Assert.Single(server.Requests);
                    // UISessionId and DeviceId are added as a query string to an address that had
                    // none.
                    Assert.Equal("?UISessionId=session-7&DeviceId=device-3", request.Key.Query);
                    Assert.Equal("en-US", request.Value["Accept-Language"]);
                    // The XWSPort value is sent unchanged, semicolon included.
                    Assert.Equal("80;443", request.Value["X-WS-Port"]);
                    Assert.Equal(200, browser.StatusCode);
                    Assert.StartsWith("<html><body>start", Encoding.UTF8.GetString(browser.Content));
                }
                finally
                {
                    // Runs in finally, so that even after a failed assert the shared browser is
                    // stopped and no longer holds this test's handler.
                    _simulator.OnUi(() =>
                    {
                        browser.DocumentCompleted -= onCompleted;
                        browser.StopBrowser();
                    });
                }
            }
        }

        [Fact]
        public void NavigateGoesThroughTheGivenProxyWhenProxyUseIsOn()
        {
            {
                // Port 0 lets the system choose a free loopback port, which is read back from
                // LocalEndpoint when the proxy is set.
                TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
                proxy.Start();
                string requestLine = null;
                // Serves one connection only: it records the request line, skips the headers and
                // answers with a fixed page.
                Thread serve = new Thread(() =>
                {
                    using (TcpClient client = proxy.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        requestLine = reader.ReadLine();
                        // Reads header lines until the empty line that ends the request head.
                        while (reader.ReadLine().Length > 0)
                        {
                        }

                        // The Content-Length of 4 matches the four-byte body page.
                        byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: 4\r\nConnection: close\r\n\r\npage");
                        stream.Write(reply, 0, reply.Length);
                    }
                }) { IsBackground = true };
                serve.Start();

                NFBrowser browser = Device.ControlPanel.NFbrowser;
                bool completed = false;
                WebBrowserDocumentCompletedEventHandler onCompleted = (sender, e) => completed = true;
                try
                {
                    _simulator.OnUi(() =>
                    {
                        // Turns proxy use on before SetProxy; the finally block turns it off
                        // again.
                        browser.GetProxySettingsValue(true);
                        browser.SetProxy("127.0.0.1", ((IPEndPoint)proxy.LocalEndpoint).Port, 1, "localhost", "", "");
                        browser.DocumentCompleted += onCompleted;
                        browser.StartBrowser();
                        // Hosts under the reserved .invalid domain do not resolve, so the page can
                        // only load through the proxy.
                        Assert.True(browser.Navigate("http://osa-app.invalid/app/start.html"));
                    });

                    Assert.True(WaitUntil(() => completed));
                    // A request sent through a proxy carries the absolute address in its request
                    // line, not just the path.
                    Assert.Equal("GET http://osa-app.invalid/app/start.html HTTP/1.1", requestLine);
                }
                finally
                {
                    _simulator.OnUi(() =>
                    {
                        browser.DocumentCompleted -= onCompleted;
                        browser.GetProxySettingsValue(false);
                        browser.StopBrowser();
                    });
                    // Stops the proxy listener after the browser has been stopped.
                    proxy.Stop();
                }
            }
        }
    }
}
