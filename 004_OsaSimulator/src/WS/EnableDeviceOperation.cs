/*
 * Enables the device for a user checked through the EA session. The security header's account ID
 * and password must pass that check, or a client fault is raised. On success, a new UI session is
 * opened for the ACL's account and the control panel switches to its logged-in state. The ACL and
 * limits are stored on Device, user info is loaded through UserInfofromEA, and the device is
 * flagged as enabled.
 */
using log4net;
using System.Reflection;
using OSARemotableTypes;
using OsaSimulator.Core;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace OsaSimulator.WS 
{
   public class EnableDeviceOperation : Operation
   {	
		#region Instance Variables

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 
	
		private ACL_DOC_TYPE _xmldocacl;
		private LIMITS_TYPE[] _xmldoclimits;

   	 	#endregion

		#region Constructor

		public EnableDeviceOperation( SecurityHeaderSurrogate Security, ACL_DOC_TYPE xmldocacl, LIMITS_DOC_TYPE xmldoclimits, WSDL_BUILD_NUMBER_TYPE generic ) 
                :base( Security, generic )
      {
		  _xmldocacl = xmldocacl;
          // Only the limits array is kept, so the limits document must not be null when the
          // operation is built.
          _xmldoclimits = xmldoclimits.limits;
	  }

	  #endregion

	  #region Public Methods
	  public override object Execute_Impl()
	  {
		  if( log.IsInfoEnabled )
			  log.Info("EnableDeviceOperation::Execute_Impl() Begin ");

		  if( !(Device.EaSession.AuthenticateEACredentials(_sec.AccountId,_sec.Password)) )
		  {
			  string message = OsaSimulator.UI.Resource.ResourceManager.FormatMessage("INVALIDUSRCRED","" );
			  throw new OsaException( message, SoapException.ClientFaultCode, 
				  OsaSimulator.UI.Resource.ResourceManager.FormatMessage("USRCREDNOTVALID", "") );
		  }
          Device.UiSession = new UISession(_xmldocacl.userinfo.accountid);
          Device.ControlPanel.simulateJob.Enabled = true;
          Device.ControlPanel.EALoginSuccess = true;
		  Device.Acl = _xmldocacl;
		  Device.Limits = _xmldoclimits;

          string userInfoMessage;
          string consoleMessageText;
          string pinText;
          // This GetLoginUserOperation is created only to call UserInfofromEA; its out values are
          // not used here.
          GetLoginUserOperation onewOperation = new GetLoginUserOperation(_sec, null, ref _generic, out userInfoMessage, out consoleMessageText, out pinText);
          Device.UserInfo = onewOperation.UserInfofromEA(false);
          Device.EnableDeviceCalled = true;
		  if(log.IsInfoEnabled)
			  log.Info("EnableDeviceOperation::Execute_Impl() End ");

          return null;
      }
      #endregion
   }
}
