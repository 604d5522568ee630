/*
 * Simulates a fax-send job on an emulated device. Property getters read the job's settings from
 * the first complex set in Elements, using hyphenated lower-case names for non-eOSA jobs and
 * PascalCase names for eOSA jobs, and most of them upper-case the value in place.
 * ValidateJobParameters and CheckValidCombination read those getters before the job runs.
 * ExecuteJob moves the job status through suspension, optional dialogs and timed STARTED and
 * FINISHED stages, and returns a numeric code. PrepareJobResults builds the scan-type result
 * record from fixed values, or for native jobs from control panel log items that it clears
 * afterwards.
 */
using System;
using System.Globalization;
using OsaSimulator.Utility;
using static OsaSimulator.Resource;
using System.Windows.Forms;
using log4net;
using System.Reflection;
using OsaSimulator.UI;
using System.Threading;

namespace OsaSimulator.Core
{
    public class FaxSend : Job
    {
        #region "Members"

        /// <summary>
        /// Shared lookup object that every setting getter below calls to find a property by name
        /// inside a complex set. The getters pass it the first complex set of Elements, except
        /// NextScanDialog on non-eOSA jobs, which passes the set nested one level deeper.
        /// </summary>
        private SuperDuperComplexNestedStructureNavigationHelper helper = new SuperDuperComplexNestedStructureNavigationHelper();
        /// <summary>
        /// One log4net logger for the class. Every call in this file first checks IsInfoEnabled or
        /// IsErrorEnabled, so message strings are only built when that level is on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Backing field for ReadEndNotified. It starts false, so a job-build or platen job with
        /// the next-scan dialog on is suspended in ExecuteJob until the flag is set through the
        /// property.
        /// </summary>
        private bool _readEndNotified = false;

        /// <summary>
        /// Cached result of the two job-build checks. IsJobBuildEnabled only ever sets it to true,
        /// and IsNextScanJobBuildEnabled leaves it unchanged in one case, so its value can carry
        /// over from an earlier call.
        /// </summary>
        private bool jobBuildEnabled = false;
        #endregion

 
        /// <summary>
        /// Resolution setting. Unlike most getters here, it neither upper-cases the value nor
        /// checks Device.IsDFFaxjob, so the value comes back exactly as the lookup found it.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE Resolution
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;

                if (!IseOSA)
                {
                    returnProperty = helper.LocateProperty("resolution", scancolorrec, true);
                }
                else
                {
                    returnProperty = helper.LocateProperty("Resolution", scancolorrec, true);
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Original size setting. The value is upper-cased and written back into the returned
        /// object, so the caller sees the upper-case form, for example "auto" becoming "AUTO".
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE OriginalSize
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scansizerec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;

                if (!IseOSA)
                {
                    returnProperty = helper.LocateProperty("original-size", scansizerec, true);
                }
                else
                {
                    returnProperty = helper.LocateProperty("OriginalSize", scansizerec, true);
                }

                // Nothing here guards against a null lookup result or a null Value; either one
                // makes this line throw a NullReferenceException. InvariantCulture keeps the
                // upper-casing the same whatever the thread culture is, so later string
                // comparisons behave the same on every machine.
                String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                returnProperty.Value = strtoUp;
                return returnProperty;
            }
        }

        /// <summary>
        /// Send size setting, looked up and upper-cased in the same way as OriginalSize.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE SendSize
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!IseOSA)
                {
                    returnProperty = helper.LocateProperty("send-size", scancolorrec, true);
                } 
                else
                {
                    returnProperty = helper.LocateProperty("SendSize", scancolorrec, true);
                }   
                String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                returnProperty.Value = strtoUp;
                return returnProperty;
            }
        }

        /// <summary>
        /// Exposure level. When Device.IsDFFaxjob is true, the lookup is skipped and null is
        /// returned, so callers must expect null in that case.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE ExposureLevel
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!Device.IsDFFaxjob)
                {
                    if (!IseOSA)
                    {
                        returnProperty = helper.LocateProperty("exposure-level", scancolorrec, true);
                    }
                    else
                    {
                        returnProperty = helper.LocateProperty("ExposureLevel", scancolorrec, true);
                    }
                    String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                    returnProperty.Value = strtoUp;
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Duplex mode, null when Device.IsDFFaxjob is true. Upper-casing lets
        /// CheckValidCombination compare against "SIMPLEX" and "DUPLEX" whatever case the setting
        /// was stored in.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE DuplexMode
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!Device.IsDFFaxjob)
                {
                    if (!IseOSA)
                    {
                        returnProperty = helper.LocateProperty("duplex-mode", scancolorrec, true);
                    }
                    else
                    {
                        returnProperty = helper.LocateProperty("DuplexMode", scancolorrec, true);
                    }
                    String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                    returnProperty.Value = strtoUp;
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Duplex direction, always looked up and upper-cased. There is no Device.IsDFFaxjob check
        /// here.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE DuplexDir
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!IseOSA)
                {
                    returnProperty = helper.LocateProperty("duplex-dir", scancolorrec, true);
                }
                else
                {
                    returnProperty = helper.LocateProperty("DuplexDir", scancolorrec, true);
                }
                String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                returnProperty.Value = strtoUp;
                return returnProperty;
            }
        }

        /// <summary>
        /// Rotation, looked up and upper-cased with no Device.IsDFFaxjob check.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE Rotation
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!IseOSA)
                {
                    returnProperty = helper.LocateProperty("rotation", scancolorrec, true);
                }
                else
                {
                    returnProperty = helper.LocateProperty("Rotation", scancolorrec, true);
                }
                String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                returnProperty.Value = strtoUp;
                return returnProperty;
            }
        }

        /// <summary>
        /// Original source, null when Device.IsDFFaxjob is true. CheckValidCombination switches on
        /// this upper-cased value ("AUTO", "FEEDER", "PLATEN"), and ExecuteJob compares it with
        /// "PLATEN".
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE OriginalSource
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!Device.IsDFFaxjob)
                {
                    if (!IseOSA)
                    {
                        returnProperty = helper.LocateProperty("original-source", scancolorrec, true);
                    }
                    else
                    {
                        returnProperty = helper.LocateProperty("OriginalSource", scancolorrec, true);
                    }
                    String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                    returnProperty.Value = strtoUp;
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Special mode, with no Device.IsDFFaxjob check. The upper-cased value is matched against
        /// "JOB_BUILD" and "JOB_BUILD_MIXED_SOURCE". IsNextScanJobBuildEnabled reads its Value
        /// directly, so the lookup has to find the property there.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE SpecialMode
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!IseOSA)
                {
                    returnProperty = helper.LocateProperty("special-mode", scancolorrec, true);
                }
                else
                {
                    returnProperty = helper.LocateProperty("SpecialMode", scancolorrec, true);
                }
                String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                returnProperty.Value = strtoUp;
                return returnProperty;
            }
        }

        /// <summary>
        /// Next-scan-dialog flag, null when Device.IsDFFaxjob is true. For non-eOSA jobs the
        /// property sits one level deeper, in the first complex set nested inside
        /// Elements.complex[0]. For eOSA jobs it is read from Elements.complex[0] itself.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE NextScanDialog
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!Device.IsDFFaxjob)
                {
                    if (!IseOSA)
                    {
                        OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec1 = scancolorrec.complex[0];
                        returnProperty = helper.LocateProperty("next-scan-dialog", scancolorrec1, true);
                    }
                    else
                    {
                        returnProperty = helper.LocateProperty("NextScanDialog", scancolorrec, true);
                    }
                    String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                    returnProperty.Value = strtoUp;
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Preview flag. The getter upper-cases it, and ExecuteJob lower-cases it again before
        /// comparing with "true". A stored "True" therefore becomes "TRUE" here and "true" there.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE Preview
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;

                if (!IseOSA)
                {
                    returnProperty = helper.LocateProperty("preview", scancolorrec, true);
                }
                else
                {
                    returnProperty = helper.LocateProperty("Preview", scancolorrec, true);
                }
                String strtoUp = returnProperty.Value.ToUpper(CultureInfo.InvariantCulture);
                returnProperty.Value = strtoUp;
                return returnProperty;
            }
        }

        /// <summary>
        /// Preview operation, returned without upper-casing and without a Device.IsDFFaxjob check.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE PreviewOperation
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (!IseOSA)
                {
                    returnProperty = helper.LocateProperty("preview-operation", scancolorrec, true);
                }
                else
                {
                    returnProperty = helper.LocateProperty("PreviewOperation", scancolorrec, true);
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Sender name. It is only looked up for eOSA jobs, so every other job gets null.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE SenderName
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (IseOSA)
                {
                    returnProperty = helper.LocateProperty("SenderName", scancolorrec, true);
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Sender address, looked up for eOSA jobs only; null for every other job.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE SenderAddress
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (IseOSA)
                {
                    returnProperty = helper.LocateProperty("SenderAddress", scancolorrec, true);
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Fax line selection, eOSA only. It is not upper-cased, so PrepareJobResults matches its
        /// value against lower-case names such as "line2".
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE LineSelect
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (IseOSA)
                {
                    returnProperty = helper.LocateProperty("LineSelect", scancolorrec, true);
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Report setting, looked up for eOSA jobs only; null otherwise.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE Report
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (IseOSA)
                {
                    returnProperty = helper.LocateProperty("Report", scancolorrec, true);
                }
                return returnProperty;
            }
        }

        /// <summary>
        /// Fax number, eOSA only. ValidateJobParameters rejects an eOSA job when this is null or
        /// its value is empty.
        /// </summary>
        public OSARemotableTypes.PROPERTY_SET_TYPE FaxNumber
        {
            get
            {
                OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                OSARemotableTypes.PROPERTY_SET_TYPE returnProperty = null;
                if (IseOSA)
                {
                    returnProperty = helper.LocateProperty("FaxNumber", scancolorrec, true);
                }
                return returnProperty;
            }
        }

        #region "Public Methods"
        public override OSARemotableTypes.OSA_JOB_ID_TYPE JobId
        {
            get
            {
                // Takes the base id and stamps it as a fax-send job, so every id this job hands
                // out carries SCAN.
                OSARemotableTypes.OSA_JOB_ID_TYPE id = base.JobId;
                id.jobtype = OSARemotableTypes.E_MFP_JOB_TYPE.SCAN;
                return id;
            }
        }

        /*
         This is a control function to enable the job built mode.
         1. Get OSARemotableTypes.PROPERTY_SET_TYPE of NextScanDialog.
         2. Enable job built if OSARemotableTypes.PROPERTY_SET_TYPE is equal to true
         */
        public bool IsJobBuildEnabled()
        {
            // NextScanDialog returns null when Device.IsDFFaxjob is true, which leads to the
            // throwing branch below.
            OSARemotableTypes.PROPERTY_SET_TYPE nextScanDialogProperty = NextScanDialog;
            // The value is upper-cased again before the compare, so "true", "True" and "TRUE" all
            // count. CompareTo returning 0 means the two strings are equal.
            if (nextScanDialogProperty != null && nextScanDialogProperty.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0)
            {
                jobBuildEnabled = true;
            }
            else
            {
                // A missing or non-true flag throws instead of returning false. The exception
                // carries the SOAP client fault code and two resource messages, keyed SERVBUSY and
                // SERVERBUSY, each formatted with a single empty argument.
                String releaseString = ResourceManager.FormatMessage("SERVBUSY", new Object[] { "" });
                throw new OsaException(releaseString, System.Web.Services.Protocols.SoapException.ClientFaultCode, ResourceManager.FormatMessage("SERVERBUSY", new Object[] { "" }));
            }
            // Only reached when the flag was true, so a normal return always yields true.
            return jobBuildEnabled;
        }

        //We skip the creation of the next job if the configured property value is false
        //That condition is accounted in this function.
        public override bool IsNextScanJobBuildEnabled()
        {
            OSARemotableTypes.PROPERTY_SET_TYPE nextScanDialogProperty = NextScanDialog;
            // Same case-insensitive TRUE test as IsJobBuildEnabled. Here, though, a missing or
            // false flag clears the cached value instead of throwing.
            if (nextScanDialogProperty != null && nextScanDialogProperty.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0)
            {
                // Exact match against the two upper-cased job-build mode names. If the flag is
                // TRUE but the mode is anything else, jobBuildEnabled keeps its old value, so a
                // true from an earlier call is returned again.
                if (SpecialMode.Value == "JOB_BUILD" || SpecialMode.Value == "JOB_BUILD_MIXED_SOURCE")
                {
                    jobBuildEnabled = true;
                }
            }
            else
            {
                // The flag is missing (for example when Device.IsDFFaxjob is true) or not TRUE, so
                // job build is switched off.
                jobBuildEnabled = false;
            }
            return jobBuildEnabled;
        }

        /// <summary>
        /// Every path returns true: eOSA jobs, native jobs and all remaining jobs alike. The
        /// native-job test does not change the outcome.
        /// </summary>
        override public bool ValidateDeliveryInfo()
        {
            if (IseOSA)
            {
                return true;
            }
            bool isValid = true;
            if (Device.ControlPanel.isJobNativeJob == true)
            {
                return true;
            }
            return isValid;
        }

        override public bool ValidateJobParameters()
        {   
            // For eOSA jobs the only rule is a non-empty fax number. If reading it throws, the
            // exception is swallowed and the job falls through to the non-eOSA checks below.
            try
            {
                if (IseOSA)
                {
                    OSARemotableTypes.PROPERTY_SET_TYPE faxNumber = FaxNumber;
                    if (faxNumber == null || String.IsNullOrEmpty(faxNumber.Value))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            // Reached by non-eOSA jobs, and by eOSA jobs whose fax number lookup threw.
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckInvalidArguments() Begin");
            // Jobs started natively on the simulated control panel skip parameter validation.
            if (Device.ControlPanel.isJobNativeJob == true)
            {
                return true;
            }
            // Without Elements no setting can be read, so the job is rejected before
            // CheckValidCombination indexes into it.
            if (Elements == null)
            {
                return false;
            }
            bool valid = true;
            if (!CheckValidCombination())
                valid = false;
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckInvalidArguments() END");
            return valid;
        }

        /// <summary>
        /// Checks that the original source and duplex mode go together. When Device.IsDFFaxjob is
        /// true nothing is checked and the result is true, since both getters would return null.
        /// </summary>
        public bool CheckValidCombination()
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckValidCombination() Begin");
            bool bccombinationCheck = true;
            if (!Device.IsDFFaxjob)
            {
                OSARemotableTypes.PROPERTY_SET_TYPE originalsource = this.OriginalSource;
                OSARemotableTypes.PROPERTY_SET_TYPE duplexmode = this.DuplexMode;
                // Allowed pairs are AUTO or FEEDER with SIMPLEX or DUPLEX, and PLATEN with SIMPLEX
                // only. Any other source passes with any duplex mode. For example, PLATEN with
                // DUPLEX fails and FEEDER with DUPLEX passes. Both values arrive already
                // upper-cased by their getters.
                switch (originalsource.Value)
                {
                    case "AUTO":
                    case "FEEDER": if (duplexmode.Value != "SIMPLEX" && duplexmode.Value != "DUPLEX")
                            bccombinationCheck = false;
                        break;
                    case "PLATEN": if (duplexmode.Value != "SIMPLEX")
                            bccombinationCheck = false;
                        break;
                }
                if (!bccombinationCheck)
                    return false;
                OSARemotableTypes.PROPERTY_SET_TYPE exposurelevel = this.ExposureLevel;
                if (!bccombinationCheck)
                    return false;
                if (log.IsInfoEnabled)
                    log.Info("JobExecutionEngine::CheckValidCombination() End");
            }
            return bccombinationCheck;
        }

        /// <summary>
        /// Builds the job result for a fax send that has ended. Native control-panel jobs are
        /// handed to PrepareNativeJobResults. Other jobs get a scan-type result whose job mode
        /// depends on the selected fax line and whose properties and counts are mostly fixed
        /// values.
        /// </summary>
        protected override OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE PrepareJobResults()
        {
            if (log.IsInfoEnabled)
                log.Info("FaxSendJob::PrepareJobResults() begin");

            JobConfigSettings jcs = null;
            if (Device.ControlPanel.isJobNativeJob == true)
            {
                return PrepareNativeJobResults();
            }
            else
                jcs = new JobConfigSettings();
            // jcs is always non-null from here on, since the native branch has already returned.
            if (Status == OSARemotableTypes.E_JOB_STATUS_TYPE.CANCELED)
            {
                jcs.noOfCopies = "0";
            }
            OSARemotableTypes.PROPERTY_SET_TYPE linepsrpt = null;
            // When Device.OSA20Model() is true, LineSelect is not read, so linepsrpt stays null
            // and the job mode is plain fax send. It is also null for non-eOSA jobs, whose
            // LineSelect getter returns null.
            if (!Device.OSA20Model())
            {
                linepsrpt = LineSelect;
            }
            if (linepsrpt == null)
            {
                if (log.IsInfoEnabled)
                    log.Info(" JOB MODE is FAX SEND");
                jcs.jobMode = "JOB_MODE_FAX_SEND";
            }
            else
            {
                if (log.IsInfoEnabled)
                    log.Info("JOB MODE is " + linepsrpt.Value);
                // Case-sensitive mapping of the line selection. "line2" and "line3" pick
                // JOB_MODE_FAX_SEND2 and JOB_MODE_FAX_SEND3, while "auto", "line1" and any other
                // value use JOB_MODE_FAX_SEND.
                switch (linepsrpt.Value)
                {
                    case "auto":
                        jcs.jobMode = "JOB_MODE_FAX_SEND";
                        break;
                    case "line1":
                        jcs.jobMode = "JOB_MODE_FAX_SEND";
                        break;
                    case "line2":
                        jcs.jobMode = "JOB_MODE_FAX_SEND2";
                        break;
                    case "line3":
                        jcs.jobMode = "JOB_MODE_FAX_SEND3";
                        break;
                    default:
                        jcs.jobMode = "JOB_MODE_FAX_SEND";
                        break;
                }
            }
            if (Elements != null)
            {
                if (!Device.IsDFFaxjob)
                {
                    // Duplex mode is null when Device.IsDFFaxjob is true, so it is only copied for
                    // other jobs.
                    OSARemotableTypes.PROPERTY_SET_TYPE duplexmode = this.DuplexMode;
                    jcs.duplexMode = duplexmode.Value;
                }
            }
            OSARemotableTypes.JOB_RESULTS_SCAN_TYPE jrpt = new OSARemotableTypes.JOB_RESULTS_SCAN_TYPE();
            jrpt.deviceinfo = Device.DeviceInfo;
            jrpt.jobmode = new OSARemotableTypes.JOB_MODE_TYPE();
            jrpt.jobmode.sysname = jcs.jobMode;
            jrpt.jobmode.Value = null;
            jrpt.jobstatus = new OSARemotableTypes.JOB_STATUS_TYPE();
            jrpt.jobstatus.status = Status;
            jrpt.jobstatus.details = StatusDetails;
            jrpt.mfpjobid = new OSARemotableTypes.MFP_JOB_ID_TYPE();
            jrpt.mfpjobid.Item = JobId;
            // The four reported properties are constants, not the job's settings: duplex mode SS,
            // duplex direction BOOK, exposure level 0 and rotation ROT_OFF.
            jrpt.properties = new OSARemotableTypes.PROPERTY_SET_TYPE[4];
            jrpt.properties[0] = new OSARemotableTypes.PROPERTY_SET_TYPE();
            jrpt.properties[0].sysname = "duplex-mode";
            jrpt.properties[0].Value = "SS";
            jrpt.properties[1] = new OSARemotableTypes.PROPERTY_SET_TYPE();
            jrpt.properties[1].sysname = "duplex-dir";
            jrpt.properties[1].Value = "BOOK";
            jrpt.properties[2] = new OSARemotableTypes.PROPERTY_SET_TYPE();
            jrpt.properties[2].sysname = "exposure-level";
            jrpt.properties[2].Value = "0";
            jrpt.properties[3] = new OSARemotableTypes.PROPERTY_SET_TYPE();
            jrpt.properties[3].sysname = "rotation";
            jrpt.properties[3].Value = "ROT_OFF";
            jrpt.resources = new OSARemotableTypes.RESOURCE_LIST_SCAN_TYPE();
            // Cancelled jobs get an empty resource list with no paper-out entries.
            if (Status != OSARemotableTypes.E_JOB_STATUS_TYPE.CANCELED)
            {
                if (Elements != null)
                {
                    OSARemotableTypes.COMPLEX_SET_TYPE scancolorrec = Elements.complex[0];
                    // Colour mode is reported as MONOCHROME whenever Elements is present.
                    jcs.colorMode = "MONOCHROME";
                }
                // Three paper-out entries are built. The first holds sheet count and colour mode.
                // The second holds copy and page counts, each with a completed and a reserved
                // mark. The third holds sheet count, colour mode and paper size. Reserved copies
                // and both page counts are fixed at "1", while sheet counts and completed copies
                // come from jcs.noOfCopies.
                jrpt.resources.paperout = new OSARemotableTypes.RESOURCE_PAPER_TYPE[3];
                jrpt.resources.paperout[0] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                jrpt.resources.paperout[0].sheetcount = jcs.noOfCopies;
                jrpt.resources.paperout[0].property = new OSARemotableTypes.PROPERTY_SET_TYPE[1];
                jrpt.resources.paperout[0].property[0] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                jrpt.resources.paperout[0].property[0].sysname = "color-mode";
                jrpt.resources.paperout[0].property[0].Value = jcs.colorMode;
                jrpt.resources.paperout[1] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                jrpt.resources.paperout[1].copiescount = new OSARemotableTypes.JOB_COUNT_TYPE[2];
                jrpt.resources.paperout[1].copiescount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                jrpt.resources.paperout[1].copiescount[0].at = OSARemotableTypes.E_JOB_MARK_TYPE.completed;
                jrpt.resources.paperout[1].copiescount[0].Value = jcs.noOfCopies;
                jrpt.resources.paperout[1].copiescount[1] = new OSARemotableTypes.JOB_COUNT_TYPE();
                jrpt.resources.paperout[1].copiescount[1].at = OSARemotableTypes.E_JOB_MARK_TYPE.reserved;
                jrpt.resources.paperout[1].copiescount[1].Value = "1";
                jrpt.resources.paperout[1].pagecount = new OSARemotableTypes.JOB_COUNT_TYPE[2];
                jrpt.resources.paperout[1].pagecount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                jrpt.resources.paperout[1].pagecount[0].at = OSARemotableTypes.E_JOB_MARK_TYPE.completed;
                jrpt.resources.paperout[1].pagecount[0].Value = "1";
                jrpt.resources.paperout[1].pagecount[1] = new OSARemotableTypes.JOB_COUNT_TYPE();
                jrpt.resources.paperout[1].pagecount[1].at = OSARemotableTypes.E_JOB_MARK_TYPE.reserved;
                jrpt.resources.paperout[1].pagecount[1].Value = "1";
                jrpt.resources.paperout[2] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                jrpt.resources.paperout[2].sheetcount = jcs.noOfCopies;
                jrpt.resources.paperout[2].property = new OSARemotableTypes.PROPERTY_SET_TYPE[2];
                jrpt.resources.paperout[2].property[0] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                jrpt.resources.paperout[2].property[0].sysname = "color-mode";
                jrpt.resources.paperout[2].property[0].Value = jcs.colorMode;
                jrpt.resources.paperout[2].property[1] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                jrpt.resources.paperout[2].property[1].sysname = "papersize";
                jrpt.resources.paperout[2].property[1].Value = jcs.paperSize;
            }
            // Start and end timestamps come from the job's StartedAt and StoppedAt.
            jrpt.timestamp = new OSARemotableTypes.TDSTAMP_TYPE[2];
            jrpt.timestamp[0] = new OSARemotableTypes.TDSTAMP_TYPE();
            jrpt.timestamp[0].mark = OSARemotableTypes.E_TDSTAMP_MARK_TYPE.JOB_START;
            jrpt.timestamp[0].Value = StartedAt;
            jrpt.timestamp[1] = new OSARemotableTypes.TDSTAMP_TYPE();
            jrpt.timestamp[1].mark = OSARemotableTypes.E_TDSTAMP_MARK_TYPE.JOB_END;
            jrpt.timestamp[1].Value = StoppedAt;
            jrpt.userinfo = new OSARemotableTypes.CREDENTIALS_BASE_TYPE();
            // The account id comes from the current UI session, not from the job settings.
            jrpt.userinfo.accountid = Device.UiSession.AccountId;
            if (log.IsInfoEnabled)
                log.Info("ScanJob::PrepareJobResults() End");
            return jrpt;
        }
        /// <summary>
        /// Builds the result of a job run from the simulated control panel. Job mode, properties
        /// and resource counts all come from values the control panel stored for the job. Those
        /// values are cleared at the end, so a second call finds them empty and reports no
        /// properties and an account id of "invalid".
        /// </summary>
        protected override OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE PrepareNativeJobResults()
        {
            if (log.IsInfoEnabled)
                log.Info("FaxSendJob::PrepareNativeJobResults() begin");
            OSARemotableTypes.JOB_RESULTS_SCAN_TYPE jrpt = new OSARemotableTypes.JOB_RESULTS_SCAN_TYPE();
            jrpt.deviceinfo = Device.DeviceInfo;
            jrpt.jobmode = new OSARemotableTypes.JOB_MODE_TYPE();
            jrpt.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
            jrpt.jobmode.Value = null;
            jrpt.jobstatus = new OSARemotableTypes.JOB_STATUS_TYPE();
            jrpt.jobstatus.status = Status;
            jrpt.jobstatus.details = StatusDetails;
            jrpt.mfpjobid = new OSARemotableTypes.MFP_JOB_ID_TYPE();
            jrpt.mfpjobid.Item = JobId;
            int isAddAccountId = 0;
            // "Account Id" is reported in userinfo rather than as a property, so the array is one
            // slot shorter when that item exists. For example, five items including Account Id
            // give four property slots, which the loop below fills in key order.
            if (Device.ControlPanel.PropertyJobLogItems.Get("Account Id") != null)
                isAddAccountId = 1;
            int index = 0;
            jrpt.properties = new OSARemotableTypes.PROPERTY_SET_TYPE[(Device.ControlPanel.PropertyJobLogItems.Count - isAddAccountId)];

            foreach (String key in Device.ControlPanel.PropertyJobLogItems.Keys)
            {
                if (key != "Account Id")  // Account Id is logged with in Userinfo
                {
                    jrpt.properties[index] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                    // Key names are converted by Job.ConvertToJobResultFormat before being used as
                    // property sysnames.
                    jrpt.properties[index].sysname = Job.ConvertToJobResultFormat(key);
                    jrpt.properties[index++].Value = Device.ControlPanel.PropertyJobLogItems.Get(key);
                }
            }
            jrpt.resources = new OSARemotableTypes.RESOURCE_LIST_SCAN_TYPE();
            // Cancelled native jobs, like cancelled non-native ones, get no paper-out entries.
            if (Status != OSARemotableTypes.E_JOB_STATUS_TYPE.CANCELED)
            {
                jrpt.resources.paperout = new OSARemotableTypes.RESOURCE_PAPER_TYPE[3];
                jrpt.resources.paperout[0] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                jrpt.resources.paperout[0].property = new OSARemotableTypes.PROPERTY_SET_TYPE[1];
                jrpt.resources.paperout[0].property[0] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                jrpt.resources.paperout[1] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                jrpt.resources.paperout[2] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                // Each count item only switches its field on. An absent item leaves the matching
                // field unset.
                String ispoiledpageCount = Device.ControlPanel.ResourceJobLogItems.Get("Invalid Sheet Count");
                String sheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                String copyCount = Device.ControlPanel.ResourceJobLogItems.Get("Copies Count");
                String pageCount = Device.ControlPanel.ResourceJobLogItems.Get("Page Count");
                if (sheetCount != null)
                {
                    // A "Sheet Count" item acts only as a switch. The number reported is
                    // Device.ControlPanel.SheetCount, written to the first and third entries.
                    jrpt.resources.paperout[2].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                    jrpt.resources.paperout[0].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                }
                if (copyCount != null)
                {
                    // Copies and pages use the same logged value for both the reserved and the
                    // completed mark. Pages are also copied into the third entry as a completed
                    // count.
                    jrpt.resources.paperout[1].copiescount = new OSARemotableTypes.JOB_COUNT_TYPE[2];
                    jrpt.resources.paperout[1].copiescount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                    jrpt.resources.paperout[1].copiescount[0].at = OSARemotableTypes.E_JOB_MARK_TYPE.reserved;
                    jrpt.resources.paperout[1].copiescount[0].Value = copyCount;
                    jrpt.resources.paperout[1].copiescount[1] = new OSARemotableTypes.JOB_COUNT_TYPE();
                    jrpt.resources.paperout[1].copiescount[1].at = OSARemotableTypes.E_JOB_MARK_TYPE.completed;
                    jrpt.resources.paperout[1].copiescount[1].Value = copyCount;
                }
                if (pageCount != null)
                {
                    jrpt.resources.paperout[1].pagecount = new OSARemotableTypes.JOB_COUNT_TYPE[2];
                    jrpt.resources.paperout[1].pagecount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                    jrpt.resources.paperout[1].pagecount[0].at = OSARemotableTypes.E_JOB_MARK_TYPE.reserved;
                    jrpt.resources.paperout[1].pagecount[0].Value = pageCount;
                    jrpt.resources.paperout[1].pagecount[1] = new OSARemotableTypes.JOB_COUNT_TYPE();
                    jrpt.resources.paperout[1].pagecount[1].at = OSARemotableTypes.E_JOB_MARK_TYPE.completed;
                    jrpt.resources.paperout[1].pagecount[1].Value = pageCount;
                    jrpt.resources.paperout[2].pagecount = new OSARemotableTypes.JOB_COUNT_TYPE[1];
                    jrpt.resources.paperout[2].pagecount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                    jrpt.resources.paperout[2].pagecount[0].at = OSARemotableTypes.E_JOB_MARK_TYPE.completed;
                    jrpt.resources.paperout[2].pagecount[0].Value = pageCount;
                }
                // A logged invalid sheet count goes to both the second and third entries.
                if (ispoiledpageCount != null)
                {
                    jrpt.resources.paperout[1].invalidsheetcount = ispoiledpageCount;
                    jrpt.resources.paperout[2].invalidsheetcount = ispoiledpageCount;
                }
                // Three property slots are created for the third entry. Paper size and paper type
                // fill slots 1 and 2, and slot 0 is not assigned here.
                jrpt.resources.paperout[2].property = new OSARemotableTypes.PROPERTY_SET_TYPE[3];
                jrpt.resources.paperout[2].property[1] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                jrpt.resources.paperout[2].property[1].sysname = "papersize";
                jrpt.resources.paperout[2].property[1].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Size"); ;
                jrpt.resources.paperout[2].property[2] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                jrpt.resources.paperout[2].property[2].sysname = "papertype";
                jrpt.resources.paperout[2].property[2].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Type"); ;
            }
            jrpt.timestamp = new OSARemotableTypes.TDSTAMP_TYPE[2];
            jrpt.timestamp[0] = new OSARemotableTypes.TDSTAMP_TYPE();
            jrpt.timestamp[0].mark = OSARemotableTypes.E_TDSTAMP_MARK_TYPE.JOB_START;
            jrpt.timestamp[0].Value = StartedAt;
            jrpt.timestamp[1] = new OSARemotableTypes.TDSTAMP_TYPE();
            jrpt.timestamp[1].mark = OSARemotableTypes.E_TDSTAMP_MARK_TYPE.JOB_END;
            jrpt.timestamp[1].Value = StoppedAt;
            jrpt.userinfo = new OSARemotableTypes.CREDENTIALS_BASE_TYPE();
            String userId = Device.ControlPanel.PropertyJobLogItems.Get("Account Id");
            // A missing or empty logged account id is reported as the literal "invalid".
            if ( String.IsNullOrEmpty(userId) == true )
            {
                jrpt.userinfo.accountid = "invalid";
            }
            else
            {
                jrpt.userinfo.accountid = userId;
            }            
            // Clear the log items completely after value being used
            Device.ControlPanel.NativeJobModeSelected = null;
            // This clearing must come after every read above. Once cleared, the next native job
            // starts with empty log collections.
            Device.ControlPanel.ResourceJobLogItems.Clear();
            Device.ControlPanel.PropertyJobLogItems.Clear();
            if (log.IsInfoEnabled)
                log.Info("FaxSendJob::PrepareNativeJobResults() End");

            return jrpt;
        }
        #endregion
        #region "Constructor"
        /// <summary>
        /// Every fax send job starts with a page count of one.
        /// </summary>
        public FaxSend()
        {
            PageCount = 1;
        }
        #endregion

        #region "JobExecution"
        /// <summary>
        /// Simulates running the job, setting Status along the way, and returns a code. It returns
        /// 0 for a normal finish and for models where Device.OSA40Model() is false, which return at
        /// once. It returns 1 when the custom scan dialog is answered Yes. It returns 2 after an
        /// error, a cancel, a suspension or a device restart.
        /// </summary>
        override public int ExecuteJob()
        {
            if (!Device.OSA40Model())
                return 0;
            // One stage delay in milliseconds, reused for every Thread.Sleep below. Each sleep
            // blocks the calling thread for that long.
            int msSendJobStageExecutionTime = Utils.WaitTimebetweenJobStateTranstition(this);
            bool platenStateStep2stage = false;

            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::_fakeExecuteScanJob() Begin");
            int ret = 0;
            // A job already marked as error in the control panel's scan settings ends with status
            // ERROR before any setting is read.
            if (OSAJobStatus.ERROR == Device.ControlPanel.scanJobSettingDetails.JobStatus)
            {
                Status = OSARemotableTypes.E_JOB_STATUS_TYPE.ERROR;
                ret = 2;
                return ret;
            }
            // A cancel already recorded in those settings is processed the same way as a live
            // cancel.
            if (OSAJobResult.CANCELED == Device.ControlPanel.scanJobSettingDetails.JobResult)
            {
                ProcessJobCancel();
                ret = 2;
                return ret;
            }
            // OriginalSource is null when Device.IsDFFaxjob is true. When Device.OSA20Model() is
            // true, SpecialMode and NextScanDialog are not read and stay null, so the two-phase
            // check below never applies.
            OSARemotableTypes.PROPERTY_SET_TYPE originalSourceRep = OriginalSource;
            OSARemotableTypes.PROPERTY_SET_TYPE specialModeRep = null;
            OSARemotableTypes.PROPERTY_SET_TYPE nextScanDialogRep = null;
            if (!Device.OSA20Model())
            {
                specialModeRep = SpecialMode;
                nextScanDialogRep = NextScanDialog;
            }
            bool ispresentJobphase2 = false;
            // Two-phase flow: it applies when the next-scan dialog is TRUE and the job uses a
            // job-build mode or the platen source. The first run suspends the job and returns 2
            // until ReadEndNotified is set. A later run with the flag set skips the custom scan
            // dialog and goes on to the preview and finishing steps. Contains also matches any
            // mode name that includes JOB_BUILD.
            if (nextScanDialogRep != null && nextScanDialogRep.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0)
            {
                if ((specialModeRep != null && (specialModeRep.Value.Contains("JOB_BUILD") || specialModeRep.Value.Contains("JOB_BUILD_MIXED_SOURCE"))) ||
                    (originalSourceRep != null && originalSourceRep.Value == "PLATEN"))
                {
                    if (!this.ReadEndNotified)
                    {
                        // A cancel takes priority over suspension.
                        if (IsCanceled)
                        {
                            ProcessJobCancel();
                            ret = 2;
                            return ret;
                        }
                        Status = OSARemotableTypes.E_JOB_STATUS_TYPE.SUSPENDED;
                        ret = 2;
                        return ret;
                    }
                    else
                    {
                        ispresentJobphase2 = true;
                    }
                }
            }
            // Single-phase path for the same job-build or platen condition, used when the
            // next-scan dialog is off or absent.
            if (!ispresentJobphase2)
            {
                if ((specialModeRep != null && (specialModeRep.Value.Contains("JOB_BUILD") || specialModeRep.Value.Contains("JOB_BUILD_MIXED_SOURCE"))) ||
                    (originalSourceRep != null && originalSourceRep.Value == "PLATEN"))
                {
                    if (IsCanceled)
                    {
                        ProcessJobCancel();
                        ret = 2;
                        return ret;
                    }
                    if (specialModeRep != null)
                    {
                        // In job build mode the STARTED stage is skipped later, and the job goes
                        // straight to FINISHED.
                        if (specialModeRep.Value.Contains("JOB_BUILD") || specialModeRep.Value.Contains("JOB_BUILD_MIXED_SOURCE"))
                        {
                            platenStateStep2stage = true;
                        }
                    }
                    // The custom scan form runs modally over the control panel. Answering Yes ends
                    // the method with 1 and leaves Status unchanged; any other answer waits one
                    // stage and continues.
                    using (CustomScan customScanForm = new CustomScan(this))
                    {
                        if (customScanForm.ShowDialog(Device.ControlPanel) == DialogResult.Yes)
                        {
                            ret = 1;
                            return ret;
                        }
                    }
                    Thread.Sleep(msSendJobStageExecutionTime);
                }
            }
            // An InvalidOperationException, ArgumentOutOfRangeException or ArgumentException
            // raised in this block is logged and swallowed, so the job still goes on to cancel or
            // finish. Other exception types propagate out of ExecuteJob.
            try
            {
                if (Device.OSA40Model())
                {
                    // Preview is read without a null check. The getter upper-cases the value, so
                    // lower-casing it here lets "true" match.
                    OSARemotableTypes.PROPERTY_SET_TYPE isPreview = Preview;
                    if ((isPreview.Value != null) && ("true" == isPreview.Value.ToLowerInvariant()))
                    {
                        if (IsCanceled)
                        {
                            ProcessJobCancel();
                            ret = 2;
                            return ret;
                        }
                        using (ScanPreview previewForm = new ScanPreview())
                        {
                            // Cancelling the preview only marks the job cancelled; the block after
                            // the try then processes the cancel.
                            if (previewForm.ShowDialog(Device.ControlPanel) == DialogResult.Cancel) // cancel from preview
                                IsCanceled = true;
                            else // wait for a duration and then move to scanning
                                Thread.Sleep(msSendJobStageExecutionTime);
                        }
                    }
                }
            }
            catch (System.InvalidOperationException ioe)
            {
                if (log.IsErrorEnabled)
                    log.Error(ioe.Message, ioe);
            }
            catch (System.ArgumentOutOfRangeException aore)
            {
                if (log.IsErrorEnabled)
                    log.Error(aore.Message, aore);
            }
            catch (System.ArgumentException ae)
            {
                if (log.IsErrorEnabled)
                    log.Error(ae.Message, ae);
            }
            // We have cancel job and device is not restarted
            // Note: If we set the suspendjob property to true and device is restarted then job cannot be canceled
            if (!Device.DeviceRestarted && IsCanceled)
            {
                // ret is not changed here, so a cancel made in the preview dialog returns 0 unless
                // the device restarted.
                ProcessJobCancel();
            }
            else
            {
                // The job only passes through STARTED, with its delay, when it is not in job
                // build mode and not cancelled. Either way it ends as FINISHED.
                if (!platenStateStep2stage && !IsCanceled)
                {
                    Status = OSARemotableTypes.E_JOB_STATUS_TYPE.STARTED;
                    Thread.Sleep(msSendJobStageExecutionTime);
                }
                Status = OSARemotableTypes.E_JOB_STATUS_TYPE.FINISHED;
            }
            if (Device.DeviceRestarted)
            {
                // The restart flag is consumed here, so only the first job to end after a restart
                // returns 2. Its status has already been set to FINISHED or cancelled above.
                Device.DeviceRestarted = false;
                ret = 2;
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::_fakeExecuteScanJob() End");
            return ret;
        }

        /// <summary>
        /// Tells ExecuteJob whether the first phase of a two-phase job has ended. Nothing in this
        /// class sets it apart from this setter.
        /// </summary>
        public bool ReadEndNotified
        {
            get
            {
                return this._readEndNotified;
            }
            set
            {
                this._readEndNotified = value;
            }
        }

        #endregion
    }
}
