/*
 * Keeps a catalogue of command-backed actions, grouped under category names, and a set of
 * navigator views that display them. Each command is created against a host hook, wrapped as an
 * action and filed under its category. A navigator added later receives every action with its
 * category name and then loads its own settings. A WinForms timer tick refreshes each action's
 * enabled state while any navigator is visible. Favourite flags are kept per action name under
 * HKCU. AddNavigator, timer ticks and UpdateFavorites all enumerate the category map, so it must
 * be populated before they run; only SaveSettings tolerates a null map.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;

using DorbeLia.AL.Properties;
using BriteTra.Commands;
using IxdaVan;

using MetadataEditor.Toolbar.Commands;

namespace DorbeLia.AL
{
    /// <summary>
    /// Owns the tick subscription, the timer and an AppDomain-wide exception subscription, all of
    /// which are released through Dispose.
    /// </summary>
    public class DorbeLiaManager : IDisposable
    {

        /// <summary>
        /// Public identifier constant in registry-style braced GUID form.
        /// </summary>
        public const string InternalId = "{02E5C7BC-6DFF-481b-AF74-1EC641D51D00}";

        #region class members

        /// <summary>
        /// Registered navigators; the list object doubles as the lock for add, remove and the
        /// tick's visibility check.
        /// </summary>
        private readonly List<IDorbeLia> m_list_navigators;

        /// <summary>
        /// Category name to actions. SortedList enumerates keys in sorted order, so navigators
        /// receive categories alphabetically by the default string comparer, while actions within a
        /// category keep insertion order.
        /// </summary>
        private SortedList<string, List<SoldeVikAction>> m_dicActions;

        private IAppROTEvents_Event m_AppROTEvents;
        /// <summary>
        /// The WinForms timer raises Tick on the thread that pumps its messages, so enabled-state
        /// updates run on the UI thread.
        /// </summary>
        private readonly System.Windows.Forms.Timer m_t = new System.Windows.Forms.Timer();

        #region categories

        /// <summary>
        /// Shared registry root for per-action favourite keys: the configured SoldeVik root, a
        /// backslash, then the toolbox setting.
        /// </summary>
        static readonly string cSoldeVikRegPathRoot = ConfigurationManager.SOLDEVIK_ROOT + @"\" + Settings.Default.cSoldeVikRegPathToolbox;
        /// <summary>
        /// Category display strings from resources; they double as the keys of m_dicActions, so two
        /// categories with equal text would merge into one list.
        /// </summary>
        readonly string cAdvancedEditingCategory = DorbeLia_AL.AdvancedEditingCategory;
        readonly string cNavigationAndReportingCategory = DorbeLia_AL.NavigationAndReportingCategory;
        readonly string cEditorToolbarCategory = DorbeLia_AL.EditorToolbarCategory;
        readonly string cMapAndLayerManagementCategory = DorbeLia_AL.MapAndLayerManagementCategory;
        readonly string cExtractionAndAnalysisCategory = DorbeLia_AL.ExtractionAndAnalysisCategory;
        readonly string cTableManagementCategory = DorbeLia_AL.TableManagementCategory;
        readonly string cDataManagementCategory = DorbeLia_AL.DataManagementCategory;
        readonly string cMetadataManagement = DorbeLia_AL.MetadataManagement;

        #endregion

        #endregion

        #region constructor

        /// <summary>
        /// The handler stays subscribed to AppDomain.UnhandledException until Dispose(true) removes
        /// it.
        /// </summary>
        public DorbeLiaManager()
        {
            m_list_navigators = new List<IDorbeLia>();
            m_t.Tick += TimerOnTick;
            AppDomain.CurrentDomain.UnhandledException += ApplicationOnThreadException;
        }

        #endregion

        #region destructor

        /// <summary>
        /// Runs only if Dispose was never called; Dispose(false) releases nothing and just sets the
        /// disposed flag.
        /// </summary>
        ~DorbeLiaManager()
        {
            Dispose(false);
        }

        #endregion

        #region collect items

        /// <summary>
        /// Periodic refresh of every action's enabled state, skipped while no navigator is visible.
        /// </summary>
        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            try
            {
                // Stopping first and restarting in finally makes the next interval count from the
                // end of this pass, and keeps a nested message loop inside UpdateEnabled from
                // starting an overlapping pass.
                m_t.Stop();
                lock (m_list_navigators)
                {
                    // TrueForAll returns true on an empty list, so with no navigators the pass is
                    // skipped too; the finally block still restarts the timer.
                    if (m_list_navigators.TrueForAll(nav => !nav.Visible))
                        return;
                }

                // need to loop through categories and update the properties
                foreach (var list in m_dicActions.Values)
                {
                    foreach (var action in list)
                    {
                        // One failing action is logged and the loop continues; a thread abort is
                        // reset and ends the pass early, yet the timer still restarts.
                        try { action.UpdateEnabled(); }
                        catch (ThreadAbortException) { Thread.ResetAbort(); return; }
                        catch (Exception e) { Logger.Error(e, "Cannot update enabled state for '{0}'", action.Name); }
                    }
                }
            }
            catch (ThreadAbortException) { Thread.ResetAbort(); }
            finally { m_t.Start(); }
        }

        /// <summary>
        /// Reads each action's favourite flag from HKCU under cSoldeVikRegPathRoot\&lt;action
        /// name&gt;, then lets navigators load their own settings. Actions with the same Name share
        /// one key and so one flag.
        /// </summary>
        private void UpdateFavorites()
        {
            // Only the stored value 1 yields true; a missing value defaults to 0 and so false.
            foreach (var list in m_dicActions.Values)
            {
                foreach (SoldeVikAction action in list)
                {
                    try
                    {
                        string subKeyName = cSoldeVikRegPathRoot + @"\" + action.Name;
                        // CreateSubKey creates the key when it is absent, so reading also leaves
                        // an empty key per action. A non-integer stored value makes the int cast
                        // throw; that is logged and the action keeps its current flag.
                        RegistryKey subRegKey = Registry.CurrentUser.CreateSubKey(subKeyName, RegistryKeyPermissionCheck.ReadSubTree);
                        using (subRegKey)
                        {
                            if (subRegKey != null)
                                action.IsFavorite = (int)subRegKey.GetValue(Resources.SOLDEVIK_REG_IS_FAVORITE_NAME, 0) == 1;
                        }
                    }
                    catch (Exception e) { Logger.Error(e); }
                }
            }

            // Runs after all flags are set, so navigators see the loaded favourites; unlike add
            // and remove, this loop takes no lock.
            foreach (var navigator in m_list_navigators)
                navigator.LoadSettings();
        }

        /// <summary>
        /// Persists navigator settings first, then each action's favourite flag as a 1 or 0 integer
        /// under its name key.
        /// </summary>
        public void SaveSettings()
        {
            // Nothing is saved, not even navigator settings, while the category map is unset.
            if (m_dicActions == null) return;

            //navigators
            foreach (var navigator in m_list_navigators)
                navigator.SaveSettings();

            // Actions sharing a Name share a key, so the last one enumerated wins: if one is a
            // favourite and a later one is not, 0 is stored.
            foreach (var list in m_dicActions.Values)
            {
                foreach (var action in list)
                {
                    try
                    {
                        string subKeyName = cSoldeVikRegPathRoot + @"\" + action.Name;
                        // ReadWriteSubTree is required here, unlike the read-only check in
                        // UpdateFavorites, because the value is written.
                        RegistryKey subRegKey = Registry.CurrentUser.CreateSubKey(subKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                        if (subRegKey != null)
                        {
                            using (subRegKey)
                            {
                                subRegKey.SetValue(Resources.SOLDEVIK_REG_IS_FAVORITE_NAME, action.IsFavorite ? 1 : 0);
                            }
                        }
                    }
                    catch (Exception e) { Logger.Error(e); }
                }
            }
        }

        #endregion

        #region IDorbeLia inplementation

        /// <summary>
        /// Duplicates, as judged by Contains, are ignored; a new navigator is filled with actions
        /// while the lock is held, so a concurrent tick waits until it is complete.
        /// </summary>
        public void AddDorbeLia(IDorbeLia navigator)
        {
            lock (m_list_navigators)
            {
                if (!m_list_navigators.Contains(navigator))
                {
                    m_list_navigators.Add(navigator);
                    AddNavigator(navigator);
                }
            }
        }

        /// <summary>
        /// Removing an unregistered navigator is a silent no-op; actions already handed to it are
        /// not withdrawn.
        /// </summary>
        public void RemoveDorbeLia(IDorbeLia navigator)
        {
            lock (m_list_navigators)
            {
                m_list_navigators.Remove(navigator);
            }
        }

        /// <summary>
        /// A null navigator receives nothing.
        /// </summary>
        private void AddNavigator(IDorbeLia navigator)
        {
            if (navigator == null) return;
            // Each action is passed with its category key, in the map's sorted category order.
            foreach (var categoryItem in m_dicActions)
            {
                string categoryName = categoryItem.Key;
                foreach (var action in categoryItem.Value)
                    navigator.AddAction(action, categoryName);
            }
            // Settings load last, after the navigator holds every action they may refer to.
            navigator.LoadSettings();
        }

        #endregion

        #region private helpers

        /// <summary>
        /// Logs only a fixed resource message; the exception itself is not recorded and the handler
        /// cannot stop the runtime from terminating.
        /// </summary>
        private void ApplicationOnThreadException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Error(Resources.Error_UnhandlableException);
        }

        /// <summary>
        /// Example: the first call for "X" finds no key, stores a new list under "X" and adds the
        /// action; later calls for "X" append to that same list.
        /// </summary>
        protected void AddCommandInGroup(Object hook, ICommand cmd, string groupName)
        {
            // OnCreate runs before wrapping; if it throws, no action is added and the exception
            // reaches the caller's catch, which ends that category's remaining registrations.
            cmd.OnCreate(hook);
            SoldeVikAction action = new SoldeVikAction(cmd);
            List<SoldeVikAction> cmds;
            if (!m_dicActions.TryGetValue(groupName, out cmds))
                m_dicActions[groupName] = cmds = new List<SoldeVikAction>();
            cmds.Add(action);
        }

        #region create specific lists

        /// <summary>
        /// Each Create method registers a fixed list in order; a failure logs and stops the rest of
        /// its group, while earlier entries stay registered.
        /// </summary>
        private void CreateNavigationAndReportingCommands(Object hook)
        {
            try
            {
                AddCommandInGroup(hook, new GoToGoogleMapsCmd(), cNavigationAndReportingCategory);
                AddCommandInGroup(hook, new GoToGoogleEarthCmd(), cNavigationAndReportingCategory);
                AddCommandInGroup(hook, new GoToBingMapsCmd(), cNavigationAndReportingCategory);
                AddCommandInGroup(hook, new GoToOpenStreetMapCmd(), cNavigationAndReportingCategory);
                AddCommandInGroup(hook, new GoToArcGISExplorerCmd(), cNavigationAndReportingCategory);
            }
            catch (Exception e) { Logger.Error(e); }
        }

        /// <summary>
        /// The explicit ICommand casts fail at run time rather than compile time; such a failure is
        /// caught below and cuts the group short like any other.
        /// </summary>
        private void CreateAdvancedEditingCommands(Object hook)
        {
            try
            {
                AddCommandInGroup(hook, (ICommand)new TransferConvertFeaturesCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new Multipart2SinglepartCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new Polygons2PolylinesCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new Polylines2PolygonCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new Points2PolygonCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new Points2PolylineCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new Graphics2ShapesCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new Shapes2CentroidsCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new Features2PointsCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new SplitPolylinesCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new SplitPolygonsCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, (ICommand)new SmoothPolylinesCmdClass(), cAdvancedEditingCategory);
                AddCommandInGroup(hook, new SplitLayerByAttributesCmd(), cAdvancedEditingCategory);
            }
            catch (Exception e) { Logger.Error(e); }
        }

        /// <summary>
        /// Four editor commands; an exception ends the group with the earlier entries kept.
        /// </summary>
        private void CreateEditingCommands(Object hook)
        {
            try
            {
                AddCommandInGroup(hook, (ICommand)new EraseFeaturesCmdClass(), cEditorToolbarCategory);
                AddCommandInGroup(hook, (ICommand)new IdentityCmdClass(), cEditorToolbarCategory);
                AddCommandInGroup(hook, (ICommand)new UpdatePolygonLayerCmdClass(), cEditorToolbarCategory);
                AddCommandInGroup(hook, new CreateIntersectionPointsCmd(), cEditorToolbarCategory);
            }
            catch (Exception e) { Logger.Error(e); }
        }

        /// <summary>
        /// Table commands, mixing cast and directly typed instances; ordering here is the display
        /// order within the category.
        /// </summary>
        private void CreateTableManagementCommands(Object hook)
        {
            try
            {
                AddCommandInGroup(hook, (ICommand)new CalcSizeClass(), cTableManagementCategory);
                AddCommandInGroup(hook, (ICommand)new AddXYCmdClass(), cTableManagementCategory);
                AddCommandInGroup(hook, (ICommand)new AggregateCmdClass(), cTableManagementCategory);
                AddCommandInGroup(hook, (ICommand)new RestructTableCmdClass(), cTableManagementCategory);
                AddCommandInGroup(hook, new Export2ExcelCmd(), cTableManagementCategory);
                AddCommandInGroup(hook, new Export2HtmlCmd(), cTableManagementCategory);
                AddCommandInGroup(hook, new Export2TextCmd(), cTableManagementCategory);
                AddCommandInGroup(hook, new DropFieldsCmd(), cTableManagementCategory);
                AddCommandInGroup(hook, (ICommand)new TableStatisticsCmdClass(), cTableManagementCategory);
                AddCommandInGroup(hook, (ICommand)new SortFeaturesCmdClass(), cTableManagementCategory);
                AddCommandInGroup(hook, (ICommand)new FindDuplicatesCmdClass(), cTableManagementCategory);
            }
            catch (Exception e) { Logger.Error(e); }
        }

        /// <summary>
        /// Six extraction and analysis commands, registered in order, with the same stop-on-failure
        /// handling.
        /// </summary>
        private void CreateExtractionAndAnalysisCommands(Object hook)
        {
            try
            {
                AddCommandInGroup(hook, (ICommand)new CreateContourCmdClass(), cExtractionAndAnalysisCategory);
                AddCommandInGroup(hook, (ICommand)new CreateGridCmdClass(), cExtractionAndAnalysisCategory);
                AddCommandInGroup(hook, (ICommand)new CreateInterpolationGridCmdClass(), cExtractionAndAnalysisCategory);
                AddCommandInGroup(hook, (ICommand)new BuildThiessenPolygonsCmdClass(), cExtractionAndAnalysisCategory);
                AddCommandInGroup(hook, new ExtractRasterValuesCmd(), cExtractionAndAnalysisCategory);
                AddCommandInGroup(hook, new ExtractRasterZonalStatisticsCmd(), cExtractionAndAnalysisCategory);
            }
            catch (Exception e) { Logger.Error(e); }
        }

        /// <summary>
        /// Data management commands; one failure leaves the earlier ones registered.
        /// </summary>
        private void CreateDataManagementCommands(Object hook)
        {
            try
            {
                AddCommandInGroup(hook, (ICommand)new CreateTableCmdClass(), cDataManagementCategory);
                AddCommandInGroup(hook, (ICommand)new CreateFGDBCmdClass(), cDataManagementCategory);
                AddCommandInGroup(hook, (ICommand)new CreatePGDBCmdClass(), cDataManagementCategory);
                AddCommandInGroup(hook, (ICommand)new DeleteDatasetCmdClass(), cDataManagementCategory);
                AddCommandInGroup(hook, (ICommand)new ChangeDatasourcesCmdClass(), cDataManagementCategory);
                AddCommandInGroup(hook, new CreateRandomSamplingPointsCmd(), cDataManagementCategory);
            }
            catch (Exception e) { Logger.Error(e); }
        }

        /// <summary>
        /// The largest group; any failure midway leaves only the commands before it in this
        /// category.
        /// </summary>
        private void CreateMapAndLayerManagementCommands(Object hook)
        {
            try
            {
                AddCommandInGroup(hook, new OpenTableCmd(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new StartEditingLayerCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new ShowNodesCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new ShowDirectionsCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, new CreateFishnetCmd(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new ConvexHullCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new ExportDataCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new Export2KMLCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new ImportFromKMLCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new MxdInfoCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, (ICommand)new IxdaVanCustomizeCmdClass(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, new SmartAddDataCmd(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, new CopyLayerLabelsCmd(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, new CopyLayerSymbologyCmd(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, new CopyLayerPropertiesCmd(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, new PasteLayerPropertiesCmd(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, new ToggleDefinitionQueryCmd(), cMapAndLayerManagementCategory);
                AddCommandInGroup(hook, new FindDocumentsCmd(), cMapAndLayerManagementCategory);
            }
            catch (Exception e) { Logger.Error(e); }
        }

        /// <summary>
        /// Metadata commands filed under cMetadataManagement, which is an ordinary category key
        /// like the others.
        /// </summary>
        private void CreateMetadataManagementCommands(Object hook)
        {
            try
            {
                AddCommandInGroup(hook, new EditMetadataCommand(), cMetadataManagement);
                AddCommandInGroup(hook, new ViewMetadataCommand(), cMetadataManagement);
                AddCommandInGroup(hook, new MetadataSynchronizerCommand(), cMetadataManagement);
            }
            catch (Exception e) { Logger.Error(e); }
        }

        #endregion
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases resources held by the object.
        /// </summary>
        public void Dispose()
        {
            // Performs the full release with disposing set to true.
            Dispose(true);
            // Take yourself off the Finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        #region Dispose(bool)

        /// <summary>
        /// Has the object been disposed.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Releases resources held by the object. May optionally release managed resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated calls, including the finalizer after a manual Dispose, harmless.
            if (IsDisposed)
                return;
            // Managed objects are touched only on this path, since during finalization they may
            // already have been collected.
            if (disposing)
            {
                // dispose managed resources
                if (m_t != null)
                    m_t.Dispose();

                // detach from unhandled exception notifications
                AppDomain.CurrentDomain.UnhandledException -= ApplicationOnThreadException;
            }

            // set disposed flag
            IsDisposed = true;
        }

        #endregion

        #endregion
    }
}
