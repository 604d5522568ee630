/*
 * Handles the notice that the client has finished reading a job's data: after the job id is
 * validated, the job is flagged as read-end-notified and passed to the device's execution engine,
 * and no result object is returned.
 */
using OSARemotableTypes;
using OsaSimulator.Core;
using log4net;
using System.Reflection;

namespace OsaSimulator.WS
{
    /// <summary>
    /// This class defines the logic for the NotifyReadEndOperation operation
    /// </summary>
    internal class NotifyReadEndOperation : Operation
    {
        private OSA_JOB_ID_TYPE _JobId;
        private E_MFP_JOB_TYPE _jobtype;

        public NotifyReadEndOperation(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, WSDL_BUILD_NUMBER_TYPE generic) 
            : base(sec, generic)
        {
            _JobId = JobId;
        }

        public override object Execute_Impl()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("NotifyReadEndOperation::Execute_Impl() Begin");
            }
            ValidateJobId(_JobId);
            // The job is then cast to ScanJob, so the id must belong to a scan job; any other job
            // type throws InvalidCastException.
            Job jobobj = Device.JobManager[_JobId];
            ((ScanJob)jobobj).ReadEndNotified = true;
            // The flag is set before this call, so the execution engine sees the job as already
            // notified when it resumes it.
            Device.JobExecutionEngine.ExecuteJob(jobobj);
            if (log.IsInfoEnabled)
            {
                log.Info("NotifyReadEndOperation::Execute_Impl() End");
            }
            return null;
        }
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
