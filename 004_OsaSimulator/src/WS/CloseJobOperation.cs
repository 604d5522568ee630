/*
 * Closes a job and frees its place in the job manager. Execute_Impl validates the job ID and then
 * calls RemoveJob. RemoveJob refuses jobs that are still started or scanned. Otherwise it lowers
 * the matching active-job counter, pauses, raises a close event and then unregisters the job.
 */
using log4net;
using System.Reflection;
using OSARemotableTypes;
using OsaSimulator.Core;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Threading;
using OsaSimulator.Events;

namespace OsaSimulator.WS
{
   public class CloseJobOperation : Operation
   {	
	   #region Instance Variables
 
 	  private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 
 
      private OSA_JOB_ID_TYPE _JobId;
	 
	  #endregion

	  #region Constructor

	  public CloseJobOperation( SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, WSDL_BUILD_NUMBER_TYPE generic): base(sec,generic)
      {
		  _JobId = JobId;
	  }

	  #endregion

	  #region Public Methods

	  public override object Execute_Impl()
	  {
		  if(log.IsInfoEnabled)
			  log.Info("CloseJobOperation::Execute_Impl() Begin");
              ValidateJobId(_JobId);

              RemoveJob();
		  if(log.IsInfoEnabled)
			  log.Info("CloseJobOperation::Execute_Impl() End");
				  return null;
	  }
	
	  public void RemoveJob()
	  {
		   Job job = Device.JobManager[_JobId];
            
		   // A job still in progress cannot be closed. The fault is 'busy' when the stored job ID
		   // matches the requested one on type, uid and UI session, and 'resource in use'
		   // otherwise.
		   if( job.Status == E_JOB_STATUS_TYPE.STARTED || job.Status == E_JOB_STATUS_TYPE.SCANNED)
		   {
			   if( job.JobId.jobtype == _JobId.jobtype && job.JobId.uid == _JobId.uid && job.JobId.UISessionId == _JobId.UISessionId )
			   {
				   string codeMsg=Resource.ResourceManager.FormatMessage("SERVBUSY","");
				   throw new OsaException( codeMsg, SoapException.ClientFaultCode, 
					   Resource.ResourceManager.FormatMessage("SERVERBUSY",""));
			   }
			   else
			   {
				   string codeMsg=Resource.ResourceManager.FormatMessage("RESOURCEUSE","");
				   throw new OsaException( codeMsg, SoapException.ClientFaultCode, 
					   Resource.ResourceManager.FormatMessage("RESINUSE",""));
			   }
		   }
		   else
		   {
			   // Each close decrements one counter at most: PRINT lowers the print count, SCAN,
			   // COPY and DOCFILING share the scan count, and any other type changes neither.
			   if( job.JobId.jobtype == E_MFP_JOB_TYPE.PRINT  )
			   {
				   Device.JobManager.ActivePrintJobCount --;
			   }
			   else if( job.JobId.jobtype == E_MFP_JOB_TYPE.SCAN  || 
						job.JobId.jobtype == E_MFP_JOB_TYPE.COPY || 
						job.JobId.jobtype == E_MFP_JOB_TYPE.DOCFILING )
			   {
				   Device.JobManager.AciveScanJobCount --;
			   }
		       // Waits the configured state-change delay, then sends the close event while the job
		       // is still in the manager; removal and then event unsubscription follow, in that
		       // order.
		       Thread.Sleep( Device.UserConfig.MillisecondsBetweenJobStateChanges );
               Device.EventManager.SendEvent(new JobCloseEvent(job));
               Device.JobManager.Remove(job);
               Device.EventManager.Desubscribe(job);
		   }
	  }
	   
	   #endregion
   }
}
