/*
 * Simulates an internet-fax send job for a simulated device. It reads the job's settings,
 * validates them, runs a staged execution with dialogs and status changes, and builds the
 * job-results record. The settings getters look each setting up in the first complex element of
 * Elements: under hyphenated lowercase names normally, or PascalCase names when IseOSA is true.
 * Most of them also uppercase the stored value in place. ExecuteJob reads those getters and
 * Device.ControlPanel state to move Status to SCANNED, STARTED or FINISHED, or to cancel.
 * PrepareJobResults and PrepareNativeJobResults then turn Status, the timestamps, and either fixed
 * values or control-panel job-log items into a JOB_RESULTS_SCAN_TYPE.
 */
using log4net;
using System;
using System.Reflection;
using System.Windows.Forms;
using OSARemotableTypes;
using System.Globalization;
using OsaSimulator.Utility;
using static OsaSimulator.Resource;
using System.Web.Services.Protocols;
using OsaSimulator.UI;

namespace OsaSimulator.Core
{
    /// <summary>
    /// A Job subclass whose settings come from the job's Elements tree and whose JobId always
    /// reports the SCAN job type.
    /// </summary>
    public class IFaxSend:Job
    {
        /// <summary>
        /// One lookup helper per job instance, shared by every settings getter below; each call
        /// passes a setting name, the element to search and true.
        /// </summary>
        private SuperDuperComplexNestedStructureNavigationHelper helper = new SuperDuperComplexNestedStructureNavigationHelper();

        /// <summary>
        /// Returns the located property as is; unlike most getters below, it leaves the value's
        /// case unchanged.
        /// </summary>
        public PROPERTY_SET_TYPE Resolution
        {
            get
            {
                // level 1 - complex
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                // The branch only picks the naming scheme: "resolution" when IseOSA is false,
                // "Resolution" when it is true; both are searched in the same first-level element.
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("resolution", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("Resolution", timeLevel1Element, true);
                }
                return timeElement;
            }
        }

        /// <summary>
        /// Like the getters after it, this one needs a located property with a non-null Value,
        /// because the uppercasing step dereferences both.
        /// </summary>
        public PROPERTY_SET_TYPE OriginalSize
        {
            get
            {
                // level 1 - complex
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("original-size", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("OriginalSize", timeLevel1Element, true);
                }
                // The invariant culture keeps the uppercasing independent of the machine's locale,
                // so literal comparisons such as "PLATEN" or "SIMPLEX" elsewhere match the same
                // way everywhere.
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                // The uppercased text is written back onto the returned property object, so later
                // reads of that object see it too; for example "a4" becomes "A4" and stays that
                // way.
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// Same lookup and in-place uppercasing as OriginalSize, under "send-size" or "SendSize".
        /// </summary>
        public PROPERTY_SET_TYPE SendSize
        {
            get
            {
                // level 1 - complex
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("send-size", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("SendSize", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// Same pattern under "exposure-level" or "ExposureLevel"; the value is uppercased even
        /// when it is numeric text, which leaves digits unchanged.
        /// </summary>
        public PROPERTY_SET_TYPE ExposureLevel
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("exposure-level", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("ExposureLevel", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// Feeds CheckValidCombination and PrepareJobResults; the uppercasing here lets those
        /// compare against "SIMPLEX" and "DUPLEX" whatever case was stored.
        /// </summary>
        public PROPERTY_SET_TYPE DuplexMode
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("duplex-mode", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("DuplexMode", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        public PROPERTY_SET_TYPE DuplexDir
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("duplex-dir", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("DuplexDir", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        public PROPERTY_SET_TYPE Rotation
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("rotation", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("Rotation", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// Read by CheckValidCombination and ExecuteJob, which compare it with "AUTO", "FEEDER" and
        /// "PLATEN" after this getter has uppercased it.
        /// </summary>
        public PROPERTY_SET_TYPE OriginalSource
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("original-source", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("OriginalSource", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// Read by IsNextScanJobBuildEnabled and ExecuteJob to detect the JOB_BUILD modes.
        /// </summary>
        public PROPERTY_SET_TYPE SpecialMode
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("special-mode", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("SpecialMode", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// This is the one getter whose two naming schemes also differ in depth. The hyphenated
        /// name is searched one level down, in the first nested complex of the first complex, while
        /// the PascalCase name sits on the first level.
        /// </summary>
        public PROPERTY_SET_TYPE NextScanDialog
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    // Requires the first complex to have at least one nested complex; an empty
                    // nested array makes the index fail before the lookup runs.
                    COMPLEX_SET_TYPE timeLevel2Element = timeLevel1Element.complex[0];
                    timeElement = helper.LocateProperty("next-scan-dialog", timeLevel2Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("NextScanDialog", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// ExecuteJob compares this value to "true" case-insensitively, so the uppercasing here
        /// does not change that outcome.
        /// </summary>
        public PROPERTY_SET_TYPE Preview
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("preview", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("Preview", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// The name is looked up only when IseOSA is true; when it is false, timeElement stays null
        /// when it reaches the uppercasing step.
        /// </summary>
        public PROPERTY_SET_TYPE ReceptionReport
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if ((IseOSA))
                {
                    timeElement = helper.LocateProperty("ReceptionReport", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// Looked up in both naming schemes, with no uppercasing.
        /// </summary>
        public PROPERTY_SET_TYPE PreviewOperation
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if (!(IseOSA))
                {
                    timeElement = helper.LocateProperty("preview-operation", timeLevel1Element, true);
                }
                else
                {
                    timeElement = helper.LocateProperty("PreviewOperation", timeLevel1Element, true);
                }
                return timeElement;
            }
        }

        /// <summary>
        /// Returns null whenever IseOSA is false; only the PascalCase name is defined, and the
        /// value is left as stored.
        /// </summary>
        public PROPERTY_SET_TYPE FileName
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if ((IseOSA))
                {
                    timeElement = helper.LocateProperty("FileName", timeLevel1Element, true);
                }
                return timeElement;
            }
        }

        /// <summary>
        /// Looked up only under IseOSA, like ReceptionReport, and uppercased in place.
        /// </summary>
        public PROPERTY_SET_TYPE Condition
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if ((IseOSA))
                {
                    timeElement = helper.LocateProperty("Condition", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// Looked up only under IseOSA, like ReceptionReport, and uppercased in place.
        /// </summary>
        public PROPERTY_SET_TYPE PrintOriginalImage
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if ((IseOSA))
                {
                    timeElement = helper.LocateProperty("PrintOriginalImage", timeLevel1Element, true);
                }
                string valueUpper = timeElement.Value.ToUpper(CultureInfo.InvariantCulture);
                timeElement.Value = valueUpper;
                return timeElement;
            }
        }

        /// <summary>
        /// Returns null when IseOSA is false; the value's case is kept.
        /// </summary>
        public PROPERTY_SET_TYPE SenderAddress
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if ((IseOSA))
                {
                    timeElement = helper.LocateProperty("SenderAddress", timeLevel1Element, true);
                }
                return timeElement;
            }
        }

        /// <summary>
        /// Returns null when IseOSA is false; the value's case is kept.
        /// </summary>
        public PROPERTY_SET_TYPE FileFormat
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if ((IseOSA))
                {
                    timeElement = helper.LocateProperty("FileFormat", timeLevel1Element, true);
                }
                return timeElement;
            }
        }

        /// <summary>
        /// Returns null when IseOSA is false. ValidateJobParameters relies on this value being
        /// non-empty in IseOSA mode.
        /// </summary>
        public PROPERTY_SET_TYPE EMailAddress
        {
            get
            {
                COMPLEX_SET_TYPE timeLevel1Element = Elements.complex[0];
                PROPERTY_SET_TYPE timeElement = null;
                if ((IseOSA))
                {
                    timeElement = helper.LocateProperty("EMailAddress", timeLevel1Element, true);
                }
                return timeElement;
            }
        }

        /// <summary>
        /// Gate for ExecuteJob. While it is false, a next-scan job that builds or scans from the
        /// platen returns early in SCANNED; once it is true, the job moves on to the preview step.
        /// </summary>
        public bool ReadEndNotified
        {
            get
            {
                return _readEndNotified;
            }
            set
            {
                _readEndNotified = value;
            }
        }

        private bool _readEndNotified;
       

        //Default Contructor
        public IFaxSend()
        {
            // Every new job starts with a PageCount of one.
            PageCount = 1;
        }

        /// <summary>
        /// Reuses the base id and overwrites only its jobtype, so both result builders report SCAN
        /// in mfpjobid.
        /// </summary>
        public override OSA_JOB_ID_TYPE JobId
        {
            get
            {
                OSA_JOB_ID_TYPE id = base.JobId;
                id.jobtype = E_MFP_JOB_TYPE.SCAN;
                return id;
            }
        }
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared by IsJobBuildEnabled and IsNextScanJobBuildEnabled; a true left by one call can
        /// be returned by a later call that does not set it again.
        /// </summary>
        private bool jobBuildEnabled;
        /// <summary>
        /// Returns true or throws; there is no path that returns false.
        /// </summary>
        public bool IsJobBuildEnabled()
        {
            PROPERTY_SET_TYPE nextScanDlgUI = NextScanDialog;
            // The value is uppercased and compared with "TRUE", so "true", "True" and "TRUE" all
            // pass; a null property or any other value throws.
            if ((null != nextScanDlgUI) && (nextScanDlgUI.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0))
            {
                jobBuildEnabled = true;
            }
            else
            {
                // The message text is formatted from "SERVBUSY", and the detail passed with
                // SoapException.ClientFaultCode comes from "SERVERBUSY".
                string message = ResourceManager.FormatMessage("SERVBUSY", "");
                throw new OsaException(message, SoapException.ClientFaultCode, ResourceManager.FormatMessage("SERVERBUSY", ""));
            }
            return jobBuildEnabled;
        }


        /// <summary>
        /// Example: dialog "true" with special mode "JOB_BUILD" returns true. Dialog "false"
        /// returns false. Dialog "true" with any other mode leaves the field untouched, so it
        /// returns whatever an earlier call stored.
        /// </summary>
        public override bool IsNextScanJobBuildEnabled()
        {
            PROPERTY_SET_TYPE nextScanDlgUI = NextScanDialog;
            if ((null != nextScanDlgUI) && (nextScanDlgUI.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0))
            {
                // Exact equality here, unlike the Contains tests in ExecuteJob, so only these two
                // mode strings count.
                if (("JOB_BUILD" == SpecialMode.Value) || ("JOB_BUILD_MIXED_SOURCE" == SpecialMode.Value))
                {
                    jobBuildEnabled = true;
                }
            }
            else
            {
                jobBuildEnabled = false;
            }
            return jobBuildEnabled;
        }
        
        /// <summary>
        /// Every path returns true; the IseOSA and native-job branches only return earlier.
        /// </summary>
        public override bool ValidateDeliveryInfo()
        {
            if (IseOSA)
            {
                return true;
            }
            bool ret = true;
            if (Device.ControlPanel.isJobNativeJob)
            {
                return true;
            }
            return ret;
        }

        /// <summary>
        /// In IseOSA mode, the result is whether EMailAddress has a non-empty value. If reading it
        /// throws, for example because the property was not located, that exception is swallowed
        /// and the normal checks below run instead.
        /// </summary>
        public override bool ValidateJobParameters()
        {
            try
            {
                if (IseOSA)
                {
                    if (string.IsNullOrEmpty(EMailAddress.Value))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (System.Exception) { } // otherwise process as usual
            // Reached when IseOSA is false or when the IseOSA check threw; native control-panel
            // jobs then pass without further checks.
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::CheckInvalidArguments() Begin");
            }
            if (Device.ControlPanel.isJobNativeJob)
            {
                return true;
            }
            // Checked before CheckValidCombination, whose getters index into Elements.
            if (Elements == null)
            {
                return false;
            }
            bool ret = true;

            // The only content check on this path; its false becomes the method's false.
            if (!CheckValidCombination())
            {
                ret = false;
            }

            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::CheckInvalidArguments() END");
            }
            return ret;
        }

        /// <summary>
        /// Checks the source/duplex pairs. AUTO or FEEDER accept SIMPLEX or DUPLEX, PLATEN accepts
        /// only SIMPLEX, and any other source passes unchecked. Example: PLATEN with DUPLEX returns
        /// false; FEEDER with DUPLEX returns true.
        /// </summary>
        public bool CheckValidCombination()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::CheckValidCombination() Begin");
            }
            bool ret = true;
            PROPERTY_SET_TYPE originalSource = OriginalSource;
            PROPERTY_SET_TYPE duplexMode = DuplexMode;
            // Both values are already uppercased by their getters, so a stored "platen" matches
            // the "PLATEN" case.
            switch (originalSource.Value)
            {
                case "AUTO":
                case "FEEDER":
                    if (!(((duplexMode.Value == "SIMPLEX") || (duplexMode.Value == "DUPLEX"))))
                    {
                        ret = false;
                    }
                    break;
                case "PLATEN":
                    if ((duplexMode.Value != "SIMPLEX"))
                    {
                        ret = false;
                    }
                    break;
            }
            // On a failed check, the method returns before logging its End line.
            if (!ret)
            {
                return ret;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::CheckValidCombination() End");
            }
            return ret;
        }

        /// <summary>
        /// Native control-panel jobs are handed off at once. Otherwise the record is built from a
        /// JobConfigSettings filled here, fixed property values, and the job's own Status,
        /// timestamps and id.
        /// </summary>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareJobResults()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("FaxSendJob::PrepareJobResults() begin");
            }
            JobConfigSettings job = null;
            if (Device.ControlPanel.isJobNativeJob)
            {
                return PrepareNativeJobResults();
            }

            job = new JobConfigSettings();
            // A canceled job reports zero copies; otherwise noOfCopies keeps whatever
            // JobConfigSettings starts with.
            if (Status == E_JOB_STATUS_TYPE.CANCELED)
            {
                job.noOfCopies = "0";
            }
            // This mode string becomes the jobmode sysname of the result.
            job.jobMode = "JOB_MODE_INTERNET_FAX_SEND";
            if (Elements != null)
            {
                PROPERTY_SET_TYPE duplexMode = DuplexMode;
                job.duplexMode = duplexMode.Value;
            }

            JOB_RESULTS_SCAN_TYPE scanJob = new JOB_RESULTS_SCAN_TYPE();

            scanJob.deviceinfo = Device.DeviceInfo;
            scanJob.jobmode = new JOB_MODE_TYPE();
            scanJob.jobmode.sysname = job.jobMode;
            scanJob.jobmode.Value = null;
            scanJob.jobstatus = new JOB_STATUS_TYPE();
            scanJob.jobstatus.status = Status;
            scanJob.jobstatus.details = StatusDetails;
            scanJob.mfpjobid = new MFP_JOB_ID_TYPE();
            scanJob.mfpjobid.Item = JobId;
            // The reported properties are fixed values, not read from the job's settings.
            scanJob.properties = new PROPERTY_SET_TYPE[5];
            scanJob.properties[0] = new PROPERTY_SET_TYPE();
            scanJob.properties[0].sysname = "duplex-mode";
            scanJob.properties[0].Value = "SS";
            scanJob.properties[1] = new PROPERTY_SET_TYPE();
            scanJob.properties[1].sysname = "duplex-dir";
            scanJob.properties[1].Value = "BOOK";
            scanJob.properties[3] = new PROPERTY_SET_TYPE();
            scanJob.properties[3].sysname = "exposure-level";
            scanJob.properties[3].Value = "0";
            scanJob.properties[4] = new PROPERTY_SET_TYPE();
            scanJob.properties[4].sysname = "rotation";
            scanJob.properties[4].Value = "ROT_OFF";
            scanJob.resources = new RESOURCE_LIST_SCAN_TYPE();
            // A canceled job gets an empty resources object with no paperout entries.
            if (Status != E_JOB_STATUS_TYPE.CANCELED)
            {
                if (Elements != null)
                {
                    // Monochrome is set only when Elements exists; otherwise colorMode keeps its
                    // JobConfigSettings starting value.
                    job.colorMode = "MONOCHROME";
                }
                // Three paperout entries. [0] carries a sheet count and color mode. [1] carries
                // copies and page counts at the completed and reserved marks. [2] carries the
                // sheet count, color mode and paper size.
                scanJob.resources.paperout = new RESOURCE_PAPER_TYPE[3];
                scanJob.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                scanJob.resources.paperout[0].sheetcount = job.noOfCopies;
                scanJob.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                scanJob.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                scanJob.resources.paperout[0].property[0].sysname = "color-mode";
                scanJob.resources.paperout[0].property[0].Value = job.colorMode;
                scanJob.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                scanJob.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
                scanJob.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
                scanJob.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.completed;
                scanJob.resources.paperout[1].copiescount[0].Value = job.noOfCopies;
                scanJob.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
                scanJob.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.reserved;
                // The reserved copies count and both page counts are fixed at "1"; only the
                // completed copies count follows noOfCopies.
                scanJob.resources.paperout[1].copiescount[1].Value = "1";
                scanJob.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
                scanJob.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
                scanJob.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                scanJob.resources.paperout[1].pagecount[0].Value = "1";
                scanJob.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();
                scanJob.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.reserved;
                scanJob.resources.paperout[1].pagecount[1].Value = "1";
                scanJob.resources.paperout[2] = new RESOURCE_PAPER_TYPE();
                scanJob.resources.paperout[2].sheetcount = job.noOfCopies;
                scanJob.resources.paperout[2].property = new PROPERTY_SET_TYPE[2];
                scanJob.resources.paperout[2].property[0] = new PROPERTY_SET_TYPE();
                scanJob.resources.paperout[2].property[0].sysname = "color-mode";
                scanJob.resources.paperout[2].property[0].Value = job.colorMode;
                scanJob.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
                scanJob.resources.paperout[2].property[1].sysname = "papersize";
                scanJob.resources.paperout[2].property[1].Value = job.paperSize;
            }
            // Start and end stamps come from the job's StartedAt and StoppedAt, in both result
            // builders.
            scanJob.timestamp = new TDSTAMP_TYPE[2];
            scanJob.timestamp[0] = new TDSTAMP_TYPE();
            scanJob.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            scanJob.timestamp[0].Value = StartedAt;
            scanJob.timestamp[1] = new TDSTAMP_TYPE();
            scanJob.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            scanJob.timestamp[1].Value = StoppedAt;
            scanJob.userinfo = new CREDENTIALS_BASE_TYPE();
            // The account id is taken from the UI session, not from the control panel log used by
            // the native builder.
            scanJob.userinfo.accountid = Device.UiSession.AccountId;
            if (log.IsInfoEnabled)
            {
                log.Info("ScanJob::PrepareJobResults() End");
            }
            return scanJob;
        }

        /// <summary>
        /// Builds the result from the control panel's native-job log. It reads the selected mode,
        /// the PropertyJobLogItems and the ResourceJobLogItems, then clears all three, so a later
        /// call sees an empty log.
        /// </summary>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareNativeJobResults()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("IFaxSendJob::PrepareNativeJobResults() begin");
            }
            JOB_RESULTS_SCAN_TYPE scanJob = new JOB_RESULTS_SCAN_TYPE();
            scanJob.deviceinfo = Device.DeviceInfo;
            scanJob.jobmode = new JOB_MODE_TYPE();
            scanJob.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
            scanJob.jobmode.Value = null;
            scanJob.jobstatus = new JOB_STATUS_TYPE();
            scanJob.jobstatus.status = Status;
            scanJob.jobstatus.details = StatusDetails;
            scanJob.mfpjobid = new MFP_JOB_ID_TYPE();
            scanJob.mfpjobid.Item = JobId;

            int count = 0;

            // "Account Id" is reported as userinfo rather than as a property, so it is counted
            // here to size the array without it.
            if (Device.ControlPanel.PropertyJobLogItems.Get("Account Id") != null)
            {
                count++;
            }
            int j = 0;
            // Example: five log keys including "Account Id" give count 1 and a four-slot array
            // that j fills from 0 to 3 while skipping that key.
            scanJob.properties = new PROPERTY_SET_TYPE[Device.ControlPanel.PropertyJobLogItems.Count - count];
            foreach (string key in Device.ControlPanel.PropertyJobLogItems.Keys)
            {
                if (key == "Account Id")
                    continue;
                scanJob.properties[j] = new PROPERTY_SET_TYPE();
                // Each key's name is passed through ConvertToJobResultFormat before it is used as
                // sysname; the value is copied as logged.
                scanJob.properties[j].sysname = ConvertToJobResultFormat(key);
                scanJob.properties[j++].Value = Device.ControlPanel.PropertyJobLogItems.Get(key);
            }

            scanJob.resources = new RESOURCE_LIST_SCAN_TYPE();
            if (Status != E_JOB_STATUS_TYPE.CANCELED)
            {
                scanJob.resources.paperout = new RESOURCE_PAPER_TYPE[3];
                scanJob.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                scanJob.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                scanJob.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                scanJob.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                scanJob.resources.paperout[2] = new RESOURCE_PAPER_TYPE();
                // Each of these four entries is optional; the blocks below add a counter only when
                // its entry is present.
                string invalidSheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Invalid Sheet Count");
                string sheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                string copieCount = Device.ControlPanel.ResourceJobLogItems.Get("Copies Count");
                string pageCount = Device.ControlPanel.ResourceJobLogItems.Get("Page Count");
                // The entry only gates this block; the number written comes from
                // Device.ControlPanel.SheetCount and goes into entries [2] and [0].
                if (sheetCount != null)
                {
                    scanJob.resources.paperout[2].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                    scanJob.resources.paperout[0].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                }
                if (copieCount != null)
                {
                    // The same logged copies value is reported at both the reserved and completed
                    // marks.
                    scanJob.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
                    scanJob.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
                    scanJob.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
                    scanJob.resources.paperout[1].copiescount[0].Value = copieCount;

                    scanJob.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
                    scanJob.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.completed;
                    scanJob.resources.paperout[1].copiescount[1].Value = copieCount;
                }
                if (pageCount != null)
                {
                    // The logged page count goes into entry [1] at both marks and into entry [2]
                    // at the completed mark.
                    scanJob.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
                    scanJob.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
                    scanJob.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
                    scanJob.resources.paperout[1].pagecount[0].Value = pageCount;

                    scanJob.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();
                    scanJob.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.completed;
                    scanJob.resources.paperout[1].pagecount[1].Value = pageCount;

                    scanJob.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[1];
                    scanJob.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
                    scanJob.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    scanJob.resources.paperout[2].pagecount[0].Value = pageCount;
                }
                // The invalid sheet count is copied unchanged into entries [1] and [2].
                if (invalidSheetCount != null)
                {
                    scanJob.resources.paperout[1].invalidsheetcount = invalidSheetCount;
                    scanJob.resources.paperout[2].invalidsheetcount = invalidSheetCount;
                }

                // Paper size and type are always written from the resource log, even when the
                // earlier count entries were absent.
                scanJob.resources.paperout[2].property = new PROPERTY_SET_TYPE[3];
                scanJob.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
                scanJob.resources.paperout[2].property[1].sysname = "papersize";
                scanJob.resources.paperout[2].property[1].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Size");
                scanJob.resources.paperout[2].property[2] = new PROPERTY_SET_TYPE();
                scanJob.resources.paperout[2].property[2].sysname = "papertype";
                scanJob.resources.paperout[2].property[2].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Type");
            }
            scanJob.timestamp = new TDSTAMP_TYPE[2];
            scanJob.timestamp[0] = new TDSTAMP_TYPE();
            scanJob.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            scanJob.timestamp[0].Value = StartedAt;
            scanJob.timestamp[1] = new TDSTAMP_TYPE();
            scanJob.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            scanJob.timestamp[1].Value = StoppedAt;
            scanJob.userinfo = new CREDENTIALS_BASE_TYPE();
            string accountID = Device.ControlPanel.PropertyJobLogItems.Get("Account Id");
            // A missing or empty logged account id is reported as "invalid".
            if (String.IsNullOrEmpty(accountID))
            {
                scanJob.userinfo.accountid = "invalid";
            }
            else
            {
                scanJob.userinfo.accountid = accountID;
            }
            // Reset after every read above, so the next native job starts from an empty log;
            // moving these lines earlier would empty the result.
            Device.ControlPanel.NativeJobModeSelected = null;
            Device.ControlPanel.ResourceJobLogItems.Clear();
            Device.ControlPanel.PropertyJobLogItems.Clear();
            if (log.IsInfoEnabled)
            {
                log.Info("IFaxSendJob::PrepareNativeJobResults() End");
            }
            return scanJob;
        }

        /// <summary>
        /// Return values by path: 0 right away on models where OSA40Model is false. 2 on a preset
        /// error or cancel, a cancel before a dialog, the SCANNED wait, a cancel before the
        /// preview, or a device restart. 1 when CustomScan answers Yes. 0 otherwise.
        /// </summary>
        public override int ExecuteJob()
        {
            if (Device.OSA40Model() == false)
            {
                return 0;
            }
            // Delay used for every simulated pause between state changes below.
            int waittime = Utils.WaitTimebetweenJobStateTranstition(this);

            bool isJobBuild = false;
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::_fakeExecuteScanJob() Begin");
            }
            int ret = 0;
            // The control panel's scan settings can force an ERROR status or a cancel before any
            // job setting is read.
            if (OSAJobStatus.ERROR == Device.ControlPanel.scanJobSettingDetails.JobStatus)
            {
                this.Status = E_JOB_STATUS_TYPE.ERROR;
                ret = 2;
                return ret;
            }

            if (OSAJobResult.CANCELED == Device.ControlPanel.scanJobSettingDetails.JobResult)
            {
                ProcessJobCancel();
                ret = 2;
                return ret;
            }



            PROPERTY_SET_TYPE uiOriginalDocSource = this.OriginalSource;
            PROPERTY_SET_TYPE uiSpecialMode = null;
            PROPERTY_SET_TYPE uiNextScanDlg = null;
            // On OSA20 models, special mode and the next-scan dialog stay null, so only a PLATEN
            // source can lead into the scan-dialog branch below.
            if (!Device.OSA20Model())
            {
                uiSpecialMode = this.SpecialMode;
                uiNextScanDlg = this.NextScanDialog;
            }
            bool check = false;

            // With the next-scan dialog on and either a job-build mode or a platen source, the job
            // waits in SCANNED until ReadEndNotified is set. Only after that does it
            // go on to the preview.
            if ((null != uiNextScanDlg) && (uiNextScanDlg.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0))
            {
                // Contains means any special-mode value with JOB_BUILD anywhere in it qualifies.
                if (((uiSpecialMode != null) && (uiSpecialMode.Value.Contains("JOB_BUILD") || uiSpecialMode.Value.Contains("JOB_BUILD_MIXED_SOURCE"))) ||
                    (null != uiOriginalDocSource && uiOriginalDocSource.Value == "PLATEN"))
                {
                    if (!ReadEndNotified)
                    {
                        if (IsCanceled)
                        {
                            ProcessJobCancel();
                            ret = 2;
                            return ret;
                        }
                        else
                        {
                            Status = E_JOB_STATUS_TYPE.SCANNED;
                            ret = 2;
                            return ret;
                        }
                    }
                    else
                    {
                        // Setting check skips the CustomScan block below, because the read end has
                        // already been signalled.
                        check = true;
                    }
                }
            }

            // Runs the dialog step when the next-scan dialog is off or absent and the job builds
            // or scans from the platen. Example: a FEEDER job with mode "NORMAL" skips straight to
            // the preview step.
            if (!check)
            {
                if (((null != uiSpecialMode) && (uiSpecialMode.Value.Contains("JOB_BUILD") || uiSpecialMode.Value.Contains("JOB_BUILD_MIXED_SOURCE"))) ||
                    (null != uiOriginalDocSource && uiOriginalDocSource.Value == "PLATEN"))
                {
                    // A cancel raised before the dialog is processed and returns 2.
                    if (IsCanceled)
                    {
                        ProcessJobCancel();
                        ret = 2;
                        return ret;
                    }
                    if (null != uiSpecialMode)
                    {
                        if ((uiSpecialMode.Value.Contains("JOB_BUILD")) ||
                            (uiSpecialMode.Value.Contains("JOB_BUILD_MIXED_SOURCE")))
                        {
                            // Job-build jobs skip the STARTED state below and go straight to
                            // FINISHED.
                            isJobBuild = true;
                        }
                    }
                    // Shown modally over the control panel; a Yes answer returns 1 and leaves
                    // Status as it is here.
                    CustomScan customScan = new CustomScan(this);
                    if (customScan.ShowDialog(Device.ControlPanel) == DialogResult.Yes)
                    {
                        ret = 1;
                        return ret;
                    }
                    System.Threading.Thread.Sleep(waittime);
                }
            }

            try
            {
                if (Device.OSA40Model())
                {
                    PROPERTY_SET_TYPE preview = Preview;
                    // A null preview property would throw here; the InvalidOperationException,
                    // ArgumentOutOfRangeException and ArgumentException handlers below do not
                    // catch that.
                    if (preview.Value != null && String.Compare(preview.Value, "true", true, CultureInfo.InvariantCulture) == 0)
                    {
                        if (IsCanceled)
                        {
                            ret = 2;
                            return ret;
                        }
                        ScanPreview scanPreview = new ScanPreview();
                        // Cancelling the preview only sets IsCanceled; the cancel itself is
                        // processed after the try block.
                        if (scanPreview.ShowDialog(Device.ControlPanel) == DialogResult.Cancel)
                        {
                            IsCanceled = true;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(waittime);
                        }
                    }
                }
            }
            catch (System.InvalidOperationException e)
            {
                // The logged exceptions do not stop the job; execution continues with the status
                // handling below.
                if (log.IsErrorEnabled)
                {
                    log.Error(e.Message, e);
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(e.Message, e);
                }
            }
            catch (ArgumentException e)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(e.Message, e);
                }
            }

            // When the device has restarted, the job is not cancelled. It is marked FINISHED even if
            // it was cancelled, and the restart flag is consumed below so that only one job sees
            // it.
            if (!Device.DeviceRestarted && IsCanceled)
            {
                // Reached only when the job is canceled and no restart is flagged.
                ProcessJobCancel();
            }
            else
            {
                // Job-build jobs and canceled jobs on a restarted device skip the STARTED pause.
                if (!isJobBuild)
                {
                    if (!IsCanceled)
                    {
                        Status = E_JOB_STATUS_TYPE.STARTED;
                        System.Threading.Thread.Sleep(waittime);
                    }
                }
                // Every job that reaches this branch ends as FINISHED, including job-build jobs
                // and canceled jobs on a restarted device.
                Status = E_JOB_STATUS_TYPE.FINISHED;
            }
            // A restart flag also forces a return of 2, after Status has already been set above.
            if (Device.DeviceRestarted)
            {
                Device.DeviceRestarted = false;
                ret = 2;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::_fakeExecuteScanJob() End");
            }
            return ret;

        }
    }
}
