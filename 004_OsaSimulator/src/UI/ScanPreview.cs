/*
 * Shown by a scan job that asked for a preview, after the originals are read. Send closes it with
 * DialogResult.OK and the job goes on; Cancel closes it with DialogResult.Cancel and the job is
 * cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OsaSimulator.UI
{
    public class ScanPreview : Form
    {
        private Label lblMessage;
        private Button btnSend;
        private Button btnCancel;

        public ScanPreview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Because btnSend and btnCancel carry DialogResult values and are set as AcceptButton and
        /// CancelButton, pressing Enter or Esc closes the form with OK or Cancel, without any click
        /// handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.btnSend = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(300, 50);
            this.lblMessage.Text = "The originals have been scanned. Press [Send] to continue or [Cancel] to cancel the job.";
            // 
            // btnSend
            // 
            this.btnSend.DialogResult = DialogResult.OK;
            this.btnSend.Location = new Point(156, 72);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(75, 23);
            this.btnSend.Text = "Send";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(237, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = Generic.CANCEL;
            // 
            // ScanPreview
            // 
            this.AcceptButton = this.btnSend;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(324, 107);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScanPreview";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Generic.SCANPREVIEW;
            this.ResumeLayout(false);
        }
    }
}
