/*
 * Holds the descriptive properties of a map document and provides the low-level readers that
 * subclasses use to fill them from a COM IStream. Every property can be read publicly but set only
 * by derived classes, so the values come from whatever parsing a subclass does with the protected
 * static helpers. Each helper that touches the stream allocates a four-byte unmanaged cell for
 * IStream.Read to report how many bytes it read, checks that count where a fixed size is expected,
 * and frees the cell in a finally block. The helpers consume bytes in order, so callers must
 * invoke them in the sequence the stream's layout dictates.
 */
namespace IxdaVan
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Abstract with a protected constructor, so instances exist only as subclasses that assign the
    /// properties below.
    /// </summary>
    internal abstract class MapDocumentInfo
    {
        /// <summary>
        /// Backing fields for the public properties. Strings, nullable dates and the maps list stay
        /// null until a subclass assigns them, except for the defaults set in the constructor.
        /// </summary>
        private string mxdFilePath;
        private string comments;
        private System.Collections.Generic.IList<string> extraPaths;
        private string title;
        private string author;
        private string hyperlinkBase;
        private string subject;
        private string category;
        private string keywords;
        private bool? isCompressed;
        private string company;
        private string credits;
        private DateTime? createdDate;
        private DateTime? modifiedDate;
        private DateTime? lastPrintedDate;
        private string manager;
        private string revision;
        /// <summary>
        /// A plain bool, so it reads false until a subclass sets it.
        /// </summary>
        private bool relativePaths;
        private DateTime? expiresOn;
        private DateTime? reviewedOn;
        private DateTime? approvedOn;
        /// <summary>
        /// Not initialised by the constructor, so Maps returns null until a subclass assigns a
        /// list.
        /// </summary>
        private System.Collections.Generic.IList<ESRI.ArcGIS.Carto.IMap> maps;

        /// <summary>
        /// Gives Comments and Revision an empty string and ExtraPaths an empty list, so these three
        /// are non-null from the start; IsCompressed starts as false rather than null.
        /// </summary>
        protected MapDocumentInfo()
        {
            this.Comments = string.Empty;
            this.ExtraPaths = new System.Collections.Generic.List<string>();
            this.Revision = string.Empty;
            this.IsCompressed = false;
        }

        public string MxdFilePath
        {
            get
            {
                return this.mxdFilePath;
            }
            protected set
            {
                this.mxdFilePath = value;
            }
        }
        public string Comments
        {
            get
            {
                return this.comments;
            }
            protected set
            {
                this.comments = value;
            }
        }
        /// <summary>
        /// The getter returns the stored list instance itself, so code holding it sees later
        /// additions, while the protected setter swaps in a different list.
        /// </summary>
        public System.Collections.Generic.IList<string> ExtraPaths
        {
            get
            {
                return this.extraPaths;
            }
            protected set
            {
                this.extraPaths = value;
            }
        }
        public string Title
        {
            get
            {
                return this.title;
            }
            protected set
            {
                this.title = value;
            }
        }
        public string Author
        {
            get
            {
                return this.author;
            }
            protected set
            {
                this.author = value;
            }
        }
        public string HyperlinkBase
        {
            get
            {
                return this.hyperlinkBase;
            }
            protected set
            {
                this.hyperlinkBase = value;
            }
        }
        public string Subject
        {
            get
            {
                return this.subject;
            }
            protected set
            {
                this.subject = value;
            }
        }
        public string Category
        {
            get
            {
                return this.category;
            }
            protected set
            {
                this.category = value;
            }
        }
        public string Keywords
        {
            get
            {
                return this.keywords;
            }
            protected set
            {
                this.keywords = value;
            }
        }
        /// <summary>
        /// Nullable, but the constructor sets it to false, so it is null only if a subclass assigns
        /// null.
        /// </summary>
        public bool? IsCompressed
        {
            get
            {
                return this.isCompressed;
            }
            protected set
            {
                this.isCompressed = value;
            }
        }
        public string Company
        {
            get
            {
                return this.company;
            }
            protected set
            {
                this.company = value;
            }
        }
        public string Credits
        {
            get
            {
                return this.credits;
            }
            protected set
            {
                this.credits = value;
            }
        }
        public DateTime? CreatedDate
        {
            get
            {
                return this.createdDate;
            }
            protected set
            {
                this.createdDate = value;
            }
        }
        public DateTime? ModifiedDate
        {
            get
            {
                return this.modifiedDate;
            }
            protected set
            {
                this.modifiedDate = value;
            }
        }
        public DateTime? LastPrintedDate
        {
            get
            {
                return this.lastPrintedDate;
            }
            protected set
            {
                this.lastPrintedDate = value;
            }
        }
        public string Manager
        {
            get
            {
                return this.manager;
            }
            protected set
            {
                this.manager = value;
            }
        }
        public string Revision
        {
            get
            {
                return this.revision;
            }
            protected set
            {
                this.revision = value;
            }
        }
        public bool RelativePaths
        {
            get
            {
                return this.relativePaths;
            }
            protected set
            {
                this.relativePaths = value;
            }
        }
        public DateTime? ExpiresOn
        {
            get
            {
                return this.expiresOn;
            }
            protected set
            {
                this.expiresOn = value;
            }
        }
        public DateTime? ReviewedOn
        {
            get
            {
                return this.reviewedOn;
            }
            protected set
            {
                this.reviewedOn = value;
            }
        }
        public DateTime? ApprovedOn
        {
            get
            {
                return this.approvedOn;
            }
            protected set
            {
                this.approvedOn = value;
            }
        }
        public System.Collections.Generic.IList<ESRI.ArcGIS.Carto.IMap> Maps
        {
            get
            {
                return this.maps;
            }
            protected set
            {
                this.maps = value;
            }
        }

        /// <summary>
        /// Reads one length-prefixed string: a four-byte little-endian byte count followed by that
        /// many bytes of UTF-16 text. Returns an empty string when the prefix is incomplete or no
        /// body bytes are read.
        /// </summary>
        protected static string ReadString(IStream pStrm)
        {
            string result = string.Empty;
            var pcbRead = IntPtr.Zero;

            try
            {
                // Unmanaged cell that IStream.Read fills with the number of bytes it actually
                // read.
                pcbRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));

                // string length
                byte[] buf = new byte[4];
                pStrm.Read(buf, 4, pcbRead);
                // Continues only when all four length bytes arrived.
                if (Marshal.ReadInt32(pcbRead) == 4)
                {
                    uint a0 = Convert.ToUInt32(buf[0]);
                    uint a1 = Convert.ToUInt32(buf[1]);
                    uint a2 = Convert.ToUInt32(buf[2]);
                    // Assembles the count little-endian, e.g. bytes 0A 00 00 00 give 10. A top
                    // byte of 0x80 or more makes the count negative, and the array allocation on
                    // the next line then throws.
                    var c = (int)Convert.ToUInt32(buf[3]) << 24 | (int)a2 << 16 | (int)a1 << 8 | (int)a0;

                    buf = new byte[c];
                    // The cell still holds 4 from the prefix read; zeroing it makes the following
                    // check reflect only the body read.
                    Marshal.WriteInt32(pcbRead, 0);  // reset byte read count
                    pStrm.Read(buf, c, pcbRead);

                    if (Marshal.ReadInt32(pcbRead) > 0)
                    {
                        // When the last byte is zero, the final two bytes are dropped as a UTF-16
                        // terminator; a one-byte buffer is kept whole. Example: 41 00 42 00 00 00
                        // gives c = 4, decoded as "AB".
                        c = (buf[buf.Length - 1] == 0 ? 1 : 0) != 0 ? ((buf.Length < 2) ? buf.Length : buf.Length - 2) : buf.Length;
                        // Encoding.Unicode is UTF-16 little-endian, two bytes per character here.
                        result = System.Text.Encoding.Unicode.GetString(buf, 0, c);
                    }
                }
            }
            finally
            {
                // Runs even when Read throws, so the unmanaged cell is always released.
                Marshal.FreeCoTaskMem(pcbRead);
            }

            return result;
        }

        /// <summary>
        /// Reads eight bytes as a double in machine byte order via BitConverter. A short read
        /// returns 0.0, the same value as a stored zero.
        /// </summary>
        protected static double ReadDouble(IStream pStrm)
        {
            double vvThis = 0.0;

            IntPtr pcbRead = IntPtr.Zero;
            try
            {
                pcbRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
                byte[] buf = new byte[8];
                pStrm.Read(buf, buf.Length, pcbRead);
                if (8 == Marshal.ReadInt32(pcbRead))
                {
                    vvThis = BitConverter.ToDouble(buf, 0);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(pcbRead);
            }

            return vvThis;
        }

        /// <summary>
        /// Reads four bytes as a signed int and reinterprets them as unsigned, e.g. FF FF FF FF
        /// gives -1 and then 4294967295. A short read returns 0.
        /// </summary>
        protected static uint ReadUInt32(IStream pStrm)
        {
            uint vvThis = 0;

            IntPtr pcbRead = IntPtr.Zero;
            try
            {
                pcbRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
                byte[] buf = new byte[4];
                pStrm.Read(buf, buf.Length, pcbRead);
                if (4 == Marshal.ReadInt32(pcbRead))
                {
                    vvThis = (uint)BitConverter.ToInt32(buf, 0);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(pcbRead);
            }

            return vvThis;
        }

        /// <summary>
        /// Reads a four-byte integer and treats any nonzero value as true, e.g. 01 00 00 00 gives
        /// true. A short read gives false.
        /// </summary>
        protected static bool ReadBoolean(IStream pStrm)
        {
            bool vvThis = false;

            IntPtr pcbRead = IntPtr.Zero;
            try
            {
                pcbRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
                byte[] buf = new byte[4];
                pStrm.Read(buf, buf.Length, pcbRead);
                if (4 == Marshal.ReadInt32(pcbRead))
                {
                    vvThis = BitConverter.ToInt32(buf, 0) != 0;
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(pcbRead);
            }

            return vvThis;
        }

        /// <summary>
        /// Advances the stream by reading and discarding one byte per loop pass; a zero or negative
        /// count reads nothing.
        /// </summary>
        protected static void SkipBytes(IStream pStrm, int moveByteCount)
        {
            IntPtr pcbRead = IntPtr.Zero;
            try
            {
                pcbRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
                byte[] buf = new byte[1];
                while (moveByteCount-- > 0)
                {
                    // Clears the count before each single-byte read; the count is not checked
                    // afterwards.
                    Marshal.WriteInt32(pcbRead, 0);
                    pStrm.Read(buf, 1, pcbRead);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(pcbRead);
            }
        }

        /// <summary>
        /// Returns an array of exactly numBytes without checking how many bytes were read, so any
        /// positions the stream did not fill keep their default zero. A count of 0 yields an empty
        /// array.
        /// </summary>
        protected static byte[] ReadBytes(IStream pStrm, uint numBytes)
        {
            byte[] result = null;

            IntPtr pcbRead = IntPtr.Zero;
            try
            {
                pcbRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
                result = new byte[numBytes];
                pStrm.Read(result, result.Length, pcbRead);
            }
            finally
            {
                Marshal.FreeCoTaskMem(pcbRead);
            }

            return result;
        }

        /// <summary>
        /// Consumes one string from the stream and stores it as Comments on the given instance. The
        /// method is static, so the target must be passed explicitly.
        /// </summary>
        protected static void ApplyStoredValue(IStream pStrm, MapDocumentInfo mxdConverter)
        {
            var value = ReadString(pStrm);

            switch (value)
            {
                case "":
                    mxdConverter.Comments = "";
                    break;
                // An empty XHTML DIV wrapper is treated as no comment, the same as an empty
                // string. Any other text, including markup with content, is stored verbatim.
                case @"<DIV xmlns=""http://www.w3.org/1999/xhtml""></DIV>":
                    mxdConverter.Comments = "";
                    break;
                default:
                    mxdConverter.Comments = value;
                    break;
            }
        }

        /// <summary>
        /// Identical to ReadString: consumes one length-prefixed UTF-16 string.
        /// </summary>
        protected static string ReadText(IStream pStrm)
        {
            return ReadString(pStrm);
        }

        /// <summary>
        /// Passes MxdFilePath to MxdDocumentSettings.ReadEmbeddedTitle and returns its result
        /// unchanged. MxdFilePath is null unless a subclass has set it.
        /// </summary>
        protected string ToRelativeMxdPath()
        {
            return MxdDocumentSettings.ReadEmbeddedTitle(MxdFilePath);
        }
    }
}
