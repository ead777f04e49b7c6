/*
 * Converts colors and fonts between ArcGIS display objects and System.Drawing, either building new
 * RGB color objects with Windows dithering on or reading existing color and font objects back into
 * Drawing types.
 */
using System;
using System.Drawing;
using ESRI.ArcGIS.Display;
using stdole;

namespace IxdaVan {
    internal static class ColorFontExtensions
    { // extensions
        internal static IRgbColor ToRgbColor(byte a, byte b, byte c) => new RgbColorClass { Red = a, Green = b, Blue = c, UseWindowsDithering = true };
        internal static IRgbColor ToRgbColor(byte a, byte b, byte c, byte d) => new RgbColorClass { Red = a, Green = b, Blue = c, UseWindowsDithering = true, Transparency = d };
        /// <summary>
        /// The alpha byte is copied directly into Transparency.
        /// </summary>
        internal static IRgbColor ToRgbColor(this Color a) => new RgbColorClass { Red = a.R, Green = a.G, Blue = a.B, UseWindowsDithering = true, Transparency = a.A };
        /// <summary>
        /// The RGB value is read as an OLE color, and a null color throws instead of yielding a
        /// default.
        /// </summary>
        internal static Color ToDrawingColor(this IColor a) => a is object ? ColorTranslator.FromOle(a.RGB) : throw new ArgumentNullException(StringLookup.Decrypt("", 59527));
        internal static Font ToDrawingFont(this IFontDisp a, bool b) {
            if (a is null) throw new ArgumentNullException(StringLookup.Decrypt("", 58073));
            var c = FontStyle.Regular;
            // A true flag forces bold even if the source font is not bold.
            if (a.Bold | b) c |= FontStyle.Bold;
            if (a.Italic) c |= FontStyle.Italic;
            if (a.Underline) c |= FontStyle.Underline;
            if (a.Strikethrough) c |= FontStyle.Strikeout;
            // Size is narrowed to float for the Font constructor.
            return new Font(a.Name, (float)a.Size, c);
        }
    }
}
