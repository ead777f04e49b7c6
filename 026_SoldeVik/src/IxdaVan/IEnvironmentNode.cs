/*
 * COM interface for a node in a tree of geoprocessing environments. Each node links to a Parent,
 * holds its child nodes in IComItemList collections, and attaches, finds, removes, reads and
 * writes the values of IAoGPEnvironment entries. Interface-typed members marshal as COM interface
 * pointers, names as BSTRs and values as VARIANTs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Geoprocessing.Base;

namespace IxdaVan
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("91C2EDF4-6E2C-43F5-B526-E1A94F6615AA")]
    internal interface IEnvironmentNode
    {
        IEnvironmentNode Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// Write-only from .NET: no getter is declared, so the expansion state cannot be read back
        /// through this interface.
        /// </summary>
        bool IsExpanded
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEnvironment([In] [MarshalAs(UnmanagedType.Interface)] IAoGPEnvironment environment);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveEnvironment([In] [MarshalAs(UnmanagedType.Interface)] IAoGPEnvironment environment);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetChildren([In] [MarshalAs(UnmanagedType.Interface)] IComItemList children);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Detach();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IComItemList GetChildren();

        /// <summary>
        /// Returns a list separate from GetChildren, holding only the children counted as selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IComItemList GetSelectedChildren();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAoGPEnvironment FindEnvironment([In] [MarshalAs(UnmanagedType.BStr)] string name);

        /// <summary>
        /// The value is marshaled as a VARIANT (UnmanagedType.Struct), so it must be a type COM can
        /// hold in one, such as a string, number, bool or COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEnvironmentValue([In] [MarshalAs(UnmanagedType.Interface)] IAoGPEnvironment environment, [In] [MarshalAs(UnmanagedType.Struct)] object value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetEnvironmentValue([In] [MarshalAs(UnmanagedType.Interface)] IAoGPEnvironment environment);
    }
}
