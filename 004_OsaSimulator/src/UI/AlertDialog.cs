/*
 * The alert box of a NetFront page: shows the page's message (ControlPanel.AlertValue) with an OK
 * button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using OsaSimulator.Core;

namespace OsaSimulator.UI
{
    /// <summary>
    /// Shows the panel's pending alert text in a fixed dialog with one OK button; OK or Enter
    /// closes it with DialogResult.OK.
    /// </summary>
    public class AlertDialog : Form
    {
        private Label lblMessage;
        private Button btnOk;

        public AlertDialog()
        {
            InitializeComponent();
            // The text is read only here, so AlertValue must be set before the dialog is built,
            // and later changes do not show.
            lblMessage.Text = Device.ControlPanel.AlertValue;
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.btnOk = new Button();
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
            this.btnOk.Location = new Point(297, 100);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.Text = Generic.OK;
            // 
            // AlertDialog
            // 
            this.AcceptButton = this.btnOk;
            this.ClientSize = new Size(384, 135);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlertDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Generic.ApplicationTitle;
            this.ResumeLayout(false);
        }
    }
}
