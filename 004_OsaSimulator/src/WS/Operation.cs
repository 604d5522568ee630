/*
 * Provides the shared request pipeline and validation helpers for the simulator's web-service
 * operations. Each subclass stores its request arguments in the constructor and implements
 * Execute_Impl. Callers invoke Execute, which checks the WSDL build number, then the security
 * header, then runs Execute_Impl. OsaException, SoapException and InvalidOperationException raised
 * on that path are logged and returned as a SoapExceptionSurrogate instead of being thrown, so the
 * caller receives either the operation's result or a fault object.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Reflection;
using log4net;
using OsaSimulator;
using OsaSimulator.UI;
using OsaSimulator.Core;
using OsaSimulator.Events;
using OSARemotableTypes;

namespace OsaSimulator.WS
{
	/// <summary>
	/// Implements all the operation that OSA exposes to clients
	/// </summary>
   public abstract class Operation
   {
      #region Instance Variables
	
      private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 
  
      protected SecurityHeaderSurrogate _sec;
      protected WSDL_BUILD_NUMBER_TYPE _generic;
	  #endregion

	  #region Constructor
	  public Operation( SecurityHeaderSurrogate sec, WSDL_BUILD_NUMBER_TYPE generic )
      {
		  _sec = sec;
		  _generic = generic;
	  }

	  #endregion

	  #region Public Method

	  public object Execute()
	  {
		  if(log.IsInfoEnabled)
			  log.Info("Operation::Execute() Begin ");
		  object obj = null;
		  try
		  {						
			  ValidateVersion(_generic);
			  ValidateSecurityElems(_sec);
			  obj = Execute_Impl();
		  }
		  catch( OsaException oe)
		  {
			  if( log.IsErrorEnabled )				
				  log.Error(oe.Message, oe);
			  // Returned, not thrown, so the caller must check whether the result is a
			  // SoapExceptionSurrogate; exception types not caught here propagate.
			  return new SoapExceptionSurrogate(oe.Message,oe.Code,oe.subcode,oe.Actor,oe.detailNodeInnerXML);
		  }
		  catch ( SoapException soe)
		  {
			  if( log.IsErrorEnabled )				
				  log.Error(soe.Message, soe);
			  return new SoapExceptionSurrogate(soe.Message,soe.Code);
		  }
		  catch ( System.InvalidOperationException iOpe )
		  {
			  if( log.IsErrorEnabled )				
				  log.Error(iOpe.Message, iOpe);
			  return new SoapExceptionSurrogate(iOpe.Message);
		  }
		  if(log.IsInfoEnabled)
			  log.Info("Operation::Execute() End ");

		  return obj;		  
	  }

	  public abstract object Execute_Impl();	  

	  #endregion

	  #region Protected Methods

	  protected void ValidateJobId( OSA_JOB_ID_TYPE jid)
	  {
		  if(log.IsInfoEnabled)
			  log.Info("Operation::ValidateJobId() Begin ");

		  // Subclasses call this before indexing the job manager, so they can use the returned job
		  // without a null check.
		  if(jid == null || Device.JobManager[jid] == null)
		  {
			  string message = Resource.ResourceManager.FormatMessage("INVALIDRES", "");
			  throw new OsaException( message, SoapException.ClientFaultCode, 
				  Resource.ResourceManager.FormatMessage("RESNOTFOUND",""));
		  }

		  if(log.IsInfoEnabled){
			  log.Info("Operation::ValidateJobId() End ");
		  }
	  }
	  protected void ValidateUISessionId( string uiid )
	  {
          if (log.IsInfoEnabled)
          {
              log.Info("Operation::ValidateUISessionId() Begin ");
          }
		  // The ID must equal the current device UI session's ID exactly; the string comparison is
		  // ordinal and case-sensitive.
		  if( uiid == null || uiid != Device.UiSession.UISessionId )
		  {
			  string message = Resource.ResourceManager.FormatMessage("INVALIDUISESSID", "");
			  throw new OsaException( message, SoapException.ClientFaultCode, 
				  Resource.ResourceManager.FormatMessage("UISESSIONIDREQ",""));
		  }
		  if( log.IsInfoEnabled )
			  log.Info("Operation::ValidateUISessionId() End ");
	  }
	  protected void ValidateJobType(E_MFP_JOB_TYPE typ )
	  {
		  if( log.IsInfoEnabled )
			  log.Info("Operation::ValidateJobType() Begin ");

		  // The first check sorts out values other than SCAN, PRINT, DOCFILING and COPY as invalid
		  // arguments; the second lets only SCAN and PRINT through and reports DOCFILING and COPY
		  // as unsupported.
		  if( typ != E_MFP_JOB_TYPE.SCAN && typ != E_MFP_JOB_TYPE.PRINT &&
			  typ != E_MFP_JOB_TYPE.DOCFILING &&
			  typ != E_MFP_JOB_TYPE.COPY )
		  {
			  string message = Resource.ResourceManager.FormatMessage("ARGSNOTVALID", "");
              throw new OsaException(message, SoapException.ClientFaultCode, 
				  Resource.ResourceManager.FormatMessage("INVARGS",""));
		  }
		  if( typ == E_MFP_JOB_TYPE.SCAN || typ == E_MFP_JOB_TYPE.PRINT )
		  {
			  if( log.IsInfoEnabled )
				  log.Info("Operation::ValidateJobType() End ");
		  }
		  else
		  {
			  string message = Resource.ResourceManager.FormatMessage("OPERATIONNOTSUPPORT", "");
			  throw new OsaException( message, SoapException.ClientFaultCode, 
				  Resource.ResourceManager.FormatMessage("ACTIONNOTSUPPORTED",""));
		  }
	  }

	  protected void ValidateSecurityElems(SecurityHeaderSurrogate security)
	  {
		  if( security == null )
		  {
			  string message = Resource.ResourceManager.FormatMessage("INVUSRCREDENTIAL","" );
			  throw new OsaException( message, SoapException.ClientFaultCode, 
				  Resource.ResourceManager.FormatMessage("USRCREDMISSING","") );
		  }
	  }
	  protected void ValidateVersion(WSDL_BUILD_NUMBER_TYPE ver)
	  {
		  if( log.IsInfoEnabled )
			  log.Info("Operation::ValidateVersion() Begin ");

		  try
		  {
			  // The enum name, for example Item10019, loses its leading characters from the set I,
			  // t, e, m, which leaves the digits 10019.
			  string str = ver.ToString().TrimStart(new char[4]{'I','t','e','m'});
			  string strMinVersion = WSDL_BUILD_NUMBER_TYPE.Item10019.ToString().TrimStart(new char[4]{'I','t','e','m'});
			  char[] charArray = null; 

			  if( str.Length > 0 )
			  {
				  charArray = str.ToCharArray();
			  }

			  int index = 0;
			  // GetLength(0) is the array length; names with four or fewer remaining characters
			  // raise an ArgumentException, which the catch below logs and rethrows.
			  index = charArray.GetLength(index);
			  if(  index <= 4 )
			  {
				  throw new ArgumentException(Generic.Msg_InvalidAttribute);
			  }
			  // Convert.ToUInt32 on a char yields its character code, for example '1' gives 49, so
			  // comparing the codes of digit characters keeps their numeric order.
			  uint[] verInput = { Convert.ToUInt32(charArray[0]), 
									Convert.ToUInt32(charArray[1]),
									Convert.ToUInt32(charArray[2]),
									Convert.ToUInt32(charArray[3])};

			  uint[] verMinVersion = { Convert.ToUInt32(strMinVersion[0]), 
										 Convert.ToUInt32(strMinVersion[1]),
										 Convert.ToUInt32(strMinVersion[2]), 
										 Convert.ToUInt32(strMinVersion[3])};
			  // Only the first two digits are compared. A fault is raised when the input's first
			  // digit is greater than the reference's, or equal with a greater second digit.
			  // Against 10019, input 10020 passes (1 equals 1, and 0 is not greater than 0), while
			  // 11000 is refused (1 equals 1, and 1 is greater than 0).
			  if( verMinVersion[0] <= verInput[0] && 
				  (verMinVersion[0] != verInput[0] || verMinVersion[1] < verInput[1]) 
				  )
			  {
				  string message = Resource.ResourceManager.FormatMessage("INVALIDVERSION", "");
				  throw new OsaException( message, SoapException.ClientFaultCode, 
					  Resource.ResourceManager.FormatMessage("VERSIONNOTSUPPORT",""));
                        	  
			  }
		  }
		  catch(OsaException oe)
		  {
			  if( log.IsErrorEnabled )				
				  log.Error(oe.Message, oe);
			  // Both handlers only log before rethrowing, so callers see the same exception type.
			  throw oe;
		  }
		  catch(Exception e)
		  {
			  if( log.IsErrorEnabled )				
				  log.Error(e.Message, e);
			  throw e;
		  }
		  if( log.IsInfoEnabled )
			  log.Info("Operation::ValidateVersion() End ");
	  }

	  protected bool EACredentialsAreValid
	  {
		  get
		  {
			  // Returns false without contacting the EA session when no security header was given.
			  return _sec != null && OsaSimulator.Core.Device.EaSession.AuthenticateEACredentials( _sec.AccountId, _sec.Password ); 
		  }
	  }
	  #endregion
   }
}
