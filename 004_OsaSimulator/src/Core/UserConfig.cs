using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using OsaSimulator.UI;
using OsaSimulator.Utility;

namespace OsaSimulator.Core {
	/// <summary>
	/// This object manages the config settings that will be saved out to a user.config file that is stored in the users application data folder
	/// </summary>
	public class UserConfig {
		private bool IcCardSupport = false;
		private const string NEW_LINE = "\r\n";

		/// <summary>
		/// The name of the external authority server
		/// </summary>
		public string ExternalAuthorityName = "";
		/// <summary>
		/// The timeout time for an external authority call
		/// </summary>
		public int ExternalAuthorityTimeout = 20;
		/// <summary>
		/// The address of the external authority server UI
		/// </summary>
		public string ExternalAuthorityUIAddress = "";
		/// <summary>
		/// The address of the external authority server Web Services
		/// </summary>
		public string ExternalAuthorityWSAddress = "";
		/// <summary>
		/// The port to use when IC is in Http mode
		/// </summary>
		private int ProxyHttpport;
		/// <summary>
		/// The port to use when IC is in Https mode
		/// </summary>
		private int ProxyHttpsport;
		/// <summary>
		/// How long should the simulator wait between updating the job states
		/// </summary>
		public int MillisecondsBetweenJobStateChanges = 500;
		/// <summary>
		/// The default color mode
		/// </summary>
		public string DefaultColorMode = "";
		/// <summary>
		/// A list of al the registered OSA apps
		/// </summary>
		public System.Collections.ArrayList RegisteredOsaApps = new System.Collections.ArrayList();
		/// <summary>
		/// The name of the source code viewer to use
		/// </summary>
		public string SourceCodeViewer = String.Empty;
		/// <summary>
		/// If the EA Offline mode is enabled
		/// </summary>
		private bool EAOfflinesupport;
		/// <summary>
		/// If the system proxy is selected
		/// </summary>
		private bool SystemProxyselected = false;

		/// <summary>
		/// If the manuel proxy is selected
		/// </summary>
		public bool ManualProxySelected = true;

		/// <summary>
		/// ProxyHost address
		/// </summary>
		public string ProxyHost = String.Empty;
		/// <summary>
		/// NoProxyHosts address
		/// </summary>
		public string NoProxyHosts = String.Empty;
		/// <summary>
		/// Proxy Username
		/// </summary>
		public string ProxyUsername = String.Empty;
		/// <summary>
		/// Proxy Password
		/// </summary>
		public string ProxyPassword = String.Empty;

		/// <summary>
		/// If the external authority is enabled
		/// </summary>
		private bool ExternalAuthorityenabled = false;
		/// <summary>
		/// If the external authority auth is enabled
		/// </summary>
		private bool ExternalAuthorityAuthenticationenabled = false;
		/// <summary>
		/// If the extra login info is enabled
		/// </summary>
		private bool ExtraLoginInformationenabled = false;
		/// <summary>
		/// The type of IC Card that should be configured using the COM object
		/// </summary>
		private string ICCardtype = "hid";
		/// <summary>
		/// The currently selected locale
		/// </summary>
		private string Currentlocale;
		/// <summary>
		/// A boolean to indicate if the lcd warning should be displayed
		/// </summary>
		private bool DisplayLcdwarning = true;
		/// <summary>
		/// The current cause code being used in the scenario
		/// </summary>
		private string causescode = string.Empty;
		/// <summary>
		/// A boolean to indicate if charge code support is enabled
		/// </summary>
		private bool chargecodesupport = false;
		/// <summary>
		/// The port to use when IC is in Http mode
		/// </summary>
		public int ProxyHttpPort
		{
		  get{return ProxyHttpport;}
			set{ProxyHttpport = value;}
		}

		/// <summary>
		/// The port to use when IC is in Https mode
		/// </summary>
		public int ProxyHttpsPort
		{
			get{return ProxyHttpsport;}
			set{ProxyHttpsport = value;}
		}

		/// <summary>
		/// If the EA Offline mode is enabled
		/// </summary>
		public bool EAOfflineSupport
		{
			get{return EAOfflinesupport;}
			set{EAOfflinesupport = value;}
		}
		/// <summary>
		/// If the system proxy is enabled
		/// </summary>
		public bool SystemProxySelected
		{
			get{return SystemProxyselected;}
			set{SystemProxyselected = value;}
		}

		/// <summary>
		/// If the external authority is enabled
		/// </summary>
		public bool ExternalAuthorityEnabled
		{
			get{return ExternalAuthorityenabled;}
			set{ExternalAuthorityenabled = value;}
		}
		/// <summary>
		/// If the external authority auth is enabled
		/// </summary>
		public bool ExternalAuthorityAuthenticationEnabled
		{
			get{return ExternalAuthorityAuthenticationenabled;}
			set{ExternalAuthorityAuthenticationenabled = value;}
		}
		/// <summary>
		/// If the extra login info is enabled
		/// </summary>
		public bool ExtraLoginInformationEnabled
		{
			get{return ExtraLoginInformationenabled;}
			set{ExtraLoginInformationenabled = value;}
		}
		/// <summary>
		/// The type of IC Card that should be configured using the COM object
		/// </summary>
		public string ICCardType
		{
			get{return ICCardtype;}
			set{ICCardtype = value;}
		}
		/// <summary>
		/// A boolean to indicate if the lcd warning should be displayed
		/// </summary>
		public bool DisplayLcdWarning
		{
			get{return DisplayLcdwarning;}
			set{DisplayLcdwarning = value;}
		}
		/// <summary>
		/// The currently selected locale
		/// </summary>
		public string CurrentLocale
		{
			get{return Currentlocale;}
			set{Currentlocale = value;}
		}
		/// <summary>
		/// The current cause code being used in the scenario
		/// </summary>
		public string CausesCode
		{
			get{return causescode;}
			set{causescode = value;}
		}

		/// <summary>
		/// A boolean to indicate if charge code support is enabled
		/// </summary>
		public bool ChargeCodeSupport
		{
			get{return chargecodesupport;}
			set{chargecodesupport = value;}
		}
		/// <summary>
		/// A boolean to indicate if IC card support is enabled
		/// </summary>
		public bool ICCardSupport
		{
			get { return IcCardSupport; }
			set { IcCardSupport = value; }
		}


		/// <summary>
		/// The size of the web service log...
		/// </summary>
		public decimal WSLogSize = 1024;

		/// <summary>
		/// Loads the user config file up once all other manager objects have been instantiated
		/// </summary>
		/// <returns>A UserConfig object</returns>
		public static UserConfig Load() {
			UserConfig config = null;
			try {
				XmlSerializer serializer = new XmlSerializer(typeof(UserConfig));
				// Unlike SimulatorConfig, no separator is added, so Utils.UserProfileDir must end
				// with a backslash.
				using (TextReader reader = new StreamReader(Utils.UserProfileDir + "User.config")) {
					config = (UserConfig)serializer.Deserialize(reader);
				}
			}
				//If we cannot read the User.config then we tell the user and exit
			catch(InvalidOperationException) {
				MessageBox.Show(Device.ControlPanel, InternalErrors.INVALID_USERCONFIG_VALUE, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);

				System.Environment.Exit(0);
			}
			catch(DirectoryNotFoundException) {
			}
			catch(FileNotFoundException) {
			}
			catch(IOException) {
			}
			catch (ArgumentNullException) {
			}
			catch (ArgumentException) {
			}
			catch (XmlException) {
			}
			return config;
		}

		/// <summary>
		/// Saves the user config to file
		/// </summary>
		/// <param name="config">The UserConfig object you want to save into the User.config file</param>
		public static void Save(UserConfig config) {
			try {
				XmlSerializer serializer = new XmlSerializer(typeof(UserConfig));
				// The menu files are rewritten while the User.config writer is still open, so a
				// failure in them is caught by the handlers below.
				using (TextWriter writer = new StreamWriter(Utils.UserProfileDir + "User.config")) {
					serializer.Serialize(writer, config);
					SaveXmlMenu(config,"\\osa_menu.xml");
					SaveHtmlMenu(config,"\\osa_menu.html");
				}
			}
			catch(DirectoryNotFoundException) {
			}
			catch(FileNotFoundException) {
			}
			catch (ArgumentNullException) {
			}
			catch (ArgumentException) {
			}
			catch (UnauthorizedAccessException) {
			}
			catch (System.Security.SecurityException) {
			}
			catch (PathTooLongException) {
			}
			catch(IOException) {
			}
			catch (XmlException) {
			}
		}

		public static void SaveXmlMenu(UserConfig config, string appMenuFileName) {
			if (config == null) {
				throw new ArgumentNullException("config", Resource.ResourceManager["INVARGS"]);
			}

			try {
				System.Text.StringBuilder sbFileContents = new StringBuilder();

				// Rewrites an existing template in place: lines up to and including the first one
				// starting with <fieldset are kept, existing <input lines after it are dropped,
				// and the rest is copied after the new inputs.
				using (TextReader reader = new StreamReader(Utils.GetDataItemPath(appMenuFileName))) {
					string s = reader.ReadLine();
					while (s != null && !s.Trim().StartsWith("<fieldset")) {
						sbFileContents.Append(s + NEW_LINE);
						s = reader.ReadLine();
					}

					// If no <fieldset line is found, s is null here and the loop below throws
					// NullReferenceException, which is not caught.
					sbFileContents.Append(s + NEW_LINE);		  
					s = reader.ReadLine();
					while (s.Trim().StartsWith("<input ")) {
						s = reader.ReadLine();
					}

					// Indexed in step with RegisteredOsaApps, so this array needs at least one
					// entry per registered app or an IndexOutOfRangeException escapes.
					string[] strarrDisabled = Device.ControlPanel.UpdateDisabledAttribute();  
					int i = 0;
					foreach (string sRegisteredOsaApp in config.RegisteredOsaApps) {
						// Each entry is pipe-separated: name|url, or name|url|apptype|screen|proxy
						// with exactly five parts; fewer than two parts throws on splitName[1].
						string[] splitName = sRegisteredOsaApp.Split('|');

						string xmlAction = String.Empty;
						string xmlValue = String.Empty;

						if(splitName.Length ==  5)
						{							
							// Spaces are removed from the screen name, for example "Copy Screen"
							// becomes "CopyScreen".
							string screenname = splitName[3].Replace(" ","");
							xmlAction = HTTPProxy.MapUrl(splitName[1]) + "&Protocol=" + HTTPProxy.GetProtocol(splitName[1]) + "&apptype=" + splitName[2] + "&screen=" + screenname + "&proxy=" + splitName[4];
						}
						else
						{
							xmlAction =  HTTPProxy.MapUrl(splitName[1]) + "&Protocol=" + HTTPProxy.GetProtocol(splitName[1]);
						}

						XmlDocument xmlDoc = new XmlDocument();                                                          
						XmlText xmlText = xmlDoc.CreateTextNode(xmlAction);
						// OuterXml of a text node escapes &, < and >; double quotes, which it
						// leaves, are escaped here, so the text can sit inside an attribute.
						xmlAction = xmlText.OuterXml.Replace("\"", "&quot;");

						xmlText = xmlDoc.CreateTextNode(splitName[0]);
						xmlValue = xmlText.OuterXml.Replace("\"", "&quot;");

						

						string x = "<input value=\"" + xmlValue + "\" disabled=\"" + strarrDisabled[i] + "\" onclick=\"" + xmlAction + "\" Protocol=\"" + HTTPProxy.GetProtocol(splitName[1]) + "\"/>";
						sbFileContents.Append(x + NEW_LINE);
						i += 1;
					}

					sbFileContents.Append(s + NEW_LINE);
					sbFileContents.Append(reader.ReadToEnd());
				}

				// The template read above is overwritten with the rebuilt contents.
				using (TextWriter writer = new StreamWriter(OsaSimulator.Utility.Utils.GetDataItemPath(appMenuFileName), false)) {
					writer.Write(sbFileContents);
				}
			}
			catch (System.IO.DirectoryNotFoundException) { }
			catch (System.IO.FileNotFoundException) { }
			catch (System.ArgumentNullException) { }
			catch (System.ArgumentException) { }
			catch (System.UnauthorizedAccessException) { }
			catch (System.Security.SecurityException) { }
			catch (System.IO.PathTooLongException) { }
			catch (System.IO.IOException) { }
		}

		public static void SaveHtmlMenu(UserConfig config, string appMenuFileName) {
			if (config == null) {
				throw new ArgumentNullException("config", Resource.ResourceManager["INVARGS"]);
			}

			try {  
				System.Text.StringBuilder sbFileContents = new StringBuilder();

				int i = 0;
				foreach (string sRegisteredOsaApp in config.RegisteredOsaApps) {
					// split the menu item into its parts... separated by | characters
					string[] splitName = sRegisteredOsaApp.Split('|');
					
					string xmlAction = String.Empty;
					string xmlValue = String.Empty;
					
					if(splitName.Length == 5) {							
						string screenname = splitName[3].Replace(" ", "");
						xmlAction = OsaSimulator.UI.HTTPProxy.MapUrl(splitName[1]) + "&Protocol=" + OsaSimulator.UI.HTTPProxy.GetProtocol(splitName[1]) + "&apptype=" + splitName[2] + "&screen=" + screenname + "&proxy=" + splitName[4];
					} else {
						xmlAction = OsaSimulator.UI.HTTPProxy.MapUrl(splitName[1]) + "&Protocol=" + OsaSimulator.UI.HTTPProxy.GetProtocol(splitName[1]);
					}
					
					xmlAction = xmlAction.Replace("://localhost","://127.0.0.1");
					
					XmlDocument xmlDoc = new XmlDocument();                                                          
					XmlText xmlText = xmlDoc.CreateTextNode(xmlAction);
					xmlAction = xmlText.OuterXml.Replace("\"", "&quot;");
					
					xmlText = xmlDoc.CreateTextNode(splitName[0]);
					xmlValue = xmlText.OuterXml.Replace("\"", "&quot;");
					
					// Generic.HTML_APP_MENU_ITEM is used as a format string with {0} for the
					// escaped name and {1} for the escaped action.
					string x = string.Format(System.Globalization.CultureInfo.InvariantCulture, Generic.HTML_APP_MENU_ITEM, xmlValue, xmlAction);
					sbFileContents.Append(x + NEW_LINE);
					i += 1;
				}

				// The whole HTML file is rebuilt from Generic.OSA_MENU_HTM each time; unlike the
				// XML menu, no existing file is read.
				string fileContents = string.Format(System.Globalization.CultureInfo.InvariantCulture, Generic.OSA_MENU_HTM, sbFileContents.ToString());

				using (TextWriter writer = new StreamWriter(OsaSimulator.Utility.Utils.GetDataItemPath(appMenuFileName), false)) {
					writer.Write(fileContents);
				}
			}
			catch (System.IO.DirectoryNotFoundException) { }
			catch (System.IO.FileNotFoundException) { }
			catch (System.ArgumentNullException) { }
			catch (System.ArgumentException) { }
			catch (System.UnauthorizedAccessException) { }
			catch (System.Security.SecurityException) { }
			catch (System.IO.PathTooLongException) { }
			catch (System.IO.IOException) { }
		}
	}
}
