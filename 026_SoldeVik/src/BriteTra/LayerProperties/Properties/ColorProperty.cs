#region Using Directives

using ESRI.ArcGIS.Display;
using System;
using System.Drawing;

#endregion Using Directives

namespace BriteTra.LayerProperties.Properties
{
    public sealed class ColorProperty
    {
        public readonly IColor Color;

        public ColorProperty(IColor color)
        {
            Color = color;
        }

        /// <summary>
        /// Override ToString, so the color is displayed as an HTML color string
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(ColorTranslator.FromWin32(Color.RGB).ToArgb()));
        }
    }
}
