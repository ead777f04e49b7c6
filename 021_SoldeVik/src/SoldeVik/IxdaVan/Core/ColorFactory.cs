using System;
using System.Diagnostics;

using ESRI.ArcGIS.Display;

using IColor = ESRI.ArcGIS.Display.IColor;
using Color = System.Windows.Media.Color;
using DrawingColor = System.Drawing.Color;

namespace SoldeVik.IxdaVan.Core {

    /// <summary>
    /// This class is a singleton. Use Instance to get a reference to this object.
    /// </summary>
    public class ColorFactory : IColorFactory {
        /// <summary>
        /// Singleton Factory
        /// </summary>
        private static readonly IColorFactory _instance = new ColorFactory();

        /// <summary>
        /// Privater Konstruktor
        /// </summary>
        private ColorFactory() {
        }

        public static IColorFactory Instance { get { return _instance; } }

        public IColor BlackRGB {
            get {
                return CreateRGBColor(0, 0, 0);
            }
        }

        public IColor GreyRGB {
            get {
                return CreateRGBColor(128, 128, 128);
            }
        }

        public IColor WhiteRGB {
            get {
                return CreateRGBColor(255, 255, 255);
            }
        }

        public IColor RedRGB {
            get {
                return CreateRGBColor(255, 0, 0);
            }
        }

        public IColor GreenRGB {
            get {
                return CreateRGBColor(0, 255, 0);
            }
        }

        public IColor BlueRGB {
            get {
                return CreateRGBColor(0, 0, 255);
            }
        }

        public IColor NoColor {
            get {
                return CreateRGBColor(255, 255, 255, 0);
            }
        }

        /// <summary>
        /// Converts a color into a RGB color-
        /// </summary>
        /// <param name="color">Color to convert.</param>
        /// <returns>Converted RGB Color.</returns>
        public IRgbColor ConvertToRGB(IColor color) {
            if(color is IRgbColor)
                return ((IRgbColor)color);
            else
                return new RgbColorClass() {
                    RGB = color.RGB,
                    Transparency = color.Transparency,
                    UseWindowsDithering = color.UseWindowsDithering,
                    NullColor = color.NullColor
                };
        }

        /// <summary>
        /// Convert System.Windows.Media.Color into ESRI Color
        /// </summary>
        /// <param name="color">Color to convert.</param>
        /// <returns>RGB Esri IColor.</returns>
        public IColor CreateColor(Color color) {
            Debug.Assert(color.ScA >= 0 && color.ScA <= 1);
            return CreateRGBColor(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// Convert a System.Drawing.Color into ESRI Color
        /// </summary>
        /// <param name="color">Color to convert.</param>
        /// <returns>RGB Esri IColor.</returns>
        public IColor CreateColor(DrawingColor color) {
            return CreateRGBColor(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// Convert System Binary Values into ESRI Color
        /// </summary>
        /// <param name="R">Red.</param>
        /// <param name="G">Green.</param>
        /// <param name="B">Blue.</param>
        /// <param name="A">Alpha (0-255).</param>
        /// <returns>RGB Esri IColor.</returns>
        public IColor CreateRGBColor(int R, int G, int B, byte A = 255) {
            return new RgbColorClass { Red = R, Green = G, Blue = B, Transparency = A };
        }

        /// <summary>
        /// Converts an ArcObjects color into System.Drawing.Color
        /// </summary>
        /// <param name="color">Color to Convert.</param>
        /// <returns>Converted System.Drawing.Color.</returns>
        public DrawingColor CreateDrawingColor(IColor color) {
            IRgbColor c = ConvertToRGB(color);
            return DrawingColor.FromArgb(c.Transparency, c.Red, c.Green, c.Blue);
        }

        /// <summary>
        /// Converts an ArcObjects color into System.Windows.Media.Color
        /// </summary>
        /// <param name="color">Color to convert.</param>
        /// <returns>Converted System.Windows.Media.Color</returns>
        public Color CreateMediaColor(IColor color) {
            IRgbColor c = ConvertToRGB(color);
            return Color.FromArgb(c.Transparency, Convert.ToByte(c.Red), Convert.ToByte(c.Green), Convert.ToByte(c.Blue));
        }
    }
}
