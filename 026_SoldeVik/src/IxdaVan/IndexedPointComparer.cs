/*
 * Orders indexed points by their coordinates only, X first then Y, ignoring both indices.
 */
using System.Collections.Generic;

namespace IxdaVan
{
    internal class IndexedPointComparer : IComparer<IndexedPoint>
    {
        private readonly Point2DComparer _pointComparer = new Point2DComparer();

        public int Compare(IndexedPoint x, IndexedPoint y)
        {
            return _pointComparer.Compare(x.Point, y.Point);
        }
    }
}
