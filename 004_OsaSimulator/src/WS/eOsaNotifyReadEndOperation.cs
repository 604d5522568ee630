/*
 * Marks that the client has finished reading a job's data, then hands the job to the execution
 * engine. NotifyReadEnd validates its arguments and finds the job through JobManager. It sets
 * ReadEndNotified on the job object, runs the job and returns { result: true, uid }.
 */
using System;
using System.Web.Script.Serialization;
using OsaSimulator.Core;

namespace OsaSimulator.WS
{
   class eOsaNotifyReadEndOperation
   {
       /// <summary>
       /// The job found by the latest call; each call replaces it.
       /// </summary>
       OsaSimulator.Core.Job job;

       public string NotifyReadEnd(int version, string jobType, string jobId)
       {

           if (( 1 != version) || (string.IsNullOrEmpty(jobType) == true) || (String.IsNullOrEmpty(jobId) == true))
           {
               string ret = InternalErrors.INVALID_ARGS;
               var sData = new { result = false, errCode = ret };
               JavaScriptSerializer oJSS = new JavaScriptSerializer();
               string strResult = oJSS.Serialize(sData);
               return strResult;
           }

          

            try
            {
                // Either exception from the lookup is reported as RESOURCE_NOT_FOUND, so nothing
                // after this point runs without a job.
                job = Core.Device.JobManager.GetCurrentJob(jobType, jobId);
            }
            catch (ArgumentNullException)
            {
                string ret = InternalErrors.RESOURCE_NOT_FOUND;
                var sData = new { result = false, errCode = ret };
                JavaScriptSerializer oJSS = new JavaScriptSerializer();
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }catch(OsaException)
            {
                string ret = InternalErrors.RESOURCE_NOT_FOUND;
                var sData = new { result = false, errCode = ret };
                JavaScriptSerializer oJSS = new JavaScriptSerializer();
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }

            // For SCAN jobs the concrete class is picked from the device flags: fax or DF fax
            // means FaxSend, internet fax means IFaxSend, and otherwise ScanJob. COPY jobs use
            // CopyJob. If the object is of another class, the cast throws. Other job types get no
            // flag.
            if (job.JobId.jobtype == OSARemotableTypes.E_MFP_JOB_TYPE.SCAN)
            {
                if ((true == Core.Device.IsFaxjob) || (true == Core.Device.IsDFFaxjob))
                {
                    ((FaxSend)job).ReadEndNotified = true;
                }
                else if (true == Core.Device.IsIFaxjob)
                {
                      ((IFaxSend)job).ReadEndNotified = true;
                }
                else
                { 
                        ((ScanJob)job).ReadEndNotified = true;
                }
            }
            else if (job.JobId.jobtype == OSARemotableTypes.E_MFP_JOB_TYPE.COPY)
            {//Copy

                ((CopyJob)job).ReadEndNotified = true;
            }
           
            // Runs for every job type, whether or not a flag was set.
            Core.Device.JobExecutionEngine.ExecuteJob(job);

 
           // The uid comes from the job found, not from the jobId argument.
           var data = new { result = true, uid = job.JobId.uid };
           JavaScriptSerializer oJSonSer = new JavaScriptSerializer();
           string strRes = oJSonSer.Serialize(data);
           return strRes;
          
       }
    }
}
