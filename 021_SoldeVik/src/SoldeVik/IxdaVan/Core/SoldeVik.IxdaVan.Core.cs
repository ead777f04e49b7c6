/*
 * Static helper functions that mirror operators and named functions over dates, strings, numbers
 * and Xt geometries, each a thin wrapper over .NET or geometry-object calls. The geometry helpers
 * share a pattern: null input gives null, empty input gives a new empty XtPoint, and type tests
 * pick which property to return. Centroid falls back to AveragePoint, ShapeArea and ShapeLength
 * first pass their argument through SimplifyGeometry, and ConvexHull feeds a geometry's points to
 * a Graham scan and chooses the result type from the hull's size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Xml.XPath;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.Utilities.ConvexHull;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public static partial class Functions
    {
        public static int Day(DateTime dt)
        {
            return dt.Day;
        }

        public static int Month(DateTime dt)
        {
            return dt.Month;
        }

        public static int Year(DateTime dt)
        {
            return dt.Year;
        }

        public static int Length(string s)
        {
            return s.Length;
        }

        public static string LCase(string s)
        {
            return s.ToLower();
        }

        public static string UCase(string s)
        {
            return s.ToUpper();
        }

        /// <summary>
        /// The third argument is an exclusive end index, not a length. For example,
        /// Substring("abcdef", 1, 4) gives "bcd", and a "to" smaller than "from" throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string Substring(string s, int from, int to)
        {
            return s.Substring(from, to - from);
        }

        /// <summary>
        /// A length longer than the string returns the whole string, so Left("abc", 5) gives "abc"
        /// and Left("abc", 2) gives "ab". A negative length still throws.
        /// </summary>
        public static string Left(string s, int length)
        {
            if (length > s.Length) return s;
            return s.Substring(0, length);
        }

        /// <summary>
        /// Starts at s.Length - length, so Right("abcde", 2) starts at index 3 and gives "de". An
        /// over-long length returns the whole string.
        /// </summary>
        public static string Right(string s, int length)
        {
            if (length > s.Length) return s;
            return s.Substring(s.Length - length, length);
        }

        public static string LTrim(string s)
        {
            return s.TrimStart();
        }

        public static string RTrim(string s)
        {
            return s.TrimEnd();
        }

        public static string Trim(string s)
        {
            return s.Trim();
        }

        /// <summary>
        /// Unlike Substring above, this takes a zero-based start and a length: Mid("abcdef", 1, 3)
        /// gives "bcd".
        /// </summary>
        public static string Mid(string s, int start, int length)
        {
            return s.Substring(start, length);
        }

        public static string Space(int length)
        {
            return new string(' ', length);
        }

        public static DateTime Date(int year, int month, int day)
        {
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Rebuilds the date from the year, month and day of the local clock, so the time of day is
        /// zero.
        /// </summary>
        public static DateTime Today()
        {
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }

        /// <summary>
        /// Takes the arithmetic mean of X and Y over the geometry's Points and copies the
        /// geometry's spatial reference onto the result. For example, the points (0,0) and (2,4)
        /// give (1,2). It returns null when the geometry exposes no point sequence.
        /// </summary>
        public static XtPoint AveragePoint(IXtGeometry geometry)
        {
            IEnumerable<IXtGeometry> points = geometry.Points;
            if (points != null)
            {
                XtPoint p = new XtPoint();
                p.SpatialReference = geometry.SpatialReference;
                int count = 0;
                double x = 0;
                double y = 0;
                foreach (IXtGeometry point in points)
                {
                    XtPoint pp = point as XtPoint;
                    x += pp.X; y += pp.Y;
                    count++;
                }
                p.X = x / count; p.Y = y / count;
                return p;
            }
            return null;
        }

        /// <summary>
        /// The checks run in order: null, then empty, then area, then curve, then average of
        /// points, then a plain point, and finally an empty point, so the first match wins.
        /// </summary>
        public static IXtGeometry Centroid(IXtGeometry geometry)
        {
            if (geometry == null) return null;
            //return empty point for empty geometry
            if (geometry.IsEmpty) return new XtPoint();
            XtPoint point;
            //return polygon's centroid
            if (geometry is IXtArea) return (geometry as IXtArea).Centroid;
            //return the middle point for polyline
            if (geometry is IXtCurve)
            {
                point = new XtPoint();
                (geometry as IXtCurve).QueryPoint(XtSegmentExtension.NoExtension, 0.5, true, point);
                return point;
            }
            //average point otherwise (multipoint etc)
            point = Functions.AveragePoint(geometry);
            if (point != null) return point;
            //if passed geometry is a point, copy it
            if (geometry is XtPoint)
                return geometry.Clone();
            //return empty point otherwise
            return new XtPoint();
        }

        /// <summary>
        /// Returns the same instance it was given after calling Simplify on its bridge, so
        /// ShapeArea and ShapeLength also run Simplify on their argument before measuring it.
        /// </summary>
        public static IXtGeometry SimplifyGeometry(IXtGeometry geometry)
        {
            if (geometry != null)
                geometry.Bridge.Simplify();
            return geometry;
        }

        /// <summary>
        /// Null input and geometries that are not areas give 0.
        /// </summary>
        public static double ShapeArea(IXtGeometry geometry)
        {
            var g = SimplifyGeometry(geometry) as IXtArea;
            if (g != null)
                return g.Area;
            return 0;
        }

        public static double ShapeLength(IXtGeometry geometry)
        {
            var g = SimplifyGeometry(geometry) as IXtCurve;
            // Null input and geometries that are not curves give 0.
            if (g != null)
                return g.Length;
            return 0;
        }

        /// <summary>
        /// Starts from an empty polygon bridge and sets it to the rectangle of the given geometry,
        /// so the result is always a polygon.
        /// </summary>
        public static IXtGeometry Envelope(IXtGeometry geometry)
        {
             XtPolygon polygon = new XtPolygon(EsriGeometryBridge.CreateEmptyBridge(XtGeometryType.Polygon));
             polygon.SetRectangle(geometry);
             return polygon;
        }

        /// <summary>
        /// A curve gives its start point and a point gives a copy of itself. Any other non-empty
        /// geometry gives an empty point, and null gives null.
        /// </summary>
        public static IXtGeometry FromPoint(IXtGeometry geometry)
        {
            if (geometry != null)
            {
                if (geometry.IsEmpty)
                    return new XtPoint();

                IXtCurve curve = geometry as IXtCurve;
                if (curve != null)
                {
                    return curve.FromPoint;
                }

                if (geometry is XtPoint)
                    return geometry.Clone();

                return new XtPoint();
            }
            return null;
        }

        /// <summary>
        /// Mirrors FromPoint, but returns the curve's end point.
        /// </summary>
        public static IXtGeometry ToPoint(IXtGeometry geometry)
        {
            if (geometry != null)
            {
                if (geometry.IsEmpty)
                    return new XtPoint();

                IXtCurve curve = geometry as IXtCurve;
                if (curve != null)
                {
                    return curve.ToPoint;
                }

                if (geometry is XtPoint)
                    return geometry.Clone();

                return new XtPoint();
            }
            return null;
        }

        /// <summary>
        /// Same pattern as FromPoint, but an area gives its LabelPoint and curves fall through to
        /// an empty point.
        /// </summary>
        public static IXtGeometry LabelPoint(IXtGeometry geometry)
        {
            if (geometry != null)
            {
                if (geometry.IsEmpty)
                    return new XtPoint();

                IXtArea area = geometry as IXtArea;
                if (area != null)
                {
                    return area.LabelPoint;
                }

                if (geometry is XtPoint)
                    return geometry.Clone();

                return new XtPoint();
            }
            return null;
        }

        /// <summary>
        /// The result type depends on the hull's size: one point gives an XtPoint, two give an
        /// XtLine, and more give an XtPolygon. An empty hull array yields a polygon with no points.
        /// A null point sequence, a null hull or any exception thrown along the way gives null.
        /// </summary>
        public static IXtGeometry ConvexHull(IXtGeometry geometry)
        {
            try
            {
                IEnumerable<IXtGeometry> source = geometry.Points;
                if (source == null) return null;
                // OfType keeps only the XtPoint members of the point sequence, so other geometry
                // kinds are left out of the hull.
                var array = Enumerable.OfType<XtPoint>(source).Select(p => new XtHullPoint(p.X, p.Y)).ToArray();
                var hull = ((IHullConstructor)new XtGrahamScan(360d)).ConstructHull(array, null); if (hull == null) return null;
                var points = hull.Select(p => new XtPoint() { X = p.X, Y = p.Y }).ToArray();
                if (points.Length == 1) return points[0];
                else if (points.Length == 2) return new XtLine() { Points = points };
                else return new XtPolygon() { Points = points };
            }
            catch (Exception) { }
            return null;
        }

        public static double UnaryPlus(double value)
        {
            return value;
        }

        public static double UnaryMinus(double value)
        {
            return -value;
        }

        public static double UnaryMinus(double lhs, double rhs)
        {
            return lhs - rhs;
        }

        public static double BinaryPlus(double lhs, double rhs)
        {
            return lhs + rhs;
        }

        public static double BinaryMinus(double lhs, double rhs)
        {
            return lhs - rhs;
        }

        public static string Concat(string lhs, string rhs)
        {
            return lhs + rhs;
        }

        public static double Multiply(double lhs, double rhs)
        {
            return lhs * rhs;
        }

        /// <summary>
        /// The arithmetic is double, so a zero divisor gives infinity or NaN instead of throwing.
        /// </summary>
        public static double Divide(double lhs, double rhs)
        {
            return lhs / rhs;
        }

        /// <summary>
        /// double.TryParse uses the current culture and leaves 0 in d on failure, so null or
        /// unparseable text returns 0.
        /// </summary>
        public static double String2Number(string s)
        {
            double d;
            double.TryParse(s, out d);
            return d;
        }

        /// <summary>
        /// Formats with the current culture, so the decimal separator depends on the machine's
        /// settings.
        /// </summary>
        public static string Number2String(double d)
        {
            return d.ToString();
        }
    }
}
