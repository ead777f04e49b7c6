using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsAPI.CodePack;

namespace ObriNo.UI.Controls
{
	/// <summary>
	/// Progress bar that, with ShowInTaskbar, also shows its progress on the taskbar button of
	/// ContainerControl (Windows 7 and later); a marquee shows as indeterminate.
	/// </summary>
	public class Windows7ProgressBar : ProgressBar
	{
		private ContainerControl _containerControl;
		private bool _showInTaskbar;

		[DefaultValue(null)]
		public ContainerControl ContainerControl
		{
			get
			{
				return _containerControl;
			}
			set
			{
				_containerControl = value;
				SetTaskbarProgress();
			}
		}

		[DefaultValue(false)]
		public bool ShowInTaskbar
		{
			get
			{
				return _showInTaskbar;
			}
			set
			{
				if (_showInTaskbar == value)
					return;

				_showInTaskbar = value;
				if (_showInTaskbar)
					SetTaskbarProgress();
				else if (_containerControl != null && _containerControl.IsHandleCreated)
					Windows7Taskbar.SetProgressState(_containerControl.Handle, TaskbarProgressBarState.NoProgress);
			}
		}

		public new int Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				base.Value = value;
				SetTaskbarProgress();
			}
		}

		public new ProgressBarStyle Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				base.Style = value;
				SetTaskbarProgress();
			}
		}

		private void SetTaskbarProgress()
		{
			if (!_showInTaskbar || _containerControl == null || !_containerControl.IsHandleCreated)
				return;

			if (Style == ProgressBarStyle.Marquee)
			{
				Windows7Taskbar.SetProgressState(_containerControl.Handle, TaskbarProgressBarState.Indeterminate);
			}
			else
			{
				Windows7Taskbar.SetProgressState(_containerControl.Handle, TaskbarProgressBarState.Normal);
				Windows7Taskbar.SetProgressValue(_containerControl.Handle, (ulong)(Value - Minimum), (ulong)(Maximum - Minimum));
			}
		}
	}
}
