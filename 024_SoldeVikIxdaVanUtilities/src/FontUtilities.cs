/*
 * Builds OLE StdFont objects, exposed as IFontDisp, from a family name, a point size and a style
 * given either as text or as FontStyle flags.
 */
using System;
using System.Drawing;
using stdole;

namespace SoldeVik.IxdaVan.Utilities
{
    public static class FontUtilities
    {
        public static IFontDisp CreateFont(string name, string style, double size)
        {
            var fontDisp = new StdFontClass
            {
                Name = name,
                Size = Convert.ToDecimal(size)
            };

            // Style text is matched case-insensitively by substring, so "Bold Italic" sets both;
            // other words are ignored, and a blank style leaves the defaults.
            if (!string.IsNullOrWhiteSpace(style))
            {
                style = style.ToLower();
                fontDisp.Bold = style.Contains("bold");
                fontDisp.Italic = style.Contains("italic");
            }

            return fontDisp;
        }

        /// <summary>
        /// Maps each FontStyle flag directly, including strikeout and underline, which the text
        /// overload never sets.
        /// </summary>
        public static IFontDisp CreateFont(string name, FontStyle style, double size)
        {
            return new StdFontClass
            {
                Name = name,
                Size = Convert.ToDecimal(size),
                Bold = style.HasFlag(FontStyle.Bold),
                Italic = style.HasFlag(FontStyle.Italic),
                Strikethrough = style.HasFlag(FontStyle.Strikeout),
                Underline = style.HasFlag(FontStyle.Underline)
            };
        }

    }
}
