/*
 * Holds an X/Y pair, copied from an ArcGIS point or given directly, and orders points by X, then
 * Y, within one shared tolerance.
 */
using System;

namespace SoldeVik.Common.Converters {

  public class PointWrapper
  {
    public PointWrapper(ESRI.ArcGIS.Geometry.IPoint point) 
    {
      double x, y;
      point.QueryCoords(out x, out y);
      X = x;
      Y = y;
    }

    public PointWrapper(double x = 0.0, double y = 0.0) 
    {
      X = x;
      Y = y;
    }

    public double X { get; set; }
    public double Y { get; set; }

    public static bool operator <(PointWrapper l, PointWrapper r)
    {
      double dx = l.X - r.X;
      double dy = l.Y - r.Y;
      // With tolerance 0.1, (0,0) < (1,5) because dx is -1; (0,0) < (0.05,1) because dx falls
      // within tolerance and dy is -1.
      if (dx < -_tolerance)
        return Math.Sqrt(dx * dx + dy * dy) > _tolerance;    // Euclidean distance
      if (Math.Abs(dx) < _tolerance && dy < -_tolerance)
        return Math.Sqrt(dx * dx + dy * dy) > _tolerance;
      return false;
    }

    public static bool operator >(PointWrapper l, PointWrapper r)
    {
      return r < l;
    }

    public static bool operator ==(PointWrapper l, PointWrapper r)
    {
      // Equality means neither point orders before the other.
      return !(l < r) && !(r < l);
    }

    public static bool operator !=(PointWrapper l, PointWrapper r)
    {
      return !(l == r);
    }

    /// <summary>
    /// One value shared by every instance.
    /// </summary>
    public static double _tolerance;
  }
}
