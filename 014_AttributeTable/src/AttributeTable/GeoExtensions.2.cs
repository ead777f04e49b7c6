/*
 * Wraps the geodatabase index and ID enumerators as lazy sequences: each rewinds its enumerator
 * with Reset, then yields items until Next returns null for indexes or an ID below zero.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace AttributeTable
{
  internal static partial class GeoExtensions
  {
    internal static IEnumerable<IIndex> ToIndexEnumerable (this IEnumIndex enumIndex) {
      // Because this is an iterator, the null check runs on the first MoveNext, not when the
      // method is called.
      if (enumIndex == null)
        throw new ArgumentNullException (ResourceLoader.LookupString (3098));

      enumIndex.Reset();

      var cur = enumIndex.Next();
      while (cur != null) {
        yield return cur;
        cur = enumIndex.Next();
      }
    }

    internal static IEnumerable<int> ToIdEnumerable (this IEnumIDs enumIds) {
      if (enumIds == null)
        throw new ArgumentNullException (ResourceLoader.LookupString (3072));

      enumIds.Reset();

      var cur = enumIds.Next();
      while (cur > -1) {
        yield return cur;
        cur = enumIds.Next();
      }
    }
  }
}
