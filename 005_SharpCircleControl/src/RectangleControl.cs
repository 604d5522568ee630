/*
 * Draws a circle split into four 90-degree wedges and reports which wedge is clicked. Each paint,
 * DrawPie renders a fresh bitmap and also rebuilds the four hit-test regions, so mouse handling
 * depends on at least one paint having happened. Mouse handlers set per-sector flags and
 * invalidate. The next DrawPie tints the flagged wedges and clears the flags, so a tint lasts for
 * only one repaint. MouseDown also raises RegionClick with the sector number.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SharpCircleControl
{
    public class RectangleControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// index is 1 for the right wedge, 2 bottom, 3 left and 4 top, following the GDI+ angles
        /// used in DrawPie.
        /// </summary>
        public delegate void	RegionClickEventHandler(object sender, int index);
        /// <summary>
        /// Raised from MouseDown once for each sector region containing the click point.
        /// </summary>
        [Category("Action")]
        public event RegionClickEventHandler RegionClick;

	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

        /// <summary>
        /// Non-positive values are ignored. An accepted value triggers a repaint so the bitmap is
        /// redrawn at the new size.
        /// </summary>
        [Description("Width of the rectangle")]
        [Editor(typeof(WidthEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public int RectWidth
        {
            get
            {
                return width;
            }
            set
            {
                if (value > 0)
                {
                    width = value;
                    this.Invalidate();
                }
            }
        }
        [Editor(typeof(WidthEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Height of the rectangle")]
        public int RectHeight
        {
            get
            {
                return height;
            }
            set
            {
                if (value > 0)
                {
                    height = value;
                    this.Invalidate();
                }
            }
        }

	private bool bInCircle;
	/// <summary>
	/// Hit-test regions, recreated on every DrawPie call. They stay null until the control has
	/// painted once.
	/// </summary>
	private Region FirstQuadrgn;
	private Region SecondQuadrgn;
	private Region ThirdQuadrgn;
	private Region ForthQuadrgn;
	
        private int width = 150;
        private int height = 150;
        /// <summary>
        /// Last sector reported through RegionClick; it is only updated when the event has
        /// subscribers.
        /// </summary>
        private int _activeIndex = -1;
        /// <summary>
        /// Sector flags are set by mouse handlers and consumed and reset by DrawPie.
        /// </summary>
        private bool FirstQuad = false;
        /// <summary>
        /// Taken from Width/2 in both mouse handlers, so on a non-square control the hit circle
        /// follows the width only.
        /// </summary>
        private int radius = 0;
        private bool SecQuad = false;
        private bool ThirdQuad = false;
        private bool ForthQuad = false;

        public RectangleControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Double buffering, with all painting done in the paint message, lets the repeated
            // Invalidate calls from MouseMove redraw without flicker.
            this.SetStyle(
                System.Windows.Forms.ControlStyles.UserPaint |
                System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
                System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        }


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null )
				{
					components.Dispose();
				}
				DisposeRegions();
			}
			base.Dispose( disposing );
		}

		private void DisposeRegions()
		{
			if (FirstQuadrgn != null) FirstQuadrgn.Dispose();
			if (SecondQuadrgn != null) SecondQuadrgn.Dispose();
			if (ThirdQuadrgn != null) ThirdQuadrgn.Dispose();
			if (ForthQuadrgn != null) ForthQuadrgn.Dispose();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RectangleControl
			// 
			this.Name = "RectangleControl";
				
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RectangleControl_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RectangleControl_MouseMove);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.RectangleControl_Paint);
			this.MouseLeave += new System.EventHandler(this.RectangleControl_MouseLeave);
			this.ResumeLayout(false);
		}
		#endregion

		private void RectangleControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// DrawPie allocates a new bitmap on each call; the using block disposes it once it has
			// been copied to the screen.
			using (Bitmap bmp = DrawPie())
			{
				e.Graphics.DrawImage(bmp, 0,0);
			}
		}
		
		private Bitmap DrawPie()
		{
		    Rectangle r = new Rectangle(0, 0, RectWidth, RectHeight);
			// Shrinks the circle by one pixel on every side so the gray outline stays inside the
			// bitmap, e.g. 150x150 becomes (1,1,148,148).
			r.Inflate(-1, -1);

			Bitmap bmp = new Bitmap(RectWidth, RectHeight);
			Graphics g = Graphics.FromImage(bmp);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

			Brush brush = new SolidBrush(Color.FromArgb(128,243,243,250));
			DisposeRegions();
			
			System.Drawing.Drawing2D.GraphicsPath gp1 = new System.Drawing.Drawing2D.GraphicsPath();
			// Angles run clockwise from the positive x axis because y points down. Sweeps of -45
			// and +45 around 0 together make the 90-degree right wedge. The regions take the
			// circle's RectWidth and RectHeight, so they match what is drawn.
			gp1.AddPie(0, 0,RectWidth, RectHeight, 0,-45);
			FirstQuadrgn = new Region(gp1);
			
			System.Drawing.Drawing2D.GraphicsPath gp2 = new System.Drawing.Drawing2D.GraphicsPath();
			gp2.AddPie(0, 0,RectWidth, RectHeight, 0,45);
			FirstQuadrgn.Union(gp2);
			

			System.Drawing.Drawing2D.GraphicsPath gp3 = new System.Drawing.Drawing2D.GraphicsPath();
			gp3.AddPie(0, 0,RectWidth, RectHeight, 90,-45);
			SecondQuadrgn = new Region(gp3);
			
			System.Drawing.Drawing2D.GraphicsPath gp4 = new System.Drawing.Drawing2D.GraphicsPath();
			gp4.AddPie(0, 0,RectWidth, RectHeight, 90,45);
			SecondQuadrgn.Union(gp4);
			

			System.Drawing.Drawing2D.GraphicsPath gp5 = new System.Drawing.Drawing2D.GraphicsPath();
			gp5.AddPie(0, 0,RectWidth, RectHeight, 180,-45);
			ThirdQuadrgn = new Region(gp5);
			
			System.Drawing.Drawing2D.GraphicsPath gp6 = new System.Drawing.Drawing2D.GraphicsPath();
			gp6.AddPie(0, 0,RectWidth, RectHeight, 180,45);
			ThirdQuadrgn.Union(gp6);
			
			System.Drawing.Drawing2D.GraphicsPath gp7 = new System.Drawing.Drawing2D.GraphicsPath();
			gp7.AddPie(0, 0,RectWidth, RectHeight, 270,-45);
			ForthQuadrgn = new Region(gp7);
			
			System.Drawing.Drawing2D.GraphicsPath gp8 = new System.Drawing.Drawing2D.GraphicsPath();
			gp8.AddPie(0, 0,RectWidth, RectHeight, 270,45);
			ForthQuadrgn.Union(gp8);
			
			Pen pen = new Pen(Brushes.Gray, 1);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			g.DrawEllipse(pen, r);

			// Each flag is cleared right after its wedge is filled, so the tint shows only until
			// the next repaint.
			if (FirstQuad)
			{
				g.FillPie(brush, r, 0, 45);
				g.FillPie(brush, r, 0, -45);
				FirstQuad=false;
			}

			if (SecQuad)
			{
				g.FillPie(brush, r, 90, 45);
				g.FillPie(brush, r, 90, -45);
				SecQuad=false;
			}
		
			if (ThirdQuad)
			{
				g.FillPie(brush, r, 180, 45);
				g.FillPie(brush, r, 180, -45);
				ThirdQuad = false;
			}

			if (ForthQuad)
			{
				g.FillPie(brush, r, 270, 45);
				g.FillPie(brush, r, 270, -45);
				ForthQuad = false;
			}
			g.Dispose();
			brush.Dispose();
			pen.Dispose();
			gp1.Dispose(); gp2.Dispose(); gp3.Dispose(); gp4.Dispose();
			gp5.Dispose(); gp6.Dispose(); gp7.Dispose(); gp8.Dispose();
			return bmp;
		}

		/// <summary>
		/// A click inside the circle triggers a repaint before the sector checks run. Since
		/// Invalidate only queues the paint, flags set below are still seen by the next DrawPie.
		/// </summary>
		private void RectangleControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int xCenter = this.Width/2;
			int yCenter = this.Height/2;
			radius = this.Width/2;
			if (InCircle(xCenter, yCenter, e.X, e.Y))
			{
				bInCircle = true;
				this.Invalidate();
			}

			// The four checks are independent, so a point lying in more than one region sets
			// several flags and raises RegionClick once per region.
			if (FirstQuadrgn.IsVisible(e.X, e.Y))
			{
				FirstQuad = true;
				this.Invalidate();
                if (RegionClick != null)
                {
                    _activeIndex = 1;
                    RegionClick(this, _activeIndex);
                }

			}

            if (SecondQuadrgn.IsVisible(e.X, e.Y))
            {
                SecQuad = true;
                this.Invalidate();
                if (RegionClick != null)
                {
                    _activeIndex = 2;
                    RegionClick(this, _activeIndex);
                }

            }

            if (ThirdQuadrgn.IsVisible(e.X, e.Y))
            {
                ThirdQuad = true;
                this.Invalidate();
                if (RegionClick != null)
                {
                    _activeIndex = 3;
                    RegionClick(this, _activeIndex);
                }

            }

            if (ForthQuadrgn.IsVisible(e.X, e.Y))
            {
                ForthQuad = true;
                this.Invalidate();
                if (RegionClick != null)
                {
                    _activeIndex = 4;
                    RegionClick(this, _activeIndex);
                }

            }
		}

		private bool InCircle(int xCenter, int yCenter, int x, int y )
		{
			// Squared distance avoids a square root. With centre (75,75) and radius 75, the point
			// (150,75) gives Q=5625, which is not below 5625, so points exactly on the edge count
			// as outside.
			int Q = (x -xCenter)*(x - xCenter) + (y - yCenter)*(y - yCenter);
			if (Q< radius*radius)
            {
                bInCircle = true;
				return bInCircle;
			}
			else return false;
		}

		/// <summary>
		/// Hovering flags the sector under the pointer, and the Invalidate queued while inside the
		/// circle paints that tint. Moving again repaints and clears it unless the pointer is still
		/// over a sector.
		/// </summary>
		private void RectangleControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int xCenter = this.Width/2;
			int yCenter = this.Height/2;
			radius = this.Width/2;
			if (InCircle(xCenter, yCenter, e.X, e.Y))
			{
				bInCircle = true;
				this.Invalidate();
			}


			
			if (FirstQuadrgn.IsVisible(e.X, e.Y))
			{
				FirstQuad = true;
			}

			if (SecondQuadrgn.IsVisible(e.X, e.Y))
			{
				SecQuad = true;
			}

			if (ThirdQuadrgn.IsVisible(e.X, e.Y))
			{
				ThirdQuad = true;
			}

			if (ForthQuadrgn.IsVisible(e.X, e.Y))
			{
				ForthQuad = true;
			}
		}

		/// <summary>
		/// Requests a repaint after the pointer leaves the control.
		/// </summary>
		private void RectangleControl_MouseLeave(object sender, System.EventArgs e)
		{
			bInCircle = false;
			this.Invalidate();
		}
    }
}
