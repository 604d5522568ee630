/*
 * The confirm box of a NetFront page: shows the page's question (ControlPanel.ConfirmValue); OK
 * closes it with DialogResult.OK, Cancel with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using OsaSimulator.Core;

namespace OsaSimulator.UI
{
    /// <summary>
    /// Asks the panel's pending question in a fixed dialog with OK and Cancel; Enter acts as OK and
    /// Escape as Cancel, and each closes it with its own DialogResult.
    /// </summary>
    public class ConfirmDialog : Form
    {
        private Label lblMessage;
        private Button btnOk;
        private Button btnCancel;

        public ConfirmDialog()
        {
            InitializeComponent();
            // The question is read only here, so ConfirmValue must be set before the dialog is
            // built.
            lblMessage.Text = Device.ControlPanel.ConfirmValue;
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(360, 80);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(216, 100);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.Text = Generic.OK;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(297, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = Generic.CANCEL;
            // 
            // ConfirmDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 135);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Generic.ApplicationTitle;
            this.ResumeLayout(false);
        }
    }
}
