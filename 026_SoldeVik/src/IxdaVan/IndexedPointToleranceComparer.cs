using System.Collections.Generic;

namespace IxdaVan
{
    internal class IndexedPointToleranceComparer : IEqualityComparer<IndexedPoint>
    {
        private readonly Point2DToleranceComparer _pointToleranceComparer;

        public IndexedPointToleranceComparer(double tolerance)
        {
            this._pointToleranceComparer = new Point2DToleranceComparer(tolerance);
        }

        /// <summary>Resolve "is equal to"-requests for a <see cref="IndexedPoint"/> by
        /// comparing its point within the tolerance.</summary>
        /// <returns>
        /// <see langword="true"/> if <paramref name="x"/> and <paramref name="y"/> are
        /// equivalent; otherwise <see langword="false"/>.
        /// </returns>
        /// <param name="x">First instance.</param>
        /// <param name="y">Second instance.</param>
        public bool Equals(IndexedPoint x, IndexedPoint y)
        {
            return this._pointToleranceComparer.Equals(x.Point, y.Point);
        }

        /// <summary>Resolve "get hash code"-requests for a <see cref="IndexedPoint"/>.</summary>
        /// <returns>The hashcode to use for the specified object.</returns>
        /// <param name="obj">Instance for which a hashcode is needed.</param>
        public int GetHashCode(IndexedPoint obj)
        {
            return obj.Point.GetHashCode();
        }
    }
}
