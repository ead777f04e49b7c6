/*
 * Converts geometries into pinned binary buffers for an ObjectSerializer and reads processed
 * geometries back from it. SetCursor or SetGeometries passes a WriteSource delegate to the
 * serializer through Send. Each call of that delegate returns the address of the next pinned
 * buffer, or IntPtr.Zero once the input is used up. Each buffer holds a header of longs (id,
 * count, ring counts) followed by the saved shape. ReadGeometry takes results from the serializer,
 * sets the stored spatial reference and restores Z-awareness for ids recorded while writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    internal class ShapeBufferWriter : IDisposable
    {
        public delegate bool ProgressCallback(int value);

        private List<IGeometry> geometries;

        /// <summary>
        /// Static, so one cursor is shared by every instance, and setting it on one instance
        /// replaces it for all of them.
        /// </summary>
        private static IFeatureCursor featureCursor;

        private byte[] buffer;

        private ISpatialReference spatialReference;

        private bool useFlag;

        /// <summary>
        /// Pins only the most recent buffer; it is freed before the next buffer is pinned and on
        /// Dispose.
        /// </summary>
        private GCHandle bufferHandle;

        /// <summary>
        /// Created only once, so whichever of SetCursor or SetGeometries runs first decides the
        /// callback, and later calls of either reuse it.
        /// </summary>
        private ByteStore.WriteSource addressProvider;

        private int geometryIndex;

        private ProgressCallback progressCallback;

        private int featureCount;

        private ObjectSerializer serializer = new ObjectSerializer();

        /// <summary>
        /// Ids whose input geometry was Z-aware, filled while writing and checked by RestoreZAware
        /// while reading.
        /// </summary>
        private HashSet<int> zAwareIds = new HashSet<int>();

        public ShapeBufferWriter(ISpatialReference spatialReference, ProgressCallback progressCallback, bool useFlag)
        {
            this.spatialReference = spatialReference;
            this.progressCallback = progressCallback;
            this.useFlag = useFlag;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the pinned handle is released, and nothing is done when called with false.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            if (bufferHandle.IsAllocated)
            {
                bufferHandle.Free();
            }
        }

        public void SetCursor(IFeatureCursor cursor)
        {
            if (addressProvider == null)
            {
                addressProvider = new ByteStore.WriteSource(NextFeatureBuffer);
            }
            featureCursor = cursor;
            serializer.Send(addressProvider);
        }

        public void SetGeometries(List<IGeometry> geometryList)
        {
            if (addressProvider == null)
            {
                addressProvider = new ByteStore.WriteSource(NextGeometryBuffer);
            }
            geometries = geometryList;
            // Restarting at zero lets a new list be streamed from its first element.
            geometryIndex = 0;
            serializer.Send(addressProvider);
        }

        /// <summary>
        /// Builds 4 longs, or 8 when an envelope is given. Word 0 is 1, bit 0 of word 1 carries
        /// useFlag, bit value 8 marks an envelope, and words 4 to 7 hold the raw bits of xMin,
        /// yMin, xMax, yMax. With both set, word 1 is 9 and 64 bytes are written.
        /// </summary>
        public int WriteEnvelopeBuffer(IEnvelope envelope)
        {
            int length = 4;
            if (envelope != null)
            {
                length += 4;
            }
            long[] header = new long[length];
            header[0] = 1L;
            if (useFlag)
            {
                header[1] |= 1L;
            }
            if (envelope != null)
            {
                double xMin;
                double yMin;
                double xMax;
                double yMax;
                envelope.Envelope.QueryCoords(out xMin, out yMin, out xMax, out yMax);
                header[1] |= 8L;
                header[4] = BitConverter.DoubleToInt64Bits(xMin);
                header[5] = BitConverter.DoubleToInt64Bits(yMin);
                header[6] = BitConverter.DoubleToInt64Bits(xMax);
                header[7] = BitConverter.DoubleToInt64Bits(yMax);
            }
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    for (int i = 0; i < header.Length; i++)
                    {
                        binaryWriter.Write(header[i]);
                    }
                    // BinaryWriter writes each long as 8 little-endian bytes before the byte array
                    // is handed on.
                    return serializer.ProcessBytes(memoryStream.ToArray(), new ByteStore.StorageKey(ReportProgress));
                }
            }
        }

        /// <summary>
        /// The incoming value is ignored, and the callback always receives -1.
        /// </summary>
        private bool ReportProgress(int value)
        {
            return progressCallback(-1);
        }

        /// <summary>
        /// Features with a null or empty shape are skipped, but each fetched feature still raises
        /// featureCount and is reported. At the end of the cursor, the COM object is released and
        /// the field is cleared, so later calls return IntPtr.Zero at once.
        /// </summary>
        private IntPtr NextFeatureBuffer()
        {
            if (featureCursor == null)
            {
                return IntPtr.Zero;
            }
            IFeature feature = null;
            IGeometry shape = null;
            while (shape == null || shape.IsEmpty)
            {
                feature = featureCursor.NextFeature();
                if (feature == null)
                {
                    if (featureCursor != null && Marshal.IsComObject(featureCursor))
                    {
                        Marshal.ReleaseComObject(featureCursor);
                    }
                    featureCursor = null;
                    return IntPtr.Zero;
                }
                progressCallback(++featureCount);
                shape = feature.Shape;
            }
            return WriteGeometryBuffer(shape, feature.OID);
        }

        /// <summary>
        /// The id is the list index taken before the increment, so the first geometry gets id 0.
        /// </summary>
        private IntPtr NextGeometryBuffer()
        {
            if (geometryIndex < geometries.Count)
            {
                int index = geometryIndex;
                IGeometry geometry = geometries[geometryIndex++];
                return WriteGeometryBuffer(geometry, index);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Work is done on a clone, so densifying and simplifying never change the caller's
        /// geometry. The header is id, count, then count ring counts starting at slot 2; with count
        /// 3 that is 5 longs, or 40 bytes, ahead of the shape data.
        /// </summary>
        private IntPtr WriteGeometryBuffer(IGeometry geometry, int id)
        {
            if (((IZAware)geometry).ZAware)
            {
                zAwareIds.Add(id);
            }
            IGeometry copy = (IGeometry)((IClone)geometry).Clone();
            ShapeReader.DensifyCurves(copy);
            ShapeReader.SimplifyGeometry(copy);
            int count = GeometryCounter.CountGeometries(copy);
            long[] header = new long[count + 2];
            header[0] = id;
            header[1] = count;
            GeometryCounter.FillRingCounts(copy, header, 2, -1);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    for (int i = 0; i < header.Length; i++)
                    {
                        binaryWriter.Write(header[i]);
                    }
                    new ShapeReader(copy).Save(binaryWriter);
                    buffer = memoryStream.ToArray();
                }
            }
            // Freeing the old pin means an address returned earlier is valid only until the next
            // call.
            if (bufferHandle.IsAllocated)
            {
                bufferHandle.Free();
            }
            bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            return Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
        }

        /// <summary>
        /// The returned geometry is only made Z-aware with every vertex Z set to 0.0, because the
        /// serialized copy carries no original Z values back through this method.
        /// </summary>
        private void RestoreZAware(IGeometry geometry, int id)
        {
            if (!zAwareIds.Contains(id))
            {
                return;
            }
            ((IZAware)geometry).ZAware = true;
            IPointCollection pointCollection = geometry as IPointCollection;
            if (pointCollection == null)
            {
                return;
            }
            IEnumVertex enumVertices = pointCollection.EnumVertices;
            IPoint point;
            int partIndex;
            int vertexIndex;
            enumVertices.Reset();
            enumVertices.Next(out point, out partIndex, out vertexIndex);
            while (point != null)
            {
                enumVertices.put_Z(0.0);
                enumVertices.Next(out point, out partIndex, out vertexIndex);
            }
        }

        /// <summary>
        /// Returns null when the serializer yields nothing, and id comes out of the serializer with
        /// the record.
        /// </summary>
        public IGeometry ReadGeometry(out int id)
        {
            IBinaryPersistable result = serializer.Read(typeof(ShapeReader), new ByteStore.StorageKey(ReportProgress), out id);
            if (result == null)
            {
                return null;
            }
            IGeometry geometry = (result as ShapeReader).Geometry;
            geometry.SpatialReference = spatialReference;
            RestoreZAware(geometry, id);
            return geometry;
        }

        public void ClearConverter()
        {
            serializer.Reset();
        }

        /// <summary>
        /// Depends on geometries having been set by SetGeometries. The header is 5 longs plus one
        /// slot per counted point: word 0 is 1, word 1 is the useFlag, word 4 is the point count,
        /// and the per-geometry counts start at index 5.
        /// </summary>
        private long[] BuildHeader()
        {
            int headerLength = 5;
            int pointCount = GeometryCounter.CountPoints(geometries);
            long[] header = new long[headerLength + pointCount];
            header[0] = 1L;
            header[1] = useFlag ? 1 : 0;
            header[4] = pointCount;
            GeometryCounter.FillPointCounts(geometries, header, 5);
            return header;
        }
    }
}
