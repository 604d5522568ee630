/*
 * Simulates a print job. It reads the job's settings out of the first complex element of Elements
 * through a navigation helper, and it uses hyphenated lower-case names or PascalCase names
 * depending on IseOSA. ValidateDeliveryInfo and ValidateJobParameters check those settings.
 * ExecuteJob downloads the document over HTTP, counts down the requested copies while sleeping,
 * then sets Status and bumps a device counter. The Status it leaves is what the results builders
 * report. For a native job, results come from the control panel's job-log collections, and those
 * collections are cleared after they are read.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using OSARemotableTypes;
using log4net;
using System.Globalization;
using System.Xml.Serialization;
using OsaSimulator.Core;
using OsaSimulator.Utility;
using System.Web.Services.Protocols;
using System.Net;
using System.Windows.Forms;
using System.Net.Sockets;

// Use the name alias.
using OSABaseTypes = OSARemotableTypes;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Print flavour of Job. Every setting getter goes through the same helper and the same first
    /// complex element. Most getters upper-case the value before returning it, so the comparisons
    /// in ValidateJobParameters and the results builders only need to match upper-case text.
    /// </summary>
    public class PrintJob : Job
    {
        /// <summary>
        /// Backing store for ReserveCredentials. Nothing else in this class reads or writes it.
        /// </summary>
        private CREDENTIALS_TYPE _reserveCredentials;

        #region Properties

        /// <summary>
        /// Returns the color-mode setting of the job element, upper-cased. It returns null when the
        /// element has no such property.
        /// </summary>
        public PROPERTY_SET_TYPE ColorMode
        {
            get
            {
                // Element zero of Elements.complex holds the job's settings. An empty complex
                // array makes this indexer throw IndexOutOfRangeException, as in every getter
                // below.
                COMPLEX_SET_TYPE jobElement = this.Elements.complex[0];
                PROPERTY_SET_TYPE property = null;                
              

                // The two property layouts use different names for the same setting. The
                // non-IseOSA layout uses the hyphenated lower-case name and the IseOSA layout uses
                // the PascalCase name.
                if (!IseOSA)
                {
                  property = helper.LocateProperty("color-mode", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("ColorMode", jobElement, true);
                }
                // A missing property or a null Value is returned untouched, so callers must still
                // check both before using Value.
                if (property == null || property.Value == null) return property;

                // Invariant culture keeps the upper-casing independent of the machine's locale.
                // For example, "full-color" becomes "FULL-COLOR" on every system, and that is the
                // spelling PrepareJobResults tests for.
                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;
                return property;
            }
        }

        /// <summary>
        /// Returns the copies setting without changing its case. ExecuteJob parses its Value as an
        /// integer count, and PrepareJobResults uses the raw string as the reported sheet and
        /// copies quantity.
        /// </summary>
        public PROPERTY_SET_TYPE Copies
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = this.Elements.complex[0];
                PROPERTY_SET_TYPE property = null;
                if (!IseOSA)
                {
                    property = helper.LocateProperty("copies", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("Copies", jobElement, true);
                }
               
                return property;
            }
        }

        /// <summary>
        /// Returns the setting that ExecuteJob uses as the local path for the downloaded document.
        /// ValidateDeliveryInfo also requires it to exist with a non-null Value.
        /// </summary>
        public PROPERTY_SET_TYPE FileName
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = this.Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {
                   // In the non-IseOSA layout, the file name sits one level below the job element,
                   // inside its first child element.
                   COMPLEX_SET_TYPE subelement = jobElement.complex[0];
                   property = helper.LocateProperty("file-name", subelement, true);
                }
                else
                {
                    
                    // In the IseOSA layout, the name is a direct child of the job element. It is
                    // also cut down to at most 30 characters.
                    property = helper.LocateProperty("FileName", jobElement, true);
                    if (property != null && property.Value != null)
                    {
                        // A 45-character name keeps characters 0 to 29, and the rest is dropped. A
                        // name of 30 characters or fewer is left as it is. The shortened text is
                        // written back into the returned property.
                        if (property.Value.Length > 30)
                        {
                            string p = property.Value.Substring(0, 30);
                            property.Value = p;
                        }
                    }
                }
                return property;
            }

        }

        /// <summary>
        /// Returns the download URL that ExecuteJob hands to the transporter.
        /// ValidateJobParameters, in the IseOSA branch, requires it to be non-empty.
        /// </summary>
        public PROPERTY_SET_TYPE HttpUrl
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = this.Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {
                    COMPLEX_SET_TYPE subelement = jobElement.complex[0];
                    // In the non-IseOSA layout, the URL sits two levels below the job element, in
                    // the first child of its first child, which is one level deeper than the file
                    // name.
                    COMPLEX_SET_TYPE innerelement = subelement.complex[0];

                    property = helper.LocateProperty("url", innerelement, true);
                }
                else
                {

                    property = helper.LocateProperty("HttpUrl", jobElement, true);
                }

                return property;
            }
        }

        /// <summary>
        /// Returns the HTTP method setting that ExecuteJob uses to pick a transporter. Its case is
        /// left as it is.
        /// </summary>
        public PROPERTY_SET_TYPE HttpMethod
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = this.Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {
                    COMPLEX_SET_TYPE subelement = jobElement.complex[0];
                    COMPLEX_SET_TYPE innerelement = subelement.complex[0];
                    property = helper.LocateProperty("method", innerelement, true);
                }
                else
                {
                    // The IseOSA layout carries no method, so a fresh property fixed to "GET" is
                    // built on every call. The IseOSA path therefore always gets the HTTP
                    // transporter in ExecuteJob.
                    property = new PROPERTY_SET_TYPE();
                    property.sysname = "method";
                    property.Value = "GET";
                }
                return property;
            }
        }

        /// <summary>
        /// Returns the paper size, upper-cased. ValidateJobParameters accepts only the sizes in its
        /// list, so for example "a4" passes as "A4".
        /// </summary>
        public PROPERTY_SET_TYPE PaperSize
        {
            get
            {                
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;
              

                if (!IseOSA)
                {
                    property = helper.LocateProperty("papersize", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("PaperSize", jobElement, true);
                }
                if (property == null || property.Value == null) return property;

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;
                return property;
            }
        }

        /// <summary>
        /// Returns the duplex mode, upper-cased. Validation allows SIMPLEX or DUPLEX, and
        /// PrepareJobResults copies its Value straight into the "duplex-mode" result entry.
        /// </summary>
        public PROPERTY_SET_TYPE DuplexMode
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;
               
               
                if (!IseOSA)
                {
                    property = helper.LocateProperty("duplex-mode", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("DuplexMode", jobElement, true);
                }
                if (property == null || property.Value == null) return property;

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;
                return property;
            }
        }

        /// <summary>
        /// Returns the duplex direction, upper-cased. Validation allows BOOK or TABLET.
        /// </summary>
        public PROPERTY_SET_TYPE DuplexDir
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;
             
                if (!IseOSA)
                {               
                   property = helper.LocateProperty("duplex-dir", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("DuplexDir", jobElement, true);
                }
                if (property == null || property.Value == null) return property;

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;
                return property;
            }
        }

        /// <summary>
        /// Returns the page orientation, upper-cased. Validation allows PORTRAIT or LANDSCAPE.
        /// </summary>
        public PROPERTY_SET_TYPE Orientation
        {
            get
            {                
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {                
                   property = helper.LocateProperty("orientation", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("Orientation", jobElement, true);
                }
                if (property == null || property.Value == null) return property;

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;

                return property;
            }
        }

        /// <summary>
        /// Returns the offset flag, upper-cased, so "true" and "True" both reach validation as
        /// "TRUE". In the IseOSA layout the lookup name is "Offset", spelled differently from this
        /// property's own name.
        /// </summary>
        public PROPERTY_SET_TYPE OffSet
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;               

                if (!IseOSA)
                {                  
                   property = helper.LocateProperty("offset", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("Offset", jobElement, true);
                }
                if (property == null || property.Value == null) return property;

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;
                return property;

            }
        }

        /// <summary>
        /// Returns the fit-to-page flag, upper-cased. Validation allows TRUE or FALSE.
        /// </summary>
        public PROPERTY_SET_TYPE FitToPage
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {                    
                    property = helper.LocateProperty("fit-to-page", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("FitToPage", jobElement, true);
                }
                if (property == null || property.Value == null) return property;


                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;

                return property;
            }
        }

        /// <summary>
        /// Returns the output tray, upper-cased. Validation allows AUTO or OUTTRAY1 through
        /// OUTTRAY5.
        /// </summary>
        public PROPERTY_SET_TYPE OutputTray
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {                   
                   property = helper.LocateProperty("output-tray", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("OutputTray", jobElement, true);
                }
                if (property == null || property.Value == null) return property;
              

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;

                return property;
            }
        }

        /// <summary>
        /// Returns the collate setting, upper-cased. Validation allows SORT or GROUP.
        /// </summary>
        public PROPERTY_SET_TYPE Collate
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {
                    property = helper.LocateProperty("collate", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("Collate", jobElement, true);
                }
                if (property == null || property.Value == null) return property;
               

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;

                return property;
            }
        }

        /// <summary>
        /// Returns the staple setting, upper-cased. Validation allows STAPLE_NONE or STAPLE, and
        /// PrepareJobResults reports it when the model supports stapling.
        /// </summary>
        public PROPERTY_SET_TYPE Staple
        {
            get
            {
               
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {
                    property = helper.LocateProperty("staple", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("Staple", jobElement, true);
                }
                if (property == null || property.Value == null) return property;
               
                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;

                return property;
            }
        }

        /// <summary>
        /// Returns the punch setting, upper-cased. Validation allows PUNCH_NONE or PUNCH.
        /// </summary>
        public PROPERTY_SET_TYPE Punch
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {
                    property = helper.LocateProperty("punch", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("Punch", jobElement, true);
                }
                if (property == null || property.Value == null) return property;
                

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;

                return property;
            }
        }

        /// <summary>
        /// Returns the retention setting, upper-cased. Validation allows NONE, HOLD,
        /// HOLD_AFTER_PRINT or PROOF.
        /// </summary>
        public PROPERTY_SET_TYPE Retention
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {
                    property = helper.LocateProperty("retention", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("Retention", jobElement, true);
                }
                if (property == null || property.Value == null) return property;
               

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;

                return property;
            }
        }

        /// <summary>
        /// Returns the filing setting, upper-cased. Validation allows MAIN or QUICK.
        /// </summary>
        public PROPERTY_SET_TYPE Filing
        {
            get
            {
                COMPLEX_SET_TYPE jobElement = Elements.complex[0];
                PROPERTY_SET_TYPE property = null;

                if (!IseOSA)
                {
                    property = helper.LocateProperty("filing", jobElement, true);
                }
                else
                {
                    property = helper.LocateProperty("Filing", jobElement, true);
                }
                if (property == null || property.Value == null) return property;
               

                string upperCasedColorModeValue = property.Value.ToUpper(CultureInfo.InvariantCulture);
                property.Value = upperCasedColorModeValue;

                return property;
            }
        }

        /// <summary>
        /// Overrides the base class implementation by patching the jobtype to be Print.
        /// </summary>
        public override OSA_JOB_ID_TYPE JobId
        {
            // The base id is fetched and its jobtype is overwritten with the print type, so
            // callers always see PRINT.
            get
            {
                OSA_JOB_ID_TYPE jobId = base.JobId;
                jobId.jobtype = E_MFP_JOB_TYPE.PRINT;

                return jobId;
            }
        }
            
        /// <summary>
        /// Credentials stored on the job by whoever sets them. The getter returns exactly what was
        /// last assigned, or null if nothing was.
        /// </summary>
        public CREDENTIALS_TYPE ReserveCredentials
        {
            get
            {
                return _reserveCredentials;
            }
            set
            {
                _reserveCredentials = value;
            }

        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// Produce OSA Job Result for Print Job.
        /// </summary>
        /// <returns>OSA Job Result of this print job</returns>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareJobResults()
        {
            // Builds the results from the job's own settings plus fixed sample values. Native jobs
            // are handed to PrepareNativeJobResults instead, and that builder reads the control
            // panel's job logs.
            Log.Info("PrintJob::PrepareJobResults() Begin");
            
            // The check comes first so that a native job never touches Elements. A native job may
            // carry none of the settings the getters below read.
            if (Device.ControlPanel.isJobNativeJob)
            {
                return PrepareNativeJobResults();
            }

            COMPLEX_SET_TYPE printJobSet = Elements.complex[0];

            // Non-native print results always report the print job mode, with no value attached to
            // it.
            string jobMode = "JOB_MODE_PRINT";
            JOB_RESULTS_PRINT_TYPE jobResults = new JOB_RESULTS_PRINT_TYPE();
            jobResults.deviceinfo = Device.GetDeviceInfo();
            jobResults.jobmode = new JOB_MODE_TYPE();
            jobResults.jobmode.sysname = jobMode;
            jobResults.jobmode.Value = null;
            jobResults.jobstatus = new JOB_STATUS_TYPE();
            jobResults.jobstatus.status = Status;
            jobResults.jobstatus.details = StatusDetails;
            jobResults.mfpjobid = new MFP_JOB_ID_TYPE();
            jobResults.mfpjobid.Item = JobId;
            // Fifteen slots are reserved, but only indexes 0 to 9 are ever assigned, and 6, 8 and
            // 9 only under conditions. Any slot not assigned stays null in the returned array.
            jobResults.properties = new PROPERTY_SET_TYPE[15];

            jobResults.properties[0] = new OSABaseTypes.PROPERTY_SET_TYPE();
            jobResults.properties[0].sysname = "computer-name"; // computer name = hostname
            // Reports the simulator machine's own host name as the computer name.
            jobResults.properties[0].Value = System.Net.Dns.GetHostName();

            jobResults.properties[1] = new OSABaseTypes.PROPERTY_SET_TYPE();
            jobResults.properties[1].sysname = "display-name";
            // The display name, original size, resolution and finisher entries below are fixed
            // sample values; none of them is read from the job.
            jobResults.properties[1].Value = "user1";

            jobResults.properties[2] = new OSABaseTypes.PROPERTY_SET_TYPE();
            jobResults.properties[2].sysname = "original-size"; // Paper size
            jobResults.properties[2].Value = "LETTER";

            jobResults.properties[3] = new OSABaseTypes.PROPERTY_SET_TYPE();
            jobResults.properties[3].sysname = "duplex-mode";
            // Reads DuplexMode, so the value reported here is already upper-cased.
            jobResults.properties[3].Value = this.DuplexMode.Value;

            jobResults.properties[4] = new OSABaseTypes.PROPERTY_SET_TYPE();
            jobResults.properties[4].sysname = "printer-resolution";  // printer-resolution
            jobResults.properties[4].Value = "1";

            jobResults.properties[5] = new OSABaseTypes.PROPERTY_SET_TYPE();
            jobResults.properties[5].sysname = "finisher"; // Sort
            jobResults.properties[5].Value = "SORT"; 


            // The color-mode entry needs three things: the utility must allow color mode for this
            // job type, application compatibility must be on, and the device name must not be one
            // of the three listed models.
            bool includeColorMode = OsaSimulator.Utility.Utils.CheckColorModePropertyInVirtualModel(JobId.jobtype);
            bool enableAppCompat=Device.ControlPanel.EnableApplicationCompatibility;
            string modelName = Device.SimulatorConfig.DeviceName;
            // The device name comes from the simulator configuration and is compared by exact
            // string match, so a name with different spacing or case does not count as excluded.
            if (modelName != "Half-VGA MX-M 32 Series" && modelName != "Half-VGA MX-M 35 Series"
            && modelName != "Wide-VGA MX-M 32 Series" && enableAppCompat)
            {
                if (includeColorMode)
                {
                    jobResults.properties[6] = new OSABaseTypes.PROPERTY_SET_TYPE();
                    jobResults.properties[6].sysname = "color-mode";
                    jobResults.properties[6].Value = this.ColorMode.Value;
                }
            }

            jobResults.properties[7] = new OSABaseTypes.PROPERTY_SET_TYPE();
            jobResults.properties[7].sysname = "doc-filing";
            jobResults.properties[7].Value = "NOT_STORED";

            // Add property staple
            if (modelName == "480X272 MX-C 30 Series" || Device.OSAModelSupportsStaple())
            {
                // Slot 8 is filled when the configured name matches the listed model or the device
                // reports staple support. Otherwise it stays null.
                jobResults.properties[8] = new OSABaseTypes.PROPERTY_SET_TYPE();
                jobResults.properties[8].sysname = "staple";
                jobResults.properties[8].Value = this.Staple.Value;
            }
            
            // An error cause is added only on devices that pass OSA40Model and only when this job
            // ended in ERROR. The text comes from the panel's print-job settings.
            if (Device.OSA40Model() && Status == E_JOB_STATUS_TYPE.ERROR )
            {
                jobResults.properties[9] = new OSABaseTypes.PROPERTY_SET_TYPE();
                jobResults.properties[9].sysname = "error-cause";
                jobResults.properties[9].Value = Device.ControlPanel.printJobSettingDetails.JobErrorCause;
            }
           
            // MXM HACK Update the resource element to return the jobresult count as the quantity value
            string stringQuantity = "1";
            // Compares the enum's name, so a canceled job reports a quantity of "0". Any other
            // status reports the raw Copies value, which is null when the job has no copies
            // property.
            if (this.Status.ToString() == "CANCELED")
            {
                stringQuantity = "0";
            }
            else
            {
                stringQuantity = this.Copies.Value;
            }
            
            jobResults.resources = new RESOURCE_LIST_PRINT_TYPE();
            // A suspended job gets an empty resource list with no paperout entries. Every other
            // status gets one of the two layouts below.
            if (this.Status != E_JOB_STATUS_TYPE.SUSPENDED)
            {
                // The listed model names get a single monochrome paperout entry whose sheet count
                // is the quantity and whose page and copies counts are fixed at "1".
                if (modelName == "AR2 Series" || modelName == "Half-VGA MX-M 32 Series" || modelName == "Half-VGA MX-M 35 Series"
                    || modelName == "MX-B 35 Series" || modelName == "MX-B Series")
                {
                    jobResults.resources.paperout = new RESOURCE_PAPER_TYPE[1];
                    jobResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    jobResults.resources.paperout[0].sheetcount = stringQuantity.ToString();
                    jobResults.resources.paperout[0].pagecount = new JOB_COUNT_TYPE[1];
                    jobResults.resources.paperout[0].pagecount[0] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[0].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    jobResults.resources.paperout[0].pagecount[0].Value = "1";
                    jobResults.resources.paperout[0].copiescount = new JOB_COUNT_TYPE[1];
                    jobResults.resources.paperout[0].copiescount[0] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[0].copiescount[0].at = E_JOB_MARK_TYPE.completed;
                    jobResults.resources.paperout[0].copiescount[0].Value = "1";
                    jobResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    jobResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[0].property[0].sysname = "color-mode";
                    jobResults.resources.paperout[0].property[0].Value = "MONOCHROME";
                }
                else
                {
                    // Two color values are tracked. colorModePropertyValue goes into entries 0 and
                    // 3, and toColorModePropertyValue goes into entries 1 and 4. Both stay
                    // MONOCHROME unless the mapping below runs.
                    string colorModePropertyValue = "MONOCHROME";
                    string toColorModePropertyValue = "MONOCHROME";
                    // The mapping runs only when Elements exists, the device name is none of the
                    // listed models, application compatibility is off and a ColorMode property is
                    // present. This is the reverse of the compatibility condition used for
                    // properties slot 6.
                    if ((null != this.Elements) && (!(modelName == "MX-B Series")) && (!(modelName == "MX-B 35 Series")) && (!(modelName == "Half-VGA MX-M 32 Series")) && (!(modelName == "Wide-VGA MX-M 32 Series")) && (!(modelName == "Half-VGA MX-M 35 Series")) && (!(modelName == "Wide-VGA MX-M 35 Series")) && (!(modelName == "MX-M 35 Series")) && (!(modelName == "MX-C 35 Printer Series")) && (!(modelName == "MX-B 35 Printer Series")) && (!(Device.ControlPanel.EnableApplicationCompatibility)) && (null != this.ColorMode))
                    {
                        // The three accepted full-color spellings all turn both values into
                        // "FULL-COLOR". ColorMode is upper-cased, so lower-case input matches too.
                        if (this.ColorMode.Value == "FULL-COLOR"
                            || this.ColorMode.Value == "FULL_COLOR"
                            || this.ColorMode.Value == "FULLCOLOR")
                        {
                            colorModePropertyValue = "FULL-COLOR";
                            toColorModePropertyValue = "FULL-COLOR";
                        }
                        else if (this.ColorMode.Value == "AUTO")
                        {
                            // AUTO follows the user's default color mode. For example, a default
                            // of "Full-Color" gives "FULL-COLOR" twice, and any other default
                            // gives MONOCHROME and GRAYSCALE.
                            if (Device.UserConfig.DefaultColorMode == "FULL-COLOR"
                                || Device.UserConfig.DefaultColorMode == "FULL_COLOR"
                                || Device.UserConfig.DefaultColorMode == "Full-Color"
                                || Device.UserConfig.DefaultColorMode == "FULLCOLOR")
                            {
                                colorModePropertyValue = "FULL-COLOR";
                                toColorModePropertyValue = "FULL-COLOR";
                            }
                            else
                            {
                                toColorModePropertyValue = "GRAYSCALE";
                            }
                        }
                        else
                        {
                            // Any other setting, such as "GRAYSCALE", is passed through unchanged
                            // into the second value only. The first value stays MONOCHROME.
                            toColorModePropertyValue = this.ColorMode.Value;
                        }
                    }
                    // Set the quantity of copies
                    jobResults.resources.paperout = new RESOURCE_PAPER_TYPE[5];
                    // Entry 0 carries the quantity as its sheet count with the first color value.
                    // Entry 1 carries a zero sheet count with the second color value.
                    jobResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    jobResults.resources.paperout[0].sheetcount = stringQuantity.ToString();
                    jobResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    jobResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[0].property[0].sysname = "color-mode";
                    jobResults.resources.paperout[0].property[0].Value = colorModePropertyValue;
                    jobResults.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                    jobResults.resources.paperout[1].sheetcount = "0";
                    jobResults.resources.paperout[1].property = new PROPERTY_SET_TYPE[1];
                    jobResults.resources.paperout[1].property[0] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[1].property[0].sysname = "color-mode";
                    jobResults.resources.paperout[1].property[0].Value = toColorModePropertyValue;
                    jobResults.resources.paperout[2] = new RESOURCE_PAPER_TYPE();
                    // Entry 2 pairs a reserved count of "1" with a completed count. For copies the
                    // completed count is the quantity, and for pages both counts are "1".
                    jobResults.resources.paperout[2].copiescount = new JOB_COUNT_TYPE[2];
                    jobResults.resources.paperout[2].copiescount[0] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[2].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
                    jobResults.resources.paperout[2].copiescount[0].Value = "1";
                    jobResults.resources.paperout[2].copiescount[1] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[2].copiescount[1].at = E_JOB_MARK_TYPE.completed;
                    jobResults.resources.paperout[2].copiescount[1].Value = stringQuantity;
                    jobResults.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[2];
                    jobResults.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
                    jobResults.resources.paperout[2].pagecount[0].Value = "1";
                    jobResults.resources.paperout[2].pagecount[1] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[2].pagecount[1].at = E_JOB_MARK_TYPE.completed;
                    jobResults.resources.paperout[2].pagecount[1].Value = "1";
                    // Entries 3 and 4 repeat the quantity as sheet count with one completed page,
                    // fixed A4 PLAIN paper and the first and second color values in turn.
                    jobResults.resources.paperout[3] = new RESOURCE_PAPER_TYPE();
                    jobResults.resources.paperout[3].sheetcount = stringQuantity.ToString();
                    jobResults.resources.paperout[3].pagecount = new JOB_COUNT_TYPE[1];
                    jobResults.resources.paperout[3].pagecount[0] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[3].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    jobResults.resources.paperout[3].pagecount[0].Value = "1";
                    jobResults.resources.paperout[3].property = new PROPERTY_SET_TYPE[3];
                    jobResults.resources.paperout[3].property[0] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[3].property[0].sysname = "color-mode";
                    jobResults.resources.paperout[3].property[0].Value = colorModePropertyValue;
                    jobResults.resources.paperout[3].property[1] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[3].property[1].sysname = "papersize";
                    jobResults.resources.paperout[3].property[1].Value = "A4";
                    jobResults.resources.paperout[3].property[2] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[3].property[2].sysname = "papertype";
                    jobResults.resources.paperout[3].property[2].Value = "PLAIN";
                    jobResults.resources.paperout[4] = new RESOURCE_PAPER_TYPE();
                    jobResults.resources.paperout[4].sheetcount = stringQuantity.ToString();
                    jobResults.resources.paperout[4].pagecount = new JOB_COUNT_TYPE[1];
                    jobResults.resources.paperout[4].pagecount[0] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[4].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    jobResults.resources.paperout[4].pagecount[0].Value = "1";
                    jobResults.resources.paperout[4].property = new PROPERTY_SET_TYPE[3];
                    jobResults.resources.paperout[4].property[0] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[4].property[0].sysname = "color-mode";
                    jobResults.resources.paperout[4].property[0].Value = toColorModePropertyValue;
                    jobResults.resources.paperout[4].property[1] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[4].property[1].sysname = "papersize";
                    jobResults.resources.paperout[4].property[1].Value = "A4";
                    jobResults.resources.paperout[4].property[2] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[4].property[2].sysname = "papertype";
                    jobResults.resources.paperout[4].property[2].Value = "PLAIN";
                }

            }
            // add timestamps
            jobResults.timestamp = new TDSTAMP_TYPE[2];
            // Both builders stamp start and end from StartedAt and StoppedAt, which this class
            // reads but never sets.
            jobResults.timestamp[0] = new TDSTAMP_TYPE();
            jobResults.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            jobResults.timestamp[0].Value = StartedAt;
            jobResults.timestamp[1] = new TDSTAMP_TYPE();
            jobResults.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            jobResults.timestamp[1].Value = StoppedAt;

            jobResults.userinfo = new CREDENTIALS_BASE_TYPE();
            // The account id comes from the current UI session, unlike the native builder, which
            // reads it from the panel's job log.
            jobResults.userinfo.accountid = Device.UiSession.AccountId;

            Log.Info("PrintJob::PrepareJobResults() End");

            // returns the result.
            return jobResults;
        }

        /// <summary>
        /// Produce OSA Job Result for Print Job.
        /// </summary>
        /// <returns>OSA Job Result of this print job</returns>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareNativeJobResults()
        {
            // Builds results from the control panel's job-log collections. It logs the same begin
            // and end text as PrepareJobResults, so the log does not tell the two builders apart.
            Log.Info("PrintJob::PrepareJobResults() Begin");

            JOB_RESULTS_PRINT_TYPE jobResults = new JOB_RESULTS_PRINT_TYPE();
            jobResults.deviceinfo = Device.GetDeviceInfo();
            jobResults.jobmode = new JOB_MODE_TYPE();
            // The job mode is the one picked on the panel for the native job, not the fixed print
            // mode.
            jobResults.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
            jobResults.jobmode.Value = null;
            jobResults.jobstatus = new JOB_STATUS_TYPE();
            jobResults.jobstatus.status = Status;
            jobResults.jobstatus.details = StatusDetails;
            jobResults.mfpjobid = new MFP_JOB_ID_TYPE();
            jobResults.mfpjobid.Item = JobId;

            // The "Account Id" log item is skipped when copying properties, so the array is shrunk
            // by one when that key is present.
            int count = 0;
            if (Device.ControlPanel.PropertyJobLogItems.Get("Account Id") != null)
            {
                 count = 1;
            }

            int propertyCount = 0;
            // On devices that pass OSA40Model with extended authentication enabled, printer-data
            // log items are appended after the property log items in the same array.
            if (Device.OSA40Model() && Device.EaSession.AuthExEnabled)
            {
                int totalCount = Device.ControlPanel.PropertyJobLogItems.Count + Device.ControlPanel.PrinterDataInfoJobLogItems.Count;
                // Example: five property items, one of them "Account Id", plus three printer-data
                // items gives 5 + 3 - 1 = 7 slots. propertyCount then runs from 0 to 6 across both
                // loops.
                jobResults.properties = new PROPERTY_SET_TYPE[totalCount - count];
                           
                foreach (String key in Device.ControlPanel.PropertyJobLogItems.Keys)
                {
                    if (key == "Account Id")
                    {
                        continue;
                    }
                    jobResults.properties[propertyCount] = new PROPERTY_SET_TYPE();
                    // Log keys are panel labels. ConvertToJobResultFormat turns each key into the
                    // sysname used in the result.
                    jobResults.properties[propertyCount].sysname = ConvertToJobResultFormat(key);
                    jobResults.properties[propertyCount++].Value = Device.ControlPanel.PropertyJobLogItems.Get(key);
                }
                foreach (String key in Device.ControlPanel.PrinterDataInfoJobLogItems.Keys)
                {
                    if (key == "Account Id")
                    {
                        continue;
                    }
                    jobResults.properties[propertyCount] = new PROPERTY_SET_TYPE();
                    jobResults.properties[propertyCount].sysname = ConvertToJobResultFormat(key);
                    jobResults.properties[propertyCount++].Value = Device.ControlPanel.PrinterDataInfoJobLogItems.Get(key);
                }
            }
            else
            {
                // Without the extended branch, only the property log items are copied, again minus
                // the "Account Id" key.
                jobResults.properties = new PROPERTY_SET_TYPE[Device.ControlPanel.PropertyJobLogItems.Count - count];
                foreach (String key in Device.ControlPanel.PropertyJobLogItems.Keys)
                {
                    if (key == "Account Id")
                    {
                        continue;
                    }
                    jobResults.properties[propertyCount] = new PROPERTY_SET_TYPE();
                    jobResults.properties[propertyCount].sysname = ConvertToJobResultFormat(key);
                    jobResults.properties[propertyCount++].Value = Device.ControlPanel.PropertyJobLogItems.Get(key);
                }
            }

            jobResults.resources = new RESOURCE_LIST_PRINT_TYPE();
            
            // As in PrepareJobResults, a suspended job gets no paperout entries at all.
            if (this.Status != E_JOB_STATUS_TYPE.SUSPENDED)
            {
                // For this one model name, a single monochrome entry is built. Its sheet count is
                // the logged "Sheet Count" text, and its page and copies counts are fixed at "1".
                if (Device.SimulatorConfig.DeviceName == "AR2 Series")
                {
                    jobResults.resources.paperout = new RESOURCE_PAPER_TYPE[1];
                    jobResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    // If the log has no "Sheet Count" item, this receives whatever Get returns for
                    // a missing key.
                    jobResults.resources.paperout[0].sheetcount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                    jobResults.resources.paperout[0].pagecount = new JOB_COUNT_TYPE[1];
                    jobResults.resources.paperout[0].pagecount[0] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[0].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    jobResults.resources.paperout[0].pagecount[0].Value = "1";


                    jobResults.resources.paperout[0].copiescount = new JOB_COUNT_TYPE[1];
                    jobResults.resources.paperout[0].copiescount[0] = new JOB_COUNT_TYPE();
                    jobResults.resources.paperout[0].copiescount[0].at = E_JOB_MARK_TYPE.completed;
                    jobResults.resources.paperout[0].copiescount[0].Value = "1";
                    jobResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    jobResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[0].property[0].sysname = "color-mode";
                    jobResults.resources.paperout[0].property[0].Value = "MONOCHROME";
                }
                else
                {

                    // Set the quantity of copies
                    jobResults.resources.paperout = new RESOURCE_PAPER_TYPE[3];
                    jobResults.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    jobResults.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    jobResults.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    // Mapping example: a logged "AUTO" or "FULL_COLOR" is reported as
                    // "FULL-COLOR", and "GRAYSCALE" as "MONOCHROME". A monochrome model always
                    // reports MONOCHROME, whatever was logged.
                    String displayColorMode = Device.ControlPanel.PropertyJobLogItems.Get("Color Mode");
                    if (Device.OSAMonochromeModel())
                    {
                        displayColorMode = "MONOCHROME";
                    }
                    // When no color mode was logged, entry 0's property is left without a sysname
                    // or value. Entry 2 below still receives the empty value.
                    if (!string.IsNullOrEmpty(displayColorMode))
                    {
                        if ("AUTO" == displayColorMode
                            || "FULL_COLOR" == displayColorMode)
                        {
                            displayColorMode = "FULL-COLOR";
                        }
                        else if ("GRAYSCALE" == displayColorMode)
                        {
                            displayColorMode = "MONOCHROME";
                        }

                        jobResults.resources.paperout[0].property[0].sysname = "color-mode";
                        jobResults.resources.paperout[0].property[0].Value = displayColorMode;
                    }
                    jobResults.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                    jobResults.resources.paperout[2] = new RESOURCE_PAPER_TYPE();

                    // Each count is read once so that later null checks decide which parts of
                    // entries 1 and 2 get filled.
                    String invalidSheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Invalid Sheet Count");
                    String sheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                    String copiesCount = Device.ControlPanel.ResourceJobLogItems.Get("Copies Count");
                    String pageCount = Device.ControlPanel.ResourceJobLogItems.Get("Page Count");

                    // The logged "Sheet Count" text only decides whether a sheet count is
                    // reported. The number written is the panel's SheetCount, formatted with
                    // invariant culture.
                    if( sheetCount != null)
                    {
                        jobResults.resources.paperout[2].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                        jobResults.resources.paperout[0].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                    }
                    if (copiesCount != null)
                    {
                        // The logged copies value is reported as both the reserved and the
                        // completed count.
                        jobResults.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
                        jobResults.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
                        jobResults.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
                        jobResults.resources.paperout[1].copiescount[0].Value = copiesCount;
                        jobResults.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
                        jobResults.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.completed;
                        jobResults.resources.paperout[1].copiescount[1].Value = copiesCount;
                    }
                    if (pageCount != null)
                    {
                        // The page count likewise fills both the reserved and completed slots of
                        // entry 1, plus a single completed count in entry 2.
                        jobResults.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
                        jobResults.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
                        jobResults.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
                        jobResults.resources.paperout[1].pagecount[0].Value = pageCount;
                        jobResults.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();

                        jobResults.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.completed;
                        jobResults.resources.paperout[1].pagecount[1].Value = pageCount;

                        jobResults.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[1];
                        jobResults.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
                        jobResults.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                        jobResults.resources.paperout[2].pagecount[0].Value = pageCount;
                    }
                    
                    // An invalid sheet count, when logged, is attached to entries 1 and 2 but not
                    // to entry 0.
                    if (invalidSheetCount != null)
                    {
                        jobResults.resources.paperout[1].invalidsheetcount = invalidSheetCount;
                        jobResults.resources.paperout[2].invalidsheetcount = invalidSheetCount;
                    }

                    jobResults.resources.paperout[2].property = new PROPERTY_SET_TYPE[3];
                    jobResults.resources.paperout[2].property[0] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[2].property[0].sysname = "color-mode";
                    jobResults.resources.paperout[2].property[0].Value = displayColorMode;
                    jobResults.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[2].property[1].sysname = "papersize";
                    // Paper size and type are the logged panel values, not the job's PaperSize
                    // setting.
                    jobResults.resources.paperout[2].property[1].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Size");
                    jobResults.resources.paperout[2].property[2] = new PROPERTY_SET_TYPE();
                    jobResults.resources.paperout[2].property[2].sysname = "papertype";
                    jobResults.resources.paperout[2].property[2].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Type");
                }

            }
            // add timestamps
            jobResults.timestamp = new TDSTAMP_TYPE[2];
            jobResults.timestamp[0] = new TDSTAMP_TYPE();
            jobResults.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            jobResults.timestamp[0].Value = StartedAt;
            jobResults.timestamp[1] = new TDSTAMP_TYPE();
            jobResults.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            jobResults.timestamp[1].Value = StoppedAt;

            jobResults.userinfo = new CREDENTIALS_BASE_TYPE();
            // The account id is read before the logs are cleared below. An empty or missing id is
            // reported as "invalid".
            String accountId = Device.ControlPanel.PropertyJobLogItems.Get("Account Id");
            if (String.IsNullOrEmpty(accountId))
            {
                jobResults.userinfo.accountid = "invalid";
            }
            else
            {
                jobResults.userinfo.accountid = accountId;
            }
            
            // Clearing after the read means each native job's log is consumed once. A second call
            // would find empty collections, and with no keys the properties array would be sized
            // from a count of zero. PrinterDataInfoJobLogItems is not cleared here.
            Device.ControlPanel.NativeJobModeSelected = null;
            Device.ControlPanel.ResourceJobLogItems.Clear();
            Device.ControlPanel.PropertyJobLogItems.Clear();

            Log.Info("PrintJob::PrepareJobResults() End");


            // returns the result.
            return jobResults;                    
        }

        /// <summary>
        /// Native jobs pass at once. Otherwise the job needs a FileName property with a non-null
        /// value and an HttpUrl property. Both checks always run, and either failing makes the
        /// result false.
        /// </summary>
        public override bool ValidateDeliveryInfo()
        {
            bool isValid = true;

            if (Device.ControlPanel.isJobNativeJob)
            {
                return true;
            }

            PROPERTY_SET_TYPE property = this.FileName;
            // The right-hand test runs only when property is non-null, so a missing FileName and a
            // FileName with no value both count as invalid.
            if ((property == null) || ((property != null) && (property.Value == null)))
            {
                isValid = false;

            }

            PROPERTY_SET_TYPE methodProperty = this.HttpUrl;
            // Only the presence of the URL property is checked here. An empty URL value is caught
            // by ValidateJobParameters in the IseOSA branch.
            if (methodProperty == null)
            {
                isValid = false;                
            }

            return isValid;
        }

        /// <summary>
        /// IseOSA jobs are checked only for a URL. Other jobs have each print setting checked
        /// against its allowed upper-case values. A setting that is absent is not checked at all.
        /// </summary>
        public override bool ValidateJobParameters()
        {   
            if (IseOSA)
            {
                // An IseOSA job with an empty URL is removed from the job manager before false is
                // returned, so the caller gets no job to run.
                if (string.IsNullOrEmpty(HttpUrl.Value))
                {
                    RemovejobFromJobManager();
                    return false;
                }
                return true;            
            }
            else
            {
                Log.Info("JobExecutionEngine::CheckInvalidArgsForPrint() Begin");

                // Native jobs and jobs without Elements are decided before any getter runs. This
                // matters because the getters index into Elements.complex.
                if (Device.ControlPanel.isJobNativeJob)
                {
                    return true;
                }

                if (this.Elements == null)
                {
                    return false;
                }

                // Each getter upper-cases its value, so the comparisons below match
                // case-insensitive input. For example, "landscape" is accepted as "LANDSCAPE".
                PROPERTY_SET_TYPE paperSize = this.PaperSize;
                PROPERTY_SET_TYPE duplexMode = this.DuplexMode;
                PROPERTY_SET_TYPE duplexDir = this.DuplexDir;
                PROPERTY_SET_TYPE orientation = this.Orientation;
                PROPERTY_SET_TYPE offset = this.OffSet;
                PROPERTY_SET_TYPE fitToPage = this.FitToPage;
                PROPERTY_SET_TYPE outputTray = this.OutputTray;
                PROPERTY_SET_TYPE collate = this.Collate;
                PROPERTY_SET_TYPE staple = this.Staple;
                PROPERTY_SET_TYPE punch = this.Punch;
                PROPERTY_SET_TYPE retention = this.Retention;
                PROPERTY_SET_TYPE filing = this.Filing;

                bool isArgumentValid = true;

                // Paper size is checked on its own, so it can mark the job invalid even when every
                // later check passes.
                if (paperSize != null)
                {
                    StringCollection allowablePaperSizeValues = new StringCollection();
                    allowablePaperSizeValues.Add("AUTO");
                    allowablePaperSizeValues.Add("LEDGER");
                    allowablePaperSizeValues.Add("LEGAL");
                    allowablePaperSizeValues.Add("LETTER");
                    allowablePaperSizeValues.Add("INVOICE");
                    allowablePaperSizeValues.Add("EXECUTIVE");
                    allowablePaperSizeValues.Add("A3");
                    allowablePaperSizeValues.Add("A4");
                    allowablePaperSizeValues.Add("A5");
                    allowablePaperSizeValues.Add("B4");
                    allowablePaperSizeValues.Add("B5");
                    allowablePaperSizeValues.Add("8K");
                    allowablePaperSizeValues.Add("16K");
                    allowablePaperSizeValues.Add("JAPANESE_POSTCARD_A6");
                    allowablePaperSizeValues.Add("8_1/2X13_2/5");
                    allowablePaperSizeValues.Add("8_1/2X13_1/2");
                    allowablePaperSizeValues.Add("FOOLSCAP");

                    // A present property with a null Value is not in the collection, so it counts
                    // as invalid, as does an unlisted size such as "A6".
                    if (!allowablePaperSizeValues.Contains(paperSize.Value))
                    {
                        isArgumentValid = false;
                    }
                }

                // This chain stops at the first failing setting. Output tray and the later
                // settings are checked only when duplex mode, duplex direction, orientation,
                // offset and fit-to-page all pass. The returned flag is false either way.
                if ((duplexMode != null) && (duplexMode.Value != "SIMPLEX") && (duplexMode.Value != "DUPLEX"))
                {
                    isArgumentValid = false;
                }
                else if ((duplexDir != null) && (duplexDir.Value != "BOOK") && (duplexDir.Value != "TABLET"))
                {
                    isArgumentValid = false;
                }
                else if ((orientation != null) && (orientation.Value != "PORTRAIT") && (orientation.Value != "LANDSCAPE"))
                {
                    isArgumentValid = false;
                }
                else if ((offset != null) && (offset.Value != "TRUE") && (offset.Value != "FALSE"))
                {
                    isArgumentValid = false;
                }
                else if ((fitToPage != null) && (fitToPage.Value != "TRUE") && (fitToPage.Value != "FALSE"))
                {
                    isArgumentValid = false;
                }
                else
                {
                    // The tray check runs separately from the chain that follows it. A bad tray
                    // and a bad collate value both lead to the same false result.
                    if (outputTray != null)
                    {
                        StringCollection allowableOutputTrayValues = new StringCollection();
                        allowableOutputTrayValues.Add("AUTO");
                        allowableOutputTrayValues.Add("OUTTRAY1");
                        allowableOutputTrayValues.Add("OUTTRAY2");
                        allowableOutputTrayValues.Add("OUTTRAY3");
                        allowableOutputTrayValues.Add("OUTTRAY4");
                        allowableOutputTrayValues.Add("OUTTRAY5");

                        if (!allowableOutputTrayValues.Contains(outputTray.Value))
                        {
                            isArgumentValid = false;
                        }
                    }

                    // The second chain covers collate, staple, punch, retention and filing, again
                    // stopping at the first value outside its allowed set.
                    if ((collate != null) && (collate.Value != "SORT") && (collate.Value != "GROUP"))
                    {
                        isArgumentValid = false;
                    }
                    else if ((staple != null) && (staple.Value != "STAPLE_NONE") && (staple.Value != "STAPLE"))
                    {
                        isArgumentValid = false;
                    }
                    else if ((punch != null) && (punch.Value != "PUNCH_NONE") && (punch.Value != "PUNCH"))
                    {
                        isArgumentValid = false;
                    }
                    else if ((retention != null) && (retention.Value != "NONE") && (retention.Value != "HOLD")
                        && (retention.Value != "HOLD_AFTER_PRINT") && (retention.Value != "PROOF"))
                    {
                        isArgumentValid = false;
                    }
                    else if ((filing != null) && (filing.Value != "MAIN") && (filing.Value != "QUICK"))
                    {
                        isArgumentValid = false;
                    }
                }

                Log.Info("JobExecutionEngine::CheckInvalidArgsForPrint() END");

                // True only if no check above cleared the flag.
                return isArgumentValid;
            }
        }        

        /// <summary>
        /// Simulates printing. First it honours any outcome forced on the panel, then it downloads
        /// the file, then it counts down the copies. It returns 2 on the forced-outcome and cancel
        /// exits and 0 after the normal path.
        /// </summary>
        public override int ExecuteJob()
        {
            // The pause between state changes comes from the utility and is applied on each
            // forced-outcome exit below.
            int timetosleep = Utils.WaitTimebetweenJobStateTranstition(this);

            Log.Info("JobExecutionEngine::_fakeExecutePrintJob() Begin");

            OSAJobStatus printJobStatus = Device.ControlPanel.printJobSettingDetails.JobStatus;
            // The panel can force an outcome before any download. ERROR maps to the error status,
            // and the panel's SUSPENDED maps to the suspended status.
            if (OSAJobStatus.ERROR == printJobStatus)
            {
                this.Status = E_JOB_STATUS_TYPE.ERROR;
                Thread.Sleep(timetosleep);
                return 2;
            }
            else if (OSAJobStatus.SUSPENDED == printJobStatus)
            {
                this.Status = E_JOB_STATUS_TYPE.SUSPENDED;
                Thread.Sleep(timetosleep);
                return 2;
            }

            // A forced cancel sets the job to STARTED before ProcessJobCancel runs and waits one
            // more second before returning. No copies are counted on this path.
            OSAJobResult printJobResult = Device.ControlPanel.printJobSettingDetails.JobResult;
            if (OSAJobResult.CANCELED == printJobResult)
            {
                this.Status = E_JOB_STATUS_TYPE.STARTED;
                Thread.Sleep(timetosleep);
                ProcessJobCancel();
                Thread.Sleep(1000);
                return 2;
            }
            

            // With no copies setting, the job prints one copy. initialPrintCopies keeps the
            // starting count so that the number printed can be worked out after the loop.
            int printCounter = 1;

            int initialPrintCopies = printCounter;
                        
            PROPERTY_SET_TYPE printCount = this.Copies;
            if ((printCount != null) && (!string.IsNullOrEmpty(printCount.Value)))
            {
                // Convert.ToInt32 throws FormatException for non-numeric text such as "two", so a
                // bad copies value ends execution here.
                printCounter = Convert.ToInt32(printCount.Value, CultureInfo.InvariantCulture);
                initialPrintCopies = printCounter;
            }

            string filePath = string.Empty;
            PROPERTY_SET_TYPE fileProp = this.FileName;
            // The file name becomes the local path that ReceiveFile writes to. It stays empty when
            // the property has no value.
            if (fileProp.Value != null)
            {
                filePath = fileProp.Value.ToString();
            }

            PROPERTY_SET_TYPE url = this.HttpUrl;
            PROPERTY_SET_TYPE meth = this.HttpMethod;
            // GET is the default when the job carries no method. In the IseOSA layout the method
            // property is always GET anyway.
            string httpMethod = "GET";

            FileTransporter transporter = null;
            if (meth != null && meth.Value != null)
            {
                httpMethod = meth.Value;
            }

            // Only GET gets a transporter. Any other method leaves transporter null, which sends
            // the job down the download-failure branch.
            if (httpMethod.CompareTo("GET") == 0)
            {
                transporter = new HTTPFileTransporter();
            }

            // The document has to download first. Printing is simulated only after ReceiveFile
            // returns true; without a transporter for the method, the download fails.
            if (transporter != null && transporter.ReceiveFile(filePath, url.Value.ToString()) == true)
            {

                // Print Loop. This loop is responsible for printing the book
                // x number of times. So, we just change the status.
                for (; printCounter > 0; printCounter--)
                {                    
                    // The job has reached the stopped state
                    if (IsCanceled)
                    {
                        // A cancel seen inside the loop stops the countdown early, and
                        // printCounter keeps the number of copies not yet done.
                        break;
                    }
                    // Sleeping only while more than one copy is left means the last copy adds no
                    // delay. For three copies the loop sleeps twice, for 500 ms in total.
                    if (printCounter > 1)
                    {
                        Thread.Sleep(250);
                    }
                }

                // A canceled job returns before the counter update, so copies finished before the
                // cancel are not added to the device counter.
                if (IsCanceled)
                {
                    ProcessJobCancel();                    
                    return 2; 
                }
                // After the panel's transition delay, the job is shown as STARTED before being
                // moved to FINISHED below.
                Thread.Sleep(Device.ControlPanel.printJobSettingDetails.secStateTrans);
                this.Status = E_JOB_STATUS_TYPE.STARTED;
            }
            else
            {
                // A failed download shows a modal message box on the control panel. It blocks this
                // thread until dismissed, then marks the job ERROR.
                string errorMessage = InternalErrors.PRINTCOMMERRORMSG;
                MessageBox.Show(Device.ControlPanel, errorMessage, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Status = E_JOB_STATUS_TYPE.ERROR;
            }

            // The number added is the copies done. For example, three copies completed leaves
            // printCounter at 0, so 3 - 0 = 3 is added. On a failed download printCounter is
            // unchanged, so 0 is added.
            UpdateJobCountToDeviceCounter(initialPrintCopies - printCounter);

            // This step runs after both the success and the download-failure paths. Either ends as
            // FINISHED unless the job was canceled during the final delay.
            if (this.Status != E_JOB_STATUS_TYPE.SUSPENDED)
            {
                Thread.Sleep(Device.ControlPanel.printJobSettingDetails.secStateTrans);

                if (IsCanceled)
                {
                    ProcessJobCancel();
                }
                else
                {
                    this.Status = E_JOB_STATUS_TYPE.FINISHED;
                }
            }

            Log.Info("JobExecutionEngine::_fakeExecutePrintJob() End");

            return 0;
        }

        /// <summary>
        /// Adds count to the full-color print counter when the job's color mode counts as color.
        /// Otherwise it adds count to the plain print counter.
        /// </summary>
        public override void UpdateJobCountToDeviceCounter(int count)
        {
            Log.Info("JobExecutionEngine::UpdateJobCountToDeviceCounter() Begin");
            PROPERTY_SET_TYPE colorMode = null;
            // For the listed models, or when application compatibility is on, colorMode stays
            // null. IsColorMode then decides from null instead of from the job's setting.
            if ((!(Device.SimulatorConfig.DeviceName == "MX-B Series")) 
                    && (!(Device.SimulatorConfig.DeviceName == "MX-B 35 Series")) 
                    && (!(Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 32 Series")) 
                    && (!(Device.SimulatorConfig.DeviceName == "Wide-VGA MX-M 32 Series"))
                    && (!(Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 35 Series"))
                    && (!(Device.SimulatorConfig.DeviceName == "Wide-VGA MX-M 35 Series"))
                    && (!(Device.SimulatorConfig.DeviceName == "MX-M 35 Series"))
                    && (!(Device.SimulatorConfig.DeviceName == "MX-C 35 Printer Series"))
                    && (!(Device.SimulatorConfig.DeviceName == "MX-B 35 Printer Series"))
                    && (!(Device.ControlPanel.EnableApplicationCompatibility)))
            {
                colorMode = this.ColorMode;
            }
            // JobExecutionEngine.IsColorMode decides which of the two named counters receives the
            // count.
            if (JobExecutionEngine.IsColorMode(colorMode))
            {
                Device.UpdateCounter("CNT_PRINT_FULL_COLOR", count);
            }
            else
            {
                Device.UpdateCounter("CNT_PRINT", count);
            }
            Log.Info("JobExecutionEngine::UpdateJobCountToDeviceCounter() End");
        }  
     
        #endregion Methods


        #region Private Members
        /// <summary>
        /// One logger per class, named after the declaring type found by reflection. It is shared
        /// by every PrintJob instance.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Each job has its own navigation helper. Every setting getter uses it to find a property
        /// by name inside an element.
        /// </summary>
        SuperDuperComplexNestedStructureNavigationHelper helper = new SuperDuperComplexNestedStructureNavigationHelper();

        #endregion
    }
}
