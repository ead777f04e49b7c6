/*
 * COM interface that turns an IParameterValue into an IItemDescriptor, giving callers a described
 * item for a parameter value; both cross as COM interface pointers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    [ComImport]
    [Guid("0948F56F-9A99-4672-959E-3519F5676ADD")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IItemResolver
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemDescriptor Resolve([In] [MarshalAs(UnmanagedType.Interface)] IParameterValue value);
    }
}
