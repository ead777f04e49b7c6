using System;
using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.Common.AL
{
	/// <summary>
	/// Compares two <see cref="IUID"/> for sorting and equality.
	/// </summary>
	public sealed class UIDComparer : IComparer<UID>, IComparer, IEqualityComparer<UID>, IEqualityComparer
	{
    public UIDComparer() { }

		#region IComparer<UID> Members

		/// <summary>
		/// Compares two <see cref="IUID"/>.
		/// </summary>
		/// <param name="x">The first item to compate.</param>
		/// <param name="y">The second item to compate.</param>
		/// <returns>Greater than zero if <paramref name="x"/> is greater than <paramref name="y"/>, 
		/// Less than zero if <paramref name="x"/> is less than <paramref name="y"/>, 
		/// or zero if both are equal.</returns>
		public int Compare(UID x, UID y)
		{
			// Two nulls compare equal through the reference check. A null sorts before any UID.
			if (ReferenceEquals(x, y))
				return 0;
			if (x == null)
				return -1;
			if (y == null)
				return 1;
			
			// UIDs are ordered by the Value text first, then by SubType. The cast requires Value
			// to be a string or null.
			int value = string.Compare((string)((IUID)x).Value, (string)((IUID)y).Value);
			return value == 0 ? ((IUID)x).SubType.CompareTo(((IUID)y).SubType) : value;
			
		}

		int IComparer.Compare(object x, object y)
		{
			// Arguments that are not UID throw InvalidCastException.
			return Compare((UID)x, (UID)y);
		}

		#endregion

		#region IEqualityComparer<IUID> Members

		public bool Equals(UID x, UID y)
		{
			if (ReferenceEquals(x, y))
				return true;
			
			// Delegates to IUID.Compare. When x is null here, y is not null.
			return x == null ? ((IUID)y).Compare(x) : ((IUID)x).Compare(y);
		}

		public int GetHashCode(UID obj)
		{
			// Value and SubType hashes are combined with XOR. A null Value hashes by SubType
			// alone.
			return obj == null ? 0 : (((IUID)obj).Value != null ? ((IUID)obj).Value.GetHashCode() ^ ((IUID)obj).SubType.GetHashCode() : ((IUID)obj).SubType.GetHashCode());
		}

		bool IEqualityComparer.Equals(object x, object y)
		{
			return Equals((UID)x, (UID)y);
		}

		int IEqualityComparer.GetHashCode(object obj)
		{
			return GetHashCode((UID)obj);
		}

		#endregion
	}
}
