/*
 * Applies device context settings sent by a client to the simulated device and returns the device
 * info. Execute_Impl allows this only on OSA 3.2, 3.5 and 4.0 models. It validates the UI session
 * unless the control panel is running an eOSA job. It then walks the property list, updating
 * auto-clear, IC card support, the credentials notify URL and status notification on the shared
 * device objects.
 */
using System;
using System.Web.Services.Protocols;
using log4net;
using OSARemotableTypes;
using System.Reflection;
using OsaSimulator.Core;
using OsaDevice = OsaSimulator.Core.Device;

namespace OsaSimulator.WS
{
    public class SetDeviceContextOperation : Operation
    {
        private string _UISessionId;
        private PROPERTY_TYPE[] _property;

        public SetDeviceContextOperation(SecurityHeaderSurrogate sec, string UISessionId, PROPERTY_TYPE[] property, ref WSDL_BUILD_NUMBER_TYPE generic)
            : base(sec, generic)
        {
            _UISessionId = UISessionId;
            _property = property;
        }

        public override object Execute_Impl()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("SetDeviceContextOperation::Execute_Impl() Begin");
            }
            DEVICE_INFO_TYPE deviceInfo = null;
            if (!OsaDevice.OSA32Model() && !OsaDevice.OSA35Model() && !OsaDevice.OSA40Model())
            {
                throw new OsaException(Resource.ResourceManager.FormatMessage("SETDEVICECONTEXTNOTSUPPORTED", ""), SoapException.ClientFaultCode, string.Empty);
            }
            // The device info is read before the properties are applied, and the value read here
            // is what gets returned.
            deviceInfo = OsaDevice.DeviceInfo;

            if (!OsaDevice.ControlPanel.IsEOsaJob)
            {
                ValidateUISessionId(this._UISessionId);
            }

            // Unknown sysnames are ignored, and so is cardType. The first four names are matched
            // case-sensitively and the last two ignoring case.
            for (int i = 0; i < _property.Length; i++)
            {
                if (_property[i].sysname.Equals("enableAutoClear", System.StringComparison.InvariantCulture))
                {
                    // Only the exact spellings true, TRUE, false and FALSE change auto-clear. Any
                    // other value, such as True, leaves it unchanged.
                    if (_property[i].Value.Equals("true", System.StringComparison.InvariantCulture) || _property[i].Value.Equals("TRUE", System.StringComparison.InvariantCulture))
                    {
                        OsaDevice.UiSession.AutoClear = true;
                    }
                    else if (_property[i].Value.Equals("false", System.StringComparison.InvariantCulture) || _property[i].Value.Equals("FALSE", System.StringComparison.InvariantCulture))
                    {
                        OsaDevice.UiSession.AutoClear = false;
                    }
                }
                else if (_property[i].sysname.Equals("enableCard", System.StringComparison.InvariantCulture))
                {
                    // Card support is on only for the exact value true. Every other value,
                    // including TRUE, turns it off.
                    if ("true" == _property[i].Value)
                    {
                        OsaDevice.ControlPanel.ACMIcCardSupport = true;
                    }
                    else
                    {
                        OsaDevice.ControlPanel.ACMIcCardSupport = false;
                    }
                }
                else if (_property[i].sysname.Equals("cardType", System.StringComparison.InvariantCulture))
                {
                    //card type is ignored
                }
                else if (_property[i].sysname.Equals("notifyUserCredentials", System.StringComparison.InvariantCulture))
                {
                    // The value is stored as given, with no format check.
                    OsaDevice.ControlPanel.ACMSampleWsURL = _property[i].Value;
                }
                else if (_property[i].sysname.Equals("enableNotifyStatus", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // Follows the same rule as enableCard: only the exact value true enables
                    // status notification.
                    if ("true" == _property[i].Value)
                    {
                        OsaDevice.EnableNotifyStatus = true;
                    }
                    else
                    {
                        OsaDevice.EnableNotifyStatus = false;
                    }
                }
                else if (_property[i].sysname.Equals("notifyDeviceStatus", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // Stored as given. As with every setting in this loop, a later entry with the
                    // same sysname overwrites an earlier one.
                    OsaDevice.NotifyDeviceStatus = _property[i].Value;
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("SetDeviceContextOperation::Execute_Impl() End");
            }
            return deviceInfo; 

        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
#pragma warning disable 1591 // In Visual Studio, disable warnings about undocumented public members.
