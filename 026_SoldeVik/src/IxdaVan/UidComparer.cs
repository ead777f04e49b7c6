/*
 * Orders and compares ArcObjects UID values for sorted and hashed collections, in both generic and
 * non-generic forms. Ordering goes by the Value string and then by SubType, with null first.
 * Equality defers to UID.Compare, and hashing combines Value and SubType. The non-generic members
 * cast their arguments to UID and forward to the generic ones.
 */
namespace IxdaVan
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using ESRI.ArcGIS.esriSystem;

    /// <summary>
    /// UID comparer
    /// </summary>
    internal sealed class UidComparer :
        IComparer,
        IEqualityComparer,
        IComparer<UID>,
        IEqualityComparer<UID>
    {
        public int Compare(UID x, UID y)
        {
            // The same reference, or two nulls, compare as equal; otherwise a null sorts before
            // any UID.
            if (x == y)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            // Value is cast to string, so a Value that is not a string throws. string.Compare
            // orders by culture and case, and equal strings fall back to comparing SubType.
            int result = string.Compare((string)x.Value, (string)y.Value);
            if (result == 0)
            {
                return x.SubType.CompareTo(y.SubType);
            }

            return result;
        }

        int IComparer.Compare(object x, object y)
        {
            return this.Compare((UID)x, (UID)y);
        }

        public bool Equals(UID x, UID y)
        {
            if (x == y)
            {
                return true;
            }
            if (x == null)
            {
                return y.Compare(x);
            }
            return x.Compare(y);
        }

        public int GetHashCode(UID obj)
        {
            if (obj == null)
            {
                return 0;
            }
            // The Value and SubType hashes are XORed together; with no Value only SubType
            // contributes, and a null UID hashes to 0.
            return (obj.Value != null ? obj.Value.GetHashCode() ^ obj.SubType.GetHashCode() : obj.SubType.GetHashCode());
        }

        bool IEqualityComparer.Equals(object x, object y)
        {
            return this.Equals((UID)x, (UID)y);
        }

        int IEqualityComparer.GetHashCode(object obj)
        {
            return this.GetHashCode((UID)obj);
        }
    }
}
