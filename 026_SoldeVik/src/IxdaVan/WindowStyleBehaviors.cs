/*
 * Defines three attached boolean properties that, when set on a WPF Window, turn the minimize box,
 * maximize box and system menu flags of its native window style on or off. Each change callback
 * passes the new value to AddWindowStyle or RemoveWindowStyle. Those read the style word through
 * the window's handle, set or clear one flag, write the word back and call SetWindowPosition. The
 * Get/Set pairs are the accessors WPF uses for attached properties.
 */
using SoldeVik.Utils;
using System;
using System.Windows;
using System.Windows.Interop;

namespace IxdaVan
{
    internal class WindowStyleBehaviors : DependencyObject
    {
        public static readonly DependencyProperty ShowMinimizeBoxProperty;

        public static readonly DependencyProperty ShowMaximizeBoxProperty;

        public static readonly DependencyProperty ShowSystemMenuProperty;

        /// <summary>
        /// All three default to true, and WPF runs a change callback only when the effective value
        /// changes. So setting one to true on a window that never had it set to false calls nothing
        /// and leaves the style as it was.
        /// </summary>
        static WindowStyleBehaviors()
        {
            ShowMinimizeBoxProperty = DependencyProperty.RegisterAttached(StringLookup.Decrypt("", 58254), typeof(bool), typeof(WindowStyleBehaviors), new UIPropertyMetadata(true, new PropertyChangedCallback(OnShowMinimizeBoxChanged)));
            ShowMaximizeBoxProperty = DependencyProperty.RegisterAttached(StringLookup.Decrypt("", 59926), typeof(bool), typeof(WindowStyleBehaviors), new UIPropertyMetadata(true, new PropertyChangedCallback(OnShowMaximizeBoxChanged)));
            ShowSystemMenuProperty = DependencyProperty.RegisterAttached(StringLookup.Decrypt("", 63720), typeof(bool), typeof(WindowStyleBehaviors), new UIPropertyMetadata(true, new PropertyChangedCallback(OnShowSystemMenuChanged)));
        }

        /// <summary>
        /// This is a read, modify and write of the style word. The same index goes to GetWindowLong
        /// and SetWindowLong, so every other style bit is kept. ORing in a flag that is already set
        /// leaves the word unchanged.
        /// </summary>
        private static void AddWindowStyle(Window window, NativeMethods.WindowStyles style)
        {
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(window);
            NativeMethods.WindowStyles windowStyles = (NativeMethods.WindowStyles)((int)NativeMethods.GetWindowLong(windowInteropHelper.Handle, -16));
            windowStyles |= style;
            NativeMethods.SetWindowLong(windowInteropHelper.Handle, -16, (int)windowStyles);
            // Runs after SetWindowLong so it works on the updated style; the position and size
            // arguments are all zero.
            NativeMethods.SetWindowPosition(windowInteropHelper.Handle, IntPtr.Zero, 0, 0, 0, 0, 567U);
        }

        private static void RemoveWindowStyle(Window window, NativeMethods.WindowStyles style)
        {
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(window);
            NativeMethods.WindowStyles windowStyles = (NativeMethods.WindowStyles)((int)NativeMethods.GetWindowLong(windowInteropHelper.Handle, -16));
            // ANDing with the complement clears only this flag. For example, with WS_MINIMIZEBOX
            // and WS_SYSMENU both set, removing WS_MINIMIZEBOX leaves WS_SYSMENU.
            windowStyles &= ~style;
            NativeMethods.SetWindowLong(windowInteropHelper.Handle, -16, (int)windowStyles);
            NativeMethods.SetWindowPosition(windowInteropHelper.Handle, IntPtr.Zero, 0, 0, 0, 0, 567U);
        }

        /// <summary>
        /// Returns true for any object where the property was never set, because that is the
        /// registered default.
        /// </summary>
        public static bool GetShowMinimizeBox(DependencyObject element)
        {
            return (bool)element.GetValue(WindowStyleBehaviors.ShowMinimizeBoxProperty);
        }

        public static void SetShowMinimizeBox(DependencyObject element, bool value)
        {
            element.SetValue(WindowStyleBehaviors.ShowMinimizeBoxProperty, value);
        }

        /// <summary>
        /// The property can be attached to any DependencyObject and the value is stored either way,
        /// but only a Window has its native style changed.
        /// </summary>
        private static void OnShowMinimizeBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;
            if (window != null)
            {
                // True adds the flag and false removes it, so the native style follows the latest
                // value.
                if ((bool)e.NewValue)
                {
                    WindowStyleBehaviors.AddWindowStyle(window, NativeMethods.WindowStyles.WS_MINIMIZEBOX);
                    return;
                }
                WindowStyleBehaviors.RemoveWindowStyle(window, NativeMethods.WindowStyles.WS_MINIMIZEBOX);
            }
        }

        public static bool GetShowMaximizeBox(DependencyObject element)
        {
            return (bool)element.GetValue(WindowStyleBehaviors.ShowMaximizeBoxProperty);
        }

        public static void SetShowMaximizeBox(DependencyObject element, bool value)
        {
            element.SetValue(WindowStyleBehaviors.ShowMaximizeBoxProperty, value);
        }

        /// <summary>
        /// Same pattern as the minimize box callback, acting on WS_MAXIMIZEBOX only.
        /// </summary>
        private static void OnShowMaximizeBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;
            if (window != null)
            {
                if ((bool)e.NewValue)
                {
                    WindowStyleBehaviors.AddWindowStyle(window, NativeMethods.WindowStyles.WS_MAXIMIZEBOX);
                    return;
                }
                WindowStyleBehaviors.RemoveWindowStyle(window, NativeMethods.WindowStyles.WS_MAXIMIZEBOX);
            }
        }

        public static bool GetShowSystemMenu(DependencyObject element)
        {
            return (bool)element.GetValue(WindowStyleBehaviors.ShowSystemMenuProperty);
        }

        public static void SetShowSystemMenu(DependencyObject element, bool value)
        {
            element.SetValue(WindowStyleBehaviors.ShowSystemMenuProperty, value);
        }

        /// <summary>
        /// Same pattern, toggling WS_SYSMENU only; each of the three properties changes just its
        /// own flag.
        /// </summary>
        private static void OnShowSystemMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;
            if (window != null)
            {
                if ((bool)e.NewValue)
                {
                    WindowStyleBehaviors.AddWindowStyle(window, NativeMethods.WindowStyles.WS_SYSMENU);
                    return;
                }
                WindowStyleBehaviors.RemoveWindowStyle(window, NativeMethods.WindowStyles.WS_SYSMENU);
            }
        }

        public WindowStyleBehaviors()
        {
        }
    }
}
