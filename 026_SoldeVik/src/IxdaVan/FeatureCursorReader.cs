/*
 * Feeds geometries one at a time to a CodecBase instance as pinned byte buffers, and reads a
 * processed geometry back from it. A caller picks a source with SetCursor, SetGeometries or
 * SetEnumerator. Each of these wraps one of the private producers in a ByteStore.WriteSource and
 * hands it to dot. BuildHeader sends dot a three-long header and a callback that forwards to the
 * IntFilter given at construction. Each record is the ShapeReader bytes of one geometry, followed
 * by an int id of its attribute value when BuildHeader got an index above -1.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
	class FeatureCursorReader : IDisposable
	{
		/// <summary>
		/// Static, so every instance shares one cursor; SetCursor on one reader replaces it for all
		/// of them.
		/// </summary>
		static ICursor _cursor;
		private	byte[] data;		
		private ISpatialReference _spatialRef;
		/// <summary>
		/// Pins the current data buffer so the pointer handed out stays valid until the next record
		/// replaces it.
		/// </summary>
		GCHandle handle;
		ByteStore.WriteSource _source;
		IntFilter _del = null;
		IEnumerator<IGeometry> _enumGeom;
		CodecBase dot = new CodecBase();
		int _index = -1;
		/// <summary>
		/// Gives each distinct attribute value an id in order of first appearance.
		/// </summary>
		readonly Dictionary<object, int> valueMap = new Dictionary<object, int>();

		public delegate bool IntFilter(int value);

		public FeatureCursorReader(ISpatialReference spatialRef, IntFilter del)
		{
			_spatialRef = spatialRef;
			_del = del;
		}

		public void Dispose()
		{	
			// The geometry enumerator is disposed here because ReleaseCursor only drops the
			// reference.
			if (_enumGeom != null)
				_enumGeom.Dispose();
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			ReleaseCursor();
			if(handle.IsAllocated)
				handle.Free();
		}

		public void SetCursor(ICursor cursor)
		{
			// The source is built only on the first Set call, so later calls pass the first
			// producer to dot again.
			if (_source == null)
				_source = new ByteStore.WriteSource(EWKBCursorNextFeature);

			_cursor = cursor;
			dot.aitl(_source);
		}

		public void SetGeometries(IEnumerable<IGeometry> geometries)
		{
			IEnumerator<IGeometry> enumerator = geometries != null ? geometries.GetEnumerator() : null;
			_enumGeom = enumerator;

			if (_source == null)
				_source = new ByteStore.WriteSource(() => EWKBSingleGeomReader(enumerator));

			dot.aitl(_source);
		}

		public void SetEnumerator(IEnumerator<IGeometry> iGeoms)
		{
			if (_source == null)
				_source = new ByteStore.WriteSource(() => EWKBSingleGeomReader(iGeoms));

			dot.aitl(_source);
		}

		public int BuildHeader(long num, bool alterEWKB, int index)
		{
			_index = index;
			int bufferSize = 3;
			long[] data = new long[bufferSize];
			data[0] = 1;
			data[1] = num;
			// Flags combine bitwise; for example alterEWKB true with index 2 gives 128 | 256 =
			// 384.
			data[2] = (alterEWKB ? 128 : 0);
			data[2] |= (index > -1 ? 256 : 0);

			MemoryStream s = new MemoryStream();
			BinaryWriter b = new BinaryWriter(s);
			for (int i = 0; i < data.Length; i++)
				b.Write(data[i]);

			return dot.aitl(s.ToArray(), new ByteStore.StorageKey(RealAlterEWKB));
		}

		private bool RealAlterEWKB(int value)
		{
			return _del(value);
		}
		
		private IntPtr EWKBCursorNextFeature()
		{
			if (_cursor == null)
				return IntPtr.Zero;

			ESRI.ArcGIS.Geodatabase.IFeature feat = null;
			IGeometry geom = null;
			int mapValue = -1;
			// Skips features whose shape is null or empty, so only non-empty geometries are
			// produced.
			while (geom == null || geom.IsEmpty)
			{
				feat = _cursor.NextRow() as ESRI.ArcGIS.Geodatabase.IFeature;
				if (feat == null)
				{
					// Running out of rows releases the COM cursor and returns IntPtr.Zero, which
					// marks the end of data.
					if (_cursor != null && Marshal.IsComObject(_cursor))
						Marshal.ReleaseComObject(_cursor);

					_cursor = null;
					return IntPtr.Zero;
				}
				geom = feat.ShapeCopy;
				if (_index > -1)
				{					
					object value = feat.get_Value(_index);

					// For values A, B, A the ids come out as 0, 1, 0.
					if (!valueMap.TryGetValue(value, out mapValue))
					{
						mapValue = valueMap.Count;
						valueMap.Add(value, mapValue);
					}
				}
			}
			
			// mapValue stays -1 when no index was set.
			return EWKBAlloc(geom, mapValue);
		}

		private IntPtr EWKBSingleGeomReader(IEnumerator<IGeometry> iter)
		{
			if (iter == null)
				return IntPtr.Zero;
			// Yields one geometry per call; an exhausted or null enumerator returns IntPtr.Zero.
			if (iter.MoveNext())
				return EWKBAlloc(iter.Current, -1);
		   
			return IntPtr.Zero;
		}

		private IntPtr EWKBAlloc(IGeometry geom, int mapValue)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);

			ShapeReader shapeWriter = new ShapeReader(geom);
			shapeWriter.Save(bw);
			// Write the map value as part of the data, once per feature
			if (_index != -1)
				bw.Write(mapValue);
			// Hold onto the byte[] so that the GC doesn't move or free
			// the memory that is being passed out
			data = ms.ToArray();
			// Only one buffer is pinned at a time, so the pointer from the previous call stops
			// being valid here.
			if (handle.IsAllocated)
				handle.Free();
			handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			return Marshal.UnsafeAddrOfPinnedArrayElement(data, 0);
		}

		public IGeometry GetCurrentGeometry()
		{
			var hexArray = dot.aitl(typeof(ShapeReader), new ByteStore.StorageKey(RealAlterEWKB));
			
			if (!(hexArray is ShapeReader))
				return null;

			IGeometry newGeom = (hexArray as ShapeReader).Geometry;
			if (newGeom == null)
				return null;
			else if (newGeom.GeometryType == esriGeometryType.esriGeometryPath)
			{
				PolylineClass pc = new PolylineClass();
				(pc as IPointCollection).AddPointCollection(newGeom as IPointCollection);
				newGeom = pc as IGeometry;
			}
			newGeom.SpatialReference = _spatialRef;
			return newGeom;
		}

		public void ReleaseCursor()
		{
			// dot is disposed but not recreated afterwards.
			if (dot != null)
				dot.Dispose();
			if (_cursor != null)
			{
				if (_cursor != null && Marshal.IsComObject(_cursor))
					Marshal.ReleaseComObject(_cursor);
				_cursor = null;
			}
			if (_spatialRef != null)			
				_spatialRef = null;			
			_enumGeom = null;
		}
	}
}
