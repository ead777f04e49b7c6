using ESRI.ArcGIS.Display;

using System;
using System.Drawing;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.Core
{


    /// <summary>
    /// Simple interface for managing color factory
    /// </summary>

    public interface IColorFactory
    {

        /// <summary>
        /// Default black RGB color
        /// </summary>
        IColor BlackRGB { get; }
        /// <summary>
        /// Default grey RGB color
        /// </summary>
        IColor GreyRGB { get; }
        /// <summary>
        /// Default white RGB color
        /// </summary>
        IColor WhiteRGB { get; }
        /// <summary>
        /// Default red RGB color
        /// </summary>
        IColor RedRGB { get; }
        /// <summary>
        /// Default green RGB color
        /// </summary>
        IColor GreenRGB { get; }
        /// <summary>
        /// Default Blue color
        /// </summary>
        IColor BlueRGB { get; }

        /// <summary>
        /// No color
        /// </summary>
        IColor NoColor { get; }

        /// <summary>
        /// Convert given color to IRgbColor
        /// </summary>
        IRgbColor ConvertToRGB(IColor color);
        /// <summary>
        /// Create IColor from System.Windows.Media.Color
        /// </summary>
        IColor CreateColor(System.Windows.Media.Color color);
        /// <summary>
        /// Create IColor from System.Drawing.Color
        /// </summary>
        IColor CreateColor(System.Drawing.Color color);
        /// <summary>
        /// Create RGB color with given r, g, b, a
        /// </summary>
        IColor CreateRGBColor(int R, int G, int B, byte A = 255);
        /// <summary>
        /// Create Drawing.Color from IColor
        /// </summary>
        System.Drawing.Color CreateDrawingColor(IColor rgbColor);
        /// <summary>
        /// Create Media.Color from IColor
        /// </summary>
        System.Windows.Media.Color CreateMediaColor(IColor rgbColor);

    }



}
