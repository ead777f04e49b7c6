/*
 * Manages the inputs of a search dialog: document files, folders and datasets, each in its own
 * list view, plus a context menu for the search results. Paths and datasets enter each list
 * through a button that delegates to a list tag or panel, by drag and drop, or through the public
 * Add methods. Each Add method skips invalid and duplicate entries and adds the rest checked, then
 * refreshes its tag's button state. Statistics counters under StatisticsName record each add, drop
 * and result action. Result actions read the selection and label from currentSearchRun and do
 * nothing when it is null.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System;
using System.IO;
using System.ComponentModel;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
    internal partial class FindDatasetsAndDocumentsForm
    {
        #region ドキュメントの選択
        /// <summary>
        /// ユーザーが選択したドキュメントを一覧に追加します。
        /// </summary>
        /// <param name="collection">追加するドキュメントのパスを含むコレクションです。</param>
        public void AddDatasetEntries(IEnumerable<string> collection)
        {
            // A null collection returns before BeginUpdate, so the view is not frozen and the
            // button state is not refreshed.
            if (collection == null) return;
            // BeginUpdate suspends redrawing while many items are added; the finally block pairs
            // it with EndUpdate even if the loop throws.
            documentResultsView.BeginUpdate();
            try
            {
                foreach (string name in collection)
                {
                    // Only paths whose extension NameHelper.IsDocumentExtension accepts are added;
                    // other paths are skipped without notice.
                    if (!NameHelper.IsDocumentExtension(Path.GetExtension(name))) continue;
                    // The Count check matters because FindItemWithText with start index 0 throws
                    // on an empty list. The match is exact on item text, so adding two identical
                    // paths in one call adds one item: the second finds the first.
                    if (documentResultsView.Items.Count == 0 || documentResultsView.FindItemWithText(name, false, 0, false) == null)
                    {
                        // Name, Text and ToolTipText all hold the full path, so later text lookups
                        // and the tooltip both show the complete path.
                        var lvi = new ListViewItem { Checked = true, Name = name, Text = name, ToolTipText = name };
                        documentResultsView.Items.Add(lvi);
                    }
                }
            }
            finally
            {
                documentResultsView.EndUpdate();
                documentsListTag.UpdateButtonState();
            }
        }

        private void UpdateRunButton()
        {
            cancelButton.Enabled = documentResultsView.CheckedItems.Count > 0;
        }

        private void OnAddFilesClick(object sender, EventArgs e)
        {
            documentsListTag.Add();
        }

        private void OnFilesAfterAdd(object sender, EventArgs e)
        {
            // Each after-add event adds one to the search-documents counter, before any removal
            // takes place.
            string command = StatisticsName;
            StatisticsPropertyType property = StatisticsPropertyType.BecomeEnabledSearchDocuments;
            int length = 1;
            StatisticsRegistry.IncrementValue(command, property, length);
            // Items are removed only when the tag reports a selection and ConfirmRemoval returns
            // true. The cast reads HasSelection through AddActionBase.
            if (((AddActionBase)documentsListTag).HasSelection && documentsListTag.ConfirmRemoval())
            {
                documentsListTag.RemoveItems();
            }
        }

        private void OnFilesItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // A change in any item's check state refreshes the documents tag's buttons.
            documentsListTag.UpdateButtonState();
        }
        private void OnFilesDragEnter(object sender, DragEventArgs e)
        {
            // The drag is accepted as a copy only when HasAcceptableFileDrop approves the data
            // with the document-extension test; otherwise the effect is None.
            if (HasAcceptableFileDrop(e.Data, fileName => NameHelper.IsDocumentExtension(Path.GetExtension(fileName))))
            {
                e.Effect = DragDropEffects.Copy | DragDropEffects.Scroll;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        private void OnFilesDragDrop(object sender, DragEventArgs e)
        {
            // HandleFileDrop passes the dropped paths to the string overload of AddDatasetEntries.
            // Its return value, not the number of items actually added, is recorded as the drop
            // count.
            int length = HandleFileDrop(e.Data, AddDatasetEntries);
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.AddDocumentsByDragDrop, length);
        }
        #endregion
        #region フォルダーの選択
        /// <summary>
        /// The sequence is lazy, so it reflects the check states at the time it is enumerated, not
        /// when the property is read.
        /// </summary>
        private IEnumerable<string> CheckedFolderPaths
        {
            get
            {
                var lviCollection = foldersListView.CheckedItems.Cast<ListViewItem>();
                return lviCollection.Select(lvi => lvi.Text);
            }
        }

        /// <summary>
        /// ユーザーが選択したフォルダーを一覧に追加します。
        /// </summary>
        /// <param name="collection">追加するフォルダーのパスを含むコレクションです。</param>
        public void AddFolders(IEnumerable<string> collection)
        {
            if (collection == null) return;
            foldersListView.BeginUpdate();
            try
            {
                foreach (string name in collection)
                {
                    // Blank paths and paths that are not existing directories at the time of
                    // adding are skipped.
                    if (string.IsNullOrWhiteSpace(name) || (!Directory.Exists(name))) continue;
                    // The same empty-list guard and exact text match as the documents list keep
                    // each folder path in the list only once.
                    if (foldersListView.Items.Count == 0 || foldersListView.FindItemWithText(name, false, 0, false) == null)
                    {
                        var lvi = new ListViewItem { Checked = true, Name = name, Text = name, ToolTipText = name };
                        foldersListView.Items.Add(lvi);
                    }
                }
            }
            finally
            {
                foldersListView.EndUpdate();
                // The folder list refreshes datasetsListTag, the same tag that the folder add
                // button and the folder after-add handler use.
                datasetsListTag.UpdateButtonState();
            }
        }

        private void OnAddFoldersClick(object sender, EventArgs e)
        {
            datasetsListTag.Add();
        }

        private void OnFoldersAfterAdd(object sender, EventArgs e)
        {
            string command = StatisticsName;
            StatisticsPropertyType property = StatisticsPropertyType.BecomeEnabledSearchFolders;
            int length = 1;
            StatisticsRegistry.IncrementValue(command, property, length);
            // Removal needs both a selection on datasetsListTag and a true result from its
            // ConfirmRemoval.
            if (((AddActionBase)datasetsListTag).HasSelection && datasetsListTag.ConfirmRemoval())
            {
                datasetsListTag.RemoveItems();
            }
        }

        private void OnFoldersItemChecked(object sender, ItemCheckedEventArgs e)
        {
            datasetsListTag.UpdateButtonState();
        }
        private void OnFoldersDragEnter(object sender, DragEventArgs e)
        {
            // Directory.Exists is the predicate, so the drop is accepted only when the dragged
            // file data passes the folder test.
            if (HasAcceptableFileDrop(e.Data, Directory.Exists))
            {
                e.Effect = DragDropEffects.Copy | DragDropEffects.Scroll;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        private void OnFoldersDragDrop(object sender, DragEventArgs e)
        {
            int length = HandleFileDrop(e.Data, AddFolders);
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.AddFoldersByDragDrop, length);
        }
        #endregion
        #region データセットの選択
        /// <summary>
        /// Only checked items whose Tag is an IName are returned; checked items with any other tag
        /// are dropped by the Where filter.
        /// </summary>
        private IEnumerable<IName> CheckedDatasetNames
        {
            get
            {
                var lviCollection = datasetsListView.CheckedItems.Cast<ListViewItem>();
                var products = lviCollection.Select(lvi => Tuple.Create(lvi, lvi.Tag as IName)).Where(t => t.Item2 != null);
                return products.Select(t => t.Item2);
            }
        }

        /// <summary>
        /// ユーザーが選択したデータセットを表示します。
        /// </summary>
        /// <param name="collection">表示するデータセットを含むコレクションです。</param>
        public void AddDatasetEntries(IEnumerable<DatasetEntry> collection)
        {
            // Unlike the string overloads, BeginUpdate is inside the try and the collection is not
            // null-checked before the loop.
            try
            {
                datasetsListView.BeginUpdate();
                foreach (var candidate in collection)
                {
                    // Entries without an InternalName are skipped because both the item key and
                    // the Tag come from it.
                    if (candidate.InternalName == null) continue;
                    string name = NameHelper.GetFullName(candidate.InternalName);
                    // Duplicates are found by the key (the full name from NameHelper.GetFullName),
                    // not by the display text. Two datasets with the same Name but different
                    // sources therefore both appear.
                    if (datasetsListView.Items.Count > 0 && datasetsListView.Items.ContainsKey(name))
                    {
                        continue;
                    }
                    // Tag keeps the IName that CheckedDatasetNames later returns; the visible text
                    // and the tooltip are the display name.
                    var lvi = new ListViewItem { Checked = true, Name = name, Tag = candidate.InternalName, Text = candidate.Name, ToolTipText = candidate.Name };
                    // The subitems fill the columns after the name, in the order category, then
                    // path.
                    lvi.SubItems.AddRange(new string[] { candidate.Category, candidate.Path });
                    datasetsListView.Items.Add(lvi);
                }
            }
            finally
            {
                datasetsListView.EndUpdate();
                // The dataset list refreshes itemPanel, the panel its add button and after-add
                // handler also use.
                itemPanel.UpdateButtonState();
            }
        }

        private void OnAddDatasetsClick(object sender, EventArgs e)
        {
            itemPanel.Add();
        }

        private void OnDatasetsAfterAdd(object sender, EventArgs e)
        {
            string command = StatisticsName;
            StatisticsPropertyType property = StatisticsPropertyType.BecomeEnabledSearchDatasets;
            int length = 1;
            StatisticsRegistry.IncrementValue(command, property, length);
            // itemPanel exposes HasSelection directly, so no cast is needed here.
            if (itemPanel.HasSelection && itemPanel.ConfirmRemoval())
            {
                itemPanel.RemoveItems();
            }
        }

        private void OnDatasetsItemChecked(object sender, ItemCheckedEventArgs e)
        {
            itemPanel.UpdateButtonState();
        }
        private void OnDatasetsDragEnter(object sender, DragEventArgs e)
        {
            // Two clipboard formats are probed: dragged layers and ArcCatalog items, both named by
            // resource strings.
            bool isDataPresent = e.Data.GetDataPresent(Resource.Windows_DrapDrop_Layers),
            arcCatalogItemsDataPresent = e.Data.GetDataPresent(Resource.Windows_DragDrop_ArcCatalogItems);
            // The drag is accepted as a copy when either format is present.
            if (isDataPresent
                || ((!isDataPresent) && arcCatalogItemsDataPresent))
            {
                e.Effect = DragDropEffects.Copy | DragDropEffects.Scroll;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        private void OnDatasetsDragDrop(object sender, DragEventArgs e)
        {
            var buffer = new List<DatasetEntry>();
            bool isDataPresent = e.Data.GetDataPresent(Resource.Windows_DrapDrop_Layers);
            // When both formats are present, the layers format wins and the ArcCatalog data is
            // ignored.
            if (isDataPresent)
            {
                // The data is read as a MemoryStream and its whole content is copied to a byte
                // array for ReadDataLayers.
                var bytes = (MemoryStream)e.Data.GetData(Resource.Windows_DrapDrop_Layers);
                foreach (var layer in ReadDataLayers(bytes.ToArray()))
                {
                    IName dataName = layer.DataSourceName;
                    // Layers without a data source name are skipped.
                    if (dataName == null) continue;
                    // A layer that is itself an IDataset is used directly; otherwise its source
                    // name is opened, and any failure counts as null so that layer is skipped.
                    var dataset = layer as IDataset;
                    if (dataset == null)
                    {
                        try
                        {
                            dataset = dataName.Open() as IDataset;
                        }
                        catch (Exception)
                        {
                            dataset = null;
                        }
                    }
                    if (dataset != null)
                    {
                        buffer.Add(DatasetEntry.Create(dataset));
                    }
                }
            }
            else if (e.Data.GetDataPresent(Resource.Windows_DragDrop_ArcCatalogItems))
            {
                var bytes = (MemoryStream)e.Data.GetData(Resource.Windows_DragDrop_ArcCatalogItems);
                // The raw bytes are turned into names by the NameUtils helpers, and each non-null
                // name is checked below.
                foreach (var candidate in SoldeVik.Utils.AL.NameUtils.AsEnumerable(SoldeVik.Utils.AL.NameUtils.GetNames(bytes.ToArray())))
                {
                    if (candidate == null) continue;
                    try
                    {
                        // The type tests run in order, so a name that implements several of these
                        // interfaces goes to the first match; these three kinds are wrapped
                        // without opening the data.
                        if (candidate is IDatasetName)
                        {
                            buffer.Add(DatasetEntry.Create(candidate as IDatasetName));
                            continue;
                        }
                        else if (candidate is ILocatorName)
                        {
                            buffer.Add(DatasetEntry.Create(candidate as ILocatorName));
                            continue;
                        }
                        else if (candidate is IWorkspaceName)
                        {
                            buffer.Add(DatasetEntry.Create(candidate as IWorkspaceName));
                            continue;
                        }
                        // Any other name is opened, and only results that are IDataset are kept.
                        // An exception from any step skips only that candidate.
                        object obj = candidate.Open();
                        if (obj is IDataset) buffer.Add(DatasetEntry.Create(obj as IDataset));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Nothing is added or counted when nothing usable was dropped. The counter grows by
            // the number of buffered entries, including ones AddDatasetEntries then skips as
            // duplicates.
            if (buffer.Count > 0)
            {
                AddDatasetEntries(buffer);
                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.AddDatasetsByDragDrop, buffer.Count);
            }
        }
        #endregion
        #region 検索結果の操作
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            // With no results, the menu is not shown at all.
            if (layersListView.Items.Count == 0)
            {
                e.Cancel = true;
                return;
            }
            // Without a current search run, all seven items are disabled while the menu still
            // opens.
            if (currentSearchRun == null)
            {
                copyMenuItem.Enabled = false;
                removeMenuItem.Enabled = false;
                propertiesMenuItem.Enabled = false;
                addToMapMenuItem.Enabled = false;
                showInExplorerMenuItem.Enabled = false;
                locateMenuItem.Enabled = false;
                exportMenuItem.Enabled = false;
                return;
            }
            // The label and the selected names are read once. The first four items depend on them
            // as a whole; the last three also require exactly one selected name.
            string label = currentSearchRun.GetLabel();
            List<IName> names = currentSearchRun.GetSelectedNames().ToList();
            copyMenuItem.Enabled = currentSearchRun.CanOpenDocumentPath(label);
            removeMenuItem.Enabled = currentSearchRun.CanCreateFile(label);
            propertiesMenuItem.Enabled = currentSearchRun.IsDefaultTemplatePath(label);
            addToMapMenuItem.Enabled = currentSearchRun.HasOpenableLayers(names);
            showInExplorerMenuItem.Enabled = names.Count == 1 && currentSearchRun.IsWorkspaceAvailable(names[0]);
            locateMenuItem.Enabled = names.Count == 1 && currentSearchRun.CanDeleteDataset(names[0]);
            exportMenuItem.Enabled = names.Count == 1 && currentSearchRun.CanShowMetadata(names[0]);
        }

        private void OnClearResultClick(object sender, EventArgs e)
        {
            // The click is counted before the results are cleared.
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ClearResult, 1);
            ClearResults();
        }

        private void OnShowMetadataClick(object sender, EventArgs e)
        {
            // The click is counted even when there is no search run and nothing else happens.
            string command = StatisticsName;
            StatisticsPropertyType property = StatisticsPropertyType.ShowMetadata;
            int length = 1;
            StatisticsRegistry.IncrementValue(command, property, length);
            if (currentSearchRun == null) return;
            try
            {
                // FirstOrDefault yields null when nothing is selected, and that null goes straight
                // to CanShowMetadata.
                var selectedName = currentSearchRun.GetSelectedNames().FirstOrDefault();
                if (currentSearchRun.CanShowMetadata(selectedName))
                {
                    currentSearchRun.OnNameRemoved(selectedName);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported in an error box, so the form stays open.
                Logger.Error(ex, Resource.FindDatasetsAndDocumentsForm_SearchCommand_IsEnabledChanged);
                MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_UnableToShowMetadata, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnLocateLayerClick(object sender, EventArgs e)
        {
            string command = StatisticsName;
            StatisticsPropertyType property = StatisticsPropertyType.LocateLayer;
            int length = 1;
            StatisticsRegistry.IncrementValue(command, property, length);
            // The count above is kept even when this return skips the action.
            if (currentSearchRun == null) return;
            string path = currentSearchRun.GetLabel();
            // The label is used as the document path and is opened only when CanOpenDocumentPath
            // allows it.
            if (currentSearchRun.CanOpenDocumentPath(path))
            {
                currentSearchRun.OpenDocumentPath(path);
            }
        }

        private void OnOpenLocationClick(object sender, EventArgs e)
        {
            string command = StatisticsName;
            StatisticsPropertyType property = StatisticsPropertyType.OpenLocation;
            int length = 1;
            StatisticsRegistry.IncrementValue(command, property, length);
            if (currentSearchRun == null) return;
            string path = currentSearchRun.GetLabel();
            try
            {
                // The containing folder is opened only when CanCreateFile returns true for the
                // label.
                if (currentSearchRun.CanCreateFile(path))
                {
                    currentSearchRun.OpenContainingFolder(path);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the path as the format argument, then reported in an
                // error box over this form.
                Logger.Error(ex, StringLookup.Decrypt("", 62516), new object[] { path });
                MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_UnableToOpenDocumentLocation, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
