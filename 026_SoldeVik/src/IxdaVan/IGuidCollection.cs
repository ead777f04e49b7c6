/*
 * Collection of GuidKeyedItem that adds lookup, membership test and removal by Guid key beside
 * ICollection members.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxdaVan
{
  internal interface IGuidCollection : IEnumerable, ICollection<GuidKeyedItem>, IEnumerable<GuidKeyedItem>
  {
    bool Contains(Guid key);
    GuidKeyedItem FindByKey(Guid key);
    bool Remove(Guid key);
  }
}
