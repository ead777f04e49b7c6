using System;
using System.Windows.Forms;
using IWin32Window = System.Windows.Forms.IWin32Window;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.Common.UI
{
    /// <summary>
    /// Represents a native Win32 window. This class is useful when one need to pass
    /// a window handle to a function or method expecting a <see cref="IWin32Window"/> interface
    /// defined in the .Net framework.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Handle = {Handle}")]
    internal sealed class Win32Window : IWin32Window, System.Windows.Interop.IWin32Window
    {
        private readonly IntPtr _handle;

        private Win32Window(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Creates an <see cref="IWin32Window"/> instance for a Win32 window.
        /// </summary>
        ///  <param name="handle">The handle of the window object.</param>
        ///  <returns>An instance of the <see cref="IWin32Window"/> interface for the Win32 window referenced
        ///  by <paramref name="handle"/>.</returns>
        public static IWin32Window From(IntPtr handle)
        {
            return new Win32Window(handle);
        }

        /// <summary>
        /// Returns the Win32 handle of the specified ArcGIS application.
        /// </summary>
        public static IWin32Window From(IApplication application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(Resources.Exceptions_ArgumentIApplicationNull);
            }
            
            return new Win32Window(new IntPtr(application.hWnd));
        }

        /// <summary>
        /// Gets the handle to the Win32 window represented by the <see cref="IWin32Window"/>.
        /// </summary>
        /// <returns>The window handle.</returns>
        public IntPtr Handle
        {
            get { return _handle; }
        }
    }
}
