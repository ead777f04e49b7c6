/*
 * Computes the shortest spheroidal distance between ArcGIS multipoint, polyline and polygon
 * geometries, returning the distance and writing the nearest locations into the X and Y of both
 * operands as a side effect. Each class overrides the four DistanceTo methods of VpPoint. Mixed
 * pairs are handed to the simpler side: polylines and polygons defer to a multipoint, and polygons
 * defer to a polyline. Polygons are reduced to their boundary polylines, and polyline pairs go to
 * dc.DistanceBetweenSnapped. Callers should read X and Y only after the call has returned.
 */
using SoldeVik.Algorithms.ArcGIS;

namespace IxdaVan
{
    // IMultipoint.
    public class Multipoint2 : VpPoint
    {
        /// <summary>
        /// Converts each vertex to a VpPoint, measures from it to other, and keeps the minimum,
        /// moving this X and Y to the winning vertex. With no vertices the loop never runs, so the
        /// result is double.MaxValue and X and Y are left unchanged.
        /// </summary>
        public override double DistanceToPoint(SpheroidDistance dc, VpPoint other)
        {
            var mps = (ESRI.ArcGIS.Geometry.IPointCollection)Geometry;
            double distmp = double.MaxValue;
            for (var mpIndex = 0; mpIndex < mps.PointCount; ++mpIndex)
            {
                var filtVP = dc.ToVpPoint(mps.get_Point(mpIndex), false);
                var dist2 = filtVP.DistanceToPoint(dc, other);
                if (dist2 < distmp)
                {
                    distmp = dist2;
                    X = filtVP.X;
                    Y = filtVP.Y;
                }
            }

            return distmp;
        }

        /// <summary>
        /// Tries every vertex pair, so 3 and 4 vertices give 12 distance calls, and stores the
        /// closest pair's coordinates on both this and other.
        /// </summary>
        public override double DistanceToMultipoint(SpheroidDistance dc, Multipoint2 other)
        {
            var mps = (ESRI.ArcGIS.Geometry.IPointCollection)Geometry;
            double distmp = double.MaxValue;
            for (var mpIndex = 0; mpIndex < mps.PointCount; ++mpIndex)
            {
                var filtVP = dc.ToVpPoint(mps.get_Point(mpIndex), false);
                var mps2 = (ESRI.ArcGIS.Geometry.IPointCollection)other.Geometry;
                for (var mpIndex2 = 0; mpIndex2 < mps2.PointCount; ++mpIndex2)
                {
                    var filtVP2 = dc.ToVpPoint(mps2.get_Point(mpIndex2), false);
                    double dist = filtVP.DistanceToPoint(dc, filtVP2);
                    if (dist < distmp)
                    {
                        distmp = dist;
                        X = filtVP.X;
                        Y = filtVP.Y;
                        other.X = filtVP2.X;
                        other.Y = filtVP2.Y;
                    }
                }
            }

            return distmp;
        }

        /// <summary>
        /// Each per-vertex call overwrites other.X and other.Y with its own nearest point on the
        /// polyline, so those values are captured into xx and yy only when the vertex beats the
        /// current minimum.
        /// </summary>
        public override double DistanceToPolyline(SpheroidDistance dc, Polyline other)
        {
            var mps = (ESRI.ArcGIS.Geometry.IPointCollection)Geometry;
            double distmp = double.MaxValue;
            int segMpIndex = -1;
            double xx = 0d, yy = 0d;
            for (var mpIndex = 0; mpIndex < mps.PointCount; ++mpIndex)
            {
                double dist = dc.ToVpPoint(mps.get_Point(mpIndex), false).DistanceToPolyline(dc, other);
                if (dist < distmp)
                {
                    xx = other.X;
                    yy = other.Y;
                    segMpIndex = mpIndex;
                    distmp = dist;
                }
            }

            // Puts back the winning vertex's nearest point, because the last loop iteration left
            // its own values on other. With no vertices this writes 0 and 0.
            other.X = xx;
            other.Y = yy;
            if (segMpIndex >= 0)
            {
                // Takes the winning vertex's coordinates from the geometry by its index, since
                // only the index was kept during the scan.
                mps.get_Point(segMpIndex).QueryCoords(out xx, out yy);
                X = xx;
                Y = yy;
            }

            return distmp;
        }

        /// <summary>
        /// Uses the same capture-and-restore pattern as DistanceToPolyline, with each vertex
        /// measured against the polygon.
        /// </summary>
        public override double DistanceToPolygon(SpheroidDistance dc, Polygon2 other)
        {
            var mps = (ESRI.ArcGIS.Geometry.IPointCollection)Geometry;
            double distmp = double.MaxValue;
            int segMpIndex = -1;
            double xx = 0d, yy = 0d;
            for (var mpIndex = 0; mpIndex < mps.PointCount; ++mpIndex)
            {
                double dist = dc.ToVpPoint(mps.get_Point(mpIndex), false).DistanceToPolygon(dc, other);
                if (dist < distmp)
                {
                    xx = other.X;
                    yy = other.Y;
                    segMpIndex = mpIndex;
                    distmp = dist;
                }
            }

            other.X = xx;
            other.Y = yy;
            if (segMpIndex >= 0)
            {
                mps.get_Point(segMpIndex).QueryCoords(out xx, out yy);
                X = xx;
                Y = yy;
            }

            return distmp;
        }
    }

    // IPolyline.
    public class Polyline : VpPoint
    {
        public override double DistanceToPoint(SpheroidDistance dc, VpPoint other)
        {
            return other.DistanceToPolyline(dc, this);
        }

        public override double DistanceToMultipoint(SpheroidDistance dc, Multipoint2 other)
        {
            return other.DistanceToPolyline(dc, this);
        }

        public override double DistanceToPolyline(SpheroidDistance dc, Polyline other)
        {
            return dc.DistanceBetweenSnapped(this, other);
        }

        public override double DistanceToPolygon(SpheroidDistance dc, Polygon2 other)
        {
            // Measures against the polygon's boundary polyline, so the result is the distance to
            // its edge and not to its filled area.
            var polygon = other.Geometry as ESRI.ArcGIS.Geometry.IPolygon;
            var other_polyline = new Polyline
            {
                Geometry = ((ESRI.ArcGIS.Geometry.ITopologicalOperator)polygon).Boundary
            };
            double rd = DistanceToPolyline(dc, other_polyline);
            // Moves the nearest point found on the temporary boundary polyline onto the polygon
            // operand that the caller holds.
            other.X = other_polyline.X;
            other.Y = other_polyline.Y;
            return rd;
        }
    }

    // IPolygon.
    public class Polygon2 : VpPoint
    {
        public override double DistanceToPoint(SpheroidDistance dc, VpPoint other)
        {
            return other.DistanceToPolygon(dc, this);
        }

        public override double DistanceToMultipoint(SpheroidDistance dc, Multipoint2 other)
        {
            return other.DistanceToPolygon(dc, this);
        }

        public override double DistanceToPolyline(SpheroidDistance dc, Polyline other)
        {
            return other.DistanceToPolygon(dc, this);
        }

        public override double DistanceToPolygon(SpheroidDistance dc, Polygon2 other)
        {
            // Both polygons are turned into boundary polylines, so the distance is measured edge
            // to edge.
            var polyline1 = new Polyline
            {
                Geometry = ((ESRI.ArcGIS.Geometry.ITopologicalOperator)Geometry).Boundary
            };
            var polyline2 = new Polyline
            {
                Geometry = ((ESRI.ArcGIS.Geometry.ITopologicalOperator)other.Geometry).Boundary
            };
            double rd = polyline1.DistanceToPolyline(dc, polyline2);
            // Copies the nearest points from the temporary polylines back onto the two polygons.
            X = polyline1.X;
            Y = polyline1.Y;
            other.X = polyline2.X;
            other.Y = polyline2.Y;
            return rd;
        }
    }
}
