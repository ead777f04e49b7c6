/*
 * Turns a map view's visible extent into numbers for display. The envelope is projected to an
 * equidistant conic system, and its x-span is divided by the device frame's pixel width; one
 * method also scales that result. Two helpers project an envelope and read its corners. Two more
 * format numbers with the invariant culture, so the text does not change with locale.
 */
using System;
using System.Globalization;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils;

namespace IxdaVan
{
  internal sealed class MapScale
  {
    /// <summary>
    /// Project changes the caller's envelope in place, so the extent passed in stays in WGS84 after
    /// this call returns.
    /// </summary>
    public static void QueryWgs84Coords(IEnvelope extent, out double xmin, out double ymin, out double xmax, out double ymax)
    {
      if (extent == null)
      {
        throw new ArgumentNullException("extent");
      }

      extent.Project(SoldeVik.Utils.AL.SpatialReferences.WGS84);
      extent.QueryCoords(out xmin, out ymin, out xmax, out ymax);
    }

    public static void QueryEquidistantCoords(IEnvelope extent, out double xmin, out double ymin, out double xmax, out double ymax)
    {
      if (extent == null)
      {
        throw new ArgumentNullException("extent");
      }

      extent.Project(SoldeVik.Utils.AL.SpatialReferences.WorldEquidistantConic);
      extent.QueryCoords(out xmin, out ymin, out xmax, out ymax);
    }

    public static string FormatDouble(double value)
    {
      // The "F" format with the invariant culture gives two decimals, for example 3.14159 becomes
      // "3.14".
      return value.ToString("F", CultureInfo.InvariantCulture);
    }

    public static string FormatInteger(int value)
    {
      return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The view must not be null, because it is used without a check; a missing display,
    /// transformation or visible bounds returns 0 instead.
    /// </summary>
    public static double ComputeScalePercent(IActiveView view)
    {
      var display = view.ScreenDisplay;
      if (display == null)
      {
        return 0;
      }

      var transformation = display.DisplayTransformation;
      if (transformation == null)
      {
        return 0;
      }

      var device = transformation.DeviceFrame;
      // The device bounds include both edges, hence the +1: left 0 and right 999 give a width of
      // 1000.
      double width = device.right - device.left + 1;

      IEnvelope extent = transformation.VisibleBounds;
      if (extent == null)
      {
        return 0;
      }

      double xmin, xmax, ymin, ymax;

      QueryEquidistantCoords(extent, out xmin, out ymax, out xmax, out ymin);
      // With a projected x-span of 1400 and a width of 1000, the span per pixel is 1.4; times 100
      // gives 140, and divided by .14 gives 1000.
      return ((xmax - xmin) / width) * 100 / .14;
    }

    public static double ComputeExtentRatio(IActiveView view)
    {
      var display = view.ScreenDisplay;
      if (display == null)
      {
        return 0;
      }

      var transformation = display.DisplayTransformation;
      if (transformation == null)
      {
        return 0;
      }

      var device = transformation.DeviceFrame;
      double width = device.right - device.left + 1;

      IEnvelope extent = transformation.VisibleBounds;
      if (extent == null)
      {
        return 0;
      }

      double xmin, xmax, ymin, ymax;

      QueryEquidistantCoords(extent, out xmin, out ymax, out xmax, out ymin);
      // This is the same per-pixel value without scaling: a span of 1400 over 1000 pixels gives
      // 1.4.
      return (xmax - xmin) / width;
    }
  }
}
