/*
 * Builds the simulated result record for a document filing job once the job has run, using the
 * remotable result types. PrepareJobResults chooses between two paths. When the control panel
 * flags the job as native, it hands off to PrepareNativeJobResults, which fills the record from
 * the panel's property and resource job-log collections. Otherwise it fills the record from a
 * freshly constructed JobConfigSettings plus fixed counts. Both paths follow the same outline:
 * device info, job mode, status, job id, properties, then a paper-out resource list (filled only
 * when the status is not ERROR, shaped by the configured device name), and finally start and end
 * timestamps and an account id. The native path clears the panel's selected job mode and both
 * job-log collections after reading them, so it consumes that panel state and must run after the
 * panel has recorded it.
 */
using System;
using OSARemotableTypes;
using System.Globalization;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Relies on the Job base for Status, StatusDetails, StartedAt, StoppedAt and the Device link,
    /// and adds the job type in the id plus the two result builders.
    /// </summary>
    class DocfilingJob : Job
    {
        public DocfilingJob() : base()
        {
        }

        public override OSA_JOB_ID_TYPE JobId
        {
            get
            {
                // Starts from the base id and overwrites just the job type, so the id this job
                // reports, including the one placed in mfpjobid by both builders, carries
                // DOCFILING.
                OSA_JOB_ID_TYPE jobId = base.JobId;
                jobId.jobtype = E_MFP_JOB_TYPE.DOCFILING;
                return jobId;
            }
        }
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareJobResults()
        {
            JobConfigSettings config = null;

            // The panel flag decides the path. Native jobs return early, so config is only created
            // and dereferenced on the non-native path and is never used while null.
            if (!Device.ControlPanel.isJobNativeJob)
            {
                // No user choices are read here, so the non-native record describes whatever
                // values the JobConfigSettings constructor leaves in its fields.
                config = new JobConfigSettings();
            }
            else
            {
                return PrepareNativeJobResults();
            }

            // Sets the mode for this path before it is copied into jobmode.sysname, replacing any
            // value the constructor gave jobMode.
            config.jobMode = "JOB_MODE_REPRINT";

            JOB_RESULTS_DOCFILING_TYPE docFilingResults = new JOB_RESULTS_DOCFILING_TYPE();

            // common sections
            docFilingResults.deviceinfo = Device.GetDeviceInfo();

            docFilingResults.jobmode = new JOB_MODE_TYPE();
            docFilingResults.jobmode.sysname = config.jobMode;
            docFilingResults.jobmode.Value = null;

            docFilingResults.jobstatus = new JOB_STATUS_TYPE();
            docFilingResults.jobstatus.status = Status;
            docFilingResults.jobstatus.details = StatusDetails;

            docFilingResults.mfpjobid = new MFP_JOB_ID_TYPE();
            docFilingResults.mfpjobid.Item = this.JobId;

            // Nine fixed slots, indexed 0 to 8, so adding a property means raising the array size
            // too. The first seven echo config fields, while filename and filesize are written as
            // empty strings.
            docFilingResults.properties = new PROPERTY_SET_TYPE[9];
            docFilingResults.properties[0] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[0].sysname = "original-size";
            docFilingResults.properties[0].Value = config.originalSize;
            docFilingResults.properties[1] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[1].sysname = "duplex-mode";
            docFilingResults.properties[1].Value = config.duplexMode;
            docFilingResults.properties[2] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[2].sysname = "resolution";
            docFilingResults.properties[2].Value = config.resolution;
            docFilingResults.properties[3] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[3].sysname = "finisher";
            docFilingResults.properties[3].Value = config.finisher;
            docFilingResults.properties[4] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[4].sysname = "staple";
            docFilingResults.properties[4].Value = config.staple;
            docFilingResults.properties[5] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[5].sysname = "color-mode";
            docFilingResults.properties[5].Value = config.colorMode;
            docFilingResults.properties[6] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[6].sysname = "doc-filing";
            docFilingResults.properties[6].Value = config.docFiling;
            docFilingResults.properties[7] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[7].sysname = "filename";
            docFilingResults.properties[7].Value = "";
            docFilingResults.properties[8] = new PROPERTY_SET_TYPE();
            docFilingResults.properties[8].sysname = "filesize";
            docFilingResults.properties[8].Value = "";

            // Parsed with the invariant culture so the result does not depend on the machine
            // locale; the number becomes the sheet count of paper-out entries below. A null value
            // yields 0, and a value that does not parse as an integer throws, aborting the whole
            // build.
            int copies = System.Convert.ToInt32(config.noOfCopies, CultureInfo.InvariantCulture);

            // result section
            docFilingResults.resources = new RESOURCE_LIST_DOCFILING_TYPE();

            // Paper-out data is written only for jobs not in ERROR; an errored job gets a
            // resources object whose paperout is left unset.
            if (Status != E_JOB_STATUS_TYPE.ERROR)
            {
                // The layout is picked by an exact, case-sensitive match on the device name: "AR2
                // Series" gets one entry, any other name gets three.
                if (Device.SimulatorConfig.DeviceName == "AR2 Series")
                {
                    // Single entry: sheet count from copies, one completed page and one completed
                    // copy, and colour fixed to MONOCHROME whatever config.colorMode holds.
                    docFilingResults.resources.paperout = new RESOURCE_PAPER_TYPE[1];
                    docFilingResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    docFilingResults.resources.paperout[0].sheetcount = copies.ToString(CultureInfo.InvariantCulture);
                    docFilingResults.resources.paperout[0].pagecount = new JOB_COUNT_TYPE[1];
                    docFilingResults.resources.paperout[0].pagecount[0] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[0].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    docFilingResults.resources.paperout[0].pagecount[0].Value = "1";
                    docFilingResults.resources.paperout[0].copiescount = new JOB_COUNT_TYPE[1];
                    docFilingResults.resources.paperout[0].copiescount[0] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[0].copiescount[0].at = E_JOB_MARK_TYPE.completed;
                    docFilingResults.resources.paperout[0].copiescount[0].Value = "1";
                    docFilingResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    docFilingResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[0].property[0].sysname = "color-mode";
                    docFilingResults.resources.paperout[0].property[0].Value = "MONOCHROME";
                }
                else
                {
                    // Three entries: index 0 holds the sheet count and the effective colour mode,
                    // index 1 reserved and completed copy and page counts, index 2 the sheet
                    // count, a completed page count and paper properties.
                    docFilingResults.resources.paperout = new RESOURCE_PAPER_TYPE[3];

                    docFilingResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    docFilingResults.resources.paperout[0].sheetcount = copies.ToString(CultureInfo.InvariantCulture);
                    docFilingResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    docFilingResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[0].property[0].sysname = "color-mode";

                    // Devices named MX-B Series, or flagged by OSAMonochromeModel, report
                    // MONOCHROME regardless of the configured colour mode.
                    if (Device.SimulatorConfig.DeviceName == "MX-B Series" || Device.OSAMonochromeModel())
                    {
                        docFilingResults.resources.paperout[0].property[0].Value = "MONOCHROME";
                    }
                    else
                    {
                        // On other devices the configured mode is mapped: GRAYSCALE and
                        // SINGLE-COLOR count as MONOCHROME, AUTO is reported as FULL-COLOR, and
                        // any other value, null included, is passed through unchanged.
                        if (config.colorMode == "GRAYSCALE" || config.colorMode == "SINGLE-COLOR")
                        {
                            docFilingResults.resources.paperout[0].property[0].Value = "MONOCHROME";
                        }
                        else if (config.colorMode == "AUTO")
                        {
                            docFilingResults.resources.paperout[0].property[0].Value = "FULL-COLOR";
                        }
                        else
                        {
                            docFilingResults.resources.paperout[0].property[0].Value = config.colorMode;
                        }
                    }

                    // Each count is written twice, once at the reserved mark and once at the
                    // completed mark, both fixed at 1 on this path.
                    docFilingResults.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                    docFilingResults.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
                    docFilingResults.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
                    docFilingResults.resources.paperout[1].copiescount[0].Value = "1";
                    docFilingResults.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.completed;
                    docFilingResults.resources.paperout[1].copiescount[1].Value = "1";

                    docFilingResults.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
                    docFilingResults.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
                    docFilingResults.resources.paperout[1].pagecount[0].Value = "1";
                    docFilingResults.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.completed;
                    docFilingResults.resources.paperout[1].pagecount[1].Value = "1";

                    docFilingResults.resources.paperout[2] = new RESOURCE_PAPER_TYPE();
                    docFilingResults.resources.paperout[2].sheetcount = copies.ToString(CultureInfo.InvariantCulture);
                    docFilingResults.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[1];
                    docFilingResults.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    docFilingResults.resources.paperout[2].pagecount[0].Value = "1";
                    // Index 2 carries fixed values, FULL-COLOR, LETTER and PLAIN, set
                    // independently of the colour mapping applied to index 0.
                    docFilingResults.resources.paperout[2].property = new PROPERTY_SET_TYPE[3];
                    docFilingResults.resources.paperout[2].property[0] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[2].property[0].sysname = "color-mode";
                    docFilingResults.resources.paperout[2].property[0].Value = "FULL-COLOR";
                    docFilingResults.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[2].property[1].sysname = "papersize";
                    docFilingResults.resources.paperout[2].property[1].Value = "LETTER";
                    docFilingResults.resources.paperout[2].property[2] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[2].property[2].sysname = "papertype";
                    docFilingResults.resources.paperout[2].property[2].Value = "PLAIN";
                }
            }

            // more common sections
            docFilingResults.timestamp = new TDSTAMP_TYPE[2];
            // Timestamps are written whether or not the job failed, copying StartedAt and
            // StoppedAt as they stand when this runs.
            docFilingResults.timestamp[0] = new TDSTAMP_TYPE();
            docFilingResults.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            docFilingResults.timestamp[0].Value = StartedAt;
            docFilingResults.timestamp[1] = new TDSTAMP_TYPE();
            docFilingResults.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            docFilingResults.timestamp[1].Value = StoppedAt;

            // On this path the account id comes from the current UI session; the native path reads
            // it from the panel's property log instead.
            docFilingResults.userinfo = new CREDENTIALS_BASE_TYPE();
            docFilingResults.userinfo.accountid = Device.UiSession.AccountId;

            return docFilingResults;

        }
        /// <summary>
        /// Fills the record from what the control panel logged for a native job.
        /// PropertyJobLogItems supplies the property list, colour mode and account id;
        /// ResourceJobLogItems supplies sheet, copy, page and paper data. It empties that panel
        /// state before returning, so a second call for the same job would find no logged items.
        /// </summary>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareNativeJobResults()
        {
            JOB_RESULTS_DOCFILING_TYPE docFilingResults = new JOB_RESULTS_DOCFILING_TYPE();

            docFilingResults.deviceinfo = Device.GetDeviceInfo();

            docFilingResults.jobmode = new JOB_MODE_TYPE();
            // Uses the mode the panel recorded for the native job; it is read here before being
            // reset to null near the end.
            docFilingResults.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
            docFilingResults.jobmode.Value = null;
            docFilingResults.jobstatus = new JOB_STATUS_TYPE();
            docFilingResults.jobstatus.status = Status;
            docFilingResults.jobstatus.details = StatusDetails;
            docFilingResults.mfpjobid = new MFP_JOB_ID_TYPE();
            docFilingResults.mfpjobid.Item = this.JobId;

            // Set to 1 when Get returns a non-null Account Id, so the property array can be sized
            // without that entry.
            int HasLogonAccountId = 0;
            if (Device.ControlPanel.PropertyJobLogItems.Get("Account Id") != null)
                HasLogonAccountId = 1;

            int i = 0;

            // For example, 6 logged items including Account Id give 6 - 1 = 5 slots, filled in the
            // order Keys returns the keys.
            docFilingResults.properties = new PROPERTY_SET_TYPE[Device.ControlPanel.PropertyJobLogItems.Count - HasLogonAccountId];
            // i advances only when a slot is written, so skipping Account Id leaves no gap in the
            // array.
            foreach (string key in Device.ControlPanel.PropertyJobLogItems.Keys)
            {
                // Don't display the Account Id in the Result file
                if (key != "Account Id")
                {
                    docFilingResults.properties[i] = new PROPERTY_SET_TYPE();
                    // Keys are converted to result sysnames by Job.ConvertToJobResultFormat, while
                    // values are copied as logged.
                    docFilingResults.properties[i].sysname = Job.ConvertToJobResultFormat(key);
                    docFilingResults.properties[i++].Value = Device.ControlPanel.PropertyJobLogItems.Get(key);
                }
            }

            /* If any Resource are found due to Resource Jobllog Item*/
            docFilingResults.resources = new RESOURCE_LIST_DOCFILING_TYPE();

            if (Status != E_JOB_STATUS_TYPE.ERROR)
            {
                if (Device.SimulatorConfig.DeviceName == "AR2 Series")
                {
                    docFilingResults.resources.paperout = new RESOURCE_PAPER_TYPE[1];
                    docFilingResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    // The sheet count is taken as the raw logged "Sheet Count" string and is null
                    // if nothing was logged; page, copy and colour values stay fixed.
                    docFilingResults.resources.paperout[0].sheetcount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                    docFilingResults.resources.paperout[0].pagecount = new JOB_COUNT_TYPE[1];
                    docFilingResults.resources.paperout[0].pagecount[0] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[0].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    docFilingResults.resources.paperout[0].pagecount[0].Value = "1";
                    docFilingResults.resources.paperout[0].copiescount = new JOB_COUNT_TYPE[1];
                    docFilingResults.resources.paperout[0].copiescount[0] = new JOB_COUNT_TYPE();
                    docFilingResults.resources.paperout[0].copiescount[0].at = E_JOB_MARK_TYPE.completed;
                    docFilingResults.resources.paperout[0].copiescount[0].Value = "1";
                    docFilingResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    docFilingResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[0].property[0].sysname = "color-mode";
                    docFilingResults.resources.paperout[0].property[0].Value = "MONOCHROME";
                }
                else
                {
                    // Get the Requested color mode from the Properties entries and accordingly write
                    // the paper out details.

                    docFilingResults.resources.paperout = new RESOURCE_PAPER_TYPE[3];

                    docFilingResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    docFilingResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    docFilingResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();

                    // Read from the property log, not the resource log, and null when the panel
                    // logged no colour mode.
                    string prop_colormode = Device.ControlPanel.PropertyJobLogItems.Get("Color Mode");
                    // On monochrome devices the panel value is normalized before the general
                    // mapping below. AUTO becomes MONOCHROME and a missing entry becomes
                    // MONOCHROME, while any other value, such as an empty string, is kept as
                    // logged.
                    if (Device.SimulatorConfig.DeviceName == "MX-B Series" || Device.OSAMonochromeModel())
                    {
                        if ("AUTO" == prop_colormode)
                        {
                            prop_colormode = "MONOCHROME";
                        }
                        else if (prop_colormode == null)
                        {
                            prop_colormode = "MONOCHROME";
                        }
                    }

                    // Second mapping, applied after the monochrome normalisation: AUTO and
                    // FULL_COLOR become FULL-COLOR, GRAYSCALE becomes MONOCHROME, and other values
                    // are kept. "AUTO" on a colour device ends as FULL-COLOR, but on a monochrome
                    // device it is already MONOCHROME and stays so. For null or empty input, index
                    // 0 keeps a property entry with no sysname or value.
                    if (!(string.IsNullOrEmpty(prop_colormode)))
                    {
                        if ("AUTO" == prop_colormode || "FULL_COLOR" == prop_colormode)
                        {
                            prop_colormode = "FULL-COLOR";
                        }
                        else if ("GRAYSCALE" == prop_colormode)
                        {
                            prop_colormode = "MONOCHROME";
                        }
                        docFilingResults.resources.paperout[0].property[0].sysname = "color-mode";
                        docFilingResults.resources.paperout[0].property[0].Value = prop_colormode;
                    }

                    // Entries 1 and 2 are always created, but each count on them is added only
                    // when the matching resource item was logged.
                    docFilingResults.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                    docFilingResults.resources.paperout[2] = new RESOURCE_PAPER_TYPE();

                    String invalid_sheet_count = Device.ControlPanel.ResourceJobLogItems.Get("Invalid Sheet Count");
                    String sheet_count = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                    String copies_count = Device.ControlPanel.ResourceJobLogItems.Get("Copies Count");
                    String page_count = Device.ControlPanel.ResourceJobLogItems.Get("Page Count");

                    // A logged Sheet Count only switches this on; the number written to entries 0
                    // and 2 is the panel's SheetCount, formatted with the invariant culture, not
                    // the logged string.
                    if (sheet_count != null)
                    {
                        docFilingResults.resources.paperout[2].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                        docFilingResults.resources.paperout[0].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                    }
                    // The logged copies string is used for both the reserved and the completed
                    // mark of entry 1.
                    if (copies_count != null)
                    {
                        docFilingResults.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
                        docFilingResults.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
                        docFilingResults.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
                        docFilingResults.resources.paperout[1].copiescount[0].Value = copies_count;
                        docFilingResults.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
                        docFilingResults.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.completed;
                        docFilingResults.resources.paperout[1].copiescount[1].Value = copies_count;
                    }
                    // The page count goes to the reserved and completed marks of entry 1 and to
                    // the completed mark of entry 2.
                    if (page_count != null)
                    {
                        docFilingResults.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
                        docFilingResults.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
                        docFilingResults.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
                        docFilingResults.resources.paperout[1].pagecount[0].Value = page_count;
                        docFilingResults.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();
                        docFilingResults.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.completed;
                        docFilingResults.resources.paperout[1].pagecount[1].Value = page_count;
                        docFilingResults.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[1];
                        docFilingResults.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
                        docFilingResults.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                        docFilingResults.resources.paperout[2].pagecount[0].Value = page_count;
                    }
                    // When logged, the invalid sheet count is copied to entries 1 and 2, not to
                    // entry 0.
                    if (invalid_sheet_count != null)
                    {
                        docFilingResults.resources.paperout[1].invalidsheetcount = invalid_sheet_count;
                        docFilingResults.resources.paperout[2].invalidsheetcount = invalid_sheet_count;
                    }
                    // Entry 2 repeats the mapped colour mode, which can still be null or empty
                    // here, and takes paper size and type from the resource log, so either may be
                    // null if not logged.
                    docFilingResults.resources.paperout[2].property = new PROPERTY_SET_TYPE[3];
                    docFilingResults.resources.paperout[2].property[0] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[2].property[0].sysname = "color-mode";
                    docFilingResults.resources.paperout[2].property[0].Value = prop_colormode;
                    docFilingResults.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[2].property[1].sysname = "papersize";
                    docFilingResults.resources.paperout[2].property[1].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Size");
                    docFilingResults.resources.paperout[2].property[2] = new PROPERTY_SET_TYPE();
                    docFilingResults.resources.paperout[2].property[2].sysname = "papertype";
                    docFilingResults.resources.paperout[2].property[2].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Type");
                }
            }

            // The same timestamp block as the non-native path, reading only fields of the base
            // job.
            docFilingResults.timestamp = new TDSTAMP_TYPE[2];
            docFilingResults.timestamp[0] = new TDSTAMP_TYPE();
            docFilingResults.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            docFilingResults.timestamp[0].Value = StartedAt;
            docFilingResults.timestamp[1] = new TDSTAMP_TYPE();
            docFilingResults.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            docFilingResults.timestamp[1].Value = StoppedAt;

            docFilingResults.userinfo = new CREDENTIALS_BASE_TYPE();

            // Read again here for the user info, even though it was left out of the property list;
            // an absent or empty entry is reported as "invalid".
            string accountId = Device.ControlPanel.PropertyJobLogItems.Get("Account Id");

            if (string.IsNullOrEmpty(accountId))
            {
                docFilingResults.userinfo.accountid = "invalid";
            }
            else
            {
                docFilingResults.userinfo.accountid = accountId;
            }

            // Resets the panel's native job state. This must stay after every read above, since
            // the job mode, account id and all logged items come from this state. The
            // isJobNativeJob flag is not changed here.
            Device.ControlPanel.NativeJobModeSelected = null;
            Device.ControlPanel.ResourceJobLogItems.Clear();
            Device.ControlPanel.PropertyJobLogItems.Clear();

            return docFilingResults;
        }
    }
}
