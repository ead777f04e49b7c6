/*
 * Converts the report template's string colors, pens, brushes, font flags and alignments into
 * System.Drawing objects. ToPen and ToBrush both go through ToColor, so color text that cannot be
 * read becomes black instead of failing. The returned Pen and Brush are new GDI+ objects that the
 * caller must dispose.
 */
#region Using Statements

#region

using System;
using System.Drawing;
using Alignment = SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment;
using FontStyle = System.Drawing.FontStyle;
using StringAlignment = System.Drawing.StringAlignment;
using Template = SoldeVik.IxdaVan.Tools.FeatureReport.Template;

#endregion

#endregion

namespace IxdaVan
{
    internal static class DrawingExtensions
    {
        public static Color ToColor(this string value)
        {
            try
            {
                // Text with the decrypted prefix goes to ColorTranslator.FromHtml; a null value
                // throws here, and the catch turns that into black.
                if (value.StartsWith(StringLookup.Decrypt("\uE198", 57634)))
                    return ColorTranslator.FromHtml(value);

                // Otherwise the text is one integer packing red, green and blue: 16711680
                // (0xFF0000) gives r 255, g 0, b 0, since each byte cast keeps only the low eight
                // bits of its shift.
                if (int.TryParse(value, out var number))
                {
                    var r = (byte)(number >> 16);
                    var g = (byte)(number >> 8);
                    var b = (byte)number;

                    return Color.FromArgb(r, g, b);
                }
            }
            catch
            {
            }

            return Color.Black;
        }

        public static Pen ToPen(this Template.Pen pen, double resulution)
        {
            var color = pen.Color.ToColor();
            // Pen width is in report units, so multiplying by the pixels-per-unit factor gives
            // pixels: 0.5 at factor 4 is a 2-pixel pen.
            var width = pen.Width * resulution;
            return new Pen(color, (float)width);
        }

        public static Brush ToBrush(this Template.Brush brush)
        {
            var color = brush.Color.ToColor();
            var solidBrush = new SolidBrush(color);
            return solidBrush;
        }

        public static FontStyle ToFontStyle(this Template.Font font)
        {
            var fontStyle = FontStyle.Regular;
            if (font.Bold)
                fontStyle |= FontStyle.Bold;

            if (font.Italic)
                fontStyle |= FontStyle.Italic;

            if (font.Underline)
                fontStyle |= FontStyle.Underline;

            if (font.Strike)
                fontStyle |= FontStyle.Strikeout;

            return fontStyle;
        }

        public static StringAlignment ToStringAlignment(this Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Right:
                    return StringAlignment.Far;
                case Alignment.Center:
                    return StringAlignment.Center;
                // Left and any other value anchor text at the near edge.
                default:
                    return StringAlignment.Near;
            }
        }
    }
}
