using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using OsaSimulator.Utility;

namespace OsaSimulator.UI {
    public class About : Form {
        private IContainer components;
        private Button button1;
        private Label ProductName;
        private Label Copyright;
        private PictureBox pictureBox1;
        private Label Version;
        
        public About() {
            InitializeComponent();
            ProductName.Text = Application.ProductName;
            Version.Text = Generic.Build + " " + Application.ProductVersion;

            Assembly assembly = Assembly.GetExecutingAssembly();
            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
            // Expects the assembly to carry an AssemblyCopyrightAttribute; attributes[0] throws
            // when the array is empty.
            Copyright.Text = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }
        
        private void button1_Click(object sender, EventArgs e) {
            Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            this.button1 = new System.Windows.Forms.Button();
            this.ProductName = new System.Windows.Forms.Label();
            this.Copyright = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.Version = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(572, 107);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 25);
            this.button1.TabIndex = 0;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // ProductName
            // 
            this.ProductName.AutoSize = true;
            this.ProductName.Location = new System.Drawing.Point(291, 24);
            this.ProductName.Name = "ProductName";
            this.ProductName.Size = new System.Drawing.Size(106, 13);
            this.ProductName.TabIndex = 1;
            this.ProductName.Text = "Northwind OSA Simulator";
            // 
            // Copyright
            // 
            this.Copyright.AutoSize = true;
            this.Copyright.Location = new System.Drawing.Point(292, 74);
            this.Copyright.Name = "Copyright";
            this.Copyright.Size = new System.Drawing.Size(334, 13);
            this.Copyright.TabIndex = 2;
            this.Copyright.Text = "Copyright (c) 2005-2010 NORTHWIND CORPORATION. All rights reserved.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 13);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(256, 105);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // Version
            // 
            this.Version.AutoSize = true;
            this.Version.Location = new System.Drawing.Point(291, 50);
            this.Version.Name = "Version";
            this.Version.Size = new System.Drawing.Size(75, 13);
            this.Version.TabIndex = 4;
            this.Version.Text = "Build 4.0.xxx.0";
            // 
            // About
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.ClientSize = new System.Drawing.Size(675, 145);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.Copyright);
            this.Controls.Add(this.ProductName);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About Northwind OSA Simulator";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
