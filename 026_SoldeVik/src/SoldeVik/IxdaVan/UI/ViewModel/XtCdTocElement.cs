/*
 * Serves as the view model for one table-of-contents entry in a data source change tool. The
 * constructor stores the entry, the IO and search services and a model dispatcher. For a non-group
 * entry it then resolves the entry's full path on that dispatcher and builds a DataSource through
 * the search service. A group entry instead builds a cached list of child elements from its
 * filtered sub-items, and most of its Show flags combine the children's state. Setters raise
 * PropertyChanging and PropertyChanged for themselves and for each dependent flag so bindings
 * re-read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.Helper.Dispatch;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed partial class XtCdTocElement : XtBaseVM, IDisposable, ITreeModel, IDispatcherHolder
    {
        #region prop

        readonly IXtCdIOProvider _ioProvider;

        readonly SearchService _dataSourceManager;

        private bool _disposed;

        private ICollectionView _children;

        private XtDataSource _dataSource;

        private int _foundItemsCount;

        private bool _isHistoryPopupOpen;

        private bool _searchInProgress;

        private ICommand _fixCommand;

        private ICommand _changeCommand;

        private ICommand _stopSearchingCommand;

        private ICommand _searchCommand;

        private ICommand _applyToCommand;

        private ICommand _resetCommand;

        private CancellationTokenSource _searchCancellationTokenSource;

        private ChangeDatasourceByType? _changeDatasourceByType;

        private XtDataSourceChangesHistory _changesHistory;

        private readonly Stopwatch _stopwatch = new Stopwatch();

        /// <summary>
        /// Explicit path that, once a workspace change succeeds, takes precedence over the
        /// DataSource's own full path.
        /// </summary>
        private string _fullPath;
        #endregion prop

        #region ctor

        /// <param name="modelDispatcher">used when tocItem does not have subitems, because tocItem can be from a difference thread than the main thread.</param>
        public XtCdTocElement(IXtTocItem tocItem, IXtCdIOProvider ioProvider, SearchService dataSourceManager, Dispatcher modelDispatcher)
        {
            // Checked first because every later member dereferences TocItem without testing it.
            if (tocItem == null) throw new ArgumentNullException("tocItem");

            TocItem = tocItem;
            _ioProvider = ioProvider;
            ModelDispatcher = modelDispatcher;
            _dataSourceManager = dataSourceManager;

            // Group layers never get a DataSource. Dispatcher.Invoke is synchronous, so for other
            // entries DataSource is already set and the returned task already complete when the
            // constructor returns.
            if (!IsGroupLayer) GetDataSource(tocItem);
        }

        private Task GetDataSource(IXtTocItem tocItem)
        {
            var tcs = new TaskCompletionSource<object>();
            ModelDispatcher.Invoke(() =>
            {
                IXtMxDocument mxDoc = _ioProvider.GetMxDocument();
                string fullpath;
                // The lookup by id and index path is tried first. If it fails, the fallback is
                // given the table flag and the data source cast to each candidate type, where a
                // cast that does not apply passes null.
                if (!mxDoc.TryGetFullPath(tocItem.Id, tocItem.IndexPath, out fullpath))
                {
                    fullpath = mxDoc.TryGetFullPath(tocItem is XtBasicTableTocItem, tocItem.DataSource as XtMapFeatureClass, tocItem.DataSource as XtMapRasterLayer);
                }
                DataSource = GetNewDataSource(fullpath);
                // The completion source is resolved only after DataSource is assigned, so a caller
                // awaiting the task sees the new value.
                tcs.SetResult(null);
            });
            return tcs.Task;
        }
        #endregion ctor

        #region Changes

        /// <summary>
        /// Gets all datasource changes for the datasource.
        /// </summary>
        public IEnumerable<IXtChangeDatasourcesChange> Changes
        {
            get
            {
                // The cast runs lazily for each item during enumeration. An element that does not
                // implement the interface throws InvalidCastException only when it is reached.
                return ChangesHistory.Select(change => (IXtChangeDatasourcesChange) change);
            }
        }
        #endregion Changes

        internal XtDataSource GetNewDataSource(string newDataSourcePath)
        {
            return _dataSourceManager.CreateDataSource(newDataSourcePath);
        }

        /// <summary>
        /// Gets the mappings.
        /// </summary>
        /// <value>The mappings.</value>
        public IEnumerable<XtDataSourceMapping> DataSourceMappings
        {
            get
            {
                // Mappings are produced only when the new DataSource is a shapefile data source;
                // in every other case the sequence is empty.
                if (DataSource is XtDataSourceShapeFile)
                {
                    var dataSource = TocItem.DataSource as XtMapRasterLayer;
                    if (dataSource != null)
                    {
                        // Each raster source maps to a path built from the new DataSource.Path, a
                        // backslash, WithoutExtension of the source and the ".img" extension.
                        foreach (var mapping in dataSource.DataSources.Select(source => new {original = source, newRaster = DataSource.Path + @"\" + source.WithoutExtension() + ".img"}))
                            yield return new XtDataSourceMapping(mapping.original, mapping.newRaster);
                    }

                    else
                    {
                        var dataSource1 = TocItem.DataSource as XtMapFeatureLayer;
                        if (dataSource1 != null)
                        {
                            foreach (var feature in dataSource1.DataSources)
                            {
                                string featureName = feature.Name;
                                // Only the text after the last dot is removed. For example,
                                // "roads.shp" becomes "roads" and "a.b.shp" becomes "a.b", while a
                                // name without a dot is kept whole.
                                if (featureName.IndexOf('.') != -1) featureName = featureName.Substring(0, featureName.LastIndexOf('.'));
                                // Every child of the new data source whose name matches yields its
                                // own mapping. A feature with no matching child yields none, and
                                // duplicate child names yield several mappings.
                                foreach (var newFeature in DataSource.Children.Where(child => child.Name == featureName))
                                    yield return new XtDataSourceMapping(feature, (IXtDataSource) newFeature);
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable<Tuple<IXtTocItem, XtDataSource, ChangeDatasourceByType?>> DataSourceReplacements
        {
            get
            {
                var dataSource = TocItem.DataSource as XtMapRasterLayer;
                if (dataSource != null)
                {
                    // The current security user is read once and shared by all replacements built
                    // in the loop.
                    IXtUser securityUser = XtGlobalHelper.Security.CurrentUser;
                    // Yields one tuple per raster source, each tagged ChangeRasterNamesInMxd, with
                    // the target path built the same way as in DataSourceMappings.
                    foreach (var source in dataSource.DataSources)
                        yield return
                            new Tuple<IXtTocItem, XtDataSource, ChangeDatasourceByType?>(TocItem, _dataSourceManager.CreateNewDatasource(DataSource.Path + @"\" + source.WithoutExtension() + ".img", source,
                                TocItem, securityUser), ChangeDatasourceByType.ChangeRasterNamesInMxd);
                }

                else
                {
                    var featureLayer = TocItem.DataSource as XtMapFeatureLayer;
                    if (featureLayer != null)
                    {
                        // The foreach casts each item of the Children view to XtCdTocElement,
                        // which matches how Children builds its list.
                        foreach (XtCdTocElement child in Children)
                        {
                            if (child == null || child.DataSource == null || child.DataSource.OriginalDataSource == null) continue;
                            // Children without a data source, without an original data source, or
                            // whose original is not a shapefile are skipped.
                            if (!child.DataSource.OriginalDataSource.IsShapeFile) continue;

                            XtMapFeatureClass childTocItemFeatureClass = null;
                            foreach (var feature in featureLayer.DataSources.OfType<XtMapFeatureClass>())
                            {
                                string featureName = feature.Name;
                                if (featureName.IndexOf('.') != -1) featureName = featureName.Substring(0, featureName.LastIndexOf('.'));
                                // The first feature class whose trimmed name equals the child's
                                // own data source name is taken, for example "parcels.shp" matches
                                // a child named "parcels".
                                if (featureName != child.TocItem.DataSource.Name) continue;
                                childTocItemFeatureClass = feature;
                                break;
                            }

                            // The child is yielded even when no feature class matched, with a null
                            // change type in that case.
                            yield return new Tuple<IXtTocItem, XtDataSource, ChangeDatasourceByType?>(child.TocItem, child.DataSource, childTocItemFeatureClass != null ? ChangeDatasourceByType.ChangeShapeFeatureInMxd : (ChangeDatasourceByType?)null);
                        }
                    }
                }
            }
        }

        public XtDataSource DataSource
        {
            get { return _dataSource; }
            set
            {
                // Assigning the current value again returns early and raises no notifications.
                if (value == _dataSource) return;

                OnPropertyChanging("DataSource");
                _dataSource = value;
                OnPropertyChanged("DataSource");
                // Every property whose getter reads DataSource is notified so that bindings
                // re-evaluate it.
                OnPropertyChanged("Name");
                OnPropertyChanged("DataSourceState");
                OnPropertyChanged("ShowSearchProgress");
                OnPropertyChanged("ShowDataSourcePath");
                OnPropertyChanged("ShowReset");
                OnPropertyChanged("NeedReset");
                OnPropertyChanged("Selectable");
                OnPropertyChanged("ShowFix");
            }
        }

        public string FullPath
        {
            // Returns the explicit path if one is set, otherwise the DataSource path, or null when
            // there is no DataSource.
            get { return _fullPath ?? (DataSource == null ? null : DataSource.FullPath); }
            set { SetFullPath(value); }
        }

        internal void SetFullPath(string value, bool addToHistory = true)
        {
            // Without a DataSource nothing happens and no notifications are raised.
            if (DataSource == null) return;

            OnPropertyChanging("FullPath");
            // The stored path changes only when the workspace change reports success.
            // Notifications still fire either way, so bindings re-read FullPath and show the
            // unchanged value after a failed change.
            if (ChangeWorkspaceDirectly(value, addToHistory: addToHistory))
                _fullPath = value;

            OnPropertyChanged("FullPath");
            OnPropertyChanged("Name");
            OnPropertyChanged("ShowFix");
            OnPropertyChanged("ShowOptions");
            OnPropertyChanged("ShowDataSourcePath");
            OnPropertyChanged("ShowSearchProgress");
        }

        public XtDataSourceSearchTask SearchTask { get; private set; }

        public string DisplayName
        {
            // A null entry name is shown as an empty string.
            get { return TocItem.Name ?? string.Empty; }
        }

        public IXtTocItem TocItem { get; }

        public XtDataSourceChangesHistory ChangesHistory
        {
            get { return _changesHistory; }
            private set
            {
                if (value == _changesHistory) return;

                OnPropertyChanging("ChangesHistory");
                _changesHistory = value;
                OnPropertyChanged("ChangesHistory");
            }
        }

        public bool Selectable
        {
            // Only entries without sub-items can be selected.
            get { return !TocItem.HasSubItems; }
        }

        public bool ShowStopSearching
        {
            get { return !IsGroupLayer && SearchInProgress; }
        }

        public bool ShowReset
        {
            // For a group, this is true if any child needs a reset and is not searching; for a
            // leaf, the same test is applied to the entry itself.
            get { return IsGroupLayer ? SourceChildren.Any(child => child.NeedReset && !child.SearchInProgress) : NeedReset && !SearchInProgress; }
        }

        public bool ShowFix
        {
            // Follows the same group-or-leaf pattern as ShowReset, but uses NeedFix.
            get { return IsGroupLayer ? SourceChildren.Any(child => child.NeedFix && !child.SearchInProgress) : NeedFix && !SearchInProgress; }
        }

        public bool ShowChange
        {
            get { return !IsGroupLayer; }
        }

        public bool ShowSearchProgress
        {
            get { return !IsGroupLayer && SearchInProgress; }
        }

        public bool ShowDataSourcePath
        {
            get { return !IsGroupLayer && !SearchInProgress; }
        }

        public bool ShowOptions
        {
            // Options are hidden for groups, while a search runs, and when the data source state
            // is Invalid.
            get { return !IsGroupLayer && !SearchInProgress && DataSourceState != XtDataSourceStateType.Invalid; }
        }

        public bool ShowSearch
        {
            get { return !NeedFix; }
        }

        public bool IsGroupLayer
        {
            // Whether an entry is a group is decided by the runtime type of TocItem alone.
            get { return TocItem is XtGroupLayer; }
        }

        public ICollectionView Children
        {
            get
            {
                // The children are built once and cached. ToList forces every child to be
                // constructed here, and each child constructor resolves its data source on the
                // dispatcher. Later changes to TocItem.SubItems are not picked up. Child events
                // are subscribed only after the list exists.
                if (_children == null)
                {
                    var childrenIEnumerable = IsGroupLayer && TocItem.HasSubItems
                        ? TocItem.SubItems.Where(y => FilterTocItem(y))
                            .Select(tocItem => new XtCdTocElement(tocItem, _ioProvider, _dataSourceManager, ModelDispatcher))
                        : Enumerable.Empty<XtCdTocElement>();

                    _children = CollectionViewSource.GetDefaultView(childrenIEnumerable.ToList());
                    SubscribeOnChildrenEvents();
                }

                return _children;
            }
        }

        private async Task UpdateChildren()
        {
            if (IsGroupLayer)
            {
                // For a group, this polls every 20 ms until the model dispatcher reports no queued
                // jobs. Only then are the children updated, one at a time in order, each awaited
                // before the next.
                while (ModelDispatcher.JobsCountInQueue() > 0)
                {
                    await Task.Delay(20);
                }
            }

            foreach (var child in SourceChildren)
            {
                await child.UpdateDatasources();
            }
        }

        public bool SearchInProgress
        {
            // For a group, the value is computed from its children. The setter only writes the
            // private field, which the getter reads only for a leaf.
            get { return IsGroupLayer ? SourceChildren.Any(child => child.SearchInProgress) : _searchInProgress; }
            set
            {
                if (value == _searchInProgress) return;
                OnPropertyChanging("SearchInProgress");
                _searchInProgress = value;
                OnPropertyChanged("SearchInProgress");
                OnPropertyChanged("ShowStopSearching");
                OnPropertyChanged("ShowOptions");
                OnPropertyChanged("ShowSearchProgress");
                OnPropertyChanged("ShowDataSourcePath");
                OnPropertyChanged("ShowChange");
                OnPropertyChanged("ShowFix");
                OnPropertyChanged("ShowReset");
            }
        }

        public XtDataSourceStateType DataSourceState
        {
            get
            {
                var dataSource = DataSource;
                // The checks run in order: a null DataSource gives NullDataSource, then an invalid
                // one gives Invalid. Next, a full path differing from the history's original path
                // gives Changed; that original path counts as null when there is no history or no
                // original. Anything else is Valid. For example, with no history any non-null path
                // compares unequal to null and yields Changed.
                return dataSource == null ? XtDataSourceStateType.NullDataSource : !dataSource.IsValid ? XtDataSourceStateType.Invalid : dataSource.FullPath != (ChangesHistory == null ? null : ChangesHistory.OriginalDataSource == null ? null : ChangesHistory.OriginalDataSource.FullPath) ? XtDataSourceStateType.Changed : XtDataSourceStateType.Valid;
            }
            set
            {
                OnPropertyChanging("DataSourceState");
                // Only Valid sets IsValid to true; any other value sets it false, and the getter
                // then recomputes the state. This requires a non-null DataSource.
                DataSource.IsValid = value == XtDataSourceStateType.Valid;
                OnPropertyChanged("DataSourceState");
            }
        }

        public int FoundItemsCount
        {
            get { return _foundItemsCount; }
            set
            {
                if (value == _foundItemsCount) return;

                OnPropertyChanging("FoundItemsCount");
                _foundItemsCount = value;
                OnPropertyChanged("FoundItemsCount");
                // The counter's visibility depends on the count, so it is notified whenever the
                // count changes.
                OnPropertyChanged("ShowFoundItemsCounter");
            }
        }

        public bool IsHistoryPopupOpen
        {
            get { return _isHistoryPopupOpen; }
            set
            {
                if (value == _isHistoryPopupOpen) return;

                OnPropertyChanging("IsHistoryPopupOpen");
                _isHistoryPopupOpen = value;
                OnPropertyChanged("IsHistoryPopupOpen");
            }
        }

        public bool ShowFoundItemsCounter
        {
            // The counter is shown only for positive counts; zero hides it.
            get { return FoundItemsCount > 0; }
        }
    }
}
