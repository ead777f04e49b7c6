/*
 * Sends a request built in a BinaryWriter to a ByteStore query under DataKind.Tuples and turns the
 * reply into tuples of a loaded object, its group index and a double.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    class TupleListCodec
    {
        ByteStore store = new ByteStore(2);

        public List<Tuple<IBinaryPersistable, int, double>> ReadTuples(BinaryWriter writer, System.Type type, ByteStore.StorageKey key)
        {
            // The writer must wrap a MemoryStream, or the cast throws; ToArray sends its whole
            // contents whatever the current position.
            var array = this.store.Query(((MemoryStream)writer.BaseStream).ToArray(), DataKind.Tuples, key);
            if (array != null)
            {
                using (var binaryReader = new BinaryReader(new MemoryStream(array)))
                {
                    var num = (int)binaryReader.ReadInt64();
                    var array2 = new int[num];
                    for (var i = 0; i < num; i = i + 1)
                    {
                        array2[i] = (int)binaryReader.ReadInt64();
                    }
                    var list = new List<Tuple<IBinaryPersistable, int, double>>();
                    // The reply holds an Int64 group count, one Int64 entry count per group, then
                    // an object header and a double for each entry. Counts [2, 1] give three
                    // tuples with group indices 0, 0, 1.
                    for (var j = 0; j < num; j = j + 1)
                    {
                        for (var k = 0; k < array2[j]; k = k + 1)
                        {
                            var persistable = Activator.CreateInstance(type) as IBinaryPersistable;
                            persistable.LoadHeader(binaryReader);
                            double item = binaryReader.ReadDouble();
                            list.Add(Tuple.Create<IBinaryPersistable, int, double>(persistable, j, item));
                        }
                    }
                    return list;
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
