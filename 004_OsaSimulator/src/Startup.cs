/*
 * Starts the simulator in several steps. It refuses to run next to another process with the same
 * name, copies default configuration files from the application's data folder into the user
 * profile directory, and merges newly shipped device models into the user's model list. It then
 * starts the device and runs the control panel form as the message loop. mfpmodel is the XML shape
 * of that model list, read by GetMFPModels and rewritten by UpdateNewModel. _registerRemoteObjects
 * opens a local-only TCP remoting channel on the first free port in a small range and records that
 * port in the simulator configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using log4net;
using log4net.Config;
using System.IO;
using System.Reflection;
using System.Security;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using OsaSimulator.Utility;
using OsaSimulator.Core;
using OsaSimulator.WS;
using OsaSimulator.UI;

namespace OsaSimulator {
    /// <summary>
    /// Serialized form of one device model entry; Submodels nests further entries of the same type,
    /// so the model list is a tree.
    /// </summary>
    [XmlRoot("Models", Namespace="", IsNullable = true)]
    public class mfpmodel {
        /// <summary>
        /// Starts as an empty list so an entry without Submodel children never exposes a null
        /// Submodels.
        /// </summary>
        private List<mfpmodel> submodels = new List<mfpmodel>();

        [XmlElement("CheckedValue")]
        public bool CheckedValue{get; set;}

        [XmlElement("ModelName")]
        public string ModelName { get; set; }

        [XmlElement("DeviceName")]
        public string DeviceName { get; set; }

        [XmlElement("Screen")]
        public string Screen { get; set; }

        [XmlElement("SharpOSA")]
        public string SharpOSA { get; set; }

        /// <summary>
        /// Each child is written as a repeated Submodel element directly under its parent, with no
        /// wrapping list element.
        /// </summary>
        [XmlElement("Submodel", typeof(mfpmodel))]
        public List<mfpmodel> Submodels {
            get { return this.submodels; }
            set { this.submodels = value; }
        }
    }

    /// <summary>
    /// Entry point of the simulator application.
    /// </summary>
    public sealed class Startup {
        public const int TIMEOUT = 60000;

        /// <summary>
        /// The static definitions area.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The private contructor area.
        /// </summary>
        private Startup() {}

        /// <summary>
        /// The entry point of the program; check for already running instance,
        /// copy default config files to the user profile directory, then start
        /// the main GUI.
        /// </summary>
        [STAThread]
        private static void Main() {
            // Visual styles must be enabled before any form or message box is created, and the
            // instance check below may already show one.
            Application.EnableVisualStyles();

            // Configures log4net from the file named app.config in the current working directory;
            // this has to come before the first log call below.
            DOMConfigurator.Configure(new FileInfo("app.config"));
            
            if (log.IsInfoEnabled) {
                log.Info("Startup::Main() started");
            }

            // Counts processes whose name matches this one. The running process is included, so a
            // count of 2 means one other copy is already up, and this copy shows a message and
            // exits.
            Process thisProc = Process.GetCurrentProcess();
            Process[] allProcs = Process.GetProcesses();
            int instanceCount = 0;
            foreach (Process proc in allProcs) {
                if (proc.ProcessName == thisProc.ProcessName) {
                    instanceCount++;
                }
            }
            
            if (instanceCount > 1) {
                MessageBox.Show(Device.ControlPanel, Generic.SIMULATOR_RUNNING, Generic.Proceed, 
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 
                    (MessageBoxOptions)0);
                // Exits with code 0 before touching the user profile or any port.
                Environment.Exit(0);
                return;
            }
            // usrProf is joined to file names with no separator added, so Utils.UserProfileDir is
            // expected to end with one.
            string usrProf = Utils.UserProfileDir;
            if (!Directory.Exists(usrProf)) {
                Directory.CreateDirectory(usrProf);
            }
            // Each default file is copied only when it is missing, so the user's edited copies
            // survive restarts; File.Copy with two arguments does not overwrite.
            if (!File.Exists(usrProf + "User.config")) {
                string configDir = Utils.AppDir + "\\data\\User.config";
                string destFile = usrProf + "User.config";
                File.Copy(configDir, destFile);
            }
            if (!File.Exists(usrProf + "file.xml")) {
                string configDir = Utils.AppDir + "\\data\\WS-VGA MX 40 Series\\file.xml";
                string destFile = usrProf + "file.xml";
                File.Copy(configDir, destFile);
            }
            if (!File.Exists(usrProf + "folder.xml")) {
                string configDir = Utils.AppDir + "\\data\\WS-VGA MX 40 Series\\folder.xml";
                string destFile = usrProf + "folder.xml";
                File.Copy(configDir, destFile);
            }
            // SimulatorDevices.xml is the one file refreshed on later runs: it is copied fresh
            // when absent, otherwise UpdateNewModel appends the models the bundled list has beyond
            // the user's.
            if (!File.Exists(usrProf + "SimulatorDevices.xml")) {
                string configDir = Utils.AppDir + "\\data\\SimulatorDevices.xml";
                string destFile = usrProf + "SimulatorDevices.xml";
                File.Copy(configDir, destFile);
            }
            else if(File.Exists(usrProf + "SimulatorDevices.xml"))
            {
                UpdateNewModel(usrProf);
            }

            // Drops the process references that were needed only for the instance check.
            thisProc = null;
            allProcs = null;

            // Show the GUI
            bool error = false;

            try {
                // Runs before the lines below, which read Device.ControlPanel and
                // Device.UserConfig.
                Device.Startup(false);
                // Only these model families get the panel centered on the primary screen; for
                // example a 1920x1080 screen and an 800x600 panel give Left = (1920 - 800) / 2 =
                // 560 and Top = (1080 - 600) / 2 = 240.
                if(Device.OSA20Model() || Device.OSA30Model() || Device.OSA32Model() || Device.OSA35Model()|| Device.OSA40Model())
                {
                    Screen scr = Screen.PrimaryScreen;
                    Device.ControlPanel.Left = (scr.Bounds.Width - Device.ControlPanel.Width) / 2;
                    Device.ControlPanel.Top = (scr.Bounds.Height - Device.ControlPanel.Height) / 2;
                }
                // Persists the user configuration once before the panel is shown.
                UserConfig.Save(Device.UserConfig);

                if (log.IsInfoEnabled) {
                    log.Info("Startup::Main() - Show the main form (ControlPanel)");
                }

                // Blocks in the message loop until the control panel closes; the finally block
                // runs afterwards.
                Application.Run(Device.ControlPanel);
            }
            catch (FileLoadException fle) {
                if (log.IsErrorEnabled) {
                    log.Error(fle.Message, fle);
                }
                error = true;
                MessageBox.Show(Device.ControlPanel, fle.Message, 
                    Generic.ApplicationTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 
                    (MessageBoxOptions)0);
            }
            catch (FileNotFoundException fnfe) {
                if (log.IsErrorEnabled) {
                    log.Error(fnfe.Message, fnfe);
                }
                error = true;
                MessageBox.Show(Device.ControlPanel, fnfe.Message, 
                    Generic.ApplicationTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 
                    (MessageBoxOptions)0);
            }
            catch (IOException ioe) {
                // Any other IOException is reported as a write-denied message for the simulator
                // folder instead of the exception text.
                if (log.IsErrorEnabled) {
                    log.Error(ioe.Message, ioe);
                }
                error = true;
                MessageBox.Show(Device.ControlPanel, Generic.SIMULATOR_FOLDER_WRITE_DENIED, 
                    Generic.ApplicationTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                    (MessageBoxOptions)0);
            }
            catch (SocketException se) {
                // A SocketException, such as the one _registerRemoteObjects throws when every port
                // in its range fails, shows the ports-busy message and ends the process.
                if (log.IsErrorEnabled) {
                    log.Error(se.Message, se);
                }
                error = true;
                MessageBox.Show(Device.ControlPanel, Generic.ErrorMessagePortsBusy, 
                    Generic.ApplicationTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                    (MessageBoxOptions)0);
                Environment.Exit(0);
            }
            catch (InvalidOperationException ioe) {
                // This exception is only logged: error stays false, so no message box is shown and
                // TCP channels are not unregistered.
                if (log.IsErrorEnabled) {
                    log.Error(ioe.Message, ioe);
                }
            }
            catch (Exception e) {
                // Any other exception shows its own message text.
                if (log.IsErrorEnabled) {
                    log.Error(e.Message, e);
                }
                error = true;
                MessageBox.Show(Device.ControlPanel, e.Message, 
                    Generic.ApplicationTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                    (MessageBoxOptions)0);
            }
            finally {
                // After a failure, every registered remoting channel named tcp is unregistered so
                // its port is released.
                if (error) {
                    // Release any registered channels
                    IChannel[] channels = ChannelServices.RegisteredChannels;
                    for (int i = 0; i < channels.Length; i++) {
                        if (channels[i].ChannelName == "tcp") {
                            ChannelServices.UnregisterChannel(channels[i]);
                        }
                    }
                }
                // These disposals run on normal exit as well as after a failure.
                ControlPanel._httpProxy.Dispose();
                WSHttpProxy.Stop();
                if (Device.TimeoutManager != null) {
                    Device.TimeoutManager.Dispose();
                }
            }
        }
        /// <summary>
        /// Update User's SimulatorDevices.xml file with new MFP model, if Folder has new model.xml files, which are not available in User's folder
        /// </summary>
        /// <param name="usrProf"></param>
        private static void UpdateNewModel(string usrProf)
        {
            // The bundled list in the application's data folder is compared with the user's copy.
            string orgSimMdlFileName = Utils.AppDir + "\\data\\SimulatorDevices.xml";
            string newSimMdlFileName = usrProf + "SimulatorDevices.xml";

            List<mfpmodel> orgMFPModels = GetMFPModels(orgSimMdlFileName);
            List<mfpmodel> newMFPModels = GetMFPModels(newSimMdlFileName);

            // Models are matched by position only: entries past the user's count in the bundled
            // list are taken as new. With 12 bundled and 10 user entries, bundled entries 10 and
            // 11 are appended. An equal or longer user list is left untouched, which keeps the
            // user's edits.
            if (orgMFPModels != null && newMFPModels != null && orgMFPModels.Count > newMFPModels.Count)
            {
                try
                {
                    for (int i = newMFPModels.Count; i < orgMFPModels.Count; i++)
                    {
                        newMFPModels.Add(orgMFPModels[i]);
                    }
                    Type[] MFPModelsType = { typeof(mfpmodel) };
                    // The serializer is built the same way as in GetMFPModels, so the rewritten
                    // file reads back with the same shape.
                    XmlSerializer xmlSerializerMFPModels = new XmlSerializer(typeof(List<mfpmodel>), MFPModelsType);
                    // FileMode.Create truncates the user's file before the merged list is written
                    // in full.
                    FileStream MFPModelsFolderFileStream = new FileStream(newSimMdlFileName, FileMode.Create);
                    xmlSerializerMFPModels.Serialize(MFPModelsFolderFileStream, newMFPModels);
                    MFPModelsFolderFileStream.Close();

                }

                catch (ArgumentOutOfRangeException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (ArgumentNullException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (ArgumentException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (PathTooLongException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (DirectoryNotFoundException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (FileNotFoundException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (IOException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (SecurityException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (NotSupportedException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
                catch (InvalidOperationException exception)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }
                }
            }
        }
        /// <summary>
        /// Get List of MFPModels from ModelsFileName
        /// </summary>
        /// <param name="ModelsFileName"></param>
        /// <returns></returns>
        private static List<mfpmodel> GetMFPModels(string ModelsFileName)
        {
            // Stays null when any caught exception occurs, so a missing or malformed file yields
            // null instead of an exception.
            List<mfpmodel> MFPModels = null;
            try
            {
                using (FileStream ModelsFileStream = new FileStream(ModelsFileName, FileMode.Open))
                {
                Type[] MFPModelsType = { typeof(mfpmodel) };
                MFPModelsType[0] = typeof(mfpmodel);
                XmlSerializer xmlSerializerMFPModels = new XmlSerializer(typeof(List<mfpmodel>), MFPModelsType);
                // Reads through an XmlReader over the open stream; XmlSerializer reports malformed
                // XML as the InvalidOperationException caught below.
                using (XmlReader xmlReaderMFPModels = XmlReader.Create(ModelsFileStream))
                {
                MFPModels = (List<mfpmodel>)xmlSerializerMFPModels.Deserialize(xmlReaderMFPModels);
                }
                ModelsFileStream.Close();
                }

            }
            catch (ArgumentOutOfRangeException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (ArgumentNullException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (InvalidOperationException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (ArgumentException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (PathTooLongException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (DirectoryNotFoundException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (FileNotFoundException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (IOException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (SecurityException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            catch (NotSupportedException exception)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(exception.Message, exception);
                }
            }
            return MFPModels;
        }
        /// <summary>
        /// Register channel to starts TCP RemoteObject for the simulator WebService service communication
        /// </summary>
        public static int _registerRemoteObjects() {
            // Tries ports 32109 through 32117 in order, nine in all, and returns the first one on
            // which channel and service registration succeed.
            bool channelSet = false;
            int selectedPort = 32109;
            while (!channelSet && selectedPort < 32118) {
                try {
                    System.Collections.Hashtable channelProperties = new System.Collections.Hashtable();
                    // rejectRemoteRequests limits the channel to connections from the local
                    // machine.
                    channelProperties["port"] = selectedPort;
                    channelProperties["rejectRemoteRequests"] = true;
                    TcpChannel tcpChannel = new TcpChannel(channelProperties, null, null);
                    ChannelServices.RegisterChannel(tcpChannel);
                    // Sets the process-wide HTTPS validation callback to
                    // ValidateServerCertificate; the callback is set again on each attempt.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate); 

                    // SingleCall creates a new WSStub for every remote call, so no state is kept
                    // on the stub between calls; clients reach it at the SimulatorWSInterop URI on
                    // the chosen port.
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof (WSStub),
                        "SimulatorWSInterop", WellKnownObjectMode.SingleCall);
                    try {
                        // Records the bound port in the simulator configuration; a failed save is
                        // logged but does not undo the registration or stop the port from being
                        // returned.
                        Device.SimulatorConfig.RemotingPort = selectedPort;
                        SimulatorConfig.Save(Device.SimulatorConfig);
                    }
                    catch (IOException ioe) {
                        if (log.IsErrorEnabled) {
                            log.Error(ioe.Message, ioe);
                        }
                        Console.WriteLine(ioe.Message);
                    }
                }
                catch (SocketException se) {
                    if (log.IsErrorEnabled) {
                        log.Error(se.Message, se);
                    }
                    Console.WriteLine(se.Message);                
                    selectedPort++;
                    continue;
                }
                catch (System.Security.SecurityException se1) {
                    if (log.IsErrorEnabled) {
                        log.Error(se1.Message, se1);
                    }
                    Console.WriteLine(se1.Message);
                    selectedPort++;
                    continue;
                }
                catch (RemotingException re) {
                    if (log.IsErrorEnabled) {
                        log.Error(re.Message, re);
                    }
                    Console.WriteLine(re.Message);
                    selectedPort++;
                    continue;
                }
                catch (ArgumentNullException ane) {
                    if (log.IsErrorEnabled) {
                        log.Error(ane.Message, ane);
                    }
                    Console.WriteLine(ane.Message);
                    selectedPort++;
                    continue;
                }
                // Reached only after a successful registration; the stub created next is handed to
                // the SOAP logger before the port is returned.
                channelSet = true;

                Device.OsaSimulatorWSStub = new OsaSimulator.WS.SimulatorWSStub();

                Logging.SoapLoggerInterface.SimulatorWSStub(Device.OsaSimulatorWSStub);
                return selectedPort;
            }
            // When all nine ports have failed, the caller gets a SocketException instead of a
            // port.
            if (!channelSet) {
                throw new SocketException();
            }
            return 32109;
        }
        public static bool ValidateServerCertificate(System.Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Returns true only for SslPolicyErrors.None, so a name mismatch, chain error or
            // missing certificate fails the handshake.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        public static bool MakeDummyWSCall = true;
    }
}
