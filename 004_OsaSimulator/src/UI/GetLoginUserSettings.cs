/*
 * Shows a dialog for the extra login details sent with logins and saves the on/off choice in the
 * shared device configuration. The constructor builds a fixed grid of named rows. Load fills it
 * from the control panel's stored items and ticks the checkbox. The checkbox handler enables the
 * grid and saves the flag. OK gathers every named row into a collection that replaces the control
 * panel's items, and the next Load reads them back.
 */
namespace OsaSimulator.UI
{
    using System;
    using System.Collections.Specialized;
    using System.Windows.Forms;
    using System.Globalization;
    using System.Reflection;

    using log4net;

    using OsaSimulator.Core;

    /// <summary>
    /// GetLoginUserSettings class.
    /// </summary>
    public partial class GetLoginUserSettings : Form
    {
        // GetLoginUserSettings class' logger
        private static readonly ILog log = LogManager.GetLogger
        (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Rebuilt on each OK and on each Load. It is the only link between the grid and
        /// Device.ControlPanel.ExtraLoginItems.
        /// </summary>
        private NameValueCollection extraLoginInfoColl = new NameValueCollection();

        /// <summary>
        /// GetLoginUserSettings class constructor.
        /// </summary>
        public GetLoginUserSettings()
        {
            // The designer controls must exist before InitializeExtraLoginInfo resizes and fills
            // them, so this order is required.
            this.InitializeComponent();
            this.InitializeExtraLoginInfo();
        }
        
        private void InitializeExtraLoginInfo()
        {
            try
            {
                // The English culture name is matched by prefix. Both branches set the same client
                // size, which replaces the designer's 416x384. The first branch uses a grid 14
                // pixels shorter and moves the buttons up.
                string culture = CultureInfo.CurrentCulture.EnglishName;
                if (culture.StartsWith("Japan") || culture.StartsWith("Chines"))
                {
                    this.ClientSize = new System.Drawing.Size(426, 390);
                    this.GetLoginUserSettingsGrid.Size = new System.Drawing.Size(392, 292);
                    this.buttonOK.Location = new System.Drawing.Point(224, 352);
                    this.buttonCancel.Location = new System.Drawing.Point(318, 352);
                }
                else
                {
                    this.ClientSize = new System.Drawing.Size(426, 390);
                    this.GetLoginUserSettingsGrid.Size = new System.Drawing.Size(392, 306);
                    this.buttonOK.Location = new System.Drawing.Point(221, 359);
                    this.buttonCancel.Location = new System.Drawing.Point(312, 359);
                }
                // The grid starts grey and disabled. Only the checkbox handler turns it black and
                // editable.
                this.GetLoginUserSettingsGrid.ForeColor = System.Drawing.Color.Gray;
                this.GetLoginUserSettingsGrid.Enabled = false;
            
                // Configure the grid control.
                this.GetLoginUserSettingsGrid.Columns.Add("Name", "Name");
                this.GetLoginUserSettingsGrid.Columns.Add("Value", "Value");
                this.GetLoginUserSettingsGrid.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;
                this.GetLoginUserSettingsGrid.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
                this.GetLoginUserSettingsGrid.Columns[0].Width = 175;
                this.GetLoginUserSettingsGrid.Columns[1].Width = 175;
                // AllowUserToAddRows is false in the designer, so the grid always has exactly
                // these 13 rows. Only the rows named below carry a key.
                this.GetLoginUserSettingsGrid.Rows.Add(13);

                DataGridViewRowCollection rowCollection = this.GetLoginUserSettingsGrid.Rows;
                rowCollection[0].Cells[0].Value = "login-name";
                rowCollection[1].Cells[0].Value = "display-name";
                rowCollection[2].Cells[0].Value = "email-address";

                rowCollection[0].Cells[0].ReadOnly = true;
                rowCollection[1].Cells[0].ReadOnly = true;
                rowCollection[2].Cells[0].ReadOnly = true;
                // Row 3 gets a name only when charge codes are supported. Otherwise its name cell
                // stays null and buttonOK_Click skips it.
                if (Device.UserConfig.ChargeCodeSupport)
                {
                    rowCollection[3].Cells[0].Value = "class-code";
                    rowCollection[3].Cells[0].ReadOnly = true;
                }
                // The system "Control" colour makes the disabled rows look inactive. The checkbox
                // handler swaps it for white.
                this.GetLoginUserSettingsGrid.RowsDefaultCellStyle.BackColor = System.Drawing.Color.FromName("Control");
            }
            catch (InvalidOperationException ex)
            {
                // A failure here is only logged. The dialog still opens with whatever columns and
                // rows were already built.
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
        }

        private void chkExtraLoginInfo_CheckStateChanged(object sender, EventArgs e)
        {
            if (this.chkExtraLoginInfo.Checked)
            {
                this.chkExtraLoginInfo.CheckState = CheckState.Checked;
                // The flag is saved as soon as the box is ticked, and OK saves the box's state
                // again. Ticking it in Load therefore saves it as well.
                Device.UserConfig.ExtraLoginInformationEnabled = true;
                UserConfig.Save(Device.UserConfig);
                this.GetLoginUserSettingsGrid.Enabled = true;
                this.GetLoginUserSettingsGrid.ForeColor = System.Drawing.Color.Black;
                this.GetLoginUserSettingsGrid.RowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
            }
            else if (!this.chkExtraLoginInfo.Checked)
            {
                // This branch changes only the grid's look and access. It does not touch the
                // stored configuration.
                this.GetLoginUserSettingsGrid.ForeColor = System.Drawing.Color.Gray;
                this.GetLoginUserSettingsGrid.RowsDefaultCellStyle.BackColor = System.Drawing.Color.FromName("Control");
                this.GetLoginUserSettingsGrid.Enabled = false;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                DataGridViewRowCollection rowCollection = this.GetLoginUserSettingsGrid.Rows;
                // Cleared first, so each OK rebuilds the collection from the current grid
                // contents.
                this.extraLoginInfoColl.Clear();
                foreach (DataGridViewRow row in rowCollection)
                {
                    // Rows with a null name cell are ignored, so with 13 rows and 3 names only 3
                    // entries are gathered.
                    if (row.Cells[0].Value != null)
                    {
                        if (this.chkExtraLoginInfo.Checked && row.Cells[0].Value == "login-name")
                        {
                            // The login-name row is checked only while the checkbox is ticked. A
                            // null or empty value shows a warning.
                            if (row.Cells[1].Value == null || row.Cells[1].Value == string.Empty)
                            {
                                MessageBox.Show(this, Generic.LOGIN_NAME_EMPTY, Generic.ApplicationTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1, 0);
                                // The button's DialogResult is OK, so the form would close.
                                // Resetting the result to None here keeps the dialog open so the
                                // user can correct the entry.
                                base.DialogResult = DialogResult.None;
                            }
                            else if(row.Cells[1].Value != null)
                            {
                                string value = row.Cells[1].Value.ToString();
                                // Spaces are stripped only for this check. For example "   "
                                // becomes "" and triggers the warning. "a b" passes, and the
                                // stored value keeps its spaces.
                                value = value.Replace(" ", "");
                                if (string.IsNullOrEmpty(value))
                                {
                                    MessageBox.Show(this, Generic.LOGIN_NAME_EMPTY, Generic.ApplicationTitle,
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button1, 0);
                                    base.DialogResult = DialogResult.None;
                                }
                            }
                        }

                        // A null value becomes an empty string, so every named row yields a key,
                        // even one with an empty value.
                        if (row.Cells[1].Value == null)
                            row.Cells[1].Value = string.Empty;

                        this.extraLoginInfoColl.Add(row.Cells[0].Value.ToString(), row.Cells[1].Value.ToString());
                        Device.UserConfig.ExtraLoginInformationEnabled = this.chkExtraLoginInfo.Checked;
                        UserConfig.Save(Device.UserConfig);
                    }
                }
                // The control panel's items are replaced as a whole with this collection.
                Device.ControlPanel.ExtraLoginItems.Clear();
                Device.ControlPanel.ExtraLoginItems.Add(this.extraLoginInfoColl);
            }
            catch (System.NotSupportedException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (System.ArgumentNullException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (NullReferenceException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
        }

        private void GetLoginUserSettings_Load(object sender, EventArgs e)
        {
            try
            {
                // The designer leaves the box unticked. Setting it here changes the state, which
                // fires the checkbox handler: that enables the grid and saves the flag before the
                // rows are filled.
                this.chkExtraLoginInfo.Checked = true;
                // With no stored items, the default names from InitializeExtraLoginInfo stay in
                // place and the values stay empty.
                if (Device.ControlPanel.ExtraLoginItems.Count > 0)
                {
                    this.extraLoginInfoColl.Clear();
                    // The stored items are copied in order. Position i in the collection then
                    // matches grid row i.
                    this.extraLoginInfoColl.Add(Device.ControlPanel.ExtraLoginItems);
                    DataGridViewRowCollection rowCollection = this.GetLoginUserSettingsGrid.Rows;
                    int keyNum = 0;
                    int valueNum = 0;
                    foreach (DataGridViewRow row in rowCollection)
                    {
                        // Keys and values move forward together. For example, 3 stored items fill
                        // rows 0 to 2, and rows 3 to 12 are set to null, which also clears the
                        // default "class-code" name if it was not stored.
                        if (keyNum <= extraLoginInfoColl.Count - 1)
                        {
                            row.Cells[0].Value = extraLoginInfoColl.Keys[keyNum++];
                            row.Cells[1].Value = extraLoginInfoColl[valueNum++];
                        }
                        else
                        {
                            row.Cells[0].Value = null;
                            row.Cells[1].Value = null;
                        }
                    }
                }
            }
            catch (System.NotSupportedException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (System.ArgumentNullException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
        }
    }
}
