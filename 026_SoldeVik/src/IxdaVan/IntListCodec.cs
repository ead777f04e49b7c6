/*
 * Stores integer lists in a ByteStore under DataKind.IntList and reads them back by key; Write and
 * Decode fill the store and ReadIntList parses it.
 */
using System.Collections.Generic;
using System.IO;

namespace IxdaVan
{
    class IntListCodec
    {
        private readonly ByteStore store = new ByteStore(0);

        public void Write(ByteStore.WriteSource source)
        {
            this.store.Write(DataKind.IntList, source);
        }

        public int Decode(byte[] data, DataKind kind, ByteStore.StorageKey key)
        {
            return this.store.Decode(data, kind, key);
        }

        public List<int> ReadIntList(ByteStore.StorageKey key)
        {
            var array = this.store.Read(DataKind.IntList, key);
            if (array != null)
            {
                List<int> list = null;
                using (var binaryReader = new BinaryReader(new MemoryStream(array)))
                {
                    // The layout is an Int32 count followed by that many Int32 values, so count 3
                    // then 5, 7, 9 gives [5, 7, 9]; a count of 0 returns null, not an empty list,
                    // just as a missing entry does.
                    var num = binaryReader.ReadInt32();
                    if (num == 0)
                    {
                        return null;
                    }
                    list = new List<int>(num);
                    for (var i = 0; i < num; i = i + 1)
                    {
                        list.Add(binaryReader.ReadInt32());
                    }
                }
                return list;
            }

            return null;
        }

        public void Reset()
        {
            this.store.Reset();
        }
    }
}
