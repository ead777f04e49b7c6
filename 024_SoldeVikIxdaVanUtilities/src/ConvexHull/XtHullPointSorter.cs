/*
 * Orders hull points by angle around a reference point for sorting. Compare returns 0 for equal
 * points, otherwise −1 when MyCompare is false and 1 when it is true, so true means p1 goes after
 * p2.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Utilities.ConvexHull
{
    public class XtHullPointSorter : IComparer<XtHullPoint>
    {
        private XtHullPoint _referencePoint;

        public XtHullPointSorter(XtHullPoint point)
        {
            _referencePoint = point;
        }

        public int Compare(XtHullPoint x, XtHullPoint y)
        {
            if (x.GetHashCode() == y.GetHashCode() && x == y)
            {
                return 0;
            }

            return !MyCompare(x, y)
               ? -1
                : 1;
        }

        /// <summary>
        /// Relative to the reference, the reference itself comes first, then points with y ≥ 0
        /// before those with y &lt; 0, each half ordered by x/y. For example, (−1,0), (0,1), (1,0),
        /// (0,−1) sort in that order, and on a shared ray the farther point comes first.
        /// </summary>
        private bool MyCompare(XtHullPoint p1, XtHullPoint p2)
        {
            // Sorting points counterclockwise
            double y1 = p1.Y - _referencePoint.Y;
            double y2 = p2.Y - _referencePoint.Y;
            double x1 = p1.X - _referencePoint.X;
            double x2 = p2.X - _referencePoint.X;

            if (y1 >= 0 && y2 >= 0 || y1 < 0 && y2 < 0)
            {
                if (y1.Equals(0) && x1.Equals(0))
                {
                    return false;
                }

                if (y2.Equals(0) && x2.Equals(0))
                {
                    return true;
                }

                if (y1.Equals(0) && y2.Equals(0))
                {
                    return x1 > x2;
                }

                if (y2.Equals(0))
                {
                    return x2 < 0;
                }

                if (y1.Equals(0))
                {
                    return x1 > 0;
                }

                if ((x1 / y1).Equals(x2 / y2))
                {
                    return x1 * x1 + y1 * y1 < x2 * x2 + y2 * y2;
                }
                else
                {
                    return x1 / y1 > x2 / y2;
                }
            }
            else
            {
                return y1 < 0;
            }
        }
    }
}
