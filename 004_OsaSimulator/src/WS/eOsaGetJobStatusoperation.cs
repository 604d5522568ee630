/*
 * Reports the status of an existing job as JSON. GetJobStatus validates its arguments and builds a
 * job id from the job type name, the uid and the current UI session id. It checks that JobManager
 * knows that id, runs GetJobStatusOperation and turns the returned status enum into a status name.
 * A job that cannot be found gives { result: false, errCode: RESOURCE_NOT_FOUND }. Every other
 * validated path returns result true with uid, jobStatus and a fixed jobErrCode of "none".
 */
using System;
using OsaSimulator.Core;
using System.Web.Script.Serialization;

namespace OsaSimulator.WS
{
   class eOsaGetJobStatusoperation
    {
        /// <summary>
        /// Copies of the last request's type and uid, overwritten on each call.
        /// </summary>
        string jobType = string.Empty;
        string jobId = string.Empty;

        public string GetJobStatus(int version, string jType, string jUid)
        {

             // Version must be 1 and both type and uid must be non-empty; otherwise INVALID_ARGS
             // is returned.
             if ((1 != version) || (String.IsNullOrEmpty(jType) == true) || (true == String.IsNullOrEmpty(jUid)))
             {
                 string ret = InternalErrors.INVALID_ARGS;
                 var sData = new { result = false, errCode = ret };
                 JavaScriptSerializer oJSS = new JavaScriptSerializer();
                 string strResult = oJSS.Serialize(sData);
                 return strResult;
             }
             jobType = jType;
             jobId = jUid;
             OSARemotableTypes.OSA_JOB_ID_TYPE osaJobId = new OSARemotableTypes.OSA_JOB_ID_TYPE();

             // Matching is exact and case-sensitive, so any name not listed, including "FAXSEND"
             // or "scan", falls to the default and is looked up as a SCAN job.
             switch (jobType)
             {
                 case "SCAN":
                     osaJobId.jobtype = OSARemotableTypes.E_MFP_JOB_TYPE.SCAN;
                     break;
                 case "PRINT":
                     osaJobId.jobtype = OSARemotableTypes.E_MFP_JOB_TYPE.PRINT;
                     break;
                 case "COPY":
                     osaJobId.jobtype = OSARemotableTypes.E_MFP_JOB_TYPE.COPY;
                     break;
                 // A document-filing request is resolved through the device's current job flags. A
                 // DF fax or DF scan job is looked up as SCAN and a DF print job as PRINT. Only
                 // when none of these flags is set is it looked up as DOCFILING.
                 case "DOCFILING":
                     if ((true == Core.Device.IsDFFaxjob) || (true == Core.Device.IsDFScanjob))
                         osaJobId.jobtype = OSARemotableTypes.E_MFP_JOB_TYPE.SCAN;
                     else if (true == Core.Device.IsDFPrintjob)
                         osaJobId.jobtype = OSARemotableTypes.E_MFP_JOB_TYPE.PRINT;
                     else
                         osaJobId.jobtype = OSARemotableTypes.E_MFP_JOB_TYPE.DOCFILING;
                     break;
                 default:
                     osaJobId.jobtype = OSARemotableTypes.E_MFP_JOB_TYPE.SCAN;
                     break;
             }
                

             osaJobId.uid = jobId;
             // The id includes the current UI session, so the lookup depends on
             // Core.Device.UiSession at the moment of the call.
             osaJobId.UISessionId = Core.Device.UiSession.UISessionId;

             
             OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE wsdlVersion = 0;
             // The operation is built before the existence check but is only executed after that
             // check passes.
             GetJobStatusOperation oGetJobStatusOperation = new GetJobStatusOperation(null, osaJobId, wsdlVersion);
            
             // A null result from the JobManager lookup means no job has this id, which is
             // reported as RESOURCE_NOT_FOUND.
             if ((null == osaJobId) || (null == Core.Device.JobManager[osaJobId]))
             {
                 string ret = InternalErrors.RESOURCE_NOT_FOUND;
                 var sData = new { result = false, errCode = ret };
                 JavaScriptSerializer oJSS = new JavaScriptSerializer();
                 string strResult = oJSS.Serialize(sData);
                 return strResult;
             }
      
            
            
             object retVal = null;
             // An OsaException from the status query is swallowed, leaving retVal null so the
             // reported status stays "ERROR".
             try
             {
                 retVal = oGetJobStatusOperation.Execute_Impl();
             }
             catch (OsaException)
             {
             }
             string jobstatus = "ERROR";

             if(null != retVal)
             {
                 // Each listed enum value maps to its own name; any other value becomes "ERROR".
                 switch (((OSARemotableTypes.JOB_STATUS_TYPE)retVal).status)
                  {
                      case OSARemotableTypes.E_JOB_STATUS_TYPE.STARTED:
                          jobstatus = "STARTED";
                          break;
                      case OSARemotableTypes.E_JOB_STATUS_TYPE.READY:
                          jobstatus = "READY";
                          break;
                      case OSARemotableTypes.E_JOB_STATUS_TYPE.QUEUED:
                          jobstatus = "QUEUED";
                          break;
                      case OSARemotableTypes.E_JOB_STATUS_TYPE.FINISHED:
                          jobstatus = "FINISHED";
                          break;
                      case OSARemotableTypes.E_JOB_STATUS_TYPE.CANCELED:
                          jobstatus = "CANCELED";
                          break;
                      case OSARemotableTypes.E_JOB_STATUS_TYPE.SUSPENDED:
                          jobstatus = "SUSPENDED";
                          break;
                      case OSARemotableTypes.E_JOB_STATUS_TYPE.SCANNED:
                          jobstatus = "SCANNED";
                          break;
                      default:
                          jobstatus = "ERROR";
                          break;
                     }
             }

             
             // result stays true even when the status is "ERROR".
             var data = new { result = true, uid = jUid, jobStatus = jobstatus, jobErrCode = "none" };
             JavaScriptSerializer oJSonSer = new JavaScriptSerializer();
             string strRes = oJSonSer.Serialize(data);
             


             return strRes;
    
        }
    }
}
