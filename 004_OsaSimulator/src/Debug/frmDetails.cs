/*
 * Shows the full text of a traced message (or a page's source) in a read-only window titled with
 * its name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OsaSimulator.Debug
{
    /// <summary>
    /// Shows a title and a body of text in a resizable, read-only monospace box that scrolls both
    /// ways without word wrap.
    /// </summary>
    public class frmDetails : Form
    {
        private TextBox txtBody;

        public frmDetails(string title, string body)
        {
            InitializeComponent();
            this.Text = title;
            txtBody.Text = body;
            // Puts the caret at the start with nothing selected, so the box opens at the top of
            // the body.
            txtBody.SelectionStart = 0;
            txtBody.SelectionLength = 0;
        }

        private void InitializeComponent()
        {
            this.txtBody = new TextBox();
            this.SuspendLayout();
            // 
            // txtBody
            // 
            this.txtBody.Dock = DockStyle.Fill;
            this.txtBody.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.txtBody.Multiline = true;
            this.txtBody.Name = "txtBody";
            this.txtBody.ReadOnly = true;
            this.txtBody.ScrollBars = ScrollBars.Both;
            this.txtBody.WordWrap = false;
            // 
            // frmDetails
            // 
            this.ClientSize = new Size(600, 400);
            this.Controls.Add(this.txtBody);
            this.Name = "frmDetails";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
