/*
 * Holds three customizable settings of a tool derived from XtBaseSimpleTool. The attributes give
 * the arrow size 4 and the interval 20, each with a 0.001 minimum, and give the arrow colour as
 * the hex string #FA0000.
 */
namespace SoldeVik.IxdaVan.Tools
{
    [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableTool(SoldeVik.IxdaVan.Tools.Customization.XtCustomizableToolAttribute.Group.Components)]
    internal sealed class XtShowDirectionsTool : XtBaseSimpleTool
    {
        public XtShowDirectionsTool() : base(global::IxdaVan.StringLookup.Decrypt("", 63453))
        {
        }

        #region Properties

        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(4d, Min = 0.001)]
        public double ArrowSymbolSize { get; set; }

        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty(20d, Min = 0.001)]
        public double Interval { get; set; }

        [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableProperty("#FA0000")]
        public System.Drawing.Color ArrowColor { get; set; }

        #endregion
    }
}
