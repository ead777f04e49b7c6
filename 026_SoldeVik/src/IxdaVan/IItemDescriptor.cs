/*
 * COM interface describing an item through a read-write integer Type and Rank, a BSTR Description,
 * and four state queries for validity, modification, newness and read-only status.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    /// <summary>
    /// Although the type library flag is FDual, InterfaceIsIUnknown makes .NET call through the
    /// plain IUnknown vtable rather than IDispatch, so member order must match the native layout.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual)]
    [Guid("93D8ACCB-3A6E-4FA2-B283-197EE5D0E334")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IItemDescriptor
    {
        int Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.I4)]
            set;
        }

        int Rank
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.I4)]
            set;
        }

        string Description
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Each bool return is a VARIANT_BOOL, where native code uses -1 for true and 0 for false,
        /// and the marshaler converts it to a .NET bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsValid();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsModified();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsNew();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsReadOnly();
    }
}
