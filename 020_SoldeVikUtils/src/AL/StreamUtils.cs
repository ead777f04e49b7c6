/*
 * Serializes 32- and 64-bit integers and length-prefixed UTF-16 strings over an ArcGIS IStream
 * through its COM IStream interface, with a writer and a reader that are used in pairs. Values
 * carry no type tags, so reads must repeat the writer's order of calls exactly. Both classes keep
 * a running byte tally. The writer's CountOnly mode runs the same steps without touching the
 * stream, so a caller can measure a payload's size first and then write it for real. Integers go
 * through BitConverter, so byte order is the machine's own.
 */
using ESRI.ArcGIS.esriSystem;
using System;
using System.Text;
using ComIStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace SoldeVik.Utils.AL
{
    public sealed class StreamUtils
    {
        /// <summary>
        /// Serialize data types
        /// </summary>
        public sealed class StreamWriter
        {
            private ComIStream writeableStream;
            private long writtenBytes;
            private bool countOnly;

            /// <summary>
            /// Creates a writer over the specified stream.
            /// </summary>
            /// <param name="stream"></param>
            /// <param name="countOnly">
            /// true to only add the number of 
            /// written bytes instead of actually writing to the stream
            /// </param>
            public StreamWriter(IStream stream, bool countOnly = false)
            {
                if (stream == null)
                    throw new ArgumentNullException("stream");
                // The cast gives null if the object lacks the COM IStream interface; the check
                // above covers only a null argument.
                this.writeableStream = stream as ComIStream;
                this.CountOnly = countOnly;
            }

            public long WrittenBytesCount => this.writtenBytes;

            public bool CountOnly
            {
                get => this.countOnly;
                set => this.countOnly = value;
            }

            public void WriteInt32(int value)
            {
                byte[] buffer = BitConverter.GetBytes(value);
                // In count-only mode the bytes are still tallied, so a dry run ends with the same
                // WrittenBytesCount as a real write.
                if (!CountOnly)
                    writeableStream.Write(buffer, buffer.Length, IntPtr.Zero);
                writtenBytes += buffer.Length;
            }

            public void WriteInt64(long value)
            {
                byte[] buffer = BitConverter.GetBytes(value);
                if (!CountOnly)
                    writeableStream.Write(buffer, buffer.Length, IntPtr.Zero);
                writtenBytes += buffer.Length;
            }

            public void WriteString(string value)
            {
                Encoding encoding = Encoding.Unicode;
                // A null string is written as an empty one, so the reader gets an empty string
                // back, not null.
                byte[] buffer = encoding.GetBytes(value != null ? value : string.Empty);
                // The prefix is the byte count, not the character count: "ab" encodes to 4 bytes,
                // so 4 is written first, and the prefix's own 4 bytes are tallied inside
                // WriteInt32.
                WriteInt32(buffer.Length);
                if (!CountOnly)
                    writeableStream.Write(buffer, buffer.Length, IntPtr.Zero);
                writtenBytes += buffer.Length;
            }
        }

        /// <summary>
        /// De-serialize data types
        /// </summary>
        public sealed class StreamReader
        {
            private ComIStream readableStream;
            private long readBytes;

            public StreamReader(IStream stream)
            {
                if (stream == null)
                    throw new ArgumentNullException("stream");
                this.readableStream = stream as ComIStream;
            }

            public long ReadBytesCount => this.readBytes;

            public int ReadInt32()
            {
                byte[] buffer = new byte[4];
                // Passing IntPtr.Zero means the number of bytes actually read is not reported
                // back.
                readableStream.Read(buffer, buffer.Length, IntPtr.Zero);
                readBytes += buffer.Length;
                return BitConverter.ToInt32(buffer, 0);
            }

            public long ReadInt64()
            {
                byte[] buffer = new byte[8];
                readableStream.Read(buffer, buffer.Length, IntPtr.Zero);
                readBytes += buffer.Length;
                return BitConverter.ToInt64(buffer, 0);
            }

            public string ReadString()
            {
                // Reads the byte-length prefix that WriteString put first, then exactly that many
                // bytes.
                byte[] buffer = new byte[this.ReadInt32()];
                readableStream.Read(buffer, buffer.Length, IntPtr.Zero);
                readBytes += buffer.Length;
                return Encoding.Unicode.GetString(buffer);
            }

            public void Skip(long count)
            {
                // Moves count bytes from the current position; a negative count moves backward.
                readableStream.Seek(count, (int)System.IO.SeekOrigin.Current, IntPtr.Zero);
            }
        }
    }
}
