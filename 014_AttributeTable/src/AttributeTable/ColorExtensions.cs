/*
 * Conversion helpers between ArcObjects display colors, System.Drawing colors and stdole fonts.
 * The two factory methods build an RgbColorClass from byte channels. The extension methods
 * translate an existing color or font from one library's type into the other's.
 */
using ESRI.ArcGIS.Display;
using stdole;

namespace AttributeTable
{
    internal static class ColorExtensions
    {
        #region Methods

        internal static IRgbColor CreateRgbColor(byte red, byte green, byte blue)
        {
            IRgbColor color = new RgbColorClass();
            color.Red = red;
            color.Green = green;
            color.Blue = blue;
            // Every IRgbColor built in this class has Windows dithering turned on.
            color.UseWindowsDithering = true;
            return color;
        }

        internal static IRgbColor CreateRgbColorWithTransparency(byte red, byte green, byte blue, byte transparency)
        {
            IRgbColor color = new RgbColorClass();
            color.Red = red;
            color.Green = green;
            color.Blue = blue;
            color.Transparency = transparency;
            color.UseWindowsDithering = true;
            return color;
        }

        internal static IRgbColor ToRgbColor(this System.Drawing.Color color)
        {
            IRgbColor argbColor = new RgbColorClass();
            argbColor.Red = color.R;
            argbColor.Green = color.G;
            argbColor.Blue = color.B;
            // The System.Drawing alpha byte goes straight into Transparency, so alpha 255 gives
            // Transparency 255.
            argbColor.Transparency = color.A;
            argbColor.UseWindowsDithering = true;
            return argbColor;
        }

        internal static System.Drawing.Color ToSystemColor(this IColor color)
        {
            // Only the packed RGB value is read, so any transparency on the IColor is not carried
            // into the returned Color.
            System.Int32 ole = color.RGB;
            return System.Drawing.ColorTranslator.FromOle(ole);
        }

        internal static System.Drawing.Font ToFont(this IFontDisp fontDisp, bool bold)
        {
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;

            // The bold argument can add bold to a font that lacks it, but it never removes bold
            // from a font that has it.
            if (fontDisp.Bold || bold)
                style |= System.Drawing.FontStyle.Bold;

            if (fontDisp.Italic)
                style |= System.Drawing.FontStyle.Italic;

            if (fontDisp.Underline)
                style |= System.Drawing.FontStyle.Underline;

            if (fontDisp.Strikethrough)
                style |= System.Drawing.FontStyle.Strikeout;

            // IFontDisp.Size is cast to float and passed with the Font constructor's default unit.
            return new System.Drawing.Font(fontDisp.Name, (float)fontDisp.Size, style);
        }

        #endregion
    }
}
