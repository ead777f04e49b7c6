/*
 * Handles the events of a dialog that lists datasets to rename. Dropped files or catalog
 * selections are resolved into RenamingDataset objects and added to the list. Each list item's Tag
 * holds its dataset, so checking an item or editing its label updates that dataset and validates
 * its new name again. Label edits set hasUnsavedChanges, and closing reads that flag to decide
 * whether to ask the user first. Each handler that changes the list or its check marks then resets
 * the add and OK buttons from the checked-item count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SoldeVik.Common.Utilities;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;
using BriteTra.Executors;
using BriteTra.Resources;
namespace BriteTra.UI.Dialogs
{
#pragma warning disable 1591
	partial class MultiRenamingForm : SoldeVik.Common.UI.CommandDialogBase
	{
		/// <summary>
		/// Each source item is resolved on its own, and a failure only adds to
		/// invalidDatasetsCount. For example, if three layers are dropped, one has no data source
		/// name and one throws, then only the third layer's datasets are added and the count is 2.
		/// </summary>
		void HandleDatasetDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				var datasets = new List<RenamingDataset>();
				int invalidDatasetsCount = 0;

				if (e.Data.GetDataPresent(DataFormats.FileDrop))
				{
					// The FileDrop payload is read as a MemoryStream, and its bytes are passed to
					// ReadLayers.
					foreach (var layer in ReadLayers(((MemoryStream)e.Data.GetData(DataFormats.FileDrop)).ToArray()))
					{
						var dataSourceName = layer?.DataSourceName;

						// A null layer, or a layer with no data source name, counts as invalid and
						// is skipped.
						if (dataSourceName == null)
						{
							invalidDatasetsCount++;
							continue;
						}

						var layerRef = (ESRI.ArcGIS.Carto.ILayer)layer;

						try
						{
							var layerDatasets = LayerDatasetResolver.DatasetsFromLayer(layerRef).ToList();
							// If the layer itself yields no datasets, they are resolved from its
							// data source name instead.
							datasets.AddRange(layerDatasets.Count > 0
												  ? layerDatasets
												  : LayerDatasetResolver.DatasetsFromName(dataSourceName));
						}
						catch (Exception exc)
						{
							invalidDatasetsCount++;

							// The failure is logged with the layer's name, and the remaining
							// layers are still processed.
							Logger.Error(exc, Resource.DragAndDropFailed_SkipLayerMessage, layerRef.Name);
						}
					}
				}
				else if (e.Data.GetDataPresent(Constants.DRAG_N_DROP.CATALOG_SEL_FORMAT_NAME))
				{
					// For a catalog selection, names are decoded from the payload bytes and each
					// name is resolved separately.
					foreach (var selectedCatalogName in SoldeVik.Utils.AL.NameUtils.AsEnumerable(
																SoldeVik.Utils.AL.NameUtils.GetNames((
																	   (MemoryStream)
																	   e.Data.GetData(Constants.DRAG_N_DROP.
																						  CATALOG_SEL_FORMAT_NAME)
																   ).ToArray())))
					{
						try
						{
							datasets.AddRange(LayerDatasetResolver.DatasetsFromName(selectedCatalogName));
						}
						catch (Exception exc)
						{
							invalidDatasetsCount++;

							Logger.Error(exc, Resource.DragAndDropFailedCatItemMessage);
						}
					}
				}

				// Statistics and adding happen only when at least one dataset was resolved. The
				// same message uses an info icon for a partial failure and an error icon when
				// nothing could be added. If nothing resolved and nothing failed, no message is
				// shown.
				if (datasets.Count > 0)
				{
					StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.AddByDragDrop, 1);

					AddDatasets(datasets);

					if (invalidDatasetsCount > 0)
						MessageBox.Show(this, Resource.MultiRenaming_AddSomeInvalidDatasetsInfo, Resource.IxdaVanName,
										MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else if (invalidDatasetsCount > 0)
					MessageBox.Show(this, Resource.MultiRenaming_AddSomeInvalidDatasetsInfo, Resource.IxdaVanName,
									MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (Exception ex)
			{
				// Any other failure is logged and reported, and the finally block still restores
				// the cursor.
				Logger.Error(ex, Resource.DragAndDropFailedInfo);

				MessageBox.Show(this, Resource.MultiRenaming_AddDatasetsError, Resource.IxdaVanName,
								MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		void OnLoadComplete(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.RemoveAll, 1);

			try
			{
				// BeginUpdate and EndUpdate wrap the removals so the list repaints once, and the
				// finally block ends the update even if a removal throws.
				datasetList.BeginUpdate();

				foreach (ListViewItem item in datasetList.CheckedItems)
					RemoveDatasetItem(item);
			}
			finally
			{
				datasetList.EndUpdate();
			}

			addDataButton.Enabled = false;
			okButton.Enabled = datasetList.CheckedItems.Count > 0;
		}

		void SortByColumn(object sender, ColumnClickEventArgs e)
		{
			var listView = sender as ListView;
			SortByColumn(listView, e.Column);
		}

		void ValidateItemCheck(object sender, ItemCheckEventArgs e)
		{
			var dataset = datasetList.Items[e.Index].Tag as RenamingDataset;

			if (dataset != null)
				return;

			if (!dataset.CanRename)
			{
				e.NewValue = CheckState.Unchecked;
			}
			else
			{
				e.NewValue = CheckState.Checked;
			}
		}

		/// <summary>
		/// The item's check state is copied to its dataset before validation, so validation sees
		/// whether the dataset is included.
		/// </summary>
		void UpdateAfterItemChecked(object sender, ItemCheckedEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				var dataset = e.Item.Tag as RenamingDataset;

				if (dataset != null)
				{
					dataset.IsChecked = e.Item.Checked;

					dataset.ValidateNewName(true, null);
				}

				addDataButton.Enabled = datasetList.CheckedItems.Count > 0;
				okButton.Enabled = datasetList.CheckedItems.Count > 0;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		void ApplyLabelEdit(object sender, LabelEditEventArgs e)
		{
			// ListView passes a null label when the edit is cancelled or leaves the text
			// unchanged, so nothing is updated.
			if (e.Label == null)
				return;

			try
			{
				Cursor = Cursors.WaitCursor;

				var dataset = datasetList.Items[e.Item].Tag as RenamingDataset;

				if (dataset != null)
				{
					dataset.Name.NewName = e.Label;

					dataset.ValidateNewName(true, null);

					// Validation may rewrite NewName. If it then differs from the typed label,
					// ignoring case, the cell shows the validated name and the edit is cancelled
					// so ListView does not put the typed text back. A difference only in case,
					// such as ROADS against Roads, keeps the typed label.
					if (!string.Equals(dataset.Name.NewName, e.Label, StringComparison.OrdinalIgnoreCase))
					{
						datasetList.Items[e.Item].SubItems[0].Text = dataset.Name.NewName;
						e.CancelEdit = true;
					}
				}

				// This is set even when validation rewrote the name, and it is read when the form
				// closes.
				hasUnsavedChanges = true;
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		void ShowItemContextMenu(object sender, MouseEventArgs e)
		{
			// The menu opens only for a right click inside the focused item's bounds.
			if (e.Button == MouseButtons.Right && datasetList.FocusedItem != null && datasetList.FocusedItem.Bounds.Contains(e.Location))
				listContextMenu.Show(datasetList, e.X, e.Y);
		}

		void OnRemoveClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.RemoveByContextMenu, 1);

			RemoveDatasetItem(datasetList.FocusedItem);

			addDataButton.Enabled = datasetList.CheckedItems.Count > 0;
			okButton.Enabled = datasetList.CheckedItems.Count > 0;
		}

		void HandleFormClosing(object sender, EventArgs e)
		{
			// The refresh timer stays off if the user declines to discard changes. Otherwise
			// ResumeTimerAfter runs as a continuation after a 500 ms delay.
			var timer = refreshTimer;
			timer.Enabled = false;

			if(hasUnsavedChanges)
			{
				if (MessageBox.Show(this, Resource.MultiRenamingForm_DiscardChanges, Resource.IxdaVanName, MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
					return;

				hasUnsavedChanges = false;
			}

			Task.Delay(500).ContinueWith(ResumeTimerAfter);
		}

		void OnControlTagClicked(object sender, EventArgs e)
		{
			var control = sender as Control;

			// A sender that is not a Control is ignored, and the control's Tag text is inserted
			// into the mask.
			if (control != null)
				InsertMaskText(control.Tag.ToString());
		}

		void OnDropDownItemClicked(object sender, EventArgs e)
		{
			var item = sender as ToolStripDropDownItem;

			if (item != null)
				InsertMaskText(item.Tag.ToString());
		}

		void ClearSearchBoxes(object sender, CancelEventArgs e)
		{
			findSearchTextBox.Text = string.Empty;
			replaceSearchTextBox.Text = string.Empty;
		}

		void ApplySearchFilter(object sender, ToolStripDropDownClosedEventArgs e)
		{
			var textForSearch = findSearchTextBox.Text;
			var textToReplace = replaceSearchTextBox.Text;

			// The NameRange variable is built only when both boxes have text, with the find text
			// as format argument 0 and the replacement as argument 1.
			if (!string.IsNullOrEmpty(textForSearch) && !string.IsNullOrEmpty(textToReplace))
			{
				var renameRange = string.Format(MaskFormatter.FormatVariable(MaskFormatter.MaskVariable.NameRange), textForSearch, textToReplace);
				InsertMaskText(renameRange);
			}
		}

		/// <summary>
		/// Each menu opens just under the button that belongs to it, with coordinates relative to
		/// the form.
		/// </summary>
		void OnSearchButtonClicked(object sender, EventArgs e)
		{
			searchMenu.Show(this, nameRangeButton.Left, nameRangeButton.Bottom);
		}

		void OnAddButtonClicked(object sender, EventArgs e)
		{
			addMenu.Show(this, addButton.Left, addButton.Bottom);
		}

		void OnOptionsButtonClicked(object sender, EventArgs e)
		{
			datasetsContextMenu.Show(this, optionsButton.Left, optionsButton.Bottom);
		}
	}
#pragma warning restore 1591
}
