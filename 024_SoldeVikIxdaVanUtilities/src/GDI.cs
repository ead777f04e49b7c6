using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.Utilities
{
    /// <summary>
    /// P/Invoke declarations for gdi32.
    /// </summary>
    public static class GDI
    {
        /// <summary>Performs a bit-block transfer of the color data corresponding to a rectangle of pixels from the specified source device context into a destination device context.</summary>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        [DllImport("gdi32.dll", EntryPoint = "BitBlt", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int BitBlt(System.IntPtr hDC, int x, int y, int nWidth, int nHeight, System.IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);

        /// <summary>
        /// Writes a comment record into the metafile being recorded on hdc.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool GdiComment(System.IntPtr hdc, uint cbSize, [Out] byte[] lpData);

        /// <summary>
        /// With a null buffer it returns the size needed. It returns 0 on failure.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern uint GetEnhMetaFileBits(System.IntPtr hemf, uint cbBuffer, byte[] lpbBuffer);

    }

    [ComImport]
    [Guid("CB2F6722-AB3A-11D2-9C40-00C04FA30A3E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ICorRuntimeHost
    {
        /// <summary>
        /// Reserves the first 11 vtable slots so that the methods below bind to the right
        /// positions. The declaration order must not change.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        void _VtblGap1_11();

        void EnumDomains(out System.IntPtr enumHandle);
        void NextDomain([In] System.IntPtr enumHandle, [MarshalAs(UnmanagedType.IUnknown)] out object appDomain);
        void CloseEnum([In] System.IntPtr enumHandle);
    }
}
