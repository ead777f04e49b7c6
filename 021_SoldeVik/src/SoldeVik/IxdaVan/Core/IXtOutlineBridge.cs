/*
 * Outline style: a type, a settable color and thickness, and an ILineSymbol.
 */
using ESRI.ArcGIS.Display;
using System.Drawing;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtOutlineBridge {
        XtOutlineType OutlineType { get; }
        Color Color { get; set; }
        double Thickness { get; set; }
        ILineSymbol AoLineSymbol { get; }
    }
}
