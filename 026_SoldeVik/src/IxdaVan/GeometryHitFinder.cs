/*
 * Finds, one candidate per call, a feature whose shape yields a point against a fixed primary
 * geometry. TryFindNextHit reads each candidate object id in turn, loads its shape, optionally
 * projects it and hands it to FindPoint. FindPoint dispatches on the primary geometry type and
 * then on the candidate type, swapping arguments so each pair reaches one of two workers.
 * IntersectMultipoint tests multipoint vertices against the other shape, and IntersectPoly takes a
 * topological intersection with fallbacks. The position in the candidate array is kept between
 * calls, so repeated calls walk the array once.
 */
using System.Collections.Generic;
using SoldeVik.Algorithms.Core;
using SoldeVik.Utils.AL;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    /// <summary>
    /// Walks through candidate features and derives hit points between each candidate geometry and a primary geometry.
    /// </summary>
    internal class GeometryHitFinder
    {
        private readonly ISpatialReference targetSpatialReference;
        private readonly IGeometry geometry;
        private readonly int[] candidates;
        private readonly IFeatureClass candidateFeatureClass;
        /// <summary>
        /// Position of the next candidate to test; it only grows, so a candidate is never revisited
        /// and a finder cannot be rewound.
        /// </summary>
        private int index;

        public GeometryHitFinder(IGeometry geometry, IFeatureClass candidateFeatureClass, int[] candidates, ISpatialReference targetSpatialReference = null)
        {
            this.geometry = geometry;
            this.candidateFeatureClass = candidateFeatureClass;
            this.candidates = candidates;
            this.targetSpatialReference = targetSpatialReference;
        }

        /// <summary>
        /// Advances to the next candidate whose geometry yields a hit point against the primary geometry.
        /// </summary>
        /// <param name="oid">Object id of the candidate that was hit, or -1.</param>
        /// <param name="outPoints">The hit points found.</param>
        /// <returns>True if a further candidate was hit.</returns>
        public bool TryFindNextHit(out int oid, out List<Point2D> outPoints)
        {
            // On a false return the caller sees oid -1 and an empty list, and every call gets a
            // fresh list so earlier results are not appended to.
            oid = -1;
            outPoints = new List<Point2D>();
            for (; index < candidates.Length;)
            {
                // The index advances before the tests, so a skipped or failing candidate is not
                // retried. Example: with candidates {5, 9, 12} and 5 hit, the first call returns 5
                // and leaves index at 1, and the next call starts at 9.
                var value = candidates[index++];
                var geom = candidateFeatureClass.GetFeature(value).Shape;
                if (GeometryUtils.IsNullOrEmpty(geom)) continue;
                // Project changes the shape object in place, so it is in the target coordinate
                // system before any relational test.
                if (targetSpatialReference != null) geom.Project(targetSpatialReference);
                if (!FindPoint(geometry, geom, outPoints)) continue;
                oid = value;
                return true;
            }

            return false;
        }

        private static bool FindPoint(IGeometry fromGeometry, IGeometry toGeometry, List<Point2D> points)
        {
            // A point primary geometry is its own hit: its coordinates are added and true returned
            // without looking at the candidate.
            switch (fromGeometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    double x, y;
                    ((IPoint)fromGeometry).QueryCoords(out x, out y);
                    points.Add(new Point2D { X = x, Y = y });
                    return true;
                case esriGeometryType.esriGeometryPolyline:
                    return PointOnPolyline(fromGeometry, toGeometry, points);
                case esriGeometryType.esriGeometryPolygon:
                    return PointOnPolygon(fromGeometry, toGeometry, points);
                case esriGeometryType.esriGeometryMultipoint:
                    return PointInMultipoint(fromGeometry, toGeometry, points);
                default:
                    return false;
            }
        }

        private static bool PointOnPolyline(IGeometry fromGeometry, IGeometry toGeometry, List<Point2D> points)
        {
            switch (toGeometry.GeometryType)
            {
                // Arguments are swapped here so the point case of FindPoint reports the candidate
                // point itself.
                case esriGeometryType.esriGeometryPoint: return FindPoint(toGeometry, fromGeometry, points);
                case esriGeometryType.esriGeometryPolyline: return IntersectPoly(fromGeometry, toGeometry, points);
                // Swapped so PointOnPolygon sees the polygon first; it then reaches IntersectPoly
                // with the polygon as fromGeometry and the polyline as toGeometry.
                case esriGeometryType.esriGeometryPolygon: return PointOnPolygon(toGeometry, fromGeometry, points);
                // The multipoint is passed second because IntersectMultipoint iterates the
                // vertices of its second argument.
                case esriGeometryType.esriGeometryMultipoint: return IntersectMultipoint(fromGeometry, toGeometry, points);
                default: return false;
            }
        }

        private static bool PointOnPolygon(IGeometry fromGeometry, IGeometry toGeometry, List<Point2D> points)
        {
            switch (toGeometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint: return FindPoint(toGeometry, fromGeometry, points);
                case esriGeometryType.esriGeometryPolyline: return IntersectPoly(fromGeometry, toGeometry, points);
                case esriGeometryType.esriGeometryPolygon: return IntersectPoly(fromGeometry, toGeometry, points);
                case esriGeometryType.esriGeometryMultipoint: return IntersectMultipoint(fromGeometry, toGeometry, points);
                default: return false;
            }
        }

        private static bool PointInMultipoint(IGeometry fromGeometry, IGeometry toGeometry, List<Point2D> points)
        {
            switch (toGeometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint: return FindPoint(toGeometry, fromGeometry, points);
                // Swapping sends the pair to PointOnPolyline with the multipoint second, so it
                // lands in IntersectMultipoint iterating this multipoint's vertices.
                case esriGeometryType.esriGeometryPolyline: return PointOnPolyline(toGeometry, fromGeometry, points);
                case esriGeometryType.esriGeometryPolygon: return PointOnPolygon(toGeometry, fromGeometry, points);
                case esriGeometryType.esriGeometryMultipoint: return IntersectPoly(fromGeometry, toGeometry, points);
                default: return false;
            }
        }

        private static bool IntersectMultipoint(IGeometry fromGeometry, IGeometry toGeometry, List<Point2D> points)
        {
            // Returns after the first vertex of toGeometry that lies inside or on fromGeometry, so
            // at most one point is added; false only when no vertex qualifies.
            var operatorFrm = (IRelationalOperator)fromGeometry;
            foreach (var point in GeometryUtils.AsEnumerable((IPointCollection)toGeometry))
            {
                if (!operatorFrm.Contains(point) && !operatorFrm.Touches(point)) continue;
                double x, y;
                point.QueryCoords(out x, out y);
                points.Add(new Point2D { X = x, Y = y });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always adds exactly one point and returns true, so any pair routed here counts as a hit
        /// even when the shapes do not meet.
        /// </summary>
        private static bool IntersectPoly(IGeometry fromGeometry, IGeometry toGeometry, List<Point2D> points)
        {
            double outX = 0;
            double outY = 0;
            // For disjoint shapes the start point of toGeometry is used; if toGeometry is not a
            // polycurve the coordinates stay at 0, 0.
            if (((IRelationalOperator)fromGeometry).Disjoint(toGeometry)) GetFirstPoint(toGeometry, ref outX, ref outY);
            else
            {
                // A zero-dimension intersection gives the crossing or touching points; the first
                // one is taken.
                var interPoints = ((ITopologicalOperator)fromGeometry).Intersect(toGeometry, esriGeometryDimension.esriGeometry0Dimension) as IPointCollection;
                if (interPoints != null && interPoints.PointCount > 0) interPoints.get_Point(0).QueryCoords(out outX, out outY);
                else
                {
                    // fall back to the linear intersection, then to the first point of the other geometry
                    var interGeometry = ((ITopologicalOperator)fromGeometry).Intersect(toGeometry, esriGeometryDimension.esriGeometry1Dimension) as IPointCollection;
                    // Shapes that meet only along shared segments give no isolated points, so the
                    // first vertex of the linear overlap is used, and when that is empty too, the
                    // start point of toGeometry.
                    if (interGeometry == null || interGeometry.PointCount <= 0) GetFirstPoint(toGeometry, ref outX, ref outY);
                    else interGeometry.get_Point(0).QueryCoords(out outX, out outY);
                }
            }
            points.Add(new Point2D { X = outX, Y = outY });
            return true;
        }

        private static void GetFirstPoint(IGeometry geom, ref double X, ref double Y)
        {
            // Only polylines and polygons are polycurves; other types leave X and Y as the caller
            // set them.
            if (geom is IPolycurve polyCurve) polyCurve.FromPoint.QueryCoords(out X, out Y);
        }
    }
}
