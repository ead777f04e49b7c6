using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SoldeVik.Utils.UI
{
    /// <summary>
    /// The Windows functions that the image and window helpers call.
    /// </summary>
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        internal struct BITMAP
        {
            public int bmType;
            public int bmWidth;
            public int bmHeight;
            public int bmWidthBytes;
            public ushort bmPlanes;
            public ushort bmBitsPixel;
            public IntPtr bmBits;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll", EntryPoint = "GetObject")]
        internal static extern int GetObjectBitmap(IntPtr hObject, int nCount, ref BITMAP lpObject);

        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(HandleRef hWnd);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>The window's bounds on the screen; empty where they cannot be read.</summary>
        internal static Rectangle GetWindowRectangle(IntPtr hWnd)
        {
            RECT rect;
            return GetWindowRect(hWnd, out rect)
                ? Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom)
                : Rectangle.Empty;
        }
    }
}
