/*
 * COM interface that hands out an IAoGPName and can be told to Flush.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Geoprocessing.Base;

namespace IxdaVan
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [Guid("4DAA55F1-B959-4C53-990B-A871B19BA3D6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INameProvider
    {
        /// <summary>
        /// PreserveSig leaves the HRESULT as the int return instead of a thrown exception, so check
        /// it before using name.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetName([MarshalAs(UnmanagedType.Interface)] out IAoGPName name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Flush();
    }
}
