/*
 * Moves ArcObjects geometries through a GeometryTransport as little-endian long headers followed
 * by ShapeReader-written shape data. GeometryCursorSource is wired up by SetCursor, after which
 * the transport pulls features through the AddressProvider callback; each pull pins a fresh buffer
 * holding the next non-empty feature geometry. ReceiveGeometry reads results back and stamps the
 * output spatial reference on them. SendEnvelope pushes a parameter header (buffer, tile size,
 * optional envelope) into the same transport. GeometrySerializer round-trips a polygon, or each
 * polygon split from it, through a SerializationBuffer in memory and rebuilds the parts as a
 * polyline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    #region GeometryCursorSource

    /// <summary>
    /// Reads the geometries of an IFeatureCursor into a pinned byte buffer
    /// that the geometry transport picks up one feature at a time.
    /// </summary>
    class GeometryCursorSource : IDisposable
    {
        #region Members

        /// <summary>
        /// Static, so the cursor is shared by every instance; it is set to null once NextFeature
        /// runs dry, after which pointer requests return IntPtr.Zero.
        /// </summary>
        static IFeatureCursor _cursor;
        private byte[] _buffer;
        private const int AllGeometryAndFeatureAttributes = -1;
        private readonly ISpatialReference _outputSR;
        /// <summary>
        /// Pins the latest _buffer so its address stays fixed for native code; it is freed and
        /// reallocated per geometry and finally in Dispose.
        /// </summary>
        private GCHandle _handle;
        private Callbacks.AddressProvider _addressProvider;
        private GeometryTransport _transport = new GeometryTransport();
        readonly ProgressCallback _callback;
        /// <summary>
        /// Counts features read, empty ones included, and is never reset, so it keeps growing
        /// across cursors.
        /// </summary>
        private int _progressCount;

        #endregion

        #region Constructors

        public GeometryCursorSource(ISpatialReference outputSR, ProgressCallback callback)
        {
            _outputSR = outputSR;
            _callback = callback;
        }

        #endregion

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            // Flushing first lets pending transport work finish while the last buffer is still
            // pinned.
            FlushTransport();

            if (_handle.IsAllocated)
                _handle.Free();
        }
        #endregion

        public void SetCursor(IFeatureCursor cursor)
        {
            // The delegate is created once and kept in a field so it stays reachable while the
            // transport may call it; later calls only swap the cursor.
            if (_addressProvider == null)
                _addressProvider = new Callbacks.AddressProvider(UnsafeRecordNativeBufferPointer);
            _cursor = cursor;
            _transport.Attach(_addressProvider);
        }

        public int SendEnvelope(IEnvelope envelope, double tileSize, double buffer = 0d)
        {
            // A bare header is 4 longs (32 bytes); with an envelope it grows to 8 longs (64
            // bytes).
            const int headerLongs = 4;
            var entries = headerLongs;
            if (envelope != null)
                entries += 4;

            var longs = new long[entries];

            // Header layout: [0]=1, [1]=buffer bits, [2]=tile size bits, [3]=flags, which are 0 or
            // 8 when an envelope follows.
            longs[0] = 1;
            longs[1] = BitConverter.DoubleToInt64Bits(buffer);
            longs[2] = BitConverter.DoubleToInt64Bits(tileSize);

            if (envelope != null)
            {
                // flag that an envelope follows the header
                longs[headerLongs - 1] |= 8L;

                longs[headerLongs] = BitConverter.DoubleToInt64Bits(envelope.XMin);
                longs[headerLongs + 1] = BitConverter.DoubleToInt64Bits(envelope.YMin);
                longs[headerLongs + 2] = BitConverter.DoubleToInt64Bits(envelope.XMax);
                longs[headerLongs + 3] = BitConverter.DoubleToInt64Bits(envelope.YMax);
            }
            // convert long[] to byte[]
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                for (var i = 0; i < longs.Length; i++)
                    bw.Write(longs[i]);

                // Passing ResetProgress means the caller's callback sees -1 rather than a count
                // while the transport handles this block.
                return (_transport.Append(ms.ToArray(), new Callbacks.BufferCallback(ResetProgress)));
            }
        }

        private bool ResetProgress(int val)
        {
            // Ignores val and reports the constant -1, handing the caller's answer back to the
            // transport.
            return _callback(AllGeometryAndFeatureAttributes);
        }

        /// <summary>
        /// Returns a pointer to a pinned buffer holding the next
        /// non-empty geometry of the cursor.
        /// </summary>
        /// <returns></returns>
        private IntPtr UnsafeRecordNativeBufferPointer()
        {
            if (_cursor == null)
                return IntPtr.Zero;

            IFeature feature = null;
            IGeometry geometry = null;
            // Loops past features whose shape is null or empty; the only other exit is an
            // exhausted cursor.
            while (geometry == null || geometry.IsEmpty)
            {
                feature = _cursor.NextFeature();
                if (feature == null)
                {
                    // Releases the COM cursor as soon as it is exhausted and clears the field, so
                    // the next call returns IntPtr.Zero at once.
                    if (_cursor != null)
                        if (Marshal.IsComObject(_cursor))
                            Marshal.ReleaseComObject(_cursor);
                    _cursor = null;
                    return IntPtr.Zero;
                }

                // Reported before the emptiness check, so skipped features still advance the
                // count; the callback's return value is ignored here.
                _callback(++_progressCount);

                geometry = feature.ShapeCopy;
                // empty geometries are skipped and the next feature is read
            }
            return GetBufferForGeometry(geometry, feature.OID);
        }

        private IntPtr GetBufferForGeometry(IGeometry geom, int oid)
        {
            ShapeReader.DensifyCurves(geom);
            ShapeReader.SimplifyGeometry(geom);

            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                var entries = GeometryCounter.CountGeometries(geom);
                var longs = new long[entries + 1];
                longs[0] = entries;
                // Layout: [0]=count n, then n entries from index 1 filled by FillRingCounts; for
                // example n=2 gives 3 longs (24 bytes) ahead of the shape data.
                GeometryCounter.FillRingCounts(geom, longs, 1, -1);
                foreach (var longVal in longs)
                    bw.Write(longVal);

                // write the geometry structure
                new ShapeReader(geom).Save(bw);

                _buffer = ms.ToArray();
            }

            // The previous pin is released here, so a pointer handed out earlier is only valid
            // until the next geometry is requested.
            if (_handle.IsAllocated)
                _handle.Free();
            _handle = GCHandle.Alloc(_buffer, GCHandleType.Pinned);

            return Marshal.UnsafeAddrOfPinnedArrayElement(_buffer, 0);
        }

        /// <summary>
        /// Reads the next geometry from the transport and assigns
        /// the output spatial reference to it.
        /// </summary>
        /// <returns></returns>
        public IGeometry ReceiveGeometry()
        {
            // Returns null when the record is not a ShapeReader or carries no geometry.
            var record = _transport.Read(typeof(ShapeReader), new Callbacks.BufferCallback(ResetProgress));

            var reader = record as ShapeReader;
            if (reader == null) return null;

            var current = reader.Geometry;
            if (current == null) return null;

            // Only labels the geometry with _outputSR; the assignment does not project the
            // coordinates.
            current.SpatialReference = _outputSR;

            return current;
        }

        public void FlushTransport()
        {
            if (_transport != null) _transport.Flush();
        }

        public delegate bool ProgressCallback(int progress);
    }

    #endregion

    #region GeometrySerializer

    sealed class GeometrySerializer
    {
        private readonly ISpatialReference sr;
        /// <summary>
        /// Static, so the predicate from the most recently constructed serializer is the one every
        /// instance's OnProgress calls.
        /// </summary>
        private static CancelPredicate plugin;
        private SerializationBuffer buffer = new SerializationBuffer();

        public GeometrySerializer(ISpatialReference sr, CancelPredicate cb)
        {
            this.sr = sr;
            plugin = cb;
        }

        public IEnumerable<IGeometry> EnumerateParts(IGeometry geom)
        {
            // The cast throws for geometries without IPolygon4. A single exterior ring is
            // processed whole; otherwise ToPolygons splits it and each polygon is yielded
            // separately, lazily as the caller iterates.
            if (((IPolygon4)geom).ExteriorRingCount == 1)
            {
                yield return GetGeometryForGeometryPart(geom);
                yield break;
            }

            var polygons = ShapeReader.ToPolygons(geom);
            for (var i = 0; i < polygons.Count; i++)
                yield return GetGeometryForGeometryPart(polygons[i]);
        }

        IGeometry GetGeometryForGeometryPart(IGeometry geom)
        {
            List<IBinaryPersistable> records;

            using (var bw = new BinaryWriter(new MemoryStream()))
            {
                var longs = GetLongsForGeometry(geom);

                // write to stream
                for (var i = 0; i < longs.Length; i++)
                    bw.Write(longs[i]);

                // write the geometry structure
                new ShapeReader(geom).Save(bw);
                // Deserializes the header and shape just written to this writer's stream,
                // reporting progress through OnProgress.
                records = buffer.Deserialize(bw, typeof(ShapeReader), new Callbacks.BufferCallback(OnProgress));
            }

            // A null result from Deserialize yields a null part rather than an empty polyline.
            if (records == null) return null;

            var geometries = new IGeometry[records.Count];
            for (var i = 0; i < records.Count; i++)
                geometries[i] = ((ShapeReader)records[i]).Geometry;

            // Parts are rebuilt as a polyline stamped with sr, whatever geometry type the records
            // held.
            IPolyline result = new PolylineClass();
            result.SpatialReference = sr;
            ShapeReader.GeometryBridge.AddGeometries(result as IGeometryCollection, ref geometries);
            return result;
        }

        public void ResetSerializer()
        {
            // Clears the shared SerializationBuffer between runs.
            buffer.Reset();
        }

        private static bool OnProgress(int a)
        {
            // Forwards the transport's value unchanged and returns the predicate's answer.
            return plugin(a);
        }

        private long[] GetLongsForGeometry(IGeometry geom)
        {
            const int baseLongsPerGeometry = 4;

            var numberOfPartsLong = GeometryCounter.CountGeometries(geom);
            // Example: CountGeometries returning 3 gives 7 longs: [1, 0, 0, 3, c1, c2, c3], with
            // FillRingCounts writing from index 4.
            var longs = new long[baseLongsPerGeometry + numberOfPartsLong];
            longs[0] = 1;
            longs[3] = numberOfPartsLong;
            GeometryCounter.FillRingCounts(geom, longs, baseLongsPerGeometry, -1);

            return longs;
        }

        public delegate bool CancelPredicate(int value);
    }
    #endregion
}
