/*
 * Reports a job's status: the job id is validated, the job is looked up in the device's job
 * manager, and its status and status details are copied into a new JOB_STATUS_TYPE that is
 * returned as the reply.
 */
using OSARemotableTypes;
using OsaSimulator.Core;
using System.Web.Services.Protocols;
using log4net;
using System.Reflection;

namespace OsaSimulator.WS
{
    /// <summary>
    /// This class defines the logic for the GetJobStatusOperation operation
    /// </summary>
    public class GetJobStatusOperation : Operation
    {
        private OSA_JOB_ID_TYPE _JobId;

        public GetJobStatusOperation(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, WSDL_BUILD_NUMBER_TYPE generic) 
            : base(sec, generic)
        {
            _JobId = JobId;
        }

        public override object Execute_Impl()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("GetJobStatusOperation::Execute_Impl() Begin");
            }
            // Validation comes before the JobManager indexer, so the lookup below only runs for an
            // id that ValidateJobId has accepted.
            ValidateJobId(_JobId);
            Job jobobj = Device.JobManager[_JobId];
            JOB_STATUS_TYPE jobStatusObj = new JOB_STATUS_TYPE();
            jobStatusObj.status = jobobj.Status;
            jobStatusObj.details = jobobj.StatusDetails;
            if (log.IsInfoEnabled)
            {
                log.Info("GetJobStatusOperation::Execute_Impl() End");
            }
            return jobStatusObj;
        }
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
