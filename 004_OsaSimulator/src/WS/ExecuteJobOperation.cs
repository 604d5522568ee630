/*
 * Starts an existing job. The job ID is validated, the job must already have its elements set, and
 * the job is then handed to the device's job execution engine, returning null.
 */
using log4net;
using System.Reflection;
using OSARemotableTypes;
using OsaSimulator.WS;
using OsaSimulator.Core;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace OsaSimulator.WS
{
   public class ExecuteJobOperation : Operation
   {
	  #region Instance Variables

	 private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 
  
	 private OSA_JOB_ID_TYPE _JobId;
	
	  #endregion 

	  #region Constructor	   
	  public ExecuteJobOperation(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId,WSDL_BUILD_NUMBER_TYPE generic) :base (sec,generic)
      {
	      _JobId = JobId;
      }

	  #endregion
	 
	  #region Public Methods & Properties
	
	  public override object Execute_Impl()
	  {
		  if(log.IsInfoEnabled)
			  log.Info("ExecuteJobOperation::Execute_Impl() Begin ");
					// Guarantees that the lookup on the next line finds a job.
					ValidateJobId(_JobId);
					   
					Job job = Device.JobManager[_JobId];
					// A job whose elements were never supplied is refused with an
					// invalid-arguments client fault before execution.
					if(job.Elements == null)
					{
						string message = Resource.ResourceManager.FormatMessage("ARGSCONTXT", "");
						throw new OsaException( message, SoapException.ClientFaultCode, 
							Resource.ResourceManager.FormatMessage("INVARGSCONTXT",""));									 
					}
					if (job != null)
					{
					    Device.JobExecutionEngine.ExecuteJob(job);
					}
		  if(log.IsInfoEnabled)
			  log.Info("ExecuteJobOperation::Execute_Impl() End");
			
			return null;
	  }

	  #endregion
  }
}
