/*
 * Wraps one ByteStore built from a FieldKind value, and passes Send, ProcessBytes and Reset
 * straight through to it. ReadCoordinates encodes a latitude/longitude query and fetches a reply
 * through the store for the given kind and key. It then decodes that reply into three immutable
 * CoordinateRecord values.
 */
using System.IO;

namespace IxdaVan
{
    /// <summary>
    /// Exchanges coordinate pairs with a byte store and reads back coordinate records.
    /// </summary>
    internal sealed class CoordinateCodec
    {
        private readonly ByteStore _store;

        public CoordinateCodec(FieldKind kind)
        {
            // The FieldKind is cast to its integer value, which is all the store's constructor
            // receives.
            _store = new ByteStore((int)kind);
        }

        public void Send(DataKind kind, ByteStore.WriteSource source)
        {
            _store.Send(kind, source);
        }

        public int ProcessBytes(byte[] data, DataKind kind, ByteStore.StorageKey key)
        {
            return _store.ProcessBytes(data, kind, key);
        }

        public CoordinateRecord[] ReadCoordinates(double latitude, double longitude, DataKind kind, ByteStore.StorageKey key)
        {
            byte[] data;
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // The query is 24 bytes: a zero Int64 in the timestamp slot, then the two doubles,
                // in the same layout as one reply record.
                writer.Write(0L);
                writer.Write(latitude);
                writer.Write(longitude);
                // ToArray runs inside the using blocks, so the writer's bytes are read before the
                // stream is disposed.
                data = _store.Fetch(kind, stream.ToArray(), key);
            }

            if (data == null)
                return null;

            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream))
            {
                // The reply must hold at least 72 bytes, three records of 8 + 8 + 8. A shorter
                // reply makes BinaryReader throw EndOfStreamException, and any bytes past 72 are
                // ignored.
                var records = new CoordinateRecord[3];
                for (int i = 0; i < records.Length; i++)
                {
                    long timestamp = reader.ReadInt64();
                    double recordLatitude = reader.ReadDouble();
                    double recordLongitude = reader.ReadDouble();
                    records[i] = new CoordinateRecord(timestamp, recordLatitude, recordLongitude);
                }
                return records;
            }
        }

        public void Reset()
        {
            _store.Reset();
        }

        /// <summary>
        /// An immutable value that holds one decoded record, in the same field order as the wire
        /// layout.
        /// </summary>
        public struct CoordinateRecord
        {
            private readonly long _timestamp;
            private readonly double _latitude;
            private readonly double _longitude;

            public CoordinateRecord(long timestamp, double latitude, double longitude)
            {
                _timestamp = timestamp;
                _latitude = latitude;
                _longitude = longitude;
            }

            public long Timestamp
            {
                get { return _timestamp; }
            }

            public double Latitude
            {
                get { return _latitude; }
            }

            public double Longitude
            {
                get { return _longitude; }
            }
        }
    }
}
