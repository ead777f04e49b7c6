/*
 * Declares a COM-imported IUnknown interface for a geoprocessing environment setting. It has
 * read-write name, display name, category, value, domain, data type, display order, control id,
 * dependencies and metadata file, plus AddDependency. Calls go through the vtable in the order
 * written, AddDependency first and then each property with its getter before its setter, so moving
 * any member would route calls to the wrong native slot. DataType holds the IAoGPDataType declared
 * alongside, which ties the two interfaces together.
 */
namespace SoldeVik.IxdaVan.Geoprocessing.Base
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using global::IxdaVan;

    [ComImport, Guid("5547046F-7777-4AB6-B52D-A7E76C824C6F"), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAoGPEnvironment
    {
        /// <summary>
        /// AddDependency takes one name per call, while the Dependencies property reads or replaces
        /// an IComNameProvider as a whole.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddDependency([In, MarshalAs(UnmanagedType.BStr)] string name);
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // [param: MarshalAs] applies to the setter's implicit value argument, so the string
            // goes out as a BSTR just as the getter brings one back.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        string DisplayName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        string Category
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Value, Domain and DataType pass interface pointers, and pointers coming back are wrapped
        /// in runtime callable wrappers.
        /// </summary>
        IParameterValue Value
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        IItemResolver Domain
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        IAoGPDataType DataType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        /// <summary>
        /// I4 is a 32-bit signed integer, the same width as C# int, so DisplayOrder crosses without
        /// conversion.
        /// </summary>
        int DisplayOrder
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.I4)]
            set;
        }
        IAoUID ControlCLSID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        IComNameProvider Dependencies
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        string MetadataFile
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
