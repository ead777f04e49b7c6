/*
 * Gathers COM geometries into a batch, tracking their combined bounding box and point total, and
 * feeds them one at a time as serialized byte buffers to an ObjectArrayCodec. SendBatch writes an
 * eleven-long header (geometry type, cut-off options as flag bits, extent, point total), captures
 * the first geometry's spatial reference and rewinds readIndex before calling codec.Decode.
 * Per-geometry buffers come from NextGeometryBuffer through the delegate registered by
 * RegisterCallback; each is a part-count header followed by the saved shape, kept pinned until the
 * next buffer is built or the batch is disposed. ReadGeometry pulls results back and stamps them
 * with the spatial reference captured in SendBatch.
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
    internal class GeometryBatch : IDisposable
    {
        private ISpatialReference spatialReference;

        /// <summary>
        /// Position of the next geometry NextGeometryBuffer will serialize; SendBatch sets it back
        /// to 0.
        /// </summary>
        private int readIndex;

        private int pointTotal;

        private byte[] buffer;

        /// <summary>
        /// Pins the current buffer so the pointer returned by NextGeometryBuffer stays fixed; at
        /// most one buffer is pinned at a time.
        /// </summary>
        private GCHandle bufferHandle;

        private ByteStore.WriteSource writeSource;

        private List<IGeometry> geometries = new List<IGeometry>();

        private ObjectArrayCodec codec = new ObjectArrayCodec(FieldKind.Default);

        /// <summary>
        /// The extent starts inverted (min at MaxValue, max at MinValue) so the first AddGeometry
        /// always overwrites all four bounds.
        /// </summary>
        private double xMin = double.MaxValue;

        private double yMin = double.MaxValue;

        private double xMax = double.MinValue;

        private double yMax = double.MinValue;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Within the shown code, only this path calls ReleaseComObject on the held geometries;
        /// ResetExtent just drops the references.
        /// </summary>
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
        /// The delegate is created once and kept in a field so the same instance is handed to the
        /// codec on every call.
        /// </summary>
        public void RegisterCallback()
        {
            if (this.writeSource == null)
            {
                this.writeSource = new ByteStore.WriteSource(this.NextGeometryBuffer);
            }
            this.codec.Write(this.writeSource);
        }

        private IntPtr NextGeometryBuffer()
        {
            // Unpinning the previous buffer here means the pointer handed out last time is invalid
            // once this method runs again.
            if (this.bufferHandle.IsAllocated)
            {
                this.bufferHandle.Free();
            }
            // IntPtr.Zero tells the caller that every geometry has been handed out.
            if (this.readIndex >= this.geometries.Count)
            {
                return IntPtr.Zero;
            }
            IGeometry geometry = this.geometries[this.readIndex++];
            // These run before any counting, so the counts and the saved shape are both read from
            // the geometry after these calls.
            ShapeReader.DensifyCurves(geometry);
            ShapeReader.SimplifyGeometry(geometry);
            esriGeometryType geometryType = geometry.GeometryType;
            int partCount = GeometryCounter.CountGeometries(geometry);
            // Slot 0 holds the part count and the following slots hold per-part point counts; a
            // polyline with paths of 3 and 5 points, counted as 2 parts, gives {2, 3, 5}.
            long[] array = new long[partCount + 1];
            array[0] = partCount;
            if (geometryType == esriGeometryType.esriGeometryPoint)
            {
                array[1] = 1L;
            }
            else if (geometryType == esriGeometryType.esriGeometryMultipoint)
            {
                array[1] = (geometry as IPointCollection).PointCount;
            }
            else if (geometryType == esriGeometryType.esriGeometryPolyline)
            {
                // One slot is written per path starting at slot 1, so partCount must be at least
                // GeometryCount or the index runs past the array.
                IGeometryCollection geometryCollection = geometry as IGeometryCollection;
                int slot = 1;
                int partIndex = 0;
                int geometryCount = geometryCollection.GeometryCount;
                for (; partIndex < geometryCount; partIndex++)
                {
                    array[slot++] = (geometryCollection.get_Geometry(partIndex) as IPointCollection).PointCount;
                }
            }
            else if (geometryType == esriGeometryType.esriGeometryPolygon)
            {
                // Polygons and multipatches fill the same slots through GeometryCounter helpers,
                // starting at index 1.
                GeometryCounter.FillRingCounts(geometry, array, 1, -1);
            }
            else if (geometryType == esriGeometryType.esriGeometryMultiPatch)
            {
                GeometryCounter.FillPatchCounts(geometry, array, 1, -1);
            }
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    int index = 0;
                    while (index < array.Length)
                    {
                        binaryWriter.Write(array[index]);
                        index++;
                    }
                    new ShapeReader(geometry).Save(binaryWriter);
                    this.buffer = memoryStream.ToArray();
                }
            }
            // The pin lasts until the next call or Dispose.
            this.bufferHandle = GCHandle.Alloc(this.buffer, GCHandleType.Pinned);
            return Marshal.UnsafeAddrOfPinnedArrayElement(this.buffer, 0);
        }

        public int SendBatch(CutOffOptions options)
        {
            // Returning early keeps geometries[0] from being read on an empty batch.
            if (this.geometries.Count == 0)
            {
                return 0;
            }
            int result;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    long[] array = this.BuildHeader(this.geometries[0].GeometryType, options);
                    for (int i = 0; i < array.Length; i++)
                    {
                        binaryWriter.Write(array[i]);
                    }
                    // ReadGeometry applies this reference to every result, so it must be captured
                    // before results are read.
                    this.spatialReference = this.geometries[0].SpatialReference;
                    this.readIndex = 0;
                    result = this.codec.Decode(memoryStream.ToArray(), DataKind.Shape, new ByteStore.StorageKey(this.AcceptAll));
                }
            }
            return result;
        }

        private bool AcceptAll(int count)
        {
            return true;
        }

        /// <summary>
        /// Each envelope widens the running extent; for example, boxes (0,0)-(2,3) and (1,-1)-(5,2)
        /// leave (0,-1)-(5,3).
        /// </summary>
        public void AddGeometry(IGeometry geometry)
        {
            this.geometries.Add(geometry);
            IEnvelope envelope = geometry.Envelope;
            double minX;
            double minY;
            double maxX;
            double maxY;
            envelope.QueryCoords(out minX, out minY, out maxX, out maxY);
            if (minX < this.xMin)
            {
                this.xMin = minX;
            }
            if (minY < this.yMin)
            {
                this.yMin = minY;
            }
            if (maxX > this.xMax)
            {
                this.xMax = maxX;
            }
            if (maxY > this.yMax)
            {
                this.yMax = maxY;
            }
            this.pointTotal += GeometryCounter.CountPoints(geometry);
        }

        public void ResetExtent()
        {
            this.geometries.Clear();
            this.xMin = double.MaxValue;
            this.xMax = double.MinValue;
            this.yMin = double.MaxValue;
            this.yMax = double.MinValue;
        }

        /// <summary>
        /// Returns null once the codec yields nothing more.
        /// </summary>
        public IGeometry ReadGeometry()
        {
            object result = this.codec.ReadObjectArray(typeof(ShapeReader), DataKind.Shape, new ByteStore.StorageKey(this.AcceptAll));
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
        /// Slots 4 and 5 are left at zero.
        /// </summary>
        private long[] BuildHeader(esriGeometryType geometryType, CutOffOptions options)
        {
            long[] array = new long[11];
            array[0] = 1L;
            array[1] = (int)geometryType;
            if (geometryType == esriGeometryType.esriGeometryMultiPatch)
            {
                // A multipatch is sent with the value 4 in place of its own type code.
                array[1] = 4L;
            }
            // Doubles are stored as their raw bit patterns so they fit unchanged in the long
            // array.
            array[2] = BitConverter.DoubleToInt64Bits(options.Scale);
            // CutOff goes in the low bits, with ClipStart adding 2, KeepOriginal adding 4, and 8
            // and 16 always set: CutOff 1 with ClipStart only gives 1|2|8|16 = 27.
            array[3] = (int)options.CutOff;
            if (options.ClipStart)
            {
                array[3] |= 2L;
            }
            if (options.KeepOriginal)
            {
                array[3] |= 4L;
            }
            array[3] |= 8L;
            array[3] |= 16L;
            array[6] = BitConverter.DoubleToInt64Bits(this.xMin);
            array[7] = BitConverter.DoubleToInt64Bits(this.yMin);
            array[8] = BitConverter.DoubleToInt64Bits(this.xMax);
            array[9] = BitConverter.DoubleToInt64Bits(this.yMax);
            // Running sum from AddGeometry; ResetExtent leaves it unchanged.
            array[10] = this.pointTotal;
            return array;
        }
    }
}
