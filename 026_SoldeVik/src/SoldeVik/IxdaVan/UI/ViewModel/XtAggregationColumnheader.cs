/*
 * Holds the enabled and selection state of one aggregation column header, and announces selection
 * changes through property-change notifications and the SelectedChanged event. Selected can change
 * only while Enabled is true, so turning Enabled off first clears the selection and then locks it.
 */
using System;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtAggregationColumnHeader : XtBaseVM
    {
        public event EventHandler SelectedChanged;

        private static class PropertyNames {
            public static readonly string EnabledPropertyName = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName((XtAggregationColumnHeader h) => h.Enabled);
            public static readonly string SelectedPropertyName = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName((XtAggregationColumnHeader h) => h.Selected);
        }

        bool _enabled;
        public bool Enabled {
            get { return _enabled; }
            set {
                // Disabling clears Selected before _enabled goes false, because the Selected
                // setter ignores writes once Enabled is false; doing these two steps in the other
                // order would leave a disabled header still selected.
                if (value == _enabled)
                    return;

                if (!value)
                    Selected = false;

                _enabled = value;
            }
        }

        private Nullable<bool> _selected = false;
        public Nullable<bool> Selected {
            get { return _selected; }
            set {
                // Null is a third state, distinct from false; null == null counts as no change, so
                // no notifications are raised.
                if (value == _selected || !Enabled)
                    return;

                OnPropertyChanging(PropertyNames.SelectedPropertyName);
                _selected = value;
                OnPropertyChanged(PropertyNames.SelectedPropertyName);
                OnSelectedChanged();
            }
        }

        public string DisplayName { get; private set; }
        public AggregationType Aggregation { get; private set; }

        public XtAggregationColumnHeader(AggregationType aggregation) {
            DisplayName = aggregation.ToString();
            Aggregation = aggregation;
        }

        void OnSelectedChanged() {
            SelectedChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
