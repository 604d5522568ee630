/*
 * Exercises the WS log end to end against the simulator shared through the "Simulator" collection
 * and the hosted web service fixture. Each test wraps its body in WithLogging, which sends the log
 * to a per-instance temp file and flips the control panel's menu only when its state differs, then
 * restores both. SOAP calls go straight to the hosted service over HTTP. Events go through
 * Device.EventManager to a local AppServer subscribed for hardware-key presses. Log writes and
 * deliveries are checked through WaitFor, which polls until a marker appears.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.Events;
using OsaSimulator.WS;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// The WS log: SOAP calls into the hosted web service (logged by its SOAP extension through
    /// the simulator) and events out of the simulator (logged by the WSHttpProxy relay).
    /// </summary>
    [Collection("Simulator")]
    public class SoapLoggingTests : IClassFixture<WebServiceTests.Host>
    {
        private const string ServiceUrl = "http://127.0.0.1:8089/MFPCoreWS.asmx";

        private readonly SimulatorFixture _fixture;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// GUID-named log file.
        /// </summary>
        private readonly string _log = Path.Combine(Path.GetTempPath(), "log-ws-" + Guid.NewGuid().ToString("N") + ".txt");

        /// <summary>
        /// The host is not stored; asking for it makes xUnit create the web service fixture before
        /// any test in this class runs.
        /// </summary>
        public SoapLoggingTests(SimulatorFixture fixture, WebServiceTests.Host host)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Points the WS log at a fresh file, sets logging on or off with the panel's
        /// "Web Service Log" menu, runs the body, then puts both back.
        /// </summary>
        private void WithLogging(bool on, Action body)
        {
            // Saves the configured location so the finally block can restore it.
            string location = Device.SimulatorConfig.WSLogLocation;
            Device.SimulatorConfig.WSLogLocation = _log;
            // The menu item toggles, so a second click in finally undoes the first. For example,
            // with on=true and logging off, toggled is true: one click turns logging on and the
            // later click turns it off again.
            bool toggled = Device.ControlPanel.WSLogEnabled != on;
            try
            {
                if (toggled)
                {
                    ClickWSLogMenu();
                }
                // Fails before the body runs if no click happened or the click did not reach the
                // wanted state.
                Assert.Equal(on, Device.ControlPanel.WSLogEnabled);
                body();
            }
            finally
            {
                Device.SimulatorConfig.WSLogLocation = location;
                if (toggled)
                {
                    ClickWSLogMenu();
                }
                // Tests with logging off never create the file, and deleting a missing file in an
                // existing folder does not throw.
                File.Delete(_log);
            }
        }

        private void ClickWSLogMenu()
        {
            // WinForms menus must be touched on the thread that owns the panel, so the search runs
            // through OnUi.
            _fixture.OnUi(() =>
            {
                foreach (MenuItem top in Device.ControlPanel.Menu.MenuItems)
                {
                    foreach (MenuItem item in top.MenuItems)
                    {
                        // The text includes the mnemonic ampersand. If no second-level item
                        // matches, nothing is clicked.
                        if (item.Text == "&Web Service Log")
                        {
                            item.PerformClick();
                        }
                    }
                }
            });
        }

        /// <summary>Waits up to 30 s for the text to show up in what read returns.</summary>
        private static string WaitFor(Func<string> read, string text)
        {
            string seen = string.Empty;
            // At most 300 polls of 100 ms each, about 30 s, ending early once the text is seen.
            // The last read is returned even on timeout, so the caller's Assert.Contains shows
            // what was actually there.
            for (int i = 0; i < 300 && seen.IndexOf(text, StringComparison.Ordinal) < 0; i++)
            {
                Thread.Sleep(100);
                try
                {
                    seen = read();
                }
                catch (Exception e) when (e is IOException || e is WebException)
                {
                }
            }
            return seen;
        }

        private string ReadLog()
        {
            // A missing file reads as empty, so WaitFor keeps polling instead of throwing.
            return File.Exists(_log) ? File.ReadAllText(_log) : string.Empty;
        }

        /// <summary>Calls GetTotalCounters on the hosted web service and returns the answer.</summary>
        private static string CallGetTotalCounters()
        {
            using (WebClient client = new WebClient())
            {
                // SOAP 1.1 needs a text/xml body and a quoted SOAPAction that names the operation
                // in the body's namespace.
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                client.Headers["SOAPAction"] = "\"urn:schemas-sc-jp:mfp:osa-1-1/GetTotalCounters\"";
                return client.UploadString(ServiceUrl,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                    + "<soap:Body><GetTotalCounters xmlns=\"urn:schemas-sc-jp:mfp:osa-1-1\" /></soap:Body></soap:Envelope>");
            }
        }

        /// <summary>
        /// Starts the stand-in application server (OsaApplicationTests.AppServer), subscribes it
        /// to hardware-key events, runs the body with the server's root address, then
        /// unsubscribes and stops it.
        /// </summary>
        private static void WithEventServer(Action<string> body)
        {
            using (OsaApplicationTests.AppServer server = new OsaApplicationTests.AppServer())
            {
                // The subscription uses the /MFPCoreWS path, while the body gets the root so it
                // can read /events.
                string url = server.Url("/MFPCoreWS");
                Device.EventManager.Subscribe(E_EVENT_ID_TYPE.ON_HKEY_PRESSED, url);
                try
                {
                    body(server.Url(string.Empty));
                }
                finally
                {
                    // Unsubscribes before the server is disposed, so later events are not sent to
                    // a closed address.
                    Device.EventManager.Desubscribe(E_EVENT_ID_TYPE.ON_HKEY_PRESSED, url);
                }
            }
        }

        [Fact]
        public void IncomingSoapCallIsLoggedWithItsResponse()
        {
            WithLogging(true, () =>
            {
                Assert.Contains("GetTotalCountersResponse", CallGetTotalCounters());

                string log = WaitFor(ReadLog, "GetTotalCountersResponse");
                Assert.Contains("GetTotalCounters (Request)", log);
                Assert.Contains("<GetTotalCounters xmlns=\"urn:schemas-sc-jp:mfp:osa-1-1\"", log);
                Assert.Contains("GetTotalCounters (Response)", log);
                Assert.Contains("GetTotalCountersResponse", log);
            });
        }

        [Fact]
        public void EventThroughTheRelayIsLoggedAndDelivered()
        {
            WithLogging(true, () => WithEventServer(root =>
            {
                Device.EventManager.SendEvent(new HKeyPressedEvent(E_MFP_KEY_ID_TYPE.KEY_COPY));

                // Delivery is confirmed through the server's /events page. The send itself returns
                // no result to check.
                Assert.Contains("ON_HKEY_PRESSED", WaitFor(() => new WebClient().DownloadString(root + "/events"), "ON_HKEY_PRESSED"));
                // The arrow markers show each direction of the exchange through the relay.
                string log = WaitFor(ReadLog, "[127.0.0.1 >>>> MFP]");
                Assert.Contains("Event (Request: )", log);
                Assert.Contains("[MFP >>>> 127.0.0.1]", log);
                Assert.Contains("POST /MFPCoreWS HTTP/1.1", log);
                Assert.Contains("ON_HKEY_PRESSED", log);
                Assert.Contains("Event (Response: )", log);
                Assert.Contains("EventResponse", log);
            }));
        }

        [Fact]
        public void EventFollowsTheRelayToTheNextPortWhenItsFirstIsBusy()
        {
            // Holding loopback port 22234 means the event can only arrive if the relay uses
            // another port.
            TcpListener busy = new TcpListener(IPAddress.Loopback, 22234);
            busy.Start();
            try
            {
                WithLogging(true, () => WithEventServer(root =>
                {
                    Device.EventManager.SendEvent(new HKeyPressedEvent(E_MFP_KEY_ID_TYPE.KEY_COPY));

                    Assert.Contains("ON_HKEY_PRESSED", WaitFor(() => new WebClient().DownloadString(root + "/events"), "ON_HKEY_PRESSED"));
                    Assert.Contains("[MFP >>>> 127.0.0.1]", WaitFor(ReadLog, "[MFP >>>> 127.0.0.1]"));
                }));
            }
            finally
            {
                busy.Stop();
            }
        }

        [Fact]
        public void AWriteThatFailsLeavesTheLogFreeForTheNextCall()
        {
            WithLogging(true, () =>
            {
                // The parent folder does not exist, so the write throws
                // DirectoryNotFoundException, which is an IOException.
                Device.SimulatorConfig.WSLogLocation = Path.Combine(_log + ".missing", "log.txt");
                Assert.ThrowsAny<IOException>(() => new SimulatorWSStub().LogData("WsLog", "lost"));
                Device.SimulatorConfig.WSLogLocation = _log;

                // A later call must still log to the restored path after the earlier write failed.
                Assert.Contains("GetTotalCountersResponse", CallGetTotalCounters());
                Assert.Contains("GetTotalCountersResponse", WaitFor(ReadLog, "GetTotalCountersResponse"));
            });
        }

        [Fact]
        public void LoggingOffWritesNothing()
        {
            WithLogging(false, () => WithEventServer(root =>
            {
                Assert.Contains("GetTotalCountersResponse", CallGetTotalCounters());
                Device.EventManager.SendEvent(new HKeyPressedEvent(E_MFP_KEY_ID_TYPE.KEY_COPY));
                Assert.Contains("ON_HKEY_PRESSED", WaitFor(() => new WebClient().DownloadString(root + "/events"), "ON_HKEY_PRESSED"));

                // Logging is off while both a SOAP call and an event complete, and no file appears
                // at the fresh path.
                Assert.False(File.Exists(_log));
            }));
        }
    }
}
