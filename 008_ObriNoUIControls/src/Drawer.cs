/*
 * Builds closed GraphicsPath outlines of rectangles with rounded corners. Each corner is a quarter
 * arc inside a square of side 2 × radius, and straight edges join the arcs. The path runs
 * clockwise from the top-left corner.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ObriNo.UI.Controls {
    public static class Drawer {
        public static GraphicsPath CreateRoundedRectangles(Rectangle rect, int radius) {
            return CreateRoundedRectangles(rect.X, rect.Y, rect.Width, rect.Height, radius);
        }

        /// <summary>
        /// Example: x=0, y=0, width=100, height=50, radius=10 gives r2=20. The top-left arc sits in
        /// (0,0,20,20), the top edge runs from 10 to 90, the top-right arc sits at x=80, and the
        /// bottom arcs sit at y=30.
        /// </summary>
        public static GraphicsPath CreateRoundedRectangles(int x, int y, int width, int height, int radius) {
            int xw = x + width;
            int yh = y + height;
            int xwr = xw - radius;
            int yhr = yh - radius;
            int xr = x + radius;
            int yr = y + radius;
            int r2 = radius * 2;
            int xwr2 = xw - r2;
            int yhr2 = yh - r2;
            GraphicsPath p = new GraphicsPath();
            // Arcs sweep 90 degrees starting at 180, 270, 0 and 90, so each one ends where the
            // next straight edge begins.
            p.StartFigure();
            p.AddArc(x, y, r2, r2, 180, 90);
            p.AddLine(xr, y, xwr, y);
            p.AddArc(xwr2, y, r2, r2, 270, 90);
            p.AddLine(xw, yr, xw, yhr);
            p.AddArc(xwr2, yhr2, r2, r2, 0, 90);
            p.AddLine(xwr, yh, xr, yh);
            p.AddArc(x, yhr2, r2, r2, 90, 90);
            p.AddLine(x, yhr, x, yr);
            p.CloseFigure();
            return p;
        }
    }
}
