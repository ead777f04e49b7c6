using System;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsAPI.CodePack
{
	/// <summary>Indicates the state of the Windows taskbar progress button.</summary>
	public enum TaskbarProgressBarState
	{
		/// <summary>No progress is displayed.</summary>
		NoProgress = 0x00,
		/// <summary>The progress is indeterminate (marquee).</summary>
		Indeterminate = 0x01,
		/// <summary>Normal progress is displayed.</summary>
		Normal = 0x02,
		/// <summary>An error occurred (red).</summary>
		Error = 0x04,
		/// <summary>The operation is paused (yellow).</summary>
		Paused = 0x08
	}

	/// <summary>Exposes method that is used to access the taskbar in Windows 7.</summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
	internal interface ITaskbarList3
	{
		/// <summary>
		/// Members must stay in the native vtable order; reordering or inserting one would make
		/// calls land on the wrong native slot.
		/// </summary>
		[PreserveSig]
		void HrInit();

		[PreserveSig]
		void AddTab(IntPtr hwnd);

		[PreserveSig]
		void DeleteTab(IntPtr hwnd);

		[PreserveSig]
		void ActivateTab(IntPtr hwnd);

		[PreserveSig]
		void SetActiveAlt(IntPtr hwnd);

		[PreserveSig]
		void MarkFullscreenWindow(
			IntPtr hwnd,
			[MarshalAs(UnmanagedType.Bool)] bool fFullscreen);

		/// <summary>
		/// Without PreserveSig a failing HRESULT from this call is raised as an exception.
		/// </summary>
		void SetProgressValue(IntPtr hwnd, UInt64 ullCompleted, UInt64 ullTotal);

		void SetProgressState(IntPtr hwnd, TaskbarProgressBarState tbpFlags);
	}
}
