/*
 * A DataGridView that undoes cell selections except in rows listed in ExcludedRows. It records
 * whether a current-cell change came from the CurrentRowIndex setter or from keyboard navigation.
 * It raises its own SelectionChanged, for the top-left header click and for Ctrl+A.
 * DeleteRequested and DataChanged bracket a row deletion, and PropertyChanged reports the 1-based
 * CurrentRowIndex. The nested CellStateGuard counter lets OnCellStateChanged clear a selection
 * without handling its own change again. Brushes are cached per color and disposed together with
 * the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.AttributeInfo.Independent
{
    /// <summary>
    /// Represents a customized class derived from DataGridView control.
    /// </summary>
    internal sealed class CustomDgv : DataGridView, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// True only while the CurrentRowIndex setter moves the current cell, so code reacting to
        /// that change can tell it was made programmatically.
        /// </summary>
        private bool isSettingCurrentCell;

        /// <summary>
        /// Set when a cell becomes selected; nothing in this class clears it.
        /// </summary>
        private bool isSelectingCell;

        /// <summary>
        /// Set by ProcessDataGridViewKey for navigation keys. It is reset on every key press and on
        /// every unguarded cell state change.
        /// </summary>
        private bool isKeySelecting;

        /// <summary>
        /// Row indices whose cell selections are kept; a selection in any other row is undone in
        /// OnCellStateChanged.
        /// </summary>
        private ICollection<int> excludedRows;

        /// <summary>
        /// First displayed scrolling column, captured on each cell mouse-down; it is -1 until the
        /// first click.
        /// </summary>
        private int scrollColumnIndex;

        /// <summary>
        /// One brush per color, created on demand by GetBrush and disposed in Dispose.
        /// </summary>
        Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

        private CellStateGuard cellStateGuard = new CellStateGuard();

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Hides the base event. Subscribers through this type get only the header-click and Ctrl+A
        /// notifications raised below.
        /// </summary>
        public new event EventHandler SelectionChanged;

        public event EventHandler DeleteRequested;

        public event EventHandler DataChanged;

        /// <summary>
        /// Visible columns frozen at the left of the grid.
        /// </summary>
        internal bool HasFocusCues => ShowFocusCues;

        /// <summary>
        /// GetColumnCount counts columns that have all the given states, so frozen columns that are
        /// hidden are not included.
        /// </summary>
        internal int VisibleFrozenColumnCount => Columns.GetColumnCount(DataGridViewElementStates.Visible | DataGridViewElementStates.Frozen);

        #endregion

        #region Constructors

        public CustomDgv()
        {
            ScrollColumnIndex = -1;
            ExcludedRows = new HashSet<int>();
        }

        #endregion

        #region Properties

        public int CurrentRowIndex
        {
            get
            {
                // The index is 1-based: row index 0 reports 1, and 0 means there is no current
                // row.
                return CurrentRow == null ? 0 : CurrentRow.Index + 1;
            }

            set
            {
                // The value is ignored when there is no current row, when it lies outside
                // 1..RowCount, or when it is already current. For example, with 10 rows, 11 is
                // ignored and 5 moves to row index 4 in the same column.
                if (CurrentRow != null && value >= 1 && value <= RowCount && value != CurrentRow.Index + 1)
                {
                    int columnIndex = CurrentCell.ColumnIndex;
                    IsSettingCurrentCell = true;
                    CurrentCell = this[columnIndex, value - 1];
                    IsSettingCurrentCell = false;
                    // OnCurrentCellChanged has already raised this notification during the
                    // assignment, so listeners receive it twice.
                    OnPropertyChanged("CurrentRowIndex");
                }
            }
        }
        internal bool IsSettingCurrentCell { get { return isSettingCurrentCell; } set { isSettingCurrentCell = value; } }

        internal bool IsSelectingCell { get { return isSelectingCell; } set { isSelectingCell = value; } }

        internal bool IsKeySelecting { get { return isKeySelecting; } set { isKeySelecting = value; } }

        internal ICollection<int> ExcludedRows { get { return excludedRows; } private set { excludedRows = value; } }

        internal int ScrollColumnIndex { get { return scrollColumnIndex; } private set { scrollColumnIndex = value; } }

        internal int FrozenColumnCount { get { return Columns.GetColumnCount(DataGridViewElementStates.Frozen); } }

        internal bool FocusCuesVisible { get { return ShowFocusCues; } }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check, and setting brushes to null, make a second Dispose skip the
            // brush cleanup.
            if (!IsDisposed && disposing && brushes != null)
            {
                foreach (var brush in brushes.Values)
                    brush.Dispose();
                brushes.Clear();

                brushes = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            // Every current-cell change notifies binders of CurrentRowIndex before the base event
            // runs, whether it comes from the mouse, the keyboard or the setter.
            OnPropertyChanged("CurrentRowIndex");

            base.OnCurrentCellChanged(e);
        }

        protected override void OnCellStateChanged(DataGridViewCellStateChangedEventArgs e)
        {
            // The deselection further down re-enters this method. While the guard is locked it
            // returns at once, without calling the base handler.
            if (cellStateGuard.IsLocked)
                return;

            IsKeySelecting = false;

            base.OnCellStateChanged(e);

            // Only a cell that has just become selected goes further; other state changes stop
            // here after the base handler has run.
            if ((e.StateChanged & DataGridViewElementStates.Selected) == 0 || !e.Cell.Selected)
                return;

            IsSelectingCell = true;

            if (ExcludedRows.Contains(e.Cell.RowIndex))
                return;

            // Enter raises the guard count, so the nested change from e.Cell.Selected = false is
            // ignored. The finally block lowers the count again even if that assignment throws.
            IDisposable changeApproval = cellStateGuard.Enter();

            try
            {
                e.Cell.Selected = false;
            }
            finally
            {
                changeApproval.Dispose();
            }
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // Recorded before any other handling, so it holds the scroll position from before the
            // click.
            ScrollColumnIndex = FirstDisplayedScrollingColumnIndex;

            // A click on the top-left header cell (row and column -1) raises this class's
            // SelectionChanged and skips the base mouse-down handling.
            if (e.RowIndex == -1 && e.ColumnIndex == -1)
            {
                RaiseSelectionChanged();
                return;
            }

            base.OnCellMouseDown(e);
        }

        private void RaiseSelectionChanged()
        {
            EventHandler handler = SelectionChanged;

            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // Reset first, so that only the keys below leave it set.
            IsKeySelecting = false;

            switch (e.KeyCode)
            {
                // Tab, Enter, Page Up/Down and Up/Down mark the coming cell change as keyboard
                // navigation; Left and Right do not.
                case Keys.Tab:
                case Keys.Return:
                case Keys.Prior:
                case Keys.Next:
                case Keys.Up:
                case Keys.Down:
                    IsKeySelecting = true;
                    break;

                case Keys.End:
                case Keys.Home:
                    // Home and End count only when Ctrl is held.
                    if (e.Control)
                        IsKeySelecting = true;
                    break;

                case Keys.Delete:
                    bool isHandled = false;

                    // Deletion runs only in a row-select mode with no cell being edited. Otherwise
                    // Delete returns false without reaching the base processing.
                    if (AllowUserToDeleteRows && EditingControl == null &&
                        (SelectionMode == DataGridViewSelectionMode.FullRowSelect || SelectionMode == DataGridViewSelectionMode.RowHeaderSelect))
                    {
                        // DeleteRequested fires before the rows are removed. DataChanged fires in
                        // the finally block even if ProcessDeleteKey throws.
                        RaiseDeleteRequested(EventArgs.Empty);
                        try
                        {
                            isHandled = ProcessDeleteKey(e.KeyData);
                        }
                        finally
                        {
                            RaiseDataChanged(EventArgs.Empty);
                        }
                    }

                    return isHandled;

                case Keys.A:
                    // Ctrl+A raises SelectionChanged and is marked handled, so the base key
                    // processing never sees it.
                    if (e.Control)
                    {
                        RaiseSelectionChanged();
                        e.Handled = true;
                        return true;
                    }
                    break;
            }

            return base.ProcessDataGridViewKey(e);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void RaiseDataChanged(EventArgs e)
        {
            EventHandler handler = DataChanged;

            if (handler != null)
                handler(this, e);
        }

        private void RaiseDeleteRequested(EventArgs e)
        {
            EventHandler handler = DeleteRequested;

            if (handler != null)
                handler(this, e);
        }

        internal SolidBrush GetBrush(Color color)
        {
            SolidBrush brush;
            // Brushes are keyed by Color and reused across calls, so callers must not dispose the
            // returned brush; the grid disposes it.
            if (!brushes.TryGetValue(color, out brush))
                brushes[color] = brush = new SolidBrush(color);

            return brush;
        }
        #endregion

        /// <summary>
        /// Counter-based reentrancy lock. Enter increments the count and returns this object as the
        /// token, and disposing the token decrements it. Nested Enter calls therefore stay locked
        /// until each token is disposed.
        /// </summary>
        private class CellStateGuard : IDisposable
        {
            #region Fields

            int count;

            #endregion

            #region Properties

            internal bool IsLocked { get { return count > 0; } }

            #endregion

            #region Methods

            internal IDisposable Enter()
            {
                count++;
                return this;
            }

            void IDisposable.Dispose()
            {
                count--;
            }

            #endregion
        }
    }
}
