/*
 * Drives the simulated panel between its login, top-level, OSA menu, web-page and native screens,
 * and relays panel key and power-on events. Every screen change is queued onto the ControlPanel
 * form's thread with BeginInvoke, so callers return before the screen actually changes. The shared
 * state is Core.Device.UiSession and the EaSession Enabled/Authenticating flags: navigation
 * normally replaces the UISession, but keeps it while EA authentication is on so a logged-in
 * account survives. Instances hook the panel's key and power-on events; the OSA application key
 * cancels a processing job and returns to the menu. ShowNativeScreen maps the device model and
 * requested mode to an HTML skin file, a registered application URL, or the menu fallback.
 */
using System;

namespace OsaSimulator.UI
{
    using OsaSimulator.Core;
using OsaSimulator.Events;
    using OsaSimulator.Utility;
    using System.Windows.Forms;
    using System.Globalization;
    using System.Web;
    using OSARemotableTypes;
    using log4net;
    using System.Reflection;

    /// <summary>
    /// UIPRoxy
    /// </summary>
    public class UIProxy : IDisposable
    {
        #region Private Fields

        // A log4net logger
        private readonly static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// EventHandler for On HK Key
        /// </summary>
        private event HKeyPressed _onHKeyPressed;

        /// <summary>
        /// EventHandler for on Power On
        /// </summary>
        private event PowerOn _onPowerOn;

        /// <summary>
        /// Static, so only the first UIProxy ever constructed hooks the panel's H-key event, and
        /// key presses reach only that instance's OnHKeyPressed subscribers. Power-on is hooked by
        /// every instance and unhooked in Dispose.
        /// </summary>
        private static bool eventsSubscribed = false;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// Event Subscription for OnHKeyPressed
        /// </summary>
        public event HKeyPressed OnHKeyPressed
        {
            add
            {
                this._onHKeyPressed += value;
            }
            remove
            {
                this._onHKeyPressed -= value;
            }
        }

        /// <summary>
        /// Event subscription for OnPoweOn
        /// </summary>
        public event PowerOn OnPowerOn
        {
            add
            {
                this._onPowerOn += value;
            }
            remove
            {
                this._onPowerOn -= value;
            }
        }

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Shows in the status bar whether EA is enabled or disabled.
        /// </summary>
        public static bool EAEnabled
        {
            set
            {
                // Write-only. It assumes the status bar has at least five panels, because index 3
                // here and index 4 in JobStatus must exist.
                Core.Device.ControlPanel.Status.Panels[3].Text = value ? "EA: Enabled" : "EA: Disabled";
            }
        }

        /// <summary>
        /// Write-only. For example, setting "Processing" shows "Job Status: Processing" in status
        /// panel 4.
        /// </summary>
        public static string JobStatus
        {
            set
            {
                Core.Device.ControlPanel.Status.Panels[4].Text = "Job Status: " + value;
            }
        }

        #endregion Public Properties

        #region Constructors

        public UIProxy()
        {
            if (!UIProxy.eventsSubscribed)
            {
                Core.Device.ControlPanel.OnHKeyPressed += new HKeyPressed(this._MFP_OnHKeyPressed);
                UIProxy.eventsSubscribed = true;
            }
            Core.Device.ControlPanel.OnPowerOn += new PowerOn(this._MFP_OnPowerOn);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        ///  Displays the LogIn Screen in case EA Mode is On OR Displays the Top Level Screen in case EA Mode is OFF, Also creates a new UISession object in the core proper
        /// </summary>
        public static void ShowLoginScreen()
        {
            // The session is replaced before the checks below, so the AccountId test reads the
            // freshly created UISession, not the previous one.
            Core.Device.UiSession = new UISession();
            // While the NetFront browser is showing on a non-PSP model, later pages are switched
            // to the IE view. The browser is hidden unless EA is enabled and the new session has
            // no account.
            if (Core.Device.ControlPanel.NFbrowser.Visible && !ControlPanel.IsPspModel())
            {
                Core.Device.ControlPanel.SwitchToIE = true;
                if (!Core.Device.EaSession.Enabled || !string.IsNullOrEmpty(Core.Device.UiSession.AccountId))
                    Core.Device.ControlPanel.ShowNetFrontBrowser(false);
            }
            // With EA authentication on, the login screen is queued instead of the top-level
            // screen. The return stops both screens from being queued.
            if (Core.Device.EaSession.Enabled && Core.Device.EaSession.Authenticating)
            {
                // BeginInvoke returns at once, so the screen is built later on the form's UI
                // thread, not on the calling thread.
                Core.Device.ControlPanel.BeginInvoke(new MethodInvoker(Core.Device.ControlPanel.ShowLoginScreen));
                return;
            }
            Core.Device.ControlPanel.BeginInvoke(new MethodInvoker(Core.Device.ControlPanel.ShowTopLevelScreen));
        }

        /// <summary>
        /// Displays the Top Level Screen , Also creates a new UISession object in the core proper
        /// </summary>
        public static void ShowTopLevelScreen()
        {
            if (Core.Device.ControlPanel.NFbrowser.Visible && !ControlPanel.IsPspModel())
                Core.Device.ControlPanel.ShowNetFrontBrowser(false);
            // While EA is authenticating, the current session is kept so the logged-in account
            // carries over to the top-level screen.
            if (!Core.Device.EaSession.Enabled || !Core.Device.EaSession.Authenticating)
                Core.Device.UiSession = new UISession();
            Core.Device.ControlPanel.BeginInvoke(new MethodInvoker(Core.Device.ControlPanel.ShowTopLevelScreen));
        }

        /// <summary>
        /// Displays the OSA Applications Screen (can be called once there is a valid UI Session Scope on the core) and a new UI Session Scope is created each time this is called (except if EA Mode is On and authenticating)
        /// </summary>
        public static void ShowOsaApplicationsScreen()
        {
            if (Core.Device.ControlPanel.InvalidICCard)
                Core.Device.ControlPanel.InvalidICCard = false;

            // While EA is authenticating and no one has logged in, the menu is refused and nothing
            // changes. UiSession must be non-null on this path, because its AccountId is read
            // directly.
            if (Core.Device.EaSession.Enabled && Core.Device.EaSession.Authenticating && Core.Device.UiSession.AccountId == null)
                return;
            if (Core.Device.ControlPanel.NFbrowser.Visible && !ControlPanel.IsPspModel())
                Core.Device.ControlPanel.ShowNetFrontBrowser(false);
            if (!Core.Device.EaSession.Enabled || !Core.Device.EaSession.Authenticating)
                Core.Device.UiSession = new UISession();
            Core.Device.ControlPanel.BeginInvoke(new MethodInvoker(Core.Device.ControlPanel.ShowOsaMenuScreen));
        }

        /// <summary>
        /// Acts only when EA is authenticating with no account and the current Url is not a
        /// Logon.aspx page. It also does nothing on a LogonAccountInfo.aspx page; otherwise it
        /// starts a new session and queues the menu. Url must be non-null here.
        /// </summary>
        public static void ShowOsaApplicationsScreen1()
        {
            if (Core.Device.EaSession.Enabled && Core.Device.EaSession.Authenticating &&
                Core.Device.UiSession.AccountId == null && Core.Device.ControlPanel.Url.IndexOf("Logon.aspx") <= -1)
            {
                if (Core.Device.ControlPanel.Url.IndexOf("LogonAccountInfo.aspx") > -1)
                    return;
                Core.Device.UiSession = new UISession();
                Core.Device.ControlPanel.BeginInvoke(new MethodInvoker(Core.Device.ControlPanel.ShowOsaMenuScreen));
            }
            return;
        }

        /// <summary>
        /// Appends the session and device IDs to the address the first time only. For example,
        /// "app.aspx" with session 7 becomes "app.aspx?UISessionId=7", and then DeviceId is added
        /// with "&amp;" because a "?" is now present.
        /// </summary>
        public static void ShowAddress(string strAddress)
        {
            // An empty string is rejected too, although the exception type names only null.
            if (string.IsNullOrEmpty(strAddress))
                throw new ArgumentNullException("strAddress", Resource.ResourceManager["INVARGS"]);

            if (Core.Device.ControlPanel.NFbrowser.Visible && !ControlPanel.IsPspModel())
                Core.Device.ControlPanel.SwitchToIE = true;

            if (strAddress.IndexOf("UISessionId=") == -1 && Core.Device.UiSession != null)
            {
                if (strAddress.IndexOf("?") > -1)
                {
                    strAddress += "&UISessionId=" + Core.Device.UiSession.UISessionId;
                }
                else
                {
                    strAddress += "?UISessionId=" + Core.Device.UiSession.UISessionId;
                }
            }

            // Only the device ID is URL-encoded; the session ID is appended as it is.
            if (strAddress.IndexOf("DeviceId=") == -1 && Core.Device.DeviceId != null)
            {
                if (strAddress.IndexOf("?") > -1)
                {
                    strAddress += "&DeviceId=" + HttpUtility.UrlEncode(Core.Device.DeviceId);
                }
                else
                {
                    strAddress += "?DeviceId=" + HttpUtility.UrlEncode(Core.Device.DeviceId);
                }
            }

            Core.Device.ControlPanel.BeginInvoke(new StringMethodInvoker(Core.Device.ControlPanel.ShowUrl), strAddress);

        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Runs in a fixed order: first this instance's subscribers, then every external adapter
        /// through the event manager, then the OSA-key handling. The screen change therefore comes
        /// after all listeners have been told.
        /// </summary>
        void _MFP_OnHKeyPressed(E_MFP_KEY_ID_TYPE key)
        {
            if (_onHKeyPressed != null)
            {
                _onHKeyPressed(key);
            }

            // Send Hkey Pressed Event to all external adapters that have subscribed
            Core.Device.EventManager.SendEvent(new HKeyPressedEvent(key));

            // Only the OSA application key with an active UI session leads to job cancelling and a
            // return to the menu; other keys are just relayed.
            if (E_MFP_KEY_ID_TYPE.KEY_OSA == key && Core.Device.UiSession != null)
            {
                //Terminate only Job Execution, not the thread
                Job curExecutingJob = Core.Device.JobExecutionEngine.ExecutingJob;

                // On WS-VGA devices an executing print job is not cancelled
                try
                {
                    // On the WS-VGA model the job is read before the null check. When no job is
                    // executing, the NullReferenceException is caught and ignored, so nothing is
                    // cancelled. On other models, the short-circuit here and the null check below
                    // cover the case of no job.
                    if (Core.Device.SimulatorConfig.DeviceName != "WS-VGA MX 40 Series" ||
                        curExecutingJob.JobId.jobtype != E_MFP_JOB_TYPE.PRINT)
                    {
                        if (curExecutingJob != null &&
                            E_JOB_STATUS_TYPE.STARTED == curExecutingJob.Status)
                        {
                            // This only flags the job as cancelled; the execution engine keeps
                            // running.
                            curExecutingJob.IsCanceled = true;
                        }
                    }
                }
                catch (NullReferenceException ex) { }

                if (Core.Device.EaSession.Enabled)
                {
                    // With EA enabled, the menu is shown only if the user is authenticating and
                    // logged in, or not authenticating and has no account. Any other combination
                    // leaves the screen as it is.
                    if (Core.Device.EaSession.Authenticating && Core.Device.UiSession.AccountId != null ||
                        !Core.Device.EaSession.Authenticating && Core.Device.UiSession.AccountId == null)
                    {
                        ShowOsaApplicationsScreen();
                    }
                }
                else
                    ShowOsaApplicationsScreen();
            }
        }

        /// <summary>
        /// Notifies subscribers first. Without EA authentication, the session is cleared and
        /// ShowTopLevelScreen creates a new one, so the result is always a fresh session on the
        /// top-level screen. With authentication on, a new session is created and the current
        /// screen is kept.
        /// </summary>
        private void _MFP_OnPowerOn()
        {
            if (_onPowerOn != null)
            {
                _onPowerOn();
            }
            if (!Core.Device.EaSession.Enabled || !Core.Device.EaSession.Authenticating)
            {
                Core.Device.UiSession = null;
                ShowTopLevelScreen();
            }
            else
                Core.Device.UiSession = new UISession();
        }

        /// <summary>
        /// Removes only the power-on handler. A new delegate with the same target and method
        /// matches the one added in the constructor. The static H-key hook stays in place.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Core.Device.ControlPanel.OnPowerOn -= new PowerOn(this._MFP_OnPowerOn);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        #endregion Private Methods


        #region Native Screen Utils
        /// <summary>
        /// A null scrInfo is ignored. Device names not listed below return without any screen
        /// change. Every other request ends in exactly one of four outcomes: a native HTML page, a
        /// registered app URL, the OSA menu, or the top-level screen.
        /// </summary>
        public static void ShowNativeScreen(SCREEN_INFO_TYPE scrInfo)
        {
            if (scrInfo != null)
            {
                bool forward = false;
                string html = string.Empty;
                bool isVGAModel = false;
                bool isHalfVGAModel = false;
                bool isWSVGAModel = false;
                bool isD8ModelSeries = false;
                bool is480X272Model = false;
                // This is the base folder for native screens; each model case below adds its own
                // subfolder and file suffix.
                string fPath = Utils.AppDir + "\\data\\Screens\\";
                string htmlSkinSuffix = string.Empty;
                bool isNotSupported = false;
                switch (Core.Device.SimulatorConfig.DeviceName)
                {
                    case "Wide-VGA MX 35 Series":
                    case "MX 35 Series":
                    case "MX-B 35 Series":
                    case "Wide-VGA MX-C 35 Series":
                    case "Wide-VGA MX-M 35 Series":
                    case "MX-M 35 Series":
                        isVGAModel = true;
                        fPath += "Wide VGA\\";
                        htmlSkinSuffix = "_Wide-VGA.htm";
                        break;
                    case "WS-VGA MX 40 Series":
                        isWSVGAModel = true;
                        fPath += "WSVGA\\";
                        htmlSkinSuffix = "_WSVGA.htm";
                        break;
                    case "Half-VGA MX 35 Series":
                    case "Half-VGA MX-M 35 Series":
                        isHalfVGAModel = true;
                        fPath += "Half VGA\\";
                        htmlSkinSuffix = "_Half-VGA.htm";
                        break;
                    case "480X272 MX-C 35 Series":
                        is480X272Model = true;
                        fPath += "480X272\\";
                        htmlSkinSuffix = "_480X270.htm";
                        break;
                    case "MX-C 35 Printer Series":
                    case "MX-B 35 Printer Series":
                        // This printer series shares the 480X272 folder and suffix; the flag only
                        // affects which modes are unsupported.
                        isD8ModelSeries = true;
                        fPath += "480X272\\";
                        htmlSkinSuffix = "_480X270.htm";
                        break;
                    default:
                        return;

                }
                // Each mode chooses a page stem, which is joined to the model suffix later. For
                // example, a Wide-VGA model asking for "COPY" gets "copy_main_page" and then
                // "copy_main_page_Wide-VGA.htm".
                switch (scrInfo.mainmode)
                {
                    case "HOME":
                        if (isHalfVGAModel || is480X272Model || isD8ModelSeries)
                            isNotSupported = true;
                        else
                            html = "Home_main_page";
                        break;

                    case "COPY":
                        if (!isD8ModelSeries)
                            html = "copy_main_page";
                        else
                            isNotSupported = true;
                        break;

                    case "DOCUMENT_FILING":
                        if (is480X272Model || isD8ModelSeries)
                            html = "print_main_page";
                        else
                            html = "Document_Filing_main_page";
                        break;

                    case "IMAGE_SEND":
                        if (isD8ModelSeries)
                            isNotSupported = true;
                        else
                        {
                            // A null, empty or "SCAN" submode gives the scan page. An unlisted
                            // submode leaves html empty, which leads to the menu fallback below.
                            switch (scrInfo.submode)
                            {
                                case null:
                                case "":
                                case "SCAN":
                                    html = "Image_Send_scan_main_page";
                                    break;
                                case "DATA_ENTRY":
                                    html = "Image_Send_Data_Entry_main_page";
                                    break;
                                case "USB_MEMORY_SCAN":
                                    html = "Image_Send_Usb_Mem_main_page";
                                    break;
                                case "ADDRESS_BOOK":
                                    html = "Image_Send_Address_Book_main_page";
                                    break;
                                case "FAX":
                                    html = "Image_Send_Fax_main_page";
                                    break;
                                case "INTERNET_FAX":
                                    html = "Image_Send_Internet_fax_main_page";
                                    break;

                            }
                        }
                        break;
                    case "SHARP_OSA":
                        // The submode must be "OSA_APPLICATION_" plus a 1-based number. For
                        // example, "OSA_APPLICATION_2" gives 2 and the second registered
                        // application.
                        if (scrInfo.submode != null && scrInfo.submode.StartsWith("OSA_APPLICATION_",
                                                       StringComparison.InvariantCultureIgnoreCase))
                        {
                            string address = null;
                            try
                            {
                                int idx = Convert.ToInt32(
                                    scrInfo.submode.Substring("OSA_APPLICATION_".Length),
                                    CultureInfo.InvariantCulture);
                                // If the number can't be parsed or the index is out of range,
                                // address stays null and the request is treated as unsupported.
                                address = GetRegdOsaAppAddress(idx);
                            }
                            catch (OverflowException ex)
                            {
                                log.Error(ex.Message, ex);
                            }
                            catch (FormatException ex)
                            {
                                log.Error(ex.Message, ex);
                            }
                            catch (ArgumentException ex)
                            {
                                log.Error(ex.Message, ex);
                            }
                            if (address != null)
                            {
                                // The HTTP session reset is flagged before the app page is queued.
                                HTTPConversation.ResetSession = true;
                                ShowAddress(address);
                                forward = true;
                            }
                            else
                                isNotSupported = true;
                        }
                        else
                            isNotSupported = true;
                        break;
                    // An unknown main mode goes to the top-level screen and skips the native page.
                    default:
                        log.Info("Invalid Main Mode for ShowNativeScreen");
                        HTTPConversation.ResetSession = true;
                        ShowTopLevelScreen();
                        forward = true;
                        break;
                }
                // A supported mode that gave no page stem, such as an unlisted IMAGE_SEND submode,
                // falls back to the OSA menu.
                if (!forward && !isNotSupported && string.IsNullOrEmpty(html))
                {
                    HTTPConversation.CurrPageInSim = "OsaMenuScreen";
                    ShowOsaApplicationsScreen();
                    forward = true;
                }
                if (isNotSupported)
                {
                    HTTPConversation.CurrPageInSim = "OsaMenuScreen";
                    ShowOsaApplicationsScreen();
                    forward = true;
                }
                // Reaching here means html and the model suffix were both set. CurrPageInSim
                // records the file name without its folder.
                if (!forward)
                {
                    HTTPConversation.CurrPageInSim = html + htmlSkinSuffix;
                    string filePath = fPath + html + htmlSkinSuffix;
                    // For OSA 4.0 models the WS-VGA flag is passed to the panel; otherwise the
                    // Wide-VGA flag is passed.
                    if (Core.Device.OSA40Model())
                        Core.Device.ControlPanel.BeginInvoke(
                            new StringBoolMethodInvoker(Core.Device.ControlPanel.ShowNativeScreen), filePath,
                                                        isWSVGAModel);
                    else
                        Core.Device.ControlPanel.BeginInvoke(
                            new StringBoolMethodInvoker(Core.Device.ControlPanel.ShowNativeScreen), filePath, isVGAModel);
                }
            }
        }

        /// <summary>
        /// Returns the second '|'-separated field of a registered entry, or null if the index is
        /// out of range. For example, index 1 with a first entry "A|app.aspx" returns "app.aspx",
        /// while index 0 becomes -1 and returns null.
        /// </summary>
        static string GetRegdOsaAppAddress (int appIndex)
        {
            string address = null;
            try
            {
                appIndex--; // index becomes 0-based now
                string[] appEntries = ((string)Core.Device.UserConfig.RegisteredOsaApps[appIndex]).Split('|');
                address = appEntries[1];
            }
            catch (ArgumentOutOfRangeException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
                return null;
            }
            catch (ArgumentException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
                return null;
            }
            return address;
        }
        #endregion
    }
}
