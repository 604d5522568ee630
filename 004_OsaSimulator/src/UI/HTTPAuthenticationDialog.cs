/*
 * Asks for the user name and password when a page shown in NetFront needs HTTP authentication.
 * OK closes it with DialogResult.OK; the check box asks NetFront to remember the credentials.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OsaSimulator.UI
{
    public class HTTPAuthenticationDialog : Form
    {
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private CheckBox chkRemember;
        private Button btnOk;
        private Button btnCancel;

        public HTTPAuthenticationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the text box directly, so it holds whatever was typed even when the dialog was
        /// cancelled; check the dialog result before using it.
        /// </summary>
        public string HTTPAuthUsrName
        {
            get { return txtUserName.Text; }
        }

        public string HTTPAuthPwd
        {
            // Returns the plain typed text; UseSystemPasswordChar only masks what is drawn on
            // screen.
            get { return txtPassword.Text; }
        }

        /// <summary>
        /// True when the credentials are to be remembered.
        /// </summary>
        public bool HTTPAuthCheckBoxResult
        {
            get { return chkRemember.Checked; }
        }

        /// <summary>
        /// Enter clicks OK and Esc clicks Cancel through AcceptButton and CancelButton. Tab order
        /// runs user name, password, check box, OK, Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.chkRemember = new CheckBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new Point(12, 15);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new Size(80, 20);
            this.lblUserName.Text = "User name:";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new Point(100, 12);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(220, 20);
            this.txtUserName.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new Point(12, 45);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(80, 20);
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(100, 42);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(220, 20);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // chkRemember
            // 
            this.chkRemember.Location = new Point(100, 70);
            this.chkRemember.Name = "chkRemember";
            this.chkRemember.Size = new Size(220, 20);
            this.chkRemember.TabIndex = 2;
            this.chkRemember.Text = "Remember my password";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(164, 100);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = Generic.OK;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(245, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = Generic.CANCEL;
            // 
            // HTTPAuthenticationDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(332, 135);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.chkRemember);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HTTPAuthenticationDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Generic.ApplicationTitle;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
