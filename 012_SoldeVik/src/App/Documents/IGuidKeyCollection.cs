/*
 * Collection of FrameKey items that can also be looked up or removed by Guid key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace App.Documents
{
    internal interface IGuidKeyCollection : ICollection<FrameKey>, IEnumerable<FrameKey>, IEnumerable
    {
        bool Contains(Guid key);
        bool Remove(Guid key);
    }
}
