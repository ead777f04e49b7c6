/*
 * Custom painting, virtual row heights, column state syncing, click-to-sort and a hover image
 * preview for the attribute grid, all driven by DataGridView events. Column facts come from
 * alij.asyd, indexed by grid column index. The aszt columns get the preview: a mouse down arms a
 * one-second timer, its tick calls ShowPreview, and HidePreview stops the timer and clears the
 * stored cell and position. The alir flag marks a visible preview, so mouse-move can retarget it
 * and a new mouse down won't restart the timer. Row height lives in one shared field, alio, so all
 * rows stay one size.
 */
namespace SoldeVik.AttributeInfo.Independent
{
    using Independent.Entities;
    using Independent.Enums;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using SoldeVik.IxdaVan.Statistics;

    internal partial class AttributeGrid : UserControl
    {
        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // The current cell gets a double inset border in every painted row, before the
            // header-only work below.
            if (null != grid.CurrentRow
                && null != grid.CurrentCell
                && grid.CurrentRow.Index == e.RowIndex
                && grid.CurrentCell.ColumnIndex == e.ColumnIndex)
                e.AdvancedBorderStyle.All = global::System.Windows.Forms.DataGridViewAdvancedCellBorderStyle.InsetDouble;

            // Only column header cells (row -1, column >= 0) with an active sort direction get
            // custom painting; all other cells keep default painting with the border set above.
            if (e.RowIndex != -1 || e.ColumnIndex < 0)
                return;
            if (grid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == global::System.Windows.Forms.SortOrder.None)
                return;

            var image = grid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == global::System.Windows.Forms.SortOrder.Ascending
                            ? Resources.FieldSortAscending16
                            : Resources.FieldSortDescending16;

            // Background is left out of the paint parts, so the cell is filled with the control
            // colour by hand first.
            e.Graphics.FillRectangle(global::System.Drawing.SystemBrushes.Control, e.CellBounds);
            e.Paint(e.ClipBounds, global::System.Windows.Forms.DataGridViewPaintParts.Border | global::System.Windows.Forms.DataGridViewPaintParts.ContentBackground | global::System.Windows.Forms.DataGridViewPaintParts.ContentForeground | global::System.Windows.Forms.DataGridViewPaintParts.ErrorIcon | global::System.Windows.Forms.DataGridViewPaintParts.Focus | global::System.Windows.Forms.DataGridViewPaintParts.SelectionBackground);
            // The icon sits 15 pixels in from the right edge and is centred vertically; for a
            // 24-pixel-high cell and a 16-pixel image, Y = top + 12 - 8.
            e.Graphics.DrawImage(image, new global::System.Drawing.Point(e.CellBounds.X + e.CellBounds.Width - 15, e.CellBounds.Y + e.CellBounds.Height / 2 - image.Height / 2));
            // Marking the event handled stops the grid from painting the header again over the
            // custom drawing.
            e.Handled = true;
        }

        private void OnRowHeightInfoPushed(object sender, DataGridViewRowHeightInfoPushedEventArgs e)
        {
            // A row resize sets the shared height for all rows and never goes below RowHeight;
            // displayed rows are updated at once, and the rest get the value through
            // OnRowHeightInfoNeeded.
            alio = global::System.Math.Max(e.Height, RowHeight);
            for (int index = grid.Rows.GetFirstRow(DataGridViewElementStates.Displayed); index >= 0; index = grid.Rows.GetNextRow(index, DataGridViewElementStates.Displayed))
                grid.Rows[index].Height = alio;
        }

        private void OnRowHeightInfoNeeded(object sender, DataGridViewRowHeightInfoNeededEventArgs e)
        {
            e.Height = global::System.Math.Max(alio, RowHeight);
        }

        private void OnColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
        {
            switch (e.StateChanged)
            {
                case global::System.Windows.Forms.DataGridViewElementStates.ReadOnly:
                    // Only ReadOnly and Visible changes are passed on to alij; any other state
                    // change is ignored.
                    alij.FormatCell(e.Column.Index, global::IxdaVan.CellInfo.ReadOnly, e.Column.ReadOnly);
                    break;
                case global::System.Windows.Forms.DataGridViewElementStates.Visible:
                    alij.FormatCell(e.Column.Index, global::IxdaVan.CellInfo.Visible, e.Column.Visible);
                    break;
            }
        }

        private void OnColumnChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Reads the last entry of alij.asyd, so that list must not be empty when this runs.
            int lastIndex = alij.asyd.Count - 1;
            if (alij.asyd[lastIndex].aszt)
                alij.asyq = grid.Columns[lastIndex].DisplayIndex;
            // The column's display index is only copied back when ArcMap did not start the column
            // order change.
            if (alij.asyl[ActionType.ChangeColumnOrder] != Initiator.ArcMap)
                alij.asyd[e.Column.Index].aszm = e.Column.DisplayIndex;
        }

        private void ToggleColumnSort(object sender, DataGridViewCellMouseEventArgs e)
        {
            var finder = new SortingOptionFinder();
            finder.alos = e.ColumnIndex;
            if (finder.alos < 0)
                return;
            if (e.Button != MouseButtons.Left)
                return;

            var sortingOptions = new List<SortingOption>();
            // Each left click moves the sort through a cycle: with no option for the column it
            // sorts ascending (op == null is true), if ascending it sorts descending, and if
            // descending the list stays empty, which clears sorting. Any sort on other columns is
            // dropped too.
            var op = alij.asye.FirstOrDefault(finder.alot);
            if (op == null || op.IsAscending)
                sortingOptions.Add(new SortingOption(0, op == null, alij.asyd[finder.alos]));
            alij.asye = sortingOptions;
        }

        private void OnColumnDividerDoubleClick(object sender, DataGridViewColumnDividerDoubleClickEventArgs e)
        {
            if (e.Handled)
                return;
            if (System.Windows.Forms.MouseButtons.Left != e.Button)
                return;
            if (e.ColumnIndex < 0)
                return;
            // Only displayed cells are measured, and Handled is set so the grid does not run its
            // default resize as well.
            grid.AutoResizeColumn(e.ColumnIndex, System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells);
            e.Handled = true;
        }

        private void OnRowDividerDoubleClick(object sender, DataGridViewRowDividerDoubleClickEventArgs e)
        {
            if (e.Handled)
                return;
            if (System.Windows.Forms.MouseButtons.Left != e.Button)
                return;
            if (e.RowIndex < 0)
                return;
            // Resetting the shared height to RowHeight and updating from this row onward (true)
            // makes the virtual rows ask again through OnRowHeightInfoNeeded.
            this.alio = RowHeight;
            grid.UpdateRowHeightInfo(e.RowIndex, true);
            e.Handled = true;
        }

        private void OnCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            grid.IsExtendingSelection = false;

            if (MouseButtons.Left != e.Button)
                return;
            if (e.ColumnIndex < 0)
                return;
            if (e.RowIndex < 0)
                return;

            if (alij.asyd[e.ColumnIndex].aszt)
            {
                // If a preview is already showing or the timer is running, this press does not
                // restart the countdown.
                if (alir || (alit != null && alit.Enabled))
                    return;

                aliv = e.ColumnIndex;
                aliw = e.RowIndex;
                alix = e.Location;

                if (alit == null)
                {
                    // The timer is made once and owned by components, so it is disposed with the
                    // control.
                    alit = new Timer(components) { Interval = 1000, Enabled = false };
                    alit.Tick += OnHoverTimerTick;
                }
                alit.Start();
                return;
            }

            if (alij.asyd[e.ColumnIndex].aszo != global::IxdaVan.FieldType2.Raster)
                return;

            // SharedRow reads the cell without unsharing the row.
            var cell = grid.Rows.SharedRow(e.RowIndex).Cells[e.ColumnIndex] as global::IxdaVan.ButtonCell;
            if (null == cell)
                return;
            // The screen mouse position is passed, not the cell-relative e.Location.
            if (cell.IsPushed)
                alij.HandleMouseDown(e.ColumnIndex, e.RowIndex, System.Windows.Forms.Control.MousePosition);
        }

        private void OnCellClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (e.ColumnIndex < 0)
                return;
            if (e.RowIndex < 0)
                return;

            if (alij.asyd[e.ColumnIndex].aszt)
                HidePreview();
        }

        private void OnCellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;
            if (!alir)
                return;

            // While dragging with a preview open, moving off any aszt column closes it; moving to
            // another row in such a column swaps the preview.
            if (e.ColumnIndex < 0 || !alij.asyd[e.ColumnIndex].aszt)
            {
                HidePreview();
                return;
            }

            if (e.RowIndex < 0 || aliw == e.RowIndex)
                return;

            aliv = e.ColumnIndex;
            aliw = e.RowIndex;
            alix = e.Location;
            this.ShowPreview(this.aliv, this.aliw, alix.X, alix.Y);
        }

        private void SelectCell(int columnIndex, int rowIndex)
        {
            // The flag is raised only around the assignment and reset right after, so it is false
            // for later changes.
            grid.IsSettingCurrentRow = true;
            grid.CurrentCell = grid[columnIndex, rowIndex];
            grid.IsSettingCurrentRow = false;
        }

        private void OnHoverTimerTick(object sender, System.EventArgs e)
        {
            alit.Stop();
            // HidePreview sets these to -1 and Point.Empty, so a tick that arrives after the
            // preview was closed does nothing.
            if (aliv < 0 || aliw < 0)
                return;
            if (alix.IsEmpty)
                return;
            this.ShowPreview(aliv, aliw, alix.X, alix.Y);
        }

        private void UpdateImportButton(object sender, System.EventArgs e)
        {
            bool available = IsExcelSyncAvailable();
            // Enabled is only written when it differs from the computed value.
            if (importButton.Enabled && !available)
                importButton.Enabled = false;
            if (!importButton.Enabled && available)
                importButton.Enabled = true;
        }

        private bool IsExcelSyncAvailable()
        {
            var manager = global::BriteTra.Executors.ExcelDataTransferManager.Instance;
            if (null == manager)
                return false;
            if (!global::BriteTra.Executors.ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled())
                return false;
            var presenter = Presenter;
            // The table is null when there is no presenter, presenter.asyc is null, or the table
            // is not an IAttributeTable; that value is still passed to the manager.
            var table = (null == presenter
                        ? null
                        : (presenter.asyc == null
                            ? null
                            : presenter.asyc.Table)) as ESRI.ArcGIS.Carto.IAttributeTable;
            if (!manager.CanImportFromExcel(table))
                return false;
            return manager.HasChangedInExcel(table);
        }

        private void ShowPreview(int columnIndex, int rowIndex, int offsetX, int offsetY)
        {
            // The 200 matches the fixed 200x200 picture box size; a null image means there is no
            // preview and no statistics are recorded.
            var cellImage = alij.__n1a14fa0decc8b4e233f5131f(columnIndex, rowIndex, 200);
            if (cellImage == null)
                return;

            global::IxdaVan.StatisticsRegistry.IncrementValue(Caption, StatisticsPropertyType.ImagePreviewShown, 1);
            global::IxdaVan.StatisticsRegistry.ReleaseProperties(Caption, false, new StatisticsPropertyType[0]);

            // The picture box is made once, then kept and reused.
            if (null == alis)
            {
                alis = new System.Windows.Forms.PictureBox()
                {
                    Dock = System.Windows.Forms.DockStyle.None,
                    Margin = new System.Windows.Forms.Padding(0),
                    MaximumSize = new System.Drawing.Size(200, 200),
                    MinimumSize = new System.Drawing.Size(200, 200),
                    Name = global::IxdaVan.StringLookup.Decrypt("", 62166),
                    Size = new System.Drawing.Size(200, 200),
                    Visible = false
                };
                this.Controls.Add(alis);
            }

            var cellDisplay = grid.GetCellDisplayRectangle(columnIndex, rowIndex, true);
            // The box is centred on the mouse point and clamped inside the control: with cell X
            // 50, offset 10 and grid X 0, x = -40 and clamps to 0; with Width 300, x can be at
            // most 100.
            int x = cellDisplay.X + offsetX + grid.Location.X - 100;
            x = global::System.Math.Min(this.Width - 200, global::System.Math.Max(x, 0));
            int y = cellDisplay.Y + offsetY + grid.Location.Y - 100;
            y = global::System.Math.Min(this.Height - 200, global::System.Math.Max(y, 0));

            alis.Location = new System.Drawing.Point(x, y);
            alis.Image = cellImage;
            alis.Show();
            alis.BringToFront();
            // The flag is set only after the box is shown, so mouse-move and mouse-down see a live
            // preview.
            alir = true;
        }

        private void HidePreview()
        {
            if (alit != null)
            {
                alit.Stop();
            }
            if (alis != null)
            {
                alis.Hide();
                // alir is only cleared when the box exists; the stored cell and position are
                // always reset.
                alir = false;
            }
            aliv = -1;
            aliw = -1;
            alix = global::System.Drawing.Point.Empty;
        }
    }
}
