/*
 * Orders points counterclockwise by polar angle around their mean coordinate. The mean of all X
 * and Y values becomes the center held by a comparer, whose method is passed to List.Sort. Ties in
 * angle are broken by squared distance, so nearer points on the same ray come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    internal static class RadialPointSorter
    {
        private sealed class CentroidComparer
        {
            public IPoint center;

            internal int CompareByAngle(IPoint p1, IPoint p2)
            {
                int status = CalculatePolarAngle(center, p1).CompareTo(CalculatePolarAngle(center, p2));
                if (status == 0)
                {
                    return CalculateEuclideanDistanceToCenter(center, p1).CompareTo(CalculateEuclideanDistanceToCenter(center, p2));
                }
                return status;
            }
        }

        public static List<IPoint> SortAroundCentroid(List<IPoint> points)
        {
            // Null or empty input is returned as is, which also avoids dividing by a zero count
            // below.
            if (null == points || points.Count == 0)
            {
                return points;
            }

            double x = 0;
            double y = 0;

            foreach (IPoint point in points)
            {
                double pointX;
                double pointY;
                point.QueryCoords(out pointX, out pointY);
                x = x + pointX;
                y = y + pointY;
            }

            CentroidComparer comparer = new CentroidComparer();
            comparer.center = new PointClass();
            comparer.center.PutCoords((x / points.Count), (y / points.Count));
            // The sort is in place, so the caller's list is reordered, and that same list is
            // returned.
            points.Sort(comparer.CompareByAngle);
            return points;
        }

        private static double CalculatePolarAngle(IPoint center, IPoint point)
        {
            double ax;
            double ay;
            center.QueryCoords(out ax, out ay);

            double bx;
            double by;
            point.QueryCoords(out bx, out by);

            double deltaX = bx - ax;
            double deltaY = by - ay;

            // double.Epsilon is the smallest positive double, so this catches only a zero or
            // subnormal deltaX; a point equal to the center gets angle 0.
            if (Math.Abs(deltaX) <= double.Epsilon)
            {
                if (deltaY > 0)
                {
                    return Math.PI / 2;
                }
                if (deltaY < 0)
                {
                    return (3 * Math.PI) / 2;
                }
                return 0;
            }
            else
            {
                // Atan spans only -π/2 to π/2, so the quadrant is restored below: for offset (-1,
                // 1), Atan gives -π/4 and the last branch returns 3π/4.
                double angle = Math.Atan(deltaY / deltaX);

                if (deltaX > 0)
                {
                    if (deltaY > 0)
                    {
                        return angle;
                    }
                    else
                    {
                        // A point straight right of the center (deltaY 0) gets 2π, not 0, so it
                        // sorts last.
                        return (2 * Math.PI) + angle;
                    }
                }
                return Math.PI + angle;
            }
        }

        private static double CalculateEuclideanDistanceToCenter(IPoint center, IPoint point)
        {
            double x = center.X;
            double y = center.Y;

            double bx;
            double by;
            point.QueryCoords(out bx, out by);

            double deltaX = bx - x;
            double deltaY = by - y;

            // The square root is skipped because the value is only compared.
            return deltaX * deltaX + deltaY * deltaY;
        }
    }
}
