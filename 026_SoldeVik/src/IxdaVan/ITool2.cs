/*
 * COM interface for a geoprocessing tool. It offers read-only metadata (names, parameter info,
 * dialog class id, help and metadata files), a license check, and a renderer lookup per parameter.
 * Its validate, update and execute calls each take the parameter value array and an environment
 * manager. Strings cross as BSTRs, objects as COM interface pointers and the renderer as a
 * VARIANT.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

namespace IxdaVan
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [Guid("2CB3B43D-0077-449E-BB2D-EAF5C054B330")]
    internal interface ITool2
    {
        /// <summary>
        /// Property getters and methods share one vtable in declaration order, so the order of
        /// every member below must match the native interface.
        /// </summary>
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

        UID DialogCLSID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        IComTextHolder FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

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

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsLicensed();

        /// <summary>
        /// The renderer comes back as a VARIANT (UnmanagedType.Struct), so the .NET object can be
        /// any type a VARIANT can carry, including null for VT_EMPTY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetRenderer([In] [MarshalAs(UnmanagedType.Interface)] IGPParameter pParam);

        /// <summary>
        /// updateValues is passed as a VARIANT_BOOL, and the messages from validation come back as
        /// the return value rather than through a parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.Geodatabase.IGPMessages Validate([In] [MarshalAs(UnmanagedType.Interface)] IArray paramValues, [In] [MarshalAs(UnmanagedType.VariantBool)] bool updateValues, [In] [MarshalAs(UnmanagedType.Interface)] IGPEnvironmentManager envMgr);

        /// <summary>
        /// Returns nothing: results are reported through the message object passed in, and
        /// trackCancel is the ArcObjects cancel tracker handed to the tool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Execute([In] [MarshalAs(UnmanagedType.Interface)] IArray paramValues, [In] [MarshalAs(UnmanagedType.Interface)] ITrackCancel trackCancel, [In] [MarshalAs(UnmanagedType.Interface)] IGPEnvironmentManager envMgr, [In] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IGPMessages message);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateParameters([In] [MarshalAs(UnmanagedType.Interface)] IArray paramValues, [In] [MarshalAs(UnmanagedType.Interface)] IGPEnvironmentManager pEnvMgr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateMessages([In] [MarshalAs(UnmanagedType.Interface)] IArray paramvalues, [In] [MarshalAs(UnmanagedType.Interface)] IGPEnvironmentManager pEnvMgr, [In] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IGPMessages Messages);
    }
}
