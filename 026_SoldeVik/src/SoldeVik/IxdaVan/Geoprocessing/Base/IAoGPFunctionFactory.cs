/*
 * COM interface, bound by GUID to an unmanaged object, that returns function objects and their
 * name records for a given string name and exposes its class UID, name and alias. Because it is
 * IUnknown-based, each member maps to a vtable slot in declaration order, so reordering or
 * inserting members breaks calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.Geoprocessing.Base
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("669E0215-B827-4130-9014-DF1A53C68805")]
    internal interface IAoGPFunctionFactory
    {
        IAoUID CLSID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string Alias
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAoGPFunction GetFunction([MarshalAs(UnmanagedType.BStr)] [In] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAoGPName GetFunctionName([MarshalAs(UnmanagedType.BStr)] [In] string name);

        /// <summary>
        /// The global:: prefix is needed because, inside SoldeVik.IxdaVan, a bare IxdaVan would
        /// resolve to that nested namespace instead of the top-level one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        global::IxdaVan.INameProvider GetFunctionNames();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        global::IxdaVan.IEnvironmentProvider GetFunctionEnvironments();
    }
}
