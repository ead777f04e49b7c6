/*
 * Measures the distance and the closest points between a cubic Bezier segment from ArcObjects and
 * a line, circular arc, elliptic arc or another cubic Bezier. For the first three kinds it passes
 * the wrapped curve to a helper shape built from the other geometry. For two Beziers it starts
 * from the best endpoint-to-curve distance and then refines it by recursively halving both curves
 * with de Casteljau subdivision. Each level first drops pairs whose envelopes, or whose sides of
 * each other's chord, are already at least the current best distance apart, and measures a curve
 * that has become flat by its chord. The four control points are cached in an array that Subdivide
 * keeps in step with the curves it rewrites, which are clones made in RefineDistance.
 */
using System;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.Core;

namespace IxdaVan {
    internal class CubicBezier {
        /// <summary>
        /// Wrapped ArcObjects segment; only Subdivide rewrites its coordinates, and only on clones
        /// made in RefineDistance.
        /// </summary>
        private IBezierCurve _curve;
        /// <summary>
        /// Cached copies of the four control points, read once in the constructor; GetControlPoints
        /// hands out this array itself, and Subdivide must keep it matching _curve after it
        /// rewrites coordinates.
        /// </summary>
        private XtWKSPoint[] _controlPoints = new XtWKSPoint[4];

        /// <summary>
        /// The cast throws if geometry is not a Bezier curve; one PointClass is reused to read
        /// control points 0 to 3 by index, and each is converted before the next is read.
        /// </summary>
        public CubicBezier(IGeometry geometry) {
            _curve = (IBezierCurve)geometry;
            IPoint point = new PointClass();
            for (int i = 0; i < _controlPoints.Length; i++) {
                _curve.QueryCoord(i, point);
                _controlPoints[i] = GeometryHelper.PointToXtPoint(point);
            }
        }

        /// <summary>
        /// Returns the shortest distance between this curve and geometry, or 0 for any geometry
        /// type not listed, so an unsupported type looks the same as touching.
        /// </summary>
        public double DistanceToGeometry(IGeometry geometry) {
            switch (geometry.GeometryType) {
                case esriGeometryType.esriGeometryLine: {
                    LineSegment2 line = new LineSegment2(geometry);
                    return line.DistanceToGeometry(_curve);
                }
                case esriGeometryType.esriGeometryCircularArc: {
                    ArcShape arc = new ArcShape(geometry);
                    return arc.DistanceToGeometry(_curve);
                }
                case esriGeometryType.esriGeometryEllipticArc: {
                    EllipticArc ellipticArc = new EllipticArc(geometry);
                    return ellipticArc.DistanceToGeometry(_curve);
                }
                // Two Beziers go through the endpoint-plus-subdivision search; its closest-point
                // outputs are scratch values that are discarded here.
                case esriGeometryType.esriGeometryBezier3Curve: {
                    CubicBezier other = new CubicBezier(geometry);
                    XtWKSPoint thisPoint = default(XtWKSPoint);
                    XtWKSPoint otherPoint = default(XtWKSPoint);
                    return DistanceToCurve(other, ref thisPoint, ref otherPoint);
                }
                default:
                    return 0d;
            }
        }

        /// <summary>
        /// Same dispatch as DistanceToGeometry but fills the two closest points instead; for an
        /// unlisted type the ref arguments come back unchanged.
        /// </summary>
        public void FindClosestPoints(IGeometry geometry, ref XtWKSPoint thisPoint, ref XtWKSPoint otherPoint) {
            switch (geometry.GeometryType) {
                default:
                    return;
                case esriGeometryType.esriGeometryLine: {
                    LineSegment2 line = new LineSegment2(geometry);
                    line.FindNearestPointsOnGeometry(_curve, ref thisPoint, ref otherPoint);
                    return;
                }
                case esriGeometryType.esriGeometryCircularArc: {
                    ArcShape arc = new ArcShape(geometry);
                    arc.FindClosestPoints(_curve, ref thisPoint, ref otherPoint);
                    return;
                }
                case esriGeometryType.esriGeometryEllipticArc: {
                    EllipticArc ellipticArc = new EllipticArc(geometry);
                    ellipticArc.FindNearestPoints(_curve, ref thisPoint, ref otherPoint);
                    return;
                }
                case esriGeometryType.esriGeometryBezier3Curve: {
                    CubicBezier other = new CubicBezier(geometry);
                    DistanceToCurve(other, ref thisPoint, ref otherPoint);
                    return;
                }
            }
        }

        public int GetDegree() { return _curve.Degree; }

        public XtWKSPoint[] GetControlPoints() { return _controlPoints; }

        /// <summary>
        /// Returns the points of this curve where its tangent runs parallel to direction, which are
        /// where the curve lies farthest from a line with that direction; points must hold up to
        /// two entries and only the first count are written.
        /// </summary>
        public int IntersectWithLine(XtWKSPoint direction, XtWKSPoint[] points) {
            double[] parameters = new double[2];
            int count = FindTangentParameters(direction, parameters);
            for (int i = 0; i < count; i++) {
                points[i] = PointAt(parameters[i]);
            }
            return count;
        }

        /// <summary>
        /// With no extension and asRatio false, QueryPointAndDistance gives the true distance from
        /// point to the segment and writes the nearest curve point into nearestPoint; the distance
        /// along the curve and the side flag are discarded.
        /// </summary>
        public double CurveDistanceToPoint(IPoint point, IPoint nearestPoint) {
            double distanceAlongCurve = 0d;
            double distance = 0d;
            bool rightSide = false;
            _curve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, point, false, nearestPoint, ref distanceAlongCurve, ref distance, ref rightSide);
            return distance;
        }

        /// <summary>
        /// Finds the parameters t in (0,1) where the derivative has no component across direction.
        /// The derivative of a cubic Bezier is a quadratic Bezier in its three leg vectors, so
        /// dotting each leg with the unit normal gives d0, d1, d2 and the quadratic (d0 - 2d1 +
        /// d2)t² + 2(d1 - d0)t + d0.
        /// </summary>
        private int FindTangentParameters(XtWKSPoint direction, double[] parameters) {
            double length = GetPolygonLength();
            double precision = length * 1e-12;
            // For a positive polygon length this works out to 100e-12 = 1e-10, the window used
            // below to snap roots to 0 or 1 and to merge near-equal roots.
            double tolerance = 100d * precision / length;
            if (tolerance > 10d) {
                tolerance = 0.1;
            } else if (tolerance > 0.01) {
                tolerance = 0.01;
            }
            // NaN marks unused slots; callers read only the first count entries.
            parameters[0] = parameters[1] = double.NaN;

            double[] projections = new double[3];
            XtWKSPoint normal = XtUtils.Unit(XtUtils.Perp(direction, true));
            for (int i = 0; i < 3; i++) {
                projections[i] = (_controlPoints[i + 1] - _controlPoints[i]) * normal;
            }

            // Example: control points (0,0),(1,2),(2,-2),(3,0) with direction (1,0) give normal
            // parts ±(2,-4,2), so a=12, b=-12, c=2 and the roots t ≈ 0.211 and 0.789 are both
            // kept.
            double a = projections[0] - 2d * projections[1] + projections[2];
            double b = 2d * (projections[1] - projections[0]);
            double c = projections[0];
            double rootTolerance = GetPolygonLength() * 1e-08;
            double[] roots = new double[2];
            long rootCount = XtUtils.QuadraticRealRoots(a, b, c, rootTolerance, roots);

            int count = 0;
            // A root within tolerance of an end is snapped to it and then dropped by the strict
            // test, so curve endpoints are never returned.
            for (int i = 0; i < rootCount; i++) {
                if (Math.Abs(roots[i]) <= tolerance) {
                    roots[i] = 0d;
                } else if (Math.Abs(roots[i] - 1d) <= tolerance) {
                    roots[i] = 1d;
                }
                if (roots[i] > 0d && roots[i] < 1d) {
                    parameters[count] = roots[i];
                    count++;
                }
            }

            // Two roots within tolerance collapse into their average; otherwise they are put in
            // ascending order.
            if (count == 2) {
                if (Math.Abs(parameters[0] - parameters[1]) <= tolerance) {
                    parameters[0] = (parameters[0] + parameters[1]) * 0.5;
                    count = 1;
                } else if (parameters[0] > parameters[1]) {
                    double swap = parameters[0];
                    parameters[0] = parameters[1];
                    parameters[1] = swap;
                }
            }
            return count;
        }

        /// <summary>
        /// Shortcuts: a degenerate polygon or t within 1e-12 of an end returns an end control
        /// point, and a straight polygon interpolates linearly along the chord from P0 to P3.
        /// </summary>
        private XtWKSPoint PointAt(double t) {
            double tolerance = 1e-12;
            int degree = 3;
            if (GetPolygonLength() < tolerance) {
                return _controlPoints[0];
            }
            if (Math.Abs(t) < tolerance) {
                return _controlPoints[0];
            }
            if (Math.Abs(t - 1d) <= tolerance) {
                return _controlPoints[degree];
            }
            if (IsStraight()) {
                return _controlPoints[0] + (_controlPoints[degree] - _controlPoints[0]) * t;
            }

            // The coefficient runs 1, 3t, 3t², t³ and each pass scales the running sum by (1 - t),
            // giving P0(1-t)³ + 3t(1-t)²P1 + 3t²(1-t)P2 + t³P3.
            double coefficient = 1d;
            double complement = 1d - t;
            XtWKSPoint origin = default(XtWKSPoint);
            origin.X = 0d;
            origin.Y = 0d;
            XtWKSPoint result = origin;
            for (int i = 0; i < degree; i++) {
                result = (result + _controlPoints[i] * coefficient) * complement;
                coefficient *= t * (degree - i) / (i + 1);
            }
            return result + _controlPoints[degree] * coefficient;
        }

        /// <summary>
        /// Sum of the three control-polygon leg lengths; a Bezier curve is never longer than its
        /// control polygon, so this serves as a size scale and a degeneracy test.
        /// </summary>
        private double GetPolygonLength() {
            double length = 0d;
            for (int i = 1; i <= 3; i++) {
                XtWKSPoint side = _controlPoints[i] - _controlPoints[i - 1];
                length = length + side.Norm();
            }
            return length;
        }

        /// <summary>
        /// True only when both inner control points get the on-line flag (bit 1) from FindRelation
        /// against P0 and P3 in Line mode.
        /// </summary>
        private bool IsStraight() {
            for (int i = 1; i < 3; i++) {
                if ((XtUtils.FindRelation(_controlPoints[i], _controlPoints[0], _controlPoints[3], ViewMode.Line) & 1) == 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets an upper bound first: each endpoint of other against this curve and each endpoint
        /// of this curve against other, keeping the smallest with its point pair; RefineDistance
        /// can then only lower it. Strict comparisons let ties keep the earlier candidate.
        /// </summary>
        private double DistanceToCurve(CubicBezier other, ref XtWKSPoint thisPoint, ref XtWKSPoint otherPoint) {
            XtWKSPoint[] points = other.GetControlPoints();
            IPoint point = GeometryHelper.XtPointToPoint(points[0]);
            IPoint nearestPoint = new PointClass();
            double distance = CurveDistanceToPoint(point, nearestPoint);
            thisPoint = GeometryHelper.PointToXtPoint(nearestPoint);
            otherPoint = points[0];

            // This curve's degree indexes the last control point of both curves, so both are taken
            // as cubic.
            int degree = GetDegree();
            point.PutCoords(points[degree].X, points[degree].Y);
            double candidate = CurveDistanceToPoint(point, nearestPoint);
            if (distance > candidate) {
                distance = candidate;
                thisPoint = GeometryHelper.PointToXtPoint(nearestPoint);
                otherPoint = points[degree];
            }

            // Now this curve's endpoints are measured against other, so the nearest point found
            // belongs in otherPoint.
            points = GetControlPoints();
            point.PutCoords(points[0].X, points[0].Y);
            candidate = other.CurveDistanceToPoint(point, nearestPoint);
            if (distance > candidate) {
                distance = candidate;
                otherPoint = GeometryHelper.PointToXtPoint(nearestPoint);
                thisPoint = points[0];
            }

            point.PutCoords(points[degree].X, points[degree].Y);
            candidate = other.CurveDistanceToPoint(point, nearestPoint);
            if (distance > candidate) {
                distance = candidate;
                otherPoint = GeometryHelper.PointToXtPoint(nearestPoint);
                thisPoint = points[degree];
            }

            RefineDistance(this, other, ref distance, ref thisPoint, ref otherPoint);
            return distance;
        }

        /// <summary>
        /// Copies the curve so Subdivide can overwrite its coordinates without changing the curve
        /// it was split from.
        /// </summary>
        private static IBezierCurve CloneCurve(IBezierCurve curve) {
            return (curve as ESRI.ArcGIS.esriSystem.IClone).Clone() as IBezierCurve;
        }

        /// <summary>
        /// Branch-and-bound search: returns at once when the pair cannot beat distance, measures a
        /// flat curve by its chord, and otherwise splits both curves at t = 0.5 and recurses on the
        /// four half pairs, each call lowering distance and the two points through the shared refs.
        /// </summary>
        private static void RefineDistance(CubicBezier first, CubicBezier second, ref double distance, ref XtWKSPoint firstPoint, ref XtWKSPoint secondPoint) {
            IEnvelope firstEnvelope = first._curve.Envelope;
            IEnvelope secondEnvelope = second._curve.Envelope;
            // An envelope gap of at least distance means no point pair can be closer; a NaN gap
            // from an empty envelope fails the test and does not prune.
            if (GetEnvelopeDistance(firstEnvelope, secondEnvelope) >= distance) {
                return;
            }
            if (IsFartherThan(first, second, distance)) {
                return;
            }

            int degree = first.GetDegree();
            XtWKSPoint[] points = first.GetControlPoints();
            // A flat first curve is measured as the segment between its end control points against
            // second; distance is replaced only when the result is smaller, and no recursion
            // follows.
            if (first.IsFlat()) {
                double lineDistance = LineSegment2.DistanceToPolyline(second, points[0], points[degree], ref firstPoint, ref secondPoint);
                if (distance > lineDistance) {
                    distance = lineDistance;
                }
                return;
            }

            points = second.GetControlPoints();
            // For a flat second curve the chord result is taken only when it is below 1e-12 and
            // smaller than distance, that is only when the curves touch.
            if (second.IsFlat()) {
                double lineDistance = LineSegment2.DistanceToPolyline(first, points[0], points[degree], ref firstPoint, ref secondPoint);
                if (lineDistance < 1e-12 && distance > lineDistance) {
                    distance = lineDistance;
                }
                return;
            }

            // Each clone starts as a full copy; Subdivide then turns the Start one into the first
            // half and the End one into the second half.
            CubicBezier firstEnd = new CubicBezier(CloneCurve(first._curve));
            CubicBezier firstStart = new CubicBezier(CloneCurve(first._curve));
            CubicBezier secondEnd = new CubicBezier(CloneCurve(second._curve));
            CubicBezier secondStart = new CubicBezier(CloneCurve(second._curve));
            Subdivide(firstStart, firstEnd);
            Subdivide(secondStart, secondEnd);
            RefineDistance(firstStart, secondStart, ref distance, ref firstPoint, ref secondPoint);
            RefineDistance(firstStart, secondEnd, ref distance, ref firstPoint, ref secondPoint);
            RefineDistance(firstEnd, secondStart, ref distance, ref firstPoint, ref secondPoint);
            RefineDistance(firstEnd, secondEnd, ref distance, ref firstPoint, ref secondPoint);
        }

        /// <summary>
        /// Splits first at t = 0.5 by in-place de Casteljau averaging: first keeps the half from
        /// its start and second receives the rest. startPoints is first's own cached array, so
        /// first's cache changes in place, while second's is copied below. Example in one
        /// dimension: 0, 3, 6, 9 becomes 0, 1.5, 3, 4.5 and 4.5, 6, 7.5, 9.
        /// </summary>
        private static void Subdivide(CubicBezier first, CubicBezier second) {
            int degree = first.GetDegree();
            XtWKSPoint[] startPoints = first.GetControlPoints();
            XtWKSPoint[] endPoints = new XtWKSPoint[4];
            endPoints[degree] = startPoints[degree];
            // Pass i replaces the points from i-1 on with midpoints of neighbours, shifting the
            // previous midpoint into slot k-1; its last midpoint is point degree-i of the second
            // half and is parked in startPoints[degree] for the next pass.
            for (int i = 1; i <= degree; i++) {
                XtWKSPoint midpoint = startPoints[i - 1];
                for (int k = i; k <= degree; k++) {
                    XtWKSPoint previous = midpoint;
                    midpoint = (startPoints[k - 1] + startPoints[k]) * 0.5;
                    startPoints[k - 1] = previous;
                }
                endPoints[degree - i] = midpoint;
                startPoints[degree] = midpoint;
            }

            IPoint point = new PointClass();
            for (int m = 0; m < 4; m++) {
                point.PutCoords(startPoints[m].X, startPoints[m].Y);
                first._curve.PutCoord(m, point);
                point.PutCoords(endPoints[m].X, endPoints[m].Y);
                second._curve.PutCoord(m, point);
                second._controlPoints[m] = endPoints[m];
            }
        }

        private static double GetEnvelopeDistance(IEnvelope first, IEnvelope second) {
            ESRI.ArcGIS.esriSystem.WKSEnvelope firstBounds, secondBounds;
            first.QueryWKSCoords(out firstBounds);
            second.QueryWKSCoords(out secondBounds);
            return GetEnvelopeDistance(firstBounds, secondBounds);
        }

        /// <summary>
        /// Euclidean gap between two rectangles: on each axis the gap is 0 if the ranges overlap,
        /// otherwise the difference between facing edges, whose sign vanishes once squared.
        /// Example: x ranges [5,6] and [0,2], y ranges [0,1] and [3,4] give dx = 3, dy = -2 and √13
        /// ≈ 3.61. Only the first envelope is checked for emptiness.
        /// </summary>
        private static double GetEnvelopeDistance(ESRI.ArcGIS.esriSystem.WKSEnvelope first, ESRI.ArcGIS.esriSystem.WKSEnvelope second) {
            if (IsEmpty(first)) {
                return double.NaN;
            }
            double dx = 0d;
            double dy = 0d;
            if (first.XMin > second.XMax) {
                dx = first.XMin - second.XMax;
            } else if (first.XMax < second.XMin) {
                dx = first.XMax - second.XMin;
            }
            if (first.YMin > second.YMax) {
                dy = first.YMin - second.YMax;
            } else if (first.YMax < second.YMin) {
                dy = first.YMax - second.YMin;
            }
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// An empty WKS envelope is recognised only by a NaN XMin.
        /// </summary>
        private static bool IsEmpty(ESRI.ArcGIS.esriSystem.WKSEnvelope e) { return double.IsNaN(e.XMin); }

        /// <summary>
        /// Separation test: true when one curve lies wholly on one side of the other's chord line
        /// and at least distance beyond the farthest bulge of the chord's own curve on that side.
        /// It is tried with each curve's chord in turn and returns false whenever it cannot decide.
        /// </summary>
        private static bool IsFartherThan(CubicBezier first, CubicBezier second, double distance) {
            int degree = first.GetDegree();
            XtWKSPoint[] firstPoints = first.GetControlPoints();
            double tolerance = 1e-12;
            XtWKSPoint chord = firstPoints[degree] - firstPoints[0];
            // A chord shorter than 1e-12 gives no usable line, so no decision is made.
            if (chord.Norm() <= tolerance) {
                return false;
            }
            XtWKSPoint[] secondPoints = second.GetControlPoints();
            chord = secondPoints[degree] - secondPoints[0];
            if (chord.Norm() <= tolerance) {
                return false;
            }

            if (first.GetPolygonLength() <= tolerance) {
                IPoint point = GeometryHelper.XtPointToPoint(firstPoints[0]);
                IPoint nearestPoint = new PointClass();
                return second.CurveDistanceToPoint(point, nearestPoint) >= distance;
            }
            if (second.GetPolygonLength() <= tolerance) {
                IPoint point = GeometryHelper.XtPointToPoint(secondPoints[0]);
                IPoint nearestPoint = new PointClass();
                return first.CurveDistanceToPoint(point, nearestPoint) >= distance;
            }

            XtWKSPoint[] points = new XtWKSPoint[4];
            XtWKSPoint[] tangentPoints = new XtWKSPoint[2];
            double baseMaxLeft = 0d, baseMaxRight = 0d;
            double otherMaxLeft = 0d, otherMaxRight = 0d;
            double minLeft = 0d, minRight = 0d;

            // First's bulge from its own chord is measured at its tangent-parallel points, where
            // its distance from the line peaks; its end points lie on the chord and add nothing.
            int count = first.IntersectWithLine(firstPoints[degree] - firstPoints[0], points);
            MeasureSides(firstPoints[0], firstPoints[degree], count, points, ref baseMaxLeft, ref baseMaxRight, ref minLeft, ref minRight);
            // Second comes closest to the line at one of its ends or where its tangent runs
            // parallel to the line, so those points are measured; the minimums from the previous
            // call are overwritten.
            points[0] = secondPoints[0];
            points[1] = secondPoints[degree];
            count = 2 + second.IntersectWithLine(firstPoints[degree] - firstPoints[0], tangentPoints);
            Array.Copy(tangentPoints, 0, points, 2, count - 2);
            MeasureSides(firstPoints[0], firstPoints[degree], count, points, ref otherMaxLeft, ref otherMaxRight, ref minLeft, ref minRight);
            // minLeft below 0 means no measured point of second lies on the left, so second is
            // wholly on the right. Example: baseMaxRight 1, minRight 5 and distance 3 give 5 - 1 =
            // 4 ≥ 3, so the pair is pruned.
            if (minLeft < 0d && minRight - baseMaxRight >= distance) {
                return true;
            }
            if (minRight < 0d && minLeft - baseMaxLeft >= distance) {
                return true;
            }

            // Same test with the roles swapped, using second's chord.
            count = second.IntersectWithLine(secondPoints[degree] - secondPoints[0], points);
            MeasureSides(secondPoints[0], secondPoints[degree], count, points, ref baseMaxLeft, ref baseMaxRight, ref minLeft, ref minRight);
            points[0] = firstPoints[0];
            points[1] = firstPoints[degree];
            count = 2 + first.IntersectWithLine(secondPoints[degree] - secondPoints[0], tangentPoints);
            Array.Copy(tangentPoints, 0, points, 2, count - 2);
            MeasureSides(secondPoints[0], secondPoints[degree], count, points, ref otherMaxLeft, ref otherMaxRight, ref minLeft, ref minRight);
            if (minLeft < 0d && minRight - baseMaxRight >= distance) {
                return true;
            }
            if (minRight < 0d && minLeft - baseMaxLeft >= distance) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts the distances of the first count points from the segment start-end by FindRelation
        /// flags (bit 2 counted as left, bit 4 as right) and reports the largest and smallest on
        /// each side. A side with no points reports max 0 and min -1. A point flagged on the line
        /// (bit 1) forces both minimums to 0, which blocks the one-sided tests in IsFartherThan.
        /// Comparisons use squared values and take roots only at the end.
        /// </summary>
        private static void MeasureSides(XtWKSPoint start, XtWKSPoint end, int count, XtWKSPoint[] points, ref double maxLeft, ref double maxRight, ref double minLeft, ref double minRight) {
            double maxLeftSquared = 0d;
            double minLeftSquared = double.PositiveInfinity;
            double maxRightSquared = 0d;
            double minRightSquared = double.PositiveInfinity;
            for (int p = 0; p < count; p++) {
                XtWKSPoint nearest;
                XtUtils.QueryPointAndDistance(points[p], start, end, out nearest, 3);
                XtWKSPoint offset = points[p] - nearest;
                double squared = offset.NormSquared();
                int relation = XtUtils.FindRelation(points[p], start, end, ViewMode.Line);
                if ((relation & 2) != 0) {
                    if (maxLeftSquared < squared) {
                        maxLeftSquared = squared;
                    }
                    if (minLeftSquared > squared) {
                        minLeftSquared = squared;
                    }
                } else if ((relation & 4) != 0) {
                    if (maxRightSquared < squared) {
                        maxRightSquared = squared;
                    }
                    if (minRightSquared > squared) {
                        minRightSquared = squared;
                    }
                } else if ((relation & 1) != 0) {
                    minLeftSquared = minRightSquared = 0d;
                }
            }
            maxLeft = Math.Sqrt(maxLeftSquared);
            maxRight = Math.Sqrt(maxRightSquared);
            minLeft = double.IsPositiveInfinity(minLeftSquared) ? -1d : Math.Sqrt(minLeftSquared);
            minRight = double.IsPositiveInfinity(minRightSquared) ? -1d : Math.Sqrt(minRightSquared);
        }

        /// <summary>
        /// Flat means the curve strays no more than 1e-12 in total across both sides of its chord,
        /// measured at its tangent-parallel points; a degenerate control polygon counts as flat,
        /// and a curve whose end control points compare equal never does, as it has no chord.
        /// </summary>
        private bool IsFlat() {
            double tolerance = 1e-12;
            if (GetPolygonLength() <= tolerance) {
                return true;
            }
            int degree = GetDegree();
            if (_controlPoints[0] == _controlPoints[degree]) {
                return false;
            }
            double maxLeft = 0d;
            double maxRight = 0d;
            double minDistance = 0d;
            if (degree != 3) {
                MeasureSides(_controlPoints[0], _controlPoints[degree], degree - 1, _controlPoints, ref maxLeft, ref maxRight, ref minDistance, ref minDistance);
                return maxLeft + maxRight <= tolerance;
            }
            XtWKSPoint[] tangentPoints = new XtWKSPoint[2];
            int count = IntersectWithLine(_controlPoints[degree] - _controlPoints[0], tangentPoints);
            // minDistance receives both minimums and is not read; when no tangent-parallel point
            // exists, both maxima stay 0 and the curve counts as flat.
            MeasureSides(_controlPoints[0], _controlPoints[degree], count, tangentPoints, ref maxLeft, ref maxRight, ref minDistance, ref minDistance);
            return maxLeft + maxRight <= tolerance;
        }
    }
}
