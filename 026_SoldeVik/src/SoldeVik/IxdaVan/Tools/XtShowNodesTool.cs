/*
 * Holds two marker symbol groups for a tool derived from XtBaseSimpleTool. Each group is a nested
 * config with a marker style, a size and a colour, all marked customizable.
 */
using ESRI.ArcGIS.Display;

namespace SoldeVik.IxdaVan.Tools
{
    [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableTool(SoldeVik.IxdaVan.Tools.Customization.XtCustomizableToolAttribute.Group.Components)]
    internal sealed class XtShowNodesTool : XtBaseSimpleTool
    {
        public XtShowNodesTool() : base(global::IxdaVan.StringLookup.Decrypt("", 61109))
        {
        }

        #region Properties

        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty]
        public SimpleMarkerSymbolConfig SimpleMarkerSymbol { get; set; }

        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty]
        public SpecialMarkerSymbolConfig SpecialMarkerSymbol { get; set; }

        /// <summary>
        /// The simple group is given a circle style, size 4 with a 0.001 minimum, and colour
        /// #009696.
        /// </summary>
        public sealed class SimpleMarkerSymbolConfig
        {
            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(esriSimpleMarkerStyle.esriSMSCircle)]
            public esriSimpleMarkerStyle Style { get; set; }

            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(4d, Min = 0.001)]
            public double Size { get; set; }

            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty("#009696")]
            public System.Drawing.Color Color { get; set; }
        }

        /// <summary>
        /// The special group also uses a circle with a 0.001 size minimum, but it is given a larger
        /// size, 5, and colour #C80000.
        /// </summary>
        public sealed class SpecialMarkerSymbolConfig
        {
            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(esriSimpleMarkerStyle.esriSMSCircle)]
            public esriSimpleMarkerStyle Style { get; set; }

            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(5d, Min = 0.001)]
            public double Size { get; set; }

            [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty("#C80000")]
            public System.Drawing.Color Color { get; set; }
        }

        #endregion
    }
}
