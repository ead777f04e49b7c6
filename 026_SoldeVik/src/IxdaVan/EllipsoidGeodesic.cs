/*
 * Finds the shortest distance over the ellipsoid between two segment collections and the pair of
 * points where that distance occurs. MinimumDistanceBetweenSegments reads both segment arrays and
 * takes the spatial reference of the first segment. It then either hands the work to
 * GeometryMatcher or compares every segment pair through an EllipsoidGeodesic instance. For each
 * pair, projected endpoints are turned into geographic coordinates with the projection's Inverse.
 * SegmentToSegmentDistance then reduces the pair to point-to-segment searches, which bisect
 * between endpoints and measure each probe with the Andoyer point distance. Distances come out in
 * the units of the earth radius passed in.
 */
using System;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
    /// <summary>
    /// Holds the ellipsoid parameters and the optional projection used to turn sampled points back
    /// into longitude and latitude; flattening and earthRadius are the values that enter the
    /// distance formula.
    /// </summary>
    internal class EllipsoidGeodesic
    {
        /// <summary>
        /// Null when the shapes are not in a projected system; sampled points are then used without
        /// inversion.
        /// </summary>
        private readonly IProjectedCoordinateSystem projection;
        private readonly double semiMajorAxis;
        private readonly double semiMinorAxis;
        private readonly double flattening;
        private readonly double earthRadius;

        public EllipsoidGeodesic(IProjectedCoordinateSystem projection, double semiMajorAxis, double semiMinorAxis, double flattening, double earthRadius)
        {
            this.projection = projection;
            this.semiMajorAxis = semiMajorAxis;
            this.semiMinorAxis = semiMinorAxis;
            this.flattening = flattening;
            this.earthRadius = earthRadius;
        }

        /// <summary>
        /// Returns the minimum distance between the two collections and writes the nearest point of
        /// each into firstPoint and secondPoint.
        /// </summary>
        public static double MinimumDistanceBetweenSegments(ISegmentCollection first, ISegmentCollection second, ref WKSPoint firstPoint, ref WKSPoint secondPoint, double semiMajorAxis, double semiMinorAxis, double flattening, double earthRadius)
        {
            double minDistance = double.MaxValue;
            int firstCount = first.SegmentCount;
            int secondCount = second.SegmentCount;
            ISegment[] firstSegments = new ISegment[firstCount];
            ISegment[] secondSegments = new ISegment[secondCount];
            ShapeReader.GeometryBridge.QuerySegments(first, 0, ref firstSegments);
            ShapeReader.GeometryBridge.QuerySegments(second, 0, ref secondSegments);
            // The matcher path runs only when both collections have more than five segments and
            // neither contains curves; otherwise every pair is compared, so 4 and 100 segments
            // give 400 pair checks.
            bool fewSegments = firstCount <= 5 || secondCount <= 5;
            bool firstNonLinear = false;
            bool secondNonLinear = false;
            first.HasNonLinearSegments(ref firstNonLinear);
            second.HasNonLinearSegments(ref secondNonLinear);
            // The first segment's spatial reference stands for both collections; when it is not
            // projected, the cast gives null and coordinates pass through untransformed.
            ISpatialReference spatialReference = firstSegments[0].SpatialReference;
            IProjectedCoordinateSystem projectedCoordinateSystem = spatialReference as IProjectedCoordinateSystem;
            EllipsoidGeodesic geodesic = new EllipsoidGeodesic(projectedCoordinateSystem, semiMajorAxis, semiMinorAxis, flattening, earthRadius);
            XtWKSPoint firstCandidate = default(XtWKSPoint);
            XtWKSPoint secondCandidate = default(XtWKSPoint);
            // The incoming ref points seed the results, so they come back unchanged if the pair
            // loop never finds a distance below double.MaxValue.
            XtWKSPoint firstResult = GeometryHelper.WksPointToXtPoint(firstPoint);
            XtWKSPoint secondResult = GeometryHelper.WksPointToXtPoint(secondPoint);

            if (!firstNonLinear && !secondNonLinear && !fewSegments)
            {
                // The matcher receives the seeded result points by ref and replaces them with the
                // pair it settles on.
                GeometryMatcher matcher = new GeometryMatcher(geodesic, projectedCoordinateSystem, spatialReference, first as IGeometry, second as IGeometry, firstSegments, secondSegments);
                minDistance = matcher.SearchBestPair(ref firstResult, ref secondResult);
            }
            else
            {
                for (int i = 0; i < firstCount; i++)
                {
                    WKSPoint firstFrom;
                    WKSPoint firstTo;
                    firstSegments[i].QueryWKSFromPoint(out firstFrom);
                    firstSegments[i].QueryWKSToPoint(out firstTo);
                    // Inverse with a count of 1 converts the endpoint in place from projected
                    // coordinates to the longitude/latitude degrees that PointDistance expects.
                    if (projectedCoordinateSystem != null)
                    {
                        projectedCoordinateSystem.Inverse(1, ref firstFrom);
                        projectedCoordinateSystem.Inverse(1, ref firstTo);
                    }
                    for (int j = 0; j < secondCount; j++)
                    {
                        WKSPoint secondFrom;
                        WKSPoint secondTo;
                        secondSegments[j].QueryWKSFromPoint(out secondFrom);
                        secondSegments[j].QueryWKSToPoint(out secondTo);
                        if (projectedCoordinateSystem != null)
                        {
                            projectedCoordinateSystem.Inverse(1, ref secondFrom);
                            projectedCoordinateSystem.Inverse(1, ref secondTo);
                        }
                        double distance = geodesic.SegmentToSegmentDistance(firstSegments[i], secondSegments[j], GeometryHelper.WksPointToXtPoint(firstFrom), GeometryHelper.WksPointToXtPoint(firstTo), GeometryHelper.WksPointToXtPoint(secondFrom), GeometryHelper.WksPointToXtPoint(secondTo), ref firstCandidate, ref secondCandidate);
                        // Strict less-than keeps the first pair found when distances tie; the
                        // candidates are overwritten on every call, so they are copied out only
                        // here.
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            firstResult = firstCandidate;
                            secondResult = secondCandidate;
                        }
                    }
                }
            }

            // In the pair loop, the results are geographic coordinates whenever a projection was
            // inverted, not the input's projected values.
            firstPoint = GeometryHelper.XtPointToWksPoint(firstResult);
            secondPoint = GeometryHelper.XtPointToWksPoint(secondResult);
            return minDistance;
        }

        /// <summary>
        /// Approximates the ellipsoidal distance between two points given in degrees with Andoyer's
        /// formula. A spherical angle omega is built from squared half-angle sines, corrected for
        /// flattening through h1 and h2, and scaled by 2·omega·earthRadius.
        /// </summary>
        private double AndoyerDistance(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            longitude1 = XtUtils.ConvertToRadians(longitude1);
            latitude1 = -XtUtils.ConvertToRadians(latitude1);
            longitude2 = XtUtils.ConvertToRadians(longitude2);
            latitude2 = -XtUtils.ConvertToRadians(latitude2);
            double meanLatitude = (latitude1 + latitude2) / 2.0;
            double halfLatitudeDifference = (latitude1 - latitude2) / 2.0;
            double halfLongitudeDifference = (longitude1 - longitude2) / 2.0;
            double sinHalfLatitudeDifference = Math.Sin(halfLatitudeDifference);
            double sinG2 = sinHalfLatitudeDifference * sinHalfLatitudeDifference;
            double cosG2 = 1.0 - sinG2;
            double sinHalfLongitudeDifference = Math.Sin(halfLongitudeDifference);
            double sinL2 = sinHalfLongitudeDifference * sinHalfLongitudeDifference;
            double cosL2 = 1.0 - sinL2;
            double sinMeanLatitude = Math.Sin(meanLatitude);
            double sinF2 = sinMeanLatitude * sinMeanLatitude;
            double cosF2 = 1.0 - sinF2;
            double s = sinG2 * cosL2 + cosF2 * sinL2;
            double c = cosG2 * cosL2 + sinF2 * sinL2;
            double sqrtS = Math.Sqrt(s);
            double sqrtC = Math.Sqrt(c);
            double omega = Math.Atan2(sqrtS, sqrtC);
            // Coincident points make s and omega zero, and returning early avoids dividing by
            // omega and s below.
            if (omega == 0.0)
            {
                return 0.0;
            }
            double r3 = 3.0 * sqrtS * sqrtC / omega;
            double h1 = (r3 - 1.0) / (2.0 * c);
            double h2 = (r3 + 1.0) / (2.0 * s);
            return 2.0 * omega * earthRadius * (1.0 + flattening * h1 * sinF2 * cosG2 - flattening * h2 * cosF2 * sinG2);
        }

        /// <summary>
        /// X is read as longitude and Y as latitude.
        /// </summary>
        public double PointDistance(XtWKSPoint first, XtWKSPoint second)
        {
            return this.AndoyerDistance(first.Y, first.X, second.Y, second.X);
        }

        /// <summary>
        /// Finds the point between start and end nearest to point by shrinking the interval around
        /// the smallest sampled distance, and returns that distance with the point in nearest.
        /// Midpoints come from XtUtils.GetMiddlePoint on the two endpoints, not from the segment's
        /// own geometry.
        /// </summary>
        private double PointToSegmentDistance(XtWKSPoint point, XtWKSPoint start, XtWKSPoint end, ref XtWKSPoint nearest)
        {
            XtWKSPoint middle = XtUtils.GetMiddlePoint(start, end);
            double startDistance = this.PointDistance(point, start);
            double endDistance = this.PointDistance(point, end);
            double middleDistance = this.PointDistance(point, middle);
            // Stops once the middle and start distances agree within a relative 1e-5; for example,
            // 1000 and 1000.005 differ by 5e-6 and end the loop.
            while (Math.Abs(middleDistance - startDistance) / middleDistance > 1E-05)
            {
                // Distance grows from start through middle to end, so the minimum lies in the
                // first half.
                if (startDistance <= middleDistance && middleDistance <= endDistance)
                {
                    end = middle;
                    endDistance = middleDistance;
                }
                else if (endDistance <= middleDistance && middleDistance <= startDistance)
                {
                    start = middle;
                    startDistance = middleDistance;
                }
                else if (startDistance <= endDistance && endDistance <= middleDistance)
                {
                    nearest = start;
                    return startDistance;
                }
                else if (endDistance <= startDistance && startDistance <= middleDistance)
                {
                    nearest = end;
                    return endDistance;
                }
                else
                {
                    XtWKSPoint startQuarter = XtUtils.GetMiddlePoint(start, middle);
                    XtWKSPoint endQuarter = XtUtils.GetMiddlePoint(end, middle);
                    double startQuarterDistance = this.PointDistance(point, startQuarter);
                    double endQuarterDistance = this.PointDistance(point, endQuarter);
                    if (startQuarterDistance <= middleDistance)
                    {
                        end = middle;
                        endDistance = middleDistance;
                    }
                    else if (endQuarterDistance <= middleDistance)
                    {
                        start = middle;
                        startDistance = middleDistance;
                    }
                    else if (start == startQuarter && end == endQuarter)
                    {
                        break;
                    }
                    else
                    {
                        start = startQuarter;
                        end = endQuarter;
                    }
                }
                middle = XtUtils.GetMiddlePoint(start, end);
                middleDistance = this.PointDistance(point, middle);
            }
            nearest = middle;
            return middleDistance;
        }

        /// <summary>
        /// Tests whether the whole shorter segment lies nearer to the same endpoint of the longer
        /// one by sampling its start, its 0.25 and 0.75 ratio points and its end. If all four
        /// agree, the distance is taken from that long endpoint to the short segment and true is
        /// returned. Any disagreement returns false and leaves the ref outputs untouched.
        /// </summary>
        private bool TryGetNearestEndpoint(XtWKSPoint longStart, XtWKSPoint longEnd, XtWKSPoint shortStart, XtWKSPoint shortEnd, ref XtWKSPoint shortNearest, ref XtWKSPoint longNearest, ISegment shortSegment, ref double distance)
        {
            IPoint point = new PointClass();
            WKSPoint wksPoint = default(WKSPoint);
            XtWKSPoint testPoint = shortStart;
            bool closerToStart = this.PointDistance(testPoint, longStart) < this.PointDistance(testPoint, longEnd);
            double ratio = 0.25;
            for (int i = 0; i < 2; i++)
            {
                // QueryPoint works in the segment's own coordinates and follows curves, so the
                // result is inverted to compare with the geographic endpoints.
                shortSegment.QueryPoint(esriSegmentExtension.esriNoExtension, ratio, true, point);
                point.QueryCoords(out wksPoint.X, out wksPoint.Y);
                if (projection != null)
                {
                    projection.Inverse(1, ref wksPoint);
                }
                testPoint = GeometryHelper.WksPointToXtPoint(wksPoint);
                if (closerToStart != (this.PointDistance(testPoint, longStart) < this.PointDistance(testPoint, longEnd)))
                {
                    return false;
                }
                // Moves the sample from ratio 0.25 to 0.75 for the second pass.
                ratio += 0.5;
            }
            if (closerToStart != (this.PointDistance(shortEnd, longStart) < this.PointDistance(shortEnd, longEnd)))
            {
                return false;
            }
            if (closerToStart)
            {
                longNearest = longStart;
                distance = this.PointToSegmentDistance(longStart, shortStart, shortEnd, ref shortNearest);
            }
            else
            {
                longNearest = longEnd;
                distance = this.PointToSegmentDistance(longEnd, shortStart, shortEnd, ref shortNearest);
            }
            return true;
        }

        /// <summary>
        /// Returns the smallest distance between two segments whose endpoints are already
        /// geographic and writes the nearest point on each into the ref arguments. Segments no
        /// longer than 1.0 in earth-radius units collapse to their midpoints. Otherwise the longer
        /// segment is identified so the endpoint shortcut can be tried, with four
        /// endpoint-to-segment searches as the fallback.
        /// </summary>
        public double SegmentToSegmentDistance(ISegment firstSegment, ISegment secondSegment, XtWKSPoint firstFrom, XtWKSPoint firstTo, XtWKSPoint secondFrom, XtWKSPoint secondTo, ref XtWKSPoint firstNearest, ref XtWKSPoint secondNearest)
        {
            double firstLength = this.PointDistance(firstFrom, firstTo);
            double secondLength = this.PointDistance(secondFrom, secondTo);
            // With both segments this short, the distance between their midpoints stands for the
            // segment distance.
            if (firstLength <= 1.0 && secondLength <= 1.0)
            {
                firstNearest = XtUtils.GetMiddlePoint(firstFrom, firstTo);
                secondNearest = XtUtils.GetMiddlePoint(secondFrom, secondTo);
                return this.PointDistance(firstNearest, secondNearest);
            }
            if (firstLength <= 1.0)
            {
                firstNearest = XtUtils.GetMiddlePoint(firstFrom, firstTo);
                return this.PointToSegmentDistance(firstNearest, secondFrom, secondTo, ref secondNearest);
            }
            if (secondLength <= 1.0)
            {
                secondNearest = XtUtils.GetMiddlePoint(secondFrom, secondTo);
                return this.PointToSegmentDistance(secondNearest, firstFrom, firstTo, ref firstNearest);
            }

            XtWKSPoint longStart;
            XtWKSPoint longEnd;
            XtWKSPoint shortStart;
            XtWKSPoint shortEnd;
            ISegment shortSegment;
            // Equal lengths take the else branch, so the first segment is then treated as the
            // short one.
            if (firstLength > secondLength)
            {
                longStart = firstFrom;
                longEnd = firstTo;
                shortStart = secondFrom;
                shortEnd = secondTo;
                shortSegment = secondSegment;
            }
            else
            {
                longStart = secondFrom;
                longEnd = secondTo;
                shortStart = firstFrom;
                shortEnd = firstTo;
                shortSegment = firstSegment;
            }

            XtWKSPoint shortNearest = default(XtWKSPoint);
            XtWKSPoint longNearest = default(XtWKSPoint);
            double distance = 0.0;
            if (!this.TryGetNearestEndpoint(longStart, longEnd, shortStart, shortEnd, ref shortNearest, ref longNearest, shortSegment, ref distance))
            {
                // The fallback measures each long endpoint against the short segment and each
                // short endpoint against the long segment, and keeps the smallest of the four.
                XtWKSPoint candidate = default(XtWKSPoint);
                longNearest = longStart;
                distance = this.PointToSegmentDistance(longStart, shortStart, shortEnd, ref shortNearest);
                double candidateDistance = this.PointToSegmentDistance(longEnd, shortStart, shortEnd, ref candidate);
                if (distance > candidateDistance)
                {
                    distance = candidateDistance;
                    longNearest = longEnd;
                    shortNearest = candidate;
                }
                candidateDistance = this.PointToSegmentDistance(shortStart, longStart, longEnd, ref candidate);
                if (distance > candidateDistance)
                {
                    distance = candidateDistance;
                    longNearest = candidate;
                    shortNearest = shortStart;
                }
                candidateDistance = this.PointToSegmentDistance(shortEnd, longStart, longEnd, ref candidate);
                if (distance > candidateDistance)
                {
                    distance = candidateDistance;
                    longNearest = candidate;
                    shortNearest = shortEnd;
                }
            }

            // Maps the long and short results back to first and second using the same comparison
            // that made the split.
            if (firstLength > secondLength)
            {
                firstNearest = longNearest;
                secondNearest = shortNearest;
            }
            else
            {
                firstNearest = shortNearest;
                secondNearest = longNearest;
            }
            return distance;
        }
    }
}
