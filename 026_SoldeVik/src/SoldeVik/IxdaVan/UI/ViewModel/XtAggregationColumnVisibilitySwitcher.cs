/*
 * Represents one aggregation type as a switchable item with a display name, a localized tooltip
 * and an Enabled flag. Assigning a new value to Enabled raises the base class's changing and
 * changed notifications, then the EnabledChanged event with the new value. Assigning the current
 * value does nothing.
 */
using System;
using System.Collections.Generic;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtAggregationColumnVisibilitySwitcher : XtBaseVM
	{
		private static class PropertyNames
		{
			public static readonly string EnabledName = ReflectionUtils.GetPropertyName((XtAggregationColumnVisibilitySwitcher x) => x.Enabled);
		}
		
		/// <summary>
		/// The constructor indexes this table directly, so an AggregationType without an entry here
		/// makes construction throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<AggregationType, string> Tooltips = new Dictionary<AggregationType, string>
		{
			{ AggregationType.FIRST,	Resources.XtAggregationControl_ColumnHeaderTooltip_FIRST },
			{ AggregationType.LAST,		Resources.XtAggregationControl_ColumnHeaderTooltip_LAST },
			{ AggregationType.COUNT,	Resources.XtAggregationControl_ColumnHeaderTooltip_COUNT },
			{ AggregationType.SUM,		Resources.XtAggregationControl_ColumnHeaderTooltip_SUM },
			{ AggregationType.AVG,		Resources.XtAggregationControl_ColumnHeaderTooltip_AVG },
			{ AggregationType.MIN,		Resources.XtAggregationControl_ColumnHeaderTooltip_MIN },
			{ AggregationType.MAX,		Resources.XtAggregationControl_ColumnHeaderTooltip_MAX },
			{ AggregationType.VAR,		Resources.XtAggregationControl_ColumnHeaderTooltip_VAR },
			{ AggregationType.STDEV,	Resources.XtAggregationControl_ColumnHeaderTooltip_STDEV },
		};

		private bool _enabled;
		public string DisplayName { get; private set; }
		public string Tooltip { get; private set; }
		
		public XtAggregationColumnVisibilitySwitcher(AggregationType  aggregation)
		{
			// Uses the enum member name as shown, so SUM displays as "SUM".
			DisplayName = aggregation.ToString();
			Tooltip = Tooltips[aggregation];
		}

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				// Leaving early means no notifications or EnabledChanged event fire for a repeated
				// value.
				if (value == _enabled)
					return;

				OnPropertyChanging(PropertyNames.EnabledName);
				_enabled = value;
				OnPropertyChanged(PropertyNames.EnabledName);

				// Raised after the field is set and PropertyChanged fires, so handlers read the
				// updated state.
				OnEnabledChanged(_enabled);
			}
		}
		
		public event EventHandler<bool> EnabledChanged;
		private void OnEnabledChanged(bool enabled)
		{
			if (EnabledChanged != null)
				EnabledChanged.Invoke(this, enabled);
		}
	}
}
