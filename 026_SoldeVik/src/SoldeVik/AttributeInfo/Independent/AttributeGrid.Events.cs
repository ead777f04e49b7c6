using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Independent.Interfaces;
using SoldeVik.AttributeInfo.Properties;
using IxdaVan;
using Application = System.Windows.Forms.Application;
using Cursor = System.Windows.Forms.Cursor;
using DataGridView = System.Windows.Forms.DataGridView;

namespace SoldeVik.AttributeInfo.Independent
{
	internal partial class AttributeGrid : UserControl
	{
		#region Private methods and functions.

		#region Event handlers for the DataGridView.

		/// <summary>
		/// Handler for cell entering event. Sets a ComboBox cell if the column's attribute
		/// is a subtype.
		/// </summary>
		private void ReplaceWithComboCell(object sender, DataGridViewCellEventArgs e)
		{
			var columnIndex = e.ColumnIndex;
			var rowIndex = e.RowIndex;

			if (rowIndex < 0) return;
			if (columnIndex < 0) return;
			if (ReadOnly) return;
			if (!alij.asyd[columnIndex].IsEditable) return;

			if (grid[columnIndex, rowIndex] is DataGridViewComboBoxCell) return;

			if (alij.asyd[columnIndex].aszo != FieldType2.Subtype) return;
			grid[columnIndex, rowIndex] = new DataGridViewComboBoxCell
			{
				DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
				DisplayStyleForCurrentCellOnly = true,
				DataSource = alij.asyd[columnIndex].aszx,
				ValueMember = @"Key",
				DisplayMember = "Value",
				Style =
				{
					Alignment = DataGridViewContentAlignment.MiddleRight
				},
				Tag = alig
			};
		}

		private void ResetComboCellTag(object sender, DataGridViewCellEventArgs e)
		{
			var columnIndex = e.ColumnIndex;
			var rowIndex = e.RowIndex;

			if (columnIndex < 0 || rowIndex < 0) return;
			if (ReadOnly) return;
			if (!alij.asyd[columnIndex].IsEditable) return;

			if (!(grid[columnIndex, rowIndex].Tag == alig) || grid.IsCurrentCellDirty) return;

			grid[columnIndex, rowIndex].Tag = null;
		}

		/// <summary>
		/// Handler for cell formatting event. Shows the placeholder image for cells of
		/// attributes that ask for it.
		/// </summary>
		private void FormatPlaceholderValue(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (grid.Rows[e.RowIndex].IsNewRow) return;

			if (alij.asyd[e.ColumnIndex].aszt)
				e.Value = aliy;
		}

		private void PushCellValue(object sender, DataGridViewCellValueEventArgs e)
		{
			if (e.RowIndex < alij.Count && alij.asys == -1)
				alij.MoveToRow(e.RowIndex, grid.Rows[e.RowIndex].Height);

			alij.SetCellValue(e.ColumnIndex, e.Value);
		}

		/// <summary>
		/// Handler for newly added row of the DataGridView. Creates a new item in the presenter.
		/// </summary>
		private void RefreshAfterRowChange(object sender, DataGridViewRowEventArgs e)
		{
			alij.CreateModel();
			grid.InvalidateRow(e.Row.Index);
		}

		private void OnCellDirtyQuery(object sender, QuestionEventArgs args)
		{
			args.Response = grid.IsCurrentCellDirty;
		}

		private void HandleCellSelection(object sender, DataGridViewCellEventArgs e)
		{
			if (ReadOnly) return;

			if (e.RowIndex >= alij.Count && e.RowIndex == grid.RowCount - 2)
			{
				// focus remains on the NewRow
				alij.SetBusy(true);
				alij.asys = -1;
				grid.InvalidateRow(e.RowIndex);
				return;
			}

			if (alij.asys != -1 && e.RowIndex < alij.Count &&
				alij.asyl[ActionType.ContextMenuPaste] == Initiator.None)
			{
				// if we are on a row and we are not pasting
				alij.SetBusy(false);
				alij.asys = -1;
				grid.InvalidateRow(e.RowIndex);
				return;
			}

			if (!grid.ContainsFocus)
			{
				// focus has moved away from the table.
				alij.asys = -1;
			}
		}

		/// <summary>
		/// Handler for new row query. Creates a new item if the pending new row is the current one,
		/// otherwise clears the pending row.
		/// </summary>
		private void CheckNewRowPending(object sender, QuestionEventArgs e)
		{
			if (alij.asys == grid.RowCount - 2 && alij.asys == alij.Count)
			{
				// focus remains on the NewRow, hence we need to add a new row.
				alij.CreateModel();
			}
			else
			{
				// move the focus away from adding a new row
				alij.asys = -1;
			}
		}

		private void OpenUpdateGate(object sender, EventArgs e)
		{
			alil.aloq();
		}

		private void SyncRowSelectionState(object sender, DataGridViewRowStateChangedEventArgs e)
		{
			if (e.Row.IsNewRow)
			{
				// the new row is never kept selected
				if ((e.StateChanged & DataGridViewElementStates.Selected) != 0 && e.Row.Selected)
					e.Row.Selected = false;
				return;
			}

			if (alin) return;

			grid.HasPendingRowSelect = false;
			if ((e.StateChanged & DataGridViewElementStates.Selected) == 0) return;
			if (grid.SelectedRowIndexes.Contains(e.Row.Index)) return;

			if (!e.Row.Selected)
			{
				grid.SelectedRowIndexes.Add(e.Row.Index);
				return;
			}

			if (grid.IsExtendingSelection)
				alim = e.Row.Index;
		}

		/// <summary>
		/// Handler for a newly added row cancel event. Clears the pending new row when adding
		/// it was cancelled.
		/// </summary>
		private void ClearPendingRowOnCancel(object sender, DataGridViewRowCancelEventArgs e)
		{
			if (alij.asys == grid.RowCount - 2 && alij.asys == alij.Count)
			{
				// affected row is the one we are on
				if (alij.asys == e.Row.Index)
					alij.asys = -1;
			}
		}

		private void ApplyItemSelectedState(object sender, EventArgs e)
		{
			try
			{
				alij.SetItemSelection(alij.asyg ? ItemSelectedState.All : ItemSelectedState.Related);
				UpdateRowCount();
				almz();
			}
			finally
			{
				alil.alor();
			}
		}

		/// <summary>
		/// Handles an error occurring on cell while an edit operation is performed.
		/// </summary>
		private void HandleDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			if (ReadOnly || !grid.IsCurrentCellInEditMode || grid.CurrentRowIndex != e.RowIndex) return;

			if (e.Exception is FormatException)
			{
				MessageBoxHelper.Error(string.Format(Resources.MainDGV_DataError_CellValueFormatErrorText,
					grid[e.ColumnIndex, e.RowIndex].EditedFormattedValue,
					e.Context, e.Exception.Message), string.Format(
						Resources.MainDGV_DataError_CellValueFormatErrorTitle,
						e.ColumnIndex + 1,
						e.RowIndex + 1));
				e.ThrowException = false;
				return;
			}

			if ((e.Exception is ArgumentException) && (grid[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell))
			{
				e.Cancel = true;
				e.ThrowException = false; // prevent standard error message
				return;
			}

			MessageBoxHelper.Error(e.Exception.Message + Environment.NewLine + e.Exception.StackTrace + Environment.NewLine + e.Exception.Source,
				string.Format(Resources.MainDGV_DataError_CellUnhandledException, e.ColumnIndex + 1, e.RowIndex + 1));
		}

		#endregion

		/// <summary>
		/// Cell value validating handler. Checks whether a correct value is entered per either field
		/// type or domain. The validation only happens after the edit mode is ended somehow (Enter is
		/// pressed, focus is lost).
		/// </summary>
		private void ValidateCell(object sender, DataGridViewCellValidatingEventArgs e)
		{
			int columnIndex;
			int rowIndex;
			string errorMessage;
			e.Cancel = false;

			columnIndex = e.ColumnIndex;
			rowIndex = e.RowIndex;

			if (ReadOnly || !grid.IsCurrentCellInEditMode ||
					grid.Rows[rowIndex].IsNewRow)
				return;

			var result = alij.ValidateCell(columnIndex, rowIndex, e.FormattedValue, out errorMessage);

			e.Cancel = result == NotificationLevel.Error;

			// Get the formatted/edited value which is empty or null. This would take the
			// user entered value.
			string value = FieldTypeFormatter.akgi(grid[columnIndex, rowIndex].EditedFormattedValue) ? StringLookup.Decrypt("", 61773) :
				grid[columnIndex, rowIndex].EditedFormattedValue.ToString().Trim();

			if (e.Cancel)
			{
				// Window titles, index starts from 0 so need to add 1.
				MessageBoxHelper.Error(errorMessage, string.Format(Resources.MainDGV_CellValidating_Error,
					columnIndex + 1,
					rowIndex + 1, value));
				return;
			}

			if (result == NotificationLevel.Warning)
				MessageBoxHelper.Warning(errorMessage, string.Format(Resources.MainDGV_CellValidating_Warning, columnIndex + 1,
					rowIndex + 1, value));
		}

		#region DataGridView's context menu handlers.

		/// <summary>
		/// Handler for a context menu needed. Selects the cell and shows the menu strip provided
		/// by the presenter.
		/// </summary>
		private void ProvideCellContextMenu(object sender,
				DataGridViewCellContextMenuStripNeededEventArgs e)
		{
			if (e.ColumnIndex >= 0 && alij.asyd[e.ColumnIndex].aszt) return;

			if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
				SelectCell(e.ColumnIndex, e.RowIndex);

			e.ContextMenuStrip = alij.GetContextMenu(e.ColumnIndex, e.RowIndex, null);

			if (e.ContextMenuStrip != null)
				e.ContextMenuStrip.Show(grid.PointToScreen(grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false).Location));

		}

		/// <summary>
		/// Handler for an edit control showing event. Used to set a custom context menu for the editing
		/// cell control (text box, combo box).
		/// </summary>
		private void AttachEditingContextMenu(object sender,
				DataGridViewEditingControlShowingEventArgs e)
		{
			var c = e.Control.ContextMenu;
			if (c != null) c.Popup -= ShowCellContextMenu;

			var ctxMenu = new ContextMenu();

			ctxMenu.Popup += ShowCellContextMenu;
			e.Control.ContextMenu = ctxMenu;
		}

		private void ShowCellContextMenu(object sender, EventArgs e)
		{
			var ctrl = ((ContextMenu)sender).SourceControl;
			var ctxStrip = alij.GetContextMenu(grid.CurrentCell.ColumnIndex,
				grid.CurrentCell.RowIndex, ctrl as DataGridViewTextBoxEditingControl);
			if (ctxStrip != null) ctxStrip.Show(ctrl, ctrl.PointToClient(Cursor.Position));
		}

		#endregion

		private void SyncSelectionToGrid(object sender, EventArgs e)
		{
			if (grid.ScrollStartColumn >= 0 && grid.ScrollStartColumn < grid.ColumnCount)
				grid.FirstDisplayedScrollingColumnIndex = grid.ScrollStartColumn;

			if (alin || alij.asyl[ActionType.ChangeSelectedRows] == Initiator.ArcMap) return;

			if (alij.asyl[ActionType.ChangeShowingMode] == Initiator.None)
			{
				if (grid.SelectedRowIndexes != null && grid.SelectedRowIndexes.Count > 0 &&
					(grid.HasPendingRowSelect || grid.IsSettingCurrentRow || grid.IsExtendingSelection))
				{
					// restore the remembered rows on the grid
					alin = true;
					try
					{
						if (alim != -1)
							grid.Rows[alim].Selected = false;

						var rowIndexes = grid.SelectedRowIndexes.ToArray();
						for (int i = 0; i < rowIndexes.Length; i++)
							grid.Rows[rowIndexes[i]].Selected = true;
					}
					finally
					{
						alin = false;
					}
					return;
				}

				if (grid.SelectedRowIndexes != null)
					grid.SelectedRowIndexes.Clear();
				alim = -1;
				grid.HasPendingRowSelect = false;
				grid.IsExtendingSelection = false;

				var selectedRows = new List<int>(grid.Rows.GetRowCount(DataGridViewElementStates.Selected));
				var rowLimit = grid.AllowUserToAddRows ? grid.RowCount - 1 : grid.RowCount;

				// Loop through the selected rows.
				for (int rowIndex = grid.Rows.GetFirstRow(DataGridViewElementStates.Selected);
						rowIndex >= 0 && rowIndex < rowLimit;
						rowIndex = grid.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Selected))
				{
					selectedRows.Add(rowIndex);
				}

				alij.asyi = selectedRows;
			}

			UpdateTotalLabel();
			almz();
		}

		#endregion
	}
}
