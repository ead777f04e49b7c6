/*
 * Keeps an observable list of per-class view models in step with a LabelingData model and writes
 * edits back to it. UpdateLabelClasses rebuilds the list from
 * ThemeMapBuilder.EnumerateAnnotationClasses and hooks every item's PropertyChanged. A property
 * change on an item is written back through ThemeMapBuilder.UpdateAnnotationClass at the item's
 * list position. Removing an item passes its model to ThemeMapBuilder.RemoveStaleAnnotations. The
 * Model field and the collection handlers are the shared state, so swapping the collection must go
 * through UpdateLabelClasses to keep subscriptions consistent.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using ESRI.ArcGIS.Editor;
using SoldeVik.Utils.Configurator;
using  SoldeVik.IxdaVan.Tools.Enums;
using  SoldeVik.IxdaVan.Tools.ThematicMapper;
using IxdaVan;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class LabelingDataViewModel : DynamicViewModel<LabelingData>
    {
        #region ctor
        public LabelingDataViewModel(LabelingData labelingData) : base(labelingData)
        {
           UpdateLabelClasses(labelingData);
        }

        /// <summary>
        /// Can be called again with new data; it replaces the model and the whole list.
        /// </summary>
        public void UpdateLabelClasses(LabelingData labelingData)
        {
            Model = labelingData;

            // The old list is unhooked before Clear, so its Reset notification never reaches the
            // handler and nothing is written back to the model while it is emptied.
            if (LabelClassesViewModel != null)
            {
                LabelClassesViewModel.CollectionChanged -=
                    LabelClasses_CollectionChanged;

                LabelClassesViewModel.Clear();
            }

            // A null LabelingData or null Data yields an empty list. Each class view model is
            // subscribed as the lazy Select is enumerated by the collection constructor.
            LabelClassesViewModel = labelingData != null && labelingData.Data != null
                ? new ObservableCollection<LabelClassViewModel>(
                    ThemeMapBuilder.EnumerateAnnotationClasses(labelingData).Select(
                        f =>
                            {
                                var v = new LabelClassViewModel(f);
                                v.PropertyChanged += LabelClassViewModel_PropertyChanged;
                                return v;
                            })
                    )
                : new ObservableCollection<LabelClassViewModel>();

            // Attached last, so later Add and Remove calls on the new list are tracked.
            LabelClassesViewModel.CollectionChanged += LabelClasses_CollectionChanged;
        }


        /// <summary>
        /// Only Add and Remove are handled. Replace, Move and Reset change no subscriptions and
        /// write nothing to the model.
        /// </summary>
        void LabelClasses_CollectionChanged(object sender,
           System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        var s = e.NewStartingIndex;
                        foreach (object newItem in e.NewItems)
                        {
                            var item = newItem as LabelClassViewModel;
                            if (item != null)
                                item.PropertyChanged += LabelClassViewModel_PropertyChanged;
                        }
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        foreach (object oldItem in e.OldItems)
                        {
                            var item = oldItem as LabelClassViewModel;
                            if (item != null)
                            {
                                // The model is updated before the handler is detached, while the
                                // removed view model still holds its AnnotationClass.
                                ThemeMapBuilder.RemoveStaleAnnotations(Model, item.Model);
                                item.PropertyChanged -= LabelClassViewModel_PropertyChanged;
                            }
                        }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    break;
            }
            OnPropertyChanged("ClassesViewModel");
        }

        /// <summary>
        /// Uses list position as the annotation class index. For example, any property change on
        /// the item at position 2 calls UpdateAnnotationClass(Model, 2, item.Model). A sender not
        /// in the list (IndexOf returns -1) is ignored.
        /// </summary>
        public void LabelClassViewModel_PropertyChanged(
            object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var classViewModel = sender as LabelClassViewModel;
            if (classViewModel != null)
            {
                var index = LabelClassesViewModel.IndexOf(classViewModel);
                if (index != -1)
                {
                    ThemeMapBuilder.UpdateAnnotationClass(Model, index, classViewModel.Model);
                }
            }
            OnPropertyChanged("ClassesViewModel");
        }

        #endregion

        private ObservableCollection<LabelClassViewModel> _labelClassesViewModel;
        public ObservableCollection<LabelClassViewModel> LabelClassesViewModel
        {
            get { return _labelClassesViewModel; }
            set
            {
                // Notifies only when a different collection instance is assigned.
                if (_labelClassesViewModel != value)
                {
                    _labelClassesViewModel = value;
                    OnPropertyChanged(() => LabelClassesViewModel);
                }
            }
        }
    }
}
