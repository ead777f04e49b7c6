/*
 * Orders the parts of a multipart polyline by repeatedly joining the most recently added path to
 * whichever remaining path has an endpoint nearest either of its ends. OrderPaths puts every
 * path's From and To points into one array, BuildEndpointIndex loads those points into a quadtree,
 * and FindNearestEndpoint searches the tree in a growing square window and ranks the hits by
 * spheroidal distance. The endpoint array and the excluded set are shared across iterations. A
 * path's two slots become excluded once it is the current path, and the array is swapped in place
 * whenever a path is flipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
    /// <summary>
    /// 曲线碰合算法
    /// </summary>
    internal static class PolylinePathOrderer
    {
        /// <summary>
        /// 如要获得最佳效果，输入的线必须满足：1. 线的起止点都在（至多）两条线上；2. 线之间不能相交
        /// </summary>
        /// <param name="polyline">已经组装好的待碰合要素</param>
        /// <returns>碰合后的要素列表</returns>
        public static List<IPath> OrderPaths(IPolyline polyline)
        {
            if (polyline == null)
                throw new ArgumentNullException("geom");

            IGeometryCollection paths = (IGeometryCollection)polyline;
            int pathCount = paths.GeometryCount;

            // Zero or one path needs no matching, so those cases return before the index is built.
            if (pathCount == 0)
                return new List<IPath>();

            else if (pathCount == 1)
                return new List<IPath>() { paths.get_Geometry(0) as IPath };

            List<IPath> result = new List<IPath>(pathCount);
            result.Add(paths.get_Geometry(0) as IPath);

            // Slot 2i holds the From point of path i and slot 2i+1 holds its To point; slot / 2
            // recovers the path, and an odd slot means a To point.
            IPoint[] endpoints = new IPoint[pathCount * 2];
            for (int pathIndex = 0; pathIndex < pathCount; pathIndex++)
            {
                IPath path = paths.get_Geometry(pathIndex) as IPath;
                endpoints[2 * pathIndex] = path.FromPoint;
                endpoints[2 * pathIndex + 1] = path.ToPoint;
            }

            // Example: an extent 100 wide and 50 high with 10 paths gives 4 * max(5, 10) = 40. The
            // value is zero only when the extent has neither width nor height.
            double cellSize;

            IEnvelope extent = polyline.Envelope;
            //将节点个数简化成网格个数
            cellSize = 4 * Math.Max(extent.Height / pathCount, extent.Width / pathCount);
            //假定所有线段的长度相当，因而任一节点最可能的匹配过节点均在包含此节点的网格中；若缩小网格则碰合结果不正确的概率增加
            if (cellSize == 0)
                cellSize = 0.040d;//对于长度不为零的线不可能所有节点彼此重合，只有退化的线会出现

            QuadTree<SpatialPathEntry> endpointIndex = BuildEndpointIndex(endpoints, extent);


            // Every distance uses the first path's spatial reference.
            SpheroidDistance distance = new SpheroidDistance(paths.get_Geometry(0).SpatialReference, false);
            // At each search this holds both slots of every path already in result, because each
            // added path becomes current on the next pass.
            HashSet<int> excluded = new HashSet<int>();
            int current = 0;
            //为实现向前碰合和向后碰合并立
            while (result.Count < pathCount)
            {
                // current is always even, so these are the From and To slots of the path added
                // last.
                excluded.Add(current);
                excluded.Add(current + 1);

                double forwardDistance;
                double backwardDistance;
                int forwardMatch;
                int backwardMatch;

                forwardDistance = double.MaxValue;
                //首先对当前节点向前碰合
                forwardMatch = FindNearestEndpoint(endpointIndex, distance, endpoints, current, cellSize, excluded, out forwardDistance);

                backwardDistance = double.MaxValue;

                //然后向后碰合，做法只是将当前节点顺延一个即可
                backwardMatch = FindNearestEndpoint(endpointIndex, distance, endpoints, current + 1, cellSize, excluded, out backwardDistance);

                int match;
                // A tie goes to the match found from the current path's To point, because the
                // comparison is strict.
                if (forwardDistance < backwardDistance)
                    match = forwardMatch;
                else
                    match = backwardMatch;

                IPath nextPath = paths.get_Geometry(match / 2) as IPath;
                // Reversing turns the matched To point into the From point, and swapping the two
                // slots keeps endpoints in step with the new orientation.
                if (match % 2 != 0)
                {
                    nextPath.ReverseOrientation();
                    IPoint swap = endpoints[match];
                    endpoints[match] = endpoints[match - 1];
                    endpoints[match - 1] = swap;
                }

                // When the From side wins, each path already in result is reversed before the new
                // one is appended; the list order is unchanged.
                if (forwardDistance < backwardDistance)
                    result.ForEach((p) => { p.ReverseOrientation(); });

                // This moves to the even slot of the chosen path, so the next pass excludes and
                // searches both of its ends.
                current = match % 2 == 0 ? match : match - 1;
                result.Add(nextPath);
            }

            return result;
        }

        /// <summary>
        /// 对于单个节点搜索其可匹配节点
        /// </summary>
        private static int FindNearestEndpoint(QuadTree<SpatialPathEntry> endpointIndex, SpheroidDistance distance, IPoint[] endpoints, int index, double cellSize, HashSet<int> excluded, out double nearestDistance)
        {
            VpPoint origin = distance.ToVpPoint(endpoints[index], false);
            int expandFactor = 2;
            IEnvelope searchEnvelope = EnvelopeHelpers.WithDefaultSize(endpoints[index], cellSize);
            EnvelopeHelpers.SquareEnvelope(searchEnvelope);
            List<SpatialPathEntry> candidates;
            nearestDistance = double.MaxValue;

            int notFound;
            do
            {
                // The width and height double on every pass, so the first query already covers
                // twice the starting window. The loop ends only when an unexcluded endpoint falls
                // inside, and one exists whenever the caller still has paths to place.
                searchEnvelope.Expand(expandFactor, expandFactor, true);
                candidates = endpointIndex.Query(GeometryHelper.EnvelopeToRectangle(searchEnvelope));
                // PathIndex is an endpoint slot, so this drops both ends of every path already
                // placed.
                candidates.RemoveAll((a) => { return excluded.Contains(a.PathIndex); });
                //扩大碰合范围，直到能搜索到可碰合点（包括本身）
                if (candidates.Count != 0)
                    notFound = 0;
                else
                    notFound = 1;
            } while (notFound != 0);

            int result = -1;
            for (int t = 0; t < candidates.Count; t++)
            {
                SpatialPathEntry candidate = candidates[t];
                double candidateDistance;
                VpPoint candidatePoint;

                //取最接近的点执行碰合，存储其决策参数，同时存储当前被碰合的节点的索引
                candidatePoint = distance.ToVpPoint(endpoints[candidate.PathIndex], false);
                candidateDistance = distance.DistanceBetween(origin, candidatePoint);
                // Because the comparison is strict, the first of several equally near candidates
                // is kept.
                if (nearestDistance > candidateDistance)
                {
                    nearestDistance = candidateDistance;
                    result = candidate.PathIndex;
                }
            }
            return result;
        }

        private static QuadTree<SpatialPathEntry> BuildEndpointIndex(IPoint[] points, IEnvelope extent)
        {
            QuadTree<SpatialPathEntry> result = new QuadTree<SpatialPathEntry>(GeometryHelper.EnvelopeToRectangle(extent), 0.001);

            for (int i = 0; i < points.Length; i++)
            {
                // PathIndex receives the endpoint slot i, not the path number, which is i / 2.
                result.Insert(new SpatialPathEntry() { Bounds2 = GeometryHelper.EnvelopeToRectangle(points[i].Envelope), PathIndex = i });
            }

            return result;
        }
    }//碰线
    /// <summary>
    /// Pairs an endpoint's rectangle with its slot in the endpoint array for quadtree storage and
    /// queries.
    /// </summary>
    internal class SpatialPathEntry : IBoundsProvider
    {
        public SoldeVik.Algorithms.Core.XtRectangle Bounds2 { get; set; }
        public int PathIndex { get; set; }
    }
}
