/*
 * Declares a P/Invoke binding for loading a cursor from a file and three COM interfaces imported
 * by GUID. All three interfaces are IUnknown-based, so their members map to vtable slots in
 * declaration order, with each property getter and setter taking a slot of its own. Strings cross
 * the boundary as BSTRs. GetUnderlyingObject hands back a raw IUnknown as object.
 */
using System;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    internal static class NativeCursor
    {
        /// <summary>
        /// SetLastError lets callers read the Win32 error through Marshal.GetLastWin32Error when
        /// the returned handle is IntPtr.Zero.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LoadCursorFromFile", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr LoadCursorFromFile(string fileName);
    }

    [ComImport]
    [Guid("4BA33331-D55F-11D1-8882-0000F877762D")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IComTextHolder
    {
        string Text
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetUnderlyingObject();
    }

    [ComImport]
    [Guid("4CDFD9F9-AE02-460E-AA27-8BD69E06956E")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IComOptions
    {
        int Code { get; set; }

        int Level { get; set; }

        string Label
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        int Position { get; set; }
    }

    [ComImport]
    [Guid("18A45BA8-1266-11D1-86AD-0000F8751720")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IComNameProvider
    {
        /// <summary>
        /// PreserveSig returns the HRESULT as the int result instead of throwing on failure codes,
        /// so callers must check it themselves.
        /// </summary>
        [PreserveSig]
        int GetName([MarshalAs(UnmanagedType.BStr)] out string name);

        void Reset();
    }
}
