using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Catalog;


namespace SoldeVik.Common.AL
{
  public sealed class GxList : List<IGxObject>, IEnumGxObject
  {
    /// <summary>
    /// Cursor for Next. Every constructor starts it at 0.
    /// </summary>
    private int _index;

    public GxList()
    {
      Reset();
    }

    public GxList(int capacity)
      : base(capacity)
    {
      Reset();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="collection"></param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <see langword="null"/>.</exception>
    public GxList(IEnumerable<IGxObject> collection)
      : base(collection)
    {
      Reset();
    }

    #region IEnumGxObject Members

    public IGxObject Next()
    {
      // Returns null past the end, which ends the usual Next loop. Adding or removing items does
      // not move the cursor.
      return _index < Count ? this[_index++] : null;
    }

    public void Reset()
    {
      _index = 0;
    }

    #endregion

    /// <summary>
    /// Adds the Unique elements of the enumerator to the end of the <see cref="GxList"/>.
    /// <para>This method combinaes the elements of the enumerator with the elements over the
    /// GxList. Elements already in the list are not added again.</para>
    /// </summary>
    /// <param name="objs"></param>
    public void AddRange(IEnumGxObject objs)
    {
      // The source is reset first, so all of its items are read. It is left at its end afterwards.
      objs.Reset();
      for (IGxObject obj = objs.Next(); obj != null; obj = objs.Next())
      {
        // Items already in the list are skipped, and so are repeats within objs. Each check scans
        // the whole list.
        if (Contains(obj) == false)
        {
          Add(obj);
        }
      }
    }
  }
}
