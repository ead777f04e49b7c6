/*
 * Shows the attribute tables of an ArcMap document as tabs, spread over a list of dockable windows
 * and any number of standalone tabbed forms. A table that already has a tab gets that tab brought
 * to the front instead of a second one. The one instance listens to document events: opening a
 * document reopens the tables recorded in the TableState, closing saves the layout and takes every
 * window down, and view changes re-subscribe to map deletions so removed layers close their tabs.
 * Sort criteria are kept per table label, mirrored into a LayerPersistExtension on layers, and
 * recorded when a tab closes. A two-second timer empties dockable windows that have been hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Persistence;
using SoldeVik.AttributeInfo.UI;
using SoldeVik.AttributeInfo.UI.DockableWindow;
using SoldeVik.Common.UI;
using Resources = SoldeVik.AttributeInfo.Properties.Resources;
using SoldeVik.Utils.AL;

namespace AttributeTable
{
    internal partial class AttributeTableManager
    {
        /// <summary>
        /// Created on the first GetInstance call and returned by every later call.
        /// </summary>
        private static AttributeTableManager _instance;

        /// <summary>
        /// Maps whose ItemDeleted event is hooked to RemoveTable, kept so OnStateRestored can
        /// unhook them before hooking the current maps again.
        /// </summary>
        private readonly List<IActiveViewEvents_Event> _activeViewEventCookies;
        /// <summary>
        /// Workspaces already hooked for OnDeleteDataset; HashSet.Add returns false for an entry
        /// already present, which prevents a second subscription.
        /// </summary>
        private readonly HashSet<IWorkspaceEvents_Event> _workspaceEventCookies;
        /// <summary>
        /// Sort specs per table label, the same string used as the tab key; OnSortingOptionsChanged
        /// writes under the presenter's HeaderSuffix and RestoreOpenTables under each spec's Alias.
        /// </summary>
        private readonly Dictionary<string, IList<SortSpec>> _layerPersistedCriteria;
        /// <summary>
        /// Opened tables that support layer extensions, keyed by label, so that sort changes can be
        /// written into their LayerPersistExtension.
        /// </summary>
        private readonly Dictionary<string, ILayerExtensions> _organizedLayerCriteria;
        
        /// <summary>
        /// Standalone tabbed forms; a form's position here is the Order saved for its tabs, with
        /// IsEnabled false.
        /// </summary>
        private readonly List<TabbedForm> _forms;
        /// <summary>
        /// Index into _forms of the form last shown or activated, or -1 when there is none.
        /// </summary>
        private int _lastUsedFormsIndex;

        /// <summary>
        /// Dockable tabbed windows; a window's position is the Order saved for its tabs, with
        /// IsEnabled true.
        /// </summary>
        private readonly DockableWindowList _dockableWindows;
        /// <summary>
        /// Index of the dockable window last shown or activated, or -1 before any.
        /// </summary>
        private int _lastUsedWindowIndex;
        private readonly TableState _persistenceData;
        private readonly IApplication _application;
        private readonly IEditor _editor;
        /// <summary>
        /// While true, SaveState returns at once. It is set after a save that found nothing
        /// changed, after closing and on a new document, and cleared when tables are opened or
        /// restored.
        /// </summary>
        private bool _saveConfigData;
        /// <summary>
        /// Set by any sort change. It makes SaveState skip the comparison with persisted data and
        /// rewrite the columns.
        /// </summary>
        private bool _sortCriteriaChanged;
        private readonly RefreshTimer _refreshTimer;

        /// <summary>
        /// The arguments are checked and used only on the first call; later calls ignore them and
        /// return the existing instance.
        /// </summary>
        internal static AttributeTableManager GetInstance(IApplication application, TableState persistenceData)
        {
            if (_instance == null)
            {
                if (application == null) throw new ArgumentNullException(ResourceLoader.LookupString(10998));
                if (persistenceData == null) throw new ArgumentNullException(ResourceLoader.LookupString(11002));
                    
                _instance = new AttributeTableManager(application, persistenceData);
            }

            return _instance;
        }

        /// <summary>
        /// Order matters here: the editor and window list are created before any handler that uses
        /// them is hooked.
        /// </summary>
        private AttributeTableManager(IApplication application, TableState persistenceData)
        {
            _application = application;
            _persistenceData = persistenceData;
            _activeViewEventCookies = new List<IActiveViewEvents_Event>();
            _workspaceEventCookies = new HashSet<IWorkspaceEvents_Event>();
            _layerPersistedCriteria = new Dictionary<string, IList<SortSpec>>();
            _organizedLayerCriteria = new Dictionary<string, ILayerExtensions>();
            _forms = new List<TabbedForm>();
            _lastUsedFormsIndex = -1;
            _lastUsedWindowIndex = -1;
            _editor = ArcGisUtils.FindEditorExtension(application);
            _dockableWindows = new DockableWindowList(application);
            // When TableState raises Changed, the current layout is saved through SaveState.
            _persistenceData.Changed += OnSaveRequested;
            _refreshTimer = new RefreshTimer(this);

            // NewDocument resets the save flags, OpenDocument reopens the saved tables,
            // BeforeCloseDocument saves, CloseDocument takes down all windows, and
            // ActiveViewChanged hooks the maps again.
            IDocumentEvents_Event documentEvents = application.Document as IDocumentEvents_Event;
            if (documentEvents != null)
            {
                documentEvents.NewDocument += ResetSavedState;
                documentEvents.OpenDocument += RestoreOpenTables;
                documentEvents.BeforeCloseDocument += SaveAndReset;
                documentEvents.CloseDocument += ReleaseResources;
                documentEvents.ActiveViewChanged += OnStateRestored;
            }

            // Hooks the maps already present so deletions are seen before any ActiveViewChanged
            // arrives.
            OnStateRestored();
        }

        /// <summary>
        /// A layer removed from any map of the document closes its table.
        /// </summary>
        private void OnStateRestored()
        {
            // Unhooking first means repeated calls never attach RemoveTable twice to the same map.
            foreach (IActiveViewEvents_Event viewEvents in _activeViewEventCookies)
                viewEvents.ItemDeleted -= RemoveTable;
            _activeViewEventCookies.Clear();

            IMaps maps = ((IMxDocument)_application.Document).Maps;
            // The null check on maps leaves the list empty when the document exposes no maps.
            for (int i = 0; maps != null && i < maps.Count; i++)
            {
                IActiveViewEvents_Event viewEvents = maps[i] as IActiveViewEvents_Event;
                if (viewEvents == null) continue;

                viewEvents.ItemDeleted += RemoveTable;
                _activeViewEventCookies.Add(viewEvents);
            }
        }

        /// <summary>
        /// A dataset deleted from a workspace of an open table closes its tables.
        /// </summary>
        private void InitializeWorkspaceEventListener(IWorkspace workspace)
        {
            IWorkspaceEvents_Event workspaceEvents = workspace as IWorkspaceEvents_Event;
            // Subscribes only when Add reports the workspace as new, so each workspace object is
            // hooked once.
            if (workspaceEvents != null && _workspaceEventCookies.Add(workspaceEvents))
                workspaceEvents.OnDeleteDataset += CloseTablesOfDataset;
        }

        /// <summary>
        /// A closing tab keeps its sort criteria for the next time its table opens.
        /// </summary>
        private void OnTabClosing(object sender, AttributeTableEventArgs e)
        {
            // Unhooks first, then calls the handler directly, so the closing tab's current sort
            // options are stored once more. e.Owner is passed as sender, so it must be an
            // AttributeGridPresenter or the handler throws.
            e.Owner.SortingOptionsChanged -= OnSortingOptionsChanged;
            OnSortingOptionsChanged(e.Owner, e);
        }

        /// <summary>
        /// Opens the table that GeoExtensions reports for the document, doing nothing when it
        /// returns null. Clearing _saveConfigData makes the next SaveState compare the layout
        /// again.
        /// </summary>
        internal void OpenActiveTable(OpenAttributeTableMode openMode)
        {
            if (_application == null) return;

            _saveConfigData = false;
            IAttributeTable table = GeoExtensions.GetAttributeTable((IMxDocument)_application.Document);
            
            if (table == null) return;

            OpenInTabWindow(table, openMode);
        }

        /// <summary>
        /// This is a lazy iterator, so the lookup and the exception run only when enumeration
        /// starts. The target table must already be open; its location picks the mode for the rest.
        /// Example: if it sits in a dockable window, the mode is LastUsedDockableWindow and every
        /// matching dataset opens in a dockable window. The given table itself yields its existing
        /// presenter.
        /// </summary>
        internal IEnumerable<AttributeGridPresenter> EnumerateViews(IObjectClass targetObject, IAttributeTable table)
        {
            AttributeGridPresenter currentView;
            OpenAttributeTableMode mode = LocateExistingTable(table, out currentView);
            if (mode == OpenAttributeTableMode.Unknown)
                throw new ApplicationException(ResourceLoader.LookupString(11008));

            IEnumDataset datasets = ((IDocumentDatasets)_application.Document).Datasets;
            datasets.Reset();

            IDataset dataset;
            while ((dataset = datasets.Next()) != null)
            {
                IAttributeTable item = dataset as IAttributeTable;

                // The cast to object makes this a reference comparison, so only datasets sharing
                // the very same underlying table object are yielded.
                if (item == null || (object)item.AttributeTable != targetObject)
                    continue;

                yield return OpenInTabWindow(item, mode);
            }
        }

        /// <summary>
        /// Builds the key that identifies a tab and its persisted state. It combines the workspace
        /// path, a map-and-layer position and the dataset name through a resource format. The
        /// position part is empty for a table that is not a layer, or for a layer found in no map.
        /// </summary>
        internal string BuildTableLabel(IAttributeTable table)
        {
            if (table == null)
                throw new ApplicationException(ResourceLoader.LookupString(10988));

            string layerIndex = string.Empty;
            ILayer layer = table as ILayer;
            
            if (layer != null)
            {
                IMaps maps = ((IMxDocument)_application.Document).Maps;
                // Stops at the first map where the layer is found, because the loop condition
                // checks that layerIndex is still empty.
                for(int i = 0, l = maps.Count; i < l && string.IsNullOrEmpty(layerIndex); i++)
                {
                    int j=0;
                    // GetLayers with recursive set to true also counts layers inside group layers.
                    // Example: a layer that is the third one enumerated in the second map gives i
                    // = 1 and j = 2.
                    foreach(ILayer l2 in maps[i].GetLayers(null, true, null))
                    {
                        if (layer == l2)
                        {
                            layerIndex = string.Format(ResourceLoader.LookupString(10791), i, j);
                            break;
                        }
                        j++;
                    }
                }
            }

            // The name comes from the underlying table's dataset. The workspace comes from the
            // table itself when it is a dataset, otherwise from its underlying table.
            string name = ((IDataset)table.AttributeTable).Name;
            IDataset dataset = table as IDataset ?? table.AttributeTable as IDataset;
            IWorkspace workspace = dataset.Workspace;
            // Uses the workspace PathName when it is set, otherwise a property read from the
            // connection properties.
            string catalogPath = !string.IsNullOrEmpty(workspace.PathName)
                                     ? workspace.PathName
                                    : workspace.ConnectionProperties.GetProperty(ResourceLoader.LookupString(10770)) as string;
            
            return string.Format(ResourceLoader.LookupString(10779), catalogPath, layerIndex, name);
        }

        /// <summary>
        /// When the table already has a tab, LocateExistingTable has already brought it forward and
        /// its presenter is returned. Otherwise the two dockable modes take the dockable path and
        /// every other mode takes the standalone path.
        /// </summary>
        private AttributeGridPresenter OpenInTabWindow(IAttributeTable table, OpenAttributeTableMode openMode)
        {
            AttributeGridPresenter presenter;
            OpenAttributeTableMode mode = LocateExistingTable(table, out presenter);

            if (mode != OpenAttributeTableMode.Unknown) return presenter;

            string tableKey = BuildTableLabel(table);
            // The window title is the table's own dataset name. The key is the full label, which
            // also holds the path and position.
            string windowTitle = ((IDataset)table).Name;

            if (openMode == OpenAttributeTableMode.LastUsedDockableWindow ||
                openMode == OpenAttributeTableMode.StandaloneDockableWindow)
                return OpenInDockableWindow(tableKey, windowTitle, table, -1, openMode);

            return OpenInStandaloneWindow(tableKey, windowTitle, table, -1, openMode);
        }

        /// <summary>
        /// Returns false only when an edit session is active on the same workspace as the dataset;
        /// the result is passed to AddTab.
        /// </summary>
        private bool IsNotInEditSate(IDataset dataset)
        {
            if (_editor.EditState != esriEditState.esriStateNotEditing && _editor.EditWorkspace != null)
                return _editor.EditWorkspace != dataset.Workspace;
            
            return true;
        }

        /// <summary>
        /// Returns the first document map whose recursive layer list contains this layer. It
        /// returns null for non-layer tables or layers in no map.
        /// </summary>
        private IMap GetTableMap(IAttributeTable table)
        {
            ILayer layer = table as ILayer;

            if (layer == null)
                return null;
            
            IMaps documentMaps = ((IMxDocument)_application.Document).Maps;
            for(int i = 0, l = documentMaps.Count; i < l; i++)
            {
                IMap map = documentMaps[i];
                if (map.GetLayers(null,true,null).Any(item=>item==layer))
                   return map;
            }

            return null;
        }

        /// <summary>
        /// A windowIndex of -1 means the open mode picks the window. A non-negative index, as given
        /// during restore, creates windows until that index exists.
        /// </summary>
        private AttributeGridPresenter OpenInDockableWindow(string tableKey, string windowTitle, IAttributeTable table, int windowIndex, OpenAttributeTableMode openMode)
        {
            AttributeGridPresenter presenter;
            if (LocateExistingTable(tableKey, out presenter))
                return presenter;

            // Clamps a requested index to 4. Example: a saved Order of 7 opens in window 4.
            if (windowIndex > 4)
                windowIndex = 4;

            if (windowIndex == -1)
            {
                // Because && binds tighter than ||, a new window is made for the standalone mode
                // while there is room, or for the last-used mode when no window exists yet.
                if (openMode == OpenAttributeTableMode.StandaloneDockableWindow && !_dockableWindows.IsFull ||
                    openMode == OpenAttributeTableMode.LastUsedDockableWindow && _dockableWindows.Count == 0)
                {
                    InitializeTabbedDockableWindow();
                    windowIndex = _dockableWindows.Count - 1;
                }
                else if (openMode == OpenAttributeTableMode.LastUsedDockableWindow || openMode == OpenAttributeTableMode.StandaloneDockableWindow &&
                    _dockableWindows.IsFull)
                {
                    windowIndex = _lastUsedWindowIndex;
                }
                else
                    throw new ApplicationException(ResourceLoader.LookupString(10766));
            }
            else
            {
                // Example: a restored Order of 2 with one window open creates windows 1 and 2
                // before the tab is added.
                while(windowIndex >= _dockableWindows.Count)
                    InitializeTabbedDockableWindow();
            }

            ShowTabbedDockableWindow(windowIndex);

            ToolContext tableViewDoc = new ToolContext(this, table, (IMxDocument)_application.Document, _editor, GetTableMap(table), _application);

            var extLayer = table as ILayerExtensions;

            // The layer is registered and its criteria loaded before AddTab, so the new tab
            // receives the persisted sort specs.
            if (extLayer != null)
            {
                if (!_organizedLayerCriteria.ContainsKey(tableKey))
                    _organizedLayerCriteria.Add(tableKey, extLayer);
                LoadLayerExtensionsCriteria(tableKey, extLayer);
            }

            // Dictionary keys are unique, so SingleOrDefault finds at most one entry. When none
            // matches, the default pair gives a null Value.
            _dockableWindows.TabbedControls[windowIndex].AddTab(tableViewDoc, tableKey, windowTitle,
                                                                IsNotInEditSate((IDataset)table),
                                                                _layerPersistedCriteria.SingleOrDefault(
                                                                    k => k.Key.Equals(tableKey)).Value);

            presenter = _dockableWindows.TabbedControls[windowIndex].GetPresenter(tableKey);
            // Hooks sort changes so they reach _layerPersistedCriteria and the layer extension.
            presenter.SortingOptionsChanged += OnSortingOptionsChanged;

            // Watches the underlying table's workspace, so deleting that dataset closes its tabs.
            InitializeWorkspaceEventListener(((IDataset) table.AttributeTable).Workspace);

            return presenter;
        }

        /// <summary>
        /// Follows the same steps as OpenInDockableWindow but for standalone forms, with no upper
        /// limit on the index.
        /// </summary>
        private AttributeGridPresenter OpenInStandaloneWindow(string tableKey, string windowTitle, IAttributeTable table, int windowIndex, OpenAttributeTableMode openMode)
        {
            AttributeGridPresenter presenter;
            if (LocateExistingTable(tableKey, out presenter))
                return presenter;

            if (windowIndex == -1)
            {
                // With this grouping, a new form is created for the standalone mode, for the
                // last-used mode with no forms, or whenever _lastUsedFormsIndex is -1 whatever the
                // mode.
                if (openMode == OpenAttributeTableMode.StandaloneWindow ||
                    (openMode == OpenAttributeTableMode.LastUsedWindow && _forms.Count == 0 || _lastUsedFormsIndex == -1))
                {
                    InitializeTabbedWindow();
                    windowIndex = _forms.Count - 1;
                }
                else if (openMode == OpenAttributeTableMode.LastUsedWindow)
                {
                    windowIndex = _lastUsedFormsIndex;
                }
                else
                    throw new ApplicationException(ResourceLoader.LookupString(10766));
            }
            else
            {
                while (windowIndex >= _forms.Count)
                    InitializeTabbedWindow();
            }

            ShowTabbedWindow(windowIndex);

            var extLayer = table as ILayerExtensions;

            if (extLayer != null)
            {
                if (!_organizedLayerCriteria.ContainsKey(tableKey))
                    _organizedLayerCriteria.Add(tableKey, extLayer);
                LoadLayerExtensionsCriteria(tableKey, extLayer);
            }

            ToolContext tableViewDoc = new ToolContext(this, table, (IMxDocument)_application.Document, _editor, GetTableMap(table), _application);
            _forms[windowIndex].attrTableControl.AddTab(tableViewDoc, tableKey, windowTitle,
                                                        IsNotInEditSate((IDataset)table),
                                                        _layerPersistedCriteria.SingleOrDefault(k => k.Key.Equals(tableKey)).Value);

            presenter = _forms[windowIndex].attrTableControl.GetPresenter(tableKey);
            presenter.SortingOptionsChanged += OnSortingOptionsChanged;

            InitializeWorkspaceEventListener(((IDataset)table.AttributeTable).Workspace);

            return presenter;
        }

        /// <summary>
        /// Throws when the dockable list is full. Otherwise it adds, shows and hooks a new window
        /// and starts the refresh timer.
        /// </summary>
        private TabbedAttrTableControl InitializeTabbedDockableWindow()
        {
            if (_dockableWindows.IsFull)
                throw new ApplicationException(ResourceLoader.LookupString(11186));

            int index = _dockableWindows.AddNewWindow();

            if (!_dockableWindows[index].IsVisible())
                _dockableWindows[index].Show(true);

            TabbedAttrTableControl tabCtrl = _dockableWindows.TabbedControls[index];
            tabCtrl.AllTabsClosed += OnDockableWindowClosed;
            tabCtrl.TabUndocking += OnTabUndocking;
            tabCtrl.TabClosing += OnTabClosing;
            tabCtrl.Activated += OnDockableWindowActivated;

            _refreshTimer.StartTimer();

            // Only the first dockable window triggers a refresh of the active view.
            if (index == 0)
                ((IMxDocument)_application.Document).ActiveView.Refresh();

            return tabCtrl;
        }

        private void OnDockableWindowActivated(object sender, EventArgs e)
        {
            // The sender's position in the tab-control list becomes the last-used index.
            _lastUsedWindowIndex = _dockableWindows.TabbedControls.IndexOf((TabbedAttrTableControl)sender);
        }

        /// <summary>
        /// Unhooks the window's tab-control events and releases its slot. When e.Flag is true, it
        /// also hides the window and removes it from the list. The timer stops once no window is
        /// left.
        /// </summary>
        private void OnDockableWindowClosed(object sender, FlagEventArgs e)
        {
            // The tab control's Parent is cast to DockableTabbedWindow, so any other parent throws
            // here.
            DockableTabbedWindow window = (DockableTabbedWindow)((TabbedAttrTableControl)sender).Parent;

            window.attrTableControl.Activated -= OnDockableWindowActivated;
            window.attrTableControl.AllTabsClosed -= OnDockableWindowClosed;
            window.attrTableControl.TabUndocking -= OnTabUndocking;
            window.attrTableControl.TabClosing -= OnTabClosing;

            int index = _dockableWindows.IndexOfTabbedWindow(window);
            if (_dockableWindows.Count > 0 && index >= 0)
            {
                DockableWindowSlots.ReleaseSlot(window);

                if (e.Flag)
                {
                    _dockableWindows[index].Show(false);
                    _dockableWindows.RemoveAt(index);
                }
            }

            if (_dockableWindows.Count == 0)
                _refreshTimer.StopTimer();
        }

        private void ShowTabbedDockableWindow(int windowIndex)
        {
            IDockableWindow window = _dockableWindows[windowIndex];

            IWindowPosition pos = (IWindowPosition)window;
            // A minimized window is restored to normal before being shown.
            if (pos.State == esriWindowState.esriWindowStateMinimized)
                pos.State = esriWindowState.esriWindowStateNormal;
            window.Show(true);

            _lastUsedWindowIndex = windowIndex;
        }

        /// <summary>
        /// Adds the form to _forms before hooking its events. It shows the form modeless, with the
        /// application's window handle as owner.
        /// </summary>
        private TabbedAttrTableControl InitializeTabbedWindow()
        {
            TabbedForm tabbedWindow = new TabbedForm();
            _forms.Add(tabbedWindow);

            tabbedWindow.FormClosed += TabbedFormOnFormClosed;
            tabbedWindow.Activated += TabbedFormOnActivated;
            tabbedWindow.attrTableControl.AllTabsClosed += Attrs_AllTabsClosed;
            tabbedWindow.attrTableControl.TabUndocking += OnTabUndocking;
            tabbedWindow.attrTableControl.TabClosing += OnTabClosing;
            tabbedWindow.Show(new ArcMapWindow(_application.hWnd));

            return tabbedWindow.attrTableControl;
        }

        /// <summary>
        /// Closing a form removes it and its tab control from _forms.
        /// </summary>
        private void TabbedFormOnFormClosed(object sender, FormClosedEventArgs formClosedEventArgs)
        {
            TabbedForm form = (TabbedForm) sender;

            if (form != null)
                RemoveAttrsWindow(form.attrTableControl);
        }

        private void TabbedFormOnActivated(object sender, EventArgs eventArgs)
        {
            _lastUsedFormsIndex = _forms.IndexOf((TabbedForm)sender);
        }

        /// <summary>
        /// When all its tabs close, the form leaves _forms; this handler does not close the form
        /// itself.
        /// </summary>
        private void Attrs_AllTabsClosed(object sender, FlagEventArgs e)
        {
            RemoveAttrsWindow((TabbedAttrTableControl)sender);
        }

        /// <summary>
        /// Moves an undocked tab page into a new container. When e.IsSelected is true, it goes to a
        /// new dockable window if there is room, otherwise to the last-used one. When false, it
        /// goes to a new standalone form.
        /// </summary>
        private void OnTabUndocking(object sender, TabSelectedEventArgs e)
        {
            TabbedAttrTableControl attrs;

            if (e.IsSelected)
            {
                int windowIndex;

                if (!_dockableWindows.IsFull)
                {
                    attrs = InitializeTabbedDockableWindow();
                    windowIndex = _dockableWindows.Count - 1;
                }
                else
                {
                    attrs = _dockableWindows.TabbedControls[_lastUsedWindowIndex];
                    windowIndex = _lastUsedWindowIndex;
                }

                ShowTabbedDockableWindow(windowIndex);
            }
            else
            {
                attrs = InitializeTabbedWindow();
                ShowTabbedWindow(_forms.Count - 1);
            }

            attrs.InsertTab(e.Page, e.Owner, e.AttributeTable, -1);
        }

        /// <summary>
        /// Cases: with no extension and no stored specs it returns. If the extension holds specs,
        /// clones of them replace the stored ones. In every other case
        /// overwriteLayerPersistenceExtension syncs the layer with the dictionary.
        /// </summary>
        private void LoadLayerExtensionsCriteria(string tableKey, ILayerExtensions layer)
        {
            if (!_organizedLayerCriteria.ContainsKey(tableKey))
                _organizedLayerCriteria.Add(tableKey, layer);

            var layerPersistExtension = RetrieveLayerPersistExtensionFrom(layer);
            bool noCriteria = !_layerPersistedCriteria.ContainsKey(tableKey) || _layerPersistedCriteria[tableKey].Count == 0;

            if (layerPersistExtension == null && noCriteria)
                return;

            if (layerPersistExtension != null && layerPersistExtension.Layers.Count > 0)
                _layerPersistedCriteria[tableKey] =
                    (IList<SortSpec>)GeoExtensions.CloneAll<SortSpec>(layerPersistExtension.Layers);

            overwriteLayerPersistenceExtension(tableKey);
        }

        /// <summary>
        /// With no stored specs for the key, it removes LayerPersistExtension entries from the
        /// layer. Otherwise it writes the stored specs into the extension, adding one if the layer
        /// has none.
        /// </summary>
        private void overwriteLayerPersistenceExtension(string key)
        {
            var layer = _organizedLayerCriteria[key];

            if (!_layerPersistedCriteria.ContainsKey(key))
            {
                // remove obsolete extension
                for (int i = 0; i < layer.ExtensionCount; i++)
                {
                    IPersist persist = (IPersist) layer.get_Extension(i);

                    Guid guid;
                    persist.GetClassID(out guid);

                    // Extensions are identified by comparing their COM class id with the GUID of
                    // LayerPersistExtension.
                    if (guid.Equals(typeof (LayerPersistExtension).GUID))
                        layer.RemoveExtension(i);
                }

                return;
            }

            var layerPersistExtension = RetrieveLayerPersistExtensionFrom(layer);

            // start providing new extension with latest data
            if (layerPersistExtension == null)
            {
                layerPersistExtension = new LayerPersistExtension();
                layer.AddExtension(layerPersistExtension);
            }

            // Clearing before AddRange makes the extension hold exactly the stored list, with no
            // entries left over from before.
            layerPersistExtension.Layers.Clear();
            layerPersistExtension.Layers.AddRange(_layerPersistedCriteria[key]);
        }

        /// <summary>
        /// Scans every extension by class id and returns the last match found, or null when none
        /// matches.
        /// </summary>
        private LayerPersistExtension RetrieveLayerPersistExtensionFrom(ILayerExtensions layer)
        {
            LayerPersistExtension found = null;
            int foundIndex = -1;

            for (int i = 0; i < layer.ExtensionCount; i++)
            {
                IPersist persist = (IPersist) layer.get_Extension(i);

                Guid guid;
                persist.GetClassID(out guid);

                if (!guid.Equals(typeof (LayerPersistExtension).GUID))
                    continue;

                found = layer.get_Extension(i) as LayerPersistExtension;

                // When a match was already seen, the earlier extension is removed, leaving the
                // later one as the result.
                if (foundIndex != -1)
                    layer.RemoveExtension(foundIndex);

                foundIndex = i;
            }

            return found;
        }

        /// <summary>
        /// Unhooks the tab control and removes its form from _forms. If that form was the last
        /// used, the index becomes -1 when it was the only form, otherwise 0.
        /// </summary>
        private void RemoveAttrsWindow(TabbedAttrTableControl attrs)
        {
            attrs.AllTabsClosed -= Attrs_AllTabsClosed;
            attrs.TabUndocking -= OnTabUndocking;
            attrs.TabClosing -= OnTabClosing;

            for (var i = 0; i < _forms.Count; i++)
            {
                var attr = _forms[i].attrTableControl;

                if (attr == attrs)
                {
                    if (i == _lastUsedFormsIndex)
                        _lastUsedFormsIndex = _forms.Count == 1 ? -1 : 0;

                    _forms[i].Activated -= TabbedFormOnActivated;
                    _forms[i].FormClosed -= TabbedFormOnFormClosed;
                    _forms.RemoveAt(i);
                    break;
                }
            }
        }

        private void ShowTabbedWindow(int windowIndex)
        {
            TabbedForm form = _forms[windowIndex];
            
            // A minimized form is restored before it takes focus.
            if (form.WindowState == FormWindowState.Minimized)
                form.WindowState = FormWindowState.Normal;
            form.Focus();

            _lastUsedFormsIndex = windowIndex;
        }

        /// <summary>
        /// Searches dockable windows before forms for a tab with this key. When found, it shows
        /// that window, selects the tab and returns its presenter.
        /// </summary>
        private bool LocateExistingTable(string tableKey, out AttributeGridPresenter presenter)
        {
            for (int i = 0; i < _dockableWindows.Count; i++)
            {
                if (_dockableWindows.TabbedControls[i].ContainsTab(tableKey))
                {
                    ShowTabbedDockableWindow(i);
                    _dockableWindows.TabbedControls[i].SelectTab(tableKey);
                    presenter = _dockableWindows.TabbedControls[i].GetPresenter(tableKey);
                    return true;
                }
            }

            for (int i = 0; i < _forms.Count; i++)
            {
                if (_forms[i].attrTableControl.ContainsTab(tableKey))
                {
                    ShowTabbedWindow(i);
                    _forms[i].attrTableControl.SelectTab(tableKey);
                    presenter = _forms[i].attrTableControl.GetPresenter(tableKey);
                    return true;
                }
            }

            presenter = null;

            return false;
        }

        /// <summary>
        /// Like the key-based lookup, but asks each tab control for the key of this table object.
        /// The returned mode tells where the tab was found, or Unknown when the table is not open.
        /// </summary>
        private OpenAttributeTableMode LocateExistingTable(IAttributeTable table,
                                                           out AttributeGridPresenter presenter)
        {
            string tableKey;
            for (int i = 0; i < _dockableWindows.Count; i++)
            {
                tableKey = _dockableWindows.TabbedControls[i].GetTabName(table);
                if (!string.IsNullOrEmpty(tableKey))
                {
                    ShowTabbedDockableWindow(i);
                    _dockableWindows.TabbedControls[i].SelectTab(tableKey);
                    presenter = _dockableWindows.TabbedControls[i].GetPresenter(tableKey);
                    return OpenAttributeTableMode.LastUsedDockableWindow;
                }
            }

            for (int i = 0; i < _forms.Count; i++)
            {
                tableKey = _forms[i].attrTableControl.GetTabName(table);
                if (!string.IsNullOrEmpty(tableKey))
                {
                    ShowTabbedWindow(i);
                    _forms[i].attrTableControl.SelectTab(tableKey);
                    presenter = _forms[i].attrTableControl.GetPresenter(tableKey);
                    return OpenAttributeTableMode.LastUsedWindow;
                }
            }

            presenter = null;
            return OpenAttributeTableMode.Unknown;
        }

        /// <summary>
        /// A new document has nothing to save. The flags are set so SaveState returns early, and
        /// the new maps are hooked.
        /// </summary>
        private void ResetSavedState()
        {
            _saveConfigData = true;
            _sortCriteriaChanged = false;
            OnStateRestored();
        }

        /// <summary>
        /// Reopens the tables saved in TableState. Example: columns A (Order 0, enabled), B (Order
        /// 1, enabled) and C (Order 0, disabled) put A in dockable window 0, B in dockable window 1
        /// and C in form 0.
        /// </summary>
        private void RestoreOpenTables()
        {
            List<string> tableKeys = _persistenceData.Columns.ConvertAll(c => c.Label);

            if (tableKeys.Count == 0 && _persistenceData.SortSpecs.Count == 0)
                return;

            // Clearing both flags makes the first SaveState after the restore compare the reopened
            // tabs with the saved columns.
            _saveConfigData = false;
            _sortCriteriaChanged = false;

            // Groups the saved sort specs by Alias, so each table label gets its list before its
            // tab opens.
            foreach (SortSpec spec in _persistenceData.SortSpecs)
            {
                IList<SortSpec> list;
                if (!_layerPersistedCriteria.TryGetValue(spec.Alias, out list))
                {
                    list = new List<SortSpec>();
                    _layerPersistedCriteria.Add(spec.Alias, list);
                }

                list.Add(spec);
            }

            IEnumDataset ienum = ((IDocumentDatasets)_application.Document).Datasets;
            ienum.Reset();
            
            IDataset dataset;

            while((dataset=ienum.Next())!=null)
            {
                IAttributeTable item = dataset as IAttributeTable;

                if (item == null || item.AttributeTable == null)
                    continue;

                // The label is rebuilt from the current document, so a table matches only when its
                // path, position and name give the same string.
                string key = BuildTableLabel(item);

                // IndexOf takes the first column with this label.
                var ind = tableKeys.IndexOf(key);

                if (ind < 0)
                    continue;

                // A column's IsEnabled chooses a dockable window when true and a form when false.
                // Its Order is the window index.
                if (_persistenceData.Columns[ind].IsEnabled)
                    OpenInDockableWindow(key, dataset.Name, item, _persistenceData.Columns[ind].Order,
                                         OpenAttributeTableMode.Unknown);
                else
                    OpenInStandaloneWindow(key, dataset.Name, item, _persistenceData.Columns[ind].Order,
                                         OpenAttributeTableMode.Unknown);
            }

            OnStateRestored();
        }

        /// <summary>
        /// Saves, then marks the state as saved, so nothing else is written while the document
        /// closes.
        /// </summary>
        private bool SaveAndReset()
        {
            SaveState();
            _saveConfigData = true;
            _sortCriteriaChanged = false;
            return false;
        }

        private void ReleaseResources()
        {
            // Copies the list first, because each Close raises FormClosed, and RemoveAttrsWindow
            // then removes that form from _forms.
            TabbedForm[] formsBuffer = _forms.ToArray();

            foreach (TabbedForm form in formsBuffer)
                form.Close();

            for (int i = 0; i < _dockableWindows.Count; i++)
                _dockableWindows.TabbedControls[i].CloseAllTabs(false, false);

            // The count is captured before the loop because RemoveAt shrinks the list, so index 0
            // is always the next window.
            int numOfWindows = _dockableWindows.Count;
            for (int j = 0; j < numOfWindows; j++)
            {
                _dockableWindows[0].Show(false);
                _dockableWindows.RemoveAt(0);
            }

            _layerPersistedCriteria.Clear();
            _organizedLayerCriteria.Clear();
        }

        private void OnSaveRequested(object sender, EventArgs eventArgs)
        {
            SaveState();
        }

        /// <summary>
        /// Rewrites the saved columns only when the live tabs differ from them, or when sort
        /// criteria changed. It first compares tab counts with column counts and window counts with
        /// distinct Orders. Then each tab name must match a column with the same label, window kind
        /// and Order. Example: dockable windows holding {A, B} and {C}, and no forms, match only
        /// three enabled columns with Orders 0, 0 and 1.
        /// </summary>
        private void SaveState()
        {
            if (_saveConfigData) return;

            // A pending sort change sets this to false, which skips the comparison and forces the
            // rewrite.
            _saveConfigData = !_sortCriteriaChanged;

            if (_saveConfigData)
            {
                // first check objects counting
                int dkSum = _dockableWindows.Select((w, i) => _dockableWindows.TabbedControls[i].TabCount).Sum();
                // dkSum and aSum are the total tab counts over all dockable windows and all forms.
                int aSum = _forms.Select((f, i) => _forms[i].attrTableControl.TabCount).Sum();

                int dkWinCount = _persistenceData.Columns.Count(t => t.IsEnabled);

                int dkLayerCount = _persistenceData.Columns.Where(t => t.IsEnabled)
                    .Select(t => t.Order).Distinct().Count();
                int aLayerCount = _persistenceData.Columns.Where(t => !t.IsEnabled)
                    .Select(t => t.Order).Distinct().Count();

                // Any count mismatch means the layout changed, so the detailed comparison is
                // skipped.
                if (dkWinCount == dkSum && _persistenceData.Columns.Count - dkWinCount == aSum &&
                    dkLayerCount == _dockableWindows.Count && aLayerCount == _forms.Count)
                {
                    // then compare contents
                    string[] ctlWindowContent;
                    // Each loop stops at the first tab name without a matching column, leaving
                    // _saveConfigData false.
                    for (int i = 0; i < _dockableWindows.Count && _saveConfigData; ++i)
                    {
                        ctlWindowContent = _dockableWindows.TabbedControls[i].GetTabNames();
                        for (int j = 0; j < ctlWindowContent.Length && _saveConfigData; ++j)
                        {
                            string content = ctlWindowContent[j];
                            _saveConfigData = _persistenceData.Columns.Count(
                                                t => t.Label.Equals(content) && t.IsEnabled && t.Order == i) > 0;
                        }
                    }

                    for (int i = 0; i < _forms.Count && _saveConfigData; ++i)
                    {
                        ctlWindowContent = _forms[i].attrTableControl.GetTabNames();
                        for (int j = 0; j < ctlWindowContent.Length && _saveConfigData; ++j)
                        {
                            string content = ctlWindowContent[j];
                            _saveConfigData = _persistenceData.Columns.Count(
                                                t => t.Label.Equals(content) && !t.IsEnabled && t.Order == i) > 0;
                        }
                    }
                }
                else
                    _saveConfigData = false;
            }

            // When everything matched, nothing is written, and later calls return early until a
            // flag is cleared again.
            if (_saveConfigData) return;

            // Rebuilds the column list completely from the live tabs. Each tab name is saved with
            // its window index as Order and true for dockable windows.
            _persistenceData.Columns.Clear();
            for (int i = 0; i < _dockableWindows.Count; ++i)
            {
                foreach (string s in _dockableWindows.TabbedControls[i].GetTabNames())
                    _persistenceData.Columns.Add(new FieldState(s, i, true));
            }

            for (int i = 0; i < _forms.Count; ++i)
            {
                foreach (string s in _forms[i].attrTableControl.GetTabNames())
                    _persistenceData.Columns.Add(new FieldState(s, i, false));
            }

            ((IDocumentDirty2)_application.Document).SetDirty();
        }

        /// <summary>
        /// Handles a map item deletion. If the deleted item is an attribute table, it removes that
        /// table from the first dockable window holding it, otherwise from the first form holding
        /// it.
        /// </summary>
        private void RemoveTable(object item)
        {
            IAttributeTable table = item as IAttributeTable;

            if (table == null) return;

            for (int i = 0; i < _dockableWindows.Count; i++)
            {
                if (_dockableWindows.TabbedControls[i].Tables.Contains(table))
                {
                    _dockableWindows.TabbedControls[i].RemoveTable(table, false, true);
                    return;
                }
            }

            TabbedForm form = _forms.FirstOrDefault(f => f.attrTableControl.Tables.Contains(table));

            if (form != null)
                form.attrTableControl.RemoveTable(table, false, true);
        }

        /// <summary>
        /// Closes every tab, in every window and form, whose underlying table is the deleted
        /// dataset, compared by reference.
        /// </summary>
        private void CloseTablesOfDataset(IDataset dataset)
        {
            ITable dataTable = dataset as ITable;

            if (dataTable == null) return;

            for (int i = 0; i < _dockableWindows.Count; i++)
            {
                TabbedAttrTableControl attrs = _dockableWindows.TabbedControls[i];
                // ToList takes a snapshot before removal, so the Tables collection is not changed
                // while it is being enumerated.
                List<IAttributeTable> tables = attrs.Tables.Where(t => t.AttributeTable == dataTable).ToList();
                tables.ForEach(t => attrs.RemoveTable(t, false, true));
            }

            foreach (TabbedForm form in _forms)
            {
                TabbedAttrTableControl attrs = form.attrTableControl;
                List<IAttributeTable> tables = attrs.Tables.Where(t => t.AttributeTable == dataTable).ToList();
                tables.ForEach(t => attrs.RemoveTable(t, false, true));
            }
        }

        /// <summary>
        /// Stores the presenter's current sort options under its HeaderSuffix and mirrors them into
        /// the layer extension when that key is registered. It flags the change for SaveState.
        /// </summary>
        private void OnSortingOptionsChanged(object sender, EventArgs e)
        {
            AttributeGridPresenter presenter = sender as AttributeGridPresenter;

            // Any sender other than an AttributeGridPresenter throws.
            if (presenter == null)
                throw new ApplicationException(ResourceLoader.LookupString(11208));

            string connString = presenter.HeaderSuffix;
            IList<SortingOption> options = ((GridPresenterBase<RowItem>)presenter).SortingOptions2;

            // The list replaces any earlier entry for the key; each spec is created with the same
            // suffix.
            _layerPersistedCriteria[connString] =
                options.Select(i => SortSpec.Create(i, connString)).ToList();

            if (_organizedLayerCriteria.ContainsKey(connString))
                overwriteLayerPersistenceExtension(connString);

            _sortCriteriaChanged = true;
        }

        /// <summary>
        /// Drives a WinForms timer that ticks every 2000 ms on the UI thread and empties dockable
        /// windows that are no longer visible.
        /// </summary>
        private class RefreshTimer
        {
            private readonly Timer _timer;
            private readonly AttributeTableManager _owner;
            private bool _restart;

            public RefreshTimer(AttributeTableManager owner)
            {
                _owner = owner;
                Timer timer = new Timer();
                timer.Enabled = false;
                timer.Interval = 2000;
                _timer = timer;
                _timer.Tick += OnTick;
            }

            public void StartTimer()
            {
                _timer.Start();
            }

            public void StopTimer()
            {
                _timer.Stop();
                // Clearing _restart also covers a StopTimer call made during a tick. Example:
                // closing the last window's tabs raises OnDockableWindowClosed, which calls
                // StopTimer, so the finally block does not restart the timer.
                _restart = false;
            }

            public bool IsRunning
            {
                get { return _timer.Enabled; }
            }

            private void OnTick(object sender, EventArgs e)
            {
                // The timer is stopped while the tick runs, so a slow tick cannot overlap the next
                // one.
                _timer.Stop();
                _restart = true;

                try
                {
                    // The array snapshot guards against closing tabs removing windows from the
                    // list during the loop.
                    IDockableWindow[] hiddenWindows = _owner._dockableWindows.Where(w => !w.IsVisible()).ToArray();

                    foreach (IDockableWindow window in hiddenWindows)
                        _owner._dockableWindows.GetTabbedControl(window).CloseAllTabs(false, true);
                }
                finally
                {
                    // The timer restarts only if StopTimer was not called while the tabs were
                    // being closed.
                    if (_restart)
                    {
                        _timer.Start();
                        _restart = false;
                    }
                }
            }
        }
    }
}
