/*
 * Fill style with a read-only type, a settable System.Drawing color and an IFillSymbol.
 */
using ESRI.ArcGIS.Display;
using System.Drawing;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFillBridge {
        XtFillType FillType { get; }
        Color Color { get; set; }
        IFillSymbol AoFillSymbol { get; }
    }
}
