/*
 * Turns a polygon into lists of (geometry, int, double) tuples by serializing it with a ring-count
 * header and letting a TupleListCodec read the results back. EnumerateRingGroups splits a
 * multi-part polygon so that each part goes separately through ReadGroup. ReadGroup writes the
 * header from BuildHeader followed by the shape, then sets the spatial reference on every returned
 * geometry. ReleaseBuffers resets the codec between uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    /// <summary>
    /// Serializes geometries with their ring layout and reads back the resulting geometry groups.
    /// </summary>
    internal class ShapeBatchReader
    {
        public delegate bool ValueFilter(int p0);

        private ISpatialReference _irSpRef;

        /// <summary>
        /// Static, so every instance shares the filter set by the most recent constructor call;
        /// InvokeFilter reads it.
        /// </summary>
        private static ValueFilter _filter;

        private TupleListCodec _codec = new TupleListCodec();

        public ShapeBatchReader(ISpatialReference spRef, ValueFilter filter)
        {
            this._irSpRef = spRef;
            _filter = filter;
        }

        public IEnumerable<List<Tuple<IGeometry, int, double>>> EnumerateRingGroups(IGeometry geometry)
        {
            // A polygon with exactly one exterior ring yields one group. Otherwise ToPolygons
            // splits it and each part yields its own group, lazily as the caller enumerates.
            if ((geometry as IPolygon4).ExteriorRingCount == 1)
            {
                yield return this.ReadGroup(geometry);
                yield break;
            }

            List<IPolygon> polygons = ShapeReader.ToPolygons(geometry);
            for (int i = 0; i < polygons.Count; i++)
            {
                yield return this.ReadGroup(polygons[i]);
            }
        }

        private List<Tuple<IGeometry, int, double>> ReadGroup(IGeometry geometry)
        {
            BinaryWriter binWriter = new BinaryWriter(new MemoryStream());
            long[] header = this.BuildHeader(geometry);
            for (int i = 0; i < header.Length; i++)
            {
                binWriter.Write(header[i]);
            }

            new ShapeReader(geometry).Save(binWriter);
            List<Tuple<IBinaryPersistable, int, double>> records = this._codec.ReadTuples(binWriter, typeof(ShapeReader), new ByteStore.StorageKey(InvokeFilter));
            // A null codec result is passed on as a null group rather than an empty list.
            if (records == null)
            {
                return null;
            }

            var result = new List<Tuple<IGeometry, int, double>>(records.Count);
            for (int i = 0; i < records.Count; i++)
            {
                IGeometry shape = (records[i].Item1 as ShapeReader).Geometry;
                // Each returned geometry gets this reader's spatial reference.
                shape.SpatialReference = this._irSpRef;
                result.Add(Tuple.Create<IGeometry, int, double>(shape, records[i].Item2, records[i].Item3));
            }
            return result;
        }

        public void ReleaseBuffers()
        {
            this._codec.Reset();
        }

        private static bool InvokeFilter(int value)
        {
            return _filter(value);
        }

        private long[] BuildHeader(IGeometry geometry)
        {
            int count = GeometryCounter.CountGeometries(geometry);
            // Four fixed slots come first, then one per geometry: [0]=1, [1] and [2] stay 0,
            // [3]=count, and ring counts start at index 4; e.g. a count of 2 gives 6 longs.
            long[] header = new long[4 + count];
            header[0] = 1L;
            header[3] = count;
            GeometryCounter.FillRingCounts(geometry, header, 4, -1);
            return header;
        }
    }
}
