/*
 * Presents one table-of-contents item as a tree node that owns the queries read from its feature
 * layer and tracks their edits against the last saved state. The constructor loads queries through
 * XtDefinitionQueryManagerTool, snapshots them and marks the current one active, while child nodes
 * are built lazily from sub-items that pass FilterTocItem. The create commands add query view
 * models to an observable collection whose change handler subscribes to each query. Query,
 * collection and child events are all re-raised as ChangesChanged, so an edit anywhere bubbles up
 * to the root. Changes compares the live state with the snapshot, and Save writes the queries and
 * expression back before recursing into children and refreshing the snapshot.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;
using IxdaVan;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDqmTocElement : XtBaseVM, IDisposable, ITreeModel, IXtDqmChanges, IXtDqmQueriesScope
    {
        #region Fields

        /// <summary>
        /// Live query list for this node only; the queries of child nodes live in their own
        /// elements and are reached through Children.
        /// </summary>
        private ObservableCollection<XtDqmQueryVM> _queries;
        private XtDqmQueryVM _selectedQuery;
        /// <summary>
        /// Snapshot of the query list taken at construction and after each Save; Changes diffs the
        /// live list against it to find added and deleted queries.
        /// </summary>
        private IEnumerable<XtDqmQueryVM> _savedQueries;
        /// <summary>
        /// Query that was active at the last snapshot, compared with ActiveQuery to report an
        /// active-query change.
        /// </summary>
        private XtDqmQueryVM _savedActiveQuery;
        /// <summary>
        /// Set by ResetQuery and cleared when a query becomes active or after Save; while set, Save
        /// writes an empty expression and Changes reports a reset.
        /// </summary>
        private bool _resetQuery;
        private string _currentExpression;
        private bool _isDisposed;
        /// <summary>
        /// Lazily created view over the child nodes; see Children.
        /// </summary>
        private ICollectionView _children;
        private IXtTocItem _tocItem;
        private string _layersFilter;
        private readonly XtDqmTagsManager _tagsManager;
        private readonly IXtDqmIOProvider _ioProvider;
        private ICommand _resetQueryCommand;
        private ICommand _requestDeleteQueryCommand;
        private ICommand _createQueryCommand;
        private ICommand _createQueryFromSelectionCommand;
        private ICommand _createQueryFromFileCommand;
        private ICommand _createQueryFromCurrentCommand;
        private bool _isCreateCommandsPopupOpen;

        #endregion

        #region Events

        public event EventHandler ChangesChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// The collection handler is registered before any query is added, so each query loaded
        /// below is subscribed to through OnQueriesCollectionChanged as it is added.
        /// </summary>
        public XtDqmTocElement(IXtTocItem tocItem, XtDqmTagsManager tagsManager, IXtDqmIOProvider fileOperations) {
            _queries = new ObservableCollection<XtDqmQueryVM>();
            _tagsManager = tagsManager;
            CollectionChangedEventManager.AddHandler(_queries, OnQueriesCollectionChanged);
            _ioProvider = fileOperations;
            Queries = CollectionViewSource.GetDefaultView(_queries);
            _tocItem = tocItem;
            XtDqmQueryVM currentQuery = null;
            var featureLayer = tocItem as IXtFeatureLayer;
            // featureLayer is null when the item is not a feature layer; each loaded query is
            // wrapped in a view model that takes this element as its scope.
            foreach (var query in XtDefinitionQueryManagerTool.GetQueries(featureLayer)) {
                var vm = new XtDqmQueryVM(_tagsManager, this, _ioProvider, query);
                _queries.Add(vm);
                if (query.IsCurrent)
                    currentQuery = vm;
            }

            // The snapshot is taken before the current query is marked active, and
            // _savedActiveQuery is set to that same query, so a freshly built element reports no
            // changes.
            _savedQueries = _queries.ToList();
            if (featureLayer != null) {
                // The layer's expression is trimmed and a null becomes an empty string, so
                // ShowCurrentExpression is false both for a null expression and for an empty one.
                string currentExpression = ((IXtLayer) featureLayer).DefinitionExpression;
                currentExpression = currentExpression?.Trim();
                if (currentExpression == null)
                    currentExpression = string.Empty;
                CurrentExpression = currentExpression;
                if (currentQuery != null) {
                    // The query's events are already attached at this point, because it was added
                    // to _queries above.
                    currentQuery.IsActive = true;
                    _savedActiveQuery = currentQuery;
                }
            }

            // Items that are not feature layers always count as valid; a feature layer is valid
            // only when XtDataSource.Get returns a data source whose IsValid is true.
            IsValid = ((FeatureLayer == null) ||
                       XtDataSource.Get(tocItem) is {IsValid: true});
        }

        #endregion

        #region Properties

        private string StatisticsName => XtSingleton<XtDefinitionQueryManagerTool>.Instance.Name;

        public bool IsBasedOnSelection {
            get {
                // Only a concrete XtFeatureLayer is checked here, unlike FeatureLayer, which
                // accepts any IXtFeatureLayer.
                if (!(_tocItem is XtFeatureLayer featureLayer))
                    return false;
                return featureLayer.IsBasedOnSelection;
            }
        }

        public bool IsCreateCommandsPopupOpen {
            get => _isCreateCommandsPopupOpen;
            set {
                if (value == _isCreateCommandsPopupOpen)
                    return;
                OnPropertyChanging(nameof(IsCreateCommandsPopupOpen));
                _isCreateCommandsPopupOpen = value;
                OnPropertyChanged(nameof(IsCreateCommandsPopupOpen));
            }
        }

        /// <summary>
        /// Built lazily on each enumeration, in a fixed order: deletions, additions, edited
        /// queries, the active-query switch, changed child nodes, and last the reset. For example,
        /// with saved {A, B} and live {B, C}, A is reported deleted, C added, and B only if its own
        /// Changes are not empty.
        /// </summary>
        public IEnumerable<IXtDqmChange> Changes {
            get {
                foreach (var query in _savedQueries.Except(_queries)) {
                    yield return new QueryDeletedChange(query);
                }

                foreach (var query in _queries.Except(_savedQueries)) {
                    yield return new QueryAddedChange(query);
                }

                foreach (var query in _queries.Intersect(_savedQueries).Where(q => q.Changes.Any())) {
                    yield return new QueryChangedChange(query);
                }

                if (_savedActiveQuery != ActiveQuery) {
                    yield return new ActiveQueryChange(_savedActiveQuery, ActiveQuery);
                }

                // Reading Children here builds the child nodes on first use; each child that has
                // changes of its own yields one TocElementChange.
                foreach (var element in Children.SourceCollection.OfType<XtDqmTocElement>()
                    .Where(c => c.Changes.Any())) {
                    yield return new TocElementChange(element);
                }

                if (_resetQuery)
                    yield return new ResetQueryChange();
            }
        }

        public XtDqmQueryVM SelectedQuery {
            get => _selectedQuery;
            set {
                // No equality check here, so assigning the same query raises the notifications
                // again.
                OnPropertyChanging(nameof(SelectedQuery));
                _selectedQuery = value;
                OnPropertyChanged(nameof(SelectedQuery));
            }
        }

        public string LayersFilter {
            get => _layersFilter;
            set {
                if (value == _layersFilter)
                    return;
                _layersFilter = value;
                // Each child gets the filter before this view refreshes, so every level filters
                // its own children with the same text before its parent re-evaluates them.
                if (Children == null)
                    return;
                foreach (XtDqmTocElement n in Children.SourceCollection)
                    n.LayersFilter = _layersFilter;
                Children.Refresh();
            }
        }

        public bool IsValid { get; }

        public ICollectionView Queries { get; }

        public XtDqmQueryVM ActiveQuery {
            // OnQueryIsActiveChanged deactivates the other queries whenever one becomes active, so
            // the first active query found is normally the only one; null when none is active.
            get { return _queries.FirstOrDefault(vm => vm.IsActive); }
        }

        public string ActiveQueryName {
            get {
                XtDqmQueryVM activeQuery = ActiveQuery;
                if (activeQuery != null)
                    return activeQuery.Name;
                return string.Empty;
            }
        }

        public bool ShowActiveQuery {
            get { return ActiveQuery != null; }
        }

        public ICommand ResetQueryCommand {
            get {
                // Each command is created on first access and cached, so bindings that read the
                // property repeatedly share one instance.
                ICommand result = this._resetQueryCommand;
                if (result == null) {
                    RelayCommand relayCommand;
                    this._resetQueryCommand = relayCommand = new RelayCommand(delegate (object _) {
                        this.ResetQuery();
                    });
                    result = relayCommand;
                }

                return result;
            }
        }

        public ICommand RequestDeleteQueryCommand {
            get {
                ICommand result = this._requestDeleteQueryCommand;
                if (result == null) {
                    RelayCommand relayCommand;
                    // The parameter is cast with as, so a non-query argument becomes null, which
                    // RequestDeleteQuery ignores.
                    this._requestDeleteQueryCommand = relayCommand = new RelayCommand(delegate (object query) {
                        this.RequestDeleteQuery(query as XtDqmQueryVM);
                    });
                    result = relayCommand;
                }

                return result;
            }
        }

        public ICommand CreateQueryCommand {
            get {
                ICommand result = this._createQueryCommand;
                if (result == null) {
                    RelayCommand relayCommand;
                    this._createQueryCommand = relayCommand = new RelayCommand(delegate (object _) {
                        this.CreateQuery();
                    });
                    result = relayCommand;
                }

                return result;
            }
        }

        public ICommand CreateQueryFromSelectionCommand {
            get {
                ICommand result = this._createQueryFromSelectionCommand;
                if (result == null) {
                    RelayCommand relayCommand;
                    this._createQueryFromSelectionCommand = relayCommand =
                        new RelayCommand(delegate (object _) {
                            this.CreateQueryFromSelection();
                        });
                    result = relayCommand;
                }

                return result;
            }
        }

        public bool ShowCreateQueryFromSelectionCommand {
            get {
                // False for items that are not feature layers; otherwise it follows the layer's
                // HasSelection.
                if (!(FeatureLayer is { } featureLayer))
                    return false;
                return featureLayer.HasSelection;
            }
        }

        public ICommand CreateQueryFromFileCommand {
            get {
                ICommand result = this._createQueryFromFileCommand;
                if (result == null) {
                    RelayCommand relayCommand;
                    this._createQueryFromFileCommand = relayCommand = new RelayCommand(delegate (object _) {
                        this.CreateQueryFromFile();
                    });
                    result = relayCommand;
                }

                return result;
            }
        }

        public ICommand CreateQueryFromCurrentCommand {
            get {
                ICommand result = this._createQueryFromCurrentCommand;
                if (result == null) {
                    RelayCommand relayCommand;
                    this._createQueryFromCurrentCommand = relayCommand =
                        new RelayCommand(delegate (object _) {
                            this.CreateQueryFromCurrentExpression();
                        });
                    result = relayCommand;
                }

                return result;
            }
        }

        public bool ShowCreateQueryFromCurrentCommand {
            // Offered only when no query is active but the layer still has a non-empty expression,
            // so that expression can be kept as a new query.
            get { return ActiveQuery == null && !string.IsNullOrEmpty(CurrentExpression); }
        }

        public bool ShowCurrentExpression {
            get { return ActiveQuery == null && !string.IsNullOrEmpty(CurrentExpression); }
        }

        public string CurrentExpression {
            get => _currentExpression;
            private set {
                if (value == _currentExpression)
                    return;
                OnPropertyChanging(nameof(CurrentExpression));
                _currentExpression = value;
                // One notification covers both Show properties, because each one is derived from
                // CurrentExpression.
                OnPropertyChanged(new[] {nameof(CurrentExpression), nameof(ShowCurrentExpression), nameof(ShowCreateQueryFromCurrentCommand)});
            }
        }

        #endregion

        #region ITreeModel Members

        public string DisplayName {
            get {
                return _tocItem.Name;
            }
        }

        public bool HasIcon {
            get {
                // A null geometry type, as for an item that is not an XtFeatureLayer, falls to
                // default and yields false; point, multipoint, polyline and polygon layers have an
                // icon.
                switch ((_tocItem as XtFeatureLayer)?.GeometryType) {
                    case XtGeometryType.Point:
                    case XtGeometryType.Multipoint:
                        return true;
                    case XtGeometryType.Polyline:
                        return true;
                    case XtGeometryType.Polygon:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public IXtTocItem Value {
            get {
                return _tocItem;
            }
        }

        public bool Selectable {
            get {
                // Only leaf items can be selected; group-like items with sub-items are not.
                return !_tocItem.HasSubItems;
            }
        }

        public ICollectionView Children {
            get {
                if (_children != null)
                    return _children;
                // Built once and cached: only sub-items that pass FilterTocItem are wrapped, and
                // the list is materialised, so the set of child nodes stays fixed after the first
                // access.
                _children = CollectionViewSource.GetDefaultView((_tocItem.HasSubItems
                    ? _tocItem.SubItems
                        .Where(y => FilterTocItem(y))
                        .Select(x => new XtDqmTocElement(x, _tagsManager, _ioProvider))
                    : Enumerable.Empty<XtDqmTocElement>()).ToList());
                // The filter is applied to the view, while the SourceCollection still holds every
                // child node.
                _children.Filter = FilterLayers;
                // Subscribing to each child's ChangesChanged lets edits deep in the tree reach
                // this node and be re-raised from it.
                foreach (XtDqmTocElement c in _children.SourceCollection)
                    SubscribeToTocElementEvents(c);
                return _children;
            }
        }

        /// <summary>
        /// A null parent means the root and returns this node's filtered view; for a node parent it
        /// returns that node's unfiltered SourceCollection, and any other object gets an empty
        /// sequence.
        /// </summary>
        public IEnumerable GetChildren(object parent) {
            if (parent == null)
                return Children;
            return (parent is XtDqmTocElement element
                ? element.Children.SourceCollection
                : null) ??
                   Enumerable.Empty<XtDqmTocElement>();
        }

        public bool HasChildren(object parent) {
            IEnumerable children = GetChildren(parent);
            if (children == null)
                return false;
            // GetChildren never returns null as written, so this counts the result without
            // enumerating it to the end.
            return children.Cast<object>().Any();
        }

        #endregion

        #region Commands

        public IEnumerable<XtDqmQueryVM> GetQueries() {
            // Depth-first: this node's queries come first, then each child's queries in child
            // order, recursively.
            return _queries.Concat(Children.SourceCollection.OfType<XtDqmTocElement>().SelectMany(e => e.GetQueries()));
        }

        public void RemoveAllQueries() {
            // A copy of the list is passed because DeleteQueries removes items from _queries while
            // it iterates.
            DeleteQueries(_queries.ToList());
            foreach (XtDqmTocElement c in Children.SourceCollection)
                c.RemoveAllQueries();
        }

        private XtDqmQueryVM GetNewQuery(string expression) {
            // The generated name is checked only against the queries of this node, not those of
            // its children.
            string nameFromTool = XtDefinitionQueryManagerTool.GenerateName(_queries.Select(q => q.Name));
            var queryVm = new XtDqmQueryVM(_tagsManager, this, _ioProvider) {
                Name = nameFromTool,
                Expression = expression
            };
            return queryVm;
        }

        private void CreateQueryFromSelection() {
            // Each create path counts its own statistic first and the general CreateQuery counter
            // only once a query is actually added.
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateQueryFromSelection, 1);
            IsCreateCommandsPopupOpen = false;
            // A null expression from the tool becomes an empty one, and the result is trimmed
            // before the query is built.
            string expression = XtDefinitionQueryManagerTool.GetExpressionFromSelection(_tocItem as IXtFeatureLayer);
            XtDqmQueryVM vm = GetNewQuery((expression ?? string.Empty).Trim());
            _queries.Add(vm);
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateQuery, 1);
        }

        private void CreateQueryFromFile() {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateQueryFromFile, 1);
            IsCreateCommandsPopupOpen = false;
            // An empty or null path means no file was chosen, and the method stops without adding
            // a query.
            string fileName = _ioProvider.LoadExpressionFile();
            if (string.IsNullOrEmpty(fileName))
                return;
            // Encoding.Unicode reads the file as UTF-16 little-endian text.
            string expression = File.ReadAllText(fileName, Encoding.Unicode);
            XtDqmQueryVM vm = GetNewQuery((expression ?? string.Empty).Trim());
            // The file name without its extension replaces the generated name unless another query
            // here already has it, compared case-insensitively. For example, loading Roads.sql
            // names the query Roads unless a query named roads exists, in which case the generated
            // name stays.
            if (!string.IsNullOrEmpty(fileName) &&
                Path.GetFileNameWithoutExtension(fileName) is {} name && !string.IsNullOrEmpty(name) &&
                GetQueryByName(name.Trim(), null) == null) {
                vm.Name = name;
            }

            _queries.Add(vm);
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateQuery, 1);
        }

        private void CreateQueryFromCurrentExpression() {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateQueryFromCurrentExpression, 1);
            IsCreateCommandsPopupOpen = false;
            string expression = CurrentExpression;
            XtDqmQueryVM vm = GetNewQuery((expression ?? string.Empty).Trim());
            _queries.Add(vm);
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateQuery, 1);
        }

        /// <summary>
        /// This only opens the confirmation popup; the query is actually removed when it raises
        /// DeleteRequested, which OnQueryDeleteRequested handles.
        /// </summary>
        private void RequestDeleteQuery(XtDqmQueryVM query) {
            if (query == null)
                return;
            query.IsDeleteConfirmationPopupOpen = true;
        }

        #endregion

        #region Public Methods & Operators

        /// <summary>
        /// Depth-first search for the first feature layer; it enumerates the filtered view, so
        /// nodes hidden by LayersFilter are skipped, and it returns null when no visible descendant
        /// is a feature layer.
        /// </summary>
        public XtDqmTocElement SelectFirstLayer() {
            if (Value is IXtFeatureLayer)
                return this;
            if (Children is not { } children)
                return null;
            if (children.IsEmpty)
                return null;
            return children
                .OfType<XtDqmTocElement>()
                .Select(e => e.SelectFirstLayer())
                .FirstOrDefault(e => e != null);
        }

        /// <summary>
        /// An empty filter matches every node, even null; otherwise a null node never matches.
        /// </summary>
        public static bool FilterByNameSubstring(XtDqmTocElement tocElement, string nameSubstring) {
            if (string.IsNullOrEmpty(nameSubstring))
                return true;
            return tocElement != null && ContainsChildWithNameSubstring(tocElement, nameSubstring);
        }

        /// <summary>
        /// Does nothing when there is neither an expression nor an active query, so repeated resets
        /// stay silent and are not counted.
        /// </summary>
        public void ResetQuery() {
            if (!string.IsNullOrEmpty(CurrentExpression) || ActiveQuery != null) {
                _resetQuery = true;
                CurrentExpression = string.Empty;
                XtDqmQueryVM query = ActiveQuery;
                // SilentDeactivate is used, and ChangesChanged is then raised by hand below, so
                // listeners learn of the reset.
                query?.SilentDeactivate();
                OnPropertyChanged(new[] {"ChangesCount", "HasChanges", nameof(ActiveQueryName)});
                OnChangesChanged(this, EventArgs.Empty);
                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ResetQuery, 1);
            }
        }

        /// <summary>
        /// A group layer matches when any descendant matches, and its own name is not tested. For
        /// example, the filter road matches a group named Transport that contains a layer named
        /// Roads.
        /// </summary>
        private static bool ContainsChildWithNameSubstring(XtDqmTocElement tocElement, string nameSubstring) {
            if (string.IsNullOrEmpty(nameSubstring))
                return true;
            var item = tocElement?.Value;
            if (item == null)
                return false;
            if (item is XtGroupLayer)
                return tocElement.Children.SourceCollection.OfType<XtDqmTocElement>()
                    .Any(a => ContainsChildWithNameSubstring(a, nameSubstring));

            string name = item.Name;
            // A null layer name yields a null index and therefore no match.
            int? index =
                name?.IndexOf(nameSubstring.Trim(), StringComparison.InvariantCultureIgnoreCase);
            return index.HasValue && index.Value >= 0;
        }

        private bool FilterLayers(object obj) {
            if (string.IsNullOrEmpty(LayersFilter))
                return true;
            return obj is XtDqmTocElement d && FilterByNameSubstring(d, LayersFilter.Trim());
        }

        /// <summary>
        /// Attached for each query added to _queries; the matching Unsubscribe must run before a
        /// query is dropped, or the query keeps this element's handlers.
        /// </summary>
        private void SubscribeToQueryEvents(XtDqmQueryVM query) {
            query.IsActiveChanged += OnQueryIsActiveChanged;
            query.DeleteRequested += OnQueryDeleteRequested;
            query.ChangesChanged += OnChangesChanged;
        }

        private void UnsubscribeFromQueryEvents(XtDqmQueryVM query) {
            query.IsActiveChanged -= OnQueryIsActiveChanged;
            query.DeleteRequested -= OnQueryDeleteRequested;
            query.ChangesChanged -= OnChangesChanged;
        }

        /// <summary>
        /// Attached once for each child node when Children is built, and removed in Dispose.
        /// </summary>
        private void SubscribeToTocElementEvents(XtDqmTocElement tocElement) {
            tocElement.ChangesChanged += OnChangesChanged;
        }

        private void UnsubscribeFromTocElementEvents(XtDqmTocElement tocElement) {
            tocElement.ChangesChanged -= OnChangesChanged;
        }

        /// <summary>
        /// A non-group item passes when the tool finds it appropriate as a layer; a group passes
        /// when any of its direct sub-layers does.
        /// </summary>
        public static bool FilterTocItem(IXtTocItem tocItem) {
            if (tocItem is not XtGroupLayer a)
                return XtDefinitionQueryManagerTool.IsAppropriate((tocItem as IXtLayer));
            return a.SubLayers.Any(XtDefinitionQueryManagerTool.IsAppropriate);
        }

        #endregion

        #region Methods

        public void CreateQuery() {
            // The SQL-builder statistic is counted even when the dialog is cancelled; the
            // CreateQuery counter is counted only when a query is added.
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateQueryFromSql, 1);
            IsCreateCommandsPopupOpen = false;
            // The builder starts from an empty expression; a null or empty result is taken as a
            // cancel and nothing is added.
            string expression = _ioProvider.BuildExpression(FeatureLayer, string.Empty);
            if (string.IsNullOrEmpty(expression))
                return;
            XtDqmQueryVM vm = GetNewQuery(expression);
            _queries.Add(vm);
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CreateQuery, 1);
        }

        public void Save() {
            IXtFeatureLayer featureLayer = FeatureLayer;
            // Each query saves its own state first, so the later QueryChangedChange checks see the
            // saved values.
            foreach (XtDqmQueryVM query in _queries) {
                query.Save();
            }

            _savedQueries = _queries.ToList();
            _savedActiveQuery = ActiveQuery;
            if (featureLayer != null) {
                // A pending reset writes an empty expression; otherwise the active query's
                // expression is written, or CurrentExpression when no query is active.
                string expression = (!_resetQuery)
                    ? ((_savedActiveQuery == null) ? CurrentExpression : _savedActiveQuery.Expression)
                    : string.Empty;
                // For example, with three queries and the second one active, activeIndex is 1 and
                // the flags sent are false, true, false.
                int activeIndex = ((_savedActiveQuery == null)
                    ? -1
                    : _queries.IndexOf(_savedActiveQuery));
                var pairs = from q in Enumerable.Range(0, _queries.Count)
                    select new KeyPair<XtDqmQueryVM, bool>(_queries[q], q == activeIndex);
                XtDefinitionQueryManagerTool.SaveQueries(featureLayer,
                    pairs.Select(q => new XtDefinitionQueryManagerTool.Query(q.FirstKey.Name,
                        q.FirstKey.Expression,
                        q.FirstKey.SelectedTags.Select(t => t.Name), q.SecondKey)), expression);
            }

            // Children save after this node, and the reset flag is cleared only once the whole
            // subtree has been written.
            foreach (XtDqmTocElement element in Children.SourceCollection.OfType<XtDqmTocElement>())
                element.Save();
            _resetQuery = false;
        }

        /// <summary>
        /// Clear raises a Reset notification, which OnQueriesCollectionChanged does not handle item
        /// by item, so each query is unsubscribed and disposed here first.
        /// </summary>
        private void DeleteAllQueries() {
            if (_queries == null)
                return;
            foreach (XtDqmQueryVM query in _queries) {
                UnsubscribeFromQueryEvents(query);
                query.Dispose();
            }

            _queries.Clear();
        }

        private void DeleteQueries(IEnumerable queries) {
            if (queries == null)
                return;
            // The queries are copied to an array first, so the caller may pass _queries itself
            // without it changing during the loop.
            var array = queries.OfType<XtDqmQueryVM>().ToArray();
            for (int i = 0; i < array.Length; i++) {
                XtDqmQueryVM query = array[i];
                // Remove raises the Remove notification, whose handler unsubscribes and disposes
                // the query before its tags are detached on the next line.
                _queries.Remove(query);
                _tagsManager.DetachAllTags(query);
            }

            OnPropertyChanged(new[] {"ChangesCount", "HasChanges", nameof(ActiveQueryName)});
        }

        private void OnQueriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Only Add and Remove are handled item by item; Replace, Move and Reset only raise
            // ChangesChanged below.
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    // A notification without items returns early and skips the ChangesChanged
                    // raise at the end.
                    if (e.NewItems == null)
                        return;
                    foreach (XtDqmQueryVM query in e.NewItems.OfType<XtDqmQueryVM>()) {
                        SubscribeToQueryEvents(query);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems == null)
                        return;
                    foreach (XtDqmQueryVM query in e.OldItems.OfType<XtDqmQueryVM>()) {
                        UnsubscribeFromQueryEvents(query);
                        query.Dispose();
                    }

                    break;
            }

            OnChangesChanged(this, EventArgs.Empty);
        }

        private void OnQueryDeleteRequested(object sender, EventArgs e) {
            // Senders that are not queries are ignored, so the deletion is neither done nor
            // counted for them.
            if (!(sender is XtDqmQueryVM q))
                return;
            DeleteQueries(new[] {q});
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.DeleteQuery, 1);
        }

        /// <summary>
        /// The event is re-raised with this element as sender, so a parent sees which node changed
        /// rather than which query or child raised it.
        /// </summary>
        private void OnChangesChanged(object sender, EventArgs e) {
            var eventHandler = ChangesChanged;
            if (eventHandler == null)
                return;
            eventHandler(this, EventArgs.Empty);
        }

        private void OnQueryIsActiveChanged(object sender, bool isActive) {
            // At most one query stays active: the others are deactivated silently, a pending reset
            // is cancelled, and the layer's leftover expression is dropped because the active
            // query's expression replaces it.
            if (isActive) {
                _resetQuery = false;
                foreach (XtDqmQueryVM a in _queries.Where(a => (object) a != sender)) {
                    a.SilentDeactivate();
                }

                CurrentExpression = string.Empty;
            }

            // Raised whether the query was activated or deactivated, so the active-query name
            // binding always refreshes.
            OnPropertyChanged(new[] {"ChangesCount", "HasChanges", nameof(ActiveQueryName)});
        }

        #endregion

        #region IDisposable Members

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _isDisposed flag makes repeated calls harmless; the collection handler is removed
        /// before the queries are cleared, so the Reset from Clear is not handled.
        /// </summary>
        private void Dispose(bool disposing) {
            if (_isDisposed)
                return;
            if (disposing) {
                if (_queries != null) {
                    CollectionChangedEventManager.RemoveHandler(_queries, OnQueriesCollectionChanged);
                    DeleteAllQueries();
                }

                // Reading Children builds the child nodes if they were never built, and then
                // disposes them here.
                ICollectionView children = Children;
                if (children != null) {
                    foreach (XtDqmTocElement c in children.SourceCollection.OfType<XtDqmTocElement>()) {
                        UnsubscribeFromTocElementEvents(c);
                        c.Dispose();
                    }
                }
            }

            _isDisposed = true;
        }

        #endregion
        public XtDqmQueryVM GetQueryByTag(XtDqmTag tag) {
            // Searches only this node's queries, not those of its children, and returns the first
            // query whose selected tags contain the tag.
            return _queries.FirstOrDefault(a => a.SelectedTags.Contains(tag));
        }

        public XtDqmQueryVM GetQueryByName(string name, XtDqmQueryVM excludeQuery) {
            // The match is ordinal and case-insensitive; excludeQuery lets a query being renamed
            // skip itself, and null excludes nothing.
            return _queries.FirstOrDefault(a => a != excludeQuery && string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IXtFeatureLayer FeatureLayer {
            get { return _tocItem as IXtFeatureLayer; }
        }

        public void OnActiveQueryNameChanged() {
            OnPropertyChanged(nameof(ActiveQueryName));
        }

        public bool IsQueryExpressionEditable => IsValid;

        #region Inner type: QueryAddedChange

        /// <summary>
        /// Describes a change that occured after a query has been added to the query set. 
        /// </summary>
        public sealed class QueryAddedChange : IXtDqmChange
        {
            private readonly XtDqmQueryVM _query;

            /// <summary>
            /// Create the change.
            /// </summary>
            /// <param name="query">View model of the query that have been added.</param>
            public QueryAddedChange(XtDqmQueryVM query) {
                // All the change types that take a query or element reject null at construction,
                // so their ToString can read Name without a null check.
                if (query == null) {
                    throw new ArgumentNullException(nameof(query));
                }
                _query = query;
            }

            /// <summary>
            /// View model of the query that have been added.
            /// </summary>
            public XtDqmQueryVM Query => _query;

            /// <summary>Returns a string that represents the current object.</summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString() {
                return  "For query '" + Query.Name + "' the query has been added";
            }
        }

        #endregion

        #region Inner type: QueryDeletedChange

        /// <summary>
        /// Describes a change that occured after a query has been deleted from the query set. 
        /// </summary>
        public sealed class QueryDeletedChange : IXtDqmChange
        {
            private readonly XtDqmQueryVM _query;

            /// <summary>
            /// Create the change.
            /// </summary>
            /// <param name="query">View model of the query that have been deleted.</param>
            public QueryDeletedChange(XtDqmQueryVM query) {
                if (query == null) {
                    throw new ArgumentNullException(nameof(query));
                }
                _query = query;
            }

            /// <summary>
            /// View model of the query that have been deleted.
            /// </summary>
            public XtDqmQueryVM Query => _query;

            /// <summary>Returns a string that represents the current object.</summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString() {
                return "For query '" + Query.Name + "' the query has been deleted";
            }
        }

        #endregion

        #region Inner type: QueryChangedChange

        /// <summary>
        /// Describes a change in the query. 
        /// </summary>
        public sealed class QueryChangedChange : IXtDqmChange
        {
            private readonly XtDqmQueryVM _query;

            /// <summary>
            /// Create the change.
            /// </summary>
            /// <param name="query">View model of the query that have been changed.</param>
            public QueryChangedChange(XtDqmQueryVM query) {
                if (query == null) {
                    throw new ArgumentNullException(nameof(query));
                }
                _query = query;
            }

            /// <summary>
            /// View model of the query that have been changed.
            /// </summary>
            public XtDqmQueryVM Query => _query;

            /// <summary>Returns a string that represents the current object.</summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString() {
                string delimiter = Environment.NewLine;
                IEnumerable<IXtDqmChange> changes = Query.Changes;
                // Each nested change of the query goes on its own line after the header line.
                string details = string.Join(delimiter, changes.Select(c => c.ToString()));
                return "For query '" + Query.Name + "' the query changed" + Environment.NewLine + details;
            }
        }

        #endregion

        #region Inner type: ActiveQueryChange

        /// <summary>
        /// Describes a change that occured after an active query in the query set has been changed. 
        /// </summary>
        public sealed class ActiveQueryChange : IXtDqmChange
        {
            private readonly XtDqmQueryVM _oldQuery;
            private readonly XtDqmQueryVM _newQuery;

            /// <summary>
            /// Create the change.
            /// </summary>
            /// <param name="oldQuery">View model of the query that have been active before.</param>
            /// <param name="newQuery">View model of the new active query.</param>
            public ActiveQueryChange(XtDqmQueryVM oldQuery, XtDqmQueryVM newQuery) {
                _oldQuery = oldQuery;
                _newQuery = newQuery;
            }

            /// <summary>
            /// View model of the query that have been active before.
            /// </summary>
            public XtDqmQueryVM OldQuery => _oldQuery;

            /// <summary>
            /// View model of the new active query.
            /// </summary>
            public XtDqmQueryVM NewQuery => _newQuery;

            /// <summary>Returns a string that represents the current object.</summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString() {
                // Either side may be null, as after a reset or on the first activation, which
                // gives text such as from '' to 'Q1'.
                return "Active query has changed from '" + OldQuery?.Name + "' to '" + NewQuery?.Name + "'";
            }
        }

        #endregion

        #region Inner type: TocElementChange

        /// <summary>
        /// Describes a change that occured after a descendant query set in the query set changed. 
        /// </summary>
        public sealed class TocElementChange : IXtDqmChange
        {
            private readonly XtDqmTocElement _tocElement;

            /// <summary>
            /// Create the change.
            /// </summary>
            /// <param name="tocElement">The view model of the toc element whose query set has changed.</param>
            public TocElementChange(XtDqmTocElement tocElement) {
                if (tocElement == null) {
                    throw new ArgumentNullException(nameof(tocElement));
                }
                _tocElement = tocElement;
            }

            /// <summary>
            /// The view model of the toc element whose query set has changed.
            /// </summary>
            public XtDqmTocElement TocElement => _tocElement;

            /// <summary>Returns a string that represents the current object.</summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString() {
                string delimiter = Environment.NewLine;
                IEnumerable<IXtDqmChange> changes = TocElement.Changes;
                // Nested changes are formatted recursively, so a change deep in the tree prints
                // one header per layer above it.
                string details = string.Join(delimiter, changes.Select(c => c.ToString()));
                return "At layer '" + TocElement.DisplayName + "' the query set changed" + Environment.NewLine + details;
            }
        }

        #endregion

        #region Inner type: ResetQueryChange

        /// <summary>
        /// Describes a change that occured after query reset to none of queries. 
        /// </summary>
        public sealed class ResetQueryChange : IXtDqmChange
        {
            /// <summary>Returns a string that represents the current object.</summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString() {
                return "Current query has been reset";
            }
        }

        #endregion
    }
}
