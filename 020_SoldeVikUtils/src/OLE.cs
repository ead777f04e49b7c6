/*
 * Declares P/Invoke entry points into ole32.dll for COM stream persistence: creating an IStream
 * over global memory, saving an IPersistStream object into a stream, and loading an object back by
 * interface ID. Each returns its HRESULT as an int.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace SoldeVik.Utils
{
    public static class OLE
    {
        #region  IStream & IPersistStream APIs

        [DllImport("ole32.dll")]
        public static extern int CreateStreamOnHGlobal(
              IntPtr hGlobal,
              bool fDeleteOnRelease,
              out IStream ppstm);

        [DllImport("ole32.dll")]
        public static extern int OleSaveToStream(
          IPersistStream pPStm,
          IStream pStm);

        [DllImport("ole32.dll")]
        public static extern int OleLoadFromStream(
          IStream pStm,
          [In] ref Guid riid,
          [MarshalAs(UnmanagedType.IUnknown)] out Object ppvObj);

        #endregion
    }
}
