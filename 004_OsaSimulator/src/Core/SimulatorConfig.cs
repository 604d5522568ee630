using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using log4net;
using OsaSimulator.Utility;

namespace OsaSimulator.Core {
	/// <summary>
	/// This class contains the data that will be saved or loaded from the simulator.config settings file
	/// </summary>
	[Serializable()]
		public class SimulatorConfig {
		/// <summary>
		///	This is our instance of the log4net logger
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	
		/// <summary>
		/// The name of the Device
		/// </summary>
		public string DeviceName = "";
		/// <summary>
		/// The remoting port
		/// </summary>
		public int RemotingPort = 32109;
		/// <summary>
		/// Contains a list of all possible locales
		/// </summary>
		public System.Collections.ArrayList Locales = new System.Collections.ArrayList();
		/// <summary>
		/// Utils.UserProfileDir is concatenated without a separator, so it is expected to end with
		/// a backslash.
		/// </summary>
		private string WSLoglocation = Utils.UserProfileDir + "WSLog\\OSAWSCallLog.txt";

		/// <summary>
		/// Creates a new SimulatorConfig
		/// </summary>
		public SimulatorConfig() {
		}
		
		/// <summary>
		/// Does the web service log go into a file or not...
		/// </summary>
		private bool WSLogenabled;
		/// <summary>
		/// Does the web service log go into a file or not...
		/// </summary>
		public bool WSLogEnabled
		{
			get { return WSLogenabled; }
			set { WSLogenabled = value; }
		}

		/// <summary>
		/// If the web service log goes into a file, where does it go?
		/// </summary>
		public string WSLogLocation
		{
			get
			{
				return WSLoglocation;
			}
			set
			{
				WSLoglocation = value;
			}
		}

		/// <summary>
		/// Loads the SimulatorConfig from the Simulator.config file in the application directory
		/// </summary>
		/// <returns>A SimulatorConfig containing the content of the Simulator.config file, or null if it could not be read</returns>
		public static SimulatorConfig Load() {
			if(log.IsInfoEnabled) {
				log.Info("SimulatorConfig::Load() begins");
			}

			// Stays null when any caught exception occurs, so callers must handle a null result as
			// well as a loaded config.
			SimulatorConfig config = null;
			try {
				log.Info("Loading the file" + Utils.AppDir + @"\Simulator.config");
				XmlSerializer serializer = new XmlSerializer(typeof(SimulatorConfig));
				// The path is built with a leading backslash, so Utils.AppDir is expected to end
				// without one.
				using (TextReader reader = new StreamReader(Utils.AppDir + @"\Simulator.config")) {
					config = (SimulatorConfig)serializer.Deserialize(reader);
				}
			}
			catch(DirectoryNotFoundException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				// Each catch logs at Info level only, then shows the message over the control
				// panel; nothing is rethrown.
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch(FileNotFoundException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch(IOException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch (ArgumentNullException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch (InvalidOperationException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch (InvalidCastException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch (ArgumentException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}

			if(log.IsInfoEnabled) {
				log.Info("SimulatorConfig::Load() End");
			}

			return config;
		}

		/// <summary>
		/// Saves the config out to the Simulator.config settings file in the application directory
		/// </summary>
		/// <param name="config">SimulatorConfig to save</param>
		public static void Save(SimulatorConfig config) {
			if(log.IsInfoEnabled) {
				log.Info("SimulatorConfig::Save() Begins");
			}

			try {
				XmlSerializer serializer = new XmlSerializer(typeof(SimulatorConfig));
				// StreamWriter creates or overwrites the file; a failure partway through can leave
				// a truncated Simulator.config.
				using (TextWriter writer = new StreamWriter(Utils.AppDir + @"\Simulator.config")) {
					serializer.Serialize(writer, config);
				}
			}
			catch(DirectoryNotFoundException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch(PathTooLongException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch(IOException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}

			catch (ArgumentNullException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch (ArgumentException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch (UnauthorizedAccessException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
			catch (System.Security.SecurityException e) {
				if(log.IsInfoEnabled) {
					log.Info(e.Message);
				}
				MessageBox.Show(Device.ControlPanel, e.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}

			if(log.IsInfoEnabled) {
				log.Info("SimulatorConfig::Save() End");
			}
		}
	}
}
