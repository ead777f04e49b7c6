/*
 * Measures distances, nearest points and bearings between ArcGIS geometries, either straight-line
 * in the data's own units or over the spheroid of the spatial reference given to the constructor.
 * The constructor reads the spheroid's axes and flattening and decides whether projected
 * coordinates must first be turned back into geographic ones. ToVpPoint wraps geometries as
 * VpPoint values, and DistanceBetween hands those back to VpPoint methods along with this
 * instance. Segment searches use helper algorithm classes, and point-to-point distances all go
 * through DistanceBetweenPoints. There, the UseGeodesic flag chooses between SphericalDistance and
 * a plain Euclidean formula.
 */
using ESRI.ArcGIS.Geometry;
using System;
using System.Runtime.CompilerServices;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
    public class SpheroidDistance
    {
        /// <summary>
        /// Projection target for ToVpPoint when it is asked to project.
        /// </summary>
        private ISpatialReference spatialReference;
        private bool useGeodesic;
        /// <summary>
        /// Mean radius (2a + b) / 3, which scales every spheroidal distance; it stays zero when the
        /// reference is neither geographic nor projected.
        /// </summary>
        private double meanRadius;
        private double semiMajorAxis;
        private double semiMinorAxis;
        private double flattening;
        /// <summary>
        /// True only for a non-geodesic instance built on a ProjectedCoordinateSystem. CreatePoint
        /// and UnprojectPoint then convert projected X/Y back to geographic coordinates before
        /// measuring.
        /// </summary>
        private bool unprojectCoordinates;
        /// <summary>
        /// Null unless the reference is projected; only read when unprojectCoordinates is set, so
        /// the Inverse calls never run on null.
        /// </summary>
        private IProjectedCoordinateSystem projectedCoordinateSystem;
        /// <summary>
        /// When set, DistanceBetweenSnapped writes the closest point pair back into its arguments;
        /// otherwise it only returns the distance.
        /// </summary>
        private bool isReversed;
        public bool UseGeodesic
        {
            get
            {
                return this.useGeodesic;
            }
            set
            {
                this.useGeodesic = value;
            }
        }
        public bool IsReversed
        {
            get
            {
                return this.isReversed;
            }
            set
            {
                this.isReversed = value;
            }
        }
        /// <summary>
        /// Spheroid parameters come from the reference itself if it is geographic, or from its
        /// underlying geographic system if it is projected. Any other reference leaves them at
        /// zero.
        /// </summary>
        public SpheroidDistance(ISpatialReference spatialReference, bool useGeodesic)
        {
            this.spatialReference = spatialReference;
            this.projectedCoordinateSystem = (spatialReference as IProjectedCoordinateSystem);
            // Tests the concrete ProjectedCoordinateSystem class, while the field above uses the
            // interface.
            this.unprojectCoordinates = (!useGeodesic && spatialReference as ProjectedCoordinateSystem != null);
            this.useGeodesic = useGeodesic;
            IGeographicCoordinateSystem geographicCoordinateSystem = null;
            if (!(spatialReference is IGeographicCoordinateSystem))
            {
                if (spatialReference is IProjectedCoordinateSystem)
                {
                    geographicCoordinateSystem = ((IProjectedCoordinateSystem)spatialReference).GeographicCoordinateSystem;
                }
            }
            else
            {
                geographicCoordinateSystem = (IGeographicCoordinateSystem)spatialReference;
            }
            if (geographicCoordinateSystem != null)
            {
                this.semiMajorAxis = geographicCoordinateSystem.Datum.Spheroid.SemiMajorAxis;
                this.semiMinorAxis = geographicCoordinateSystem.Datum.Spheroid.SemiMinorAxis;
                this.flattening = geographicCoordinateSystem.Datum.Spheroid.Flattening;
                this.meanRadius = (2 * this.semiMajorAxis + this.semiMinorAxis) / 3.0;
            }
        }
        /// <summary>
        /// Dispatches on the second geometry's type and lets the first point do the work, passing
        /// this instance so it can measure with the same settings. Types other than the four listed
        /// give 0.0 rather than an error.
        /// </summary>
        public double DistanceBetween(VpPoint point, VpPoint other)
        {
            switch (other.Geometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    return point.DistanceToPoint(this, other);
                case esriGeometryType.esriGeometryMultipoint:
                    return point.DistanceToMultipoint(this, other as Multipoint2);
                case esriGeometryType.esriGeometryPolyline:
                    return point.DistanceToPolyline(this, other as Polyline);
                case esriGeometryType.esriGeometryPolygon:
                    return point.DistanceToPolygon(this, other as Polygon2);
                default:
                    return 0.0;
            }
        }
        /// <summary>
        /// Finds the minimum distance between two segment collections. The geodesic path uses the
        /// ellipsoid helper with this instance's spheroid values, and the planar path uses
        /// SegmentDistance. The segment indices found here are local and discarded.
        /// </summary>
        public double DistanceBetweenSnapped(VpPoint first, VpPoint second)
        {
            ISegmentCollection firstSegments = first.Geometry as ISegmentCollection;
            ISegmentCollection secondSegments = second.Geometry as ISegmentCollection;
            int? firstIndex = null;
            int? secondIndex = null;
            ESRI.ArcGIS.esriSystem.WKSPoint firstPoint = default(ESRI.ArcGIS.esriSystem.WKSPoint);
            ESRI.ArcGIS.esriSystem.WKSPoint secondPoint = default(ESRI.ArcGIS.esriSystem.WKSPoint);
            double result;
            if (this.IsReversed)
            {
                if (this.UseGeodesic)
                {
                    result = EllipsoidGeodesic.MinimumDistanceBetweenSegments(firstSegments, secondSegments, ref firstPoint, ref secondPoint, this.semiMajorAxis, this.semiMinorAxis, this.flattening, this.meanRadius);
                }
                else
                {
                    result = SegmentDistance.FindClosestSegments(firstSegments, secondSegments, ref firstPoint, ref secondPoint, ref firstIndex, ref secondIndex);
                }
                // Closest points are copied onto the caller's objects, so the same VpPoint
                // instances now carry the snapped coordinates.
                first.X = firstPoint.X;
                first.Y = firstPoint.Y;
                second.X = secondPoint.X;
                second.Y = secondPoint.Y;
            }
            else
            {
                if (this.UseGeodesic)
                {
                    result = EllipsoidGeodesic.MinimumDistanceBetweenSegments(firstSegments, secondSegments, ref firstPoint, ref secondPoint, this.semiMajorAxis, this.semiMinorAxis, this.flattening, this.meanRadius);
                }
                else
                {
                    // The planar, non-reversed path asks only for indices, so no closest points
                    // are computed.
                    result = SegmentDistance.FindClosestSegmentIndices(firstSegments, secondSegments, ref firstIndex, ref secondIndex);
                }
            }
            return result;
        }
        /// <summary>
        /// Always planar, whatever UseGeodesic says. Indices start at -1, and reading .Value
        /// afterwards requires the helper to leave them non-null; the closest points overwrite the
        /// X/Y of both arguments.
        /// </summary>
        public double NearestSegmentDistance(VpPoint first, VpPoint second, ref int firstSegmentIndex, ref int secondSegmentIndex)
        {
            ISegmentCollection firstSegments = first.Geometry as ISegmentCollection;
            ISegmentCollection secondSegments = second.Geometry as ISegmentCollection;
            ESRI.ArcGIS.esriSystem.WKSPoint firstPoint = default(ESRI.ArcGIS.esriSystem.WKSPoint);
            ESRI.ArcGIS.esriSystem.WKSPoint secondPoint = default(ESRI.ArcGIS.esriSystem.WKSPoint);
            int? firstIndex = new int?(-1);
            int? secondIndex = new int?(-1);
            double result = SegmentDistance.FindClosestSegments(firstSegments, secondSegments, ref firstPoint, ref secondPoint, ref firstIndex, ref secondIndex);
            firstSegmentIndex = firstIndex.Value;
            secondSegmentIndex = secondIndex.Value;
            first.X = firstPoint.X;
            first.Y = firstPoint.Y;
            second.X = secondPoint.X;
            second.Y = secondPoint.Y;
            return result;
        }
        /// <summary>
        /// Arithmetic mean of the coordinates; in geodesic mode these are degrees, so this is a
        /// midpoint in longitude/latitude space, not along the spheroid.
        /// </summary>
        private VpPoint Midpoint(VpPoint first, VpPoint second)
        {
            return new VpPoint((first.X + second.X) / 2.0, (first.Y + second.Y) / 2.0);
        }
        /// <summary>
        /// The geometry must be a polyline. Each segment is treated as the straight line between
        /// its end vertices: the previous ToPoint becomes the next start. The best candidate over
        /// all segments wins. With zero segments the result stays double.MaxValue and
        /// nearestX/nearestY keep the caller's values.
        /// </summary>
        public double DistanceToGeometry(IPoint point, IGeometry geometry, ref double nearestX, ref double nearestY)
        {
            // CreatePoint unprojects the query point when needed, matching the unprojection
            // FindNearestGeodesicPoint applies to segment ends.
            VpPoint vpPoint = this.CreatePoint(point);
            VpPoint source = vpPoint;
            IPolyline polyline = geometry as IPolyline;
            double minDistance = 1.7976931348623157E+308;
            double fromX;
            double fromY;
            polyline.FromPoint.QueryCoords(out fromX, out fromY);
            ISegmentCollection segmentCollection = polyline as ISegmentCollection;
            for (int i = 0; i < segmentCollection.SegmentCount; i++)
            {
                double toX;
                double toY;
                segmentCollection.get_Segment(i).ToPoint.QueryCoords(out toX, out toY);
                double candidateX;
                double candidateY;
                double distance = this.FindNearestGeodesicPoint(source, fromX, fromY, toX, toY, out candidateX, out candidateY);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearestX = candidateX;
                    nearestY = candidateY;
                }
                fromX = toX;
                fromY = toY;
            }
            return minDistance;
        }
        /// <summary>
        /// Narrows the segment toward its closest point by repeated halving. It compares the
        /// distances from the point to the start, end and midpoint. Returned coordinates are in the
        /// unprojected space when unprojection is active.
        /// </summary>
        public double FindNearestGeodesicPoint(VpPoint point, double startX, double startY, double endX, double endY, out double nearestX, out double nearestY)
        {
            if (this.unprojectCoordinates)
            {
                VpPoint start = this.UnprojectPoint(startX, startY);
                startX = start.X;
                startY = start.Y;
                VpPoint end = this.UnprojectPoint(endX, endY);
                endX = end.X;
                endY = end.Y;
            }
            VpPoint startPoint = new VpPoint(startX, startY);
            VpPoint endPoint = new VpPoint(endX, endY);
            VpPoint midPoint = this.Midpoint(startPoint, endPoint);
            double startDistance = this.DistanceBetweenPoints(point, startPoint);
            double endDistance = this.DistanceBetweenPoints(point, endPoint);
            double midDistance = this.DistanceBetweenPoints(point, midPoint);
            // Stops once the midpoint distance is within a relative 1e-5 of the start distance;
            // for example, start 100 and mid 100.0005 gives 0.0005 / 100.0005 ≈ 5e-6, which ends
            // the loop.
            while (Math.Abs(midDistance - startDistance) / midDistance > 1E-05)
            {
                // Distance grows from start through mid to end, so the minimum lies in the first
                // half.
                if (startDistance <= midDistance && midDistance <= endDistance)
                {
                    endPoint = midPoint;
                    endDistance = midDistance;
                }
                else if (endDistance <= midDistance && midDistance <= startDistance)
                {
                    startPoint = midPoint;
                    startDistance = midDistance;
                }
                else
                {
                    // Mid is the farthest of the three and the start is nearest, so the start
                    // endpoint is returned directly.
                    if (startDistance <= endDistance && endDistance <= midDistance)
                    {
                        nearestX = startPoint.X;
                        nearestY = startPoint.Y;
                        return startDistance;
                    }
                    if (endDistance <= startDistance && startDistance <= midDistance)
                    {
                        nearestX = endPoint.X;
                        nearestY = endPoint.Y;
                        return endDistance;
                    }
                    // Mid is nearer than both ends, so the minimum is inside. Quarter points
                    // decide whether it lies left of mid, right of mid, or between the two
                    // quarters.
                    VpPoint firstQuarter = this.Midpoint(startPoint, midPoint);
                    VpPoint lastQuarter = this.Midpoint(endPoint, midPoint);
                    double firstQuarterDistance = this.DistanceBetweenPoints(point, firstQuarter);
                    double lastQuarterDistance = this.DistanceBetweenPoints(point, lastQuarter);
                    if (firstQuarterDistance <= midDistance)
                    {
                        endPoint = midPoint;
                        endDistance = midDistance;
                    }
                    else if (lastQuarterDistance <= midDistance)
                    {
                        startPoint = midPoint;
                        startDistance = midDistance;
                    }
                    else
                    {
                        startPoint = firstQuarter;
                        endPoint = lastQuarter;
                    }
                }
                midPoint = this.Midpoint(startPoint, endPoint);
                midDistance = this.DistanceBetweenPoints(point, midPoint);
            }
            nearestX = midPoint.X;
            nearestY = midPoint.Y;
            return midDistance;
        }
        /// <summary>
        /// With project set, the input geometry is reprojected in place, so the caller's object
        /// changes. Points receive coordinates, while multipoints, polylines and polygons only wrap
        /// the geometry; other types return null.
        /// </summary>
        public VpPoint ToVpPoint(IGeometry geometry, bool project)
        {
            if (project)
            {
                geometry.Project(this.spatialReference);
            }
            switch (geometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    return this.CreatePoint(geometry as IPoint);
                case esriGeometryType.esriGeometryMultipoint:
                    return this.CreateMultipoint(geometry);
                case esriGeometryType.esriGeometryPolyline:
                    return this.CreatePolyline(geometry);
                case esriGeometryType.esriGeometryPolygon:
                    return this.CreatePolygon(geometry);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Inverse with a count of 1 converts the single projected coordinate to geographic
        /// longitude/latitude in the same array slot. The original geometry is kept on the result.
        /// </summary>
        private VpPoint CreatePoint(IPoint point)
        {
            double x;
            double y;
            point.QueryCoords(out x, out y);
            if (this.unprojectCoordinates)
            {
                ESRI.ArcGIS.esriSystem.WKSPoint[] array = new ESRI.ArcGIS.esriSystem.WKSPoint[]
                {
                    new ESRI.ArcGIS.esriSystem.WKSPoint
                    {
                        X = x,
                        Y = y
                    }
                };
                this.projectedCoordinateSystem.Inverse(1, ref array[0]);
                x = array[0].X;
                y = array[0].Y;
            }
            return new VpPoint
            {
                X = x,
                Y = y,
                Geometry = point
            };
        }
        /// <summary>
        /// Same conversion as CreatePoint for bare coordinates, with no geometry attached.
        /// </summary>
        private VpPoint UnprojectPoint(double x, double y)
        {
            if (this.unprojectCoordinates)
            {
                ESRI.ArcGIS.esriSystem.WKSPoint[] array = new ESRI.ArcGIS.esriSystem.WKSPoint[]
                {
                    new ESRI.ArcGIS.esriSystem.WKSPoint
                    {
                        X = x,
                        Y = y
                    }
                };
                this.projectedCoordinateSystem.Inverse(1, ref array[0]);
                x = array[0].X;
                y = array[0].Y;
            }
            return new VpPoint
            {
                X = x,
                Y = y
            };
        }
        private VpPoint CreateMultipoint(IGeometry geometry)
        {
            return new Multipoint2
            {
                Geometry = geometry
            };
        }
        private VpPoint CreatePolyline(IGeometry geometry)
        {
            return new Polyline
            {
                Geometry = geometry
            };
        }
        private VpPoint CreatePolygon(IGeometry geometry)
        {
            return new Polygon2
            {
                Geometry = geometry
            };
        }
        public double DistanceToPointGeometry(VpPoint point, IPoint other)
        {
            return this.DistanceBetweenPoints(point, this.CreatePoint(other));
        }
        /// <summary>
        /// In geodesic mode Y is passed as latitude and X as longitude, both expected in degrees.
        /// Otherwise the result is Euclidean in the coordinate units.
        /// </summary>
        public double DistanceBetweenPoints(VpPoint first, VpPoint second)
        {
            double result;
            if (this.useGeodesic)
            {
                result = this.SphericalDistance(first.Y, first.X, second.Y, second.X);
            }
            else
            {
                double deltaX = second.X - first.X;
                double deltaY = second.Y - first.Y;
                result = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            }
            return result;
        }
        /// <summary>
        /// Inputs are degrees, scaled to radians by π/180; negating both latitudes leaves every
        /// squared-sine term unchanged. The half central angle comes from atan2 of the two
        /// square-rooted terms, and the flattening corrections then adjust the spherical arc.
        /// Example: (0,0) to (0,90) gives haversine 0.5 and complement 0.5, so halfAngle is π/4.
        /// Both correction products are zero, so the distance is π/2 × meanRadius.
        /// </summary>
        public double SphericalDistance(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            longitude1 *= 0.017453292519943295;
            latitude1 *= -0.017453292519943295;
            longitude2 *= 0.017453292519943295;
            latitude2 *= -0.017453292519943295;
            double meanLatitude = (latitude1 + latitude2) / 2.0;
            double halfLatitudeDifference = (latitude1 - latitude2) / 2.0;
            double halfLongitudeDifference = (longitude1 - longitude2) / 2.0;
            double sinHalfLatitude = Math.Sin(halfLatitudeDifference);
            double sinSquaredLatitude = sinHalfLatitude * sinHalfLatitude;
            double cosSquaredLatitude = 1.0 - sinSquaredLatitude;
            double sinHalfLongitude = Math.Sin(halfLongitudeDifference);
            double sinSquaredLongitude = sinHalfLongitude * sinHalfLongitude;
            double cosSquaredLongitude = 1.0 - sinSquaredLongitude;
            double sinMeanLatitude = Math.Sin(meanLatitude);
            double sinSquaredMean = sinMeanLatitude * sinMeanLatitude;
            double cosSquaredMean = 1.0 - sinSquaredMean;
            double haversine = sinSquaredLatitude * cosSquaredLongitude + cosSquaredMean * sinSquaredLongitude;
            double complement = cosSquaredLatitude * cosSquaredLongitude + sinSquaredMean * sinSquaredLongitude;
            double sqrtHaversine = Math.Sqrt(haversine);
            double sqrtComplement = Math.Sqrt(complement);
            double halfAngle = Math.Atan2(sqrtHaversine, sqrtComplement);
            // Correction terms divide by complement and haversine, so they need both to be
            // non-zero.
            double factor = 3.0 * sqrtHaversine * sqrtComplement / halfAngle;
            double firstCorrection = (factor - 1.0) / (2.0 * complement);
            double secondCorrection = (factor + 1.0) / (2.0 * haversine);
            return 2.0 * halfAngle * this.meanRadius * (1.0 + this.flattening * firstCorrection * sinSquaredMean * cosSquaredLatitude - this.flattening * secondCorrection * cosSquaredMean * sinSquaredLatitude);
        }
        /// <summary>
        /// Reads X as longitude and Y as latitude in degrees with no unprojection. The atan2 takes
        /// the northward component first and the eastward component second, so the angle is
        /// measured counter-clockwise from east.
        /// </summary>
        public double AzimuthBetween(IPoint fromPoint, IPoint toPoint)
        {
            double fromX;
            double fromY;
            fromPoint.QueryCoords(out fromX, out fromY);
            double toX;
            double toY;
            toPoint.QueryCoords(out toX, out toY);
            double fromLongitude = 0.017453292519943295 * fromX;
            double toLongitude = 0.017453292519943295 * toX;
            double fromLatitude = 0.017453292519943295 * fromY;
            double toLatitude = 0.017453292519943295 * toY;
            double angle = SoldeVik.Algorithms.Core.XtUtils.ConvertToDegrees(Math.Atan2(Math.Cos(fromLatitude) * Math.Sin(toLatitude) - Math.Sin(fromLatitude) * Math.Cos(toLatitude) * Math.Cos(toLongitude - fromLongitude), Math.Sin(toLongitude - fromLongitude) * Math.Cos(toLatitude)));
            // Turns the east-based angle into a clockwise-from-north bearing. East (0) becomes 90
            // and north (90) becomes 0, while south (-90) becomes 180.
            if (angle <= 90.0 && angle >= -90.0)
            {
                angle = 90.0 - angle;
            }
            else if (angle >= 90.0 && angle <= 180.0)
            {
                // Angles in (90, 180] map to negative bearings; for example, north-west at 135
                // gives -45.
                angle -= 90.0;
                angle = -angle;
            }
            else
            {
                // Angles below -90 stay negative; for example, south-west at -135 gives -270 + 135
                // = -135.
                angle = -270.0 - angle;
            }
            // With the branches above, the bearing falls in (-180, 180], and these wraps keep any
            // value reaching ±360 within one turn.
            if (angle >= 360.0)
            {
                angle -= 360.0;
            }
            else if (angle <= -360.0)
            {
                angle += 360.0;
            }
            return angle;
        }
    }
}
