/*
 * Wraps the IUnknown pointer of an IMap. It takes a COM reference on construction and releases it
 * on Dispose, so the pointer's numeric value can be read while the reference is held.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	[DebuggerDisplay("Pointer = {Ptr}")]
	internal sealed class MapPointerHandle : IDisposable
	{
		private IntPtr pointer;

		public MapPointerHandle(IMap map)
		{
			if (map == null)
			{
				throw new ArgumentNullException(StringLookup.Decrypt("", 61796));
			}
			this.pointer = Marshal.GetIUnknownForObject(map);
		}

		/// <summary>
		/// ToInt32 throws OverflowException in a 64-bit process when the address is outside Int32
		/// range.
		/// </summary>
		public int Pointer
		{
			get
			{
				return this.pointer.ToInt32();
			}
		}

		/// <summary>
		/// Zeroing the field makes repeated Dispose calls release the reference only once.
		/// </summary>
		public void Dispose()
		{
			if (this.pointer != IntPtr.Zero)
			{
				Marshal.Release(this.pointer);
			}
			this.pointer = IntPtr.Zero;
		}

		public static MapPointerHandle Create(IMap map)
		{
			return new MapPointerHandle(map);
		}

		/// <summary>
		/// The reference is released before the caller uses the number, so it identifies the map
		/// without keeping it alive.
		/// </summary>
		public static int GetPointerValue(IMap map)
		{
			MapPointerHandle handle = MapPointerHandle.Create(map);
			try
			{
				return handle.Pointer;
			}
			finally
			{
				if (handle != null)
				{
					((IDisposable)handle).Dispose();
				}
			}
		}
	}
}
