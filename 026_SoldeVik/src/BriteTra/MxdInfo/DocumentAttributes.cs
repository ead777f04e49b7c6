/*
 * Gathers descriptive attributes of an ArcMap document and turns them into lists of name/value
 * rows for display. It gets them either by decoding named streams inside the .mxd compound file or
 * by querying a document open in ArcMap through its application interfaces. Both readers derive
 * from one private base class, which holds every value and the low-level stream decoders. The
 * public class picks a reader in its constructor and keeps it in m_Attrs. For a file-based reader,
 * call ReadMaps before Initialize so that Initialize can see the maps and the relative-paths flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.DatasetAssociations;
using BriteTra.Resources;
using IMxDocument = ESRI.ArcGIS.ArcMapUI.IMxDocument;
using IMap = ESRI.ArcGIS.Carto.IMap;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using ESRI.ArcGIS.Catalog;

namespace BriteTra.MxdInfo
{
    /// <summary>
    /// Wraps one document reader and exposes its values as three property lists, a map list and a
    /// rasterizing layer. These are all filled by Initialize.
    /// </summary>
    public sealed class DocumentAttributes
    {
        #region Documentation

        /// <summary>
        /// Holds the attribute values shared by both readers and the helpers that decode primitive
        /// values from a COM IStream. Every helper returns a neutral value (empty string, 0 or
        /// false) when the stream yields fewer bytes than it asked for.
        /// </summary>
        private abstract class DocumentDataBase
        {
            #region Constructor

            protected DocumentDataBase()
            {
                // These defaults remain whenever a reader cannot find the matching data.
                // Initialize relies on SavePreview starting at false rather than null, because it
                // reads SavePreview.Value.
                Version = string.Empty;
                StyleGallery = string.Empty;
                SavePreview = false;
                Templates = new List<string>();
            }

            #endregion

            #region Read Methods

            #region Stream

            /// <summary>
            /// Reads a length-prefixed UTF-16 string: a 4-byte little-endian byte count, then that
            /// many bytes. An empty string comes back when the prefix is short, negative or larger
            /// than the rest of the stream, or when the body read returns nothing. The stream has
            /// still advanced past whatever was read.
            /// </summary>
            protected static string ReadString(IStream stream)
            {
                string result = string.Empty;
                IntPtr bytesRead = IntPtr.Zero;
                byte[] lengthBytes;
                uint lengthByte0, lengthByte1, lengthByte2;
                Int32 length;

                try
                {
                    // IStream.Read reports its byte count through a pointer, so unmanaged memory
                    // for one Int32 is allocated here and freed in the finally block.
                    bytesRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));

                    stream.Read(lengthBytes = new byte[4], 4, bytesRead);
                    if (Marshal.ReadInt32(bytesRead) != 4)
                        return result;

                    lengthByte0 = Convert.ToUInt32(lengthBytes[0]);
                    lengthByte1 = Convert.ToUInt32(lengthBytes[1]);
                    lengthByte2 = Convert.ToUInt32(lengthBytes[2]);
                    // The prefix is assembled least significant byte first. For example, bytes 0C
                    // 00 00 00 give 12. A top byte of 0x80 or more turns the value negative after
                    // the int cast, and the check below rejects it.
                    length = (int)(Convert.ToUInt32(lengthBytes[3]) << 24 | lengthByte2 << 16 | lengthByte1 << 8 |
                        lengthByte0);

                    // Checking against the remaining stream size stops a damaged prefix from
                    // causing a huge allocation.
                    if (length < 0 || length > GetRemainingLength(stream))
                        return result;

                    lengthBytes = new byte[length];
                    // The count is reset so that the check below sees zero, not the 4 left from
                    // the prefix read, if the stream leaves the count untouched.
                    Marshal.WriteInt32(bytesRead, 0);
                    stream.Read(lengthBytes, length, bytesRead);

                    if (Marshal.ReadInt32(bytesRead) <= 0)
                        return result;

                    // If the buffer ends in a zero byte and holds at least two bytes, the last two
                    // bytes are dropped as the UTF-16 terminator. For example, 12 bytes holding
                    // "V9.00" plus a null decode from the first 10 bytes to "V9.00".
                    length = lengthBytes.Length < 2 || lengthBytes[lengthBytes.Length - 1] != 0 ?
                        lengthBytes.Length : lengthBytes.Length - 2;
                    result = Encoding.Unicode.GetString(lengthBytes, 0, length);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(bytesRead);
                }

                return result;
            }

            /// <summary>
            /// Computes the unread byte count as the stream size minus the current position. For
            /// example, a size of 100 with the position at 4 gives 96.
            /// </summary>
            private static long GetRemainingLength(IStream stream)
            {
                STATSTG stat;
                // Flag 1 is STATFLAG_NONAME, so Stat fills in the size without allocating the
                // element name.
                stream.Stat(out stat, 1);

                IntPtr position = Marshal.AllocCoTaskMem(sizeof(long));
                try
                {
                    Marshal.WriteInt64(position, 0);
                    // Seeking by 0 from origin 1 (STREAM_SEEK_CUR) leaves the position unchanged
                    // and writes the current offset into the buffer.
                    stream.Seek(0, 1, position);
                    return stat.cbSize - Marshal.ReadInt64(position);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(position);
                }
            }

            /// <summary>
            /// Decodes 8 bytes with BitConverter, which uses machine byte order. A short read
            /// returns 0, and ReadMetadata treats 0 as an absent date.
            /// </summary>
            protected static double ReadDouble(IStream stream)
            {
                byte[] valueBytes;
                IntPtr bytesRead = IntPtr.Zero;
                double result;

                try
                {
                    bytesRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));

                    stream.Read(valueBytes = new byte[8], valueBytes.Length, bytesRead);
                    result = Marshal.ReadInt32(bytesRead) == 8 ? BitConverter.ToDouble(valueBytes, 0) : 0;
                }
                finally
                {
                    Marshal.FreeCoTaskMem(bytesRead);
                }

                return result;
            }

            /// <summary>
            /// A short read returns 0, which callers cannot tell apart from a stored zero. In
            /// ReadTemplates this means the end of the stream also ends the list.
            /// </summary>
            protected static uint ReadUInt32(IStream stream)
            {
                byte[] valueBytes;
                IntPtr bytesRead = IntPtr.Zero;
                uint result;

                try
                {
                    bytesRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));

                    stream.Read(valueBytes = new byte[4], valueBytes.Length, bytesRead);
                    result = Marshal.ReadInt32(bytesRead) == 4 ? (uint)BitConverter.ToInt32(valueBytes, 0) : 0;
                }
                finally
                {
                    Marshal.FreeCoTaskMem(bytesRead);
                }

                return result;
            }

            /// <summary>
            /// Reads a 4-byte integer, where any nonzero value means true and a short read gives
            /// false.
            /// </summary>
            protected static bool ReadBoolean(IStream stream)
            {
                byte[] valueBytes;
                IntPtr bytesRead = IntPtr.Zero;
                bool result;

                try
                {
                    bytesRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));

                    stream.Read(valueBytes = new byte[4], valueBytes.Length, bytesRead);
                    result = Marshal.ReadInt32(bytesRead) == 4 ? BitConverter.ToInt32(valueBytes, 0) != 0 : false;
                }
                finally
                {
                    Marshal.FreeCoTaskMem(bytesRead);
                }

                return result;
            }

            /// <summary>
            /// Advances the stream by reading one byte at a time, `length` times, and ignores how
            /// many bytes each read actually returned. A length of zero or less does nothing.
            /// </summary>
            protected static void SkipBytes(IStream stream, Int32 length)
            {
                IntPtr bytesRead = IntPtr.Zero;

                try
                {
                    bytesRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));

                    byte[] paddingBytes = new byte[1];
                    while (length-- > 0)
                    {
                        Marshal.WriteInt32(bytesRead, 0);
                        stream.Read(paddingBytes, 1, bytesRead);
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(bytesRead);
                }
            }

            #endregion

            #region Document Stream

            /// <summary>
            /// Turns the two known version tags into short labels and passes any other text through
            /// unchanged. A failed string read leaves Version as the empty string.
            /// </summary>
            protected static void ReadVersion(IStream stream, DocumentDataBase attrs)
            {
                string version = ReadString(stream);

                if (version == "V9.00")
                    attrs.Version = "9";
                else if (version == "V9.20")
                    attrs.Version = "9.2";
                else
                    attrs.Version = version;
            }

            #endregion

            #endregion

            #region Properties

            public string FilePath { get; protected set; }
            public string Version { get; protected set; }
            public IList<string> Templates { get; protected set; }
            public string Title { get; protected set; }
            public string Author { get; protected set; }
            public string Comments { get; protected set; }
            public string Subject { get; protected set; }
            public string Category { get; protected set; }
            public string Keywords { get; protected set; }
            public Nullable<bool> SavePreview { get; protected set; }
            public string HyperlinkBase { get; protected set; }
            public string Credits { get; protected set; }
            public Nullable<DateTime> DateCreated { get; protected set; }
            public Nullable<DateTime> DateSaved { get; protected set; }
            public Nullable<DateTime> DatePrinted { get; protected set; }
            public string DefaultGeodatabase { get; protected set; }
            public string StyleGallery { get; protected set; }
            public bool RelativePaths { get; protected set; }
            public Nullable<DateTime> DateModified { get; protected set; }
            public Nullable<DateTime> DateAccessed { get; protected set; }
            public Nullable<DateTime> DateExported { get; protected set; }
            /// <summary>
            /// Stays null until a reader fills it. Initialize then produces an empty Maps list.
            /// </summary>
            public IList<IMap> Maps2 { get; protected set; }

            #endregion
        }

        #endregion

        #region Document Readers

        #region Structured Storage

        /// <summary>
        /// Represents an ArcMap document. Reads data directly from the MXD&#39;s structured storage, if possible.
        /// </summary>
        private sealed class MxdFileAttributes : DocumentDataBase
        {
            #region Constants

            /// <summary>
            /// The stream name. Contains the version of ArcGIS used in
            /// authoring the document. The value for this stream is typically 
            /// 'V9.00'.
            /// </summary>
            private const string VersionStreamName = "Version";

            /// <summary>
            /// The stream name. Contains the names of the templates and new 
            /// element templates used in authoring the document.
            /// </summary>
            private const string TemplatesStreamName = "Templates";

            /// <summary>
            /// The stream name. Contains the metadata of the document.
            /// </summary>
            private const string MetadataStreamName = "Metadata";

            /// <summary>
            /// The stream name. Contains information used to connect to the 
            /// Catalog tree's default database.
            /// </summary>
            private const string DocumentDatabaseStreamName = "DocumentDatabase";

            /// <summary>
            /// The stream name. Contains the list of style files added to the 
            /// style gallery in the Catalog tree.
            /// </summary>
            private const string StyleGalleryStreamName = "StyleGallery";

            #endregion

            #region Constructor

            /// <summary>
            /// Instances are created only through FromFile, so FilePath and FormatVersion are
            /// always set before any stream is decoded.
            /// </summary>
            private MxdFileAttributes()
            {
            }

            /// <summary>
            /// Creates an instance of the <see cref="BriteTra.MxdInfo.DocumentAttributes.MxdFileAttributes"/> class.
            /// </summary>
            /// <param name="mxdFileName">The path of the *.mxd</param>
            /// <returns>An initialized instance of the <see cref="BriteTra.MxdInfo.DocumentAttributes.MxdFileAttributes"/> class.</returns>
            public static MxdFileAttributes FromFile(string mxdFileName)
            {
                // FilePath is assigned first because LoadMaps and ReadNtfsDates both work from it
                // after the storage has been released.
                MxdFileAttributes result = new MxdFileAttributes();
                result.FilePath = mxdFileName;

                #region Read Streams

                ComStorage rootStorage = null;
                try
                {
                    Guid clsid;
                    rootStorage = StorageHelper.OpenStorageFile(mxdFileName, out clsid);

                    // FormatVersion decides the Metadata layout that ReadMetadata expects. A root
                    // class id equal to MxDocumentClass means 9, and any other class id means 10.
                    result.FormatVersion = 10;
                    if (clsid.Equals(typeof(MxDocumentClass).GUID))
                        result.FormatVersion = 9;

                    // The element names are read into a list once, so ReadStream can skip absent
                    // streams without trying to open them. Building the list also runs the
                    // enumerator to its end and releases it before any stream is opened.
                    List<string> streamNames = new List<string>(GetStreamNames(rootStorage));

                    #region StreamVersion

                    // The literal matches VersionStreamName. Each stream is decoded on its own, so
                    // an absent stream only leaves its fields at their defaults.
                    ReadStream(rootStorage, streamNames, "Version",
                        delegate(IStream stream) { ReadVersion(stream, result); });

                    #endregion

                    #region StreamTemplates

                    ReadStream(rootStorage, streamNames, TemplatesStreamName,
                        delegate(IStream stream) { ReadTemplates(stream, result); });

                    #endregion

                    #region StreamMetadata

                    ReadStream(rootStorage, streamNames, MetadataStreamName,
                        delegate(IStream stream) { ReadMetadata(stream, result); });

                    #endregion

                    #region StreamDocumentDatabase

                    ReadStream(rootStorage, streamNames, DocumentDatabaseStreamName,
                        delegate(IStream stream) { ReadDocumentDatabase(stream, result); });

                    #endregion

                    #region StreamStyleGallery

                    ReadStream(rootStorage, streamNames, StyleGalleryStreamName,
                        delegate(IStream stream) { ReadStyleGallery(stream, result); });

                    #endregion
                }
                finally
                {
                    // The storage is released even when a reader throws. Any exception still
                    // reaches the caller and, through it, the DocumentAttributes constructor.
                    if (rootStorage != null)
                        Marshal.FinalReleaseComObject(rootStorage);
                }

                #endregion

                // File system dates are read after the storage is closed, and they fill
                // DateCreated, DateAccessed and DateModified, which the streams do not supply.
                ReadNtfsDates(result);
                return result;
            }

            #endregion

            #region Properties

            /// <summary>
            /// The document format: 9 if the storage class is the ArcMap document class, otherwise 10.
            /// </summary>
            public int FormatVersion { get; private set; }

            #endregion

            #region Maps

            /// <summary>
            /// Opens FilePath as a map document to collect its maps and the relative-paths flag. If
            /// the file is not recognised as a map document, or opening fails (which is logged),
            /// Maps2 and RelativePaths keep their previous values.
            /// </summary>
            internal void LoadMaps()
            {
                IMapDocument mapDocument = new MapDocumentClass();
                if (!mapDocument.get_IsMapDocument(FilePath))
                    return;

                try
                {
                    mapDocument.Open(FilePath, "");
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to open the map document: {0}", FilePath);
                    return;
                }

                try
                {
                    // The page layout and each map are activated against the desktop window handle
                    // before the maps are stored.
                    IntPtr desktopWindow = SoldeVik.Utils.NativeMethods.GetDesktopWindow();
                    ((IActiveView)mapDocument.PageLayout).Activate((int)desktopWindow);

                    var mapList = new List<IMap>();
                    int mapCount = mapDocument.MapCount;
                    for (int i = 0; i < mapCount; i++)
                    {
                        IMap map = mapDocument.get_Map(i);
                        ((IActiveView)map).Activate((int)desktopWindow);
                        mapList.Add(map);
                    }

                    Maps2 = new ReadOnlyCollection<IMap>(mapList);
                    RelativePaths = mapDocument.UsesRelativePaths;
                }
                finally
                {
                    // The document is closed even when collecting the maps throws.
                    mapDocument.Close();
                }
            }

            #endregion

            #region Private methods

            #region I/O

            /// <summary>
            /// Runs the action only when the named element was listed and opened, and releases the
            /// stream afterward even if the action throws.
            /// </summary>
            private static void ReadStream(ComStorage rootStorage, IList<string> streamNames, string name, Action<IStream> action)
            {
                if (!streamNames.Contains(name))
                    return;

                IStream stream = OpenStream(rootStorage, name);
                if (stream == null)
                    return;

                try { action(stream); }
                finally { Marshal.ReleaseComObject(stream); }
            }

            /// <summary>
            /// Yields the names of the root storage's elements, one at a time, through
            /// IEnumSTATSTG. Next returns 0 when it fetches an element and 1 (S_FALSE) at the end.
            /// </summary>
            private static IEnumerable<string> GetStreamNames(ComStorage rootStorage)
            {
                IStatStgEnumerator enumStorage = null;
                STATSTG[] buffer;
                STATSTG statstg;
                uint fetched;
                int hResult;

                // Stat seeds the one-element buffer passed to Next.
                rootStorage.Stat(out statstg, 0);
                try
                {
                    enumStorage = rootStorage.EnumElements(0, IntPtr.Zero, 0);
                    hResult = enumStorage.Reset();

                    buffer = new STATSTG[] { statstg };
                    hResult = enumStorage.Next(1, buffer, out fetched);
                    // Any result other than S_OK on the first fetch yields no names at all.
                    if (hResult != 0)
                        yield break;

                    statstg = buffer[0];

                    // S_FALSE (1) marks the end of the enumeration
                    while (hResult != 1)
                    {
                        yield return statstg.pwcsName;

                        hResult = enumStorage.Next(1, buffer, out fetched);
                        // The buffer is copied only after a successful fetch, so the loop never
                        // yields a stale entry at the end.
                        if (hResult != 1)
                            statstg = buffer[0];
                    }
                }
                finally
                {
                    if (enumStorage != null)
                        Marshal.ReleaseComObject(enumStorage);
                }
            }

            /// <summary>
            /// This method is public so that MxDocumentAttributes can reuse it to open the Version
            /// stream of a saved file.
            /// </summary>
            public static IStream OpenStream(ComStorage rootStorage, string name)
            {
                // STGM_READ | STGM_SHARE_EXCLUSIVE
                return rootStorage.OpenStream(name, IntPtr.Zero, 0x10, 0);
            }

            #endregion

            #region Components

            /// <summary>
            /// Reads the list of templates and new element templates.
            /// </summary>
            private static void ReadTemplates(IStream stream, MxdFileAttributes attrs)
            {
                // Each entry is a UInt32 marker followed by a string. A marker of 0 ends the list
                // before any string is read, a marker of 1 ends it after reading its string, and
                // any other marker continues. For example, markers 2, "A", 1, "B" give ["A", "B"].
                List<string> templates = new List<string>();

                UInt32 marker;
                while ((marker = ReadUInt32(stream)) != 0)
                {
                    templates.Add(ReadString(stream));
                    if (marker == 1)
                        break;
                }

                attrs.Templates = new ReadOnlyCollection<string>(templates);
            }

            /// <summary>
            /// Reads the metadata of the document.
            /// </summary>
            private static void ReadMetadata(IStream stream, MxdFileAttributes attrs)
            {
                // Fields are read in a fixed order. Format 10 starts with 2 extra bytes, which are
                // skipped, and adds two unused strings and three dates after Credits. Format 9
                // stops after Credits, so its dates stay null.
                double valueDate;

                if (attrs.FormatVersion > 9)
                    SkipBytes(stream, 2);

                attrs.Title = ReadString(stream);
                attrs.Author = ReadString(stream);
                attrs.Comments = ReadString(stream);
                attrs.Subject = ReadString(stream);
                attrs.Category = ReadString(stream);
                attrs.Keywords = ReadString(stream);
                attrs.SavePreview = ReadBoolean(stream);
                attrs.HyperlinkBase = ReadString(stream);
                attrs.Credits = ReadString(stream);

                if (attrs.FormatVersion <= 9)
                    return;

                // These two strings are read only to move past them, and their values are
                // discarded.
                ReadString(stream);
                ReadString(stream);

                // Each date is stored as an OLE Automation double, and 0 (also what a short read
                // gives) leaves the date null.
                valueDate = ReadDouble(stream);
                if (valueDate != 0)
                    attrs.DateSaved = DateTime.FromOADate(valueDate);

                valueDate = ReadDouble(stream);
                if (valueDate != 0)
                    attrs.DatePrinted = DateTime.FromOADate(valueDate);

                valueDate = ReadDouble(stream);
                if (valueDate != 0)
                    attrs.DateExported = DateTime.FromOADate(valueDate);
            }

            /// <summary>
            /// Provides the file pathname of the output GDB workspace used as the document's
            /// default geodatabase in Catalog.
            /// </summary>
            private static void ReadDocumentDatabase(IStream stream, MxdFileAttributes attrs)
            {
                // The path string follows 22 leading bytes that are skipped unread.
                SkipBytes(stream, 22);
                attrs.DefaultGeodatabase = ReadString(stream);
            }

            /// <summary>
            /// Reads the list of custom style files.
            /// </summary>
            private static void ReadStyleGallery(IStream stream, MxdFileAttributes attrs)
            {
                // Expects a StyleGallery class id, 6 skipped bytes and a count, then that many
                // strings. These are joined with newlines and no trailing separator, so a count of
                // 2 gives "A", a newline, then "B".
                string styles = string.Empty;

                try
                {
                    Guid clsid;
                    // If the class id cannot be read or is not the StyleGallery class, the method
                    // returns, and the finally block stores an empty string.
                    if (OleStorageNative.ReadClassStm(stream, out clsid) != 0 || !typeof(StyleGalleryClass).GUID.Equals(clsid))
                        return;

                    SkipBytes(stream, 6);
                    uint numStyles = ReadUInt32(stream);
                    while (numStyles-- > 0)
                    {
                        styles += ReadString(stream);
                        if (numStyles != 0)
                            styles += Environment.NewLine;
                    }
                }
                catch
                {
                }
                finally
                {
                    // Because this assignment is in the finally block, a partial list survives an
                    // exception swallowed above, and an early return still stores the value.
                    attrs.StyleGallery = styles;
                }
            }

            #endregion

            /// <summary>
            /// Each date is guarded separately, so one failing lookup leaves only that date null.
            /// </summary>
            private static void ReadNtfsDates(MxdFileAttributes attrs)
            {
                try { attrs.DateAccessed = System.IO.File.GetLastAccessTime(attrs.FilePath); }
                catch { }

                try { attrs.DateCreated = System.IO.File.GetCreationTime(attrs.FilePath); }
                catch { }

                try { attrs.DateModified = System.IO.File.GetLastWriteTime(attrs.FilePath); }
                catch { }
            }

            #endregion
        }

        #endregion

        #region Application

        /// <summary>
        /// Represents an ArcMap document. Gets available data from ArcMap's application interface, if possible.
        /// </summary>
        private sealed class MxDocumentAttributes : DocumentDataBase
        {
            #region Constructor

            private MxDocumentAttributes()
            {
            }

            /// <summary>
            /// Builds the attributes from a document open in ArcMap. Metadata comes from
            /// DocumentInfo, templates and the default geodatabase come from the application, and
            /// only the version is read from the saved file on disk.
            /// </summary>
            public static MxDocumentAttributes FromMxDocument(IMxDocument mxDoc)
            {
                MxDocumentAttributes result = new MxDocumentAttributes();
                IApplication app = ((IDocument)mxDoc).Parent;

                #region Get basic dates

                result.FilePath = ArcGisExtensions.GetApplicationDocumentPath(app);

                BriteTra.DatasetAssociations.DocumentInfo documentInfo = BriteTra.DatasetAssociations.DocumentInfo.FromEsriDocumentInfo(result.FilePath, (IDocumentInfo)mxDoc);
                result.Title = documentInfo.DocumentTitle;
                result.Author = documentInfo.Author;
                result.Comments = documentInfo.Comments;
                result.Subject = documentInfo.Subject;
                result.Category = documentInfo.Category;
                result.Keywords = documentInfo.Keywords;
                result.SavePreview = documentInfo.SavePreview;
                result.HyperlinkBase = documentInfo.HyperlinkBase;
                result.RelativePaths = documentInfo.RelativePaths;
                result.Credits = documentInfo.Credits;

                result.DateCreated = documentInfo.DateCreated;
                // The printed, saved and exported dates go through DocumentInfo.ConvertToDateTime,
                // while the created, modified and accessed dates are copied as they are.
                result.DatePrinted = DocumentInfo.ConvertToDateTime(documentInfo.DatePrinted);
                result.DateSaved = DocumentInfo.ConvertToDateTime(documentInfo.DateSaved);
                result.DateExported = DocumentInfo.ConvertToDateTime(documentInfo.DateExported);
                result.DateModified = documentInfo.DateModified;
                result.DateAccessed = documentInfo.DateAccessed;

                #endregion

                #region Get other information

                var templates = new List<string>();
                try
                {
                    var templ = app.Templates;
                    // The bound is Count - 1, so the last entry of app.Templates is not copied. An
                    // exception keeps whatever was gathered before it.
                    for (int i = 0, templatesCnt = templ.Count - 1; i < templatesCnt; i++)
                        templates.Add(templ[i]);
                }
                catch
                {
                }

                result.Templates = new ReadOnlyCollection<string>(templates);

                // If the gallery does not implement IStyleGalleryStorage, StyleGallery keeps the
                // empty string from the base constructor.
                var storage = mxDoc.StyleGallery as IStyleGalleryStorage;
                if (storage != null)
                {
                    string[] styles = new string[storage.FileCount];
                    for (int i = 0; i < styles.Length; i++)
                    {
                        styles[i] = storage.get_File(i);
                    }
                    result.StyleGallery = string.Join(Environment.NewLine, styles);
                }

                ComStorage rootStorage = null;
                IStream stream = null;
                try
                {
                    Guid clsid;
                    // The version reflects the file at FilePath as last saved, not the document in
                    // memory. Any failure here is swallowed and leaves Version empty.
                    rootStorage = StorageHelper.OpenStorageFile(result.FilePath, out clsid);
                    stream = MxdFileAttributes.OpenStream(rootStorage, "Version");

                    ReadVersion(stream, result);
                }
                catch{}
                finally
                {
                    if (stream != null)
                        Marshal.ReleaseComObject(stream);
                    if (rootStorage != null)
                        Marshal.FinalReleaseComObject(rootStorage);
                }

                IGxCatalogDefaultDatabase gxCatalogDb = app as IGxCatalogDefaultDatabase;
                // Unlike the file reader, this value comes from the application's catalog default
                // database rather than from a stream.
                result.DefaultGeodatabase = gxCatalogDb.DefaultDatabaseName.PathName;

                // The document's maps are copied into a read-only list, so ReadMaps is not needed
                // for this reader.
                var maps = mxDoc.Maps;
                var mapCount = maps.Count;
                var mapList = new List<IMap>(maps.Count);
                for (int i = 0; i < mapCount; i++)
                {
                    var map = maps[i];
                    mapList.Add(map);
                }
                result.Maps2 = new ReadOnlyCollection<IMap>(mapList);

                #endregion

                return result;
            }

            #endregion
        }

        #endregion

        #endregion

        #region Static Data

        /// <summary>
        /// Choices for Bool rows, mapping each display label to a boxed true or false, shared by
        /// SavePreview and RelativePaths.
        /// </summary>
        internal static readonly ObservableCollection<KeyValuePair<string, object>> YesNoChoices =
            new ObservableCollection<KeyValuePair<string, object>>(
                new KeyValuePair<string, object>[]
                    {
                        new KeyValuePair<string, object>(Resource.Yes, true),
                        new KeyValuePair<string, object>(Resource.No, false)
                    }
                );

        /// <summary>
        /// One entry per esriUnits value except esriUnitsLast, each labelled by
        /// UnitConverter.GetName and carrying the enum value.
        /// </summary>
        internal static readonly ObservableCollection<KeyValuePair<string, object>> UnitChoices =
            new ObservableCollection<KeyValuePair<string, object>>(
                Enum.GetValues(typeof(esriUnits)).Cast<esriUnits>()
                    .Where(u => u != esriUnits.esriUnitsLast)
                    .Select(
                        u => new KeyValuePair<string, object>(SoldeVik.Utils.AL.UnitConverter.GetName(u), u)
                    )
                );

        #endregion

        #region Fields

        /// <summary>
        /// Set once by a constructor. Its runtime type decides whether ReadMaps does anything.
        /// </summary>
        private DocumentDataBase m_Attrs;

        /// <summary>
        /// These three lists start empty and are filled only by Initialize. Each call appends a
        /// full new set of rows.
        /// </summary>
        private readonly List<DocumentProperty> m_CommonAttributes = new List<DocumentProperty>();
        private readonly List<DocumentProperty> m_DateAttributes = new List<DocumentProperty>();
        private readonly List<DocumentProperty> m_InitAttributes = new List<DocumentProperty>();
        /// <summary>
        /// Receives every map that Initialize walks.
        /// </summary>
        private readonly RasterizingT m_RasterizingsLayer = new RasterizingT();

        #endregion

        #region Constructors

        /// <summary>
        /// Reads from the live document straight away, so the values reflect the document at the
        /// time of construction.
        /// </summary>
        public DocumentAttributes(IMxDocument mxDoc)
        {
            m_Attrs = MxDocumentAttributes.FromMxDocument(mxDoc);
        }
        /// <summary>
        /// Reads the file's streams and file system dates straight away. Errors from opening the
        /// storage propagate out of this constructor.
        /// </summary>
        public DocumentAttributes(string mxdFileName)
        {
            m_Attrs = MxdFileAttributes.FromFile(mxdFileName);
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            #region Source File

            // MxdFilePath stays null until this line runs, which also affects ProjectGuid.
            string mxdFilePath = m_Attrs.FilePath;
            MxdFilePath = mxdFilePath;

            #endregion

            #region Build MxdAttributes

            // InitAttributes holds read-only rows: version, style gallery text, and one row per
            // template in the reader's order.
            InitAttributes.Add(new DocumentProperty { PropertyName = Resource.MxdInfoAttrVersion, PropertyValue = m_Attrs.Version });
            InitAttributes.Add(new DocumentProperty { PropertyName = Resource.MxdInfoAttrStyle, PropertyValue = m_Attrs.StyleGallery });
            foreach (string template in m_Attrs.Templates)
                InitAttributes.Add(new DocumentProperty { PropertyName = Resource.MxdInfoAttrTemplate, PropertyValue = template });

            #endregion

            #region Build Attrs

            // Every CommonAttributes row is marked editable except the default geodatabase row,
            // which omits IsEditable.
            const bool isEditable = true;

            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrAuthor,
                PropertyValue = m_Attrs.Author,
                IsEditable = isEditable
            });
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrCategory,
                PropertyValue = m_Attrs.Category,
                IsEditable = isEditable
            });
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrCredits,
                PropertyValue = m_Attrs.Credits,
                IsEditable = isEditable
            });
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrComment,
                PropertyValue = m_Attrs.Comments,
                IsEditable = isEditable
            });
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrTitle,
                PropertyValue = m_Attrs.Title,
                IsEditable = isEditable
            });
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrHyperlink,
                PropertyValue = m_Attrs.HyperlinkBase,
                IsEditable = isEditable
            });
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrKeywords,
                PropertyValue = m_Attrs.Keywords,
                IsEditable = isEditable
            });
            // Reads .Value directly, which depends on SavePreview being non-null. The base
            // constructor starts it at false.
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrSavePreview,
                PropertyValue = m_Attrs.SavePreview.Value,
                IsEditable = isEditable,
                PropertyType = MxdInfoPropertyType.Bool,
                DomainValues = YesNoChoices
            });
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrSubject,
                PropertyValue = m_Attrs.Subject,
                IsEditable = isEditable
            });
            // This row is shown but not flagged editable.
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoDefaultGeodatabase,
                PropertyValue = m_Attrs.DefaultGeodatabase
            });
            // For the file reader this shows false until ReadMaps has loaded the flag.
            CommonAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrRelPath,
                PropertyValue = m_Attrs.RelativePaths,
                IsEditable = isEditable,
                PropertyType = MxdInfoPropertyType.Bool,
                DomainValues = YesNoChoices
            });

            #endregion

            #region Build DateAttrs

            // A missing date becomes an empty string, and a present date is formatted with the
            // current culture's DateTime.ToString.
            DateAttributes.Add(
                new DocumentProperty
                {
                    PropertyName = Resource.MxdInfoAttrDateCreated,
                    PropertyValue = m_Attrs.DateCreated.HasValue ? m_Attrs.DateCreated.Value.ToString() : string.Empty
                });
            DateAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrDateModified,
                PropertyValue = m_Attrs.DateModified.HasValue ? m_Attrs.DateModified.Value.ToString() : string.Empty
            });
            DateAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrDateAccessed,
                PropertyValue = m_Attrs.DateAccessed.HasValue ? m_Attrs.DateAccessed.Value.ToString() : string.Empty
            });
            // Nullable.ToString gives the same text as the underlying date when it has a value, so
            // these rows match the ones above.
            DateAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrDateSaved,
                PropertyValue = m_Attrs.DateSaved.HasValue ? m_Attrs.DateSaved.ToString() : string.Empty
            });
            DateAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrDatePrinted,
                PropertyValue = m_Attrs.DatePrinted.HasValue ? m_Attrs.DatePrinted.ToString() : string.Empty
            });
            DateAttributes.Add(new DocumentProperty
            {
                PropertyName = Resource.MxdInfoAttrDateExported,
                PropertyValue = m_Attrs.DateExported.HasValue ? m_Attrs.DateExported.ToString() : string.Empty
            });

            #endregion

            #region Read Maps

            // A new list replaces any earlier one. Maps2 is null for the file reader until
            // ReadMaps succeeds, and then this list stays empty.
            Maps = new List<MapT>();
            // Each map is wrapped for Maps and also added to RasterizingsLayer, so both see the
            // same maps in the same order.
            if (m_Attrs.Maps2 != null)
            {
                foreach (IMap map in m_Attrs.Maps2)
                {
                    Maps.Add(new MapT(map));
                    RasterizingsLayer.AddMap(map);
                }
            }

            #endregion
        }

        #endregion

        #region Maps Loading

        /// <summary>
        /// Loads the maps and the relative-paths flag for a file-based document. Call it before
        /// Initialize so that they appear there.
        /// </summary>
        public void ReadMaps()
        {
            // The application-backed reader already filled Maps2 while it was built, so nothing
            // happens for it.
            if (m_Attrs is MxdFileAttributes)
                ((MxdFileAttributes)m_Attrs).LoadMaps();
        }

        #endregion

        #region Source

        /// <summary>
        /// Set by Initialize from the reader's FilePath.
        /// </summary>
        public string MxdFilePath { get; private set; }

        #endregion

        #region Maps and Layers

        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        public List<MapT> Maps { get; private set; }

        public RasterizingT RasterizingsLayer
        {
            get { return m_RasterizingsLayer; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Computed again on every read from MxdFilePath through StorageHelper, so it depends on
        /// Initialize having run.
        /// </summary>
        public Guid ProjectGuid
        {
            get { return StorageHelper.GetDocumentClassId(MxdFilePath); }
        }

        /// <summary>
        /// These getters return the live lists, so callers see rows added by later Initialize calls
        /// and can change them.
        /// </summary>
        public List<DocumentProperty> CommonAttributes
        {
            get { return m_CommonAttributes; }
        }

        public List<DocumentProperty> DateAttributes
        {
            get { return m_DateAttributes; }
        }

        public List<DocumentProperty> InitAttributes
        {
            get { return m_InitAttributes; }
        }

        #endregion
    }
}
