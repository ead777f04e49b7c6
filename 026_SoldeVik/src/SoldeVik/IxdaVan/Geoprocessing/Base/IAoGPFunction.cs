/*
 * Declares a COM-imported IUnknown interface for a geoprocessing tool. It mixes ArcObjects types
 * such as IArray, IGPParameter, UID, IGPMessages, IGPEnvironmentManager and ITrackCancel with
 * IComTextHolder from the root IxdaVan namespace. Validate and Execute both take the parameter
 * values as an IArray together with an environment manager. Execute also receives a cancel tracker
 * and an IGPMessages object. Vtable slots follow declaration order, so members cannot be moved.
 */
namespace SoldeVik.IxdaVan.Geoprocessing.Base
{
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("371DD95A-3B31-4BCB-8429-51C0B7D404EE")]
    public interface IAoGPFunction
    {
        /// <summary>
        /// VariantBool maps a COM VARIANT_BOOL, where true is -1 and false is 0, onto a .NET bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsLicensed();
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        string DisplayName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        IArray ParameterInfo
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// UnmanagedType.Struct on the return means a VARIANT comes back. It is unpacked into the
        /// matching .NET object, or into null when the variant is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetRenderer([In, MarshalAs(UnmanagedType.Interface)] IGPParameter pParam);
        UID DialogCLSID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// updateValues also crosses as a VARIANT_BOOL, and the result is a native IGPMessages
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IGPMessages Validate([In, MarshalAs(UnmanagedType.Interface)] IArray paramValues, [MarshalAs(UnmanagedType.VariantBool), In] bool updateValues, [In, MarshalAs(UnmanagedType.Interface)] IGPEnvironmentManager envMgr);
        /// <summary>
        /// Qualified with global:: because a bare IxdaVan here would bind to SoldeVik.IxdaVan.
        /// </summary>
        global::IxdaVan.IComTextHolder FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Execute returns nothing. Since no member uses PreserveSig, a failing HRESULT from the
        /// native side surfaces as an exception rather than as a return code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Execute([In, MarshalAs(UnmanagedType.Interface)] IArray paramValues, [MarshalAs(UnmanagedType.Interface), In] ITrackCancel trackCancel, [In, MarshalAs(UnmanagedType.Interface)] IGPEnvironmentManager envMgr, [In, MarshalAs(UnmanagedType.Interface)] IGPMessages message);
        string HelpFile
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        int HelpContext
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }
        string MetadataFile
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
