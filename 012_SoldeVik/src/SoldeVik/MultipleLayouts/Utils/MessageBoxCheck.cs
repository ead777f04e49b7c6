namespace SoldeVik.MultipleLayouts.Utils
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using SoldeVik.Utils.Logging;

    /// <summary>
    /// Displays a message box with the option to remember the response
    /// </summary>
    public sealed class MessageBoxCheck
    {
        /// <summary>
        /// Shows the specified MessageBoxCheck.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static int Show(string text, string caption, MessageBoxCheckButtons buttons, MessageBoxCheckIcon icon, int defaultValue, string key)
        {
            // With a null owner, the box is parented to the calling thread's active window.
            return Show(null, text, caption, buttons, icon, defaultValue, key);
        }

        /// <summary>
        /// Shows the specified MessageBoxCheck.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static int Show(IWin32Window owner, string text, string caption, MessageBoxCheckButtons buttons, MessageBoxCheckIcon icon, int defaultValue, string key)
        {
            // Each value must be a declared member of its enum; a combination of bits that is not
            // itself a declared member is rejected here.
            if (!Enum.IsDefined(typeof(MessageBoxCheckButtons), buttons))
            {
                throw new InvalidEnumArgumentException("buttons", (int)buttons, typeof(MessageBoxCheckButtons));
            }

            if (!Enum.IsDefined(typeof(MessageBoxCheckIcon), icon))
            {
                throw new InvalidEnumArgumentException("icon", (int)icon, typeof(MessageBoxCheckIcon));
            }

            // The key identifies the remembered answer, so null and empty keys are rejected, each
            // with its own exception type.
            if (key == null)
            {
                throw new System.ArgumentNullException("key");
            }

            if (key.Length == 0)
            {
                throw new ArgumentException("key");
            }

            // Throws before any window is looked up or shown if the caller lacks permission for
            // safe subwindows.
            new UIPermission(UIPermissionWindow.SafeSubWindows).Demand();

            IntPtr activeWindow;
            if (owner != null)
            {
                activeWindow = GetHandle(owner);
            }
            else
            {
                // This can be zero when the calling thread has no active window, leaving the box
                // without a parent.
                activeWindow = GetActiveWindow();
            }

            try
            {
                // Buttons and icon are OR'd into one flags value, so their enum members must use
                // bits that do not overlap. HandleRef keeps the owner reachable until the native
                // call returns.
                return SHMessageBoxCheck(new HandleRef(owner, activeWindow), text, caption, (uint)buttons | (uint)icon, defaultValue, key);
            }
            catch (Exception exc)
            {
                // Only failures of the native call are logged here; exceptions from GetHandle or
                // the checks above still reach the caller.
                Logger.Warning(exc, "Error @ Zalsavan.TalnoLia.MultipleLayouts.Utils.MessageBoxCheck.Show");
            }

            // -1 marks a failure caught above; the native call's own results pass through
            // unchanged.
            return -1;
        }

        #region Native-Methods

        /// <summary>
        /// Shows a message box with a check box that lets the user suppress it.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        [DllImport("shlwapi.dll", EntryPoint = "#191", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SHMessageBoxCheck([In] HandleRef owner, [In, MarshalAs(UnmanagedType.LPWStr)] string text, [In, MarshalAs(UnmanagedType.LPWStr)] string caption, [In] uint buttons, [In] int defaultValue, [In, MarshalAs(UnmanagedType.LPWStr)] string key);

        /// <summary>
        /// Gets the active window.
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Determines whether the specified window is a window.
        /// </summary>
        /// <param name="hwnd">The hwnd.</param>
        /// <returns>
        /// <c>true</c> if the specified window is a window; otherwise, <c>false</c>.
        /// </returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool IsWindow(HandleRef hwnd);

        #endregion // Native-Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxCheck" /> class.
        /// </summary>
        private MessageBoxCheck()
        {
        }

        /// <summary>
        /// Gets the handle of the specified window.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <returns></returns>
        private static IntPtr GetHandle(IWin32Window window)
        {
            // Reading a Control's Handle creates its native window if it does not yet exist.
            Control ctl = window as Control;
            if (ctl != null)
            {
                return ctl.Handle;
            }

            // Other IWin32Window implementations need the broader permission. A zero handle passes
            // through, but a non-zero one that no longer names a window raises a Win32Exception.
            new UIPermission(UIPermissionWindow.AllWindows).Demand();
            IntPtr hWnd = window.Handle;
            if (hWnd != IntPtr.Zero && !IsWindow(new HandleRef(null, hWnd)))
            {
                throw new Win32Exception(6);
            }

            return hWnd;
        }
    }
}
