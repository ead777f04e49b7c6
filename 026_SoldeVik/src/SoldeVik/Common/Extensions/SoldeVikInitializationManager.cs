/*
 * Registers as a COM-visible ArcGIS extension that reshapes the host's command bars and watches
 * the maps of the open document. AddMenuItems runs a fixed sequence of steps. Each step finds a
 * command bar by UID, locates an anchor item (often through GetGroupEndIndex) and inserts groups,
 * cascade menus, palette menus or single commands at positions derived from that anchor; several
 * steps first check whether the item is already there. The two document handlers first drop every
 * tracker in trackerList and then create one ActiveViewEventManager per map. Each tracker's
 * ItemAdded event strips layer extensions that report non-empty state and counts GPX feature
 * layers in the statistics registry. The IGxSelection overload of AddHideTools adds groups to the
 * context menu of the selected catalog object, and the remaining helpers copy .cct files on a
 * background thread, set a per-version registry flag, send statistics through a COM sender and
 * show or update license state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using Microsoft.Win32;
using SoldeVik.Common.EventManagers;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.ArcMap;
using SoldeVik.Utils.Configurator.Configs;
using IxdaVan;
using ComIDs = SoldeVik.Utils.AL.UIDs;
using LabelTexts = IxdaVan.ComIdentifiers.LabelTexts;


namespace SoldeVik.Common.Extensions
{
    /// <summary>
    /// This extension adds the SoldeVik commands and menus when the application starts.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("03F1693F-A642-41E5-B7E1-E9C012E541DA")]
    [ProgId("SoldeVik.Common.Extensions.SoldeVikInitializationManager")]
    public sealed class SoldeVikInitializationManager : SoldeVikBaseExtension
    {
        #region "Constant declarations"

        private const string TheGeocodingToolbarItem = "{851FF828-D3CA-4DBD-9243-ADB5D905A65F}";
        private const string TheLayoutToolbarItem = "{F775DC0A-B579-4441-81EC-827B9C5F5F31}";
        private const string TheNetworkAnalystToolsItem = "{008CFAD0-9B8E-42E7-9F1E-2A7E2D30CE86}";
        private const string TheEditorToolsItem = "{EE773EB4-DA7A-4257-877E-96798F8E4D81}";
        private const string TheDataDrivenPagesToolbarItem = "{DB1136D6-71B2-4F4E-8283-E4A8C80229B3}";
        private const string TheTerrainProductionToolbarItem = "{BBDEB28D-7995-40E7-A53B-E2D50B841ED6}";
        private const string TheMapAccuracyToolbarItem = "{B9FEB6EF-6087-437F-BB8D-3184E2F268C5}";
        
        /// <summary>
        /// Registry value name that InitRegFlag reads and sets under the version-specific key it
        /// builds.
        /// </summary>
        private const string AreThemesInstalledRegKeyName = "AreThemesInstalled";
        private const string MapThemesTempFilesDirectory = "Map themes";
        private const string ResourcesTempFilesSubDirectory = "resources";
        private const string SoldeVikTempFilesDirectory = "SoldeVik";

        #endregion

        #region "Fields"

        private DocumentEventBridge documentEventBridge;
        private IGxSelectionEvents_Event gxSelectionEvents;
        /// <summary>
        /// Holds one ActiveViewEventManager per subscribed map, so that
        /// UnSubscribeMapCollectionsChanged can later detach pTracker_ItemAdded from every one of
        /// them. It is created inline, so the first Add never meets a null list.
        /// </summary>
        private List<ActiveViewEventManager> trackerList = new List<ActiveViewEventManager>();

        #endregion
        
        #region "API methods"
        
        /// <summary>
        /// Gets the ProgID of the passed class ID.
        /// </summary>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode, SetLastError = true, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        private static extern string ProgIDFromCLSID([In] ref Guid clsid);

        #endregion
        
        #region "Overridden primitives"

        /// <summary>
        /// Gets name of the extension.
        /// </summary>
        public override string Name
        {
            // The returned text also serves as the prefix of most log messages in this class, so
            // changing it changes those messages too.
            get
            {
                return "IxdaVan for ArcGIS";
            }
        }
        
        #endregion

        #region "Private methods"

        /// <summary>
        /// Builds two output parameters that share the same label, points the second one at a file
        /// geodatabase inside the folder of the catalog's default database, and hands both to
        /// XtGpUtilities.GenerateDefaultOutputValue. Every failure is logged rather than rethrown.
        /// </summary>
        private void RefreshSoldeVikCurrentPath()
        {
            try
            {
                // Same text that the Name property returns, used here as the label of both
                // parameters.
                const string valueName = "IxdaVan for ArcGIS";

                var value = new XtFeatureClassParameter(valueName, "Current Path", XtParameterType.Value, XtParameterDirection.Output);
                var sysDbs1 = new XtFeatureLayerParameter(valueName, "OutSystemDBs", XtParameterType.Value, XtParameterDirection.Output);

                // When Application does not implement IGxCatalogDefaultDatabase, initialDirectory
                // stays null and Path.Combine then throws ArgumentNullException, which ends in the
                // catch below.
                var app = Application as IGxCatalogDefaultDatabase;
                var initialDirectory = app == null ? null : app.DefaultDatabaseName.PathName;
                sysDbs1.DataSourcePath = Path.Combine(initialDirectory, "AGOXSystemDBs.gdb");

                XtGpUtilities.GenerateDefaultOutputValue(null, valueName, value, sysDbs1, true, false, false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error inserting the Current Path items into the ArcCatalog context menues");
            }
        }

        /// <summary>
        /// Enables the visual styles of the application.
        /// </summary>
        private void InitVisualStyles()
        {
            try
            {
                // Visual styles are switched on only when the process is not already rendering
                // with them, so a host that enabled them first is left alone.
                if (!System.Windows.Forms.Application.RenderWithVisualStyles)
                {
                    System.Windows.Forms.Application.EnableVisualStyles();
                    // WinForms accepts SetCompatibleTextRenderingDefault only before the first
                    // window of the process is created; a later call throws
                    // InvalidOperationException, which the catch logs.
                    System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + ": Error initializing visual styles.");
            }
        }

        private void ExtensionInit()
        {
        }

        /// <summary>
        /// Sets the registry flag indicating the first initialization.
        /// </summary>
        private void InitRegFlag()
        {
            // The key path is two StringLookup.Decrypt fragments around the product version, so
            // each installed version keeps its own flag.
            string registryPath =
                StringLookup.Decrypt("", 61851) +
                ProductPaths.ProductInfo.Version +
                StringLookup.Decrypt("", 58382);

            string valueName = SoldeVikInitializationManager.AreThemesInstalledRegKeyName;

            // RegistryBool is read with false as its default, so a missing value counts as "not
            // yet set". It is written only while it is still false, so after the first run
            // repeated calls write nothing.
            RegistryBool value = new RegistryBool(registryPath, valueName, false);
            if (!value.Value)
                value.Value = true;
        }

        /// <summary>
        /// Sends initialization statistics to the server.
        /// </summary>
        private bool SendStatistics(string productName)
        {
            try
            {
                // The sender is created late-bound from its CLSID. If the class cannot be created,
                // or the object does not implement IStatisticsSender2, the exception lands in the
                // catch and the method returns false.
                var t = Type.GetTypeFromCLSID(new Guid("{29E7DE17-68C0-42DE-98E0-7FDF22A8CE61}"));
                var webWriter = (IStatisticsSender2)Activator.CreateInstance(t);
                // Returns the sender's own result when an instance exists; every other path (null
                // instance or any exception) ends in the false at the bottom.
                if (webWriter != null)
                    return webWriter.SendStatistics(productName);

                Logger.Info("WebServiceWriter is null");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error sending statistics on initialization.");
            }

            return false;
        }
        
        /// <summary>
        /// Updates the license state.
        /// </summary>
        private void UpdateLicense()
        {
            // No update is tried when there is no license or no Lic object, and trial and free
            // licenses are skipped as well.
            License license = License.TimeLimitedLicense;
            if ((license == null) || (license.Lic == null)) return;
            if (license.Trial || license.Free) return;
            try
            {
                // Any exception from Update is discarded without logging, so a failed update never
                // interrupts the caller.
                license.Update();
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Subscribes to the maps of the document and optionally removes their stale layer extensions.
        /// </summary>
        /// <param name="activeDoc">The document.</param>
        /// <param name="addFullXmlInConcordance">Whether the stale layer extensions of the maps are removed.</param>
        private void AddItemHandler(IMxDocument activeDoc, bool addFullXmlInConcordance = true)
        {
            // A null document ends the method at once. Both handlers pass the result of an "as
            // IMxDocument" cast, so any other kind of data also arrives here as null.
            if (activeDoc == null) return;
            try
            {
                IMaps pMaps = activeDoc.Maps;
                // The map count is read once before the loop, and a single shared try covers it.
                // An exception on one map is logged once and leaves the maps after it
                // unsubscribed.
                int pMapsCount = pMaps.Count;
                for (int idx = 0; idx < pMapsCount; idx++)
                {
                    IMap pMap = pMaps[idx];
                    // Each call appends a new tracker, so callers unsubscribe first; otherwise the
                    // trackers of earlier calls would keep firing alongside the new ones.
                    SubscribeMapCollectionsChanged(pMap);
                    // Only when the flag is true are the layers already in the map scanned for
                    // stale extensions; either way, layers added later are handled through the
                    // tracker's ItemAdded event.
                    if (addFullXmlInConcordance)
                    this.AddHideTools(pMap, activeDoc);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + ": Error in Add item event handling proceedure");
            }
        }

        private void SubscribeMapCollectionsChanged(IMap pMap)
        {
            // The tracker is kept in trackerList, so that the handler can be detached again later.
            ActiveViewEventManager pTracker = new ActiveViewEventManager(pMap);
            pTracker.ItemAdded += pTracker_ItemAdded;
            trackerList.Add(pTracker);
        }

        private void UnSubscribeMapCollectionsChanged()
        {
            for (int i = 0; i < trackerList.Count; i++)
            {
                // Detaching the handler before the entry is dropped means a tracker that outlives
                // the list can no longer call back into this extension.
                trackerList[i].ItemAdded -= pTracker_ItemAdded;
                trackerList[i] = null;
            }
            trackerList.Clear();
        }

        private void pTracker_ItemAdded(object sender, object item)
        {
            // Items that do not implement ILayerExtensions reach SubscribeToStaleRenderers as null
            // and are ignored there. No IDocumentDirty is passed, so removals on newly added items
            // do not mark the document dirty.
            SubscribeToStaleRenderers(item as ILayerExtensions, null);
            CheckEmbeddedMetadata(item);
        }

        /// <summary>
        /// Creates thread to copy the plugins if they are required in the folder temp
        /// </summary>
        private void ExtractingPlugin()
        {
            try
            {
                // A background thread keeps file copying off the startup path, and it does not
                // keep the process alive at exit.
                var pluginsThread = new Thread(ExtractingPluginAsync)
                {
                    IsBackground = true,
                    Priority = ThreadPriority.Normal,
                    Name = "Extracting Plugins"
                };

                // The apartment state must be set before Start; setting it afterwards throws.
                pluginsThread.SetApartmentState(ApartmentState.STA);
                pluginsThread.Start();
            }
            catch (Exception ex)
            {
                // This catch covers only creating and starting the thread, not the copying work,
                // which runs on the new thread.
                Logger.Error(ex, "An issue has occurred in plugins_license_check");
            }
        }

        /// <summary>
        /// Async method to copy the plugin
        /// </summary>
        private static void ExtractingPluginAsync()
        {
            // path in the module folder to inspect
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Source folder is "temp\plugins" under the folder of the executing assembly; when
            // that folder is absent, nothing happens.
            var tempPlugins = Path.Combine(Path.Combine(location, "temp"), "plugins");

            if (!Directory.Exists(tempPlugins)) return;

            // Target is %APPDATA%\SoldeVik\Pro\plugins for the current user, created on demand.
            string targetDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"SoldeVik","Pro","plugins");

            if (!Directory.Exists(targetDir))
                Directory.CreateDirectory(targetDir);

            // Only files with the .cct extension that sit directly in the source folder are
            // copied; subfolders are not searched.
            string[] files = Directory.GetFiles(tempPlugins, "*.cct");

            for (int i = 0; i < files.Length; i++)
            {
                var sourceFile = files[i];
                var fileName = Path.GetFileName(sourceFile);
               
                    var destinationFile = Path.Combine(targetDir, fileName);
                    try
                    {
                        // Files already present in the target are never overwritten, so a changed
                        // file in the source folder does not replace an earlier copy.
                        if (!File.Exists(destinationFile))
                            File.Copy(sourceFile, destinationFile);
                    }
                    catch (Exception ex)
                    {
                        // The per-file catch logs the failing pair and lets the remaining files
                        // continue.
                        Logger.Error(ex, "Failed to copy cct", sourceFile, destinationFile);
                    }
                
            }
        }

        /// <summary>
        /// Re-subscribes to the maps of a new document.
        /// </summary>
        /// <param name="data">The document.</param>
        private void NewDocumentHanlder(object data)
        {
            // Trackers of the previous document's maps are dropped first. The false argument
            // subscribes the new maps without scanning their existing layers.
            UnSubscribeMapCollectionsChanged();
            this.AddItemHandler(data as IMxDocument, false);
        }

        /// <summary>
        /// Adds the menu items and re-subscribes to the maps of the opened document.
        /// </summary>
        /// <param name="data">The document.</param>
        private void ToolsMenuItemsHandler(object data)
        {
            // Order matters here: old trackers are removed, then the menus are built, and then the
            // maps are subscribed with a full scan of existing layers (true), which can remove
            // extensions and mark the document dirty.
            UnSubscribeMapCollectionsChanged();

            AddMenuItems();

            AddItemHandler(data as IMxDocument, true);

            ExtensionInit();
        }

        /// <summary>
        /// This function restore tool bar items if necessery by using several named potitions
        /// </summary>
        public void RestoreToolbarItems()
        {
            // Takes a snapshot of the toolbar's present items in the same shape as the saved
            // favorites, so that the two can be compared.
            var currentItems = SoldeVikToolBarManager.GetToolBarItems()
                .Select(toolBarItem => new FavoriteItem
                {
                    Group = toolBarItem.Group,
                    Name = toolBarItem.Name,
                    Guid = toolBarItem.ID.Value.ToString(),
                    Index = toolBarItem.Index,
                })
                .ToArray();

            // With no saved favorites yet, the current layout becomes the saved one and the
            // toolbar is left as it is.
            if (!FavoritesToolsManager.GetFavoriteItems().Any())
            {
                FavoritesToolsManager.AddRange(currentItems); // we have no items yet
                return;
            }

            // When the saved favorites match the current items, the toolbar is left untouched.
            if (FavoritesToolsManager.CompareFavorites(currentItems))
                return; // "Pinned items do not need to be updated

            // The toolbar stays hidden while it is cleared and rebuilt, and it is shown again at
            // the end.
            SoldeVikToolBarManager.HideToolbar();

            // The saved list is read before Clear, so the items can be rebuilt from it.
            var originalItems = FavoritesToolsManager.GetFavoriteItems();

            // clean and restore
            SoldeVikToolBarManager.Clear();

            foreach (var savedItem in originalItems)
            {
                // Saved items are inserted again in saved order, and each takes back its saved
                // Group flag. The saved Index is not used; the order of the list decides the
                // positions.
                SoldeVikToolBarManager.Insert(new Guid(savedItem.Guid)).Group = savedItem.Group;
            }

            SoldeVikToolBarManager.Insert(new Guid(originalItems.Last().Guid));
            SoldeVikToolBarManager.GetToolBarItems().Last().Delete();

            SoldeVikToolBarManager.ShowToolbar();
        }

        /// <summary>
        /// Finds the tools menu.
        /// </summary>
        private ICommandBar FindToolsMenu()
        {
            try
            {
                // The Find flags (false, false) search without recursion and without creating the
                // bar. The cast throws when the found item is not a command bar, and that case,
                // like any other failure, returns null after logging.
                UID menuUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 58423), 0);
                 
                return (ICommandBar)Application.Document.CommandBars.Find(menuUid, false, false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + ": Error during selecting the tools menu.");
                return null;
            }
        }
        
        /// <summary>
        /// Removes the stale layer extensions from all layers of the map.
        /// </summary>
        private void AddHideTools(IMap hookMap, IMxDocument hookDoc)
        {
            // The document is marked dirty through this interface only when it implements
            // IDocumentDirty; otherwise removals happen without marking.
            IDocumentDirty iDocumentDirty = hookDoc as IDocumentDirty;

            var geoDataLayerExtensionComid = typeof(ILayerExtensions).GUID;
            // Filters layers by the ILayerExtensions interface ID in braced form ("B"). The true
            // argument makes GetLayers also return matching layers nested in group layers.
            UID geodataLayerExtensionUID = UIDUtils.MakeUid(geoDataLayerExtensionComid.ToString("B"), Position: 0);
            var layerList = hookMap.GetLayers(geodataLayerExtensionUID, true, null);

            foreach (var layer in layerList)
            {
                var geoDataLayerExtension = (ILayerExtensions)layer;
                // Each layer has its own try, so one failing layer does not stop the scan of the
                // rest.
                try
                {
                    SubscribeToStaleRenderers(geoDataLayerExtension, iDocumentDirty);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, Name + ": Error while adding hide tools.");
                }
            }
        }
        
        /// <summary>
        /// Removes the layer extensions whose state is not empty.
        /// </summary>
        private void SubscribeToStaleRenderers(ILayerExtensions layerExtensions, IDocumentDirty iDocumentDirty = null)
        {
            // Null input and layers without extensions return before anything is logged.
            if (layerExtensions == null)
                return;

            int extensionCount = layerExtensions.ExtensionCount;
            if (extensionCount <= 0)
                return;

            var layer = layerExtensions as ILayer;
            // Layers that are not ILayer are logged with an empty name.
            var name = layer?.Name ?? string.Empty;
            Logger.Info(string.Format("{0} {1} Checking ILayerExtensions - size is {2}", Name, name, extensionCount));

            // Walks from the last index down, because RemoveExtension shifts later entries. With
            // three extensions, removing index 2 and then 0 leaves index 1 intact, whereas a
            // forward walk that removed 0 would move 1 to 0 and skip it.
            for (int extCounter = extensionCount - 1; extCounter >= 0; extCounter--)
            {
                var ext = layerExtensions.Extension[extCounter];
                var checkState = ext as IPersist;

                string groupName = string.Empty;

                // The ProgID is looked up only to label the log lines. Extensions that are not
                // IPersist, and failed lookups, leave groupName empty.
                if (checkState != null)
                {
                    var uid = ComIDs.GetClassId(checkState);

                    try
                    {
                        // The P/Invoke declares PreserveSig = false, so a failing HRESULT from
                        // ole32 arrives as an exception, which the catch here logs.
                        groupName = ProgIDFromCLSID(ref uid);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, Name + ": Something happened trying to map the class ID  " + uid.ToString("B") + " to ProgID");
                    }
                }

                var stalinfo = ext as IXtLayerExtensionState;

                // Only extensions that implement IXtLayerExtensionState and report IsEmpty ==
                // false are removed; all others stay and are merely logged.
                if (stalinfo != null && !stalinfo.IsEmpty)
                {
                    layerExtensions.RemoveExtension(extCounter);
                    // Marks the document dirty only when a document was supplied, which is the
                    // case during the full scan from AddItemHandler(IMap overload) and not for
                    // items added later.
                    iDocumentDirty?.SetDirty();
                    Logger.Info("ILayerExtensions " + groupName + " removed");
                }
                else
                {
                    Logger.Info("ILayerExtensions " + groupName);
                }
            }
        }
        
        private static void CheckEmbeddedMetadata(object e)
        {
            // Counts only feature layers whose feature class GpxUtils recognises as GPX; each
            // match adds 1 to the AddGpx counter before the properties are released.
            if (!(e is IFeatureLayer layer)) return;
            if (!GpxUtils.IsGpx(layer.FeatureClass)) return;
            StatisticsRegistry.IncrementValue("IxdaVan", StatisticsPropertyType.AddGpx, 1);
            StatisticsRegistry.ReleaseProperties("IxdaVan", false);
        }

        /// <summary>
        /// This function does the main job if this class - it adds the proper commands into different context menus.
        /// </summary>
        private void AddHideTools(IGxSelection selection, ref object initiator)
        {
            if (selection == null)
                return;

            // Uses the first selected object and falls back to the current location when nothing
            // is selected.
            IGxObject gxObject = selection.SelectedObjects.AsEnumerable().FirstOrDefault();
            if (gxObject == null)
                gxObject = selection.Location;

            // Invalid objects and GeoRSS objects get no additions.
            if (gxObject == null || !gxObject.IsValid)
                return;
            if (GeoRssUtils.IsGeoRssObject(gxObject))
                return;

            // The two flags are computed independently. An object matching both lists is treated
            // as a data object below, because the container-only branch requires !isDataObject.
            bool isDataObject =
                gxObject is IGxDataset
                || gxObject is IGxDatabase
                || gxObject is IGxLocator
                || gxObject is IGxDocument
                || gxObject is IGxLayer
                || gxObject is IGxMap;

            bool isContainerObject =
                gxObject is IGxGPToolbox
                || gxObject is IGxGPTool
                || gxObject is IGxFolder
                || gxObject is IGxFolderConnections
                || gxObject is IGxObjectContainer
                || gxObject is IGxExcelFile
                || gxObject is IGxFile;

            if (!isDataObject && !isContainerObject)
                return;

            var gxObjectUi = gxObject as IGxObjectUI;
            if (gxObjectUi == null)
                return;

            UID contextMenuUid;
            // Some catalog objects throw NotImplementedException from ContextMenu; that case is
            // treated the same as having no context menu.
            try
            {
                contextMenuUid = gxObjectUi.ContextMenu;
            }
            catch (NotImplementedException)
            {
                return;
            }

            if (contextMenuUid == null)
                return;

            ICommandBar iCommandBar =
                    Application.Document.CommandBars.Find(contextMenuUid, false, false) as ICommandBar;
            if (iCommandBar == null)
                return;

            // The configuration switch is checked after the menu lookup; when it is off, nothing
            // is added to the context menu.
            if (!Configs.Instance.Behavior.AddSoldeVikCommands)
                return;

            // Container-only objects such as folders, toolboxes or plain files receive just the
            // SoldeVik group.
            if (!isDataObject & isContainerObject)
            {
                AddXTraceToolGroup(iCommandBar);
            }
            else
            {
                UID gxGxGpUtilitiesUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 62193), 1);
                var extToolsGroup = iCommandBar.Find(gxGxGpUtilitiesUid, true);

                // For non-Pro data objects that lack the group, it is inserted at the position of
                // the reference category item (pushing that item down), or at the end when that
                // item is missing. It starts a new group only when the reference item was found.
                if (!ArcGISProUtils.IsArcGISProObject(gxObject) && extToolsGroup == null)
                {
                    UID gxGpUtilitiesCategoryUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 60576), 0);
                    var gxGpUtilitiesCategory = iCommandBar.Find(gxGpUtilitiesCategoryUid, true);
                    object index = gxGpUtilitiesCategory != null ? (object)gxGpUtilitiesCategory.Index : Type.Missing;
                    extToolsGroup = iCommandBar.Add(gxGxGpUtilitiesUid, ref index);
                    extToolsGroup.Group = gxGpUtilitiesCategory != null;
                }

                AddXTraceToolGroup(iCommandBar);

                // Databases also get a second group, inserted at the current index of
                // extToolsGroup so that it sits directly above it, or at the end when
                // extToolsGroup is null. It is added only when that second group is not already in
                // the menu.
                if (gxObject is IGxDatabase)
                {
                    UID gxAnotherGroupUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 62224), 1);
                    if (iCommandBar.Find(gxAnotherGroupUid, true) == null)
                    {
                        object index = extToolsGroup != null ? (object)extToolsGroup.Index : Type.Missing;
                        iCommandBar.Add(gxAnotherGroupUid, ref index).Group = extToolsGroup != null;
                    }
                }
            }

            // ArcGIS Pro objects get the ToolManager entries in addition to whatever either branch
            // above added.
            if (ArcGISProUtils.IsArcGISProObject(gxObject, default(ArcGISProUtils.GxObjectType)))
                AddToolManagerContextMenu(iCommandBar);
        }

        /// <summary>
        /// Adds the SoldeVik group into the context menu.
        /// </summary>
        /// <param name="catalogContextMenuBar"></param>
        private void AddXTraceToolGroup(ICommandBar catalogContextMenuBar)
        {
            UID extToolsMenuUIDUID = UIDUtils.MakeUid(LabelTexts.SubtitleText, 1);
            // Returns early when the group is already in the menu, so repeated selections never
            // add it twice.
            if (catalogContextMenuBar.Find(extToolsMenuUIDUID, true) != null)
                return;

            UID refItemUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 60576), 0);
            ICommandItem refItemCVIT = catalogContextMenuBar.Find(refItemUid, true);

            // The group goes in at the reference item's position, before that item, or at the end
            // when the reference item is missing; it always starts a group.
            object index = refItemCVIT != null ? (object)refItemCVIT.Index : Type.Missing;
            catalogContextMenuBar.Add(extToolsMenuUIDUID, ref index).Group = true;
        }

        /// <summary>
        /// Adds the ToolManager callback menues.
        /// </summary>
        private void AddToolManagerContextMenu(ICommandBar iCommandBar)
        {
            // Both additions below use index 0, so each new entry goes to the top of the menu.
            object index = 0;

            UID extToolsMenuUIDUID = UIDUtils.MakeUid(LabelTexts.ExtraText, 0);
            if (iCommandBar.Find(extToolsMenuUIDUID, true) == null)
            {
                // Marking the current first item as a group start puts a separator between it and
                // the entry inserted above it. If both entries are missing, the menu ends up as
                // [favorites, extra, old first item, …].
                iCommandBar[0].Group = true;
                iCommandBar.Add(extToolsMenuUIDUID, ref index);
            }

            UID favoritesUid = UIDUtils.MakeUid(LabelTexts.DescriptionText, 0);
            if (iCommandBar.Find(favoritesUid, true) == null)
                iCommandBar.Add(favoritesUid, ref index);
        }

        /// <summary>
        /// Adds all the SoldeVik menu items if this is allowed by the configuration.
        /// </summary>
        private void AddMenuItems()
        {
            // Every step below is skipped together when this switch is off; the same switch also
            // gates the catalog context-menu additions in AddHideTools(IGxSelection).
            if (!Configs.Instance.Behavior.AddSoldeVikCommands)
                return;

            AddEditTOCMenu();
            AddEditFreehandTool();
            AddSecondaryCascadeMenu();
            AddDMDynamicMenues();
            AddSoldeVikGroupToMenus();
            AddConfigurationGroups();
            AddOptionalMenus();
            AddSoldeVikGroupToMainMenu();
            AddToolPaletteMenus();
            AddToolbarGroups();
            AddCommandToMenus();
        }

        private void AddToolbarGroups()
        {
            try
            {
                // The second argument of MakeUid is the subtype, so the same identifier with a
                // different subtype, such as 7 here and 21 below, refers to a different item.
                UID fallbackAnchorId = UIDUtils.MakeUid(StringLookup.Decrypt("", 62631), 7);
                UID anchorId = UIDUtils.MakeUid(StringLookup.Decrypt("", 59316), 21);
                UID firstBarId = UIDUtils.MakeUid(StringLookup.Decrypt("", 57785), 0);
                UID secondBarId = UIDUtils.MakeUid(StringLookup.Decrypt("", 59740), 0);
                UID thirdBarId = UIDUtils.MakeUid(StringLookup.Decrypt("", 63168), 0);
                UID groupId = UIDUtils.MakeUid(StringLookup.Decrypt("", 60413), 0);
                UID secondCommandId = UIDUtils.MakeUid(StringLookup.Decrypt("", 59029), 0);
                UID thirdCommandId = UIDUtils.MakeUid(StringLookup.Decrypt("", 63727), 0);
                UID[] barIds = { firstBarId, secondBarId, thirdBarId };

                // All three bars are handled alike, and each has its own try, so a failure on one
                // bar does not skip the others.
                foreach (UID barId in barIds)
                {
                    try
                    {
                        ICommandBar commandBar = Application.Document.CommandBars.Find(barId, false, false) as ICommandBar;
                        if (commandBar == null)
                            continue;

                        object index = Type.Missing;
                        ICommandItem groupItem = commandBar.Find(groupId, true);
                        if (groupItem == null)
                        {
                            // The group goes in after the end of the anchor's group. When that
                            // anchor is absent (0), the fallback anchor is tried, and when both
                            // are absent the group is appended at the end through Type.Missing.
                            int position = GetGroupEndIndex(commandBar, anchorId);
                            if (position == 0)
                                position = GetGroupEndIndex(commandBar, fallbackAnchorId);
                            index = position > 0 ? (object)position : Type.Missing;
                            groupItem = commandBar.Add(groupId, ref index);
                        }
                        // The group flag is set even on a group item that already existed.
                        groupItem.Group = true;

                        // Chains positions: with the group at 5, the second command goes to 6 and
                        // the third to 7. Commands that already exist are found wherever they are
                        // and are not moved.
                        index = groupItem.Index + 1;
                        ICommandItem secondItem = commandBar.Find(secondCommandId, true);
                        if (secondItem == null)
                            secondItem = commandBar.Add(secondCommandId, ref index);

                        index = secondItem.Index + 1;
                        if (commandBar.Find(thirdCommandId, true) == null)
                            commandBar.Add(thirdCommandId, ref index);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, Name + StringLookup.Decrypt("", 60278));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + StringLookup.Decrypt("", 59492));
            }
        }

        private void AddEditTOCMenu()
        {
            // The setting decides only the first three menus; the representation menu is processed
            // regardless of it.
            bool replaceInTOCContextMenu = Configs.Instance.SmartAddData.ReplaceInTOCContextMenu;
            string caption1 = StringLookup.Decrypt("", 57538);
            string[] contextMenuUids =
                                    {
                                       "{44225986-5C20-450b-BAC1-8019A01B0102}",        // MxCmty_LayerStandardMenu
                                       "{69292DFA-3385-4CEE-BA53-CA155F87BBB8}",        // MxCmty_TableStandardMenu
                                       "{F59E6F3A-485A-4E57-AFFA-D798CF1A9824}",        // MxCmty_FeatureLayerStandardMenu
                                       "{37A701D5-3CA3-4113-8A42-22950997F4F2}"         // MxCmty_FeatureLayerRepresentationMenu
                                    };

            for (int count = 0; count < contextMenuUids.Length; count++)
            {
                string uidString = contextMenuUids[count];
                //special condition for MxCmty_FeatureLayerRepresentationMenu so it is always replaced
                bool isRepresentationMenu = string.Compare(uidString, "{37A701D5-3CA3-4113-8A42-22950997F4F2}", true) == 0;
                if (!replaceInTOCContextMenu && !isRepresentationMenu)
                    continue;

                try
                {
                    UID mapTocMenuComponent = UIDUtils.MakeUid(uidString, 0);
                    ICommandBar iCommandBar = Application.Document.CommandBars.Find(mapTocMenuComponent, false, false) as ICommandBar;
                    if (iCommandBar == null)
                        continue;

                    // The last argument is false only for the representation menu and true for the
                    // other three.
                    UIElementsFactory.AddCommandInBar(iCommandBar, caption1, false, "{1B83553B-A0EB-4FE9-A908-AF4F07B20A23}", !isRepresentationMenu);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, Name + ": Error during adding dm open with in to the context menues: ");
                }
            }
        }

        private void AddToolPaletteMenus()
        {
            try
            {
                string[] menuUids =
                {
                    StringLookup.Decrypt("", 59438),
                    StringLookup.Decrypt("", 58484),
                    StringLookup.Decrypt("", 59404),
                    StringLookup.Decrypt("", 58030),
                    StringLookup.Decrypt("", 58736),
                    "{69292DFA-3385-4CEE-BA53-CA155F87BBB8}",
                    "{F59E6F3A-485A-4E57-AFFA-D798CF1A9824}",
                    StringLookup.Decrypt("", 60203)
                };
                UID defaultAnchorId = UIDUtils.MakeUid(StringLookup.Decrypt("", 59316), 3);
                UID specialAnchorId = UIDUtils.MakeUid(StringLookup.Decrypt("", 62631), 2);
                // One palette command is created before the loop and shared by all menus. If the
                // created object is not an IToolPalette, the cast throws and the outer catch
                // abandons every menu.
                ICommand paletteCommand = (ICommand)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 57450))));
                IToolPalette toolPalette = (IToolPalette)paletteCommand;
                UID followingCommandId = UIDUtils.MakeUid(StringLookup.Decrypt("", 60876), 0);

                foreach (string menuUid in menuUids)
                {
                    try
                    {
                        UID menuId = UIDUtils.MakeUid(menuUid, 0);
                        ICommandBar commandBar = Application.Document.CommandBars.Find(menuId, false, false) as ICommandBar;
                        if (commandBar == null)
                            continue;

                        // Exactly one menu, identified by the same StringLookup.Decrypt string
                        // that appears last in the list, uses the special anchor; all the others
                        // use the default anchor.
                        UID anchorId = menuUid == StringLookup.Decrypt("", 60203) ? specialAnchorId : defaultAnchorId;
                        // Unlike AddToolbarGroups, a 0 from GetGroupEndIndex (anchor absent) is
                        // used as it is, so the palette submenu then goes to the very top of the
                        // menu.
                        object index = GetGroupEndIndex(commandBar, anchorId);
                        ICommandBar paletteMenu = commandBar.CreateMenu(paletteCommand.Caption, ref index);
                        ICommandItem paletteMenuItem = (ICommandItem)paletteMenu;
                        paletteMenuItem.Group = true;

                        // Palette entries are appended to the submenu in palette order, and blank
                        // IDs are skipped.
                        int itemCount = toolPalette.PaletteItemCount;
                        for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                        {
                            string itemUid = toolPalette.get_PaletteItem(itemIndex);
                            if (string.IsNullOrWhiteSpace(itemUid))
                                continue;

                            UID itemId = UIDUtils.MakeUid(itemUid, 0);
                            object missing = Type.Missing;
                            paletteMenu.Add(itemId, ref missing);
                        }

                        // The following command is inserted right after the palette submenu only
                        // when it appears nowhere in the menu, including nested menus.
                        if (commandBar.Find(followingCommandId, true) == null)
                        {
                            index = paletteMenuItem.Index + 1;
                            commandBar.Add(followingCommandId, ref index);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, Name + StringLookup.Decrypt("", 59841));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + StringLookup.Decrypt("", 59841));
            }
        }

        private void AddConfigurationGroups()
        {
            UID parentGroupId = UIDUtils.MakeUid(StringLookup.Decrypt("", 58822), 0);
            UID childCommandId = UIDUtils.MakeUid(StringLookup.Decrypt("", 58477), 0);
            UID firstAnchorId = UIDUtils.MakeUid(StringLookup.Decrypt("", 59048), 0);
            UID secondAnchorId = UIDUtils.MakeUid(StringLookup.Decrypt("", 60754), 0);
            UID subMenuId = UIDUtils.MakeUid(LabelTexts.TitleText, 0);
            UID extraCommandId = UIDUtils.MakeUid(LabelTexts.SubtitleText, 2);

            AddGroupToBar(StringLookup.Decrypt("", 59438), firstAnchorId);
            AddGroupToBar(StringLookup.Decrypt("", 60203), secondAnchorId);

            // The local function captures the UIDs declared above, so both bars get the same
            // group, child, submenu and extra command; only the anchor differs.
            void AddGroupToBar(string barUid, UID anchorId)
            {
                try
                {
                    UID barId = UIDUtils.MakeUid(barUid, 0);
                    ICommandBar commandBar = Application.Document.CommandBars.Find(barId, false, false) as ICommandBar;
                    if (commandBar == null)
                        return;

                    // The group goes in at the end of the anchor's group, or at index 0 (the top)
                    // when the anchor is absent.
                    object index = GetGroupEndIndex(commandBar, anchorId);

                    ICommandItem groupItem = commandBar.Find(parentGroupId, true);
                    if (groupItem == null)
                        groupItem = commandBar.Add(parentGroupId, ref index);
                    // The group flag is set only when the group is not the first item, so no
                    // separator appears at the very top.
                    groupItem.Group = groupItem.Index > 0;

                    index = groupItem.Index + 1;
                    ICommandItem childItem = commandBar.Find(childCommandId, true);
                    // The child must sit directly next to the group. With the group at 4 and an
                    // existing child at 9, the distance is 5, so the child is deleted and added
                    // again at 5; a child at 3 or 5 stays where it is.
                    if (childItem == null)
                    {
                        commandBar.Add(childCommandId, ref index);
                    }
                    else if (Math.Abs(childItem.Index - groupItem.Index) > 1)
                    {
                        childItem.Delete();
                        commandBar.Add(childCommandId, ref index);
                    }

                    // The submenu and the extra command are looked up only at the top level
                    // (false), unlike the recursive searches above. When all four items are new,
                    // they end up at group+0 to group+3.
                    index = groupItem.Index + 2;
                    ICommandItem subMenuItem = commandBar.Find(subMenuId, false);
                    if (subMenuItem == null)
                        subMenuItem = commandBar.Add(subMenuId, ref index);
                    subMenuItem.Group = true;

                    index = groupItem.Index + 3;
                    if (commandBar.Find(extraCommandId, false) == null)
                        commandBar.Add(extraCommandId, ref index);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, Name + StringLookup.Decrypt("", 62087));
                }
            }
        }

        private void AddSoldeVikGroupToMenus()
        {
            // Ten menus, one of them given as a literal GUID, receive the same three items: group,
            // title and subtitle.
            var menuUids = new List<string>
            {
                StringLookup.Decrypt("", 58057),
                StringLookup.Decrypt("", 59438),
                StringLookup.Decrypt("", 59404),
                StringLookup.Decrypt("", 58030),
                StringLookup.Decrypt("", 58736),
                StringLookup.Decrypt("", 58570),
                StringLookup.Decrypt("", 58978),
                StringLookup.Decrypt("", 61865),
                StringLookup.Decrypt("", 58484),
                "{69292DFA-3385-4CEE-BA53-CA155F87BBB8}"
            };
            UID titleUid = UIDUtils.MakeUid(LabelTexts.TitleText, 0);
            UID subtitleUid = UIDUtils.MakeUid(LabelTexts.SubtitleText, 2);
            UID groupUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 62193), 2);
            UID anchorUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 59316), 9);

            foreach (string menuUid in menuUids)
            {
                try
                {
                    UID menuId = UIDUtils.MakeUid(menuUid, 0);
                    ICommandBar commandBar = Application.Document.CommandBars.Find(menuId, false, false) as ICommandBar;
                    if (commandBar == null)
                        continue;

                    // A menu that already contains the group is skipped completely, so repeated
                    // calls add nothing.
                    if (commandBar.Find(groupUid, true) != null)
                        continue;

                    ICommandItem anchorItem = commandBar.Find(anchorUid, true);
                    // The group is inserted at the anchor's position, before the anchor. With the
                    // anchor at 7, the group goes to 7, the title to 8 and the subtitle to 9, and
                    // the anchor moves to 10.
                    object index = anchorItem != null ? (object)anchorItem.Index : Type.Missing;

                    ICommandItem groupItem = commandBar.Add(groupUid, ref index);
                    groupItem.Group = true;
                    index = groupItem != null ? (object)(groupItem.Index + 1) : Type.Missing;

                    ICommandItem titleItem = commandBar.Add(titleUid, ref index);
                    titleItem.Group = true;
                    index = titleItem != null ? (object)(titleItem.Index + 1) : Type.Missing;

                    commandBar.Add(subtitleUid, ref index);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, Name + StringLookup.Decrypt("", 59218));
                }
            }
        }

        /// <summary>
        /// Adds the edit freehand tool.
        /// </summary>
        private void AddEditFreehandTool()
        {
            try
            {
                // The edit tool group is added to this menu only once, since an existing copy
                // anywhere in the menu stops the method.
                UID toolsMenuUID = UIDUtils.MakeUid(StringLookup.Decrypt("", 58634), 0);
                ICommandBar toolsMenu = Application.Document.CommandBars.Find(toolsMenuUID, false, false) as ICommandBar;
                if (toolsMenu == null)
                    return;

                UID editToolGroupUIDUID = UIDUtils.MakeUid("{AF30B23F-A0ED-497A-BF36-ECE27E7F710C}", 2);
                if (toolsMenu.Find(editToolGroupUIDUID, true) != null)
                    return;

                UID editToolbarUIDUID = UIDUtils.MakeUid("{DD1E6996-E13F-11d2-A9CE-0000F8751720}", 8);
                ICommandItem editToolbarCategoryMenuBarItem = toolsMenu.Find(editToolbarUIDUID, true);

                // The group goes directly after the item with subtype 8, or at the end of the menu
                // when that item is absent.
                object index = editToolbarCategoryMenuBarItem == null ? Type.Missing : (object)(editToolbarCategoryMenuBarItem.Index + 1);
                toolsMenu.Add(editToolGroupUIDUID, ref index);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + StringLookup.Decrypt("", 60806));
            }
        }

        /// <summary>
        /// Adds the DM dynamic menues.
        /// </summary>
        private void AddDMDynamicMenues()
        {
            try
            {
                UID commandBarUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 59438), 0);
                ICommandBar commandBar = Application.Document.CommandBars.Find(commandBarUid, false, false) as ICommandBar;
                if (commandBar == null)
                    return;

                UID anchorUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 59709), 0);
                // Position is the end of the anchor's group, or 0 (the top) when the anchor is
                // absent.
                object index = GetGroupEndIndex(commandBar, anchorUid);

                // The instance is created only to read its Caption for the cascade submenu; the
                // submenu is then filled by UID.
                IMultiItem cascadeMenu = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 63177)))) as IMultiItem;
                if (cascadeMenu == null)
                    return;

                ICommandBar cascadeMenuHost = commandBar.CreateMenu(cascadeMenu.Caption, ref index);
                ((ICommandItem)cascadeMenuHost).Group = true;

                // Type.Missing is passed to every Add below, so each item is appended in order,
                // and the last entry added is the same identifier used to create cascadeMenu.
                index = Type.Missing;

                cascadeMenuHost.Add(UIDUtils.MakeUid(StringLookup.Decrypt("", 60666), 0), ref index);
                cascadeMenuHost.Add(UIDUtils.MakeUid(StringLookup.Decrypt("", 63177), 0), ref index);

                // Each sub-menu is titled with the caption of its own instance and filled with the
                // same identifier. If an instance cannot be created as IMultiItem, reading its
                // Caption throws, the catch logs it, and the sub-menus after it are not built.
                IMultiItem firstSubMenu = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 59323)))) as IMultiItem;
                cascadeMenuHost.CreateMenu(firstSubMenu.Caption, ref index)
                               .Add(UIDUtils.MakeUid(StringLookup.Decrypt("", 59323), 0), ref index);

                IMultiItem secondSubMenu = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 58753)))) as IMultiItem;
                cascadeMenuHost.CreateMenu(secondSubMenu.Caption, ref index)
                               .Add(UIDUtils.MakeUid(StringLookup.Decrypt("", 58753), 0), ref index);

                IMultiItem thirdSubMenu = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 60587)))) as IMultiItem;
                cascadeMenuHost.CreateMenu(thirdSubMenu.Caption, ref index)
                               .Add(UIDUtils.MakeUid(StringLookup.Decrypt("", 60587), 0), ref index);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + ": Error during adding DM dinamic menues.");
            }
        }

        private void AddSecondaryCascadeMenu()
        {
            try
            {
                UID commandBarUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 59438), 0);
                ICommandBar commandBar = Application.Document.CommandBars.Find(commandBarUid, false, false) as ICommandBar;
                if (commandBar == null)
                    return;

                // Anchor with subtype 5; a 0 from GetGroupEndIndex places the cascade submenu at
                // the top of the bar.
                UID anchorUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 60382), 5);
                object index = GetGroupEndIndex(commandBar, anchorUid);

                IMultiItem cascadeMenu = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 60130)))) as IMultiItem;
                if (cascadeMenu == null)
                    return;

                ICommandBar cascadeMenuHost = commandBar.CreateMenu(cascadeMenu.Caption, ref index);
                ((ICommandItem)cascadeMenuHost).Group = true;

                // The submenu holds a single entry, the same identifier whose instance supplied
                // the caption, appended at the end.
                UID cascadeMenuUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 60130), 0);
                index = Type.Missing;
                cascadeMenuHost.Add(cascadeMenuUid, ref index);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + StringLookup.Decrypt("", 61846));
            }
        }

        private void AddOptionalMenus()
        {
        }

        private void AddSoldeVikGroupToMainMenu()
        {
            try
            {
                UID commandBarUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 62322), 0);
                ICommandBar commandBar = Application.Document.CommandBars.Find(commandBarUid, false, false) as ICommandBar;
                if (commandBar == null)
                    return;

                UID groupUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 62224), 2);
                UID titleUid = UIDUtils.MakeUid(LabelTexts.TitleText, 0);
                UID subtitleUid = UIDUtils.MakeUid(LabelTexts.SubtitleText, 2);

                // Returns early when the group already exists, so the main menu receives it only
                // once.
                if (commandBar.Find(groupUid, true) != null)
                    return;

                UID anchorUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 61303), 1);
                ICommandItem anchorItem = commandBar.Find(anchorUid, true);
                // Unlike AddSoldeVikGroupToMenus, insertion starts one position after the anchor
                // rather than at its position; without an anchor, everything is appended at the
                // end.
                object index = anchorItem == null ? Type.Missing : (object)(anchorItem.Index + 1);

                ICommandItem groupItem = commandBar.Add(groupUid, ref index);
                // When Add returns no item, index keeps its previous value, so the title lands
                // where the group would have gone.
                if (groupItem != null)
                {
                    groupItem.Group = true;
                    index = groupItem.Index + 1;
                }

                ICommandItem titleItem = commandBar.Add(titleUid, ref index);
                if (titleItem != null)
                    titleItem.Group = true;

                index = titleItem != null ? (object)(titleItem.Index + 1) : Type.Missing;
                commandBar.Add(subtitleUid, ref index);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + StringLookup.Decrypt("", 57877));
            }
        }

        private void AddCommandToMenus()
        {
            // One command is added to the main bar, to the SoldeVik group of seven menus, and
            // after three anchor groups.
            UID commandUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 59329), 0);

            try
            {
                UID commandBarUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 59438), 0);
                ICommandBar commandBar = Application.Document.CommandBars.Find(commandBarUid, false, false) as ICommandBar;
                if (commandBar != null)
                {
                    UID anchorUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 59709), 0);
                    // One past the end of the anchor's group: if the next group starts at 6, the
                    // command goes to 7, just after that group's first item; without the anchor,
                    // the position is 1.
                    object index = GetGroupEndIndex(commandBar, anchorUid) + 1;
                    ICommandItem commandItem = commandBar.Add(commandUid, ref index);
                    if (commandItem != null)
                        commandItem.Group = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + StringLookup.Decrypt("", 63455));
            }

            var menuUids = new List<string>
            {
                StringLookup.Decrypt("", 58570),
                StringLookup.Decrypt("", 58978),
                StringLookup.Decrypt("", 58030),
                StringLookup.Decrypt("", 58057),
                StringLookup.Decrypt("", 58736),
                StringLookup.Decrypt("", 58484),
                "{69292DFA-3385-4CEE-BA53-CA155F87BBB8}"
            };
            // Same group UID as in AddSoldeVikGroupToMenus, which AddMenuItems calls earlier, so
            // the group is normally already present here.
            UID groupUid = UIDUtils.MakeUid(StringLookup.Decrypt("", 62193), 2);

            foreach (string menuUid in menuUids)
            {
                try
                {
                    UID menuId = UIDUtils.MakeUid(menuUid, 0);
                    ICommandBar menu = Application.Document.CommandBars.Find(menuId, false, false) as ICommandBar;
                    if (menu != null)
                    {
                        ICommandItem groupItem = menu.Find(groupUid, true);
                        // The command is inserted at the group's position, directly above the
                        // group, or appended when the group is absent.
                        object index = groupItem == null ? Type.Missing : (object)groupItem.Index;
                        ICommandItem commandItem = menu.Add(commandUid, ref index);
                        if (commandItem != null)
                            commandItem.Group = true;
                    }
                }
                catch (Exception ex)
                {
                    // The log text is assembled from two StringLookup.Decrypt fragments around the
                    // menu's UID string.
                    Logger.Error(ex, Name + StringLookup.Decrypt("", 61421) + menuUid + StringLookup.Decrypt("", 61172));
                }
            }

            // Each pair gives a menu UID and the UID of the anchor item in that menu.
            var menuAnchors = new List<Tuple<string, string>>
            {
                Tuple.Create(StringLookup.Decrypt("", 57781), StringLookup.Decrypt("", 57702)),
                Tuple.Create(StringLookup.Decrypt("", 59545), StringLookup.Decrypt("", 63293)),
                Tuple.Create(StringLookup.Decrypt("", 59389), StringLookup.Decrypt("", 58406))
            };

            foreach (Tuple<string, string> menuAnchor in menuAnchors)
            {
                string menuUid = menuAnchor.Item1;
                string anchorUidString = menuAnchor.Item2;
                try
                {
                    UID menuId = UIDUtils.MakeUid(menuUid, 0);
                    ICommandBar menu = Application.Document.CommandBars.Find(menuId, false, false) as ICommandBar;
                    if (menu != null)
                    {
                        UID anchorUid = UIDUtils.MakeUid(anchorUidString, 0);
                        // Inserted at the end of the anchor's group, or at the top (0) when that
                        // anchor is absent.
                        object index = GetGroupEndIndex(menu, anchorUid);
                        ICommandItem commandItem = menu.Add(commandUid, ref index);
                        if (commandItem != null)
                            commandItem.Group = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, Name + StringLookup.Decrypt("", 61421) + menuUid + StringLookup.Decrypt("", 61172));
                }
            }
        }

        /// <summary>
        /// Returns the index of the first group item following the passed item, the item count
        /// if there is none, or 0 if the item is not found.
        /// </summary>
        private static int GetGroupEndIndex(ICommandBar commandBar, UID itemUid)
        {
            int index = 0;
            // Group set on an item marks the start of a new group. Example: in a 10-item bar with
            // the anchor at 3 and item 6 flagged Group, the result is 6; with no flagged item
            // after 3, the loop stops at 10, the count. An absent anchor gives 0.
            ICommandItem item = commandBar.Find(itemUid, true);
            if (item == null)
                return index;

            for (index = item.Index + 1; index < commandBar.Count; index++)
            {
                if (commandBar[index].Group)
                    break;
            }

            if (index > commandBar.Count)
                index = commandBar.Count;

            return index;
        }

        /// <summary>
        /// Shows the license notification once when no license is available.
        /// </summary>
        private void ShowLicenseNotification()
        {
            try
            {
                // Nothing is shown while a license with a Lic object is present.
                License license = License.TimeLimitedLicense;
                if (license != null && License.TimeLimitedLicense.Lic != null)
                    return;

                // CreateSubKey opens the key under HKEY_CURRENT_USER, creating it when it is
                // missing.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ConfigurationManager.SoldeVikGeneral))
                {
                    if (key == null)
                        return;

                    // A missing value reads as 0, meaning "not shown yet"; any nonzero value
                    // suppresses the dialog.
                    if (Convert.ToInt32(key.GetValue(StringLookup.Decrypt("", 63637), 0)) != 0)
                        return;

                    var dialog = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 59038)))) as ILicenseNotificationDialog;
                    if (dialog != null)
                        dialog.Show(default(ExportFormat));

                    // The flag is written even when the dialog could not be created, so the
                    // notification is attempted at most once per user. Any failure in this method
                    // is discarded.
                    key.SetValue(StringLookup.Decrypt("", 63637), 1);
                }
            }
            catch
            {
            }
        }

        private static bool IsTrialOrUnpaid()
        {
            bool result = false;
            try
            {
                License license = License.TimeLimitedLicense;
                // Trial, demo and licenses that do not allow paid tools all count as restricted.
                if (license.Trial || license.Demo || !license.PaidToolsAllowed)
                    result = true;
            }
            catch
            {
                // Any exception, including a missing license, is treated as restricted, so the
                // answer errs toward true.
                result = true;
            }
            return result;
        }

        private static bool IsQualityProgramOptedIn()
        {
            return Configs.Instance.Behavior.Statistics.ParticipateInQualityImprovementProgram;
        }

        private static void ShowLicenseDialog()
        {
            // The dialog is created from the same CLSID string as in ShowLicenseNotification and
            // shows the status computed from the current license. Exceptions are not caught here
            // and reach the caller.
            ExportFormat status = LicenseChecker2.GetLicenseStatus(License.TimeLimitedLicense);
            var dialog = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 59038)))) as ILicenseNotificationDialog;
            if (dialog == null)
                return;
            dialog.Show(status);
        }

        #endregion
    }
}
