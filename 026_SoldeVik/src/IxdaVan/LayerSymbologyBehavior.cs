/*
 * Finds the pair of segments, one from each of two ArcGIS segment collections, that lie closest
 * together, and returns their distance. Both public methods copy the segments into arrays. They
 * use the box-based GeometryDistanceFinder when both collections are all-linear and each has more
 * than five segments. Otherwise they compare every pair through GeometryDistance.
 * FindClosestSegments also runs QueryNearestPoints on the winning pair to get the two nearest
 * points. BoxPair holds two boxes with a distance, and BoxDistanceComparer orders such pairs by
 * that distance.
 */
using SoldeVik;
using System.Windows;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    /// <summary>
    /// Static helpers only; the two public searches pick the pair the same way and differ only in
    /// whether nearest points are computed for it.
    /// </summary>
    internal class SegmentDistance
    {
        // Returns the globally nearest points of the two segment collections and the indexes of the nearest segments.
        public static double FindClosestSegments(ESRI.ArcGIS.Geometry.ISegmentCollection segmentsA, ESRI.ArcGIS.Geometry.ISegmentCollection segmentsB, ref ESRI.ArcGIS.esriSystem.WKSPoint nearestPointA, ref ESRI.ArcGIS.esriSystem.WKSPoint nearestPointB, ref int? segmentIndexA, ref int? segmentIndexB)
        {
            int segCount_A, segCount_B;
            ESRI.ArcGIS.Geometry.ISegment[] arrayOfPolylineSegments_A, arrayOfPolylineSegments_B;
            // boxCount and boxCount2 hold the winning indexes in A and in B; they start at 0, so
            // the later array lookups have an index even when no distance beats double.MaxValue.
            int boxCount = 0, boxCount2 = 0;
            bool isCurve_A = false, isCurve_B = false;

            // Starting at double.MaxValue lets the first finite distance always replace it.
            double minDist = double.MaxValue;

            segCount_A = segmentsA.SegmentCount;
            segCount_B = segmentsB.SegmentCount;

            arrayOfPolylineSegments_A = new ESRI.ArcGIS.Geometry.ISegment[segCount_A];
            arrayOfPolylineSegments_B = new ESRI.ArcGIS.Geometry.ISegment[segCount_B];

            // Each array is sized from SegmentCount, and the query starts at index 0, so slot i
            // holds segment i of its collection.
            ShapeReader.GeometryBridge.QuerySegments(segmentsA, 0, ref arrayOfPolylineSegments_A);
            ShapeReader.GeometryBridge.QuerySegments(segmentsB, 0, ref arrayOfPolylineSegments_B);

            // A curve in either collection sends the search to the exhaustive loop, because the
            // box finder is used only for all-linear input.
            segmentsA.HasNonLinearSegments(ref isCurve_A);
            segmentsB.HasNonLinearSegments(ref isCurve_B);

            // Use exhaustive algo for small # of segments because boxification heuristic is not beneficial and incorrect results.
            bool numBoxesLessThanThreshold = segCount_A <= 5 || segCount_B <= 5;

            // The box search runs only when both collections are linear and each has at least six
            // segments. For example, 6 and 6 linear segments go to GeometryDistanceFinder, while 5
            // and 100 go to the exhaustive loop with 500 GeometryDistance calls.
            if (!isCurve_A && !isCurve_B && !numBoxesLessThanThreshold)
            {
                // BOX vs BOX Point Set
                GeometryDistanceFinder XtBoxes_Temp = new GeometryDistanceFinder(segmentsA as IGeometry, segmentsB as IGeometry, arrayOfPolylineSegments_A, arrayOfPolylineSegments_B);
                // FindClosestPair returns the minimum distance and writes the winning segment
                // indexes into boxCount and boxCount2 through out parameters.
                minDist = XtBoxes_Temp.FindClosestPair(out boxCount, out boxCount2);
            }
            else
            {
                for (int BoxIdx = 0; BoxIdx < segCount_A; BoxIdx++)
                {
                    ESRI.ArcGIS.Geometry.ISegment SEG1 = arrayOfPolylineSegments_A[BoxIdx];

                    for (int BoxIdx2 = 0; BoxIdx2 < segCount_B; BoxIdx2++)
                    {
                        ESRI.ArcGIS.Geometry.IGeometry SEG2 = arrayOfPolylineSegments_B[BoxIdx2];

                        double dist = GeometryDistance(SEG1, SEG2);
                        // The strict comparison keeps the first pair found on a tie, meaning the
                        // lowest A index and then the lowest B index. A NaN distance from an
                        // unsupported segment type never wins, because any comparison with NaN is
                        // false.
                        if (minDist > dist)
                        {
                            boxCount = BoxIdx;
                            minDist = dist;
                            boxCount2 = BoxIdx2;
                        }
                    }
                }
            }

            // The index is written only when the caller passes a non-null value, so null opts out
            // and any non-null value asks for the index.
            if (segmentIndexA != null) segmentIndexA = boxCount;
            if (segmentIndexB != null) segmentIndexB = boxCount2;

            // Now run SEGMENT-SEGMENT nearest points for the specified segments
            ESRI.ArcGIS.Geometry.ISegment seg1 = arrayOfPolylineSegments_A[boxCount];

            ESRI.ArcGIS.Geometry.IGeometry seg2 = arrayOfPolylineSegments_B[boxCount2];

            // The search above only chose the pair. The nearest points are computed again for that
            // single pair in XtWKSPoint form, then converted to WKSPoint for the caller.
            SoldeVik.Algorithms.Core.XtWKSPoint WKSPoint_temp1 = new SoldeVik.Algorithms.Core.XtWKSPoint();
            SoldeVik.Algorithms.Core.XtWKSPoint WKSPoint_temp2 = new SoldeVik.Algorithms.Core.XtWKSPoint();
            QueryNearestPoints(seg1, seg2, ref WKSPoint_temp1, ref WKSPoint_temp2);
            nearestPointA = GeometryHelper.XtPointToWksPoint(WKSPoint_temp1);
            nearestPointB = GeometryHelper.XtPointToWksPoint(WKSPoint_temp2);
            // The returned value comes from the search, not from the distance between the two
            // nearest points just computed.
            return minDist;
        }

        /// <summary>
        /// Runs the same search as FindClosestSegments but skips the nearest-point step. If a
        /// collection has no segments, the exhaustive loop never runs, so the method returns
        /// double.MaxValue and reports index 0 for any requested index.
        /// </summary>
        public static double FindClosestSegmentIndices(ESRI.ArcGIS.Geometry.ISegmentCollection segmentsA, ESRI.ArcGIS.Geometry.ISegmentCollection segmentsB, ref int? segmentIndexA, ref int? segmentIndexB)
        {
            int segCount_A, segCount_B;
            ESRI.ArcGIS.Geometry.ISegment[] arrayOfPolylineSegments_A, arrayOfPolylineSegments_B;
            int boxCount = 0, boxCount2 = 0;
            bool isCurve_A = false, isCurve_B = false;

            double minDist = double.MaxValue;

            segCount_A = segmentsA.SegmentCount;
            segCount_B = segmentsB.SegmentCount;

            arrayOfPolylineSegments_A = new ESRI.ArcGIS.Geometry.ISegment[segCount_A];
            ShapeReader.GeometryBridge.QuerySegments(segmentsA, 0, ref arrayOfPolylineSegments_A);

            arrayOfPolylineSegments_B = new ESRI.ArcGIS.Geometry.ISegment[segCount_B];
            ShapeReader.GeometryBridge.QuerySegments(segmentsB, 0, ref arrayOfPolylineSegments_B);

            boxCount = 0;
            boxCount2 = 0;
            isCurve_A = isCurve_B = false;

            segmentsA.HasNonLinearSegments(ref isCurve_A);
            segmentsB.HasNonLinearSegments(ref isCurve_B);

            // Use exhaustive algo for small # of segments because boxification heuristic is not beneficial and incorrect results.
            bool numBoxesLessThanThreshold = segCount_A <= 5 || segCount_B <= 5;

            if (!isCurve_A && !isCurve_B && !numBoxesLessThanThreshold)
            {
                // BOX vs BOX Point Set
                GeometryDistanceFinder XtBoxes_Temp = new GeometryDistanceFinder(segmentsA as IGeometry, segmentsB as IGeometry, arrayOfPolylineSegments_A, arrayOfPolylineSegments_B);
                minDist = XtBoxes_Temp.FindClosestPair(out boxCount, out boxCount2);
            }
            else
            {
                for (int BoxIdx = 0; BoxIdx < segCount_A; BoxIdx++)
                {
                    ESRI.ArcGIS.Geometry.ISegment SEG1 = arrayOfPolylineSegments_A[BoxIdx];

                    for (int BoxIdx2 = 0; BoxIdx2 < segCount_B; BoxIdx2++)
                    {
                        ESRI.ArcGIS.Geometry.IGeometry SEG2 = arrayOfPolylineSegments_B[BoxIdx2];

                        double dist = GeometryDistance(SEG1, SEG2);
                        if (minDist > dist)
                        {
                            boxCount = BoxIdx;
                            minDist = dist;
                            boxCount2 = BoxIdx2;
                        }
                    }
                }
            }

            // Same null-as-opt-out rule as in FindClosestSegments: an argument passed as null
            // stays null.
            if (segmentIndexA != null) segmentIndexA = boxCount;
            if (segmentIndexB != null) segmentIndexB = boxCount2;

            return minDist;
        }


        // Distance between two segments
        public static double GeometryDistance(ESRI.ArcGIS.Geometry.IGeometry geometryA, ESRI.ArcGIS.Geometry.IGeometry geometryB)
        {
            // Only the first geometry's type is checked. The second geometry goes unchanged to the
            // helper's DistanceToGeometry, so what mixes of segment types work depends on that
            // helper.
            switch (geometryA.GeometryType)
            {
                case esriGeometryType.esriGeometryLine:

                    LineSegment2 line_temp = new LineSegment2(geometryA);
                    return line_temp.DistanceToGeometry(geometryB);

                case esriGeometryType.esriGeometryBezier3Curve:

                    CubicBezier bezier_temp = new CubicBezier(geometryA);
                    return bezier_temp.DistanceToGeometry(geometryB);

                case esriGeometryType.esriGeometryEllipticArc:

                    EllipticArc ellipticArc_temp = new EllipticArc(geometryA);
                    return ellipticArc_temp.DistanceToGeometry(geometryB);

                case esriGeometryType.esriGeometryCircularArc:

                    ArcShape circularArc_temp = new ArcShape(geometryA);
                    return circularArc_temp.DistanceToGeometry(geometryB);
            }

            // Any other geometry type gives NaN, which the exhaustive search never takes as a
            // minimum.
            return double.NaN;
        }


        // Nearest points between two segments
        private static void QueryNearestPoints(ESRI.ArcGIS.Geometry.IGeometry geometryA, ESRI.ArcGIS.Geometry.IGeometry geometryB, ref SoldeVik.Algorithms.Core.XtWKSPoint pointA, ref SoldeVik.Algorithms.Core.XtWKSPoint pointB)
        {
            // Uses the same dispatch as GeometryDistance. For a type not listed here nothing is
            // written, so pointA and pointB keep the values the caller passed in.
            switch (geometryA.GeometryType)
            {
                case esriGeometryType.esriGeometryLine:

                    LineSegment2 line_temp = new LineSegment2(geometryA);
                    line_temp.FindNearestPointsOnGeometry(geometryB, ref pointA, ref pointB);
                    break;

                case esriGeometryType.esriGeometryBezier3Curve:

                    CubicBezier bezier_temp = new CubicBezier(geometryA);
                    bezier_temp.FindClosestPoints(geometryB, ref pointA, ref pointB);
                    break;

                case esriGeometryType.esriGeometryEllipticArc:

                    EllipticArc ellipticArc_temp = new EllipticArc(geometryA);
                    ellipticArc_temp.FindNearestPoints(geometryB, ref pointA, ref pointB);
                    break;

                case esriGeometryType.esriGeometryCircularArc:

                    ArcShape circularArc_temp = new ArcShape(geometryA);
                    circularArc_temp.FindClosestPoints(geometryB, ref pointA, ref pointB);
                    break;
            }
        }

    }


    // Support class - pair of boxes and their segment min dist
    internal class BoxPair
    {
        private SoldeVik.Algorithms.ArcGIS.Box box_a;
        private SoldeVik.Algorithms.ArcGIS.Box box_b;
        /// <summary>
        /// Holds the value BoxDistanceComparer sorts on; BoxPair stores it but never computes it.
        /// </summary>
        private double segment_mindist;

        public SoldeVik.Algorithms.ArcGIS.Box FirstBox
        {
            get { return box_a; }
            set { box_a = value; }
        }

        public SoldeVik.Algorithms.ArcGIS.Box SecondBox
        {
            get { return box_b; }
            set { box_b = value; }
        }

        public double Distance
        {
            get { return segment_mindist; }
            set { segment_mindist = value; }
        }
    }

    // *** Support classes
    // Sorting class for list of boxes and segment nearest distances
    internal class BoxDistanceComparer : System.Collections.Generic.IComparer<BoxPair>
    {
        /// <summary>
        /// Sorts pairs by ascending Distance. Equal distances return 0, and so does any comparison
        /// involving NaN, since both checks are false then.
        /// </summary>
        public int Compare(BoxPair box1, BoxPair box2)
        {
            double distA = box1.Distance;
            double distB = box2.Distance;

            if (distA < distB)
            {
                return -1;
            }
            else if (distA  > distB )
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
