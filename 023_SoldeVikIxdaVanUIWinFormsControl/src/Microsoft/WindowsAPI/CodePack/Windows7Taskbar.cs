using System;

namespace Microsoft.WindowsAPI.CodePack
{
	/// <summary>
	/// Shows progress on a window's taskbar button. Only Windows 7 and later have such a taskbar;
	/// elsewhere the calls do nothing.
	/// </summary>
	public static class Windows7Taskbar
	{
		private static readonly Guid TaskbarListClassId = new Guid("56FDF344-FD6D-11d0-958A-006097C9A090");
		private static ITaskbarList3 _taskbarList;

		public static bool IsPlatformSupported
		{
			get
			{
				return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 1);
			}
		}

		private static ITaskbarList3 TaskbarList
		{
			get
			{
				if (_taskbarList == null)
				{
					_taskbarList = (ITaskbarList3)Activator.CreateInstance(Type.GetTypeFromCLSID(TaskbarListClassId));
					_taskbarList.HrInit();
				}
				return _taskbarList;
			}
		}

		public static void SetProgressState(IntPtr hwnd, TaskbarProgressBarState state)
		{
			if (IsPlatformSupported)
				TaskbarList.SetProgressState(hwnd, state);
		}

		public static void SetProgressValue(IntPtr hwnd, ulong current, ulong maximum)
		{
			if (IsPlatformSupported)
				TaskbarList.SetProgressValue(hwnd, current, maximum);
		}
	}
}
