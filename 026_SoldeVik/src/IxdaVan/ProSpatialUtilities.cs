/*
 * Opens COM structured storage files such as map documents, and turns ArcGIS layers into byte
 * arrays and back. OpenStorage checks that the file is a storage file, opens it with share flags
 * chosen by the access mode, reads its class id and returns the storage handle, which OpenStream
 * uses to reach a named stream. Nothing here releases a handle once it is returned. SerializeLayer
 * and DeserializeLayer agree on a four-byte prefix ahead of the persisted layer, so bytes from one
 * must be read by the other. The native class declares the ole32 entry points, and the last class
 * maps table-name validation results to resource messages.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

using IStream = ESRI.ArcGIS.esriSystem.IStream;
using BriteTra.ExtractMap;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
    internal static class DocumentStorage
    {
        #region Private and Public Fields

        public const string VersionStreamName = "Version";
        public const string TemplatesStreamName = "Templates";
        public const string MetadataStreamName = "Metadata";
        public const string DocumentDatabaseStreamName = "DocumentDatabase";
        public const string StyleGalleryStreamName = "StyleGallery";

        /// <summary>
        /// These are compared against the StgOpenStorageEx result so that a share or lock violation
        /// reaches the caller as an exception instead of ending in a null return.
        /// </summary>
        private const int ShareViolationError = unchecked((int)0x80030020);
        private const int LockViolationError = unchecked((int)0x80030021);

        private static Guid IID_IPropertyBag = new Guid("{55272A00-42CB-11CE-8135-00AA004BB851}");
        private static Guid IID_IPropertyBag2 = new Guid("{22F55882-280B-11D0-A8A9-00A0C90C2004}");

        #endregion Private and Public Fields

        #region Public Methods

        /** Open an IStorage object for the given file,
          * using the given mode. Allows reopening COM structured
          * storage files that are also used by ESRI (e.g., .mxd)
          */

        public static ComFileHandle OpenStorage(string file, FileAccessMode fileMode, out Guid storageGuid)
        {
            int status = -1;
            storageGuid = Guid.Empty;
            string fullPath = Path.GetFullPath(file);

            // StgIsStorageFile returns zero only when the file holds a storage object, so any
            // other result gives null without opening anything.
            if (NativeStorageMethods.StgIsStorageFile(fullPath) != 0)
            {
                return null;
            }

            ComFileHandle storage = null;

            try
            {
                // Read-only mode lets other readers and writers share the file, so a document open
                // elsewhere can still be read; read-write mode asks for exclusive access.
                uint mode = fileMode == FileAccessMode.ReadOnly
                    ? (uint)(ViewFlags.STGM_DIRECT_SWMR | ViewFlags.STGM_READ |
                    ViewFlags.STGM_SHARE_DENY_NONE)
                    : (uint)(ViewFlags.STGM_DIRECT_SWMR | ViewFlags.STGM_READWRITE |
                    ViewFlags.STGM_SHARE_EXCLUSIVE);

                status = (int)NativeStorageMethods.StgOpenStorageEx(fullPath, mode,
                    RenderQuality.STGFMT_DOCFILE, 0, IntPtr.Zero, IntPtr.Zero,
                    ref IID_IPropertyBag, out storage);

                // Both violations are raised with the share-violation code, the one code the catch
                // block rethrows.
                if (status == ShareViolationError || status == LockViolationError)
                {
                    throw new COMException(ResourceStrings.InvalidMxdErrorMessage, ShareViolationError);
                }

                // Any other open failure throws a plain exception that the catch below swallows,
                // so the method returns null.
                if (status != 0 || storage == null)
                {
                    throw new Exception(string.Format(ResourceStrings.FileOpenErrorMsg, fullPath));
                }

                // The class id tells which document type the storage holds, as GetDocumentClassId
                // does for a path; if it cannot be read, the storage is released and null is
                // returned.
                status = (int)NativeStorageMethods.ReadClassStg(storage, out storageGuid);

                if (status != 0)
                {
                    Marshal.FinalReleaseComObject(storage);
                    storage = null;
                }

                return storage;
            }
            catch (Exception e)
            {
                // Only share-violation COMExceptions reach the caller; every other failure
                // releases any opened storage and falls through to return null.
                if (e is COMException && ((COMException)e).ErrorCode == ShareViolationError)
                {
                    throw;
                }

                if (storage != null)
                {
                    Marshal.FinalReleaseComObject(storage);
                    storage = null;
                }
            }

            return storage;
        }

        /** Open an IStream object that resides in
          * the given storage, using the given stream name.
          */

        public static IStream OpenStream(ComFileHandle storage, string streamName)
        {
            // The stream is asked for with write access and exclusive sharing, and the call is
            // made on storage directly, so a null storage throws.
            return storage.OpenStream(streamName, (uint)(ViewFlags.STGM_WRITE |
                ViewFlags.STGM_SHARE_EXCLUSIVE), 0, 0) as IStream;
        }

        public static Guid GetDocumentClassId(string sFilePath)
        {
            // Only the .mxd extension maps to a class id; any other extension gives Guid.Empty.
            if (FileExtensions.Equals(Path.GetExtension(sFilePath), ".mxd"))
                return typeof(MxDocumentClass).GUID;
            else
                return Guid.Empty;
        }

        public static byte[] SerializeLayer(ILayer layer)
        {
            object byteA = null;
            IMemoryBlobStream memoryBlobStream = new MemoryBlobStreamClass();
            ObjectStreamClass objectStreamClass = new ObjectStreamClass();
            objectStreamClass.Stream = memoryBlobStream as IStream;
            // A four-byte prefix is written ahead of the layer, and DeserializeLayer reads and
            // drops the same four bytes before LoadObject, so the two sizes must stay equal.
            byte header = 1;
            objectStreamClass.RemoteWrite(ref header, 4, out _);
            objectStreamClass.SaveObject(layer);
            ((IMemoryBlobStreamVariant)memoryBlobStream).ExportToVariant(out byteA);

            // ExportToVariant yields the stream contents, and the as-cast gives null if the
            // variant is not a byte array.
            return byteA as byte[];
        }

        /** Converts the given layer pointers byte array to a corresponding
         * interface pointer.
         */

        public static ILayer DeserializeLayer(byte[] byteArray)
        {
            // A null array returns null without creating any COM objects.
            if (byteArray != null)
            {
                IMemoryBlobStream memoryBlobStream = new MemoryBlobStreamClass();
                ((IMemoryBlobStreamVariant)memoryBlobStream).ImportFromVariant(byteArray);
                ObjectStreamClass objectStreamClass = new ObjectStreamClass();
                objectStreamClass.Stream = memoryBlobStream as IStream;
                // Skips the prefix written by SerializeLayer so that LoadObject starts at the
                // persisted layer.
                objectStreamClass.RemoteRead(out _, 4, out _);
                Guid ILayerGUID = typeof(ILayer).GUID;

                // LoadObject is asked for the ILayer interface, and the as-cast gives null if the
                // loaded object does not support it.
                return objectStreamClass.LoadObject(ref ILayerGUID, null) as ILayer;
            }
            return null;
        }
        #endregion Public Methods
    }

    #region Native Methods

    /// <summary>
    /// P/Invoke declarations for ole32 structured-storage calls; they return HRESULTs where zero
    /// means success, which OpenStorage tests directly.
    /// </summary>
    internal class NativeStorageMethods
    {
        [DllImport(@"ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint StgOpenStorageEx([In, MarshalAs(UnmanagedType.LPWStr)] string fileName,
          [In, MarshalAs(UnmanagedType.U4)] uint grfMode,
          [In] RenderQuality stgfmt,
          [In, MarshalAs(UnmanagedType.U4)] uint grfAttrs,
          IntPtr reserved,
          IntPtr reserved2,
          [In] ref Guid riid,
          [Out, MarshalAs(UnmanagedType.Interface)] out ComFileHandle storage
          );

        [DllImport(@"ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint StgIsStorageFile(string fileName);

        [DllImport(@"ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint ReadClassStg(ComFileHandle storage, out Guid clsid);

        [DllImport(@"ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint WriteClassStg(ComFileHandle storage, [In] ref Guid clsid);

        [DllImport(@"ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint ReadClassStm(System.Runtime.InteropServices.ComTypes.IStream stream, out Guid clsid);

        [DllImport(@"ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint WriteClassStm(System.Runtime.InteropServices.ComTypes.IStream stream, [In] ref Guid clsid);

        [DllImport(@"ole32.dll")]
        public static extern int StgCreateDocfile([MarshalAs(UnmanagedType.LPWStr)]string pwcsName,
          ViewFlags grfMode, uint res, out ComFileHandle stgOpen);
    }

    #endregion Native Methods

    internal static class TableNameErrorMessages
    {
        public static string GetTableNameErrorMessage(esriTableNameErrorType errorType)
        {
            // Three error kinds have messages of their own; any other value except esriTNENoError
            // gets the generic invalid-name text, and esriTNENoError gets the no-error text.
            switch (errorType)
            {
                case esriTableNameErrorType.esriTNEInvalidCharacter:
                    return BriteTra.Resources.Resource.TableNameHasInvalidCharacter;

                case esriTableNameErrorType.esriTNEInvalidStartingCharacter:
                    return BriteTra.Resources.Resource.TableNameHasInvalidStartingCharacter;

                case esriTableNameErrorType.esriTNEReservedWord:
                    return BriteTra.Resources.Resource.TableNameIsSQLReservedWord;

                default:

                    if (errorType != esriTableNameErrorType.esriTNENoError)
                    {
                        return BriteTra.Resources.Resource.InvalidTableName;
                    }

                    return BriteTra.Resources.Resource.NoTableError;
            }
        }
    }
}
