/*
 * Builds a closed GraphicsPath outlining a rectangle with rounded corners of a given radius, with
 * overloads taking a Rectangle or separate coordinates.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {
    public static class Drawer {

        public static GraphicsPath CreateRoundedRectangles(Rectangle rect, int radius) {
            return CreateRoundedRectangles(rect.X, rect.Y, rect.Width, rect.Height, radius);

        }

        /// <summary>
        /// Draws a quarter arc at each corner and joins them with edge lines, clockwise from the
        /// top-left. For x=0, y=0, width=100, height=50, radius=10, the arcs sit in 20x20 squares
        /// at (0,0), (80,0), (80,30) and (0,30), and the top line runs from (10,0) to (90,0).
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
            var p = new GraphicsPath();

            p.StartFigure();
            //Start Top Left
            p.AddArc(x, y, r2, r2, 180, 90);
            //Top Line
            p.AddLine(xr, y, xwr, y);

            //Top Right
            p.AddArc(xwr2, y, r2, r2, 270, 90);
            //Right Line
            p.AddLine(xw, yr, xw, yhr);

            //Bottom Right
            p.AddArc(xwr2, yhr2, r2, r2, 0, 90);
            //Bottom Line
            p.AddLine(xwr, yh, xr, yh);

            //Bottom Left
            p.AddArc(x, yhr2, r2, r2, 90, 90);
            //Left Line
            p.AddLine(x, yhr, x, yr);

            p.CloseFigure();

            return p;
        }
    }
}
