/*
 * Converts colors between System.Drawing and ArcObjects and defines the core fill and outline
 * types, which keep all symbol state in a bridge object. A fill or outline is either built around
 * an existing bridge, or built from a type value. In the second case a new ArcObjects simple
 * symbol is created and wrapped in the matching IxdaVan bridge. The static factories pick the
 * concrete class from the type the bridge reports. The solid subclasses forward color and
 * thickness straight to the bridge, so changes land on the underlying ArcObjects symbol.
 */
using ESRI.ArcGIS.Display;

namespace SoldeVik.IxdaVan.Core
{
    public static class XtDrawingUtils
    {
        /// <summary>
        /// Alpha comes from the ArcObjects Transparency value and the channels from the packed RGB
        /// integer, combined through Color.FromArgb(alpha, baseColor).
        /// </summary>
        public static System.Drawing.Color IColorToColor(IColor color)
        {
            return System.Drawing.Color.FromArgb(color.Transparency, System.Drawing.Color.FromArgb(color.RGB));
        }

        public static IColor ColorToIColor(System.Drawing.Color color)
        {
            // Builds a fresh RgbColor on each call, so a color with A=128, R=255, G=0 and B=0
            // yields Red 255, Green 0, Blue 0 and Transparency 128.
            RgbColor rgbColor = new RgbColorClass();
            rgbColor.Red = color.R;
            rgbColor.Green = color.G;
            rgbColor.Blue = color.B;
            rgbColor.Transparency = color.A;
            return rgbColor;
        }
    }

    public abstract class XtFill
    {
        protected IXtFillBridge _fillBridge;

        protected XtFill(IXtFillBridge fillBridge)
        {
            _fillBridge = fillBridge as IXtFillBridge;
        }

        protected XtFill(XtFillType fillType)
        {
            IFillSymbol fillSymbol = null;

            switch (fillType)
            {
                case XtFillType.Solid:
                    fillSymbol = new SimpleFillSymbolClass() as IFillSymbol;
                    break;
            }

            _fillBridge = new global::IxdaVan.FillSymbolBridge(fillSymbol);
        }

        /// <summary>
        /// Only a bridge reporting Solid produces an object, and every other fill type returns
        /// null, so callers receive null for unsupported fills.
        /// </summary>
        public static XtFill CreateXtFill(IXtFillBridge fillBridge)
        {
            switch (fillBridge.FillType)
            {
                case XtFillType.Solid:
                    return new XtSolidFill(fillBridge);
            }

            return null;
        }

        public IXtFillBridge Bridge
        {
            get { return _fillBridge; }
        }
    }

    public abstract class XtOutline
    {
        protected IXtOutlineBridge _outlineBridge;

        protected XtOutline(IXtOutlineBridge outlineBridge)
        {
            _outlineBridge = outlineBridge as IXtOutlineBridge;
        }

        protected XtOutline(XtOutlineType outlineType)
        {
            ILineSymbol lineSymbol = null;

            switch (outlineType)
            {
                case XtOutlineType.Solid:
                    lineSymbol = new SimpleLineSymbolClass() as ILineSymbol;
                    break;
            }

            _outlineBridge = new global::IxdaVan.LineSymbolBridge(lineSymbol);
        }

        /// <summary>
        /// Uses the same dispatch as CreateXtFill: Solid gives an XtSolidOutline and any other type
        /// returns null.
        /// </summary>
        public static XtOutline CreateXtOutline(IXtOutlineBridge outlineBridge)
        {
            switch (outlineBridge.OutlineType)
            {
                case XtOutlineType.Solid:
                    return new XtSolidOutline(outlineBridge);
            }

            return null;
        }

        public IXtOutlineBridge Bridge
        {
            get { return _outlineBridge; }
        }
    }

    public sealed class XtSolidFill : XtFill
    {
        /// <summary>
        /// Creates a new ArcObjects simple fill symbol instead of wrapping an existing one.
        /// </summary>
        public XtSolidFill()
            : base(XtFillType.Solid)
        {
        }

        public XtSolidFill(IXtFillBridge bridge)
            : base(bridge)
        {
        }

        public System.Drawing.Color Color
        {
            get { return _fillBridge.Color; }
            set { _fillBridge.Color = value; }
        }
    }

    public sealed class XtSolidOutline : XtOutline
    {
        public XtSolidOutline()
            : base(XtOutlineType.Solid)
        {
        }

        public XtSolidOutline(IXtOutlineBridge bridge)
            : base(bridge)
        {
        }

        public System.Drawing.Color Color
        {
            get { return _outlineBridge.Color; }
            set { _outlineBridge.Color = value; }
        }

        public double Thickness
        {
            get { return _outlineBridge.Thickness; }
            set { _outlineBridge.Thickness = value; }
        }
    }
}
