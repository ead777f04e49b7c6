/*
 * Control view model that shows an enum-valued parameter as a list of selectable items with a
 * label, tooltip and watermark. Each text property returns its own override when one is set and
 * otherwise falls back to the parameter: Label to DisplayName, Tooltip to Description and
 * Watermark to Tooltip. Choosing an item writes that item's RealValue into the parameter's Value,
 * so the parameter holds the current selection. Setters raise a changing notification before they
 * store the new value and a changed notification after.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Common.Converters;

namespace SoldeVik.IxdaVan.UI.ViewModel.ControlVMs
{
    public class EnumSimpleControlVM<TEnum> : XtBaseControlVM where TEnum : struct
    {
        protected IXtParameter _parameter;
        private readonly System.Collections.Generic.List<EnumUIItem<TEnum>> _allItems;
        private string _label;
        private string _tooltip;
        private string _watermark;
        private bool _showLabel;
        public ICommand SelectItemByEnterOrMouseLeftButtonCommand { get; }
        public bool Visible { get; set; }

        public string Tooltip
        {
            // An empty override counts as unset, so assigning "" brings back the parameter's
            // Description.
            get { return !string.IsNullOrEmpty(_tooltip) ? _tooltip : _parameter.Description; }
            set
            {
                // The new value is compared with the effective value, fallback included. If
                // _tooltip is null and Description is "Width", assigning "Width" returns here and
                // leaves _tooltip null.
                if (value == Tooltip) return;
                OnPropertyChanging(nameof(Tooltip));
                _tooltip = value;
                OnPropertyChanged(nameof(Tooltip));
            }
        }

        public string Watermark
        {
            get { return !string.IsNullOrEmpty(_watermark) ? _watermark : _parameter.Tooltip; }
            set
            {
                if (value == Watermark) return;
                OnPropertyChanging(nameof(Watermark));
                _watermark = value;
                OnPropertyChanged(nameof(Watermark));
            }
        }

        public bool Enabled => _parameter.Enabled;

        public IXtParameter Parameter => _parameter;

        public string Label
        {
            get { return !string.IsNullOrEmpty(_label) ? _label : _parameter.DisplayName; }
            set
            {
                if (value == Label) return;
                OnPropertyChanging(nameof(Label));
                _label = value;
                OnPropertyChanged(nameof(Label));
            }
        }

        public bool ShowLabel
        {
            get { return _showLabel; }
            set
            {
                if (value == _showLabel) 
                    return;
                OnPropertyChanging(nameof(ShowLabel));
                _showLabel = value;
                OnPropertyChanged(nameof(ShowLabel));
            }
        }

        /// <summary>
        /// Each read builds a new collection copied from _allItems, so changes made to the returned
        /// collection never reach _allItems.
        /// </summary>
        public ObservableCollection<EnumUIItem<TEnum>> AllItems => new ObservableCollection<EnumUIItem<TEnum>>(_allItems);

        private EnumUIItem<TEnum> _selectedItem;
        public EnumUIItem<TEnum> SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value == _selectedItem)
                    return;

                // Changing is raised before both the field and the parameter are updated, and
                // changed only after both, so changed listeners see the parameter already holding
                // the new enum value.
                OnPropertyChanging(() => SelectedItem);
                _selectedItem = value;
                ((_parameter as XtEnumValueParameter<TEnum>).Value) = value.RealValue;
                OnPropertyChanged(() => SelectedItem);
            }
        }

        /// <summary>
        /// Casts an untyped argument; a non-null argument of any other type throws
        /// InvalidCastException.
        /// </summary>
        private void SetSelectedItem(object item)
        {
            SelectedItem = (EnumUIItem<TEnum>) item;
        }
    }
}
