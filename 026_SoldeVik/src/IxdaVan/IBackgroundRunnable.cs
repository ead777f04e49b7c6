/*
 * COM interface, called through IUnknown, with one read-write CanRunInBackground flag; both
 * accessors marshal it as a VARIANT_BOOL, so native code sees -1 for true and 0 for false.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [Guid("632F8246-0681-4222-9080-48AD9FADADE7")]
    internal interface IBackgroundRunnable
    {
        bool CanRunInBackground
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set;
        }
    }
}
