/*
 * Stores geometry data in a ByteStore keyed by field kind, decodes incoming bytes into it, and
 * rebuilds objects from stored bytes. Write files data under DataKind.Geometry, DecodeBytes hands
 * raw bytes to the store, and ReadObject fetches bytes for a kind and key and loads them into a
 * new instance of the given type. ReadObject returns null when there are no bytes or the type does
 * not implement IBinaryLoader.
 */
using System;
using System.IO;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
    sealed class GeometryStreamer
    {
        public enum StreamStatus
        {
            Unknown = -1,
            Invalid = -2,
            Corrupt = -3,
            Unsupported = -4
        }

        readonly ByteStore store;

        public GeometryStreamer(FieldKind kind)
        {
            this.store = new ByteStore((int)kind);
        }

        public void Write(ByteStore.WriteSource source)
        {
            this.store.Write(DataKind.Geometry, source);
        }

        public int DecodeBytes(byte[] data, DataKind kind, ByteStore.StorageKey key)
        {
            int result;
            // Any failure other than XTAlgorithmException is wrapped in one with code -1 and an
            // empty message, so callers catch one exception type; an XTAlgorithmException is
            // rethrown unchanged.
            try
            {
                result = this.store.Decode(data, kind, key);
            }
            catch (XTAlgorithmException)
            {
                throw;
            }
            catch (Exception innerException)
            {
                throw new XTAlgorithmException(-1, string.Empty, innerException);
            }
            return result;
        }

        public IBinaryPersistable ReadObject(Type type, DataKind kind, bool flag, ByteStore.StorageKey key)
        {
            byte[] array = this.store.Read(kind, key);
            if (array != null)
            {
                var loader = Activator.CreateInstance(type) as IBinaryLoader;
                if (loader != null)
                {
                    using (var binaryReader = new BinaryReader(new MemoryStream(array)))
                    {
                        loader.Load(binaryReader, flag);
                        return (IBinaryPersistable)loader;
                    }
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
