/*
 * Converts colors between KML color values and ArcGIS colors, and to System.Drawing colors,
 * mapping the 0–255 alpha channel to and from a 0–100 percentage.
 */
using ESRI.ArcGIS.Display;

namespace IxdaVan
{
internal class ColorConverter2
{
    internal static IColor ToEsriColor(ColorStyle.KmlColor color, bool replaceWhite = false, bool replaceBlack = false)
    {
        IRgbColor returnColor = new RgbColorClass();
        // The single-pass loop lets either replacement break out before the channels are copied
        // unchanged.
        do
        {
            if (replaceWhite && (color.Red == 255 && color.Green == 255 && color.Blue == 255))
            {
                returnColor.Red = returnColor.Green = returnColor.Blue = 178;
                break;
            }
            if (replaceBlack && (color.Red == 0 && color.Green == 0 && color.Blue == 0))
            {
                returnColor.Red = returnColor.Green = returnColor.Blue = 255;
                break;
            }

            returnColor.Red = color.Red;
            returnColor.Green = color.Green;
            returnColor.Blue = color.Blue;
        } while (false);
        // Alpha 0 marks the result as a null color, but the raw alpha byte is still stored as its
        // transparency.
        if (color.Alpha == 0)
            returnColor.NullColor = true;
        returnColor.Transparency = color.Alpha;
        return returnColor;
    }

    internal static ColorStyle.KmlColor FromEsriColor(IColor color, byte transparency)
    {
        byte localTransparency = (byte)(100 - transparency);
        // For example, transparency 30 gives 70, so alpha is 255 * 70 / 100 = 178; RGB holds red
        // in its low byte, then green, then blue.
        return new ColorStyle.KmlColor
        {
            Alpha = (byte)((color.NullColor ? 0 : 255 * localTransparency / 100)),
            Red = (byte)(color.RGB & 255),
            Green = (byte)(color.RGB >> 8),
            Blue = (byte)(color.RGB >> 16)
        };
    }

    internal static System.Drawing.Color ToDrawingColor(ColorStyle.KmlColor color)
    {
        return System.Drawing.Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
    }

    internal static byte GetTransparency(ColorStyle.KmlColor color)
    {
        // Alpha 255 gives 100 and returns 0, while alpha 0 returns 100.
        byte transparency = (byte)(color.Alpha * 100 / 255);
        return (byte)(100 - transparency);
    }
}
}
