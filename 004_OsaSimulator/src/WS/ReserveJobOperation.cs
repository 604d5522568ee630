/*
 * Reserves a print job slot on the simulated device and hands the caller generated credentials for
 * it. Execute_Impl validates the UI session first. It then requires, in order, a supported device
 * name, a PRINT job type and room in the reserve queue. Finally it builds a random number, records
 * an account whose id and password derive from it in the device's reserve credentials list, and
 * returns the tag and password.
 */
using System;
using System.Web.Services.Protocols;
using System.Security.Cryptography;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml;
using OSARemotableTypes;
using log4net;
using System.Globalization;
using OsaSimulator.Core;
using OsaDevice = OsaSimulator.Core.Device;

#pragma warning disable 1591 // In Visual Studio, disable warnings about undocumented public members.

namespace OsaSimulator.WS
{
    class ReserveJobOperation : Operation
    {
        private E_MFP_JOB_TYPE _emfpjobtype;
        private string _UISessionId;
        public ReserveJobOperation(SecurityHeaderSurrogate sec, E_MFP_JOB_TYPE jobtype, string UISessionId, ref WSDL_BUILD_NUMBER_TYPE generic)
            : base(sec, generic)
        {
            this._sec = sec;
            this._emfpjobtype = jobtype;
            this._UISessionId = UISessionId;
            this._generic = generic;
        }
        public override object Execute_Impl()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("ReserveJobOperation::Execute_Impl()  Begin");
            }

            ValidateUISessionId(this._UISessionId);

            // Only the listed MX 30, MX-M 32 and MX 35 series device names may reserve jobs. Names
            // are compared exactly, case included.
            string deviceName = OsaDevice.SimulatorConfig.DeviceName;
            if ("Half-VGA MX 30 Series" != deviceName
                && "Wide-VGA MX 30 Series" != deviceName
                && "Wide-VGA MX-M 32 Series" != deviceName
                && "Half-VGA MX-M 32 Series" != deviceName
                && "MX 30 Series" != deviceName
                && "MX 35 Series" != deviceName
                && "Wide-VGA MX 35 Series" != deviceName
                && "Half-VGA MX 35 Series" != deviceName)
            {
                throw new OsaException(Resource.ResourceManager.FormatMessage("ACTIONNOTSUPPORTED", ""), SoapException.ClientFaultCode, "");
            }
            if (E_MFP_JOB_TYPE.PRINT != this._emfpjobtype)
            {
                throw new OsaException(Resource.ResourceManager.FormatMessage("OPERATIONNOTSUPPORT", ""), SoapException.ClientFaultCode, "");
            }
            // The queue is full once its count reaches the configured limit. For example, with a
            // limit of 5 the fifth reservation succeeds and the sixth gets QUEUEFULL.
            if (OsaDevice.ReserveJobCredentials.Count >= OsaDevice.Config.ReserveCredCountLimit)
            {
                throw new OsaException(Resource.ResourceManager.FormatMessage("QUEUEFULL", ""), SoapException.ClientFaultCode, "");
            }
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // Four random bytes form an int whose sign bit is then cleared, giving 0 to
            // int.MaxValue. For example, bytes reading as -5 become 2147483643.
            int result = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
            string tag = "Reserve" + result.ToString(CultureInfo.InvariantCulture);
            string password = "password" + result.ToString(CultureInfo.InvariantCulture);
            CREDENTIALS_TYPE account = new CREDENTIALS_TYPE();
            // The stored account id equals the returned tag, and its password element equals the
            // returned password, so both sides share one generated number.
            account.accountid = "Reserve" + result.ToString(CultureInfo.InvariantCulture);
            account.metadata = new OPAQUE_DATA_TYPE();

            #region password Xml
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xePassword = xmlDoc.CreateElement("password");
            xePassword.InnerText = password;
            account.metadata.Any = new XmlElement[] { xePassword };
            #endregion

            OsaDevice.ReserveJobCredentials.Add(account);

            CredentialTypeSurrogate ct = new CredentialTypeSurrogate(tag, password);
            if (log.IsInfoEnabled)
            {
                log.Info("ReserveJobOperation::Execute_Impl()  End");
            }
            return ct;

        }
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
#pragma warning disable 1591 // In Visual Studio, disable warnings about undocumented public members.
