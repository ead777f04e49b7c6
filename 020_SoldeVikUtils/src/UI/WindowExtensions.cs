/*
 * Extension methods for WPF windows that are owned by native windows, such as the application
 * window behind IApplication. They position a window over the centre of its owner and can bring
 * that owner to the foreground. SetOwnerAndMoveToCenter reads the owner's bounds up front and
 * applies them once the window's native handle exists. MoveToOwnerCenter reads the bounds straight
 * from the owner handle, so it needs the owner and the window handle to be set first. Owner and
 * bounds come in device pixels and are converted to WPF units before positioning.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.UI
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Set owner and move window to owner center 
        /// </summary>
        /// <param name="window">current WPF-window</param>
        /// <param name="ownerApp">application that becomes the window owner</param>
        public static void SetOwnerAndMoveToCenter(this Window window, IApplication ownerApp)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            if (ownerApp == null)
            {
                throw new ArgumentNullException("ownerApp");
            }

            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(window);
            // The owner is a native handle rather than a WPF Window, so it is assigned through the
            // interop helper instead of Window.Owner.
            windowInteropHelper.Owner = (IntPtr)ownerApp.hWnd;

            // When the application does not expose IWindowPosition, the owner is still set but the
            // window keeps its own startup location.
            IWindowPosition windowPosition = ownerApp as IWindowPosition;
            if (windowPosition == null)
            {
                return;
            }

            // Bounds are read now and captured by the handler, so the centring uses the owner's
            // position at call time.
            int width = windowPosition.Width;
            int height = windowPosition.Height;
            int x = windowPosition.Left;
            int y = windowPosition.Top;

            // eh is declared before it is assigned so the anonymous handler can refer to itself
            // and unsubscribe.
            EventHandler eh = null;
            eh = new EventHandler(delegate
            {
                Window sourceWindow = window;
                EventHandler eventHandler = eh;
                // Unsubscribing first makes the centring run only once for this window.
                sourceWindow.SourceInitialized -= eventHandler;

                WindowInteropHelper windowInteropHelper2 = new WindowInteropHelper(window);
                HwndSource source = HwndSource.FromHwnd(windowInteropHelper2.Handle);
                if (source == null)
                {
                    return;
                }

                // TransformFromDevice maps device pixels to device-independent units. At 144 DPI
                // it divides by 1.5, so an owner width of 900 pixels becomes 600.
                Matrix matrix = source.CompositionTarget.TransformFromDevice;

                Point bottomRight = matrix.Transform(new Point(width, height));
                Point topLeft = matrix.Transform(new Point(x, y));

                // Switching to Manual makes the explicit Left and Top take effect instead of the
                // startup placement.
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                // Example at 96 DPI (identity transform): owner Left 100, width 800 and window
                // ActualWidth 400 give Left = 100 + (800 - 400) / 2 = 300.
                window.Left = topLeft.X + (bottomRight.X - window.ActualWidth) / 2;
                window.Top = topLeft.Y + (bottomRight.Y - window.ActualHeight) / 2;
            });

            window.SourceInitialized += eh;
        }

        /// <summary>
        /// Move current WPF-window to his owner window center. <br />
        /// Uses NativeMethods.GetWindowRectangle
        /// </summary>
        /// <param name="window">WPF-window for moveing</param>
        public static void MoveToOwnerCenter(this Window window)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            try
            {
                // Only windows that asked for CenterOwner are moved. Others keep their position.
                if (window.WindowStartupLocation == WindowStartupLocation.CenterOwner)
                {
                    WindowInteropHelper helper = new WindowInteropHelper(window);
                    if (helper.Owner != IntPtr.Zero)
                    {
                        System.Drawing.Rectangle ownerBounds = NativeMethods.GetWindowRectangle(helper.Owner);
                        // An empty rectangle means the owner bounds could not be read, so the
                        // window is left where it is.
                        if (ownerBounds.IsEmpty)
                        {
                            return;
                        }

                        // There is no HwndSource until the window has a handle, so calling this
                        // before then does nothing.
                        HwndSource source = HwndSource.FromHwnd(helper.Handle);
                        if (source == null)
                        {
                            return;
                        }

                        Matrix m = source.CompositionTarget.TransformFromDevice;

                        Point screenSize = m.Transform(new Point(ownerBounds.Width, ownerBounds.Height));
                        Point screenLocation = m.Transform(new Point(ownerBounds.Left, ownerBounds.Top));

                        window.WindowStartupLocation = WindowStartupLocation.Manual;
                        window.Left = screenLocation.X + (screenSize.X - window.ActualWidth) / 2;
                        window.Top = screenLocation.Y + (screenSize.Y - window.ActualHeight) / 2;
                    }
                }

            }
            catch (Exception exception)
            {
                // Failures are logged rather than rethrown, so a positioning problem never stops
                // the caller.
                Logger.Error(exception, "WindowExtensions.MoveToCenter: Failed to move Window to center");
            }
        }

        /// <summary>
        /// Activate owner of current WPF-window if valid. <br />
        /// Uses NativeMethods.SetForegroundWindow
        /// </summary>
        /// <param name="window">WPF-window</param>
        public static void ActivateOwner(this Window window)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }
            try
            {
                if (window.IsLoaded)
                {

                    // The owner is not activated while a modal loop runs on this thread, so focus
                    // stays with the modal window.
                    if (!ComponentDispatcher.IsThreadModal)
                    {
                        WindowInteropHelper helper = new WindowInteropHelper(window);
                        if (helper.Owner != IntPtr.Zero)
                        {
                            NativeMethods.SetForegroundWindow(new System.Runtime.InteropServices.HandleRef(null, helper.Owner));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The window title is included so the log entry identifies which window failed.
                Logger.Error(exception, "WindowExtensions.ActivateOwner: Failed to activate Window (title: {0})", window.Title);
            }
        }

    }
}
