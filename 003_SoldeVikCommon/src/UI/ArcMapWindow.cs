using ESRI.ArcGIS.Framework;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SoldeVik.Common.UI
{
	/// <summary>
	/// A Win32 window representing the ArcMap Window.
	/// </summary>
	[DebuggerDisplay("Handle = {Handle}")]
	public sealed class ArcMapWindow : IWin32Window
	{
		/// <summary>
		/// The handle is fixed at construction.
		/// </summary>
		private readonly IntPtr _handle;

		/// <summary>
		/// Create an instance of ArcMapWindow with the specified window handle.
		/// </summary>
		/// <param name="handle">A handle to a window.</param>
		public ArcMapWindow(IntPtr handle)
		{
			// The handle is not checked, so a zero handle is accepted.
			_handle = handle;
		}

		/// <summary>
		/// Create an instance of ArcMapWindow with the specified window handle.
		/// </summary>
		/// <param name="application">The ArcMap IApplication</param>
		/// <exception cref="ArgumentNullException"><paramref name="application"/> is <see langword="null"/>.</exception>
		public ArcMapWindow(IApplication application)
		{
			if (application == null) throw new ArgumentNullException("application");
			// IApplication.hWnd is an int and is widened into an IntPtr here.
			_handle = new IntPtr(application.hWnd);
		}

		/// <summary>
		/// Create an instance of ArcMapWindow with the specified window handle.
		/// </summary>
		/// <param name="hWnd">The ArcMap application window handle, from <see cref="IApplication"/>.hWnd.</param>
		public ArcMapWindow(int hWnd)
		{
			// This does the same conversion as the IApplication overload, without the null check.
			_handle = new IntPtr(hWnd);
		}
		
		/// <summary>
		/// Gets the handle to the window represented by the implementer.
		/// </summary>
		public IntPtr Handle
		{
			get { return _handle; }
		}
	}
}
