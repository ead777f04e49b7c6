// Written from its callers (WindowCapture, LayerExporter, the KML marker and raster tile classes, EsriConverter), as no file holds it:
// the window that is drawn or captured and the screen resolution it is drawn at.
using System;
using System.Drawing;

namespace IxdaVan
{
    internal class WindowDpiReader
    {
        internal WindowDpiReader(IntPtr windowHandle)
        {
            WindowHandle = windowHandle;
        }

        internal IntPtr WindowHandle { get; }

        /// <summary>Pixels per inch of the window's screen (the desktop's for IntPtr.Zero).</summary>
        internal float Dpi
        {
            get
            {
                using (var graphics = Graphics.FromHwnd(WindowHandle))
                    return graphics.DpiX;
            }
        }
    }
}
