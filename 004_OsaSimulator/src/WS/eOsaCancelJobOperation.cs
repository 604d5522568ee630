/*
 * Handles a cancel-job request and answers with a JSON string. It returns an ErrCodeReply holding
 * false and an error code when the arguments, the lookup or the job's status rule the cancel out,
 * or a UidReply holding true and the job's uid once the job is flagged as canceled. The job found
 * is kept in an instance field.
 */
using System;
using OsaSimulator.Utility;
using System.Xml.XPath;
using OsaSimulator.Core;
using OSARemotableTypes;

using System.Web.Script.Serialization;

namespace OsaSimulator.WS
{
    internal class eOsaCancelJobOperation
    {
        private Job job;

        public string CancelJob(int version, string jobType, string jobId)
        {
            string JSON;
            JavaScriptSerializer jsonObj;

            // Only version 1 is accepted, and a null or empty job type or id is rejected before
            // any lookup.
            if (1 != version ||
        string.IsNullOrEmpty(jobType) ||
        string.IsNullOrEmpty(jobId))
            {
                string errCode = InternalErrors.INVALID_ARGS;
                ErrCodeReply<bool, string> xCancelResult = new ErrCodeReply<bool, string>(false, errCode);
                jsonObj = new JavaScriptSerializer();
                JSON = jsonObj.Serialize(xCancelResult);
                return JSON;
            }

            try
            {
                // An ArgumentNullException from the lookup maps to INVALID_ARGS and an
                // OsaException to RESOURCE_NOT_FOUND; other exceptions propagate to the caller.
                job = Device.JobManager.GetCurrentJob(jobType, jobId);
            }
            catch (ArgumentNullException)
            {
                string errCode = InternalErrors.INVALID_ARGS;
                ErrCodeReply<bool, string> xCancelResult = new ErrCodeReply<bool, string>(false, errCode);
                jsonObj = new JavaScriptSerializer();
                JSON = jsonObj.Serialize(xCancelResult);
                return JSON;
            }
            catch (OsaException)
            {
                string errCode = InternalErrors.RESOURCE_NOT_FOUND;
                ErrCodeReply<bool, string> xCancelResult = new ErrCodeReply<bool, string>(false, errCode);
                jsonObj = new JavaScriptSerializer();
                JSON = jsonObj.Serialize(xCancelResult); 
                return JSON;
            }

            switch (job.Status)
            {
                // Jobs in any of these four statuses are not canceled and are reported as
                // RESOURCE_NOT_FOUND, not as a separate status error.
                case E_JOB_STATUS_TYPE.FINISHED:
                case E_JOB_STATUS_TYPE.READY:
                case E_JOB_STATUS_TYPE.ERROR:
                case E_JOB_STATUS_TYPE.CANCELED:
                    {
                        string errCode = InternalErrors.RESOURCE_NOT_FOUND;
                        ErrCodeReply<bool, string> xCancelResult = new ErrCodeReply<bool, string>(false, errCode);
                        jsonObj = new JavaScriptSerializer();
                        JSON = jsonObj.Serialize(xCancelResult);
                        return JSON;
                    }
                default:
                    // ProcessJobCancel runs only if the status reads CANCELED after IsCanceled is
                    // set; either way the reply reports success.
                    job.IsCanceled = true;

                    if (E_JOB_STATUS_TYPE.CANCELED == job.Status)
                    {
                        job.ProcessJobCancel();
                    }
                    // Success returns the job's uid, serialized through UidReply rather than ErrCodeReply.
                    UidReply<bool, string> xCancelJobResult = new UidReply<bool, string>(true, job.JobId.uid);
                    jsonObj = new JavaScriptSerializer();
                    JSON = jsonObj.Serialize(xCancelJobResult);
                    return JSON;
            }
        }

    }
}
