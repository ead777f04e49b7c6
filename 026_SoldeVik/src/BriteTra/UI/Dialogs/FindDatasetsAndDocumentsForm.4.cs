/*
 * Part of the find-datasets-and-documents dialog that persists its column widths, filter state and
 * last folder through a settings dictionary, and handles its context-menu and button commands.
 * Each list command finds its target by walking from the clicked menu item to its
 * ContextMenuStrip, then to the ListView that opened it, then to the AddActionBase stored in that
 * ListView's Tag. The document and dataset commands first record a usage statistic, then act on
 * the shared currentSearchRun and return early when it is null. Destructive actions ask for
 * confirmation with No as the default button, and failures are reported in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;

using SoldeVik;
using SoldeVik.Common.UI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;

using IxdaVan;

using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
    internal partial class FindDatasetsAndDocumentsForm : CommandDialogBase, IGuiSettings
    {
        #region GUI Settings Implementation

        /// <summary>
        /// Writes one entry per field under fixed keys, and LoadSettings reads the same
        /// key-to-field pairs back, so any pairing changed here must be changed there too. A null
        /// settings dictionary is ignored.
        /// </summary>
        void IGuiSettings.SaveSettings(IDictionary<string, object> settings)
        {
            if (settings == null)
                return;

            settings[StringLiterals.GuiSettingLocationColumnWidth] = this.folderPathColumn.Width;
            settings[StringLiterals.GuiSettingNameColumnWidth] = this.dateColumn.Width;
            settings[StringLiterals.GuiSettingTypeColumnWidth] = this.pathColumn.Width;
            settings[StringLiterals.GuiSettingSizeInMegabytesColumnWidth] = this.datasetPathColumn.Width;
            settings[StringLiterals.GuiSettingDatasetCountColumnWidth] = this.documentFileColumn.Width;
            settings[StringLiterals.GuiSettingSortColumn] = this.filterIndex;
            // Null strings are stored as empty strings, so a later load always finds a string
            // under these keys.
            settings[StringLiterals.GuiSettingSortColumnDescending] = this.filterText ?? string.Empty;
            settings[StringLiterals.GuiSettingDirectory] = this.lastFolderPath ?? string.Empty;
        }

        /// <summary>
        /// Every key is optional, so a missing entry leaves that field at its current value.
        /// </summary>
        void IGuiSettings.LoadSettings(IDictionary<string, object> settings)
        {
            if (settings == null)
                return;

            // Convert.ToInt32 throws on a value it cannot convert. Because a single catch covers
            // the whole block, a bad entry stops the keys after it from loading, while the values
            // already applied are kept.
            try
            {
                object value;
                if (settings.TryGetValue(StringLiterals.GuiSettingLocationColumnWidth, out value))
                    this.folderPathColumn.Width = Convert.ToInt32(value);

                if (settings.TryGetValue(StringLiterals.GuiSettingNameColumnWidth, out value))
                    this.dateColumn.Width = Convert.ToInt32(value);

                if (settings.TryGetValue(StringLiterals.GuiSettingTypeColumnWidth, out value))
                    this.pathColumn.Width = Convert.ToInt32(value);

                if (settings.TryGetValue(StringLiterals.GuiSettingSizeInMegabytesColumnWidth, out value))
                    this.datasetPathColumn.Width = Convert.ToInt32(value);

                if (settings.TryGetValue(StringLiterals.GuiSettingDatasetCountColumnWidth, out value))
                    this.documentFileColumn.Width = Convert.ToInt32(value);

                if (settings.TryGetValue(StringLiterals.GuiSettingSortColumn, out value))
                    this.filterIndex = Convert.ToInt32(value);

                if (settings.TryGetValue(StringLiterals.GuiSettingSortColumnDescending, out value))
                    this.filterText = Convert.ToString(value);

                if (settings.TryGetValue(StringLiterals.GuiSettingDirectory, out value))
                    this.lastFolderPath = Convert.ToString(value);
            }
            catch (Exception ex)
            {
                // The dictionary itself is passed as the format argument, so the log shows its
                // ToString output and not its entries.
                Logger.Error(ex, "Unable to process the GUI settings for {0} from [{1}]", this.GetType().FullName, settings);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Reaches the list through the strip that owns folderExportMenuItem and flips each item's
        /// selected flag. The lambda receives the current state and returns the new one.
        /// </summary>
        private void OnInvertSelectionClick(object sender, EventArgs e)
        {
            var menu = this.GetListFilter(this.folderExportMenuItem);
            if (menu != null)
            {
                menu.ToggleItems(selectedItem => !selectedItem);
            }
        }

        /// <summary>
        /// Selects every item, because the lambda returns true whatever the current state is.
        /// </summary>
        private void OnSelectAllClick(object sender, EventArgs e)
        {
            var menu = this.GetListFilter(this.folderRemoveMenuItem);
            if (menu != null)
            {
                menu.ToggleItems(selectedItem => true);
            }
        }

        /// <summary>
        /// Clears the selection, because the lambda returns false for every item.
        /// </summary>
        private void OnClearSelectionClick(object sender, EventArgs e)
        {
            var menu = this.GetListFilter(this.clearSelectionMenuItem);
            if (menu != null)
            {
                menu.ToggleItems(selectedItem => false);
            }
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            var menu = this.GetListFilter(this.addMenuItem);
            if (menu != null)
            {
                menu.Add();
            }
        }

        /// <summary>
        /// Removes items only when something is selected and the user confirms. The menu item
        /// passed in is used only to reach its owning strip.
        /// </summary>
        private void OnRemoveItemClick(object sender, EventArgs e)
        {
            var menu = this.GetListFilter(this.clearSelectionMenuItem);
            if (menu != null && menu.HasSelection)
            {
                if (menu.ConfirmRemoval())
                {
                    menu.RemoveItems();
                }
            }
        }

        /// <summary>
        /// Called when [delete document_ click].
        /// </summary>
        private void OnDeleteDocumentClick(object sender, EventArgs e)
        {
            // The statistic is counted before the null check, so clicks made while no search run
            // exists are counted as well.
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.DeleteDocument, 1);

            if (this.currentSearchRun == null)
                return;
            string documentPath = this.currentSearchRun.GetLabel();
            try
            {
                // Only paths that IsDefaultTemplatePath accepts can be deleted. For other paths
                // the click does nothing after the statistic is counted.
                if (this.currentSearchRun.IsDefaultTemplatePath(documentPath))
                {
                    // Button2 makes No the default, so pressing Enter does not delete the file.
                    if (DialogResult.Yes == MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_DeleteDocumentConfirmation, Resource.IxdaVanName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                    {
                        this.currentSearchRun.DeleteFile(documentPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to delete the dataset for: [{0}]", documentPath);

                MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_UnableToDeleteDocument, Resource.IxdaVanName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Called when [process all_ click].
        /// </summary>
        private void OnProcessAllClick(object sender, EventArgs e)
        {
            // The selected names are copied into a list once, so HasOpenableLayers and
            // LaunchNameBrowser receive the same names.
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.AddDatasets, 1);

            if (this.currentSearchRun == null)
                return;
            var names = this.currentSearchRun.GetSelectedNames().ToList();
            if (this.currentSearchRun.HasOpenableLayers(names))
            {
                this.currentSearchRun.LaunchNameBrowser(names);
            }
        }
        /// <summary>
        /// Called when [locate dataset_ click].
        /// </summary>
        private void OnOpenLocationClick2(object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.OpenDatasetLocation, 1);
            if (this.currentSearchRun == null)
                return;

            // Only the first selected name is used. When nothing is selected it is null and is
            // passed on without a check.
            IName name = this.currentSearchRun.GetSelectedNames().FirstOrDefault();
            try
            {
                if (this.currentSearchRun.IsWorkspaceAvailable(name))
                {
                    // Exceptions thrown by either the availability check or the open call are
                    // logged and shown to the user as a single error message.
                    this.currentSearchRun.OpenDatasetFolder(name);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to open the folder location");

                MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_UnableToOpenDatasetLocation, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Called when [delete dataset_ click].
        /// </summary>
        private void OnDeleteDatasetClick(object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.DeleteDataset, 1);

            if (this.currentSearchRun == null)
                return;

            // Starts as true, so an error appears only when TryDelete returns false or an
            // exception is thrown. When CanDeleteDataset refuses or the user answers No, nothing
            // is shown.
            var deleted = true;
            try
            {
                IName dataset = this.currentSearchRun.GetSelectedNames().FirstOrDefault();

                if (this.currentSearchRun.CanDeleteDataset(dataset))
                {
                    if (DialogResult.Yes == MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_DeleteDatasetConfirmation, Resource.IxdaVanName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                    {
                        deleted = this.currentSearchRun.TryDelete(dataset);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is dropped here without logging, and the user sees only the
                // generic failure message.
                deleted = false;
            }
            if (!deleted)
            {
                MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_UnableToDeleteDataset, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Called when [context menu Strip_ opening].
        /// </summary>
        private void OnListMenuOpening(object sender, CancelEventArgs e)
        {
            // Cancelling stops the menu from opening at all when the control that opened it has no
            // AddActionBase in its Tag.
            var listView = GetListFilter(folderContextMenu);
            if (listView == null)
            {
                e.Cancel = true;
                return;
            }
            this.addMenuItem.Enabled = true;
            this.folderCopyMenuItem.Enabled = listView.HasSelection;
            // Enabled only when at least one item is still unselected. For example, 5 items with 2
            // selected enables it, and 5 items with 5 selected disables it.
            this.folderRemoveMenuItem.Enabled = (listView.HasItems && listView.ItemCount > listView.SelectedCount);
            this.folderExportMenuItem.Enabled = listView.HasItems;
            this.clearSelectionMenuItem.Enabled = listView.HasSelection;
        }

        #endregion

        /// <summary>
        /// Resolves the strip that currently hosts the item. If the item is not on a
        /// ContextMenuStrip, the cast gives null and the overload below returns null.
        /// </summary>
        private AddActionBase GetListFilter(ToolStripMenuItem toolStripMenuItem)
        {
            return GetListFilter(toolStripMenuItem.GetCurrentParent() as ContextMenuStrip);
        }

        /// <summary>
        /// Returns null whenever a link in the chain is missing: no strip, a source control that is
        /// not a ListView, or a Tag that is not an AddActionBase.
        /// </summary>
        private AddActionBase GetListFilter(ContextMenuStrip contextMenuStrip)
        {
            if (contextMenuStrip == null)
                return null;

            var listView = contextMenuStrip.SourceControl as ListView;
            if (listView != null)
                return listView.Tag as AddActionBase;

            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer components are disposed only when called from Dispose and not from a
            // finalizer. The base call then releases the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
