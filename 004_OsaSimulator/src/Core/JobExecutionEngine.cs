/*
 * Runs submitted jobs on thread-pool workers after checking authorization, parameters and, for
 * scans, whether another job holds the device. ExecuteJob validates the job, records it in a
 * bounded history, then queues _fakeExecute. That worker either replays the status, result and
 * error code chosen on the control panel, or steps the job through READY and QUEUED and its own
 * ExecuteJob until it reaches a terminal status. A static event, a lock and a worker counter,
 * shared by every instance, make a new worker wait while another is still running a job. When a
 * job ends, the worker removes the job named by eOsaExecuteJobOperation.currUid, clears the
 * device's fax and document filing flags and releases the next waiter.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Web.Services.Protocols;
using log4net;
using OsaSimulator.Utility;
using OsaSimulator.WS;
using OsaSimulator.UI;
using OsaSimulator.Events;
using OSARemotableTypes;
using System.Windows.Forms;
using System.IO;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Manages job execution.
    /// </summary>
    public class JobExecutionEngine
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Starts signaled, so the first worker does not block. ExecuteJob resets it before
        /// queueing, and each worker sets it in its finally block, which lets one waiter through at
        /// a time.
        /// </summary>
        private static ManualResetEvent jobExecutionComplete = new ManualResetEvent(true);
        /// <summary>
        /// Serializes waiting workers, so that only one passes WaitOne and resets the event before
        /// the next one checks it.
        /// </summary>
        private static readonly object jobWaitLock = new object();
        /// <summary>
        /// Workers between their start and their finally block. A job that returned early, such as
        /// a job build waiting for its next read, stays flagged Executing but has no worker left to
        /// set the event, so nothing waits for it.
        /// </summary>
        private static int runningWorkers;
        /// <summary>
        /// Set only when the job that is already executing is resubmitted as a scan. While it is
        /// true, the job is not added to the history again, workers skip the wait, and a SCANNED
        /// job skips the extra sleep in the state loop.
        /// </summary>
        private bool jobBuildEnabled;


        /// <summary>
        /// History of executed jobs, oldest first, trimmed by dropping entry 0 when its size equals
        /// Device.Config.ClosedJobCountLimit.
        /// </summary>
        private ArrayList _executedJobs = new ArrayList();
        private int fileCounterForPagesPerfile = 1;
        /// <summary>
        /// Initializes a new instance of the <see cref="JobExecutionEngine"/> class.
        /// </summary>
        public JobExecutionEngine()
        {
        }

        /// <summary>
        /// Executes the job.
        /// </summary>
        /// <param name="incomingJob">The job to execute.</param>

        public void ExecuteJob(Job incomingJob)
        {
            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::ExecuteJob() Begin");
            if (incomingJob == null) throw new ArgumentNullException("jb", Resource.ResourceManager["INVARGS"]);
            //first we check if this job is authorized to run

            if (!IsAuthorized(incomingJob)) return;

            // Delivery info is validated for every job, but the result is only used for native
            // print and scan jobs below.
            bool valid = incomingJob.ValidateDeliveryInfo();
            // eOSA jobs skip parameter validation. Any other job with invalid parameters is
            // rejected with a client fault before anything is queued.
            if (!incomingJob.IseOSA && !incomingJob.ValidateJobParameters())
            {
                string message = Resource.ResourceManager.FormatMessage("ARGSCONTXT", "");
                throw new OsaException(message, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("INVARGSCONTXT", ""));
            }
            // True when the control panel asks for a job replayed from its own native-job settings
            // instead of the job's own execution.
            bool isJobNativeJob = Device.ControlPanel.isJobNativeJob;

            switch (incomingJob.JobId.jobtype)
            {
                case E_MFP_JOB_TYPE.PRINT:
                    if (isJobNativeJob && !valid)
                    {
                        string message = Resource.ResourceManager.FormatMessage("ARGSNOTVALID", "");
                        throw new OsaException(message, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("INVARGS", ""));
                    }
                    break;

                case E_MFP_JOB_TYPE.SCAN:
                    // Fax, internet fax, document filing fax and document filing scan jobs bypass
                    // the resource check and the validity check entirely.
                    if (!Device.IsFaxjob && !Device.IsIFaxjob
                        && !Device.IsDFFaxjob && !Device.IsDFScanjob)
                    {
                        ScanJob scanJob = incomingJob as ScanJob;
                        // Resubmitting the job that is already executing continues that job, and
                        // the build flag is recomputed from it. eOSA jobs are asked whether a next
                        // build is enabled, and other jobs whether a build is enabled.
                        if (ExecutingJob != null && incomingJob.JobId == ExecutingJob.JobId)
                        {
                            if (scanJob.IseOSA)
                            {
                                jobBuildEnabled = scanJob.IsNextScanJobBuildEnabled();
                            }
                            else
                            {
                                jobBuildEnabled = scanJob.IsJobBuildEnabled();
                            }
                        }
                        else if (ExecutingJob != null && ExecutingJob.Status != E_JOB_STATUS_TYPE.SUSPENDED && ExecutingJob.Status != E_JOB_STATUS_TYPE.CANCELED && ExecutingJob.Status != E_JOB_STATUS_TYPE.ERROR && ExecutingJob.Status != E_JOB_STATUS_TYPE.READY)
                        {
                            // Another job that is executing in an active state (not suspended,
                            // canceled, errored or ready) holds the scanner, so a different scan
                            // job is refused with a resource-in-use fault.
                            string message = Resource.ResourceManager.FormatMessage("RESOURCEUSE", "");
                            throw new OsaException(message, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("RESINUSE", ""));
                        }
                        
                        scanJob.IsPaperAndSizeDetected();

                        if (isJobNativeJob && !valid)
                        {
                            string message = Resource.ResourceManager.FormatMessage("ARGSNOTVALID", "");
                            throw new OsaException(message, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("INVARGS", ""));
                        }
                    }
                    break;
            }

            // While a job build continues, the job is neither added to the history again nor does
            // it disable the simulate button.
            if (!jobBuildEnabled)
            {
                //If the executed job list is full, remove the oldest job in the list
                if (Device.Config.ClosedJobCountLimit == _executedJobs.Count)
                {
                    // Example: with a limit of 10 and 10 entries, entry 0 is dropped before the
                    // new job is added, which keeps the count at 10. The check is an equality, so
                    // trimming happens only when the size matches the limit exactly.
                    _executedJobs.RemoveAt(0);
                }
                _executedJobs.Add(incomingJob);
                // Stays disabled while a job runs. JobExecFromSimulateJob enables it again when a
                // native replay ends.
                Device.ControlPanel.simulateJob.Enabled = false;
            }

            // Reset before queueing, so a worker that starts while another job executes blocks
            // until some worker's finally block sets the event.
            jobExecutionComplete.Reset();
            // Returns at once, and the job runs on a thread-pool worker. Failures inside that
            // worker do not reach this caller.
            ThreadPool.QueueUserWorkItem(new WaitCallback(_fakeExecute), incomingJob);

            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::ExecuteJob() END");
        }
        /// <summary>
        /// Determines whether the specified job is authorized.
        /// </summary>
        /// <param name="incomingJob">The job that will be validated for runtime authorization.</param>
        /// <returns>
        /// 	<c>true</c> if the specified job is authorized; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsAuthorized(Job incomingJob)
        {

                // Offline mode skips the check. Otherwise a job the EA session refuses is marked
                // SUSPENDED. A non-eOSA job then raises a server fault, while an eOSA job just
                // yields false, so ExecuteJob returns without queueing it.
                if (!Device.ControlPanel.GotoOfflineModeSelected && !Device.EaSession.AuthorizeJob(incomingJob))
                {
                    incomingJob.Status = E_JOB_STATUS_TYPE.SUSPENDED;
                    if (!incomingJob.IseOSA)
                    {
                        string message = Resource.ResourceManager.FormatMessage("AUTHFAILED", "");
                        throw new OsaException(message, SoapException.ServerFaultCode, Resource.ResourceManager.FormatMessage("CANTAUTH", ""));
                    }
                    return false;
                }

              
            return true;
        }



        /// <summary>
        /// Gets the job that is being executed.
        /// </summary>
        /// <value>The executing job.</value>
        /// <remarks>
        /// 	<para> This job () is very close to being finished or is getting ready to execute. When you are ready to execute the job, call the <see cref="OsaSimulator.Core.JobExecutionEngine.ExecuteJob"/> method.</para>
        /// </remarks>
        public Job ExecutingJob
        {
            get
            {
                // Walks the job manager by index and returns the first job flagged Executing, or
                // null when no job is flagged.
                for (int x = 0; x < Device.JobManager.Count; x++)
                {
                    Job j = Device.JobManager[x];
                    if (j.Executing) return j;

                }

                return null;
            }
        }

        /// <summary>
        /// Gets the executed jobs.
        /// </summary>
        /// <value>A list of the jobs that were previously executed.</value>
        /// <remarks>
        /// 	<para>Use the object model to remove a job from the resulting ArrayList.</para>
        /// </remarks>
        public ArrayList ExecutedJobs
        {
            get
            {
                return this._executedJobs;
            }
        }

        /// <summary>
        /// Gets the executed job.
        /// </summary>
        /// <param name="jobid">The jobid.</param>
        public Job GetExecutedJob(OSA_JOB_ID_TYPE jobid)
        {
            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::GetExecutedJob() Begin");
            if (jobid == null) throw new ArgumentNullException("jobid", Resource.ResourceManager["INVARGS"]);

            // Matches on uid only. Because the history is kept oldest first, the oldest entry with
            // that uid is returned, and the method returns null when none matches.
            foreach (Job j in _executedJobs)
            {
                if (j.Uid == jobid.uid)
                {
                    return j;
                }
            }
            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::GetExecutedJob() End");
            return null;

        }


        /// <summary>
        /// a fake execution of a job
        /// </summary>
        /// <param name="incomingJob">The incoming job.</param>

        private void _fakeExecute(object incomingJob)
        {
            // A timeout of -1 makes WaitOne wait without limit.
            int waitTimeNextexec = -1;
            // Waits only when a job is flagged Executing, no job build is in progress, and another
            // worker is still between its start and its finally block. Otherwise the worker starts
            // at once.
            if (ExecutingJob != null && !jobBuildEnabled && runningWorkers > 0)
            {
                lock (jobWaitLock)
                {
                    jobExecutionComplete.WaitOne(waitTimeNextexec, false);
                    // Reset right after waking, inside the lock, so the next waiter blocks again
                    // until the current worker finishes.
                    jobExecutionComplete.Reset();
                }
            }
            Job currJob = incomingJob as Job;
            // Flagged before the counter is raised, so ExecutingJob reports this job from here on.
            // The flag is cleared in finally only once the job reaches a terminal status.
            currJob.Executing = true;
            // Paired with the decrement in finally, which runs on every exit path, including the
            // early return.
            Interlocked.Increment(ref runningWorkers);
            try
            {
                if (log.IsInfoEnabled) log.Info("JobExecutionEngine::_fakeExecute() Begin");
                if (incomingJob == null) throw new ArgumentNullException("incomingJob");

                // The job is taken out of the timeout manager while it runs and added back at the
                // end of the try block. An early return from inside the loop skips adding it back.
                Device.TimeoutManager.Remove(currJob);


                if (Device.ControlPanel.isJobNativeJob)
                {
                    JobExecFromSimulateJob(currJob);

                } //End of executing the native job section
                else
                {
                    //Before we start processing this job we check if it has been canceled

                    if (currJob.IsCanceled) currJob.ProcessJobCancel();
                    // Delay computed for this job and used before most state steps and again after
                    // a SCANNED step.
                    int msStateTrans = OsaSimulator.Utility.Utils.WaitTimebetweenJobStateTranstition(currJob);
                    while ((currJob.Status != E_JOB_STATUS_TYPE.FINISHED) &&
                        (currJob.Status != E_JOB_STATUS_TYPE.ERROR) &&
                        (currJob.Status != E_JOB_STATUS_TYPE.SUSPENDED) &&
                        (currJob.Status != E_JOB_STATUS_TYPE.CANCELED))
                    {

                        // No sleep happens before a READY job, so its move to QUEUED is immediate.
                        // A SCANNED job during a job build sleeps only once, inside its case.
                        if (!(jobBuildEnabled && currJob.Status == E_JOB_STATUS_TYPE.SCANNED))
                        {
                            if (currJob.Status != E_JOB_STATUS_TYPE.READY)
                            {
                                Thread.Sleep(msStateTrans);
                            }
                        }

                        switch (currJob.Status)
                        {
                            case E_JOB_STATUS_TYPE.READY:
                                currJob.Status = E_JOB_STATUS_TYPE.QUEUED;
                                break;
                            case E_JOB_STATUS_TYPE.SCANNED:

                                // Fax, internet fax, document filing fax and copy jobs stay
                                // SCANNED here, so the loop keeps cycling until their status is
                                // changed elsewhere.
                                if (!Device.IsFaxjob && !Device.IsIFaxjob && !Device.IsDFFaxjob && currJob.JobId.jobtype != E_MFP_JOB_TYPE.COPY)
                                {
                                    currJob.Status = E_JOB_STATUS_TYPE.QUEUED;
                                }
                                Thread.Sleep(msStateTrans);
                                break;
                            case E_JOB_STATUS_TYPE.QUEUED:
                                // The job's own ExecuteJob advances its status. A result of 2 ends
                                // the worker at once: the job stays flagged Executing unless its
                                // status is already terminal, and it is not added back to the
                                // timeout manager.
                                int executionStatus = currJob.ExecuteJob();
                                if (2 == executionStatus)
                                {
                                    return;
                                }
                                break;
                            // A STARTED job is polled every msStateTrans milliseconds until its
                            // status changes elsewhere. CANCELED and SUSPENDED also end the loop
                            // condition.
                            case E_JOB_STATUS_TYPE.STARTED:
                                break;
                            case E_JOB_STATUS_TYPE.CANCELED:
                                break;
                            case E_JOB_STATUS_TYPE.SUSPENDED:
                                break;
                        }
                    }
                }
                Device.TimeoutManager.Add(currJob);
            }
            finally
            {
                // Only a terminal status releases the job. After an early return on a non-terminal
                // status, the job stays flagged Executing and no later worker clears it.
                if (currJob.Status == E_JOB_STATUS_TYPE.FINISHED ||
                        currJob.Status == E_JOB_STATUS_TYPE.CANCELED ||
                        currJob.Status == E_JOB_STATUS_TYPE.SUSPENDED ||
                        currJob.Status == E_JOB_STATUS_TYPE.ERROR)
                {
                    currJob.Executing = false;
                    OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE wsdlBuildNumber = 0;
                    wsdlBuildNumber = (WSDL_BUILD_NUMBER_TYPE)4;

                    // The job closed is the one whose uid eOsaExecuteJobOperation.currUid holds,
                    // which need not be currJob. An OsaException from RemoveJob is ignored, so the
                    // rest of the cleanup still runs.
                    Job closingJob = Device.JobManager[eOsaExecuteJobOperation.currUid];
                    if (closingJob != null)
                    {
                        OSA_JOB_ID_TYPE jobid = closingJob.JobId;
                        CloseJobOperation closeJobOperation = new CloseJobOperation(null, jobid, wsdlBuildNumber);

                        try
                        {
                            closeJobOperation.RemoveJob();
                        }
                        catch (OsaException) { }

                    }

                    // Clearing these device-wide flags after a job ends makes the next CreateJob
                    // and ExecuteJob treat jobs as plain scan or print jobs again.
                    Device.IsFaxjob = false;
                    Device.IsIFaxjob = false;
                    Device.IsDFFaxjob = false;
                    Device.IsDFPrintjob = false;
                    Device.IsDFScanjob = false;
                    // When Device.OSA40Model() holds, the printer job log items gathered on the
                    // control panel are cleared with the job.
                    if (Device.OSA40Model())
                    {
                        if (Device.ControlPanel.PrinterDataInfoJobLogItems.Count > 0)
                        {

                            Device.ControlPanel.PrinterDataInfoJobLogItems.Clear();
                        }
                    }
                }

                Interlocked.Decrement(ref runningWorkers);
                // Setting the event releases one worker blocked in _fakeExecute, which then resets
                // the event again under jobWaitLock.
                jobExecutionComplete.Set();
            }
            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::_fakeExecute() End");
        }

        /// <summary>
        /// Generates the file names based on the current date.
        /// </summary>
        /// <returns>A new file name.</returns>
        private static string GenerateNewFileName()
        {
            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::GenerateNewFileName() Begin");
            try
            {
                // The yyyyMMddHHmmssff pattern gives 16 digits down to hundredths of a second, so
                // two names made within the same hundredth are equal.
                string fileTimeStamp = DateTime.Now.ToString("yyyyMMddHHmmssff", CultureInfo.InvariantCulture);
                string fileName = "scanFromMFP" + fileTimeStamp;
                return fileName;
            }
            catch (FormatException fe)
            {
                if (log.IsInfoEnabled) log.Error(fe.Message, fe);
            }
            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::GenerateNewFileName() End");
            // Reached only when formatting raised a FormatException.
            return string.Empty;

        }

        /// <summary>
        /// Method to create job when Native job is enabled and job status, jobresult,
        /// errorcode are provided through OSA simulator UI.
        /// </summary>
        /// <param name="currJob">Current Job</param>
        private void JobExecFromSimulateJob(Job currJob)
        {
            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::JobExecFromSimulateJob() Begin");
            bool cancelOperation = false;
            bool errorOperation = false;
            bool suspendedOperation = false;
            JobConfigSettings nativeDeviceSettings = null;

            if (Device.ControlPanel.isJobNativeJob)
            {
                // The loop below uses these settings for every step, including its sleep time.
                nativeDeviceSettings = Device.ControlPanel.NativeJobSettingsMade;
            }

            // Ends at a terminal status, or once one of the three flags is set. The flags end the
            // loop even when the status has not reached a terminal value.
            while ((currJob.Status != E_JOB_STATUS_TYPE.FINISHED) 
                && (currJob.Status != E_JOB_STATUS_TYPE.SUSPENDED) 
                && (currJob.Status != E_JOB_STATUS_TYPE.CANCELED) 
                && (currJob.Status != E_JOB_STATUS_TYPE.ERROR)
                && (!cancelOperation) 
                && (!errorOperation) 
                && (!suspendedOperation))
            {
                // Each step waits secStateTrans milliseconds, which defaults to 2000 in
                // JobConfigSettings.
                Thread.Sleep(nativeDeviceSettings.secStateTrans);
                switch (currJob.Status)
                {
                    case E_JOB_STATUS_TYPE.READY:
                        currJob.Status = E_JOB_STATUS_TYPE.QUEUED;
                        break;
                    case E_JOB_STATUS_TYPE.QUEUED:
                        // Only scan, print, copy and document filing jobs are advanced from
                        // QUEUED.
                        if ((currJob.JobId.jobtype == E_MFP_JOB_TYPE.SCAN) || (currJob.JobId.jobtype == E_MFP_JOB_TYPE.PRINT) 
                            || (currJob.JobId.jobtype == E_MFP_JOB_TYPE.COPY) || (currJob.JobId.jobtype == E_MFP_JOB_TYPE.DOCFILING))
                        {
                            // The configured enum values are compared by their names.
                            string jobStatus = nativeDeviceSettings.JobStatus.ToString();
                            string jobResult = nativeDeviceSettings.JobResult.ToString();
                            // An ERROR status aborts every job type and shows the error code in a
                            // modal box; the worker thread waits for it.
                            if ("ERROR" == jobStatus)
                            {
                                currJob.Status = E_JOB_STATUS_TYPE.ERROR;
                                errorOperation = true;
                                //Reseting the flag so that job can happen native way
                                Device.ControlPanel.isJobNativeJob = false;
                                string msg = Generic.TypeofErrorcode + nativeDeviceSettings.JobErrorCode;
                                MessageBox.Show(Device.ControlPanel, msg, Generic.ApplicationTitle, 
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
                            }
                            else if ((E_MFP_JOB_TYPE.PRINT == currJob.JobId.jobtype) && ("QUEUED" == jobStatus))
                            {
                                // Only print jobs go through STARTED, and only when the configured
                                // status is QUEUED. The result is then applied in the STARTED case
                                // on the next pass.
                                currJob.Status = E_JOB_STATUS_TYPE.STARTED; 
                            }
                            else if ("SUSPENDED" == jobStatus)
                            {
                                currJob.Status = E_JOB_STATUS_TYPE.SUSPENDED;
                                // Sleeps once more before the loop ends on the suspended flag.
                                Thread.Sleep(nativeDeviceSettings.secStateTrans);
                                suspendedOperation = true;
                                //Reseting the flag so that job can happen native way
                                Device.ControlPanel.isJobNativeJob = false;
                            }
                            else
                            {
                                // For any other configured status, a FINISHED result finishes the
                                // job and a CANCELED result cancels it through ProcessJobCancel.
                                // Any other result leaves the job QUEUED while still clearing the
                                // native flag.
                                if ("FINISHED" == jobResult)
                                {
                                    currJob.Status = E_JOB_STATUS_TYPE.FINISHED;
                                }
                                else if ("CANCELED" == jobResult)
                                {
                                    cancelOperation = true;
                                    currJob.ProcessJobCancel(); 
                                }
                                //Reseting the flag so that job can happen native way
                                Device.ControlPanel.isJobNativeJob = false;
                            }
                        }
                        break;
                    case E_JOB_STATUS_TYPE.STARTED:
                        // The same result handling as above, used for print jobs that passed
                        // through STARTED.
                        string jobResult1 = nativeDeviceSettings.JobResult.ToString();
                        if ("FINISHED" == jobResult1)
                        {
                            currJob.Status = E_JOB_STATUS_TYPE.FINISHED;
                        }
                        else if ("CANCELED" == jobResult1)
                        {
                            cancelOperation = true;
                            currJob.ProcessJobCancel();
                        }
                        //Reseting the flag so that job can happen native way
                        Device.ControlPanel.isJobNativeJob = false;
                        break;                    
                }
                    
            }
           // Enables the button again that ExecuteJob disabled for a new job.
           Device.ControlPanel.simulateJob.Enabled = true;
            if (log.IsInfoEnabled) log.Info("JobExecutionEngine::JobExecFromSimulateJob() End");
        }

        /// <summary>
        /// Method to send the file transferred event.
        /// </summary>
        /// <param name="job">Current running job</param>
        /// <param name="nameOfFile">Name of file</param>
        /// <param name="pagesInThisFile">Pages in this file</param>
        private static void SendFileTransferEvent(Job job, string nameOfFile, int pagesInThisFile)
        {
            OSARemotableTypes.DETAILS_ON_FILE_TRANSFERRED_TYPE dftt = new OSARemotableTypes.DETAILS_ON_FILE_TRANSFERRED_TYPE();
            dftt.filename = nameOfFile;
            dftt.mfpjobid = new OSARemotableTypes.MFP_JOB_ID_TYPE();
            dftt.mfpjobid.Item = job.JobId;
            dftt.pagecount = pagesInThisFile.ToString(CultureInfo.InvariantCulture);
            dftt.result = true;         
            // The event carries the job, the page count as invariant-culture text, the file name
            // and a success flag, and is sent through the device's event manager.
            Event e = new OnFileTransferred(job, pagesInThisFile.ToString(CultureInfo.InvariantCulture), nameOfFile, true);                        
            
            if (e != null)
            {
                Device.EventManager.SendEvent(e);
            }
        }

        /// <summary> 
        /// Method to Correct File Extension.
        /// </summary>
        /// <param name="fileExtension">File Extension</param>
        ///  <returns>Corrected File Extension</returns>
        private static string CorrectFileExtn(string fileExtension)
        {
            if (log.IsInfoEnabled) log.Info(" JobExecutionEngine::CorrectFileExtn() Begin");
            // Maps format names to file extensions: JPEG becomes jpg, each listed PDF variant
            // becomes pdf, XPS becomes xps and TIFF becomes tif. Any other value, including
            // lower-case names, is returned unchanged.
            if (fileExtension == "JPEG")
            {
                fileExtension = "jpg";
            }
            else if (fileExtension == "ENCRYPT_PDF" || fileExtension == "COMPACT_PDF" 
                 || fileExtension == "COMPACT_PDF_ULTRA_FINE" || fileExtension == "ENCRYPT_COMPACT_PDF" 
                 || fileExtension == "ENCRYPT_COMPACT_PDF_ULTRA_FINE" || fileExtension == "PDF" || fileExtension == "PDFA" 
                 || fileExtension == "COMPACT_PDFA" || fileExtension == "COMPACT_PDFA_ULTRA_FINE")
            {
                fileExtension = "pdf";
            }
            else if (fileExtension == "XPS")
            {
                fileExtension = "xps";
            }
            else if (fileExtension == "TIFF")
            {
                fileExtension = "tif";
            }
            if (log.IsInfoEnabled) log.Info(" JobExecutionEngine::CorrectFileExtn() End");
            return fileExtension;
        }

        /// <summary>
        /// Method to validate the color mode photoType based on Color Model.
        /// This method checks whther given color mode is equal to machine color mode.
        /// </summary>
        /// <param name="colorMode">Color Mode</param>
        /// <returns>Boolean value(True/False).</returns>
        public static bool IsColorMode(PROPERTY_SET_TYPE colorMode)
        {
            if (log.IsInfoEnabled) log.Info(" JobExecutionEngine::IsColorMode() begin ");
            bool isColorMode = false;
            if (colorMode != null)
            {
                // Example: FULL_COLOR yields true. AUTO yields true only when the user's default
                // color mode is one of the full-color spellings, and that check also accepts
                // Full-Color. A null property or any other value yields false.
                if (colorMode.Value == "FULL-COLOR" || colorMode.Value == "FULL_COLOR" || colorMode.Value == "FULLCOLOR")
                {
                    isColorMode = true;
                }
                else if (colorMode.Value == "AUTO")
                {
                    if (Device.UserConfig.DefaultColorMode == "FULL-COLOR" || Device.UserConfig.DefaultColorMode == "FULL_COLOR" || Device.UserConfig.DefaultColorMode == "FULLCOLOR" || Device.UserConfig.DefaultColorMode == "Full-Color")
                    {
                        isColorMode = true;
                    }

                }
            }
            if (log.IsInfoEnabled) log.Info(" JobExecutionEngine::IsColorMode() End ");
            return isColorMode;
        }

    }
}
