/*
 * Picture box that paints a 16-pixel checkerboard in two settable colors under any BackColor that
 * is not fully opaque. It then fills the clip area with BackColor unless that color is fully
 * transparent, so alpha shows as a blend over the squares. The color setters trigger a repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
    public class ChessPictureBox : PictureBox
    {
        private Color _whiteRectColor;
        public Color WhiteRectColor
        {
            get
            {
                return _whiteRectColor;
            }
            set
            {
                _whiteRectColor = value;
                Invalidate();
            }
        }

        private Color _blackRectColor;
        public Color BlackRectColor
        {
            get
            {
                return _blackRectColor;
            }
            set
            {
                _blackRectColor = value;
                Invalidate();
            }
        }

        public ChessPictureBox()
        {
            _whiteRectColor = Color.White;
            _blackRectColor = Color.DimGray;
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            Rectangle clipRect = pevent.ClipRectangle;

            if (BackColor.A != 255)
            {
                int width = ClientRectangle.Width;
                int height = ClientRectangle.Height;

                // Tiles cover the whole client area, rounded up; a 40-pixel width, for example,
                // needs 3 columns. Only tiles that cross the clip rectangle are filled.
                using (Brush whiteBrush = new SolidBrush(_whiteRectColor))
                using (Brush blackBrush = new SolidBrush(_blackRectColor))
                    for (int i = 0; i < Math.Ceiling(width / 16.0); ++i)
                        for (int j = 0; j < Math.Ceiling(height / 16.0); ++j)
                        {
                            // Tile (0,0) and every tile whose column plus row is even use the
                            // black color.
                            Brush brush = ((i + j) % 2) == 0 ? blackBrush : whiteBrush;
                            Rectangle rect = new Rectangle(i * 16, j * 16, 16, 16);

                            if (clipRect.IntersectsWith(rect))
                                pevent.Graphics.FillRectangle(brush, rect);
                        }
            }

            // A fully opaque BackColor skips the checkerboard and covers the clip area on its own.
            if (BackColor.A != 0)
            {
                using (Brush brush = new SolidBrush(BackColor))
                    pevent.Graphics.FillRectangle(brush, clipRect);
            }
        }
    }
}
