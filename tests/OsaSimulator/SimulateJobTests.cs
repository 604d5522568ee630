/*
 * Drives the simulator's Simulate Job dialog, its job-log and login-user dialogs, and its remoting
 * web-service interface, then checks the jobs, counters, events and uploads that result. The tests
 * share the static Device state, so each one saves the settings it changes and puts them back in a
 * finally block. A modal dialog is opened with BeginInvoke on the panel's thread, so the test
 * thread stays free to find it with WaitForForm, fill it in through OnUi, and then wait on
 * EndInvoke. Answer turns a faulted web-service result into a test failure. Close removes the jobs
 * a test created, so later tests see the job counts they started with.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.UI;
using OsaSimulator.Utility;
using OsaSimulator.WS;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// Simulate Job from the panel (NativeJobSimulator and its job-log dialog), the job dialogs'
    /// input checks, and a scan job of an OSA application delivering its file over HTTP.
    /// </summary>
    [Collection("Simulator")]
    public class SimulateJobTests
    {
        /// <summary>
        /// Runs delegates on the panel's UI thread through OnUi. Tests in the Simulator collection
        /// run one at a time in xUnit, which these tests need because they change the static Device
        /// state.
        /// </summary>
        private readonly SimulatorFixture _fixture;

        public SimulateJobTests(SimulatorFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void SimulatedCopyJobTakesTheEditedJobLogAndFinishesWithEvents()
        {
            using (OsaApplicationTests.AppServer server = new OsaApplicationTests.AppServer())
            {
                // Saved so the finally block can restore it after the test turns the authority on.
                bool eaEnabled = Device.UserConfig.ExternalAuthorityEnabled;
                // With the external authority on (and no sign-in), every mode of the model is offered.
                Device.UserConfig.ExternalAuthorityEnabled = true;
                // Subscribes the AppServer's web-service URL directly through the event manager,
                // so the completion event is logged at /events. The finally block desubscribes the
                // same URL.
                Device.EventManager.Subscribe(E_EVENT_ID_TYPE.ON_JOB_COMPLETED, server.Url("/MFPCoreWS"));
                NativeJobSimulator simulator = null;
                Job job = null;
                try
                {
                    // The dialog is created and shown on the UI thread. Choosing "Copy" is what
                    // makes the job a COPY job, which is checked further down.
                    _fixture.OnUi(() =>
                    {
                        simulator = new NativeJobSimulator();
                        simulator.Show();
                        Find<ComboBox>(simulator, "JobModeComboBox").SelectedItem = "Copy";
                    });
                    // Settings... opens the job-log dialog modally; the user fills it in and presses OK.
                    IAsyncResult settingsClick = Device.ControlPanel.BeginInvoke((Action)(() => Find<Button>(simulator, "SettingsBtn").PerformClick()));
                    // WaitForForm polls from the test thread while the panel's thread runs the
                    // dialog's modal loop. A synchronous OnUi click would not return until the
                    // dialog closed.
                    NativeJobSettings settings = (NativeJobSettings)WaitForForm(f => f is NativeJobSettings);
                    // Runs inside the modal loop, because that loop keeps pumping the UI thread's
                    // messages.
                    _fixture.OnUi(() =>
                    {
                        Find<TextBox>(settings, "Login NameTextBox").Text = "jobsim";
                        Find<Button>(settings, "OKBtn").PerformClick();
                    });
                    // Returns once PerformClick has returned, which is after the modal dialog has
                    // closed. Only then is the recorded job log read.
                    Device.ControlPanel.EndInvoke(settingsClick);
                    string loginName = null;
                    _fixture.OnUi(() =>
                    {
                        // Read before Execute, because running the job uses up the edited job log.
                        loginName = Device.ControlPanel.PropertyJobLogItems["Login Name"];
                        Find<Button>(simulator, "ExecuteBtn").PerformClick();
                    });

                    // PerformClick ran to its end inside OnUi, so the newest entry of ExecutedJobs
                    // is taken as the job that Execute started.
                    job = (Job)Device.JobExecutionEngine.ExecutedJobs[Device.JobExecutionEngine.ExecutedJobs.Count - 1];
                    Assert.Equal("jobsim", loginName);
                    Assert.Equal(E_MFP_JOB_TYPE.COPY, job.JobId.jobtype);
                    // WaitUntil returns false after 30 seconds instead of throwing. This lets the
                    // assertion message report the job's last status.
                    Assert.True(WaitUntil(() => job.Status == E_JOB_STATUS_TYPE.FINISHED && !job.Executing), "job status " + job.Status);
                    // On a timeout the message shows everything the server logged at /events.
                    Assert.True(WaitUntil(() => server.Get("/events").Contains("ON_JOB_COMPLETED " + job.Uid)), server.Get("/events"));
                    // The job's results took the edited job log, which is used once.
                    Assert.Empty(Device.ControlPanel.PropertyJobLogItems);
                    string status = null;
                    // The fifth status-bar panel is read on the UI thread, where the job's status
                    // is expected to show.
                    _fixture.OnUi(() => status = Device.ControlPanel.Status.Panels[4].Text);
                    Assert.Contains("FINISHED", status);
                }
                finally
                {
                    // Cleanup undoes the subscription, restores the flag, disposes the dialog if
                    // it was created, and removes the job. Close also accepts a null job.
                    Device.EventManager.Desubscribe(E_EVENT_ID_TYPE.ON_JOB_COMPLETED, server.Url("/MFPCoreWS"));
                    Device.UserConfig.ExternalAuthorityEnabled = eaEnabled;
                    _fixture.OnUi(() => simulator?.Dispose());
                    Close(job);
                }
            }
        }

        [Fact]
        public void SimulatedJobSetToErrorReportsItsErrorCode()
        {
            // Saved and turned on as in the copy test, so the simulator offers its full set of
            // modes.
            bool eaEnabled = Device.UserConfig.ExternalAuthorityEnabled;
            Device.UserConfig.ExternalAuthorityEnabled = true;
            NativeJobSimulator simulator = null;
            Job job = null;
            try
            {
                _fixture.OnUi(() =>
                {
                    simulator = new NativeJobSimulator();
                    simulator.Show();
                    // The Error choice with TONER_EMPTY makes the job end in that error instead of
                    // finishing.
                    Find<RadioButton>(simulator, "ErrorRadioBtn").Checked = true;
                    Find<ComboBox>(simulator, "ErrorComboBox").SelectedItem = "TONER_EMPTY";
                    Find<Button>(simulator, "ExecuteBtn").PerformClick();
                });
                // Taken before the box is answered. AnswerMessageBox finds the box on whichever
                // thread shows it and returns its text.
                job = (Job)Device.JobExecutionEngine.ExecutedJobs[Device.JobExecutionEngine.ExecutedJobs.Count - 1];

                // The job engine shows the error code in a message box; the user closes it.
                string message = AnswerMessageBox();

                Assert.Contains("TONER_EMPTY", message);
                // Once the box is closed, the job is expected to stop executing and keep the ERROR
                // status.
                Assert.True(WaitUntil(() => !job.Executing), "job still executing");
                Assert.Equal(E_JOB_STATUS_TYPE.ERROR, job.Status);
            }
            finally
            {
                Device.UserConfig.ExternalAuthorityEnabled = eaEnabled;
                _fixture.OnUi(() => simulator?.Dispose());
                Close(job);
            }
        }

        [Fact]
        public void ScanJobDeliversItsFileToTheHttpDestinationAndCountsIt()
        {
            // Both the UI session and the proxy's conversation are replaced by this test, so they
            // are saved here and restored in the finally block.
            UISession sessionBefore = Device.UiSession;
            HTTPConversation conversationBefore = HTTPProxy._conversation;
            Job job = null;
            using (OsaApplicationTests.AppServer server = new OsaApplicationTests.AppServer())
            {
                try
                {
                    // The user opens the application, which then runs a scan job to its own upload URL.
                    HTTPProxy._conversation = null;
                    _fixture.OnUi(() => Device.ControlPanel.ShowUrl(server.Url("/app/")));
                    // The conversation was set to null first, so this wait only succeeds once the
                    // proxy has fetched the page opened by ShowUrl, not an earlier one.
                    Assert.True(WaitUntil(() => HTTPProxy._conversation != null), "the application page was not opened");
                    IOsaCoreWs ws = Remote<IOsaCoreWs>();
                    WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
                    // The scan total before the job. The test expects exactly one more scan
                    // afterwards.
                    long before = ScanCount(ws);

                    // Each call goes through Answer, so a faulted step fails the test with the
                    // fault's message and sub-code.
                    OSA_JOB_ID_TYPE jobId = Answer<OSA_JOB_ID_TYPE>(ws.CreateJob(new SecurityHeaderSurrogate(), E_MFP_JOB_TYPE.SCAN, UiSessionId(), ref generic));
                    Answer<object>(ws.SetJobElements(new SecurityHeaderSurrogate(), jobId, HttpScanElements(server.Url("/upload"), "jobsim-scan"), ref generic));
                    Answer<object>(ws.ExecuteJob(new SecurityHeaderSurrogate(), jobId, ref generic));

                    // Looked up by the job's id, not taken as the newest entry, because the job
                    // was started over remoting.
                    job = Device.JobExecutionEngine.GetExecutedJob(jobId);
                    Assert.True(WaitUntil(() => job.Status == E_JOB_STATUS_TYPE.FINISHED && !job.Executing), "job status " + job.Status);
                    // The server files the upload once it has read it all, which may be after the job ends.
                    Assert.True(WaitUntil(() => server.Get("/files").Contains("jobsim-scan.pdf")), "the scan file did not arrive");
                    Assert.Equal(before + 1, ScanCount(ws));
                }
                finally
                {
                    // Puts back the saved session and conversation, and returns the panel to its
                    // top-level screen, leaving the application page.
                    Device.UiSession = sessionBefore;
                    _fixture.OnUi(() => Device.ControlPanel.ShowTopLevelScreen());
                    HTTPProxy._conversation = conversationBefore;
                    Close(job);
                }
            }
        }

        [Fact]
        public void AScanPostedThroughTheProxyKeepsItsDestinationUrlAndOpensTheFilePartOnce()
        {
            // The proxy settings are saved so the finally block can restore and save them again.
            string hostBefore = Device.UserConfig.ProxyHost;
            int portBefore = Device.UserConfig.ProxyHttpPort;
            string file = Path.GetTempFileName();
            // Port 0 makes the OS pick a free loopback port. The listener plays the HTTP proxy
            // that the transporter should send its upload to.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            try
            {
                File.WriteAllText(file, "scanned");
                Device.UserConfig.ProxyHost = "127.0.0.1";
                Device.UserConfig.ProxyHttpPort = ((IPEndPoint)proxy.LocalEndpoint).Port;
                UserConfig.Save(Device.UserConfig);
                // Reads the raw request on a pool thread, then replies 200 with an empty body and
                // Connection: close so the client does not wait for more.
                System.Threading.Tasks.Task<string> received = System.Threading.Tasks.Task.Run(() =>
                {
                    using (TcpClient client = proxy.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        string request = string.Empty;
                        byte[] buffer = new byte[4096];
                        // The request can arrive over several reads of up to 4096 bytes each.
                        // Reading stops at the closing multipart boundary, which ends with "--"
                        // and CRLF.
                        while (!Regex.IsMatch(request, "--\r\n$"))
                        {
                            request += System.Text.Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                        }
                        byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(reply, 0, reply.Length);
                        return request;
                    }
                });
                HTTPRequest upload = new HTTPRequest();
                upload.Method = "POST";
                // A request sent to a proxy must carry the absolute URL in its request line, and
                // the test checks for exactly this URL.
                upload.Url = "http://scans.example:8123/upload?folder=1";

                new HTTPFileTransporter().PostHttpScanDataThruProxy(upload, file, "scan.pdf");

                // Waits up to 10 seconds. After that, Result holds the whole request text the
                // listener read.
                Assert.True(received.Wait(10000), "the proxy got no request");
                Assert.StartsWith("POST http://scans.example:8123/upload?folder=1 HTTP/1.1\r\n", received.Result);
                // Each boundary line opens one part: no empty part stands before the file's.
                Assert.DoesNotMatch("(--+[0-9a-f]+)\r\n\\1\r\n", received.Result);
                // The file part's headers end in a blank line, and then come the file's contents,
                // "scanned", with CRLF before the next boundary.
                Assert.Contains("filename=\"scan.pdf\"\r\n\r\nscanned\r\n", received.Result);
            }
            finally
            {
                // Stopping the listener also ends a pending AcceptTcpClient in the task with an
                // exception, so the task does not wait forever.
                proxy.Stop();
                File.Delete(file);
                Device.UserConfig.ProxyHost = hostBefore;
                Device.UserConfig.ProxyHttpPort = portBefore;
                UserConfig.Save(Device.UserConfig);
            }
        }

        [Fact]
        public void SetJobElementsGivesAComplexElementTheRequestLeavesOutItsDefaults()
        {
            // No server is needed: the job is never executed, so the upload URL is never
            // contacted.
            IOsaCoreWs ws = Remote<IOsaCoreWs>();
            WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
            OSA_JOB_ID_TYPE jobId = Answer<OSA_JOB_ID_TYPE>(ws.CreateJob(new SecurityHeaderSurrogate(), E_MFP_JOB_TYPE.SCAN, UiSessionId(), ref generic));
            try
            {
                // HttpScanElements returns scan, whose complex elements are special-settings and
                // delivery-info. So complex[0].complex[0] is special-settings, and its child list
                // is removed next.
                XML_DOC_SET_TYPE elements = HttpScanElements("http://127.0.0.1/upload", "defaults");
                // special-settings without its preview-settings
                elements.complex[0].complex[0].complex = null;

                // SetJobElements is expected to fill in the missing preview-settings element with
                // its defaults.
                Answer<object>(ws.SetJobElements(new SecurityHeaderSurrogate(), jobId, elements, ref generic));

                // Single also checks that exactly one preview-settings element was added, and that
                // its preview property defaults to "false".
                COMPLEX_SET_TYPE preview = Device.JobManager[jobId].Elements.complex[0].complex[0].complex.Single();
                Assert.Equal("preview-settings", preview.sysname);
                Assert.Equal("false", preview.property.Single(p => p.sysname == "preview").Value);
            }
            finally
            {
                // Removes the job even when the assertions fail.
                Close(Device.JobManager[jobId]);
            }
        }

        [Fact]
        public void JobLogDialogNamesEachInputWithALabelTallEnoughToShowIt()
        {
            // Saved and restored in the finally block, because the test forces the copier mode.
            string modeBefore = Device.ControlPanel.NativeJobModeSelected;
            try
            {
                _fixture.OnUi(() =>
                {
                    // The mode and the change flag are set before Show, so the dialog is expected
                    // to lay out the copier's job-log items.
                    Device.ControlPanel.NativeJobModeSelected = "JOB_MODE_COPIER";
                    using (NativeJobSettings settings = new NativeJobSettings())
                    {
                        settings.JobModeSelectionChanged = true;
                        settings.Show();
                        // The inputs are every control other than a Label inside each GroupBox of
                        // the flow panel.
                        Control[] inputs = Find<FlowLayoutPanel>(settings, "BorderflowLayoutPanel").Controls.Cast<GroupBox>()
                            .SelectMany(box => box.Controls.Cast<Control>()).Where(c => !(c is Label)).ToArray();

                        Assert.NotEmpty(inputs);
                        foreach (Control input in inputs)
                        {
                            // For example, the input "Login NameTextBox" gives the item "Login
                            // Name". Its label must then be named "Login NameLbl" and read "Login
                            // Name:".
                            string item = Regex.Replace(input.Name, "(Combo|NumericUpDown|TextBox)$", string.Empty);
                            Label label = (Label)input.Parent.Controls[item + "Lbl"];
                            Assert.Equal(item + ":", label.Text);
                            // Mono's Label draws no text when it is shorter than its font's line.
                            Assert.True(label.Height >= label.PreferredHeight, item + ": " + label.Height + " < " + label.PreferredHeight);
                        }
                    }
                });
            }
            finally
            {
                Device.ControlPanel.NativeJobModeSelected = modeBefore;
            }
        }

        [Fact]
        public void JobLogDialogRefusesAnEmptyRequiredItem()
        {
            // The dialog is shown without a modal loop. Only its OK click is posted
            // asynchronously, because the warning box blocks that click.
            string modeBefore = Device.ControlPanel.NativeJobModeSelected;
            NativeJobSettings settings = null;
            try
            {
                _fixture.OnUi(() =>
                {
                    Device.ControlPanel.NativeJobModeSelected = "JOB_MODE_COPIER";
                    settings = new NativeJobSettings();
                    settings.JobModeSelectionChanged = true;
                    settings.Show();
                });
                // Login Name left empty; OK warns and keeps the dialog open.
                IAsyncResult click = Device.ControlPanel.BeginInvoke((Action)(() => Find<Button>(settings, "OKBtn").PerformClick()));
                // Closes the warning so the click handler can return. EndInvoke then waits for
                // that handler to return.
                string message = AnswerMessageBox();
                Device.ControlPanel.EndInvoke(click);

                Assert.Contains("Login Name", message);
                Assert.NotEqual(DialogResult.OK, settings.DialogResult);
                // No Login Name entry may have been recorded in the job log.
                Assert.Null(Device.ControlPanel.PropertyJobLogItems["Login Name"]);
            }
            finally
            {
                // Disposes the dialog and clears both job-log lists on the UI thread, so the next
                // test starts with none.
                _fixture.OnUi(() =>
                {
                    settings?.Dispose();
                    Device.ControlPanel.NativeJobModeSelected = modeBefore;
                    Device.ControlPanel.ResourceJobLogItems.Clear();
                    Device.ControlPanel.PropertyJobLogItems.Clear();
                });
            }
        }

        [Fact]
        public void GetLoginUserReturnsTheLoginUserSettingsAndAnEmptyLoginNameIsRefused()
        {
            // The extra-login flag and the UI session are both changed by this test and restored
            // in the finally block.
            bool extraBefore = Device.UserConfig.ExtraLoginInformationEnabled;
            UISession sessionBefore = Device.UiSession;
            GetLoginUserSettings settings = null;
            try
            {
                _fixture.OnUi(() =>
                {
                    settings = new GetLoginUserSettings();
                    settings.Show();
                });
                // login-name empty: a warning, and the dialog stays open.
                IAsyncResult click = Device.ControlPanel.BeginInvoke((Action)(() => Find<Button>(settings, "buttonOK").PerformClick()));
                // This is the warning for the empty login-name. Its text is not checked here.
                AnswerMessageBox();
                Device.ControlPanel.EndInvoke(click);
                // Starts at OK, so the assertion passes only if the dialog still reports None
                // after the refused click.
                DialogResult refused = DialogResult.OK;
                _fixture.OnUi(() =>
                {
                    refused = settings.DialogResult;
                    DataGridView grid = Find<DataGridView>(settings, "GetLoginUserSettingsGrid");
                    // The first two grid rows hold the values that GetLoginUser later reports as
                    // login-name and display-name.
                    grid.Rows[0].Cells[1].Value = "alice";
                    grid.Rows[1].Cells[1].Value = "Alice A";
                    // With a login name filled in, the second OK is expected to be accepted.
                    Find<Button>(settings, "buttonOK").PerformClick();
                });
                Assert.Equal(DialogResult.None, refused);

                // UiSessionId creates a session if none is open. The finally block puts back the
                // session that was there before.
                GETLOGINUSER_ARG_TYPE arg = new GETLOGINUSER_ARG_TYPE();
                arg.UISessionId = UiSessionId();
                WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
                string family, version, operation;
                object result = Remote<IOsaCoreWs>().GetLoginUser(new SecurityHeaderSurrogate(), arg, ref generic, out family, out version, out operation);

                // Fails with the fault's message if GetLoginUser answered a fault instead of a
                // USERINFO_TYPE.
                USERINFO_TYPE user = Answer<USERINFO_TYPE>(result);
                Assert.Equal("alice", user.metadata.Single(p => p.sysname == "login-name").Value);
                Assert.Equal("Alice A", user.metadata.Single(p => p.sysname == "display-name").Value);
            }
            finally
            {
                // Restores and saves the extra-login flag, and clears the extra login items the
                // dialog recorded.
                _fixture.OnUi(() =>
                {
                    settings?.Dispose();
                    Device.ControlPanel.ExtraLoginItems.Clear();
                    Device.UiSession = sessionBefore;
                    Device.UserConfig.ExtraLoginInformationEnabled = extraBefore;
                    UserConfig.Save(Device.UserConfig);
                });
            }
        }

        [Fact]
        public void GetLoginUserAnswersAServerFaultWhenTheAuthorityCannotBeReached()
        {
            // Only the address is saved. The finally block sets both authority flags to false.
            string addressBefore = Device.UserConfig.ExternalAuthorityWSAddress;
            try
            {
                Device.UserConfig.ExternalAuthorityEnabled = true;
                Device.UserConfig.ExternalAuthorityAuthenticationEnabled = true;
                // Nothing listens on a port just released.
                Device.UserConfig.ExternalAuthorityWSAddress = "http://127.0.0.1:" + OsaApplicationTests.AppServer.FreePort() + "/MFPCoreWS";
                GETLOGINUSER_ARG_TYPE arg = new GETLOGINUSER_ARG_TYPE();
                arg.UISessionId = UiSessionId();
                WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
                string family, version, operation;

                object result = Remote<IOsaCoreWs>().GetLoginUser(new SecurityHeaderSurrogate(), arg, ref generic, out family, out version, out operation);

                // In SOAP, a Server fault means the request was well formed but could not be
                // processed. Here the failure is reaching the authority.
                Assert.Equal(FaultType.Server, Assert.IsType<SoapExceptionSurrogate>(result).Fault);
            }
            finally
            {
                Device.UserConfig.ExternalAuthorityEnabled = false;
                Device.UserConfig.ExternalAuthorityAuthenticationEnabled = false;
                Device.UserConfig.ExternalAuthorityWSAddress = addressBefore;
            }
        }

        [Fact]
        public void GetLoginUserSettingsSavesTheExtraLoginBoxUnticked()
        {
            // Saved, because the test saves a changed value through the dialog.
            bool extraBefore = Device.UserConfig.ExtraLoginInformationEnabled;
            GetLoginUserSettings settings = null;
            try
            {
                _fixture.OnUi(() =>
                {
                    settings = new GetLoginUserSettings();
                    settings.Show();
                    // A login name is filled in so that OK is accepted, and the extra-login box is
                    // cleared before the click.
                    Find<DataGridView>(settings, "GetLoginUserSettingsGrid").Rows[0].Cells[1].Value = "alice";
                    Find<CheckBox>(settings, "chkExtraLoginInfo").Checked = false;
                    Find<Button>(settings, "buttonOK").PerformClick();
                });

                // The flag must be false after OK, showing that the dialog stored the box's state.
                Assert.False(Device.UserConfig.ExtraLoginInformationEnabled);
            }
            finally
            {
                _fixture.OnUi(() =>
                {
                    settings?.Dispose();
                    Device.ControlPanel.ExtraLoginItems.Clear();
                    Device.UserConfig.ExtraLoginInformationEnabled = extraBefore;
                    UserConfig.Save(Device.UserConfig);
                });
            }
        }

        [Fact]
        public void JobParameterValidationListsTheRefusedSettingsWhenTheMenuIsOn()
        {
            // The menu item is found by its text across the whole menu tree, submenus included.
            MenuItem validate = null;
            OSA_JOB_ID_TYPE jobId = null;
            _fixture.OnUi(() =>
            {
                validate = MenuItems(Device.ControlPanel.Menu.MenuItems).Single(m => m.Text == "&Job Parameter Validation");
                // Turns validation on. The finally block clicks the item again to turn it back
                // off.
                validate.PerformClick();
            });
            try
            {
                IOsaCoreWs ws = Remote<IOsaCoreWs>();
                WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
                jobId = Answer<OSA_JOB_ID_TYPE>(ws.CreateJob(new SecurityHeaderSurrogate(), E_MFP_JOB_TYPE.SCAN, UiSessionId(), ref generic));
                XML_DOC_SET_TYPE elements = HttpScanElements("http://127.0.0.1/upload", "refused");
                // The first property of the scan element is color-mode. It gets a value the model
                // should refuse.
                elements.complex[0].property[0].Value = "PURPLE";
                // The call waits while the dialog is open, as the application's call does.
                System.Threading.Tasks.Task<object> call = System.Threading.Tasks.Task.Run(() =>
                {
                    WSDL_BUILD_NUMBER_TYPE g = WSDL_BUILD_NUMBER_TYPE.Item10022;
                    return ws.SetJobElements(new SecurityHeaderSurrogate(), jobId, elements, ref g);
                });
                // The dialog opens while SetJobElements is still waiting on the task's thread.
                Form dialog = WaitForForm(f => f is JobParameterValidation);
                string rows = null;
                // Runs on the dialog's own thread and reads each row as "name value". Closing the
                // dialog lets the waiting call finish.
                dialog.Invoke((Action)(() =>
                {
                    DataGridView grid = Find<DataGridView>(dialog, "jobParameterErrorDg");
                    rows = string.Join("\n", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value));
                    dialog.Close();
                }));

                Assert.Contains("color-mode PURPLE", rows);
                // Result blocks until the call returns. A refused setting is answered as a fault.
                Assert.IsType<SoapExceptionSurrogate>(call.Result);
                // Refused settings leave the job with no elements at all.
                Assert.Null(Device.JobManager[jobId].Elements);
            }
            finally
            {
                // The same click as at the start, which turns validation off again.
                _fixture.OnUi(() => validate.PerformClick());
                // jobId is still null when CreateJob failed, and Close then does nothing.
                Close(jobId == null ? null : Device.JobManager[jobId]);
            }
        }

        /// <summary>
        /// A scan set as an OSA application sends it: a few scan settings (defaults for the rest),
        /// delivery by HTTP POST to url under the given file name, the FTP destination left empty.
        /// </summary>
        private static XML_DOC_SET_TYPE HttpScanElements(string url, string fileName)
        {
            // Builds the tree: scan (color-mode, file-format, special-mode) holds
            // special-settings, with an empty preview-settings, and delivery-info
            // (transfer-protocol, file-name). delivery-info holds ftp, http (url, POST) and an
            // empty smb destination.
            COMPLEX_SET_TYPE http = Complex("http-destination", Property("url", url), Property("method", "POST"));
            COMPLEX_SET_TYPE delivery = Complex("delivery-info", Property("transfer-protocol", "HTTP"), Property("file-name", fileName));
            COMPLEX_SET_TYPE ftp = Complex("ftp-destination", Property("delivery-access-point", ""), Property("dest-path", ""));
            // Tests index into these lists by position, so their order matters.
            delivery.complex = new[] { ftp, http, Complex("smb-destination") };
            COMPLEX_SET_TYPE special = Complex("special-settings");
            special.complex = new[] { Complex("preview-settings") };
            COMPLEX_SET_TYPE scan = Complex("scan", Property("color-mode", "AUTO"), Property("file-format", "PDF"), Property("special-mode", "NONE"));
            scan.complex = new[] { special, delivery };
            XML_DOC_SET_TYPE doc = new XML_DOC_SET_TYPE();
            doc.complex = new[] { scan };
            return doc;
        }

        private static COMPLEX_SET_TYPE Complex(string name, params PROPERTY_SET_TYPE[] properties)
        {
            COMPLEX_SET_TYPE complex = new COMPLEX_SET_TYPE();
            complex.sysname = name;
            // Called with no properties, the element gets null instead of an empty array, so the
            // request leaves its properties out.
            complex.property = properties.Length == 0 ? null : properties;
            return complex;
        }

        private static PROPERTY_SET_TYPE Property(string name, string value)
        {
            PROPERTY_SET_TYPE property = new PROPERTY_SET_TYPE();
            property.sysname = name;
            property.Value = value;
            return property;
        }

        /// <summary>The scan counters (monochrome and full colour) as GetTotalCounters reports them.</summary>
        private static long ScanCount(IOsaCoreWs ws)
        {
            WSDL_BUILD_NUMBER_TYPE generic = WSDL_BUILD_NUMBER_TYPE.Item10022;
            COUNTER_TYPE[] counters = Answer<COUNTER_TYPE[]>(ws.GetTotalCounters(new SecurityHeaderSurrogate(), ref generic));
            // Adds the monochrome and full-colour scan counters. long.Parse throws if a counter
            // value is not a number.
            return counters.Where(c => c.sysname == "CNT_SCAN" || c.sysname == "CNT_SCAN_FULL_COLOR").Sum(c => long.Parse(c.Value));
        }

        /// <summary>Closes a job the test made, as the engine closes one, so the job counts go back.</summary>
        private static void Close(Job job)
        {
            // Skipped when the test never got a job, or when the manager no longer holds it.
            if (job != null && Device.JobManager[job.JobId] != null)
            {
                new CloseJobOperation(null, job.JobId, (WSDL_BUILD_NUMBER_TYPE)4).RemoveJob();
            }
        }

        /// <summary>The panel's UI session, as an application page gets it (one is made if none is open).</summary>
        private static string UiSessionId()
        {
            if (Device.UiSession == null)
            {
                // The new session stays in Device.UiSession. Tests that saved the earlier session
                // restore it.
                Device.UiSession = new UISession();
            }
            return Device.UiSession.UISessionId;
        }

        private static T Remote<T>()
        {
            // Activator.GetObject only builds a remoting proxy. The server is first contacted on
            // the first call made through it.
            return (T)Activator.GetObject(typeof(T), "tcp://localhost:" + Device.SimulatorConfig.RemotingPort + "/SimulatorWSInterop");
        }

        /// <summary>A call's result, failing with the fault's message when the call faulted.</summary>
        private static T Answer<T>(object result)
        {
            // A web-service call returns either its result or a SoapExceptionSurrogate. The
            // failure message carries the fault's Message and subCode.
            SoapExceptionSurrogate fault = result as SoapExceptionSurrogate;
            Assert.True(fault == null, fault == null ? null : fault.Message + " " + fault.subCode);
            // Throws InvalidCastException when the result is not of type T.
            return (T)result;
        }

        /// <summary>Waits for a message box, closes it as the user would, and returns its text.</summary>
        private static string AnswerMessageBox()
        {
            // Found by type name and read through the private field msgbox_text, because
            // MessageBoxForm is internal to Mono's Windows Forms.
            Form box = WaitForForm(f => f.GetType().Name == "MessageBoxForm");
            string message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            // Setting DialogResult on the box's own thread closes the modal box as a click on OK
            // would.
            box.Invoke((Action)(() => box.DialogResult = DialogResult.OK));
            return message;
        }

        /// <summary>Polls a condition for up to 30 seconds.</summary>
        private static bool WaitUntil(Func<bool> condition)
        {
            // Checks the condition every 100 ms. The last check comes before the deadline passes,
            // and then the method returns false.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>Waits for a form (a dialog or a message box, on any thread) to open.</summary>
        private static Form WaitForForm(Func<Form, bool> match)
        {
            Form found = null;
            Assert.True(WaitUntil(() =>
            {
                try
                {
                    // IsHandleCreated and Visible leave out forms that are built but not yet
                    // shown. OpenForms is read from the test thread while other threads may be
                    // opening or closing forms.
                    found = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated && f.Visible && match(f));
                }
                catch (InvalidOperationException)
                {
                    // The list changed while it was read; read it again.
                }
                return found != null;
            }), "no such form opened");
            return found;
        }

        private static System.Collections.Generic.IEnumerable<MenuItem> MenuItems(Menu.MenuItemCollection items)
        {
            // Flattens the menu depth-first, so each item comes before the items of its submenu.
            return items.Cast<MenuItem>().SelectMany(m => new[] { m }.Concat(MenuItems(m.MenuItems)));
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Single throws when there is no control with that name, or more than one, so a wrong
            // name fails at once.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
