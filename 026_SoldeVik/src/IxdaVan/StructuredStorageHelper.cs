using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using BriteTra.Resources;
using COMIStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace IxdaVan
{
    internal static class StorageHelper
    {
        internal static readonly Guid StorageGuidPrimary = new Guid("{FBF8C710-FDB3-11D3-9ED0-0080C72929ED}");
        internal static readonly Guid StorageGuidSecondary = new Guid("CC7325A0-C886-4C9C-B79A-1E7D45C05BD1");

        /// <summary>
        /// OpenStorageFile returns the IStorage root interface of a structured storage (compound) file.
        /// </summary>
        public static ComStorage OpenStorageFile(string path, out Guid requestedCLSID)
        {
            int hResult = 0;
            Guid clsidOut = Guid.Empty;

            requestedCLSID = clsidOut;

            string pwcsName = Path.GetFullPath(path);
            if (OleStorageNative.StgIsStorageFile(pwcsName) != 0)
                return null;

            ComStorage storage = null;
            try
            {
                Guid iid = new Guid("0000000b-0000-0000-c000-000000000046");

                hResult = (int)OleStorageNative.StgOpenStorageEx(pwcsName,
                    (uint)(StorageFlags.STGM_DIRECT_SWMR | StorageFlags.STGM_SHARE_DENY_NONE), ResultStatus.Docfile, 0, IntPtr.Zero, IntPtr.Zero, ref iid, out storage);

                if (hResult == -2147287008) //Sharing violation
                    throw new COMException(Resource.OpenStorageShareViolation, hResult);

                if (hResult != 0 || storage == null)
                    throw new Exception(String.Format("{0} is not a mxd structured storage file.", pwcsName));

                hResult = (int)OleStorageNative.ReadClassStg(storage, out requestedCLSID);
                if (hResult != 0)
                {
                    Marshal.FinalReleaseComObject(storage);
                    storage = null;
                }
            }
            catch (Exception ex)
            {
                COMException cex = ex as COMException;
                if (cex != null && cex.ErrorCode == -2147287008) //Sharing violation
                    throw;

                if (storage != null)
                {
                    Marshal.FinalReleaseComObject(storage);
                    storage = null;
                }
            }
            return storage;
        }

        public static Guid GetDocumentClassId(string path)
        {
            if (string.Equals(Path.GetExtension(path), ".mxd", StringComparison.OrdinalIgnoreCase))
                return typeof(ESRI.ArcGIS.ArcMapUI.MxDocumentClass).GUID;

            return Guid.Empty;
        }
    }

    internal class OleStorageNative
    {
        #region DLL Imports

        /// <summary>
        /// StgOpenStorageEx is used to open a storage object. The object may then be opened with the IStorage or IPropertySetStorage interfaces.
        /// </summary>
        /// <param name="pwcsName">Path to the storage</param>
        /// <param name="grfMode">Specifies the access mode for the new object. This parameter can be a combination of flags from the STGM enumeration. The SHARE, ACCESS, CREATE and TRANSACTED flags are the same as for StgOpenStorage, while the INVALID_FLAGS illustrates values which are invalid for this call.</param>
        /// <param name="stgfmt">Storage file type to open.</param>
        /// <param name="grfAttrs">Attributes the storage is created with if STGM_CREATE is specified. Values valid for this field are dependent upon the implementation of the storage being opened.</param>
        /// <param name="pStgOptions">Options describing IStorage creation. The storage may ignore properties and return ERROR_INVALID_PARAMETER.</param>
        /// <param name="riid">Reference to the identifier of the interface the caller can use to communicate with the object.</param>
        /// <param name="ppObjectOpen">The address of an IStorage or IPropertySetStorage pointer variable that receives the interface pointer requested in riid. Upon successful return, *ppObjectOpen contains the requested interface pointer to the object.</param>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint StgOpenStorageEx(
            [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
            [In, MarshalAs(UnmanagedType.U4)] uint grfMode,
            [In] ResultStatus stgfmt,
            [In, MarshalAs(UnmanagedType.U4)] uint grfAttrs,
            IntPtr pStgOptions,
            IntPtr reserved,
            [In] ref Guid riid,
            [MarshalAs(UnmanagedType.Interface)] out ComStorage ppObjectOpen);

        /// <summary>
        /// Determines whether a file is a structured storage file by checking whether it contains a STGHEADER structure.
        /// </summary>
        /// <param name="pwcsName">The path of the file or storage object to open.</param>
        /// <remarks>https://msdn.microsoft.com/en-us/library/windows/desktop/ms679625(v=vs.85).aspx</remarks>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint StgIsStorageFile(string pwcsName);

        /// <summary>
        /// Retrieves CLSID of an object from its storage object's IStorage (not IStream or ILockBytes) interface.
        /// </summary>
        /// <param name="pstg">The IStorage object to return the key class identifier from.</param>
        /// <param name="pclsid">The GUID of the class that was saved by using the WriteClassStg function.</param>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint ReadClassStg(ComStorage pstg, out Guid pclsid);

        /// <summary>
        /// Retrieves the CLSID from the storage object associated with a stream object.
        /// </summary>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        public static extern uint ReadClassStm(COMIStream pstm, out Guid pclsid);

        /// <summary>
        /// Creates a new compound file storage object.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int StgCreateDocfile([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, StorageFlags grfMode, uint reserved, out ComStorage ppstgOpen);
        #endregion
    }
}
