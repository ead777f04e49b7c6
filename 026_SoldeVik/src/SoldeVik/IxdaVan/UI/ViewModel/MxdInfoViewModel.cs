/*
 * Backs the window that shows and edits the properties of an ArcMap document: the live document
 * passed to the constructor or an .mxd/template file picked from disk or from a recent-files list.
 * The constructor and each later open build DocumentAttributes, and Initialize turns them into a
 * tree of DocumentInfoNode objects that share one change callback, so a flag tracks unsaved edits.
 * Selection collections for map frames and layers rebuild the property lists and filtered
 * collection views the window binds to. Commands save through MxdInfoManager, export to Excel or
 * HTML, defragment, or reopen the file in ArcMap. The view model asks its owner for dialogs only
 * through events. File loading and defragmentation run on a dedicated STA task scheduler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.MxdInfo;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class MxdInfoViewModel : INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Raised with true by OpenInArcMapCommand so the owning window closes; OpenMxdFile then
        /// does the launch when the flag is set.
        /// </summary>
        public event EventHandler<bool?> RequestClose;

        /// <summary>
        /// The view model never shows dialogs itself; each Request event is answered by the owning
        /// view, and a missing subscriber makes the invoking code see null or do nothing.
        /// </summary>
        public event OpenFileDialog RequestOpenFileDialog;

        public event SaveFileDialog RequestSaveFileDialog;

        public event ShowMessageBox RequestShowMessage;

        public event ShowYesNoMessageDialog RequestYesNoMessage;

        /// <summary>
        /// Task-returning variant, forwarded to MxdInfoManager during Save so the manager can ask
        /// the user and await the answer.
        /// </summary>
        public event ShowYesNoMessageDialogTask RequestYesNoMessageTask;

        /// <summary>
        /// Used before switching documents while edits are unsaved; the handler gets three
        /// callbacks (yes, no, cancel) and the view model itself as their parameter.
        /// </summary>
        public event ShowYesNoCancelMessageDialog RequestYesNoCancelMessage;

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        private readonly string MxdInfoName = "MxdInfo";

        /// <summary>
        /// Joined with MxdInfoName to form the storage key "MxdInforecentFiles3" used by both
        /// InitializeHistory and AddToHistory, so the two must stay in step.
        /// </summary>
        private readonly string RecentFilesKeyName = "recentFiles3";

        /// <summary>
        /// Work started through this factory is queued to a scheduler built with the STA apartment
        /// state. Both loading an external file (CreateDocumentAttributes) and Defragment go
        /// through it and never run on the UI thread.
        /// </summary>
        private readonly TaskFactory _taskFactory = new TaskFactory(new Core.Threading.SingleThreadTaskScheduler(System.Threading.ApartmentState.STA));

        #region Fields
        /// <summary>
        /// Root of the tree built by Initialize; the change callback walks it to decide whether
        /// edits are pending, and the name handlers search it by property ID.
        /// </summary>
        private MainDocumentNode _mxDocumentInfo;

        /// <summary>
        /// The node Save hands to MxdInfoManager.ApplyChanges together with _mapAttributesNode;
        /// Initialize replaces it with the node the root's AddChildNode returns.
        /// </summary>
        private DocumentInfoNode _commonAttributesNode;

        private MapInfoTreeModel _mapAttributesNode;

        /// <summary>
        /// Attributes of the document currently shown; replaced only when a newly opened document
        /// turns out valid, and Defragment reads its ProjectGuid.
        /// </summary>
        private DocumentAttributes _documentAttributes;
        private MapInfoTreeModel _selectedMapNode;

        private ICollectionView _mapFrames;

        private ICollectionView _generalPropertiesCollectionView;
        private ICollectionView _mapPropertiesCollectionView;
        private ICollectionView _layerPropertiesCollectionView;

        /// <summary>
        /// Recent documents in display order: the current ArcMap document, when present, is kept
        /// first and the list is trimmed to nine entries.
        /// </summary>
        private readonly LinkedList<OpenedDocument> _documentsHistory;
        /// <summary>
        /// Property names the user has unticked in the layer filter. The set outlives selection
        /// changes, so a hidden property stays hidden when other layers are selected.
        /// </summary>
        private HashSet<string> _disabledLayerFilterProperies;
        private HashSet<string> _disabledMapFilterProperies;
        private bool _areLayerPropertiesFiltered;
        private bool _areMapPropertiesFiltered;
        #endregion

        #region Private properties

        /// <summary>
        /// The live ArcMap document; used at construction, whenever the current document is
        /// reopened, and by MxdInfoManager when saving.
        /// </summary>
        private readonly IXtDocument _xtDocument;
        #endregion

        #region Public properties

        /// <summary>
        /// Distinct property names across the selected layers, offered as filter choices; rebuilt
        /// by SelectedLayers_CollectionChanged.
        /// </summary>
        public ObservableCollection<object> LayerProperties { get; } = new ObservableCollection<object>();

        /// <summary>
        /// Distinct property names across the selected map frames, rebuilt by
        /// SelectedMapFrames_CollectionChanged.
        /// </summary>
        public ObservableCollection<object> MapProperties { get; } = new ObservableCollection<object>();
        #endregion

        public MxdInfoViewModel(IXtDocument xtDocument)
        {
            // The constructor reads the document at once, so a null document is rejected before
            // any state is built.
            if (xtDocument == null)
            {
                throw new ArgumentNullException("xtDocument");
            }

            this._xtDocument = xtDocument;

            // Set before Initialize, because Initialize passes _isSameMxd into the
            // MainDocumentNode it creates.
            IsSameMxd = true;

            _documentAttributes = new DocumentAttributes(_xtDocument);
            // Only the live document is read with readAdditionalProperties true; external files
            // opened later pass false.
            _documentAttributes.Initialize(readAdditionalProperties: true);

            IsValidMxd = _documentAttributes != null && _documentAttributes.Maps != null;

            // The selection and filter collections and their handlers must exist before the first
            // selection change; DocumentsHistory must be assigned before InitializeHistory, which
            // refreshes it.
            SelectedLayers = new ObservableCollection<TreeNode>();
            FilteredLayerProperties = new ObservableCollection<object>();
            FilteredMapProperties = new ObservableCollection<object>();
            SelectedMapFrames = new ObservableCollection<DocumentInfoNode>();

            _disabledLayerFilterProperies = new HashSet<string>();
            _disabledMapFilterProperies = new HashSet<string>();

            _documentsHistory = new LinkedList<OpenedDocument>();

            DocumentsHistory = CollectionViewSource.GetDefaultView(_documentsHistory);

            // From here on, a change to the selected layers or map frames rebuilds the matching
            // property list and view, and a change to a filter collection updates the
            // disabled-property sets.
            SelectedLayers.CollectionChanged += SelectedLayers_CollectionChanged;

            FilteredLayerProperties.CollectionChanged += FilteredLayerProperties_CollectionChanged;

            FilteredMapProperties.CollectionChanged += FilteredMapProperties_CollectionChanged;

            SelectedMapFrames.CollectionChanged += SelectedMapFrames_CollectionChanged;

            Initialize(_documentAttributes);
            InitializeHistory();

            StatusMessage = Resources.XtMxdInfo_DocumentIsLoaded;

            // Starts from the same rule the IsMxdInfoPropertiesChanged and IsDoProgress setters
            // reapply whenever either flag changes.
            IsApplyEnabled = IsMxdInfoPropertiesChanged && !IsDoProgress;
        }

        #region Private methods

        /// <summary>
        /// Create properties of mxd view model.
        /// </summary>
        /// <param name="documentAttributes">Document properties</param>
        private void Initialize(DocumentAttributes documentAttributes)
        {
            string documentExtension = Path.GetExtension(documentAttributes.MxdFilePath);
            if (FileExtensions.Equals(documentExtension, "DocumentFileExtension"))
            {
                // Opening is counted in the statistics under the tool's name: one counter for
                // documents and another for templates.
                global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.GetDocumentInfo, 1);
            }
            else if (FileExtensions.Equals(documentExtension, "TemplateFileExtension"))
            {
                global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.GetTemplateInfo, 1);
            }

            // Creating and setting of the common attributes of mxd
            _commonAttributesNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged)
            {
                PropName = Tools.Properties.Resources.ResourceText68
            };

            DocumentInfoNode groupNodeDoInitial = new DocumentInfoNode(MxDocumentInfoPropertyChanged)
            {
                PropName = Tools.Properties.Resources.ResourceText72
            };

            DocumentInfoNode groupNodeDoDate = new DocumentInfoNode(MxDocumentInfoPropertyChanged)
            {
                PropName = Tools.Properties.Resources.ResourceText59
            };

            MapAttributesNode = new MapInfoTreeModel(MxDocumentInfoPropertyChanged)
            {
                PropName = Tools.Properties.Resources.LocalizedText1212
            };

            DocumentInfoNode groupNodeFt = new DocumentInfoNode(MxDocumentInfoPropertyChanged)
            {
                PropName = Tools.Properties.Resources.LocalizedText1812
            };

            MxdFilePath = documentAttributes.MxdFilePath;

            _commonAttributesNode.AddChildren(documentAttributes.CommonAttributes.ToArray());
            groupNodeDoInitial.AddChildren(documentAttributes.InitAttributes.ToArray());
            groupNodeDoDate.AddChildren(documentAttributes.DateAttributes.ToArray());

            // Each top-level rasterizing entry becomes a child node, and PopulateRasterizingChild
            // adds its descendants to any depth.
            foreach (RasterizingT item in documentAttributes.RasterizingsDataFrames.Children)
            {
                DocumentInfoNode childNode = new DocumentInfoNode(item.DocProperty, MxDocumentInfoPropertyChanged);
                PopulateRasterizingChild(childNode, item.Children);
                groupNodeFt.AddChildNode(childNode);
            }
            
            // One node per map: its own properties come from FillMapProperties, and a layers group
            // node under it holds the layer tree built by FillNodeByLayers. The group's PropertyID
            // is set to the same resource text as its name.
            foreach (MapT map in documentAttributes.Maps)
            {
                var mapNode = new MapInfoTreeModel(new DocumentProperty() { PropertyName = map.Name }, MxDocumentInfoPropertyChanged);
                var mapInfoGroupNode = new LayersInfoNode(MxDocumentInfoPropertyChanged)
                {
                    PropName = Tools.Properties.Resources.LocalizedText0712
                };
                mapInfoGroupNode.Value.PropertyID = Tools.Properties.Resources.LocalizedText0712;

                map.FillMapProperties(mapNode);

                FillNodeByLayers(mapInfoGroupNode, map.Layers);

                mapNode.AddChildNodeByRef(mapInfoGroupNode);
                _mapAttributesNode.AddChildNodeByRef(mapNode);
            }
            
            // Group order under the root is common, date, initial, maps, rasterizing;
            // GeneralPropertiesCollectionView below flattens the children of these groups in this
            // order.
            MainDocumentNode mxDoc = new MainDocumentNode(_isSameMxd, MxDocumentInfoPropertyChanged);
            mxDoc.DocumentPath = MxdFilePath;
            // Keeps the node that AddChildNode returns, so Save later applies changes through the
            // node that actually sits in the tree.
            _commonAttributesNode = mxDoc.AddChildNode(_commonAttributesNode);
            mxDoc.AddChildNode(groupNodeDoDate);
            mxDoc.AddChildNode(groupNodeDoInitial);
            mxDoc.AddChildNodeByRef(_mapAttributesNode);
            mxDoc.AddChildNode(groupNodeFt);

            MxDocumentInfo = mxDoc;

            // Hooks the title and layer-name properties of every map so that renaming a frame or
            // layer in the editor also updates the frame header or layer entry.
            foreach (var node in _mapAttributesNode.Children)
            {
                var titleDf = node.FindChildByName(Tools.Properties.Resources.ResourceText57, 1);
                if (titleDf != null)
                {
                    titleDf.Value.PropertyChanged += DataFrameNamePropertyChanged;
                }

                var layersNode = node.FindChildByName(Tools.Properties.Resources.LocalizedText0712, 1);
                if (layersNode != null && layersNode.Children != null)
                {
                    var layerNames = layersNode.FindChildrenByName(Tools.Properties.Resources.LocalizedText0612, false);
                    foreach (var layerName in layerNames)
                    {
                        layerName.Value.PropertyChanged += LayerNamePropertyChanged;
                    }
                }
            }
            
            // Flattens the children of every root group into one list, so the general view lists
            // all group entries together and is grouped by the given property path.
            IEnumerable<DocumentInfoNode> generalDocumentPropertyNodes = MxDocumentInfo.Children.SelectMany(x => x.Children).ToList();
            GeneralPropertiesCollectionView = CollectionViewSource.GetDefaultView(generalDocumentPropertyNodes);
            GeneralPropertiesCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(string.Join("", new string[] { "PropertyID", "PropName" })));

            // Layer and map property views start empty; they are replaced once layers or map
            // frames are selected.
            LayerPropertiesCollectionView = new ListCollectionView(new List<object>());
            MapPropertiesCollectionView = new ListCollectionView(new List<object>());

            MapFrames = CollectionViewSource.GetDefaultView(MapAttributesNode.Children);

            // Selects the first map frame, which through the SelectedMapNode setter also fills
            // LayerNodes and selects the first layer. With no maps everything stays null.
            SelectedMapNode = _mapAttributesNode?.Children?.Count > 0 ? _mapAttributesNode.Children[0] as MapInfoTreeModel : null;
        }

        /// <summary>
        /// Create documents history from saved session.
        /// </summary>
        private void InitializeHistory()
        {
            // Rebuilds the list from storage. A stored path equal (ignoring case) to the current
            // document is replaced by the current-document entry placed first; other paths are
            // appended in stored order, named by file name without extension.
            _documentsHistory.Clear();

            // Default doc path.
            string defaultDocPath = global::IxdaVan.ArcGisExtensions.GetCurrentDocumentPath();
            OpenedDocument currentOpenedDocument = new OpenedDocument()
            {
                DocumentPath = defaultDocPath
            };

            // Read-in last opened document.
            foreach (string journalDoc in HistoryUtils.ReadHistory($"{MxdInfoName}{RecentFilesKeyName}", "|"))
            {
                if (!string.Equals(journalDoc, defaultDocPath, StringComparison.OrdinalIgnoreCase))
                {
                    _documentsHistory.AddLast(new OpenedDocument(Path.GetFileNameWithoutExtension(journalDoc), journalDoc));
                }
                else
                {
                    _documentsHistory.AddFirst(currentOpenedDocument);
                }
            }

            // When stored history exists but its first entry is not the current ArcMap document,
            // the current document is put first. An empty history stays empty.
            if (_documentsHistory.Count > 0 && !_documentsHistory.First.Value.IsCurrentArcMapDocument)
            {
                _documentsHistory.AddFirst(currentOpenedDocument);
            }

            DocumentsHistory.Refresh();
        }
        #endregion
        public string Title => XtSingleton<XtMxdInfoTool>.Instance.DisplayName;
        /// <summary>
        /// True while the layer filter hides at least one property, so the view can show that the
        /// list is filtered.
        /// </summary>
        public bool AreLayerPropertiesFiltered
        {
            get { return _areLayerPropertiesFiltered; }
            set
            {
                if (_areLayerPropertiesFiltered != value)
                {
                    _areLayerPropertiesFiltered = value;
                    OnPropertyChanged("AreLayerPropertiesFiltered");
                }
            }
        }

        public bool AreMapPropertiesFiltered
        {
            get { return _areMapPropertiesFiltered; }
            set
            {
                if (_areMapPropertiesFiltered != value)
                {
                    _areMapPropertiesFiltered = value;
                    OnPropertyChanged("AreMapPropertiesFiltered");
                }
            }
        }

        public ObservableCollection<object> FilteredLayerProperties { get; set; }

        public ObservableCollection<object> FilteredMapProperties { get; set; }
        public ICollectionView GeneralPropertiesCollectionView
        {
            get { return _generalPropertiesCollectionView; }
            set
            {
                if (_generalPropertiesCollectionView != value)
                {
                    _generalPropertiesCollectionView = value;
                    OnPropertyChanged("GeneralPropertiesCollectionView");
                }
            }
        }

        /// <summary>
        /// Mxd info property changed flag.
        /// </summary>
        public bool IsMxdInfoPropertiesChanged
        {
            // Set by MxDocumentInfoPropertyChanged after every tree edit, cleared after a new
            // document loads, and forced back to true when Save fails.
            get { return _isMxdInfoPropertiesChanged; }
            set
            {
                if (_isMxdInfoPropertiesChanged != value)
                {
                    _isMxdInfoPropertiesChanged = value;
                    OnPropertyChanged("IsMxdInfoPropertiesChanged");

                    IsApplyEnabled = _isMxdInfoPropertiesChanged && !_isDoProgress;
                }
            }
        }

        #region Progress state
        /// <summary>
        /// Progress flag.
        /// </summary>
        public bool IsDoProgress
        {
            // Set while a file loads or defragmentation runs. Most commands check it in
            // CanExecute, and CommandManager re-queries them after a load.
            get { return _isDoProgress; }
            set
            {
                if (_isDoProgress != value)
                {
                    _isDoProgress = value;
                    OnPropertyChanged("IsDoProgress");

                    IsApplyEnabled = _isMxdInfoPropertiesChanged && !_isDoProgress;
                }
            }
        }

        /// <summary>
        /// Command executed flag.
        /// </summary>
        public bool IsApplyEnabled
        {
            get { return !_isApplyEnabled; }
            set
            {
                if (_isApplyEnabled != value)
                {
                    _isApplyEnabled = value;
                    OnPropertyChanged("IsApplyEnabled");
                }
            }
        }

        /// <summary>
        /// True only when DocumentAttributes exist and have a Maps list. DefragmentCommand and
        /// OpenInArcMapCommand need it.
        /// </summary>
        public bool IsValidMxd
        {
            get { return _isValidMxd; }
            set
            {
                if (_isValidMxd != value)
                {
                    _isValidMxd = value;
                    OnPropertyChanged("IsValidMxd");
                }
            }
        }

        /// <summary>
        /// True when the shown file is the document open in ArcMap. Defragment and Open in ArcMap
        /// are offered only for other files, and Save passes the flag to MxdInfoManager.
        /// </summary>
        public bool IsSameMxd
        {
            get { return _isSameMxd; }
            set
            {
                if (_isSameMxd != value)
                {
                    _isSameMxd = value;
                    OnPropertyChanged("IsSameMxd");
                }
            }
        }

        public bool IsMapFramesPopupOpen
        {
            get { return _isMapFramesPopupOpen; }
            set
            {
                // Closing the popup clears the current item of MapFrames, so no frame stays marked
                // current the next time it opens.
                if (_isMapFramesPopupOpen != value)
                {
                    _isMapFramesPopupOpen = value;
                    if (!value)
                    {
                        MapFrames.MoveCurrentTo(null);
                    }

                    OnPropertyChanged("IsMapFramesPopupOpen");
                }
            }
        }

        public bool IsDocumentsHistoryPopupOpen
        {
            get { return _isDocumentsHistoryPopupOpen; }
            set
            {
                if (_isDocumentsHistoryPopupOpen != value)
                {
                    _isDocumentsHistoryPopupOpen = value;
                    // Same as for the map frames popup: closing it clears the current history
                    // item.
                    if (!value)
                    {
                        DocumentsHistory.MoveCurrentTo(null);
                    }

                    OnPropertyChanged("IsDocumentsHistoryPopupOpen");
                }
            }
        }

        public bool IsOtherCommandsMenuOpened
        {
            get { return _isOtherCommandsMenuOpened; }
            set
            {
                if (_isOtherCommandsMenuOpened != value)
                {
                    _isOtherCommandsMenuOpened = value;
                    OnPropertyChanged("IsOtherCommandsMenuOpened");
                }
            }
        }

        /// <summary>
        /// Raises no change notification; it is only read by OpenMxdFile, which clears it again.
        /// </summary>
        public bool IsOpenInArcMapCommandBeingExecuted
        {
            get { return _isOpenInArcMapCommandBeingExecuted; }
            set
            {
                _isOpenInArcMapCommandBeingExecuted = value;
            }
        }

        #endregion

        public ICollectionView LayerPropertiesCollectionView
        {
            get { return _layerPropertiesCollectionView; }
            set
            {
                if (_layerPropertiesCollectionView != value)
                {
                    _layerPropertiesCollectionView = value;
                    OnPropertyChanged("LayerPropertiesCollectionView");
                }
            }
        }
        /// <summary>
        /// Holds the layer tree of the selected map; replacing it selects its first layer, or null
        /// when the tree is null or empty.
        /// </summary>
        public LayerInfosTreeModel LayerNodes
        {
            get { return _layerNodes; }
            set
            {
                if (_layerNodes != value)
                {
                    _layerNodes = value;
                    SelectedLayer = LayerNodes != null && LayerNodes.Count > 0 ? LayerNodes[0] : null;
                    OnPropertyChanged("LayerNodes");
                }
            }
        }

        public MapInfoTreeModel MapAttributesNode
        {
            get { return _mapAttributesNode; }
            set
            {
                if (_mapAttributesNode != value)
                {
                    _mapAttributesNode = value;
                    OnPropertyChanged("MapAttributesNode");
                }
            }
        }

        /// <summary>
        /// Path to the mxd file.
        /// </summary>
        public string MxdFilePath
        {
            get { return _mxdFilePath; }

            set
            {
                // Compared ignoring case, so a path that differs only in letter case neither
                // changes the stored value nor raises notifications. MxdShortFileName is notified
                // too because it is derived from this path.
                if (!string.Equals(_mxdFilePath, value, StringComparison.OrdinalIgnoreCase))
                {
                    _mxdFilePath = value;
                    OnPropertyChanged("MxdFilePath");
                    OnPropertyChanged("MxdShortFileName");
                }
            }
        }

        /// <summary>
        /// Name of the mxd file without extension.
        /// </summary>
        public string MxdShortFileName => Path.GetFileNameWithoutExtension(_mxdFilePath);

        public ICollectionView MapPropertiesCollectionView
        {
            get { return _mapPropertiesCollectionView; }
            set
            {
                if (_mapPropertiesCollectionView != value)
                {
                    _mapPropertiesCollectionView = value;
                    OnPropertyChanged("MapPropertiesCollectionView");
                }
            }
        }
        public MainDocumentNode MxDocumentInfo
        {
            get { return _mxDocumentInfo; }
            set
            {
                if (_mxDocumentInfo != value)
                {
                    _mxDocumentInfo = value;
                    OnPropertyChanged("MxDocumentInfo");
                }
            }
        }

        public MapInfoTreeModel SelectedMapNode
        {
            get { return _selectedMapNode; }
            set
            {
                if (_selectedMapNode != value)
                {
                    _selectedMapNode = value;
                    // Looks up the layers group of the new map by its resource name and wraps its
                    // children in a LayerInfosTreeModel; if the map is null or has no such group,
                    // LayerNodes becomes null.
                    LayerNodes = (_selectedMapNode?.FindChildByName(Tools.Properties.Resources.LocalizedText0712, 1)?.Children != null) ? new LayerInfosTreeModel(_selectedMapNode?.FindChildByName(Tools.Properties.Resources.LocalizedText0712, 1)?.Children) : null;
                    OnPropertyChanged("SelectedMapNode");
                }
            }
        }

        public object SelectedLayer
        {
            get { return _selectedLayer; }
            set
            {
                if (_selectedLayer != value)
                {
                    _selectedLayer = value;
                    OnPropertyChanged("SelectedLayer");
                }
            }
        }

        public ObservableCollection<TreeNode> SelectedLayers { get; }

        public ObservableCollection<DocumentInfoNode> SelectedMapFrames { get; }

        public ICollectionView MapFrames
        {
            // Created lazily from MapAttributesNode.Children when read before Initialize has set
            // it. Initialize always assigns a fresh view.
            get {
                if (_mapFrames == null)
                {
                    _mapFrames = CollectionViewSource.GetDefaultView(MapAttributesNode.Children);
                }

                return _mapFrames;
            }

            set
            {
                if (_mapFrames != value)
                {
                    _mapFrames = value;
                    OnPropertyChanged("MapFrames");
                }
            }
        }
        public ICollectionView DocumentsHistory { get; }

        /// <summary>
        /// Status message.
        /// </summary>
        public string StatusMessage
        {
            get { return _statusMessage; }
            set
            {
                // Compared ignoring case, so a new message differing only in case from the current
                // one is not shown.
                if (!string.Equals(_statusMessage, value, StringComparison.OrdinalIgnoreCase))
                {
                    _statusMessage = value;
                    OnPropertyChanged("StatusMessage");
                }
            }
        }

        /// <summary>
        /// Saves, then recomputes the unsaved flag from the tree and refreshes all three views so
        /// edited values and groupings are shown again.
        /// </summary>
        public async void Apply()
        {
            IsOtherCommandsMenuOpened = false;
            await Save();

            MxDocumentInfoPropertyChanged(null, null);

            if (GeneralPropertiesCollectionView != null)
            {
                GeneralPropertiesCollectionView.Refresh();
            }

            if (LayerPropertiesCollectionView != null)
            {
                LayerPropertiesCollectionView.Refresh();
            }

            if (MapPropertiesCollectionView != null)
            {
                MapPropertiesCollectionView.Refresh();
            }
        }

        #region Commands
        public ICommand BrowseMxdFileCommand
        {
            get
            {
                if (_browseMxdFileCmd == null)
                {
                    // If edits are pending the user is asked first: yes saves and refreshes before
                    // the file dialog opens, no opens the dialog with edits discarded, cancel does
                    // nothing. Without pending edits the dialog opens at once.
                    _browseMxdFileCmd = new RelayCommand(async parameter =>
                        {
                            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.OpenFromDisk, 1);

                            IsOtherCommandsMenuOpened = false;
                            if (IsMxdInfoPropertiesChanged)
                            {
                                RequestYesNoCancelMessage?.Invoke(Resources.XtMxdInfo_SaveConfirmation, Title, async p =>
                                {
                                    MxdInfoViewModel viewModel = p as MxdInfoViewModel;
                                    await viewModel.Save();
                                    viewModel.MxDocumentInfoPropertyChanged(null, null);
                                    viewModel.GeneralPropertiesCollectionView?.Refresh();
                                    viewModel.LayerPropertiesCollectionView?.Refresh();
                                    viewModel.MapPropertiesCollectionView?.Refresh();
                                    await viewModel.OpenExternalMxdFile();
                                }, p =>
                                {
                                    (p as MxdInfoViewModel)?.OpenExternalMxdFile();
                                }, p => { /* do nothing */ }, this);
                            }
                            else
                            {
                                await OpenExternalMxdFile();
                            }
                        },
                        /*can execute*/
                        _ =>
                        {
                            // Blocked while a load or defragmentation is running.
                            return !IsDoProgress;
                        });
                }

                return _browseMxdFileCmd;
            }
        }

        /// <summary>
        /// Asks user for a mxd file and opens it.
        /// </summary>
        public async Task OpenExternalMxdFile()
        {
            // A null, empty or blank result (dialog cancelled or no subscriber) leaves the current
            // document shown.
            string filePath = RequestOpenFileDialog?.Invoke(Resources.XtMxdInfo_ArcMapFileFilter, Resources.XtMxdInfo_OpenMxdFileDialogTitle);

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                await OpenExternalMxdFile(filePath);
            }
        }

        public async Task OpenExternalMxdFile(string mxdPath)
        {
            try
            {
                DocumentAttributes documentAttributes = null;

                // An empty path, or a path the ArcMap extension reports as its current document,
                // is read from the live document directly. Only other files are loaded on the STA
                // task factory.
                bool isCurrentDocument = string.IsNullOrWhiteSpace(mxdPath) || global::IxdaVan.ArcGisExtensions.IsCurrentDocument(mxdPath);

                if (isCurrentDocument)
                {
                    documentAttributes = new DocumentAttributes(_xtDocument);
                }
                else
                {
                    string errorMessage = String.Empty;

                    try
                    {
                        IsDoProgress = true;

                        StatusMessage = Resources.XtMxdInfo_MxdOpening;

                        // Uses the StartNew overload that takes a state object, so
                        // CreateDocumentAttributes receives the path as object.
                        documentAttributes = await _taskFactory.StartNew(CreateDocumentAttributes, mxdPath);
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged and shown, and documentAttributes stays null, so the
                        // lines below set IsValidMxd false and keep the previous tree.
                        Logger.Error(ex, "XtOpenMxdInfo UI error. Can not create documents attributes. Raised for: {0}", mxdPath);

                        errorMessage = string.Format(Tools.Properties.Resources.Text33, mxdPath) + Environment.NewLine + ex.Message;
                    }

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        RequestShowMessage?.Invoke(errorMessage, Title, null, null);
                    }
                }

                // Status and progress are reset on every path, including failures, before the
                // result is checked.
                StatusMessage = string.Empty;
                IsDoProgress = false;

                documentAttributes?.Initialize(readAdditionalProperties: isCurrentDocument);
                IsValidMxd = documentAttributes != null && documentAttributes.Maps != null;

                if (IsValidMxd)
                {
                    // Recomputed from the path actually loaded, because the live document may also
                    // be reached through a path.
                    IsSameMxd = global::IxdaVan.ArcGisExtensions.IsCurrentDocument(documentAttributes.MxdFilePath);

                    // Remembers the path being left. It is the previous document, not the new one,
                    // that AddToHistory records below.
                    string currentMxdPath = MxdFilePath;

                    _documentAttributes = documentAttributes;

                    // Set common attributes.
                    Initialize(_documentAttributes);

                    MxdFilePath = documentAttributes.MxdFilePath;

                    AddToHistory(currentMxdPath);

                    if (_mapAttributesNode != null)
                    {
                        DocumentInfoNode documentInfoNode = _mapAttributesNode.Children.FirstOrDefault();
                        if (documentInfoNode != null)
                        {
                            // Adding the first map frame raises
                            // SelectedMapFrames_CollectionChanged, which fills the map property
                            // list and view.
                            SelectedMapFrames.Add(documentInfoNode);
                        }
                    }

                    // A freshly loaded tree counts as unedited.
                    IsMxdInfoPropertiesChanged = false;
                    StatusMessage = Properties.Resources.XtMxdInfo_DocumentIsLoaded + Path.GetFileName(MxdFilePath);
                }
            }
            finally
            {
                // Runs even when loading throws, so commands whose CanExecute reads IsDoProgress,
                // IsValidMxd or IsSameMxd are re-evaluated.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Add current mxd file to recently opened item.
        /// </summary>
        /// <param name="mxdFilePath">mxd file.</param>
        public void AddToHistory(string mxdFilePath)
        {
            // Moves or inserts mxdFilePath in the list. Example with [current C, A, B] and B (not
            // current): B is found and removed, leaving [C, A]; since C is first, B goes after it,
            // giving [C, B, A].
            bool isCurrentArcMapDocument = global::IxdaVan.ArcGisExtensions.IsCurrentDocument(mxdFilePath);

            LinkedListNode<OpenedDocument> openedDocumentNode = _documentsHistory.First;

            // Looks for an existing non-current entry with the same path, ignoring case; entries
            // flagged as the current ArcMap document are never matched here.
            while (openedDocumentNode != null)
            {
                if (!openedDocumentNode.Value.IsCurrentArcMapDocument
                    && openedDocumentNode.Value.DocumentPath.Equals(mxdFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }

                openedDocumentNode = openedDocumentNode.Next;
            }

            if (openedDocumentNode != null)
            {
                _documentsHistory.Remove(openedDocumentNode);

                if (!isCurrentArcMapDocument)
                {
                    // Place newly opened doc after current one.
                    if (_documentsHistory.First.Value.IsCurrentArcMapDocument)
                    {
                        _documentsHistory.AddAfter(_documentsHistory.First, openedDocumentNode);
                    }
                    else
                    {
                        _documentsHistory.AddFirst(openedDocumentNode);
                    }
                }
            }

            // Current ArcMap document goes first.
            if (isCurrentArcMapDocument)
            {
                // A current-document path is added in front unless the first entry already has
                // exactly this path; this comparison, unlike the search above, is case-sensitive.
                if (_documentsHistory.Count == 0 || _documentsHistory.First.Value?.DocumentPath != mxdFilePath)
                {
                    _documentsHistory.AddFirst(new OpenedDocument()
                    {
                        DocumentPath = mxdFilePath
                    });
                }
            }
            else
            {
                // A path not yet in the list gets a new entry named by its file name without
                // extension, or the untitled name when that is blank. It goes second when the list
                // has any entry and first otherwise.
                if (openedDocumentNode == null)
                {
                    string currentMxdName = Path.GetFileNameWithoutExtension(mxdFilePath);

                    if (string.IsNullOrWhiteSpace(currentMxdName))
                    {
                        currentMxdName = Properties.Resources.XtMxdInfo_UntitledDocumentName;
                    }

                    // Place newly opened doc after current one.
                    OpenedDocument application = new OpenedDocument(currentMxdName, mxdFilePath);
                    if (_documentsHistory.First != null)
                    {
                        _documentsHistory.AddAfter(_documentsHistory.First, application);
                    }
                    else
                    {
                        _documentsHistory.AddFirst(application);
                    }
                }
            }

            // After any insertion the list is trimmed from the end, so the oldest entries drop out
            // first.
            while (_documentsHistory.Count > 9)
            {
                // Show no more than 9.
                _documentsHistory.RemoveLast();
            }

            DocumentsHistory.Refresh();

            // Stores only paths, with duplicates removed, under the same key and separator that
            // InitializeHistory reads.
            HistoryUtils.StoreHistory($"{MxdInfoName}{RecentFilesKeyName}", "|", _documentsHistory.Select(x => x.DocumentPath).Distinct());
        }

        /// <summary>
        /// Defragments the mxd file.
        /// </summary>
        public ICommand DefragmentCommand
        {
            get
            {
                if (_defragmentCmd == null)
                {
                    // Runs Defragment on the STA task factory while the progress flag is set. Any
                    // result text returned is appended to the finished message; on failure the
                    // error is logged and shown, and the finished text appears with nothing
                    // appended.
                    _defragmentCmd = new RelayCommand(async parameter =>
                        {
                            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.Defragment, 1);

                            IsOtherCommandsMenuOpened = false;
                            IsDoProgress = true;
                            StatusMessage = Properties.Resources.XtMxdInfo_Defragmentation;

                            string defragmentationMessage = string.Empty;
                            string defragmentationErrorMessage = string.Empty;

                            try
                            {
                                defragmentationMessage = await _taskFactory.StartNew(Defragment);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex, "Can not defragment mxd file");

                                defragmentationErrorMessage = ex.Message;
                            }

                            if (!string.IsNullOrEmpty(defragmentationErrorMessage))
                            {
                                RequestShowMessage?.Invoke(defragmentationErrorMessage, Title, null, null);
                            }

                            IsDoProgress = false;
                            StatusMessage = Properties.Resources.XtMxdInfo_DefragmentationIsFinished + defragmentationMessage;
                        },
                        /*can execute*/
                        parameter =>
                        {
                            // Only a valid file other than the live ArcMap document may be
                            // defragmented, and never while another operation runs.
                            return IsValidMxd && !IsSameMxd && !IsDoProgress;
                        });
                }

                return _defragmentCmd;
            }
        }

        /// <summary>
        /// Launches ArcMap with mxd file.
        /// </summary>
        /// <remarks> Closes soldevik session upon execution </remarks>
        public ICommand OpenInArcMapCommand
        {
            get
            {
                if (_openInArcMapCmd == null)
                {
                    _openInArcMapCmd = new RelayCommand(parameter =>
                        {
                            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.OpenInArcMap, 1);

                            IsOtherCommandsMenuOpened = false;

                            // We just set flag that it is allowed to launch mxd file.
                            // The main work will be done during destruction of this viewmodel.
                            IsOpenInArcMapCommandBeingExecuted = true;

                            // send request to owning window to be closed
                            RequestClose?.Invoke(null, true);
                        },
                        /*can execute*/
                        _ =>
                        {
                            return IsValidMxd && !IsSameMxd && !IsDoProgress;
                        });
                }

                return _openInArcMapCmd;
            }
        }

        /// <summary>
        /// Save mxd info to disk.
        /// </summary>
        public ICommand SaveToFileCommand
        {
            get
            {
                if (_saveToFileCmd == null)
                {
                    // Asks for a target file, suggesting the current file name without extension.
                    // A null or empty answer does nothing, and any failure while writing is logged
                    // and shown as a message.
                    _saveToFileCmd = new RelayCommand(_ =>
                        {
                            IsOtherCommandsMenuOpened = false;

                            string errorMessage = string.Empty;
                            try
                            {
                                string suggestedFileName = Path.GetFileNameWithoutExtension(_mxdFilePath);

                                string selectedFilePath = RequestSaveFileDialog?.Invoke(Resources.XtMxdInfo_SaveToFileFilter, suggestedFileName);

                                if (!string.IsNullOrEmpty(selectedFilePath))
                                {
                                    SaveToFile(selectedFilePath);

                                    string selectedFileExtension = Path.GetExtension(selectedFilePath);

                                    // Only the .html and .xlsx extensions are counted in
                                    // statistics; other extensions are still written by
                                    // SaveToFile, which treats every extension except .xlsx as
                                    // HTML.
                                    if (FileExtensions.Equals(selectedFileExtension, ".html"))
                                    {
                                        global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.SaveToHtml, 1);
                                    }
                                    else if(FileExtensions.Equals(selectedFileExtension, ".xlsx"))
                                    {
                                        global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.SaveToTxt, 1);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex, "UI operation is failed.");
                                errorMessage = "Failed to save file." + Environment.NewLine + ex.Message;
                            }

                            if (!string.IsNullOrEmpty(errorMessage))
                            {
                                RequestShowMessage?.Invoke(errorMessage, Title, null, null);
                            }
                        },
                        /*can execute*/
                        _ =>
                        {
                            return !IsDoProgress;
                        });
                }

                return _saveToFileCmd;
            }
        }

        public ICommand OpenDocumentFromHistoryCommand
        {
            get
            {
                if (_openDocumentFromHistoryCommand == null)
                {
                    _openDocumentFromHistoryCommand = new RelayCommand(async parameter =>
                    {
                        IsOtherCommandsMenuOpened = false;

                        // Anything that is not an OpenedDocument, or an entry for the path already
                        // shown (ignoring case), closes the popups and does nothing else. The
                        // statistic is still counted in that case.
                        OpenedDocument document = parameter as OpenedDocument;

                        IsDocumentsHistoryPopupOpen = false;

                        global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.OpenFromHistory, 1);

                        if (document == null
                              || _mxdFilePath.Equals(document.DocumentPath, StringComparison.OrdinalIgnoreCase))
                        {
                            return;
                        }

                        if (IsMxdInfoPropertiesChanged)
                        {
                            // Same yes/no/cancel flow as BrowseMxdFileCommand, but both yes and no
                            // open the chosen history entry directly instead of showing a file
                            // dialog.
                            RequestYesNoCancelMessage?.Invoke(Resources.XtMxdInfo_SaveConfirmation, Title, async p =>
                            {
                                MxdInfoViewModel viewModel = p as MxdInfoViewModel;
                                await viewModel.Save();
                                viewModel.MxDocumentInfoPropertyChanged(null, null);
                                viewModel.GeneralPropertiesCollectionView?.Refresh();
                                viewModel.LayerPropertiesCollectionView?.Refresh();
                                viewModel.MapPropertiesCollectionView?.Refresh();
                                await viewModel.OpenExternalMxdFile(document.DocumentPath);
                            }, async p =>
                            {
                                await (p as MxdInfoViewModel).OpenExternalMxdFile(document.DocumentPath);
                            }, p =>
                            {
                                /* do nothing */
                            }, this);
                        }
                        else
                        {
                            await OpenExternalMxdFile(document.DocumentPath);
                        }
                    });
                }

                return _openDocumentFromHistoryCommand;
            }
        }

        public ICommand SetMapFrameCommand
        {
            get
            {
                if (_setMapFrameCommand == null)
                {
                    _setMapFrameCommand = new RelayCommand(parameter =>
                        {
                            // A parameter that is not a MapInfoTreeModel clears the selected map
                            // and, through its setter, the layer tree.
                            SelectedMapNode = parameter as MapInfoTreeModel;
                            IsMapFramesPopupOpen = false;
                        });
                }

                return _setMapFrameCommand;
            }
        }
        #endregion

        #region Private methods

        private void FilteredMapProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilds the disabled set from the current filter: each known property missing from
            // FilteredMapProperties is disabled, and each one present is re-enabled. Example:
            // known X, Y, Z, user unticks Y, so the disabled set is {Y}.
            bool hadDisabledProperties = _disabledMapFilterProperies.Any();

            foreach (string property in MapProperties)
            {
                if (!FilteredMapProperties.Contains(property))
                {
                    _disabledMapFilterProperies.Add(property);
                }
                else if (_disabledMapFilterProperies.Contains(property))
                {
                    _disabledMapFilterProperies.Remove(property);
                }
            }

            // The filter-use statistic is counted only when the disabled set goes from empty to
            // non-empty, not on every change.
            if (!hadDisabledProperties && _disabledMapFilterProperies.Any())
            {
                global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.UseDataFramesFilter, 1);
            }

            // The view's filter reads the disabled set on each pass, so a refresh is enough to
            // apply the new set.
            MapPropertiesCollectionView?.Refresh();
            AreMapPropertiesFiltered = FilteredMapProperties.Count != MapProperties.Count;
        }

        private void FilteredLayerProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool hadDisabledProperties = _disabledLayerFilterProperies.Any();

            foreach (string property in LayerProperties)
            {
                if (!FilteredLayerProperties.Contains(property))
                {
                    _disabledLayerFilterProperies.Add(property);
                }
                else if (_disabledLayerFilterProperies.Contains(property))
                {
                    _disabledLayerFilterProperies.Remove(property);
                }
            }

            if (!hadDisabledProperties && _disabledLayerFilterProperies.Any())
            {
                global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.UseLayersFilter, 1);
            }

            LayerPropertiesCollectionView?.Refresh();
            AreLayerPropertiesFiltered = FilteredLayerProperties.Count != LayerProperties.Count;
        }

        private void SelectedMapFrames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            string mapGroupName = String.Join("", new string[] { "PropertyID", "PropertyName", "PropertyValue" });

            // Collects the property rows of all selected map frames, leaving out each frame's
            // layers group so layer rows are not mixed in.
            IEnumerable<DocumentInfoNode> selectedDocumentInfoNodes = SelectedMapFrames
                .SelectMany(x => x.Children)
                .Where(y => !(y is LayersInfoNode))
                .ToList();

            // Detached while rebuilding: clearing FilteredMapProperties while MapProperties still
            // holds names would make the handler disable every property and count a filter use.
            FilteredMapProperties.CollectionChanged -= FilteredMapProperties_CollectionChanged;

            HashSet<string> properties = new HashSet<string>();
            
            try
            {
                FilteredMapProperties.Clear();
                MapProperties.Clear();

                foreach (string propName in selectedDocumentInfoNodes.Select(x => x.PropName))
                    {
                        // The HashSet keeps one entry per property name across frames; properties
                        // the user disabled earlier are listed but left unticked.
                        if (properties.Add(propName))
                        {
                            MapProperties.Add(propName);

                            if (!_disabledMapFilterProperies.Contains(propName))
                            {
                                FilteredMapProperties.Add(propName);
                            }
                        }
                    }
            }
            finally
            {
                // Reattached in finally so the filter keeps working even if the rebuild throws.
                FilteredMapProperties.CollectionChanged += FilteredMapProperties_CollectionChanged;

                AreMapPropertiesFiltered = FilteredMapProperties.Count != MapProperties.Count;
            }

            // A new view over the new list each time, grouped by the same property path that live
            // grouping watches.
            ICollectionView mapProperty = CollectionViewSource.GetDefaultView(selectedDocumentInfoNodes);

            mapProperty.GroupDescriptions.Add(new PropertyGroupDescription(mapGroupName));

            // The default view of a List<T> is a ListCollectionView, which supports live shaping,
            // so this cast holds for the list built above. Rows regroup and refilter when the
            // watched properties change.
            ICollectionViewLiveShaping mapPropertyView = (ICollectionViewLiveShaping) mapProperty;
            mapPropertyView.IsLiveGrouping = true;
            mapPropertyView.LiveGroupingProperties.Add(mapGroupName);
            mapPropertyView.IsLiveFiltering = true;
            mapPropertyView.LiveFilteringProperties.Add("PropName");

            // Hides rows whose property name is in the disabled set at the moment the view
            // filters.
            mapProperty.Filter = prop => !_disabledMapFilterProperies.Contains(((DocumentInfoNode)prop).PropName);

            MapPropertiesCollectionView = mapProperty;
        }

        private void SelectedLayers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            string layerGroupName = String.Join("", new string[] { "PropertyID", "PropertyName", "PropertyValue" });

            // Only selected tree nodes whose Tag is a LayerInfoTreeModel contribute rows. Child
            // layers are excluded, so a group layer shows only its own properties.
            IEnumerable<DocumentInfoNode> selectedDocumentInfoNodes = SelectedLayers
                .SelectMany(x => (x.Tag as LayerInfoTreeModel)?.Children ?? Enumerable.Empty<DocumentInfoNode>())
                .Where(y => !(y is LayerInfoTreeModel))
                .ToList();

            // Detached for the same reason as in SelectedMapFrames_CollectionChanged: otherwise
            // the clear below would disable every layer property.
            FilteredLayerProperties.CollectionChanged -= FilteredLayerProperties_CollectionChanged;

            HashSet<string> properties = new HashSet<string>();
            
            try
            {
                FilteredLayerProperties.Clear();
                LayerProperties.Clear();

                foreach (string propName in selectedDocumentInfoNodes.Select(x => x.PropName))
                {
                    if (properties.Add(propName))
                    {
                        LayerProperties.Add(propName);

                        if (!_disabledLayerFilterProperies.Contains(propName))
                        {
                            FilteredLayerProperties.Add(propName);
                        }
                    }
                }
            }
            finally
            {
                FilteredLayerProperties.CollectionChanged += FilteredLayerProperties_CollectionChanged;
                
                AreLayerPropertiesFiltered = FilteredLayerProperties.Count != LayerProperties.Count;
            }

            // Builds the layer view with the same grouping, live shaping and disabled-set filter
            // as the map view.
            ICollectionView mapProperty = CollectionViewSource.GetDefaultView(selectedDocumentInfoNodes);

            mapProperty.GroupDescriptions.Add(new PropertyGroupDescription(layerGroupName));

            ICollectionViewLiveShaping mapPropertyView = (ICollectionViewLiveShaping)mapProperty;
            mapPropertyView.IsLiveGrouping = true;
            mapPropertyView.LiveGroupingProperties.Add(layerGroupName);
            mapPropertyView.IsLiveFiltering = true;
            mapPropertyView.LiveFilteringProperties.Add("PropName");

            mapProperty.Filter = prop => !_disabledLayerFilterProperies.Contains(((DocumentInfoNode)prop).PropName);

            LayerPropertiesCollectionView = mapProperty;
        }

        /// <summary>
        /// Synchronize data frame name node with document info node (in document info editor - left part of mxd info window).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataFrameNamePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Expects the sender's PropertyID to be found in the tree. The found node's parent,
            // which is the frame node, takes the edited value as its displayed name and raises
            // PropName itself.
            DocumentProperty docProperty = (DocumentProperty)sender;
            DocumentInfoNode documentInfoNode = MxDocumentInfo.FindChildByID(docProperty.PropertyID);

            DocumentInfoNode parent = documentInfoNode.Parent;
            parent.PropName = documentInfoNode.PropValue;

            parent.OnPropertyChanged(parent, new PropertyChangedEventArgs("PropName"));
        }

        private void LayerNamePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies the edited layer name onto the parent layer node's value and raises LayerName
            // on that value.
            var docProperty = (DocumentProperty)sender;
            var documentInfoNode = MxDocumentInfo.FindChildByID(docProperty.PropertyID);
            var parent = documentInfoNode.Parent;
            parent.PropValue = documentInfoNode.PropValue;
            parent.Value.OnPropertyChanged("LayerName");
        }

        /// <summary>
        /// Notification of data provider about property change.
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Public so DefinitionQueryNode instances created in GetLayerNode can route their messages
        /// through this view model's RequestShowMessage event.
        /// </summary>
        public void OnRequestShowMessage(string message, string caption, Action<object> postSyncAction = null, object parameter = null)
        {
            RequestShowMessage?.Invoke(message, caption, postSyncAction, parameter);
        }

        /// <summary>
        /// It is called when something (properties of domains) have been changed in info panel.
        /// </summary>
        /// <param name="sender">Def query node.</param>
        /// <param name="e">N/a.</param>
        private void MxDocumentInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Recomputed from the whole tree on every edit and after Save, so undoing an edit by
            // hand can clear the flag again.
            IsMxdInfoPropertiesChanged = MxDocumentInfo.Value.IsFirstValueChanged || IsAnyInitialValueChanged(MxDocumentInfo.Children);
        }

        /// <summary>
        /// Depth-first search that stops at the first node whose Value reports a change; a null
        /// child list counts as unchanged.
        /// </summary>
        private bool IsAnyInitialValueChanged(IEnumerable<DocumentInfoNode> items)
        {
            if (items != null)
            {
                foreach (var node in items)
                {
                    if (node.Value.IsFirstValueChanged)
                    {
                        return true;
                    }

                    if (IsAnyInitialValueChanged(node.Children))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same depth-first walk as IsAnyInitialValueChanged, but it visits every node and rolls
        /// back each changed value.
        /// </summary>
        private void RoolBackNodeValues(IEnumerable<DocumentInfoNode> items)
        {
            if (items != null)
            {
                foreach (var node in items)
                {
                    if (node.Value.IsFirstValueChanged)
                    {
                        node.Value.RollBack();
                    }

                    RoolBackNodeValues(node.Children);
                }
            }
        }

        /// <summary>
        /// Takes object so it can be passed to TaskFactory.StartNew with the path as state. It
        /// reads only the maps, and the caller runs Initialize afterwards.
        /// </summary>
        public DocumentAttributes CreateDocumentAttributes(object path)
        {
            DocumentAttributes documentAttributes = new DocumentAttributes(Convert.ToString(path));

            documentAttributes.ReadMaps();

            return documentAttributes;
        }

        internal async Task Save()
        {
            // Nothing is written while no edit is pending, so Apply and the save-confirmation
            // callbacks can call Save unconditionally.
            if (!IsMxdInfoPropertiesChanged)
            {
                return;
            }

            // Create manager.
            MxdInfoManager mxdInfoManager = new MxdInfoManager(IsSameMxd, _xtDocument, _mxdFilePath);

            try
            {
                // Hooked for the call only, so the manager's questions and save dialogs go to this
                // view model's owner, and unhooked in finally.
                mxdInfoManager.RequestYesNoMessageTask += Manager_RequestYesNoMessage;
                mxdInfoManager.RequestSaveFileDialog += Manager_RequestSaveFileDialog;

                // Apply edits.
                await mxdInfoManager.ApplyChanges(_mapAttributesNode, _commonAttributesNode);

                global::IxdaVan.StatisticsRegistry.SetValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.RunResult, RunResultType.Successful);
            }
            catch (Exception)
            {
                // On failure the document stays marked as edited, the run is recorded as an error,
                // and the exception is rethrown to the caller.
                IsMxdInfoPropertiesChanged = true;
                global::IxdaVan.StatisticsRegistry.SetValue(XtSingleton<XtMxdInfoTool>.Instance.Name, StatisticsPropertyType.RunResult, RunResultType.Error);
                
                throw;
            }
            finally
            {
                global::IxdaVan.StatisticsRegistry.ReleaseProperties(XtSingleton<XtMxdInfoTool>.Instance.Name, false, new StatisticsPropertyType[0]);

                mxdInfoManager.RequestSaveFileDialog -= Manager_RequestSaveFileDialog;
                mxdInfoManager.RequestYesNoMessageTask -= Manager_RequestYesNoMessage;
            }

            // Update mxd status.
            if (!MxdFilePath.Equals(mxdInfoManager.MxdFilePath, StringComparison.OrdinalIgnoreCase))
            {
                AddToHistory(MxdFilePath);
                MxdFilePath = mxdInfoManager.MxdFilePath;
                IsSameMxd = global::IxdaVan.ArcGisExtensions.IsCurrentDocument(MxdFilePath);
            }
        }

        /// <summary>
        /// Returns null when the owner has not subscribed to RequestSaveFileDialog.
        /// </summary>
        private string Manager_RequestSaveFileDialog(string filter, string fileName)
        {
            return RequestSaveFileDialog?.Invoke(filter, fileName);
        }

        private Task<MessageDialogResult> Manager_RequestYesNoMessage(string message, string caption)
        {
            return RequestYesNoMessageTask?.Invoke(message, caption);
        }

        internal void OpenMxdFile()
        {
            // Launches the file only after OpenInArcMapCommand set the flag, then clears it, so a
            // second call does nothing.
            if (IsOpenInArcMapCommandBeingExecuted)
            {
                MxdInfoManager.OpenMxdFile(_mxdFilePath);
            }

            IsOpenInArcMapCommandBeingExecuted = false;
        }

        private void SaveToFile(string filePath)
        {
            // Any extension other than .xlsx, compared through FileExtensions, is exported as
            // HTML. The writer is created for this view model.
            global::IxdaVan.ConnectionMode mode = FileExtensions.Equals(Path.GetExtension(filePath), ".xlsx")
                ? global::IxdaVan.ConnectionMode.Excel
                : global::IxdaVan.ConnectionMode.Html;

            global::IxdaVan.ExportWriterFactory.Create(mode, this).Write(filePath);
        }
        #endregion
        /// <summary>
        /// Adds each entry of rs under groupNode and recurses into its children; an empty list ends
        /// the recursion.
        /// </summary>
        private void PopulateRasterizingChild(DocumentInfoNode groupNode, List<RasterizingT> rs)
        {
            foreach (RasterizingT item in rs)
            {
                DocumentInfoNode childNode = groupNode.AddChild(item.DocProperty);
                PopulateRasterizingChild(childNode, item.Children);
            }
        }

        /// <summary>
        /// Adds one layer subtree per layer, keeping the order of the list.
        /// </summary>
        private void FillNodeByLayers(DocumentInfoNode node, List<LayerT> layers)
        {
            foreach (var layer in layers)
            {
                node.AddChildNodeByRef(GetLayerNode(layer));
            }
        }

        /// <summary>
        /// The first child is an editable row for the layer's name, which Initialize later hooks to
        /// LayerNamePropertyChanged. Definition queries get a DefinitionQueryNode whose messages
        /// are forwarded and whose domain values are filled at once; other properties become plain
        /// nodes without the change callback. Sub-layers follow recursively.
        /// </summary>
        private DocumentInfoNode GetLayerNode(LayerT layert)
        {
            var titleLayer = new LayerInfoTreeModel(layert, MxDocumentInfoPropertyChanged);
            titleLayer.AddChild(new DocumentProperty()
            {
                PropertyName = Tools.Properties.Resources.LocalizedText0612,
                PropertyValue = layert.Name,
                IsEditable = true
            });

            foreach (DocumentProperty prop in layert.Properties)
            {
                if (prop.PropertyType == MxdInfoPropertyType.DefinitionQuery)
                {
                    var defQuery = new DefinitionQueryNode(prop, layert, MxDocumentInfoPropertyChanged);
                    defQuery.RequestShowMessage += OnRequestShowMessage;
                    defQuery.FillDomainValues();
                    titleLayer.AddChildNodeByRef(defQuery);
                }
                else
                {
                    titleLayer.AddChildNode(new DocumentInfoNode(prop), null);
                }
            }

            foreach (var childLayer in layert.Layers)
            {
                titleLayer.AddChildNodeByRef(GetLayerNode(childLayer));
            }

            return titleLayer;
        }

        private string Defragment()
        {
            // Run on the STA task factory by DefragmentCommand, with the shown file path and the
            // project GUID of the loaded attributes.
            return MxdInfoManager.Defragment(MxdFilePath, _documentAttributes.ProjectGuid);
        }

        #region Private fields
        private string _mxdFilePath;

        private string _statusMessage;

        private bool _isDoProgress;
        /// <summary>
        /// Backing value of IsApplyEnabled, assigned from the unsaved flag and the progress flag.
        /// </summary>
        private bool _isApplyEnabled;

        private bool _isValidMxd;
        private bool _isSameMxd;

        private bool _isMxdInfoPropertiesChanged;

        private bool _isMapFramesPopupOpen;
        private bool _isDocumentsHistoryPopupOpen;
        private LayerInfosTreeModel _layerNodes;
        #endregion

        #region Commands
        private ICommand _browseMxdFileCmd;
        private ICommand _defragmentCmd;
        private ICommand _openInArcMapCmd;
        private ICommand _saveToFileCmd;
        private ICommand _setMapFrameCommand;
        private ICommand _openDocumentFromHistoryCommand;
        #endregion

        /// <summary>
        /// Set false by each command so the overflow menu closes when one of its entries runs.
        /// </summary>
        private bool _isOtherCommandsMenuOpened;

        private bool _isOpenInArcMapCommandBeingExecuted;

        #region Properties
        private object _selectedLayer;
        #endregion Properties
    }
}
