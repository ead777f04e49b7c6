/*
 * Orders points by exact X, then breaks ties by exact Y, with no tolerance applied.
 */
using System.Collections.Generic;

namespace IxdaVan
{
    internal class Point2DComparer : IComparer<Point2D2>
    {
        public int Compare(Point2D2 point1, Point2D2 point2)
        {
            var num = point1.X.CompareTo(point2.X);
            return num != 0 ? num : point1.Y.CompareTo(point2.Y);
        }
    }
}
