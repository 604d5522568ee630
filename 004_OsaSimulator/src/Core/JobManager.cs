using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Web.Services.Protocols;
using log4net;
using OsaSimulator.UI;
using OSARemotableTypes;

namespace OsaSimulator.Core
{
    /// <summary>
    /// This class manages simulated device jobs.
    /// </summary>
    public class JobManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        // how many active scan jobs
        private int _activeScanJobCount;
        // how many active print jobs
        private int _activePrintJobCount;
        // a list of the jobs managed
        private ArrayList _jobs = new ArrayList(18);
        /// <summary>
        /// Initializes a new instance of the <see cref="JobManager"/> class.
        /// </summary>
        public JobManager()
        {
        }



        /// <summary>
        /// Creates the job.
        /// </summary>
        /// <param name="type">The type of job to create.</param>
        /// <returns>A new <see cref="Job"/> object.</returns>
        public Job CreateJob(E_MFP_JOB_TYPE type)
        {
            if (log.IsInfoEnabled) log.Info("JobManager::CreateJob() Begin");
            // Not _jobs: a new job's create event takes the EventManager lock, which is held while
            // the event manager reads this manager's indexer.
            lock (this)
            {
            if (E_MFP_JOB_TYPE.PRINT == type)
            {
                // The check rejects creation once the count reaches the limit.
                if (ActivePrintJobCount >= Device.Config.PrintJobCountLimit)
                {
                    string message = Resource.ResourceManager.FormatMessage("QUEUEFULL", "");
                    throw new OsaException(message, SoapException.ServerFaultCode, Resource.ResourceManager.FormatMessage("JOBQUEUE", ""));
                }
            }
            else
            {
                // Every job type other than print, including copy, doc filing and unsupported
                // types, is checked against the scan limit.
                if (AciveScanJobCount >= Device.Config.ScanJobCountLimit)
                {
                    string message = Resource.ResourceManager.FormatMessage("QUEUEFULL", "");
                    throw new OsaException(message, SoapException.ServerFaultCode, Resource.ResourceManager.FormatMessage("JOBQUEUE", ""));
                }
            }

            Job j = null;
            switch (type)
            {
                case E_MFP_JOB_TYPE.SCAN:
                    // A scan request becomes a fax, iFax or scan job depending on the device flags
                    // set before the call.
                    if (Device.IsFaxjob || Device.IsDFFaxjob)
                    {
                        j = new FaxSend();
                    }
                    else if (Device.IsIFaxjob)
                    {
                        j = new IFaxSend();
                    }
                    else
                    {
                        j = new ScanJob();
                    }
                    // These counters are updated inside the lock and are never decremented in
                    // this class.
                    AciveScanJobCount++;
                    break;
                case E_MFP_JOB_TYPE.PRINT:
                    if (Device.IsDFPrintjob)
                    {
                        j = new DFPrint();
                    }
                    else
                    {
                        j = new PrintJob();
                    }
                    ActivePrintJobCount++;
                    break;
                case E_MFP_JOB_TYPE.COPY:
                    j = new CopyJob();
                    AciveScanJobCount++;
                    break;
                case E_MFP_JOB_TYPE.DOCFILING:
                    j = new DocfilingJob();
                    AciveScanJobCount++;
                    break;
                default:
                    // An unsupported type is rejected after the limit check but before any counter
                    // changes.
                    string msg = Resource.ResourceManager.FormatMessage("OPERATIONNOTSUPPORT", "");
                    throw new OsaException(msg, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("ACTIONNOTSUPPORTED", ""));
            }

            lock (_jobs)
            {
                _jobs.Add(j);
            }

            if (log.IsInfoEnabled) log.Info("JobManager::CreateJob() End");
            return j;
            }
        }



        /// <summary>
        /// Gets the <see cref="Job"/> object with the specified jobid.
        /// </summary>
        public Job this[OSA_JOB_ID_TYPE jobid]
        {
            get
            {
                if (jobid == null) throw new ArgumentNullException("jobid", Resource.ResourceManager["INVARGS"]);

                Job ret = null;

                lock (_jobs)
                {
                    for (int x = 0; x < _jobs.Count; x++)
                    {
                        Job j = (Job)_jobs[x];
                        // A job matches only when uid, type and UI session all match.
                        if (jobid.uid == j.JobId.uid
                            && jobid.jobtype == j.JobId.jobtype
                            && jobid.UISessionId == j.JobId.UISessionId)
                        {
                            ret = j;
                            break;
                        }
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Gets the <see cref="Job"/> object with the specified uid.
        /// </summary>
        public Job this[string uid]
        {
            get
            {
                Job ret = null;

                lock (_jobs)
                {
                    for (int x = 0; x < _jobs.Count; x++)
                    {
                        Job j = (Job)_jobs[x];
                        if (uid == j.Uid)
                        {
                            ret = j;
                            break;
                        }
                    }
                }

                return ret;

            }
        }

        /// <summary>
        /// Gets the <see cref="Job"/> object at the specified index in the managed jobs.
        /// </summary>
        public Job this[int index]
        {
            get
            {
                Job j = null;

                lock (_jobs)
                {
                    try
                    {
                        // An index out of range returns null instead of throwing.
                        j = _jobs[index] as Job;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                }
                return j;
            }

        }



        /// <summary>
        /// Gets the current job from the mfp.
        /// </summary>
        /// <param name="jobType">a string representation of the job type.</param>
        /// <param name="jobId">The job unique id.</param>
        /// <returns>A <see cref="Job"/> object.</returns>
        public Job GetCurrentJob(string jobType, string jobId)
        {
            // The literal text "null", compared case-insensitively, is treated as a missing
            // argument; an actual null reference passes this check.
            if (String.Compare(jobType, "null", true, CultureInfo.InvariantCulture) == 0) throw new ArgumentNullException("jobType");
            if (String.Compare(jobId, "null", true, CultureInfo.InvariantCulture) == 0) throw new ArgumentNullException("jobId");

            Job ret = null;

            lock (_jobs)
            {
                for (int x = 0; x < _jobs.Count; x++)
                {
                    Job j = (Job)_jobs[x];
                    // Fax types and doc-filing jobs are mapped to the job type they were created
                    // as, such as FAXSEND to SCAN, before comparing.
                    if (jobType == "FAXSEND" || jobType == "IFAXSEND")
                    {
                        jobType = "SCAN";
                    }
                    else if (jobType == "DOCFILING")
                    {
                        if (Device.IsDFScanjob || Device.IsDFFaxjob)
                        {
                            jobType = "SCAN";
                        }
                        else if (Device.IsDFPrintjob)
                        {
                            jobType = "PRINT";
                        }
                        else
                        {
                            jobType = "DOCFILING";
                        }
                    }
                    // The match uses the type and uid only, so the UI session is ignored.
                    if (jobType == j.JobId.jobtype.ToString() && jobId == j.JobId.uid)
                    {
                        ret = j;
                        break;
                    }
                }
            }

            // Unlike the indexers, this lookup throws instead of returning null.
            if (ret == null)
            {
                string msg = Resource.ResourceManager.FormatMessage("INVALIDRES", "");
                throw new OsaException(msg, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("RESNOTFOUND", ""));
            }

            return ret;

        }



        /// <summary>
        /// Gets or sets the total managed active scan jobs.
        /// </summary>
        /// <value>The active scan job count.</value>
        /// <remarks>
        /// 	<para>It is called scan job because it can be a fax, ifax, scan or copy job</para>
        /// </remarks>
        public int AciveScanJobCount
        {
            get { return _activeScanJobCount; }
            set { _activeScanJobCount = value; }
        }

        /// <summary>
        /// Gets or sets the total managed active print jobs.
        /// </summary>
        /// <value>The active print job count.</value>
        public int ActivePrintJobCount
        {
            get { return _activePrintJobCount; }
            set { _activePrintJobCount = value; }
        }

        /// <summary>
        /// Gets the count of managed jobs.
        /// </summary>
        /// <value>The count of managed jobs.</value>
        public int Count
        {

            get
            {
                int same;
                lock (_jobs)
                {
                    same = _jobs.Count;
                }

                return same;
            }

        }



        /// <summary>
        /// Removes the specified jobid.
        /// </summary>
        /// <param name="jobid">The jobid.</param>
        public void Remove(OSA_JOB_ID_TYPE jobid)
        {
            if (log.IsInfoEnabled) log.Info("JobManager::Remove() Begin");
            if (jobid == null) throw new ArgumentNullException("jobid", Resource.ResourceManager["INVARGS"]);

            lock (_jobs)
            {
                for (int x = 0; x < _jobs.Count; x++)
                {
                    Job j = (Job)_jobs[x];
                    // This is a reference comparison of OSA_JOB_ID_TYPE unless that type overloads
                    // ==, so an equal copy of an id may not match.
                    if (jobid == j.JobId)
                    {
                        _jobs.RemoveAt(x);
                        break;
                    }
                }
            }

            if (log.IsInfoEnabled) log.Info("JobManager::Remove() End");
        }

        /// <summary>
        /// Removes the specified j.
        /// </summary>
        /// <param name="j">The j.</param>
        public void Remove(Job j)
        {
            if (log.IsInfoEnabled) log.Info("JobManager::Remove() Begin");
            if (j == null) throw new ArgumentNullException("j", Resource.ResourceManager["INVARGS"]);

            lock (_jobs)
            {
                for (int x = 0; x < _jobs.Count; x++)
                {
                    Job o = (Job)_jobs[x];
                    // Removes only the first job with the matching uid.
                    if (j.Uid == o.Uid)
                    {
                        _jobs.RemoveAt(x);
                        break;
                    }
                }
            }

            if (log.IsInfoEnabled) log.Info("JobManager::Remove() End");

        }


    }
}
