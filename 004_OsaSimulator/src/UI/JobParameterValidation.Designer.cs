namespace OsaSimulator.UI
{
    partial class JobParameterValidation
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobParameterValidation));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.jobIdlbl = new System.Windows.Forms.Label();
            this.txtJobId = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.jobParameterErrorDg = new System.Windows.Forms.DataGridView();
            this.detailsLbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.jobParameterErrorDg)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(204, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Job parameter validation error is occurred.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(282, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Please check the parameter(s) in SetJobElements method.";
            // 
            // jobIdlbl
            // 
            this.jobIdlbl.AutoSize = true;
            this.jobIdlbl.Location = new System.Drawing.Point(22, 54);
            this.jobIdlbl.Name = "jobIdlbl";
            this.jobIdlbl.Size = new System.Drawing.Size(41, 13);
            this.jobIdlbl.TabIndex = 3;
            this.jobIdlbl.Text = "Job ID:";
            // 
            // txtJobId
            // 
            this.txtJobId.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtJobId.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtJobId.Location = new System.Drawing.Point(25, 74);
            this.txtJobId.Name = "txtJobId";
            this.txtJobId.ReadOnly = true;
            this.txtJobId.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtJobId.Size = new System.Drawing.Size(400, 20);
            this.txtJobId.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(350, 288);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // jobParameterErrorDg
            // 
            this.jobParameterErrorDg.AllowUserToAddRows = false;
            this.jobParameterErrorDg.AllowUserToDeleteRows = false;
            this.jobParameterErrorDg.AllowUserToResizeRows = false;
            this.jobParameterErrorDg.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.jobParameterErrorDg.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.jobParameterErrorDg.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.jobParameterErrorDg.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.jobParameterErrorDg.DefaultCellStyle = dataGridViewCellStyle1;
            this.jobParameterErrorDg.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.jobParameterErrorDg.EnableHeadersVisualStyles = false;
            this.jobParameterErrorDg.Location = new System.Drawing.Point(25, 122);
            this.jobParameterErrorDg.Name = "jobParameterErrorDg";
            this.jobParameterErrorDg.ReadOnly = true;
            this.jobParameterErrorDg.RowHeadersVisible = false;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.jobParameterErrorDg.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.jobParameterErrorDg.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.jobParameterErrorDg.Size = new System.Drawing.Size(400, 150);
            this.jobParameterErrorDg.TabIndex = 1;
            // 
            // detailsLbl
            // 
            this.detailsLbl.AutoSize = true;
            this.detailsLbl.Location = new System.Drawing.Point(24, 104);
            this.detailsLbl.Name = "detailsLbl";
            this.detailsLbl.Size = new System.Drawing.Size(42, 13);
            this.detailsLbl.TabIndex = 7;
            this.detailsLbl.Text = "Details:";
            // 
            // JobParameterValidation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 325);
            this.Controls.Add(this.detailsLbl);
            this.Controls.Add(this.jobParameterErrorDg);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtJobId);
            this.Controls.Add(this.jobIdlbl);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "JobParameterValidation";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Contoso OSA Simulator";
            ((System.ComponentModel.ISupportInitialize)(this.jobParameterErrorDg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label jobIdlbl;
        private System.Windows.Forms.TextBox txtJobId;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.DataGridView jobParameterErrorDg;
        private System.Windows.Forms.Label detailsLbl;
    }
}
