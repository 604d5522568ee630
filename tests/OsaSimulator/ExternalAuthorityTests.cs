using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.UI;
using OsaSimulator.Utility;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// The external authority: power on, login and job authorisation against the stand-in
    /// authority server (stubs/OsaAppServer), and offline mode when it cannot be reached.
    /// </summary>
    [Collection("Simulator")]
    public class ExternalAuthorityTests
    {
        private const int Timeout = 30000;

        private readonly SimulatorFixture _fixture;

        public ExternalAuthorityTests(SimulatorFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void PowerOnSendsHelloAndShowsTheAuthoritysLoginPage()
        {
            using (OsaApplicationTests.AppServer authority = new OsaApplicationTests.AppServer())
            {
                string loginPage = authority.Url("/app/");
                try
                {
                    Enable(authority.Url("/MFPCoreWS"), loginPage, true);
                    _fixture.OnUi(() => ((Button)Device.ControlPanel.Controls.Find("btnPower", true)[0]).PerformClick());

                    authority.WaitFor("Hello: ");
                    Assert.True(Device.ControlPanel.helloResponse.WaitOne(Timeout));
                    // The page came from the authority through the page proxy.
                    WaitUntil("the login page", () => Convert.ToString(Device.ControlPanel.Browser.Document).Contains("Stand-in OSA application"));
                    string url = null;
                    _fixture.OnUi(() => url = Device.ControlPanel.Url);
                    string shown = loginPage + "?UISessionId=" + Device.UiSession.UISessionId + "&DeviceId=" + HttpUtility.UrlEncode(Device.DeviceId);

                    Assert.Equal(HTTPProxy.MapUrl(shown) + "&Protocol=http", url);
                    // The authority answered AuthorizeEx to the extended Hello of this OSA 4.0
                    // model with offline support, which offers going offline.
                    Assert.True(Device.EaSession.AuthExEnabled);
                    Assert.True(Device.ControlPanel.MenuOfflineItem.Enabled);
                    Assert.False(Device.ControlPanel.MenuOnlineItem.Enabled);
                }
                finally
                {
                    Restore();
                }
            }
        }

        [Fact]
        public void AJobIsRunOnlyAfterTheAuthorityAcceptsTheLogin()
        {
            using (OsaApplicationTests.AppServer authority = new OsaApplicationTests.AppServer())
            {
                try
                {
                    Enable(authority.Url("/MFPCoreWS"), authority.Url("/app/"), false);

                    bool refusedRan = SimulateJob("user1", "wrong", DialogResult.OK);
                    authority.WaitFor("Authenticate: refused user1");
                    bool acceptedRan = SimulateJob("user1", "pass1");
                    authority.WaitFor("Authenticate: accepted user1");
                    authority.WaitFor("Authorize: user1 may use");

                    Assert.False(refusedRan);
                    Assert.True(acceptedRan);
                }
                finally
                {
                    Restore();
                }
            }
        }

        [Fact]
        public void WithTheAuthorityDownOfflineModeAuthorisesJobs()
        {
            try
            {
                // Nothing listens on a port just released.
                Enable("http://127.0.0.1:" + OsaApplicationTests.AppServer.FreePort() + "/MFPCoreWS", "http://127.0.0.1:" + OsaApplicationTests.AppServer.FreePort() + "/app/", false);

                // The device offers offline support (Yes) and then reports the failed login (OK).
                bool ranOnline = SimulateJob("user1", "pass1", DialogResult.Yes, DialogResult.OK);
                bool offered = Device.UserConfig.EAOfflineSupport && Device.ControlPanel.MenuOfflineItem.Visible;
                _fixture.OnUi(() => Device.ControlPanel.MenuOfflineItem.PerformClick());
                bool ranOffline = SimulateJob("user1", "pass1");

                Assert.False(ranOnline);
                Assert.True(offered);
                Assert.True(ranOffline);
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void WithTheAuthorityDownPowerOnShowsItsErrorBoxesOnThePanelsThread()
        {
            try
            {
                Enable("http://127.0.0.1:" + OsaApplicationTests.AppServer.FreePort() + "/MFPCoreWS", "http://127.0.0.1:" + OsaApplicationTests.AppServer.FreePort() + "/app/", false);
                List<Form> open = OpenForms();
                _fixture.OnUi(() => ((Button)Device.ControlPanel.Controls.Find("btnPower", true)[0]).PerformClick());

                // The failed Hello (a pool thread) and the login page that the page proxy cannot
                // fetch (its own thread) each ask for a box; Mono's Windows Forms draws text on one
                // thread at a time, so the panel's thread shows both. The newest box is on top.
                for (int answered = 0; answered < 2; answered++)
                {
                    Form box = null;
                    WaitUntil("an error box", () => (box = OpenForms().LastOrDefault(f => IsMessageBox(f) && !open.Contains(f))) != null);
                    bool onPanelThread = false;
                    _fixture.OnUi(() =>
                    {
                        onPanelThread = !box.InvokeRequired;
                        box.DialogResult = DialogResult.OK;
                    });
                    Assert.True(onPanelThread);
                    WaitUntil("the error box to close", () => !OpenForms().Contains(box));
                }
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void AnAclFileThatIsNotXmlIsReportedAndHelloStillGoesOut()
        {
            string broken = Utils.DataDir + "\\xml_doc_acl.xml";
            using (OsaApplicationTests.AppServer authority = new OsaApplicationTests.AppServer())
            {
                try
                {
                    File.WriteAllText(broken, "<acl");
                    Enable(authority.Url("/MFPCoreWS"), authority.Url("/app/"), false);
                    List<Form> open = OpenForms();
                    _fixture.OnUi(() => ((Button)Device.ControlPanel.Controls.Find("btnPower", true)[0]).PerformClick());

                    Form box = WaitForForm("the file error box", f => IsMessageBox(f) && !open.Contains(f));
                    _fixture.OnUi(() => box.DialogResult = DialogResult.OK);
                    authority.WaitFor("Hello: ");
                    Assert.True(Device.ControlPanel.helloResponse.WaitOne(Timeout));
                }
                finally
                {
                    File.Delete(broken);
                    Restore();
                }
            }
        }

        [Fact]
        public void EnableDeviceFromTheAuthorityLogsTheUserInForTheirJobs()
        {
            using (OsaApplicationTests.AppServer authority = new OsaApplicationTests.AppServer())
            {
                try
                {
                    Enable(authority.Url("/MFPCoreWS"), authority.Url("/app/"), true);
                    _fixture.OnUi(() => ((Button)Device.ControlPanel.Controls.Find("btnPower", true)[0]).PerformClick());
                    authority.WaitFor("Hello: ");
                    Assert.True(Device.ControlPanel.helloResponse.WaitOne(Timeout));

                    // The authority's login page accepted user1 and reports it over the device's
                    // web service, signed with the service account the device gave it in Hello.
                    ACL_DOC_TYPE acl = new ACL_DOC_TYPE();
                    acl.userinfo = new CREDENTIALS_BASE_TYPE();
                    acl.userinfo.accountid = "user1";
                    acl.mfpfeature = new ACL_MAIN_FEATURE_TYPE[] { new ACL_MAIN_FEATURE_TYPE() };
                    acl.mfpfeature[0].sysname = "COPY";
                    acl.mfpfeature[0].allow = true;
                    SecurityHeaderSurrogate sec = new SecurityHeaderSurrogate();
                    WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
                    sec.AccountId = "user1";
                    sec.Password = "pass1";
                    object refused = Remote().EnableDevice(sec, acl, new LIMITS_DOC_TYPE(), ref generic);
                    sec.AccountId = "EA_USER_NAME_PLACEHOLDER";
                    sec.Password = "EA_PASSWORD_PLACEHOLDER";
                    object enabled = Remote().EnableDevice(sec, acl, new LIMITS_DOC_TYPE(), ref generic);
                    authority.WaitFor("GetUserInfo: user1");
                    bool ran = SimulateJob("user1", "");
                    authority.WaitFor("AuthorizeEx: user1 may use");

                    Assert.IsType<SoapExceptionSurrogate>(refused);
                    Assert.Null(enabled);
                    Assert.True(Device.ControlPanel.EALoginSuccess);
                    Assert.Equal("user1", Device.UiSession.AccountId);
                    Assert.Equal("user1", Device.UserInfo.metadata[0].Value);
                    Assert.True(ran);
                }
                finally
                {
                    Restore();
                }
            }
        }

        private static IOsaCoreWs Remote()
        {
            string uri = "tcp://localhost:" + Device.SimulatorConfig.RemotingPort + "/SimulatorWSInterop";
            return (IOsaCoreWs)Activator.GetObject(typeof(IOsaCoreWs), uri);
        }

        /// <summary>
        /// Turns the external authority on with authentication, at the given addresses, and
        /// recreates the EA session as Device.Startup does.
        /// </summary>
        private void Enable(string wsAddress, string uiAddress, bool offlineSupport)
        {
            Device.UserConfig.ExternalAuthorityWSAddress = wsAddress;
            Device.UserConfig.ExternalAuthorityUIAddress = uiAddress;
            Device.UserConfig.ExternalAuthorityAuthenticationEnabled = true;
            Device.UserConfig.ExternalAuthorityEnabled = true;
            Device.UserConfig.EAOfflineSupport = offlineSupport;
            _fixture.OnUi(() =>
            {
                Device.EaSession.Dispose();
                Device.EaSession = EaSession.Create();
                Device.ControlPanel.AddRemoveOfflineSupport(offlineSupport);
            });
        }

        /// <summary>
        /// Back to the shipped settings (authority disabled), saved as the program saves them, with
        /// a session made for them and no native job state left behind.
        /// </summary>
        private void Restore()
        {
            // A job the test ran is still on the native path until the engine clears the flag;
            // resetting the panel under it would leave the job queued for the next test class.
            SpinWait.SpinUntil(() => !Device.ControlPanel.isJobNativeJob, TimeSpan.FromSeconds(30));
            Device.UserConfig.ExternalAuthorityEnabled = false;
            Device.UserConfig.ExternalAuthorityAuthenticationEnabled = false;
            Device.UserConfig.ExternalAuthorityWSAddress = "";
            Device.UserConfig.ExternalAuthorityUIAddress = "";
            Device.UserConfig.EAOfflineSupport = false;
            UserConfig.Save(Device.UserConfig);
            _fixture.OnUi(() =>
            {
                Device.EaSession.Dispose();
                Device.EaSession = EaSession.Create();
                UIProxy.EAEnabled = false;
                Device.ControlPanel.GotoOfflineModeSelected = false;
                Device.ControlPanel.EALoginSuccess = false;
                Device.EnableDeviceCalled = false;
                Device.Acl = null;
                Device.Limits = null;
                Device.UserInfo = null;
                Device.ControlPanel.AddRemoveOfflineSupport(false);
                Device.ControlPanel.isJobNativeJob = false;
                Device.ControlPanel.PropertyJobLogItems.Clear();
                Device.ControlPanel.ResourceJobLogItems.Clear();
                UIProxy.ShowTopLevelScreen();
            });
        }

        /// <summary>
        /// Runs Simulate Job (the Print job an OSA 4.0 model offers before a login) for the given
        /// account, as its settings dialog would record it, answering the message boxes it shows
        /// in order. Returns whether the job reached the execution engine.
        /// </summary>
        private bool SimulateJob(string account, string password, params DialogResult[] answers)
        {
            ArrayList before = new ArrayList();
            List<Form> open = OpenForms();
            _fixture.OnUi(() =>
            {
                before.AddRange(Device.JobExecutionEngine.ExecutedJobs);
                Device.ControlPanel.NativeJobModeSelected = null;
                Device.ControlPanel.PropertyJobLogItems.Clear();
                Device.ControlPanel.ResourceJobLogItems.Clear();
                Device.ControlPanel.ResourceJobLogItems.Add("Sheet Count", "1");
                Device.ControlPanel.ResourceJobLogItems.Add("Copies Count", "1");
                Device.ControlPanel.PropertyJobLogItems.Add("Account Id", account);
                Device.ControlPanel.PropertyJobLogItems.Add("Password", password);
                Device.ControlPanel.PropertyJobLogItems.Add("Color Mode", "MONOCHROME");
                Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.simulateJob.PerformClick));
            });
            NativeJobSimulator dialog = (NativeJobSimulator)WaitForForm("Simulate Job", f => f is NativeJobSimulator && !open.Contains(f));
            dialog.BeginInvoke(new MethodInvoker(((Button)dialog.Controls.Find("ExecuteBtn", true)[0]).PerformClick));
            foreach (DialogResult answer in answers)
            {
                Form box = WaitForForm("a message box", f => IsMessageBox(f) && !open.Contains(f));
                box.BeginInvoke(new MethodInvoker(() => box.DialogResult = answer));
                WaitUntil("the message box to close", () => !OpenForms().Contains(box));
            }
            // The panel disposes the dialog once Execute has returned and the dialog has closed.
            WaitUntil("Simulate Job to close", () => dialog.IsDisposed);
            bool ran = false;
            _fixture.OnUi(() => ran = Device.JobExecutionEngine.ExecutedJobs.Cast<object>().Any(j => !before.Contains(j)));
            return ran;
        }

        /// <summary>Whether the form is a box that MessageBox.Show opened.</summary>
        private static bool IsMessageBox(Form form)
        {
            return form.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm";
        }

        private List<Form> OpenForms()
        {
            List<Form> forms = new List<Form>();
            _fixture.OnUi(() => forms.AddRange(Application.OpenForms.Cast<Form>().Where(f => f.Visible)));
            return forms;
        }

        private Form WaitForForm(string what, Func<Form, bool> match)
        {
            Form found = null;
            WaitUntil(what, () => (found = OpenForms().FirstOrDefault(match)) != null);
            return found;
        }

        private static void WaitUntil(string what, Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < Timeout, "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }
    }
}
