/*
 * Takes a COM IUnknown reference to an IMap and exposes its address as an Int32, releasing that
 * reference on Dispose. GetPointerValue takes, reads and releases in one call, so the number it
 * returns identifies the map but holds no reference to it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;

namespace App.Documents
{
  [DebuggerDisplay("Pointer = {PointerValue}")]
  internal sealed class MapHandle : IDisposable
  {
    private IntPtr _ptr = IntPtr.Zero;
    public MapHandle(IMap map)
    {
      if (map == null)
      {
        throw new ArgumentNullException("map");
      }
      // GetIUnknownForObject adds a reference, which Dispose balances with Marshal.Release.
      this._ptr = Marshal.GetIUnknownForObject(map);
    }

    public int PointerValue
    {
      get { return this._ptr.ToInt32(); }
    }

    public void Dispose()
    {
      if (this._ptr != IntPtr.Zero)
      {
        Marshal.Release(this._ptr);
      }
      // Zeroing after Release makes a second Dispose do nothing.
      this._ptr = IntPtr.Zero;
    }

    #region Static methods

    public static MapHandle Wrap(IMap map)
    {
      return new MapHandle(map);
    }

    public static Int32 GetPointerValue(IMap map)
    {
      using (var r = Wrap(map))
      {
        return r.PointerValue;
      }
    }

    #endregion
  }
}
