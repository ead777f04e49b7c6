/*
 * Finds a pair of closest points, one on each of two ArcObjects geometries, and returns them
 * through the out parameters in the same order as the inputs. FindNearestPoints picks a strategy
 * from the geometry types: a point is projected onto the other geometry, a multipoint is scanned
 * point by point, and anything else is flattened into segments and compared pair by pair. For
 * segment pairs, the closest pair is refined either to a shared intersection point or to the
 * closest endpoint-to-segment projection. The minimum argument is an early-exit threshold: once a
 * distance drops below it, searching stops. Cancellation is checked once per outer segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal static class NearestPointFinder
    {
        /// <summary>
        /// Both outputs stay null when either input is null or empty. Points are checked before
        /// multipoints, so a point paired with a multipoint is always handled by projection.
        /// </summary>
        public static void FindNearestPoints(
            IGeometry geom1,
            IGeometry geom2,
            double minimum,
            TrackCancelHelper trackCancel,
            out IPoint singlePart1,
            out IPoint singlePart2)
        {
            singlePart1 = null;
            singlePart2 = null;

            if (geom1.IsNullOrEmpty() || geom2.IsNullOrEmpty())
                return;

            if (geom1 is IPoint)
            {
                Calculate((IPoint)geom1, geom2, out singlePart1, out singlePart2);
                return;
            }
            else if (geom2 is IPoint)
            {
                // The out arguments are swapped so that singlePart1 still lies on geom1 and
                // singlePart2 on geom2.
                Calculate((IPoint)geom2, geom1, out singlePart2, out singlePart1);
                return;
            }
            else if (geom1 is IMultipoint)
            {
                Calculate((IMultipoint)geom1, geom2, minimum, out singlePart1, out singlePart2);
                return;
            }
            else if (geom2 is IMultipoint)
            {
                Calculate((IMultipoint)geom2, geom1, minimum, out singlePart2, out singlePart1);
                return;
            }

            // Anything reaching here must implement ISegmentCollection; otherwise the explicit
            // cast throws InvalidCastException.
            var seg1 = (ISegmentCollection)geom1;
            var seg2 = (ISegmentCollection)geom2;
            Calculate(seg1, seg2, minimum, trackCancel, out singlePart1, out singlePart2);
        }

        private static void Calculate(
            IPoint pnt,
            IGeometry geom,
            out IPoint singlePart1,
            out IPoint singlePart2)
        {
            singlePart1 = pnt.Clone();
            // esriNoExtension keeps the nearest point on the geometry itself rather than on an
            // extension of its end segments.
            singlePart2 = ((IProximityOperator)geom).ReturnNearestPoint(singlePart1, esriSegmentExtension.esriNoExtension);
        }

        /// <summary>
        /// Keeps the multipoint vertex with the smallest distance to geom. Example with minimum 0.5
        /// and vertex distances 5, 0.2, 3: 5 is kept first, then 0.2 replaces it and is below 0.5,
        /// so the loop stops and the third vertex is never checked.
        /// </summary>
        private static void Calculate(
            IMultipoint mpnt,
            IGeometry geom,
            double minimum,
            out IPoint singlePart1,
            out IPoint singlePart2)
        {
            singlePart1 = null;
            singlePart2 = null;
            // Despite its name, this holds the smallest distance found so far.
            double maxDistance = Double.MaxValue;

            var pc = (IPointCollection)mpnt;
            int pntCount = pc.PointCount;
            for (var i = 0; i < pntCount; i++)
            {
                IPoint point = pc.Point[i];
                IProximityOperator op = (IProximityOperator)geom;
                double distance = op.ReturnDistance(point);
                if (distance < maxDistance)
                {
                    singlePart1 = point.Clone();
                    singlePart2 = op.ReturnNearestPoint(singlePart1, esriSegmentExtension.esriNoExtension);
                    maxDistance = distance;
                    if (maxDistance < minimum)
                        break;
                }
            }
        }

        /// <summary>
        /// Brute-force search over every segment pair, so the cost grows with the product of the
        /// two segment counts.
        /// </summary>
        private static void Calculate(
            ISegmentCollection seg1,
            ISegmentCollection seg2,
            double minimum,
            TrackCancelHelper trackCancel,
            out IPoint singlePart1,
            out IPoint singlePart2)
        {
            singlePart1 = singlePart2 = null;

            var polygon1 = seg1 as IPolygon;
            // The lazy sequences are materialized because segList2 is walked again for every s1.
            // Materializing also runs the enumerator's finally block, which releases the COM
            // enumerator.
            List<ISegment> segList1 = ((polygon1 == null) ? ToList(seg1) : ToList(polygon1)).ToList();

            var polygon2 = seg2 as IPolygon;
            List<ISegment> segList2 = ((polygon2 == null) ? ToList(seg2) : ToList(polygon2)).ToList();

            double maxDistance = Double.MaxValue;
            ISegment segment1 = null, segment2 = null;

            foreach (var s1 in segList1)
            {
                var proximityOp = (IProximityOperator)s1;

                // Checked before the inner loop, so a cancel request takes effect between outer
                // segments.
                Cancel(trackCancel);

                foreach (var s2 in segList2)
                {
                    double distance = proximityOp.ReturnDistance(s2);
                    if (distance < maxDistance)
                    {
                        maxDistance = distance;

                        segment1 = s1.Clone();
                        segment2 = s2.Clone();

                        // This only leaves the inner loop; the check after it leaves the outer
                        // loop as well.
                        if (distance < minimum)
                            break;
                    }
                }

                if (maxDistance < minimum)
                    break;
            }

            // No pair is recorded when either list is empty, and then both outputs stay null.
            if (segment1.IsNullOrEmpty() || segment2.IsNullOrEmpty())
                return;

            // A distance below minimum is treated as touching. A real crossing point is then
            // tried, and that same point is returned for both sides.
            if (maxDistance < minimum)
            {
                IPoint pnt = GetIntersectionPoint(segment1, segment2);
                if (!pnt.IsNullOrEmpty())
                {
                    singlePart1 = pnt.Clone();
                    singlePart2 = pnt.Clone();
                    return;
                }
            }

            // Reached when the segments are not close enough, or when no intersection point could
            // be computed.
            Calculate(segment1, segment2, out singlePart1, out singlePart2);
        }

        /// <summary>
        /// Projects each of the four endpoints onto the other segment and keeps the shortest
        /// projection. Example: seg1 (0,0)-(2,0) and seg2 (1,1)-(1,3) give √2, √2, 1 and 3. Ties do
        /// not replace the kept pair, so the result is (1,0) on seg1 and (1,1) on seg2.
        /// </summary>
        private static void Calculate(
            ISegment seg1,
            ISegment seg2,
            out IPoint singlePart1,
            out IPoint singlePart2)
        {
            singlePart1 = singlePart2 = null;

            var pnt1 = new PointClass();
            seg1.QueryFromPoint(pnt1);
            var pnt2 = new PointClass();
            seg1.QueryToPoint(pnt2);

            var pnt3 = new PointClass();
            seg2.QueryFromPoint(pnt3);
            var pnt4 = new PointClass();
            seg2.QueryToPoint(pnt4);

            double minDistance = double.MaxValue;
            double distance = 0d;
            double distanceAlong = 0d;
            bool rightSide = false;
            // nearestPoint is reused as the output buffer for every query, so it is cloned
            // whenever it becomes a result. The endpoint objects are separate instances and are
            // used directly.
            var nearestPoint = new PointClass();

            // false asks for absolute distances rather than ratios along the segment.
            seg2.QueryPointAndDistance(
                esriSegmentExtension.esriNoExtension, pnt1, false, nearestPoint, ref distanceAlong, ref distance, ref rightSide);
            if (distance < minDistance)
            {
                minDistance = distance;
                singlePart1 = pnt1;
                singlePart2 = nearestPoint.Clone();
            }

            seg2.QueryPointAndDistance(
                esriSegmentExtension.esriNoExtension, pnt2, false, nearestPoint, ref distanceAlong, ref distance, ref rightSide);
            if (distance < minDistance)
            {
                minDistance = distance;
                singlePart1 = pnt2;
                singlePart2 = nearestPoint.Clone();
            }

            seg1.QueryPointAndDistance(
                esriSegmentExtension.esriNoExtension, pnt3, false, nearestPoint, ref distanceAlong, ref distance, ref rightSide);
            if (distance < minDistance)
            {
                minDistance = distance;
                singlePart1 = nearestPoint.Clone();
                singlePart2 = pnt3;
            }

            seg1.QueryPointAndDistance(
                esriSegmentExtension.esriNoExtension, pnt4, false, nearestPoint, ref distanceAlong, ref distance, ref rightSide);
            if (distance < minDistance)
            {
                minDistance = distance;
                singlePart1 = nearestPoint.Clone();
                singlePart2 = pnt4;
            }
        }

        /// <summary>
        /// Wraps one segment in a polyline with the same spatial reference so the topological
        /// operator can be applied. SegmentsChanged tells the geometry its segments were edited.
        /// </summary>
        private static IPolyline CreatePolyline(ISegment seg1)
        {
            var polyline1 = new PolylineClass { SpatialReference = seg1.SpatialReference };
            polyline1.AddSegment(seg1);
            polyline1.SegmentsChanged();
            return polyline1;
        }

        /// <summary>
        /// Any exception from Intersect, or an empty result, returns null, and the caller then
        /// falls back to endpoint comparison. When several crossing points exist, only the first is
        /// returned.
        /// </summary>
        private static IPoint GetIntersectionPoint(ISegment segment1, ISegment segment2)
        {
            IPolyline polyline1 = CreatePolyline(segment1), polyline2 = CreatePolyline(segment2);
            IGeometry geom;
            try
            {
                // Dimension 0 requests point results rather than overlapping line parts.
                geom = ((ITopologicalOperator)polyline1).Intersect(polyline2, esriGeometryDimension.esriGeometry0Dimension);
            }
            catch
            {
                return null;
            }

            if (geom.IsNullOrEmpty())
                return null;
            if (geom is IPoint point)
                return point;
            if (geom is IMultipoint)
                return ((IPointCollection)geom).Point[0];
            return null;
        }

        /// <summary>
        /// Yields each exterior ring's segments followed by the segments of that ring's interior
        /// rings.
        /// </summary>
        private static IEnumerable<ISegment> ToList(IPolygon polygon)
        {
            if (polygon.IsNullOrEmpty())
                yield break;

            // Simplify changes the passed polygon itself. It runs before the ring counts and ring
            // bags are read.
            polygon.Simplify();
            int extCount = polygon.ExteriorRingCount;
            if (extCount <= 0)
                yield break;

            IPolygon4 polygon4 = polygon as IPolygon4;
            if (polygon4 != null)
            {
                var enumExtRings = (IEnumGeometry)polygon4.ExteriorRingBag;
                enumExtRings.Reset();
                IRing ring;
                while ((ring = (IRing)enumExtRings.Next()) != null)
                {
                    if (ring is ISegmentCollection seg)
                        foreach (ISegment s in ToList(seg))
                            yield return s;

                    IEnumGeometry enumIntRings;
                    try
                    {
                        enumIntRings = (IEnumGeometry)polygon4.get_InteriorRingBag(ring);
                    }
                    catch (COMException ex) when ((ex.ErrorCode & 0xFFFF) == 536)
                    {
                        continue;
                    }

                    enumIntRings.Reset();
                    IRing intRing;
                    while ((intRing = (IRing)enumIntRings.Next()) != null)
                    {
                        if (intRing is ISegmentCollection intSeg)
                            foreach (ISegment s in ToList(intSeg))
                                yield return s;
                    }
                }
            }
            else
            {
                IRing[] extRings = new IRing[extCount];
                // The array is sized to the ring count, and its first element is passed by
                // reference as the buffer the call fills.
                polygon.QueryExteriorRings(ref extRings[0]);

                for (var i = 0; i < extRings.Length; i++)
                {
                    IRing extRing = extRings[i];
                    if (extRing is ISegmentCollection col)
                        foreach (ISegment s in ToList(col))
                            yield return s;

                    var intCount = polygon.get_InteriorRingCount(extRing);
                    if (intCount <= 0)
                        continue;

                    IRing[] intRings = new IRing[intCount];
                    polygon.QueryInteriorRings(extRing, ref intRings[0]);

                    for (var j = 0; j < intRings.Length; j++)
                        if (intRings[j] is ISegmentCollection segCol)
                            foreach (ISegment s in ToList(segCol))
                                yield return s;
                }
            }
        }

        /// <summary>
        /// Yields segments lazily until Next returns null. The finally block releases the COM
        /// enumerator both when enumeration ends and when a consumer stops early. pCount and pIndex
        /// receive part and segment indices that are not used.
        /// </summary>
        private static IEnumerable<ISegment> ToList(ISegmentCollection seg)
        {
            if (seg == null)
                yield break;

            IEnumSegment enumSegment = null;
            try
            {
                enumSegment = seg.EnumSegments;
                enumSegment.Reset();
                var pCount = 0;
                var pIndex = 0;
                ISegment segment;
                do
                {
                    enumSegment.Next(out segment, ref pCount, ref pIndex);
                    if (segment != null)
                        yield return segment;
                }
                while (segment != null);
            }
            finally
            {
                if (enumSegment != null)
                    Marshal.ReleaseComObject(enumSegment);
            }
        }

        /// <summary>
        /// A null helper disables cancellation. Otherwise the check is delegated to
        /// VerifyCancellation with UserCancelException as the exception type.
        /// </summary>
        private static void Cancel(TrackCancelHelper trackCancel)
        {
            if(trackCancel != null)
                trackCancel.VerifyCancellation<UserCancelException>();
        }
    }
}
