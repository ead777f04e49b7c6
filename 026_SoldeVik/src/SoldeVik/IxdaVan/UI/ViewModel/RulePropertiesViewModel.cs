/*
 * Wraps a RuleProperties model and keeps its Fields list in step with an observable collection of
 * FieldViewModel wrappers. The constructor builds one wrapper per existing model field, or an
 * empty collection when Fields is null, and then listens for collection changes. Adding wrappers
 * appends their models to Model.Fields and subscribes to their property changes; removing wrappers
 * takes their models out and unsubscribes. Any such change, and any property change of a
 * subscribed field, raises PropertyChanged with an empty name so that bindings re-read every
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SoldeVik.IxdaVan.Tools.ThematicMapper;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class RulePropertiesViewModel : DynamicViewModel<RuleProperties>
    {
        public RulePropertiesViewModel(RuleProperties rule)
            : base(rule)
        {
            if (Model.Fields != null)
                FieldsViewModel = new ObservableCollection<FieldViewModel>(Model.Fields.Select(f => new FieldViewModel(f)));
            else
                FieldsViewModel = new ObservableCollection<FieldViewModel>();

            FieldsViewModel.CollectionChanged += Fields_CollectionChanged;
        }

        private void Fields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    if (e.NewItems != null)
                    {
                        foreach (FieldViewModel myFieldViewModel in e.NewItems.OfType<FieldViewModel>())
                        {
                            if (myFieldViewModel != null)
                            {
                                myFieldViewModel.PropertyChanged += FieldViewModel_PropertyChanged;
                                Model.Fields.Add(myFieldViewModel.Model);
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:

                    // Removal touches the model only when Model.Fields still holds more entries
                    // than the removed position; for example, removing at index 3 from a
                    // five-entry list proceeds, while an index at or past the end leaves the model
                    // as it is.
                    if (Model.Fields.Count > e.OldStartingIndex)
                    {
                        foreach (FieldViewModel oldItem in e.OldItems.OfType<FieldViewModel>())
                        {
                            if (oldItem != null)
                            {
                                Model.Fields.Remove(oldItem.Model);
                                oldItem.PropertyChanged -= FieldViewModel_PropertyChanged;
                            }
                        }
                    }
                    break;

                default:
                    break;
            }

            // Raised for every action, including Replace, Move and Reset, which fall through the
            // switch without touching the model.
            OnPropertyChanged("");
        }

        private void FieldViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("");
        }

        public ObservableCollection<FieldViewModel> FieldsViewModel { get; set; }

    }
}
