/*
 * Lets the find dialog add datasets through a catalog browser and gives its document and dataset
 * actions a shared base of helper checks and operations. The nested add command shows a
 * multiselect catalog open dialog whose filters come from the default dataset associations, turns
 * each valid picked object into a dataset entry on the owning form and records one statistics
 * increment. The abstract service keeps a reference to the form and reads the application, the
 * layer list and the document results list through it. Its helpers test files, workspaces and
 * templates before opening, deleting or browsing, and log and swallow catalog exceptions where
 * they catch them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common.AL;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.DatasetAssociations;
using File = System.IO.File;

namespace BriteTra.UI.Dialogs {
    partial class FindDatasetsAndDocumentsForm : CommandDialogBase, IGuiSettings {
        partial class AddDatasetsByButtonCommand : AddActionBase {
            internal override void Add() {
                var dlg = new GxDialogProvider {
                    ButtonText = Resources.Resource.FindDatasetsAndDocumentsForm_GxDialogButtonCaption,
                    Multiselect = true,
                    Title = Resources.Resource.FindDatasetsAndDocumentsForm_GxDialogTitle,
                };
                // The dialog's existing filters are cleared so that only the association filters
                // added below are offered.
                dlg.Filters.RemoveAllFilters();
                foreach (var filter in DatasetAssociationStore.DefaultAssociations()) {
                    var gxCompositeFilter = GxCompositeFilter.Create(filter.Key, filter.Value);
                    // An association that yields an empty composite filter is skipped so the
                    // dialog lists no filter that matches nothing.
                    if (gxCompositeFilter.Count > 0) {
                        dlg.Filters.AddFilter(gxCompositeFilter, false);
                    }
                }
                IGxCatalog dummy;
                IEnumGxObject enumGxObject;
                // A false result ends the command before anything is added or counted.
                if (!dlg.ShowOpenDialog(Owner, out dummy, out enumGxObject))
                    return;
                // Objects that report themselves invalid are dropped before any entry is created.
                Owner.AddDatasetEntries((from obj in enumGxObject.AsEnumerable() where obj.IsValid select obj).Select(obj => DatasetEntry.Create(obj)));
                // The counter rises by one for each confirmed dialog, however many datasets were
                // picked.
                StatisticsRegistry.IncrementValue(Owner.StatisticsName, StatisticsPropertyType.AddDatasetsByButton, 1);
            }
        }

        abstract partial class DatasetDocumentService {
            /// <summary>
            /// Every helper reaches the application and the form's list views through this
            /// reference, which the constructor sets.
            /// </summary>
            protected FindDatasetsAndDocumentsForm Form;

            /// <summary>
            /// Subclasses provide these four members, and the helpers below never call them.
            /// </summary>
            internal abstract int ActionIndex { get; }

            internal abstract void Execute();

            internal abstract void SaveDocumentBytes(byte[] data, DocumentInfo document, bool state);

            internal abstract string GetLabel();

            protected DatasetDocumentService(FindDatasetsAndDocumentsForm d) {
                Form = d;
            }

            protected IApplication Application => Form.Application;

            /// <summary>
            /// True once the layer list view has at least one column defined.
            /// </summary>
            internal bool HasColumns => Form.layersListView.Columns.Count > 0;

            /// <summary>
            /// The base returns an empty sequence, so a subclass that does not override this
            /// exposes no selected names.
            /// </summary>
            internal virtual IEnumerable<IName> GetSelectedNames() {
                return Enumerable.Empty<IName>();
            }

            internal bool CanOpenDocumentPath(string path) {
                if (Application == null)
                    return false;
                if (!File.Exists(path))
                    return false;
                // The last entry of the application's template list is compared as a path with
                // case ignored, and a match makes the document not openable.
                var currentTemplate = Application.Templates[Application.Templates.Count - 1];
                if (string.Equals(path, currentTemplate, StringComparison.OrdinalIgnoreCase))
                    return false;
                return true;
            }

            internal void OpenDocumentPath(string path) {
                if (Application != null) {
                    Application.OpenDocument(path);
                }
            }

            internal bool HasOpenableLayers(IEnumerable<IName> layers) {
                if (Application == null || layers == null)
                    return false;
                var mxDocument = Application.Document as IMxDocument;
                if (mxDocument == null)
                    return false;
                // One layer factory helper is reused for every name in the loop.
                ILayerFactoryHelper helper = new LayerFactoryHelperClass();
                IEnumLayer enumLayer = null;
                foreach (IName l in layers) {
                    try {
                        // A table dataset name counts as openable at once, without opening it or
                        // building layers.
                        if (l is IDatasetName && ((IDatasetName)l).Type == esriDatasetType.esriDTTable) {
                            return true;
                        }
                        if (l.Open() != null) {
                            enumLayer = helper.CreateLayersFromName(l);
                        }
                    } catch (Exception exception) {
                        Logger.Error(exception, "Exception while OpenInArcMap");
                        continue;
                    }
                    // The first name whose layers include one that passes the layer check ends the
                    // search with true.
                    if (enumLayer != null && enumLayer.AsEnumerable().Any(layer => LayerChecker.IsLayerValid(layer, true))) {
                        return true;
                    }
                }
                return false;
            }

            internal void LaunchNameBrowser(IEnumerable<IName> layers) {
                if (Application == null || layers == null)
                    return;
                // The add tool receives the names with labelling, hiding, selectability marking,
                // table display, background running and zooming all turned off.
                var tool = new SmartAddDataTool {
                    TargetGroup = AddInGroup.StatisticsGroupProperty,
                    Application = Application,
                    LabelLayers = false,
                    HideLayers = false,
                    MarkSelectableOnly = false,
                    ShowTables = false,
                    EnumNames = layers.ToEnumName(),
                    RunInBackground = false,
                    ZoomToLayers = false
                };
                tool.Execute();
            }

            /// <summary>
            /// True only when the file already exists and its containing directory exists as well.
            /// </summary>
            internal bool CanCreateFile(string path) {
                if (File.Exists(path)) {
                    var dir = Path.GetDirectoryName(path);
                    if (System.IO.Directory.Exists(dir)) {
                        return true;
                    }
                }
                return false;
            }

            internal void OpenContainingFolder(string path) {
                // The directory path is handed to the shell, which opens it in the default file
                // browser.
                Process.Start(Path.GetDirectoryName(path));
            }

            internal bool IsWorkspaceAvailable(IName iName) {
                try {
                    if (iName == null)
                        return false;
                    var datasetName = iName as IDatasetName;
                    if (datasetName != null) {
                        var workspaceName = datasetName.WorkspaceName;
                        if (workspaceName != null) {
                            // Only file system and local database workspaces are checked, so any
                            // other workspace type gives false.
                            if (workspaceName.Type == esriWorkspaceType.esriFileSystemWorkspace ||
                                workspaceName.Type == esriWorkspaceType.esriLocalDatabaseWorkspace) {
                                // A workspace path that is a file counts as available when its
                                // parent directory exists, and one that is a directory counts as
                                // available as it stands.
                                if (File.Exists(workspaceName.PathName))
                                    return System.IO.Directory.Exists(Path.GetDirectoryName(workspaceName.PathName));
                                if (System.IO.Directory.Exists(workspaceName.PathName))
                                    return true;
                            }
                        }
                    }
                } catch (Exception ex) {
                    Logger.Error(ex);
                }
                return false;
            }

            internal void OpenDatasetFolder(IName iName) {
                var dir = GetDatasetFolder(iName);
                if (dir != null) {
                    Process.Start(dir);
                }
            }

            /// <summary>
            /// Returns null unless a file system or local database workspace resolves to a folder
            /// that exists. For example, a workspace path that is a database file in a data folder
            /// yields that data folder, and a path that is itself a directory is returned as it is.
            /// </summary>
            static string GetDatasetFolder(IName iName) {
                if (iName == null)
                    return null;
                var datasetName = iName as IDatasetName;
                if (datasetName != null) {
                    var workspaceName = datasetName.WorkspaceName;
                    if (workspaceName != null) {
                        if (workspaceName.Type == esriWorkspaceType.esriFileSystemWorkspace ||
                            workspaceName.Type == esriWorkspaceType.esriLocalDatabaseWorkspace) {
                            string dir = workspaceName.PathName;
                            if (File.Exists(dir)) {
                                dir = Path.GetDirectoryName(workspaceName.PathName);
                            }
                            if (System.IO.Directory.Exists(dir)) {
                                return dir;
                            }
                        }
                    }
                }
                return null;
            }

            internal bool IsDefaultTemplatePath(string path) {
                if (Application == null)
                    return false;
                if (!File.Exists(path))
                    return false;
                // Applies the same test as the document open check: the file must exist and must
                // not match the last template path, case ignored.
                if (string.Equals(path, Application.Templates[Application.Templates.Count - 1],
                        StringComparison.OrdinalIgnoreCase))
                    return false;
                return true;
            }

            internal void DeleteFile(string path) {
                if (File.Exists(path)) {

                    var fileAttributes = File.GetAttributes(path);
                    // The read-only flag is cleared first because deleting a read-only file fails,
                    // and the other attributes are kept.
                    if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                        File.SetAttributes(path, fileAttributes & ~FileAttributes.ReadOnly);
                    }
                    File.Delete(path);
                }
                // The list entry is removed even when the file was already gone, so the results
                // view drops paths that no longer exist.
                RemoveListItem(path);
            }

            /// <summary>
            /// Subclasses may override this to remove the entry from another view.
            /// </summary>
            protected virtual void RemoveListItem(string path) {
                if (Form.documentResultsView.Items.Count > 0) {
                    // Only an exact match on the main item text is found, searching from the first
                    // item and ignoring subitems, and the search runs only when the list has
                    // items.
                    var item = Form.documentResultsView.FindItemWithText(path, false, 0, false);
                    if (item != null)
                        item.Remove();
                }
            }

            internal bool CanDeleteDataset(IName iName) {
                try {
                    if (iName == null)
                        return false;
                    // The name is opened to reach the dataset, so a name that opens to something
                    // other than a dataset, or that throws while opening, gives false, and the
                    // exception is logged.
                    var dataset = iName.Open() as IDataset;
                    if (dataset != null) {
                        return dataset.CanDelete();
                    }
                } catch (Exception ex) {
                    Logger.Error(ex);
                }
                return false;
            }
        }
    }
}
