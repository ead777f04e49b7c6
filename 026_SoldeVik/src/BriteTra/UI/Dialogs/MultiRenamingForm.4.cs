/*
 * Provides the private helpers of the multi-renaming dialog. AddDatasets filters incoming
 * datasets, shows warnings and asks before discarding unsaved changes, then adds list items
 * grouped by dataset group and reapplies the mask. Each item's status icon is kept current by
 * OnDatasetPropertyChanged, which is attached to every added dataset's ErrorProviderChanged event.
 * ApplyRenaming turns the dialog's options into MaskSettings, applies them to the whole datasets
 * collection and copies the resulting names into the list. SortByColumn keeps the collection's
 * order aligned with the list view, and RefreshCatalog refreshes catalog locations when the host
 * is a catalog application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using Exception = System.Exception;
using SoldeVik.Common.UI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using BriteTra.Executors;
using BriteTra.Resources;
using IxdaVan;

namespace BriteTra.UI.Dialogs
{
    internal partial class MultiRenamingForm : CommandDialogBase
    {
        #region Private methods

        /// <summary>
        /// Метод MultiRenamingForm.AddDatasets
        /// </summary>
        /// <param name="datasets"></param>
        private void AddDatasets(List<RenamingDataset> datasets)
        {
            // Null entries are skipped here; datasets that cannot be renamed only produce an
            // informational message and do not stop the method.
            List<RenamingDataset> readOnlyDatasets = datasets.Where(d => d != null && !d.CanRename).ToList();
            if (readOnlyDatasets.Any())
            {
                string readOnlyDatasetsAsString = JoinDatasetNames(readOnlyDatasets);
                MessageBox.Show(this, string.Format(Resource.MultiRenamingForm_CannotRenameDatasets,
                    readOnlyDatasetsAsString),
                    Resource.IxdaVanName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            // Datasets accepted by IsSelectedAndRenamable are reported as already present; like
            // the previous warning, this message does not end the method.
            List<RenamingDataset> onceAgain = datasets.Where(IsSelectedAndRenamable).ToList();
            if (onceAgain.Any())
            {
                string onceAgainDatasetsAsString = JoinDatasetNames(onceAgain);
                MessageBox.Show(this, string.Format(Resource.MultiRenamingForm_ExistedDatasets,
                    onceAgainDatasetsAsString),
                    Resource.IxdaVanName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            // Declining the discard prompt returns before anything is added, so the list and
            // collection stay unchanged even though the warnings were already shown.
            if (hasUnsavedChanges)
            {
                if (MessageBox.Show(this, Resource.MultiRenamingForm_DiscardChanges,
                    Resource.IxdaVanName,
                    MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }
                hasUnsavedChanges = false;
            }

            // Only datasets accepted by IsUnselectedRenamable are added to the collection and the
            // list.
            List<RenamingDataset> canRenameDatasets = datasets.Where(IsUnselectedRenamable).ToList();
            try
            {
                // Redrawing is suspended while items are added, and the finally block resumes it
                // even when adding an item throws.
                datasetList.BeginUpdate();
                foreach (RenamingDataset dataset in canRenameDatasets)
                {
                    // This is the dialog's own collection field, not the method parameter of the
                    // same name.
                    this.datasets.Add(dataset);
                    AddDatasetItem(dataset);
                }
                // The mask is recomputed for the whole collection, so newly added items show their
                // new names at once.
                ApplyRenaming();
            }
            finally
            {
                datasetList.EndUpdate();
            }

            // The button is only ever enabled here, when at least one item is checked; otherwise
            // its current state is kept.
            if (datasetList.CheckedItems.Count > 0)
            {
                addDataButton.Enabled = true;
            }
        }

        /// <summary>
        /// Метод MultiRenamingForm.JoinDatasetNames
        /// </summary>
        /// <param name="datasets"></param>
        /// <returns></returns>
        private static string JoinDatasetNames(IEnumerable<RenamingDataset> datasets)
        {
            // Produces one dataset name per line for the message boxes.
            return string.Join(Environment.NewLine, datasets.Select(ds => ds.Dataset.Name).ToArray());
        }

        /// <summary>
        /// Метод MultiRenamingForm.AddDatasetItem
        /// </summary>
        /// <param name="dataset"></param>
        private void AddDatasetItem(RenamingDataset dataset)
        {
            DatasetGroup currentGroup = dataset.Group;
            // Ungrouped datasets share a list-view group keyed by the empty string; the group is
            // created once and reused by later items with the same key.
            string groupKey = currentGroup == null ? string.Empty : dataset.Group.Id;
            ListViewGroup listViewGroup = datasetList.Groups[groupKey];
            if (listViewGroup == null)
            {
                listViewGroup = ListItemFactory.CreateGroup(dataset.Group);
                datasetList.Groups.Add(listViewGroup);
            }

            ListViewItem item = ListItemFactory.CreateItem(dataset);
            // An item whose name is already in the list is not added, and its dataset gets no
            // event subscription.
            if (datasetList.Items.ContainsKey(item.Name))
            {
                return;
            }

            item.Group = listViewGroup;

            // The handler is detached while the item is inserted so that adding a checked item
            // does not run UpdateAfterItemChecked, then it is reattached.
            datasetList.ItemChecked -= UpdateAfterItemChecked;
            datasetList.Items.Add(item);
            datasetList.ItemChecked += UpdateAfterItemChecked;

            // Datasets that cannot be renamed are drawn in grey italics.
            if (!dataset.CanRename)
            {
                Font normalFont = item.Font;
                item.Font = new Font(normalFont, FontStyle.Italic);
                item.ForeColor = Color.Gray;
            }

            // Detaching before attaching keeps a single subscription when the same dataset reaches
            // this method more than once; the direct call then sets the initial icon.
            dataset.ErrorProviderChanged -= OnDatasetPropertyChanged;
            dataset.ErrorProviderChanged += OnDatasetPropertyChanged;
            OnDatasetPropertyChanged(dataset, EventArgs.Empty);
            // OK is available only while at least one item is checked.
            okButton.Enabled = datasetList.CheckedItems.Count > 0;
        }

        /// <summary>
        /// Метод MultiRenamingForm.RemoveDatasetItem
        /// </summary>
        /// <param name="item"></param>
        private void RemoveDatasetItem(ListViewItem item)
        {
            if (item == null)
            {
                return;
            }

            // The item's Tag holds its dataset; detaching the handler stops a removed dataset from
            // updating list items, and it is also dropped from the collection.
            RenamingDataset dataset = item.Tag as RenamingDataset;
            if (dataset != null)
            {
                dataset.ErrorProviderChanged -= OnDatasetPropertyChanged;
                datasets.Remove(dataset);
            }

            // The group is read before Remove so it can be checked afterwards, and a group left
            // with no items is removed from the list view.
            ListViewGroup group = item.Group;
            item.Remove();

            if (group.Items.Count == 0)
            {
                datasetList.Groups.Remove(group);
            }
        }

        /// <summary>
        /// Метод MultiRenamingForm.OnDatasetPropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDatasetPropertyChanged(object sender, EventArgs e)
        {
            var dataset = sender as RenamingDataset;
            if (dataset == null)
            {
                return;
            }

            // The item is found by the dataset's Key; nothing happens if no item has that key.
            ListViewItem item = datasetList.Items[dataset.Key];
            if (item == null)
            {
                return;
            }

            // Checks run in order: unchecked items lose icon and tooltip, then non-renamable ones
            // get the clear icon, and only then is the validation state used.
            if (!item.Checked)
            {
                item.ImageKey = string.Empty;
                item.ToolTipText = string.Empty;
                return;
            }

            if (!dataset.CanRename)
            {
                item.ImageKey = "clear";
                item.ToolTipText = Resource.MultiRenamingForm_CannotRenameToolTip;
                return;
            }

            switch (dataset.NameValidationState)
            {
                case NameValidationState.Valid:
                    // A valid name that duplicates another dataset's name shows the alert icon
                    // rather than accept.
                    if (dataset.IsDuplicate)
                    {
                        item.ImageKey = "Alert";
                        item.ToolTipText = Resource.MultiRenamingForm_DuplicateNameToolTip;
                        return;
                    }
                    item.ImageKey = "accept";
                    item.ToolTipText = string.Empty;
                    break;
                case NameValidationState.TheSame:
                    item.ImageKey = "Alert";
                    item.ToolTipText = Resource.MultiRenamingForm_TheSameNameToolTip;
                    break;
                // Empty and incorrect names share the same icon and tooltip; a state with no case
                // here leaves the icon and tooltip as they were.
                case NameValidationState.Empty:
                case NameValidationState.Incorrect:
                    item.ImageKey = "clear";
                    item.ToolTipText = Resource.MultiRenamingForm_IncorrectNameToolTip;
                    break;
            }
        }

        /// <summary>
        /// Метод MultiRenamingForm.InsertMaskText
        /// </summary>
        /// <param name="mask"></param>
        private void InsertMaskText(string mask)
        {
            int length = maskTextBox.TextLength;

            // A slash is placed before the inserted text when the box has text and the caret is
            // not at its start; for example, inserting "[C]" at the end of "[N]" yields "[N]", the
            // slash, then "[C]". The result replaces any selected text.
            if (length > 0 && maskTextBox.SelectionStart > 0)
            {
                mask = Symbol.Slash + mask;
            }

            maskTextBox.SelectedText = mask;
        }

        /// <summary>
        /// Метод MultiRenamingForm.ApplyRenaming
        /// </summary>
        private void ApplyRenaming()
        {
            try
            {
                // The settings are built from the dialog's current mask, counter, search and case
                // options.
                var settings = new MaskSettings
                {
                    Mask = MaskText,
                    Counter = CounterOptions,
                    Searcher = SearchOptions,
                    Case = CaseOption
                };

                datasets.ApplyMask(settings, true);

                foreach (ListViewGroup group in datasetList.Groups)
                {
                    foreach (ListViewItem item in group.Items)
                    {
                        var dataset = item.Tag as RenamingDataset;
                        if (dataset == null)
                        {
                            continue;
                        }
                        // The first column shows the computed new name of each dataset.
                        item.SubItems[0].Text = dataset.Name.NewName;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the list can keep its previous names after a
                // failure.
                Logger.Error(ex);
            }
        }

        private void SortByColumn(ListView listView, int columnIndex)
        {
            if (listView == null)
            {
                return;
            }

            var sorter = listView.ListViewItemSorter as ColumnSorter;
            if (sorter == null)
            {
                return;
            }

            // Repeated clicks on the same column cycle Ascending, Descending, None, then Ascending
            // again; clicking a different column starts at Ascending.
            if (columnIndex == sorter.SortColumn)
            {
                sorter.SortDirection = sorter.SortDirection == SortOrder.Ascending
                    ? SortOrder.Descending
                    : sorter.SortDirection == SortOrder.Descending
                        ? SortOrder.None
                        : SortOrder.Ascending;
            }
            else
            {
                sorter.SortColumn = columnIndex;
                sorter.SortDirection = SortOrder.Ascending;
            }

            listView.Sort();

            // The datasets collection is sorted with the same key and direction as the list view:
            // index -1 by original Index, 0 by new name, 1 by current name, 2 by category, 3 by
            // group; any other index leaves the collection's order as it is.
            switch (columnIndex)
            {
                case -1:
                    datasets.SortAll(dataset => dataset.Index, sorter.SortDirection);
                    break;
                case 0:
                    datasets.SortAll(dataset => dataset.Name.NewName, sorter.SortDirection);
                    break;
                case 1:
                    datasets.SortAll(dataset => dataset.Name.CurrentName, sorter.SortDirection);
                    break;
                case 2:
                    datasets.SortAll(dataset => dataset.Category, sorter.SortDirection);
                    break;
                case 3:
                    datasets.SortAll(dataset => dataset.Group, sorter.SortDirection);
                    break;
            }

            UpdateColumnArrows(listView);
        }

        /// <summary>
        /// Метод MultiRenamingForm.UpdateColumnArrows
        /// </summary>
        /// <param name="listView"></param>
        private void UpdateColumnArrows(ListView listView)
        {
            // Header arrows need the window handle, so nothing is drawn before it exists.
            if (!listView.IsHandleCreated)
            {
                return;
            }

            var sorter = listView.ListViewItemSorter as ColumnSorter;
            if (sorter == null)
            {
                return;
            }

            foreach (ColumnHeader header in listView.Columns)
            {
                // Only the sorted column shows an arrow, up for ascending and down for descending;
                // every other header, and the sorted one when its direction is None, has its arrow
                // hidden.
                switch (sorter.SortDirection)
                {
                    case SortOrder.Ascending when header.Index == sorter.SortColumn:
                        ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(listView, header.Index);
                        break;
                    case SortOrder.Descending when header.Index == sorter.SortColumn:
                        ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(listView, header.Index);
                        break;
                    default:
                        ListViewColumnHeaderImageUtils.HideWindowsArrow(listView, header.Index);
                        break;
                }
            }
        }

        /// <summary>
        /// Метод MultiRenamingForm.RefreshCatalog
        /// </summary>
        /// <param name="datasets"></param>
        private void RefreshCatalog(IEnumerable<RenamingDataset> datasets)
        {
            try
            {
                // Refreshing runs only when the host application implements IGxApplication, once
                // per dataset, so a shared location is refreshed once for each of its datasets.
                var catalog = application as IGxApplication;
                if (catalog != null)
                {
                    foreach (RenamingDataset dataset in datasets)
                    {
                        catalog.Refresh(dataset.Group.Location.PathName);
                    }
                }
            }
            catch (Exception ex)
            {
                // The try wraps the whole loop, so the first failure is logged and the remaining
                // datasets are not refreshed.
                Logger.Error(ex);
            }
        }
        #endregion

        #region Events and Delegate functions

        /// <summary>
        /// EventHandler OnDefaultMaskClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDefaultMaskClick(object sender, EventArgs e)
        {
            // The click is counted in the usage statistics before the mask box is set to the text
            // stored in the button's Tag.
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.DefaultMask, 1);
            maskTextBox.Text = defaultMaskButton.Tag.ToString();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
