/*
 * The prompt box of a NetFront page: shows the page's message (ControlPanel.PropmtValue) and a
 * text box. OK closes it with DialogResult.OK and the typed text in PromptInputMessage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using OsaSimulator.Core;

namespace OsaSimulator.UI
{
    public class PromptDialog : Form
    {
        private Label lblMessage;
        private TextBox txtInput;
        private Button btnOk;
        private Button btnCancel;

        public PromptDialog()
        {
            InitializeComponent();
            // The message is copied once here, so PropmtValue must be set before the dialog is
            // created; later changes are not shown.
            lblMessage.Text = Device.ControlPanel.PropmtValue;
        }

        /// <summary>
        /// The text the user typed.
        /// </summary>
        public string PromptInputMessage
        {
            // Reads the text box directly and is filled even after Cancel, so check the dialog
            // result first.
            get { return txtInput.Text; }
        }

        /// <summary>
        /// Enter and Esc map to OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.txtInput = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(360, 60);
            // 
            // txtInput
            // 
            this.txtInput.Location = new Point(12, 76);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new Size(360, 20);
            this.txtInput.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(216, 106);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = Generic.OK;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(297, 106);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = Generic.CANCEL;
            // 
            // PromptDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 141);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PromptDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Generic.ApplicationTitle;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
