/*
 * A UserControl base whose ValueChanged event is muted while any BeginInitialize call is still
 * unmatched. Calls nest, and extra EndInitialize calls leave the count at zero.
 */
using System;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
	public class InitializableUserControl : UserControl
	{
		private int _beginInitializeCount = 0;

		public event EventHandler ValueChanged;

		protected void BeginInitialize()
		{
			_beginInitializeCount++;
		}

		protected void EndInitialize()
		{
			_beginInitializeCount--;

			if (_beginInitializeCount < 0)
			{
				_beginInitializeCount = 0;
			}
		}

		protected void OnValueChanged(object sender, EventArgs e)
		{
			if (_beginInitializeCount != 0)
			{
				return;
			}
			
			EventHandler temp = ValueChanged;
			if (temp != null)
			{
				temp(this, e);
			}
		}
	}
}
