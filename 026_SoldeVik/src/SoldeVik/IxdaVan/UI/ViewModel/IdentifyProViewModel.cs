using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using log4net;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Security;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Globalization;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;
using SoldeVik.IxdaVan.UI.WpfControls;
using SoldeVik.IxdaVan.UI.WpfControls.XtTocControl;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class IdentifyProViewModel : XtBaseVM, IErrorHandler, IAvailabilityChecker
    {
        #region Fields

        public event EventHandler Reset;

        public event EventHandler<HighlightEventArgs> HighlightingRequested;

        public event ShowYesNoCancelMessageDialog ContextChangingRequested;

        public event ShowYesNoMessageDialog DeletingRequested;

        public event EventHandler<AttributeEventArgs> AttributePreviewRequested;

        public event EventHandler<AttributeValueEventArgs> AttributePropertiesRequested;

        public event EventHandler<TocItemEventArgs> TocItemChanged;

        public event EventHandler<TocItemEventArgs> TocItemPropertiesRequested;

        public event EventHandler<TocItemEventArgs> AttributeTableRequested;

        public event EventHandler<ErrorEventArgs> ErrorOccured;

        private IXtDocument _xtDoc;

        private ObservableCollectionAdv<IXtLayer> _selectedLayers;

        private IdentifyProViewModel _parent;

        private IdentifyProObjectsViewModel _tocVM;

        private bool _preventChangingContext;

        private readonly IDictionary<IXtIdentifyObject, IdentifyProViewModel> _children =
            new Dictionary<IXtIdentifyObject, IdentifyProViewModel>();

        private readonly IList<TocItemViewModel> _layersCache = new List<TocItemViewModel>();

        #endregion Fields

        #region Constructors

        public IdentifyProViewModel(IXtDocument xtDoc, IdentifyProViewModel parent = null)
        {
            CheckAvailability();

            _xtDoc = xtDoc;

            _tocVM = new IdentifyProObjectsViewModel(this, this);

            LocationVM = new LocationViewModel(_xtDoc);

            LoadSettings();

            _selectedLayers = new ObservableCollectionAdv<IXtLayer>();

            CollectionChangedEventManager.AddHandler(_selectedLayers, SelectedLayersChanged);

            _parent = parent;

            if (_parent != null)
            {
                _identifiedOnce = true;

                HighlightingRequested = _parent.HighlightingRequested;
                ContextChangingRequested = _parent.ContextChangingRequested;
                DeletingRequested = _parent.DeletingRequested;
                TocItemPropertiesRequested = _parent.TocItemPropertiesRequested;
                AttributePreviewRequested = _parent.AttributePreviewRequested;
                AttributePropertiesRequested = _parent.AttributePropertiesRequested;
                AttributeTableRequested = _parent.AttributeTableRequested;
            }
        }

        internal void OnAttributePreviewRequested(object sender, AttributeEventArgs e)
        {
            EventHandler<AttributeEventArgs> h = AttributePreviewRequested;

            if (h == null)
            {
                return;
            }

            h(sender, e);
        }

        internal void OnAttributePropertiesRequested(object sender, AttributeValueEventArgs e)
        {
            EventHandler<AttributeValueEventArgs> h = AttributePropertiesRequested;

            if (h == null)
            {
                return;
            }

            h(sender, e);
        }

        public void OnErrorOccured(string message, Exception ex)
        {
            EventHandler<ErrorEventArgs> h = ErrorOccured;

            if (h == null)
            {
                return;
            }

            h(this, new ErrorEventArgs(message, ex));
        }

        #endregion Constructors

        #region Properties

        public bool IsTocItemChangedEventInitialized => TocItemChanged != null;

        #region IsBusy

        private bool _isBusy;

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }

            private set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                OnPropertyChanged(() => IsBusy);
            }
        }

        #endregion IsBusy

        #region Document

        public IXtDocument Document => _xtDoc;

        #endregion Document

        #region IsInteractive

        public bool IsInteractive => _parent == null;
        #endregion IsInteractive

        #region IdentifiedOnce

        private bool _identifiedOnce;

        public bool IdentifiedOnce
        {
            get
            {
                return _identifiedOnce;
            }

            private set
            {
                if (_identifiedOnce == value)
                {
                    return;
                }

                _identifiedOnce = value;
                OnPropertyChanged(() => IdentifiedOnce);
            }
        }

        #endregion IdentifiedOnce

        #region Title

        private string _title;

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                if (_title == value)
                {
                    return;
                }

                OnPropertyChanging("");
                _title = value;
                OnPropertyChanged("");
            }
        }

        #endregion Title

        #region HasObjects

        public bool HasObjects
        {
            get
            {
                IdentifyProObjectsViewModel toc = TocVM;

                return toc != null && toc.Any();
            }
        }

        #endregion HasObjects

        #region IsInSettings

        private bool _isInSettings;

        public bool IsInSettings
        {
            get
            {
                return _isInSettings;
            }

            set
            {
                if (!CheckAvailability())
                {
                    return;
                }

                if (value == _isInSettings)
                {
                    return;
                }

                OnPropertyChanging(() => IsInSettings);
                _isInSettings = value;
                OnPropertyChanged(() => IsInSettings);
            }
        }

        #endregion IsInSettings

        #region InCustomFilter

        private bool _inCustomFilter;

        public bool InCustomFilter
        {
            get
            {
                return _inCustomFilter;
            }

            set
            {
                if (!CheckAvailability())
                {
                    return;
                }

                if (value == _inCustomFilter)
                {
                    return;
                }

                OnPropertyChanging(() => InCustomFilter);

                _inCustomFilter = value;
                OnPropertyChanged(() => InCustomFilter);

                if (_inCustomFilter)
                {
                    OnPropertyChanged(() => MapContentVM);
                    return;
                }

                _selectedLayers.Clear();
                _selectedLayers.AddRange(_mapContentVM.AllSelectedElements.Select(e => e.Value as IXtLayer).Where(l => l != null && !l.HasSubLayers));

                if (_selectedLayers.Any())
                {
                    return;
                }

                IdentifyType = _previousIdentifyType;
            }
        }

        private string _layersFilter;

        private bool? _filterSelectable;

        private IList<LayerContentType> _layerContentTypes;

        #endregion InCustomFilter

        #region MapContentVM

        private XtTocControlVM _mapContentVM;

        private bool _updateMap;

        public XtTocControlVM MapContentVM
        {
            get
            {
                if (!_updateMap && _mapContentVM != null)
                {
                    return _mapContentVM;
                }

                _layersFilter = _mapContentVM?.LayersFilter;

                _filterSelectable = _mapContentVM?.FilterSelectable;

                _layerContentTypes = _mapContentVM?.LayerContentTypes;

                if (_mapContentVM != null)
                {
                    _mapContentVM.TocNodesChanged -= RestoreMapContent;
                }

                _mapContentVM = new XtTocControlVM(_xtDoc.FocusMap, XtIdentifyProTool.FilterLayer, false)
                                {
                                    MultiSelect = true,
                                    CanFilterByName = true,
                                    CanFilterByLayerContentType = true,
                                    ApplyLayersFilterToGroup = true
                                };

                if (_mapContentVM != null)
                {
                    _mapContentVM.TocNodesChanged += RestoreMapContent;
                }

                _updateMap = false;

                return _mapContentVM;
            }
        }

        #endregion MapContentVM

        #region TocVM

        public IdentifyProObjectsViewModel TocVM
        {
            get
            {
                return _tocVM;
            }

            set
            {
                _tocVM = value;
                OnPropertyChanged(() => TocVM);
            }
        }

        #endregion TocVM

        #region SelectedNode

        private TreeNode _selectedNode;

        public TreeNode SelectedNode
        {
            get
            {
                return _selectedNode;
            }

            set
            {
                if (_selectedNode == value)
                {
                    return;
                }

                _selectedNode = value;
                OnPropertyChanged(() => SelectedNode);

                object tag = _selectedNode?.Tag;

                IIdentifyProUiItem item = tag as IIdentifyProUiItem;

                ObjectViewModel obj = item as ObjectViewModel;

                if (tag == null || obj != null)
                {
                    SelectedObject = obj;
                }

                if (_adding)
                {
                    return;
                }

                if (item == null)
                {
                    return;
                }

                if (_preventChangingContext)
                {
                    return;
                }

                Highlight(item);
            }
        }

        #endregion SelectedNode

        #region SelectedObject

        private ObjectViewModel _selectedObject;

        public ObjectViewModel SelectedObject
        {
            get
            {
                return _selectedObject;
            }

            set
            {
                if (_selectedObject == value)
                {
                    return;
                }

                OnPropertyChanging(() => SelectedObject);
                _selectedObject = value;
                OnPropertyChanged(() => SelectedObject);

                ObjectContext = _selectedObject;
            }
        }

        public bool CanChangeContext(IIdentifyProUiItem candidate, bool cancellable = true)
        {
            ObjectViewModel objectContext = ObjectContext;

            if (objectContext == null)
            {
                return true;
            }

            bool? isDirty = objectContext.Attributes?.IsDirty;

            if (isDirty == null || !isDirty.Value)
            {
                return true;
            }

            if (objectContext == candidate)
            {
                return true;
            }

            TocItemViewModel toc = candidate as TocItemViewModel;

            if (toc?.Objects.Contains(objectContext) == true)
            {
                return true;
            }

            bool save = true;

            try
            {
                ShowYesNoCancelMessageDialog message = ContextChangingRequested;

                message?.Invoke(IdentifyProResources.IdentifyPro_Object_IsDirty,
                    IdentifyProResources.IdentifyPro_Caption, _ =>
                    {
                        save = objectContext.Attributes.Save();
                    }, _ =>
                    {
                        objectContext.Attributes.Discard();
                    }, cancellable ? _ =>
                    {
                        save = false;
                    } : (Action<object>)null, null);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return save;
        }

        #endregion SelectedObject

        #region ObjectContext

        private ObjectViewModel _object;

        public ObjectViewModel ObjectContext
        {
            get
            {
                return _object;
            }

            set
            {
                if (_preventChangingContext)
                {
                    return;
                }

                if (_object == value)
                {
                    return;
                }

                OnPropertyChanging(() => ObjectContext);
                _object = value;
                OnPropertyChanged(() => ObjectContext);
                OnPropertyChanged(() => ContextRelatesInfoAlreadyOpened);
                CheckAvailability();
            }
        }

        public bool ContextRelatesInfoAlreadyOpened => IsChild(_object);

        #endregion ObjectContext

        #region LocationVM

        public LocationViewModel LocationVM { get; }

        #endregion LocationVM

        #endregion Properties

        #region Methods

        #region Highlighting

        internal void Highlight(IIdentifyProUiItem obj)
        {
            if (obj == null)
            {
                return;
            }

            List<IXtIdentifyObject> objects = GetObjects(obj);
            Highlight(objects.OfType<ISpatialObject>());
        }

        private void Highlight(ISpatialObject obj)
        {
            if (obj == null)
            {
                return;
            }

            Highlight(new[] { obj });
        }

        private void Highlight(IEnumerable<ISpatialObject> objects)
        {
            EventHandler<HighlightEventArgs> h = HighlightingRequested;

            if (h == null)
            {
                return;
            }

            h(this, new HighlightEventArgs(objects));
        }

        #endregion Highlighting

        #region Services

        #region Engine

        public void Update(IXtDocument xtDoc)
        {
            _xtDoc = xtDoc;
            LocationVM.Update(xtDoc);
        }

        public void UpdateMap()
        {
            _updateMap = true;
        }

        #endregion Engine

        #region Availability

        private bool _isAvailable;

        public bool IsAvailable
        {
            get
            {
                return _isAvailable;
            }

            set
            {
                if (_isAvailable == value)
                {
                    return;
                }

                _isAvailable = value;
                OnPropertyChanged(() => IsAvailable);
            }
        }

        private bool _checking;

        public bool CheckAvailability()
        {
            if (_checking)
            {
                return IsAvailable;
            }

            _checking = true;

            try
            {
                IsAvailable = TimeLimitedLicense.Check(false, true);

                if (!IsAvailable)
                {
                    ClearObjects();
                }

                if (_parent != null)
                {
                    _parent.CheckAvailability();
                }

                IdentifyProViewModel[] children = GetChildren();

                for (int i = 0; i < children.Length; i++)
                {
                    children[i].CheckAvailability();
                }

                return IsAvailable;
            }
            finally
            {
                _checking = false;
            }
        }

        #endregion Availability

        #endregion Services

        #region Objects

        private bool _adding;

        public void AddObjects(IEnumerable<IXtIdentifyObject> identifyResult, bool clear)
        {
            if (_adding)
            {
                Logger.Info(GlobalizationResources.IdentifyPro_Verbose_ResultsContainer);
                return;
            }

            ObjectViewModel selObj = SelectedObject;

            IdentifyProObjectsViewModel toc = TocVM;

            TocVM = null;

            _adding = true;

            if (!CheckAvailability())
            {
                return;
            }

            if (clear)
            {
                ClearToc(toc);
            }

            ObjectViewModel firstObj = null;

            try
            {
                foreach (IGrouping<object, IXtIdentifyObject> group in identifyResult.GroupBy(x => x.ParentTocItemTag))
                {
                    object tag = group.Key;

                    TocItemViewModel layer = toc.GetByTag(tag);

                    if (layer == null)
                    {
                        layer = GetFromCache(tag);

                        if (layer == null)
                        {
                            layer = new TocItemViewModel(group.First().ParentTocItem);

                            AddToCache(layer);
                        }

                        toc.Add(layer);
                        ApplicationExtensions.DoEvents();
                    }

                    List<ObjectViewModel> found = new List<ObjectViewModel>();

                    ObservableCollectionAdv<ObjectViewModel> objects = layer.Objects;

                    foreach (IXtIdentifyObject foundObj in group)
                    {
                        if (IdentifyInSelection)
                        {
                            if (!foundObj.IsSelected)
                            {
                                continue;
                            }
                        }

                        if (!objects.Select(x => x.Model).Contains(foundObj))
                        {
                            ObjectViewModel item = new ObjectViewModel(this, this, foundObj, layer, null)
                                                   {
                                                       UseDisplayName = UseDisplayExpression
                                                   };
                            found.Add(item);

                            if (firstObj == null)
                            {
                                firstObj = item;
                            }
                        }
                        else
                        {
                            selObj = objects.FirstOrDefault(a => a.Model.Equals(foundObj));
                        }
                    }
                    objects.AddRange(found);
                }
            }
            finally
            {
                IdentifiedOnce = true;

                if (firstObj != null)
                {
                    toc.Sort(SortAscending ? SortOrder.Ascending : SortOrder.Descending);
                    TocVM = new IdentifyProObjectsViewModel(toc);
                }
                else if (toc.Count > 0)
                {
                    TocVM = toc;
                }
                if (TocVM == null)
                {
                    TocVM = new IdentifyProObjectsViewModel(this, this);
                }

                OnPropertyChanged(() => HasObjects);

                SelectedObject = firstObj ?? (TocVM.Any() ? selObj : null);

                _adding = false;
            }
        }

        public void ReplaceObjects(IXtTocItem item, List<IXtIdentifyObject> newObjects)
        {
            object tag;

            IXtLayer layer = item as IXtLayer;

            if (item != null)
            {
                tag = layer?.OriginalObject;
            }
            else
            {
                return;
            }

            if (tag == null)
            {
                return;
            }

            IdentifyProObjectsViewModel toc = TocVM;

            TocItemViewModel tocItem = toc.GetByTag(tag);

            if (tocItem == null)
            {
                return;
            }

            int oldIndex = tocItem.Objects.IndexOf(SelectedObject);

            ObjectViewModel firstObj = null;

            try
            {
                _adding = true;

                List<ObjectViewModel> found = new List<ObjectViewModel>();

                foreach (IXtIdentifyObject foundObj in newObjects)
                {
                    if (IdentifyInSelection)
                    {
                        if (!foundObj.IsSelected)
                        {
                            continue;
                        }
                    }

                    ObjectViewModel objectVM = new ObjectViewModel(this, this, foundObj, tocItem, null) { UseDisplayName = UseDisplayExpression };

                    found.Add(objectVM);

                    if (firstObj == null)
                    {
                        firstObj = objectVM;
                    }
                }

                tocItem.Objects.Clear();
                tocItem.Objects.AddRange(found);
            }
            finally
            {
                if (firstObj != null)
                {
                    toc.Sort(SortAscending ? SortOrder.Ascending : SortOrder.Descending);
                    TocVM = new IdentifyProObjectsViewModel(toc);
                }

                OnPropertyChanged(() => HasObjects);

                SelectedObject = (0 <= oldIndex && oldIndex < tocItem.Objects.Count)
                                 ? tocItem.Objects[oldIndex]
                                 : firstObj;

                _adding = false;
            }
        }

        public IdentifyType IdentifyType
        {
            get
            {
                return _identifyType;
            }

            set
            {
                if (_identifyType == value)
                {
                    return;
                }

                _previousIdentifyType = _identifyType;

                OnPropertyChanging(() => IdentifyType);
                _identifyType = value;
                OnPropertyChanged(() => IdentifyType);

                if (IdentifyType != IdentifyType.Custom)
                {
                    _selectedLayers.Clear();
                }
            }
        }

        private void SortToc()
        {
            SortOrder sortOrder = SortAscending ? SortOrder.Ascending : SortOrder.Descending;

            _preventChangingContext = true;

            ObjectViewModel obj = SelectedObject;

            TocVM.Sort(sortOrder);
            TocVM = new IdentifyProObjectsViewModel(TocVM);

            SelectedObject = obj;

            _preventChangingContext = false;
        }

        #endregion Objects

        #region Removing

        private bool _deleting;

        public void RemoveObjects(IEnumerable<IXtIdentifyObject> objects)
        {
            if (_deleting)
            {
                return;
            }

            try
            {
                _deleting = true;

                List<ObjectViewModel> objs = TocVM.SelectMany(l => l.Objects).Where(a => objects.Contains(a.Model)).ToList();

                objs.Reverse();

                foreach (ObjectViewModel o in objs)
                {
                    RemoveObject(o);
                }

                foreach (ObjectViewModel item in TocVM.SelectMany(l => l.Objects).ToList())
                {
                    item.RemoveFromRelates(objects);
                }

                IdentifyProViewModel[] relates = GetChildren();

                for (int i = 0; i < relates.Length; i++)
                {
                    relates[i].RemoveObjects(objects);
                }
            }
            finally
            {
                _deleting = false;
            }
        }

        #endregion Removing

        #region Refreshing

        public void RefreshToc()
        {
            foreach (ObjectViewModel obj in TocVM.SelectMany(l => l.Objects))
            {
                obj.Refresh();
            }

            IdentifyProViewModel[] relates = GetChildren();

            for (int i = 0; i < relates.Length; i++)
            {
                relates[i].RefreshToc();
            }
        }

        private void ClearToc(IdentifyProObjectsViewModel toc)
        {
            SelectedObject = null;

            if (toc == null)
            {
                return;
            }

            foreach (TocItemViewModel x in toc)
            {
                x.Objects.Clear();
            }

            toc.Clear();
        }

        #endregion Refreshing

        private IdentifyType _identifyType;
        private IdentifyType _previousIdentifyType;
        private ICommand _setIdentifyTypeCommand;

        public ICommand SetIdentifyTypeCommand
        {
            get
            {
                if (_setIdentifyTypeCommand != null)
                {
                    return _setIdentifyTypeCommand;
                }

                return _setIdentifyTypeCommand = new RelayCommand(param =>
                {
                    if (!CheckAvailability())
                    {
                        return;
                    }

                    try
                    {
                        IdentifyType = (IdentifyType)param;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                });
            }
        }

        private bool _identifyInSelection;

        public bool IdentifyInSelection
        {
            get
            {
                return _identifyInSelection;
            }

            set
            {
                if (!CheckAvailability())
                {
                    return;
                }

                if (_identifyInSelection == value)
                {
                    return;
                }

                OnPropertyChanging(() => IdentifyInSelection);
                _identifyInSelection = value;
                OnPropertyChanged(() => IdentifyInSelection);
            }
        }

        public IReadOnlyCollection<IXtLayer> SelectedLayers => _selectedLayers;

        public string CustomSelectionString
        {
            get
            {
                return string.Join(IdentifyProResources.IdentifyPro_BlankSeparator, SelectedLayers.Select(l => l.Name));
            }
        }

        private LayoutDirection _layoutDirection;

        public LayoutDirection LayoutDirection
        {
            get
            {
                return _layoutDirection;
            }

            set
            {
                if (_layoutDirection == value)
                {
                    return;
                }

                OnPropertyChanging(() => LayoutDirection);

                _layoutDirection = value;
                OnPropertyChanged(() => LayoutDirection);

                IdentifyProViewModel[] children = GetChildren();
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].LayoutDirection = _layoutDirection;
                }
            }
        }

        private ICommand _setLayoutDirectionCommand;

        public ICommand SetLayoutDirectionCommand
        {
            get
            {
                if (_setLayoutDirectionCommand != null)
                {
                    return _setLayoutDirectionCommand;
                }

                return _setLayoutDirectionCommand = new RelayCommand(param =>
                {
                    try
                    {
                        LayoutDirection = (LayoutDirection)param;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                });
            }
        }

        private bool _useDisplayExpression;

        public bool UseDisplayExpression
        {
            get
            {
                return _useDisplayExpression;
            }

            set
            {
                if (_useDisplayExpression == value)
                {
                    return;
                }

                OnPropertyChanging("UseDisplayExpression");
                _useDisplayExpression = value;

                OnPropertyChanged("UseDisplayExpression");

                if (TocVM != null)
                {
                    foreach (ObjectViewModel obj in TocVM.SelectMany(l => l.Objects))
                    {
                        obj.UseDisplayName = UseDisplayExpression;
                    }

                    SortToc();
                }

                IdentifyProViewModel[] children = GetChildren();

                for (int i = 0; i < children.Length; i++)
                {
                    children[i].UseDisplayExpression = _useDisplayExpression;
                }
            }
        }

        private bool _sortAscending;

        public bool SortAscending
        {
            get
            {
                return _sortAscending;
            }

            set
            {
                if (_sortAscending == value)
                {
                    return;
                }

                OnPropertyChanging(() => SortAscending);

                _sortAscending = value;
                OnPropertyChanged(() => SortAscending);

                SortToc();

                IdentifyProViewModel[] children = GetChildren();
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].SortAscending = _sortAscending;
                }
            }
        }

        private bool _hideEmptySections;

        public bool HideEmptySections
        {
            get
            {
                return _hideEmptySections;
            }

            set
            {
                if (_hideEmptySections == value)
                {
                    return;
                }

                OnPropertyChanging(() => HideEmptySections);

                _hideEmptySections = value;
                OnPropertyChanged(() => HideEmptySections);

                IdentifyProViewModel[] children = GetChildren();
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].HideEmptySections = _hideEmptySections;
                }
            }
        }

        private bool _hideLocation;

        public bool HideLocation
        {
            get
            {
                return _hideLocation;
            }

            set
            {
                if (_hideLocation == value)
                {
                    return;
                }

                OnPropertyChanging(() => HideLocation);

                _hideLocation = value;
                OnPropertyChanged(() => HideLocation);

                IdentifyProViewModel[] children = GetChildren();
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].HideLocation = _hideLocation;
                }
            }
        }

        internal void LoadSettings()
        {
            XtIdentifyProTool tool = XtSingleton<XtIdentifyProTool>.Instance;

            XtToolCustomizer.Apply(tool);

            LayoutDirection = tool.LayoutDirection;
            UseDisplayExpression = tool.UseDisplayExpression;
            SortAscending = tool.SortAscending;
            HideEmptySections = tool.HideEmptySections;
            HideLocation = tool.HideLocation;
        }

        internal void SaveSettings()
        {
            XtIdentifyProTool tool = XtSingleton<XtIdentifyProTool>.Instance;

            tool.LayoutDirection = LayoutDirection;
            tool.UseDisplayExpression = UseDisplayExpression;
            tool.SortAscending = SortAscending;
            tool.HideEmptySections = HideEmptySections;
            tool.HideLocation = HideLocation;

            XtToolCustomizer.Save(tool);
        }

        private ICommand _flashCommand;

        public ICommand FlashCommand
        {
            get
            {
                return _flashCommand ??
                       (_flashCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               IIdentifyProUiItem item = param as IIdentifyProUiItem;
                               if (item != null)
                               {
                                   Highlight(item);
                               }
                               else
                               {
                                   IXtAttribute attr = param as IXtAttribute;
                                   Highlight(attr?.Value as ISpatialObject);
                               }
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToFlash, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       },
                           param =>
                       {
                           IIdentifyProUiItem item = param as IIdentifyProUiItem;
                           if (item == null)
                           {
                               return true;
                           }
                           return !IsStandaloneTable(item);
                       }));
            }
        }

        private ICommand _zoomToCommand;

        public ICommand ZoomToCommand
        {
            get
            {
                return _zoomToCommand ??
                       (_zoomToCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               var item = (IIdentifyProUiItem)param;
                               XtIdentifyProTool.ZoomTo(GetObjects(item), _xtDoc);
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToZoom, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       },
                           param =>
                       {
                           IIdentifyProUiItem item = param as IIdentifyProUiItem;
                           if (item == null)
                           {
                               return false;
                           }
                           return !IsStandaloneTable(item);
                       }));
            }
        }

        private ICommand _zoomToWorldCommand;

        public ICommand ZoomToWorldCommand
        {
            get
            {
                if (_zoomToWorldCommand != null)
                {
                    return _zoomToWorldCommand;
                }

                return _zoomToWorldCommand = new RelayCommand(param =>
                {
                    if (!CheckAvailability())
                    {
                        return;
                    }

                    try
                    {
                        XtIdentifyProTool.ZoomToFullExtent(_xtDoc);
                    }
                    catch (Exception ex)
                    {
                        OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToFullExtent, ex);
                    }
                    finally
                    {
                        CheckAvailability();
                    }
                });
            }
        }

        private ICommand _panToCommand;

        public ICommand PanToCommand
        {
            get
            {
                return _panToCommand ??
                       (_panToCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               var item = (IIdentifyProUiItem)param;
                               XtIdentifyProTool.PanTo(GetObjects(item), _xtDoc);
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToPan, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       },
                           param =>
                       {
                           IIdentifyProUiItem item = param as IIdentifyProUiItem;
                           if (item == null)
                           {
                               return false;
                           }
                           return !IsStandaloneTable(item);
                       }
                           ));
            }
        }

        private ICommand _selectCommand;

        public ICommand SelectCommand
        {
            get
            {
                return _selectCommand ??
                       (_selectCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               var item = (IIdentifyProUiItem)param;
                               XtIdentifyProTool.Select(GetObjects(item), _xtDoc);
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToSelect, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       }, param =>
                       {
                           if (param == null)
                           {
                               return false;
                           }

                           var item = (IIdentifyProUiItem)param;

                           List<IXtIdentifyObject> objects = GetObjects(item);

                           return objects.Any() && objects.First().Selectable;
                       }
                           ));
            }
        }

        private ICommand _unselectCommand;

        public ICommand UnselectCommand
        {
            get
            {
                return _unselectCommand ??
                       (_unselectCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               var item = (IIdentifyProUiItem)param;
                               XtIdentifyProTool.Unselect(GetObjects(item), _xtDoc);
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToUnselect, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       }, param =>
                       {
                           if (param == null)
                           {
                               return false;
                           }

                           var item = (IIdentifyProUiItem)param;

                           List<IXtIdentifyObject> objects = GetObjects(item);

                           return objects.Any() && objects.First().Selectable;
                       }
                           ));
            }
        }

        private ICommand _deleteCommand;

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand ??
                       (_deleteCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               if (param is TreeNode)
                               {
                                   param = ((TreeNode)param).Tag;
                               }

                               var item = (IIdentifyProUiItem)param;

                               List<ObjectViewModel> objects = GetObjectVMs(item);

                               if (!objects.Any())
                               {
                                   return;
                               }

                               string msg = objects.Skip(1).Any()
                                            ? IdentifyProResources.IdentifyPro_DeleteObjects
                                            : string.Format(IdentifyProResources.IdentifyPro_DeleteObject_0, objects.First().Name);

                               var message = DeletingRequested;

                               message?.Invoke(msg, IdentifyProResources.IdentifyPro_Caption, _ =>
                               {
                                   IXtIdentifyObject[] all = objects.Select(x => x.Model).ToArray();

                                   var result = XtIdentifyProTool.TryToDeleteObjects(all, _xtDoc);

                                   if (result.Count > 0 && result.Count < all.Length)
                                   {
                                       Logger.Error(IdentifyProResources.IdentifyPro_Error_FailedToDelete);
                                   }

                                   var failed = objects.Where(a => !result.Contains(a.Model)).Select(x => x.Name).ToList();

                                   if (failed.Count > 0)
                                   {
                                       string failmsg = failed.Count == 1
                                           ? string.Format(IdentifyProResources.IdentifyPro_Error_FailedToDeleteObject_0, failed[0])
                                           : IdentifyProResources.IdentifyPro_Error_FailedToDeleteObjects + Environment.NewLine +
                                             string.Join(Environment.NewLine, failed);

                                       OnErrorOccured(failmsg, null);
                                   }

                                   RemoveObjects(result);

                                   var toc = item as TocItemViewModel;

                                   IXtTocItem model = toc?.Model ?? (item as ObjectViewModel)?.Parent.Model;

                                   var handler = TocItemChanged;

                                   handler?.Invoke(this, new TocItemEventArgs(model));
                               }, _ => { }, null);
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToDeleteObjects, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       },
                           param =>
                       {
                           if (param == null)
                           {
                               return false;
                           }

                           if (param is TreeNode)
                           {
                               var node = (TreeNode)param;
                               param = node.Tag;
                           }

                           IIdentifyProUiItem item = (IIdentifyProUiItem)param;

                           List<IXtIdentifyObject> objects = GetObjects(item);

                           return objects.Any() && objects.First().Deleteable;
                       }));
            }
        }

        private ICommand _createBookmarkCommand;

        public ICommand CreateBookmarkCommand
        {
            get
            {
                return _createBookmarkCommand ??
                       (_createBookmarkCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               var item = (IIdentifyProUiItem)param;

                               List<IXtIdentifyObject> objects = GetObjects(item);

                               XtIdentifyProTool.CreateBookmark(item.Name, objects, _xtDoc);
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToCreateBookmark, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       },
                           param =>
                       {
                           IIdentifyProUiItem item = param as IIdentifyProUiItem;
                           if (item == null)
                           {
                               return false;
                           }
                           return !IsStandaloneTable(item);
                       }
                           ));
            }
        }

        private ICommand _removeFromTreeCommand;

        public ICommand RemoveFromTreeCommand
        {
            get
            {
                if (_removeFromTreeCommand != null)
                {
                    return _removeFromTreeCommand;
                }

                return _removeFromTreeCommand = new RelayCommand(param =>
                {
                    if (!CheckAvailability())
                    {
                        return;
                    }

                    try
                    {
                        var item = (IIdentifyProUiItem)param;

                        RemoveItem(item);
                    }
                    catch (Exception ex)
                    {
                        OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToRemoveFromTree, ex);
                    }
                    finally
                    {
                        CheckAvailability();
                    }
                });
            }
        }

        private ICommand _openAttributeTableCommand;

        public ICommand OpenAttributeTableCommand
        {
            get
            {
                return _openAttributeTableCommand ??
                       (_openAttributeTableCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               var item = (IIdentifyProUiItem)param;
                               OpenAttributeTable(item);
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToOpenAttributeTable, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       },
                           param =>
                       {
                           if (param == null)
                           {
                               return false;
                           }

                           var item = (IIdentifyProUiItem)param;

                           return XtIdentifyProTool.HasAttributes(GetXtTocItem(item));
                       }
                           ));
            }
        }

        private void OpenAttributeTable(IIdentifyProUiItem item)
        {
            IXtTocItem model = GetXtTocItem(item);

            if (model == null)
            {
                return;
            }

            EventHandler<TocItemEventArgs> h = AttributeTableRequested;

            h?.Invoke(this, new TocItemEventArgs(model));
        }

        private ICommand _openPropertiesCommand;

        public ICommand OpenPropertiesCommand
        {
            get
            {
                return _openPropertiesCommand ??
                       (_openPropertiesCommand = new RelayCommand(param =>
                       {
                           if (!CheckAvailability())
                           {
                               return;
                           }

                           try
                           {
                               var item = (IIdentifyProUiItem)param;
                               OpenProperties(item);
                           }
                           catch (Exception ex)
                           {
                               OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToOpenProperties, ex);
                           }
                           finally
                           {
                               CheckAvailability();
                           }
                       }
                           ));
            }
        }

        private void OpenProperties(IIdentifyProUiItem item)
        {
            IXtTocItem model = GetXtTocItem(item);

            if (!(model is IXtLayer || model is IXtStandaloneTable))
            {
                return;
            }

            EventHandler<TocItemEventArgs> h = TocItemPropertiesRequested;

            h?.Invoke(this, new TocItemEventArgs(model));
        }

        private ICommand _helpCommand;

        public ICommand HelpCommand
        {
            get
            {
                if (_helpCommand != null)
                {
                    return _helpCommand;
                }

                return _helpCommand = new RelayCommand(param =>
                {
                    try
                    {
                        IsInSettings = false;

                        global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, global::IxdaVan.ErrorCodeMap2.GetErrorCode("identify_pro"));
                        global::IxdaVan.StatisticsRegistry.IncrementValue("identify_pro", StatisticsPropertyType.HelpGeneral, 1);
                    }
                    finally
                    {
                        CheckAvailability();
                    }
                });
            }
        }

        private static bool IsStandaloneTable(IIdentifyProUiItem item)
        {
            var obj = item as ObjectViewModel;

            IXtTocItem tocItem = obj == null ? (item as TocItemViewModel)?.Model : obj.Parent.Model;

            return tocItem is IXtStandaloneTable;
        }

        private List<ObjectViewModel> GetObjectVMs(IIdentifyProUiItem item)
        {
            var items = new List<ObjectViewModel>();

            if (item != null)
            {
                ObjectViewModel obj = item as ObjectViewModel;

                if (obj == null)
                {
                    TocItemViewModel toc = item as TocItemViewModel;

                    if (toc != null)
                    {
                        items.AddRange(toc.Objects);
                    }
                }
                else
                {
                    items.Add(obj);
                }
            }
            return items;
        }

        private List<IXtIdentifyObject> GetObjects(IIdentifyProUiItem item)
        {
            List<IXtIdentifyObject> items = new List<IXtIdentifyObject>();

            if (item != null)
            {
                ObjectViewModel obj = item as ObjectViewModel;

                if (obj == null)
                {
                    TocItemViewModel toc = item as TocItemViewModel;

                    if (toc != null)
                    {
                        items.AddRange(toc.Objects.Select(x => x.Model));
                    }
                }
                else
                {
                    items.Add(obj.Model);
                }
            }
            return items;
        }

        private IXtTocItem GetXtTocItem(IIdentifyProUiItem item)
        {
            var toc = item as TocItemViewModel;

            if (toc != null)
            {
                return toc.Model;
            }

            var obj = item as ObjectViewModel;

            return obj?.Parent.Model;
        }

        private void RemoveItem(IIdentifyProUiItem item)
        {
            var layer = item as TocItemViewModel;

            if (layer != null)
            {
                layer.Objects.Clear();

                RemoveTocItem(layer);

                return;
            }

            if (item is ObjectViewModel)
            {
                var obj = (ObjectViewModel)item;

                RemoveObject(obj);
            }
        }

        private void RemoveTocItem(TocItemViewModel item)
        {
            int index = TocVM.IndexOf(item);

            TocVM.Remove(item);

            int count = TocVM.Count;

            if (index < count)
            {
                SelectedObject = TocVM[index].Objects.FirstOrDefault();
            }
            else if (count > 0 && index == count)
            {
                SelectedObject = TocVM.LastOrDefault()?.Objects.Last();
            }

            if (count == 0)
            {
                SelectedObject = null;
            }
        }

        private void RemoveObject(ObjectViewModel obj)
        {
            TocItemViewModel parent = obj.Parent;

            ObservableCollectionAdv<ObjectViewModel> objects = parent.Objects;

            int count = objects.Count;

            if (count == 1)
            {
                RemoveTocItem(parent);

                return;
            }

            int position = objects.IndexOf(obj);
            objects.Remove(obj);

            int atpos = objects.Count;

            if (position < atpos)
            {
                SelectedObject = objects[position];
            }
            else if (position == atpos)
            {
                SelectedObject = objects.LastOrDefault();
            }
        }

        public void BeginIdentify()
        {
            IsBusy = true;
        }

        public void EndIdentify()
        {
            IsBusy = false;
        }

        public void ClearObjects()
        {
            try
            {
                IdentifyProObjectsViewModel toc = TocVM;

                TocVM = new IdentifyProObjectsViewModel(this, this);

                ClearToc(toc);

                IdentifiedOnce = false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public void Clear()
        {
            IdentifyProViewModel[] relates = GetChildren();
            for (int i = 0; i < relates.Length; i++)
            {
                relates[i].Clear();
            }

            EventHandler handler = Reset;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
                return;
            }

            ClearObjects();

            ClearCache();

            if (IdentifyType == IdentifyType.Custom)
            {
                IdentifyType = IdentifyType.Top;
            }
        }

        private void SelectedLayersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(() => CustomSelectionString);
        }

        private void RestoreMapContent(object sender, EventArgs e)
        {
            XtTocControlVM vm = _mapContentVM;

            vm.SetSelectedItems(SelectedLayers.OfType<IXtTocItem>().ToList().AsReadOnly());

            _mapContentVM.LayersFilter = _layersFilter;

            _mapContentVM.FilterSelectable = _filterSelectable ?? false;

            if (_layerContentTypes == null)
            {
                return;
            }

            foreach (var param in _layerContentTypes)
            {
                _mapContentVM.LayerContentTypes.Add(param);
            }
        }

        internal void AddChildren(ObjectViewModel obj, IdentifyProViewModel relates)
        {
            _children.Add(obj.Model, relates);

            OnPropertyChanged(() => ContextRelatesInfoAlreadyOpened);
        }

        internal void RemoveChildren(ObjectViewModel obj)
        {
            _children.Remove(obj.Model);

            OnPropertyChanged(() => ContextRelatesInfoAlreadyOpened);
        }

        private IdentifyProViewModel[] GetChildren()
        {
            return _children.Values.ToArray();
        }

        private bool IsChild(ObjectViewModel objectVM)
        {
            IXtIdentifyObject foundObj = objectVM?.Model;

            KeyValuePair<IXtIdentifyObject, IdentifyProViewModel> found = _children.FirstOrDefault(a => a.Key.Equals(foundObj));

            return found.Key != null;
        }

        private TocItemViewModel GetFromCache(object origTocItem)
        {
            if (origTocItem == null)
            {
                return null;
            }

            foreach (TocItemViewModel tocItem in _layersCache)
            {
                IXtLayer layer = tocItem.Model as IXtLayer;

                if (origTocItem == layer?.OriginalObject)
                {
                    return tocItem;
                }

                IXtStandaloneTable table = tocItem.Model as IXtStandaloneTable;

                if (origTocItem == table?.OriginalObject)
                {
                    return tocItem;
                }
            }

            return null;
        }

        private void AddToCache(TocItemViewModel item)
        {
            _layersCache.Add(item);
        }

        private void ClearCache()
        {
            _layersCache.Clear();
        }
        #endregion Methods
    }
}
