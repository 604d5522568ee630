/*
 * Decides whether a show-screen request should be ignored and, if not, switches the simulated
 * control panel to the requested screen. When EACredentialsAreValid is false, Execute_Impl only
 * validates the UI session id. When it is true, the request is filtered first: against the current
 * page and the registered OSA apps, against the login state, and against critical main modes. The
 * requested item then picks the path. A predefined screen enum shows the login or OSA menu screen
 * through UIProxy; a SCREEN_INFO_TYPE shows a native screen on supported builds and models; a
 * string is shown as a '$'-prefixed address. Shared Device flags are read and set along the way,
 * and a logoff notification may be queued at the end.
 */
using System;
using System.Reflection;
using log4net;
using OsaSimulator.Core;
using OsaSimulator.UI;
using static OsaSimulator.Resource;
using OSARemotableTypes;
using System.Globalization;
using OsaSimulator.Events;
using System.Threading;
using System.Web.Services.Protocols;

namespace OsaSimulator.WS
{
	/// <summary>
	/// ShowScreenOperation
	/// </summary>
	public class ShowScreenOperation : Operation
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
      
        private string _UISessionId;
        /// <summary>
        /// Holds one of three kinds of item: an E_MFP_SHOWSCREEN_TYPE value, a SCREEN_INFO_TYPE or
        /// a string address. Execute_Impl branches on which one it is.
        /// </summary>
        private SHOWSCREEN_TYPE _screenaddr;
        public ShowScreenOperation(SecurityHeaderSurrogate sec, string UISessionId, SHOWSCREEN_TYPE screenaddr, WSDL_BUILD_NUMBER_TYPE generic) 
            : base(sec, generic)
        {
            _UISessionId = UISessionId;
            _screenaddr = screenaddr;
            _generic = generic;
        }

        /// <summary>
        /// Returns null on every successful path. The effect is the change to the simulated device
        /// and UI, and rejected requests surface as an OsaException.
        /// </summary>
        public override object Execute_Impl()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("ShowScreenOperation::Execute_Impl() Begin");
            }
            // Set only by the string-address branch, where it stops the logoff notification from
            // being queued at the end.
            bool checkForLogOff = false;   
            if (_sec.DataType != null)
            {
               
                string Message = ResourceManager.FormatMessage("APPCREDMISSING", "");
                throw new OsaException(Message, SoapException.ClientFaultCode, 
                    ResourceManager.FormatMessage("APPCREDMISSING", ""));
            }
            if (!EACredentialsAreValid)
            {
                // Without valid credentials the request must carry a valid UI session id, and none
                // of the screen filtering below is applied.
                ValidateUISessionId(_UISessionId);
            }
            else
            {
                if (!Device.ControlPanel.IsNativeScreen())
                {                    
                    string currScreenAddr = HTTPConversation.CurrPageInSim.ToLower(CultureInfo.InvariantCulture);
                    string[] temp1 = currScreenAddr.Split('/');
                    string tempstr = temp1[1].ToLowerInvariant();
                    int regdOsaAppCount = Device.UserConfig.RegisteredOsaApps.Count;
                    for (int i = 0; i < regdOsaAppCount; ++i)
                    {
                        string[] regdApp = ((string)Device.UserConfig.RegisteredOsaApps[i]).Split('|');
                        string temp2 = regdApp[1].ToLowerInvariant();
                        if (temp2.Contains(tempstr))
                        {
                            // SHOWAPP request sent by native UI, no need to continue with native UI processing
                            return null;
                        }
                    }
                    // With no logged-in account, a screen-info request is screened by its main
                    // mode. The cast on the next line relies on the item being neither the enum
                    // nor a string.
                    if (string.IsNullOrEmpty(Device.UiSession.AccountId) && (!(_screenaddr.Item is E_MFP_SHOWSCREEN_TYPE))
                        && (!(_screenaddr.Item is string)))
                    {
                        SCREEN_INFO_TYPE screenInfoObj = (SCREEN_INFO_TYPE)_screenaddr.Item;
                        string mainMode = screenInfoObj.mainmode == null ? string.Empty : screenInfoObj.mainmode.ToLower(CultureInfo.InstalledUICulture);
                        // Main modes without a path separator that start with one of these
                        // prefixes are dropped. For example, "Copy_Main" lowercases to "copy_main"
                        // and is ignored, while "apps/copy" contains '/' and goes on.
                        if (mainMode.IndexOf("/") < 0 && mainMode.IndexOf("\\") < 0 && (   mainMode.StartsWith("image_")
                                                                                        || mainMode.StartsWith("document_")
                                                                                        || mainMode.StartsWith("home")
                                                                                        || mainMode.StartsWith("copy")
                                                                                        || mainMode.StartsWith("sharp_")
                                                                                        || mainMode.StartsWith("print")))
                        {
                            // Critical screens (in native UI): just ignore the command
                            //                                 - when logged off
                            return null;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(Device.UiSession.AccountId) && Device.ControlPanel.IsNativeScreen())
                {
                    // On a native screen with a logged-in account the request is ignored. On a
                    // native screen with nobody logged in, execution falls through to the display
                    // code.
                    return null;
                }
            }

           
            SCREEN_INFO_TYPE screenInfoObjForNative = null;

            if (_screenaddr.Item is E_MFP_SHOWSCREEN_TYPE)
            {
                // Records that a screen type was requested after the device was enabled. This
                // branch and the native-screen branch only set the flag and never clear it.
                if (Device.EnableDeviceCalled && !Device.ShowScreenTypeCalled)
                {
                    Device.ShowScreenTypeCalled = true;
                }
                switch ((E_MFP_SHOWSCREEN_TYPE)_screenaddr.Item)
                {
                    case E_MFP_SHOWSCREEN_TYPE.LOGIN_SCREEN:
                        UIProxy.ShowLoginScreen();
                        break;
                    case E_MFP_SHOWSCREEN_TYPE.OSA_APPLICATIONS:
                        // Setting CurrPageInSim before showing the menu makes later requests see
                        // the OSA menu as the current page when they run the registered-app check.
                        HTTPConversation.CurrPageInSim = "OsaMenuScreen";
                        UIProxy.ShowOsaApplicationsScreen();
                        break;
                    case E_MFP_SHOWSCREEN_TYPE.TOP_LEVEL_SCREEN:
                        // If notify-user-credentials ran but nobody is logged in, the top-level
                        // request is marked and that flag is consumed.
                        if (Device.ControlPanel.NotifyUserCredentialsCalled && Device.UiSession.AccountId == null)
                        {
                            Device.TopLevelScreenCalled = true;
                            Device.ControlPanel.NotifyUserCredentialsCalled = false;
                        }
                        // While Device.EaSession is enabled and authenticating with no account,
                        // the login screen is shown instead. The break then skips both the
                        // mode-exit event and the OSA menu.
                        if (Device.EaSession.Enabled && Device.EaSession.Authenticating && Device.UiSession.AccountId == null)
                        {
                            Device.TopLevelScreenCalled = true;
                            UIProxy.ShowLoginScreen();
                            break;
                        }                        
                        
                        // The exit from the current mode is sent through the event manager before
                        // the OSA menu is shown.
                        Event evt = new OnModeExitedEvent();
                        if (evt != null)
                        {
                            Device.EventManager.SendEvent(evt);
                        }
                        HTTPConversation.CurrPageInSim = "OsaMenuScreen";
                        UIProxy.ShowOsaApplicationsScreen();
                        break;
                }                
            }
            else if (_screenaddr.Item is SCREEN_INFO_TYPE)
            { 
                // Screen-info requests are acted on only for builds Item10023 and Item10024. For
                // any other build the item is passed over and no screen changes.
                if((WSDL_BUILD_NUMBER_TYPE.Item10023 == _generic
                    || WSDL_BUILD_NUMBER_TYPE.Item10024 == _generic) )
                {
                    bool reg_osa35_or_osa4_model = Device.OSA35Model() || Device.OSA40Model();

                    if (reg_osa35_or_osa4_model)
                    {
                        screenInfoObjForNative = (SCREEN_INFO_TYPE)_screenaddr.Item;
                        if (screenInfoObjForNative.mainmode != null)
                        {
                            // A null mainmode is turned into a client fault instead of being
                            // passed to the native screen.
                            UIProxy.ShowNativeScreen(screenInfoObjForNative);
                        }
                        else
                        {
                            throw new OsaException(ResourceManager.FormatMessage("SCREENINFOTYPEMAINMODENULL", ""),
                                                                            SoapException.ClientFaultCode,"");
                        }
                        if (Device.EnableDeviceCalled && !Device.ShowScreenTypeCalled)
                        {
                            Device.ShowScreenTypeCalled = true;
                        }
                    }
                    else
                    {
                        // Models that are neither OSA 3.5 nor OSA 4.0 report screen info as
                        // unsupported.
                        throw new OsaException(ResourceManager.FormatMessage("SCREENINFOTYPENOTSUPPORTED", ""),
                                                                            SoapException.ClientFaultCode, "");

                    }
                }
            }
            else
            {
                // A string item is shown as an address prefixed with '$', so "abc" is shown as
                // "$abc".
                UIProxy.ShowAddress( "$" + (string)_screenaddr.Item);
                checkForLogOff = true;
            }            

            // The notification runs on a thread-pool thread, so this request returns without
            // waiting for the logoff handling.
            if (Device.NotifyLogOff && Device.EnableDeviceCalled && !checkForLogOff )
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(Device.ControlPanel.NotifyLogOffEvent)); 
                
            }
            if (log.IsInfoEnabled)
            {
                log.Info("ShowScreenOperation::Execute_Impl() End");
            }
            return null;
        }

        
        private static string GetRegdOsaAppAddress(int appIndex)
        {
            try
            {
                string osaAppAddress = null;
                appIndex--; // one less because the user sees a 1-based list
                string[] regdApp = ((string)Device.UserConfig.RegisteredOsaApps[appIndex]).Split('|');
                osaAppAddress = regdApp[1];
                return osaAppAddress;
            }
            catch (ArgumentOutOfRangeException ae)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ae.Message, ae);
                }
                return null;
            }
            catch (ArgumentException ae)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ae.Message, ae);
                }
                return null;
            }
        }
	}
}
