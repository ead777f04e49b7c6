/*
 * Converts a CIM polygon symbol into an ArcObjects multilayer fill symbol. ToFillSymbol reverses
 * the CIM layer array and passes it to ToMultiLayerFillSymbol. That method sends each layer to a
 * converter by its type: fills and fill-placed markers become fill layers, while strokes and
 * stroke-placed markers are merged into one multilayer line symbol. That line symbol then becomes
 * the outline of every fill layer and of the whole symbol. A failure in one layer is logged and
 * skipped, and a transparent solid fill is added when no fill layer results, so the symbol always
 * has at least one layer to carry the outline.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DisplayUI;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
    internal static class FillSymbolExtensions
    {
        /// <summary>
        /// Returns null when the symbol or its layer list is null, or when conversion throws; in
        /// that last case the exception is logged first.
        /// </summary>
        internal static IFillSymbol ToFillSymbol(this CIMPolygonSymbol polySymbol)
        {
            if (polySymbol == null)
                return null;
            var layers = polySymbol.SymbolLayers;
            if (layers == null)
                return null;

            try
            {
                // Reverse comes from LINQ and yields a new sequence, so the CIM array is left as
                // it is, and layers are added to the ArcObjects symbol in the opposite order to
                // the CIM array.
                return layers.Reverse().ToArray().ToMultiLayerFillSymbol();
            }
            catch (Exception e)
            {
                Logger.Error(e, StringLookup.Decrypt("", 62253));
                return null;
            }
        } 
        /// <summary>
        /// The array must not be null, since its Length is read directly. Fill results become
        /// separate layers, and every line result goes into the one shared line symbol.
        /// </summary>
        internal static IFillSymbol ToMultiLayerFillSymbol(this CIMSymbolLayer[] cimSymbolLayers)
        {
            // Collects every stroke-like layer so they can be applied together as a single outline
            // rather than as separate fill layers.
            var cimMultiLayerLineStyle = new MultiLayerLineSymbolClass();
            var layers = cimSymbolLayers;

            var multiLayerFillSymbol = new MultiLayerFillSymbolClass();

            for (var i = 0; i < layers.Length; i++)
            {
                var layer = layers[i];
                try
                {
                    IFillSymbol fillSymbol = null;
                    ILineSymbol lineSymbol = null;
                    // A layer of any other type, or a marker with neither fill nor stroke
                    // placement, produces neither symbol and adds nothing.
                    if (layer is CIMFill cimFill)
                        fillSymbol = cimFill.ToStylerIFillSymbol();
                    else if (layer is CIMStroke cimStroke)
                        lineSymbol = CimSymbolExtensions.ConvertStroke(cimStroke);
                    else if (layer is CIMMarker cimMarker)
                    {
                        // Fill placement is tested first, so a marker that reports both placements
                        // is treated as a marker fill.
                        if (CimSymbolHelpers.HasFillPlacement(cimMarker))
                            fillSymbol = cimMarker.ConvertMarkerFill();
                        else if (CimSymbolHelpers.HasStrokePlacement(cimMarker))
                            lineSymbol = CimSymbolExtensions.ConvertMarkerSymbol(cimMarker);
                    }

                    var enabled = layer.Enable;
                    // The layer's ColorLocked flag is what gets passed in the showInTOC argument
                    // position of both AddLayer helpers.
                    var showInTOC = layer.ColorLocked;
                    if (fillSymbol != null)
                        SoldeVik.Utils.AL.FillSymbolUtilities.AddLayer(multiLayerFillSymbol, fillSymbol, showInTOC, enabled);

                    if (lineSymbol != null)
                    {
                        // A multilayer line result is flattened: its sublayers are added one by
                        // one, in reverse order, instead of being nested as a single layer.
                        if (lineSymbol is IMultiLayerLineSymbol lineLayer)
                        {
                            foreach (var subLayer in SoldeVik.Utils.AL.LineSymbolUtilities.GetLayers(lineLayer).Reverse())
                                SoldeVik.Utils.AL.LineSymbolUtilities.AddLayer(cimMultiLayerLineStyle, subLayer, showInTOC, enabled);
                        }
                        else
                            SoldeVik.Utils.AL.LineSymbolUtilities.AddLayer(cimMultiLayerLineStyle, lineSymbol, showInTOC, enabled);
                    }
                }
                catch (Exception e)
                {
                    // The loop continues with the next layer, so a symbol built only from the
                    // layers that converted can still be returned.
                    Logger.Error(e, StringLookup.Decrypt("", 61804));
                }
            }

            // Example: a polygon symbol with only a CIMStroke yields zero fill layers, so a
            // transparent fill is added and the stroke still has a layer to draw as its outline.
            if (multiLayerFillSymbol.LayerCount == 0)
            {
                var emptyLayer = CreateEmptyFillSymbol();
                multiLayerFillSymbol.AddLayer(emptyLayer);
            }

            // The outline is assigned even when no stroke was found, in which case it is the empty
            // line symbol created at the start.
            foreach (var layer in SoldeVik.Utils.AL.FillSymbolUtilities.GetLayers(multiLayerFillSymbol))
            {
                layer.Outline = cimMultiLayerLineStyle;
            }

            multiLayerFillSymbol.Outline = cimMultiLayerLineStyle;
            return multiLayerFillSymbol;
        }



        /// <summary>
        /// Builds a fallback symbol: a transparent solid fill whose outline is the default line
        /// symbol.
        /// </summary>
        internal static IFillSymbol CreateDefaultFillSymbol()
        {
            var symbol = CreateEmptyFillSymbol();
            symbol.Outline = CimSymbolExtensions.CreateDefaultLineSymbol();
            return symbol;
        }

        private static IFillSymbol CreateEmptyFillSymbol()
        {
            // NoColor makes the fill invisible, so only an outline assigned later is drawn.
            var color = ColorFactory.Instance.NoColor;
            return new SimpleFillSymbol
            {
                Color = color,
                Style = esriSimpleFillStyle.esriSFSSolid
            };
        }

        /// <summary>
        /// Returns null for fill types not listed and when a converter throws, after logging. A
        /// null result makes the caller add no fill layer for that CIM layer.
        /// </summary>
        private static IFillSymbol ToStylerIFillSymbol(this CIMFill cimFill)
        {
            IFillSymbol symbol = null;
            try
            {
                switch (cimFill)
                {
                    case CIMSolidFill solidFill:
                        symbol = solidFill.ToIStylerIFillSymbol();
                        break;
                    case CIMPictureFill pictureFill:
                        symbol = pictureFill.ToStylerIFillSymbol();
                        break;
                    case CIMHatchFill hatchFill:
                        symbol = hatchFill.ToStylerIFillSymbol();
                        break;
                    case CIMGradientFill gradientFill:
                        symbol = gradientFill.ToStylerIFillSymbol();
                        break;
                    // Only the water fill's color is kept, and it is drawn as a plain solid fill.
                    case CIMWaterFill waterFill:
                        symbol = waterFill.ToIStylerIFillSymbol();
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, StringLookup.Decrypt("", 61619));
            }
            return symbol;
        }

        private static IFillSymbol ToIStylerIFillSymbol(this CIMSolidFill solidFill)
        {
            return new SimpleFillSymbol
            {
                Style = esriSimpleFillStyle.esriSFSSolid,
                Color = ColorConversionExtensions.ToEsriColor(solidFill.Color)
            };
        }

        private static IFillSymbol ToStylerIFillSymbol(this CIMPictureFill pictureFill)
        {
            var symbol = new PictureFillSymbol
            {
                Angle = pictureFill.Rotation,
                XOffset = pictureFill.OffsetX,
                YOffset = pictureFill.OffsetY
            };
            // The picture must be set before scaling, because the scale below reads
            // symbol.Picture.Height.
            SymbolPictures.SetFillPicture((IPictureFillSymbol) symbol, pictureFill.URL,
                pictureFill.ColorSubstitutions);

                var heightPix = ImageUtilities.HimetricsToPixels(symbol.Picture.Height);
                // Example: a CIM height of 15 gives 15 / 0.75 = 20, and a picture 40 pixels tall
                // then gets a scale of 0.5. Both axes use the same scale, so the picture keeps its
                // aspect ratio.
                var scale = pictureFill.Height / .75d / heightPix;
              
                symbol.XScale = scale;
                symbol.YScale = scale;

            return symbol;
        }

        private static IFillSymbol ToStylerIFillSymbol(this CIMHatchFill hatchFill)
        {
            var separationValue = hatchFill.Separation;
            // A separation of 0 is replaced by 10, and any other value passes through unchanged
            // (for example, 4 stays 4).
            var separation = separationValue == 0 ? 10 : separationValue;
            var symbol = new LineFillSymbol
            {
                Angle = hatchFill.Rotation,
                LineSymbol = CimSymbolExtensions.ConvertLineSymbol(hatchFill.LineSymbol),
                Offset = hatchFill.Offset,
                Separation = separation
            };

            return symbol;
        }

        private static IFillSymbol ToStylerIFillSymbol(this CIMGradientFill gradientFill)
        {
            var symbol = new GradientFillSymbol
            {
                ColorRamp = ColorRampExtensions.ToColorRamp(gradientFill.ColorRamp, 0, true),
                GradientAngle = gradientFill.Angle,
                GradientPercentage =
                    gradientFill.GradientSizeUnits == GradientSizeUnits.Percent ? gradientFill.GradientSize / 100 : 1,
                IntervalCount = gradientFill.GradientType == GradientType.Discrete ? gradientFill.Interval : 100,
                Style = gradientFill.GradientMethod.ToIStylerGradientFillStyle()
            };
            return symbol;
        }

        private static IFillSymbol ToIStylerIFillSymbol(this CIMWaterFill waterFill)
        {
            return new SimpleFillSymbol
            {
                Style = esriSimpleFillStyle.esriSFSSolid,
                Color = ColorConversionExtensions.ToEsriColor(waterFill.Color)
            };
        }

        internal static IFillSymbol ConvertMarkerFill(this CIMMarker markerFillSymbol)
        {
            // Any placement that is not a CIMMarkerFillPlacement yields null, so the caller skips
            // the layer.
            if (!(markerFillSymbol.MarkerPlacement is CIMMarkerFillPlacement markerPlacement))
                return null;
           
            IFillSymbol iFillSymbol;
            // Only inside-polygon placement produces a symbol. Polygon-center placement and every
            // other placement return null.
            if (markerPlacement is CIMMarkerPlacementInsidePolygon)
            {
                var styleMarkerFill = new MarkerFillSymbol();
                styleMarkerFill.MarkerSymbol =
                                MarkerConverter.ConvertMarker(markerFillSymbol) ??
                                MarkerConverter.CreateDefaultMarker();
                var insidePolygonMarkerPlacement = markerPlacement as CIMMarkerPlacementInsidePolygon;
                // A fixed grid maps to the grid style, and any other grid type maps to random
                // placement.
                styleMarkerFill.Style = insidePolygonMarkerPlacement.GridType == GridType.Fixed
                    ? esriMarkerFillStyle.esriMFSGrid
                    : esriMarkerFillStyle.esriMFSRandom;
                styleMarkerFill.GridAngle = insidePolygonMarkerPlacement.GridAngle;
                styleMarkerFill.XOffset = insidePolygonMarkerPlacement.OffsetX;
                styleMarkerFill.YOffset = insidePolygonMarkerPlacement.OffsetY;
                styleMarkerFill.XSeparation = insidePolygonMarkerPlacement.StepX;
                styleMarkerFill.YSeparation = insidePolygonMarkerPlacement.StepY;

                iFillSymbol = styleMarkerFill;
            }
            else if (markerPlacement is CIMMarkerPlacementPolygonCenter)
                iFillSymbol = null;
            else
                iFillSymbol = null;

            return iFillSymbol;
        }

        /// <summary>
        /// Any method not listed, including values added later, falls back to the linear style.
        /// </summary>
        private static esriGradientFillStyle ToIStylerGradientFillStyle(this GradientFillMethod gradientFillMethod)
        {
            switch (gradientFillMethod)
            {
                case GradientFillMethod.Linear:
                    return esriGradientFillStyle.esriGFSLinear;
                case GradientFillMethod.Rectangular:
                    return esriGradientFillStyle.esriGFSRectangular;
                case GradientFillMethod.Circular:
                    return esriGradientFillStyle.esriGFSCircular;
                case GradientFillMethod.Buffered:
                    return esriGradientFillStyle.esriGFSBuffered;
            }

            return esriGradientFillStyle.esriGFSLinear;
        }
    }
}
