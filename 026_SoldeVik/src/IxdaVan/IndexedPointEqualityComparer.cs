using System.Collections.Generic;

namespace IxdaVan
{
    internal class IndexedPointEqualityComparer : IEqualityComparer<IndexedPoint>
    {
        /// <summary>Resolve "is equal to"-requests for a <see cref="IndexedPoint"/> by
        /// comparing its indices.</summary>
        /// <returns>
        /// <see langword="true"/> if <paramref name="x"/> and <paramref name="y"/> are
        /// equivalent; otherwise <see langword="false"/>.
        /// </returns>
        /// <param name="x">First instance.</param>
        /// <param name="y">Second instance.</param>
        public bool Equals(IndexedPoint x, IndexedPoint y)
        {
            if (x.GroupIndex.Equals(y.GroupIndex))
            {
                return x.PointIndex.Equals(y.PointIndex);
            }
            return false;
        }

        /// <summary>Resolve "get hash code"-requests for a <see cref="IndexedPoint"/>.</summary>
        /// <returns>The hashcode to use for the specified object.</returns>
        /// <param name="obj">Instance for which a hashcode is needed.</param>
        public int GetHashCode(IndexedPoint obj)
        {
            return obj.GroupIndex ^ 397 * obj.PointIndex;
        }
    }
}
