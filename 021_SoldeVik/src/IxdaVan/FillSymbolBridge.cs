/*
 * Adapts an ArcObjects fill symbol to the IXtFillBridge interface, so core fill classes can read
 * and change it without touching ArcObjects directly. A symbol counts as solid only if it is an
 * ISimpleFillSymbol. For any other symbol the type reads Unknown, the color reads Color.Empty and
 * color writes are ignored.
 */
using System.Runtime.CompilerServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;

using System.Drawing;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    internal sealed class FillSymbolBridge : IXtFillBridge
    {
        private IFillSymbol _fillSymbol;

        public FillSymbolBridge(IFillSymbol fillSymbol)
        {
            _fillSymbol = fillSymbol;
        }

        #region IXtFillBridge Members

        public XtFillType FillType
        {
            get { return (_fillSymbol is ISimpleFillSymbol) ? XtFillType.Solid : XtFillType.Unknown; }
        }

        public Color Color
        {
            get
            {
                return (_fillSymbol is ISimpleFillSymbol) ?
                    XtDrawingUtils.IColorToColor(_fillSymbol.Color) : Color.Empty;
            }
            set
            {
                if (_fillSymbol is ISimpleFillSymbol)
                {
                    _fillSymbol.Color = XtDrawingUtils.ColorToIColor(value);
                }
            }
        }

        public IFillSymbol AoFillSymbol
        {
            get { return _fillSymbol; }
        }

        #endregion
    }
}
