using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtSortFeaturesFieldsControlVM : XtFieldsControlVM
    {
        private int _sortMonitorCounter;
        private ICommand _toggleSortOrderCmd;

        public event EventHandler SortOrderChanged;

        public XtSortFeaturesFieldsControlVM(
            Tools.IXtTool tool, XtBaseToolVM toolVM, Core.IXtParameter parameter = null) :
            base(tool, toolVM, true, parameter, false)
        {
        }

        public ICommand ToggleSortOrderCommand
            => _toggleSortOrderCmd ?? (_toggleSortOrderCmd = new RelayCommand(
                   o => ToggleSortOrderImpl(o as XtSortFeaturesFieldViewModel),
                   o => o is XtSortFeaturesFieldViewModel));

        protected override XtFieldViewModelSimple CreateFieldViewModel(Core.IXtField xtField) 
            => new XtSortFeaturesFieldViewModel(xtField);

        protected override void WirePropertyChangedEvent(XtFieldViewModelSimple fieldViewModel)
        {
            base.WirePropertyChangedEvent(fieldViewModel);

            PropertyChangedEventManager.AddListener(
                fieldViewModel, this, XtSortFeaturesFieldViewModel.PropertyNames.SortOrderName);
        }

        protected override void HandleFieldViewModelPropertyChanged(XtFieldViewModelSimple fieldViewModel, string propertyName)
        {
            if (string.CompareOrdinal(propertyName, XtFieldViewModelSimple.PropertyNames.IsSelectedPropertyName) == 0)
            {
                try
                {
                    ++_sortMonitorCounter;

                    // Don't handle events while the SortOrder property is automatically changed below.
                    if (fieldViewModel.IsSelected)
                    {
                        // Automatically assign sort order Ascending for checked fields that don't have a sort order yet.
                        if (fieldViewModel is XtSortFeaturesFieldViewModel sortVM && sortVM.SortOrder == SortOrder.None)
                            sortVM.SortOrder = SortOrder.Ascending;

                        if (!CheckedFields.Contains(fieldViewModel))
                            CheckedFields.Add(fieldViewModel);
                    }
                    else
                    {
                        // Automatically assign sort order None for unchecked fields that don't have the property already set for None.
                        if (fieldViewModel is XtSortFeaturesFieldViewModel sortVM && sortVM.SortOrder != SortOrder.None)
                            sortVM.SortOrder = SortOrder.None;

                        CheckedFields.Remove(fieldViewModel);
                    }
                }
                finally
                {
                    --_sortMonitorCounter;
                }
                NotifyCheckedFieldsChanged();
            }
            else if (string.CompareOrdinal(propertyName, XtSortFeaturesFieldViewModel.PropertyNames.SortOrderName) == 0 &&
                _sortMonitorCounter == 0) // Don't handle events while the IsSelected property is automatically changed above.
            {
                // Update the whole parameter when a field's sort order changes so that
                // the value as represented by other parameter views is kept updated.

                OnSortOrderChanged(EventArgs.Empty);

                if (_parameter != null)
                    _tool.UpdateParameters(_toolVM.Parameters);
            }
        }

        private void ToggleSortOrderImpl(XtSortFeaturesFieldViewModel fieldVM)
        {
            // Toggle between ascending and descending
            fieldVM.SortOrder = fieldVM.SortOrder == SortOrder.Ascending
                ? SortOrder.Descending
                : SortOrder.Ascending;
        }

        protected virtual void OnSortOrderChanged(EventArgs e)
        {
            var handler = SortOrderChanged;
            handler?.Invoke(this, e);
        }
    }
}
