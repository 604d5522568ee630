/*
 * Base class for a simulated device job: it builds the job's id and registration, and drives its
 * status changes. The constructor gives the job an id, sends a creation event and registers it
 * with Device.TimeoutManager. After that, callers move the job along by assigning Status. Each
 * transition replaces the status details object, updates the UI status text, asks the subclass for
 * results through PrepareJobResults and sends events through Device.EventManager. Several branches
 * read shared Device.ControlPanel settings to choose outcomes, and some call Thread.Sleep on the
 * caller's thread. Reads of Elements, Uid, Status and JobId refresh LastActive.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using OSARemotableTypes;
using OsaSimulator.Events;
using OsaSimulator.Utility;
using OsaSimulator.WS;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Job Base Class;
    /// </summary>
    public abstract class Job : ITimeout
    {
        /// <summary>
        /// Because this base constructor runs before any subclass constructor body, the create
        /// event and the timeout registration both see the job before subclass constructors have
        /// filled in their own state.
        /// </summary>
        protected Job()
        {
            // The uid is set before the create event is built, so listeners receive a job that
            // already carries its id. _jobId itself exists already because field initialisers run
            // first.
            _jobId.uid = OsaSimulator.Utility.Utils.GetNewIDString("JB");

            // Details start as the READY type, while _status keeps the enum's default value until
            // the Status setter is first used.
            this._statusDetails = new JOB_STATUS_DETAILS_READY_TYPE();

            // The UI session id is copied only when a UI session exists; otherwise that part of
            // the id stays unset.
            if (Device.UiSession != null)
                _jobId.UISessionId = Device.UiSession.UISessionId;

            OsaSimulator.Events.JobCreateEvent evt = new OsaSimulator.Events.JobCreateEvent(this);
            Device.EventManager.SendEvent(evt);

            // Registration is the last step, so the job becomes subject to timeout removal only
            // after its id and create event are in place.
            Device.TimeoutManager.Add(this);
        }


        /// <summary>
        /// Settings for the job
        /// </summary>
        public XML_DOC_SET_TYPE Elements
        {
            // Both accessors refresh _lastActive, so reading the settings counts as activity just
            // as writing them does.
            get
            {
                _lastActive = DateTime.Now;
                return _elements;
            }
            set
            {
                _lastActive = DateTime.Now;
                _elements = value;
            }
        }

        /// <summary>
        /// Automatic Identifier of the Job
        /// </summary>
        public string Uid
        {
            get
            {
                _lastActive = DateTime.Now;
                return _jobId.uid;
            }
        }

        /// <summary>
        /// Results generated as the job returns.
        /// </summary>
        public JOB_RESULTS_ABSTRACT_TYPE Results
        {
            // Stays null until the first QUEUED, FINISHED, ERROR or SUSPENDED transition, or a
            // call to ProcessJobCancel, fills it through PrepareJobResults.
            get
            {
                return _results;
            }
        }

        /// <summary>
        /// When the job started.
        /// </summary>
        public DateTime StartedAt
        {
            get
            {
                // DateTime.MinValue until a STARTED transition records the start time.
                return this._startedAt;
            }
        }
        /// <summary>
        /// When the job stopped.
        /// </summary>
        public DateTime StoppedAt
        {
            get
            {
                // Written only by the FINISHED branch. The ERROR branch puts its stop time into
                // the details object but leaves this field unchanged.
                return this._stoppedAt;
            }
        }

        /// <summary>
        /// When the job was queued.
        /// </summary>
        public DateTime QueueAt
        {
            get
            {
                // Written only by the QUEUED branch.
                return this._queueat;
            }
        }

        /// <summary>
        /// Status of the job.
        /// </summary>
        public E_JOB_STATUS_TYPE Status
        {
            get
            {
                _lastActive = DateTime.Now;
                return this._status;
            }
            set
            {
                // The new value is stored before any side effect runs. There is no equality check,
                // so assigning the same status again repeats its events and waits. Values without
                // a case below are only stored.
                _lastActive = DateTime.Now;

                this._status = value;

                OsaSimulator.Events.Event evt = null;
                switch (this._status)
                {
                    default:
                        break;
                    // A ScanJob whose ReadEndNotified is set still takes the new status, but keeps
                    // its old details and start time and sends no events.
                    case E_JOB_STATUS_TYPE.STARTED:
                        //skip it
                        if (this is ScanJob && ((ScanJob)this).ReadEndNotified)
                        {

                        }
                        else
                        {
                            UI.UIProxy.JobStatus = "STARTED";

                            DETAILS_ON_JOB_EXECUTE_TYPE apDetails = new DETAILS_ON_JOB_EXECUTE_TYPE();
                            apDetails.JobId = _jobId;

                            // The execute event goes out first. The started event follows only
                            // after the STARTED details and start time are installed, so its
                            // listeners can read them.
                            evt = new JobExecuteEvent(this);
                            if (evt != null)
                                Device.EventManager.SendEvent(evt);

                            JOB_STATUS_DETAILS_STARTED_TYPE details = new JOB_STATUS_DETAILS_STARTED_TYPE();
                            _statusDetails = details;
                            details.started_at = _startedAt = DateTime.Now;
                            details.errorList = null;

                            // Send out Started as soon as we begin processing.
                            evt = new JobStartedEvent(this);
                            if (evt != null)
                                Device.EventManager.SendEvent(evt);
                        }
                        break;
                    case E_JOB_STATUS_TYPE.SCANNED:
                        {
                        // Elements must be set and hold at least one complex entry, or the
                        // indexing below throws.
                        UI.UIProxy.JobStatus = "SCANNED";
                        COMPLEX_SET_TYPE scanDialogSettings = this.Elements.complex[0];

                        SuperDuperComplexNestedStructureNavigationHelper navHelper = new SuperDuperComplexNestedStructureNavigationHelper();

                        PROPERTY_SET_TYPE nextScanDialog = null, orignalSource = null;
                        // Only these four job kinds supply the scan-dialog flag and the original
                        // source. For any other job both stay null, yet the details below read
                        // orignalSource.Value.
                        if (this is ScanJob)
                        {
                            ScanJob scanJob = this as ScanJob;
                            nextScanDialog = scanJob.NextScanDialog;
                            orignalSource = scanJob.OriginalSource;
                        }
                        else if (this is FaxSend)
                        {
                            FaxSend saveFax = this as FaxSend;
                            nextScanDialog = saveFax.NextScanDialog;
                            orignalSource = saveFax.OriginalSource;
                        }
                        else if (this is IFaxSend)
                        {
                            IFaxSend saveFax = this as IFaxSend;
                            nextScanDialog = saveFax.NextScanDialog;
                            orignalSource = saveFax.OriginalSource;
                        }
                        else if (this is CopyJob)
                        {
                            CopyJob copyJob = this as CopyJob;
                            nextScanDialog = copyJob.NextScanDialog;
                            orignalSource = copyJob.OriginalSource;
                        }

                        JOB_STATUS_DETAILS_SCANNED_TYPE details = new JOB_STATUS_DETAILS_SCANNED_TYPE();
                        _statusDetails = details;
                        // PageValue is filled from the job's count before any increment in the
                        // blocks below.
                        details.originalsource = orignalSource.Value;

                        if (this is ScanJob)
                        {
                            // The subclass's PageCount is used here; it is this class's PageCount
                            // unless the subclass declares its own.
                            details.PageValue = ((ScanJob)this).PageCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            if (nextScanDialog != null)
                            {
                                // Uppercasing with the invariant culture and comparing to "TRUE"
                                // matches any casing, such as "true" or "True". A null Value would
                                // throw.
                                if (string.Compare(nextScanDialog.Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture), "TRUE") == 0)
                                {

                                    DETAILS_ON_SCAN_COMPLETED_TYPE cmp = new DETAILS_ON_SCAN_COMPLETED_TYPE();
                                    // The post-increment reports the current count and then
                                    // advances it. For example, with PageCount 1 the details and
                                    // the event both carry "1", and the next SCANNED transition
                                    // sees 2.
                                    cmp.PageCount = (((ScanJob)this).PageCount++).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    evt = new OnScanCompleted(this, cmp.PageCount, orignalSource.Value);
                                    if (evt != null)
                                        Device.EventManager.SendEvent(evt);

                                }
                            }
                        }

                        if (this is FaxSend)
                        {
                            // Same rule as the ScanJob block, applied to FaxSend's count.
                            details.PageValue = ((FaxSend)this).PageCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            if (nextScanDialog != null)
                            {
                                if (string.Compare(nextScanDialog.Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture), "TRUE") == 0)
                                {

                                    DETAILS_ON_SCAN_COMPLETED_TYPE cmp = new DETAILS_ON_SCAN_COMPLETED_TYPE();
                                    cmp.PageCount = (((FaxSend)this).PageCount++).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    evt = new OnScanCompleted(this, cmp.PageCount, orignalSource.Value);
                                    if (evt != null)
                                        Device.EventManager.SendEvent(evt);

                                }
                            }
                        }

                        if (this is IFaxSend)
                        {
                            // Same rule, applied to IFaxSend's count.
                            details.PageValue = ((IFaxSend)this).PageCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            if (nextScanDialog != null)
                            {
                                if (string.Compare(nextScanDialog.Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture), "TRUE") == 0)
                                {

                                    DETAILS_ON_SCAN_COMPLETED_TYPE cmp = new DETAILS_ON_SCAN_COMPLETED_TYPE();
                                    cmp.PageCount = (((IFaxSend)this).PageCount++).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    evt = new OnScanCompleted(this, cmp.PageCount, orignalSource.Value);
                                    if (evt != null)
                                        Device.EventManager.SendEvent(evt);

                                }
                            }
                        }

                        if (this is CopyJob)
                        {
                            // Same rule, applied to CopyJob's count.
                            details.PageValue = ((CopyJob)this).PageCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            if (nextScanDialog != null)
                            {
                                if (string.Compare(nextScanDialog.Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture), "TRUE") == 0)
                                {

                                    DETAILS_ON_SCAN_COMPLETED_TYPE cmp = new DETAILS_ON_SCAN_COMPLETED_TYPE();
                                    cmp.PageCount = (((CopyJob)this).PageCount++).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    evt = new OnScanCompleted(this, cmp.PageCount, orignalSource.Value);
                                    if (evt != null)
                                        Device.EventManager.SendEvent(evt);

                                }
                            }
                        }
                        }
                        break;
                    case E_JOB_STATUS_TYPE.QUEUED:
                        {
                            UI.UIProxy.JobStatus = "QUEUED";
                            // The queue position is left null. Results are prepared before the
                            // event is sent, so JobCompletedEvent, the same event type the
                            // terminal branches use, already carries them.
                            JOB_STATUS_DETAILS_QUEUED_TYPE details = new JOB_STATUS_DETAILS_QUEUED_TYPE();
                            _statusDetails = details;
                            details.queue_at = _queueat = DateTime.Now;
                            details.pos_inqueue = null;
                            _results = this.PrepareJobResults();

                            evt = new JobCompletedEvent(this, _jobId.jobtype);
                            if (evt != null)
                                Device.EventManager.SendEvent(evt);
                        }
                        break;
                    case E_JOB_STATUS_TYPE.FINISHED:
                        {
                            UI.UIProxy.JobStatus = "FINISHED";

                            // When the EA session is enabled, the panel's simulateJob control is
                            // re-enabled as the job ends. The ERROR, SUSPENDED and
                            // ProcessJobCancel paths do the same.
                            if (Device.EaSession.Enabled)
                                Device.ControlPanel.simulateJob.Enabled = true;

                            JOB_STATUS_DETAILS_FINISHED_TYPE details = new JOB_STATUS_DETAILS_FINISHED_TYPE();
                            _statusDetails = details;
                            details.started_at = _startedAt;
                            details.stopped_at = _stoppedAt = DateTime.Now;
                            details.errorList = null;

                            // Results are built after the FINISHED details are installed and
                            // before the event, so listeners see both.
                            _results = this.PrepareJobResults();

                            evt = new JobCompletedEvent(this, _jobId.jobtype);
                            if (evt != null)
                            {
                                Device.EventManager.SendEvent(evt);

                                // The native-job accounting id is cleared only after the
                                // completion event has been sent.
                                if (Device.ControlPanel.GetNativeJobAccId != null)
                                {
                                    Device.ControlPanel.GetNativeJobAccId = null;
                                }
                            }
                        }
                        break;
                    //Further the Application will try to GetNativeJobAccId for Jobid Returned in Start NativeJob, So GetNativeJobAccId need to be cleared.
                    case E_JOB_STATUS_TYPE.CANCELED:
                        // The setter's CANCELED case only clears the accounting id. It builds no
                        // details or results and sends no events, because ProcessJobCancel does
                        // that work.
                        if (Device.ControlPanel.GetNativeJobAccId != null)
                        {
                            Device.ControlPanel.GetNativeJobAccId = null;
                        }
                        break;
                    case E_JOB_STATUS_TYPE.ERROR:
                        {

                            UI.UIProxy.JobStatus = "ERROR";

                            if (Device.EaSession.Enabled)
                                Device.ControlPanel.simulateJob.Enabled = true;

                            // With no executing job, the method returns after the UI text and
                            // panel update. The status is already ERROR, but the details, results
                            // and events stay as they were.
                            if (Device.JobExecutionEngine.ExecutingJob == null)
                            {
                                return;

                            }

                            // The error details always hold exactly one ERROR_TYPE entry.
                            JOB_STATUS_DETAILS_ERROR_TYPE details = new JOB_STATUS_DETAILS_ERROR_TYPE();
                            _statusDetails = details;
                            details.errorList = new ERROR_TYPE[1];
                            details.errorList[0] = new ERROR_TYPE();

                            OSAJobResult jobResult = new OSAJobResult();
                            E_OSA_ERROR_MAINCODE_TYPE jobErrorMainCode = (new E_OSA_ERROR_MAINCODE_TYPE());

                            // For non-native print and scan jobs, the error code and the follow-up
                            // outcome come from the matching panel settings. Other non-native
                            // types get a default code and the default result. Native jobs take
                            // only the result, so their code stays the default.
                            if (!Device.ControlPanel.isJobNativeJob)
                            {
                                if (this._jobId.jobtype == E_MFP_JOB_TYPE.PRINT)
                                {
                                    jobErrorMainCode = Device.ControlPanel.printJobSettingDetails.JobErrorMainCode;
                                    jobResult = Device.ControlPanel.printJobSettingDetails.JobResult;
                                }
                                else if (this._jobId.jobtype == E_MFP_JOB_TYPE.SCAN)
                                {
                                    jobErrorMainCode = Device.ControlPanel.scanJobSettingDetails.JobErrorMainCode;
                                    jobResult = Device.ControlPanel.scanJobSettingDetails.JobResult;
                                }
                                else
                                {
                                    jobErrorMainCode = (new E_OSA_ERROR_MAINCODE_TYPE());
                                }
                            }
                            else
                            {
                                jobResult = Device.ControlPanel.NativeJobSettingsMade.JobResult;
                            }

                            details.errorList[0].code = jobErrorMainCode;

                            // The first completion event reports the ERROR details, with results
                            // prepared at that point.
                            _results = this.PrepareJobResults();

                            evt = new JobCompletedEvent(this, _jobId.jobtype);
                            if (evt != null)
                                Device.EventManager.SendEvent(evt);

                            JOB_STATUS_DETAILS_FINISHED_TYPE detailsFinished = new JOB_STATUS_DETAILS_FINISHED_TYPE();
                            JOB_STATUS_DETAILS_CANCELED_TYPE detailsCanceled = new JOB_STATUS_DETAILS_CANCELED_TYPE();

                            // After the configured delay, the details are replaced by FINISHED
                            // details (which keep the error code) or by CANCELED details. _status
                            // itself stays ERROR.
                            System.Threading.Thread.Sleep(Device.UserConfig.MillisecondsBetweenJobStateChanges);
                            // If jobResult is neither FINISHED nor CANCELED, the ERROR details
                            // remain and the second event below repeats them.
                            if (jobResult == OSAJobResult.FINISHED)
                            {
                                _statusDetails = detailsFinished;
                                detailsFinished.errorList = new ERROR_TYPE[1];
                                detailsFinished.errorList[0] = new ERROR_TYPE();
                                detailsFinished.errorList[0].code = jobErrorMainCode;
                                detailsFinished.started_at = this._startedAt;
                                detailsFinished.stopped_at = DateTime.Now;
                                UI.UIProxy.JobStatus = "FINISHED";
                            }
                            else if (jobResult == OSAJobResult.CANCELED)
                            {
                                _statusDetails = detailsCanceled;
                                detailsCanceled.canceled_at = DateTime.Now;
                                UI.UIProxy.JobStatus = "CANCELED";

                            }

                            // The second event announces the follow-up details. Results are not
                            // prepared again, so Results still reflects the ERROR stage.
                            evt = new JobCompletedEvent(this, _jobId.jobtype);
                            if (evt != null)
                            {
                                Device.EventManager.SendEvent(evt);

                                if (Device.ControlPanel.GetNativeJobAccId != null)
                                {
                                    Device.ControlPanel.GetNativeJobAccId = null;
                                }
                            }
                        }
                        break;
                    case E_JOB_STATUS_TYPE.SUSPENDED:
                        {
                            UI.UIProxy.JobStatus = "SUSPENDED";

                            // The configured delay runs first, before any outcome is chosen or any
                            // event sent.
                            System.Threading.Thread.Sleep(Device.UserConfig.MillisecondsBetweenJobStateChanges);

                            if (Device.EaSession.Enabled)
                                Device.ControlPanel.simulateJob.Enabled = true;

                            OSAJobResult jobResult = new OSAJobResult();

                            if (Device.ControlPanel.isJobNativeJob)
                            {
                                // The native outcome is decided by comparing the enum's name text
                                // with "FINISHED"; any other value counts as canceled.
                                if ("FINISHED" == Device.ControlPanel.NativeJobSettingsMade.JobResult.ToString())
                                {
                                    jobResult = OSAJobResult.FINISHED;
                                }
                                else
                                {
                                    jobResult = OSAJobResult.CANCELED;
                                }
                            }
                            else
                            {
                                JobConfigSettings sj = null;

                                // Print jobs use the print settings. Every other job type, not
                                // only scan, uses the scan settings.
                                if(this.JobId.jobtype == E_MFP_JOB_TYPE.PRINT)
                                {
                                    sj = Device.ControlPanel.printJobSettingDetails;
                                }
                                else
                                {
                                    sj = Device.ControlPanel.scanJobSettingDetails;
                                }
                                
                                if (sj.JobResult == OSAJobResult.FINISHED)
                                {
                                    jobResult = OSAJobResult.FINISHED;
                                }
                                else
                                {
                                    jobResult = OSAJobResult.CANCELED;
                                }
                            }
                            
                            // A FINISHED outcome keeps SUSPENDED details and shows "FINISHED" in
                            // the UI. Any other outcome installs CANCELED details, while _status
                            // stays SUSPENDED.
                            if (jobResult == OSAJobResult.FINISHED)
                            {
                                JOB_STATUS_DETAILS_SUSPENDED_TYPE details = new JOB_STATUS_DETAILS_SUSPENDED_TYPE();

                                _statusDetails = details;
                                details.errorList = null;
                                UI.UIProxy.JobStatus = "FINISHED";
                            }
                            else
                            {
                                JOB_STATUS_DETAILS_CANCELED_TYPE details = new JOB_STATUS_DETAILS_CANCELED_TYPE();

                                _statusDetails = details;

                                UI.UIProxy.JobStatus = "CANCELED";
                            }

                            this._results = this.PrepareJobResults();

                            evt = new JobCompletedEvent(this, _jobId.jobtype);
                            if (evt != null)
                            {
                                Device.EventManager.SendEvent(evt);

                                if (Device.ControlPanel.GetNativeJobAccId != null)
                                {
                                    Device.ControlPanel.GetNativeJobAccId = null;
                                }
                            }
                        }
                        break;

                        
                }
            }
        }

        /// <summary>
        /// Writes _status directly rather than through the Status setter, so none of the setter's
        /// branches run, including the clearing of GetNativeJobAccId. The details and the results'
        /// job status are set to canceled for every model. Only the model checks below decide which
        /// events are sent and in which order; other models get no events and no status change.
        /// </summary>
        public void ProcessJobCancel()
        {

            UI.UIProxy.JobStatus = "CANCELED";

            if (Device.EaSession.Enabled)
                Device.ControlPanel.simulateJob.Enabled = true;
            OsaSimulator.Events.Event evt = null;

            JOB_STATUS_DETAILS_CANCELED_TYPE details = new JOB_STATUS_DETAILS_CANCELED_TYPE();
            this._statusDetails = details;
            details.canceled_at = DateTime.Now;//OPEN_RC_BUGZID:33157(ExecuteCopy_189f RemoveJob-JobAcct_JobAcctDataConflict)

            // PrepareJobResults must return a JOB_RESULTS_BASE_TYPE, or the cast on the next line
            // throws. The results are then forced to report CANCELED.
            _results = this.PrepareJobResults();
            ((JOB_RESULTS_BASE_TYPE)_results).jobstatus.status = E_JOB_STATUS_TYPE.CANCELED;
            if (Device.OSA20Model() || Device.OSA30Model() || Device.OSA32Model())
            {
                // On these models the job briefly reads SUSPENDED while the completion event is
                // sent. It then becomes CANCELED, and the cancel event follows after the
                // configured delay.
                _status = E_JOB_STATUS_TYPE.SUSPENDED;

                evt = new OsaSimulator.Events.JobCompletedEvent(this, this._jobId.jobtype);
                if (evt != null)
                    Device.EventManager.SendEvent(evt);

                _status = E_JOB_STATUS_TYPE.CANCELED;
                System.Threading.Thread.Sleep(Device.UserConfig.MillisecondsBetweenJobStateChanges);

                evt = new OsaSimulator.Events.JobCancelEvent(this);
                if (evt != null)
                    Device.EventManager.SendEvent(evt);
            }
            else if (Device.OSA35Model() || Device.OSA40Model())
            {
                // On these models the order is reversed: the status becomes CANCELED first, the
                // cancel event is sent, then the completion event follows after the delay.
                _status = E_JOB_STATUS_TYPE.CANCELED;

                evt = new OsaSimulator.Events.JobCancelEvent(this);
                if (evt != null)
                    Device.EventManager.SendEvent(evt);
                System.Threading.Thread.Sleep(Device.UserConfig.MillisecondsBetweenJobStateChanges);

                evt = new OsaSimulator.Events.JobCompletedEvent(this, this._jobId.jobtype);
                if (evt != null)
                    Device.EventManager.SendEvent(evt);
            }
        }

        /// <summary>
        /// The concrete type of the returned object shows the current stage. Reading it does not
        /// refresh LastActive.
        /// </summary>
        public JOB_STATUS_DETAILS_ABSTRACT_TYPE StatusDetails
        {
            get
            {
                return this._statusDetails;
            }
        }


        public virtual OSA_JOB_ID_TYPE JobId
        {
            get
            {
                _lastActive = DateTime.Now;
                return _jobId;
            }
        }

        #region OSA_310_Support
        /// <summary>
        /// Called by the QUEUED, FINISHED, ERROR and SUSPENDED branches and by ProcessJobCancel.
        /// </summary>
        protected abstract JOB_RESULTS_ABSTRACT_TYPE PrepareJobResults();

        protected abstract JOB_RESULTS_ABSTRACT_TYPE PrepareNativeJobResults();

        //used to convert string to command format used in Results.   
        protected static string ConvertToJobResultFormat(string displayName)
        {
            if (displayName == null)
                throw new ArgumentNullException("displayName");

            string lower = displayName.ToLowerInvariant();

            lower = lower.Replace(' ', '-');
            return lower;
        }

        /// <summary>
        /// Default hooks: both validations and IsNextScanJobBuildEnabled report true, and
        /// UpdateJobCountToDeviceCounter does nothing, unless a subclass overrides them.
        /// </summary>
        public virtual bool ValidateDeliveryInfo()
        {
            return true;
        }

        public virtual bool ValidateJobParameters()
        {
            return true;

        }

        public virtual bool IsNextScanJobBuildEnabled()
        {
            return true;
        }

        public virtual void UpdateJobCountToDeviceCounter(int count)
        {
            return;
        }

        #endregion

        /// <summary>
        /// Returns 0 unless overridden.
        /// </summary>
        public virtual int ExecuteJob()
        {
            return 0;
        }

        /// <summary>
        /// Looks up the job by the uid held in eOsaExecuteJobOperation.currUid, which need not be
        /// this job. If a job is found, it is closed through CloseJobOperation with a null first
        /// argument and a fixed build number; if not, nothing happens.
        /// </summary>
        public void RemovejobFromJobManager()
        {
            WSDL_BUILD_NUMBER_TYPE ClientBuildNo = 0; 
            ClientBuildNo = (WSDL_BUILD_NUMBER_TYPE)4; 

            Job job = Device.JobManager[eOsaExecuteJobOperation.currUid];
            if (job != null)
            {
                OSA_JOB_ID_TYPE jobId = job.JobId;
                CloseJobOperation closeOperation = new CloseJobOperation(null, jobId, ClientBuildNo);
                closeOperation.RemoveJob();
            }
        }

        /// <summary>
        /// Starts at 1, so the first SCANNED transition reports page 1.
        /// </summary>
        int _pageCount = 1;
        public int PageCount
        {
            get
            {
                return _pageCount;
            }
            set
            {
                _pageCount = value;
            }
        }

        /// <summary>
        /// Starts at construction time and moves forward only through the accessors of Elements,
        /// Uid, Status and JobId.
        /// </summary>
        DateTime _lastActive = DateTime.Now;
        public DateTime LastActive
        {
            get
            {
                return _lastActive;
            }
        }

        #region ITimeout Members

        public TimeSpan TimeoutLimit
        {
            get
            {
                // Device.Config.JobTimeoutSeconds is read on every access, so a changed setting
                // applies at once; for example, 300 gives five minutes.
                return new TimeSpan(0, 0, 0, Device.Config.JobTimeoutSeconds, 0);
            }
        }

        public void Timeout()
        {
            // Only removes the job from Device.JobManager. It does not change the status or send
            // any event.
            Device.JobManager.Remove(this);
        }

        #endregion

        #region ScenarioToSimulateCancel
        /// <summary>
        /// A plain flag, neither read nor written elsewhere in this class.
        /// </summary>
        private bool _canceled = false;
        public bool IsCanceled
        {
            get
            {
                return this._canceled;
            }
            set
            {
                this._canceled = value;
            }
        }
        #endregion ScenarioToSimulateCancel
        #region ScenarioToSimulateCancel
        /// <summary>
        /// A plain flag, neither read nor written elsewhere in this class.
        /// </summary>
        private bool _eOSA = false;
        public bool IseOSA
        {
            get
            {
                return this._eOSA;
            }
            set
            {
                this._eOSA = value;
            }
        }
        #endregion ScenarioToSimulateCancel

        #region ScenarioExecutionNotentering
        /// <summary>
        /// A plain flag, neither read nor written elsewhere in this class.
        /// </summary>
        private bool _executing = false;
        public bool Executing
        {
            get
            {
                return this._executing;
            }
            set
            {
                this._executing = value;
            }
        }
        #endregion ScenarioExecutionNotentering
        /// <summary>
        /// volatile makes each read and write of this field visible across threads. The setter's
        /// side effects take no lock.
        /// </summary>
        private volatile OSARemotableTypes.E_JOB_STATUS_TYPE _status;
        private OSARemotableTypes.XML_DOC_SET_TYPE _elements;
        private OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE _results;
        private OSARemotableTypes.JOB_STATUS_DETAILS_ABSTRACT_TYPE _statusDetails;
        private DateTime _startedAt;
        private DateTime _stoppedAt;
        private DateTime _queueat;

        OSA_JOB_ID_TYPE _jobId = new OSA_JOB_ID_TYPE();
    }
}
