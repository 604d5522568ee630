/*
 * Models a document-filing print job in the simulator: it reads job settings out of the first
 * complex element of Elements, validates them, runs a simulated print with timed state changes,
 * and builds the job-results record returned when the job ends. Each settings getter looks up
 * either a lower-case hyphenated name or a PascalCase name depending on IseOSA, and most of them
 * upper-case the value they hand back. PrepareJobResults either delegates to
 * PrepareNativeJobResults, which copies whatever the control panel logged for a native job and
 * then clears those logs, or fills a fixed reprint-style report from the settings. ExecuteJob
 * reads the control panel's preset status and result to decide whether to error, suspend, cancel
 * or finish, and charges a device counter through UpdateJobCountToDeviceCounter.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.Utility;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Reads job state it does not declare itself, such as Elements, IseOSA, Status, StatusDetails,
    /// StartedAt, StoppedAt and IsCanceled, so these come from Job; the only state added here is
    /// the two instance fields below.
    /// </summary>
    public class DFPrint : Job
    {
        /// <summary>
        /// Written and read only through ReserveCredentials, with no validation on either side.
        /// </summary>
        private CREDENTIALS_TYPE _reserveCredentials;
        /// <summary>
        /// One navigator per job instance, used by every settings getter to find a named property
        /// inside the job-settings element; each call passes true as the third argument.
        /// </summary>
        private SuperDuperComplexNestedStructureNavigationHelper helper = new SuperDuperComplexNestedStructureNavigationHelper();

        /// <summary>
        /// A single logger shared by all instances, named from the declaring type through
        /// reflection so the log category follows the class.
        /// </summary>
        private static readonly ILog log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DFPrint()
        {
        }

        #region DocFilingSpecific

        /// <summary>
        /// Looks up the color setting as "color-mode" for non-eOSA jobs or "ColorMode" for eOSA
        /// jobs, then writes the invariant-culture upper-case form back onto the returned property,
        /// so comparisons such as "FULL-COLOR" match whatever case was supplied; for example
        /// "full_color" comes back as "FULL_COLOR". Every read repeats both the lookup and the
        /// rewrite.
        /// </summary>
        public PROPERTY_SET_TYPE ColorMode
        {
            get
            {
                // Requires Elements and its complex array to be non-null with at least one entry;
                // every settings getter indexes slot 0 the same way.
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propColorMode = null;
                if (IseOSA == false)
                {
                    propColorMode = helper.LocateProperty("color-mode", job_settings, true);
                }
                else
                {
                    propColorMode = helper.LocateProperty("ColorMode", job_settings, true);
                }

                // The located property and its Value are dereferenced without a null check, so the
                // setting must be present whenever this getter is read.
                string tempToUpper = propColorMode.Value.ToUpper(CultureInfo.InvariantCulture);
                propColorMode.Value = tempToUpper;
                return propColorMode;
            }
        }

        /// <summary>
        /// Unlike most getters here, the value is returned as stored, without upper-casing;
        /// PrepareJobResults uses it directly as the copy and sheet count string.
        /// </summary>
        public PROPERTY_SET_TYPE Copies
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propCopies = null;
                if (IseOSA == false)
                {
                    propCopies = helper.LocateProperty("copies", job_settings, true);
                }
                else
                {
                    propCopies = helper.LocateProperty("Copies", job_settings, true);
                }
                return propCopies;
            }
        }

        /// <summary>
        /// Only the eOSA name "InputTray" is looked up, so this getter is usable only when IseOSA
        /// is true; the value is then upper-cased like the others.
        /// </summary>
        public PROPERTY_SET_TYPE InputTray
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propInputTray = null;
                if (IseOSA == true)
                {
                    propInputTray = helper.LocateProperty("InputTray", job_settings, true);
                }

                string tempToUpper = propInputTray.Value.ToUpper(CultureInfo.InvariantCulture);
                propInputTray.Value = tempToUpper;
                return propInputTray;
            }
        }

        /// <summary>
        /// Follows the same eOSA-only pattern as InputTray: one PascalCase lookup followed by
        /// invariant upper-casing.
        /// </summary>
        public PROPERTY_SET_TYPE BypassTrayType
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propBypassTrayType = null;
                if (IseOSA == true)
                {
                    propBypassTrayType = helper.LocateProperty("BypassTrayType", job_settings, true);
                }
                string tempToUpper = propBypassTrayType.Value.ToUpper(CultureInfo.InvariantCulture);
                propBypassTrayType.Value = tempToUpper;
                return propBypassTrayType;
            }
        }

        /// <summary>
        /// Upper-cased here so that ValidateJobParameters can test for exactly "SIMPLEX" or
        /// "DUPLEX", and so that PrepareJobResults copies the normalized value into its
        /// "duplex-mode" result property.
        /// </summary>
        public PROPERTY_SET_TYPE DuplexMode
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propDuplexMode = null;
                if (IseOSA == false)
                {
                    propDuplexMode = helper.LocateProperty("duplex-mode", job_settings, true);
                }
                else
                {
                    propDuplexMode = helper.LocateProperty("DuplexMode", job_settings, true);
                }
                string tempToUpper = propDuplexMode.Value.ToUpper(CultureInfo.InvariantCulture);
                propDuplexMode.Value = tempToUpper;
                return propDuplexMode;
            }
        }

        /// <summary>
        /// Normalized to upper case for the exact "BOOK"/"TABLET" comparison in
        /// ValidateJobParameters.
        /// </summary>
        public PROPERTY_SET_TYPE DuplexDir
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propDuplexDir = null;
                if (IseOSA == false)
                {
                    propDuplexDir = helper.LocateProperty("duplex-dir", job_settings, true);
                }
                else
                {
                    propDuplexDir = helper.LocateProperty("DuplexDir", job_settings, true);
                }
                string tempToUpper = propDuplexDir.Value.ToUpper(CultureInfo.InvariantCulture);
                propDuplexDir.Value = tempToUpper;
                return propDuplexDir;
            }
        }

        /// <summary>
        /// Another eOSA-only setting, looked up and upper-cased in the same way as InputTray.
        /// </summary>
        public PROPERTY_SET_TYPE DeleteFile
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propDeleteFile = null;
                if (IseOSA == true)
                {
                    propDeleteFile = helper.LocateProperty("DeleteFile", job_settings, true);
                }

                string tempToUpper = propDeleteFile.Value.ToUpper(CultureInfo.InvariantCulture);
                propDeleteFile.Value = tempToUpper;
                return propDeleteFile;
            }
        }

        public PROPERTY_SET_TYPE SpecialMode
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propSpecialMode = null;
                if (IseOSA == true)
                {
                    propSpecialMode = helper.LocateProperty("SpecialMode", job_settings, true);
                }

                string tempToUpper = propSpecialMode.Value.ToUpper(CultureInfo.InvariantCulture);
                propSpecialMode.Value = tempToUpper;
                return propSpecialMode;
            }
        }

        /// <summary>
        /// MultiShotMode, MultiShotOrder and MultiShotBorder all use the same eOSA-only lookup and
        /// invariant upper-casing as SpecialMode above.
        /// </summary>
        public PROPERTY_SET_TYPE MultiShotMode
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propMultiShotMode = null;
                if (IseOSA == true)
                {
                    propMultiShotMode = helper.LocateProperty("MultiShotMode", job_settings, true);
                }

                string tempToUpper = propMultiShotMode.Value.ToUpper(CultureInfo.InvariantCulture);
                propMultiShotMode.Value = tempToUpper;
                return propMultiShotMode;
            }
        }

        public PROPERTY_SET_TYPE MultiShotOrder
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propMultiShotOrder = null;
                if (IseOSA == true)
                {
                    propMultiShotOrder = helper.LocateProperty("MultiShotOrder", job_settings, true);
                }

                string tempToUpper = propMultiShotOrder.Value.ToUpper(CultureInfo.InvariantCulture);
                propMultiShotOrder.Value = tempToUpper;
                return propMultiShotOrder;
            }
        }

        public PROPERTY_SET_TYPE MultiShotBorder
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propMultiShotBorder = null;
                if (IseOSA == true)
                {
                    propMultiShotBorder = helper.LocateProperty("MultiShotBorder", job_settings, true);
                }

                string tempToUpper = propMultiShotBorder.Value.ToUpper(CultureInfo.InvariantCulture);
                propMultiShotBorder.Value = tempToUpper;
                return propMultiShotBorder;
            }
        }

        /// <summary>
        /// Upper-cased like the others, although ExecuteJob compares the value to "true"
        /// case-insensitively anyway, so "true", "True" and "TRUE" all open the preview dialog.
        /// </summary>
        public PROPERTY_SET_TYPE Preview
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propPreview = null;
                if (IseOSA == false)
                {
                    propPreview = helper.LocateProperty("preview", job_settings, true);
                }
                else
                {
                    propPreview = helper.LocateProperty("Preview", job_settings, true);
                }
                string tempToUpper = propPreview.Value.ToUpper(CultureInfo.InvariantCulture);
                propPreview.Value = tempToUpper;
                return propPreview;
            }
        }

        /// <summary>
        /// Returned without upper-casing, so callers see the value in its stored case.
        /// </summary>
        public PROPERTY_SET_TYPE PreviewOperation
        {
            get
            {
                COMPLEX_SET_TYPE job_settings = this.Elements.complex[0];
                PROPERTY_SET_TYPE propPreviewOperation = null;
                if (IseOSA == false)
                {
                    propPreviewOperation = helper.LocateProperty("preview-operation", job_settings, true);
                }
                else
                {
                    propPreviewOperation = helper.LocateProperty("PreviewOperation", job_settings, true);
                }
                return propPreviewOperation;
            }
        }

        /// <summary>
        /// Takes the identifier produced by the base class and sets its jobtype to PRINT before
        /// returning it; PrepareJobResults therefore passes PRINT to the virtual-model color check
        /// and reports a print job id.
        /// </summary>
        public override OSA_JOB_ID_TYPE JobId
        {
            get
            {
                OSA_JOB_ID_TYPE job_id = base.JobId;
                job_id.jobtype = E_MFP_JOB_TYPE.PRINT;
                return job_id;
            }
        }

        public CREDENTIALS_TYPE ReserveCredentials
        {
            set { _reserveCredentials = value; }
            get { return _reserveCredentials; }
        }
        #endregion

        /// <summary>
        /// Builds the result record for a non-native job as a fixed JOB_MODE_REPRINT report
        /// containing mode, status, id, a ten-slot property array, paper usage unless the job was
        /// canceled, start/end stamps and the account. Many values are constants (resolution "1",
        /// finisher "SORT", "NOT_STORED", "A4", "PLAIN", one page). Only duplex mode, color mode,
        /// copies, status, error cause and the timestamps come from the job or the device.
        /// </summary>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareJobResults()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("DFPrintJob::PrepareJobResults() Begin");
            }

            // Native jobs are reported from the control panel's logged items instead of from the
            // settings used below.
            if (Device.ControlPanel.isJobNativeJob)
            {
                return PrepareNativeJobResults();
            }

            String jobMode = "JOB_MODE_REPRINT";

            JOB_RESULTS_PRINT_TYPE jobresult_Print_Results = new JOB_RESULTS_PRINT_TYPE();
            jobresult_Print_Results.deviceinfo = Device.DeviceInfo;
            jobresult_Print_Results.jobmode = new JOB_MODE_TYPE();
            jobresult_Print_Results.jobmode.sysname = jobMode;
            jobresult_Print_Results.jobmode.Value = null;
            jobresult_Print_Results.jobstatus = new JOB_STATUS_TYPE();
            jobresult_Print_Results.jobstatus.status = Status;
            jobresult_Print_Results.jobstatus.details = StatusDetails;
            jobresult_Print_Results.mfpjobid = new MFP_JOB_ID_TYPE();
            jobresult_Print_Results.mfpjobid.Item = this.JobId;
            // Ten slots are allocated but only indexes 0 to 5 are ever assigned, and 3 and 5 only
            // under conditions, so consumers of this array must tolerate null entries.
            jobresult_Print_Results.properties = new PROPERTY_SET_TYPE[10];
            jobresult_Print_Results.properties[0] = new PROPERTY_SET_TYPE();
            jobresult_Print_Results.properties[0].sysname = "duplex-mode";
            jobresult_Print_Results.properties[0].Value = this.DuplexMode.Value;

            jobresult_Print_Results.properties[1] = new PROPERTY_SET_TYPE();
            jobresult_Print_Results.properties[1].sysname = "printer-resolution";
            jobresult_Print_Results.properties[1].Value = "1";

            jobresult_Print_Results.properties[2] = new PROPERTY_SET_TYPE();
            jobresult_Print_Results.properties[2].sysname = "finisher";
            jobresult_Print_Results.properties[2].Value = "SORT";

            // Asks whether the virtual model carries a color-mode property for this job type;
            // JobId always supplies PRINT at this point.
            bool isColorjob = OsaSimulator.Utility.Utils.CheckColorModePropertyInVirtualModel(this.JobId.jobtype);
            // The color-mode result property is added only when application compatibility is
            // enabled and the configured device is none of the three listed series, and then only
            // for a color-capable job; in every other case slot 3 stays null.
            if (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 32 Series" && Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 35 Series" && Device.SimulatorConfig.DeviceName != "Wide-VGA MX-M 32 Series" && Device.ControlPanel.EnableApplicationCompatibility)
            {
                if (isColorjob == true)
                {
                    jobresult_Print_Results.properties[3] = new PROPERTY_SET_TYPE();
                    jobresult_Print_Results.properties[3].sysname = "color-mode";
                    jobresult_Print_Results.properties[3].Value = this.ColorMode.Value;
                }
            }
            jobresult_Print_Results.properties[4] = new PROPERTY_SET_TYPE();
            jobresult_Print_Results.properties[4].sysname = "doc-filing";
            jobresult_Print_Results.properties[4].Value = "NOT_STORED";

            // The error cause is reported only when Device.OSA40Model() is true, and it is taken
            // from the control panel's print job settings; otherwise slot 5 stays null.
            if (Device.OSA40Model())
            {
                jobresult_Print_Results.properties[5] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.properties[5].sysname = "error-cause";
                jobresult_Print_Results.properties[5].Value = Device.ControlPanel.printJobSettingDetails.JobErrorCause;
            }

            // Canceled jobs count zero copies; any other status uses the Copies setting verbatim.
            // For example, a setting of "3" gives a sheet count of "3" in paper slots 0, 3 and 4
            // and three completed copies in slot 2.
            String copiesResults = "1";
            if (Status.ToString() == "CANCELED")
            {
                copiesResults = "0";
            }
            else
            {
                copiesResults = Copies.Value;
            }
            jobresult_Print_Results.resources = new RESOURCE_LIST_PRINT_TYPE();
            // A canceled job gets an empty resources object with no paper entries at all.
            if (Status != E_JOB_STATUS_TYPE.CANCELED)
            {
                // Both modes default to MONOCHROME, and that is what gets reported when Elements
                // is null or compatibility mode is on.
                string ActualColorMode = "MONOCHROME";
                string PageColorMode = "MONOCHROME";

                if (Elements != null && Device.ControlPanel.EnableApplicationCompatibility == false && ColorMode != null)
                {

                    // Three spellings are accepted per color. "FULL_COLOR" sets both modes to
                    // FULL-COLOR. "DUAL_COLOR" sets both to DUAL-COLOR and also writes
                    // "DUAL-COLOR" onto the freshly located property. "AUTO" follows the user's
                    // default, giving either FULL-COLOR for both modes or MONOCHROME actual with
                    // GRAYSCALE pages. Any other value, such as "MONOCHROME", becomes the page
                    // mode while the actual mode stays MONOCHROME. Each ColorMode access repeats
                    // the lookup.
                    if (ColorMode.Value == "FULL-COLOR" || ColorMode.Value == "FULL_COLOR" || ColorMode.Value == "FULLCOLOR")
                    {
                        ActualColorMode = "FULL-COLOR";
                        PageColorMode = "FULL-COLOR";
                    }
                    else if (ColorMode.Value == "DUAL-COLOR" || ColorMode.Value == "DUAL_COLOR" || ColorMode.Value == "DUALCOLOR")
                    {
                        ActualColorMode = "DUAL-COLOR";
                        PageColorMode = "DUAL-COLOR";
                        ColorMode.Value = "DUAL-COLOR";
                    }
                    else if (ColorMode.Value == "AUTO")
                    {
                        // The user default is compared against four spellings, including
                        // mixed-case "Full-Color", because it is not upper-cased the way the
                        // ColorMode setting is.
                        if (Device.UserConfig.DefaultColorMode == "FULL-COLOR" || Device.UserConfig.DefaultColorMode == "FULL_COLOR" || Device.UserConfig.DefaultColorMode == "Full-Color" || Device.UserConfig.DefaultColorMode == "FULLCOLOR")
                        {
                            ActualColorMode = "FULL-COLOR";
                            PageColorMode = "FULL-COLOR";
                        }
                        else
                        {
                            PageColorMode = "GRAYSCALE";
                        }
                    }
                    else
                    {
                        PageColorMode = ColorMode.Value;
                    }

                }

                // Five paper entries with fixed roles. Entries 0 and 1 carry sheet counts tagged
                // with the actual and the page color mode. Entry 2 carries reserved and completed
                // copy and page counts. Entries 3 and 4 repeat the sheet count with A4 plain-paper
                // attributes, for the actual and the page color mode respectively.
                jobresult_Print_Results.resources.paperout = new RESOURCE_PAPER_TYPE[5];
                jobresult_Print_Results.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                jobresult_Print_Results.resources.paperout[0].sheetcount = copiesResults.ToString();
                jobresult_Print_Results.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                jobresult_Print_Results.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.resources.paperout[0].property[0].sysname = "color-mode";
                jobresult_Print_Results.resources.paperout[0].property[0].Value = ActualColorMode;

                jobresult_Print_Results.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                // Entry 1 always reports zero sheets, whatever the copy count.
                jobresult_Print_Results.resources.paperout[1].sheetcount = "0";
                jobresult_Print_Results.resources.paperout[1].property = new PROPERTY_SET_TYPE[1];
                jobresult_Print_Results.resources.paperout[1].property[0] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.resources.paperout[1].property[0].sysname = "color-mode";
                jobresult_Print_Results.resources.paperout[1].property[0].Value = PageColorMode;


                jobresult_Print_Results.resources.paperout[2] = new RESOURCE_PAPER_TYPE();
                jobresult_Print_Results.resources.paperout[2].copiescount = new JOB_COUNT_TYPE[2];
                jobresult_Print_Results.resources.paperout[2].copiescount[0] = new JOB_COUNT_TYPE();
                // Reserved copies are fixed at "1" while completed copies use copiesResults; the
                // page count is "1" at both marks.
                jobresult_Print_Results.resources.paperout[2].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
                jobresult_Print_Results.resources.paperout[2].copiescount[0].Value = "1";
                jobresult_Print_Results.resources.paperout[2].copiescount[1] = new JOB_COUNT_TYPE();
                jobresult_Print_Results.resources.paperout[2].copiescount[1].at = E_JOB_MARK_TYPE.completed;
                jobresult_Print_Results.resources.paperout[2].copiescount[1].Value = copiesResults;
                jobresult_Print_Results.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[2];
                jobresult_Print_Results.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
                jobresult_Print_Results.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
                jobresult_Print_Results.resources.paperout[2].pagecount[0].Value = "1";
                jobresult_Print_Results.resources.paperout[2].pagecount[1] = new JOB_COUNT_TYPE();
                jobresult_Print_Results.resources.paperout[2].pagecount[1].at = E_JOB_MARK_TYPE.completed;
                jobresult_Print_Results.resources.paperout[2].pagecount[1].Value = "1";

                jobresult_Print_Results.resources.paperout[3] = new RESOURCE_PAPER_TYPE();
                jobresult_Print_Results.resources.paperout[3].sheetcount = copiesResults.ToString();

                jobresult_Print_Results.resources.paperout[3].pagecount = new JOB_COUNT_TYPE[1];
                jobresult_Print_Results.resources.paperout[3].pagecount[0] = new JOB_COUNT_TYPE();
                jobresult_Print_Results.resources.paperout[3].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                jobresult_Print_Results.resources.paperout[3].pagecount[0].Value = "1";

                jobresult_Print_Results.resources.paperout[3].property = new PROPERTY_SET_TYPE[3];
                jobresult_Print_Results.resources.paperout[3].property[0] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.resources.paperout[3].property[0].sysname = "color-mode";
                jobresult_Print_Results.resources.paperout[3].property[0].Value = ActualColorMode;
                jobresult_Print_Results.resources.paperout[3].property[1] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.resources.paperout[3].property[1].sysname = "papersize";
                jobresult_Print_Results.resources.paperout[3].property[1].Value = "A4";
                jobresult_Print_Results.resources.paperout[3].property[2] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.resources.paperout[3].property[2].sysname = "papertype";
                jobresult_Print_Results.resources.paperout[3].property[2].Value = "PLAIN";

                jobresult_Print_Results.resources.paperout[4] = new RESOURCE_PAPER_TYPE();
                jobresult_Print_Results.resources.paperout[4].sheetcount = copiesResults.ToString();
                jobresult_Print_Results.resources.paperout[4].pagecount = new JOB_COUNT_TYPE[1];
                jobresult_Print_Results.resources.paperout[4].pagecount[0] = new JOB_COUNT_TYPE();
                jobresult_Print_Results.resources.paperout[4].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                jobresult_Print_Results.resources.paperout[4].pagecount[0].Value = "1";

                jobresult_Print_Results.resources.paperout[4].property = new PROPERTY_SET_TYPE[3];
                jobresult_Print_Results.resources.paperout[4].property[0] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.resources.paperout[4].property[0].sysname = "color-mode";
                jobresult_Print_Results.resources.paperout[4].property[0].Value = PageColorMode;
                jobresult_Print_Results.resources.paperout[4].property[1] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.resources.paperout[4].property[1].sysname = "papersize";
                jobresult_Print_Results.resources.paperout[4].property[1].Value = "A4";
                jobresult_Print_Results.resources.paperout[4].property[2] = new PROPERTY_SET_TYPE();
                jobresult_Print_Results.resources.paperout[4].property[2].sysname = "papertype";
                jobresult_Print_Results.resources.paperout[4].property[2].Value = "PLAIN";
            }

            // Start and end stamps are attached for every job, canceled or not.
            jobresult_Print_Results.timestamp = new TDSTAMP_TYPE[2];
            jobresult_Print_Results.timestamp[0] = new TDSTAMP_TYPE();
            jobresult_Print_Results.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            jobresult_Print_Results.timestamp[0].Value = StartedAt;
            jobresult_Print_Results.timestamp[1] = new TDSTAMP_TYPE();
            jobresult_Print_Results.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            jobresult_Print_Results.timestamp[1].Value = StoppedAt;

            jobresult_Print_Results.userinfo = new CREDENTIALS_BASE_TYPE();
            // The account comes from the UI session here, whereas the native path reads it from
            // the logged properties.
            jobresult_Print_Results.userinfo.accountid = Device.UiSession.AccountId;

            if (log.IsInfoEnabled)
            {
                log.Info("DFPrintJob::PrepareJobResults() End");
            }

            return jobresult_Print_Results;
        }

        /// <summary>
        /// Builds the result record for a native job from the control panel's logged key/value
        /// collections, renaming each key through ConvertToJobResultFormat. At the end it clears
        /// the selected mode and the resource and property logs, so every read must happen before
        /// that point, and a second call would find those logs empty.
        /// </summary>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareNativeJobResults()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("PrintJob::PrepareJobResults() Begin");
            }

            JOB_RESULTS_PRINT_TYPE modeResults = new JOB_RESULTS_PRINT_TYPE();

            modeResults.deviceinfo = Device.DeviceInfo;

            modeResults.jobmode = new JOB_MODE_TYPE();
            modeResults.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
            modeResults.jobmode.Value = null;

            modeResults.jobstatus = new JOB_STATUS_TYPE();
            modeResults.jobstatus.status = Status;
            modeResults.jobstatus.details = StatusDetails;

            modeResults.mfpjobid = new MFP_JOB_ID_TYPE();
            modeResults.mfpjobid.Item = JobId;

            // mapCount is 1 when an "Account Id" entry is logged and 0 otherwise. That entry is
            // reported as userinfo rather than as a property, so the array is one slot smaller;
            // for example, six logged items including Account Id give five properties.
            int mapCount = 0;

            if (Device.ControlPanel.PropertyJobLogItems.Get("Account Id") != null)
            {
                mapCount++;
            }

            int counter = 0;
            // With OSA40Model and AuthEx both enabled, printer-data items are appended after the
            // property items in one array sized from both counts.
            if (Device.OSA40Model() && Device.EaSession.AuthExEnabled)
            {
                int size = Device.ControlPanel.PropertyJobLogItems.Count +
                           Device.ControlPanel.PrinterDataInfoJobLogItems.Count;

                modeResults.properties = new PROPERTY_SET_TYPE[(size - mapCount)];
                // counter advances only when a slot is filled, so the entries stay packed from
                // index 0 in key enumeration order.
                foreach (string key in Device.ControlPanel.PropertyJobLogItems.Keys)
                {
                    if (key != "Account Id")
                    {
                        modeResults.properties[counter] = new PROPERTY_SET_TYPE();
                        modeResults.properties[counter].sysname = ConvertToJobResultFormat(key);
                        modeResults.properties[counter++].Value = Device.ControlPanel.PropertyJobLogItems.Get(key);
                    }
                }

                foreach (string key in Device.ControlPanel.PrinterDataInfoJobLogItems.Keys)
                {
                    if (key != "Account Id")
                    {
                        modeResults.properties[counter] = new PROPERTY_SET_TYPE();
                        modeResults.properties[counter].sysname = ConvertToJobResultFormat(key);
                        modeResults.properties[counter++].Value =
                            Device.ControlPanel.PrinterDataInfoJobLogItems.Get(key);
                    }
                }
            }
            else
            {
                modeResults.properties = new PROPERTY_SET_TYPE[(Device.ControlPanel.PropertyJobLogItems.Count - mapCount)];
                foreach (string key in Device.ControlPanel.PropertyJobLogItems.Keys)
                {
                    if (key != "Account Id")
                    {
                        modeResults.properties[counter] = new PROPERTY_SET_TYPE();
                        modeResults.properties[counter].sysname = ConvertToJobResultFormat(key);
                        modeResults.properties[counter++].Value = Device.ControlPanel.PropertyJobLogItems.Get(key);
                    }
                }
            }

            modeResults.resources = new RESOURCE_LIST_PRINT_TYPE();
            if (Status != E_JOB_STATUS_TYPE.CANCELED)
            {
                // Three paper entries. Entry 0 holds color and sheet count. Entry 1 holds reserved
                // and completed copy and page counts plus invalid sheets. Entry 2 holds sheet and
                // page counts together with color, paper size and paper type.
                modeResults.resources.paperout = new RESOURCE_PAPER_TYPE[3];
                modeResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();

                modeResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                modeResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                // The logged color is mapped onto result vocabulary: "AUTO" and "FULL_COLOR"
                // become FULL-COLOR, "GRAYSCALE" becomes MONOCHROME, and anything else passes
                // through unchanged. A missing or empty color leaves entry 0's property with no
                // name or value.
                String color = Device.ControlPanel.PropertyJobLogItems.Get("Color Mode");
                if (!string.IsNullOrEmpty(color))
                {
                    if ("AUTO".Equals(color) || "FULL_COLOR".Equals(color))
                    {
                        color = "FULL-COLOR";
                    }
                    else if ("GRAYSCALE".Equals(color))
                    {
                        color = "MONOCHROME";
                    }
                    modeResults.resources.paperout[0].property[0].sysname = "color-mode";
                    modeResults.resources.paperout[0].property[0].Value = color;
                }


                modeResults.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                modeResults.resources.paperout[2] = new RESOURCE_PAPER_TYPE();

                String invalidSheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Invalid Sheet Count");
                String sheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");

                String copyCount = Device.ControlPanel.ResourceJobLogItems.Get("Copies Count");
                String pageCount = Device.ControlPanel.ResourceJobLogItems.Get("Page Count");


                // A logged "Sheet Count" only switches the field on; the number actually reported
                // is ControlPanel.SheetCount formatted with the invariant culture, not the logged
                // string.
                if (sheetCount != null)
                {
                    modeResults.resources.paperout[2].sheetcount =
                        Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                    modeResults.resources.paperout[0].sheetcount =
                        Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                }

                // Copy and page counts are reported identically at the reserved and completed
                // marks; a missing log entry leaves the corresponding arrays null.
                if (copyCount != null)
                {
                    modeResults.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
                    modeResults.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
                    modeResults.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
                    modeResults.resources.paperout[1].copiescount[0].Value = copyCount;
                    modeResults.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
                    modeResults.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.completed;
                    modeResults.resources.paperout[1].copiescount[1].Value = copyCount;
                }

                if (pageCount != null)
                {
                    modeResults.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
                    modeResults.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
                    modeResults.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
                    modeResults.resources.paperout[1].pagecount[0].Value = pageCount;
                    modeResults.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();
                    modeResults.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.completed;
                    modeResults.resources.paperout[1].pagecount[1].Value = pageCount;

                    modeResults.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[1];
                    modeResults.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
                    modeResults.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    modeResults.resources.paperout[2].pagecount[0].Value = pageCount;
                }

                if (invalidSheetCount != null)
                {
                    modeResults.resources.paperout[1].invalidsheetcount = invalidSheetCount;

                    modeResults.resources.paperout[2].invalidsheetcount = invalidSheetCount;
                }

                modeResults.resources.paperout[2].property = new PROPERTY_SET_TYPE[3];
                modeResults.resources.paperout[2].property[0] = new PROPERTY_SET_TYPE();
                modeResults.resources.paperout[2].property[0].sysname = "color-mode";
                // Uses the mapped color from above, which is null or empty when no color was
                // logged.
                modeResults.resources.paperout[2].property[0].Value = color;
                modeResults.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
                modeResults.resources.paperout[2].property[1].sysname = "papersize";
                modeResults.resources.paperout[2].property[1].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Size");
                modeResults.resources.paperout[2].property[2] = new PROPERTY_SET_TYPE();
                modeResults.resources.paperout[2].property[2].sysname = "papertype";
                modeResults.resources.paperout[2].property[2].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Type");
            }

            modeResults.timestamp = new TDSTAMP_TYPE[2];
            modeResults.timestamp[0] = new TDSTAMP_TYPE();
            modeResults.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            modeResults.timestamp[0].Value = StartedAt;
            modeResults.timestamp[1] = new TDSTAMP_TYPE();
            modeResults.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            modeResults.timestamp[1].Value = StoppedAt;


            modeResults.userinfo = new CREDENTIALS_BASE_TYPE();
            String strAccountid = Device.ControlPanel.PropertyJobLogItems.Get("Account Id");
            // An absent or empty logged account is reported as "invalid".
            if (string.IsNullOrEmpty(strAccountid))
            {
                modeResults.userinfo.accountid = "invalid";
            }
            else
            {
                modeResults.userinfo.accountid = strAccountid;
            }

            // PrinterDataInfoJobLogItems is not cleared here; only the selected mode and the other
            // two logs are reset.
            Device.ControlPanel.NativeJobModeSelected = null;
            Device.ControlPanel.ResourceJobLogItems.Clear();
            Device.ControlPanel.PropertyJobLogItems.Clear();
            if (log.IsInfoEnabled)
            {
                log.Info("DFPrintJob::PrepareJobResults() End");
            }

            return modeResults;
        }


        public override bool ValidateDeliveryInfo()
        {
            bool retVal = true;

            if (Device.ControlPanel.isJobNativeJob)
            {
                return true;
            }

            return retVal;
        }

        /// <summary>
        /// eOSA jobs and native jobs pass without checks, and a job with no Elements fails.
        /// Otherwise the duplex mode must be SIMPLEX or DUPLEX, and only when it is valid or absent
        /// must the direction be BOOK or TABLET. Because the getters upper-case, "duplex" with
        /// "tablet" passes, while "DUPLEX" with "LEFT" fails.
        /// </summary>
        public override bool ValidateJobParameters()
        {
            if (IseOSA == true)
            {
                return true;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::CheckInvalidArgsForPrint() Begin");
            }

            if (Device.ControlPanel.isJobNativeJob)
            {
                return true;
            }

            // Checked before the getters run, because each getter indexes Elements.complex[0].
            if (Elements == null)
            {
                return false;
            }

            PROPERTY_SET_TYPE dupMode = DuplexMode;
            PROPERTY_SET_TYPE dupDir = DuplexDir;

            bool result = true;

            // Because of the else-if, an invalid mode fails the job straight away and the
            // direction is not examined.
            if (dupMode != null && dupMode.Value != "SIMPLEX" && dupMode.Value != "DUPLEX")
            {
                result = false;
            }
            else if (dupDir != null)
            {
                if (dupDir.Value != "BOOK" && dupDir.Value != "TABLET")
                {
                    result = false;
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::CheckInvalidArgsForPrint() END");
            }

            return result;
        }

        #region Overridden Methods

        /// <summary>
        /// Simulates the print job. A preset ERROR, SUSPENDED or CANCELED outcome from the control
        /// panel returns 2. Otherwise it may show a preview dialog, then moves through STARTED to
        /// FINISHED with configured pauses and returns 0. A cancel seen before the counter update
        /// goes through ProcessJobCancel and returns 2.
        /// </summary>
        public override int ExecuteJob()
        {
            // This pause is used between simulated state changes on the preset-outcome paths and
            // after an accepted preview.
            var timebetweenJobState = OsaSimulator.Utility.Utils.WaitTimebetweenJobStateTranstition(this);
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::_fakeExecutePrintJob() Begin");
            }
            int exitCode = 0;
            // Status is checked before result, so ERROR takes priority over SUSPENDED, and both
            // take priority over a preset CANCELED result.
            if (OSAJobStatus.ERROR == Device.ControlPanel.printJobSettingDetails.JobStatus)
            {
                Status = E_JOB_STATUS_TYPE.ERROR;
                System.Threading.Thread.Sleep(timebetweenJobState);
                return 2;
            }
            else if (OSAJobStatus.SUSPENDED == Device.ControlPanel.printJobSettingDetails.JobStatus)
            {
                Status = E_JOB_STATUS_TYPE.SUSPENDED;
                System.Threading.Thread.Sleep(timebetweenJobState);
                return 2;
            }
            else if (OSAJobResult.CANCELED == Device.ControlPanel.printJobSettingDetails.JobResult)
            {
                // A preset cancel first shows the job as STARTED for one pause, so observers see
                // it begin before ProcessJobCancel runs.
                Status = E_JOB_STATUS_TYPE.STARTED;
                
                System.Threading.Thread.Sleep(timebetweenJobState);

                ProcessJobCancel();
                System.Threading.Thread.Sleep(timebetweenJobState);
                return 2;
            }
            // sheetCount is set equal to HardWiredSheetCount, so the value passed to
            // UpdateJobCountToDeviceCounter below works out to 1 - 1 = 0.
            int HardWiredSheetCount = 1;
            int sheetCount = HardWiredSheetCount;

            try
            {
                if (Device.OSA40Model())
                {
                    // The preview applies only to OSA40Model devices. A value of "true" in any
                    // case opens ScanPreview as a modal dialog over the control panel, and
                    // choosing Cancel there marks the job as canceled.
                    PROPERTY_SET_TYPE preview = Preview;
                    if (preview.Value != null
                        && (string.Compare(preview.Value, "true", true, CultureInfo.InvariantCulture) == 0))
                    {
                        if (IsCanceled)
                        {
                            ProcessJobCancel();
                            exitCode = 2;
                            return exitCode;
                        }

                        // An IsCanceled already set before the dialog skips it entirely and
                        // returns 2.
                        OsaSimulator.UI.ScanPreview scanPreview = new OsaSimulator.UI.ScanPreview();
                        if (scanPreview.ShowDialog(Device.ControlPanel) == DialogResult.Cancel)
                        {
                            IsCanceled = true;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(timebetweenJobState);
                        }
                    }
                }
            }
            catch (InvalidOperationException invalidOperation)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(invalidOperation.Message, invalidOperation);
                }
            }
            catch (ArgumentOutOfRangeException argumentOutOfRange)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(argumentOutOfRange.Message, argumentOutOfRange);
                }
            }
            catch (ArgumentException argumentException)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(argumentException.Message, argumentException);
                }
            }

            // This check catches a cancel requested before or during the preview dialog.
            if (IsCanceled)
            {
                ProcessJobCancel();
                return 2;
            }

            // Thread.Sleep takes milliseconds, so secStateTrans is read as a millisecond count.
            Thread.Sleep(Device.ControlPanel.printJobSettingDetails.secStateTrans);
            Status = E_JOB_STATUS_TYPE.STARTED;
            //Increment the respective counter based on the color mode
            UpdateJobCountToDeviceCounter(sheetCount - HardWiredSheetCount);

            if (Status != E_JOB_STATUS_TYPE.CANCELED)
            {

                System.Threading.Thread.Sleep(Device.ControlPanel.printJobSettingDetails.secStateTrans);

                // A cancel raised during the second pause is still honored, but the method returns
                // 0 in that case.
                if (IsCanceled)
                {
                    ProcessJobCancel();
                }
                else
                {
                    Status = E_JOB_STATUS_TYPE.FINISHED;
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::_fakeExecutePrintJob() End");
            }
            return 0;
        }

        /// <summary>
        /// Adds count to the device's document-filing print counter, choosing the full-color
        /// counter when JobExecutionEngine.IsColorMode accepts the color setting. In compatibility
        /// mode ColorMode is never read and null is passed instead, so the choice then rests on how
        /// IsColorMode treats null.
        /// </summary>
        public override void UpdateJobCountToDeviceCounter(int count)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::UpdateJobCountToDeviceCounter() Begin");
            }
            PROPERTY_SET_TYPE cMode=null;
            if (Device.ControlPanel.EnableApplicationCompatibility == false)
            {
                cMode = ColorMode;
            }

            if (JobExecutionEngine.IsColorMode(cMode) == true)
            {
                Device.UpdateCounter("CNT_DOCFILE_PRINT_FULL_COLOR", count);
            }
            else
            {
                Device.UpdateCounter("CNT_DOCFILE_PRINT", count);
            }

            if (log.IsInfoEnabled)
            {
                log.Info("JobExecutionEngine::UpdateJobCountToDeviceCounter() End");
            }
        }

        #endregion
    }
}
