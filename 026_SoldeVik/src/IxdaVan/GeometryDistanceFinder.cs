/*
 * Finds the closest pair of segments between two geometries that may each have several parts,
 * using a branch-and-bound search over ranges of vertex indexes. The constructor splits each flat
 * segment array into one segment array per part and builds a matching vertex array for each part.
 * FindClosestPair then runs SearchCandidates once for every pair of parts. Each run first places
 * the whole-part box pair in the shared _junctions list, which SearchCandidates drains while
 * Process refills and re-sorts it. The winning local indexes are finally shifted by the segment
 * counts of earlier parts.
 */
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.Algorithms.Core;
using System.Collections.Generic;
using System;

namespace IxdaVan
{
    class GeometryDistanceFinder
    {
        /// <summary>
        /// One vertex array per part, in the same order as the segment arrays in _parathsA, so box
        /// ranges can index both.
        /// </summary>
        readonly List<Point2D[]> _vertexesA;
        readonly List<Point2D[]> _vertexesB;
        readonly List<ISegment[]> _parathsA;
        readonly List<ISegment[]> _parathsB;
        /// <summary>
        /// Part count. It is the collection's GeometryCount, otherwise 1, or 0 when the segment
        /// array is empty.
        /// </summary>
        readonly int _lengthA;
        readonly int _lengthB;
        /// <summary>
        /// Work list of box pairs shared by FindClosestPair, SearchCandidates, Process and
        /// ProcessBothDirection; it is cleared before each pair of parts.
        /// </summary>
        List<BoxPair> _junctions = new List<BoxPair>(100);
        BoxDistanceComparer _comparer = new BoxDistanceComparer();

        public GeometryDistanceFinder(IGeometry a, IGeometry b, ISegment[] parathsA, ISegment[] parathsB)
        {
            IGeometryCollection col = a as IGeometryCollection;
            _lengthA = col?.GeometryCount ?? (parathsA.Length == 0 ? 0 : 1);
            _parathsA = new List<ISegment[]>(_lengthA);
            _vertexesA = new List<Point2D[]>(_lengthA);
            if (col == null)
            {
                _parathsA.Add(parathsA);
                var vertexes = new List<Point2D>();
                foreach (var segment in parathsA)
                {
                    // Vertexes are rebuilt from segment endpoints, and a from-point is skipped
                    // when it equals the previous to-point. For example, (0,0)-(1,0) followed by
                    // (1,0)-(2,0) yields 3 vertexes, not 4.
                    var lastNode = vertexes.Count > 0 ? vertexes[vertexes.Count - 1] : null;
                    var p1 = segment.FromPoint;
                    var p2 = segment.ToPoint;
                    if (lastNode == null || !p1.X.Equals(lastNode.X) || !p1.Y.Equals(lastNode.Y))
                        vertexes.Add(new Point2D { X = p1.X, Y = p1.Y });
                    vertexes.Add(new Point2D { X = p2.X, Y = p2.Y });
                }
                _vertexesA.Add(vertexes.ToArray());
            }
            else
            {
                int pathA = 0;
                for (int i = 0; i < _lengthA; i++)
                {
                    // Parts take consecutive runs of the flat array, so parathsA must list every
                    // part's segments in part order. Parts of 3 and 2 segments take elements 0..2
                    // and 3..4.
                    var length = ((ISegmentCollection)col.Geometry[i]).SegmentCount;
                    var p = new ISegment[length];
                    Array.Copy(parathsA, pathA, p, 0, length);
                    pathA += length;
                    _parathsA.Add(p);
                }
                for (int i = 0; i < _lengthA; i++)
                {
                    // Vertexes come from the part's own point collection rather than from the
                    // segments.
                    var points = (IPointCollection)col.Geometry[i];
                    var length = points.PointCount;
                    var v = new Point2D[length];
                    for (int j = 0; j < length; j++)
                    {
                        points.Point[j].QueryCoords(out double x, out double y);
                        v[j] = new Point2D { X = x, Y = y };
                    }
                    _vertexesA.Add(v);
                }
            }
            col = b as IGeometryCollection;
            _lengthB = col?.GeometryCount ?? (parathsB.Length == 0 ? 0 : 1);
            _parathsB = new List<ISegment[]>(_lengthB);
            _vertexesB = new List<Point2D[]>(_lengthB);
            if (col == null)
            {
                _parathsB.Add(parathsB);
                var vertexes = new List<Point2D>();
                foreach (var segment in parathsB)
                {
                    var lastNode = vertexes.Count > 0 ? vertexes[vertexes.Count - 1] : null;
                    var p1 = segment.FromPoint;
                    var p2 = segment.ToPoint;
                    if (lastNode == null || !p1.X.Equals(lastNode.X) || !p1.Y.Equals(lastNode.Y))
                        vertexes.Add(new Point2D { X = p1.X, Y = p1.Y });
                    vertexes.Add(new Point2D { X = p2.X, Y = p2.Y });
                }
                _vertexesB.Add(vertexes.ToArray());
                // Returning here skips the collection branch below, which only applies when b has
                // parts.
                return;
            }
            int pathB = 0;
            // 初始化B图形
            for (int i = 0; i < _lengthB; i++)
            {
                var length = ((ISegmentCollection)col.Geometry[i]).SegmentCount;
                var p = new ISegment[length];
                Array.Copy(parathsB, pathB, p, 0, length);
                pathB += length;
                _parathsB.Add(p);
            }
            for (int i = 0; i < _lengthB; i++)
            {
                var points = (IPointCollection)col.Geometry[i];
                var length = points.PointCount;
                var v = new Point2D[length];
                for (int j = 0; j < length; j++)
                {
                    points.Point[j].QueryCoords(out double x, out double y);
                    v[j] = new Point2D { X = x, Y = y };
                }
                _vertexesB.Add(v);
            }
        }
        public double FindClosestPair(out int orgIndex, out int destIndex)
        {
            orgIndex = 0;
            destIndex = 0;
            int partA = 0;
            int partB = 0;
            // If either geometry has zero parts, the loops never run, so MaxValue is returned with
            // both indexes at 0.
            double result = double.MaxValue;
            for (int i = 0; i < _lengthA; i++)
            {
                for (int j = 0; j < _lengthB; j++)
                {
                    _junctions.Clear();
                    // The seed box spans every vertex of the part, and its extent distance is the
                    // starting lower bound.
                    var extentA = XtUtils.GetExtent(_vertexesA[i], 0, _vertexesA[i].Length - 1);
                    var extentB = XtUtils.GetExtent(_vertexesB[j], 0, _vertexesB[j].Length - 1);
                    var boxA = new Box { Begin = 0, End = _vertexesA[i].Length - 1 };
                    var boxB = new Box { Begin = 0, End = _vertexesB[j].Length - 1 };
                    _junctions.Add(new BoxPair
                    {
                        FirstBox = boxA,
                        SecondBox = boxB,
                        Distance = GeometryHelper.RectangleDistance(extentA, extentB)
                    });
                    var dst = SearchCandidates(i, j, out int start, out int end);
                    if (dst < result)
                    {
                        result = dst;
                        orgIndex = start;
                        destIndex = end;
                        partA = i;
                        partB = j;
                    }
                }
            }
            // These loops turn the part-local indexes into indexes of the original flat arrays. If
            // partA is 1 and part 0 has 3 segments, a local start of 2 becomes 5.
            for (int i = 0; i < partA; i++)
                orgIndex += _parathsA[i].Length;
            for (int j = 0; j < partB; j++)
                destIndex += _parathsB[j].Length;
            return result;
        }
        /// <summary>
        /// Requires _junctions to be seeded for parts a and b. It returns the best segment distance
        /// found and the part-local segment indexes on each side.
        /// </summary>
        public double SearchCandidates(int a, int b, out int orgIndex, out int destIndex)
        {
            double result = double.MaxValue;
            destIndex = orgIndex = 0;
            while (_junctions.Count > 0)
            {
                var junction = _junctions[0];
                _junctions.RemoveAt(0);
                // The stored box distance is passed through Math.Sqrt before it is compared with
                // segment distances. A zero or negative value counts as 0.
                var boxDistance = junction.Distance > 0 ? Math.Sqrt(junction.Distance) : 0;
                // Once the removed pair's box distance exceeds the best segment distance found so
                // far, the loop stops and the remaining pairs are left unexamined.
                if (boxDistance > result)
                    break;
                int start, end;
                // When a box has Length 1, that single segment is measured against every segment
                // in the other box's range instead of splitting further.
                if (junction.FirstBox.Length == 1)
                {
                    var dst = GetMinDistanceTo(_parathsA[a][junction.FirstBox.Begin], junction.SecondBox, _parathsB[b],
                        out end);
                    if (dst < result)
                    {
                        start = junction.FirstBox.Begin;
                        orgIndex = start;
                        destIndex = end;
                        result = dst;
                    }
                }
                else if (junction.SecondBox.Length == 1)
                {
                    var dst = GetMinDistanceTo(_parathsB[b][junction.SecondBox.Begin], junction.FirstBox, _parathsA[a], out start);
                    if (dst < result)
                    {
                        orgIndex = start;
                        destIndex = junction.SecondBox.Begin;
                        result = dst;
                    }
                }
                else
                    Process(a, b, junction);
            }
            return result;
        }
        void Process(int a, int b, BoxPair mark)
        {
            Tuple<Box, Box> subs = SplitBox(mark.FirstBox);
            Tuple<Box, Box> subt = SplitBox(mark.SecondBox);
            ProcessBothDirection(subs.Item1, subt.Item1, a, b);
            ProcessBothDirection(subs.Item1, subt.Item2, a, b);
            ProcessBothDirection(subs.Item2, subt.Item1, a, b);
            ProcessBothDirection(subs.Item2, subt.Item2, a, b);
            // Sorting with _comparer decides which pair SearchCandidates removes from index 0
            // next, and the early break depends on that order.
            _junctions.Sort(_comparer);
        }
        private void ProcessBothDirection(Box rangeA, Box rangeB, int a, int b)
        {
            var extentA = XtUtils.GetExtent(_vertexesA[a], rangeA.Begin, rangeA.End);
            var extentB = XtUtils.GetExtent(_vertexesB[b], rangeB.Begin, rangeB.End);
            var result = GeometryHelper.RectangleDistance(extentA, extentB);
            _junctions.Add(new BoxPair
            {
                FirstBox = rangeA,
                SecondBox = rangeB,
                Distance = result
            });
        }
        /// <summary>
        /// The two halves share the middle vertex, so together they still cover every segment.
        /// Begin 0, End 3 gives mid 2, with halves 0..2 (segments 0 and 1) and 2..3 (segment 2).
        /// </summary>
        public static Tuple<Box, Box> SplitBox(Box box)
        {
            // 取出线段区间的中点
            int mid = (box.Begin + box.End + 1) / 2;
            // 将线段分成两个时，左侧点索引值区间
            var sub1 = new Box
            {
                Begin = box.Begin,
                End = mid
            };
            // 右侧点索引值区间
            var sub2 = new Box
            {
                Begin = mid,
                End = box.End
            };
            return Tuple.Create(sub1, sub2);
        }
        /// <summary>
        /// Checks segments range.Begin through range.End - 1, since segment i runs from vertex i to
        /// vertex i + 1. On ties the first segment is kept. An empty range returns MaxValue with
        /// index 0.
        /// </summary>
        private static double GetMinDistanceTo(IGeometry u, Box range, ISegment[] paths,
            out int index)
        {
            double result = double.MaxValue;
            index = 0;
            for (int i = range.Begin; i < range.End; i++)
            {
                double dst = SegmentDistance.GeometryDistance(u, paths[i]);
                if (dst < result)
                {
                    index = i;
                    result = dst;
                }
            }
            return result;
        }
    }
}
