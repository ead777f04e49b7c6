/*
 * Records a statistics flag when the user closes a window through the system close command or its
 * PART_Close button. The constructor checks its arguments and waits for the window's Loaded event.
 * On load it hooks the window procedure and the close button's Click event, and both paths call
 * WriteStatistics. WriteStatistics sets the flag for the component and property to true, and
 * ClearStatistics sets it to null. Callers can also invoke either method directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using IxdaVan;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.Statistics;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class WindowClosedByUserStatisticsHelper
    {
        private readonly Window _window;
        private readonly string _componentName;
        private readonly StatisticsPropertyType _property;
        /// <summary>
        /// property defaults to DialogClosedByUser, and componentName must contain non-whitespace
        /// text.
        /// </summary>
        public WindowClosedByUserStatisticsHelper(Window window, string componentName, StatisticsPropertyType property = StatisticsPropertyType.DialogClosedByUser)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }
            if (string.IsNullOrWhiteSpace(componentName))
            {
                throw new ArgumentException("Value Must Not Be NullOrWhitespace", "componentName");
            }
            _window = window;
            _componentName = componentName;
            _property = property;

            // Hooking waits for Loaded because the native window handle and template parts such as
            // the close button exist only after the window has loaded.
            _window.Loaded += HookWndProc;
        }

        public void WriteStatistics()
        {
            StatisticsRegistry.SetValue(_componentName, _property, true);
        }

        public void ClearStatistics()
        {
            StatisticsRegistry.SetValue(_componentName, _property, null);
        }


        private void HookWndProc(object sender, RoutedEventArgs e)
        {
            // With no HwndSource, the method returns early and neither the window procedure nor
            // the button is hooked.
            var source = HwndSource.FromHwnd((new WindowInteropHelper(_window)).Handle);
            if (source == null)
            {
                return;
            }
            source.AddHook(HookWndProc);

            var xButton = FindXButton();
            if (xButton != null)
            {
                xButton.Click += XbuttonOnClick;
            }
        }

        private void XbuttonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            WriteStatistics();
        }


        private IntPtr HookWndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            const int WM_SYSCOMMAND = 0x0112;
            const int SC_CLOSE = 0xF060;

            switch (msg)
            {
            case WM_SYSCOMMAND:
                // Returns IntPtr.Zero without setting handled, so the close still goes ahead and
                // the hook only records it.
                int command = wparam.ToInt32();
                if (command == SC_CLOSE)
                {
                    WriteStatistics();
                }
                break;
            }
            return IntPtr.Zero;
        }

        private Button FindXButton()
        {
            // If no button named PART_Close is found, the method returns null and only
            // system-command closes are recorded.
            return TreeHelper.FindChild<Button>(_window, "PART_Close");
        }
    }
}
