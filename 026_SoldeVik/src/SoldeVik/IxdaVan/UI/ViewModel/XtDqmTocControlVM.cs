/*
 * Wraps the map's table-of-contents items, keeping those that pass XtDqmTocElement.FilterTocItem,
 * as XtDqmTocElement objects and serves them to a tree through ITreeModel, with a filtered
 * collection view as the root. Selection is held twice: a tree node (SelectedItem) and its element
 * (SelectedElement). Setting the node sets the element, and the element setter raises
 * SelectionChanged. Layer-filter text is pushed to every element before the root view is refreshed
 * and a visible leaf is reselected. ChangesChanged from each element is forwarded as this object's
 * ChangesChanged. Dispose detaches handlers and disposes the elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDqmTocControlVM : XtBaseVM, IDisposable, ITreeModel, IXtDqmChanges
    {
        /// <summary>
        /// Backing delegates for the explicit event accessors below; the private raise methods
        /// invoke these fields directly, so they stay null until a handler is added.
        /// </summary>
        private EventHandler _selectionChanged;
        private EventHandler _selectionChangedByEnterOrLeftClick;
        private EventHandler _changesChanged;

        /// <summary>
        /// Makes Dispose a no-op after its first run.
        /// </summary>
        private bool _isDisposed;

        private ObservableCollectionAdv<TreeNode> _nodes;

        private ICommand _selectItemByEnterOrMouseLeftButtonCmd;
        private TreeNode _selectedItem;
        private XtDqmTocElement _selectedElement;

        private bool _showSymbols;
        private string _layersFilter;

        private readonly XtDqmTagsManager _tagsManager;
        private readonly IXtDqmIOProvider _ioProvider;

        public event EventHandler SelectionChanged
        {
            add { _selectionChanged = Delegate.Combine(_selectionChanged, value) as EventHandler; }
            remove { _selectionChanged = Delegate.Remove(_selectionChanged, value) as EventHandler; }
        }

        public event EventHandler SelectionChangedByEnterOrLeftClick
        {
            add { _selectionChangedByEnterOrLeftClick = Delegate.Combine(_selectionChangedByEnterOrLeftClick, value) as EventHandler; }
            remove { _selectionChangedByEnterOrLeftClick = Delegate.Remove(_selectionChangedByEnterOrLeftClick, value) as EventHandler; }
        }

        public event EventHandler ChangesChanged
        {
            add { _changesChanged = Delegate.Combine(_changesChanged, value) as EventHandler; }
            remove { _changesChanged = Delegate.Remove(_changesChanged, value) as EventHandler; }
        }

        /// <summary>
        /// A null map yields an empty root list. ToList builds each element once and makes a plain
        /// List the view's source, so later changes to the map's items are not reflected.
        /// </summary>
        public XtDqmTocControlVM(IXtMap map, XtDqmTagsManager tagsManager, IXtDqmIOProvider fileOperations)
        {
            _tagsManager = tagsManager;
            _ioProvider = fileOperations;

            IEnumerable<XtDqmTocElement> items = map == null ? Enumerable.Empty<XtDqmTocElement>() : map.TocItems.Where(x => XtDqmTocElement.FilterTocItem(x)).Select(x => new XtDqmTocElement(x, _tagsManager, _ioProvider));
            TocElements = CollectionViewSource.GetDefaultView(items.ToList());
            TocElements.Filter = FilterLayers;

            // Every root element is subscribed here and unsubscribed in Dispose, so any element
            // created outside this constructor would need the same pairing.
            foreach (XtDqmTocElement tocElement in TocElements.SourceCollection)
                SubscribeToTocElementEvents(tocElement);
        }

        public ObservableCollectionAdv<TreeNode> Nodes
        {
            get { return _nodes; }
            set
            {
                // Moves the CollectionInitialized handler from the old collection to the new one,
                // so only the current node collection can trigger the selection sync in
                // Nodes_CollectionInitialized.
                if (_nodes == value)
                    return;
                if (_nodes != null)
                    _nodes.CollectionInitialized -= Nodes_CollectionInitialized;
                _nodes = value;
                OnPropertyChanged(@"Nodes");
                if (_nodes != null)
                    _nodes.CollectionInitialized += Nodes_CollectionInitialized;
            }
        }

        private string StatisticsName
        {
            get { return XtSingleton<XtDefinitionQueryManagerTool>.Instance.Name; }
        }

        public IEnumerable<IXtDqmChange> Changes
        {
            get
            {
                // Enumerates the unfiltered source, so elements hidden by the layer filter still
                // report changes; the query is lazy and re-evaluated on every enumeration.
                return TocElements.SourceCollection.OfType<XtDqmTocElement>()
                                  .Where(e => e.Changes.Any())
                                  .Select(e => new XtDqmTocElement.TocElementChange(e));
            }
        }

        public string LayersFilter
        {
            get { return _layersFilter; }
            set
            {
                if (value == _layersFilter)
                    return;
                // The statistic counts every real change of the filter text, and this happens
                // before the null check on TocElements.
                var name = StatisticsName;
                global::IxdaVan.StatisticsRegistry.IncrementValue(name, StatisticsPropertyType.EventCount, 1);
                _layersFilter = value;
                if (TocElements == null)
                    return;
                // Captured before the refresh so the previous selection can be kept if it is still
                // visible.
                var selected = SelectedElement;
                foreach (XtDqmTocElement tocElement in TocElements.SourceCollection)
                    tocElement.LayersFilter = value;
                TocElements.Refresh();

                List<XtDqmTocElement> singleElements = FlatTocElements.ToList();
                // Keeps the old selection if it is among the visible leaves, otherwise takes the
                // first visible leaf or null. Example: with filter "road", a selected "Rivers"
                // leaf is no longer listed, so the first listed leaf, say "Roads", becomes
                // selected.
                SelectedElement = selected != null && singleElements.Contains(selected) ? selected : singleElements.FirstOrDefault();
            }
        }

        public ICommand SelectItemByEnterOrMouseLeftButtonCommand
        {
            // Created once on first access. A TreeNode goes through SelectedItem, which also
            // updates SelectedElement; an element is used only if Selectable; any other argument
            // returns without raising the event. The Enter/click event fires even when the
            // selection did not change.
            get { return _selectItemByEnterOrMouseLeftButtonCmd ?? (_selectItemByEnterOrMouseLeftButtonCmd = new RelayCommand(x =>
            {
                var p = x as TreeNode;
                if (p != null)
                    SelectedItem = p;
                else
                {
                    var te = x as XtDqmTocElement;
                    if (te == null)
                        return;
                    if (!te.Selectable)
                        return;
                    SelectedElement = te;
                }

                OnSelectionChangedByEnterOrLeftClick(EventArgs.Empty);
            })); }
        }

        /// <summary>
        /// Gets the TOC elements collection.
        /// </summary>
        public ICollectionView TocElements { get; }

        /// <summary>
        /// Gets or sets the selected element.
        /// </summary>
        public XtDqmTocElement SelectedElement
        {
            get { return _selectedElement; }
            set
            {
                // Reference comparison; assigning the same element raises no events.
                if (value == _selectedElement) return;

                OnPropertyChanging("SelectedElement");
                _selectedElement = value;
                OnPropertyChanged("SelectedElement");
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public TreeNode SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value == _selectedItem) return;

                OnPropertyChanging("SelectedItem");
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
                // A node whose Tag is not an XtDqmTocElement clears SelectedElement.
                SelectedElement = _selectedItem?.Tag as XtDqmTocElement;
            }
        }

        /// <summary>
        /// Gets flat collection of single (no-group) toc elements.
        /// </summary>
        public IEnumerable<XtDqmTocElement> FlatTocElements
        {
            // Walks only the root elements that pass the filter and descends through each
            // element's Children view down to leaves. Distinct removes duplicates inside one
            // root's subtree, not across roots.
            get { return TocElements != null ? TocElements.OfType<XtDqmTocElement>().SelectMany(e => GetSingleElements(e).Distinct()) : Enumerable.Empty<XtDqmTocElement>(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show symbols.
        /// </summary>
        public bool ShowSymbols
        {
            get { return _showSymbols; }
            set
            {
                if (value == _showSymbols) return;
                this.OnPropertyChanging(() => ShowSymbols);
                _showSymbols = value;
                this.OnPropertyChanged(() => ShowSymbols);
            }
        }

        /// <summary>
        /// Gets queries from all elements.
        /// </summary>
        public IEnumerable<XtDqmQueryVM> GetQueries()
        {
            // Reads the unfiltered source, so queries of hidden elements are included.
            return TocElements.SourceCollection.OfType<XtDqmTocElement>().SelectMany(e => e.GetQueries());
        }

        /// <summary>
        /// Removes all queries from all elements.
        /// </summary>
        public void RemoveAllQueries()
        {
            foreach (XtDqmTocElement element in TocElements.SourceCollection)
                element.RemoveAllQueries();
        }

        /// <summary>
        /// Saves the current state.
        /// </summary>
        public void Save()
        {
            foreach (XtDqmTocElement element in TocElements.SourceCollection)
                element.Save();
        }

        private void OnSelectionChanged(EventArgs e)
        {
            _selectionChanged?.Invoke(this, e);
        }

        private bool FilterLayers(object obj)
        {
            // The empty check runs on the untrimmed text, so a whitespace-only filter reaches
            // FilterByNameSubstring as an empty string.
            if (string.IsNullOrEmpty(LayersFilter)) return true; // filter is empty - show all
            var element = obj as XtDqmTocElement;
            if (element == null) return false;
            return XtDqmTocElement.FilterByNameSubstring(element, LayersFilter.Trim());
        }

        /// <summary>
        /// Finds the visible leaf whose wrapped layer or standalone table has the same
        /// OriginalObject as the given item. Other item types, hidden leaves and misses leave the
        /// selection unchanged.
        /// </summary>
        public void SetSelectedItem(IXtTocItem item)
        {
            if (TocElements == null) return;
            var el = FlatTocElements;

            XtDqmTocElement xtDqmTocElement = null;

            if (item is IXtLayer)
                xtDqmTocElement = el.Where(e => e.Value is IXtLayer).FirstOrDefault(a => ((IXtLayer)a.Value).OriginalObject == ((IXtLayer)item).OriginalObject);
            else if (item is IXtStandaloneTable)
            xtDqmTocElement = el.Where(e => e.Value is IXtStandaloneTable).FirstOrDefault(a => ((IXtStandaloneTable)a.Value).OriginalObject == ((IXtStandaloneTable)item).OriginalObject);
            
            if (xtDqmTocElement == null) return;
            SelectedElement = xtDqmTocElement;
        }

        private void OnSelectionChangedByEnterOrLeftClick(EventArgs e)
        {
            _selectionChangedByEnterOrLeftClick?.Invoke(this, e);
        }

        /// <summary>
        /// Leaves are elements with null or empty Children. A leaf wrapping a MultipleLayers layer
        /// is dropped, and any other element is expanded recursively through its Children view.
        /// </summary>
        private IEnumerable<XtDqmTocElement> GetSingleElements(XtDqmTocElement tocElement)
        {
            if (tocElement.Children == null || tocElement.Children.IsEmpty)
            {
                if ((tocElement.Value as IXtLayer)?.LayerType == XtLayerType.MultipleLayers)
                    return Enumerable.Empty<XtDqmTocElement>();
                return new[] { tocElement };
            }
            if (tocElement.Children == null) return Enumerable.Empty<XtDqmTocElement>();
            return tocElement.Children.OfType<XtDqmTocElement>().SelectMany(e => GetSingleElements(e));
        }

        private void SubscribeToTocElementEvents(XtDqmTocElement tocElement)
        {
            tocElement.ChangesChanged += OnChangesChanged;
        }

        private void UnsubscribeFromTocElementEvents(XtDqmTocElement tocElement)
        {
            tocElement.ChangesChanged -= OnChangesChanged;
        }

        /// <summary>
        /// Re-raises with this object as sender and empty args, so listeners cannot tell which
        /// element changed.
        /// </summary>
        private void OnChangesChanged(object sender, EventArgs e)
        {
            if (_changesChanged == null) return;
            _changesChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// When the node collection finishes initializing with an element selected but no node, the
        /// matching node is looked up by Tag among the top-level Nodes only.
        /// </summary>
        private void Nodes_CollectionInitialized(object sender, EventArgs e)
        {
            var selected = SelectedElement;
            if (selected != null && SelectedItem == null)
                SelectedItem = Nodes.FirstOrDefault(n => n.Tag == SelectedElement);
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Marked disposed even when called with disposing false, though only Dispose() calls
            // this, passing true.
            if (_isDisposed) return;

            if (disposing)
            {
                if (_nodes != null)
                    _nodes.CollectionInitialized -= Nodes_CollectionInitialized;

                // Iterates the unfiltered source so hidden elements are also unsubscribed and
                // disposed.
                foreach (XtDqmTocElement tocElement in TocElements.SourceCollection)
                {
                    UnsubscribeFromTocElementEvents(tocElement);
                    tocElement.Dispose();
                }
            }

            _isDisposed = true;
        }

        #region ITreeModel

        /// <summary>
        /// Gets children collection of requested parent.
        /// </summary>
        /// <param name="parent">Parent object.</param>
        /// <returns>Returns children collection.</returns>
        public IEnumerable GetChildren(object parent)
        {
            // A null parent means the tree root and gets the filtered view. An element parent gets
            // its Children's SourceCollection rather than the view itself. Any other object, or an
            // element without Children, gets an empty sequence.
            if (parent == null)
                return TocElements;

            var p = parent as XtDqmTocElement;
            return p?.Children == null ? Enumerable.Empty<XtDqmTocElement>() : p.Children.SourceCollection;
        }

        /// <summary>
        /// Gets a bool indicating weather object has children or not.
        /// </summary>
        /// <param name="parent">Parent object.</param>
        /// <returns>Returns true if has children, false otherwise.</returns>
        public bool HasChildren(object parent)
        {
            IEnumerable children = GetChildren(parent);
            // Enumerates until the first child, so at the root only elements passing the filter
            // count.
            return children != null && children.Cast<object>().Any();
        }

        #endregion
    }
}
