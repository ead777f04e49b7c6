/*
 * Persists a list of sort options for a COM host through IPersistStream. Save writes a version
 * number, a count and then each option's values, and Load reads them back in the same order. All
 * values go through the private helpers, which write raw bytes: an int is four bytes from
 * BitConverter, a bool one byte, and a string a four-byte byte length followed by its UTF-16
 * bytes. Load and Save must stay in step value by value, because the stream carries no names or
 * markers between values.
 */
namespace SoldeVik.AttributeInfo.Persistence
{
    using ESRI.ArcGIS.esriSystem;
    using global::IxdaVan;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;
    using SoldeVik.AttributeInfo.Properties;
    using ComStream = System.Runtime.InteropServices.ComTypes.IStream;

    [ComVisible(true)]
    [Guid("723D8721-C53E-49C2-9FB6-F888F7E9B3F4")]
    [ProgId("SoldeVik.AttributeInfo.Persistence.LayerPersistExtension")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class LayerPersistExtension : IPersistStream, IPersist
    {
        /// <summary>
        /// Set to true in the constructor and never changed, so IsDirty returns normally for every
        /// instance and the host always treats the data as changed.
        /// </summary>
        private readonly bool dirty;

        public LayerPersistExtension()
        {
            SortOptions = new List<SortOption>();

            this.dirty = true;
        }

        /// <summary>
        /// Gets the sort options.
        /// </summary>
        /// <value>The sort options.</value>
        internal List<SortOption> SortOptions { get; private set; }

        #region IPersist Members

        void IPersist.GetClassID(out Guid pClassID)
        {
            pClassID = this.GetType().GUID;
        }

        void IPersistStream.IsDirty()
        {
            // Throwing a COMException with HRESULT 1 (S_FALSE) is how this method would report
            // "not dirty" to COM.
            if (!this.dirty) throw new System.Runtime.InteropServices.COMException(string.Empty, 1);
        }

        void IPersistStream.Load(IStream pstm)
        {
            ComStream _stream = (ComStream)pstm;
            // Streams with a version above 1 are skipped and leave the current SortOptions
            // untouched; version 1 or lower is read in the layout Save writes.
            if (Read_Version(_stream) > 1) return;

            int count = Read_Version(_stream);
            // The count is read before the list is cleared, so a failure there keeps the old
            // options; a failure inside the loop leaves only the options read so far.
            this.SortOptions.Clear();

            for (int i = 0; i < count; i++)
            {
                // Initializers run in the written order, which matches Save: SortKey, FieldName,
                // OrderIndex, IsAscending.
                SortOption persist = new SortOption
                {
                    SortKey = Read_String(_stream),
                    FieldName = Read_String(_stream),
                    OrderIndex = Read_Version(_stream),
                    IsAscending = Read_Bool(_stream)
                };
                this.SortOptions.Add(persist);
            }
        }

        void IPersistStream.Save(IStream pstm, int fClearDirty)
        {
            ComStream _stream = (ComStream)pstm;
            // The int overload of Write_String writes four bytes; 1 is the version that Load
            // accepts.
            Write_String(_stream, 1);

            Write_String(_stream, this.SortOptions.Count);

            foreach (var option in this.SortOptions)
            {
                Write_String(_stream, option.SortKey);
                Write_String(_stream, option.FieldName);
                Write_String(_stream, option.OrderIndex);
                // The bool is written as one byte, which Read_Bool reads back.
                Write_Bool(_stream, option.IsAscending);
            }
        }

        void IPersistStream.GetSizeMax(out _ULARGE_INTEGER pcbSize)
        {
            throw new ApplicationException(Resources.SoldeVik_13135_PersistenceExtension);
        }

        void IPersistStream.GetClassID(out Guid pClassID)
        {
            pClassID = this.GetType().GUID;
        }

        #endregion IPersist Members

        #region private methods

        private static void Write_String(ComStream stream, string text)
        {
            // Write the text in Unicode format.
            byte[] code_array = Encoding.Unicode.GetBytes(text);

            // Write the number of bytes.
            stream.Write(BitConverter.GetBytes(code_array.Length),
                4, IntPtr.Zero);

            // Write the Unicode characters.
            stream.Write(code_array, code_array.Length, IntPtr.Zero);
        }

        /// <summary>
        /// Reads a four-byte length and then exactly that many bytes, decoding them as UTF-16; a
        /// length of 0 gives an empty string.
        /// </summary>
        private static string Read_String(ComStream stream)
        {
            // Read the number of bytes of data.
            byte[] count_array = Read_Bytes(stream, 4);
            int num_bytes = BitConverter.ToInt32(count_array, 0);
            // A negative length can only come from bad data, and it is rejected before any buffer
            // is sized from it.
            if (num_bytes < 0)
            {
                throw new System.IO.InvalidDataException();
            }

            // Read the Unicode characters.
            byte[] code_array = Read_Bytes(stream, num_bytes);

            // Return the result as a string.
            return Encoding.Unicode.GetString(code_array);
        }

        private static void Write_String(ComStream stream, int val)
        {
            byte[] val_array = BitConverter.GetBytes(val);
            stream.Write(val_array, val_array.Length, IntPtr.Zero);
        }

        private static int Read_Version(ComStream stream)
        {
            // Read the four bytes of the value.
            byte[] count_array = Read_Bytes(stream, 4);

            return BitConverter.ToInt32(count_array, 0);
        }

        private static void Write_Bool(ComStream stream, bool val)
        {
            byte[] val_array = BitConverter.GetBytes(val);
            stream.Write(val_array, val_array.Length, IntPtr.Zero);
        }

        private static bool Read_Bool(ComStream stream)
        {
            // Read the single byte of the value.
            byte[] count_array = Read_Bytes(stream, 1);

            return BitConverter.ToBoolean(count_array, 0);
        }

        /// <summary>
        /// Collects exactly count bytes from repeated reads of up to 4096 bytes each. For count
        /// 10000 the reads request 4096, 4096 and 1808 bytes, fewer when the stream returns short
        /// reads. A count of 0 skips the loop and returns an empty array.
        /// </summary>
        private static byte[] Read_Bytes(ComStream stream, int count)
        {
            // Read the bytes in chunks so that only data actually present is buffered.
            const int chunkSize = 4096;
            byte[] chunk = new byte[Math.Min(count, chunkSize)];
            var result = new System.IO.MemoryStream(chunk.Length);
            IntPtr pcbRead = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                while (result.Length < count)
                {
                    int wanted = (int)Math.Min(chunk.Length, count - result.Length);
                    // The read-count cell is zeroed before each call so a stream that does not set
                    // it is taken as having read nothing.
                    Marshal.WriteInt32(pcbRead, 0);
                    stream.Read(chunk, wanted, pcbRead);
                    int read = Marshal.ReadInt32(pcbRead);
                    // Zero bytes read means the stream ended before count bytes arrived, so the
                    // read stops with EndOfStreamException rather than looping forever.
                    if (read <= 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }

                    result.Write(chunk, 0, read);
                }
            }
            finally
            {
                // The unmanaged cell for the read count is freed even when a read throws.
                Marshal.FreeHGlobal(pcbRead);
            }

            return result.ToArray();
        }

        #endregion private methods
    }
}
