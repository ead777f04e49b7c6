using System.Collections.Generic;

namespace IxdaVan
{
    internal class Point2DToleranceComparer : IEqualityComparer<Point2D2>
    {
        private readonly double _tolerance;

        public Point2DToleranceComparer(double tolerance)
        {
            this._tolerance = tolerance;
        }

        /// <summary>Resolve "get hash code"-requests for a <see cref="Point2D2"/>.</summary>
        /// <returns>The hashcode to use for the specified object.</returns>
        /// <param name="obj">Instance for which a hashcode is needed.</param>
        public int GetHashCode(Point2D2 obj)
        {
            return obj.GetHashCode();
        }

        /// <summary>Resolve "is equal to"-requests for a <see cref="Point2D2"/> within the tolerance.</summary>
        /// <returns>
        /// <see langword="true"/> if <paramref name="point1"/> and <paramref name="point2"/> are
        /// equivalent; otherwise <see langword="false"/>.
        /// </returns>
        public bool Equals(Point2D2 point1, Point2D2 point2)
        {
            if (double.IsNaN(point1.X) && double.IsNaN(point1.Y) &&
                double.IsNaN(point2.X) && double.IsNaN(point2.Y))
            {
                return true;
            }

            return System.Math.Abs(point1.X - point2.X) < this._tolerance &&
                   System.Math.Abs(point1.Y - point2.Y) < this._tolerance;
        }
    }
}
