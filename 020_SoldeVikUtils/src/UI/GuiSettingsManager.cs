using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.UI
{
    public static class GuiSettingsManager
    {
        private const string LocationX = "Location.X";
        private const string LocationY = "Location.Y";
        private const string SizeHeight = "Size.Height";
        private const string SizeWidth = "Size.Width";
        private const string WindowState = "WindowState";

        /// <summary>
        /// Wrapper for <see cref="Form.ShowDialog"/> which restores and track the position after close.
        /// </summary>
        public static DialogResult ShowDialog(string formName, Form form,
            IWin32Window owner = null)
        {
            LoadSettings(formName, form);
            var result = form.ShowDialog(owner);
            SaveSettings(formName, form);
            return result;
        }

        /// <summary>
        /// Wrapper for <see cref="Window.ShowDialog"/> which restores and track the position after close.
        /// </summary>
        public static bool? ShowDialog(string windowName, Window window,
            IntPtr? ownerHwnd = null)
        {
            LoadSettings(windowName, window);
            var helper = new System.Windows.Interop.WindowInteropHelper(window);
            if (ownerHwnd.HasValue && ownerHwnd.Value != IntPtr.Zero)
                helper.Owner = ownerHwnd.Value;
            bool? result = null;
            result = window.ShowDialog();
            SaveSettings(windowName, window);
            return result;
        }

        /// <summary>
        /// Wrapper for <see cref="Window.Show"/> which restores and track the position after closing.
        /// </summary>
        public static void Show(string windowName, Window window,
            IntPtr? ownerHwnd = null)
        {
            LoadSettings(windowName, window);
            var helper = new System.Windows.Interop.WindowInteropHelper(window);
            if (ownerHwnd.HasValue && ownerHwnd.Value != IntPtr.Zero)
                helper.Owner = ownerHwnd.Value;
            EventHandler activateHandler = null;
            activateHandler = (o, e) =>
            {
                Window windowToShow = (Window)o;
                windowToShow.Activate();
                windowToShow.SourceInitialized -= activateHandler;
            };
            window.SourceInitialized += activateHandler;
            window.IsVisibleChanged += (o, e) => 
            {
                if ((bool)e.NewValue) return;

                SaveSettings(windowName, window);
            };

            window.Show();
        }

        /// <summary>
        /// Load & set size and position of the specified form to the last stored session setting.
        /// </summary> 
        /// <remarks>Customized for Forms</remarks>
        public static void LoadSettings(string formName, System.Windows.Forms.Form destForm)
        {
            if (formName == null)
                throw new ArgumentNullException(nameof(formName));
            if (destForm == null)
                throw new ArgumentNullException(nameof(destForm));

            try
            {
                int x, y, width, height;
                using (RegistryKey root = OpenGuiSettingsKey(formName, false))
                {
                    if (root == null)
                        return; // Probably first run. Use default size / position
                    x = Convert.ToInt32(root.GetValue(LocationX, 0));
                    y = Convert.ToInt32(root.GetValue(LocationY, 0));
                    width = Convert.ToInt32(root.GetValue(SizeWidth, destForm.Width));
                    height = Convert.ToInt32(root.GetValue(SizeHeight, destForm.Height));
                    System.Windows.Forms.FormWindowState windowState =
                        (System.Windows.Forms.FormWindowState)root.GetValue(WindowState, (int)destForm.WindowState);

                    // Allow implementers to load custom values from registry
                    IGuiSettings customFormSettings = destForm as IGuiSettings;
                    if (customFormSettings != null)
                    {
                        customFormSettings.LoadSettings(
                            root.GetValueNames().ToDictionary(key => key, root.GetValue));
                    }

                    System.Drawing.Rectangle savedBounds = new System.Drawing.Rectangle(x, y, width, height);

                    if (Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(savedBounds)))
                    {
                        // Only set location, if there is a screen to put it on (and size will hopefully follow)
                        if (windowState != System.Windows.Forms.FormWindowState.Minimized)
                        {
                            destForm.StartPosition = FormStartPosition.Manual;
                            destForm.Location = new System.Drawing.Point(x, y);

                            if (destForm.FormBorderStyle == System.Windows.Forms.FormBorderStyle.Sizable ||
                                destForm.FormBorderStyle == System.Windows.Forms.FormBorderStyle.SizableToolWindow)
                            {
                                System.Drawing.Size minimumSize = destForm.MinimumSize; // Minimum could be smaller than the smallest possible such as 0x0
                                if (minimumSize.IsEmpty == false) // Acordning to MSDN the minimum can't be smaller
                                {
                                    width = Math.Max(width, minimumSize.Width);
                                    height = Math.Max(height, minimumSize.Height);
                                }
                                destForm.Size = new System.Drawing.Size(width, height);
                            }
                            // Assume the size of the non-sizable elements like title bar can not be changed in the current design,
                            // so set the state afterwards to make sure the window is inside the screen
                            destForm.WindowState = windowState;
                        }
                    }
                    // else, probably because of a changed monitor setup, do nothing, since an effort like en-/disabling a screen was 
                    // done to synchronize the windows if the user wishes so.
                }
            }
            catch (Exception ex)
            {
                // Most probably the error is cause of a corrupted registry value.
                IxdaVan.Logging.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Save size and position of the specified window into a registry key for next session use.
        /// </summary>
        /// <remarks>Customized for Forms</remarks>
        public static void SaveSettings(string formName, System.Windows.Forms.Form srcForm)
        {
            if (formName == null)
                throw new ArgumentNullException(nameof(formName));
            if (srcForm == null)
                throw new ArgumentNullException(nameof(srcForm));

            try
            {
                using (RegistryKey root = OpenGuiSettingsKey(formName, true))
                {
                    if (root == null)
                        return;

                    root.SetValue(LocationX, srcForm.Location.X);
                    root.SetValue(LocationY, srcForm.Location.Y);
                    root.SetValue(SizeHeight, srcForm.Size.Height);
                    root.SetValue(SizeWidth, srcForm.Size.Width);
                    root.SetValue(WindowState, (int)srcForm.WindowState);

                    // Allow implementers to save custom values to registry
                    IGuiSettings customFormSettings = srcForm as IGuiSettings;
                    if (customFormSettings != null)
                    {
                        var customSettings = new Dictionary<string, object>();
                        customFormSettings.SaveSettings(customSettings);
                        foreach (var setting in customSettings)
                            root.SetValue(setting.Key, setting.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // Probably error is cause of a corrupted registry value.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Load & set size and position of the specified window to the last stored session setting.
        /// </summary>
        /// <remarks>Customized for Windows Presentation Form</remarks>
        public static void LoadSettings(string windowName, Window window)
        {
            if (windowName == null)
                throw new ArgumentNullException(nameof(windowName));
            if (window == null)
                throw new ArgumentNullException(nameof(window));

            // Only apply width correction if implementing IWindowCorrection (custom windows)
            IWindowCorrection windowCorrection = window as IWindowCorrection;

            try
            {
                using (RegistryKey root = OpenGuiSettingsKey(windowName, false))
                {
                    if (root == null)
                    {
                        if (!double.IsNaN(window.Width))
                        {
                            double newWidth = window.Width + ((windowCorrection != null) ? windowCorrection.WidthCorrection : 0.0);
                            if (newWidth > 0.0)
                                window.Width = newWidth;
                        }
                        return; // Probably first run. Use default size / position
                    }

                    double x = Convert.ToDouble(root.GetValue(LocationX, 0));
                    double y = Convert.ToDouble(root.GetValue(LocationY, 0));
                    double height = Convert.ToDouble(root.GetValue(SizeHeight, window.Height));
                    double width = Convert.ToDouble(root.GetValue(SizeWidth, window.Width)) + ((windowCorrection != null) ? windowCorrection.WidthCorrection : 0.0);
                    System.Windows.WindowState windowState =
                        (System.Windows.WindowState)root.GetValue(WindowState, (int)window.WindowState);

                    // Allow implementers to load custom values from registry
                    IGuiSettings customWindowSettings = window as IGuiSettings;
                    if (customWindowSettings != null)
                    {
                        customWindowSettings.LoadSettings(
                            root.GetValueNames().ToDictionary(key => key, root.GetValue));
                    }

                    Rect savedBounds = new Rect(x, y, width, height);
                    // Kind of like a zoom-to-fit for window size and placement, only takes into account if we have lost the monitor the window/dialog was on
                    Rect formerScreenPlacement = new Rect(SystemParameters.VirtualScreenLeft,
                        SystemParameters.VirtualScreenTop,
                        SystemParameters.VirtualScreenWidth,
                        SystemParameters.VirtualScreenHeight);

                    if (formerScreenPlacement.IntersectsWith(savedBounds))
                    {
                        // Only set location, if there is a screen to put it on (and size will hopefully follow)
                        if (windowState != System.Windows.WindowState.Minimized)
                        {
                            window.WindowStartupLocation = WindowStartupLocation.Manual;
                            window.Left = x;
                            window.Top = y;

                            if (window.ResizeMode == ResizeMode.CanResize ||
                                window.ResizeMode == ResizeMode.CanResizeWithGrip)
                            {
                                System.Windows.Size minimumSize = new System.Windows.Size(window.MinWidth, window.MinHeight); // Minimum could be smaller than the smallest possible such as 0x0
                                if (minimumSize.IsEmpty == false) // Acordning to MSDN the minimum can't be smaller
                                {
                                    width = Math.Max(width, minimumSize.Width);
                                    height = Math.Max(height, minimumSize.Height);
                                }

                                System.Windows.Size maximumSize = new System.Windows.Size(window.MaxWidth, window.MaxHeight);
                                if (maximumSize.IsEmpty == false) // Acordning to MSDN the maximum can't be smaller
                                {
                                    width = Math.Min(width, maximumSize.Width);
                                    height = Math.Min(height, maximumSize.Height);
                                }

                                window.Width = width;
                                window.Height = height;
                            }
                            // Assume the size of the non-sizable elements like title bar can not be changed in the current design,
                            // so set the state afterwards to make sure the window is inside the screen
                            window.WindowState = windowState;
                        }
                    }
                    // else, probably because of a changed monitor setup, do nothing, since an effort like en-/disabling a screen was 
                    // done to synchronize the windows if the user wishes so.
                }
            }
            catch (Exception ex)
            {
                // Most probably the error is caused by a corrupted registry value.
                IxdaVan.Logging.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Save size and position of the specified window into a registry key for next session use.
        /// </summary>
        /// <remarks>Customized for Windows Presentation Form</remarks>
        public static void SaveSettings(string windowName, Window window)
        {
            if (windowName == null)
                throw new ArgumentNullException(nameof(windowName));
            if (window == null)
                throw new ArgumentNullException(nameof(window));

            // Only apply width correction if implementing IWindowCorrection (custom windows)
            IWindowCorrection windowCorrection = window as IWindowCorrection;

            try
            {
                using (RegistryKey root = OpenGuiSettingsKey(windowName, true))
                {
                    if (root == null)
                        return;

                    root.SetValue(LocationX, window.Left);
                    root.SetValue(LocationY, window.Top);
                    if (window.WindowState == System.Windows.WindowState.Normal)
                    {
                        root.SetValue(SizeHeight, window.ActualHeight);
                        root.SetValue(SizeWidth, window.ActualWidth + ((windowCorrection != null) ? windowCorrection.WidthCorrection : 0.0));
                    }
                    else
                    {
                        root.SetValue(SizeHeight, window.Height);
                        root.SetValue(SizeWidth, window.Width + ((windowCorrection != null) ? windowCorrection.WidthCorrection : 0.0));
                    }
                    root.SetValue(WindowState, (int)window.WindowState);

                    // Allow implementers to save custom values to registry
                    IGuiSettings customWindowSettings = window as IGuiSettings;
                    if (customWindowSettings != null)
                    {
                        var customSettings = new Dictionary<string, object>();
                        customWindowSettings.SaveSettings(customSettings);
                        foreach (var setting in customSettings)
                            root.SetValue(setting.Key, setting.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // Probably error is cause of a corrupted registry value.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Loads a single size from registry.
        /// </summary>
        public static System.Windows.Size LoadSize(string windowName, System.Windows.Size defaultSize)
        {
            if (windowName == null)
                throw new ArgumentNullException(nameof(windowName));

            try
            {
                using (RegistryKey root = OpenGuiSettingsKey(windowName, false))
                {
                    if (root == null)
                        return defaultSize; // Probably first run. Use default size / position
                    double height = Convert.ToDouble(root.GetValue(SizeHeight, defaultSize.Height));
                    double width = Convert.ToDouble(root.GetValue(SizeWidth, defaultSize.Width));
                    return new System.Windows.Size(width, height);
                }
            }
            catch (Exception ex)
            {
                // Probably error is cause of a corrupted registry value.
                Logger.Error(ex);
            }
            return defaultSize;
        }

        /// <summary>
        /// Saves a single size to registry.
        /// </summary>
        public static void SaveSize(string windowName, System.Windows.Size size)
        {
            if (windowName == null)
                throw new ArgumentNullException(nameof(windowName));

            try
            {
                using (RegistryKey root = OpenGuiSettingsKey(windowName, true))
                {
                    if (root == null)
                        return;

                    root.SetValue(SizeHeight, size.Height);
                    root.SetValue(SizeWidth, size.Width);
                }
            }
            catch (Exception ex)
            {
                // Probably error is cause of a corrupted registry value.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Loads custom GUI settings without valid/invalid window bounds assumptions.
        /// </summary>
        public static IDictionary<string, object> GetGuiSettings(string windowName)
        {
            using (RegistryKey root = OpenGuiSettingsKey(windowName, false))
            {
                if (root == null)
                    return null;

                return root.GetValueNames().ToDictionary(key => key, root.GetValue);
            }
        }

        private static RegistryKey OpenGuiSettingsKey(string name, bool writable)
        {
            return ConfigurationManager.OpenRegistrySubkey(Registry.CurrentUser,
                ConfigurationType.Gui, name, writable);
        }
    }
}
