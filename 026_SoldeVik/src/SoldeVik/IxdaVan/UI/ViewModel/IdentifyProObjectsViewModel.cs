/*
 * Holds the layers and tables of an identify result as TocItemViewModel roots, each carrying
 * ObjectViewModel children, and exposes them to a tree control through the default collection
 * view. An instance can be built empty, from existing toc items, from a flat list of identified
 * objects grouped by parent tag, or as a copy of another instance. GetChildren and HasChildren
 * answer the tree's queries. Sort applies a name order to the roots and passes it down, and
 * GetByTag finds a root by its original layer or table object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class IdentifyProObjectsViewModel : ObservableCollectionAdv<TocItemViewModel>, ITreeModel
    {
        private IErrorHandler _errorHandler;
        private IAvailabilityChecker _checker;

        public IdentifyProObjectsViewModel(IErrorHandler errorHandler, IAvailabilityChecker checker)
        {
            _errorHandler = errorHandler;
            _checker = checker;
            LayersView = CollectionViewSource.GetDefaultView(this);
        }

        public IdentifyProObjectsViewModel(IErrorHandler errorHandler, IAvailabilityChecker checker,
            IEnumerable<TocItemViewModel> tocItems,
            bool useDisplayExpression,
            IXtIdentifyObject objToSkip)
        {
            _errorHandler = errorHandler;
            _checker = checker;
            // New toc item and object view models are built from the source models instead of
            // reusing the given ones, so each new object points at its new parent.
            AddRange(tocItems.Select(a =>
            {
                var tocItem = new TocItemViewModel(a.Model);
                tocItem.Objects.AddRange(a.Objects.Select(a1 => new ObjectViewModel(_errorHandler, checker, a1.Model, tocItem, objToSkip) {UseDisplayName = useDisplayExpression}));
                return tocItem;
            }));
            LayersView = CollectionViewSource.GetDefaultView(this);
        }

        public IdentifyProObjectsViewModel(IErrorHandler errorHandler, IAvailabilityChecker checker,
            IEnumerable<IXtIdentifyObject> objects, bool useDisplayExpression, IXtIdentifyObject objToSkip)
        {
            _errorHandler = errorHandler;
            _checker = checker;

            if (objects != null)
                foreach (var group in objects.GroupBy(x => x.ParentTocItemTag))
                {
                    // The first object of each group supplies the parent toc item for the whole
                    // group.
                    TocItemViewModel tocItemViewModel = new TocItemViewModel(group.First().ParentTocItem);
                   
                    List<ObjectViewModel> list = new List<ObjectViewModel>();
                    foreach (IXtIdentifyObject objectit in group)
                    {
                        ObjectViewModel objectViewModel = new ObjectViewModel(_errorHandler, checker, objectit, tocItemViewModel, objToSkip)
                        {
                            UseDisplayName = useDisplayExpression
                        };
                        list.Add(objectViewModel);
                    }
                    tocItemViewModel.Objects.AddRange(list);
                    Add(tocItemViewModel);
                }

            LayersView = CollectionViewSource.GetDefaultView(this);
        }

        public IdentifyProObjectsViewModel(IdentifyProObjectsViewModel vm): base(vm)
        {
            _errorHandler = vm._errorHandler;
            LayersView = CollectionViewSource.GetDefaultView(this);
            // Only the first sort description of the source view is carried over.
            if (vm.LayersView.SortDescriptions.Any())
            {
                LayersView.SortDescriptions.Add(vm.LayersView.SortDescriptions[0]);
            }
        }
        public ICollectionView LayersView { get; }
        public IEnumerable GetChildren(object parent)
        {
            if (parent == null)
            {
                return LayersView;
            }
            // A null parent means the root level. A parent that is itself an ITreeModel is asked
            // for its own root level, and any other parent has no children.
            return (parent as ITreeModel) != null ? ((ITreeModel)parent).GetChildren(null) : null;
        }
        public bool HasChildren(object parent)
        {
            IEnumerable children = GetChildren(parent);
            // The children are enumerated until one is found, so both a null result and an empty
            // one give false.
            return children != null && children.Cast<object>().Any();
        }
        internal void Sort(SortOrder sortOrder)
        {
            LayersView.SortDescriptions.Clear();

            // Any order other than Ascending or Descending leaves the roots unsorted, yet the same
            // order is still passed to every toc item.
            if (sortOrder == SortOrder.Ascending)
                LayersView.SortDescriptions.Add(new SortDescription(TocItemViewModel.PropertyNames.Name, ListSortDirection.Ascending));
            else if (sortOrder == SortOrder.Descending)
                LayersView.SortDescriptions.Add(new SortDescription(TocItemViewModel.PropertyNames.Name, ListSortDirection.Descending));

            foreach (var o in this)
            {
                o.Sort(sortOrder);
            }
        }

        internal TocItemViewModel GetByTag(object tag)
        {
            if (tag == null) return null;
            foreach (TocItemViewModel category in this)
            {
                var layer = category.Model as IXtLayer;
                // Tags are compared by reference through object == against the wrapped original
                // object of a layer or standalone table.
                if (layer != null && tag == layer.OriginalObject) return category;

                var table = category.Model as IXtStandaloneTable;
                if (table != null && tag == table.OriginalObject)
                {
                    return category;
                }
            }

            return null;
        }

    }
}
