/*
 * Provides a debug view control that paints a horizontal arrow pointing left or right under a
 * caption holding a message's name; double-clicking the caption opens a details window with that
 * message's name and body. Dump offers file-dump entry points whose calls compile in only in DEBUG
 * builds.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using OsaSimulator.Utility;

namespace OsaSimulator.Debug {
	/// <summary>
	/// Draws a message arrow with its caption.
	/// </summary>
	[ToolboxItem(false)]
	public class Arrow : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private bool _pointsRight;
		private Pen _pen;
		private System.Windows.Forms.Label lblCaption;
		private Message _message;

		public Arrow()
		{
		}

		public Arrow(Color color, bool pointsRight, bool dotted, Message msg)
		{
			if (msg == null)	{
				throw new ArgumentNullException("msg", Resource.ResourceManager["INVARGS"]);
			}

			_message = msg;
			_pointsRight = pointsRight;
			// Dotted arrows get alpha 92 and a 1-pixel pen, solid ones full alpha 255 and a
			// 2-pixel pen; the colour's RGB is kept either way.
			_pen = new Pen(Color.FromArgb(dotted ? 92 : 255, color.R, color.G, color.B),
				dotted ? 1 : 2);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, which creates lblCaption.
			lblCaption.Text = msg._Name;
			if (dotted) lblCaption.ForeColor = Color.Gray;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The control owns this pen; nulling it stops a second Dispose from disposing it
				// again.
				if (_pen != null)
				{
					_pen.Dispose();
					_pen = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblCaption = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblCaption
			// 
			this.lblCaption.BackColor = System.Drawing.Color.Transparent;
			this.lblCaption.Location = new System.Drawing.Point(8, 8);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(232, 16);
			this.lblCaption.TabIndex = 0;
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblCaption.DoubleClick += new System.EventHandler(this.lblCaption_DoubleClick);
			// 
			// Arrow
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lblCaption);
			this.Name = "Arrow";
			this.Size = new System.Drawing.Size(256, 24);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Arrow_Paint);
			this.ResumeLayout(false);

		}
		#endregion

		private void Arrow_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Graphics g = e.Graphics;
		
			// With the default 256x24 size, vertCenter is 12 and barHeight 6, so the bar runs
			// along y=6.
			int vertCenter = Height / 2;
			int barHeight = Height/4;

			// Draw a horizontal bar
			g.DrawLine(_pen, 0, barHeight, Width, barHeight);

			// Draw an arrowhead
			if (_pointsRight) {
				// Both head strokes meet the bar's right end at (Width, barHeight), e.g. from
				// (250,0) and (250,12) to (256,6).
				g.DrawLine(_pen, Width-barHeight, 0, Width, barHeight);
				g.DrawLine(_pen, Width-barHeight, vertCenter, Width, barHeight);
			}
			else {
				g.DrawLine(_pen, barHeight, 0, 0, barHeight);
				g.DrawLine(_pen, barHeight, vertCenter, 0, barHeight);
			}
		}

		private void lblCaption_DoubleClick(object sender, System.EventArgs e)
		{
			// Shown modeless, so several detail windows can stay open at once.
			frmDetails details = new frmDetails(_message._Name, _message._Body);
			details.Show();
		}
	}

	/// <summary>
	/// Contains debug methods for the simulator
	/// </summary>
	public class Dump {
		public Dump() {
		}

		/// <summary>
		/// Calls to these methods are removed by the compiler unless DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		public static void ToFile(string path, byte[] data) {
		}

		[Conditional("DEBUG")]
		public static void ToFile(string path, string data) {
		}

		[Conditional("DEBUG")]
		public static void ToFile(string path, byte[] data, int index, int count) {
		}
	}

}
