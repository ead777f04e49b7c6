/*
 * Converts CIM callout and chart-marker descriptions into their ArcObjects equivalents, returning
 * `ITextBackground` and `IChartSymbol` objects. Each public entry point dispatches on the runtime
 * type of its input to a private builder, catches and logs any exception, and returns null when
 * conversion fails or the type is not handled. Builders copy scalar properties directly. Nested
 * line, fill and point symbols are handed to `CimSymbolExtensions`, `FillSymbolExtensions` and
 * `MarkerConverter`.
 */
using ESRI.ArcGIS.Display;
using System;
using System.Windows;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    /// <summary>
    /// Builds a text background from one of four CIM callout kinds.
    /// </summary>
    internal static class CimCalloutConverter
    {
        /// <summary>
        /// Returns null for a null callout, since no type pattern matches null. It also returns
        /// null for any other callout subclass, and when a builder throws, in which case the
        /// exception is logged rather than rethrown.
        /// </summary>
        internal static ITextBackground ConvertCallout(this CIMCallout callout)
        {
            ITextBackground newCallout = null;
            try
            {
                switch (callout)
                {
                    case CIMBalloonCallout c:           newCallout = c.ToArcGISProCIMCallout();             break;
                    case CIMSimpleLineCallout c:        newCallout = c.ToArcGISProCIMCallout();             break;
                    case CIMBackgroundCallout c:        newCallout = c.ToArcGISProCIMCallout();             break;
                    case CIMPointSymbolCallout c:       newCallout = c.ToArcGISProCIMCallout();             break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "");
            }
            return newCallout;
        }

        /// <summary>
        /// Builds a balloon callout whose background fill comes from the CIM background symbol and
        /// whose margins come from the CIM margin.
        /// </summary>
        static ITextBackground ToArcGISProCIMCallout(this CIMBalloonCallout callout)
        {
            var t = new BalloonCalloutClass();
            t.LeaderTolerance = callout.LeaderTolerance;
            t.Style = callout.BalloonStyle.ToArcGISProCIMCallout();
            t.Symbol = FillSymbolExtensions.ToFillSymbol(callout.BackgroundSymbol);
            // `BalloonCalloutClass` is used through `ITextMargins` here, so the four margin values
            // reach it through `PutMargins`.
            t.Apply(callout.Margin);
            return t;
        }
        static esriBalloonCalloutStyle ToArcGISProCIMCallout(this BalloonCalloutStyle style)
        {
            switch (style)
            {
                case BalloonCalloutStyle.Rectangle:              return esriBalloonCalloutStyle.esriBCSRectangle;
                case BalloonCalloutStyle.RoundedRectangle:       return esriBalloonCalloutStyle.esriBCSRoundedRectangle;
                // Oval has no separate balloon style in this mapping and is rendered as a rounded
                // rectangle. Any unlisted style falls back to a plain rectangle.
                case BalloonCalloutStyle.Oval:                   return esriBalloonCalloutStyle.esriBCSRoundedRectangle;
                default:                                         return esriBalloonCalloutStyle.esriBCSRectangle;
            }
        }
        /// <summary>
        /// Builds a simple leader-line callout. Only the tolerance, line symbol and snapping flag
        /// carry over.
        /// </summary>
        static ITextBackground ToArcGISProCIMCallout(this CIMSimpleLineCallout callout)
        {
            var t = new SimpleLineCalloutClass();
            t.LeaderTolerance = callout.LeaderTolerance;
            t.LineSymbol = CimSymbolExtensions.ConvertLineSymbol(callout.LineSymbol);
            t.AutoSnap = callout.AutoSnap;
            return t;
        }
        /// <summary>
        /// Builds a line callout, mapping three CIM line symbols (leader, accent bar) and a
        /// background fill onto the leader line, accent bar and border, plus gap, style and
        /// margins.
        /// </summary>
        static ITextBackground ToArcGISProCIMCallout(this CIMBackgroundCallout callout)
        {
            var t = new LineCalloutClass();
            t.LeaderTolerance = callout.LeaderTolerance;
            t.LeaderLine = CimSymbolExtensions.ConvertLineSymbol(callout.LeaderLineSymbol);
            t.Gap = callout.Gap;
            t.Style = callout.LineStyle.ToArcGISProCIMCallout();
            t.AccentBar = CimSymbolExtensions.ConvertLineSymbol(callout.AccentBarSymbol);
            t.Border = FillSymbolExtensions.ToFillSymbol(callout.BackgroundSymbol);
            t.Apply(callout.Margin);
            return t;
        }
        /// <summary>
        /// Translates the leader-line style one-to-one. Unrecognised values fall back to the base
        /// style.
        /// </summary>
        static esriLineCalloutStyle ToArcGISProCIMCallout(this LeaderLineStyle style)
        {
            switch (style)
            {
                case LeaderLineStyle.Base:              return esriLineCalloutStyle.esriLCSBase;
                case LeaderLineStyle.MidPoint:          return esriLineCalloutStyle.esriLCSMidpoint;
                case LeaderLineStyle.ThreePoint:        return esriLineCalloutStyle.esriLCSThreePoint;
                case LeaderLineStyle.FourPoint:         return esriLineCalloutStyle.esriLCSFourPoint;
                case LeaderLineStyle.Underline:         return esriLineCalloutStyle.esriLCSUnderline;
                case LeaderLineStyle.CircularCW:        return esriLineCalloutStyle.esriLCSCircularCW;
                case LeaderLineStyle.CircularCCW:       return esriLineCalloutStyle.esriLCSCircularCCW;
                default:                                return esriLineCalloutStyle.esriLCSBase;
            }
        }
        /// <summary>
        /// Builds a marker-based text background from the callout's point symbol.
        /// </summary>
        static ITextBackground ToArcGISProCIMCallout(this CIMPointSymbolCallout callout)
        {
            var t = new MarkerTextBackgroundClass();
            t.Symbol = MarkerConverter.ConvertPointSymbol(callout.PointSymbol);
            // Any nonzero background scale turns on scale-to-fit, so 0.5 or 2 both give true and
            // only exactly 0 gives false. The scale's magnitude itself is not carried over.
            t.ScaleToFit = (callout.BackgroundScale != 0);
            return t;
        }
        /// <summary>
        /// Passes margins in left, top, right, bottom order, as `PutMargins` expects.
        /// </summary>
        static void Apply(this ITextMargins textMargins, CIMTextMargin margin)
        {
            textMargins.PutMargins(margin.Left, margin.Top, margin.Right, margin.Bottom);
        }
    }

    /// <summary>
    /// Builds chart symbols from bar, stacked-bar and pie CIM chart markers. Each kind also
    /// receives one fill symbol per chart part.
    /// </summary>
    internal static class CimChartConverter
    {
        /// <summary>
        /// Unhandled marker types and null input yield null. Exceptions from any builder, including
        /// a null `Parts` array, are logged and also yield null. Callers of the individual builders
        /// get no such protection.
        /// </summary>
        internal static IChartSymbol ConvertChartMarker(this CIMChartMarker marker)
        {
            IChartSymbol newSymbol = null;
            try
            {
                switch (marker)
                {
                    case CIMBarChartMarker c:           newSymbol = c.ConvertBarChartMarker();              break;
                    case CIMStackedBarChartMarker c:    newSymbol = c.ConvertStackedBarChartMarker();       break;
                    case CIMPieChartMarker c:           newSymbol = c.ConvertPieChartMarker();              break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "");
            }
            return newSymbol;
        }

        internal static IChartSymbol ConvertBarChartMarker(this CIMBarChartMarker marker)
        {
            // The axes flag is derived from whether an axes symbol exists, so a null symbol both
            // hides the axes and leaves `Axes` as whatever the converter returns for null.
            var axes = marker.AxesSymbol;
            var axesSymbol = CimSymbolExtensions.ConvertLineSymbol(axes);
            var newMarker = new BarChartSymbolClass
            {
                Size = marker.Size,
                Display3D = marker.Display3D,
                Thickness = marker.Thickness3D,
                Width = marker.Width,
                VerticalBars = marker.VerticalBars,
                ShowAxes = (axes != null),
                Axes = axesSymbol,
                Spacing = marker.Spacing
            };
            newMarker.AddArcGISProCIMSymbol(marker.Parts);
            return newMarker;
        }

        internal static IChartSymbol ConvertStackedBarChartMarker(this CIMStackedBarChartMarker marker)
        {
            // As with bar axes, the presence of an outline symbol alone decides `UseOutline`.
            var outline = marker.OutlineSymbol;
            var outlineSymbol = CimSymbolExtensions.ConvertLineSymbol(outline);
            var newMarker = new StackedChartSymbolClass
            {
                Size = marker.Size,
                Display3D = marker.Display3D,
                Thickness = marker.Thickness3D,
                Width = marker.Width,
                VerticalBar = marker.VerticalBar,
                UseOutline = (outline != null),
                Outline = outlineSymbol,
                Fixed = marker.FixedLength
            };
            newMarker.AddArcGISProCIMSymbol(marker.Parts);
            return newMarker;
        }

        /// <summary>
        /// The CIM rotation becomes the pie's start angle. `Convert.ToInt32` rounds a fractional
        /// tilt to the nearest integer with halves to even, so 12.5 becomes 12 and 13.5 becomes 14.
        /// </summary>
        internal static IChartSymbol ConvertPieChartMarker(this CIMPieChartMarker marker)
        {
            var outline = marker.OutlineSymbol;
            var outlineSymbol = CimSymbolExtensions.ConvertLineSymbol(outline);
            var newMarker = new PieChartSymbolClass
            {
                Angle = marker.Rotation,
                Size = marker.Size,
                Display3D = marker.Display3D,
                Thickness = marker.Thickness3D,
                Tilt = Convert.ToInt32(marker.Tilt3D),
                Clockwise = marker.Clockwise,
                UseOutline = (outline != null),
                Outline = outlineSymbol
            };
            newMarker.AddArcGISProCIMSymbol(marker.Parts);
            return newMarker;
        }

        /// <summary>
        /// Appends one converted fill symbol per part, in array order. An empty array adds nothing,
        /// and a null array throws before any symbol is added.
        /// </summary>
        static void AddArcGISProCIMSymbol(this ISymbolArray newMarker, CIMChartPart[] parts)
        {
            for (int x = 0, c = parts.Length; x < c; x++)
            {
                CIMChartPart p = parts[x];
                // The fill converter's result is cast to `ISymbol` because `AddSymbol` takes the
                // base symbol interface.
                newMarker.AddSymbol((ISymbol)FillSymbolExtensions.ToFillSymbol(p.Symbol));
            }
        }
    }
}
