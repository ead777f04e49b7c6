/*
 * Extends DataGridView with a 1-based current-row property that reports its changes through
 * INotifyPropertyChanged. It filters cell selection so that only cells in rows listed in
 * SelectedRowIndexes stay selected. Key and mouse overrides set IsExtendingSelection, and they
 * turn Ctrl+A and clicks on the top-left header into CurrentRowChanged events. The Delete key runs
 * between the RowDeleting and RowDeleted events. Fill brushes are cached per colour and disposed
 * together with the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.AttributeInfo.Independent
{
    internal sealed class CustomDgv : DataGridView, System.ComponentModel.INotifyPropertyChanged
    {
        //Cache: To avoid creating a new Brush each time a cell is shown.
        private Dictionary<Color, SolidBrush> brushesCache = new Dictionary<Color, SolidBrush>();
        /// <summary>
        /// Counts nested suppressions so that OnCellStateChanged can ignore the state change it
        /// causes itself when it deselects a cell.
        /// </summary>
        private ReentrancyGuard reentrancyGuard = new ReentrancyGuard();

        public CustomDgv()
        {
            // Stays -1 until the first mouse down records the first displayed scrolling column.
            this.ScrollStartColumn = -1;
            this.SelectedRowIndexes = new System.Collections.Generic.HashSet<int>();
        }

        /// <summary>
        /// Row numbers are 1-based and 0 means there is no current row; CurrentRow.Index 4 reads as
        /// 5.
        /// </summary>
        public int CurrentRowIndex
        {
            get
            {
                if (this.CurrentRow == null)
                    return 0;
                else
                    return this.CurrentRow.Index + 1;
            }
            set
            {
                // Values outside 1..RowCount, a missing current row, or the row that is already
                // current are ignored silently. Setting 3 moves to this[column, 2] and keeps the
                // current column.
                if (this.CurrentRow != null && value >= 1 && value <= this.RowCount && value != this.CurrentRow.Index + 1)
                {
                    int columnIndex = this.CurrentCell.ColumnIndex;
                    // The flag is true only while CurrentCell is being reassigned, so handlers
                    // that run during the change can tell that the move came from this setter.
                    this.IsSettingCurrentRow = true;
                    this.CurrentCell = this[columnIndex, value - 1];
                    this.IsSettingCurrentRow = false;
                    this.RaiseINPCEvent("CurrentRowIndex");
                }
            }
        }

        internal bool IsSettingCurrentRow { get; set; }
        internal bool HasPendingRowSelect { get; set; }
        internal bool IsExtendingSelection { get; set; }
        /// <summary>
        /// OnCellStateChanged checks this set and deselects any newly selected cell whose row it
        /// does not contain.
        /// </summary>
        internal System.Collections.Generic.ICollection<int> SelectedRowIndexes { get; private set; }
        internal int ScrollStartColumn { get; private set; }
        internal int FrozenColumnCount { get { return this.Columns.GetColumnCount(DataGridViewElementStates.Frozen); } }
        internal bool HasFocusCues { get { return this.ShowFocusCues; } }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public event System.EventHandler CurrentRowChanged;

        public event System.EventHandler RowDeleting;

        public event System.EventHandler RowDeleted;

        protected override void Dispose(bool disposing)
        {
            // Because brushesCache is set to null, a second Dispose call skips the brush loop.
            if (!this.IsDisposed && disposing && this.brushesCache != null)
            {
                //Dispose of the brushes.
                foreach (SolidBrush brush in brushesCache.Values)
                {
                    brush.Dispose();
                }
                this.brushesCache.Clear();
                this.brushesCache = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            // The PropertyChanged notification is raised before base processing raises
            // CurrentCellChanged.
            this.RaiseINPCEvent(global::IxdaVan.StringLookup.Decrypt("", 63128));
            base.OnCurrentCellChanged(e);
        }

        protected override void OnCellStateChanged(DataGridViewCellStateChangedEventArgs e)
        {
            // A deselection made inside Suppress skips this whole block, including base
            // processing, so no CellStateChanged event is raised for it.
            if (!this.reentrancyGuard.IsSuppressed)
            {
                this.IsExtendingSelection = false;
                base.OnCellStateChanged(e);
                // This runs only when a cell becomes selected. With SelectedRowIndexes {2}, a
                // newly selected cell in row 5 is deselected at once, while one in row 2 stays
                // selected.
                if ((e.StateChanged & DataGridViewElementStates.Selected) != 0 && e.Cell.Selected)
                {
                    this.HasPendingRowSelect = true;

                    if (!this.SelectedRowIndexes.Contains(e.Cell.RowIndex))
                    {
                        using (this.reentrancyGuard.Suppress())
                        {
                            e.Cell.Selected = false;
                        }
                    }
                }
            }
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            this.ScrollStartColumn = this.FirstDisplayedScrollingColumnIndex;
            // A click on the top-left header cell (-1, -1) raises CurrentRowChanged and returns
            // without calling the base handler, so the grid's own handling of that click never
            // runs.
            if (e.ColumnIndex == -1 && e.RowIndex == -1)
            {
                this.RaiseCurrentRowChangedEvent();
                return;
            }

            base.OnCellMouseDown(e);
        }

        private void RaiseCurrentRowChangedEvent()
        {
            System.EventHandler handler = this.CurrentRowChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // The flag is cleared for every key and set again only for navigation keys. End and
            // Home count only when Ctrl is held.
            this.IsExtendingSelection = false;
            Keys key = e.KeyCode;

            bool deleted;
            switch (key)
            {
                case Keys.Tab:
                case Keys.Return:
                case Keys.Prior:
                case Keys.Next:
                case Keys.Up:
                case Keys.Down:
                    this.IsExtendingSelection = true;
                    break;

                case Keys.End:
                case Keys.Home:
                    if (e.Control)
                        this.IsExtendingSelection = true;
                    break;

                case Keys.A:
                    if (e.Control)
                    {
                        // Ctrl+A is consumed here: CurrentRowChanged is raised and base key
                        // processing is skipped.
                        this.RaiseCurrentRowChangedEvent();
                        e.Handled = true;
                        return true;
                    }
                    break;

                // Delete never reaches the base handler. It returns false unless rows can be
                // deleted, no cell editor is open and the selection mode selects whole rows.
                case Keys.Delete:
                    deleted = false;
                    if (this.AllowUserToDeleteRows && this.EditingControl == null)
                    {
                        DataGridViewSelectionMode selectionMode = this.SelectionMode;
                        if (selectionMode == DataGridViewSelectionMode.FullRowSelect || selectionMode == DataGridViewSelectionMode.RowHeaderSelect)
                        {
                            this.RaiseDeleteRowCommitingEvent(EventArgs.Empty);
                            try
                            {
                                deleted = this.ProcessDeleteKey(e.KeyData);
                            }
                            finally
                            {
                                // Because it runs in finally, RowDeleted follows RowDeleting even
                                // when ProcessDeleteKey throws.
                                this.RaisePostDeletionOfRowEvent(EventArgs.Empty);
                            }
                        }
                    }
                    return deleted;
            }
            return base.ProcessDataGridViewKey(e);
        }

        private void RaiseINPCEvent(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) handler.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private void RaisePostDeletionOfRowEvent(EventArgs e)
        {
            System.EventHandler handler = this.RowDeleted;
            if (handler != null)
                handler.Invoke(this, e);
        }

        private void RaiseDeleteRowCommitingEvent(EventArgs e)
        {
            System.EventHandler handler = this.RowDeleting;
            if (handler != null)
                handler.Invoke(this, e);
        }

        /// <summary>
        /// Each colour gets one SolidBrush that the grid owns until it is disposed, so callers
        /// should not dispose the returned brush.
        /// </summary>
        internal SolidBrush GetBrush(Color color)
        {
            SolidBrush brush;
            if (!this.brushesCache.TryGetValue(color, out brush))
            {
                this.brushesCache[color] = brush = new SolidBrush(color);
            }
            return brush;
        }

        private class ReentrancyGuard : System.IDisposable
        {
            private int depth;
            internal bool IsSuppressed { get { return this.depth > 0; } }

            /// <summary>
            /// Suppress returns the guard itself, so a using block decrements the depth on exit.
            /// After two nested Suppress calls, one Dispose still leaves the guard suppressed.
            /// </summary>
            internal System.IDisposable Suppress() { this.depth++; return this; }

            void System.IDisposable.Dispose() { this.depth--; }
        }
    }
}
