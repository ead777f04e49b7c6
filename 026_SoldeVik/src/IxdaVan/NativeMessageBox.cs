using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using SoldeVik.MultipleLayouts.Utils;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
	/// <summary>
	/// Shows the shell message box with a "don't show again" check box.
	/// </summary>
	internal sealed class NativeMessageBox
	{
		[DllImport("shlwapi.dll", EntryPoint = "#191", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SHMessageBoxCheck([In] HandleRef hWnd, [In] string text, [In] string caption, [In] uint type, [In] int defaultResult, [In] string registryValue);

		[DllImport("user32.dll", EntryPoint = "IsWindow", CharSet = CharSet.Auto)]
		private static extern bool IsWindow(HandleRef hWnd);

		private NativeMessageBox()
		{
		}

		private static IntPtr GetSafeHandle(IWin32Window owner)
		{
			Control control = owner as Control;
			if (control != null)
			{
				return control.Handle;
			}
			new UIPermission(UIPermissionWindow.AllWindows).Demand();
			IntPtr handle = owner.Handle;
			if (handle == IntPtr.Zero)
			{
				return handle;
			}
			HandleRef handleRef = new HandleRef(null, handle);
			if (!IsWindow(handleRef))
			{
				throw new Win32Exception(6);
			}
			return handle;
		}

		/// <overloads>
		/// Displays a message box with a check box.
		/// </overloads>
		/// <summary>
		/// Displays a message box with specified text, caption, buttons, icon, default result and check box value.
		/// </summary>
		/// <returns>
		/// The result of the message box, or -1 when it could not be displayed.
		/// </returns>
		/// <param name="content">The text to display in the message box.</param>
		/// <param name="title">The text to display in the title bar of the message box.</param>
		/// <param name="buttons">Defines the button or buttons to appear on the message box. </param>
		/// <param name="icon">An icon to appear in the message box. </param>
		/// <param name="defaultButton">The result returned when the message box is not shown.</param>
		/// <param name="checkText">The value under which the check box state is stored.</param>
		/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
		/// The values do not belong to their respective enumerations.
		/// </exception>
		/// <exception cref="T:System.ArgumentException">
		/// <para><paramref name="checkText"/> cannot be an empty string ("").</para>
		/// </exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// <para><paramref name="checkText"/> is <see langword="null"/>.</para>
		/// </exception>
		public static int ShowMessageBox(string content, string title, MessageBoxCheckButtons buttons, MessageBoxCheckIcon icon, int defaultButton, string checkText)
		{
			return ShowMessageBox(null, content, title, buttons, icon, defaultButton, checkText);
		}

		/// <summary>
		/// Displays a message box with specified owner, text, caption, buttons, icon, default result and check box value.
		/// </summary>
		/// <returns>
		/// The result of the message box, or -1 when it could not be displayed.
		/// </returns>
		/// <param name="owner">Defines the owner window for the message box.</param>
		/// <param name="content">The text to display in the message box.</param>
		/// <param name="title">The text to display in the title bar of the message box.</param>
		/// <param name="buttons">Defines the button or buttons to appear on the message box. </param>
		/// <param name="icon">An icon to appear in the message box. </param>
		/// <param name="defaultButton">The result returned when the message box is not shown.</param>
		/// <param name="checkText">The value under which the check box state is stored.</param>
		/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
		/// The values do not belong to their respective enumerations.
		/// </exception>
		/// <exception cref="T:System.ArgumentException">
		/// <para><paramref name="checkText"/> cannot be an empty string ("").</para>
		/// </exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// <para><paramref name="checkText"/> is <see langword="null"/>.</para>
		/// </exception>
		public static int ShowMessageBox(IWin32Window owner, string content, string title, MessageBoxCheckButtons buttons, MessageBoxCheckIcon icon, int defaultButton, string checkText)
		{
			if (!Enum.IsDefined(typeof(MessageBoxCheckButtons), buttons))
			{
				throw new InvalidEnumArgumentException("buttons", (int)buttons, typeof(MessageBoxCheckButtons));
			}
			if (!Enum.IsDefined(typeof(MessageBoxCheckIcon), icon))
			{
				throw new InvalidEnumArgumentException("icon", (int)icon, typeof(MessageBoxCheckIcon));
			}
			if (checkText == null)
			{
				throw new ArgumentNullException("checkText");
			}
			if (checkText.Length == 0)
			{
				throw new ArgumentException("checkText");
			}
			new UIPermission(UIPermissionWindow.SafeSubWindows).Demand();
			IntPtr hWndParent = ((owner == null) ? NativeMethods.GetActiveWindow() : GetSafeHandle(owner));
			try
			{
				return SHMessageBoxCheck(new HandleRef(owner, hWndParent), content, title, (uint)buttons | (uint)icon, defaultButton, checkText);
			}
			catch (Exception ex)
			{
				Logger.Warning(ex, "CumbersomeMessageBox.Show(): Could not display MessageBox");
				return -1;
			}
		}
	}
}
