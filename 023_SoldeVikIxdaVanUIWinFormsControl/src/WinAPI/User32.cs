using System;
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI
{
	public static class User32
	{
		/// <summary>
		/// A zero window handle gives the device context of the whole screen.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(HandleRef hWnd);

		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);
	}
}
