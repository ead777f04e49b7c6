/*
 * Backs a wizard page for input dataset options: a decimal separator chosen from dot, comma or a
 * custom entry, and a set of sort-by fields with their sort orders. The constructor builds the
 * separator choices, reads the stored separator to preselect one, and wires up the sort control's
 * change events. Picking a choice, or editing the selected choice's separator, writes that
 * separator into the string control view model. Each change to the sort selection or sort order
 * pushes the checked fields into the sort parameter, or into the page's primary parameter when
 * only one field can be selected. Dispose releases both control view models and detaches the sort
 * handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtInputDatasetOptionsPageViewModel : XtBaseParamPageVM
    {
        private readonly XtStringControlVM _numberDecimalSeparatorStringControlVM;
        private ICollectionView _numberDecimalSeparatorCollectionView;
        /// <summary>
        /// Ordered dot, comma, then the custom entry, so the constructor's FirstOrDefault match
        /// checks the fixed entries before the custom one.
        /// </summary>
        private ObservableCollection<NumberDecimalSeparatorItemViewModel> _numberDecimalSeparators;
        /// <summary>
        /// The choice whose Separator changes are listened to; only this item is subscribed at any
        /// time.
        /// </summary>
        private NumberDecimalSeparatorItemViewModel _selectedNumberDecimalSeparatorItem;

        private XtSortFeaturesFieldsControlVM _sortByFieldsControlVM;

        public XtInputDatasetOptionsPageViewModel(Tools.IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "")
        {
            _title = Properties.Resources.ModifyTableInputDatasetOptionsPage_DisplayName;

            _numberDecimalSeparators = new ObservableCollection<NumberDecimalSeparatorItemViewModel>
            {
                new NumberDecimalSeparatorItemViewModel(Properties.Resources.ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Dot_DisplayName, ".").AsReadonly(),
                new NumberDecimalSeparatorItemViewModel(Properties.Resources.ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Comma_DisplayName, ",").AsReadonly()
            };

            // Kept in a local so it can serve as the fallback selection when the stored separator
            // matches neither fixed entry.
            var customDecimalSeparatorItemVM = new NumberDecimalSeparatorItemViewModel(Properties.Resources.ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Custom_DisplayName);
            _numberDecimalSeparators.Add(customDecimalSeparatorItemVM);

            // Must be created before SelectedNumberDecimalSeparatorItem is set below, because the
            // setter writes into this control view model.
            _numberDecimalSeparatorStringControlVM = new XtStringControlVM(tool, toolVM, NumberDecimalSeparatorParam);
            // Example: a stored value of " , " trims to "," and selects the comma entry, and ";"
            // falls back to the custom entry. A null, empty or whitespace-only value leaves
            // nothing selected.
            var numberDecimalSeparator = _numberDecimalSeparatorStringControlVM.Value == null ? null : _numberDecimalSeparatorStringControlVM.Value.Trim();
            if (!string.IsNullOrEmpty(numberDecimalSeparator))
            {
                var selectedNumberDecimalSeparatorItemVM =
                    _numberDecimalSeparators.FirstOrDefault(a => string.Equals(a.Separator, numberDecimalSeparator, StringComparison.OrdinalIgnoreCase)) ??
                    customDecimalSeparatorItemVM;

                SelectedNumberDecimalSeparatorItem = selectedNumberDecimalSeparatorItemVM;
            }

            _sortByFieldsControlVM = new XtSortFeaturesFieldsControlVM(tool, toolVM, SortByFieldsParam);
            _sortByFieldsControlVM.SelectionChanged += SortByFieldsControlVM_SelectionChanged;
            _sortByFieldsControlVM.SortOrderChanged += SortByFieldsControlVM_SortOrderChanged;
        }

        private XtStringValueParameter NumberDecimalSeparatorParam { get { return _toolVM.Parameters["number_decimal_separator"] as XtStringValueParameter; } }
        private IXtParameterizedFieldsParameter<SortOrder> SortByFieldsParam { get { return _toolVM.Parameters["sort_by_fields_param"] as IXtParameterizedFieldsParameter<SortOrder>; } }

        /// <summary>
        /// When the separator parameter is enabled, completeness depends only on its being
        /// non-empty. A missing or disabled parameter counts as complete, provided the base page
        /// is.
        /// </summary>
        public override bool Complete
        {
            get
            {
                if (!base.Complete)
                    return false;

                var numberDecimalSeparatorParam = NumberDecimalSeparatorParam;
                if (numberDecimalSeparatorParam != null && numberDecimalSeparatorParam.ParamType == XtParameterType.Enabled)
                {
                    return !numberDecimalSeparatorParam.IsEmpty;
                }

                return true;
            }
        }

        /// <summary>
        /// Only the separator control contributes messages; the sort fields control is not
        /// consulted.
        /// </summary>
        public override string Error
        {
            get
            {
                return _numberDecimalSeparatorStringControlVM.Error;
            }
        }

        public override string Warning
        {
            get
            {
                return _numberDecimalSeparatorStringControlVM.Warning;
            }
        }

        public XtStringControlVM NumberDecimalSeparatorVM { get { return _numberDecimalSeparatorStringControlVM; } }
        public XtSortFeaturesFieldsControlVM SortByFieldsVM { get { return _sortByFieldsControlVM; } }

        public NumberDecimalSeparatorItemViewModel SelectedNumberDecimalSeparatorItem
        {
            get { return _selectedNumberDecimalSeparatorItem; }
            // Items are compared by reference. The Separator listener moves from the old item to
            // the new one through PropertyChangedEventManager, a WPF weak event manager, so the
            // items' events do not keep the page alive. Setting null removes the listener and
            // leaves the stored separator value unchanged.
            set
            {
                if (_selectedNumberDecimalSeparatorItem != value)
                {
                    if (_selectedNumberDecimalSeparatorItem != null)
                    {
                        PropertyChangedEventManager.RemoveHandler(_selectedNumberDecimalSeparatorItem, HandleCustomDecimalSeparatorPropertyChangedEvent, ReflectionUtils.GetPropertyName<NumberDecimalSeparatorItemViewModel, string>(a => a.Separator));
                    }

                    OnPropertyChanging(() => SelectedNumberDecimalSeparatorItem);
                    _selectedNumberDecimalSeparatorItem = value;
                    if (_selectedNumberDecimalSeparatorItem != null)
                    {
                        PropertyChangedEventManager.AddHandler(_selectedNumberDecimalSeparatorItem, HandleCustomDecimalSeparatorPropertyChangedEvent, ReflectionUtils.GetPropertyName<NumberDecimalSeparatorItemViewModel, string>(a => a.Separator));
                    }
                    OnPropertyChanged(() => SelectedNumberDecimalSeparatorItem);

                    // Runs after the change notifications, so selecting an entry copies its
                    // separator into the string control right away.
                    UpdateNumberDecimalSeparator(_selectedNumberDecimalSeparatorItem);
                }
            }
        }

        public ICollectionView NumberDecimalSeparators
        {
            // Cached because each call would otherwise wrap the list in a new read-only
            // collection, and GetDefaultView would hand bindings a different view each time.
            get { return _numberDecimalSeparatorCollectionView ?? (_numberDecimalSeparatorCollectionView = CollectionViewSource.GetDefaultView(new ReadOnlyObservableCollection<NumberDecimalSeparatorItemViewModel>(_numberDecimalSeparators))); }
        }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new View.XtInputDatasetOptionsPage();
        }

        protected override void Dispose(bool disposing)
        {
            // Child controls are released only on the first explicit disposal. The sort control's
            // handlers are removed before it is disposed, and the base Dispose always runs.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_numberDecimalSeparatorStringControlVM != null)
                        _numberDecimalSeparatorStringControlVM.Dispose();

                    if (_sortByFieldsControlVM != null)
                    {
                        _sortByFieldsControlVM.SortOrderChanged -= SortByFieldsControlVM_SortOrderChanged;
                        _sortByFieldsControlVM.SelectionChanged -= SortByFieldsControlVM_SelectionChanged;

                        _sortByFieldsControlVM.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }

        private void HandleCustomDecimalSeparatorPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            // Ignores notifications from an item that is no longer selected, so only the current
            // choice writes the separator.
            if (_selectedNumberDecimalSeparatorItem == sender)
            {
                UpdateNumberDecimalSeparator(_selectedNumberDecimalSeparatorItem);
            }
        }

        private void UpdateNumberDecimalSeparator(NumberDecimalSeparatorItemViewModel item)
        {
            // A null item, as after clearing the selection, leaves the control's value as it was.
            if (item != null)
            {
                _numberDecimalSeparatorStringControlVM.Value = item.Separator;
            }
        }

        private void SortByFieldsControlVM_SelectionChanged(object sender, EventArgs e)
        {
            UpdateParameter();
        }

        private void SortByFieldsControlVM_SortOrderChanged(object sender, EventArgs e)
        {
            UpdateParameter();
        }

        private void UpdateParameter()
        {
            // Multiselect mode writes every checked field to the sort parameter. Single-select
            // mode writes only the first checked field to the primary parameter.
            var isMultiselect = _sortByFieldsControlVM.IsMultiselect;
            if (isMultiselect)
            {
                var sortByFieldsParam = SortByFieldsParam;
                var param = sortByFieldsParam as IXtParameterizedFieldsParameter<SortOrder>;
                if (param != null)
                {
                    // Each checked field becomes a pair of its model and its sort order, with the
                    // order cast to nullable to fit the parameter's tuple type. Select is
                    // deferred, so the value assigned is a query over CheckedFields rather than a
                    // materialised list. The return skips the plain fields branch below.
                    param.SelectedParameterizedFields =
                        _sortByFieldsControlVM.CheckedFields.OfType<XtSortFeaturesFieldViewModel>().
                        Select(f => Tuple.Create(f.Model, (SortOrder?)f.SortOrder));
                    return;
                }

                var fieldsParam = sortByFieldsParam as IXtFieldsParameter;
                if (fieldsParam != null)
                {
                    fieldsParam.SelectedFields = _sortByFieldsControlVM.CheckedFields.Select(f => f.Model);
                }
            }
            else
            {
                // The first checked field, if any, is set on the primary parameter, which must
                // then be an XtFieldParameter or the cast throws. With nothing checked, the
                // control's FieldName is stored as the parameter's text instead.
                var field = _sortByFieldsControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
                if (field != null)
                {
                    ((XtFieldParameter)PrimaryParam).SelectedField = field;
                }
                else
                {
                    PrimaryParam.ValueAsText = _sortByFieldsControlVM.FieldName;
                }
            }
        }
    }
}
