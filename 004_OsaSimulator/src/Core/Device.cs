/*
 * The simulated device as one static hub: the configuration loaded at start (Simulator.config,
 * User.config, the model's Device.config and counters.xml), the managers, the sessions, the main
 * form and the state the web operations share. Startup creates and joins these parts in order and
 * ends by opening the remoting channel. The model tests answer from SimulatorConfig.DeviceName,
 * which is also the name of the model's data folder.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml.Serialization;
using log4net;
using OSARemotableTypes;
using OsaSimulator.AppWS;
using OsaSimulator.UI;
using OsaSimulator.Utility;
using OsaSimulator.WS;

namespace OsaSimulator.Core
{
    /// <summary>
    /// The simulated device; everything here is static.
    /// </summary>
    public static class Device
    {
        /// <summary>
        /// This is our instance of the log4net logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Guards Counters and counters.xml.
        /// </summary>
        private static readonly object _countersLock = new object();

        #region Model names

        private static readonly string[] OSA20_MODELS = { "AR2 Series", "MX Series", "MX-2 Series", "MX-M Series" };
        private static readonly string[] OSA30_MODELS = { "MX 30 Series", "Half-VGA MX 30 Series", "Wide-VGA MX 30 Series",
            "Wide-VGA MX-C 30 Series", "480X272 MX-C 30 Series", "MX-B Series" };
        private static readonly string[] OSA32_MODELS = { "Half-VGA MX-M 32 Series", "Wide-VGA MX-M 32 Series" };
        private static readonly string[] OSA35_MODELS = { "MX 35 Series", "Half-VGA MX 35 Series", "Wide-VGA MX 35 Series",
            "Half-VGA MX-M 35 Series", "Wide-VGA MX-M 35 Series", "MX-M 35 Series", "MX-B 35 Series", "Wide-VGA MX-C 35 Series",
            "480X272 MX-C 35 Series", "MX-C 35 Printer Series", "MX-B 35 Printer Series" };
        private static readonly string[] OSA40_MODELS = { "WS-VGA MX 40 Series" };

        #endregion

        #region Configuration

        /// <summary>
        /// Simulator.config in the application directory: the model and the remoting port.
        /// </summary>
        public static SimulatorConfig SimulatorConfig { get; set; }

        /// <summary>
        /// User.config in the user profile.
        /// </summary>
        public static UserConfig UserConfig { get; set; }

        /// <summary>
        /// The model's Device.config.
        /// </summary>
        public static DeviceConfig Config { get; set; }

        /// <summary>
        /// The device info of the model's Device.config, with the network address of this host.
        /// </summary>
        public static DEVICE_INFO_TYPE DeviceInfo
        {
            get { return Config.DeviceInfo; }
        }

        /// <summary>
        /// The device info sent in results, events and calls to the external authority.
        /// </summary>
        public static DEVICE_INFO_TYPE GetDeviceInfo()
        {
            return Config.DeviceInfo;
        }

        /// <summary>
        /// The id pages get as their DeviceId: the device's uuid, null when the model has none.
        /// </summary>
        public static string DeviceId
        {
            get { return Config == null || Config.DeviceInfo == null ? null : Config.DeviceInfo.uuid; }
        }

        /// <summary>
        /// The IPv4 address of this host, found at start.
        /// </summary>
        public static string IPAddress { get; private set; }

        /// <summary>
        /// The total counters of the model's counters.xml.
        /// </summary>
        public static COUNTER_TYPE[] Counters { get; private set; }

        /// <summary>
        /// The WSDL build (an XmlEnum text of WSDL_BUILD_NUMBER_TYPE) the device sends as generic.
        /// </summary>
        public static string WsdlVersion
        {
            get { return "1.0.0.22"; }
        }

        #endregion

        #region Managers and sessions

        /// <summary>
        /// The main form.
        /// </summary>
        public static ControlPanel ControlPanel { get; set; }

        /// <summary>
        /// Times out idle jobs and UI sessions.
        /// </summary>
        public static TimeoutManager TimeoutManager { get; private set; }

        /// <summary>
        /// Keeps the event subscriptions and sends the events.
        /// </summary>
        public static EventManager EventManager { get; private set; }

        /// <summary>
        /// Keeps the jobs.
        /// </summary>
        public static JobManager JobManager { get; private set; }

        /// <summary>
        /// Runs the jobs.
        /// </summary>
        public static JobExecutionEngine JobExecutionEngine { get; private set; }

        /// <summary>
        /// Relays the panel's keys and power-on to the device.
        /// </summary>
        public static UIProxy UiProxy { get; set; }

        /// <summary>
        /// The session with the external authority.
        /// </summary>
        public static EaSession EaSession { get; set; }

        /// <summary>
        /// The current UI session; null while nobody uses the panel.
        /// </summary>
        public static UISession UiSession { get; set; }

        /// <summary>
        /// The stub the SOAP logger talks to, created when the remoting channel opens.
        /// </summary>
        public static SimulatorWSStub OsaSimulatorWSStub { get; set; }

        #endregion

        #region State shared by the operations

        /// <summary>
        /// The user the external authority returned.
        /// </summary>
        public static USERINFO_TYPE UserInfo { get; set; }

        /// <summary>
        /// The access control list of the last EnableDevice.
        /// </summary>
        public static ACL_DOC_TYPE Acl { get; set; }

        /// <summary>
        /// The limits of the last EnableDevice.
        /// </summary>
        public static LIMITS_TYPE[] Limits { get; set; }

        /// <summary>
        /// The credentials ReserveJob keeps until CreateJob uses them.
        /// </summary>
        public static ArrayList ReserveJobCredentials { get; private set; }

        /// <summary>
        /// The kind of job the next CreateJob makes (fax, internet fax, document filing).
        /// </summary>
        public static bool IsFaxjob { get; set; }
        public static bool IsIFaxjob { get; set; }
        public static bool IsDFFaxjob { get; set; }
        public static bool IsDFScanjob { get; set; }
        public static bool IsDFPrintjob { get; set; }

        /// <summary>
        /// Set by a restart; the first running job that sees it clears it and stops.
        /// </summary>
        public static bool DeviceRestarted { get; set; }

        /// <summary>
        /// True while the SOAP logger's dummy call is in flight.
        /// </summary>
        public static bool DummyWebServiceCall { get; set; }

        /// <summary>
        /// What the web operations have been called with, for ShowScreen's log-off check.
        /// </summary>
        public static bool EnableDeviceCalled { get; set; }
        public static bool ShowScreenTypeCalled { get; set; }
        public static bool TopLevelScreenCalled { get; set; }
        public static bool NotifyLogOff { get; set; }

        /// <summary>
        /// Whether SetDeviceContext turned the device status notification on.
        /// </summary>
        public static bool EnableNotifyStatus { get; set; }

        /// <summary>
        /// The device status SetDeviceContext set.
        /// </summary>
        public static string NotifyDeviceStatus { get; set; }

        #endregion

        #region Startup

        /// <summary>
        /// Starts the device: loads the configuration, creates the managers, the panel and the
        /// sessions, and opens the remoting channel. With restart true the running panel, page
        /// proxy and remoting channel are kept, the rest is created again and DeviceRestarted is
        /// set so that a running job stops.
        /// </summary>
        /// <exception cref="FileNotFoundException">The model's Device.config is missing.</exception>
        /// <exception cref="SocketException">No remoting port is free.</exception>
        public static void Startup(bool restart)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Device::Startup() Begin");
            }

            // Jobs and UI sessions register themselves here as soon as they are created.
            if (TimeoutManager == null)
            {
                TimeoutManager = new TimeoutManager();
            }

            SimulatorConfig = SimulatorConfig.Load();
            UserConfig = UserConfig.Load();
            // DeviceConfig.Load puts this address into the device info.
            IPAddress = _findIPAddress();
            Config = DeviceConfig.Load();
            if (Config == null)
            {
                throw new FileNotFoundException(Utils.DataDir + @"\Device.config", Utils.DataDir + @"\Device.config");
            }
            Counters = _loadCounters();

            EventManager = new EventManager();
            JobManager = new JobManager();
            JobExecutionEngine = new JobExecutionEngine();
            ReserveJobCredentials = new ArrayList();

            if (restart)
            {
                DeviceRestarted = true;
                UiSession = null;
                // The EA session unhooks itself from the old UI proxy.
                if (EaSession != null)
                {
                    EaSession.Dispose();
                }
                if (UiProxy != null)
                {
                    UiProxy.Dispose();
                }
            }
            else
            {
                // The panel comes before the UI proxy, which hooks its events, and before the EA
                // session, which writes its status bar; UserConfig.Save maps URLs through the
                // page proxy.
                ControlPanel = new ControlPanel();
                ControlPanel._httpProxy = new HTTPProxy();
            }

            UiProxy = new UIProxy();
            EaSession = EaSession.Create();

            if (!restart)
            {
                OsaSimulator.Startup._registerRemoteObjects();
            }

            // Events and calls to the external authority go through the logging relay.
            if (SimulatorConfig.WSLogEnabled)
            {
                WSHttpProxy.Start();
            }

            if (log.IsInfoEnabled)
            {
                log.Info("Device::Startup() End");
            }
        }

        /// <summary>
        /// The first IPv4 address of this host that is not loopback; the loopback address when
        /// the host has none.
        /// </summary>
        private static string _findIPAddress()
        {
            try
            {
                foreach (System.Net.IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork && !System.Net.IPAddress.IsLoopback(address))
                    {
                        return address.ToString();
                    }
                }
            }
            catch (SocketException se)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(se.Message, se);
                }
            }
            return System.Net.IPAddress.Loopback.ToString();
        }

        #endregion

        #region Counters

        /// <summary>
        /// Reads the model's counters.xml (a serialized COUNTER_TYPE array).
        /// </summary>
        private static COUNTER_TYPE[] _loadCounters()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(COUNTER_TYPE[]));
            using (TextReader reader = new StreamReader(Utils.DataDir + @"\counters.xml"))
            {
                return (COUNTER_TYPE[])serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Adds count to the counter named sysName and saves counters.xml; a counter the model
        /// does not have is left alone.
        /// </summary>
        public static void UpdateCounter(string sysName, int count)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Device::UpdateCounter() Begin");
            }

            lock (_countersLock)
            {
                COUNTER_TYPE counter = Array.Find(Counters, c => c.sysname == sysName);
                if (counter == null)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.Warn("Device::UpdateCounter() no counter " + sysName);
                    }
                    return;
                }
                long value = Convert.ToInt64(counter.Value, CultureInfo.InvariantCulture) + count;
                counter.Value = value.ToString(CultureInfo.InvariantCulture);

                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(COUNTER_TYPE[]));
                    using (TextWriter writer = new StreamWriter(Utils.DataDir + @"\counters.xml"))
                    {
                        serializer.Serialize(writer, Counters);
                    }
                }
                catch (IOException ioe)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ioe.Message, ioe);
                    }
                }
                catch (UnauthorizedAccessException uae)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(uae.Message, uae);
                    }
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("Device::UpdateCounter() End");
            }
        }

        #endregion

        #region External authority

        /// <summary>
        /// A client for the external authority's web service at ExternalAuthorityWSAddress, with
        /// the configured timeout and proxy, and through the logging relay when WS logging is on.
        /// </summary>
        public static MFPCoreWS CreateMfpCoreWS()
        {
            MFPCoreWS ws = new MFPCoreWS();
            ws.Url = UserConfig.ExternalAuthorityWSAddress;
            // ExternalAuthorityTimeout is in seconds.
            ws.Timeout = UserConfig.ExternalAuthorityTimeout * 1000;

            if (UserConfig.ManualProxySelected && !String.IsNullOrEmpty(UserConfig.ProxyHost))
            {
                string proxyPassword;
                SecureString sstr = Preferences.DecryptString(UserConfig.ProxyPassword);
                IntPtr ptr = Marshal.SecureStringToBSTR(sstr);
                try
                {
                    proxyPassword = Marshal.PtrToStringBSTR(ptr);
                }
                finally
                {
                    Marshal.FreeBSTR(ptr);
                }
                ws.Proxy = new WebProxy(UserConfig.ProxyHost, UserConfig.ProxyHttpPort);
                ws.Proxy.Credentials = new NetworkCredential(UserConfig.ProxyUsername, proxyPassword);
            }
            else if (!UserConfig.SystemProxySelected)
            {
                // A proxy without an address sends the calls directly.
                ws.Proxy = new WebProxy();
            }

            // encode the URL if using SOAP logger
            if (ControlPanel.WSLogEnabled)
            {
                ws.Url = "http://127.0.0.1:" + WSHttpProxy.WSproxyPort.ToString(CultureInfo.InvariantCulture) + "/" + ws.Url.Replace("://", "/");
            }
            return ws;
        }

        #endregion

        #region Model tests

        public static bool OSA20Model()
        {
            return Array.IndexOf(OSA20_MODELS, SimulatorConfig.DeviceName) >= 0;
        }

        public static bool OSA30Model()
        {
            return Array.IndexOf(OSA30_MODELS, SimulatorConfig.DeviceName) >= 0;
        }

        public static bool OSA32Model()
        {
            return Array.IndexOf(OSA32_MODELS, SimulatorConfig.DeviceName) >= 0;
        }

        public static bool OSA35Model()
        {
            return Array.IndexOf(OSA35_MODELS, SimulatorConfig.DeviceName) >= 0;
        }

        public static bool OSA40Model()
        {
            return Array.IndexOf(OSA40_MODELS, SimulatorConfig.DeviceName) >= 0;
        }

        /// <summary>
        /// The black-and-white models (MX-M and MX-B).
        /// </summary>
        public static bool OSAMonochromeModel()
        {
            return SimulatorConfig.DeviceName.Contains("MX-M") || SimulatorConfig.DeviceName.Contains("MX-B");
        }

        /// <summary>
        /// The printers, which do not scan.
        /// </summary>
        public static bool OSAPrinterModel()
        {
            return SimulatorConfig.DeviceName.Contains("Printer");
        }

        public static bool OSAModelSupportsPagesPerScan()
        {
            return OSA35Model() || OSA40Model();
        }

        public static bool OSAModelSupportsStaple()
        {
            return OSA35Model() || OSA40Model();
        }

        public static bool OSAModelSupportsCompression()
        {
            return OSA35Model() || OSA40Model();
        }

        #endregion
    }
}
