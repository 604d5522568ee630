/*
 * The simulator's main window: the operation panel of the simulated device. Its browser area holds
 * the top-level screen, the IE view (Browser) that shows pages through the HTTPProxy, and the
 * NetFront view (NFbrowser); only one of them is visible. The hardware keys raise OnHKeyPressed and
 * the power button raises OnPowerOn, which UIProxy relays to its subscribers and the event manager.
 * Screens run on this form's thread (callers BeginInvoke them); the members worker threads touch
 * (the NetFront switches, offline menus, view-source flag) queue their work onto it themselves.
 * The state shared with the jobs, the EA session and the web service operations lives in the public
 * fields below.
 */
namespace OsaSimulator.UI
{
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using log4net;

    using NFWrapper;
    using OSARemotableTypes;
    using OsaSimulator.Core;
    using OsaSimulator.Debug;
    using OsaSimulator.Events;
    using OsaSimulator.Utility;
    using OsaSimulator.WS;

    /// <summary>
    /// The main form of the simulator (Device.ControlPanel).
    /// </summary>
    public partial class ControlPanel : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The HTTP proxy that serves the pages to the browsers; Device.Startup creates it.
        /// </summary>
        public static HTTPProxy _httpProxy;

        #region Public Fields

        /// <summary>
        /// The IE view of the browser area.
        /// </summary>
        public AxSHDocVw.AxWebBrowser Browser;

        /// <summary>
        /// The NetFront view of the browser area.
        /// </summary>
        public NFBrowser NFbrowser;

        /// <summary>
        /// Set when a page asks for NetFront; cleared when the IE view is shown again.
        /// </summary>
        public bool SwitchToNetFront;

        /// <summary>
        /// Set when the next page must leave NetFront for the IE view.
        /// </summary>
        public bool SwitchToIE;

        /// <summary>
        /// Status bar: device, address, page, EA state (3) and job status (4).
        /// </summary>
        public StatusBar Status;

        public MenuItem MenuOnlineItem;
        public MenuItem MenuOfflineItem;
        public MenuItem simulateJob;

        /// <summary>
        /// Messages of the NetFront script dialogs, read by the dialogs.
        /// </summary>
        public string AlertValue;
        public string PropmtValue;
        public string ConfirmValue;

        public bool EALoginSuccess;
        public bool GotoOfflineModeSelected;
        public bool InvalidICCard;
        public bool ACMIcCardSupport;
        public string ACMSampleWsURL;
        public bool NotifyUserCredentialsCalled;
        public bool IsEOsaJob;

        /// <summary>
        /// Signalled while no Hello is in progress.
        /// </summary>
        public ManualResetEvent helloResponse = new ManualResetEvent(true);

        public bool isJobNativeJob;
        public string NativeJobModeSelected = string.Empty;
        public string GetNativeJobAccId;
        public int SheetCount;

        public JobConfigSettings NativeJobSettingsMade = new JobConfigSettings();
        public JobConfigSettings printJobSettingDetails = new JobConfigSettings();
        public JobConfigSettings scanJobSettingDetails = new JobConfigSettings();

        public NameValueCollection PropertyJobLogItems = new NameValueCollection();
        public NameValueCollection ResourceJobLogItems = new NameValueCollection();
        public NameValueCollection PrinterDataInfoJobLogItems = new NameValueCollection();
        public NameValueCollection ExtraLoginItems = new NameValueCollection();

        #endregion Public Fields

        #region Private Fields

        private string url = string.Empty;
        private bool nativeScreen = true;
        private bool enableDeveloperSupport;
        private bool viewSourceCode;
        private bool schemaValidation;
        private bool jobParamValidate;
        private bool enableApplicationCompatibility;
        private JavascriptDebugger jsDebugger;

        #endregion Private Fields

        #region Events

        /// <summary>
        /// Raised when a hardware key is pressed.
        /// </summary>
        public event HKeyPressed OnHKeyPressed;

        /// <summary>
        /// Raised when the device is powered on.
        /// </summary>
        public event PowerOn OnPowerOn;

        #endregion Events

        #region Constructor

        public ControlPanel()
        {
            InitializeComponent();

            statusDevice.Text = Device.SimulatorConfig.DeviceName;
            statusAddress.Text = Device.IPAddress;
            lblTopLevelTitle.Text = Device.SimulatorConfig.DeviceName;
            menuWSLog.Checked = WSLogEnabled;
            UpdateDeveloperMenus();
            AddRemoveOfflineSupport(Device.UserConfig.EAOfflineSupport);

            // The script dialogs of NetFront pages work with or without the debugger.
            JavascriptDebugger.SubscribeJSDispEvents(this);

            // With its handle made on the thread that will run it, the panel takes the screens
            // that callers BeginInvoke before Application.Run shows it.
            CreateHandle();
        }

        #endregion Constructor

        #region Model

        /// <summary>
        /// The 480x272 panels (the 480X272 and printer series) show everything in NetFront.
        /// </summary>
        public static bool IsPspModel()
        {
            string name = Device.SimulatorConfig.DeviceName;
            return name.StartsWith("480X272") || name.IndexOf("Printer") > -1;
        }

        /// <summary>
        /// NetFront comes with the OSA 3.5 and 4.0 models.
        /// </summary>
        public static bool IsNetFrontSupported()
        {
            return Device.OSA35Model() || Device.OSA40Model();
        }

        /// <summary>
        /// A 640x480 panel: a model name without a screen prefix.
        /// </summary>
        public static bool IsVgaScreen()
        {
            string name = Device.SimulatorConfig.DeviceName;
            return !IsPspModel() && !IsWideVgaScreen() && !IsWSVGAScreen() && !name.StartsWith("Half-VGA");
        }

        public static bool IsWideVgaScreen()
        {
            return Device.SimulatorConfig.DeviceName.StartsWith("Wide-VGA");
        }

        public static bool IsWSVGAScreen()
        {
            return Device.SimulatorConfig.DeviceName.StartsWith("WS-VGA");
        }

        /// <summary>
        /// The size of the model's screen, which is the size of the browser area.
        /// </summary>
        private static Size ScreenSize()
        {
            if (IsWSVGAScreen())
            {
                return new Size(1024, 600);
            }
            if (IsWideVgaScreen())
            {
                return new Size(800, 480);
            }
            if (IsPspModel())
            {
                return new Size(480, 272);
            }
            if (IsVgaScreen())
            {
                return new Size(640, 480);
            }
            return new Size(640, 240);
        }

        #endregion Model

        #region Developer settings

        public bool EnableDeveloperSupport
        {
            get { return enableDeveloperSupport; }
        }

        /// <summary>
        /// Set by the HTTP conversation when the shown page's source can be viewed.
        /// </summary>
        public bool ViewSourceCode
        {
            get { return viewSourceCode; }
            set
            {
                viewSourceCode = value;
                menuViewSource.Enabled = value && enableDeveloperSupport;
            }
        }

        public bool SchemaValidation
        {
            get { return schemaValidation; }
        }

        public bool JobParamValidate
        {
            get { return jobParamValidate; }
        }

        public bool EnableApplicationCompatibility
        {
            get { return enableApplicationCompatibility; }
        }

        /// <summary>
        /// Web service logging, kept in Simulator.config; the logging relay runs while it is on.
        /// </summary>
        public bool WSLogEnabled
        {
            get { return Device.SimulatorConfig.WSLogEnabled; }
        }

        #endregion Developer settings

        #region Screens

        /// <summary>
        /// The current page's address; empty on the top-level screen.
        /// </summary>
        public string Url
        {
            get { return url; }
        }

        /// <summary>
        /// True while the panel shows one of the device's own screens rather than an application page.
        /// </summary>
        public bool IsNativeScreen()
        {
            return nativeScreen;
        }

        public void ShowTopLevelScreen()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("ControlPanel::ShowTopLevelScreen()");
            }
            Browser.Stop();
            ShowView(topLevelScreen);
            url = string.Empty;
            nativeScreen = true;
            statusPage.Text = string.Empty;
        }

        /// <summary>
        /// Shows the external authority's login page.
        /// </summary>
        public void ShowLoginScreen()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("ControlPanel::ShowLoginScreen()");
            }
            UIProxy.ShowAddress(Device.UserConfig.ExternalAuthorityUIAddress);
        }

        /// <summary>
        /// Shows the menu of the registered applications, served by the HTTP proxy. The 480x272
        /// models show it in NetFront.
        /// </summary>
        public void ShowOsaMenuScreen()
        {
            string menu = HTTPProxy.PathOfProxy() + "osa_menu.xml";
            if (log.IsInfoEnabled)
            {
                log.Info("ControlPanel::ShowOsaMenuScreen() " + menu);
            }
            nativeScreen = true;
            if (IsPspModel())
            {
                SwitchToNetFront = true;
                SwitchToIE = false;
                ConfigureNetFrontProperties();
                NFbrowser.StartBrowser();
                url = menu;
                statusPage.Text = menu;
                NFbrowser.Navigate(new Uri(menu));
            }
            else
            {
                NavigateBrowser(menu);
            }
        }

        /// <summary>
        /// Shows an application page through the HTTP proxy. An address starting with '$' is
        /// resolved against the current application; an absolute one is mapped onto the proxy.
        /// </summary>
        public void ShowUrl(string address)
        {
            if (String.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException("address", Resource.ResourceManager["INVARGS"]);
            }

            string target = address;
            if ('$' == address[0])
            {
                target = _httpProxy.UpdateUrlFromState(address);
            }
            else
            {
                string protocol = HTTPProxy.GetProtocol(address);
                if (protocol.Length > 0)
                {
                    target = HTTPProxy.MapUrl(address) + "&Protocol=" + protocol;
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("ControlPanel::ShowUrl() " + target);
            }

            nativeScreen = false;
            if (NFbrowser.Visible && !SwitchToIE)
            {
                url = target;
                statusPage.Text = target;
                NFbrowser.Navigate(new Uri(target));
            }
            else
            {
                SwitchToIE = false;
                SwitchToNetFront = false;
                NavigateBrowser(target);
            }
        }

        /// <summary>
        /// Shows one of the model's native screens, an HTML file under the data folder.
        /// isVGAModel tells a full-size (VGA or WSVGA) skin from a smaller one.
        /// </summary>
        public void ShowNativeScreen(string filePath, bool isVGAModel)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("ControlPanel::ShowNativeScreen() " + filePath + (isVGAModel ? " (VGA)" : string.Empty));
            }
            string path = Path.GetFullPath(filePath.Replace('\\', Path.DirectorySeparatorChar));
            NavigateBrowser(new Uri(path).AbsoluteUri);
            nativeScreen = true;
        }

        /// <summary>
        /// Tells the subscribed applications that the user logged off (a WaitCallback).
        /// </summary>
        public void NotifyLogOffEvent(object state)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("ControlPanel::NotifyLogOffEvent()");
            }
            Device.EventManager.SendEvent(new LogOutEvent());
        }

        private void NavigateBrowser(string target)
        {
            ShowView(Browser);
            url = target;
            statusPage.Text = target;
            Browser.Navigate(target);
        }

        /// <summary>
        /// Makes one view of the browser area visible and hides the others.
        /// </summary>
        private void ShowView(Control view)
        {
            topLevelScreen.Visible = (view == topLevelScreen);
            Browser.Visible = (view == Browser);
            NFbrowser.Visible = (view == NFbrowser);
            view.BringToFront();
        }

        #endregion Screens

        #region NetFront

        /// <summary>
        /// Shows the NetFront view, or stops it and goes back to the IE view.
        /// </summary>
        public void ShowNetFrontBrowser(bool show)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(ShowNetFrontBrowser), show);
                return;
            }
            if (show)
            {
                ShowView(NFbrowser);
            }
            else
            {
                NFbrowser.Stop();
                SwitchToNetFront = false;
                ShowView(Browser);
            }
        }

        /// <summary>
        /// Hands NetFront the data folder and the user's manual proxy, then shows it.
        /// </summary>
        public void ConfigureNetFrontProperties()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ConfigureNetFrontProperties));
                return;
            }
            NFbrowser.DataFolder = Utils.AppDir + "\\data";
            UserConfig config = Device.UserConfig;
            if (config.ManualProxySelected && !String.IsNullOrEmpty(config.ProxyHost))
            {
                NFbrowser.ProxyAddress = config.ProxyHost;
                NFbrowser.ProxyPort = config.ProxyHttpPort;
                NFbrowser.NoProxyIPs = config.NoProxyHosts;
            }
            ShowNetFrontBrowser(true);
        }

        /// <summary>
        /// Sizes the NetFront view and places its script dialogs (maximum size, position).
        /// </summary>
        public void ResizeNetFrontBrowser(int width, int height, Point dialogMaxMinSize, Point dialogPosition)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, Point, Point>(ResizeNetFrontBrowser), width, height, dialogMaxMinSize, dialogPosition);
                return;
            }
            NFbrowser.Dock = DockStyle.None;
            NFbrowser.SetBounds(0, 0, width, height);
            NFbrowser.JSDialogMaxMinSize = dialogMaxMinSize;
            NFbrowser.JSDialogPosition = dialogPosition;
        }

        /// <summary>
        /// Turns script debugging in NetFront on (opening the debugger) or off (closing it) after
        /// the user agrees to the warning. Returns false when the user declines.
        /// </summary>
        public bool EnableJSDebugInNetFrontBrowser(bool enable, string warningMessage)
        {
            if (enable == NFbrowser.EnableJsDebug)
            {
                return true;
            }
            if (DialogResult.Yes != MessageBox.Show(this, warningMessage, Generic.ApplicationTitle,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0))
            {
                return false;
            }

            NFbrowser.EnableJsDebug = enable;
            if (enable)
            {
                jsDebugger = new JavascriptDebugger();
                jsDebugger.SubscribeEvents(this);
                jsDebugger.Show(this);
            }
            else if (jsDebugger != null)
            {
                // The debugger may be the one closing: it is closed later, once it is done.
                JavascriptDebugger debugger = jsDebugger;
                jsDebugger = null;
                debugger.StopDebugging();
                BeginInvoke(new MethodInvoker(delegate
                {
                    if (!debugger.IsDisposed)
                    {
                        debugger.Close();
                    }
                }));
            }
            menuJsDebugger.Checked = enable;
            return true;
        }

        private void NFbrowser_OutOfMemory(object sender, EventArgs e)
        {
            MessageBox.Show(this, Generic.NETFRONT_OUT_OF_MEMORY, Generic.ApplicationTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            ShowNetFrontBrowser(false);
            UIProxy.ShowOsaApplicationsScreen();
        }

        #endregion NetFront

        #region Menus state

        /// <summary>
        /// Shows the Online/Offline items while the EA offline support is on.
        /// </summary>
        public void AddRemoveOfflineSupport(bool offlineSupport)
        {
            MenuOnlineItem.Visible = offlineSupport;
            MenuOfflineItem.Visible = offlineSupport;
            MenuOnlineItem.Enabled = offlineSupport && GotoOfflineModeSelected;
            MenuOfflineItem.Enabled = offlineSupport && !GotoOfflineModeSelected;
        }

        /// <summary>
        /// One "true"/"false" per registered application, in order: extended applications are
        /// disabled on the models without extended OSA (before OSA 4.0).
        /// </summary>
        public string[] UpdateDisabledAttribute()
        {
            System.Collections.ArrayList apps = Device.UserConfig.RegisteredOsaApps;
            string[] disabled = new string[apps.Count];
            for (int i = 0; i < apps.Count; i++)
            {
                string[] entry = ((string)apps[i]).Split('|');
                bool extended = entry.Length == 5 && String.Equals(entry[2], "Extended", StringComparison.OrdinalIgnoreCase);
                disabled[i] = (extended && !Device.OSA40Model()) ? "true" : "false";
            }
            return disabled;
        }

        private void UpdateDeveloperMenus()
        {
            menuDeveloperSupport.Checked = enableDeveloperSupport;
            menuViewSource.Enabled = enableDeveloperSupport && viewSourceCode;
            menuJsDebugger.Enabled = enableDeveloperSupport;
        }

        #endregion Menus state

        #region Panel events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The device powers on when the panel first shows.
            RaisePowerOn();
        }

        private void RaisePowerOn()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("ControlPanel::RaisePowerOn()");
            }
            if (OnPowerOn != null)
            {
                OnPowerOn();
            }
        }

        private void hardKey_Click(object sender, EventArgs e)
        {
            E_MFP_KEY_ID_TYPE key = (E_MFP_KEY_ID_TYPE)((Control)sender).Tag;
            if (log.IsInfoEnabled)
            {
                log.Info("ControlPanel::hardKey_Click() " + key);
            }
            if (OnHKeyPressed != null)
            {
                OnHKeyPressed(key);
            }
        }

        /// <summary>
        /// The wedges of the cursor pad: 1 right, 2 down, 3 left, 4 up.
        /// </summary>
        private void cursorPad_RegionClick(object sender, int index)
        {
            switch (index)
            {
                case 1:
                    SendCursorKey(ScanCode.RightArrow);
                    break;
                case 2:
                    SendCursorKey(ScanCode.DownArrow);
                    break;
                case 3:
                    SendCursorKey(ScanCode.LeftArrow);
                    break;
                case 4:
                    SendCursorKey(ScanCode.UpArrow);
                    break;
            }
        }

        private void btnEnter_Click(object sender, EventArgs e)
        {
            SendCursorKey(ScanCode.EnterKey);
        }

        /// <summary>
        /// Sends a cursor key to the visible browser: NetFront takes it as a key event (repeat
        /// count 1), the IE view as a keystroke.
        /// </summary>
        private void SendCursorKey(ScanCode code)
        {
            if (NFbrowser.Visible)
            {
                NFbrowser.SendKeyPressEvent(0x00010001, (int)code);
            }
            else if (Browser.Visible)
            {
                Browser.Focus();
                switch (code)
                {
                    case ScanCode.EnterKey:
                        SendKeys.Send("{ENTER}");
                        break;
                    case ScanCode.LeftArrow:
                        SendKeys.Send("{LEFT}");
                        break;
                    case ScanCode.UpArrow:
                        SendKeys.Send("{UP}");
                        break;
                    case ScanCode.RightArrow:
                        SendKeys.Send("{RIGHT}");
                        break;
                    case ScanCode.DownArrow:
                        SendKeys.Send("{DOWN}");
                        break;
                }
            }
        }

        /// <summary>
        /// The modes of the top-level screen; the one without a mode opens the applications menu.
        /// </summary>
        private void topLevelMode_Click(object sender, EventArgs e)
        {
            string mode = (string)((Control)sender).Tag;
            if (mode.Length == 0)
            {
                UIProxy.ShowOsaApplicationsScreen();
                return;
            }
            SCREEN_INFO_TYPE screen = new SCREEN_INFO_TYPE();
            screen.mainmode = mode;
            UIProxy.ShowNativeScreen(screen);
        }

        #endregion Panel events

        #region Menu handlers

        private void menuPowerOn_Click(object sender, EventArgs e)
        {
            RaisePowerOn();
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void simulateJob_Click(object sender, EventArgs e)
        {
            using (NativeJobSimulator simulator = new NativeJobSimulator())
            {
                simulator.ShowDialog(this);
            }
        }

        private void menuGetLoginUserSettings_Click(object sender, EventArgs e)
        {
            using (GetLoginUserSettings settings = new GetLoginUserSettings())
            {
                settings.ShowDialog(this);
            }
        }

        private void MenuOnlineItem_Click(object sender, EventArgs e)
        {
            GotoOfflineModeSelected = false;
            MenuOnlineItem.Enabled = false;
            MenuOfflineItem.Enabled = true;
        }

        private void MenuOfflineItem_Click(object sender, EventArgs e)
        {
            GotoOfflineModeSelected = true;
            MenuOfflineItem.Enabled = false;
            MenuOnlineItem.Enabled = true;
        }

        /// <summary>
        /// Registers an application as "name|address", on OSA 4.0 models with
        /// "|type|screen size|proxy"; saving the user config rewrites the menus.
        /// </summary>
        private void menuRegisterApp_Click(object sender, EventArgs e)
        {
            using (OSAAppReg registration = new OSAAppReg())
            {
                if (registration.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                string entry = registration.AppName + "|" + registration.AppAddress;
                if (Device.OSA40Model())
                {
                    entry += "|" + registration.appType + "|" + registration.screenSize + "|" + registration.useProxy;
                }
                Device.UserConfig.RegisteredOsaApps.Add(entry);
                UserConfig.Save(Device.UserConfig);
            }
        }

        /// <summary>
        /// Turning developer support off also ends script debugging, if the user agrees.
        /// </summary>
        private void menuDeveloperSupport_Click(object sender, EventArgs e)
        {
            if (enableDeveloperSupport && !EnableJSDebugInNetFrontBrowser(false, Generic.JsDbgWarningDisableDevSupport))
            {
                return;
            }
            enableDeveloperSupport = !enableDeveloperSupport;
            UpdateDeveloperMenus();
        }

        private void menuViewSource_Click(object sender, EventArgs e)
        {
            byte[] source = HTTPConversation.GetSourceCode();
            if (source == null)
            {
                return;
            }
            frmDetails details = new frmDetails(url, Encoding.UTF8.GetString(source));
            details.Show(this);
        }

        private void menuSchemaValidation_Click(object sender, EventArgs e)
        {
            schemaValidation = !schemaValidation;
            menuSchemaValidation.Checked = schemaValidation;
        }

        private void menuJobParamValidate_Click(object sender, EventArgs e)
        {
            jobParamValidate = !jobParamValidate;
            menuJobParamValidate.Checked = jobParamValidate;
        }

        private void menuAppCompatibility_Click(object sender, EventArgs e)
        {
            enableApplicationCompatibility = !enableApplicationCompatibility;
            menuAppCompatibility.Checked = enableApplicationCompatibility;
        }

        private void menuWSLog_Click(object sender, EventArgs e)
        {
            bool enabled = !WSLogEnabled;
            Device.SimulatorConfig.WSLogEnabled = enabled;
            SimulatorConfig.Save(Device.SimulatorConfig);
            if (enabled)
            {
                WSHttpProxy.Start();
            }
            else
            {
                WSHttpProxy.Stop();
            }
            menuWSLog.Checked = enabled;
        }

        private void menuJsDebugger_Click(object sender, EventArgs e)
        {
            if (NFbrowser.EnableJsDebug)
            {
                EnableJSDebugInNetFrontBrowser(false, Generic.JsDbgWarningCloseDebugWindow);
            }
            else
            {
                EnableJSDebugInNetFrontBrowser(true, Generic.JsDbgWarningOpenDebugWindow);
            }
        }

        private void menuTraceView_Click(object sender, EventArgs e)
        {
            TraceView.Open(this);
        }

        private void menuAbout_Click(object sender, EventArgs e)
        {
            using (About about = new About())
            {
                about.ShowDialog(this);
            }
        }

        #endregion Menu handlers
    }
}
