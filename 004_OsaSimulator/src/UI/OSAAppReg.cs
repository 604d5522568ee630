/*
 * A dialog collects an application's name and UI address, and on the OSA 4.0 model also an
 * application type, screen size and proxy choice. The constructor builds every control at the full
 * layout, then either sets the tab order and defaults, or shrinks the form and hides the three
 * combo boxes. The string properties read and write the control text directly. OK validates the
 * input and keeps the dialog open on failure.
 */
using System;
using System.Windows.Forms;

using OsaSimulator.Core;
using System.Globalization;

namespace OsaSimulator.UI
{
    public class OSAAppReg : Form
    {
        private Button btnCancel;
        private Button btnOk;
        private Label label1;
        private Label label2;
        private TextBox txtName;
        private TextBox txtAddress;
        private Label lblAppType;
        private ComboBox cboAppType;
        private Label lblScreenSize;
        private ComboBox cboScreenSize;
        private Label lblUseProxy;
        private ComboBox cboUseProxy;
        private System.ComponentModel.Container components;

        public OSAAppReg()
        {
            InitializeComponent();

            // On this model all inputs are shown and the type box comes first in the tab order.
            if (Device.OSA40Model())
            {
                cboAppType.TabIndex = 1;
                txtName.TabIndex = 2;
                txtAddress.TabIndex = 3;
                cboScreenSize.TabIndex = 4;
                cboUseProxy.TabIndex = 5;
                btnOk.TabIndex = 6;
                btnCancel.TabIndex = 7;

                // Selecting Standard raises SelectedValueChanged, which disables the proxy box, so
                // the dialog opens with proxy off.
                cboAppType.SelectedItem = "Standard";
                cboScreenSize.SelectedItem = "Full screen";
                cboUseProxy.SelectedItem = "No";
            }
            else
            {
                // old style display
                ClientSize = new System.Drawing.Size(502, 215);
                // The name and address controls move up into the space left by the hidden combos,
                // for example the name box from y=94 to y=36.
                label1.Location = new System.Drawing.Point(12, 9);
                txtName.Location = new System.Drawing.Point(12, 36);
                label2.Location = new System.Drawing.Point(12, 64);
                txtAddress.Location = new System.Drawing.Point(12, 84);
                btnOk.Location = new System.Drawing.Point(320, 144);
                btnCancel.Location = new System.Drawing.Point(408, 144);

                txtName.TabIndex = 1;
                txtAddress.TabIndex = 2;
                btnOk.TabIndex = 3;
                btnCancel.TabIndex = 4;

                lblAppType.Visible = false;
                cboAppType.Visible = false;
                lblScreenSize.Visible = false;
                cboScreenSize.Visible = false;
                lblUseProxy.Visible = false;
                cboUseProxy.Visible = false;
            }
        }

        public string AppName
        {
            get
            {
                return txtName.Text;
            }
            set
            {
                txtName.Text = value;
            }
        }

        public string AppAddress
        {
            get
            {
                return txtAddress.Text;
            }
            set
            {
                txtAddress.Text = value;
            }
        }

        /// <summary>
        /// On the older model no item is ever selected, so this reads as an empty string.
        /// </summary>
        public string appType
        {
            get 
            {
                return cboAppType.Text;
            }
            set 
            { 
                cboAppType.Text = value;
            }
        }

        public string screenSize
        {
            get
            {
                return cboScreenSize.Text;
            }
            set 
            {
                cboScreenSize.Text = value; 
            }
        }

        public string useProxy
        {
            get { return cboUseProxy.Text; }
            set { cboUseProxy.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Name text is capped at 36 characters and address text at 127. The combos are drop-down
        /// lists, so only listed items can be chosen. Enter triggers OK and Escape triggers Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OSAAppReg));
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.txtName = new TextBox();
            this.txtAddress = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.lblAppType = new Label();
            this.cboAppType = new ComboBox();
            this.lblScreenSize = new Label();
            this.cboScreenSize = new ComboBox();
            this.lblUseProxy = new Label();
            this.cboUseProxy = new ComboBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatStyle = FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(408, 287);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.FlatStyle = FlatStyle.System;
            this.btnOk.Location = new System.Drawing.Point(320, 287);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(12, 94);
            this.txtName.MaxLength = 36;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(450, 20);
            this.txtName.TabIndex = 1;
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(12, 142);
            this.txtAddress.MaxLength = 127;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(450, 20);
            this.txtAddress.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Application Name:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 122);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Address for Application UI:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAppType
            // 
            this.lblAppType.AutoSize = true;
            this.lblAppType.Location = new System.Drawing.Point(15, 16);
            this.lblAppType.Name = "lblAppType";
            this.lblAppType.Size = new System.Drawing.Size(89, 13);
            this.lblAppType.TabIndex = 6;
            this.lblAppType.Text = "Application Type:";
            // 
            // cboAppType
            // 
            this.cboAppType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboAppType.FormattingEnabled = true;
            this.cboAppType.Items.AddRange(new object[] { "Standard", "Extended" });
            this.cboAppType.Location = new System.Drawing.Point(12, 38);
            this.cboAppType.Name = "cboAppType";
            this.cboAppType.Size = new System.Drawing.Size(144, 21);
            this.cboAppType.TabIndex = 5;
            this.cboAppType.SelectedValueChanged += new EventHandler(this.cboAppType_SelectedValueChanged);
            // 
            // lblScreenSize
            // 
            this.lblScreenSize.AutoSize = true;
            this.lblScreenSize.Location = new System.Drawing.Point(15, 181);
            this.lblScreenSize.Name = "lblScreenSize";
            this.lblScreenSize.Size = new System.Drawing.Size(67, 13);
            this.lblScreenSize.TabIndex = 8;
            this.lblScreenSize.Text = "Screen Size:";
            // 
            // cboScreenSize
            // 
            this.cboScreenSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboScreenSize.FormattingEnabled = true;
            this.cboScreenSize.ItemHeight = 13;
            this.cboScreenSize.Items.AddRange(new object[] { "Full screen", "Fit to screen", "Compatible" });
            this.cboScreenSize.Location = new System.Drawing.Point(12, 199);
            this.cboScreenSize.Name = "cboScreenSize";
            this.cboScreenSize.Size = new System.Drawing.Size(121, 21);
            this.cboScreenSize.TabIndex = 9;
            // 
            // lblUseProxy
            // 
            this.lblUseProxy.AutoSize = true;
            this.lblUseProxy.Location = new System.Drawing.Point(18, 231);
            this.lblUseProxy.Name = "lblUseProxy";
            this.lblUseProxy.Size = new System.Drawing.Size(58, 13);
            this.lblUseProxy.TabIndex = 10;
            this.lblUseProxy.Text = "Use Proxy:";
            // 
            // cboUseProxy
            // 
            this.cboUseProxy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboUseProxy.FormattingEnabled = true;
            this.cboUseProxy.ItemHeight = 13;
            this.cboUseProxy.Items.AddRange(new object[] { "Yes", "No" });
            this.cboUseProxy.Location = new System.Drawing.Point(12, 249);
            this.cboUseProxy.Name = "cboUseProxy";
            this.cboUseProxy.Size = new System.Drawing.Size(81, 21);
            this.cboUseProxy.TabIndex = 11;
            // 
            // OSAAppReg
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(530, 332);
            this.Controls.Add(this.cboUseProxy);
            this.Controls.Add(this.lblUseProxy);
            this.Controls.Add(this.cboScreenSize);
            this.Controls.Add(this.lblScreenSize);
            this.Controls.Add(this.cboAppType);
            this.Controls.Add(this.lblAppType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OSAAppReg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Contoso OSA Application Registration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Event Triggers

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(AppName))
            {
                MessageBox.Show(this, Generic.ENTER_APPNAME, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0);
                ActiveControl = txtName;
                DialogResult = DialogResult.None;
            }
            else if (string.IsNullOrEmpty(AppAddress))
            {
                MessageBox.Show(this, Generic.ENTER_APP_ADDRESS, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0);
                ActiveControl = txtAddress;
                DialogResult = DialogResult.None;
            }
            else if (!AppAddress.ToLower(CultureInfo.InvariantCulture).StartsWith("http://") && !AppAddress.ToLower(CultureInfo.InvariantCulture).StartsWith("https://"))
            {
                MessageBox.Show(this, Generic.INCORRECT_URL_FORMAT, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0);
                ActiveControl = txtAddress;
                DialogResult = DialogResult.None;
            }
            else
            {
                // DialogResult is still OK from the button, so the caller sees OK.
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cboAppType_SelectedValueChanged(object sender, EventArgs e)
        {
            // This compares references. It matches because the items are the same literal strings
            // added in InitializeComponent.
            if (cboAppType.SelectedItem == (object)"Extended")
            {
                cboUseProxy.Enabled = true;
                return;
            }
            // Any type other than Extended forces the proxy back to No, so a Yes choice never
            // outlasts a switch to Standard.
            cboUseProxy.Enabled = false;
            cboUseProxy.SelectedItem = "No";
        }
        #endregion
    }
}
