/*
 * A named integer counter for display, whose name must be non-blank and whose value raises
 * changing and changed notifications only when it actually changes.
 */
using System;
using SoldeVik.IxdaVan.UI.ViewModel;
namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
	public class XtStatisticsItemVM : XtBaseVM
	{
		private int _value;

		public XtStatisticsItemVM(string displayName, int value = 0)
		{
			// A null name raises ArgumentNullException, while an empty or whitespace name raises
			// ArgumentException.
			if (displayName == null)
				throw new ArgumentNullException(nameof(displayName));

			if (string.IsNullOrWhiteSpace(displayName))
				throw new ArgumentException("StatisticsDisplayName cannot be empty", nameof(displayName));

			DisplayName = displayName;
			// Setting the field directly means construction raises no change notifications.
			_value = value;
		}

		public string DisplayName { get; }

		public int Value
		{
			get
			{
				return _value;
			}

			set
			{
				// Assigning the current value raises no events.
				if (_value != value)
				{
					OnPropertyChanging(nameof(Value));
					_value = value;
					OnPropertyChanged(nameof(Value));
				}
			}
		}

		public override string ToString()
		{
			return string.Format("DisplayName = '{0}', Value = {1}", DisplayName, Value);
		}
	}
}
