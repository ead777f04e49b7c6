/*
 * Declares a COM-imported interface through which .NET code calls a geoprocessing data type object
 * implemented natively. Through it, callers read the object's names, help and metadata locations
 * and control id, turn text into a parameter value, and validate another data type or a value
 * against a domain. Because the interface derives from IUnknown, calls dispatch through the vtable
 * in declaration order, so members must not be reordered, inserted or removed. Strings cross as
 * BSTRs and objects as COM interface pointers.
 */
namespace SoldeVik.IxdaVan.Geoprocessing.Base
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using global::IxdaVan;

    /// <summary>
    /// The Guid must equal the IID the native object answers to, or casting a COM object to this
    /// interface throws InvalidCastException.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation), Guid("172A93A9-AFC1-432D-8F04-54B7309BA432")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAoGPDataType
    {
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

        /// <summary>
        /// The text arrives as a BSTR, and the native side builds the returned IParameterValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IParameterValue CreateValue([In, MarshalAs(UnmanagedType.BStr)] string text);

        IAoUID ControlCLSID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemDescriptor ValidateDataType([In, MarshalAs(UnmanagedType.Interface)] IAoGPDataType type);

        string MetadataFile
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Passes the value and the domain to check it against as separate interface pointers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemDescriptor ValidateValue([In, MarshalAs(UnmanagedType.Interface)] IParameterValue value, [MarshalAs(UnmanagedType.Interface), In] IItemResolver domain);
    }
}
