/*
 * Feeds a sequence of geometries to a CoordinateCodec one at a time through a callback. Begin
 * stores the enumerator in a PinContext, wraps its CallBack in a ByteStore.WriteSource (created
 * only on the first Begin and reused after that) and sends that source to the codec. Each callback
 * advances the enumerator, serializes the next geometry as a header of long part counts followed
 * by ShapeReader output, pins the buffer and returns its address. Only one buffer is pinned at a
 * time: it is freed on the next callback or on Dispose, which also resets the codec and disposes
 * the enumerator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    class GeometryPinner : IDisposable
    {
        public delegate Boolean ContinueCheck(int progressDoneUnits);

        readonly ContinueCheck _cancelRoutine;
        ByteStore.WriteSource _writeSource;
        IEnumerator<IGeometry> _values;
        byte[] _bytes;
        GCHandle _bytesKey;

        readonly CoordinateCodec _codec = new CoordinateCodec(default(FieldKind));

        public GeometryPinner(ContinueCheck doCancelRoutine = null)
        {
            _cancelRoutine = doCancelRoutine;
        }

        public void Begin(IEnumerable<IGeometry> values)
        {
            Begin(values?.GetEnumerator());
        }

        public void Begin(IEnumerator<IGeometry> values)
        {
            var context = new PinContext();
            context.Owner = this;
            context.Values = values;
            _values = context.Values;
            if (_writeSource == null)
                _writeSource = new ByteStore.WriteSource(context.CallBack);
            _codec.Send(DataKind.Geometry, _writeSource);
        }

        public int QueryEnvelope(IEnvelope clipper)
        {
            // Returns 0 before Begin; otherwise sends two fixed longs and then the envelope's four
            // corners as raw double bits to the codec, and returns the codec's result.
            if (_values == null)
                return 0;

            using (var data = new MemoryStream())
            using (var writer = new BinaryWriter(data))
            {
                writer.Write(1L);
                writer.Write(8L);
                writer.Write(BitConverter.DoubleToInt64Bits(clipper.XMin));
                writer.Write(BitConverter.DoubleToInt64Bits(clipper.YMin));
                writer.Write(BitConverter.DoubleToInt64Bits(clipper.XMax));
                writer.Write(BitConverter.DoubleToInt64Bits(clipper.YMax));
                int result = _codec.ProcessBytes(data.ToArray(), DataKind.Geometry, new ByteStore.StorageKey(Cancel));
                return result;
            }
        }

        public CoordinateCodec.CoordinateRecord[] Query(double width, double height)
        {
            return _codec.ReadCoordinates(width, height, DataKind.Geometry, new ByteStore.StorageKey(Cancel));
        }

        IntPtr CallBack(IEnumerator<IGeometry> values)
        {
            // Frees the buffer pinned by the previous call before building the next, so the codec
            // must be done with the old address by then.
            if (_bytesKey.IsAllocated)
                _bytesKey.Free();

            // A null enumerator, an exhausted one or a null item returns IntPtr.Zero.
            if (values == null || !values.MoveNext() || values.Current == null)
                return IntPtr.Zero;

            IGeometry value = values.Current;
            esriGeometryType type = value.GeometryType;
            int geometryCount = GeometryCounter.CountGeometries(value);
            // The header is the part count followed by one count per part: a polygon with a
            // 5-vertex shell and a 4-vertex hole gives [2, 5, -4], and a point gives [1, 1].
            var data = new long[geometryCount + 1];
            data[0] = geometryCount;
            switch (type)
            {
                case esriGeometryType.esriGeometryPoint:
                    data[1] = 1;
                    break;
                case esriGeometryType.esriGeometryMultipoint:
                    data[1] = ((IPointCollection)value).PointCount;
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    {
                        var parts = (IGeometryCollection)value;
                        int datas = 1;
                        int partCount = parts.GeometryCount;
                        for (int index = 0; index < partCount; index++)
                            data[datas++] = ((IPointCollection)parts.get_Geometry(index)).PointCount;
                    }
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    // Shells keep their sign and holes are negated.
                    GeometryCounter.FillRingCounts(value, data, 1, -1);
                    break;
                case esriGeometryType.esriGeometryMultiPatch:
                    // Every patch count is negated.
                    GeometryCounter.FillPatchCounts(value, data, 1, -1);
                    break;
            }

            using (var output = new MemoryStream())
            using (var writer = new BinaryWriter(output))
            {
                foreach (var item in data)
                    writer.Write(item);

                new ShapeReader(value).Save(writer);

                _bytes = output.ToArray();
            }

            // Pinned so the address stays valid while the codec reads it; _bytes keeps the array
            // referenced.
            _bytesKey = GCHandle.Alloc(_bytes, GCHandleType.Pinned);
            return Marshal.UnsafeAddrOfPinnedArrayElement(_bytes, 0);
        }

        Boolean Cancel(int progressDoneUnits)
        {
            // Without a routine this always returns true; otherwise the routine's answer decides.
            ContinueCheck value = _cancelRoutine;
            return value == null || value(progressDoneUnits);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(Boolean disposing)
        {
            // Does nothing unless called from Dispose().
            Boolean isDisposed = disposing;
            if (!isDisposed)
                return;

            _codec.Reset();

            if (_bytesKey.IsAllocated)
                _bytesKey.Free();

            _values?.Dispose();
        }

        sealed class PinContext
        {
            public GeometryPinner Owner;
            public IEnumerator<IGeometry> Values;

            internal IntPtr CallBack()
            {
                return Owner.CallBack(Values);
            }
        }
    }
}
