/*
 * Handles a cancel request for an existing job: once the job ID has been checked against the job
 * manager, the job's current status decides what happens. Jobs that are ready, finished, in error
 * or already canceled are refused with a client fault. A queued job gets a busy fault. Any other
 * status marks the job canceled and returns null.
 */
using log4net;
using System.Reflection;
using OSARemotableTypes;
using OsaSimulator.Core;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace OsaSimulator.WS 
{
   public class CancelJobOperation : Operation
   {
	   #region Instance Variables

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 
  
	  private OSA_JOB_ID_TYPE _JobId;

      #endregion

	  #region Constructor

	  public CancelJobOperation( SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE jobId, WSDL_BUILD_NUMBER_TYPE generic ) : base(sec,generic)
      {
		  _JobId = jobId;
	  }

	  #endregion

	  #region Public Methods & Properties

	  public override object Execute_Impl()
	  {
		  if(log.IsInfoEnabled)
			  log.Info(" CancelJobOperation::Execute_Impl() Begin ");
		  
                  // Throws a client fault if the ID is null or unknown, so the indexer below is
                  // sure to return a job.
                  ValidateJobId(_JobId);
					
				  Job job = Device.JobManager[ _JobId ];

				  E_JOB_STATUS_TYPE statusType = job.Status;

				  switch(statusType)
				  {
					  case (E_JOB_STATUS_TYPE.READY):
					  case (E_JOB_STATUS_TYPE.FINISHED):
					  case (E_JOB_STATUS_TYPE.ERROR):
					  case (E_JOB_STATUS_TYPE.CANCELED):
						  string message = Resource.ResourceManager.FormatMessage("OPERATIONFAILED", "");
						  throw new OsaException( message, SoapException.ClientFaultCode, 
							  Resource.ResourceManager.FormatMessage("OPERATIONFAIL",""));

					  case (E_JOB_STATUS_TYPE.QUEUED):
						  string str = Resource.ResourceManager.FormatMessage("SERVBUSY", "");
						  throw new OsaException( str, SoapException.ClientFaultCode, 
							  Resource.ResourceManager.FormatMessage("SERVERBUSY",""));

					  // The cancel flag is set first and the status is read again afterwards;
					  // ProcessJobCancel runs only if the job is SCANNED at that point.
					  case (E_JOB_STATUS_TYPE.STARTED):
						  job.IsCanceled = true;
                          if (E_JOB_STATUS_TYPE.SCANNED == job.Status)
                          {
							  job.ProcessJobCancel();
						  }
						  if(log.IsInfoEnabled)
						      log.Info(" CancelJobOperation::Execute_Impl() END ");
						  return null;

					  // Any status not listed above, such as SCANNED, takes the same path as
					  // STARTED.
					  default:
						  job.IsCanceled = true;

						  if(E_JOB_STATUS_TYPE.SCANNED == job.Status)
						  {
							  job.ProcessJobCancel();
						  }
						  if(log.IsInfoEnabled)
							  log.Info(" CancelJobOperation::Execute_Impl() END ");
						  return null;
				  }
	  }

	  #endregion
   }
}
