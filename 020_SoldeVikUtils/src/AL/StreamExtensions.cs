using ESRI.ArcGIS.esriSystem;
using System;
using System.Text;
using ComIStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace SoldeVik.Utils.AL
{
    public static class StreamExtensions
    {
        public static int ReadInt32(this IStream esriStream)
        {
            ComIStream comStream = esriStream as ComIStream;
            byte[] buffer = new byte[4];

            // When specifying null, we don't want to know back the number of bytes read
            IntPtr pv = default;
            comStream.Read(buffer, buffer.Length, pv);
            return BitConverter.ToInt32(buffer, 0);
        }

        public static string ReadString(this IStream esriStream)
        {
            var comStream = esriStream as ComIStream;
            byte[] buffer = new byte[ReadInt32(esriStream)];

            // When specifying null, we don't want to know back the number of bytes read
            IntPtr pv = default;
            comStream.Read(buffer, buffer.Length, pv);
            return Encoding.Unicode.GetString(buffer);
        }

        public static void WriteInt32(this IStream esriStream, int value)
        {
            ComIStream comStream = esriStream as ComIStream;
            byte[] buffer = BitConverter.GetBytes(value);

            // When specifying null, we don't want to know back the number of bytes written
            comStream.Write(buffer, buffer.Length, IntPtr.Zero);
        }

        public static void WriteBoolean(this IStream esriStream, bool value)
        {
            esriStream.WriteInt32(value ? 1 : 0);
        }

        public static void WriteDouble(this IStream esriStream, double value)
        {
            var comStream = esriStream as ComIStream;
            byte[] buffer = BitConverter.GetBytes(value);

            // When specifying null, we don't want to know back the number of bytes written
            comStream.Write(buffer, buffer.Length, IntPtr.Zero);
        }

        public static void WriteBytes(this IStream esriStream, byte[] buffer)
        {
            var comStream = esriStream as ComIStream;
            int length = buffer.Length;
            WriteInt32(esriStream, length);

            // When specifying null, we don't want to know back the number of bytes written
            comStream.Write(buffer, length, IntPtr.Zero);
        }

        public static void WriteString(this IStream esriStream, string value)
        {
            var comStream = esriStream as ComIStream;
            byte[] buffer = Encoding.Unicode.GetBytes(value);
            WriteInt32(esriStream, buffer.Length);

            // When specifying null, we don't want to know back the number of bytes written
            comStream.Write(buffer, buffer.Length, IntPtr.Zero);
        }
    }
}
