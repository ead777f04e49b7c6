/*
 * Stores arrays of persistable objects in a ByteStore keyed by field kind and rebuilds them into
 * one instance of a type the caller names. Both read methods fetch bytes for a kind and key, read
 * an Int64 count and that many Int64 values, then call Load once per value on the same instance,
 * which reads the rest of the stream. ReadArray first reads an extra Int64 header and returns it
 * through its out parameter.
 */
using System;
using System.IO;

namespace IxdaVan
{
    class ObjectArrayCodec
    {
        readonly ByteStore store;

        public ObjectArrayCodec(FieldKind kind)
        {
            this.store = new ByteStore((int)kind);
        }

        public void Write(ByteStore.WriteSource source)
        {
            this.store.Write(DataKind.ObjectArray, source);
        }

        public int Decode(byte[] data, DataKind kind, ByteStore.StorageKey key)
        {
            return this.store.Decode(data, kind, key);
        }

        public IBinaryPersistable ReadArray(System.Type type, DataKind kind, ByteStore.StorageKey key, out int header)
        {
            header = 0;
            IBinaryPersistable persistable = null;
            var array = this.store.Read(kind, key);
            if (array != null)
            {
                using (var binaryReader = new BinaryReader(new MemoryStream(array)))
                {
                    // Activator.CreateInstance needs a public parameterless constructor on the
                    // type.
                    persistable = (Activator.CreateInstance(type) as IBinaryPersistable);
                    header = (int)binaryReader.ReadInt64();
                    // A negative header means no data follows, so null is returned while the out
                    // header keeps the negative value for the caller to inspect.
                    if (header < 0)
                    {
                        return null;
                    }
                    var num = (int)binaryReader.ReadInt64();
                    var array2 = new int[num];
                    // All values are read before the first Load, so count 2 with values 4 and 6
                    // gives Load(reader, 4) then Load(reader, 6); each Int64 is truncated to int.
                    for (var i = 0; i < num; i++)
                    {
                        array2[i] = (int)binaryReader.ReadInt64();
                    }
                    for (var j = 0; j < num; j++)
                    {
                        persistable.Load(binaryReader, array2[j]);
                    }
                }
            }
            else
            {
                return null;
            }

            return persistable;
        }

        public IBinaryPersistable ReadObjectArray(System.Type type, DataKind kind, ByteStore.StorageKey key)
        {
            IBinaryPersistable persistable = null;
            var array = this.store.Read(kind, key);
            if (array != null)
            {
                using (var binaryReader = new BinaryReader(new MemoryStream(array)))
                {
                    persistable = (Activator.CreateInstance(type) as IBinaryPersistable);
                    var num = (int)binaryReader.ReadInt64();
                    var array2 = new int[num];
                    for (var i = 0; i < num; i++)
                    {
                        array2[i] = (int)binaryReader.ReadInt64();
                    }
                    for (var j = 0; j < num; j = j + 1)
                    {
                        persistable.Load(binaryReader, array2[j]);
                    }
                }
            }

            return persistable;
        }

        public void Reset()
        {
            this.store.Reset();
        }
    }
}
