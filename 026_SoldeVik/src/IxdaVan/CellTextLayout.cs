using System.Drawing;
using System.Windows.Forms;

namespace IxdaVan
{
    /// <summary>
    /// Text layout of a grid cell: the text flags its style asks for and the bounds its text takes.
    /// </summary>
    internal static class CellTextLayout
    {
        internal static TextFormatFlags GetTextFormatFlags(bool rightToLeft, DataGridViewContentAlignment alignment, DataGridViewTriState wrapMode)
        {
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping;
            if (wrapMode == DataGridViewTriState.True)
                flags |= TextFormatFlags.WordBreak;
            else
                flags |= TextFormatFlags.SingleLine;
            if (rightToLeft)
                flags |= TextFormatFlags.RightToLeft;

            switch (alignment)
            {
                case DataGridViewContentAlignment.TopCenter: flags |= TextFormatFlags.HorizontalCenter; break;
                case DataGridViewContentAlignment.TopRight: flags |= TextFormatFlags.Right; break;
                case DataGridViewContentAlignment.MiddleLeft: flags |= TextFormatFlags.VerticalCenter; break;
                case DataGridViewContentAlignment.MiddleCenter: flags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter; break;
                case DataGridViewContentAlignment.MiddleRight: flags |= TextFormatFlags.Right | TextFormatFlags.VerticalCenter; break;
                case DataGridViewContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom; break;
                case DataGridViewContentAlignment.BottomCenter: flags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.Bottom; break;
                case DataGridViewContentAlignment.BottomRight: flags |= TextFormatFlags.Right | TextFormatFlags.Bottom; break;
            }
            return flags;
        }

        /// <summary>
        /// The measured text placed in the cell's bounds as the flags align it.
        /// </summary>
        internal static Rectangle GetTextBounds(Rectangle cellBounds, string text, TextFormatFlags flags, DataGridViewCellStyle cellStyle)
        {
            Size size = TextRenderer.MeasureText(text, cellStyle.Font, cellBounds.Size, flags);
            size = new Size(System.Math.Min(size.Width, cellBounds.Width), System.Math.Min(size.Height, cellBounds.Height));
            int x = cellBounds.X, y = cellBounds.Y;
            if ((flags & TextFormatFlags.HorizontalCenter) != 0) x += (cellBounds.Width - size.Width) / 2;
            else if ((flags & TextFormatFlags.Right) != 0) x += cellBounds.Width - size.Width;
            if ((flags & TextFormatFlags.VerticalCenter) != 0) y += (cellBounds.Height - size.Height) / 2;
            else if ((flags & TextFormatFlags.Bottom) != 0) y += cellBounds.Height - size.Height;
            return new Rectangle(new Point(x, y), size);
        }
    }
}
