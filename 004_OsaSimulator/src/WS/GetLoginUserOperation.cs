/*
 * Answers a request for the logged-in user's details. The details come either from the device's
 * external authority service or from the extra login items on the simulated control panel.
 * Execute_Impl checks the UI session id and that one of those sources is enabled, then
 * GetLoginUserInfo picks the source. On the external authority path, UserInfofromEA fetches
 * credentials, and GetReservedParamater takes out the login, display, email and charge-code
 * entries first, recording their positions in instance fields. UpdateCustomParametersToUserInfo
 * then copies the remaining entries after them. Failures surface as OsaException SOAP faults, or
 * as null when UserInfofromEA is asked not to throw.
 */
using System;
using System.Web.Services.Protocols;
using System.Globalization;
using System.Net;
using OSARemotableTypes;
using log4net;
using System.Collections.Specialized;
using System.Xml;
using System.Reflection;
using OsaSimulator.Core;
using OsaSimulator.AppWS;
using OsaDevice = OsaSimulator.Core.Device;
#pragma warning disable 1591 // In Visual Studio, disable warnings about undocumented public members.
namespace OsaSimulator.WS
{
    internal class GetLoginUserOperation : Operation
    {
        
        private GETLOGINUSER_ARG_TYPE _LoginUserArg;
        /// <summary>
        /// Positions of the reserved entries in the credential metadata. GetReservedParamater
        /// writes them and UpdateCustomParametersToUserInfo reads them to skip those entries, so
        /// the reserved lookups must run before the custom copy. -1 means no match has been
        /// recorded on this instance.
        /// </summary>
        private int loginIndex = -1;
        private int dispIndex = -1;
        private int emailIndex = -1;
        private int chargecodeindex = -1;

        /// <summary>
        /// Keeps the request argument for Execute_Impl. It hands back the product family, product
        /// version and operation version from the device config as culture-invariant strings.
        /// </summary>
        public GetLoginUserOperation(SecurityHeaderSurrogate sec, GETLOGINUSER_ARG_TYPE arg, ref WSDL_BUILD_NUMBER_TYPE generic,out string productfamily,out string productversion, out string operationversion) : base(sec, generic)
        {
            _LoginUserArg = arg;

            productfamily = OsaDevice.Config.Product_family.ToString(CultureInfo.InvariantCulture);
            productversion = OsaDevice.Config.Product_version.ToString(CultureInfo.InvariantCulture);
            operationversion = OsaDevice.Config.Operation_version.ToString(CultureInfo.InvariantCulture);
        }

        public override object Execute_Impl()
        {

            if (log.IsInfoEnabled)
            {
                log.Info("GetLoginUserOperation::Execute_Impl() Begin ");
            }
            // A missing or empty UI session id is rejected as a client fault before any user
            // configuration is consulted.
            if (string.IsNullOrEmpty(_LoginUserArg.UISessionId))
            {
                string faultCode = Resource.ResourceManager.FormatMessage("INVALIDUISESSID", "");
                throw new OsaException(faultCode, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("UISESSIONIDREQ", ""));
            }

            // At least one user source must be enabled. With both external authority and extra
            // login information off, the request fails as a client fault.
            if (!OsaDevice.UserConfig.ExternalAuthorityEnabled && !OsaDevice.UserConfig.ExtraLoginInformationEnabled)
            {
                string faultCode = Resource.ResourceManager.FormatMessage("OPERATIONFAILED", "");
                throw new OsaException(faultCode, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("OPERATIONFAIL", ""));
            }
            USERINFO_TYPE res = GetLoginUserInfo();

            if (log.IsInfoEnabled)
            {
                log.Info("GetLoginUserOperation::Execute_Impl() End ");
            }
            return res; 
        
        }
        internal USERINFO_TYPE GetLoginUserInfo()
        {
            USERINFO_TYPE retUserInfo = new USERINFO_TYPE();

            // External authority is used only when both its enable flag and its authentication
            // flag are set; otherwise extra login items are used if enabled. If neither branch
            // applies, for example authority enabled without authentication and extra login off,
            // the empty USERINFO_TYPE created above is returned.
            if (OsaDevice.UserConfig.ExternalAuthorityEnabled && OsaDevice.UserConfig.ExternalAuthorityAuthenticationEnabled)
            {
                retUserInfo = UserInfofromEA(true);
            }
            else if (OsaDevice.UserConfig.ExtraLoginInformationEnabled)
            {
                retUserInfo = UserInfofromGetLoginUserSettings();
            }
            return retUserInfo;
        }

        private static USERINFO_TYPE UserInfofromGetLoginUserSettings()
        {
            // On OSA 2.0 models this source is refused with a not-supported client fault.
            if (OsaDevice.OSA20Model())
            {
                throw new OsaException(Resource.ResourceManager.FormatMessage("OPERATIONNOTSUPPORT", ""),
                        SoapException.ClientFaultCode, "");
            }
            // Copies the control panel's extra login items into a new collection. The removals
            // below act on this copy while the loop reads the original, so the loop indices stay
            // valid.
            NameValueCollection metaData = new NameValueCollection();
            metaData.Add(OsaDevice.ControlPanel.ExtraLoginItems);

            //remove the items which the config window left over in the dictionary with empty value
            for (int i = 0; i <= OsaDevice.ControlPanel.ExtraLoginItems.Count - 1; i++)
            {
                string strKey = OsaDevice.ControlPanel.ExtraLoginItems.Keys[i];
                string strValue = OsaDevice.ControlPanel.ExtraLoginItems[strKey];
                // Keys whose value is null or empty are dropped; for example, items site=A and
                // dept="" leave only site.
                if (string.IsNullOrEmpty(strValue))
                {
                    metaData.Remove(strKey);
                }
            }

            //fill wsa parameter
            USERINFO_TYPE userInfo = new USERINFO_TYPE();
            int iKey = 0;
            int iCol = 0;
            // One property is made per remaining key, in collection order. Key and value are read
            // at the same index, so each pair stays aligned.
            userInfo.metadata = new PROPERTY_TYPE[metaData.Count];
            for (int i = 0; i <= userInfo.metadata.Length - 1; i++)
            {
                userInfo.metadata[i] = new PROPERTY_TYPE();
                userInfo.metadata[i].sysname = metaData.Keys[iKey++];
                userInfo.metadata[i].Value = metaData[iCol++];
            }

            return userInfo;
        }

        /// <summary>
        /// Asks the external authority for the user's credentials and maps the reserved and custom
        /// properties into USERINFO_TYPE. SOAP and network failures are logged, and give a server
        /// fault when throwExcpetion is set, or null otherwise.
        /// </summary>
        public USERINFO_TYPE UserInfofromEA(bool throwExcpetion)
        {

         if (log.IsInfoEnabled)
            {
                log.Info("GetLoginUserOperation::UserInfofromEA() Begin ");
            }
            CREDENTIALS_TYPE userCredentialResult;
            GETUSERINFO_ARG_TYPE arg = new GETUSERINFO_ARG_TYPE();
            arg.userinfo = new CREDENTIALS_TYPE();
            // The request carries the current UI session's account id and metadata holding a
            // single password element with a fixed value.
            arg.userinfo.accountid = OsaDevice.UiSession.AccountId;
            arg.userinfo.metadata = new OPAQUE_DATA_TYPE();
            XmlDocument xmlDoc = new XmlDocument();
            #region Generate password XML
            XmlElement xePassword = xmlDoc.CreateElement("password");

            xePassword.InnerText = "1";
            arg.userinfo.metadata.Any = new XmlElement[] { xePassword };
            #endregion
            arg.deviceinfo = OsaDevice.GetDeviceInfo();
          
            try
            {
                MFPCoreWS ws=OsaDevice.CreateMfpCoreWS();
                ws.Timeout=60000;
                string wsdlVer = OsaDevice.WsdlVersion;
                string productfamily = OsaDevice.Config.Product_family.ToString(CultureInfo.InvariantCulture);
                string productversion = OsaDevice.Config.Product_version.ToString(CultureInfo.InvariantCulture);
                string operationversion = OsaDevice.Config.Operation_version.ToString(CultureInfo.InvariantCulture);
                // Only non-OSA 2.0 models call the external authority's GetUserInfo. OSA 2.0
                // models reuse the request credentials, whose only metadata element is the
                // password without a sys-name, so no login-name entry is found for them.
                if (!OsaDevice.OSA20Model())
                {
                    userCredentialResult = ws.GetUserInfo(arg, ref wsdlVer, productfamily, productversion, operationversion);
                }
                else
                {
                    userCredentialResult = arg.userinfo;
                }
                // The fetched credentials are stored on the external authority session before any
                // validation, so they are kept even when the checks below fail.
                OsaDevice.EaSession.UserCredentials = userCredentialResult;

                int reservedCount = 0;
                USERINFO_TYPE retUserInfo = null;

                if (null != userCredentialResult && null != userCredentialResult.metadata)
                {
                    bool LoginNameExisted = false;

                    if (null != userCredentialResult.metadata && null != userCredentialResult.metadata.Any)
                    {
                        // Scans for a login-name entry with non-empty text, and the first such
                        // entry ends the scan. Entries without a sys-name attribute compare as
                        // empty and never match.
                        for (int i = 0; i < userCredentialResult.metadata.Any.Length; i++)
                        {
                            string strValue = string.Empty;

                            if (null != userCredentialResult.metadata.Any[i].GetAttributeNode("sys-name"))
                            {
                                strValue = userCredentialResult.metadata.Any[i].GetAttributeNode("sys-name").Value;
                            }

                            if ("login-name" == strValue
                                && !string.IsNullOrEmpty(userCredentialResult.metadata.Any[i].InnerText))
                            {
                                LoginNameExisted = true;
                                break;
                            }
                        }
                    }

                    // Without a usable login name, the non-throwing caller gets null and any other
                    // caller gets a server fault.
                    if (!LoginNameExisted)
                    {
                        if (!throwExcpetion)
                        {
                            return null;
                        }
                        string faultCode = Resource.ResourceManager.FormatMessage("OPERATIONFAIL", "");
                        throw new OsaException(faultCode, SoapException.ServerFaultCode, Resource.ResourceManager.FormatMessage("OPERATIONFAILED", ""));
                    }
                    retUserInfo = new USERINFO_TYPE();
                    // The result holds at most 13 slots: up to four reserved entries plus at most
                    // ten custom ones (nine with charge codes). With fewer metadata entries the
                    // size equals the entry count.
                    if (userCredentialResult.metadata.Any.Length > 13)
                    {
                        retUserInfo.metadata = new PROPERTY_TYPE[13];
                    }
                    else
                    {
                        retUserInfo.metadata = new PROPERTY_TYPE[userCredentialResult.metadata.Any.Length];
                    }
                    //check and add login name
                    PROPERTY_TYPE propLoginName = GetReservedParamater(userCredentialResult.metadata, "login-name");
                    if (null != propLoginName)
                    {
                        retUserInfo.metadata[reservedCount++] = propLoginName;
                    }
                    //check and add display name
                    PROPERTY_TYPE propDisplayName = GetReservedParamater(userCredentialResult.metadata, "display-name");
                    if (null != propDisplayName)
                    {
                        retUserInfo.metadata[reservedCount++] = propDisplayName;
                    }
                    //check and add email address
                    PROPERTY_TYPE propEmailAddress = GetReservedParamater(userCredentialResult.metadata, "email-address");
                    if (null != propEmailAddress)
                    {
                        retUserInfo.metadata[reservedCount++] = propEmailAddress;
                    }
                   
                    // class-code counts as reserved only with charge code support on. Otherwise
                    // this call leaves chargecodeindex unset, so a class-code entry can be copied
                    // as a custom parameter.
                    if (OsaDevice.UserConfig.ChargeCodeSupport)
                    {
                        //check and add charge code
                        PROPERTY_TYPE propChargeCode = GetReservedParamater(userCredentialResult.metadata, "class-code");
                        if (null != propChargeCode)
                        {
                            retUserInfo.metadata[reservedCount++] = propChargeCode;
                        }
                    }
                }
                // retUserInfo is still null only when the fetched credentials or their metadata
                // are missing.
                if (null == retUserInfo)
                {
                    //no user info return faulted
                    string faultCode = Resource.ResourceManager.FormatMessage("GETUSERINFOFAILED", "");
                    throw new OsaException(faultCode, SoapException.ServerFaultCode, Resource.ResourceManager.FormatMessage("GETUSERINFOFAILED", ""));
                }
                else if (OsaDevice.OSA32Model() || OsaDevice.OSA35Model() || OsaDevice.OSA40Model())
                {
                    // Devices supporting OSA 3.2 and later also return the custom parameters of the user info, up to the supported limit.
                    UpdateCustomParametersToUserInfo(retUserInfo.metadata, userCredentialResult.metadata, reservedCount);
                }
                // Slots left unfilled (no custom parameters, or entries without a sys-name) are dropped.
                retUserInfo.metadata = Array.FindAll(retUserInfo.metadata, p => null != p);

                if (log.IsInfoEnabled)
                {
                    log.Info("GetLoginUserOperation::UserInfofromEA() End ");
                }
                return retUserInfo;
            }
            catch (SoapException soapEx)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(soapEx.Message, soapEx);
                }
                if (throwExcpetion)
                {
                    string faultCode = Resource.ResourceManager.FormatMessage("GETUSERINFOFAILED", "");
                    throw new OsaException(faultCode, SoapException.ServerFaultCode, Resource.ResourceManager.FormatMessage("GETUSERINFOFAILED", ""));
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetLoginUserOperation::UserInfofromEA() End ");
                }
                return null;
            }
            catch (WebException webEx)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(webEx.Message, webEx);
                }
                if (throwExcpetion)
                {
                    string faultCode = Resource.ResourceManager.FormatMessage("GETUSERINFOFAILED", "");
                    throw new OsaException(faultCode, SoapException.ServerFaultCode, Resource.ResourceManager.FormatMessage("GETUSERINFOFAILED", ""));
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("GetLoginUserOperation::UserInfofromEA() End ");
                }
                return null;
            }
        }

        /// <summary>
        /// Copies metadata entries that are not reserved into props, starting at index, until the
        /// per-device custom limit is reached. Entries without a sys-name attribute are skipped.
        /// </summary>
        private void UpdateCustomParametersToUserInfo(PROPERTY_TYPE[] props, OPAQUE_DATA_TYPE metadata, int index)
        {
            // firstCustomIndex marks where custom entries begin, so the limit below counts only
            // custom entries and not the reserved ones already in props.
            int firstCustomIndex = index;
            for (int i = 0; i < metadata.Any.Length; i++)
            {
                // Positions recorded by GetReservedParamater are skipped so reserved entries are
                // not copied twice.
                if (i != loginIndex && i != dispIndex && i != emailIndex && i != chargecodeindex) // Exclude the reserved paramaters.
                {
                    XmlAttribute objAttributeNode = metadata.Any[i].GetAttributeNode("sys-name");
                    if (null == objAttributeNode)
                        continue;
                    PROPERTY_TYPE propcustomParams = new PROPERTY_TYPE();
                    propcustomParams.sysname = objAttributeNode.Value;
                    propcustomParams.Value = metadata.Any[i].InnerText;
                    props[index++] = propcustomParams;
                    // The limit is ten custom entries, or nine with charge codes. For example,
                    // with 3 reserved entries and charge codes off, copying stops once props[3] to
                    // props[12] are filled.
                    int param_count = 10; // No. of custom params supported.
                    if (OsaDevice.UserConfig.ChargeCodeSupport)
                        param_count = 9;
                    else
                        param_count = 10; // for custom changecode is not user configurable
                    if ((index - firstCustomIndex) >= param_count) // Return only to max limit.
                        return;
                }
            }
        }

        /// <summary>
        /// Returns the last metadata entry whose sys-name equals propName, or null if there is
        /// none. A later duplicate overwrites both the value and the recorded position.
        /// </summary>
        private PROPERTY_TYPE GetReservedParamater(OPAQUE_DATA_TYPE metadata, string propName)
        {
            PROPERTY_TYPE retVal = null;
            for (int i = 0; i < metadata.Any.Length; i++)
            {
                XmlAttribute objAttributeNode = metadata.Any[i].GetAttributeNode("sys-name");
                if (null != objAttributeNode && propName == objAttributeNode.Value)
                {
                    if (null == retVal)
                    {
                        retVal = new PROPERTY_TYPE();
                    }
                    retVal.sysname = objAttributeNode.Value;
                    retVal.Value = metadata.Any[i].InnerText;

                    // Records where the match sits so the custom copy can skip it; any other name
                    // records nothing.
                    switch (objAttributeNode.Value)
                    {
                        case "login-name":
                            loginIndex = i;
                            break;
                        case "display-name":
                            dispIndex = i;
                            break;
                        case "email-address":
                            emailIndex = i;
                            break;
                       
                        case "class-code":
                            chargecodeindex = i;
                            break;

                    }
                }
            }
            return retVal;
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
#pragma warning disable 1591 // In Visual Studio, disable warnings about undocumented public members.
