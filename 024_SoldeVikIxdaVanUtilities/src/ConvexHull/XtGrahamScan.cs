/*
 * Builds a hull over 2D points in a Graham-scan style. Points are ordered around their centroid by
 * XtHullPointSorter and rotated to begin and end at the lowest point. The scan then empties, in
 * place, each vertex that fails the turn test, and emptied points are filtered out at the end. The
 * constructor's angle, in degrees, lets some opposite turns stay, and stepAction receives each
 * scan index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVik.IxdaVan.Utilities.ConvexHull
{
    public sealed class XtGrahamScan : IHullConstructor
    {
        private readonly double _maxAllowableAngle;

        private double AngleRad
        {
            get { return _maxAllowableAngle * 2 * Math.PI / 360; }
        }

        public XtGrahamScan(double maxAllowableAngle)
        {
            _maxAllowableAngle = maxAllowableAngle;
        }

        public IEnumerable<XtHullPoint> ConstructHull(XtHullPoint[] points, Action<int> stepAction = null)
        {
            if (points == null || !points.Any())
            {
                return Enumerable.Empty<XtHullPoint>();
            }

            if (points.Length == 1)
            {
                return points;
            }

            double sumX = 0;
            double sumY = 0;

            for (int i = 0; i < points.Length; i++)
            {
                sumX += points[i].X;
                sumY += points[i].Y;
            }

            //center of mass
            var referencePoint = new XtHullPoint(sumX / points.Length, sumY / points.Length);

            //lowest point
            var botPoint = points.OrderBy(x => x.Y).First();

            //sorting points around the center of mass
            var sorter = new XtHullPointSorter(referencePoint);
            var sortedArray = points.OrderBy(x => x, sorter).ToArray();

            //rotate the sequence so that it starts and ends with the lowest point
            var temp = sortedArray.SkipWhile(x => x != botPoint);
            var temp2 = sortedArray.TakeWhile(x => x != botPoint);
            // Appending botPoint closes the loop, e.g. [A, B, Bot, C] becomes [Bot, C, A, B, Bot],
            // so the last vertex is tested against the start. Matching uses the tolerance-based !=
            // operator.
            sortedArray = temp.Concat(temp2).Concat(new[] { botPoint }).ToArray();

            // Two points give three entries, with the lowest point both first and last.
            if (points.Length == 2)
            {
                return sortedArray;
            }

            
            var isColinear = points.Select(p => p.Y).Distinct().Skip(1).Any();
            if (!isColinear)
            {
                //Degenerate case - all points lie on one horizontal line
                //In this case the points with min and max X are returned
                var minX = points.Select(p => p.X).Min();
                var maxX = points.Select(p => p.X).Max();
                return new[] { points.FirstOrDefault(p => p.X == minX), points.FirstOrDefault(p => p.X == maxX) } ;
            }

            for (int i = 2; i < sortedArray.Length; i++)
            {
                stepAction?.Invoke(i);

                // p1 is the nearest kept point below i and p2 the one below that. While vertex p1
                // fails, it is emptied on the array element itself and the pair steps back. This
                // ends when a vertex passes or p2 reaches index 0, which is never emptied.
                var p1 = GetNotEmptyPointIndex(sortedArray, i);
                var p2 = GetNotEmptyPointIndex(sortedArray, p1);

                var cycle = true;
                while (cycle)
                {
                    if (AngleIsCorrect(sortedArray, p2, p1, i))
                    {
                        cycle = false;
                    }
                    else
                    {
                        //assigning this element as empty
                        sortedArray[p1].Empty();

                        //if this was zero point - leaving i point as ready and exiting on cycle
                        //taking new point otherwise
                        if (p2 == 0)
                        {
                            p1 = i;
                            cycle = false;
                        }
                        else
                        {
                            p1 = p2;
                            p2 = GetNotEmptyPointIndex(sortedArray, p2);
                        }
                    }
                }
            }

            // The closing copy of the lowest point is never emptied, so the hull starts and ends
            // with it.
            return sortedArray.Where(x => !x.IsEmpty);
        }

        /// <summary>
        /// Searches down from index − 1 to 1; index 0, the lowest point, is the fallback and is not
        /// itself checked.
        /// </summary>
        private int GetNotEmptyPointIndex(XtHullPoint[] arr, int index)
        {
            // Returns closest not empty element index to 0
            for (int i = index - 1; i > 0; i--)
            {
                if (arr[i].IsEmpty == false)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// index2 is the vertex between index1 and index3, and vProdZ is the z cross product of
        /// vertex→index1 and vertex→index3. A positive value is accepted and zero never is. A
        /// negative value passes only when the angle between the vectors reaches the limit: with
        /// 170°, an angle of 175° gives cosA ≈ −0.996 ≤ cos 170° ≈ −0.985.
        /// </summary>
        private bool AngleIsCorrect(XtHullPoint[] points, int index1, int index2, int index3)
        {
            var pv1 = points[index1];
            var pv2 = points[index2];
            var pv3 = points[index3];

            var x1 = pv1.X - pv2.X;
            var y1 = pv1.Y - pv2.Y;
            var x2 = pv3.X - pv2.X;
            var y2 = pv3.Y - pv2.Y;

            var vProdZ = x1 * y2 - y1 * x2;

            if (_maxAllowableAngle.Equals(180))
            {
                // If angle is 180 you are not allowed to turn
                return vProdZ > 0;
            }

            var cosA = (x1 * x2 + y1 * y2) / Math.Sqrt((x1 * x1 + y1 * y1) * (x2 * x2 + y2 * y2));

            return vProdZ > 0 || (vProdZ < 0 && cosA <= Math.Cos(AngleRad));
        }
    }
}
