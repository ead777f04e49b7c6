/*
 * Computes the shortest distance, and the pair of closest points, between two segments given as
 * ESRI geometries: lines, circular arcs, elliptic arcs and cubic Bézier curves. Each wrapper casts
 * its geometry once and caches its endpoints as XtWKSPoint values, which the distance routines
 * reuse. Public calls switch on the other geometry's GeometryType and build a wrapper for it.
 * EllipticArc passes line and circular-arc cases to LineSegment2 or ArcShape with its own arc as
 * the argument. Most routines gather candidate distances (endpoint to curve, curve endpoint to
 * segment, special curve points) and keep the smallest, with the matching point pair.
 */
using System;
using SoldeVik.Algorithms.Core;
using ESRI.ArcGIS.Geometry;
namespace IxdaVan {
  internal class EllipticArc {
    private IEllipticArc arc;
    private XtWKSPoint fromPoint;
    private XtWKSPoint toPoint;
    private double semiMajor;
    private double semiMinor;
    private double minorMajorRatio;
    /// <summary>
    /// The cast throws InvalidCastException unless the geometry implements IEllipticArc; GetAxes
    /// fills the three axis fields that ComputeArcAngles and PointAtAngle use later.
    /// </summary>
    public EllipticArc(IGeometry geometry) {
      arc = (IEllipticArc)geometry;
      fromPoint = GeometryHelper.PointToXtPoint(arc.FromPoint);
      toPoint = GeometryHelper.PointToXtPoint(arc.ToPoint);
      arc.GetAxes(ref semiMajor, ref semiMinor, ref minorMajorRatio);
    }
    /// <summary>
    /// QueryPointAndDistance with esriNoExtension measures to the arc itself, not to its extension;
    /// the closest arc point is written into the caller's nearest instance, and the returned value
    /// is the distance from the curve.
    /// </summary>
    public double QueryDistanceToPoint(IPoint point, IPoint nearest) {
      double alongCurve = 0;
      bool rightSide = false;
      double distance = 0;
      alongCurve = 0;
      rightSide = false;
      arc.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, point, false, nearest, ref alongCurve, ref distance, ref rightSide);
      return distance;
    }
    public XtWKSPoint GetFromPoint() {
      return fromPoint;
    }
    public XtWKSPoint GetToPoint() {
      return toPoint;
    }
    /// <summary>
    /// A central angle below 1e-12 radians counts as zero.
    /// </summary>
    public bool IsZeroAngle() {
      return arc.CentralAngle < 1e-12;
    }
    /// <summary>
    /// True for a central angle of magnitude up to π, so a half ellipse still qualifies.
    /// </summary>
    public bool IsWithinHalfTurn() {
      return Math.Abs(arc.CentralAngle) <= Math.PI;
    }
    /// <summary>
    /// For an ellipse point (a·cos t, b·sin t), the tangent is parallel to direction where tan t =
    /// −b·dx / (a·dy); with the ratio equal to semiMinor over semiMajor, this Atan2 gives that t.
    /// The second angle is the opposite point on the ellipse. Example: direction (1, 0), ratio 0.5
    /// gives Atan2(−0.5, 0) = −π/2, so the opposite angle is π/2.
    /// </summary>
    public void ComputeArcAngles(XtWKSPoint direction, out double angle, out double oppositeAngle) {
      angle = Math.Atan2(-minorMajorRatio * direction.X, direction.Y);
      // Atan2 returns values in (−π, π], so the subtraction applies only at exactly π. Every other
      // result gets π added, which keeps the opposite angle in (0, π] ∪ [π, 2π).
      oppositeAngle = angle >= Math.PI ? angle - Math.PI : angle + Math.PI;
    }
    /// <summary>
    /// Writes a·cos t and b·sin t into the caller's point without adding any offset. For t = −π/2
    /// the point is (0, −semiMinor).
    /// </summary>
    public void PointAtAngle(double angle, ref XtWKSPoint point) {
      point.X = semiMajor * Math.Cos(angle);
      point.Y = semiMinor * Math.Sin(angle);
    }
    public double DistanceToGeometry(IGeometry geometry) {
      XtWKSPoint first = default(XtWKSPoint);
      XtWKSPoint second = default(XtWKSPoint);
      switch (geometry.GeometryType) {
      // In the line and circular-arc cases the other shape computes against this arc, so the roles
      // of the two geometries are swapped.
      case esriGeometryType.esriGeometryLine:
        LineSegment2 line = new LineSegment2(geometry);
        return line.DistanceToGeometry((IGeometry)arc);
      case esriGeometryType.esriGeometryCircularArc:
        ArcShape circularArc = new ArcShape(geometry);
        return circularArc.DistanceToGeometry((IGeometry)arc);
      case esriGeometryType.esriGeometryEllipticArc:
        EllipticArc ellipticArc = new EllipticArc(geometry);
        return DistanceToEllipticArc(ellipticArc, ref first, ref second);
      case esriGeometryType.esriGeometryBezier3Curve:
        CubicBezier bezier = new CubicBezier(geometry);
        return DistanceToBezier(bezier, ref first, ref second);
      // Any geometry type not listed yields 0.
      default:
        return 0;
      }
    }
    /// <summary>
    /// For a line or circular arc, first is set on the argument geometry and second on this
    /// elliptic arc, because the other wrapper is the caller. Unknown types leave both points
    /// untouched.
    /// </summary>
    public void FindNearestPoints(IGeometry geometry, ref XtWKSPoint first, ref XtWKSPoint second) {
      switch (geometry.GeometryType) {
      case esriGeometryType.esriGeometryLine:
        LineSegment2 line = new LineSegment2(geometry);
        line.FindNearestPointsOnGeometry((IGeometry)arc, ref first, ref second);
        return;
      case esriGeometryType.esriGeometryCircularArc:
        ArcShape circularArc = new ArcShape(geometry);
        circularArc.FindClosestPoints((IGeometry)arc, ref first, ref second);
        return;
      case esriGeometryType.esriGeometryEllipticArc:
        EllipticArc ellipticArc = new EllipticArc(geometry);
        DistanceToEllipticArc(ellipticArc, ref first, ref second);
        return;
      case esriGeometryType.esriGeometryBezier3Curve:
        CubicBezier bezier = new CubicBezier(geometry);
        DistanceToBezier(bezier, ref first, ref second);
        return;
      default:
        return;
      }
    }
    private double DistanceToEllipticArc(EllipticArc other, ref XtWKSPoint first, ref XtWKSPoint second) {
      first.SetEmpty();
      second.SetEmpty();
      return double.NaN;
    }
    private double DistanceToBezier(CubicBezier other, ref XtWKSPoint first, ref XtWKSPoint second) {
      first.SetEmpty();
      second.SetEmpty();
      return double.NaN;
    }
  }
  internal class LineSegment2 {
    private ILine2 line;
    private XtWKSPoint fromPoint;
    private XtWKSPoint toPoint;
    /// <summary>
    /// Caches the endpoints so that segment-to-segment checks can run on plain XtWKSPoint values
    /// without going back to the COM geometry.
    /// </summary>
    public LineSegment2(IGeometry geometry) {
      line = (ILine2)geometry;
      fromPoint = GeometryHelper.PointToXtPoint(line.FromPoint);
      toPoint = GeometryHelper.PointToXtPoint(line.ToPoint);
    }
    public double QueryDistanceToPoint(IPoint point, IPoint nearest) {
      double alongCurve = 0;
      bool rightSide = false;
      double distance = 0;
      alongCurve = 0;
      rightSide = false;
      line.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, point, false, nearest, ref alongCurve, ref distance, ref rightSide);
      return distance;
    }
    /// <summary>
    /// Only the distance is wanted here, so both point outputs share one scratch variable and are
    /// thrown away.
    /// </summary>
    public double DistanceToGeometry(IGeometry geometry) {
      XtWKSPoint nearest = default(XtWKSPoint);
      switch (geometry.GeometryType) {
      case esriGeometryType.esriGeometryLine:
        return this.DistanceToLine(new LineSegment2(geometry));
      case esriGeometryType.esriGeometryCircularArc:
        return this.DistanceToArc(new ArcShape(geometry), ref nearest, ref nearest);
      case esriGeometryType.esriGeometryEllipticArc:
        return this.DistanceToEllipticArc(new EllipticArc(geometry), ref nearest, ref nearest);
      case esriGeometryType.esriGeometryBezier3Curve:
        return DistanceToPolyline(new CubicBezier(geometry), fromPoint, toPoint, ref nearest, ref nearest);
      default:
        return 0;
      }
    }
    /// <summary>
    /// Fills first with a point on this segment and second with a point on the other geometry,
    /// except in branches whose callee sets them otherwise.
    /// </summary>
    public void FindNearestPointsOnGeometry(IGeometry geometry, ref XtWKSPoint first, ref XtWKSPoint second) {
      switch (geometry.GeometryType) {
      case esriGeometryType.esriGeometryLine:
        this.FindNearestPointsOnLine(new LineSegment2(geometry), ref first, ref second);
        return;
      case esriGeometryType.esriGeometryCircularArc:
        this.DistanceToArc(new ArcShape(geometry), ref first, ref second);
        return;
      case esriGeometryType.esriGeometryEllipticArc:
        this.DistanceToEllipticArc(new EllipticArc(geometry), ref first, ref second);
        return;
      case esriGeometryType.esriGeometryBezier3Curve:
        DistanceToPolyline(new CubicBezier(geometry), fromPoint, toPoint, ref first, ref second);
        return;
      default:
        return;
      }
    }
    /// <summary>
    /// Takes the smallest of four endpoint-to-segment distances: each endpoint of the other segment
    /// against this one, then each endpoint of this one against the other. Example: for (0,0)–(4,0)
    /// and (1,2)–(3,5), the point (1,2) gives 2, and 2 is returned if the other three are larger.
    /// </summary>
    private double DistanceToLine(LineSegment2 other) {
      XtWKSPoint nearest;
      double distance = XtUtils.Distance(other.fromPoint, fromPoint, toPoint, out nearest);
      double candidate = XtUtils.Distance(other.toPoint, fromPoint, toPoint, out nearest);
      if (distance > candidate) {
        distance = candidate;
      }
      candidate = XtUtils.Distance(fromPoint, other.fromPoint, other.toPoint, out nearest);
      if (distance > candidate) {
        distance = candidate;
      }
      candidate = XtUtils.Distance(toPoint, other.fromPoint, other.toPoint, out nearest);
      if (distance > candidate) {
        distance = candidate;
      }
      return distance;
    }
    /// <summary>
    /// Runs the same four checks as DistanceToLine, but also records which points produced the
    /// minimum. The first point lies on this segment and the second on the other segment.
    /// </summary>
    private void FindNearestPointsOnLine(LineSegment2 other, ref XtWKSPoint first, ref XtWKSPoint second) {
      XtWKSPoint nearest;
      double distance = XtUtils.Distance(other.fromPoint, fromPoint, toPoint, out nearest);
      first = nearest;
      second = other.fromPoint;
      double candidate = XtUtils.Distance(other.toPoint, fromPoint, toPoint, out nearest);
      if (distance > candidate) {
        first = nearest;
        second = other.toPoint;
        distance = candidate;
      }
      candidate = XtUtils.Distance(fromPoint, other.fromPoint, other.toPoint, out nearest);
      if (distance > candidate) {
        first = fromPoint;
        second = nearest;
        distance = candidate;
      }
      // The last candidate only replaces the points, because the distance is not read after this
      // step.
      candidate = XtUtils.Distance(toPoint, other.fromPoint, other.toPoint, out nearest);
      if (distance > candidate) {
        first = toPoint;
        second = nearest;
      }
    }
    /// <summary>
    /// Starts from double.MaxValue so the first finite candidate always wins. It tries this
    /// segment's endpoints against the arc, then the arc's endpoints against this segment.
    /// </summary>
    private double DistanceToArc(ArcShape other, ref XtWKSPoint first, ref XtWKSPoint second) {
      XtWKSPoint onLine;
      double distance = double.MaxValue;
      IPoint nearest = new PointClass();
      double candidate = other.DistanceToPoint(line.FromPoint, nearest);
      if (candidate < distance) {
        distance = candidate;
        first = fromPoint;
        second = GeometryHelper.PointToXtPoint(nearest);
      }
      candidate = other.DistanceToPoint(line.ToPoint, nearest);
      if (candidate < distance) {
        distance = candidate;
        first = toPoint;
        second = GeometryHelper.PointToXtPoint(nearest);
      }
      XtWKSPoint startPoint = other.GetStartPoint();
      candidate = XtUtils.Distance(startPoint, fromPoint, toPoint, out onLine);
      if (candidate < distance) {
        distance = candidate;
        first = onLine;
        second = startPoint;
      }
      XtWKSPoint endPoint = other.GetEndPoint();
      candidate = XtUtils.Distance(endPoint, fromPoint, toPoint, out onLine);
      if (candidate < distance) {
        distance = candidate;
        first = onLine;
        second = endPoint;
      }
      XtWKSPoint center = other.GetCenter();
      // When the arc reports no center, only the endpoint candidates are used.
      if (center.IsEmpty()) {
        return distance;
      }
      double radius = other.GetRadius();
      // The distance from the center to the segment, less the radius, is the gap between the
      // segment and the full circle. For example, a center 5 units away with radius 3 gives 2. A
      // value that is not positive means the segment reaches the circle, and the candidate is
      // skipped.
      candidate = XtUtils.Distance(center, fromPoint, toPoint, out onLine) - radius;
      // The perpendicular foot is used only if ContainsPoint accepts it for this arc. The arc
      // point closest to the foot is then queried again to fill second.
      if (candidate > 0 && other.ContainsPoint(onLine, true) && candidate < distance) {
        other.DistanceToPoint(GeometryHelper.XtPointToPoint(onLine), nearest);
        distance = candidate;
        first = onLine;
        second = GeometryHelper.PointToXtPoint(nearest);
      }
      return distance;
    }
    private double DistanceToPoint(XtWKSPoint point) {
      IPoint queryPoint = GeometryHelper.XtPointToPoint(point);
      IPoint nearest = new PointClass();
      double distance = 0;
      double alongCurve = 0;
      bool rightSide = false;
      line.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, queryPoint, false, nearest, ref alongCurve, ref distance, ref rightSide);
      return distance;
    }
    /// <summary>
    /// Candidates come from this segment's endpoints against the arc, then the arc's endpoints
    /// against the segment. The last two are the ellipse points whose tangent is parallel to the
    /// segment, which is where a smooth curve gets closest to a line.
    /// </summary>
    private double DistanceToEllipticArc(EllipticArc other, ref XtWKSPoint first, ref XtWKSPoint second) {
      XtWKSPoint onLine;
      double fromAngle;
      double toAngle;
      IPoint nearest = new PointClass();
      IPoint queryPoint = GeometryHelper.XtPointToPoint(fromPoint);
      double distance = other.QueryDistanceToPoint(queryPoint, nearest);
      first = fromPoint;
      second = GeometryHelper.PointToXtPoint(nearest);
      queryPoint = GeometryHelper.XtPointToPoint(toPoint);
      double candidate = other.QueryDistanceToPoint(queryPoint, nearest);
      if (distance > candidate) {
        distance = candidate;
        first = toPoint;
        second = GeometryHelper.PointToXtPoint(nearest);
      }
      XtWKSPoint arcFrom = other.GetFromPoint();
      if ((candidate = XtUtils.Distance(arcFrom, fromPoint, toPoint, out onLine)) < distance) {
        distance = candidate;
        first = onLine;
        second = arcFrom;
      }
      XtWKSPoint arcTo = other.GetToPoint();
      if ((candidate = XtUtils.Distance(arcTo, fromPoint, toPoint, out onLine)) < distance) {
        distance = candidate;
        first = onLine;
        second = arcTo;
      }
      XtWKSPoint arcPoint = default(XtWKSPoint);
      // The direction passed in is the segment vector, toPoint minus fromPoint, so the tangent
      // angles depend only on its slope and not its length.
      other.ComputeArcAngles(toPoint - fromPoint, out fromAngle, out toAngle);
      other.PointAtAngle(fromAngle, ref arcPoint);
      if ((candidate = XtUtils.Distance(arcPoint, fromPoint, toPoint, out onLine)) < distance) {
        distance = candidate;
        first = onLine;
        second = arcPoint;
      }
      other.PointAtAngle(toAngle, ref arcPoint);
      if ((candidate = XtUtils.Distance(arcPoint, fromPoint, toPoint, out onLine)) < distance) {
        distance = candidate;
        first = onLine;
        second = arcPoint;
      }
      return distance;
    }
    /// <summary>
    /// Static so it can work from any two endpoints. A zero-length segment skips the intersection
    /// and control-point checks and is measured only as a point against the curve.
    /// </summary>
    public static double DistanceToPolyline(CubicBezier curve, XtWKSPoint from, XtWKSPoint to, ref XtWKSPoint first, ref XtWKSPoint second) {
      XtWKSPoint onLine;
      double candidate;
      double distance = double.MaxValue;
      XtWKSPoint direction = to - from;
      if (direction.X != 0 || direction.Y != 0) {
        XtWKSPoint[] intersections = new XtWKSPoint[2];
        // At most two intersection results are stored in the two-element buffer. Each result is
        // then measured against the segment.
        int count = curve.IntersectWithLine(direction, intersections);
        for (int index = 0; index < count; index++) {
          candidate = XtUtils.Distance(intersections[index], from, to, out onLine);
          if (candidate < distance) {
            distance = candidate;
            first = onLine;
            second = intersections[index];
          }
        }
        int degree = curve.GetDegree();
        XtWKSPoint[] controlPoints = curve.GetControlPoints();
        // Stepping by the degree visits only indices 0 and degree, for example 0 and 3 for a
        // cubic. Those are the curve's end control points.
        for (int index = 0; index <= degree; index += degree) {
          candidate = XtUtils.Distance(controlPoints[index], from, to, out onLine);
          if (candidate < distance) {
            distance = candidate;
            first = onLine;
            second = controlPoints[index];
          }
        }
      }
      IPoint queryPoint = GeometryHelper.XtPointToPoint(from);
      IPoint nearest = new PointClass();
      // Each segment endpoint is measured against the curve itself. Each call reuses the same
      // nearest instance, which is read before the next query overwrites it.
      candidate = curve.CurveDistanceToPoint(queryPoint, nearest);
      if (candidate < distance) {
        distance = candidate;
        first = from;
        second = GeometryHelper.PointToXtPoint(nearest);
      }
      queryPoint = GeometryHelper.XtPointToPoint(to);
      candidate = curve.CurveDistanceToPoint(queryPoint, nearest);
      if (candidate < distance) {
        distance = candidate;
        first = to;
        second = GeometryHelper.PointToXtPoint(nearest);
      }
      return distance;
    }
  }
}
