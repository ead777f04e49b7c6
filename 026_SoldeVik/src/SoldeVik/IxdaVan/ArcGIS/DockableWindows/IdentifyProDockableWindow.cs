/*
 * Hosts the IdentifyPro WPF view inside an ArcMap dockable window and connects it to the running
 * ArcMap document. COM registration adds the class to ArcMap's dockable window category. OnCreate
 * builds an ElementHost, a view model wrapping the document, and the view, then subscribes to
 * document events and to one event manager per map. The view model raises requests such as
 * confirmations, highlighting, property sheets, attribute tables and spatial reference picks; this
 * class answers them with WinForms message boxes and ArcObjects dialogs. Document and map events
 * are passed on to the view model so it refreshes, and OnDestroy removes the subscriptions and
 * frees the GDI bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Tools.Utils;
using SoldeVik.IxdaVan.Tools;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using ESRI.ArcGIS.ArcMapUI;
using System.Drawing;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.EventManagers;
using SoldeVik.AttributeInfo.UI;
using SoldeVik.Common.UI;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.ArcGIS.DockableWindows
{
    /// <summary>
    /// ArcMap creates this class through COM by its GUID and ProgId; OnCreate receives the
    /// application hook, and OnDestroy undoes what OnCreate and the later event handlers set up.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3B853AEE-48A1-4EFE-A121-35C23C323DDE")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.DockableWindows.IdentifyPro")]
    [ComVisible(true)]
    public sealed class IdentifyProDockableWindow : IDockableWindowDef,
        IDockableWindowImageDef,
        IDockableWindowInitialPlacement,
        IDockableWindowHelpNotify
    {
        #region Component Category Registrar generated code
        #region COM Registration Function(s)

        /// <summary>
        /// Runs when the assembly is registered for COM and adds this class's CLSID key to ArcMap's
        /// dockable window category, so ArcMap can list the window.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        private static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        private static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        private const string CATID_FeatureLayerPropertyPages = "{1476C782-6F57-11D2-A2C6-080009B6F22B}";
        /// <summary>
        /// Category IDs given to the property sheet in ShowProperties, so it loads the pages that
        /// suit a standalone table or a raster dataset.
        /// </summary>
        private const string CATID_StandaloneTablePropertyPages = "{DA7C157D-E58B-11D3-ADEA-00C04FA33A15}";
        private const string CATID_RasterDatasetPropertyPages = "{74F98CC2-E2E7-11D2-9F51-00C04F8ED21A}";

        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces in the format string produce literal braces, so the key has the
            // form HKEY_CLASSES_ROOT\CLSID\{guid} built from this type's GUID.
            MxDockableWindows.Register(string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID));
        }

        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            MxDockableWindows.Unregister(string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID));
        }

        #endregion
        #endregion

        /// <summary>
        /// Set from the OnCreate hook; if the hook is not an IApplication it stays null, and
        /// Document then returns null.
        /// </summary>
        private IApplication _application;
        /// <summary>
        /// Created in WireDocumentEvents and set back to null in UnwireDocumentEvents.
        /// </summary>
        private global::IxdaVan.DocumentEventBridge _documentEvents;
        /// <summary>
        /// Built lazily by ApplicationWnd and used as the owner of every message box and form that
        /// this class shows.
        /// </summary>
        private IWin32Window _appWin32Window;
        /// <summary>
        /// GDI handle made lazily by Bitmap; this class owns it and deletes it in OnDestroy.
        /// </summary>
        private IntPtr _hBitmap = IntPtr.Zero;
        private IdentifyProViewModel _viewModel;
        private IdentifyProView _view;
        private ElementHost _elementHost;
        /// <summary>
        /// Holds one manager for each map in the document. ReleaseMapEvents empties it, and the
        /// wiring loops fill it again, so it only holds managers for the current set of maps.
        /// </summary>
        IList<SoldeVik.Common.EventManagers.ActiveViewEventManager> _mapEventManagers =
            new List<SoldeVik.Common.EventManagers.ActiveViewEventManager>();

        public IdentifyProDockableWindow()
        {
        }

        private IDocument Document
        {
            get { return _application == null ? null : _application.Document; }
        }

        /// <summary>
        /// Throws instead of returning null, so the document and map wiring fails at once when the
        /// application or document is missing or of the wrong kind.
        /// </summary>
        private IMxDocument MxDocument
        {
            get
            {
                var doc = Document as IMxDocument;
                if (doc == null)
                {
                    throw new InvalidOperationException("Document not IMxDocument");
                }

                return doc;
            }
        }

        #region IDockableWindowDef Members

        public string Caption
        {
            get { return IdentifyProResources.IdentifyPro_Caption; }
        }

        public int ChildHWND
        {
            // Returns 0 until CreateViewControl has made the host; reading Handle creates the
            // host's window handle if it does not exist yet.
            get { return _elementHost == null ? 0 : _elementHost.Handle.ToInt32(); }
        }

        public string Name
        {
            get { return "SoldeVik.IxdaVan.ArcGIS.DockableWindows.IdentifyPro"; }
        }

        public object UserData
        {
            // Exposes the WPF view, so code that gets this window through ArcMap can reach the
            // view.
            get { return _view; }
        }

        public IWin32Window ApplicationWnd
        {
            // Cached after the first non-null lookup; a null result is looked up again on the next
            // call because ?? assigns again.
            get { return _appWin32Window ?? (_appWin32Window = Win32Window.From(_application)); }
        }

        public void OnCreate(object hook)
        {
            // An as-cast, so a hook of another type leaves _application null rather than throwing.
            _application = hook as IApplication;

            // The view model must exist before WireDocumentEvents runs, because that method
            // returns without subscribing any events when _viewModel is null.
            CreateViewControl();
            WireDocumentEvents();
        }

        public void OnDestroy()
        {
            // Removes the view model handlers first, so the view model no longer calls back into
            // this window while the rest is torn down.
            UnwireViewModelEvents();

            // GetHbitmap makes a GDI object that the caller must delete; the handle is reset so
            // that a later read of Bitmap would make a new one.
            if (_hBitmap != IntPtr.Zero)
            {
                NativeMethods.DeleteObject(_hBitmap);
                _hBitmap = IntPtr.Zero;
            }

            if (_elementHost != null)
            {
                // Detaches OnClose so that hiding or disposing the host after destroy does not
                // start the close cleanup.
                _elementHost.VisibleChanged -= OnClose;
            }

            // Document events are removed first and the per-map managers after; the per-map
            // managers are not cleared by UnwireDocumentEvents.
            UnwireDocumentEvents();
            ReleaseMapEvents();
        }

        #endregion

        /// <summary>
        /// Each of the host, view model and view is created only if missing, so a repeat call
        /// reuses them and only attaches the view to the host again. Any exception is logged and
        /// swallowed, which can leave the view model or view null.
        /// </summary>
        private void CreateViewControl()
        {
            IXtDocument doc = null;
            try
            {
                if (_elementHost == null)
                {
                    Logger.Info("IdentifyProDockableWindow - creating viewer host...");
                    _elementHost = new ElementHost();
                    _elementHost.Location = new System.Drawing.Point(0, 0);

                    // VisibleChanged fires both when the window is shown and when it is hidden;
                    // OnClose sorts out the two cases.
                    _elementHost.VisibleChanged += OnClose;
                }

                if (_viewModel == null)
                {
                    Logger.Info("IdentifyProDockableWindow - creating view model...");
                    // Wraps the current ArcMap document; the view model is given this wrapper
                    // together with a null second argument.
                    doc = XtAoFactory.Instance.ConstructXtDocument(Document);
                    _viewModel = new IdentifyProViewModel(doc, null);

                    WireViewModelEvents();
                }

                if (_view == null)
                {
                    Logger.Info("IdentifyProDockableWindow - creating view...");
                    // The host is given to the view as its Win32 parent, so windows the view opens
                    // belong to the docked host.
                    IWin32Window win32Parent = _elementHost;
                    _view = new IdentifyProView(win32Parent) {DataContext = _viewModel };
                }

                _elementHost.Child = _view;
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns early while the dockable window found by that resource label is still visible.
        /// Otherwise it asks the view model to leave its context with false as the second argument,
        /// where BeforeCloseDocument passes true.
        /// </summary>
        private void OnClose(object sender, EventArgs e)
        {
            IDockableWindow window = ArcGisUtils.FindDockableWindow(_application, global::IxdaVan.ComIdentifiers.ResourceLabels.TertiaryLabel);
            if (window != null && window.IsVisible())
            {
                return;
            }

            Logger.Info("IdentifyProDockableWindow - performing final cleanup on close...");
            _viewModel.CanChangeContext(null, false);
        }

        #region wire viewmodel events

        /// <summary>
        /// Every subscription here has a matching removal in UnwireViewModelEvents; a new event
        /// must be added to both lists, or the view model keeps calling this window after destroy.
        /// </summary>
        private void WireViewModelEvents()
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.LocationVM.RequestSpatialReference += OnRequestSpatialReference;
            _viewModel.HighlightingRequested += OnHighlightingRequested;
            _viewModel.ContextChangingRequested += OnContextChangingRequested;
            _viewModel.DeletingRequested += OnDeleting;
            _viewModel.AttributePreviewRequested += OnAttributePreviewRequested;
            _viewModel.AttributePropertiesRequested += OnAttributePropertiesRequested;
            _viewModel.ErrorOccured += OnError;
            _viewModel.AttributeTableRequested += OnAttributeTableRequested;
            _viewModel.TocItemPropertiesRequested += OnTocItemPropertiesRequested;
        }

        private void UnwireViewModelEvents()
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.LocationVM.RequestSpatialReference -= OnRequestSpatialReference;
            _viewModel.HighlightingRequested -= OnHighlightingRequested;
            _viewModel.ContextChangingRequested -= OnContextChangingRequested;
            _viewModel.DeletingRequested -= OnDeleting;
            _viewModel.AttributePreviewRequested -= OnAttributePreviewRequested;
            _viewModel.AttributePropertiesRequested -= OnAttributePropertiesRequested;
            _viewModel.ErrorOccured -= OnError;
            _viewModel.AttributeTableRequested -= OnAttributeTableRequested;
            _viewModel.TocItemPropertiesRequested -= OnTocItemPropertiesRequested;
        }

        /// <summary>
        /// Shows Cancel only when a cancel action is supplied. For example, with cancelAction null
        /// the box is Yes/No, so the Cancel branch cannot run. The chosen action gets the caller's
        /// parameter, and actions left null are skipped.
        /// </summary>
        private void OnContextChangingRequested(
            string message,
            string caption,
            Action<object> yesAction,
            Action<object> noAction,
            Action<object> cancelAction,
            object parameter)
        {
            var buttons = cancelAction == null ? MessageBoxButtons.YesNo : MessageBoxButtons.YesNoCancel;
            // Yes is the default button, so pressing Enter confirms the context change.
            DialogResult result = System.Windows.Forms.MessageBox.Show(
                    ApplicationWnd,
                    message,
                    caption,
                    buttons,
                    System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);

            switch (result)
            {
                case System.Windows.Forms.DialogResult.Yes:
                    if (yesAction != null)
                    {
                        yesAction(parameter);
                    }
                    break;
                case System.Windows.Forms.DialogResult.No:
                    if (noAction != null)
                    {
                        noAction(parameter);
                    }
                    break;
                case System.Windows.Forms.DialogResult.Cancel:
                    if (cancelAction != null)
                    {
                        cancelAction(parameter);
                    }
                    break;
            }
        }

        private void OnAttributePreviewRequested(object sender, AttributeEventArgs e)
        {
            // The form is shown modeless and owned by ArcMap, and is given the row and attribute
            // index of the attribute to preview.
            PreviewRasterDatasetForm form = new PreviewRasterDatasetForm() { Application = _application };
            form.SetCurrentRow(e.Attribute.Row as IRow, e.Attribute.Index);
            form.Show(ApplicationWnd);
        }

        /// <summary>
        /// Adapts the view model's error event to the message-and-exception overload below.
        /// </summary>
        void OnError(object sender, SoldeVik.IxdaVan.UI.ViewModel.ErrorEventArgs e)
        {
            OnError(e.Message, e.Exception);
        }

        /// <summary>
        /// Shows the error to the user first and then logs it, with the exception when there is one
        /// and otherwise the message alone.
        /// </summary>
        void OnError(string msg, Exception ex)
        {
            DialogResult dr = System.Windows.Forms.MessageBox.Show(
                ApplicationWnd,
                msg,
                IdentifyProResources.IdentifyPro_Caption,
                MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Error);

            if (ex != null)
            {
                Logger.Error(ex, msg);
                return;
            }

            Logger.Error(msg);
        }

        /// <summary>
        /// Returns the spatial reference the user confirmed, or null when the dialog is cancelled
        /// or an error occurs; errors are reported through OnError and not rethrown.
        /// </summary>
        private IXtSpatialReference OnRequestSpatialReference(SpatialReferenceEventArgs e)
        {
            IXtSpatialReference result = null;
            try
            {
                // A fresh document wrapper is built so the dialog works with the current focus
                // map, not a cached one.
                var focusMapDoc = XtAoFactory.Instance.ConstructXtDocument(Document);
                XtSpatialReferenceDialogProvider dialogProvider = new XtSpatialReferenceDialogProvider(
                    focusMapDoc.FocusMap) {
                    HasXY = true, 
                    HasM = true, 
                    HasZ = true };

                if (dialogProvider.ShowEditDialog(
                    ApplicationWnd.Handle,
                    e.SpatialReference ?? focusMapDoc.FocusMap.SpatialReference,
                    false,
                    false,
                    false,
                    false))
                {
                    result = dialogProvider.ResultSpatialReference;
                }
            }
            catch (Exception ex)
            {
                OnError(IdentifyProResources.IdentifyPro_Error_FailedToSelectSR, ex);
            }

            return result;
        }

        #endregion

        #region extensibility members

        /// <summary>
        /// Loads the icon once and turns it into a GDI handle for ArcMap; the handle stays valid
        /// until OnDestroy deletes it.
        /// </summary>
        public int Bitmap
        {
            get
            {
                if (_hBitmap == IntPtr.Zero)
                {
                    _hBitmap = ImageManager.GetBitmap("docWin_16.png").GetHbitmap();
                }

                return _hBitmap.ToInt32();
            }
        }

        public esriDockFlags DockPosition
        {
            // The window first opens floating, 550 wide and 500 high, with no neighbour window to
            // dock against.
            get { return esriDockFlags.esriDockFloat; }
        }

        public int Height
        {
            get { return 500; }
        }

        public UID Neighbor
        {
            get { return null; }
        }

        public int Width
        {
            get { return 550; }
        }

        public void OnHelpClick(int x, int y)
        {
            // Opens the help topic with this id through the shared help service.
            global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, 14400);
        }

        /// <summary>
        /// An async void event handler, so the view model does not wait for the highlighting.
        /// Geometries are collected before the delay, so later changes to the event's object list
        /// do not affect what gets highlighted.
        /// </summary>
        private async void OnHighlightingRequested(object sender, SoldeVik.IxdaVan.UI.ViewModel.HighlightEventArgs e)
        {
            var geometries = e.Objects.Select(x => x.Geometry).ToArray();
            // give selected item time to refresh, if it came from the ToC,
            // before getting it ready for highlighting
            if (sender == _view.DataContext)
            {
                // Layout is forced only when the request comes from this window's own view model,
                // so the selected item in the view is refreshed before the delay.
                _view.UpdateLayout();
            }
            await Task.Delay(200);
            // After the 200 ms pause, the collected geometries are passed to the hook actions for
            // the application.
            global::IxdaVan.ViewHelpers.RunHookActions(_application, geometries);
        }

        #endregion

        #region extensibility support

        /// <summary>
        /// Unlike OnContextChangingRequested, there is no Cancel button and No is the default, so
        /// pressing Enter declines the delete.
        /// </summary>
        private void OnDeleting(
            string message,
            string caption,
            Action<object> yesAction,
            Action<object> noAction,
            object parameter)
        {
            DialogResult result = System.Windows.Forms.MessageBox.Show(
                ApplicationWnd,
                message,
                caption,
                MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button2);

            switch (result)
            {
                case System.Windows.Forms.DialogResult.Yes:
                    if (yesAction != null)
                    {
                        yesAction(parameter);
                    }
                    break;
                case System.Windows.Forms.DialogResult.No:
                    if (noAction != null)
                    {
                        noAction(parameter);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only layers and standalone tables are unwrapped to their ArcObjects table. Any other
        /// item, or one whose original object is not an IAttributeTable, does nothing.
        /// </summary>
        private void OnAttributeTableRequested(
            object sender,
            TocItemEventArgs e)
        {
            IXtTocItem item = e.TocItem;

            IAttributeTable table = null;

            if (item is IXtLayer)
            {
                table = ((IXtLayer)item).OriginalObject as IAttributeTable;
            }

            if (item is IXtStandaloneTable)
            {
                table = ((IXtStandaloneTable)item).OriginalObject as IAttributeTable;
            }

            if (table == null)
            {
                return;
            }

            TableUtils.ShowTableWindow(_application, table);
        }

        private void OnTocItemPropertiesRequested(
            object sender,
            TocItemEventArgs e)
        {
            ShowProperties(e.TocItem);
        }

        private void OnAttributePropertiesRequested(
            object sender,
            AttributeValueEventArgs e)
        {
            ShowProperties(e.Value);
        }

        /// <summary>
        /// Checks layer, standalone table and raster value in that order, and a later match
        /// overwrites the values from an earlier one. If nothing matches, internalObj stays null
        /// and no sheet is shown.
        /// </summary>
        private void ShowProperties(
            object obj)
        {
            string id = null;
            object internalObj = null;
            string title = IdentifyProResources.IdentifyPro_ContextMenu_Properties_Caption;

            IXtLayer layer;
            if ((layer = obj as IXtLayer) != null)
            {
                // Layers use the category constant from the ArcGIS library, not one of the
                // constants declared in this class.
                id = ComponentCategories.CATID_LAYERPROPERTYPAGES;
                internalObj = layer.OriginalObject;
                title = IdentifyProResources.IdentifyPro_Properties_Layer;
            }

            IXtStandaloneTable table;
            if ((table = obj as IXtStandaloneTable) != null)
            {
                id = CATID_StandaloneTablePropertyPages;
                internalObj = table.OriginalObject;
                title = IdentifyProResources.IdentifyPro_Properties_Table;
            }

            XtRasterValue val;
            if ((val = obj as XtRasterValue) != null)
            {
                id = CATID_RasterDatasetPropertyPages;
                internalObj = val.Dataset;
                title = IdentifyProResources.IdentifyPro_Properties_RasterDataset;
            }

            if (internalObj == null)
            {
                return;
            }

            // The sheet loads the pages registered under the chosen category and edits a set that
            // holds just the one unwrapped object, owned by the ArcMap main window.
            ComPropertySheet sheet = new ComPropertySheetClass();

            sheet.Title = title;
            UIDClass uid = new UIDClass();
            uid.Value = id;
            sheet.AddCategoryID(uid);
            SetClass set = new SetClass();
            set.Add(internalObj);

            sheet.EditProperties(set, _application.hWnd);
        }
        #endregion

        #region document events
        /// <summary>
        /// Maps bridge events to handlers: SelectionChanged and ViewReplaced rebuild the map
        /// subscriptions and reload the view model, NewDocument clears it and reloads the map,
        /// ActiveViewChanged rebuilds the map subscriptions only, and BeforeCloseDocument asks the
        /// view model. Then one event manager is wired for each map.
        /// </summary>
        private void WireDocumentEvents()
        {
            IMxDocument mxDoc = MxDocument;

            _documentEvents = new global::IxdaVan.DocumentEventBridge(mxDoc);

            if (_documentEvents == null || _viewModel == null)
            {
                return;
            }

            _documentEvents.SelectionChanged += NewOrOpenDocument;
            _documentEvents.ViewReplaced += NewOrOpenDocument;
            _documentEvents.NewDocument += ActiveViewChanged;
            _documentEvents.ActiveViewChanged += MapsChanged;
            _documentEvents.BeforeCloseDocument += BeforeCloseDocument;

            for (int i = 0, len = mxDoc.Maps.Count; i < len; i++)
            {
                ActiveViewEventManager eventManager = new ActiveViewEventManager(mxDoc.Maps[i]);

                WireActiveViewEvents(eventManager);

                _mapEventManagers.Add(eventManager);
            }
        }

        /// <summary>
        /// Safe to call twice, since the bridge is nulled after the first call; the per-map
        /// managers must be released separately through ReleaseMapEvents.
        /// </summary>
        private void UnwireDocumentEvents()
        {
            if (_documentEvents == null)
            {
                return;
            }

            _documentEvents.SelectionChanged -= NewOrOpenDocument;
            _documentEvents.ViewReplaced -= NewOrOpenDocument;
            _documentEvents.NewDocument -= ActiveViewChanged;
            _documentEvents.ActiveViewChanged -= MapsChanged;
            _documentEvents.BeforeCloseDocument -= BeforeCloseDocument;

            _documentEvents = null;
        }

        /// <summary>
        /// Old managers are released before new ones are made; otherwise maps that are still
        /// present would get a second set of handlers and fire each update twice.
        /// </summary>
        public void NewOrOpenDocument(object sender)
        {
            ReleaseMapEvents();

            IMxDocument mxDoc = MxDocument;

            for (int i = 0, len = mxDoc.Maps.Count; i < len; i++)
            {
                ActiveViewEventManager eventManager = new ActiveViewEventManager(mxDoc.Maps[i]);

                WireActiveViewEvents(eventManager);

                _mapEventManagers.Add(eventManager);
            }

            // The view model is given a new wrapper for the document now current, not the one made
            // in CreateViewControl.
            var focusMapDoc = XtAoFactory.Instance.ConstructXtDocument(Document);
            _viewModel.Update(focusMapDoc);
        }

        /// <summary>
        /// Same rebuild of per-map subscriptions as NewOrOpenDocument, but without updating the
        /// view model.
        /// </summary>
        private void MapsChanged(object sender)
        {
            ReleaseMapEvents();

            IMxDocument mxDoc = MxDocument;

            for (int i = 0, len = mxDoc.Maps.Count; i < len; i++)
            {
                ActiveViewEventManager eventManager = new ActiveViewEventManager(mxDoc.Maps[i]);

                WireActiveViewEvents(eventManager);

                _mapEventManagers.Add(eventManager);
            }
        }

        /// <summary>
        /// Clears the view model before it reloads map content; this handler does not check whether
        /// the view model is null.
        /// </summary>
        private void ActiveViewChanged(object sender)
        {
            _viewModel.Clear();
            _viewModel.UpdateMap();
        }

        /// <summary>
        /// Returns true only when a view model exists and CanChangeContext(null, true) reports
        /// false; with no view model it returns false.
        /// </summary>
        private bool BeforeCloseDocument(object sender)
        {
            return _viewModel != null && !_viewModel.CanChangeContext(null, true);
        }

        /// <summary>
        /// Unwires every manager in the list and then empties it, so an empty list simply does
        /// nothing.
        /// </summary>
        private void ReleaseMapEvents()
        {
            for (int i = 0; i < _mapEventManagers.Count; i++)
            {
                UnwireActiveViewEvents(_mapEventManagers[i]);

                _mapEventManagers[i] = null;
            }

            _mapEventManagers.Clear();
        }

        #endregion

        #region map events

        /// <summary>
        /// With no view model this subscribes nothing, although the callers still add the manager
        /// to the list.
        /// </summary>
        private void WireActiveViewEvents(SoldeVik.Common.EventManagers.ActiveViewEventManager mapEventManager)
        {
            if (_viewModel == null)
            {
                return;
            }

            mapEventManager.FocusMapChanged += FocusMapChanged;
            mapEventManager.ContentsChanged += ContentsChanged;
            mapEventManager.SpatialReferenceChanged += SpatialReferenceChanged;
            mapEventManager.ItemAdded += ItemAdded;
            mapEventManager.ItemDeleted += ItemDeleted;
            mapEventManager.ItemReordered += ItemReordered;
            mapEventManager.SelectionChanged += MapSelectionChanged;
        }

        /// <summary>
        /// Throws on null; ReleaseMapEvents only passes managers taken from the list, which the
        /// wiring loops fill with new instances.
        /// </summary>
        private void UnwireActiveViewEvents(SoldeVik.Common.EventManagers.ActiveViewEventManager mapEventManager)
        {
            if (mapEventManager == null)
            {
                throw new ArgumentNullException("mapEventManager");
            }

            mapEventManager.FocusMapChanged -= FocusMapChanged;
            mapEventManager.ContentsChanged -= ContentsChanged;
            mapEventManager.SpatialReferenceChanged -= SpatialReferenceChanged;
            mapEventManager.ItemAdded -= ItemAdded;
            mapEventManager.ItemDeleted -= ItemDeleted;
            mapEventManager.ItemReordered -= ItemReordered;
            mapEventManager.SelectionChanged -= MapSelectionChanged;
        }

        /// <summary>
        /// Focus map changes, content changes and item add, delete and reorder events all reload
        /// the map content through UpdateMap.
        /// </summary>
        private void FocusMapChanged(object sender)
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.UpdateMap();
        }

        private void ContentsChanged(object sender)
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.UpdateMap();
        }

        /// <summary>
        /// A spatial reference change only refreshes the location part of the view model, not the
        /// whole map.
        /// </summary>
        private void SpatialReferenceChanged(object sender)
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.LocationVM.Refresh();
        }

        public void ItemAdded(object sender, object item)
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.UpdateMap();
        }

        public void ItemDeleted(object sender, object item)
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.UpdateMap();
        }

        public void ItemReordered(object sender, object item, int toIndex)
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.UpdateMap();
        }

        /// <summary>
        /// A map selection change only refreshes the view model's table of contents.
        /// </summary>
        private void MapSelectionChanged(object sender)
        {
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.RefreshToc();
        }

        #endregion
    }
}
