/*
 * Converts ArcGIS CIM line symbols into ArcObjects line symbols. ConvertLineSymbol reverses the
 * CIM symbol layers and passes them to BuildMultiLayerSymbol, which sends stroke layers to
 * ConvertStroke and stroke-placed marker layers to ConvertMarkerSymbol, collecting every result
 * into one MultiLayerLineSymbol. The private CopyFrom overloads copy width, cap, join, dash
 * templates, offsets and placement templates onto the new symbols. Errors are logged rather than
 * thrown, so a failing layer is dropped, and if no layer survives, a solid red line of width 1 is
 * used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    internal static class CimSymbolExtensions
    {
        /// <summary>
        /// Returns null for a null symbol, for a symbol with no layer array, or when anything below
        /// throws; the exception is logged.
        /// </summary>
        internal static ILineSymbol ConvertLineSymbol(this CIMLineSymbol cimLineSymbol)
        {
            try
            {
                if (cimLineSymbol == null)
                    return null;
                if (cimLineSymbol.SymbolLayers == null)
                    return null;
                // The layer array is reversed before building, so the last CIM layer is the first
                // one added to the multi-layer result.
                return BuildMultiLayerSymbol(cimLineSymbol.SymbolLayers.Reverse().ToArray());
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
                return null;
            }
        }

        /// <summary>
        /// Each layer has its own try block, so one layer that throws is logged and skipped while
        /// the rest are still converted. A marker layer without a stroke placement, or a layer of
        /// any other kind, adds nothing.
        /// </summary>
        internal static ILineSymbol BuildMultiLayerSymbol(this CIMSymbolLayer[] symbolLayers)
        {
            var simpleLineSymbol = new MultiLayerLineSymbol();
            foreach (CIMSymbolLayer symbolLayer in symbolLayers)
            {
                try
                {
                    ILineSymbol lineSymbol = null;
                    if (symbolLayer is CIMStroke cimStroke)
                    {
                        lineSymbol = ConvertStroke(cimStroke);
                    }
                    else if (symbolLayer is CIMMarker cimMarker && CimSymbolHelpers.HasStrokePlacement(cimMarker))
                    {
                        lineSymbol = ConvertMarkerSymbol(cimMarker);
                    }

                    // A null result, such as from an unsupported stroke type or placement, is
                    // skipped silently.
                    if (lineSymbol != null)
                    {
                        var colorLocked = symbolLayer.ColorLocked;
                        var enable = symbolLayer.Enable;
                        // Nested multi-layer results, such as gradient strokes, are flattened.
                        // Their layers are re-added in reverse, so bands 0 to 5 come in as 5 down
                        // to 0. Each band takes the outer layer's ColorLocked and Enable flags
                        // instead of its own.
                        if (lineSymbol is IMultiLayerLineSymbol multi)
                            foreach (var layer in multi.GetLayers().Reverse())
                                simpleLineSymbol.AddLayer(layer, colorLocked, enable);
                        else
                            simpleLineSymbol.AddLayer(lineSymbol, colorLocked, enable);
                    }
                }
                catch (Exception exc)
                {
                    Logger.Error(exc);
                }
            }

            // Keeps the result from being empty: with no converted layers it still draws, as the
            // default red line.
            if (simpleLineSymbol.LayerCount == 0)
                simpleLineSymbol.AddLayer(CreateDefaultLineSymbol());
            return simpleLineSymbol;
        }

        internal static ILineSymbol CreateDefaultLineSymbol() =>
            new SimpleLineSymbol
            {
                Color = ColorFactory.Instance.RedRGB,
                Style = esriSimpleLineStyle.esriSLSSolid,
                Width = 1
            };

        /// <summary>
        /// Only solid, picture and gradient strokes are handled. Any other stroke type, or an
        /// exception during conversion, yields null, which the caller then skips.
        /// </summary>
        internal static ILineSymbol ConvertStroke(this CIMStroke stroke)
        {
            ILineSymbol lineSymbol = null;
            try
            {
                switch (stroke)
                {
                    case CIMSolidStroke stroke1:
                        lineSymbol = stroke1.ToILineSymbol();
                        break;
                    case CIMPictureStroke cimPictureStroke:
                        lineSymbol = cimPictureStroke.ToILineSymbol();
                        break;
                    case CIMGradientStroke cimGradientStroke:
                        lineSymbol = cimGradientStroke.ToILineSymbol();
                        break;
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }

            return lineSymbol;
        }

        /// <summary>
        /// Width, cap, miter and join come from the stroke first. The effects pass then adds the
        /// dash template and offset.
        /// </summary>
        private static ILineSymbol ToILineSymbol(this CIMSolidStroke cimSolidStroke)
        {
            var line = new CartographicLineSymbolClass
            {
                Color = ColorConversionExtensions.ToEsriColor(cimSolidStroke.Color)
            };
            line.CopyFrom(cimSolidStroke);
            line.CopyFrom(cimSolidStroke.Effects);
            return line;
        }

        /// <summary>
        /// Only the width is copied from the stroke. The picture, with its color substitutions, is
        /// set separately from the stroke's URL.
        /// </summary>
        private static ILineSymbol ToILineSymbol(this CIMPictureStroke cimSolidPictureStroke)
        {
            var line = new PictureLineSymbol
            {
                Color = ColorConversionExtensions.ToEsriColor(cimSolidPictureStroke.TintColor)
            };
            line.CopyFrom(cimSolidPictureStroke);
            SymbolPictures.SetLinePicture(line, cimSolidPictureStroke.URL, cimSolidPictureStroke.ColorSubstitutions);
            return line;
        }

        /// <summary>
        /// Builds a gradient as parallel butt-capped bands laid across the stroke width, one color
        /// per band.
        /// </summary>
        private static ILineSymbol ToILineSymbol(this CIMGradientStroke cimGradientStroke)
        {
            var width = cimGradientStroke.Width;
            var sepWidth = width / 2;
            var gradientType = cimGradientStroke.GradientType;
            // For continuous gradients the band count depends on width. Below 1 it is 2 bands. Up
            // to 3 it is width×2, rounded by Convert.ToInt32 with banker's rounding, so width 2.5
            // gives 5 and width 1.25 gives 2. Below 12 it is 6. Otherwise it is width/2, so width
            // 20 gives 10. Discrete gradients use Interval as the count.
            var count = gradientType != GradientStrokeType.Discrete ? (width < 1 ? 2 :
                (width <= 3 ? Convert.ToInt32(width * 2) :
                    (width < 12 ? 6 : Convert.ToInt32(sepWidth)))
            ) : cimGradientStroke.Interval;
            var colors = ColorRampExtensions.ToColorArray(cimGradientStroke.ColorRamp, count);
            // If the ramp gives no colors, the gradient falls back to the default red line.
            if (colors == null || colors.Length == 0) return CreateDefaultLineSymbol();
            var multiLayerLineSymbol = new MultiLayerLineSymbol();
            for (int index = 0; index < count; ++index)
            {
                var color = colors[index];
                var lineWidth = width / count;
                // Centres each band on its own slice of the width. For width 4 with 6 bands, each
                // band is about 0.667 wide, band 0 sits at offset 2 − 0.333 = 1.667 and band 5 at
                // 2 − 3.667 = −1.667.
                var num3 = sepWidth - (0.5 + index) * lineWidth;
                var lineSymbol = new CartographicLineSymbolClass {Width = lineWidth, Color = color, Cap = esriLineCapStyle.esriLCSButt};
                lineSymbol.CopyFrom(cimGradientStroke.Effects);
                // Adds the band's position to any offset already set from the effects, instead of
                // replacing it.
                lineSymbol.Offset += num3;
                multiLayerLineSymbol.AddLayer(lineSymbol, true, true);
            }

            return multiLayerLineSymbol;
        }

        /// <summary>
        /// Has no catch of its own, so exceptions go to the per-layer catch in
        /// BuildMultiLayerSymbol. A marker whose placement is not a stroke placement returns null.
        /// </summary>
        internal static ILineSymbol ConvertMarkerSymbol(this CIMMarker cimMarker)
        {
            var placement = cimMarker.MarkerPlacement as CIMMarkerStrokePlacement;
            ILineSymbol lineSymbol = null;
            switch (placement)
            {
                case null:
                    return null;
                default:
                    switch (placement)
                    {
                        case CIMMarkerPlacementAlongLine markerPlacementAlongLine:
                            // If the marker can't be converted, a default marker is used so that
                            // the line still shows markers.
                            var markerLineSymbol = new MarkerLineSymbolClass
                            {
                                MarkerSymbol = MarkerConverter.ConvertMarker(cimMarker) ?? MarkerConverter.CreateDefaultMarker()
                            };
                            markerLineSymbol.CopyFrom(markerPlacementAlongLine);
                            lineSymbol = markerLineSymbol;
                            break;
                        case CIMMarkerPlacementAtExtremities placementAtExtremities:
                            var line = new CartographicLineSymbolClass();
                            line.CopyFrom(placementAtExtremities);
                            ILineDecoration lineDecoration;

                            // With ExtremityPlacement None, the result is a plain cartographic
                            // line with no decoration, and FlipFirst is always true here.
                            if (placementAtExtremities.ExtremityPlacement != ExtremityPlacement.None)
                            {
                                lineDecoration = cimMarker.ToILineDecoration(placement.AngleToLine, placementAtExtremities.PositionArray, true);
                                line.LineDecoration = lineDecoration;
                            }

                            lineSymbol = line;
                            break;
                        case CIMMarkerPlacementAtRatioPositions cimMarkerPlacementAtRatioPositions:
                            var line2 = new CartographicLineSymbolClass();
                            line2.CopyFrom(cimMarkerPlacementAtRatioPositions);
                            // Unlike extremity placement, ratio placement takes FlipFirst from the
                            // CIM placement.
                            var lineDecoration2 = cimMarker.ToILineDecoration(placement.AngleToLine, cimMarkerPlacementAtRatioPositions.PositionArray, cimMarkerPlacementAtRatioPositions.FlipFirst);
                            line2.LineDecoration = lineDecoration2;
                            lineSymbol = line2;
                            break;
                        default:
                            // Unsupported placements are logged and leave lineSymbol null, so the
                            // caller skips the layer.
                            Logger.Error("The only CIMMarker placements supported are Along Line, At Extremities, and At Ratio Positions.", new object[0]);
                            break;
                    }
                    break;
            }

            return lineSymbol;
        }

        /// <summary>
        /// Cap and join values that have no mapping become round (see ToLineCap and ToLineJoin).
        /// </summary>
        private static void CopyFrom(this ICartographicLineSymbol iLineSymbol, CIMStroke cimLineSymbol)
        {
            iLineSymbol.Cap = cimLineSymbol.CapStyle.ToLineCap();
            iLineSymbol.MiterLimit = cimLineSymbol.MiterLimit;
            iLineSymbol.Width = cimLineSymbol.Width;
            iLineSymbol.Join = cimLineSymbol.JoinStyle.ToLineJoin();
        }

        private static void CopyFrom(this IPictureLineSymbol iLineSymbol, 
            CIMStroke cimLineSymbol)
        {
            iLineSymbol.Width = cimLineSymbol.Width;
        }

        /// <summary>
        /// Null or empty effects return early and leave Template and Offset unchanged. Otherwise
        /// only the first dashes effect is used.
        /// </summary>
        private static void CopyFrom(this ILineProperties symbol, 
            CIMGeometricEffect[] effects)
        {
            if (effects == null || !effects.Any())
                return;
            CIMGeometricEffectDashes dashes = effects.OfType<CIMGeometricEffectDashes>().FirstOrDefault();
            if (dashes != null)
            {
                double[] array = dashes.DashTemplate;
                if (array != null)
                {
                    // ArcObjects templates take mark/gap pairs, so an odd-length dash array is
                    // doubled. For example, [4,2,1] becomes [4,2,1,4,2,1], which gives the pairs
                    // (4,2), (1,4) and (2,1).
                    if (array.Length % 2 == 1)
                    {
                        var list = new List<double>(array);
                        list.AddRange(array);
                        array = list.ToArray();
                    }
                    var lineTemplate = new TemplateClass();
                    for (int index = 0; index < array.Length; index += 2)
                        lineTemplate.AddPatternElement(array[index], array[index + 1]);
                    symbol.Template = lineTemplate;
                }
            }

            // Offsets from all offset effects are added together. With none, the sum is 0 and
            // Offset is reset to 0.
            symbol.Offset = effects.OfType<CIMGeometricEffectOffset>().Sum(e => e.Offset);
        }

        /// <summary>
        /// Each placement template value becomes a mark of 1 followed by a gap of that value, so
        /// [10,5] gives (1,10) and (1,5). A null template leaves an empty template.
        /// </summary>
        private static void CopyFrom(this ILineProperties symbol, 
            CIMMarkerPlacementAlongLine placement)
        {
            symbol.Offset = placement.Offset;
            symbol.LineStartOffset = placement.OffsetAlongLine;
            double[] placementTemplate = placement.PlacementTemplate;
            var template = new TemplateClass();
            if (placementTemplate != null)
            {
                foreach (double element in placementTemplate)
                    template.AddPatternElement(1, element);
            }
            symbol.Template = template;
        }

        private static void CopyFrom(this ILineProperties symbol, 
            CIMMarkerPlacementAtExtremities placement)
        {
            symbol.Offset = placement.Offset;
            symbol.CreateDefaultTemplate();
            symbol.LineStartOffset = placement.OffsetAlongLine;
        }
        /// <summary>
        /// Unlike the extremity overload, this one does not set LineStartOffset.
        /// </summary>
        private static void CopyFrom(this ILineProperties symbol, 
            CIMMarkerPlacementAtRatioPositions placement)
        {
            symbol.Offset = placement.Offset;
            symbol.CreateDefaultTemplate();
        }

        /// <summary>
        /// Any cap style not listed falls back to round.
        /// </summary>
        private static esriLineCapStyle ToLineCap(this LineCapStyle lineCap)
        {
            switch (lineCap)
            {
                case LineCapStyle.Butt:
                    return esriLineCapStyle.esriLCSButt;
                case LineCapStyle.Round:
                    return esriLineCapStyle.esriLCSRound;
                case LineCapStyle.Square:
                    return esriLineCapStyle.esriLCSSquare;
                default:
                    return esriLineCapStyle.esriLCSRound;
            }
        }

        /// <summary>
        /// Any join style not listed falls back to round.
        /// </summary>
        private static esriLineJoinStyle ToLineJoin(this LineJoinStyle lineJoin)
        {
            switch (lineJoin)
            {
                case LineJoinStyle.Bevel:
                    return esriLineJoinStyle.esriLJSBevel;
                case LineJoinStyle.Round:
                    return esriLineJoinStyle.esriLJSRound;
                case LineJoinStyle.Miter:
                    return esriLineJoinStyle.esriLJSMitre;
                default:
                    return esriLineJoinStyle.esriLJSRound;
            }
        }

        /// <summary>
        /// A single pattern element with mark 0 and gap 1.
        /// </summary>
        private static void CreateDefaultTemplate(this ILineProperties symbol)
        {
            var template = new TemplateClass();
            template.AddPatternElement(0, 1);
            symbol.Template = template;
        }

        /// <summary>
        /// Builds a decoration with one element that places the converted marker at every given
        /// position. PositionAsRatio means each value is read as a fraction of the line length, and
        /// rotate controls whether markers follow the line angle.
        /// </summary>
        private static ILineDecoration ToILineDecoration(this CIMMarker cimMarker, 
            bool rotate, double[] positions, bool bflipFirst = true)
        {
            var simpleLineDecorationElementClass = new SimpleLineDecorationElementClass
            {
                MarkerSymbol = MarkerConverter.ConvertMarker(cimMarker) ?? MarkerConverter.CreateDefaultMarker(),
                Rotate = rotate,
                FlipFirst = bflipFirst,
                PositionAsRatio = true
            };
            foreach (var vertexPoint in positions)
                simpleLineDecorationElementClass.AddPosition(vertexPoint);
            var lineDecorationClass = new LineDecorationClass();
            lineDecorationClass.AddElement(simpleLineDecorationElementClass);
            return lineDecorationClass;
        }
    }
}
