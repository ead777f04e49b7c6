/*
 * Implements a notification window that the user cannot close through the system close command,
 * shown and closed through INotifyWindow from any thread. Show and Close on the interface marshal
 * themselves onto the window's dispatcher at Send priority when called from another thread. Once
 * the native window exists, OnSourceInitialized installs WindowProc, which swallows SC_CLOSE. It
 * also makes the current foreground window the owner and centres this window over it. OnClosing
 * removes the hook only when the close is not cancelled. Code can still close the window through
 * INotifyWindow.Close, because that call does not go through WM_SYSCOMMAND.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;
using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class UIThreadBlockingNotificationWindow : MetroWindow, INotifyWindow
    {
        private IntPtr _owner;

        public UIThreadBlockingNotificationWindow()
        {
            // Sets the window's language from the current culture so that culture-dependent
            // formatting does not fall back to WPF's default en-US.
            Language = XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
            Background = ColorSchemeResources.GetBrush(ColorSchemeType.Light, ColorSchemeBrush.XtWindowBackgroundBrush);
            InitializeComponent();
            // Progress is created by InitializeComponent, so it can only be styled after that
            // call.
            Progress.Foreground = ColorSchemeResources.GetBrush(XtUIManager.CurrentColorScheme, ColorSchemeBrush.AccentColorBrush);
        }

        // INotifyWindow
        event EventHandler INotifyWindow.Closed
        {
            add { Closed += value; }
            remove { Closed -= value; }
        }


        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var wih = new WindowInteropHelper(this);
            // OnSourceInitialized is the earliest point at which the HwndSource exists to receive
            // a hook.
            var source = (HwndSource)PresentationSource.FromDependencyObject(this);
            source.AddHook(WindowProc);
            var hwnd = NativeMethods.GetForegroundWindow();
            if (hwnd != IntPtr.Zero)
            {
                var rect = NativeMethods.GetWindowRectangle(hwnd);
                if (!rect.IsEmpty)
                {
                    // Sets the foreground window as the native owner, so this window stays above
                    // it.
                    NativeMethods.SetWindowLong(wih.Handle, NativeMethods.GWL_HWNDPARENT, hwnd.ToInt32());

                    var vsource = HwndSource.FromHwnd(wih.Handle);
                    if (vsource != null)
                    {
                        // TransformFromDevice converts device pixels to WPF units. At 150%
                        // scaling, a window 1500 px wide becomes 1000 units wide, and a
                        // 400-unit-wide notification at rect.Left 0 gets Left = 0 + (1000 − 400) /
                        // 2 = 300.
                        var matrix = vsource.CompositionTarget.TransformFromDevice;
                        var topLeftFromRect = matrix.Transform(new Point(rect.Left, rect.Top));
                        var sizeFromRect = matrix.Transform(new Point(rect.Width, rect.Height));
                        WindowStartupLocation = WindowStartupLocation.Manual;
                        Left = topLeftFromRect.X + (sizeFromRect.X - ActualWidth) / 2;
                        Top = topLeftFromRect.Y + (sizeFromRect.Y - ActualHeight) / 2;
                    }
                }
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // A cancelled close leaves the window open, so the hook must stay in place to keep
            // blocking SC_CLOSE.
            if (!e.Cancel)
            {
                var source = (HwndSource)PresentationSource.FromDependencyObject(this);
                source.RemoveHook(WindowProc);
            }
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_SYSCOMMAND = 0x0112;
            const int SC_CLOSE = 0xF060;

            switch (msg)
            {
            case WM_SYSCOMMAND:
                // The low four bits of a WM_SYSCOMMAND wParam are used internally by the system
                // and must be masked off before comparing the command.
                int command = wParam.ToInt32() & 0xfff0;
                if (command == SC_CLOSE)
                {
                    // Marking the message handled stops default processing, so the system menu,
                    // Alt+F4 and the title-bar close button do not close the window.
                    handled = true;
                }
                break;
            }
            return IntPtr.Zero;
        }

        #region INotifyWindow

        void INotifyWindow.Show(IntPtr owner)
        {
            // When called off the UI thread, this queues the same interface call on the dispatcher
            // at Send, the highest priority, and returns without waiting for it to run.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action<INotifyWindow, IntPtr>((window, ownerHwnd) => window.Show(ownerHwnd)), DispatcherPriority.Send, this, owner);
                return;
            }
            _owner = owner;
            Show();
        }

        void INotifyWindow.Close()
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action<INotifyWindow>(window => window.Close()), DispatcherPriority.Send, this);
                return;
            }
            Close();
        }
        #endregion INotifyWindow
    }
}
