/*
 * Builds the device-settings reply of the simulated device from XML data files. The constructor
 * fills the out parameters. Device settings are always read from DeviceSettings.xml. Configuration
 * is read only for build numbers Item10022 to Item10024 on OSA32, OSA35 and OSA40 models. Screen
 * info is read only for Item10023 and Item10024 on OSA35 and OSA40 models; otherwise those outputs
 * stay null. Each Fill method logs the file and deserialization exceptions it catches instead of
 * rethrowing them, so a missing or malformed file leaves that part of the reply null rather than
 * raising a fault. Execute_Impl returns the device info object on its own, apart from what the
 * constructor filled, and faults on OSA20 models.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using OSARemotableTypes;
using OsaSimulator.Utility;
using OsaSimulator.Core;
using log4net;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Globalization;

namespace OsaSimulator.WS
{
    /// <summary>
    /// This class contains the logic for the operation GetDeviceSettingsOperation
    /// </summary>
    public class GetDeviceSettingsOperation : Operation
    {
        /// <summary>
        /// All three outputs are computed here, when the operation is built, not in Execute_Impl;
        /// the caller gets them through the out parameters whatever Execute_Impl later returns.
        /// </summary>
        public GetDeviceSettingsOperation(SecurityHeaderSurrogate sec, ref WSDL_BUILD_NUMBER_TYPE generic, out DEVICE_SETTING_TYPE devicesetting, out CONFIGURATION_TYPE configuration, out SCREEN_INFO_TYPE[] screens) : base(sec, generic)
        {
            // Settings are filled first and unconditionally; configuration and screens start as
            // null so that the caller receives null whenever the build-number and model checks
            // below do not both match.
            devicesetting = FillDeviceSettings();
            configuration=null;
            screens=null;
            // Configuration needs both a listed build number and a listed model. For example,
            // build Item10022 on an OSA35 model gets a configuration but no screens, because the
            // screen check below accepts only Item10023 and Item10024.
            if(WSDL_BUILD_NUMBER_TYPE.Item10022==generic||WSDL_BUILD_NUMBER_TYPE.Item10023==generic||WSDL_BUILD_NUMBER_TYPE.Item10024==generic)
            {
                if(Device.OSA32Model()||Device.OSA35Model()||Device.OSA40Model())
                {
                    configuration=FillConfiguration();
                }
            }
            // This check is narrower on both axes than the one above: OSA32 models and build
            // Item10022 are excluded. So any request that gets screens also gets a configuration.
            if(WSDL_BUILD_NUMBER_TYPE.Item10023==generic||WSDL_BUILD_NUMBER_TYPE.Item10024==generic)
            {
                if(Device.OSA35Model()||Device.OSA40Model())
                {
                    screens=FillScreenInfo();
                }
            }

            return;
        }

        /// <summary>
        /// Returns Device.DeviceInfo, not the settings filled in the constructor. OSA20 models are
        /// refused with a client fault whose message comes from the DEVICESETTINGSNOTSUPPORTED
        /// resource, formatted with one empty argument.
        /// </summary>
        public override object Execute_Impl()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("GetDeviceSettingsOperation::Execute_Impl() Begin");
            }
            DEVICE_INFO_TYPE deviceinfo;
            if (!Device.OSA20Model())
            {
                deviceinfo = Device.DeviceInfo;
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::Execute_Impl() End");
                }
                return deviceinfo;
            }
            else
            {
                throw new OsaException(Resource.ResourceManager.FormatMessage("DEVICESETTINGSNOTSUPPORTED", new object[] { "" }),
                       SoapException.ClientFaultCode, "");
            }
        }

        /// <summary>
        /// Fills the device settings.
        /// </summary>
        /// <returns></returns>
        private static DEVICE_SETTING_TYPE  FillDeviceSettings()
        {
            // Begin and End are both logged on success and on every caught failure, so the log
            // always shows this method finishing even when the result is null.
            if (log.IsInfoEnabled)
            {
                log.Info("GetDeviceSettingsOperation::FillDeviceSettings() Begin");
            }
            XmlSerializer xmlSerializerObj = null;
            TextReader textReaderObj = null;
            // A relative name with a leading backslash; Utils.GetDataItemPath turns it into the
            // full path that the reader opens.
            string datafilefromdirectory = "\\DeviceSettings.xml";
            DEVICE_SETTING_TYPE devicesettingObj = null;
            try
            {
                xmlSerializerObj = new XmlSerializer(typeof(DEVICE_SETTING_TYPE));
                // The using block disposes the reader even if Deserialize throws, so a failed read
                // does not leave the file open.
                using (textReaderObj = new StreamReader(Utils.GetDataItemPath(datafilefromdirectory)))
                {
                    devicesettingObj = (DEVICE_SETTING_TYPE)xmlSerializerObj.Deserialize(textReaderObj);
                    textReaderObj.Close();
                }
            }
            catch (InvalidOperationException ioex)
            {
                //Exception to be caught, while reading the file.
                // Deserialization can happen.
                if (log.IsErrorEnabled)
                {
                    // XmlSerializer raises InvalidOperationException when the XML is malformed or
                    // does not match DEVICE_SETTING_TYPE; devicesettingObj then stays null.
                    log.Error(ioex.Message, ioex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillDeviceSettings()-Exception occured-End ");
                }
            }
            catch (DirectoryNotFoundException dnfex)
            {
                //Exception to be caught, while reading the file.
                // Deserialization can happen. File Exists but Directory not found.
                if (log.IsErrorEnabled)
                {
                    // DirectoryNotFoundException derives from IOException, so its clause has to
                    // come before the IOException clause below, or the compiler rejects the order.
                    log.Error(dnfex.Message, dnfex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillDeviceSettings()-Exception occured-End ");
                }
            }
            catch (ArgumentNullException argnull)
            {
                //Exception to be caught, when the file name has indirectly 
                //been set to null.
                if (log.IsErrorEnabled)
                {
                    // ArgumentNullException derives from ArgumentException, so this clause must
                    // come before the ArgumentException clause that follows.
                    log.Error(argnull.Message, argnull);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillDeviceSettings()-Exception occured-End ");
                }
            }
            catch (ArgumentException argemp)
            {
                //Exception to be caught, when the file name is empty
                if (log.IsErrorEnabled)
                {
                    // Any other argument error from building the path or opening the reader ends
                    // up here, for example an empty path.
                    log.Error(argemp.Message, argemp);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillDeviceSettings()-Exception occured-End ");
                }
            }
            catch (FileNotFoundException fnfex)
            {
                //Exception to be caught, if the file requested is not
                // found
                if (log.IsErrorEnabled)
                {
                    // Like DirectoryNotFoundException, FileNotFoundException is an IOException and
                    // must therefore be caught before the general IOException clause.
                    log.Error(fnfex.Message, fnfex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillDeviceSettings()-Exception occured-End ");
                }
            }
            catch (IOException ioex)
            {
                //Exception to be caught, incase some IO Error happens
                if (log.IsErrorEnabled)
                {
                    // Remaining I/O errors, such as a locked file, are logged here; as with every
                    // clause above, execution continues to the final log entry and the return
                    // statement.
                    log.Error(ioex.Message, ioex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillDeviceSettings()-Exception occured-End ");
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("GetDeviceSettingsOperation::FillDeviceSettings() End");
            }
            // Null whenever one of the caught exceptions occurred; the constructor passes that
            // null on unchanged.
            return devicesettingObj;
        }

        /// <summary>
        /// Does the same as FillDeviceSettings, but reads ConfigSettings.xml into
        /// CONFIGURATION_TYPE; the catch order and the null-on-failure result are also the same.
        /// </summary>
        private static CONFIGURATION_TYPE FillConfiguration()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("GetDeviceSettingsOperation::FillConfiguration() Begin");
            }
            XmlSerializer xmlSerializerObj = null;
            TextReader textReaderObj = null;
            string datafilefromdirectory = "\\ConfigSettings.xml";
            CONFIGURATION_TYPE configurationObj = null;
            try
            {
                // The serializer is built for the root type to read; a file whose root element
                // does not match makes Deserialize throw InvalidOperationException, which is
                // caught below.
                xmlSerializerObj = new XmlSerializer(typeof(CONFIGURATION_TYPE));
                using (textReaderObj = new StreamReader(Utils.GetDataItemPath(datafilefromdirectory)))
                {
                    configurationObj = (CONFIGURATION_TYPE)xmlSerializerObj.Deserialize(textReaderObj);
                    textReaderObj.Close();
                }
            }
            catch (InvalidOperationException ioex)
            {
                //Exception to be caught, while reading the file.
                // Deserialization can happen.
                if (log.IsErrorEnabled)
                {
                    log.Error(ioex.Message, ioex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillConfiguration()-Exception occured-End ");
                }
            }
            catch (DirectoryNotFoundException dnfex)
            {
                //Exception to be caught, while reading the file.
                // Deserialization can happen. File Exists but Directory not found.
                if (log.IsErrorEnabled)
                {
                    log.Error(dnfex.Message, dnfex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillConfiguration()-Exception occured-End ");
                }
            }
            catch (ArgumentNullException argnull)
            {
                //Exception to be caught, when the file name has indirectly 
                //been set to null.
                if (log.IsErrorEnabled)
                {
                    log.Error(argnull.Message, argnull);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillConfiguration()-Exception occured-End ");
                }
            }
            catch (ArgumentException argemp)
            {
                //Exception to be caught, when the file name is empty
                if (log.IsErrorEnabled)
                {
                    log.Error(argemp.Message, argemp);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillConfiguration()-Exception occured-End ");
                }
            }
            catch (FileNotFoundException fnfex)
            {
                //Exception to be caught, if the file requested is not
                // found
                if (log.IsErrorEnabled)
                {
                    log.Error(fnfex.Message, fnfex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillConfiguration()-Exception occured-End ");
                }
            }
            catch (IOException ioex)
            {
                //Exception to be caught, incase some IO Error happens
                if (log.IsErrorEnabled)
                {
                    log.Error(ioex.Message, ioex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillConfiguration()-Exception occured-End ");
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("GetDeviceSettingsOperation::FillConfiguration() End");
            }
            // Null if reading failed; the constructor only calls this method after its
            // build-number and model checks have passed.
            return configurationObj;
        }

        /// <summary>
        /// Returns the screens listed in ScreenInfo.xml followed by one generated entry for each
        /// registered application. The result stays null if reading fails or if deserialization
        /// yields null.
        /// </summary>
        private static SCREEN_INFO_TYPE[] FillScreenInfo()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("GetDeviceSettingsOperation::FillScreenInfo() Begin");
            }
            XmlSerializer xmlSerializerObj = null;
            TextReader textReaderObj = null;
            string datafilefromdirectory = "\\ScreenInfo.xml";
            SCREEN_INFO_TYPE[] screensObj = null;
            try
            {
                //Copying the data from the file into this array so that accessors can take
                //advantage of it.
                SCREEN_INFO_TYPE[] screentmpObj = null;
                // The serializer targets an array type, so the file's root element holds the list
                // of screen entries.
                xmlSerializerObj = new XmlSerializer(typeof(SCREEN_INFO_TYPE[]));
                using (textReaderObj = new StreamReader(Utils.GetDataItemPath(datafilefromdirectory)))
                {
                    screentmpObj = (SCREEN_INFO_TYPE[])xmlSerializerObj.Deserialize(textReaderObj);
                    textReaderObj.Close();
                }

                // With a null deserialized array nothing is built and screensObj stays null.
                if (screentmpObj != null)
                {
                    // Total no. of configured Apps
                    int configuredAppCount = screentmpObj.GetLength(0);

                    // Total no. of registered Apps
                    int registeredAppCount = Device.UserConfig.RegisteredOsaApps.Count;

                    // Example: 3 screens in the file and 2 registered apps give a length of 5.
                    // Slots 0 to 2 come from the file and slots 3 to 4 are generated below.
                    int screenslength = configuredAppCount + registeredAppCount;

                    screensObj = new SCREEN_INFO_TYPE[screenslength];

                    int i;
                    // Copy the configured App Screen Info
                    for (i = 0; i < configuredAppCount; i++)
                    {
                        // The newly created object is immediately replaced by the reference from
                        // screentmpObj, so the result holds the deserialized objects themselves.
                        screensObj[i] = new SCREEN_INFO_TYPE();
                        screensObj[i] = screentmpObj[i];
                    }

                    // Copy the registered App Screen Info
                    i = 0;

                    // Addresses are collected first so that the generation loop below can index
                    // them from 0 while j starts at configuredAppCount.
                    string[] appaddress = new string[registeredAppCount];

                    for (int j = 0; j < registeredAppCount; j++)
                    {
                        // Each registered entry's string form is split on '|' and the second field
                        // is taken as the address. An entry without a '|' makes the index [1]
                        // throw IndexOutOfRangeException, which none of the catch clauses here
                        // handle.
                        string[] appdatasetting = Device.UserConfig.RegisteredOsaApps[j].ToString().Split('|');

                        // Fetch the Application Address
                        appaddress[j] = appdatasetting[1];
                    }

                    // i restarts at 0 to walk appaddress while j walks the generated slots.
                    // Example with 3 configured screens: j=3 gets appaddress[0] and submode
                    // OSA_APPLICATION_1, and j=4 gets appaddress[1] and OSA_APPLICATION_2.
                    for (int j = configuredAppCount; j < screenslength; j++)
                    {
                        screensObj[j] = new SCREEN_INFO_TYPE();
                        screensObj[j].mainmode = "SHARP_OSA";
                        screensObj[j].appaddress = appaddress[i];

                        // Increment the value and store in submode like "OSA_APPLICATION_1"
                        i++;

                        // i is incremented before this line, so the numbering starts at 1. The
                        // invariant culture keeps the number's text independent of the thread's
                        // culture.
                        screensObj[j].submode = "OSA_APPLICATION_" + i.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (InvalidOperationException ioex)
            {
                //Exception to be caught, while reading the file.
                // Deserialization can happen.
                if (log.IsErrorEnabled)
                {
                    log.Error(ioex.Message, ioex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillScreenInfo()-Exception occured-End ");
                }
            }
            catch (DirectoryNotFoundException dnfex)
            {
                //Exception to be caught, while reading the file.
                // Deserialization can happen. File Exists but Directory not found.
                if (log.IsErrorEnabled)
                {
                    log.Error(dnfex.Message, dnfex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillScreenInfo()-Exception occured-End ");
                }
            }
            catch (ArgumentNullException argnull)
            {
                //Exception to be caught, when the file name has indirectly 
                //been set to null.
                if (log.IsErrorEnabled)
                {
                    log.Error(argnull.Message, argnull);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillScreenInfo()-Exception occured-End ");
                }
            }
            catch (ArgumentException argemp)
            {
                //Exception to be caught, when the file name is empty
                if (log.IsErrorEnabled)
                {
                    log.Error(argemp.Message, argemp);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillScreenInfo()-Exception occured-End ");
                }
            }
            catch (FileNotFoundException fnfex)
            {
                //Exception to be caught, if the file requested is not
                // found
                if (log.IsErrorEnabled)
                {
                    log.Error(fnfex.Message, fnfex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillScreenInfo()-Exception occured-End ");
                }
            }
            catch (IOException ioex)
            {
                //Exception to be caught, incase some IO Error happens
                if (log.IsErrorEnabled)
                {
                    log.Error(ioex.Message, ioex);
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetDeviceSettingsOperation::FillScreenInfo()-Exception occured-End ");
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("GetDeviceSettingsOperation::FillScreenInfo() End");
            }
            return screensObj;
        }

        /// <summary>
        /// A static logger named after the declaring type; it is shared by all instances and by the
        /// static Fill methods.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

}
