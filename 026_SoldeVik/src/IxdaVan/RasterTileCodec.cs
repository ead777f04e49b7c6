/*
 * Stores raster tiles in a ByteStore keyed by field kind and turns stored bytes back into
 * RasterTile objects. Write and Decode fill the store, and ReadTile returns null when the key has
 * no bytes.
 */
using System.IO;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
    class RasterTileCodec
    {
        readonly ByteStore store;

        public RasterTileCodec(FieldKind kind)
        {
            this.store = new ByteStore((int)kind);
        }

        public void Write(ByteStore.WriteSource source)
        {
            this.store.Write(DataKind.RasterTile, source);
        }

        public int Decode(byte[] data, DataKind kind, ByteStore.StorageKey key)
        {
            return this.store.Decode(data, kind, key);
        }

        public RasterTile ReadTile(DataKind kind, ByteStore.StorageKey key)
        {
            var array = this.store.Read(kind, key);
            if (array != null)
            {
                using (var binaryReader = new BinaryReader(new MemoryStream(array)))
                {
                    // The header is four Int32s in the order width, height, X, Y, so X is the
                    // third value, not the first.
                    var width = binaryReader.ReadInt32();
                    var height = binaryReader.ReadInt32();
                    var num = binaryReader.ReadInt32();
                    var y = binaryReader.ReadInt32();
                    // Pixels follow the header as 4-byte floats stored row by row and are indexed
                    // [row, column]. With width 3 and height 2, six floats are read and the first
                    // three fill row 0.
                    var array2 = new float[height, width];
                    for (var i = 0; i < height; i++)
                    {
                        for (var j = 0; j < width; j++)
                        {
                            array2[i, j] = binaryReader.ReadSingle();
                        }
                    }
                    return new RasterTile
                    {
                        Width = width,
                        Height = height,
                        X = num,
                        Y = y,
                        Pixels = array2
                    };
                }
            }

            return null;
        }

        public void Reset()
        {
            this.store.Reset();
        }
    }
}
