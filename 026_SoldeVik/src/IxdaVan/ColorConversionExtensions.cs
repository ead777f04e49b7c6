/*
 * Converts CIM color objects into ArcObjects colors and, through a color factory, into
 * System.Drawing colors. The runtime type picks a builder for each color model. LAB is converted
 * to XYZ and XYZ to sRGB before an RGB color is built, and every builder maps the 0–100 alpha to a
 * 0–255 transparency byte.
 */
using System;
using System.Linq;
using System.Windows.Media;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

namespace IxdaVan
{
    static class ColorConversionExtensions
    {
        #region Color Conversion
        /// <summary>
        /// Converts a CIMColor object to a System.Drawing.Color object.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        internal static System.Drawing.Color ToDrawingColor(this CIMColor color)
        {
            // Color types without a builder give null here, so the result falls back to red
            // instead of failing.
            IColor gisColor = ToEsriColor(color);
            if (gisColor != null)
                return SoldeVik.IxdaVan.Core.ColorFactory.Instance.CreateDrawingColor(gisColor);

            else
                return System.Drawing.Color.Red;
        }
        internal static IColor ToEsriColor(this CIMColor color)
        {
            IColor c = null;

            // A null color, or any type not listed, falls through every test and leaves c null.
            if (color is CIMRGBColor)
                c = ((CIMRGBColor)color).GetIColor();

            else if (color is CIMCMYKColor)
                c = ((CIMCMYKColor)color).GetIColor();

            else if (color is CIMHSVColor)
                c = ((CIMHSVColor)color).GetIColor();

            else if (color is CIMHSLColor)
                c = ((CIMHSLColor)color).GetIColor();

            else if (color is CIMGrayColor)
                c = ((CIMGrayColor)color).GetIColor();

            else if (color is CIMLABColor)
                c = ((CIMLABColor)color).GetIColor();

            else if (color is CIMXYZColor)
                c = ((CIMXYZColor)color).GetIColor();

            return c;
        }

        private static ICmykColor GetIColor(this CIMCMYKColor color)
        {
            // Alpha * 2.55 maps 0 to 0 and 100 to about 255. Convert.ToByte rounds the result and
            // throws OverflowException outside 0–255, for example when alpha is above 100.
            return new CmykColorClass()
            {
                Cyan = Convert.ToInt32(color.C),
                Magenta = Convert.ToInt32(color.M),
                Yellow = Convert.ToInt32(color.Y),
                Black = Convert.ToInt32(color.K),
                Transparency = Convert.ToByte(color.Alpha * 2.55)
            };
        }
        private static IGrayColor GetIColor(this CIMGrayColor color)
        {
            return new GrayColorClass()
            {
                Level = Convert.ToInt32(color.Level),
                Transparency = Convert.ToByte(color.Alpha * 2.55)
            };
        }
        private static IHlsColor GetIColor(this CIMHSLColor color)
        {
            return new HlsColorClass()
            {
                Hue = Convert.ToInt32(color.H),
                Saturation = Convert.ToInt32(color.S),
                Lightness = Convert.ToInt32(color.L),
                Transparency = Convert.ToByte(color.Alpha * 2.55)
            };
        }
        private static IHsvColor GetIColor(this CIMHSVColor color)
        {
            return new HsvColorClass()
            {
                Hue = Convert.ToInt32(color.H),
                Saturation = Convert.ToInt32(color.S),
                Value = Convert.ToInt32(color.V),
                Transparency = Convert.ToByte(color.Alpha * 2.55)
            };
        }

        private static IRgbColor GetIColor(this CIMLABColor color)
        {
            // L, a and b become CIE XYZ and then sRGB channels on a 0–255 scale, which are
            // converted to int below.
            RgbTriple c = LAB(color.L, color.A, color.B);

            return new RgbColorClass()
            {
                Red = Convert.ToInt32(c.Red),
                Green = Convert.ToInt32(c.Green),
                Blue = Convert.ToInt32(c.Blue),
                Transparency = Convert.ToByte(color.Alpha * 2.55)
            };
        }

        private static IRgbColor GetIColor(this CIMRGBColor color)
        {
            return new RgbColorClass() { Red = Convert.ToInt32(color.R), Green = Convert.ToInt32(color.G), Blue = Convert.ToInt32(color.B), Transparency = Convert.ToByte(color.Alpha * 2.55) };
        }

        private static IRgbColor GetIColor(this CIMXYZColor color)
        {
            RgbTriple c = XYZ(color.X, color.Y, color.Z);

            return new RgbColorClass()
            {
                Red = Convert.ToInt32(c.Red),
                Green = Convert.ToInt32(c.Green),
                Blue = Convert.ToInt32(c.Blue),
                Transparency = Convert.ToByte(color.Alpha * 2.55)
            };
        }

        /// <summary>
        /// Takes XYZ on a 0–100 scale, where Y of 100 is white, applies the linear sRGB matrix,
        /// then gamma encodes and scales to 0–255. For the D65 white 95.047, 100, 108.883, each row
        /// comes to about 1, so all three channels come out near 255.
        /// </summary>
        private static RgbTriple XYZ(double x, double y, double z)
        {
            // these coefficients have been scaled from:
            //     http://en.wikipedia.org/wiki/SRGB
            x /= 100;
            y /= 100;
            z /= 100;

            double r = x * 3.2406 + y * -1.5372 + z * -0.4986;
            double g = x * -0.9689 + y * 1.8758 + z * 0.0415;
            double b = x * 0.0557 + y * -0.204 + z * 1.057;

            // Values at or below 0.0031308, including negatives, use the linear 12.92 segment, so
            // Math.Pow never sees a negative base.
            r = r > 0.0031308 ? 1.055 * Math.Pow(r, 1 / 2.4) - 0.055 : 12.92 * r;
            g = g > 0.0031308 ? 1.055 * Math.Pow(g, 1 / 2.4) - 0.055 : 12.92 * g;
            b = b > 0.0031308 ? 1.055 * Math.Pow(b, 1 / 2.4) - 0.055 : 12.92 * b;

            // Negative channels from out-of-gamut input are raised to 0 here.
            return new RgbTriple
            {
                Red = Math.Max(r * 255, 0),
                Green = Math.Max(g * 255, 0),
                Blue = Math.Max(b * 255, 0)
            };
        }

        /// <summary>
        /// Carries unrounded channel values between the conversion helpers and the RGB builders.
        /// </summary>
        private class RgbTriple
        {
            internal double Red { get; set; }
            internal double Green { get; set; }
            internal double Blue { get; set; }
        }

        /// <summary>
        /// Inverts CIELAB against the D65 reference white. For L 100, a 0, b 0, the three
        /// intermediate values are 1 and their cubes are 1, so the white point itself is passed on
        /// to XYZ.
        /// </summary>
        private static RgbTriple LAB(double l, double a, double b)
        {
            // using instructions from the following two sites 
            // http://www.brucelindbloom.com/Eqn_Lab_to_XYZ.html
            // http://www.easyrgb.com/index.php?X=MATH&H=08

            double D65X = 95.047, D65Y = 100;
            double D65Z = 108.883;
            double y = (l + 16) / 116;
            double x = a / 500 + y;
            double z = y - b / 200;
            double xCube = Math.Pow(x, 3);
            double yCube = Math.Pow(y, 3);
            double zCube = Math.Pow(z, 3);
            // Above 0.008856 the cube is used; below it the linear segment applies. For a dark
            // color such as L 0, y starts at 16/116, its cube is under the threshold, and the
            // result is 0.
            x = xCube > 0.008856 ? xCube : (x - 16d / 116) / 7.787;
            y = yCube > 0.008856 ? yCube : (y - 16d / 116) / 7.787;
            z = zCube > 0.008856 ? zCube : (z - 16d / 116) / 7.787;

            x *= D65X;
            y *= D65Y;
            z *= D65Z;

            return XYZ(x, y, z);
        }

        #endregion

    }
}
