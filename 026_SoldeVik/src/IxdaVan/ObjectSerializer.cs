/*
 * Rebuilds IBinaryPersistable objects from byte blocks held in a ByteStore that always uses
 * DataKind.Objects. Read decodes a single object, while ReadList splits a block into several
 * objects of one type. Both first read a table of Int64 field sizes and then call Load once per
 * size, in order, on one shared reader, so each Load call must consume exactly its own field's
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IxdaVan
{
    /// <summary>
    /// Rebuilds persistable objects from the bytes held in a byte store.
    /// </summary>
    internal class ObjectSerializer
    {
        private ByteStore _store = new ByteStore(1);

        public void Send(ByteStore.WriteSource source)
        {
            _store.Send(DataKind.Objects, source);
        }

        public int ProcessBytes(byte[] data, ByteStore.StorageKey key)
        {
            return _store.ProcessBytes(data, DataKind.Objects, key);
        }

        public IBinaryPersistable Read(Type type, ByteStore.StorageKey key, out int count)
        {
            count = 0;
            byte[] data = _store.Fetch(DataKind.Objects, key);
            if (data == null)
                return null;

            var reader = new BinaryReader(new MemoryStream(data));

            // The header is count, fieldCount, then fieldCount sizes, each stored as an Int64 and
            // cast to int. A negative count returns null, but the negative value is still passed
            // out.
            count = (int)reader.ReadInt64();
            if (count < 0)
                return null;

            int fieldCount = (int)reader.ReadInt64();
            var sizes = new int[fieldCount];
            for (int i = 0; i < fieldCount; i++)
                sizes[i] = (int)reader.ReadInt64();

            // The type must have a public parameterless constructor and implement
            // IBinaryPersistable.
            var result = Activator.CreateInstance(type) as IBinaryPersistable;
            for (int k = 0; k < fieldCount; k++)
                result.Load(reader, sizes[k]);

            return result;
        }

        public List<IBinaryPersistable> ReadList(BinaryWriter writer, Type type, ByteStore.StorageKey key)
        {
            // The request bytes are everything written so far to the writer, whose BaseStream must
            // be a MemoryStream or the cast throws. There is no count header here.
            byte[] data = _store.Fetch(((MemoryStream)writer.BaseStream).ToArray(), DataKind.Objects, key);
            if (data == null)
                return null;

            var reader = new BinaryReader(new MemoryStream(data));

            int fieldCount = (int)reader.ReadInt64();
            var sizes = new int[fieldCount];
            for (int k = 0; k < fieldCount; k++)
                sizes[k] = (int)reader.ReadInt64();

            var result = new List<IBinaryPersistable>();
            IBinaryPersistable current = null;
            for (int l = 0; l < fieldCount; l++)
            {
                // A positive size starts a new object and a zero or negative size adds to the
                // current one. For example, sizes [5, 0, 3] give two objects: the first is loaded
                // with 5 and then 0, the second with 3. The first size must be positive, because
                // otherwise current is still null. A fieldCount of 0 gives an empty list.
                if (sizes[l] > 0)
                {
                    if (current != null)
                        result.Add(current);
                    current = Activator.CreateInstance(type) as IBinaryPersistable;
                    current.Load(reader, sizes[l]);
                }
                else
                {
                    current.Load(reader, sizes[l]);
                }
            }

            // The last object is added here, because the loop only adds an object when the next
            // one starts.
            if (current != null)
                result.Add(current);

            return result;
        }

        public void Reset()
        {
            _store.Reset();
        }
    }
}
