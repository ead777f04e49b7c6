/*
 * Rebuilds polygons by sending them through a BinarySerializer and reassembling what comes back.
 * Serialize sends a five-long header that holds the z scale and the XY tolerance as raw double
 * bits, plus a callback that forwards to the IntPredicate. NormalizeGeometry sends a polygon with
 * one exterior ring straight through SimpleAlterEWKB. A polygon with several exterior rings is
 * simplified, split into single polygons, each part is sent through, and their rings are gathered
 * into a new polygon.
 */
using System;
using System.IO;
using System.Collections.Generic;

using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
	class GeometryNormalizer
	{
		private ISpatialReference m_SpatialReference;
		private double m_ZScale;
		private double m_zTolerance;
		/// <summary>
		/// Static, so the predicate from the last constructed normalizer is the one every instance
		/// calls.
		/// </summary>
		private static IntPredicate _del;
		private BinarySerializer _serializer = new BinarySerializer();
		public delegate bool IntPredicate(int partIndex);

		public GeometryNormalizer(ISpatialReference spatialRef, IntPredicate del, double zScale)
		{
			m_SpatialReference = spatialRef;
			// The spatial reference must implement ISpatialReferenceTolerance or this cast throws;
			// the XY tolerance is what gets stored.
			m_zTolerance = ((ISpatialReferenceTolerance)spatialRef).XYTolerance;
			_del = del;
			m_ZScale = zScale;
		}
		
		public IGeometry NormalizeGeometry(IGeometry geom)
		{
			// geom must be a polygon that implements IPolygon4.
			int numExteriorRings = (geom as IPolygon4).ExteriorRingCount;
			if(numExteriorRings == 1)
				return SimpleAlterEWKB(geom);

			(geom as ITopologicalOperator2).IsKnownSimple = false; 
			(geom as ITopologicalOperator2).Simplify();

			List<IPolygon> polys = ShapeReader.ToPolygons(geom);
			IGeometry[] parts = new IGeometry[polys.Count];
			for (int i = 0; i < polys.Count; i++)
			{
				polys[i].SpatialReference = m_SpatialReference;
				parts[i] =  SimpleAlterEWKB(polys[i]); 
			}

			IPolygon poly = new PolygonClass();
			poly.SpatialReference = m_SpatialReference;
			for (int x = 0; x < parts.Length; x++)
			{
				IGeometryCollection mergedGeometries = parts[x] as IGeometryCollection;
				// The first ring of each part is taken as its exterior ring and added unchanged.
				IPointCollection ringPC = mergedGeometries.get_Geometry(0) as IPointCollection;
				IPointCollection ring = new RingClass();
				ring.AddPointCollection(ringPC);
				IGeometry[] newG = new IGeometry[1];
				newG[0] = ring as IGeometry;
				ShapeReader.GeometryCollectionHelpers.AddGeometries(poly as IGeometryCollection, ref newG);
				
				for (int i = 1; i < mergedGeometries.GeometryCount; i++)
				{
					ring = new RingClass();
					ringPC = mergedGeometries.get_Geometry(i) as IPointCollection;
					ring.AddPointCollection(ringPC);
					newG = new IGeometry[1];
					newG[0] = ring as IGeometry;
					// Any later ring that reads as exterior is reversed so that it joins the
					// polygon as a hole.
					if ((ring as IRing).IsExterior)
						(ring as IRing2).ReverseOrientation();
					
					ShapeReader.GeometryCollectionHelpers.AddGeometries(poly as IGeometryCollection, ref newG);
				}
			}
			poly.SpatialReference = m_SpatialReference;
			return poly as IGeometry;
		}
		
		private IGeometry SimpleAlterEWKB(IGeometry geom)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);

			long[] ewkbHeader;
			ewkbHeader = GetHeaders(geom);

			for (int x = 0; x < ewkbHeader.Length; x++)
				writer.Write(ewkbHeader[x]);
			ShapeReader hexWriter = new ShapeReader(geom);
			hexWriter.Save(writer);
			object hexArray = _serializer.aiuc(writer, typeof(ShapeReader), new ByteStore.StorageKey(AlterEWKB));
			// When the serializer returns nothing, the input geometry is returned unchanged.
			if (hexArray == null)
				return geom;
			IGeometry newGeom = (hexArray as ShapeReader).Geometry;
			newGeom.SpatialReference = m_SpatialReference;
			return newGeom;
		}

		public int Serialize()
		{
			long[] header = new long[5];
			// Slots 3 and 4 stay zero.
			header[0] = 1;
			header[1] = BitConverter.DoubleToInt64Bits(m_ZScale);
			header[2] = BitConverter.DoubleToInt64Bits(m_zTolerance);

			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			for (int x = 0; x < header.Length; x++)
				writer.Write(header[x]);

			return _serializer.aiuc(stream.ToArray(), new ByteStore.StorageKey(AlterEWKB));
		}

		private static bool AlterEWKB(int value)
		{
			return _del.Invoke(value);
		}

		long[] GetHeaders(IGeometry geom)
		{
			int numItems = 4;
			int bufferSize = GeometryCounter.CountGeometries(geom);
			// Layout is [0]=1, [1] and [2] zero, [3]=count, then one count per geometry from index
			// 4; a count of 3 gives seven longs.
			long[] args = new long[numItems + bufferSize];
			args[0] = 1;
			args[3] = bufferSize;
			GeometryCounter.FillRingCounts(geom, args, 4, -1);
			return args;
		}
	}
}
