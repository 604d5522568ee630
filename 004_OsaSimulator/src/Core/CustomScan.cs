/*
 * Dialog that shows the job's current PageCount as the number of the next original to place. Start
 * sets DialogResult to Yes and raises PageCount on the Job it was given, while Read-End sets No
 * and leaves the count alone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace OsaSimulator.Core
{
    public class CustomScan : Form
    {
        private Job Job;
        private IContainer components;
        private Label label1;
        private Label pagenum;
        private Label label4;
        private Label label5;
        private Label label6;
        private Button btnStart;
        private Button btnReadEnd;
        private Label pagenolbl;

        public CustomScan(Job J)
        {
            Job = J;
            InitializeComponent();
            // Replaces the designer's default "1" with the job's count, e.g. a count of 3 reads "(
            // PgNo. 3 )".
            int pageCount = Job.PageCount;     
            pagenolbl.Text = pageCount.ToString(CultureInfo.InvariantCulture);

        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            // The increment happens only on this path, so each Start adds exactly one page to the
            // job.
            Job.PageCount++;
            Close();
        }

        private void btnReadEnd_Click(object sender, EventArgs e)
        {
            // Read-End leaves PageCount at the value that was shown.
            DialogResult = DialogResult.No;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomScan));
            label1 = new Label();
            pagenum = new Label();
            label4 = new Label();
            label5 = new Label();
            label6 = new Label();
            btnStart = new Button();
            btnReadEnd = new Button();
            pagenolbl = new Label();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(22, 18);
            label1.Name = "label1";
            label1.Size = new Size(97, 13);
            label1.TabIndex = 0;
            label1.Text = "Place Next Original";
            // 
            // pagenum
            // 
            pagenum.AutoSize = true;
            pagenum.Location = new Point(199, 18);
            pagenum.Name = "pagenum";
            pagenum.Size = new Size(43, 13);
            pagenum.TabIndex = 1;
            pagenum.Text = "( PgNo.";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(252, 18);
            label4.Name = "label4";
            label4.Size = new Size(10, 13);
            label4.TabIndex = 3;
            label4.Text = ")";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(22, 39);
            label5.Name = "label5";
            label5.Size = new Size(64, 13);
            label5.TabIndex = 4;
            label5.Text = "Press[Start].";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(22, 62);
            label6.Name = "label6";
            label6.Size = new Size(166, 13);
            label6.TabIndex = 5;
            label6.Text = "When finished, press [Read-End].";
            // 
            // btnStart
            // 
            btnStart.Location = new Point(89, 95);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(87, 23);
            btnStart.TabIndex = 6;
            btnStart.Text = "START";
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += new EventHandler(btnStart_Click);
            // 
            // btnReadEnd
            // 
            btnReadEnd.Location = new Point(188, 96);
            btnReadEnd.Name = "btnReadEnd";
            btnReadEnd.Size = new Size(87, 23);
            btnReadEnd.TabIndex = 7;
            btnReadEnd.Text = "Read-End";
            btnReadEnd.UseVisualStyleBackColor = true;
            btnReadEnd.Click += new EventHandler(btnReadEnd_Click);
            // 
            // pagenolbl
            // 
            pagenolbl.AutoSize = true;
            pagenolbl.Location = new Point(235, 18);
            pagenolbl.Name = "pagenolbl";
            pagenolbl.Size = new Size(13, 13);
            pagenolbl.TabIndex = 8;
            pagenolbl.Text = "1";
            // 
            // CustomScan
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(283, 136);
            Controls.Add(pagenolbl);
            Controls.Add(btnReadEnd);
            Controls.Add(btnStart);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(pagenum);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CustomScan";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Northwind OSA Simulator";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
