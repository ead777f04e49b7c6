// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.MemoryBlobStreamClass): bytes in memory, read from the start and
// written at the end, given out and taken in as a byte array; read and written as a COM stream too, as the suite's stream utilities do.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace ESRI.ArcGIS.esriSystem
{
    public class MemoryBlobStreamClass : IMemoryBlobStream2, IMemoryBlobStream, IMemoryBlobStreamVariant, IStream, ComTypes.IStream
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

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            var count = Math.Max(0, Math.Min(cb, Bytes.Count - Position));
            Bytes.CopyTo(Position, pv, 0, count);
            Position += count;
            if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, count);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            Bytes.AddRange(new ArraySegment<byte>(pv, 0, cb));
            if (pcbWritten != IntPtr.Zero) Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) => Position = (int)(dwOrigin == 0 ? dlibMove : dwOrigin == 1 ? Position + dlibMove : Bytes.Count + dlibMove);
        public void SetSize(long libNewSize) { }
        public void CopyTo(ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { }
        public void Commit(int grfCommitFlags) { }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
        public void Stat(out ComTypes.STATSTG pstatstg, int grfStatFlag) => pstatstg = new ComTypes.STATSTG { cbSize = Bytes.Count };
        public void Clone(out ComTypes.IStream ppstm) => ppstm = null;
    }
}
