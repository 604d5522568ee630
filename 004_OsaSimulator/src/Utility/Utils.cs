/*
 * Groups static helpers for the simulator: folder locations built from system special folders and
 * the configured device name, and a data-file lookup across three folders. It also generates
 * prefixed unique IDs, chooses a host address to publish, and makes color-mode and timing
 * decisions from control-panel and user settings. The only shared state is the logger and the ID
 * counter, which GetNewIDString advances atomically so concurrent callers get different numbers.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Globalization;
using System.Threading;
using OsaSimulator.WS;
using OsaSimulator.Core;

namespace OsaSimulator.Utility
{
    using OSARemotableTypes;
    using static OsaSimulator.Core.Device;

    public class Utils
    {
        #region Logger
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(
                                MethodBase.GetCurrentMethod().DeclaringType);

        // Last number used by GetNewIDString, seeded from the tick count at start-up.
        private static long lastIdNumber = DateTime.Now.Ticks;
        #endregion

        #region Properties and Methods
        public static String AppDir
        {
            get
            {
                // The machine-wide application data folder plus a fixed subfolder, with no
                // trailing separator, so callers append names that begin with a backslash.
                String appDir = System.Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData);
                appDir += "\\Contoso\\Contoso OSA Simulator";
                return appDir;                
            }
            
        }


        public static String AppWebStartuppath
        {
            get 
            {
                return Application.StartupPath;
            }
        }


        public static String UserProfileDir
        {
            get
            {
                // Unlike AppDir, this per-user path ends with a backslash.
                String appDir = System.Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData);
                appDir += "\\Contoso\\Contoso OSA Simulator\\";              
                return appDir;     
            }
        }

        public static String DataDir
        {
            get
            {
                // Follows SimulatorConfig.DeviceName, so the folder changes with the configured
                // device. No separator is added after the name.
                string defaultDir = AppDir + "\\data\\" + SimulatorConfig.DeviceName; 
                return defaultDir;     
            }
        }

        /// <summary>
        /// Returns the first file that exists, from most to least specific, or null if none does.
        /// Because the name is appended directly, it needs a leading backslash. For example,
        /// "\\jobs.xml" is tried as data\&lt;device&gt;\jobs.xml, then data\jobs.xml, then jobs.xml
        /// under AppDir.
        /// </summary>
        public static String GetDataItemPath(String name)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Utils::GetDataItemPath() Begin ");
            }

                if (File.Exists(Utils.DataDir + name))
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("Utils::GetDataItemPath() End ");
                    }
                    return Utils.DataDir + name;
                }
                else if (File.Exists(Utils.AppDir + "\\data" + name))
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("Utils::GetDataItemPath() End ");
                    }
                    return Utils.AppDir + "\\data" + name;
                }
                else if (File.Exists(Utils.AppDir + name))
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("Utils::GetDataItemPath() End ");
                    }
                    return Utils.AppDir + name;
                }
            if (log.IsInfoEnabled)
            {
                log.Info("Utils::GetDataItemPath() End ");
            }
            return null;
        }

        // generate a unique string with prefix type
        // the ID is combined with device serial number,
        // ID type and a 10 digit integer
        public static String GetNewIDString(String type)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Utils::GetNewIDString() Begin ");
            }

            // The last 10 digits of a counter seeded from the start-up tick count are used. For
            // example, 637000000001234567 gives "0001234567". Each call takes the next number.
            string id = Interlocked.Increment(ref lastIdNumber).ToString(CultureInfo.InvariantCulture);
            if (id.Length > 10)
            {
                id = id.Substring(id.Length - 10);
            }
            else
            {
                // Pads on the left to 10 digits. Only reached for numbers shorter than 10
                // digits.
                id = "0000000000".Substring(0, 10 - id.Length) + id;
            }

            if (log.IsInfoEnabled)
            {
                log.Info("Utils::GetNewIDString() End ");
            }
            // For example, type "JOB" with counter digits "0001234567" gives "SN", then the serial
            // number, then "JOB0001234567".
            return "SN" + DeviceInfo.serialnumber + type + id;
        }

        // generate the host server IP address from HttpContext.Current.Request.ServerVariables["server_addr"]
        public static string GetIPAddressFromServerVariables(string networkAddress)
        {
            // Non-loopback IPv4 text is returned unchanged. Both enum values print as
            // "InterNetwork", so comparing their names matches IPv4 even though AddressFamily and
            // ProtocolFamily are different enum types.
            System.Net.IPAddress ip;
            if (System.Net.IPAddress.TryParse(networkAddress, out ip) &&
                ip.AddressFamily.ToString() == ProtocolFamily.InterNetwork.ToString() &&
                !System.Net.IPAddress.IsLoopback(ip))
            {
                return networkAddress;
            }

            try
            {
                // Other input is resolved to a host name and then to that name's addresses. The
                // first address is the fallback, and the first IPv4 address in the list wins.
                IPHostEntry ipHostInfo = Dns.GetHostEntry(networkAddress);
                System.Net.IPAddress[] hostIPV4Addresses = Dns.GetHostAddresses(ipHostInfo.HostName);
                networkAddress = hostIPV4Addresses[0].ToString();

                foreach (System.Net.IPAddress address in hostIPV4Addresses)
                {
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        networkAddress = address.ToString();
                        return networkAddress;
                    }
                }
            }
            catch (SocketException SockEx)
            {
                Trace.WriteLine(SockEx.Message);
                // NOTE: Just leave networkAddress as the original
                // value and go ahead to return.
                return networkAddress;
            }

            // Reached only when no IPv4 address was found, so this is the first resolved address.
            // An IPv6 address is bracketed as a URL host needs, so "fe80::1" becomes "[fe80::1]".
            System.Net.IPAddress ipv6address = System.Net.IPAddress.Parse(networkAddress);
            if (ipv6address.AddressFamily.ToString() == ProtocolFamily.InterNetworkV6.ToString())
            {
                networkAddress = '['+networkAddress + ']';
            }
            return networkAddress;
        }

        // Generate CheckColorModePropertyInVirtualModel from the JobType
        //It returns true if the value Is "true"(from resource file) , from the settable element file of the application and if the scanjob has the color parameter; false otherwise.
        public static bool CheckColorModePropertyInVirtualModel(E_MFP_JOB_TYPE jobType)
        {
            // Stays false unless compatibility is enabled and a top-level complex of the job
            // type's settable elements holds a property named exactly "color-mode". Nested
            // complexes are not searched.
            bool CheckColorModePropertyInVirtualModel = false;
            
            if (ControlPanel.EnableApplicationCompatibility)
            {
                XML_DOC_DSC_TYPE doc_dsc = GetJobSettableElementsOperation.GetSettableElementsFromFile(jobType);

                //Just checking whether the "color-mode" is present in the settable element List or not. Only if its present, we are building the resource entry for it.
                foreach (COMPLEX_DSC_TYPE complexElement in doc_dsc.complex)
                {
                    foreach (PROPERTY_DSC_TYPE propertyDsc in complexElement.property)
                    {
                        //comparing the property element with the color-mode key value "color-mode".
                        if(propertyDsc.sysname == "color-mode")
                        {
                            CheckColorModePropertyInVirtualModel = true;
                        }
                    }
                }
            }     
        
            return CheckColorModePropertyInVirtualModel;
        }

        //Adjust the Job Element Color Mode w.r.t ACL (to adhere to Color Mode Selection)
        public static string AdjustColorModetoACL(string jobElementColorMode)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Utils:: AdjustColorModetoACL() Begin ");
            }

            // The configured default only matters when the mode is "AUTO".
            string colormode = UserConfig.DefaultColorMode;

            // Case-sensitive comparisons map each known spelling to one hyphenated form. For
            // example, "FULLCOLOR" and "Full_Color" become "FULL-COLOR", and "GRAYSCALE" becomes
            // "MONOCHROME". Unlisted text is returned unchanged.
            if(("MONOCHROME" == jobElementColorMode) || ("GRAYSCALE" == jobElementColorMode))
            {
                jobElementColorMode = "MONOCHROME";
            }
            else if(("FULL_COLOR" == jobElementColorMode) || 
                ("FULL-COLOR" == jobElementColorMode) || 
                ("Full_Color" == jobElementColorMode) || 
                ("FULLCOLOR" == jobElementColorMode)) {
                jobElementColorMode = "FULL-COLOR";
            }
            else if(("SINGLE-COLOR" == jobElementColorMode) || ("SINGLECOLOR" == jobElementColorMode) || ("SINGLE_COLOR" == jobElementColorMode))
            {
                jobElementColorMode = "SINGLE-COLOR";
            }
            else if(("DUAL-COLOR" == jobElementColorMode) || ("DUALCOLOR" == jobElementColorMode) || ("DUAL_COLOR" == jobElementColorMode))
            {
                jobElementColorMode = "DUAL-COLOR";
            }
            else if(("TRIPLE-COLOR" == jobElementColorMode) || ("TRIPLECOLOR" == jobElementColorMode) || ("TRIPLE_COLOR" == jobElementColorMode))
            {
                jobElementColorMode = "TRIPLE-COLOR";
            }
            else if("AUTO" == jobElementColorMode)
            {
                // With a full-color default, "AUTO" stays full color unless the saved scan
                // settings record "MONOCHROME". Any other default, such as "MONOCHROME", turns
                // "AUTO" into "MONOCHROME".
                if (("FULL_COLOR" == colormode) || 
                    ("FULL-COLOR" == colormode) || 
                    ("Full-Color" == colormode)|| 
                    ("FULLCOLOR" == colormode))
                {
                    //Get the original color mode from the ScanSettingsDetails since we saved it during the factory reset process 
                    if(ControlPanel.scanJobSettingDetails.colorMode!= "MONOCHROME")
                    {
                        jobElementColorMode = "FULL-COLOR";
                    }
                    else
                    {
                        jobElementColorMode = "MONOCHROME";
                    }
                }
                else
                {
                    jobElementColorMode = "MONOCHROME";
                }
            }
            
            if (log.IsInfoEnabled)
            {
                log.Info("Utils:: AdjustColorModetoACL() End ");
            }
            return jobElementColorMode;
        }

        /// <summary>
        /// Starts from the user-configured delay and replaces it with secStateTrans from the saved
        /// scan or print settings when the job has that type and those settings exist. Other job
        /// types keep the default, and a null job throws before any setting is read.
        /// </summary>
        public static int WaitTimebetweenJobStateTranstition(Job j)
        {
            // return default MillisecondsBetweenJobStateChanges
            if (j == null)
            {
                throw new ArgumentNullException("j");
            }

            int waitTimebetweenJobStateTranstition = UserConfig.MillisecondsBetweenJobStateChanges;
            if (E_MFP_JOB_TYPE.SCAN == j.JobId.jobtype)
            {
                if (ControlPanel.scanJobSettingDetails != null)
                {
                    //waitTimebetweenJobStateTranstition in seconds
                    waitTimebetweenJobStateTranstition = ControlPanel.scanJobSettingDetails.secStateTrans;
                }
            }
            else if (E_MFP_JOB_TYPE.PRINT == j.JobId.jobtype)
            {
                if (ControlPanel.printJobSettingDetails != null)
                {
                    //waitTimebetweenJobStateTranstition in seconds
                    waitTimebetweenJobStateTranstition = ControlPanel.printJobSettingDetails.secStateTrans;
                }
            }
            return waitTimebetweenJobStateTranstition;
        }
        #endregion
    }
}
