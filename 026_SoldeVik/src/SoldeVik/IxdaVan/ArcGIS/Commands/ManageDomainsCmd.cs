/*
 * Opens a dialog for managing attribute domains across the geodatabase workspaces the current
 * document uses. DoExecute first picks a preferred workspace according to the subtype ArcGIS set
 * through ICommandSubType: the ArcMap context item for subtype 2, or the ArcCatalog selection for
 * subtype 1. It then collects distinct workspaces from the document's datasets, filtered by
 * factory ProgID, Excel origin and existence. If no workspace is preferred yet, the first
 * collected workspace that holds the focus map's first layer or table becomes the preferred one.
 * The list, the preferred workspace and stored history go to a domain manager and view model,
 * which are disposed after the window is shown.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("b9feb6ef-6087-437f-bb8d-3184e2f268c5")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ManageDomainsCmd")]
    [ComVisible(true)]
    public sealed class ManageDomainsCmd : SoldeVikPaidCommand, ICommandSubType
    {
        /// <summary>
        /// Holds the subtype ArcGIS passes to SetSubType; values other than 1 or 2 skip the first
        /// step, so no workspace is preferred from a selection.
        /// </summary>
        private int _domainsManagedScopeValue;
        /// <summary>
        /// These three strings are combined when reading history: the root and sub key are joined
        /// by a separator into a key path, and the value name selects the entry within it.
        /// </summary>
        private readonly string _historyRootKey = global::IxdaVan.StringLookup.Decrypt("", 62984);
        private readonly string _historySubKey = global::IxdaVan.StringLookup.Decrypt("", 61965);
        private readonly string _historyValueName = global::IxdaVan.StringLookup.Decrypt("", 58593);

        public ManageDomainsCmd()
        {
            // The tool's name also keys the bitmap lookup and the saved dialog settings used by
            // ShowDialog.
            _name = XtSingleton<XtDomainManagerTool>.Instance.Name;
            _bitmap = ImageManager.GetBitmap(_name);

            _message = Tools.Properties.Resources.LocalizedText534;
            _caption = _toolTip = Tools.Properties.Resources.LocalizedText544;
        }

        public override bool Enabled
        {
            // Always enabled; DoExecute copes with a missing document or selection by leaving no
            // preferred workspace or returning early.
            get { return true; }
        }

        protected override void DoExecute()
        {
            var workspaces = new List<IWorkspaceName>();
            // Stays null unless a subtype branch or the focus-map check below assigns it; the
            // manager then receives null as its preferred workspace.
            IWorkspaceName workspace = null;

            //Subtype 2 takes the workspace of the context item in ArcMap,
            //subtype 1 the workspace of the selection in ArcCatalog
            if (_domainsManagedScopeValue == 2)
            {
                var mapDoc = Document as IMxDocument;
                if (mapDoc != null)
                {
                    // The as-cast yields null when the context item's full name is not a workspace
                    // name, so no workspace is preferred.
                    workspace = ((IDataset)mapDoc.ContextItem).FullName as IWorkspaceName;
                }
            }
            else if (_domainsManagedScopeValue == 1)
            {
                var gxApplication = Application as IGxApplication;
                IGxSelection selection = gxApplication == null ? null : gxApplication.Selection;
                // Without a Catalog selection the command ends here and no dialog opens.
                if (selection == null) return;

                IWorkspace fWorkspaceName;
                // The selection's location is tried first; only if it is not a usable database are
                // the selected objects searched.
                if (TryGetWorkspace(selection.Location, out fWorkspaceName))
                {
                    workspace = ((IDataset)fWorkspaceName).FullName as IWorkspaceName;
                }
                else if (selection.SelectedObjects.AsEnumerable().ToArray().FirstOrDefault(a => TryGetWorkspace(a, out fWorkspaceName)) != null)
                {
                    workspace = ((IDataset)fWorkspaceName).FullName as IWorkspaceName;
                }
            }

            //Collect the workspaces of the document's datasets
            var catalog = Document as IDocumentDatasets;
            // If the document exposes no datasets the list stays empty, but the dialog still
            // opens.
            if (catalog != null && catalog.Datasets != null)
            {
                //Cycle through the contents
                var workspaceNames = new HashSet<string>();
                foreach (var ds in catalog.Datasets.AsEnumerable())
                {
                    // Each dataset is handled in its own try, so one failure is logged and the
                    // loop moves on to the next.
                    try
                    {
                        var name = ds.FullName as IDatasetName;
                        var w = name == null ? null : name.WorkspaceName;
                        if (w == null) continue;

                        var progId = w.WorkspaceFactoryProgID;
                        // String.Contains is case-sensitive, so the ProgID must contain one of the
                        // three substrings exactly.
                        if (!(progId.Contains("AccessWorkspaceFactory") || progId.Contains("SdeWorkspaceFactory") || progId.Contains(global::IxdaVan.StringLookup.Decrypt("", 59749)))) continue;
                        if (name is IDatasetName && TableUtils.IsExcelDataset(name as IDatasetName)) continue;
                        // Drops workspaces whose factory reports the path as no longer a
                        // workspace.
                        if (w.WorkspaceFactory != null && !w.WorkspaceFactory.IsWorkspace(w.PathName)) continue;

                        var data = WorkspaceUtils.ToStringLikeFolder(w);
                        bool treatWorkspaceAsSelected = false;

                        //Check the focus map for a layer or table from this workspace
                        var mapDocument = Application.Document as IMxDocument;
                        if (mapDocument != null)
                        {
                            var currMap = mapDocument.ActiveView.FocusMap;
                            ITableCollection tblCol = currMap as ITableCollection;

                            if (currMap.LayerCount > 0)
                            {
                                //Check the first layer
                                IDataset featureClassDS = FlattenLayers(currMap.get_Layer(0)).FirstOrDefault() as IDataset;

                                if (featureClassDS != null && featureClassDS.Workspace.PathName.Equals(w.PathName))
                                {
                                    treatWorkspaceAsSelected = true;
                                }
                            }
                            else if (tblCol.TableCount > 0)
                            {
                                //If the first table and this workspace have the same path, notify the manager to 
                                //treat this workspace as the selected workspace...
                                var tableDS = tblCol.get_Table(0) as IDataset;

                                if (tableDS != null)
                                {
                                    if (tableDS.Workspace.PathName.Equals(w.PathName))
                                    {
                                        treatWorkspaceAsSelected = true;
                                    }
                                }
                            }
                        }
                        
                        if (!workspaceNames.Contains(data))
                        {
                            if (treatWorkspaceAsSelected)
                            {
                                // The first matching workspace wins, and a workspace already
                                // chosen from the subtype step is never replaced.
                                if (workspace == null)
                                {
                                    workspace = w;
                                }
                            }
                                
                            workspaces.Add(w);
                            workspaceNames.Add(data);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }

            // The same history object is handed to both the domain manager and the view model.
            var history = HistoryUtils.ReadHistory(string.Join(global::IxdaVan.StringLookup.Decrypt("", 63417), _historyRootKey, _historySubKey), _historyValueName);
            using (var xtdm = XtAoFactory.Instance.ConstructXtDomainManager(workspaces, history, workspace))
            {
                var xtd = XtAoFactory.Instance.ConstructXtDocument(Document);
                using (var vm = new XtDomainManagerViewModel(xtdm, xtd, history))
                {
                    var view = new XtDomainManagerWindow { DataContext = vm };
                    // Open-time tracking starts just before the window is shown.
                    global::IxdaVan.StatisticsRegistry.StartTracking(StatisticsName, StatisticsPropertyType.OpenTime);
                    // When this call returns, the using blocks dispose the view model first and
                    // then the domain manager.
                    GuiSettingsManager.ShowDialog(_name, view, Owner.Handle);
                }
            }
        }

        /// <summary>
        /// Lazy depth-first walk yielding leaf layers in order; a layer failing LayerChecker is
        /// dropped together with all of its children.
        /// </summary>
        private static IEnumerable<ILayer> FlattenLayers(ILayer layer)
        {
            if (!LayerChecker.IsLayerValid(layer, true))
                yield break;

            var cl = layer as ICompositeLayer;
            if (cl == null)
            {
                yield return layer;
                yield break;
            }

            for(var i = 0; i < cl.Count; i++)
            {
                foreach(var item in FlattenLayers(cl.get_Layer(i)))
                    yield return item;
            }
        }

        /// <summary>
        /// Returns true only for a valid IGxDatabase whose Workspace property was read without
        /// throwing; every other case leaves workspace null and returns false.
        /// </summary>
        private static bool TryGetWorkspace(IGxObject value, out IWorkspace workspace)
        {
            workspace = null;

            if (value == null) return false;
            if (value.IsValid == false) return false;

            var dbSel = value as IGxDatabase;
            if (dbSel == null) return false;

            try
            {
                // A disconnected remote database is connected first, but only when it also
                // implements IGxDatabase2; otherwise Workspace is read as is.
                if (dbSel.IsRemoteDatabase)
                {
                    if (dbSel.IsConnected == false)
                    {
                        var dbSel2 = dbSel as IGxDatabase2;
                        if (dbSel2 != null)
                        {
                            dbSel2.Connect();
                        }
                    }
                }

                workspace = dbSel.Workspace;
                return true;
            }
            catch (System.Exception e)
            {
                // Errors are logged with the object's full name and reported as false, letting the
                // caller try the next object.
                Logger.Error(e, "Error retrieving workspace for selected object {0}", value.FullName);
            }

            return false;
        }

        #region ICommandSubType implementation

        int ICommandSubType.GetCount()
        {
            // ArcGIS creates two subtypes, numbered 1 and 2, matching the branches in DoExecute.
            return 2;
        }

        void ICommandSubType.SetSubType(int SubType)
        {
            _domainsManagedScopeValue = SubType;
        }

        #endregion
    }
}
