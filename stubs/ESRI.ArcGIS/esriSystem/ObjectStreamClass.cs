// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.ObjectStreamClass): writes bytes and objects into a memory blob stream
// and reads them back in the same order. An object cannot be turned into bytes here: it is kept in this process and its
// number is written in its place, so it is found again while the process runs.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public class ObjectStreamClass : IObjectStream
    {
        private static readonly List<object> saved = new List<object>();

        public IStream Stream { get; set; }

        private MemoryBlobStreamClass Blob => (MemoryBlobStreamClass)Stream;

        public void RemoteWrite(ref byte pv, uint cb, out uint pcbWritten)
        {
            Blob.Bytes.Add(pv);
            for (uint i = 1; i < cb; i++)
                Blob.Bytes.Add(0);
            pcbWritten = cb;
        }

        public void RemoteRead(out byte pv, uint cb, out uint pcbRead)
        {
            pv = Blob.Bytes[Blob.Position];
            Blob.Position += (int)cb;
            pcbRead = cb;
        }

        public void SaveObject(object pUnk)
        {
            int number;
            lock (saved)
            {
                number = saved.Count;
                saved.Add(pUnk);
            }
            Blob.Bytes.AddRange(BitConverter.GetBytes(number));
        }

        public object LoadObject(ref Guid riid, object pUnkOuter)
        {
            int number = BitConverter.ToInt32(Blob.Bytes.ToArray(), Blob.Position);
            Blob.Position += 4;
            lock (saved)
                return saved[number];
        }
    }
}
