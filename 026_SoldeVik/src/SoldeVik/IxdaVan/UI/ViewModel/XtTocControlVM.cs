/*
 * Runs a table-of-contents tree of layers and tables for a WPF view. It wraps the supplied
 * TocElement sequence in a filtered collection view and keeps a separate tree of TreeNode objects
 * whose Tag points back to an element. Name text, layer content types and the selectable flag feed
 * FilterLayers; each change re-tests the elements and the view, then UpdateDisplayType switches
 * DisplayType between Filtered and All. Single picks flow from SelectedItem to SelectedElement,
 * while multi-selection lives in node IsSelected flags, set in bulk by UpdateSelection with parent
 * groups recomputed afterwards. Commands are built on first access and cached in their fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Represents TOC control view model.
    /// </summary>
    public class XtTocControlVM : XtBaseVM, ITreeModel
    {
        /// <summary>
        /// The four content types behind the single "other" filter choice;
        /// OtherLayerTypeFilterSelected reads true when any of them is in LayerContentTypes. The
        /// list is static, so all instances share it.
        /// </summary>
        private static IList<LayerContentType> _otherFilters = new List<LayerContentType> { LayerContentType.Raster, LayerContentType.Multipoint, LayerContentType.Annotation, LayerContentType.Multipatch};

        /// <summary>
        /// Command fields stay null until the matching property is first read, then hold the
        /// created command for reuse.
        /// </summary>
        private ICommand _closeCommand;
        private ICommand _selectItemByEnterOrMouseLeftButtonCmd;
        private ICommand _setLayerContentTypeFilterCommand;
        /// <summary>
        /// Single-selection tree node. Setting it through SelectedItem also sets _selectedElement
        /// from the node's Tag, so the two normally move together.
        /// </summary>
        private TreeNode _selectedItem;
        private TocElement _selectedElement;
        private bool _showSymbols;
        private bool _canFilterByName;
        private string _layersFilter;
        private bool _canFilterByLayerContentType;
        private ObservableCollection<LayerContentType> _availableLayerTypes;
        private bool _multiselect;
        private bool _needConfirmation;
        /// <summary>
        /// Set by UpdateSelection to its updateParent argument for the length of the batch, then
        /// set back to true.
        /// </summary>
        private bool _updateParent;
        /// <summary>
        /// Built on the first read of TocElements from a list copied from _tocElements, so later
        /// changes to that source sequence do not reach the view.
        /// </summary>
        private ICollectionView _tocElementsView;
        private ObservableCollectionAdv<TreeNode> _nodes;
        private readonly IEnumerable<TocElement> _tocElements;
        private ItemsDisplayType _displayType;
        private ICommand _setDisplayTypeCommand;
        private ICommand _selectAllCommand;
        private ICommand _unselectAllCommand;
        private ICommand _invertSelectionCommand;
        private bool _filterSelectable;

        /// <summary>
        /// Occurs when selected item changed (selected item must not be group layer).
        /// </summary>
        public event EventHandler<NotifyCollectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Occurs when selected item changed by pressing Enter key or left clicking with mouse.
        /// </summary>
        public event EventHandler SelectionChangedByEnterOrLeftClick;

        /// <summary>
        /// Occurs when close button called.
        /// </summary>
        public event EventHandler CloseButtonCalled;

        /// <summary>
        /// Occurs when TOC nodes changed.
        /// </summary>
        public event EventHandler TocNodesChanged;

        /// <summary>
        /// Gets or sets whether items can be filtered by name.
        /// </summary>
        public bool CanFilterByName
        {
            get { return _canFilterByName; }
            set
            {
                if (_canFilterByName == value)
                {
                    return;
                }

                // The changing and changed notifications bracket the write, and an equal value
                // returns early without either one; the other simple setters follow the same
                // pattern.
                OnPropertyChanging(nameof(CanFilterByName));
                _canFilterByName = value;
                OnPropertyChanged(nameof(CanFilterByName));
            }
        }

        /// <summary>
        /// Gets or sets display type of toc items.
        /// </summary>
        public ItemsDisplayType DisplayType
        {
            get { return _displayType; }
            set
            {
                if (_displayType == value)
                {
                    return;
                }

                OnPropertyChanging(nameof(DisplayType));
                _displayType = value;
                OnPropertyChanged(nameof(DisplayType));
            }
        }

        /// <summary>
        /// Gets command to set display type.
        /// </summary>
        public ICommand SetDisplayTypeCommand
        {
            get
            {
                if (_setDisplayTypeCommand != null)
                {
                    return _setDisplayTypeCommand;
                }

                // The parameter must be an ItemsDisplayType, or the cast throws. Filtered keeps
                // the current filters. Any other mode clears the name, content-type and selectable
                // filters. The final RefreshToc matters because those setters return early on
                // unchanged values and the DisplayType setter does not re-filter. Leaving Checked
                // mode with no filters set would otherwise leave the view showing only selected
                // items.
                var cmd = new RelayCommand(param =>
                {
                    DisplayType = (ItemsDisplayType)param;
                    if (DisplayType == ItemsDisplayType.Filtered)
                    {
                        return;
                    }

                    LayersFilter = string.Empty;
                    // Clear is skipped on an empty list, so no needless reset notification is
                    // raised.
                    if (LayerContentTypes.Any())
                    {
                        LayerContentTypes.Clear();
                    }
                    FilterSelectable = false;
                    RefreshToc();
                });
                _setDisplayTypeCommand = cmd;
                return cmd;
            }
        }

        /// <summary>
        /// Gets or sets filter layer content type.
        /// </summary>
        public bool CanFilterByLayerContentType
        {
            get { return _canFilterByLayerContentType; }
            set
            {
                if (value == _canFilterByLayerContentType)
                {
                    return;
                }

                OnPropertyChanging(nameof(CanFilterByLayerContentType));
                _canFilterByLayerContentType = value;
                OnPropertyChanged(nameof(CanFilterByLayerContentType));
            }
        }

        /// <summary>
        /// Gets command to set layer content type.
        /// </summary>
        public ICommand SetLayerContentTypeFilterCommand
        {
            get
            {
                if (_setLayerContentTypeFilterCommand != null)
                {
                    return _setLayerContentTypeFilterCommand;
                }

                // A toggle whose parameter must be a LayerContentType. For example, with Raster
                // already listed, one call removes it and a second call adds it back. The command
                // does not refresh the view itself.
                var cmd = new RelayCommand(param =>
                {
                    var type = (LayerContentType)param;
                    if (LayerContentTypes.Contains(type))
                    {
                        LayerContentTypes.Remove(type);
                        return;
                    }

                    LayerContentTypes.Add(type);
                });
                _setLayerContentTypeFilterCommand = cmd;
                return cmd;
            }
        }

        /// <summary>
        /// Gets or sets whether other layer content type filters are selected.
        /// Necessary for Raster, Multipoint, Annotation and Multipatch content types.
        /// </summary>
        public bool OtherLayerTypeFilterSelected
        {
            get
            {
                // Computed on every read from the current list; for example, with only Annotation
                // chosen it is true, and with only Point types chosen it is false.
                return _otherFilters.Any(t => LayerContentTypes.Contains(t));
            }
            set
            {}
        }

        /// <summary>
        /// Iterating SourceCollection reaches every top-level element, including those the current
        /// filter hides, so each one's Refresh runs before the top-level view re-tests all items
        /// through FilterLayers.
        /// </summary>
        private void RefreshToc()
        {
            if (TocElements == null)
            {
                return;
            }

            foreach (TocElement element in TocElements.SourceCollection)
            {
                element.Refresh();
            }
            TocElements.Refresh();
        }

        /// <summary>
        /// Any active filter forces Filtered. With none left, only Filtered falls back to All, so
        /// an All or Checked mode is kept. For example, typing "roads" gives Filtered, and deleting
        /// it returns to All. OtherLayerTypeFilterSelected is announced on every call because its
        /// value is derived from LayerContentTypes and has no field of its own.
        /// </summary>
        private void UpdateDisplayType()
        {
            bool anyTypeFilters = LayerContentTypes.Any();
            if (anyTypeFilters || !string.IsNullOrEmpty(LayersFilter) || FilterSelectable)
            {
                DisplayType = ItemsDisplayType.Filtered;
            }
            else if (DisplayType == ItemsDisplayType.Filtered)
            {
                DisplayType = ItemsDisplayType.All;
            }
            OnPropertyChanged(nameof(OtherLayerTypeFilterSelected));
        }

        /// <summary>
        /// Gets command to select item.
        /// </summary>
        public ICommand SelectItemByEnterOrMouseLeftButtonCommand =>
            _selectItemByEnterOrMouseLeftButtonCmd ??
            (_selectItemByEnterOrMouseLeftButtonCmd =
                new RelayCommand(x =>
                {
                    // In multi-select mode Enter and left click do nothing here, and the event is
                    // not raised; selection then goes through the nodes' IsSelected flags.
                    if (_multiselect)
                    {
                        return;
                    }

                    // Accepts a tree node or a bare TocElement. A parameter of any other type,
                    // including null, selects nothing but still raises the event.
                    var n = x as TreeNode;

                    if (n != null)
                    {
                        // Going through SelectedItem also updates SelectedElement from the node's
                        // Tag.
                        SelectedItem = n;
                    }
                    else
                    {
                        var te = x as TocElement;

                        if (te != null)
                        {
                            // A non-selectable element ends the command early, so no event is
                            // raised for it.
                            if (!te.Selectable)
                            {
                                return;
                            }

                            SelectedElement = te;
                        }
                    }

                    OnSelectionChangedByEnterOrLeftClick(EventArgs.Empty);
                }));

        /// <summary>
        /// Gets command to select all nodes and elements.
        /// </summary>
        public ICommand SelectAllCommand =>
            _selectAllCommand ??
            (_selectAllCommand =
                new RelayCommand(param =>
                {
                    // Only visible nodes change, so nodes hidden by a filter keep their flags.
                    // AllNodes includes group nodes as well as leaves.
                    foreach (var node in AllNodes.Where(n => n.Visible))
                    {
                        node.IsSelected = true;
                    }
                }));
        
        /// <summary>
        /// Gets command to unselect all nodes and elements.
        /// </summary>
        public ICommand UnselectAllCommand =>
            _unselectAllCommand ??
            (_unselectAllCommand =
                new RelayCommand(param =>
                {
                    foreach (var node in AllNodes.Where(n => n.Visible))
                    {
                        node.IsSelected = false;
                    }
                }));

        /// <summary>
        /// Gets command to invert selection of nodes and elements.
        /// </summary>
        public ICommand InvertSelectionCommand =>
            _invertSelectionCommand ??
            (_invertSelectionCommand =
                new RelayCommand(param =>
                {
                    // Both lists are built with ToList before any flag changes, so flags set by
                    // the first ForEach cannot alter which nodes the second one picks. A node
                    // whose IsSelected is null counts as unselected and becomes selected.
                    var selectedNodes = AllNodes.Where(n => n.Visible && n.IsSelected == true).ToList();
                    var nodesToSelect = AllNodes.Where(n => n.Visible && n.IsSelected != true).ToList();
                    selectedNodes.ForEach(n => n.IsSelected = false);
                    nodesToSelect.ForEach(n => n.IsSelected = true);
                }));
        /// <summary>
        /// Gets command to close TOC control.
        /// </summary>
        public ICommand CloseCommand =>
            _closeCommand ??
            (_closeCommand =
                new RelayCommand(x =>
                {
                    // With no subscriber the command has no effect.
                    if (CloseButtonCalled == null)
                    {
                        return;
                    }

                    CloseButtonCalled(this, EventArgs.Empty);
                }));

        /// <summary>
        /// Gets collection of toc elements view.
        /// </summary>
        public ICollectionView TocElements
        {
            get
            {
                if (_tocElementsView == null)
                {
                    // The Filter delegate makes the view call FilterLayers for each item whenever
                    // it refreshes.
                    _tocElementsView = CollectionViewSource.GetDefaultView(_tocElements.ToList());
                    _tocElementsView.Filter = FilterLayers;
                }

                return _tocElementsView;
            }
        }

        /// <summary>
        /// Gets or sets selected toc element (because need to know Value).
        /// </summary>
        public TocElement SelectedElement
        {
            get
            {
                return _selectedElement;
            }
            // Private, so only this class sets it: through SelectedItem, the Enter/click command
            // or SetSelectedItem.
            private set
            {
                if (value == _selectedElement)
                {
                    return;
                }

                OnPropertyChanging(nameof(SelectedElement));
                _selectedElement = value;
                OnPropertyChanged(nameof(SelectedElement));
            }
        }

        /// <summary>
        /// Gets or sets selected toc element view model.
        /// </summary>
        public TreeNode SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value == _selectedItem)
                {
                    return;
                }

                OnPropertyChanging(nameof(SelectedItem));
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
                // A null node, or one whose Tag is not a TocElement, clears SelectedElement.
                SelectedElement = _selectedItem != null ? _selectedItem.Tag as TocElement : null;
            }
        }
        
        /// <summary>
        /// Gets selected elements.
        /// </summary>
        public IEnumerable<TocElement> SelectedElements
        {
            get
            {
                // Built only from the SelectedNodes collection, and it throws if a node's Tag is
                // not a TocElement; AllSelectedElements reads flags across the whole tree instead.
                return SelectedNodes.Select(n=>(TocElement)n.Tag);
            }
        }

        /// <summary>
        /// Gets selected nodes.
        /// </summary>
        public ObservableCollection<TreeNode> SelectedNodes
        {
            get;
        }

        /// <summary>
        /// Gets all nodes.
        /// </summary>
        public ObservableCollectionAdv<TreeNode> Nodes
        {
            get { return _nodes; }
            set
            {
                if (_nodes == value)
                {
                    return;
                }

                // Handlers move from the old collection to the new one, so only the current
                // collection triggers TocNodesChanged. Assigning null detaches them without
                // attaching any, and every replacement raises TocNodesChanged once.
                if (_nodes != null)
                {
                    _nodes.CollectionChanged -= Nodes_CollectionChanged;
                    _nodes.CollectionInitialized -= Nodes_EndEditing;
                }

                _nodes = value;
                OnPropertyChanged(nameof(Nodes));

                if (_nodes != null)
                {
                    _nodes.CollectionChanged += Nodes_CollectionChanged;
                    // CollectionInitialized re-raises TocNodesChanged after a bulk fill of the
                    // collection.
                    _nodes.CollectionInitialized += Nodes_EndEditing;
                }

                OnTocNodesChanged();
            }
        }

        private void Nodes_EndEditing(object sender, EventArgs e)
        {
            OnTocNodesChanged();
        }

        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets flat list of TOC elements.
        /// </summary>
        public IEnumerable<TocElement> FlatTocElements
        {
            get
            {
                if (TocElements != null)
                {
                    // Only top-level elements that pass the view's filter are roots here.
                    // GetSingleElements already starts with the element itself, so the extra copy
                    // in front is removed by Distinct, which works within each root's group only.
                    return TocElements.OfType<TocElement>().SelectMany(e => new TocElement[] {e}.Concat(GetSingleElements(e)).Distinct());
                }
                return Enumerable.Empty<TocElement>();
            }
        }
        public IEnumerable<TreeNode> AllNodes
        {
            get
            {
                if (Nodes != null)
                {
                    // Unlike FlatTocElements, Distinct runs over the whole result and visibility
                    // is not checked. For example, root R with child C yields R, R, C before
                    // Distinct and R, C after it.
                    return
                        Nodes.SelectMany(n => new[] {n}.Concat(GetSingleNodes(n))).Distinct();
                }
                return Enumerable.Empty<TreeNode>();
            }
        }

        /// <summary>
        /// Pre-order depth-first walk: the node first, then each child's subtree; a leaf, or a node
        /// with a null or empty child list, yields only itself.
        /// </summary>
        IEnumerable<TreeNode> GetSingleNodes(TreeNode node)
        {
            if (node.Children == null || !node.Children.Any())
                return new[] { node };
            return new[] { node }.Concat(node.Children.SelectMany(n => GetSingleNodes(n)));
        }
    
        IEnumerable<TocElement> GetSingleElements(TocElement tocElement)
        {
            // Children that are not TocElement are ignored. An element with TocElement children is
            // expanded recursively, in pre-order like GetSingleNodes.
            if ((tocElement.Children == null || !tocElement.Children.OfType<TocElement>().Any()) && tocElement.Value is IXtLayer)
                return new[] { tocElement };
            
            return new[] { tocElement }.Concat(tocElement.Children.OfType<TocElement>().SelectMany(e => GetSingleElements(e)));
        }

        /// <summary>
        /// Gets all selected elements including hidden ones.
        /// </summary>
        public IEnumerable<TocElement> AllSelectedElements
        {
            get
            {
                // Counts true and null (partly selected) flags, for nodes hidden by filters too.
                // Each node's Tag must be a TocElement, or the cast throws.
                return
                    AllNodes.Where(x => x.IsSelected != false).Select(n => (TocElement)n.Tag);
            }
        }

        /// <summary>
        /// Gets filter layers String available values.
        /// </summary>
        public IList<LayerContentType> LayerContentTypes { get { return _availableLayerTypes; } }

        /// <summary>
        /// Gets or sets string for filtering layers.
        /// </summary>
        public string LayersFilter
        {
            get
            {
                // A null backing field reads as empty, so the getter never returns null.
                if (_layersFilter == null)
                {
                    _layersFilter = string.Empty;
                }

                return _layersFilter;
            }
            set
            {
                if (value == null)
                {
                    // Null is turned into empty first, so setting null while the text is already
                    // empty changes nothing.
                    value = string.Empty;
                }

                if (value == _layersFilter)
                {
                    return;
                }

                OnPropertyChanging(nameof(LayersFilter));
                _layersFilter = value;
                OnPropertyChanged(nameof(LayersFilter));
                // The elements are re-filtered with the new text first; DisplayType then reflects
                // whether any filter remains.
                RefreshToc();
                UpdateDisplayType();
            }
        }

        /// <summary>
        /// Gets or sets whether filter by selectable type.
        /// </summary>
        public bool FilterSelectable
        {
            get
            {
                return _filterSelectable;
            }
            set
            {
                if (_filterSelectable == value)
                {
                    return;
                }

                OnPropertyChanging(nameof(FilterSelectable));
                _filterSelectable = value;
                OnPropertyChanged(nameof(FilterSelectable));
                RefreshToc();
                UpdateDisplayType();
            }
        }

        private bool FilterSelection
        {
            // In Checked mode FilterLayers uses FilterBySelection in place of the name, type and
            // selectable filters.
            get { return DisplayType == ItemsDisplayType.Checked; }
        }

        /// <summary>
        /// Gets or sets whether symbols are shown.
        /// </summary>
        public bool ShowSymbols
        {
            get { return _showSymbols; }
            set
            {
                if (value == _showSymbols)
                {
                    return;
                }

                OnPropertyChanging(nameof(ShowSymbols));
                _showSymbols = value;
                OnPropertyChanged(nameof(ShowSymbols));
            }
        }

        /// <summary>
        /// Gets or sets whether multiple items can be selected.
        /// </summary>
        public bool MultiSelect
        {
            get { return _multiselect; }
            set
            {
                if (value == _multiselect)
                {
                    return;
                }

                OnPropertyChanging(nameof(MultiSelect));
                _multiselect = value;
                OnPropertyChanged(nameof(MultiSelect));
            }
        }

        /// <summary>
        /// Gets or sets whether to need confirmation of selecting items.
        /// </summary>
        public bool NeedConfirmation
        {
            get { return _needConfirmation; }
            set
            {
                if (value == _needConfirmation)
                {
                    return;
                }

                OnPropertyChanging(nameof(NeedConfirmation));
                _needConfirmation = value;
                OnPropertyChanged(nameof(NeedConfirmation));
            }
        }

        private bool _directSelection;

        /// <summary>
        /// Gets or sets whether selection in tree is direct.
        /// </summary>
        public bool DirectSelection
        {
            get { return _directSelection; }
            set
            {
                if (value == _directSelection)
                {
                    return;
                }

                OnPropertyChanging(nameof(DirectSelection));
                _directSelection = value;
                OnPropertyChanged(nameof(DirectSelection));
            }
        }

        /// <summary>
        /// Gets or sets whether parent node should be updated
        /// (except when direct selection in tree is applied).
        /// </summary>
        public bool UpdateParent
        {
            get { return _updateParent; }
            set
            {
                if (value == _updateParent)
                {
                    return;
                }

                OnPropertyChanging(nameof(UpdateParent));
                _updateParent = value;
                OnPropertyChanged(nameof(UpdateParent));
            }
        }

        /// <summary>
        /// Gets or sets whether filter should be applied if layer is group.
        /// </summary>
        public bool ApplyLayersFilterToGroup { get; set; }

        /// <summary>
        /// Updates selection of tree nodes.
        /// </summary>
        /// <param name="nodes">Nodes to select.</param>
        /// <param name="updateParent">Defines whether need to update parent's selection.</param>
        public void UpdateSelection(IEnumerable<TreeNode> nodes, bool updateParent)
        {
            // Emptied first, so the loop over SelectedNodes below only sees nodes added while the
            // flags are being set.
            SelectedNodes.Clear();
            // Both flags hold batch values while the nodes are updated and are set back to true at
            // the end; if a SetIsSelected call throws, the batch values remain.
            DirectSelection = false;
            UpdateParent = updateParent;
            // Both queries are lazy and re-run AllNodes each time they are enumerated: mainNodes
            // yields leaves and groupNodes yields nodes with children.
            var mainNodes = AllNodes.Where(n => !n.HasChildren);
            var groupNodes = AllNodes.Where(n => n.HasChildren);

            foreach (TreeNode node in mainNodes)
            {
                // Every leaf is set, not only the requested ones, so a leaf missing from nodes is
                // cleared.
                node.SetIsSelected(nodes.Contains(node), false);
            }

            // Group nodes take their flag straight from nodes only when updateParent is true, and
            // then the ancestors of each collected selected node are walked.
            if (updateParent)
            {
                foreach (TreeNode node in groupNodes)
                {
                    node.SetIsSelected(nodes.Contains(node), false);
                }

                foreach (TreeNode node in SelectedNodes)
                {
                    UpdateParentNodes(node);
                }
            }

            // Whatever updateParent was, each group node's UpdateIsSelected runs last, after every
            // leaf has its final flag.
            foreach (TreeNode node in groupNodes)
            {
                node.UpdateIsSelected();
            }

            DirectSelection = true;
            UpdateParent = true;
        }

        /// <summary>
        /// Walks upward from the node's parent. A parent whose IsSelected is true or null stops the
        /// walk. A parent at false is passed null through SetIsSelected when any child is true or
        /// null, and the walk goes on upward either way. For example, with leaf L selected under
        /// group G under root R, both unselected, G is set to null, then R sees G as not false and
        /// is set to null too.
        /// </summary>
        public void UpdateParentNodes(TreeNode node)
        {
            var parent = node.Parent;
            if (parent == null)
            {
                return;
            }

            var selected = parent.IsSelected;
            if (selected != false)
            {
                return;
            }

            if (parent.Children.Any(n => n.IsSelected != false))
            {
                parent.SetIsSelected(null, false);
            }
            UpdateParentNodes(parent);
        }

        /// <summary>
        /// Sets selected item.
        /// </summary>
        /// <param name="item">Item to select.</param>
        public void SetSelectedItem(IXtTocItem item)
        {
            if (TocElements == null)
            {
                return;
            }

            // A lazy query over FlatTocElements, so only elements under roots that pass the
            // current filter can be found.
            var elements = Enumerable.Empty<TocElement>().Concat(FlatTocElements);

            TocElement tocElement = null;
            // Matching compares OriginalObject rather than the wrapper instance, so a different
            // wrapper around the same underlying object finds its element. An item that is neither
            // a layer nor a standalone table matches nothing.
            if ((item as IXtLayer) != null)
            {
                var layer = (IXtLayer)item;
                tocElement = elements
                            .Where(a => a.Value is IXtLayer)
                            .FirstOrDefault(
                                a => ((IXtLayer)a.Value).OriginalObject == layer.OriginalObject);
            }
            else if ((item as IXtStandaloneTable) != null)
            {
                var standaloneTable = (IXtStandaloneTable)item;
                tocElement = elements
                            .Where(a => a.Value is IXtStandaloneTable)
                            .FirstOrDefault(
                                a => ((IXtStandaloneTable)a.Value).OriginalObject == standaloneTable.OriginalObject);
            }

            // When no element matches, the selection stays as it was and no event is raised.
            if (tocElement == null)
            {
                return;
            }

            SelectedElement = tocElement;

            // SelectedItem is not touched here, so the tree node selection can differ from
            // SelectedElement afterwards. The event carries null arguments.
            OnSelectionChanged(null);
        }

        internal void SetSelectedItems(IReadOnlyCollection<IXtTocItem> selectedItems)
        {
            // Only layers are gathered, so tables in selectedItems are ignored. Nodes are only
            // switched on here, never off, so earlier selections stay.
            var objects = selectedItems.OfType<IXtLayer>().Select(l => l.OriginalObject).ToList();
            foreach (var node in AllNodes)
            {
                var tocElement = node.Tag as TocElement;
                if (tocElement == null)
                    continue;
                var layer = tocElement.Value as IXtLayer;
                if (layer == null)
                    continue;
                if (objects.Contains(layer.OriginalObject))
                    node.SetIsSelectedNew(true, false, true);
            }
        }
        
        /// <summary>
        /// Creates toc element for specified toc item.
        /// </summary>
        protected virtual TocElement CreateTocElement(IXtTocItem tocItem, Func<IXtTocItem, bool> filter, bool canSelectGroup)
        {
            // The new element receives the caller's filter and canSelectGroup, plus FilterLayers
            // as a second predicate; the second constructor argument is always null here.
            return new TocElement(tocItem, null, filter, FilterLayers, canSelectGroup);
        }

        /// <summary>
        /// Items that are not TocElement are hidden. In Checked mode only the selection decides.
        /// Otherwise the trimmed text, a copy of the content-type list, FilterSelectable and
        /// ApplyLayersFilterToGroup go to TocElement.Filter. For example, "  roads " is tested as
        /// "roads".
        /// </summary>
        bool FilterLayers(object obj)
        {
            var a = obj as TocElement;

            if (a == null)
            {
                return false;
            }
            
            if (FilterSelection)
            {
                return FilterBySelection(a);
            }

            var tocElement = a;
            var filter = LayersFilter ?? string.Empty;
            return TocElement.Filter(tocElement, filter.Trim(), LayerContentTypes.ToArray(), FilterSelectable, ApplyLayersFilterToGroup);
        }

        /// <summary>
        /// A non-layer, or a layer without sub-layers, passes when some node flagged true or null
        /// carries it. A group layer passes when any child passes recursively, and reading
        /// SourceCollection includes children hidden by the child view's filter. Each leaf test
        /// walks the whole node tree again.
        /// </summary>
        private bool FilterBySelection(TocElement tocElement)
        {
            var layer = tocElement.Value as IXtLayer;
            if (layer == null || !layer.HasSubLayers)
            {
                return AllSelectedElements.Contains(tocElement);
            }

            return tocElement.Children.SourceCollection.OfType<TocElement>().Any(e => FilterBySelection(e));
        }

        /// <summary>
        /// Occurs on selection changed.
        /// </summary>
        protected virtual void OnSelectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Copying the delegate to a local means a subscriber leaving between the null check
            // and the call cannot cause a null call.
            var handler = SelectionChanged;
            if (handler == null) { return; }

            handler(this, e);
        }

        /// <summary>
        /// Occurs on selection changed by pressing Enter key.
        /// </summary>
        protected virtual void OnSelectionChangedByEnterOrLeftClick(EventArgs e)
        {
            var handler = SelectionChangedByEnterOrLeftClick;
            if (handler == null) { return; }

            handler(this, e);
        }

        /// <summary>
        /// Occurs when tocnodes changed.
        /// </summary>
        private void OnTocNodesChanged()
        {
            var handler = TocNodesChanged;
            if (handler == null) { return; }

            handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the collection's change arguments as SelectionChanged, so subscribers see which
        /// items were added or removed.
        /// </summary>
        private void SelectedElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnSelectionChanged(e);
        }

        /// <summary>
        /// Announces the list, updates DisplayType and then re-filters; this is the reverse of the
        /// order in the LayersFilter and FilterSelectable setters.
        /// </summary>
        private void RefreshLayerContentTypeFilter(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(LayerContentTypes));
            UpdateDisplayType();
            RefreshToc();
        }

        /// <summary>
        /// Gets children of specified toc element.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            // A null parent means the root and returns the filtered top-level view. Any other
            // parent must be a TocElement, or the cast throws.
            if (parent == null)
            {
                return TocElements;
            }
            return ((TocElement) parent).Children;
        }

        /// <summary>
        /// Gets whether specified toc element has children.
        /// </summary>
        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            // Cast<object>().Any() works on the non-generic sequence and stops at the first item;
            // a null child list counts as having no children.
            return children != null && children.Cast<object>().Any();
        }
    }
}
