using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    // The update check that the suite's extension offers, out of Interfaces.cs, which waits
    // (its other interfaces need trees not yet built).
    /// <summary>
    /// IUnknown-based COM interface; the GUID and method order form the binary contract.
    /// </summary>
    [ComImport]
    [Guid("9B8EECA8-086C-42a7-A0DA-7D40A939EC5C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUpdateChecker
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CheckUpdateInfo();
    }
}
