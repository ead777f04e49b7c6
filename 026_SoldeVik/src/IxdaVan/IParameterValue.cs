/*
 * COM interface over a parameter value: it exposes the value's IAoGPDataType, reports and clears
 * emptiness, gives display text as a BSTR, and builds an IItemDescriptor from text.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Geoprocessing.Base;

namespace IxdaVan
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("92EE08B6-C757-4178-803C-67CD665AC801")]
    public interface IParameterValue
    {
        IAoGPDataType DataType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// IsEmpty comes back as a VARIANT_BOOL, which the marshaler converts to a .NET bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsEmpty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEmpty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDisplayText();

        /// <summary>
        /// The text crosses as a BSTR and the new descriptor comes back as a COM interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemDescriptor CreateItem([In] [MarshalAs(UnmanagedType.BStr)] string text);
    }
}
