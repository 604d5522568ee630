namespace OsaSimulator.UI
{
    partial class GetLoginUserSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetLoginUserSettings));
            this.GetLoginUserSettingsGrid = new System.Windows.Forms.DataGridView();
            this.chkExtraLoginInfo = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.GetLoginUserSettingsGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // GetLoginUserSettingsGrid
            // 
            this.GetLoginUserSettingsGrid.AllowUserToAddRows = false;
            this.GetLoginUserSettingsGrid.AllowUserToDeleteRows = false;
            this.GetLoginUserSettingsGrid.AllowUserToResizeRows = false;
            this.GetLoginUserSettingsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.GetLoginUserSettingsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.GetLoginUserSettingsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GetLoginUserSettingsGrid.EnableHeadersVisualStyles = false;
            this.GetLoginUserSettingsGrid.Location = new System.Drawing.Point(12, 42);
            this.GetLoginUserSettingsGrid.Name = "GetLoginUserSettingsGrid";
            this.GetLoginUserSettingsGrid.RowHeadersVisible = false;
            this.GetLoginUserSettingsGrid.Size = new System.Drawing.Size(392, 306);
            this.GetLoginUserSettingsGrid.TabIndex = 0;
            // 
            // chkExtraLoginInfo
            // 
            this.chkExtraLoginInfo.AutoSize = true;
            this.chkExtraLoginInfo.Location = new System.Drawing.Point(12, 12);
            this.chkExtraLoginInfo.Name = "chkExtraLoginInfo";
            this.chkExtraLoginInfo.Size = new System.Drawing.Size(170, 17);
            this.chkExtraLoginInfo.TabIndex = 1;
            this.chkExtraLoginInfo.Text = Generic.Enable_ExtraLoginInfo;
            this.chkExtraLoginInfo.UseVisualStyleBackColor = true;
            this.chkExtraLoginInfo.CheckStateChanged += new System.EventHandler(this.chkExtraLoginInfo_CheckStateChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(221, 359);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = Generic.OK;
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(312, 359);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = Generic.CANCEL;
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // GetLoginUserSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(416, 384);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.chkExtraLoginInfo);
            this.Controls.Add(this.GetLoginUserSettingsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GetLoginUserSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Generic.GetLoginUserSettings;
            this.Load += new System.EventHandler(this.GetLoginUserSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.GetLoginUserSettingsGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView GetLoginUserSettingsGrid;
        private System.Windows.Forms.CheckBox chkExtraLoginInfo;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
