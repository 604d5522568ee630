/*
 * Checks how RectangleControl turns a mouse press into a RegionClick wedge index, without showing
 * a window. A subclass calls the protected OnPaint and OnMouseDown directly. Each test paints once
 * before pressing, and the second test shows that the hit areas follow the drawn size set by
 * RectWidth and RectHeight, not the control's size.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SharpCircleControl;
using Xunit;

namespace Tests.SharpCircleControl
{
    public class RectangleControlTests
    {
        /// <summary>Raises the control's own Paint and MouseDown events, as a window would.</summary>
        private class PressableRectangleControl : RectangleControl
        {
            public void PaintOnce()
            {
                // The bitmap is only a surface to paint on; it matches the control's size and is
                // thrown away afterwards.
                using (Bitmap target = new Bitmap(Width, Height))
                using (Graphics g = Graphics.FromImage(target))
                {
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
            }

            public void Press(int x, int y)
            {
                // A single left-button click at (x, y) with no wheel delta.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        [Fact]
        public void ClickInEachWedgeRaisesRegionClickWithItsIndex()
        {
            using (PressableRectangleControl control = new PressableRectangleControl())
            {
                // With a 150 by 150 control the presses below sit near the middle of each edge:
                // right, bottom, left, top. They are expected to give wedges 1 to 4 in that order.
                control.Size = new Size(150, 150);
                control.PaintOnce();
                List<int> clicked = new List<int>();
                control.RegionClick += (sender, index) => clicked.Add(index);

                control.Press(140, 75);
                control.Press(75, 140);
                control.Press(10, 75);
                control.Press(75, 10);

                Assert.Equal(new[] { 1, 2, 3, 4 }, clicked);
            }
        }

        [Fact]
        public void TheWedgesFollowTheDrawnCircleWhenItIsSmallerThanTheControl()
        {
            using (PressableRectangleControl control = new PressableRectangleControl())
            {
                control.Size = new Size(200, 200);
                // The drawn area, 100 by 100, is smaller than the 200 by 200 control.
                control.RectWidth = 100;
                control.RectHeight = 100;
                control.PaintOnce();
                List<int> clicked = new List<int>();
                control.RegionClick += (sender, index) => clicked.Add(index);

                // (95, 50) is expected to land in wedge 1. (150, 150) is inside the control but
                // beyond the 100-wide drawing, so it raises no event.
                control.Press(95, 50);
                control.Press(150, 150);

                Assert.Equal(new[] { 1 }, clicked);
            }
        }
    }
}
