// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.MemoryBlobStreamClass): bytes in memory, read from the start and
// written at the end, given out and taken in as a byte array.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public class MemoryBlobStreamClass : IMemoryBlobStream2, IMemoryBlobStream, IMemoryBlobStreamVariant, IStream
    {
        internal readonly List<byte> Bytes = new List<byte>();
        internal int Position;

        public void ImportFromVariant(object Value)
        {
            Bytes.Clear();
            Bytes.AddRange((byte[])Value);
            Position = 0;
        }

        public void ExportToVariant(out object Value) => Value = Bytes.ToArray();

        public uint Size => (uint)Bytes.Count;

        public unsafe void AttachToMemory(ref byte memory, uint size, int flags)
        {
            Bytes.Clear();
            fixed (byte* start = &memory)
                for (uint i = 0; i < size; i++)
                    Bytes.Add(start[i]);
            Position = 0;
        }

        public void SaveToFile(string fileName) => System.IO.File.WriteAllBytes(fileName, Bytes.ToArray());

        public void LoadFromFile(string fileName)
        {
            Bytes.Clear();
            Bytes.AddRange(System.IO.File.ReadAllBytes(fileName));
            Position = 0;
        }

        public void RemoteSeek(_LARGE_INTEGER dlibMove, uint dwOrigin, out _ULARGE_INTEGER plibNewPosition) { plibNewPosition = default(_ULARGE_INTEGER); }
    }
}
