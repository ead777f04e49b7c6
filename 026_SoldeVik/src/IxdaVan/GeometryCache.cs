/*
 * Collects ArcGIS geometries with their feature ids and streams them one at a time as pinned byte
 * blocks to an ObjectArrayCodec, then reads result geometries back out of that codec. AddGeometry
 * fills two index-aligned lists and widens a running extent and point count. PrepareRead hands the
 * codec the NextBlock callback, which serializes each cached entry as its id followed by the
 * shape, in the order the entries were added. Serialize writes a header and the request geometry,
 * rewinds the read cursor and passes the bytes to codec.Decode. ReadGeometry then pulls results
 * and stamps them with the cache's spatial reference.
 */
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace IxdaVan
{
	internal class GeometryCache : IDisposable
	{
		/// <summary>
		/// Parallel to ids: entry i of each list describes one cached item, so both must grow
		/// together.
		/// </summary>
		private List<IGeometry> geometries = new List<IGeometry>();

		private ISpatialReference spatialReference;

		private List<long> ids = new List<long>();

		private ObjectArrayCodec codec = new ObjectArrayCodec(default(FieldKind));

		/// <summary>
		/// Cursor for NextBlock; Serialize sets it back to 0 so the stream restarts from the first
		/// cached entry.
		/// </summary>
		private int readIndex = 0;

		/// <summary>
		/// The extent bounds start at opposite extremes so the first added envelope replaces all
		/// four.
		/// </summary>
		private double xMin = Double.MaxValue;

		private double yMin = Double.MaxValue;

		private double xMax = -Double.MaxValue;

		private double yMax = -Double.MaxValue;

		private int pointCount = 0;

		private byte[] buffer = null;

		/// <summary>
		/// Pins the most recent buffer so the address NextBlock returns stays fixed until the next
		/// block or Dispose.
		/// </summary>
		private GCHandle bufferHandle;

		/// <summary>
		/// Created once and kept in a field so repeated PrepareRead calls pass the same delegate
		/// instance.
		/// </summary>
		private Callbacks.AddressProvider addressProvider;

		public GeometryCache(ISpatialReference srs)
		{
			spatialReference = srs;
		}

		public void Dispose()
		{
			// Resets the codec before the pinned buffer is released by Dispose(true).
			codec.Reset();
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			if (bufferHandle.IsAllocated)
			{
				bufferHandle.Free();
			}
		}

		public void PrepareRead()
		{
			if (addressProvider == null)
				addressProvider = new Callbacks.AddressProvider(NextBlock);
			codec.Write(addressProvider);
		}

		/// <summary>
		/// Returns IntPtr.Zero once every entry has been produced. Each call frees the previous
		/// pin, so only the latest block remains addressable.
		/// </summary>
		private IntPtr NextBlock()
		{
			if (readIndex >= geometries.Count)
				return IntPtr.Zero;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
				{
					// Block layout is the 8-byte id followed by the shape as ShapeReader.Save
					// writes it.
					long value = ids[readIndex];
					binaryWriter.Write(value);
					new ShapeReader(geometries[readIndex++]).Save(binaryWriter);
					buffer = memoryStream.ToArray();
					if (bufferHandle.IsAllocated)
					{
						bufferHandle.Free();
					}
					bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
					return Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
				}
			}
		}

		public int Serialize(GeometryHolder req)
		{
			if (geometries.Count == 0)
			{
				return 0;
			}
			int count;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
				{
					// The header comes from the request geometry's own envelope, not from the
					// cached extent fields.
					long[] packet = BuildHeader(req);
					foreach (long counter in packet)
					{
						binaryWriter.Write(counter);
					}
					new ShapeReader(req.Geometry).Save(binaryWriter);

					readIndex = 0;
					byte[] data = memoryStream.ToArray();
					// Any count the codec returns is passed straight back to the caller.
					count = codec.Decode(data, DataKind.Geometry, new Callbacks.BufferCallback(OnBuffer));
				}
			}
			return count;
		}

		private bool OnBuffer(int n)
		{
			// Accepts every buffer the codec reports.
			return true;
		}

		public void AddGeometry(IGeometry geom, int fid)
		{
			// Empty geometries are dropped and do not affect the extent or point count.
			if (geom.IsEmpty)
				return;
			IEnvelope envelope = geom.Envelope;
			double num = default(double);
			double num2 = default(double);
			double num3 = default(double);
			double num4 = default(double);
			envelope.QueryCoords(out num, out num2, out num3, out num4);
			if (num < xMin)
				xMin = num;
			if (num2 < yMin)
				yMin = num2;
			if (num3 > xMax)
				xMax = num3;
			if (num4 > yMax)
				yMax = num4;
			int num5 = CountPoints(geom);
			long id = Convert.ToInt64(fid);
			// A multipoint is split into separate point entries that share one id. For example, a
			// 3-point multipoint with fid 7 adds three geometries and three ids of 7.
			if (geom.GeometryType == esriGeometryType.esriGeometryMultipoint)
			{
				IPointCollection pointCollection = geom as IPointCollection;
				for (int j = 0; j < num5; j++)
				{
					geometries.Add(pointCollection.get_Point(j));
					ids.Add(id);
				}
			}
			else
			{
				geometries.Add(geom);
				ids.Add(id);
			}
			pointCount += num5;
		}

		public void Clear()
		{
			geometries.Clear();
		}

		public IGeometry ReadGeometry(out int n)
		{
			// Reads a null result as no further geometry and returns null.
			IBinaryPersistable result = codec.ReadArray(typeof(ShapeReader), DataKind.Geometry, new Callbacks.BufferCallback(OnBuffer), out n);
			if (result == null)
				return null;
			IGeometry geometry = (result as ShapeReader).Geometry;
			geometry.SpatialReference = spatialReference;
			return geometry;
		}

		/// <summary>
		/// Layout is [1, 8, four envelope doubles stored as raw bits, ring count, one point count
		/// per ring]. The geometry must be a polygon because CountRings casts it to IPolygon4.
		/// </summary>
		private long[] BuildHeader(GeometryHolder req)
		{
			IGeometry geometry = req.Geometry;
			int num = CountRings(geometry);
			long[] array = new long[7 + num];
			array[0] = 1L;
			array[1] = 8L;
			double xMin, yMin, xMax, yMax;
			geometry.Envelope.QueryCoords(out xMin, out yMin, out xMax, out yMax);
			array[2] = BitConverter.DoubleToInt64Bits(xMin);
			array[3] = BitConverter.DoubleToInt64Bits(yMin);
			array[4] = BitConverter.DoubleToInt64Bits(xMax);
			array[5] = BitConverter.DoubleToInt64Bits(yMax);
			array[6] = num;
			// The -1 factor makes interior ring counts negative. For example, one 5-point shell
			// with a 4-point hole gives a length-9 array ending in 2, 5, -4.
			WritePartCounts(req.Geometry, array, 7, -1);
			return array;
		}

		/// <summary>
		/// Returns 0 for any geometry type not listed.
		/// </summary>
		public static int CountPoints(IGeometry geom)
		{
			switch (geom.GeometryType)
			{
				case esriGeometryType.esriGeometryPoint:
					return 1;
				case esriGeometryType.esriGeometryMultipoint:
					return (geom as IPointCollection).PointCount;
				case esriGeometryType.esriGeometryPolyline:
					{
						int num = 0;
						IGeometryCollection geometryCollection = geom as IGeometryCollection;
						for (int j = 0; j < geometryCollection.GeometryCount; j++)
							num += (geometryCollection.get_Geometry(j) as IPointCollection).PointCount;
						return num;
					}
				case esriGeometryType.esriGeometryPolygon:
					return CountPolygonPoints(geom);
				case esriGeometryType.esriGeometryMultiPatch:
					return CountMultiPatchPoints(geom);
				default:
					return 0;
			}
		}

		/// <summary>
		/// Counts exterior rings plus the interior rings under each one.
		/// </summary>
		public static int CountRings(IGeometry geom)
		{
			IPolygon4 polygon = geom as IPolygon4;
			int num = polygon.ExteriorRingCount;
			IEnumGeometry exteriorRingBag = polygon.ExteriorRingBag as IEnumGeometry;
			exteriorRingBag.Reset();
			for (IGeometry exteriorRing = exteriorRingBag.Next(); exteriorRing != null; exteriorRing = exteriorRingBag.Next())
			{
				IEnumGeometry interiorRingBag = polygon.get_InteriorRingBag(exteriorRing as IRing) as IEnumGeometry;
				num += interiorRingBag.Count;
			}
			return num;
		}

		/// <summary>
		/// Writes each exterior ring's point count followed by its interior rings' counts
		/// multiplied by sumEdgeTimes. Returns the index just past the last slot written.
		/// </summary>
		public static int WritePartCounts(IGeometry geom, long[] packet, int pindex, int sumEdgeTimes = 1)
		{
			IPolygon4 polygon = geom as IPolygon4;
			IEnumGeometry exteriorRingBag = polygon.ExteriorRingBag as IEnumGeometry;
			exteriorRingBag.Reset();
			for (IGeometry exteriorRing = exteriorRingBag.Next(); exteriorRing != null; exteriorRing = exteriorRingBag.Next())
			{
				packet[pindex++] = (exteriorRing as IPointCollection).PointCount;
				IEnumGeometry interiorRingBag = polygon.get_InteriorRingBag(exteriorRing as IRing) as IEnumGeometry;
				interiorRingBag.Reset();
				for (IRing ring = interiorRingBag.Next() as IRing; ring != null; ring = interiorRingBag.Next() as IRing)
				{
					packet[pindex++] = (ring as IPointCollection).PointCount * sumEdgeTimes;
				}
			}
			return pindex;
		}

		/// <summary>
		/// Sums the point counts of every exterior ring and all of its interior rings.
		/// </summary>
		public static int CountPolygonPoints(IGeometry geom)
		{
			int num = 0;
			IPolygon4 polygon = geom as IPolygon4;
			IEnumGeometry exteriorRingBag = polygon.ExteriorRingBag as IEnumGeometry;
			exteriorRingBag.Reset();
			for (IGeometry geom2 = exteriorRingBag.Next(); geom2 != null; geom2 = exteriorRingBag.Next())
			{
				IEnumGeometry interiorRingBag = polygon.get_InteriorRingBag(geom2 as IRing) as IEnumGeometry;
				num += (geom2 as IPointCollection).PointCount;
				interiorRingBag.Reset();
				for (IRing ring = interiorRingBag.Next() as IRing; ring != null; ring = interiorRingBag.Next() as IRing)
				{
					num += (ring as IPointCollection).PointCount;
				}
			}
			return num;
		}

		/// <summary>
		/// Sums the point counts of each part of the multipatch.
		/// </summary>
		public static int CountMultiPatchPoints(IGeometry geom)
		{
			int num = 0;
			IGeometryCollection geometryCollection = (geom as IMultiPatch) as IGeometryCollection;
			int geometryCount = geometryCollection.GeometryCount;
			for (int j = 0; j < geometryCount; j++)
			{
				num += (geometryCollection.get_Geometry(j) as IPointCollection).PointCount;
			}
			return num;
		}
	}
}
