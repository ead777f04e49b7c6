/*
 * Creates in-memory OLE streams, saves IPersistStream objects into them and loads objects back.
 * LoadFromStream rewinds the stream with Reset before reading, so a stream just written can be
 * read back at once.
 */
using ESRI.ArcGIS.esriSystem;
using System;

namespace SoldeVik.Utils
{
    public static class StreamUtilities
    {
        public static IStream CreateStream()
        {
            IStream s;
            // IntPtr.Zero has the call allocate new memory, and true frees that memory when the
            // stream is released.
            OLE.CreateStreamOnHGlobal(IntPtr.Zero, true, out s);
            return s;
        }

        public static void SaveToStream(this IPersistStream persistStream, IStream stream)
        {
            OLE.OleSaveToStream(persistStream, stream);
        }

        public static IStream SaveToStream(this IPersistStream persistStream)
        {
            var stream = CreateStream();
            persistStream.SaveToStream(stream);
            return stream;
        }

        public static T LoadFromStream<T>(this IStream stream)
        {
            var pStreamInterface = typeof (IPersistStream).GUID;
            object pSymbol;
            stream.Reset();
            // The object is requested through the IPersistStream interface ID; the cast to T
            // throws if the loaded object is of another type.
            OLE.OleLoadFromStream(stream, ref pStreamInterface, out pSymbol);
            return (T)pSymbol;
        }

        public static void Reset(this IStream stream)
        {
            _LARGE_INTEGER li = new _LARGE_INTEGER();
            uint origin = 0;
            _ULARGE_INTEGER uli = new _ULARGE_INTEGER();

            li.QuadPart = 0;
            uli = new _ULARGE_INTEGER();
            uli.QuadPart = 0;

            _LARGE_INTEGER dlibMove = li;
            uint dwOrigin = origin;
            _ULARGE_INTEGER lp = uli;

            // Seeks to offset 0 with origin 0, the start of the stream; the new position that
            // comes back is not used.
            stream.RemoteSeek(dlibMove, dwOrigin, out lp);
        }
    }
}
