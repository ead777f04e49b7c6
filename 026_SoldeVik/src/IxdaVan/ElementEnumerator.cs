using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
  /// <summary>
  /// A list of elements that can be enumerated as an IEnumElement.
  /// </summary>
  internal class ElementEnumerator : List<IElement>, IEnumElement
  {
    private Int32 index;

    /// <summary>
    /// Instance constructor
    /// </summary>
    public ElementEnumerator()
    {
    }

    /// <summary>
    /// Returns the next element.
    /// </summary>
    public IElement Next()
    {
      if (index < Count)
      {
        Int32 current = index;
        index++;
        return this[current];
      }
      throw new COMException(String.Empty, 1);
    }

    /// <summary>
    /// Restarts the enumeration.
    /// </summary>
    public void Reset()
    {
      index = 0;
    }
  }
}
