/*
 * Holds the simulated device's settings, read from and written to a Device.config XML file through
 * XmlSerializer. Load deserializes the file and then replaces the device info's network address
 * with the running device's IP address. The UI timeout is kept in one static field shared by every
 * instance. Its setter turns seconds into milliseconds, and Save turns it back into seconds before
 * writing, so the file holds seconds while the running program holds milliseconds.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using OsaSimulator.Utility;

namespace OsaSimulator.Core
{
    public class DeviceConfig
    {
        #region Private Fields

        /// <summary>
        /// These defaults stay in place when the file leaves out the matching element, because the
        /// deserializer only sets the members it finds.
        /// </summary>
        private int _scanJobCountLimit = 8;
        private int _printJobCountLimit = 16;
        private int _reserveCredCountLimit = 16;
        private int _closedJobCountLimit = 16;

        private int _jobTimeoutSeconds = 120;
        //Default 2 mins
        public static int _uiTimeoutSeconds = 120;

        #endregion

        #region Public Fields

        /// <summary>
        /// DeviceInfo is used for Device.ProbeRequest (SoapTestFramework)
        /// </summary>
        public OSARemotableTypes.DEVICE_INFO_TYPE DeviceInfo;

        [XmlElement("product-version")]
        public String Product_version = "";
        [XmlElement("operation-version")]
        public String Operation_version = "";

        [XmlElement("product-family")]
        public Int32 Product_family;

        #endregion

        #region Public Properties

        /// <summary>
        /// Scan Job maximum limit.
        /// </summary>
        public Int32 ScanJobCountLimit
        {
            get { return _scanJobCountLimit; }
            set { _scanJobCountLimit = value; }
        }

        /// <summary>
        /// Print Job maximum limit.
        /// </summary>
        public Int32 PrintJobCountLimit
        {
            get { return _printJobCountLimit; }
            set { _printJobCountLimit = value; }
        }

        /// <summary>
        /// Reserve Cred maximum limit.
        /// </summary>
        public Int32 ReserveCredCountLimit
        {
            get { return _reserveCredCountLimit; }
            set { _reserveCredCountLimit = value; }
        }

        /// <summary>
        /// Job timeout in seconds
        /// </summary>
        public Int32 JobTimeoutSeconds
        {
            get { return _jobTimeoutSeconds; }
            set { _jobTimeoutSeconds = value; }
        }

        /// <summary>
        /// UI timeout in seconds
        /// </summary>
        public Int32 UITimeoutSeconds
        {
            get { return _uiTimeoutSeconds; }
            set {
                // The UI timeout is static, so a set through any instance changes the value that
                // every instance reads.
                int secs = value;
                
                if (Int32.MaxValue >= (secs * 1000) && Int32.MinValue <= (secs * 1000)) {
                    // Stores milliseconds, so setting 120 stores 120000 and the getter then
                    // returns 120000, including after Load's deserializer sets it from the file.
                    _uiTimeoutSeconds = secs * 1000;
                }
                else {
                    _uiTimeoutSeconds = value;
                }
            }
        }

        /// <summary>
        /// Closed Job maximum limit.
        /// </summary>
        public Int32 ClosedJobCountLimit
        {
            get { return _closedJobCountLimit; }
            set { _closedJobCountLimit = value; }
        }

        #endregion

        #region Public Functions

        public static DeviceConfig Load()
        {
            DeviceConfig deviceConfig = null;
            try
            {
                XmlSerializer reader = new XmlSerializer(typeof(DeviceConfig));
                using (TextReader file = new System.IO.StreamReader(Utils.GetDataItemPath("\\Device.config")))
                {
                    deviceConfig = (DeviceConfig) reader.Deserialize(file);
                    // The address in the file is replaced by the current device's IP address and
                    // is not used as read.
                    if (deviceConfig.DeviceInfo != null)
                        deviceConfig.DeviceInfo.network_address = Core.Device.IPAddress;
                }
            }
            catch (DirectoryNotFoundException) { }//- do nothing.
            catch (FileNotFoundException) { }   //- do nothing.
            catch (IOException) { }   //- do nothing.
            catch (ArgumentNullException) { }   //- do nothing.
            catch (ArgumentException) { }   //- do nothing.
            // Returns null when the file or its directory is missing or on the other caught I/O
            // and argument errors; other exceptions, such as a deserialization failure, reach the
            // caller.
            return deviceConfig;
        }

        public static void Save(DeviceConfig config)
        {
            // Convert msec to sec. It is better to keep information in DeviceConfig saved in seconds unit 
            // for user readability 
            int sec = _uiTimeoutSeconds/1000;
            // Converts back to seconds when the quotient is positive, so 120000 becomes 120 and is
            // written as 120. The untouched default of 120 gives 0 and stays 120. The shared field
            // keeps the seconds value after Save returns.
            if (sec > 0)
            {
                _uiTimeoutSeconds /= 1000;
            }

            XmlSerializer writer = new XmlSerializer(typeof(DeviceConfig));
            
            // The path is built from the application directory and the simulator's device name,
            // not through the data-item lookup that Load uses.
            using (TextWriter tw = new StreamWriter(Utils.AppDir + @"\data\" + Device.SimulatorConfig.DeviceName + @"\Device.config")) {
                writer.Serialize(tw, config);
            }
        }

        #endregion
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances in Load.
        /// </summary>
        public DeviceConfig()
        {
        }
    }
}
