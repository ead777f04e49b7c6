/*
 * COM list of IUnknown items with a count, indexed get and set, add, remove and clear; indexes and
 * the count cross as 4-byte ints and items as raw IUnknown pointers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("AAFB54D9-AAF8-11D2-87F3-0000F8751720")]
    internal interface IComItemList
    {
        /// <summary>
        /// Members of a ComImport interface map to vtable slots in declaration order, after the
        /// three IUnknown slots, so reordering or inserting members here changes which native
        /// method each call reaches.
        /// </summary>
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetItemAt([In] [MarshalAs(UnmanagedType.I4)] int index);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In] [MarshalAs(UnmanagedType.IUnknown)] object unk);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetItemAt([In] [MarshalAs(UnmanagedType.I4)] int index, [In] [MarshalAs(UnmanagedType.IUnknown)] object item);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveAt([In] [MarshalAs(UnmanagedType.I4)] int index);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
    }
}
