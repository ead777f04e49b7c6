/*
 * Holds display settings with their customizable defaults and limits: size 10 (at least 0.001),
 * black color, and 3 decimal places (0 to 15).
 */
using System.Drawing;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Tools
{
    public sealed class ViewConfig
    {
        [XtCustomizableProperty(10, Min = 0.001)]
        public double Size { get; set; }

        [XtCustomizableProperty("#000000")]
        public Color Color { get; set; }

        [XtCustomizableProperty(3, Min = 0, Max = 15)]
        public int DecimalPlaces { get; set; }
    }
}
