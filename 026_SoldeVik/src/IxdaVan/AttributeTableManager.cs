using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Editor;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Persistence;
using SoldeVik.AttributeInfo.UI;
using SoldeVik.AttributeInfo.UI.DockableWindow;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Common.UI;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;

namespace IxdaVan
{
   /// <summary>
   /// This class deals with opening attribute tables in dockable and floating windows
   /// and with the persistence of the opened tables and their sorting.
   /// </summary>
   internal sealed partial class AttributeTableManager
   {
      /// <summary>
      /// Value returned when a table is not opened in any window.
      /// </summary>
      private const OpenAttributeTableMode NotOpened = (OpenAttributeTableMode)(-1);

      /// <summary>
      /// Lazily initialized single instance.
      /// </summary>
      private static AttributeTableManager instance;

      /// <summary>
      /// Dockable windows hosting attribute tables.
      /// </summary>
      private readonly DockableWindowList dockableWindows;

      /// <summary>
      /// Data about opened attribute tables.
      /// </summary>
      private readonly ColumnStateHolder openedTableStates;

      /// <summary>
      /// Hosting application for add-in.
      /// </summary>
      private readonly IApplication application;

      /// <summary>
      /// Hosting application's editor instance.
      /// </summary>
      private readonly IEditor editor;

      /// <summary>
      /// Flag forcing the opened tables state to be saved.
      /// </summary>
      private bool forceStateSave;

      /// <summary>
      /// Timer refreshing hidden dockable windows.
      /// </summary>
      private readonly RefreshTimer refreshTimer;

      private readonly List<IActiveViewEvents_Event> activeViewEvents = new List<IActiveViewEvents_Event>();

      private readonly HashSet<IWorkspaceEvents_Event> workspaceEvents = new HashSet<IWorkspaceEvents_Event>();

      /// <summary>
      /// Sort options by table key.
      /// </summary>
      private readonly Dictionary<string, IList<SortOption>> sortOptionsByTable = new Dictionary<string, IList<SortOption>>();

      /// <summary>
      /// Extensions of layers whose sort options are persisted, by table key.
      /// </summary>
      private readonly Dictionary<string, ILayerExtensions> layerExtensionsByTable = new Dictionary<string, ILayerExtensions>();

      /// <summary>
      /// Floating windows of attribute tables.
      /// </summary>
      private readonly List<TabbedForm> floatingForms = new List<TabbedForm>();

      /// <summary>
      /// Index for last active floating window of attribute table.
      /// </summary>
      private int activeFloatingIndex = -1;

      /// <summary>
      /// Index for last active dockable window of attribute table.
      /// </summary>
      private int activeDockableIndex = -1;

      /// <summary>
      /// Flag indicating that the opened tables state is unchanged and need not be saved.
      /// </summary>
      private bool stateUnchanged = true;

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="application">Hosting application for the add-in.</param>
      /// <param name="openedTableInfoList">
      /// Instance of a class holding data about opened attribute tables.
      /// </param>
      private AttributeTableManager(IApplication application, ColumnStateHolder openedTableInfoList)
      {
         this.application = application;
         this.editor = ArcGisUtils.FindEditorExtension(this.application);
         this.dockableWindows = new DockableWindowList(this.application);
         this.openedTableStates = openedTableInfoList;
         this.openedTableStates.Changed += this.OnOpenedTablesChanged;
         this.RegisterDocumentEvents();
         this.refreshTimer = new RefreshTimer(this);
         this.akcu(null);
      }

      internal static AttributeTableManager GetInstance(IApplication application, ColumnStateHolder openedTableInfoList)
      {
         if (instance == null)
         {
            if (application == null)
               throw new ArgumentNullException("application");
            if (openedTableInfoList == null)
               throw new ArgumentNullException("openedTableInfoList");
            instance = new AttributeTableManager(application, openedTableInfoList);
         }
         return instance;
      }

      /// <summary>
      /// Register document events handlers.
      /// </summary>
      private void RegisterDocumentEvents()
      {
         IMxDocument mxDocument = this.application.Document as IMxDocument;
         if (mxDocument == null) return;
         DocumentEventBridge handler = new DocumentEventBridge(mxDocument);
         handler.SelectionChanged += this.OnSelectionChanged;
         handler.ViewReplaced += this.LoadPersistedTables;
         handler.BeforeCloseDocument += this.OnBeforeCloseDocument;
         handler.CloseDocument += this.OnCloseDocument;
         handler.ActiveViewChanged += this.akcu;
      }

      public void OpenActiveTable(OpenAttributeTableMode mode)
      {
         if (application == null) return;

         this.stateUnchanged = false;
         IAttributeTable attributeTable = FieldTypeFormatter.akgh((IMxDocument)application.Document);
         if (attributeTable == null) return;
         IMosaicLayer mosaicLayer = attributeTable as IMosaicLayer;
         if (mosaicLayer != null)
            attributeTable = mosaicLayer.FootprintLayer as IAttributeTable;
         if (attributeTable == null) return;

         OpenTable(attributeTable, mode);
      }

      /// <summary>
      /// Method for getting the source table of a relationship query table.
      /// </summary>
      /// <param name="table">Table object to evaluate.</param>
      /// <returns>The source table of a relationship query table or the parameter if it is not one.</returns>
      private ITable GetSourceTable(ITable table)
      {
         IRelQueryTable relQueryTable = table as IRelQueryTable;
         if (relQueryTable != null)
            return GetSourceTable(relQueryTable.SourceTable);
         return table;
      }

      /// <summary>
      /// Method to open the layers or standalone table of the supplied object class
      /// in the same kind of window as the supplied, already opened table.
      /// </summary>
      /// <param name="objectClass">The object class to open.</param>
      /// <param name="attributeTable">The opened table.</param>
      /// <returns>An IEnumerable of the opened grids.</returns>
      internal IEnumerable<AttributeGridPresenter> EnumerateOpenedTables(IObjectClass objectClass, IAttributeTable attributeTable)
      {
         AttributeGridPresenter openedGrid;
         OpenAttributeTableMode mode = FindOpenedTable(attributeTable, out openedGrid);
         if (mode == NotOpened)
            throw new ApplicationException("Unhandled open table mode ...");

         ITable finalTable = GetSourceTable(objectClass as ITable);
         IDataset selectedDataset = finalTable as IDataset;
         if (selectedDataset == null) yield break;
         IName fullName = selectedDataset.FullName;
         IDatasetName selectedDatasetName = fullName as IDatasetName;
         if (selectedDatasetName == null) yield break;

         ILayerFactoryHelper layerFactoryHelper = new LayerFactoryHelperClass();
         IMxDocument mxDocument = (IMxDocument)this.application.Document;
         IMap map = mxDocument.FocusMap;

         if (selectedDatasetName.Type == esriDatasetType.esriDTTable)
         {
            IStandaloneTableCollection tableCollection = (IStandaloneTableCollection)map;
            IAttributeTable table = MapExtensionMethods.GetStandaloneTables(map, standaloneTable => (object)selectedDataset == standaloneTable.Table)
               .OfType<IAttributeTable>()
               .FirstOrDefault();
            if (table == null)
            {
               StandaloneTableClass newTable = new StandaloneTableClass();
               newTable.DataSourceName = fullName;
               tableCollection.AddStandaloneTable(newTable);
               table = newTable;
            }
            yield return OpenTable(table, mode);
            yield break;
         }

         UID uid = new UIDClass();
         uid.Value = typeof(IDataLayer).GUID.ToString("B");
         IEnumerable<IAttributeTable> tables = MapExtensionMethods.GetLayers(map, uid, true, layer => layer != null && LayerChecker.IsLayerValid(layer, true))
            .OfType<IDataLayer>()
            .Where(dataLayer => dataLayer.DataSourceName is IDatasetName)
            .Select(dataLayer => Tuple.Create((IDatasetName)dataLayer.DataSourceName, dataLayer))
            .Where(pair => DatasetUtils.Equals(pair.Item1, selectedDatasetName))
            .Select(pair => pair.Item2)
            .OfType<IAttributeTable>();

         if (!tables.Any())
         {
            IEnumLayer layers = null;
            if (NameUtils.OpenSilent(fullName) != null)
            {
               try
               {
                  layers = layerFactoryHelper.CreateLayersFromName(fullName);
               }
               catch (Exception ex)
               {
                  Logger.Error(ex);
               }
            }
            if (layers == null) yield break;

            foreach (ILayer layer in EnumExtensionMethods.AsEnumerable(layers))
            {
               layer.Visible = false;
               map.AddLayer(layer);
               yield return OpenTable(layer as IAttributeTable, mode);
            }
            yield break;
         }

         foreach (IAttributeTable table in tables)
         {
            yield return OpenTable(table, mode);
         }
      }

      /// <summary>
      /// Method to build the key of the supplied table.
      /// </summary>
      /// <param name="aTable">The supplied table.</param>
      /// <returns>The table's key.</returns>
      internal string BuildTableKey(IAttributeTable aTable)
      {
         if (aTable == null)
            throw new ApplicationException("aTable cannot be null");
         string layerPath = string.Empty;

         ILayer layer = aTable as ILayer;
         if (layer != null) {
            IMaps maps = ((IMxDocument)this.application.Document).Maps;
            for (int i = 0, count = maps.Count; i < count && string.IsNullOrEmpty(layerPath); ++i) {
               int j = 0;
               foreach (ILayer otherLayer in MapExtensionMethods.GetLayers(maps[i], null, true, null)) {
                  if (layer == otherLayer) {
                     layerPath = string.Format("{0},{1}", i, j); break;
                  }
                  ++j;
               }
            }
         }

         var dataset = aTable as IDataset;
         if (!(aTable is IDataset)) dataset = aTable.AttributeTable as IDataset;
         var workspace = dataset.Workspace;
         string workspaceName = !string.IsNullOrEmpty(workspace.PathName) ? workspace.PathName : workspace.ConnectionProperties.GetProperty("DATABASE") as string;
         string datasetName = ((IDataset)aTable.AttributeTable).Name;

         return string.Format(@"{0}\{1}\{2}", workspaceName, layerPath, datasetName);
      }

      private AttributeGridPresenter OpenTable(IAttributeTable table, OpenAttributeTableMode mode) {
         IMosaicLayer mosaicLayer = table as IMosaicLayer;
         if (mosaicLayer != null) throw new ApplicationException("The specified attribute table's layers must implement IMosaicLayer.");

         AttributeGridPresenter openedGrid;
         if (FindOpenedTable(table, out openedGrid) != NotOpened)
            return openedGrid;

         string key = BuildTableKey(table);
         string name = ((IDataset)table).Name;
         if (mode == OpenAttributeTableMode.OpenInLastDockableWindow || mode == OpenAttributeTableMode.OpenInNewDockableWindow)
            return OpenInDockableWindow(key, name, table, -1, mode);
         return OpenInFloatingWindow(key, name, table, -1, mode);
      }

      /// <summary>
      /// Method to determine if the supplied dataset can't be edited.
      /// </summary>
      /// <param name="aDataset">The supplied dataset.</param>
      /// <returns>False when the dataset's workspace is being edited, true otherwise.</returns>
      private bool IsReadOnly(IDataset aDataset)
      {
         esriEditState editorMode = editor.EditState;
         do
         {
            if (editorMode == esriEditState.esriStateNotEditing) break;
            if (editor.EditWorkspace == null) break;
            return editor.EditWorkspace != aDataset.Workspace;
         } while (false);

         return true;
      }

      private IMap FindMapOfTable(IAttributeTable table) {
         ILayer layer = table as ILayer;
         do {
            if (layer == null) break;

            var maps = ((IMxDocument)application.Document).Maps;
            for (int i = 0, count = maps.Count; i < count; ++i) {
               var map = maps[i];
               if (MapExtensionMethods.GetLayers(map, null, true, null).Any(x => x == layer))
                  return map;
            }
         } while (false);

         return null;
      }

      /// <summary>
      /// Method to open a table in a dockable window.
      /// </summary>
      /// <param name="key">Table key.</param>
      /// <param name="name">Dataset name.</param>
      /// <param name="table">The table to open.</param>
      /// <param name="windowIndex">Index of the window, -1 to choose by mode.</param>
      /// <param name="mode">Open mode.</param>
      /// <returns>The opened grid.</returns>
      private AttributeGridPresenter OpenInDockableWindow(string key, string name, IAttributeTable table, int windowIndex, OpenAttributeTableMode mode)
      {
         if (TimeLimitedLicense.Lic.NeedHostID) {
            int? hostId = TimeLimitedLicense.Lic.HostID;
            if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
               throw new Exception();
         }

         switch (TimeLimitedLicense.Lic.UsageType)
         {
            case LicenseUsageType.Perpetual:
            case LicenseUsageType.Trial:
            {
               DateTime? protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
               var minDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
               var nMin = DateTime.MinValue;
               var nMax = DateTime.MaxValue;
               if (nMin < minDate) nMin = minDate;
               if (TimeLimitedLicense.Lic.CreationDate.HasValue && nMin < TimeLimitedLicense.Lic.CreationDate.Value)
                  nMin = TimeLimitedLicense.Lic.CreationDate.Value;
               if (TimeLimitedLicense.Lic.ActivationDate.HasValue) {
                  if (nMin < TimeLimitedLicense.Lic.ActivationDate.Value)
                     nMin = TimeLimitedLicense.Lic.ActivationDate.Value;
                  if (TimeLimitedLicense.Lic.ActivationLimit.HasValue && TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                     if (nMax > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                        nMax = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
               }
               if (TimeLimitedLicense.Lic.ExpirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate)
                  if (nMax > TimeLimitedLicense.Lic.ExpirationDate.Value)
                     nMax = TimeLimitedLicense.Lic.ExpirationDate.Value;
               if (TimeLimitedLicense.Lic.DayLimit.HasValue && TimeLimitedLicense.Lic.DayLimit.Value > 0)
                  if (nMax > minDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                     nMax = minDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);

               var oneDay = new TimeSpan(1, 0, 0, 0);
               DateTime now = DateTime.Now.ToUniversalTime();
               if (!(nMin <= now + oneDay) || !(now <= nMax))
                  throw new NotSupportedFault();

               if (TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                  throw new OutOfMemoryFault2();
            }
            break;
            case LicenseUsageType.Subscription:
            {
               TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
               if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0) {
                  TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                  if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                     throw new NullReferenceFailure();
               }
            }
            break;
            case LicenseUsageType.None:
               throw new NotSupportedFailure();
            default:
               throw new InvalidCastFailure();
         }

         AttributeGridPresenter grid;
         if (TryActivateGrid(key, out grid))
            return grid;

         if (windowIndex > 4) windowIndex = 4;
         if (windowIndex == -1) {
            if ((mode == OpenAttributeTableMode.OpenInNewDockableWindow && !this.dockableWindows.IsFull) || (mode == OpenAttributeTableMode.OpenInLastDockableWindow && this.dockableWindows.Count == 0)) {
               this.CreateDockableTabControl();
               windowIndex = this.dockableWindows.Count - 1;
            }
            else if (mode == OpenAttributeTableMode.OpenInLastDockableWindow || mode == OpenAttributeTableMode.OpenInNewDockableWindow) {
               windowIndex = this.activeDockableIndex;
               if (windowIndex >= this.dockableWindows.Count)
                  windowIndex = this.dockableWindows.Count - 1;
            }
            else
               throw new ApplicationException("Unhandled open table mode ...");
         }
         else {
            while (windowIndex >= this.dockableWindows.Count)
               this.CreateDockableTabControl();
         }
         this.ActivateDockableWindow(windowIndex);

         EditorContext context = new EditorContext(this, table, (IMxDocument)application.Document, editor, this.FindMapOfTable(table), this.application);
         ILayerExtensions layerExtensions = table as ILayerExtensions;
         if (layerExtensions != null) {
            if (layerExtensionsByTable.ContainsKey(key) == false)
               layerExtensionsByTable.Add(key, layerExtensions);
            this.AttachLayerExtensions(key, layerExtensions);
         }

         this.dockableWindows.TableControls[windowIndex].AddGrid(context, key, name, this.IsReadOnly((IDataset)table), sortOptionsByTable.SingleOrDefault(x => x.Key.Equals(key)).Value);
         grid = this.dockableWindows.TableControls[windowIndex].GetGrid(key);
         grid.Closing += OnGridClosing;
         akcr(((IDataset)table.AttributeTable).Workspace);
         return grid;
      }

      /// <summary>
      /// Method to open a table in a floating window.
      /// </summary>
      /// <param name="key">Table key.</param>
      /// <param name="name">Dataset name.</param>
      /// <param name="table">The table to open.</param>
      /// <param name="windowIndex">Index of the window, -1 to choose by mode.</param>
      /// <param name="mode">Open mode.</param>
      /// <returns>The opened grid.</returns>
      private AttributeGridPresenter OpenInFloatingWindow(string key, string name, IAttributeTable table, int windowIndex, OpenAttributeTableMode mode)
      {
         if (TimeLimitedLicense.Lic.NeedHostID) {
            int? hostId = TimeLimitedLicense.Lic.HostID;
            if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
               throw new MemberAccessException();
         }

         switch (TimeLimitedLicense.Lic.UsageType) {
            case LicenseUsageType.Perpetual:
            case LicenseUsageType.Trial:
            {
               DateTime? protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
               var minDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
               var nMin = DateTime.MinValue;
               var nMax = DateTime.MaxValue;
               if (nMin < minDate) nMin = minDate;
               if (TimeLimitedLicense.Lic.CreationDate.HasValue && nMin < TimeLimitedLicense.Lic.CreationDate.Value)
                  nMin = TimeLimitedLicense.Lic.CreationDate.Value;
               if (TimeLimitedLicense.Lic.ActivationDate.HasValue) {
                  if (nMin < TimeLimitedLicense.Lic.ActivationDate.Value)
                     nMin = TimeLimitedLicense.Lic.ActivationDate.Value;
                  if (TimeLimitedLicense.Lic.ActivationLimit.HasValue && TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                     if (nMax > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                        nMax = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
               }
               if (TimeLimitedLicense.Lic.ExpirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate)
                  if (nMax > TimeLimitedLicense.Lic.ExpirationDate.Value)
                     nMax = TimeLimitedLicense.Lic.ExpirationDate.Value;
               if (TimeLimitedLicense.Lic.DayLimit.HasValue && TimeLimitedLicense.Lic.DayLimit.Value > 0)
                  if (nMax > minDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                     nMax = minDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);

               var oneDay = new TimeSpan(1, 0, 0, 0);
               DateTime now = DateTime.Now.ToUniversalTime();
               if (!(nMin <= now + oneDay) || !(now <= nMax))
                  throw new OutOfMemoryFailure();

               if (TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                  throw new SystemFailure();
            }
            break;
            case LicenseUsageType.Subscription:
            {
               TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
               if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0) {
                  TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                  if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                     throw new NotSupportedRejection();
               }
            }
            break;
            case LicenseUsageType.None:
               throw new Exception();
            default:
               throw new OutOfMemoryException();
         }

         AttributeGridPresenter grid;
         if (TryActivateGrid(key, out grid))
            return grid;

         if (windowIndex == -1) {
            if (mode == OpenAttributeTableMode.OpenInNewWindow || (mode == OpenAttributeTableMode.OpenInLastActiveWindow && this.floatingForms.Count == 0) || this.activeFloatingIndex == -1) {
               this.CreateFloatingTabControl();
               windowIndex = this.floatingForms.Count - 1;
            }
            else if (mode == OpenAttributeTableMode.OpenInLastActiveWindow)
               windowIndex = this.activeFloatingIndex;
            else
               throw new ApplicationException("Unhandled open table mode ...");
         }
         else {
            while (windowIndex >= this.floatingForms.Count)
               this.CreateFloatingTabControl();
         }

         this.ActivateFloatingForm(windowIndex);

         var layerExtensions = table as ILayerExtensions;
         if (layerExtensions != null) {
            if (layerExtensionsByTable.ContainsKey(key) == false)
               layerExtensionsByTable.Add(key, layerExtensions);
            this.AttachLayerExtensions(key, layerExtensions);
         }

         var context = new EditorContext(this, table, (IMxDocument)application.Document, editor, this.FindMapOfTable(table), this.application);

         floatingForms[windowIndex].akrs.AddGrid(context, key, name, this.IsReadOnly((IDataset)table), sortOptionsByTable.SingleOrDefault(x => x.Key.Equals(key)).Value);
         grid = floatingForms[windowIndex].akrs.GetGrid(key);
         grid.Closing += OnGridClosing;
         akcr(((IDataset)table.AttributeTable).Workspace);
         return grid;
      }

      /// <summary>
      /// Method to create a tab control in a new dockable window.
      /// </summary>
      /// <returns>The created tab control.</returns>
      private TabbedAttrTableControl CreateDockableTabControl() {
         if (dockableWindows.IsFull)
            throw new ApplicationException("Attribute table window limit reached.");

         StatisticsRegistry.StartTracking("AT:OpenTime", StatisticsPropertyType.OpenTime);
         int index = dockableWindows.AddNewWindow();
         if (!dockableWindows[index].IsVisible())
            dockableWindows[index].Show(true);
         StatisticsRegistry.StopTracking("AT:OpenTime", StatisticsPropertyType.OpenTime);
         StatisticsRegistry.IncrementValue("AT:OpenTime", StatisticsPropertyType.Open, 1);
         var drawFeatureImageMode = SoldeVik.Utils.Configurator.Configs.Configs.Instance.OpenAttributeTable.DrawFeatureImageMode;
         StatisticsRegistry.AppendValue("AT:OpenTime", StatisticsPropertyType.FeaturePreview, drawFeatureImageMode, 1);
         StatisticsRegistry.ReleaseProperties("AT:OpenTime", false, new StatisticsPropertyType[0]);

         TabbedAttrTableControl tabControl = dockableWindows.TableControls[index];
         tabControl.GridName = "AT:OpenTime";
         tabControl.GridClosed += OnDockableGridClosed;
         tabControl.GridDetachRequested += OnGridDetachRequested;
         tabControl.GridRemoving += akcr;
         tabControl.FocusGained += OnDockableGridFocused;
         refreshTimer.Start();
         if (index == 0)
            ((IMxDocument)application.Document).ActiveView.Refresh();
         return tabControl;
      }

      private void OnDockableGridFocused(object sender, EventArgs e) { activeDockableIndex = this.dockableWindows.TableControls.IndexOf((TabbedAttrTableControl)sender); }

      /// <summary>
      /// Remove the corresponding dockable window when its tab control is closed.
      /// </summary>
      /// <param name="sender">The closed tab control.</param>
      /// <param name="e">Event arguments</param>
      private void OnDockableGridClosed(object sender, StateChangedEventArgs e)
      {
         DockableTabbedWindow window = (DockableTabbedWindow)((TabbedAttrTableControl)sender).Parent;

         window.akse.FocusGained -= OnDockableGridFocused;
         window.akse.GridClosed -= OnDockableGridClosed;
         window.akse.GridDetachRequested -= OnGridDetachRequested;
         window.akse.GridRemoving -= akcr;

         int index = this.dockableWindows.IndexOfTable(window);
         if (this.dockableWindows.Count > 0 && index >= 0)
         {
            TabSlotRegistry.ReleaseSlot(window);
            if (e.Enabled) {
               this.dockableWindows[index].Show(false);
               this.dockableWindows.RemoveAt(index);
            }
         }

         if (this.dockableWindows.Count == 0) {
            refreshTimer.Stop();
         }
      }

      /// <summary>
      /// Activate and show a specific dockable window.
      /// </summary>
      /// <param name="index">Index of the dockable window.</param>
      private void ActivateDockableWindow(int index)
      {
         IDockableWindow win = this.dockableWindows[index];
         IWindowPosition position = (IWindowPosition)win;
         if (position.State == esriWindowState.esriWSMinimize) position.State = esriWindowState.esriWSNormal;

         win.Show(true);
         activeDockableIndex = index;
      }

      /// <summary>
      /// Method to create a tabbed floating window.
      /// </summary>
      ///<returns>The tab control of the created window.</returns>
      private TabbedAttrTableControl CreateFloatingTabControl()
      {
         StatisticsRegistry.StartTracking("ET:OpenTime", StatisticsPropertyType.OpenTime);
         TabbedForm form = new TabbedForm();
         floatingForms.Add(form);
         form.FormClosed += OnFloatingFormClosed;
         form.Activated += OnFloatingFormActivated;
         form.akrs.GridClosed += OnFloatingGridClosed;
         form.akrs.GridDetachRequested += OnGridDetachRequested;
         form.akrs.GridRemoving += akcr;
         form.akrs.GridName = "ET:OpenTime";
         form.Shown += OnFloatingFormShown;
         form.Show(Win32Window.From(application));

         return form.akrs;
      }

      /// <summary>
      /// Record usage statistics when a floating window is shown.
      /// </summary>
      /// <param name="sender">The window sender.</param>
      /// <param name="e">Event arguments</param>
      private void OnFloatingFormShown(object sender, EventArgs e)
      {
         StatisticsRegistry.StopTracking("ET:OpenTime", StatisticsPropertyType.OpenTime);
         StatisticsRegistry.IncrementValue("ET:OpenTime", StatisticsPropertyType.Open, 1);
         var drawFeatureImageMode = SoldeVik.Utils.Configurator.Configs.Configs.Instance.OpenAttributeTable.DrawFeatureImageMode;
         StatisticsRegistry.AppendValue("ET:OpenTime", StatisticsPropertyType.FeaturePreview, drawFeatureImageMode, 1);
         StatisticsRegistry.ReleaseProperties("ET:OpenTime", false, new StatisticsPropertyType[0]);
      }

      /// <summary>
      /// Detach the form's tab control when the form is closed.
      /// </summary>
      /// <param name="sender">The closed floating window.</param>
      /// <param name="e">Event arguments.</param>
      private void OnFloatingFormClosed(object sender, FormClosedEventArgs e)
      {
         TabbedForm tabbedForm = (TabbedForm)sender;
         if (tabbedForm != null)
            this.DetachFloatingControl(tabbedForm.akrs);

         if (e.CloseReason == CloseReason.UserClosing)
            try {
               IWin32Window win32Window = Win32Window.From(this.application);
               if (win32Window.Handle != IntPtr.Zero)
                  NativeMethods.SetForegroundWindow(new HandleRef(null, win32Window.Handle));
            }
            catch { }
      }

      /// <summary>
      /// Remember the last active floating window.
      /// </summary>
      /// <param name="sender">The window sender.</param>
      /// <param name="e">Event arguments</param>
      private void OnFloatingFormActivated(object sender, EventArgs e) { activeFloatingIndex = floatingForms.IndexOf((TabbedForm)sender); }

      /// <summary>
      /// Detach the tab control of a floating window when it is closed.
      /// </summary>
      /// <param name="sender">The closed tab control.</param>
      /// <param name="e">Event arguments.</param>
      private void OnFloatingGridClosed(object sender, StateChangedEventArgs e) { this.DetachFloatingControl((TabbedAttrTableControl)sender); }

      /// <summary>
      /// Method to unsubscribe the events of a floating tab control and to forget its window.
      /// </summary>
      /// <param name="tabControl">The tab control being removed.</param>
      private void DetachFloatingControl(TabbedAttrTableControl tabControl) {
         tabControl.GridClosed -= OnFloatingGridClosed;
         tabControl.GridDetachRequested -= this.OnGridDetachRequested;
         tabControl.GridRemoving -= this.akcr;

         for (var i = 0; i < floatingForms.Count; i++) {
            TabbedAttrTableControl tabbedAttrTableControl = floatingForms[i].akrs;
            if (tabbedAttrTableControl == tabControl) {
               if (i == activeFloatingIndex)
                  activeFloatingIndex = floatingForms.Count == 1 ? -1 : 0;
               else if (i < activeFloatingIndex)
                  activeFloatingIndex--;
               floatingForms[i].Activated -= this.OnFloatingFormActivated;
               floatingForms[i].FormClosed -= this.OnFloatingFormClosed;
               floatingForms.RemoveAt(i);
               return;
            }
         }
      }

      /// <summary>
      /// Method to activate a floating window.
      /// </summary>
      /// <param name="index">Index of the floating window.</param>
      private void ActivateFloatingForm(int index)
      {
         TabbedForm form = floatingForms[index];
         if (form.WindowState == FormWindowState.Minimized)
            form.WindowState = FormWindowState.Normal;
         form.Focus();
         activeFloatingIndex = index;
      }

      /// <summary>
      /// Activates the grid with the supplied key if it is open.
      /// </summary>
      /// <param name="key">The key of the grid.</param>
      /// <param name="grid">The found grid.</param>
      /// <returns>True if the grid is open, false otherwise.</returns>
      private bool TryActivateGrid(string key, out AttributeGridPresenter grid)
      {
         for (var i = 0; i < this.dockableWindows.Count; ++i) {
            if (this.dockableWindows.TableControls[i].ContainsGrid(key)) {
               this.ActivateDockableWindow(i);
               this.dockableWindows.TableControls[i].SelectGrid(key);
               grid = this.dockableWindows.TableControls[i].GetGrid(key);
               return true;
            }
         }

         for (var i = 0; i < this.floatingForms.Count; ++i) {
            if (this.floatingForms[i].akrs.ContainsGrid(key)) {
               this.ActivateFloatingForm(i);
               this.floatingForms[i].akrs.SelectGrid(key);
               grid = this.floatingForms[i].akrs.GetGrid(key);
               return true;
            }
         }

         grid = null;
         return false;
      }

      /// <summary>
      /// Method to open the selected table or to change the visibility of the windows showing it.
      /// </summary>
      /// <param name="show">Whether the windows should be visible.</param>
      /// <param name="windowIndex">A negative value searches the windows; otherwise the table is opened in the last dockable window.</param>
      /// <returns>Index of the dockable window showing the table, -1 otherwise.</returns>
      public int FindAndShowTable(bool show, int windowIndex)
      {
         var selectedTable = FieldTypeFormatter.akgh((IMxDocument)application.Document);
         if (selectedTable == null) return -1;

         if (windowIndex >= 0) {
            string key = BuildTableKey(selectedTable);
            string name = ((IDataset)selectedTable).Name;
            OpenInDockableWindow(key, name, selectedTable, -1, OpenAttributeTableMode.OpenInLastDockableWindow);
            return -1;
         }

         for (int n = 0; n < this.dockableWindows.Count; ++n) {
            if (string.IsNullOrEmpty(dockableWindows.TableControls[n].FindGridName(selectedTable))) continue;
            var it = dockableWindows[n];
            if (it.IsVisible()) { if (!show) it.Show(show); }
            return n;
         }
         for (int n = 0; n < this.floatingForms.Count; ++n) {
            if (string.IsNullOrEmpty(floatingForms[n].akrs.FindGridName(selectedTable))) continue;
            var frm = floatingForms[n];
            if (frm.Visible) { if (!show) frm.Hide(); }
            if (!frm.Visible && show) frm.Show();
         }
         return -1;
      }

      /// <summary>
      /// Method to find and activate the window in which a table is open.
      /// </summary>
      /// <param name="table">The table to find.</param>
      /// <param name="grid">The found grid.</param>
      /// <returns>The kind of window showing the table, or <see cref="NotOpened"/>.</returns>
      private OpenAttributeTableMode FindOpenedTable(IAttributeTable table, out AttributeGridPresenter grid)
      {
         for (int i = 0; i < this.dockableWindows.Count; i++)
         {
            string gridName = this.dockableWindows.TableControls[i].FindGridName(table);
            if (!string.IsNullOrEmpty(gridName))
            {
               this.ActivateDockableWindow(i);
               this.dockableWindows.TableControls[i].SelectGrid(gridName);
               grid = this.dockableWindows.TableControls[i].GetGrid(gridName);
               return OpenAttributeTableMode.OpenInLastDockableWindow;
            }
         }

         for (int j = 0; j < this.floatingForms.Count; j++)
         {
            string gridName = this.floatingForms[j].akrs.FindGridName(table);
            if (!string.IsNullOrEmpty(gridName))
            {
               this.ActivateFloatingForm(j);
               this.floatingForms[j].akrs.SelectGrid(gridName);
               grid = this.floatingForms[j].akrs.GetGrid(gridName);
               return OpenAttributeTableMode.OpenInLastActiveWindow;
            }
         }

         grid = null;
         return NotOpened;
      }

      private void OnSelectionChanged(object sender)
      {
         this.stateUnchanged = true;
         this.forceStateSave = false;
         this.akcu(null);
      }

      /// <summary>
      /// Reopens the tables recorded as opened together with their sort options.
      /// </summary>
      /// <param name="sender">Event sender.</param>
      private void LoadPersistedTables(object sender)
      {
         var names = openedTableStates.ColumnStates.ConvertAll(openedTableInfo => openedTableInfo.Title);

         if (names.Count == 0 && openedTableStates.SortKeys.Count == 0) return;
         this.stateUnchanged = false;
         this.forceStateSave = false;

         foreach (SortOption sortOption in this.openedTableStates.SortKeys)
         {
            IList<SortOption> sortOptions;
            if (false == this.sortOptionsByTable.TryGetValue(sortOption.SortKey, out sortOptions))
            {
               sortOptions = new List<SortOption>();
               this.sortOptionsByTable.Add(sortOption.SortKey, sortOptions);
            }
            sortOptions.Add(sortOption);
         }

         IEnumDataset enmds = ((IDocumentDatasets)this.application.Document).Datasets;
         enmds.Reset();
         IDataset ds;
         while ((ds = enmds.Next()) != null)
         {
            var table = ds as IAttributeTable;
            if (table == null) continue;
            if (table.AttributeTable == null) continue;
            var key = this.BuildTableKey(table);

            var index = names.IndexOf(key);
            if (index < 0) continue;

            if (this.openedTableStates.ColumnStates[index].IsEnabled)
            {
               OpenInDockableWindow(key, ds.Name, table, this.openedTableStates.ColumnStates[index].Version, NotOpened);
            }
            else
            {
               this.OpenInFloatingWindow(key, ds.Name, table, this.openedTableStates.ColumnStates[index].Version, NotOpened);
            }
         }
         this.akcu(null);
      }

      /// <summary>
      /// Saves the opened tables state before the document closes.
      /// </summary>
      /// <param name="sender">Event sender.</param>
      /// <returns>False, current implementation.</returns>
      private bool OnBeforeCloseDocument(object sender)
      {
         SaveOpenedTablesState();
         this.stateUnchanged = true;
         this.forceStateSave = false;
         return false;
      }

      private void OnCloseDocument(object sender)
      {
         var openedForms = floatingForms.ToArray();
         for (var i = 0; i < openedForms.Length; i++) {
            openedForms[i].Close();
         }

         for (int i = 0; i < dockableWindows.Count; ++i) {
            dockableWindows.TableControls[i].RefreshAllGrids(false, false);
         }

         int count = dockableWindows.Count;
         for (int i = 0; i < count; ++i) {
            dockableWindows[0].Show(false);
            dockableWindows.RemoveAt(0);
         }
         sortOptionsByTable.Clear();
         layerExtensionsByTable.Clear();
      }

      /// <summary>
      /// Method to handle changes of the opened tables data.
      /// </summary>
      /// <param name="sender">Event sender.</param>
      /// <param name="e">Event arguments.</param>
      private void OnOpenedTablesChanged(object sender, EventArgs e) {
          SaveOpenedTablesState();
      }

      private void SaveOpenedTablesState()
      {
         if (this.stateUnchanged) return;
         this.stateUnchanged = !this.forceStateSave;

         if (this.stateUnchanged) {
            int dockableGridCount = dockableWindows.Select((window, index) => GetDockableGridCount(window, index)).Sum();
            int floatingGridCount = floatingForms.Select((form, index) => GetFloatingGridCount(form, index)).Sum();
            int enabledCount = openedTableStates.ColumnStates.Count(info => info.IsEnabled);
            int dockableIndexCount = openedTableStates.ColumnStates.Where(info => info.IsEnabled).Select((info, i) => info.Version).Distinct().Count();
            int floatingIndexCount = openedTableStates.ColumnStates.Where(info => !info.IsEnabled).Select((info, i) => info.Version).Distinct().Count();

            if (enabledCount == dockableGridCount && openedTableStates.ColumnStates.Count - enabledCount == floatingGridCount &&
                dockableIndexCount == dockableWindows.Count && floatingIndexCount == floatingForms.Count) {
               for (var windowIndex = 0; windowIndex < dockableWindows.Count && stateUnchanged; ++windowIndex) {
                  var gridNames = dockableWindows.TableControls[windowIndex].GetGridNames();
                  for (int n = 0; n < gridNames.Length && stateUnchanged; ++n) {
                     var gridName = gridNames[n];
                     var index = windowIndex;
                     stateUnchanged = openedTableStates.ColumnStates.Count(info => info.Title.Equals(gridName) && info.IsEnabled && info.Version == index) > 0;
                  }
               }

               for (var formIndex = 0; formIndex < floatingForms.Count && stateUnchanged; ++formIndex) {
                  var gridNames = floatingForms[formIndex].akrs.GetGridNames();
                  for (int n = 0; n < gridNames.Length && stateUnchanged; ++n) {
                     var gridName = gridNames[n];
                     var index = formIndex;
                     stateUnchanged = openedTableStates.ColumnStates.Count(info => info.Title.Equals(gridName) && !info.IsEnabled && info.Version == index) > 0;
                  }
               }
            }
            else {
               stateUnchanged = false;
            }
         }

         if (stateUnchanged) return;

         openedTableStates.ColumnStates.Clear();

         for (int windowIndex = 0; windowIndex < dockableWindows.Count; ++windowIndex) {
             var gridNames = dockableWindows.TableControls[windowIndex].GetGridNames();
             for (int n = 0; n < gridNames.Length; ++n) {
                 var gridName = gridNames[n];
                 openedTableStates.ColumnStates.Add(new VariantState(gridName, windowIndex, true));
             }
         }

         for (var formIndex = 0; formIndex < floatingForms.Count; ++formIndex) {
             var gridNames = floatingForms[formIndex].akrs.GetGridNames();
             for (var n = 0; n < gridNames.Length; ++n) {
                 var gridName = gridNames[n];
                 openedTableStates.ColumnStates.Add(new VariantState(gridName, formIndex, false));
             }
         }

         ((IDocumentDirty2)application.Document).SetDirty();
      }

      /// <summary>
      /// Method to close the grid of a table.
      /// </summary>
      /// <param name="sender">The table to close.</param>
      private void CloseTable(object sender)
      {
         IAttributeTable table = sender as IAttributeTable;
         if (table == null) return;

         for (int i = 0; i < dockableWindows.Count; i++)
         {
            if (dockableWindows.TableControls[i].AttributeTables.Contains(table))
            {
               dockableWindows.TableControls[i].RemoveGridByTable(table, false, true);
               return;
            }
         }

         TabbedForm tabbedForm = floatingForms.FirstOrDefault(form => form.akrs.AttributeTables.Contains(table));
         if (tabbedForm != null)
            tabbedForm.akrs.RemoveGridByTable(table, false, true);
      }

      /// <summary>
      /// Method to close the grids of all tables of the supplied dataset.
      /// </summary>
      /// <param name="dataset">The dataset whose grids are closed.</param>
      private void RemoveTablesOfDataset(IDataset dataset)
      {
         ITable dataTable = dataset as ITable;
         if (dataTable == null) return;

         for (var n = 0; n < dockableWindows.Count; n++) {
             var win = dockableWindows.TableControls[n];
             var loadedTables = win.AttributeTables.Where(x => x.AttributeTable == dataTable).ToList();
             loadedTables.ForEach(tbl => win.RemoveGridByTable(tbl, false, true));
         }

         foreach (var form in floatingForms) {
             var loadedTables = form.akrs.AttributeTables.Where(x => x.AttributeTable == dataTable).ToList();
             loadedTables.ForEach(tbl => form.akrs.RemoveGridByTable(tbl, false, true));
         }
      }

      /// <summary>
      /// Moves a grid into a dockable or a new floating window.
      /// </summary>
      /// <param name="sender">The tab control that requested the move.</param>
      /// <param name="e">Event arguments.</param>
      private void OnGridDetachRequested(object sender, TabPageEventArgs e)
      {
         TabbedAttrTableControl tabControl;
         if (e.Active) {
            int index;
            if (dockableWindows.IsFull) {
               tabControl = dockableWindows.TableControls[activeDockableIndex];
               index = activeDockableIndex;
            }
            else {
               tabControl = CreateDockableTabControl();
               index = dockableWindows.Count - 1;
            }
            ActivateDockableWindow(index);
         }
         else {
            tabControl = CreateFloatingTabControl();
            ActivateFloatingForm(floatingForms.Count - 1);
         }
         tabControl.InsertGrid(e.Page, e.Source, e.Table, -1);
      }

      /// <summary>
      /// Writes the sort options of a table into its layer's persist extension,
      /// or removes the persist extensions if the table has no sort options.
      /// </summary>
      /// <param name="key">The table key.</param>
      private void PersistSortOptions(string key)
      {
         ILayerExtensions layerExtensions = layerExtensionsByTable[key];
         if (!sortOptionsByTable.ContainsKey(key))
         {
            for (int i = 0; i < layerExtensions.ExtensionCount; i++)
            {
               Guid classID;
               ((IPersist)layerExtensions.get_Extension(i)).GetClassID(out classID);
               if (classID.Equals(typeof(LayerPersistExtension).GUID))
                  layerExtensions.RemoveExtension(i--);
            }
            return;
         }

         LayerPersistExtension persistExtension = GetPersistExtension(layerExtensions);
         if (persistExtension == null)
         {
            persistExtension = new LayerPersistExtension();
            layerExtensions.AddExtension(persistExtension);
         }
         persistExtension.SortOptions.Clear();
         persistExtension.SortOptions.AddRange(sortOptionsByTable[key]);
      }

      /// <summary>
      /// Registers the layer extensions of a table and synchronizes its sort options.
      /// </summary>
      /// <param name="key">The table key.</param>
      /// <param name="layerExtensions">The layer extensions of the table.</param>
      private void AttachLayerExtensions(string key, ILayerExtensions layerExtensions)
      {
         if (!layerExtensionsByTable.ContainsKey(key))
            layerExtensionsByTable.Add(key, layerExtensions);

         LayerPersistExtension persistExtension = GetPersistExtension(layerExtensions);
         bool noSortOptions = !sortOptionsByTable.ContainsKey(key) || sortOptionsByTable[key].Count == 0;
         if (persistExtension == null && noSortOptions)
            return;

         if (persistExtension != null && persistExtension.SortOptions.Count > 0)
            sortOptionsByTable[key] = (IList<SortOption>)FieldTypeFormatter.akgh<SortOption>(persistExtension.SortOptions);

         PersistSortOptions(key);
      }

      /// <summary>
      /// Method to return the persist extension of a layer if it exists. Duplicate persist extensions are removed.
      /// </summary>
      /// <param name="layerExtensions">The layer extensions to test</param>
      /// <returns>null if no persist extension was found, or the persist extension.</returns>
      private LayerPersistExtension GetPersistExtension(ILayerExtensions layerExtensions)
      {
         LayerPersistExtension persistExtension = null;
         int foundIndex = -1;
         for (int i = 0; i < layerExtensions.ExtensionCount; ++i)
         {
            Guid classID;
            ((IPersist)layerExtensions.get_Extension(i)).GetClassID(out classID);
            if (!classID.Equals(typeof(LayerPersistExtension).GUID)) continue;

            persistExtension = layerExtensions.get_Extension(i) as LayerPersistExtension;
            if (foundIndex != -1)
               layerExtensions.RemoveExtension(foundIndex);
            foundIndex = i;
         }

         return persistExtension;
      }

      /// <summary>
      /// Method to remember the sort options of a closing grid.
      /// </summary>
      /// <param name="sender">The closing grid.</param>
      /// <param name="e">Event arguments.</param>
      private void OnGridClosing(object sender, EventArgs e)
      {
         var grid = sender as AttributeGridPresenter;
         if (grid == null) throw new ApplicationException("Invalid data type being used to trigger ExpandWindow ...");

         string key = grid.ReplaceText;
         IList<SortingOption> sortingOptions = grid.SortingOptions;
         sortOptionsByTable[key] = sortingOptions.Select(option => SortOption.FromSortingOption(option, key)).ToList();
         if (layerExtensionsByTable.ContainsKey(key)) this.PersistSortOptions(key);
         this.forceStateSave = true;
      }

      /// <summary>
      /// Method to get the number of grids in a dockable window.
      /// </summary>
      /// <param name="window">The dockable window.</param>
      /// <param name="index">Base 0 index for the dockable window.</param>
      /// <returns>The number of grids.</returns>
      private int GetDockableGridCount(IDockableWindow window, int index) { return this.dockableWindows.TableControls[index].GridCount; }

      /// <summary>
      /// Method to get the number of grids in a floating window.
      /// </summary>
      /// <param name="form">The floating window.</param>
      /// <param name="index">Base 0 index for the floating window.</param>
      /// <returns>The number of grids.</returns>
      private int GetFloatingGridCount(TabbedForm form, int index) { return floatingForms[index].akrs.GridCount; }

      /// <summary>
      /// Timer that periodically refreshes the grids of hidden dockable windows.
      /// </summary>
      private class RefreshTimer
      {
         private readonly Timer timer;

         private readonly AttributeTableManager owner;

         /// <summary>
         /// Flag to restart the timer after a tick.
         /// </summary>
         private bool shouldRestart;

         /// <summary>
         /// Constructor.
         /// </summary>
         /// <param name="owner">The manager whose dockable windows are refreshed.</param>
         public RefreshTimer(AttributeTableManager owner)
         {
            this.owner = owner;
            timer = new Timer(){Enabled = false, Interval = 2000};

            timer.Tick += OnTick;
         }

         /// <summary>
         /// Start the timer.
         /// </summary>
         public void Start() { timer.Start(); }

         /// <summary>
         /// Stop the timer.
         /// </summary>
         public void Stop() { timer.Stop(); shouldRestart = false; }

         /// <summary>
         /// Get whether the timer is enabled.
         /// </summary>
         public bool IsRunning { get { return timer.Enabled; } }

         /// <summary>
         /// Called on each 2s tick of the timer.
         /// </summary>
         /// <param name="sender">The timer sender.</param>
         /// <param name="e">Event arguments.</param>
         private void OnTick(object sender, EventArgs e)
         {
            this.timer.Stop();
            shouldRestart = true;
            try {
                IDockableWindow[] hiddenWindows = this.owner.dockableWindows.Where(dockableWindow => !dockableWindow.IsVisible()).ToArray();
                for (var n = 0; n < hiddenWindows.Length; ++n) {
                    this.owner.dockableWindows.GetTableControl(hiddenWindows[n]).RefreshAllGrids(false, true);
                }
            }
            finally {
              if (shouldRestart) { timer.Start(); shouldRestart = false; }
            }
         }
      }
   }
}
