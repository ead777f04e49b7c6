/*
 * Treats two PointWrapper values as equal via the == operator, and hashes every value to zero, so
 * hashed lookups fall back to Equals.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    internal class PointWrapperComparer : IEqualityComparer<PointWrapper>

    {
        public bool Equals(PointWrapper l, PointWrapper r)
        {
            return l == r;
        }

        public int GetHashCode(PointWrapper point)
        {
            return 0;
        }
    }
}
