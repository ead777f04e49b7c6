/*
 * Builds a WPF view model that shows an ArcMap document's properties as an editable tree of
 * DocumentInfoNode items and writes edited values back to the map document. The constructor reads
 * the open IMxDocument through DocumentAttributes, and InitialUpdate turns those attributes into a
 * root node with general, date, initial-data, map and rasterizing branches; most nodes report
 * edits to MxDocumentInfoPropertyChanged, which recomputes IsMxdInfoPropertiesChanged. Another
 * .mxd can be loaded on a background STA thread through DocumentLoader, whose callback rebuilds
 * the tree and sets IsSameMxd by comparing its path with the document open in ArcMap. ApplyChanges
 * walks the map branch in step with the maps of either the open document or a freshly opened
 * MapDocument and copies back only values whose first value changed, clearing their dirty state;
 * the open document is only marked dirty, while a separate file is saved when something changed.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using IxdaVan;
using IxdaVan.Utilities;
using BriteTra.Common;
using ComponentModel = System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common.UI;
using BriteTra.DefinitionQuery;
using BriteTra.Resources;
using MessageBox = System.Windows.MessageBox;

namespace BriteTra.MxdInfo
{
    /// <summary>
    /// Derives from DependencyObject but raises its own PropertyChanged; each bindable property
    /// setter returns early when the new value equals the old one, so bound views are notified only
    /// on real changes.
    /// </summary>
    public sealed class MxdInfoModelView : DependencyObject, ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Root of the displayed tree; InitialUpdate replaces it with a new root on every load.
        /// </summary>
        private DocumentInfoNode _mxDocumentInfo;
        /// <summary>
        /// General-information branch that SaveCommonDocProperties reads; InitialUpdate reassigns
        /// it to the value AddChildNode returns when the branch is attached under the root.
        /// </summary>
        private DocumentInfoNode _commonAttributesNode;
        /// <summary>
        /// Maps branch whose children follow the order of DocumentAttributes.Maps; ApplyChanges
        /// pairs child i with map i of the target document.
        /// </summary>
        private DocumentInfoNode _mapsAttributesNode;

        /// <summary>
        /// ArcMap document the dialog was opened for; when IsSameMxd is true, edits are written
        /// straight into it.
        /// </summary>
        private IMxDocument _mxDocument;
        /// <summary>
        /// Path of the document currently shown; OpenInArcMapCommand opens it, ApplyChanges opens
        /// it when editing a different file, and SaveToFile uses its name as the default file name.
        /// </summary>
        private string _mxdFilePath;
        private string _statusMessage;
        private bool _isDoProgress;
        private bool _isValidMxd;
        private bool _isSameMxd;

        /// <summary>
        /// Set only by MxDocumentInfoPropertyChanged; FinishCommand saves only while this is true.
        /// </summary>
        private bool _isMxdInfoPropertiesChanged;
        /// <summary>
        /// Cleared only in the constructor when the current map scale cannot be read;
        /// FillMapProperties then makes every reference-scale entry read-only.
        /// </summary>
        private readonly bool _canChangeReferenceScale = true;

        /// <summary>
        /// Attributes of the document currently shown; DefragmentCommand hands this object to the
        /// loader thread.
        /// </summary>
        private DocumentAttributes _documentAttributes;
        /// <summary>
        /// WPF window hosting the view; commands close it and the file dialogs use it as owner.
        /// </summary>
        private readonly Window _window;

        /// <summary>
        /// Created lazily on the first saved definition query and kept for later saves.
        /// </summary>
        private DefinitionQueryManager _definitionQueryManager;
        /// <summary>
        /// Loader used for background work; a new instance with a fresh event subscription is
        /// created for each load or defragmentation.
        /// </summary>
        private DocumentLoader _docAttrWrapper;
        /// <summary>
        /// Background thread running the loader; a new thread replaces it each time work starts.
        /// </summary>
        private Thread _initThread;

        /// <summary>
        /// Reference-scale choices shared by every map node: a "none" entry with value 0.0, the
        /// current map scale when it can be read, then the scales of the active view.
        /// </summary>
        private ObservableCollection<KeyValuePair<String, Object>> _scaleDomainValues;

        public event ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public MxdInfoModelView(Window window, IMxDocument mxDoc)
        {
            _window = window;
            _mxDocument = mxDoc;

            // The list is filled before InitialUpdate runs, because FillMapProperties hands this
            // same collection to each map's reference-scale property.
            _scaleDomainValues = new ObservableCollection<KeyValuePair<String, Object>>();

            // The first choice carries 0.0, so picking it makes SaveMapProperties assign a
            // reference scale of 0.
            _scaleDomainValues.Add(new KeyValuePair<String, Object>(Resource.MxdInfoNoneScale, 0.0));
            try
            {
                // Reading FocusMap.MapScale can raise a COMException; the try block lets the
                // dialog open without the current-scale choice in one known case.
                double currScale = _mxDocument.FocusMap.MapScale;
                _scaleDomainValues.Add(new KeyValuePair<string, object>(Resource.MxdInfoUseCurrentMapScale, currScale));
            }
            catch (COMException ce)
            {
                // Only this specific error code is tolerated: the current-scale entry is skipped
                // and reference scales become read-only; any other COM error propagates out of the
                // constructor.
                if (ce.ErrorCode == -2147483638)
                {
                    this._canChangeReferenceScale = false;
                }
                else
                {
                    throw;
                }

            }

            foreach (var scale in _mxDocument.ActiveView.GetScales())
            {
                // The key is display text produced by LayerT.FormatScaleValue while the value
                // keeps the raw scale, which SaveMapProperties later casts back to double.
                _scaleDomainValues.Add(new KeyValuePair<string, object>(LayerT.FormatScaleValue(scale), scale));
            }

            // ApplyCommand saves without closing; FinishCommand reaches the same ApplyChanges when
            // the dialog is accepted.
            ApplyCommand = new RelayCommand(ApplyChanges);

            _documentAttributes = new DocumentAttributes(_mxDocument);
            // Initialize has to run before Maps is read, because IsValidMxd and InitialUpdate both
            // depend on what it fills.
            _documentAttributes.Initialize();
            IsValidMxd = _documentAttributes != null && _documentAttributes.Maps != null;
            // Runs after the scale list and _canChangeReferenceScale are final, since
            // FillMapProperties copies both into each map node.
            InitialUpdate(_documentAttributes);
            StatusMessage = Resource.MxdInfoDocumentIsLoaded;

            // Closes the dialog first, then asks the ArcMap application that owns the document to
            // open _mxdFilePath; the field is read when the command runs, so it follows the most
            // recently loaded file.
            OpenInArcMapCommand = new RelayCommand(p =>
                                              {
                                                  _window.Close();
                                                  ((IDocument)_mxDocument).Parent.OpenDocument(_mxdFilePath);
                                              });
            // Starts true because the tree was built from the open document; OnInitThreadFinished
            // recomputes it after each later load.
            IsSameMxd = true;
            SaveToFileCommand = new RelayCommand(SaveToFile);
        }

        /// <summary>
        /// Builds a fresh tree from documentAttributes and publishes it through MxDocumentInfo,
        /// reassigning the branch fields so that ApplyChanges and the save helpers work on the new
        /// tree after a reload. Nodes created here pass MxDocumentInfoPropertyChanged as their
        /// change handler.
        /// </summary>
        private void InitialUpdate(DocumentAttributes documentAttributes)
        {
            _commonAttributesNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged) { PropName = Resource.MxdInfoGeneralInfo };
            var initialAttrsNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged) { PropName = Resource.MxdInfoInitialData };
            var datesAttrNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged) { PropName = Resource.MxdInfoDate };
            DocumentInfoNode rasterizingNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged) { PropName = Resource.MxdInfoRasterizingLayers };
            DocumentInfoNode[] commonAttrNodes = _commonAttributesNode.AddChildren(documentAttributes.CommonAttributes.ToArray());

            _mapsAttributesNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged) { PropName = Resource.MxdInfoMaps };
            MxdFilePath = documentAttributes.MxdFilePath;
            datesAttrNode.AddChildren(documentAttributes.DateAttributes.ToArray());

            initialAttrsNode.AddChildren(documentAttributes.InitAttributes.ToArray());

            // Each top-level rasterizing entry becomes a node of its own, and
            // PopulateRasterizingChild adds its descendants beneath it recursively.
            foreach (var rasterizing in documentAttributes.RasterizingsLayer.Children)
            {
                DocumentInfoNode lastNode = new DocumentInfoNode(rasterizing.DocProperty, MxDocumentInfoPropertyChanged);
                PopulateRasterizingChild(lastNode, rasterizing.Children);
                rasterizingNode.AddChildNode(lastNode);
            }


            foreach (var mapInfo in documentAttributes.Maps)
            {
                // The map node's label starts as the map name; DataFrameNamePropertyChanged later
                // keeps that label in step with edits to the data frame name child.
                var mapNode = new DocumentInfoNode(new DocumentProperty(null) { PropertyName = mapInfo.Name }, MxDocumentInfoPropertyChanged);
                FillMapProperties(mapInfo, mapNode);
                DocumentInfoNode mapLayersNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged) { PropName = Resource.MxdInfoLayers };
                // PropertyID is set to the same resource string as the label so ApplyChanges can
                // find this node with FindChildByID, while the subscription loop below finds it by
                // name.
                mapLayersNode.Value.PropertyID = Resource.MxdInfoLayers;

                FillNodeByLayers(mapLayersNode, mapInfo.Layers);
                mapNode.AddChildNodeByRef(mapLayersNode);
                _mapsAttributesNode.AddChildNodeByRef(mapNode);
            }

            // Unlabelled root; its children appear in this order: general information, dates,
            // initial data, maps, rasterizing layers.
            var mNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged);

            _commonAttributesNode = mNode.AddChildNode(_commonAttributesNode);

            mNode.AddChildNode(datesAttrNode);
            mNode.AddChildNode(initialAttrsNode);

            _mapsAttributesNode = mNode.AddChildNodeByRef(_mapsAttributesNode);

            mNode.AddChildNode(rasterizingNode);

            // The assignment raises a change notification for MxDocumentInfo, which makes bound
            // views switch to the new tree.
            MxDocumentInfo = mNode;

            //Subscribe to layer and dataframe name property changed. List of properties - MxdInfoDataFrameName & MxdInfoLayerName
            foreach (DocumentInfoNode mapsNode in _mapsAttributesNode.Children)
            {
                // The lookup is per map node and may find nothing, hence the null test before
                // subscribing.
                DocumentInfoNode dfNameNode = mapsNode.FindChildByName(Resource.MxdInfoDataFrameName);
                if (dfNameNode != null)
                {
                    dfNameNode.Value.PropertyChanged += DataFrameNamePropertyChanged;
                }
                DocumentInfoNode layers = mapsNode.FindChildByName(Resource.MxdInfoLayers);
                if (layers != null && layers.Children != null)
                {
                    // Every layer-name entry under the layers node gets the handler, so renaming a
                    // layer relabels its node in the tree.
                    foreach (DocumentInfoNode layerName in layers.FindChildrenByName(Resource.MxdInfoLayerName))
                    {
                        layerName.Value.PropertyChanged += LayerNamePropertyChanged;
                    }

                }
            }
        }

        /// <summary>
        /// Handles edits to a data frame name: finds the edited entry anywhere under the root by
        /// its PropertyID, copies the new value into its parent's label and raises a PropertyName
        /// notification on the parent so the caption refreshes. For example, renaming a data frame
        /// to "Overview" makes the map node read "Overview".
        /// </summary>
        private void DataFrameNamePropertyChanged(object sender, ComponentModel.PropertyChangedEventArgs e)
        {
            DocumentInfoNode node = MxDocumentInfo.FindChildByID(((DocumentProperty)sender).PropertyID);
            DocumentInfoNode parentNode = node.Parent;
            parentNode.PropName = node.PropValue;
            parentNode.Value.OnPropertyChanged(ReflectionUtils.GetName(() => ((DocumentProperty)sender).PropertyName));
        }

        /// <summary>
        /// Same as the data frame handler, for layers: the layer node's label follows the edited
        /// layer-name entry.
        /// </summary>
        private void LayerNamePropertyChanged(object sender, ComponentModel.PropertyChangedEventArgs e)
        {
            DocumentInfoNode node = MxDocumentInfo.FindChildByID(((DocumentProperty)sender).PropertyID);
            DocumentInfoNode parentNode = node.Parent;
            parentNode.PropName = node.PropValue;
            parentNode.Value.OnPropertyChanged(nameof(DocumentProperty.PropertyName));
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null test so an unsubscribe between the
            // test and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Ignores sender and arguments, which lets ApplyChanges call it with nulls, and recomputes
        /// the flag from the whole tree: true when the root or any descendant at any depth reports
        /// IsFirstValueChanged.
        /// </summary>
        private void MxDocumentInfoPropertyChanged(object sender, ComponentModel.PropertyChangedEventArgs e)
        {
            IsMxdInfoPropertiesChanged = MxDocumentInfo.Value.IsFirstValueChanged || IsAnyInitialValueChanged(MxDocumentInfo.Children);
        }

        /// <summary>
        /// Depth-first search that stops at the first changed item; a null collection counts as
        /// unchanged, which ends the recursion at nodes without children.
        /// </summary>
        private bool IsAnyInitialValueChanged(IEnumerable<DocumentInfoNode> items)
        {
            if (items == null)
            {
                return false;
            }

            foreach (DocumentInfoNode item in items)
            {
                if (item.Value.IsFirstValueChanged)
                {
                    return true;
                }

                if (IsAnyInitialValueChanged(item.Children))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Wraps the WPF window's native handle as a WinForms IWin32Window so the WinForms file
        /// dialogs open modally over this window.
        /// </summary>
        private System.Windows.Forms.IWin32Window Owner => Win32Window.From(new WindowInteropHelper(this._window).Handle);

        #region Properties

        /// <summary>
        /// Bound to the view so it can tell whether unsaved edits exist.
        /// </summary>
        public bool IsMxdInfoPropertiesChanged { get { return _isMxdInfoPropertiesChanged; } set { if (Equals(_isMxdInfoPropertiesChanged, value)) { return; } _isMxdInfoPropertiesChanged = value; OnPropertyChanged(ReflectionUtils.GetName(() => IsMxdInfoPropertiesChanged)); } }


        /// <summary>
        /// Uses reference equality, so assigning the same tree again raises nothing; ApplyChanges
        /// relies on this by assigning null first.
        /// </summary>
        public DocumentInfoNode MxDocumentInfo { get { return _mxDocumentInfo; } set { if (ReferenceEquals(_mxDocumentInfo, value)) { return; } _mxDocumentInfo = value; OnPropertyChanged(ReflectionUtils.GetName(() => MxDocumentInfo)); } }

        /// <summary>
        /// A new command is created on each read. The parameter, converted to bool, becomes the
        /// dialog result; only an accepted dialog with pending edits saves, immediately for the
        /// open document and after a Yes answer for another file.
        /// </summary>
        public ICommand FinishCommand => new RelayCommand(parameter =>
                                                {
                                                    _window.DialogResult = Convert.ToBoolean(parameter);
                                                    if (true == _window.DialogResult && IsMxdInfoPropertiesChanged == true)
                                                    {
                                                        if (IsSameMxd || MessageBox.Show(Resource.MxddInfoDoYouWantToSave, Resource.MxdInfo_Caption, MessageBoxButton.YesNo) ==
                                                            MessageBoxResult.Yes)
                                                        {
                                                            ApplyChanges(null);
                                                        }
                                                    }
                                                    _window.Close();
                                                });

        /// <summary>
        /// True while a background load or defragmentation is running; the thread callbacks reset
        /// it.
        /// </summary>
        public bool IsDoProgress { get { return _isDoProgress; } set { if (Equals(_isDoProgress, value)) { return; } _isDoProgress = value; OnPropertyChanged(ReflectionUtils.GetName(() => IsDoProgress)); } }

        /// <summary>
        /// True when the loaded attributes have a map list; OnInitThreadFinished resets it after
        /// each load.
        /// </summary>
        public bool IsValidMxd { get { return _isValidMxd; } set { if (Equals(_isValidMxd, value)) { return; } _isValidMxd = value; OnPropertyChanged(ReflectionUtils.GetName(() => IsValidMxd)); } }

        /// <summary>
        /// Decides whether ApplyChanges edits the live ArcMap document or opens and saves the file
        /// at MxdFilePath.
        /// </summary>
        public bool IsSameMxd { get { return _isSameMxd; } set { if (Equals(_isSameMxd, value)) { return; } _isSameMxd = value; OnPropertyChanged(ReflectionUtils.GetName(() => IsSameMxd)); } }

        /// <summary>
        /// Compared case-insensitively, so a path differing only in letter case raises no
        /// notification.
        /// </summary>
        public string MxdFilePath { get { return _mxdFilePath; } set { if (string.Equals(_mxdFilePath, value, StringComparison.OrdinalIgnoreCase)) { return; } _mxdFilePath = value; OnPropertyChanged(ReflectionUtils.GetName(() => MxdFilePath)); } }

        /// <summary>
        /// Also compared case-insensitively; an assignment differing only in case keeps the old
        /// text.
        /// </summary>
        public string StatusMessage { get { return _statusMessage; } set { if (string.Equals(_statusMessage, value, StringComparison.OrdinalIgnoreCase)) { return; } _statusMessage = value; OnPropertyChanged(ReflectionUtils.GetName(() => StatusMessage)); } }

        /// <summary>
        /// Lets the user pick another .mxd. When the file is the one already open in ArcMap,
        /// attributes are read synchronously from the live document; otherwise DocumentLoader reads
        /// the file on a background thread. Both paths end in OnInitThreadFinished.
        /// </summary>
        public ICommand BrowseMxdFileCommand => new RelayCommand(parameter =>
                                                                                  {
                                                                                      using (OpenFileDialog dlg = new OpenFileDialog
                                                                                      {
                                                                                          Filter = Resource.MxdInfoArcMapFileFilter,
                                                                                          RestoreDirectory = true,
                                                                                          Multiselect = false
                                                                                      })
                                                                                      {
                                                                                          if (dlg.ShowDialog(Owner) == DialogResult.OK)
                                                                                          {
                                                                                              var arcMapApp = ((IDocument)_mxDocument).Parent;
                                                                                              // ArcMap's current document path is compared without
                                                                                              // regard to case, so the same file chosen with
                                                                                              // different casing is still treated as the open
                                                                                              // document.
                                                                                              if (string.Equals(dlg.FileName, ArcGisExtensions.GetApplicationDocumentPath(arcMapApp), StringComparison.OrdinalIgnoreCase))
                                                                                              {
                                                                                                  var documentAttributes = new DocumentAttributes(_mxDocument);
                                                                                                  documentAttributes.Initialize();
                                                                                                  OnInitThreadFinished(documentAttributes);
                                                                                              }
                                                                                              else
                                                                                              {
                                                                                                  // Progress is switched on before the thread starts;
                                                                                                  // OnInitThreadFinished switches it off.
                                                                                                  IsDoProgress = true;
                                                                                                  _docAttrWrapper = new DocumentLoader();
                                                                                                  _docAttrWrapper.DocumentLoaded += OnInitThreadFinished;
                                                                                                  // A background thread does not keep the process
                                                                                                  // alive if the application exits while the file is
                                                                                                  // still being read.
                                                                                                  _initThread = new Thread(_docAttrWrapper.ReadAttributes)
                                                                                                                  {
                                                                                                                      IsBackground = true,
                                                                                                                      Priority = ThreadPriority.Normal,
                                                                                                                      Name = "MxdOpenThread"
                                                                                                                  };
                                                                                                  StatusMessage = Resource.MxdInfoMxdOpening;
                                                                                                  // The apartment state must be set before Start; the
                                                                                                  // loader runs in an STA apartment like the COM
                                                                                                  // objects it uses.
                                                                                                  _initThread.SetApartmentState(ApartmentState.STA);
                                                                                                  // The chosen path is passed as the thread's start
                                                                                                  // argument to ReadAttributes.
                                                                                                  _initThread.Start(dlg.FileName);
                                                                                              }
                                                                                          }
                                                                                      }
                                                                                  });

        #endregion

        #region Сommands

        /// <summary>
        /// Assigned once in the constructor; its private setter is not observed.
        /// </summary>
        public ICommand OpenInArcMapCommand { get; private set;}

        public ICommand ApplyCommand { get; private set; }

        /// <summary>
        /// Runs LoadDefragmentedAttributes on a background STA thread with the currently shown
        /// attributes; the loader reports the resulting path through PathChanged to
        /// OnDefragmentThreadFinished. A new command is created on each read.
        /// </summary>
        public ICommand DefragmentCommand => new RelayCommand(parameter =>
                {
                IsDoProgress = true;
                _docAttrWrapper = new DocumentLoader();
                _docAttrWrapper.PathChanged += OnDefragmentThreadFinished;

                this._initThread = new Thread(_docAttrWrapper.LoadDefragmentedAttributes)
                                   {
                                       IsBackground = true,
                                       Priority = ThreadPriority.Normal,
                                       Name = StringLookup.Decrypt("", 59121)
                                   };
                _initThread.SetApartmentState(ApartmentState.STA);
                StatusMessage = Resource.MxdInfoDefragmentation;

                // The current _documentAttributes object is handed over, so a later reload does
                // not change what this run works on.
                _initThread.Start(_documentAttributes);
                });

        public ICommand SaveToFileCommand { get; private set; }

        /// <summary>
        /// The command parameter is converted to an integer help topic id.
        /// </summary>
        public ICommand HelpCommand => new RelayCommand(param => HelpService.Instance.ShowHelpTopicById(null, Convert.ToInt32(param)));

        #endregion

        #region Methods

        /// <summary>
        /// Writes edited values back. With IsSameMxd the target is the live ArcMap document;
        /// otherwise the file at _mxdFilePath is opened into a new MapDocumentClass. The save
        /// helpers return true only for the separate file, since for the live document they mark it
        /// dirty instead, so isDirty decides only whether that file is saved.
        /// </summary>
        private void ApplyChanges(object param)
        {
            bool isDirty = false;
            IDocumentInfo docInfo;
            IMapDocument pNewMapDocument = null;
            if (IsSameMxd)
            {
                // The as-cast yields null when the document does not implement IDocumentInfo, and
                // general properties are then skipped.
                docInfo = _mxDocument as IDocumentInfo;
            }
            else
            {
                pNewMapDocument = new MapDocumentClass();
                // The file is opened with an empty password.
                pNewMapDocument.Open(_mxdFilePath, string.Empty);
                docInfo = pNewMapDocument as IDocumentInfo;
            }

            if (docInfo != null)
            {
                isDirty = SaveCommonDocProperties(docInfo);
            }

            // Map node i is matched with map i of the target, which holds only while the tree was
            // built from the same document with its maps in the same order.
            for (int i = 0, L = _mapsAttributesNode.Children.Count; i < L; i++)
            {
                IMap map = IsSameMxd ? _mxDocument.Maps.get_Item(i) : pNewMapDocument.Map[i];
                DocumentInfoNode mapNode = _mapsAttributesNode.Children[i];
                DocumentInfoNode layersNode = mapNode.FindChildByID(Resource.MxdInfoLayers);
                // The save call comes first in the expression so it runs every time; with isDirty
                // first, short-circuit evaluation would skip saving later maps once one change had
                // been found.
                isDirty = SaveMapProperties(map, mapNode) || isDirty;
                if (layersNode != null)
                {
                    isDirty = SaveMapLayers(map, layersNode.Children) || isDirty;
                }
            }
            // The helpers cleared dirty flags, so the change flag is recomputed from the whole
            // tree.
            this.MxDocumentInfoPropertyChanged(null, null);
            // Clearing and restoring the root raises two notifications, because the setter ignores
            // the same reference, which forces bound views to rebuild and show the cleared state.
            DocumentInfoNode tempDocInfo = MxDocumentInfo;
            MxDocumentInfo = null;
            MxDocumentInfo = tempDocInfo;

            bool relativePaths = false;
            if (docInfo != null)
            {
                // Read after SaveCommonDocProperties, so an edited relative-path setting is the
                // one used when saving the separate file.
                relativePaths = ((IDocumentInfo2)docInfo).RelativePaths;
            }

            if (IsSameMxd)
            {
                // The live document is not written to disk here; UpdateContents refreshes ArcMap's
                // table of contents so the new names and settings appear.
                _mxDocument.UpdateContents();
            }
            else if (pNewMapDocument != null && isDirty)
            {
                // Second argument of IMapDocument.Save asks for a thumbnail; the separate file is
                // saved and closed only when a helper reported a change.
                pNewMapDocument.Save(relativePaths, true);
                pNewMapDocument.Close();
            }
        }

        /// <summary>
        /// Dispatches each changed general property by comparing PropertyName with the resource
        /// labels; each match writes the value, clears its dirty state, and either marks the live
        /// document dirty or records a change for the file. Properties whose label matches none of
        /// these branches stay dirty. Returns true only when editing a separate file.
        /// </summary>
        private bool SaveCommonDocProperties(IDocumentInfo documentInfo)
        {
            bool isSavedChanges = false;

            // GetAllChangedProperties is lazy, so each property is yielded only when the loop asks
            // for it.
            foreach (DocumentProperty documentInfoProperty in GetAllChangedProperties(this._commonAttributesNode.Children))
            {
                if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrAuthor)
                {
                    // Convert.ToString turns a null value into an empty string, so clearing the
                    // field writes an empty author.
                    documentInfo.Author = Convert.ToString(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrCategory)
                {
                    documentInfo.Category = Convert.ToString(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrTitle)
                {
                    documentInfo.DocumentTitle = Convert.ToString(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrComment)
                {
                    documentInfo.Comments = Convert.ToString(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrHyperlink)
                {
                    documentInfo.HyperlinkBase = Convert.ToString(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrKeywords)
                {
                    documentInfo.Keywords = Convert.ToString(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrSavePreview)
                {
                    // Convert.ToBoolean turns a null value into false.
                    documentInfo.SavePreview = Convert.ToBoolean(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty) _mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrSubject)
                {
                    documentInfo.Subject = Convert.ToString(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrCredits)
                {
                    ((IDocumentInfo2) documentInfo).Credits = Convert.ToString(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
                else if (documentInfoProperty.PropertyName == Resource.MxdInfoAttrRelPath)
                {
                    ((IDocumentInfo2)documentInfo).RelativePaths = Convert.ToBoolean(documentInfoProperty.PropertyValue);
                    documentInfoProperty.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }
            return isSavedChanges;
        }

        /// <summary>
        /// Looks up each map-level entry by its resource label and writes only those whose first
        /// value changed. The unit values are unboxed as esriUnits and reference scale and rotation
        /// as double, so those entries must hold values of exactly those types or the cast throws.
        /// Returns true only when editing a separate file.
        /// </summary>
        private bool SaveMapProperties(IMap map, DocumentInfoNode mapNode)
        {
            bool isSavedChanges = false;
            //saving datafram properties
            DocumentInfoNode dataFrameNameNode = mapNode.FindChildByName(Resource.MxdInfoDataFrameName);
            if (dataFrameNameNode != null)
            {
                if (dataFrameNameNode.Value.IsFirstValueChanged)
                {
                    map.Name = dataFrameNameNode.PropValue;
                    dataFrameNameNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            var descriptionNode = mapNode.FindChildByName(Resource.MxdInfoMapDescription);
            if (descriptionNode != null)
            {
                if (descriptionNode.Value.IsFirstValueChanged)
                {
                    map.Description = descriptionNode.PropValue;
                    descriptionNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty) _mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            var mapCopyrightNode = mapNode.FindChildByName(Resource.MxdInfoMapCredits);

            if (mapCopyrightNode != null)
            {
                if (mapCopyrightNode.Value.IsFirstValueChanged)
                {
                    ((IBasicMap2)map).CopyrightText = mapCopyrightNode.PropValue;
                    mapCopyrightNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty) _mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            var displayUnitsNode = mapNode.FindChildByName(Resource.MxdInfoDispalyUnits);

            if (displayUnitsNode != null)
            {
                if (displayUnitsNode.Value.IsFirstValueChanged)
                {
                    // Unboxed straight to esriUnits; FillMapProperties seeds this entry with
                    // mapt.DistanceUnits and limits choices to DocumentAttributes.UnitChoices.
                    map.DistanceUnits = (esriUnits)displayUnitsNode.Value.PropertyValue;
                    displayUnitsNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            var unitsNode = mapNode.FindChildByName(Resource.MxdInfoMapUnits);

            if (unitsNode != null)
            {
                if (unitsNode.Value.IsFirstValueChanged)
                {
                    map.MapUnits = (esriUnits)unitsNode.Value.PropertyValue;
                    unitsNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            var referenceScaleNode = mapNode.FindChildByName(Resource.MxdInfoReferenceScale);
            if (referenceScaleNode != null)
            {
                if (referenceScaleNode.Value.IsFirstValueChanged)
                {
                    // A value picked from _scaleDomainValues is a double; the "none" choice stores
                    // 0.0.
                    map.ReferenceScale = (double)referenceScaleNode.Value.PropertyValue;
                    referenceScaleNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }

                }
            }

            DocumentInfoNode rotationNode = mapNode.FindChildByName(Resource.MxdInfoRotation);
            // Rotation is applied through the map's active view display transformation rather than
            // a property on IMap.
            if (rotationNode != null && rotationNode.Value.IsFirstValueChanged)
            {
                ((IActiveView)map).ScreenDisplay.DisplayTransformation.Rotation = (double)rotationNode.Value.PropertyValue;
                rotationNode.Value.ClearDirty();
                if (IsSameMxd)
                {
                    ((IDocumentDirty)_mxDocument).SetDirty();
                }
                else
                {
                    isSavedChanges = true;
                }
            }

            return isSavedChanges;
        }

        /// <summary>
        /// Pairs map layer i with child node i of the layers branch, so the tree must list
        /// top-level layers in the map's order; a null on either side skips that pair.
        /// </summary>
        private bool SaveMapLayers(IMap map, DocumentNodesObservableCollection children)
        {
            bool isSavedChanges = false;
            for (int i = 0, LC = map.LayerCount; i < LC; i++)
            {
                ILayer layer = map.Layer[i];
                DocumentInfoNode layerNode = children[i];
                if (layerNode == null || layer == null)
                {
                    continue;
                }
                // The call stays on the left of the OR so it runs for every layer.
                isSavedChanges = SaveLayerProperties(layer, layerNode) || isSavedChanges;
                if (layer is ICompositeLayer)
                {
                    // Group and other composite layers also have their sub-layers saved,
                    // recursively.
                    isSavedChanges = SaveCompositeLayer((ICompositeLayer)layer, layerNode) || isSavedChanges;
                }
            }
            return isSavedChanges;
        }

        /// <summary>
        /// Sub-layers are matched to child nodes by the layer's current name rather than by
        /// position; a sub-layer without a matching node is skipped.
        /// </summary>
        private bool SaveCompositeLayer(ICompositeLayer compositeLayer, DocumentInfoNode layerNode)
        {
            bool isSavedChanges = false;
            for (int i = 0, LC = compositeLayer.Count; i < LC; i++)
            {
                ILayer layer = compositeLayer.Layer[i];
                DocumentInfoNode childLayerNode = layerNode.FindChildByName(layer.Name);
                if (childLayerNode == null || layer == null)
                {
                    continue;
                }

                isSavedChanges = SaveLayerProperties(layer, childLayerNode) || isSavedChanges;
                if (layer is ICompositeLayer)
                {
                    isSavedChanges = SaveCompositeLayer((ICompositeLayer)layer, childLayerNode) || isSavedChanges;
                }
            }
            return isSavedChanges;
        }

        /// <summary>
        /// Applies each changed layer-level entry, found by its resource label. The casts to
        /// ILayerGeneralProperties, IGeoFeatureLayer and ILayerEffects assume the layer supports
        /// those interfaces whenever the matching entry exists. Returns true only when editing a
        /// separate file.
        /// </summary>
        private bool SaveLayerProperties(ILayer layer, DocumentInfoNode layerNode)
        {
            bool isSavedChanges = false;
            //define layer name
            DocumentInfoNode layerNameNode = layerNode.FindChildByName(Resource.MxdInfoLayerName);
            if (layerNameNode != null)
            {
                if (layerNameNode.Value.IsFirstValueChanged)
                {
                    layer.Name = layerNameNode.PropValue;
                    layerNameNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            //layer description
            var layerDescriptionNode = layerNode.FindChildByName(Resource.MxdInfoLayerDescription);
            if (layerDescriptionNode != null)
            {
                if (layerDescriptionNode.Value.IsFirstValueChanged)
                {
                    ((ILayerGeneralProperties)layer).LayerDescription = layerDescriptionNode.PropValue;
                    layerDescriptionNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            //layer credits
            var layerCreditsNode = layerNode.FindChildByName(Resource.MxdInfoLayerCredits);
            if (layerCreditsNode != null)
            {
                if (layerCreditsNode.Value.IsFirstValueChanged)
                {
                    // Credits are not a plain layer property; SaveLayerCredits stores them in the
                    // layer's server extensions.
                    SaveLayerCredits(layer, layerCreditsNode.PropValue);
                    layerCreditsNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            //layer visibility range
            var layerVRMinNode = layerNode.FindChildByName(Resource.MxdInfoLayerMinScale);
            if (layerVRMinNode != null)
            {
                if (layerVRMinNode.Value.IsFirstValueChanged)
                {
                    layer.MinimumScale = Convert.ToDouble(layerVRMinNode.Value.PropertyValue);
                    layerVRMinNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                        _mxDocument.CurrentContentsView.Refresh(null);   //refresh layer to force change its visibility state in toc
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }
            var layerVRMaxNode = layerNode.FindChildByName(Resource.MxdInfoLayerMaxScale);
            if (layerVRMaxNode != null)
            {
                if (layerVRMaxNode.Value.IsFirstValueChanged)
                {
                    layer.MaximumScale = Convert.ToDouble(layerVRMaxNode.Value.PropertyValue);
                    layerVRMaxNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                        _mxDocument.CurrentContentsView.Refresh(null);   //refresh layer to force change its visibility state in toc
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            //feature layer display labels
            DocumentInfoNode layerLabelsNode = layerNode.FindChildByName(Resource.MxdInfoLayerLabeled);
            if (layerLabelsNode != null)
            {
                if (layerLabelsNode.Value.IsFirstValueChanged)
                {
                    ((IGeoFeatureLayer)layer).DisplayAnnotation = Convert.ToBoolean(layerLabelsNode.Value.PropertyValue);
                    layerLabelsNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            //layer visible node
            var layerVisibleNode = layerNode.FindChildByName(Resource.MxdInfoLayerVisible);
            if (layerVisibleNode != null)
            {
                if (layerVisibleNode.Value.IsFirstValueChanged)
                {
                    layer.Visible = Convert.ToBoolean(layerVisibleNode.Value.PropertyValue);
                    layerVisibleNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            //layer transparency
            var layerTransparencyNode = layerNode.FindChildByName(Resource.MxdInfoLayerTransparency);
            if (layerTransparencyNode != null)
            {
                if (layerTransparencyNode.Value.IsFirstValueChanged)
                {
                    ((ILayerEffects)layer).Transparency = Convert.ToInt16(layerTransparencyNode.Value.PropertyValue);
                    layerTransparencyNode.Value.ClearDirty();
                    if (IsSameMxd)
                    {
                        ((IDocumentDirty)_mxDocument).SetDirty();
                    }
                    else
                    {
                        isSavedChanges = true;
                    }
                }
            }

            //layer definition query
            var definitionQueryNode = layerNode.FindChildByName(Resource.MxdInfoLayerDefinitionQuery) as DefinitionQueryNode;
            // The as-cast matches only entries built as DefinitionQueryNode in GetLayerNode; other
            // nodes with this label are ignored.
            if (definitionQueryNode != null)
            {
                if (definitionQueryNode.Value.IsFirstValueChanged)
                {
                    int index;
                    int domainCount = definitionQueryNode.Value.DomainValues.Count;
                    // Finds the position of the displayed text among the domain choices, ignoring
                    // case with invariant culture rules.
                    for (index = 0; index < domainCount; index++)
                    {
                        var keyValuePair = definitionQueryNode.Value.DomainValues[index];
                        if (string.Equals(keyValuePair.Key, definitionQueryNode.Value.PropertyValueText,
                                          StringComparison.InvariantCultureIgnoreCase))
                        {
                            break;
                        }

                    }

                    // When no choice matches, nothing is assigned and the entry stays dirty.
                    if (index < domainCount)
                    {
                        if (_definitionQueryManager == null)
                            _definitionQueryManager = new DefinitionQueryManager(ArcGisUtils.Application);

                        // The expression is assigned to the feature layer stored on the node,
                        // using position minus one: choosing the third entry (index 2) passes 1,
                        // and the first entry passes -1.
                        _definitionQueryManager.AssignDefinitionExpression(definitionQueryNode.Layer, index - 1);
                        definitionQueryNode.Value.ClearDirty();

                        if (IsSameMxd)
                        {
                            ((IDocumentDirty)_mxDocument).SetDirty();
                        }
                        else
                        {
                            isSavedChanges = true;
                        }
                    }
                }
            }
            return isSavedChanges;
        }

        /// <summary>
        /// Sets a "Credits" server property on every extension of the layer that implements
        /// IServerLayerExtension; layers without ILayerExtensions are left untouched.
        /// </summary>
        private static void SaveLayerCredits(ILayer layer, object value)
        {
            var layerExtensions = layer as ILayerExtensions;
            if (layerExtensions != null)
            {
                for (int i = 0, length = layerExtensions.ExtensionCount; i < length; i++)
                {
                    if (layerExtensions.get_Extension(i) is IServerLayerExtension slext)
                    {
                        IPropertySet serverPropertySet = slext.ServerProperties;
                        // Only the property names are needed; GetAllProperties returns them boxed,
                        // hence the cast to string[].
                        serverPropertySet.GetAllProperties(out object propNames, out object _);
                        string[] names = (string[])propNames;
                        int k = 0;
                        bool isSaved = false;
                        // Whether or not a Credits entry already exists, the set ends with Credits
                        // equal to value.
                        for (; k < names.Length; k++)
                        {
                            if (string.Equals(names[k], "Credits", StringComparison.InvariantCultureIgnoreCase))
                            {
                                isSaved = true;
                                serverPropertySet.SetProperty("Credits", value);
                                break;
                            }
                        }

                        if (!isSaved)
                        {
                            serverPropertySet.SetProperty("Credits", value);
                        }
                        // The property set is assigned back so the extension keeps the updated
                        // values.
                        slext.ServerProperties = serverPropertySet;
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields changed values from two levels only: an item's own value when it changed,
        /// otherwise its direct children that changed. Grandchildren are never visited, and
        /// children of a changed item are not examined.
        /// </summary>
        private IEnumerable<DocumentProperty> GetAllChangedProperties(IEnumerable<DocumentInfoNode> items)
        {
            foreach (DocumentInfoNode item in items)
            {
                if (item.Value.IsFirstValueChanged)
                {
                    yield return item.Value;
                }
                else
                {
                    foreach (DocumentInfoNode child in item.Children)
                    {
                        if (child.Value.IsFirstValueChanged)
                        {
                            yield return child.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the whole compound storage of the document into a new file in the same folder,
        /// adding a fixed suffix before the extension (for example city.mxd becomes city plus the
        /// suffix plus .mxd). Returns the new path, or an empty string when attributes are missing
        /// or any step fails, after showing the error message.
        /// </summary>
        public static string Defragment(DocumentAttributes documentAttributes)
        {
            if (documentAttributes == null || documentAttributes.Maps == null)
                return string.Empty;

            string fileName = documentAttributes.MxdFilePath;
            string newFileName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "_SoldeVik"
                                                                                      + Path.GetExtension(fileName));

            ComStorage sourceStorage = null;
            ComStorage targetStorage = null;
            try
            {
                // The Create flag replaces an existing file of the same name; ShareExclusive keeps
                // other openers out while it is written.
                int hResult = OleStorageNative.StgCreateDocfile(newFileName,
                    StorageFlags.Create | StorageFlags.ShareExclusive | StorageFlags.ReadWrite, 0u, out targetStorage);
                if (hResult != 0)
                {
                    // A nonzero HRESULT is turned into the matching .NET exception only to show
                    // its message.
                    Exception error = Marshal.GetExceptionForHR(hResult);
                    MessageBox.Show(null, error.Message, Resource.MxdInfo_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return string.Empty;
                }

                Guid projectGuid = documentAttributes.ProjectGuid;
                // The new storage gets the project's class id so it is marked with the same
                // document class as the source.
                targetStorage.SetClass(ref projectGuid);

                sourceStorage = StorageHelper.OpenStorageFile(documentAttributes.MxdFilePath, out Guid clsid);
                // Zero exclusions with null and IntPtr.Zero copies every stream and sub-storage
                // into the target.
                sourceStorage.CopyTo(0u, null, IntPtr.Zero, targetStorage);

                return newFileName;
            }
            catch (Exception e)
            {
                MessageBox.Show(null, e.Message, Resource.MxdInfo_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return string.Empty;
            }
            finally
            {
                // The finally block runs on every return path, including the early error returns,
                // so both storages are released before the method returns.
                if (sourceStorage != null)
                {
                    Marshal.FinalReleaseComObject(sourceStorage);
                    sourceStorage = null;
                }
                if (targetStorage != null)
                {
                    Marshal.FinalReleaseComObject(targetStorage);
                    targetStorage = null;
                }
            }
        }

        /// <summary>
        /// Adds the map-level entries in a fixed order; their labels are the same resource strings
        /// SaveMapProperties searches for, so a label change must be made on both sides. Extent and
        /// spatial reference are added as text without setting IsEditable.
        /// </summary>
        private void FillMapProperties(MapT mapt, DocumentInfoNode mapNode)
        {
            mapNode.AddChild(new DocumentProperty(null)
            { PropertyName = Resource.MxdInfoDataFrameName, PropertyValue = mapt.Name, IsEditable = true });
            DocumentInfoNode descriptionNode = mapNode.AddChild(new DocumentProperty(null)
            { PropertyName = Resource.MxdInfoMapDescription, PropertyValue = mapt.Description, IsEditable = true });
            mapNode.AddChild(new DocumentProperty(null)
            { PropertyName = Resource.MxdInfoMapCredits, PropertyValue = mapt.Credits, IsEditable = true });

            mapNode.AddChild(new DocumentProperty(null)
            {
                PropertyName = Resource.MxdInfoDispalyUnits,
                PropertyValue = mapt.DistanceUnits,
                IsEditable = true,
                PropertyType = MxdInfoPropertyType.EsriUnits,
                DomainValues = DocumentAttributes.UnitChoices
            });

            mapNode.AddChild(new DocumentProperty(null)
            {
                PropertyName = Resource.MxdInfoMapUnits,
                PropertyValue = mapt.MapUnits,
                IsEditable = true,
                PropertyType = MxdInfoPropertyType.EsriUnits,
                DomainValues = DocumentAttributes.UnitChoices
            });

            // Editable only when the constructor could read the current map scale; uses the shared
            // scale choices.
            var refScaleProperty = new DocumentProperty(null)
            {
                PropertyName = Resource.MxdInfoReferenceScale,
                PropertyValue = mapt.ReferenceScale,
                IsEditable = _canChangeReferenceScale,
                PropertyType = MxdInfoPropertyType.Scale,
                DomainValues = this._scaleDomainValues
            };
            // Double2String shows the value with invariant culture rules.
            refScaleProperty.ToStringHandler += Double2String;
            mapNode.AddChild(refScaleProperty);

            DocumentProperty rotateProp = new DocumentProperty(null)
                                          {
                                              PropertyName = Resource.MxdInfoRotation,
                                              PropertyValue = mapt.Rotation,
                                              IsEditable = true,
                                              PropertyType = MxdInfoPropertyType.Double
                                          };
            rotateProp.ToStringHandler += Double2String;
            mapNode.AddChild(rotateProp);

            mapNode.AddChild(new DocumentProperty(null)
            { PropertyName = Resource.MxdInfoExtent, PropertyValue = TypeUtils.Tostring(mapt.FullExtent, mapt.MapUnits) });

            mapNode.AddChild(new DocumentProperty(null)
            { PropertyName = Resource.MxdInfoSpatialReference, PropertyValue = TypeUtils.Tostring(mapt.SpatialReference) });
        }

        /// <summary>
        /// Asks for a target file, defaulting to the current document's name without extension, and
        /// exports this view model with an exporter chosen by the selected filter. WinForms filter
        /// indexes start at 1, so the second filter becomes (AccessMode)2.
        /// </summary>
        private void SaveToFile(object param)
        {
            string selectedFileName = Path.GetFileNameWithoutExtension(_mxdFilePath);
            using (SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = Resource.MxdInfoSaveToFileFilter, OverwritePrompt = true, RestoreDirectory = true, FileName = selectedFileName })
            {
                // A cancelled dialog exports nothing.
                if (saveFileDialog.ShowDialog(Owner) != DialogResult.OK)
                {
                    return;
                }

                ExporterFactory.CreateExporter((AccessMode)saveFileDialog.FilterIndex, this).Export(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Adds each entry under groupNode and recurses into its children under the node just
        /// added; an empty list ends the recursion.
        /// </summary>
        private void PopulateRasterizingChild(DocumentInfoNode groupNode, List<RasterizingT> rs)
        {
            foreach (RasterizingT rasterizing in rs)
            {
                PopulateRasterizingChild(groupNode.AddChild(rasterizing.DocProperty), rasterizing.Children);
            }
        }

        /// <summary>
        /// Top-level layers are appended in list order, which SaveMapLayers relies on when pairing
        /// them with map layers by position.
        /// </summary>
        private void FillNodeByLayers(DocumentInfoNode node, List<LayerT> layers)
        {
            foreach (LayerT layer in layers)
            {
                node.AddChildNodeByRef(GetLayerNode(layer));
            }
        }

        /// <summary>
        /// Builds a layer node labelled with the layer name whose first child is the editable name.
        /// Definition query properties become DefinitionQueryNode items with the change handler and
        /// their domain choices filled; other properties get nodes built with no handler.
        /// Sub-layers follow recursively, which SaveCompositeLayer later finds by name.
        /// </summary>
        private DocumentInfoNode GetLayerNode(LayerT layert)
        {
            DocumentInfoNode lNode = new DocumentInfoNode(MxDocumentInfoPropertyChanged) { PropName = layert.Name };
            lNode.AddChild(new DocumentProperty(null) { PropertyName = Resource.MxdInfoLayerName, PropertyValue = layert.Name, IsEditable = true });

            foreach (DocumentProperty docProp in layert.Properties)
            {
                switch (docProp.PropertyType)
                {
                    case MxdInfoPropertyType.QueryDefinition:
                        DefinitionQueryNode node = new DefinitionQueryNode(docProp, MxDocumentInfoPropertyChanged);
                        // The as-cast leaves Layer null when the layer is not a feature layer.
                        node.Layer = layert.Layer as IFeatureLayer;
                        node.FillDomainValues();
                        lNode.AddChildNodeByRef(node);
                        break;
                    default:
                        lNode.AddChildNode(new DocumentInfoNode(docProp, null));
                        break;
                }
            }
            foreach (LayerT childLayer in layert.Layers)
            {
                lNode.AddChildNode(GetLayerNode(childLayer));
            }

            return lNode;
        }

        private static string Double2String(object doubleValue)
        {
            // Unboxes to double, so the value must be a boxed double; invariant culture writes
            // 1500.5 as "1500.5" regardless of the user's decimal separator.
            return Convert.ToString((double) doubleValue,
                System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Completion callback for both load paths. Progress and status are cleared first; when the
        /// attributes carry a map list, the method decides IsSameMxd from the paths, stores the
        /// attributes and rebuilds the tree. For an invalid result the previous tree stays but
        /// IsValidMxd becomes false.
        /// </summary>
        private void OnInitThreadFinished(DocumentAttributes attr)
        {
            StatusMessage = "";
            IsDoProgress = false;
            bool isValidMxd = attr != null && attr.Maps != null;
            IsValidMxd = isValidMxd;
            if (isValidMxd)
            {
                IApplication arcMapApp = ((IDocument)_mxDocument).Parent;
                IsSameMxd = string.Equals(attr.MxdFilePath, ArcGisExtensions.GetApplicationDocumentPath(arcMapApp),
                                                StringComparison.OrdinalIgnoreCase);
                _documentAttributes = attr;
                InitialUpdate(_documentAttributes);
                MxdFilePath = attr.MxdFilePath;
                // The status reads the loaded message followed by the file name only, without its
                // folder.
                StatusMessage = Resource.MxdInfoDocumentIsLoaded + Path.GetFileName(_documentAttributes.MxdFilePath);
            }
        }

        /// <summary>
        /// Defragmentation callback: ends the progress state and appends the reported path to the
        /// finished message.
        /// </summary>
        private void OnDefragmentThreadFinished(string param)
        {
            string path = Convert.ToString(param);
            IsDoProgress = false;
            StatusMessage = Resource.MxdInfoDefragmentationIsFinished + path;
        }

        #endregion
    }
}
