/*
 * Reads and writes persisted objects through one shared ByteStore, passing DataKind.BusinessDB on
 * every call except Flush. Load turns stored bytes back into an object by creating the requested
 * type and letting that object read its own body.
 */
using System;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    internal class ObjectPersistence
    {
        private ByteStore store = new ByteStore(3);

        public void Write(ByteStore.WriteSource new_config)
        {
            store.aitf(DataKind.BusinessDB, new_config);
        }

        public int ComputeChecksum(byte[] loaded_data, ByteStore.StorageKey hash)
        {
            return store.atxx(loaded_data, DataKind.BusinessDB, hash);
        }

        public IBinaryPersistable Load(Type expected_type, ByteStore.StorageKey hash)
        {
            byte[] buffer = store.aitf(DataKind.BusinessDB, hash);
            // A missing entry yields null rather than an exception, so callers must check the
            // result.
            if (buffer == null) return null;
            BinaryReader br = new BinaryReader(new MemoryStream(buffer));
            // expected_type needs a public parameterless constructor and must implement
            // IBinaryPersistable.
            IBinaryPersistable persistable = Activator.CreateInstance(expected_type) as IBinaryPersistable;
            persistable.LoadBody(br);
            return persistable;
        }

        public void Flush()
        {
            store.aitf();
        }
    }
}
