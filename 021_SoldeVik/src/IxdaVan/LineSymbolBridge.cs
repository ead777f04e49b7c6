/*
 * Adapts an ArcObjects line symbol to the IXtOutlineBridge interface used by the core outline
 * classes. As with fill symbols, only an ISimpleLineSymbol counts as solid and exposes its color.
 * Other symbols report Unknown and Color.Empty and ignore color writes.
 */
using System.Runtime.CompilerServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;

using System.Drawing;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    internal sealed class LineSymbolBridge : IXtOutlineBridge
    {
        private ILineSymbol _lineSymbol;

        public LineSymbolBridge(ILineSymbol lineSymbol)
        {
            _lineSymbol = lineSymbol;
        }

        #region IXtOutlineBridge Members

        public XtOutlineType OutlineType
        {
            get { return (_lineSymbol is ISimpleLineSymbol) ? XtOutlineType.Solid : XtOutlineType.Unknown; }
        }

        public Color Color
        {
            get
            {
                return _lineSymbol is ISimpleLineSymbol ?
                    XtDrawingUtils.IColorToColor(_lineSymbol.Color) : Color.Empty;
            }
            set
            {
                if (_lineSymbol is ISimpleLineSymbol)
                {
                    _lineSymbol.Color = XtDrawingUtils.ColorToIColor(value);
                }
            }
        }

        public ILineSymbol AoLineSymbol
        {
            get { return _lineSymbol; }
        }

        /// <summary>
        /// Unlike Color, the width is read and written with no simple-symbol check, so thickness
        /// works on any ILineSymbol passed in.
        /// </summary>
        public double Thickness
        {
            get { return _lineSymbol.Width; }
            set { _lineSymbol.Width = value;  }
        }

        #endregion
    }
}
