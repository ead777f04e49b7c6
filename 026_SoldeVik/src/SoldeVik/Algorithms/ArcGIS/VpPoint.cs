using ESRI.ArcGIS.Geometry;
using IxdaVan;

namespace SoldeVik.Algorithms.ArcGIS
{
    /// <summary>
    /// A point with its geometry used in distance calculations
    /// </summary>
    public class VpPoint
    {
        /// <summary>
        /// Geometry point x
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// Geometry point y
        /// </summary>
        public double Y { get; set; }
        /// <summary>
        /// Geometry base
        /// </summary>
        public IGeometry Geometry { get; set; }

        /// <summary>
        /// The default constructor
        /// </summary>
        public VpPoint() : this(0.0, 0.0 ){ }

        /// <summary>
        /// 带x, y坐标参数的构造函数
        /// </summary>
        /// <param name="x">The x</param>
        /// <param name="y">The y</param>
        public VpPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
        /// <summary>
        /// Calculate distance to other point
        /// </summary>
        /// <param name="dc">Distance calculator</param>
        /// <param name="other">VpPoint info</param>
        /// <returns>The result distance</returns>
        public virtual double DistanceToPoint(SpheroidDistance dc, VpPoint other)
        {
            return dc.DistanceBetweenPoints(this, other);
        }

        /// <summary>
        /// Calculate distance to multi point
        /// </summary>
        /// <param name="dc">Distance calculator</param>
        /// <param name="other">Multi point</param>
        /// <returns>The result distance</returns>
        public virtual double DistanceToMultipoint(SpheroidDistance dc, Multipoint2 other)
        {
            return other.DistanceToPoint(dc, this);
        }

        /// <summary>
        /// Calculate distance to polyline
        /// </summary>
        /// <param name="dc">Distance calculator</param>
        /// <param name="other">Polyline info</param>
        /// <returns>The result distance</returns>
        public virtual double DistanceToPolyline(SpheroidDistance dc, global::IxdaVan.Polyline other)
        {
            // Finds the nearest point on the line and the planar distance to it, without extending
            // the line past its ends.
            ESRI.ArcGIS.Geometry.IPolyline line = other.Geometry as ESRI.ArcGIS.Geometry.IPolyline;
            var pathPoint = new PointClass();
            double distance = 0.0;
            double noUsed = 0.0;
            bool rightSide = false;
            var extent = esriSegmentExtension.esriNoExtension;
            var p = Geometry as IPoint;
            bool random = false;
            var point = pathPoint;
            line.QueryPointAndDistance(extent, p, random, point, ref noUsed, ref distance,
                ref rightSide);
            // Geodesic mode measures again along the spheroid and uses that nearest point, so the
            // planar result above is not returned.
            if (dc.UseGeodesic)
            {
                double x = 0.0;
                double y = 0.0;
                double result = dc.DistanceToGeometry(this.Geometry as IPoint, other.Geometry, ref x, ref y);
                other.X = x;
                other.Y = y;
                return result;
            }
            // The nearest point on the line is written back into the target, so the caller can see
            // where the shortest distance ends.
            other.X = pathPoint.X;
            other.Y = pathPoint.Y;
            return distance;
        }

        /// <summary>
        /// Calculate distance to polygon
        /// </summary>
        /// <param name="dc">Distance calculator</param>
        /// <param name="other">Polygon info</param>
        /// <returns>The result distance</returns>
        public virtual double DistanceToPolygon(SpheroidDistance dc, Polygon2 other)
        {
            var pol = other.Geometry as IPolygon;
            var ring = new global::IxdaVan.Polyline
            {
                // The distance to a polygon is taken to its boundary rings, so a point inside the
                // polygon still gets a positive distance to its edge.
                Geometry = (pol as ITopologicalOperator).Boundary as IPolyline,
            };
            var result = DistanceToPolyline(dc, ring);
            // The nearest point found on the boundary is copied onto the polygon object for the
            // caller.
            other.X = ring.X;
            other.Y = ring.Y;
            return result;
        }
    }
}
