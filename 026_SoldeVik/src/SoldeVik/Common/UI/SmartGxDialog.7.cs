/*
 * These are the dialog's command handlers: jumping to a workspace's geodatabase, creating file or
 * personal geodatabases, toolboxes and folders, going up one level, and adding or removing folder
 * connections. They share the list view selection, the location combo box of GxObjectItem entries
 * linked by Parent, the rootObject and currentNode trees, and the catalog. The creation commands
 * pick their target the same way: the combo's location when nothing is selected, the single
 * selected list item otherwise, and nothing when several items are selected. New objects are added
 * to the target container and their list item is put into label edit so the user can rename it
 * straight away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security.Principal;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.AL;
using SoldeVik.Modeler.Api;
using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using GxCatalogID = SoldeVik.Common.Constants.GxCatalogID;
using MenuIDs = SoldeVik.Common.Constants.MenuIDs;
using SoldeVik.IxdaVan.MahApps.Metro;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Output;
using GxObjectUtils = SoldeVik.Utils.AL.GxObjectUtils;
using Version = System.Version;
using ESRI.ArcGIS.DataManagementTools;
using IxdaVan;

namespace SoldeVik.Common.UI {
    public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog {
        /// <summary>
        /// Splits the workspace path into directory and geodatabase name, finds the directory under
        /// rootObject or reaches it through NavigateToPath, then finds the geodatabase inside it;
        /// an error box is shown if the geodatabase is not a child of that directory.
        /// </summary>
        private void NavigateToWorkspace(object sender, EventArgs e) {
            var workspaceName = GetWorkspaceName();
            if (workspaceName == null) {
                return;
            }

            // For "C:\Data\Parcels.gdb", fgdbName is "Parcels.gdb" and fgdbPath is "C:\Data".
            var fgdbName = Path.GetFileName(workspaceName.PathName);
            var fgdbPath = Path.GetDirectoryName(workspaceName.PathName);

            var fgdbDir = GxObjectUtils.FindChild(rootObject, fgdbPath);
            if (fgdbDir == null) {
                fgdbDir = NavigateToPath(fgdbPath);
                if (fgdbDir == null) {
                    return;
                }
            }

            var gxSel = GxObjectUtils.FindChild(fgdbDir, fgdbName);

            if (gxSel == null) {
                MessageBox.Show(this, string.Format(Resources.LocalizedString91, fgdbName), Resources.LocalizedString94, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ResetView();
            // After ResetView the combo entries are looked up again from currentNode; a missing
            // geodatabase entry is created and inserted directly after its parent directory's
            // entry, so children follow their parent in the combo list.
            var gxParent = currentNode.FindChildByValue(fgdbDir);
            var gx = gxParent.FindChildByValue(gxSel);
            if (gx == null) {
                gx = CreateEntry(gxSel, gxParent);
                locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(gxParent) + 1, gx);
            }
            locationComboBox.SelectedItem = gx;
            PopulateChildren(gx.Value);
            UpdateComboSelection();
            UpdateButtonStates();
        }

        private void OnCreateFileGdbClick(object sender, EventArgs e) {
            CreateGeodatabase(true);
        }

        private void OnCreatePersonalGdbClick(object sender, EventArgs e) {
            CreateGeodatabase(false);
        }

        private void OnCreateFileGdbMenuClick(object sender, EventArgs e) {
            CreateGeodatabase(true);
        }

        /// <summary>
        /// When shift is true a file geodatabase is created; when false, a personal geodatabase.
        /// The target must be a folder, otherwise nothing happens.
        /// </summary>
        private void CreateGeodatabase(bool shift = true) {
            var count = itemListView.SelectedItems.Count;
            IGxObject gxSelection;
            if (count == 0) {
                var comboItem = (GxObjectItem) locationComboBox.SelectedItem;
                gxSelection = comboItem.Value;
            } else if (count == 1) {
                gxSelection = GetGxObject(itemListView.SelectedItems[0]);
            } else {
                gxSelection = null;
            }
            if (gxSelection == null) {
                return;
            }

            var gxFolder = gxSelection as IGxFolder;
            if (gxFolder == null) {
                return;
            }

            IWorkspaceFactory workspaceFactory = shift
                ? WorkspaceExtensions.GetFileGdbWorkspaceFactory()
                : WorkspaceExtensions.GetPersonalGdbWorkspaceFactory();

            var existingPath = ((IGxFile) gxFolder).Path;
            var name = shift ? Properties.Resources.GxDialog_OnDatabaseButtonClick_Geodatabase2 : Properties.Resources.GxDialog_OnDatabaseButtonClick_MyGeodatabase;
            var format = shift ? Properties.Resources.GxDialog_OnFileButtonClick_NewFolder_ : Properties.Resources.GxDialog_OnDatabaseButtonClick_NewGeodatabase_;
            var path = Path.Combine(existingPath, name);
            var idx = 1;
            // A new name is chosen only while the candidate path is both a workspace and exists on
            // disk; the numbered format starts at index 1, so the second candidate uses 1, the
            // third 2, and so on.
            while (workspaceFactory.IsWorkspace(path) && (File.Exists(path) || Directory.Exists(path))) {
                name = string.Format(format, idx++);
                path = Path.Combine(existingPath, name);
            }

            // When the target came from the list view, a combo entry for it is inserted right
            // after the current location and selected, so the location shown is the container
            // receiving the new geodatabase.
            if (itemListView.SelectedItems.Count == 1) {
                var gx = CreateEntry(gxSelection, (GxObjectItem) locationComboBox.SelectedItem);
                locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(locationComboBox.SelectedItem) + 1, gx);
                locationComboBox.SelectedItem = gx;
            }

            IWorkspaceName workSpaceName = null;
            try {
                // The dialog's window handle is passed as the parent window for any UI the factory
                // shows; on failure the error is logged and reported, and nothing is added.
                workSpaceName = workspaceFactory.Create(existingPath, name, null, Handle.ToInt32());
            } catch (Exception ex) {
                Logger.Error(ex, "OnFileGdbButtonClick({0})", new object[] {existingPath});
                MessageBox.Show(this, string.Format(Resources.LocalizedString79,
                    existingPath), Resources.LocalizedString78, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The returned workspace name is wrapped in a GxDatabase so the catalog tree and the
            // list view show the new geodatabase without a rescan.
            var gxDb = new GxDatabaseClass {WorkspaceName = workSpaceName};
            ((IGxObjectContainer) gxSelection).AddChild(gxDb);
            CreateItem(gxDb, false).BeginEdit();
        }

        /// <summary>
        /// Creates a toolbox in the target, which may be a folder or a geodatabase; any other
        /// target is ignored.
        /// </summary>
        private void OnCreateToolboxClick(object sender, EventArgs e) {
            var count = itemListView.SelectedItems.Count;
            IGxObject gxSelection;
            if (count == 0) {
                var comboItem = (GxObjectItem) locationComboBox.SelectedItem;
                gxSelection = comboItem.Value;
            } else if (count == 1) {
                gxSelection = GetGxObject(itemListView.SelectedItems[0]);
            } else {
                gxSelection = null;
            }
            if (gxSelection == null) {
                return;
            }

            var gxFolder = gxSelection as IGxFolder;
            var gxDb = gxSelection as IGxDatabase;
            if (gxFolder == null && gxDb == null) {
                return;
            }

            if (itemListView.SelectedItems.Count == 1) {
                var gx = CreateEntry(gxSelection, (GxObjectItem) locationComboBox.SelectedItem);
                locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(locationComboBox.SelectedItem) + 1, gx);
                locationComboBox.SelectedItem = gx;
            }

            // For a geodatabase the toolbox is stored inside its own workspace; for a folder, the
            // folder is opened through the toolbox workspace factory and the toolbox becomes a
            // .tbx file in it.
            var inMemory = gxDb != null;
            var gdbWorkspace = default(IWorkspace);

            if (inMemory) {
                gdbWorkspace = gxDb.Workspace;
            } else {
                var workspaceFactory = WorkspaceExtensions.GetToolBoxWorkspaceFactory();
                gdbWorkspace = workspaceFactory.OpenFromFile(gxSelection.FullName, this.Handle.ToInt32());
            }
            // Existing dataset names are read once, and every candidate name below is checked
            // against this one list.
            var gdbDatasets = gdbWorkspace.get_DatasetNames(esriDatasetType.esriDTAny);

            var tbxInMemName = inMemory
                ? DatasetUtils.GetQualifiedDatasetName(gdbWorkspace, Properties.Resources.GxDialog_OnToolboxButtonClick_MyToolbox)
                : Properties.Resources.GxDialog_OnToolboxButtonClick_MyToolbox;
            // If the base toolbox name is taken, the loop tries index 1, then 2, until a free name
            // is found; geodatabase names are qualified for the workspace, while folder names are
            // built from a prefix, the index and the .tbx suffix.
            for (var i = 1; DatasetUtils.NameExists(gdbDatasets, tbxInMemName); i++) {
                tbxInMemName =
                    inMemory
                        ? DatasetUtils.GetQualifiedDatasetName(gdbWorkspace, Properties.Resources.GxDialog_OnToolboxButtonClick_MyToolbox + i)
                        : Properties.Resources.GxDialog_OnToolboxButtonClick__toolbox_ + i + Properties.Resources.GxDialog_OnToolboxButtonClick__tbx;
            }

            IGPToolbox gpToolbox;
            try {
                // The chosen name is passed as both arguments of CreateToolbox; a failure is
                // logged and reported, and no catalog object is added.
                gpToolbox = ((IToolboxWorkspace) gdbWorkspace).CreateToolbox(tbxInMemName, tbxInMemName);
            } catch (Exception ex) {
                Logger.Error(ex, "OnToolboxButtonClick({0})", new object[] {gdbWorkspace.PathName});
                MessageBox.Show(this, string.Format(Resources.LocalizedString83,
                    gdbWorkspace.PathName), Resources.LocalizedString82, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The GxToolbox is built from the new toolbox's dataset name so it can be added to the
            // container like the other new objects.
            var gxTbx = new GxToolboxClass {DatasetName = ((IDataset) gpToolbox).FullName as IDatasetName};
            ((IGxObjectContainer) gxSelection).AddChild(gxTbx);
            CreateItem(gxTbx, false).BeginEdit();
        }

        private void OnGoUpClick(object sender, EventArgs e) {
            var gxCurrent = (GxObjectItem) locationComboBox.SelectedItem;

            // The loop runs at most once because of the break, so it selects the parent entry only
            // when a location is selected and it has a parent.
            while (gxCurrent?.Parent != null) {
                locationComboBox.SelectedItem = gxCurrent.Parent;
                break;
            }
        }

        /// <summary>
        /// Lets the user pick a folder starting at the desktop; a folder already reachable under
        /// rootObject is just selected, otherwise it is connected as a new catalog folder
        /// connection.
        /// </summary>
        private void OnBrowseFolderClick(object sender, EventArgs e) {
            string folderpath;

            using (FolderBrowserDialog dlg = new FolderBrowserDialog()) {
                dlg.Description = Resources.LocalizedString76;
                dlg.RootFolder = Environment.SpecialFolder.Desktop;

                if (dlg.ShowDialog(this) != DialogResult.OK) {
                    return;
                }

                folderpath = dlg.SelectedPath;
            }
            IGxObject gxSelection = GxObjectUtils.FindChild(rootObject, folderpath);
            if (gxSelection != null) {
                locationComboBox.SelectedItem = currentNode.FindChildByValue(gxSelection);
                return;
            }
          
            gxSelection = (IGxObject) catalog.ConnectFolder(folderpath);
            if (gxSelection == null) {
                MessageBox.Show(this, Resources.LocalizedString77, Resources.LocalizedString94, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The connection is kept only if it refreshes without error and then reports itself
            // valid.
            if (!IsValidConnection(gxSelection as IGxDiskConnection2)) {
                MessageBox.Show(this, Resources.LocalizedString77, Resources.LocalizedString94, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Saving the catalog persists the new folder connection.
            catalog.Save();

            // The new connection's entry is placed directly after currentNode in the combo list.
            var comboItem = CreateEntry(gxSelection, currentNode);
            locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(currentNode) + 1, comboItem);
            var comboParent = (GxObjectItem) locationComboBox.SelectedItem;
            // The list view is repopulated only when the current location equals the catalog's
            // default location found by FindDefaultLocation.
            if (comboParent.Value == FindDefaultLocation((IGxCatalog) catalog)) {
                PopulateChildren(comboParent.Value);
            }
           
            locationComboBox.SelectedItem = comboItem;
        }

        /// <summary>
        /// Returns false for a null or non-IGxDiskConnection2 argument, and for a connection whose
        /// RefreshStatus throws (the error is logged); otherwise returns the object's IsValid after
        /// the refresh. HandleProcessCorruptedStateExceptions lets the catch block also receive
        /// corrupted-state exceptions raised by the call.
        /// </summary>
        [DebuggerHidden]
        [HandleProcessCorruptedStateExceptions]
        private static bool IsValidConnection(IGxDiskConnection2 connection) {
            if (connection == null) {
                return false;
            }

            try {
                connection.RefreshStatus();
            } catch (Exception ex) {
                Logger.Error(ex, "IsValidConnection({0})", new object[] {((IGxObject) connection).FullName});
                return false;
            }

            return ((IGxObject) connection).IsValid;
        }

        [HandleProcessCorruptedStateExceptions]
        private void OnRemoveConnectionsClick(object sender, EventArgs e) {
            var removedItems = new List<ListViewItem>();

            // Only selected items that are disk connections and also expose a file path are
            // disconnected; other selected items are skipped.
            foreach (ListViewItem listItem in itemListView.SelectedItems) {
                var gxSelection = GetGxObject(listItem);
                if (!(gxSelection is IGxDiskConnection)) {
                    continue;
                }

                if (gxSelection is IGxFile) {
                    try {
                        catalog.DisconnectFolder(((IGxFile) gxSelection).Path);
                        // An item is queued for removal only after its disconnect succeeds, so a
                        // failed disconnect leaves it in the list and only logs the error.
                        removedItems.Add(listItem);
                    } catch (Exception ex) {
                        Logger.Error(ex, "OnRemoveConnectionsClick({0})", new object[] {listItem.Text});
                    }
                }
            }

            // Removal happens after the loop because removing items while enumerating
            // SelectedItems would change that collection during iteration.
            foreach (var listItem in removedItems) {
                itemListView.Items.Remove(listItem);
                listItem.Remove();
            }

            // The catalog is saved and the combo selection refreshed even when no connection was
            // removed.
            catalog.Save();
            UpdateComboSelection();
        }

        /// <summary>
        /// Creates a new folder on disk inside the target, which must expose a file path; other
        /// targets are ignored.
        /// </summary>
        private void OnNewFolderClick(object sender, EventArgs e) {
            var count = itemListView.SelectedItems.Count;
            IGxObject gxSelection;
            if (count == 0) {
                var comboItem = (GxObjectItem) locationComboBox.SelectedItem;
                gxSelection = comboItem.Value;
            } else if (count == 1) {
                gxSelection = GetGxObject(itemListView.SelectedItems[0]);
            } else {
                gxSelection = null;
            }
            if (gxSelection == null) {
                return;
            }

            var gxFile = gxSelection as IGxFile;
            if (gxFile == null) {
                return;
            }

            if (itemListView.SelectedItems.Count == 1) {
                var gx = CreateEntry(gxSelection, (GxObjectItem) locationComboBox.SelectedItem);
                locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(locationComboBox.SelectedItem) + 1, gx);
                locationComboBox.SelectedItem = gx;
            }

            var existingPath = gxFile.Path;
            var name = Resources.LocalizedString86;
            var path = Path.Combine(existingPath, name);
            // Unlike the geodatabase naming, the index here starts at 0, and any existing file or
            // directory with the candidate name forces the next number.
            var idx = 0;
            while (File.Exists(path) || Directory.Exists(path)) {
                name = string.Format(Resources.LocalizedString87, idx++);
                path = Path.Combine(existingPath, name);
            }

            try {
                // A failure to create the directory is logged and reported, and no catalog object
                // is added.
                Directory.CreateDirectory(path);
            } catch (Exception ex) {
                Logger.Error(ex, "OnNewFolderClick({0})", new object[] {existingPath});
                MessageBox.Show(this, string.Format(Resources.LocalizedString81,
                    existingPath), Resources.LocalizedString80, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The GxFolder points at the new directory and is added to the target's container so
            // it appears without a rescan.
            var gxFolder = new GxFolderClass {Path = path};
            ((IGxObjectContainer) gxFile).AddChild(gxFolder);
            CreateItem(gxFolder, false).BeginEdit();
        }
    }
}
