/*
 * Streams point features from an ArcGIS cursor into a RasterTileCodec as packed coordinate/value
 * records, then asks the codec to rasterize them into a tile. SetCursor must come first. It stores
 * the cursor and hands the codec a callback, ReadValueFromFeature, which pulls one feature per
 * call and returns a pointer to a pinned 24-byte buffer. EncodeEnvelope then sends a header of
 * longs describing the geometry type, grid counts and flag bits, and ReadTile and ReleaseTile
 * fetch and clear the result. The pinned handle is state shared between reads and is freed on each
 * new record and in Dispose.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
    /// <summary>
    /// Glue code for rasterizing point features and their values to tiles.
    /// </summary>
    internal class FeatureTileSource : IDisposable
    {
        private readonly ISpatialReference irSpRef;
        private IFeatureCursor fcx;
        private readonly int rasterOption;
        private readonly int fieldid;
        /// <summary>
        /// Latest record, pinned through tileby; the pointer handed out stays valid only until the
        /// next read frees the handle or Dispose does.
        /// </summary>
        private byte[] arrBtTile;
        private GCHandle tileby;
        private ByteStore.WriteSource readCallback;
        private readonly bool _useBuffer;
        private readonly bool _shouldComputeIllum;
        private readonly PixelFilter filter;
        private RasterTileCodec codec = new RasterTileCodec(FieldKind.Double);

        public delegate bool PixelFilter(int p0);

        /// <summary>
        /// CTOR
        /// </summary>
        public FeatureTileSource(ISpatialReference spRef, int rasterOption, int fieldID,
            bool useBuffer, bool shouldComputeIllumination, PixelFilter executor = null)
        {
            this.filter = executor;
            this.irSpRef = spRef;
            this.rasterOption = rasterOption;
            this.fieldid = fieldID;
            _useBuffer = useBuffer;
            _shouldComputeIllum = shouldComputeIllumination;
        }

        public void Dispose()
        {
            this.DisposeInternal(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                if (tileby.IsAllocated)
                {
                    this.tileby.Free();
                }
            }
        }

        public void SetCursor(IFeatureCursor fcx)
        {
            if (this.readCallback == null)
            {
                // The delegate is created once and kept in a field, so the same instance is passed
                // to the codec on every cursor change and stays referenced while this object
                // lives.
                this.readCallback = new ByteStore.WriteSource(this.ReadValueFromFeature);
            }

            this.fcx = fcx;
            this.codec.Write(this.readCallback);
        }

        /// <summary>
        /// read next record from the cursor
        /// </summary>
        private IntPtr ReadValueFromFeature()
        {
            // Returning IntPtr.Zero, here or once the cursor is exhausted, signals that there are
            // no more records.
            if (fcx == null)
            {
                return IntPtr.Zero;
            }

            IFeature feat = null;
            while (true)
            {
                var currFeat = fcx.NextFeature();
                // At the end of the cursor the COM object is released and the field cleared, so
                // later calls return IntPtr.Zero at once.
                if (currFeat == null)
                {
                    if (fcx != null)
                    {
                        if (Marshal.IsComObject(fcx))
                        {
                            Marshal.ReleaseComObject(fcx);
                        }
                        fcx = null;
                    }
                    return IntPtr.Zero;
                }

                feat = currFeat;
                var currGeo = feat.Shape;
                // Features with no shape or an empty shape are skipped, and the loop reads the
                // next feature.
                if (currGeo == null || currGeo.IsEmpty)
                {
                    continue;
                }
                double valX = 0, valY = 0;
                ((IPoint)currGeo).QueryCoords(out valX, out valY);
                var fieldValue = feat.get_Value(this.fieldid);
                // A database null in the value field becomes 0.
                var valZ = Convert.IsDBNull(fieldValue) ? 0 : Convert.ToDouble(fieldValue);
                // Record layout is X, Y and value as three little-endian doubles, 24 bytes; e.g. a
                // point at (2, 3) with value 7.5 gives 24 bytes starting with the bits of 2.0.
                var memStream = new MemoryStream();
                using (var binWriter = new BinaryWriter(memStream))
                {
                    binWriter.Write(valX);
                    binWriter.Write(valY);
                    binWriter.Write(valZ);
                }
                arrBtTile = memStream.ToArray();
                
                // The previous record's handle is freed before the new array is pinned, so at most
                // one buffer is pinned at a time.
                if (this.tileby.IsAllocated)
                {
                    this.tileby.Free();
                }

                this.tileby = GCHandle.Alloc(this.arrBtTile, GCHandleType.Pinned);
                break;
            }

            return Marshal.UnsafeAddrOfPinnedArrayElement(this.arrBtTile, 0);
        }

        /// <summary>
        /// Rasterize a tile set
        /// </summary>
        public int EncodeEnvelope(IEnvelope qe, int cntOut, int cntX, int cntY)
        {
            using (MemoryStream rq = new MemoryStream())
            using (BinaryWriter msw = new BinaryWriter(rq))
            {
                // The header is written as consecutive 8-byte longs; with an envelope that is 11
                // values, or 88 bytes.
                long[] header = this.ExecuteGlobalRenderingProperties(esriGeometryType.esriGeometryPoint, qe, cntOut, cntX, cntY);
                for (int i = 0; i < header.Length; i++)
                {
                    msw.Write(header[i]);
                }
                return this.codec.Decode(rq.ToArray(), DataKind.PointValues, new ByteStore.StorageKey(this.ShouldAbortKernel));
            }
        }

        /// <summary>
        /// Returns true when no filter was given; otherwise it returns the filter's answer for the
        /// iteration number the codec passes in.
        /// </summary>
        private bool ShouldAbortKernel(int workIteration)
        {
            return filter == null || filter(workIteration);
        }

        /// <summary>
        /// Read the rasterized tile
        /// </summary>
        public RasterTile ReadTile()
        {
            return this.codec.ReadTile(DataKind.PointValues, new ByteStore.StorageKey(this.ShouldAbortKernel));
        }

        public void ReleaseTile()
        {
            this.codec.Reset();
        }

        /// <summary>
        /// Generate an array that presents an aggregate tile of properties 
        /// </summary>
        private long[] ExecuteGlobalRenderingProperties(esriGeometryType featText, IEnvelope qe, int cntOut, int cntX, int cntY)
        {
            // Layout: [0]=1, [1]=geometry type, [2]=rasterOption, [3]=cntX, [4]=cntY, [5]=cntOut,
            // [6]=flag bits; with an envelope, [7..10] hold min X, min Y, max X and max Y, so
            // there are 11 entries instead of 7.
            var arrOffset = new long[qe == null ? 7 : 11];

            arrOffset[0] = 1L;
            arrOffset[1] = (int)featText;
            arrOffset[2] = rasterOption;
            arrOffset[3] = cntX;
            arrOffset[4] = cntY;
            arrOffset[5] = cntOut;

            // Flag bits are 32 for useBuffer, 64 for illumination and 8 for an envelope; e.g.
            // buffer plus envelope gives 40.
            if (_useBuffer)
            {
                arrOffset[6] |= 32;
            }

            if (_shouldComputeIllum)
            {
               arrOffset[6] |= 64; 
            }

            if (qe != null)
            {
                double valMinX, valMinY, valMaxX, valMaxY;

                // Coordinates are stored bit-for-bit via DoubleToInt64Bits rather than converted
                // to integers, so no precision is lost.
                qe.Envelope.QueryCoords(out valMinX, out valMinY, out valMaxX, out valMaxY);
                arrOffset[7] = BitConverter.DoubleToInt64Bits(valMinX);
                arrOffset[8] = BitConverter.DoubleToInt64Bits(valMinY);
                arrOffset[9] = BitConverter.DoubleToInt64Bits(valMaxX);
                arrOffset[10] = BitConverter.DoubleToInt64Bits(valMaxY);
                arrOffset[6] |= 8;
            }
            return arrOffset;
        }
    }
}
