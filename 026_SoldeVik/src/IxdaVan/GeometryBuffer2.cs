/*
 * Buffers geometries and streams them to an ObjectArrayCodec as point data. Transmit sends a
 * three-long header (1, the point type code, the total point count), records the first geometry's
 * spatial reference and rewinds the read position before calling codec.Decode. The codec obtains
 * each geometry's bytes through NextGeometryBuffer, registered by RegisterNativeHandler; every
 * buffer is the geometry's point count as a long followed by its saved shape. ReadGeometry returns
 * decoded shapes stamped with the recorded spatial reference.
 */
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    internal class GeometryBuffer2 : IDisposable
    {
        private ISpatialReference spatialReference;

        private int readIndex;

        private int pointTotal;

        private byte[] buffer;

        /// <summary>
        /// Only the most recent buffer stays pinned; its address is what NextGeometryBuffer
        /// returns.
        /// </summary>
        private GCHandle bufferHandle;

        private ByteStore.WriteSource writeSource;

        private List<IGeometry> geometries = new List<IGeometry>();

        private ObjectArrayCodec codec = new ObjectArrayCodec(FieldKind.Default);

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            if (this.bufferHandle.IsAllocated)
            {
                this.bufferHandle.Free();
            }
            this.geometries.ForEach(delegate(IGeometry g)
            {
                Marshal.ReleaseComObject(g);
            });

            this.geometries.Clear();
        }

        /// <summary>
        /// Reuses one delegate instance across calls.
        /// </summary>
        public void RegisterNativeHandler()
        {
            if (this.writeSource == null)
            {
                this.writeSource = new ByteStore.WriteSource(this.NextGeometryBuffer);
            }
            this.codec.Write(this.writeSource);
        }

        private IntPtr NextGeometryBuffer()
        {
            // Releasing the previous pin first means an earlier pointer becomes invalid on each
            // new call.
            if (this.bufferHandle.IsAllocated)
            {
                this.bufferHandle.Free();
            }
            if (this.readIndex >= this.geometries.Count)
            {
                return IntPtr.Zero;
            }
            IGeometry geometry = this.geometries[this.readIndex++];
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    // Unlike the part-count header in GeometryBatch, the prefix here is a single
                    // long holding the point count.
                    binaryWriter.Write((long)GeometryCounter.CountPoints(geometry));
                    new ShapeReader(geometry).Save(binaryWriter);
                    this.buffer = memoryStream.ToArray();
                }
            }
            this.bufferHandle = GCHandle.Alloc(this.buffer, GCHandleType.Pinned);
            return Marshal.UnsafeAddrOfPinnedArrayElement(this.buffer, 0);
        }

        /// <summary>
        /// An empty batch returns 0 without touching the codec or reading geometries[0].
        /// </summary>
        public int Transmit()
        {
            if (this.geometries.Count == 0)
            {
                return 0;
            }
            int result;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    // The header always declares the point type, whatever geometries were added.
                    long[] array = this.BuildHeader(esriGeometryType.esriGeometryPoint);
                    for (int i = 0; i < array.Length; i++)
                    {
                        binaryWriter.Write(array[i]);
                    }
                    this.spatialReference = this.geometries[0].SpatialReference;
                    this.readIndex = 0;
                    result = this.codec.Decode(memoryStream.ToArray(), DataKind.Point, new ByteStore.StorageKey(this.AcceptAll));
                }
            }
            return result;
        }

        private bool AcceptAll(int count)
        {
            return true;
        }

        /// <summary>
        /// Accumulates the total later written into the header; two geometries with 3 and 4 points
        /// give 7.
        /// </summary>
        public void AddGeometry(IGeometry geometry)
        {
            this.geometries.Add(geometry);
            this.pointTotal += GeometryCounter.CountPoints(geometry);
        }

        /// <summary>
        /// Only drops the references: the COM objects are released in Dispose and pointTotal keeps
        /// its value.
        /// </summary>
        public void ClearGeometries()
        {
            this.geometries.Clear();
        }

        /// <summary>
        /// The result's spatial reference comes from the one recorded in Transmit, so Transmit must
        /// run first.
        /// </summary>
        public IGeometry ReadGeometry()
        {
            object result = this.codec.ReadObjectArray(typeof(ShapeReader), DataKind.Point, new ByteStore.StorageKey(this.AcceptAll));
            if (result == null)
            {
                return null;
            }
            IGeometry geometry = (result as ShapeReader).Geometry;
            geometry.SpatialReference = this.spatialReference;
            return geometry;
        }

        public void Disconnect()
        {
            this.codec.Reset();
        }

        /// <summary>
        /// The three slots are the constant 1, the type code and the running point total.
        /// </summary>
        private long[] BuildHeader(esriGeometryType geometryType)
        {
            return new long[]
			{
				1L,
				(int)geometryType,
				this.pointTotal
			};
        }
    }
}
