/*
 * COM interface that hands out an IAoGPEnvironment and can be told to Refresh.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Geoprocessing.Base;

namespace IxdaVan
{
    [ComImport]
    [Guid("11AB998A-B838-434A-AE5F-BB865236C76D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IEnvironmentProvider
    {
        /// <summary>
        /// PreserveSig returns the raw HRESULT instead of throwing on failure, so check the result
        /// before using environment.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetEnvironment([MarshalAs(UnmanagedType.Interface)] out IAoGPEnvironment environment);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Refresh();
    }
}
