/*
 * Builds and runs a simulated device job from the choices made in a dialog. The constructor loads
 * the allowed job modes and error values from the device's JobSettings.config and preselects a
 * mode according to the login state. Changing the mode updates the job type and mode, and the
 * radio buttons set the status and result that Execute copies into a new JobConfigSettings on
 * ControlPanel. Before running, Execute fills ControlPanel's job-log collections from
 * JobLogItemsforJobResults.xml if they are empty, reads the account and password back from them,
 * and may authenticate through EaSession before JobExecutionEngine runs the job.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.Utility;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;

namespace OsaSimulator.UI
{
    /// <summary>
    /// Modal dialog that turns the user's picks into a native job and hands it to the job engine;
    /// most of its state lives in Device.ControlPanel members, so it outlasts the form.
    /// </summary>
    public class NativeJobSimulator : System.Windows.Forms.Form
    {
        /// <summary>
        /// Parsed JobSettings.config; its AllowedJobs order matches the JobModeComboBox item order,
        /// so a combo index doubles as an AllowedJobs index.
        /// </summary>
        private SettingsForNativeJob nativeJobSettings;
        private System.Windows.Forms.GroupBox NativeJobSettingsGrp;
        /// <summary>
        /// Static, so GetJobType returns the type chosen by whichever instance of this form last
        /// changed its mode selection.
        /// </summary>
        private static String selectedJobType;
        private String selectedJobMode;
        /// <summary>
        /// Set when the settings dialog returns OK and cleared on a mode change or on Execute.
        /// </summary>
        private bool settingsMade;
        /// <summary>
        /// Combo index last passed to the settings dialog; -1 until Settings is first clicked, so
        /// the first click always counts as a change.
        /// </summary>
        private int selItemIndex = -1;
        private System.Windows.Forms.RadioButton ErrorRadioBtn;
        private System.Windows.Forms.RadioButton SuspendedRadioBtn;
        private System.Windows.Forms.RadioButton NormalRadioBtn;
        private System.Windows.Forms.Button SettingsBtn;
        private System.Windows.Forms.ComboBox JobModeComboBox;
        private System.Windows.Forms.Label MessageLbl;
        private System.Windows.Forms.Label ResultsLbl;
        private System.Windows.Forms.Label StatusLbl;
        private System.Windows.Forms.Label JobModeLbl;

        /// <summary>
        /// The designer checks Normal and Finished before it attaches the CheckedChanged handlers,
        /// so these two fields keep their default enum values until the user changes a radio
        /// button.
        /// </summary>
        private OSAJobStatus jobStatus;
        private OSAJobResult jobResult;
        private System.Windows.Forms.ComboBox ErrorComboBox;
        private System.Windows.Forms.RadioButton CancelledRadioBtn;
        private System.Windows.Forms.RadioButton FinishedRadioBtn;
        private System.Windows.Forms.Button ExecuteBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.GroupBox StatusGroupBox;

        /// <summary>
        /// Created once and reused, so whatever the settings dialog holds carries over between
        /// clicks of Settings.
        /// </summary>
        private NativeJobSettings nativeJobForm = new NativeJobSettings();
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public NativeJobSimulator()
        {
            InitializeComponent();

            // Chinese UI text needs a larger group box and client area than the designer sizes of
            // 419x270 and 443x333.
            String culInfoStr = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
            if (culInfoStr.StartsWith("Chines"))
            {
                this.NativeJobSettingsGrp.Size = new System.Drawing.Size(482, 250);
                this.ClientSize = new System.Drawing.Size(511, 310);
            }

            String jobSettingsConfigPath = String.Empty;
            jobSettingsConfigPath = Utils.GetDataItemPath("\\" + Device.SimulatorConfig.DeviceName + "\\JobSettings.config");
            // Replaces the designer's fixed mode list with the names from the config file, in
            // config order.
            nativeJobSettings = SettingsForNativeJob.Load(jobSettingsConfigPath);

            this.JobModeComboBox.Items.Clear();
            for (int i = 0, count = nativeJobSettings.nativeJobs.AllowedJobs.Length; i < count; ++i)
            {
                JobModeComboBox.Items.Add(nativeJobSettings.nativeJobs.AllowedJobs[i].jobName);
            }

            // Logged in, or EA session active and not mid-authentication: the first allowed mode
            // and the first error value are preselected.
            if (Device.ControlPanel.EALoginSuccess || (Device.EaSession.Enabled && !Device.EaSession.Authenticating))
            {
                // Assigning SelectedItem raises SelectedIndexChanged, which also sets
                // selectedJobType; the next line sets the mode again to the same value.
                JobModeComboBox.SelectedItem = JobModeComboBox.Items[0];
                this.selectedJobMode = nativeJobSettings.nativeJobs.AllowedJobs[0].jobMode;
                ErrorComboBox.Items.AddRange(nativeJobSettings.nativeJobErrors.allowedErrorValue);
                ErrorComboBox.SelectedIndex = 0;
            }
            else
            {
                // On OSA40 models without a login, the combo is locked on the second allowed mode
                // and the second error value, so the config must list at least two of each.
                if (Device.OSA40Model() && !Device.ControlPanel.EALoginSuccess)
                {
                    JobModeComboBox.SelectedItem = JobModeComboBox.Items[1];
                    JobModeComboBox.Enabled = false;
                    this.selectedJobMode = nativeJobSettings.nativeJobs.AllowedJobs[1].jobMode;
                    ErrorComboBox.Items.AddRange(nativeJobSettings.nativeJobErrors.allowedErrorValue);
                    ErrorComboBox.SelectedIndex = 1;
                }
            }
        }

        /// <summary>
        /// Tells the settings dialog whether the mode changed since it was last opened, publishes
        /// the mode on ControlPanel, and then shows the dialog.
        /// </summary>
        private void SettingsBtn_Click(object sender, System.EventArgs e)
        {
            // Example: previous index -1 and current index 2 sets the flag and remembers 2; a
            // second click with 2 still selected clears the flag.
            if (selItemIndex != this.JobModeComboBox.SelectedIndex)
            {
                this.nativeJobForm.JobModeSelectionChanged = true;
                selItemIndex = this.JobModeComboBox.SelectedIndex;
            }
            else
            {
                this.nativeJobForm.JobModeSelectionChanged = false;
            }
            // Indexes with the remembered index, which after the branch above always equals the
            // current selection.
            Device.ControlPanel.NativeJobModeSelected = this.nativeJobSettings.nativeJobs.AllowedJobs[selItemIndex].jobMode;
            if (DialogResult.OK == nativeJobForm.ShowDialog())
            {
                this.settingsMade = true;
            }
        }


        /// <summary>
        /// Reads only the sender's Text, not its Checked state, so it runs for the button being
        /// cleared as well as the one being set.
        /// </summary>
        private void StatusRadioBtn_CheckedChanged(object sender, System.EventArgs e)
        {
            switch (((RadioButton)sender).Text)
            {
                // Text must match the designer caption exactly, including its spelling; the error
                // list is enabled only for this status.
                case "Error Occured":
                    {
                        this.ErrorComboBox.Enabled = true;
                        this.jobStatus = OSAJobStatus.ERROR;
                        break;
                    }
                case "Suspended":
                    {
                        this.ErrorComboBox.Enabled = false;
                        this.jobStatus = OSAJobStatus.SUSPENDED;
                        break;
                    }
                // Normal and any other caption map to NORMAL.
                default:
                    {
                        this.ErrorComboBox.Enabled = false;
                        this.jobStatus = OSAJobStatus.NORMAL;
                        break;
                    }
            }
        }

        private void JobResultBtn_CheckedChanged(object sender, System.EventArgs e)
        {
            // Any caption other than "Finished", such as "Canceled", maps to CANCELED.
            switch (((RadioButton)sender).Text)
            {
                case "Finished":
                    {
                        this.jobResult = OSAJobResult.FINISHED;
                        break;
                    }
                default:
                    {
                        this.jobResult = OSAJobResult.CANCELED;
                        break;
                    }
            }
        }


        private void JobModeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A new mode discards the flag set by the settings dialog.
            this.settingsMade = false;
            int selectedIndex = JobModeComboBox.SelectedIndex;
            selectedJobType = nativeJobSettings.nativeJobs.AllowedJobs[selectedIndex].jobType;
            this.selectedJobMode = nativeJobSettings.nativeJobs.AllowedJobs[selectedIndex].jobMode;
        }

        public static String GetJobType
        {
            get
            {
                return selectedJobType;
            }
        }


        /// <summary>
        /// Fills ControlPanel.ResourceJobLogItems and ControlPanel.PropertyJobLogItems with the
        /// default job-log entries for the current mode, read from JobLogItemsforJobResults.xml.
        /// The file must contain an entry whose sysname equals selectedJobMode, because the
        /// indexing below assumes one was found.
        /// </summary>
        private void BuildDefaultJobResults()
        {
            COMPLEX_DSC_TYPE selectedJob = null;
            XML_DOC_DSC_TYPE complexTypes;
            using (TextReader textReader = new StreamReader(Utils.GetDataItemPath("\\JobLogItemsforJobResults.xml")))
            {
                //Create an XML serializer for the returned data
                XmlSerializer jobResultsDescriptionData = new XmlSerializer(typeof(XML_DOC_DSC_TYPE));

                //Deserialize the XML document into an object
                complexTypes = (XML_DOC_DSC_TYPE)jobResultsDescriptionData.Deserialize(textReader);

            }

            //Find node that contains definitions
            foreach (COMPLEX_DSC_TYPE complexType in complexTypes.complex)
            {
                if (this.selectedJobMode == complexType.sysname)
                {
                    selectedJob = complexType;
                    break;
                }
            }

            PROPERTY_DSC_TYPE[] jobProperties;
            PROPERTY_DSC_TYPE[] propertyProperties;
            // The layout choice depends on ControlPanel.NativeJobModeSelected, not on
            // selectedJobMode; for print and direct-print modes on OSA40 models the entry holds
            // three groups.
            if ((Device.ControlPanel.NativeJobModeSelected == "JOB_MODE_PRINT") || (Device.ControlPanel.NativeJobModeSelected == "JOB_MODE_DIRECT_PRINT_EMAIL") || (Device.ControlPanel.NativeJobModeSelected == "JOB_MODE_DIRECT_PRINT_WEB") ||
                (Device.ControlPanel.NativeJobModeSelected == "JOB_MODE_DIRECT_PRINT_FTP") || (Device.ControlPanel.NativeJobModeSelected == "JOB_MODE_DIRECT_PRINT_USB") || (Device.ControlPanel.NativeJobModeSelected == "JOB_MODE_DIRECT_PRINT_SMB"))
            {
                if (Device.OSA40Model())
                {
                    // The first assignment is overwritten at once, so job items come from the
                    // second group and properties from the third.
                    jobProperties = selectedJob.complex[0].property;
                    jobProperties = selectedJob.complex[1].property;
                    propertyProperties = selectedJob.complex[2].property;
                }
                else
                {
                    jobProperties = selectedJob.complex[0].property;
                    propertyProperties = selectedJob.complex[1].property;
                }
            }
            else
            {
                jobProperties = selectedJob.complex[0].property;
                propertyProperties = selectedJob.complex[1].property;
            }

            //Filter Job Log items from XML file based on Metaconstraints
            for (int i = 0, count = jobProperties.Length; i < count; ++i)
            {
                // Items are kept unless an "over 0" regex constraint rejects them. When several
                // such constraints exist, the last one decides.
                bool addItemToList = true;
                ELEMENT_CONSTRAINT_TYPE[] metaconstraints = jobProperties[i].appInfo;
                if (metaconstraints != null)
                {
                    for (int j = 0, count_j = metaconstraints.Length; j < count_j; ++j)
                    {
                        ELEMENT_CONSTRAINT_TYPE metaconstraint = metaconstraints[j];
                        if (("regex" == metaconstraint.name.ToString()) && ("over 0" == metaconstraint.Value))
                        {
                            //If the value is not greater than 0, the item is not added to the list.
                            int j_value = Convert.ToInt32(jobProperties[i].value, CultureInfo.InvariantCulture);
                            // Example: value "3" is kept and "0" is dropped. A value that is not
                            // an integer makes Convert.ToInt32 throw FormatException.
                            if (j_value > 0)
                            {
                                addItemToList = true;
                            }
                            else
                            {
                                addItemToList = false;
                            }
                        }
                    }
                }
                if (true == addItemToList)
                {
                    Device.ControlPanel.ResourceJobLogItems.Add(jobProperties[i].sysname, jobProperties[i].value);
                }
            }


            //Filter Output/Properties from XML file based on Metaconstraints
            bool do_not_display_bc = true;
            // The staple and punch count flags start true and are cleared by a "NONE" value. They
            // only hide a count that appears after its Staple or Punch item in the file.
            bool do_not_display_pu = true;
            for (int i = 0, count = propertyProperties.Length; i < count; ++i)
            {
                bool addItemToList = true;
                switch (propertyProperties[i].sysname)
                {
                    case "Account Id":
                        // A fixed "system" or "admin" value in the file is kept; other values take
                        // the logged-in account only after a successful EA login.
                        if ((true == Device.ControlPanel.EALoginSuccess) && ("system" != propertyProperties[i].value)
                            && ("admin" != propertyProperties[i].value))
                            propertyProperties[i].value = Device.UiSession.AccountId;
                        break;
                    case "Display Name":
                        // Display and login names always take the UI session account, whatever the
                        // login state.
                        propertyProperties[i].value = Device.UiSession.AccountId;
                        break;
                    case "Login Name":
                        propertyProperties[i].value = Device.UiSession.AccountId;
                        break;
                    case "Special Mode":
                        if ("NOT_APPLIED" == propertyProperties[i].value)
                        {
                            addItemToList = false;
                            break;
                        }
                        else
                        {
                            break;
                        }
                    case "File Name":
                        // File name and size are dropped here, though a later "over 0" constraint
                        // with a positive value sets the flag back to true.
                        addItemToList = false;
                        break;
                    case "File Size":
                        addItemToList = false;
                        break;
                    case "Staple":
                        // Example: Staple "STAPLE_NONE" clears do_not_display_bc, so a later
                        // Staple Count is left out of the list.
                        if ("STAPLE_NONE" == propertyProperties[i].value)
                        {
                            do_not_display_bc = false;
                        }
                        break;
                    case "Staple Count":
                        addItemToList = do_not_display_bc;
                        break;
                    case "Punch":
                        if ("PUNCH_NONE" == propertyProperties[i].value)
                        {
                            do_not_display_pu = false;
                        }
                        break;
                    case "Punch Count":
                        addItemToList = do_not_display_pu;
                        break;
                    case "Destination Address":
                        // Address and sender fields are kept in the list but blanked.
                        propertyProperties[i].value = "";
                        break;
                    case "Sender Name":
                        propertyProperties[i].value = "";
                        break;
                    case "Sender Address":
                        propertyProperties[i].value = "";
                        break;
                    default:
                        break;
                }
                // Constraints run after the switch, so they can override the keep or drop choice
                // made there.
                ELEMENT_CONSTRAINT_TYPE[] metaconstraints = propertyProperties[i].appInfo;
                //If the item is an item whose value is 0, check whether the item appears or not in the list.
                if (metaconstraints != null)
                {
                    for (int j = 0; j < metaconstraints.Length; j++)
                    {
                        ELEMENT_CONSTRAINT_TYPE metaconstraint = metaconstraints[j];
                        if ("regex" == metaconstraint.name.ToString())
                        {
                            // Nothing follows this switch in the loop body, so continue and break
                            // behave the same way and the loop always goes on to the next
                            // constraint.
                            switch (metaconstraint.Value)
                            {
                                case "BC applied":
                                    continue;
                                case "over 0":
                                    //If the value is not greater than 0, the item is not added to the list.
                                    int j_value = Convert.ToInt32(propertyProperties[i].value, CultureInfo.InvariantCulture);
                                    // A positive value keeps the item even if the switch above
                                    // dropped it, and a value of zero or less drops it.
                                    if (j_value > 0)
                                    {
                                        addItemToList = true;
                                        continue;
                                    }
                                    else
                                    {
                                        addItemToList = false;
                                        break;
                                    }
                                default:
                                    continue;
                            }
                        }
                    }
                }
                if (true == addItemToList)
                {
                    Device.ControlPanel.PropertyJobLogItems.Add(propertyProperties[i].sysname, propertyProperties[i].value);
                }
            }
        }

        /// <summary>
        /// Runs the job described by the dialog. Because ExecuteBtn has DialogResult OK, a modal
        /// form closes after this handler, even when authentication fails or an OsaException is
        /// shown.
        /// </summary>
        private void ExecuteBtn_Click(object sender, System.EventArgs e)
        {
            Device.ControlPanel.isJobNativeJob = true;
            Device.ControlPanel.NativeJobSettingsMade = new JobConfigSettings();
            Device.ControlPanel.NativeJobSettingsMade.jobMode = this.selectedJobMode;
            Device.ControlPanel.NativeJobSettingsMade.JobStatus = this.jobStatus;
            Device.ControlPanel.NativeJobSettingsMade.JobResult = this.jobResult;
            // Text is the selected error string, or empty if the constructor added no error
            // values.
            Device.ControlPanel.NativeJobSettingsMade.JobErrorCode = ErrorComboBox.Text;
            //Check For JobMode
            if (null == Device.ControlPanel.NativeJobModeSelected)
            {
                // Settings was never opened in this session, so the mode is taken from the current
                // combo selection.
                int index = this.JobModeComboBox.SelectedIndex;
                Device.ControlPanel.NativeJobModeSelected = this.nativeJobSettings.nativeJobs.AllowedJobs[index].jobMode;
            }


            // The default log items are built only while the collection is empty, so entries from
            // an earlier run or from the settings dialog are kept.
            if (0 == Device.ControlPanel.ResourceJobLogItems.Count)
            {
                this.BuildDefaultJobResults();
            }


            Job job = null;
            CREDENTIALS_TYPE credentials = new CREDENTIALS_TYPE();//for EA
            credentials.metadata = new OPAQUE_DATA_TYPE();
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement element = xmlDoc.CreateElement("password");
            // The element is already attached to the credentials, so setting its InnerText below
            // still reaches them.
            credentials.metadata.Any = new System.Xml.XmlElement[] { element };

            // The credentials depend on "Account Id" and "password" entries in
            // PropertyJobLogItems, filled by the settings dialog or by BuildDefaultJobResults.
            credentials.accountid = Device.ControlPanel.PropertyJobLogItems["Account Id"];
            element.InnerText = Device.ControlPanel.PropertyJobLogItems["password"];

            //reset the settings flag
            this.settingsMade = false;
            try
            {

                // Uses the static job type; a type other than the four listed leaves job null.
                switch (selectedJobType)
                {
                    case "COPY": { job = Device.JobManager.CreateJob(E_MFP_JOB_TYPE.COPY); break; }
                    case "PRINT": { job = Device.JobManager.CreateJob(E_MFP_JOB_TYPE.PRINT); break; }
                    case "SCAN": { job = Device.JobManager.CreateJob(E_MFP_JOB_TYPE.SCAN); break; }
                    case "DOCFILING": { job = Device.JobManager.CreateJob(E_MFP_JOB_TYPE.DOCFILING); break; }
                }

                //Check for EA-Authentication
                bool authenticateUser = DoesJobNeedsAuthentication(this.selectedJobMode, credentials.accountid);
                // In offline mode authentication is skipped and the job runs directly.
                if (false == Device.ControlPanel.GotoOfflineModeSelected)
                {
                    // A failed authentication returns without running the job and without showing
                    // a message.
                    if (authenticateUser && !Device.EaSession.AuthenticateUserCredentials(credentials))
                        return;
                }

                Device.JobExecutionEngine.ExecuteJob(job);
            }
            catch (OsaException oe)
            {
                MessageBox.Show(this, oe.Message, Generic.OSA_JOB_SIMULAT0R, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1, 0);
            }
        }

        /// <summary>
        /// Decides whether running a job needs external authentication. It is false whenever
        /// external authentication is disabled; otherwise it is true for print, direct-print and
        /// TWAIN modes unless the account is one of the built-in names. Example: "JOB_MODE_TWAIN"
        /// with account "admin" gives false, and "JOB_MODE_COPY" gives false for any account.
        /// </summary>
        private static bool DoesJobNeedsAuthentication(string selectedJobMode, string accountid)
        {
            bool retVal = false;

            if (false == Device.UserConfig.ExternalAuthorityAuthenticationEnabled)
                return retVal;

            if ("JOB_MODE_PRINT" == selectedJobMode ||
                "JOB_MODE_DIRECT_PRINT_EMAIL" == selectedJobMode ||
                "JOB_MODE_DIRECT_PRINT_WEB" == selectedJobMode ||
                "JOB_MODE_DIRECT_PRINT_FTP" == selectedJobMode ||
                "JOB_MODE_DIRECT_PRINT_USB" == selectedJobMode ||
                "JOB_MODE_DIRECT_PRINT_SMB" == selectedJobMode ||
                "JOB_MODE_TWAIN_PRE_SCAN" == selectedJobMode ||
                "JOB_MODE_TWAIN" == selectedJobMode
                )
            {
                retVal = true;
            }

            //for default account, needs no authorization.
            if ("admin" == accountid || "service" == accountid || "users" == accountid || "other" == accountid || "other2" == accountid
                || "system" == accountid || "invalid" == accountid || "vendor" == accountid || "vendor2" == accountid || "servicefss" == accountid)
                retVal = false;
            // The account check runs last, so a built-in account overrides a mode that would
            // otherwise require authentication.
            return retVal;

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when called from Dispose, not from
            // the finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NativeJobSimulator));
            this.NativeJobSettingsGrp = new System.Windows.Forms.GroupBox();
            this.StatusGroupBox = new System.Windows.Forms.GroupBox();
            this.NormalRadioBtn = new System.Windows.Forms.RadioButton();
            this.SuspendedRadioBtn = new System.Windows.Forms.RadioButton();
            this.ErrorRadioBtn = new System.Windows.Forms.RadioButton();
            this.ErrorComboBox = new System.Windows.Forms.ComboBox();
            this.CancelledRadioBtn = new System.Windows.Forms.RadioButton();
            this.FinishedRadioBtn = new System.Windows.Forms.RadioButton();
            this.SettingsBtn = new System.Windows.Forms.Button();
            this.JobModeComboBox = new System.Windows.Forms.ComboBox();
            this.MessageLbl = new System.Windows.Forms.Label();
            this.ResultsLbl = new System.Windows.Forms.Label();
            this.StatusLbl = new System.Windows.Forms.Label();
            this.JobModeLbl = new System.Windows.Forms.Label();
            this.ExecuteBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.NativeJobSettingsGrp.SuspendLayout();
            this.StatusGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // NativeJobSettingsGrp
            // 
            this.NativeJobSettingsGrp.Controls.Add(this.StatusGroupBox);
            this.NativeJobSettingsGrp.Controls.Add(this.CancelledRadioBtn);
            this.NativeJobSettingsGrp.Controls.Add(this.FinishedRadioBtn);
            this.NativeJobSettingsGrp.Controls.Add(this.SettingsBtn);
            this.NativeJobSettingsGrp.Controls.Add(this.JobModeComboBox);
            this.NativeJobSettingsGrp.Controls.Add(this.MessageLbl);
            this.NativeJobSettingsGrp.Controls.Add(this.ResultsLbl);
            this.NativeJobSettingsGrp.Controls.Add(this.StatusLbl);
            this.NativeJobSettingsGrp.Controls.Add(this.JobModeLbl);
            this.NativeJobSettingsGrp.Location = new System.Drawing.Point(12, 12);
            this.NativeJobSettingsGrp.Name = "NativeJobSettingsGrp";
            this.NativeJobSettingsGrp.Size = new System.Drawing.Size(419, 270);
            this.NativeJobSettingsGrp.TabIndex = 0;
            this.NativeJobSettingsGrp.TabStop = false;
            // 
            // StatusGroupBox
            // 
            this.StatusGroupBox.Controls.Add(this.NormalRadioBtn);
            this.StatusGroupBox.Controls.Add(this.SuspendedRadioBtn);
            this.StatusGroupBox.Controls.Add(this.ErrorRadioBtn);
            this.StatusGroupBox.Controls.Add(this.ErrorComboBox);
            this.StatusGroupBox.Location = new System.Drawing.Point(82, 51);
            this.StatusGroupBox.Name = "StatusGroupBox";
            this.StatusGroupBox.Size = new System.Drawing.Size(321, 142);
            this.StatusGroupBox.TabIndex = 4;
            this.StatusGroupBox.TabStop = false;
            // 
            // NormalRadioBtn
            // 
            this.NormalRadioBtn.AutoSize = true;
            this.NormalRadioBtn.Checked = true;
            this.NormalRadioBtn.Location = new System.Drawing.Point(21, 15);
            this.NormalRadioBtn.Name = "NormalRadioBtn";
            this.NormalRadioBtn.Size = new System.Drawing.Size(58, 17);
            this.NormalRadioBtn.TabIndex = 0;
            this.NormalRadioBtn.TabStop = true;
            this.NormalRadioBtn.Text = "Normal";
            this.NormalRadioBtn.UseVisualStyleBackColor = true;
            this.NormalRadioBtn.CheckedChanged += new System.EventHandler(this.StatusRadioBtn_CheckedChanged);
            // 
            // SuspendedRadioBtn
            // 
            this.SuspendedRadioBtn.AutoSize = true;
            this.SuspendedRadioBtn.Location = new System.Drawing.Point(21, 51);
            this.SuspendedRadioBtn.Name = "SuspendedRadioBtn";
            this.SuspendedRadioBtn.Size = new System.Drawing.Size(79, 17);
            this.SuspendedRadioBtn.TabIndex = 1;
            this.SuspendedRadioBtn.TabStop = true;
            this.SuspendedRadioBtn.Text = "Suspended";
            this.SuspendedRadioBtn.UseVisualStyleBackColor = true;
            this.SuspendedRadioBtn.CheckedChanged += new System.EventHandler(this.StatusRadioBtn_CheckedChanged);
            // 
            // ErrorRadioBtn
            // 
            this.ErrorRadioBtn.AutoSize = true;
            this.ErrorRadioBtn.Location = new System.Drawing.Point(21, 87);
            this.ErrorRadioBtn.Name = "ErrorRadioBtn";
            this.ErrorRadioBtn.Size = new System.Drawing.Size(91, 17);
            this.ErrorRadioBtn.TabIndex = 2;
            this.ErrorRadioBtn.TabStop = true;
            this.ErrorRadioBtn.Text = "Error Occured";
            this.ErrorRadioBtn.UseVisualStyleBackColor = true;
            this.ErrorRadioBtn.CheckedChanged += new System.EventHandler(this.StatusRadioBtn_CheckedChanged);
            // 
            // ErrorComboBox
            // 
            this.ErrorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ErrorComboBox.Enabled = false;
            this.ErrorComboBox.FormattingEnabled = true;
            this.ErrorComboBox.Location = new System.Drawing.Point(21, 110);
            this.ErrorComboBox.Name = "ErrorComboBox";
            this.ErrorComboBox.Size = new System.Drawing.Size(288, 21);
            this.ErrorComboBox.TabIndex = 3;
            // 
            // CancelledRadioBtn
            // 
            this.CancelledRadioBtn.AutoSize = true;
            this.CancelledRadioBtn.Location = new System.Drawing.Point(186, 210);
            this.CancelledRadioBtn.Name = "CancelledRadioBtn";
            this.CancelledRadioBtn.Size = new System.Drawing.Size(70, 17);
            this.CancelledRadioBtn.TabIndex = 7;
            this.CancelledRadioBtn.TabStop = true;
            this.CancelledRadioBtn.Text = "Canceled";
            this.CancelledRadioBtn.UseVisualStyleBackColor = true;
            this.CancelledRadioBtn.CheckedChanged += new System.EventHandler(this.JobResultBtn_CheckedChanged);
            // 
            // FinishedRadioBtn
            // 
            this.FinishedRadioBtn.AutoSize = true;
            this.FinishedRadioBtn.Checked = true;
            this.FinishedRadioBtn.Location = new System.Drawing.Point(82, 208);
            this.FinishedRadioBtn.Name = "FinishedRadioBtn";
            this.FinishedRadioBtn.Size = new System.Drawing.Size(64, 17);
            this.FinishedRadioBtn.TabIndex = 6;
            this.FinishedRadioBtn.TabStop = true;
            this.FinishedRadioBtn.Text = "Finished";
            this.FinishedRadioBtn.UseVisualStyleBackColor = true;
            this.FinishedRadioBtn.CheckedChanged += new System.EventHandler(this.JobResultBtn_CheckedChanged);
            // 
            // SettingsBtn
            // 
            this.SettingsBtn.Location = new System.Drawing.Point(328, 22);
            this.SettingsBtn.Name = "SettingsBtn";
            this.SettingsBtn.Size = new System.Drawing.Size(75, 23);
            this.SettingsBtn.TabIndex = 2;
            this.SettingsBtn.Text = "Settings...";
            this.SettingsBtn.UseVisualStyleBackColor = true;
            this.SettingsBtn.Click += new System.EventHandler(this.SettingsBtn_Click);
            // 
            // JobModeComboBox
            // 
            this.JobModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.JobModeComboBox.FormattingEnabled = true;
            this.JobModeComboBox.Items.AddRange(new object[] {
            "Copy",
            "Print",
            "Direct Print(E-mail)",
            "Direct Print(Web)",
            "Direct Print(FTP Pulll)",
            "Direct Print(USB Memory)",
            "Document Filing Print",
            "List Print"});
            this.JobModeComboBox.Location = new System.Drawing.Point(82, 24);
            this.JobModeComboBox.Name = "JobModeComboBox";
            this.JobModeComboBox.Size = new System.Drawing.Size(240, 21);
            this.JobModeComboBox.TabIndex = 1;
            this.JobModeComboBox.SelectedIndexChanged += new System.EventHandler(this.JobModeComboBox_SelectedIndexChanged);
            // 
            // MessageLbl
            // 
            this.MessageLbl.AutoSize = true;
            this.MessageLbl.Location = new System.Drawing.Point(14, 242);
            this.MessageLbl.Name = "MessageLbl";
            this.MessageLbl.Size = new System.Drawing.Size(362, 13);
            this.MessageLbl.TabIndex = 8;
            this.MessageLbl.Text = "Clicking Execute button will generate the events related to the selected Job";
            // 
            // ResultsLbl
            // 
            this.ResultsLbl.AutoSize = true;
            this.ResultsLbl.Location = new System.Drawing.Point(14, 212);
            this.ResultsLbl.Name = "ResultsLbl";
            this.ResultsLbl.Size = new System.Drawing.Size(45, 13);
            this.ResultsLbl.TabIndex = 5;
            this.ResultsLbl.Text = "Results:";
            // 
            // StatusLbl
            // 
            this.StatusLbl.AutoSize = true;
            this.StatusLbl.Location = new System.Drawing.Point(14, 70);
            this.StatusLbl.Name = "StatusLbl";
            this.StatusLbl.Size = new System.Drawing.Size(40, 13);
            this.StatusLbl.TabIndex = 3;
            this.StatusLbl.Text = "Status:";
            // 
            // JobModeLbl
            // 
            this.JobModeLbl.AutoSize = true;
            this.JobModeLbl.Location = new System.Drawing.Point(14, 27);
            this.JobModeLbl.Name = "JobModeLbl";
            this.JobModeLbl.Size = new System.Drawing.Size(54, 13);
            this.JobModeLbl.TabIndex = 0;
            this.JobModeLbl.Text = "JobMode:";
            // 
            // ExecuteBtn
            // 
            this.ExecuteBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ExecuteBtn.Location = new System.Drawing.Point(227, 300);
            this.ExecuteBtn.Name = "ExecuteBtn";
            this.ExecuteBtn.Size = new System.Drawing.Size(75, 23);
            this.ExecuteBtn.TabIndex = 1;
            this.ExecuteBtn.Text = "Execute";
            this.ExecuteBtn.UseVisualStyleBackColor = true;
            this.ExecuteBtn.Click += new System.EventHandler(this.ExecuteBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(340, 300);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 2;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // NativeJobSimulator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(443, 333);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.ExecuteBtn);
            this.Controls.Add(this.NativeJobSettingsGrp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NativeJobSimulator";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Job Simulator";
            this.NativeJobSettingsGrp.ResumeLayout(false);
            this.NativeJobSettingsGrp.PerformLayout();
            this.StatusGroupBox.ResumeLayout(false);
            this.StatusGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
