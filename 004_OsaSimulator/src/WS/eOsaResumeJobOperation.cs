/*
 * Resumes a job with new settings. ResumeJob validates its arguments, finds the job through
 * JobManager and parses the inParams JSON into a dictionary. It rebuilds the job's element set
 * with eOsaExecuteJobOperation.SetJobSettings. Unless IsNextScanJobBuildEnabled then returns true,
 * it executes the job and returns { result: true, uid }.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using OsaSimulator.Core;
using OsaSimulator.Utility;

namespace OsaSimulator.WS
{
    class eOsaResumeJobOperation
    {
        OsaSimulator.Core.Job job;

        public string ResumeJob(int version, string jobType, string jobId, string inParams)
        {
            // jobId is not checked here. If the lookup throws ArgumentNullException or
            // OsaException, the call reports RESOURCE_NOT_FOUND.
            if ((string.IsNullOrEmpty(jobType) == true) || (version != 1) || (String.IsNullOrEmpty(inParams) == true))
            {
                string ret = InternalErrors.INVALID_ARGS;
                var sData = new { result = false, errCode = ret  };
                JavaScriptSerializer oJSS = new JavaScriptSerializer();
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }
            

            try
            {
                 job = Core.Device.JobManager.GetCurrentJob(jobType, jobId);
            }
            catch (ArgumentNullException)
            {
                string ret = InternalErrors.RESOURCE_NOT_FOUND;
                var sData = new { result = false, errCode = ret };
                JavaScriptSerializer oJSS = new JavaScriptSerializer();
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }
            catch (OsaException)
            {
                string ret = InternalErrors.RESOURCE_NOT_FOUND;
                var sData = new { result = false, errCode = ret };
                JavaScriptSerializer oJSS = new JavaScriptSerializer();
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }

            Dictionary<string, string> parseDictionary = null;

            parseDictionary = UtilityFunctions.ParseJsonToDictionary(inParams);

          
                 // Settings are built from the same job type string that was used for the lookup.
                 OSARemotableTypes.XML_DOC_SET_TYPE xml = eOsaExecuteJobOperation.SetJobSettings(jobType, job, parseDictionary);

                 // The new elements are stored before the check below, so a rejected resume still
                 // leaves the job holding the new settings.
                 job.Elements = xml;

                 // When this returns true, the job is not executed and the caller gets
                 // INVALID_ARGS.
                 if (true == job.IsNextScanJobBuildEnabled())
                 {
                   

                     string ret = InternalErrors.INVALID_ARGS;
                     var sData1 = new { result = false, errCode = ret };
                     JavaScriptSerializer oJSS = new JavaScriptSerializer();
                     string strResult = oJSS.Serialize(sData1);
                     return strResult;
                }


                 // Executes only after the settings are applied and the check above has passed.
                 Core.Device.JobExecutionEngine.ExecuteJob(job);

                 var data = new { result = true, uid = job.JobId.uid};
                string strRes = new JavaScriptSerializer().Serialize(data);
                
                return strRes;
           
        }
    }
}
