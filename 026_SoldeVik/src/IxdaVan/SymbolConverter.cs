/*
 * Converts in both directions between style objects (LineStyle, PolyStyle, IconStyle, LabelStyle)
 * and ArcObjects display symbols, through static, stateless methods. The Create methods build a
 * symbol from a style and wrap it in a SymbolHolder; where a style has no color, they parse an
 * empty hex string into a new KmlColor. The To methods read a symbol back into a style, applying
 * an opacity that the caller passes in. Multilayer line symbols are reduced to one layer by
 * FindOutlineLayer, which tests each layer with IsVisibleLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using System.Drawing.Imaging;

namespace IxdaVan
{
    class SymbolConverter
    {
        /// <summary>
        /// Gives every Create method one return type; the wrapped symbol can be null, as when an
        /// icon style has no Icon.
        /// </summary>
        internal class SymbolHolder
        {
            #region Fields
            private readonly ESRI.ArcGIS.Display.ISymbol symbol;
            #endregion Fields

            #region Properties
            internal ESRI.ArcGIS.Display.ISymbol Symbol { get { return symbol; } }
            #endregion Properties

            #region Constructors
            internal SymbolHolder(ESRI.ArcGIS.Display.ISymbol symbol)
                : base()
            {
                this.symbol = symbol;
            }
            #endregion Constructors
        }

        #region Methods Public
        #region Linear
        internal static SymbolHolder CreateLineSymbol(LineStyle lineStyle)
        {
            if (lineStyle == null) throw new System.ArgumentException("RQ_NON_NULL_FE∟ST_LINE_SYMBOL_FI∟CONVERTER");

            var lSymbol = new SimpleLineSymbolClass();

            ColorStyle.KmlColor color;
            if (lineStyle.Color == null) { color = new ColorStyle.KmlColor(); color.ParseHex(string.Empty); } else { color = lineStyle.Color; }
            var aColor = ColorConverter2.ToEsriColor(color, true, false);

            lSymbol.Color = aColor;
            // An unset width counts as 1 before it is scaled to map units.
            lSymbol.Width = EsriConverter.ScaleToMapUnits(lineStyle.Width.GetValueOrDefault(1f));
            return new SymbolHolder(lSymbol);
        }

        internal static LineStyle ToLineInfo(ILineSymbol lineSymbol, Byte opacity)
        {
            // The while loop runs at most once because of the break, so it acts as an if. A
            // multilayer symbol is replaced by its chosen layer, or stays as itself when it has no
            // layers. The visible flag is ignored here.
            var lMultilayereLineSymbol = lineSymbol as IMultiLayerLineSymbol;
            {
                var lMultilayer = lMultilayereLineSymbol;
                while (lMultilayer != null)
                {
                    bool visible;
                    ILineSymbol replacement = FindOutlineLayer(lMultilayer, out visible);
                    if (replacement == null) replacement = (ILineSymbol)lMultilayer;
                    lineSymbol = replacement;
                    break;
                }
            }
            return new LineStyle()
            {
                Color = ColorConverter2.FromEsriColor(lineSymbol.Color, opacity),
                Width = (float)EsriConverter.ToRoundedDisplayLength(lineSymbol.Width)
            };
        }
        #endregion Linear

        #region Polygonal
        internal static SymbolHolder CreateFillSymbol(PolyStyle polyStyle, LineStyle lineStyle)
        {
            var lSimpleFillSymbol = new ESRI.ArcGIS.Display.SimpleFillSymbolClass();

            // With no polyStyle, the fill keeps the default color of a new SimpleFillSymbolClass.
            if (polyStyle != null)
            {
                ColorStyle.KmlColor color;
                if (polyStyle.Color == null) { color = new ColorStyle.KmlColor(); color.ParseHex(string.Empty); } else { color = polyStyle.Color; }
                var aColor = ColorConverter2.ToEsriColor(color, true, false);
                // Only an explicit false hides the fill; a null Fill leaves the color drawn.
                if (polyStyle.Fill == false) aColor.NullColor = true;
                lSimpleFillSymbol.Color = aColor;
            }

            // Without a lineStyle, a new default simple line becomes the outline.
            var lOutline = lineStyle == null ? new SimpleLineSymbolClass() : CreateLineSymbol(lineStyle).Symbol as ILineSymbol;

            // The outline is hidden only when polyStyle exists and Outline is explicitly false.
            // For example, Outline = false gives !(false || false || false), which is true, so the
            // color is nulled. Outline = null leaves the outline as built.
            if (!(polyStyle == null || polyStyle.Outline == null || polyStyle.Outline.Value) && lOutline != null)
            {
                var lColor = lOutline.Color;
                lColor.NullColor = true;
                lOutline.Color = lColor;
            }
            lSimpleFillSymbol.Outline = lOutline;

            return new SymbolHolder(lSimpleFillSymbol);
        }

        internal static PolyStyle ToFillInfo(IFillSymbol fillSymbol, Byte opacity)
        {
            var lSimpleFillSymbol = fillSymbol as ESRI.ArcGIS.Display.ISimpleFillSymbol;

            // A null fill color replaces the caller's opacity with 100 for simple fill symbols and
            // 70 for any other fill; otherwise the given opacity is kept.
            opacity = fillSymbol.Color.NullColor ? (lSimpleFillSymbol != null ? (byte)100 : (byte)70) : opacity;

            ILineSymbol lLineSymbol = fillSymbol.Outline;
            // Any outline counts as visible, except on a multilayer line, where FindOutlineLayer's
            // flag replaces it and the returned layer is discarded.
            bool lOutlineVisible = lLineSymbol != null;
            var lMultilayerLine = lLineSymbol as ESRI.ArcGIS.Display.IMultiLayerLineSymbol;
            if (lMultilayerLine != null) FindOutlineLayer(lMultilayerLine, out lOutlineVisible);

            // Fill is false only for a simple fill with the null style, so any non-simple fill
            // counts as filled.
            return new PolyStyle()
            {
                Color = ColorConverter2.FromEsriColor(fillSymbol.Color, opacity),
                Outline = lOutlineVisible,
                Fill = lSimpleFillSymbol == null || !(lSimpleFillSymbol.Style == ESRI.ArcGIS.Display.esriSimpleFillStyle.esriSFSNull)
            };
        }
        #endregion Polygonal

        #region Markers
        internal static SymbolHolder CreateMarkerSymbol(IconStyle iconStyle, PictureMarkerFactory markerFactory)
        {
            if (iconStyle == null) throw new System.ArgumentException("RQ_NON_NULL_ICON_FT∟ST_ICON_SYMBOL_FI∟CONVERTER");

            Color color;
            ColorStyle.KmlColor lColor;
            if (iconStyle.Color == null) { lColor = new ColorStyle.KmlColor(); lColor.ParseHex(string.Empty); } else { lColor = iconStyle.Color; }
            color = ColorConverter2.ToDrawingColor(lColor);
            // An unset scale defaults to 1 and an unset heading defaults to 0.
            float scaleRatio = iconStyle.Scale.GetValueOrDefault(1f),
                rotation = iconStyle.Heading.GetValueOrDefault(0f);
            // markerFactory is used only when an Icon exists. The "as" cast also gives a
            // null-wrapping holder if the factory returns something that is not an ISymbol.
            return new SymbolHolder(iconStyle.Icon != null
                ? markerFactory.CreateSymbol(iconStyle.Icon.Href, scaleRatio, rotation, color) as ISymbol
                : null);
        }
        #endregion Markers

        #region Textual
        internal static SymbolHolder CreateTextSymbol(LabelStyle labelStyle)
        {
            if (labelStyle == null) throw new ArgumentNullException("RQ_NON_NULL_bbn_FT∟ST_ICON_SYMBOL_FI∟CONVERTER");

            ColorStyle.KmlColor color;
            ColorStyle.KmlColor lColor;
            if (labelStyle.Color == null) { lColor = new ColorStyle.KmlColor(); lColor.ParseHex(string.Empty); } else { lColor = labelStyle.Color; }
            color = lColor;
            var lRgb = ColorConverter2.ToEsriColor(color, false, true);
            float lScaleRatio = labelStyle.Scale.GetValueOrDefault(1f);
            // A zero scale returns null itself, not a holder, so callers must check for null.
            // ToTextInfo produces this case for a null text symbol.
            if (Math.Abs(lScaleRatio - 0f) < float.Epsilon) return null;

            var lTextSymbol = new ESRI.ArcGIS.Display.TextSymbolClass()
            {
                Color = lRgb
            };
            // Scales the default size of a new TextSymbolClass. For example, a scale of 2 doubles
            // it.
            lTextSymbol.Size = lTextSymbol.Size * lScaleRatio;
            return new SymbolHolder(lTextSymbol);
        }

        internal static LabelStyle ToTextInfo(ESRI.ArcGIS.Display.ITextSymbol textSymbol, Byte opacity)
        {
            // A null symbol maps to Scale 0, which CreateTextSymbol turns back into null.
            // Otherwise scale is size / 12 in double arithmetic, so a size of 24 gives a scale of
            // 2.
            return textSymbol == null
                ? new LabelStyle()
                {
                    Scale = 0f,
                }
                : new LabelStyle()
                {
                    Color = ColorConverter2.FromEsriColor(textSymbol.Color, opacity),
                    Scale = (float)(textSymbol.Size * 1d / 12d),
                };
        }
        #endregion Textual
        #endregion Methods Public

        #region Methods Private
        /// <summary>
        /// Returns the first visible line layer of a multilayer symbol, searching from its last layer to its first.
        /// If no layer is visible, the last layer is returned.
        /// </summary>
        /// <param name="multiLayerSymbol">A multilayer symbol.</param>
        /// <param name="visible">Whether a visible layer was found, or else whether the returned last layer is switched on.</param>
        /// <returns>A line symbol, or NULL if the symbol has no layers.</returns>
        private static ESRI.ArcGIS.Display.ILineSymbol FindOutlineLayer(ESRI.ArcGIS.Display.IMultiLayerLineSymbol multiLayerSymbol, out bool visible)
        {
            visible = false;
            int i = multiLayerSymbol.LayerCount;
            if (i <= 0) return null;
            var lLayerVisible = multiLayerSymbol as ESRI.ArcGIS.Display.ILayerVisible;
            for (var j = i - 1; j >= 0; j--)
            {
                // Layers switched off are skipped only when the symbol implements ILayerVisible;
                // without it, every layer is tested.
                if (lLayerVisible != null && !lLayerVisible.get_LayerVisible(j)) continue;
                var lPossibleLOutline = multiLayerSymbol.get_Layer(j);
                // Because the search runs from the last index down, the highest-indexed usable
                // layer wins. For example, with 3 layers, layer 2 switched off and layer 1 a
                // visible line, layer 1 is returned with visible true.
                if (IsVisibleLine(lPossibleLOutline))
                {
                    visible = true;
                    return lPossibleLOutline;
                }
            }
            ESRI.ArcGIS.Display.ILineSymbol lChosenLOutline = multiLayerSymbol.get_Layer(i - 1);
            // When ILayerVisible is not available, the fallback layer is reported as visible.
            visible = lLayerVisible != null ? lLayerVisible.get_LayerVisible(i - 1) : true;
            return lChosenLOutline;
        }

        private static bool IsVisibleLine(ESRI.ArcGIS.Display.ILineSymbol lineSymbol)
        {
            if (lineSymbol == null || lineSymbol.Color == null) return false;
            // A Transparency of 0, a null color or a width of zero or less makes a line count as
            // invisible.
            if (lineSymbol.Color.Transparency == 0 ||
                lineSymbol.Color.NullColor ||
                lineSymbol.Width <= 0.0)
                return false;
            var lSimpleOutline = lineSymbol as ESRI.ArcGIS.Display.ISimpleLineSymbol;
            // A non-simple line passes once the color and width checks pass; a simple line must
            // also not use the null style.
            return !(lineSymbol is ESRI.ArcGIS.Display.ISimpleLineSymbol) || lSimpleOutline.Style != ESRI.ArcGIS.Display.esriSimpleLineStyle.esriSLSNull;
        }
        #endregion Methods Private
    }
}
