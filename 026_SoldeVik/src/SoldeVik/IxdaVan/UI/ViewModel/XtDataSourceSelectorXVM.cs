/*
 * Keeps an observable list of per-source view models in step with a multiple-data-source tool
 * parameter, and lets the user fill it from the map table of contents, catalog paths, a typed
 * path, history or favorites. Each addition first goes into the parameter, and then a view model
 * is built from the parameter's last entry. Removals travel the other way: the collection-changed
 * handler deletes the matching parameter entry and renumbers the indexes that follow. Most changes
 * then push the parameters to the tool and validate, which gives every source its own messages.
 * TOC selection and the list are synchronised in both directions, with suspend flags guarding
 * against re-entry, and history and favorites items are linked to sources by case-insensitive
 * path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using SoldeVik.Utils.Configurator.Configs;
using System.Windows.Data;
using SoldeVik.Localization;
using SoldeVik.Statistics;
using SoldeVik.UI.Common;
using SoldeVik.UI.View;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Statistics;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.View.TreeView;
using System.Collections.Specialized;
using System.Runtime.Remoting.Messaging;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Implements the catalog interface so a catalog dialog can read its filters and mode from here
    /// and deliver chosen paths through SetSelectedDataSources.
    /// </summary>
    public sealed class XtDataSourceSelectorXVM : XtBaseControlVM, IDataSourceSelectorCatalog
    {
        /// <summary>
        /// Raised after every change to the source list and after every edited path, so listeners
        /// can re-read DataSources.
        /// </summary>
        public event EventHandler DataSourcesChanged;

        #region Constructor

        /// <summary>
        /// The parameter must be non-null and must not be Input_Output. The TOC view model is
        /// created only when the document has a focus map and the parameter can be shown in a TOC;
        /// otherwise TocVM stays null and ShowMapContentCommand reports false.
        /// </summary>
        public XtDataSourceSelectorXVM(IXtTool tool, XtBaseToolVM toolVM, IXtMultipleDataSourceParameter dataSourceParameter)
            : base(tool, toolVM)
        {
            if (dataSourceParameter == null)
            {
                throw new ArgumentNullException(nameof(dataSourceParameter));
            }

            // IsInputParameter compares against Input only, so an Output parameter is accepted
            // here but skips Initialize and hides the map content command.
            if (dataSourceParameter.Direction == XtParameterDirection.Input_Output)
            {
                throw new NotImplementedException();
            }

            _dataSourceParameter = dataSourceParameter;
            // Must be set before any source view model exists, because each one copies this flag
            // when it is created.
            ShowSelectedObjectsOption = true;

            var map = toolVM.Document.FocusMap;
            var displayableDataSourceParameter = _dataSourceParameter as IXtTOCDisplayable;
            if (map != null && displayableDataSourceParameter != null)
            {
                TocVM = new XtTocControlVM(map, displayableDataSourceParameter.CanBeDisplayed, _dataSourceParameter.SupportGroupLayers) {
                                                           MultiSelect = true, NeedConfirmation = true
                                                       };
                TocVM.CloseButtonCalled += TocVM_CloseButtonCalled;

                // With group layers allowed, mosaic layers lose their child nodes, so a mosaic is
                // picked as a single node in the tree.
                if (_dataSourceParameter.SupportGroupLayers)
                {
                    foreach (TocElement tocElement in TocVM.TocElements)
                    {
                        UpdateMosaicTocElement(tocElement);
                    }
                }                     

                TocVM.SelectionChangedByEnterOrLeftClick += OnTocVMSelectionChangedByEnterOrLeftClick;
                TocVM.SelectionChanged += OnTocVMSelectionChanged;
                // When the tree is rebuilt, the node selection is reapplied from the current
                // source list.
                TocVM.TocNodesChanged += UpdateSelectedTocItems;
            }

            // The handler is registered before any view model is added, so every item, including
            // those from InitialUpdate, gets its PropertyChanged subscription in the Add branch.
            CollectionChangedEventManager.AddHandler(_dataSourceVMs, OnDataSourceVMsCollectionChanged);
            
            // Favorites must exist before any source view model is built, because InitialUpdate
            // and AddDataSource look up FavoritesVM.Items to set IsFavorite.
            IntitializeFavorites();

            InitializeHistory();

            // The default view of the private collection is exposed, so the UI sees additions and
            // removals without a second list.
            DataSources = CollectionViewSource.GetDefaultView(_dataSourceVMs);

            InitializeChangedByStatisticsProperty();
        }

        /// <summary>
        /// Goes through the setter, which in multiselect mode reselects the tree nodes from the
        /// current list when the popup closes.
        /// </summary>
        private void TocVM_CloseButtonCalled(object sender, EventArgs e)
        {
            IsMapContentPopupOpen = false;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Pre-fills an input parameter from the layers selected in the document, but only when
        /// UseSelectedTocLayers is true, which also needs the global configuration flag. Each
        /// parameter kind has its own filter. Kinds that match none of the four casts add nothing.
        /// The tool is updated and validation runs only if at least one layer was accepted.
        /// </summary>
        public void Initialize()
        {
            var multipleRasterDatasetParameter = _dataSourceParameter as XtMultipleRasterDatasetParameter;
            var featureLayersParameter = _dataSourceParameter as XtFeatureLayersParameter;
            var multiLayerParameter = _dataSourceParameter as XtMultiLayerParameter;
            var multipleLayerParameter = _dataSourceParameter as XtMultipleLayerParameter;

            if (!IsInputParameter || !UseSelectedTocLayers)
            {
                return;
            }

            var count = 0;

            // Iterates a copied list of the selected layers.
            foreach (var layer in _toolVM.Document.SelectedLayers.ToList())
            {
                // Layer-capable parameters receive the layer object itself, while others receive
                // only its data source path through the catalog route. Only additions the
                // parameter accepted are counted.
                void AddTocLayerSource(IXtLayer l)
                {
                    var added = _dataSourceParameter.SupportLayers
                                    ? AddLayer(l)
                                    : AddPathesFromCatalog(new[] { l.DataSourcePath });
                    if (added)
                    {
                        count++;
                    }
                }

                // Group layers, and any layer with sublayers, are skipped unless the parameter
                // accepts group layers.
                if (!_dataSourceParameter.SupportGroupLayers && (layer is IXtGroupLayer || layer.HasSubLayers))
                {
                    continue;
                }

                if (multipleRasterDatasetParameter != null)
                {
                    if (layer is XtRasterLayer)
                    {
                        AddTocLayerSource(layer);
                    }
                }
                else if (featureLayersParameter != null)
                {
                    if (!(layer is XtFeatureLayer) && !(layer is XtAnnotationLayer))
                    {
                        continue;
                    }

                    // A feature or annotation layer is taken only if some node in the TOC tree has
                    // the same data source path, compared case-insensitively.
                    if (TocVM.TocElements.Cast<TocElement>()
                             .Any(a => HasElementWithDatasource(a, layer.DataSourcePath)))
                    {
                        AddTocLayerSource(layer);
                    }
                }
                else if (multiLayerParameter != null)
                {
                    // Both checks run on the same top-level element, but they may match different
                    // nodes. For example, a layer named Roads with path P is accepted only if one
                    // top-level subtree holds a node with path P and also a node named Roads.
                    if (TocVM.TocElements.Cast<TocElement>()
                             .Any(a => HasElementWithDatasource(a, layer?.DataSourcePath) && HasElementWithName(a, layer?.Name)))
                    {
                        AddTocLayerSource(layer);
                    }
                }
                else if (multipleLayerParameter != null)
                {
                    if (multipleLayerParameter.CanBeDisplayed(layer as IXtTocItem))
                    {
                        AddTocLayerSource(layer);
                    }
                }
            }

            // Nothing added means no tool update and no validation.
            if (count <= 0)
            {
                return;
            }

            _tool.UpdateParameters(_toolVM.Parameters);

            ValidateDataSources();
        }

        /// <summary>
        /// Builds one view model per entry the parameter already holds, and IndexInParameter
        /// records that entry's position. Entries that are not XtDataSourceBase get no view model.
        /// Items are appended without checking the list, so each call adds a full set.
        /// </summary>
        public void InitialUpdate()
        {
            for (var i = 0; i < _dataSourceParameter.DataSourcesCount; ++i)
            {
                var dataSource = _dataSourceParameter[i];
                var isFavorite = false;
                if (dataSource is XtDataSourceBase dataSourceBase)
                {
                    var path = dataSourceBase.DataSourceFullPath;
                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        isFavorite = FavoritesVM.Items.Any(a => string.Compare(a.Value, path, StringComparison.OrdinalIgnoreCase) == 0);                        
                    }

                    // The second argument is true when the parameter does not take layers, the
                    // same rule AddDataSource applies to non-catalog additions.
                    var dataSourceVM = new XtSingleDataSourceVM(dataSource, !_dataSourceParameter.SupportLayers) {
                                                                                                                     IndexInParameter = i, IsFavorite = isFavorite, ShowSelectedObjectsOption = ShowSelectedObjectsOption
                                                                                                                 };
                    _dataSourceVMs.Add(dataSourceVM);
                }
            }

            // ShowUseSelection depends on the list contents, so both bindings are refreshed after
            // the bulk add.
            OnPropertyChanged(nameof(UseSelection), nameof(ShowUseSelection));

            ValidateDataSources();
        }

        #endregion


        #region Support methods

        /// <summary>
        /// Depth-first search of a TOC subtree for a case-insensitive data source path. Each child
        /// is tested directly and then searched through recursively. A null path equals a null
        /// value path under string.Equals.
        /// </summary>
        private bool HasElementWithDatasource(TocElement tocElement, string dataSourcePath)
        {
            if (string.Equals(tocElement?.Value?.DataSourcePath, dataSourcePath, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            foreach (var childElement in tocElement.Children.Cast<TocElement>())
            {
                if (string.Equals(childElement.Value?.DataSourcePath, dataSourcePath, StringComparison.OrdinalIgnoreCase) ||
                    HasElementWithDatasource(childElement, dataSourcePath))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same depth-first, case-insensitive search as HasElementWithDatasource, but matching
        /// layer names instead of paths.
        /// </summary>
        private bool HasElementWithName(TocElement tocElement, string name)
        {
            if (string.Equals(tocElement?.Value?.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            foreach (var childElement in tocElement.Children.Cast<TocElement>())
            {
                if (string.Equals(childElement.Value?.Name, name, StringComparison.OrdinalIgnoreCase) ||
                    HasElementWithName(childElement, name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shared entry point for catalog, typed, history and favorites paths. The parameters are
        /// pushed to the tool before validating, so validation sees the new entries.
        /// </summary>
        public void OnCatalogPathesSelected(string[] pathes)
        {
            AddPathesFromCatalog(pathes);
            _tool.UpdateParameters(_toolVM.Parameters);
            ValidateDataSources();
        }

        /// <summary>
        /// Paths already in the list are skipped, using an exact, case-sensitive match on
        /// DataSourcePath, and blank paths are passed to the parameter as empty strings. Each path
        /// the parameter accepts gets a view model built from the parameter's last entry. Returns
        /// true if at least one path was added.
        /// </summary>
        private bool AddPathesFromCatalog(string[] pathes)
        {
            var added = false;

            foreach (var path in pathes.Where(p => _dataSourceVMs.Any(ds => ds != null && ds.DataSourcePath == p) == false))
            {
                if (_dataSourceParameter?.AddDataSource(string.IsNullOrWhiteSpace(path) ? string.Empty : path) == true)
                {
                    AddDataSource(true);
                    added = true;
                }
            }

            return added;
        }

        /// <summary>
        /// Externally controlled suspension. While it is true, TOC selection changes are ignored.
        /// When it is cleared, the whole TOC selection is replayed as a Reset and the sources are
        /// validated again.
        /// </summary>
        public bool IsSuspended
        {
            get => _isSuspendExternal;
            set
            {
                if (_isSuspendExternal == value)
                {
                    return;
                }

                _isSuspendExternal = value;

                if (!_isSuspendExternal)
                {
                    OnTocVMSelectionChanged(TocVM, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    ValidateDataSources();
                }

                // Raises the base change notification with an empty list of property names.
                OnPropertyChanged(new string[0]);
            }
        }

        /// <summary>
        /// The catalog opened from here is the application's own dialog, never the system file
        /// dialog, which is why the system filter is empty.
        /// </summary>
        bool IDataSourceSelectorCatalog.SystemFileDialog => false;

        /// <summary>
        /// Inputs open existing sources, and outputs use the dialog in its other mode.
        /// </summary>
        bool IDataSourceSelectorCatalog.IsOpenMode => IsInputParameter;

        IEnumerable IDataSourceSelectorCatalog.Filters => _dataSourceParameter.Filters;

        string IDataSourceSelectorCatalog.SystemFileDialogFilter => string.Empty;

        /// <summary>
        /// The dialog always allows several items to be picked, which matches this multiple-source
        /// parameter.
        /// </summary>
        bool IDataSourceSelectorCatalog.Multiselect => true;

        /// <summary>
        /// Adds the paths in one batch, then records Catalog as the source of the change when a
        /// statistics property is configured.
        /// </summary>
        public void SetSelectedDataSources(IEnumerable<string> pathes)
        {
            OnCatalogPathesSelected(pathes.ToArray());
            UpdateChangedBy(DataSourceChangedByType.Catalog);
        }

        /// <summary>
        /// Add subscribes each new item's PropertyChanged, and Dispose removes that subscription.
        /// Remove drops any path mapping, deletes the parameter entry at the old index, shifts
        /// later indexes down, pushes parameters and validates. Other actions only raise
        /// DataSourcesChanged.
        /// </summary>
        private void OnDataSourceVMsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (XtSingleDataSourceVM item in e.NewItems)
                        {
                            item.PropertyChanged += OnDataSourceVMPropertyChanged;
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems == null)
                    {
                        break;
                    }

                    var layersParameter = _dataSourceParameter as IXtLayersParameter;
                    // Indexes must stay aligned. For example, with three items at indexes 0, 1 and
                    // 2, removing the middle one calls RemoveLayer(1), and the item formerly at
                    // index 2 now sits at list position 1 and has its IndexInParameter lowered
                    // from 2 to 1.
                    for (var i = 0; i < e.OldItems.Count; ++i)
                    {
                        var item = e.OldItems[i] as XtSingleDataSourceVM;
                        if (item != null)
                        {
                            if (_dsPathMapping.ContainsKey(item.DataSourcePath))
                            {
                                _dsPathMapping.Remove(item.DataSourcePath);
                            }
                        }
                        // Relies on the removed item's old list position being equal to its
                        // position in the parameter.
                        layersParameter.RemoveLayer(e.OldStartingIndex);
                        foreach (var vm in _dataSourceVMs.Skip(e.OldStartingIndex))
                        {
                            vm.IndexInParameter--;
                        }
                    }

                    _tool.UpdateParameters(_toolVM.Parameters);

                    OnPropertyChanged(nameof(ShowUseSelection), nameof(UseSelection));

                    // Validation is skipped while the map content popup is open. Opening the popup
                    // validates only if the parameter has not been validated yet.
                    if (!IsMapContentPopupOpen)
                    {
                        ValidateDataSources();
                    }

                    break;
            }

            OnDataSourcesChanged();
        }

        /// <summary>
        /// Reconciles the list with the TOC selection in two passes. The first adds every selected,
        /// selectable, eligible layer. The second flags for deletion the sources whose TOC element
        /// is still in the tree but no longer selected. Both suspend flags turn this off, and
        /// UpdateSelectedTocItems relies on that for its own programmatic selection.
        /// </summary>
        private void OnTocVMSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isSuspend || _isSuspendExternal)
            {
                return;
            }

            var tocVM = TocVM;

            if (tocVM == null)
            {
                return;
            }

            var layerAdded = false;

            // With group layers, every node whose IsSelected is not false counts as a candidate.
            // Otherwise only the tree's selected nodes are used.
            List<TreeNode> validTreeNodes = _dataSourceParameter.SupportGroupLayers ? TocVM.AllNodes.Where(n => n.IsSelected != false).ToList() : TocVM.SelectedNodes.ToList();

            foreach (var selectedTocElement in validTreeNodes)
            {
                if (!(selectedTocElement?.Tag is TocElement validSelectedTocElement))
                {
                    continue;
                }

                if ( ! validSelectedTocElement.Selectable)
                {
                    continue;
                }

                if (!(validSelectedTocElement.Value is IXtLayer layer))
                {
                    continue;
                }

                if (_dataSourceParameter.SupportGroupLayers == false && (layer is IXtGroupLayer || layer.HasSubLayers))
                {
                    continue;
                }

                // Layer-capable parameters take the layer object. Others take only its source
                // path, through the same route as a catalog pick.
                if (_dataSourceParameter.SupportLayers)
                {
                    layerAdded |= AddLayer(layer);
                }
                else
                {
                    layerAdded |= AddPathesFromCatalog(new[] { layer.DataSourcePath });
                }
            }

            // Map content is recorded in the statistics only when something was actually added.
            if (layerAdded)
            {
                UpdateChangedBy(DataSourceChangedByType.MapContent);
            }

            // Runs backwards because setting ShouldBeDeleted removes the item from this collection
            // through OnDataSourceVMPropertyChanged, and removal shifts the items after it.
            for (var i = _dataSourceVMs.Count - 1; i >= 0; i--)
            {
                var dataSourceVM = _dataSourceVMs[i];
                Func<TocElement, bool> matchesLayer = te => MatchesSelectedLayer(te, dataSourceVM);
                Func<TocElement, bool> matchesLeaf = te => MatchesLeafDataSource(te, dataSourceVM);

                // A source is flagged only when it matches some element in the tree and matches
                // none of the selected elements. For example, a path added from the catalog with
                // no matching layer in the TOC is never removed here, while a layer that is shown
                // in the tree but deselected is removed.
                if ((_dataSourceParameter.SupportLayers &&
                     TocVM.FlatTocElements.Where(x => x != null).Any(matchesLayer) &&
                     !TocVM.AllSelectedElements.Where(x => x != null).Any(matchesLayer)) ||
                    (!_dataSourceParameter.SupportLayers &&
                     TocVM.FlatTocElements.Where(x => x != null).Any(matchesLeaf) &&
                     !TocVM.AllSelectedElements.Where(x => x != null).Any(matchesLeaf)))
                {
                    _dataSourceVMs[i].ShouldBeDeleted = true;
                }
            }

            if (!TocVM.MultiSelect)
            {
                IsMapContentPopupOpen = false;
            }

            _tool.UpdateParameters(_toolVM.Parameters);
        }

        /// <summary>
        /// Matches a TOC element to a source in this order: by the same underlying layer object, by
        /// path for mosaic layers, by path for group layers when those are allowed, and finally
        /// through the raster path mapping recorded by AddLayer.
        /// </summary>
        private bool MatchesSelectedLayer(TocElement tocElement, XtSingleDataSourceVM dataSourceVM)
        {
            object tocObject = (tocElement.Value as IXtLayer)?.OriginalObject;
            object dataObject = (dataSourceVM.DataElement as IXtLayer)?.OriginalObject;

            if (tocObject == dataObject)
            {
                return true;
            }

            if ((dataSourceVM.DataElement as XtGeoLayer)?.IsMosaicLayer ?? false)
            {
                if (tocElement.Value is XtGeoLayer &&
                    string.Equals(tocElement.Value?.DataSourcePath, ((XtDataSourceBase)dataSourceVM.DataSource).DataSourceFullPath, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            if (_dataSourceParameter.SupportGroupLayers && dataSourceVM.DataElement is IXtGroupLayer &&
                string.Equals(tocElement.Value?.DataSourcePath, ((XtFeatureLayerSource)dataSourceVM.DataSource).DataSourcePath, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // The key is the path the parameter stored and the value is the layer's own source
            // path. This is the only way a raster source whose stored path differs from its layer
            // still matches its node.
            if (_dsPathMapping.ContainsKey(dataSourceVM.DataSourcePath))
            {
                return string.Equals(_dsPathMapping[dataSourceVM.DataSourcePath], tocElement.Value?.DataSourcePath, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// Used for parameters that take paths rather than layers. Only leaf elements can match,
        /// and they match when the layer's source path equals the source's full path, compared
        /// case-insensitively.
        /// </summary>
        private bool MatchesLeafDataSource(TocElement tocElement, XtSingleDataSourceVM dataSourceVM)
        {
            if (tocElement.Value.HasSubItems)
            {
                return false;
            }

            return string.Equals((tocElement.Value as IXtLayer)?.DataSourcePath, ((XtDataSourceBase)dataSourceVM.DataSource).DataSourceFullPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Confirms the current TOC pick while the popup is open. The selected list is preferred,
        /// with the single selected element as a fallback. Statistics record MapContent even when
        /// every layer was already present.
        /// </summary>
        private void OnTocVMSelectionChangedByEnterOrLeftClick(object sender, EventArgs e)
        {
            if (!IsMapContentPopupOpen || TocVM?.SelectedElements is null && TocVM?.SelectedElement is null)
            {
                return;
            }

            // If the multi-selection is empty, the single selected element is used, wrapped in a
            // one-item list.
            var selectedElements = TocVM.SelectedElements.Any()
                                       ? TocVM.SelectedElements
                                       : new List<TocElement> { TocVM.SelectedElement };

            foreach (var layer in selectedElements.Where(element => element != null).Select(a => a.Value as IXtLayer).Where(l => l != null))
            {
                AddLayer(layer);
            }

            if (!TocVM.MultiSelect)
            {
                IsMapContentPopupOpen = false;
            }

            UpdateChangedBy(DataSourceChangedByType.MapContent);
        }

        /// <summary>
        /// Routes view model changes by property. IsFavorite is mirrored into the history and
        /// favorites lists unless a bulk refresh is running. ShouldBeDeleted removes the item.
        /// DataSourcePath replaces the parameter entry and rebinds the view model to it. All other
        /// properties are ignored.
        /// </summary>
        private void OnDataSourceVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is XtSingleDataSourceVM dataSourceVM)
            {
                bool isFavoriteChanged = e.PropertyName == nameof(XtSingleDataSourceVM.IsFavorite);

                if (isFavoriteChanged)
                {
                    if (!_dataSourceVMUpdating)
                    {
                        if (dataSourceVM.IsFavorite)
                        {
                            AddToFavorites(dataSourceVM);
                        }
                        else
                        {
                            RemoveFromFavorites(dataSourceVM);
                        }
                    }

                    return;
                }

                if (e.PropertyName == nameof(XtSingleDataSourceVM.ShouldBeDeleted))
                {
                    // The new value of ShouldBeDeleted is not read: any notification for it
                    // removes the item. The collection handler then deletes its parameter entry.
                    _dataSourceVMs.Remove(dataSourceVM);
                    return;
                }

                if (e.PropertyName != nameof(XtSingleDataSourceVM.DataSourcePath))
                {
                    return;
                }

                var path = dataSourceVM.DataSourcePath;

                if (string.IsNullOrWhiteSpace(path))
                {
                    path = string.Empty;
                }

                // Editing a path to one already in the list removes the edited item, using an
                // exact, case-sensitive match. For example, with entries a and b, changing b to a
                // removes the second entry together with its parameter entry.
                if (_dataSourceVMs.FirstOrDefault(a => a != dataSourceVM && a.DataSourcePath == path) != null)
                {
                    _dataSourceVMs.Remove(dataSourceVM);
                    return;
                }
            

                if (_dataSourceParameter != null)
                {
                    if (!_dataSourceParameter.ReplaceDataSource(path, dataSourceVM.IndexInParameter))
                    {
                        // A rejected path clears the view model's data source and leaves the
                        // parameter as it was.
                        dataSourceVM.DataSource = null;
                    }
                    else
                    {
                        // The tool is updated before the entry is read back, so the view model
                        // binds to the replaced parameter entry.
                        _tool.UpdateParameters(_toolVM.Parameters);
                        // A negative index means the view model was not yet tied to an entry, so
                        // it binds to the last one. For example, with four entries it takes entry
                        // 3 and IndexInParameter becomes 3.
                        if (dataSourceVM.IndexInParameter < 0)
                        {
                            dataSourceVM.DataSource = _dataSourceParameter[_dataSourceParameter.DataSourcesCount - 1];
                            dataSourceVM.IndexInParameter = _dataSourceParameter.DataSourcesCount - 1;
                        }
                        else
                        {
                            dataSourceVM.DataSource = _dataSourceParameter[dataSourceVM.IndexInParameter];
                        }
                    }

                    OnPropertyChanged(nameof(ShowUseSelection), nameof(UseSelection));
                    ValidateDataSources();
                }

                // IsFavorite is recomputed from the favorites list after any path edit, even one
                // the parameter rejected.
                UpdateIsFavorite(dataSourceVM);
                OnDataSourcesChanged();
            }
        }

        /// <summary>
        /// Adds the picked history path, closes the popup and clears the selection. Clearing may
        /// raise this event again, and the null check at the top turns that call into a no-op.
        /// </summary>
        private void OnHistoryVMSelectionChanged(object sender, EventArgs e)
        {
            if (HistoryVM.SelectedItem == null)
            {
                return;
            }
            OnCatalogPathesSelected(new[] { HistoryVM.SelectedItem.Value });
            IsHistoryPopupOpen = false;
            HistoryVM.SelectedItem = null;
            // Skipped while SaveToHistory or UpdateIsFavorite is running, so those internal
            // updates are not counted as user changes.
            if (_preventDataPathChangedByUpdating)
            {
                return;
            }
            UpdateChangedBy(DataSourceChangedByType.History);
        }

        private void OnFavoritesVMSelectionChanged(object sender, EventArgs e)
        {
            if (FavoritesVM.SelectedItem == null)
            {
                return;
            }
            OnCatalogPathesSelected(new[] { FavoritesVM.SelectedItem.Value });
            IsFavoritesPopupOpen = false;
            FavoritesVM.SelectedItem = null;

            if (_preventDataPathChangedByUpdating)
            {
                return;
            }

            UpdateChangedBy(DataSourceChangedByType.Favorites);
        }

        /// <summary>
        /// Raised when a history or favorites item's IsFavorite changes. The flag is copied to the
        /// first source whose full path matches the item's value, compared case-insensitively. That
        /// assignment then comes back through OnDataSourceVMPropertyChanged unless
        /// _dataSourceVMUpdating is set.
        /// </summary>
        private void IsFavorite_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is XtItem item))
            {
                return;
            }

            var dataSourceVM = _dataSourceVMs.Select(vm => new { vm, Path = vm.DataSource as XtDataSourceBase })
                                             .Where(a => a.Path != null)
                                             .Where(a => string.Equals(a.Path.DataSourceFullPath, item.Value,
                                                 StringComparison.OrdinalIgnoreCase)).Select(a => a.vm).FirstOrDefault();

            if (dataSourceVM == null)
            {
                return;
            }

            dataSourceVM.IsFavorite = item.IsFavorite;
        }

        #endregion


        #region Public properties

        /// <summary>
        /// Null turns off all change-source statistics in UpdateChangedBy.
        /// </summary>
        public Nullable<StatisticsPropertyType> ChangedByStatisticsProperty { get; set; } = null;

        /// <summary>
        /// Only exactly Input counts as an input, and Output gives false.
        /// </summary>
        public bool IsInputParameter => _dataSourceParameter.Direction == XtParameterDirection.Input;

        /// <summary>
        /// Opening pushes the parameters, validates if the parameter has not been validated, and
        /// clears the single selection in single-select mode. Closing in multiselect mode reselects
        /// the tree from the list, which replays the selection through OnTocVMSelectionChanged.
        /// </summary>
        public bool IsMapContentPopupOpen
        {
            get => _isMapContentPopupOpen;
            set
            {
                if (value == _isMapContentPopupOpen)
                {
                    return;
                }
                OnPropertyChanging(nameof(IsMapContentPopupOpen));
                _isMapContentPopupOpen = value;

                if (value)
                {
                    _tool.UpdateParameters(_toolVM.Parameters);
                    if (!Parameter.GpParameter.HasBeenValidated)
                    {
                        ValidateDataSources();
                    }
                    if (!TocVM.MultiSelect)
                    {
                        ResetTocSelectedItems();
                    }
                }
                else
                {
                    if (TocVM.MultiSelect)
                    {
                        UpdateSelectedTocItems(null, null);
                    }

                }

                OnPropertyChanged(nameof(IsMapContentPopupOpen));
            }
        }

        /// <summary>
        /// Every open or close saves the history and refreshes favorites from it. Closing also
        /// recomputes IsFavorite for every source, under the bulk flag, so nothing is written back.
        /// </summary>
        public bool IsHistoryPopupOpen
        {
            get => _isHistoryPopupOpen;
            set
            {
                if (value == _isHistoryPopupOpen)
                {
                    return;
                }
                OnPropertyChanging(nameof(IsHistoryPopupOpen));

                _isHistoryPopupOpen = value;
                OnPropertyChanged(nameof(IsHistoryPopupOpen));

                HistoryVM.Save();
                FavoritesVM.Update(HistoryVM);

                if (!value)
                {
                    UpdateIsFavorite();
                }
            }
        }

        /// <summary>
        /// Mirrors IsHistoryPopupOpen: it saves favorites, refreshes history from them, and
        /// refreshes IsFavorite flags on close.
        /// </summary>
        public bool IsFavoritesPopupOpen
        {
            get => _isFavoritesPopupOpen;
            set
            {
                if (value == _isFavoritesPopupOpen)
                {
                    return;
                }
                OnPropertyChanging(nameof(IsFavoritesPopupOpen));

                _isFavoritesPopupOpen = value;
                OnPropertyChanged(nameof(IsFavoritesPopupOpen));

                FavoritesVM.Save();
                HistoryVM.Update(FavoritesVM);

                if (!value)
                {
                    UpdateIsFavorite();
                }
            }
        }

        public ICollectionView DataSources { get; }

        public string QuickLinksLabel
        {
            // A null or empty value falls back to the resource label, so setting an empty string
            // restores the default.
            get => !string.IsNullOrEmpty(_quickLinksLabel) ? _quickLinksLabel : GetDefaultQuickLinksLabel();
            set
            {
                if (value == _quickLinksLabel)
                {
                    return;
                }
                OnPropertyChanging(nameof(QuickLinksLabel));
                _quickLinksLabel = value;
                OnPropertyChanged(nameof(QuickLinksLabel));
            }
        }

        public IXtParameter Parameter => _dataSourceParameter;

        /// <summary>
        /// True when at least one source is present or when the parameter is optional.
        /// </summary>
        public bool Complete => _dataSourceVMs.Any() || _dataSourceParameter.ParamType == XtParameterType.Optional;

        public string UseSelectionContent
        {
            // Unset or empty falls back to resource text, which is empty for parameters that do
            // not take layers.
            get => !string.IsNullOrEmpty(_useSelectionContent) ? _useSelectionContent : GetDefaultUseSelectionContent();
            set
            {
                if (value == _useSelectionContent)
                {
                    return;
                }
                OnPropertyChanging(nameof(UseSelectionContent));
                _useSelectionContent = value;
                OnPropertyChanged(nameof(UseSelectionContent));
            }
        }

        public string UseSelectionTooltip
        {
            get => !string.IsNullOrEmpty(_useSelectionTooltip) ? _useSelectionTooltip : GetDefaultUseSelectionTooltip();
            set
            {
                if (value == _useSelectionTooltip)
                {
                    return;
                }
                OnPropertyChanging(nameof(UseSelectionTooltip));
                _useSelectionTooltip = value;
                OnPropertyChanged(nameof(UseSelectionTooltip));
            }
        }

        /// <summary>
        /// The setter has no equality check, so every assignment raises change notifications. A
        /// null parameter is skipped on write.
        /// </summary>
        public bool UseSelection
        {
            get => _dataSourceParameter.UseSelectedObjects;
            set
            {
                OnPropertyChanging(nameof(UseSelection));
                if (_dataSourceParameter != null)
                {
                    _dataSourceParameter.UseSelectedObjects = value;
                }
                OnPropertyChanged(nameof(UseSelection));
            }
        }

        public bool UseSelectedTocLayers
        {
            // Both this view model's flag and the global configuration flag must be on. The setter
            // stores only the local flag and raises no notification.
            get => _useSelectedTocLayers && Configs.Instance.Behavior.FillInputWithSelectedLayersFromToc;
            set => _useSelectedTocLayers = value;
        }

        /// <summary>
        /// True only when the flag is set, the list is not empty, and at least one source reports
        /// selected objects. The flag starts false, so it stays hidden until it is set.
        /// </summary>
        public bool ShowUseSelection
        {
            get
            {
                var show = _showUseSelection;
                if (show)
                {
                    if (_dataSourceVMs != null)
                    {
                        if (_dataSourceVMs.Any())
                        {
                            return _dataSourceVMs.Any(ds => ds.DataSource.HasSelectedObjects);
                        }
                    }

                    return false;
                }

                return false;
            }

            set => _showUseSelection = value;
        }

        public string NewPathWatermark
        {
            // An unset watermark falls back to the parameter tooltip.
            get => !string.IsNullOrEmpty(_newPathWatermark) ? _newPathWatermark : Parameter.Tooltip;
            set
            {
                if (value == _newPathWatermark)
                {
                    return;
                }
                OnPropertyChanging(nameof(NewPathWatermark));
                _newPathWatermark = value;
                OnPropertyChanged(nameof(NewPathWatermark));
            }
        }

        public string NewPathTooltip
        {
            // An unset tooltip falls back to the parameter description.
            get => !string.IsNullOrEmpty(_newPathTooltip) ? _newPathTooltip : Parameter.Description;
            set
            {
                if (value == _newPathTooltip)
                {
                    return;
                }
                OnPropertyChanging(nameof(NewPathTooltip));
                _newPathTooltip = value;
                OnPropertyChanged(nameof(NewPathTooltip));
            }
        }

        /// <summary>
        /// Text typed for a new path, which AddNewPathCommand clears after a successful submit.
        /// </summary>
        public string NewPath
        {
            get => _newPath;
            set
            {
                if (value == _newPath)
                {
                    return;
                }
                OnPropertyChanging(nameof(NewPath));
                _newPath = value;
                OnPropertyChanged(nameof(NewPath));
            }
        }

        #region Show Commands

        /// <summary>
        /// Copied into each source view model when it is created, so a later change does not reach
        /// existing items.
        /// </summary>
        public bool ShowSelectedObjectsOption { get; set; }

        public bool ShowCatalogCommand { get; set; } = true;

        public bool ShowHistoryCommand { get; set; } = true;

        public bool ShowFavoritesCommand { get; set; } = true;

        #endregion


        #endregion


        #region Protected methods

        /// <summary>
        /// Runs once, guarded by IsDisposed. It removes the handlers attached in the constructor
        /// and the init methods, including the weak IsFavorite handlers, and saves both the history
        /// and favorites lists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                _toolVM.RunTool -= SaveToHistory;

                if (HistoryVM != null)
                {
                    HistoryVM.SelectionChanged -= OnHistoryVMSelectionChanged;

                    foreach (var item in HistoryVM.Items)
                    {
                        ToggleIsFavoritePropertyChangedEvent(item, false);
                    }

                    HistoryVM.Save();
                }

                if (FavoritesVM != null)
                {
                    FavoritesVM.SelectionChanged -= OnFavoritesVMSelectionChanged;

                    foreach (var item in FavoritesVM.Items)
                    {
                        ToggleIsFavoritePropertyChangedEvent(item, false);
                    }

                    FavoritesVM.Save();
                }

                foreach (var dsVM in _dataSourceVMs)
                {
                    dsVM.PropertyChanged -= OnDataSourceVMPropertyChanged;
                }

                if (TocVM != null)
                {
                    TocVM.SelectionChanged -= OnTocVMSelectionChanged;
                    TocVM.SelectionChangedByEnterOrLeftClick -= OnTocVMSelectionChangedByEnterOrLeftClick;
                }

                CollectionChangedEventManager.RemoveHandler(_dataSourceVMs, OnDataSourceVMsCollectionChanged);
            }

            base.Dispose(disposing);
        }

        #endregion


        #region Public properties

        public XtTocControlVM TocVM { get; }

        public XtItemListControlVM HistoryVM { get; private set; }

        public XtItemListControlVM FavoritesVM { get; private set; }

        /// <summary>
        /// Created on first use. The command parameter must be a boxed bool that gives the new
        /// popup state.
        /// </summary>
        public ICommand MapContentCommand => _mapContentCommand ?? (_mapContentCommand = new RelayCommand(p =>
        {
            IsMapContentPopupOpen = (bool)p;
        }));

        /// <summary>
        /// Shown only for input parameters whose TOC has at least one element.
        /// </summary>
        public bool ShowMapContentCommand
        {
            get
            {
                var tocVM = TocVM;
                return (tocVM != null ? tocVM.TocElements.OfType<TocElement>().Any() : false) && IsInputParameter;
            }
        }

        /// <summary>
        /// Ignores parameters that are not strings and paths that are blank after trimming. For
        /// example, " roads " is submitted as "roads" and the text box is then cleared.
        /// </summary>
        public ICommand AddNewPathCommand => _addNewPathCommand ?? 
                                             (_addNewPathCommand = new RelayCommand(p =>
                                                 {
                                                     var path = p as string;
                                                     if (path == null)
                                                     {
                                                         return;
                                                     }

                                                     path = path.Trim();
                                                     if (string.IsNullOrEmpty(path))
                                                     {
                                                         return;
                                                     }

                                                     OnCatalogPathesSelected(new[] { path });
                                                     NewPath = string.Empty;
                                                 }));

        #endregion


        #region Support methods


        /// <summary>
        /// Drops the children of every mosaic layer node and stops descending at that node, so its
        /// sublayers never appear as separate picks.
        /// </summary>
        private void UpdateMosaicTocElement(TocElement tocElement)
        {
            if ((tocElement?.Value as XtGeoLayer)?.IsMosaicLayer ?? false)
            {
                tocElement.DropChildren();
                return;
            }
            
            foreach (TocElement childElement in tocElement.Children)
            {
                UpdateMosaicTocElement(childElement);
            }
        }

        /// <summary>
        /// Builds a name path from a node up to the root, placing MosaicLayerPath.SubstringSplitter
        /// after each name. For example, node B under root A with the separator S gives A S B S,
        /// including the trailing separator. A node with an empty name stops the climb and returns
        /// what has been built so far.
        /// </summary>
        private string UpdateGroupLayerTocElementPath(TreeNode treeNode, string postfix = "")
        {
            string currentElementName = (treeNode.Tag as TocElement)?.Value?.Name;
            if (!string.IsNullOrEmpty(currentElementName))
            {
                currentElementName += MosaicLayerPath.SubstringSplitter + postfix;
            }
            else
            {
                return postfix;
            }

            if (treeNode.Parent is null)
            {
                return currentElementName;
            }
            else
            {
                return UpdateGroupLayerTocElementPath(treeNode.Parent, currentElementName);
            }
        }

        /// <summary>
        /// Records in the global statistics registry, keyed by tool name and property, how the
        /// sources were last changed.
        /// </summary>
        private void UpdateChangedBy(DataSourceChangedByType changedBy)
        {
            if (ChangedByStatisticsProperty is null)
            {
                return;
            }

            global::IxdaVan.StatisticsRegistry.SetValue(Tool.Name, ChangedByStatisticsProperty.Value, changedBy);
        }

        private void InitializeChangedByStatisticsProperty()
        {
            var parameter = Parameter;
        }

        /// <summary>
        /// Asks the tool to validate this parameter against all the parameters. The control-level
        /// messages are set from the result, and each source receives the entries stored under its
        /// own DataSourcePath.
        /// </summary>
        private void ValidateDataSources()
        {
            var result =
                _tool.ValidateParameter(Parameter, _toolVM.Parameters, null)
                     as IXtCollectionValidationResult<string>;

            SetMessages(XTMessageSource.DataSources, result, true);

            foreach (var dsVM in _dataSourceVMs)
            {
                dsVM.UpdateMessages(result[dsVM.DataSourcePath]);
            }
        }

        private void OnDataSourcesChanged()
        {
            DataSourcesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The flag stops OnDataSourceVMPropertyChanged from writing each recomputed IsFavorite
        /// back into the history and favorites lists.
        /// </summary>
        private void UpdateIsFavorite()
        {
            _dataSourceVMUpdating = true;

            foreach (var dataSourceVM in _dataSourceVMs)
            {
                UpdateIsFavorite(dataSourceVM);
            }

            _dataSourceVMUpdating = false;
        }

        /// <summary>
        /// Sets IsFavorite when the source's full path appears in favorites, compared
        /// case-insensitively. Sources without a full path are left unchanged. The guard flag keeps
        /// the history and favorites selection handlers from recording statistics while this runs.
        /// </summary>
        private void UpdateIsFavorite(XtSingleDataSourceVM dataSourceVM)
        {
            if (dataSourceVM == null)
            {
                return;
            }

            if (!(dataSourceVM.DataSource is XtDataSourceBase dataSourceBase))
            {
                return;
            }

            var sourcePath = dataSourceBase.DataSourceFullPath;

            if (string.IsNullOrEmpty(sourcePath))
            {
                return;
            }

            _preventDataPathChangedByUpdating = true;

            dataSourceVM.IsFavorite =
                FavoritesVM.Items.Any(a => string.Compare(a.Value, sourcePath, StringComparison.OrdinalIgnoreCase) == 0);

            _preventDataPathChangedByUpdating = false;
        }

        /// <summary>
        /// Runs when the tool runs, but only if the parameter is enabled. It appends each source's
        /// full path that is not yet in the history, compared case-insensitively, carrying over its
        /// favorite flag. Paths without a descriptor are skipped.
        /// </summary>
        private void SaveToHistory(object sender, XtToolParametersEventArgs e)
        {
            if (!Parameter.Enabled)
            {
                return;
            }

            _preventDataPathChangedByUpdating = true;

            foreach (var ds in _dataSourceVMs)
            {
                if (!(ds.DataSource is XtDataSourceBase dataSourceBase))
                {
                    continue;
                }

                var path = dataSourceBase.DataSourceFullPath;
                if (string.IsNullOrEmpty(path) ||
                    HistoryVM.Items.Any(a => string.Compare(a.Value, path, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    continue;
                }

                var dataSourceDescriptor = dataSourceBase.DataSourceDescriptor;
                if (dataSourceDescriptor == null)
                {
                    continue;
                }

                var item = new XtItem() {
                                            Name = path, Value = path, DataSourceDescriptor = dataSourceDescriptor,
                                            IsFavorite = ds.IsFavorite
                                        };
                HistoryVM.Add(item);
                ToggleIsFavoritePropertyChangedEvent(item, true);
            }

            HistoryVM.SelectedItem = null;

            _preventDataPathChangedByUpdating = false;
        }

        /// <summary>
        /// Adds a layer unless it is null, the parameter cannot take layers, or the layer is
        /// already present. Plain layers count as present by object or path mapping, and group
        /// layers by case-insensitive path. Returns true only when the parameter accepted the
        /// layer.
        /// </summary>
        private bool AddLayer(IXtLayer layer)
        {
            if (layer == null)
            {
                return false;
            }

            if (!(_dataSourceParameter is IXtLayersParameter layersParameter))
            {
                return false;
            }

            if (!(layer is IXtGroupLayer))
            {
                if (_dataSourceVMs.Any(a => MatchesLayerViewModel(a, layer)))
                {
                    return false;
                }
            }

            if (layer is IXtGroupLayer)
            {
                if (_dataSourceVMs.Any(a => string.Equals(a.DataSourcePath, layer.DataSourcePath, StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }

            if (layersParameter.AddLayer(layer))
            {
                // The view model is built from the parameter's last entry, so it must be created
                // right after the parameter appends one.
                OnDataSourceAdded();

                if (!(layer is XtRasterLayer))
                {
                    return true;
                }

                // For rasters, the stored path may differ from the layer's path. For example, if
                // layer path L is stored as L2, the mapping records L2 to L, so later matching
                // finds L from the source L2.
                var sourcePath = layer.DataSourcePath;
                var last = _dataSourceParameter[_dataSourceParameter.DataSourcesCount - 1].DataSourcePath;

                if (last != sourcePath)
                {
                    _dsPathMapping[last] = sourcePath;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Duplicate test used by AddLayer: the same underlying layer object, or a recorded raster
        /// mapping to the layer's path.
        /// </summary>
        private bool MatchesLayerViewModel(XtSingleDataSourceVM dataSourceVM, IXtLayer layer)
        {
            object dataObject = (dataSourceVM.DataElement as IXtLayer)?.OriginalObject;

            if (dataObject == (object)layer.OriginalObject)
            {
                return true;
            }

            if (_dsPathMapping.ContainsKey(dataSourceVM.DataSourcePath))
            {
                return string.Equals(_dsPathMapping[dataSourceVM.DataSourcePath], layer.DataSourcePath, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// Like MatchesLayerViewModel, plus a case-insensitive path match for mosaic layers.
        /// UpdateSelectedTocItems uses it to decide which nodes to select.
        /// </summary>
        private bool MatchesLayerSourceOrMapping(XtSingleDataSourceVM dataSourceVM, IXtLayer layer)
        {
            object layerObject = layer.OriginalObject;
            object dataObject = (dataSourceVM.DataElement as IXtLayer)?.OriginalObject;

            if (layerObject == dataObject)
            {
                return true;
            }

            if (((dataSourceVM.DataElement as XtGeoLayer)?.IsMosaicLayer ?? false) &&
                layer is XtGeoLayer &&
                string.Equals(layer.DataSourcePath, ((XtDataSourceBase)dataSourceVM.DataSource).DataSourceFullPath, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (_dsPathMapping.ContainsKey(dataSourceVM.DataSourcePath))
            {
                return string.Equals(_dsPathMapping[dataSourceVM.DataSourcePath], layer.DataSourcePath, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        private string GetDefaultQuickLinksLabel()
        {
            return SoldeVik.IxdaVan.UI.Properties.Resources.XtMultipleDataSourceSelector_QuickLinks_Label_Input;
        }

        private string GetDefaultUseSelectionTooltip()
        {
            if (_dataSourceParameter is IXtLayersParameter)
            {
                return SoldeVik.IxdaVan.UI.Properties.Resources.XtMultipleDataSourceSelector_UseSelection_Tooltip_Layers;
            }

            return string.Empty;
        }

        private string GetDefaultUseSelectionContent()
        {
            if (_dataSourceParameter is IXtLayersParameter)
            {
                return SoldeVik.IxdaVan.UI.Properties.Resources.XtMultipleDataSourceSelector_UseSelection_Content_Layers;
            }

            return string.Empty;
        }

        /// <summary>
        /// The default of false marks the addition as a layer, so the view model is created with
        /// false unless the parameter does not take layers.
        /// </summary>
        private void OnDataSourceAdded(bool fromCatalog = false)
        {
            AddDataSource(fromCatalog);
            OnPropertyChanged(nameof(UseSelection), nameof(ShowUseSelection));
        }

        /// <summary>
        /// Wraps the parameter's last entry, so it must directly follow a successful addition to
        /// the parameter. For example, with three entries it takes index 2. Unlike InitialUpdate,
        /// this also builds a view model for entries that are not XtDataSourceBase.
        /// </summary>
        private void AddDataSource(bool fromCatalog)
        {
            var last = _dataSourceParameter.DataSourcesCount - 1;
            var dataSource = _dataSourceParameter[last];
            var isFavorite = false;
            if (dataSource is XtDataSourceBase dataSourceBase)
            {
                var path = dataSourceBase.DataSourceFullPath;
                if (!string.IsNullOrWhiteSpace(path))
                {
                    isFavorite = FavoritesVM.Items.Any(a => string.Compare(a.Value, path, StringComparison.OrdinalIgnoreCase) == 0);
                }
            }

            var dataSourceVM = new XtSingleDataSourceVM(dataSource, fromCatalog || !_dataSourceParameter.SupportLayers) {
                                                                                                                            IndexInParameter = last,
                                                                                                                            IsFavorite = isFavorite,
                                                                                                                            ShowSelectedObjectsOption = ShowSelectedObjectsOption
                                                                                                                        };
            _dataSourceVMs.Add(dataSourceVM);
        }

        /// <summary>
        /// Detaches the old handlers before creating a new history list, so repeated calls do not
        /// subscribe twice. The list starts with no selected item and no current item, and each
        /// loaded item gets a weak IsFavorite handler.
        /// </summary>
        private void InitializeHistory()
        {
            if (HistoryVM != null)
            {
                HistoryVM.SelectionChanged -= OnHistoryVMSelectionChanged;
            }

            _toolVM.RunTool -= SaveToHistory;

            HistoryVM = new XtHistoryVM();
            HistoryVM.SelectedItem = null;
            HistoryVM.ItemsView.MoveCurrentTo(null);
            HistoryVM.SelectionChanged += OnHistoryVMSelectionChanged;
            _toolVM.RunTool += SaveToHistory;

            foreach (var item in HistoryVM.Items)
            {
                ToggleIsFavoritePropertyChangedEvent(item, true);
            }
        }

        /// <summary>
        /// Same setup as InitializeHistory for the favorites list, but without the run hook.
        /// </summary>
        private void IntitializeFavorites()
        {
            if (FavoritesVM != null)
            {
                FavoritesVM.SelectionChanged -= OnFavoritesVMSelectionChanged;
            }

            FavoritesVM = new XtFavoritesVM();
            FavoritesVM.SelectedItem = null;
            FavoritesVM.ItemsView.MoveCurrentTo(null);
            FavoritesVM.SelectionChanged += OnFavoritesVMSelectionChanged;

            foreach (var item in FavoritesVM.Items)
            {
                ToggleIsFavoritePropertyChangedEvent(item, true);
            }
        }

        /// <summary>
        /// Flags the matching history item and saves the history. An existing favorites item is
        /// only flagged. Otherwise a new favorite is created, but only when the source has a
        /// descriptor.
        /// </summary>
        private void AddToFavorites(XtSingleDataSourceVM dataSourceVM)
        {
            if (!(dataSourceVM.DataSource is XtDataSourceBase dataSourceBase))
            {
                return;
            }

            var path = dataSourceBase.DataSourceFullPath;

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            var item = HistoryVM.Items.FirstOrDefault(a => string.Compare(a.Value, path, StringComparison.OrdinalIgnoreCase) == 0);
            if (item != null)
            {
                item.IsFavorite = true;
                HistoryVM.Save();
            }

            item = FavoritesVM.Items.FirstOrDefault(a => string.Compare(a.Value, path, StringComparison.OrdinalIgnoreCase) == 0);
            if (item != null)
            {
                item.IsFavorite = true;
                return;
            }

            var descriptor = dataSourceBase.DataSourceDescriptor;

            if (descriptor == null)
            {
                return;
            }

            item = new XtItem() {
                                    Name = path, Value = path, DataSourceDescriptor = descriptor, IsFavorite = true
                                };

            FavoritesVM.Add(item);

            ToggleIsFavoritePropertyChangedEvent(item, true);
        }

        /// <summary>
        /// Only clears the flags: the favorites item stays in its list, and only the history list
        /// is saved here.
        /// </summary>
        private void RemoveFromFavorites(XtSingleDataSourceVM dataSourceVM)
        {
            if (!(dataSourceVM.DataSource is XtDataSourceBase dataSourceBase))
            {
                return;
            }

            var path = dataSourceBase.DataSourceFullPath;

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            var item = HistoryVM.Items.FirstOrDefault(a => string.Compare(a.Value, path, StringComparison.OrdinalIgnoreCase) == 0);

            if (item != null)
            {
                item.IsFavorite = false;
                HistoryVM.Save();
            }

            item = FavoritesVM.Items.FirstOrDefault(a => string.Compare(a.Value, path, StringComparison.OrdinalIgnoreCase) == 0);

            if (item != null)
            {
                item.IsFavorite = false;
            }
        }

        /// <summary>
        /// Uses the weak event manager, filtered to the IsFavorite property, so the items hold no
        /// strong reference to this view model.
        /// </summary>
        private void ToggleIsFavoritePropertyChangedEvent(XtItem item, bool subscribe)
        {
            if (item == null)
            {
                return;
            }

            if (subscribe)
            {
                PropertyChangedEventManager.AddHandler(item, IsFavorite_PropertyChanged, XtItem.PropertyNames.IsFavorite);
            }
            else
            {
                PropertyChangedEventManager.RemoveHandler(item, IsFavorite_PropertyChanged, XtItem.PropertyNames.IsFavorite);
            }
        }

        private void ResetTocSelectedItems()
        {
            if (TocVM != null)
            {
                TocVM.SelectedItem = null;
            }
        }

        /// <summary>
        /// Selects the tree nodes that match the current list, by path for parameters that do not
        /// take layers and by layer match otherwise. _isSuspend hides this programmatic selection
        /// from the handler, which is then called once explicitly to reconcile.
        /// </summary>
        private void UpdateSelectedTocItems(object sender, EventArgs e)
        {
            if (TocVM == null)
            {
                return;
            }

            var tocNodes = TocVM.AllNodes.ToList();
            if (!tocNodes.Any())
            {
                return;
            }

            var itemsToSelect = new List<TreeNode>();
            foreach (var tocNode in tocNodes)
            {
                var tocElement = (TocElement)tocNode.Tag;
                if (!(tocElement?.Value is IXtLayer layer))
                {
                    continue;
                }

                // Nodes with sublayers are never selected for parameters that do not take layers,
                // matching the leaf-only rule of MatchesLeafDataSource.
                if (!_dataSourceParameter.SupportLayers)
                {
                    if (layer.HasSubLayers)
                    {
                        continue;
                    }

                    var exists = _dataSourceVMs.Any(ds => string.Equals(layer.DataSourcePath, ((XtDataSourceBase)ds.DataSource).DataSourceFullPath, StringComparison.OrdinalIgnoreCase));

                    if (exists)
                    {
                        itemsToSelect.Add(tocNode);
                    }
                }
                else
                {
                    var exists = _dataSourceVMs.Any(ds => MatchesLayerSourceOrMapping(ds, layer));

                    if (exists)
                    {
                        itemsToSelect.Add(tocNode);
                    }
                }
            }

            _isSuspend = true;
            TocVM.UpdateSelection(itemsToSelect, !_dataSourceParameter.SupportGroupLayers);
            _isSuspend = false;
            OnTocVMSelectionChanged(null, null);
        }
        #endregion


        #region Fields

        private readonly IXtMultipleDataSourceParameter _dataSourceParameter;
        /// <summary>
        /// List order follows parameter order, and each item's IndexInParameter must stay equal to
        /// its position in the parameter.
        /// </summary>
        private readonly ObservableCollection<XtSingleDataSourceVM> _dataSourceVMs = new ObservableCollection<XtSingleDataSourceVM>();
        private bool _isMapContentPopupOpen;
        private string _quickLinksLabel;
        private string _useSelectionContent;
        private string _useSelectionTooltip;
        private string _newPathWatermark;
        private string _newPathTooltip;
        private string _newPath;
        private ICommand _mapContentCommand;
        private ICommand _addNewPathCommand;
        private bool _showUseSelection;
        /// <summary>
        /// Set during bulk IsFavorite refreshes so that changes are not written back to the
        /// favorites list.
        /// </summary>
        private bool _dataSourceVMUpdating;
        /// <summary>
        /// Set during internal favorite and history updates so that the selection handlers skip
        /// statistics.
        /// </summary>
        private bool _preventDataPathChangedByUpdating;
        private bool _isHistoryPopupOpen;
        private bool _isFavoritesPopupOpen;

        /// <summary>
        /// Maps a raster source's stored path to its layer's source path, when the two differ.
        /// </summary>
        private readonly IDictionary<string, string> _dsPathMapping = new Dictionary<string, string>();

        /// <summary>
        /// _isSuspend is set only around UpdateSelectedTocItems, while _isSuspendExternal is driven
        /// by IsSuspended.
        /// </summary>
        private bool _isSuspend;
        private bool _isSuspendExternal;
        private bool _useSelectedTocLayers;

        #endregion
    }
}
