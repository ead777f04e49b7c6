#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Independent.Interfaces;

#endregion

namespace AttributeTable
{
    /// <summary>
    /// A base class for the IAttributesPresenter implementation.
    /// It provides standard realization of the members of the interface. In this way every descendant of this class
    /// should give only values of attributes.
    /// </summary>
    internal abstract class GridPresenterBase<TDataSource> : IAttributesPresenter, INotifyPropertyChanged, IDisposable
        where TDataSource : class, ICloneable, new()
    {
        private IList<SortingOption> sortingOptions;

        private InitiatorMap cache;
        private bool isModified;
        protected TDataSource item;
        private int focusedRowIndex;
        private bool isReadOnly;
        private bool isDisposed;

        /// <summary>
        /// These lists start empty rather than null, so callers may enumerate them before any data
        /// is loaded.
        /// </summary>
        private IList<int> selectedRows = new List<int>();
        private List<ColumnInfo> columns = new List<ColumnInfo>();
        /// <summary>
        /// Stays -1 until the setter, ScrollToRow or RefreshAll assigns a row.
        /// </summary>
        private int currentRowIndex = -1;
        private IList<int> hiddenColumns = new List<int>();
        private IList<int> hiddenRows = new List<int>();
        private bool isSortingEnabled = true;

        /// <summary>
        /// For finalising.
        /// </summary>
        ~GridPresenterBase()
        {
            // Runs only if Dispose() was never called.
            Dispose(false);
        }

        /// <summary>
        /// The grid attached to the presenter.
        /// </summary>
        protected AttributeGrid Grid { get; private set; }

        #region IAttributesPresenter Members

        #region Events

        /// <summary>
        /// It is arised when change is occured in the DataSource.
        /// </summary>
        public event EventHandler DataChanged;

        /// <summary>
        /// It is arised when is needed to fully update attribute table.
        /// </summary>
        public event EventHandler FullRefreshNeeded;

        /// <summary>
        /// It is arised when selection in the data source is changed.
        /// </summary>
        public event EventHandler DataSourceSelectionChanged;

        /// <summary>
        /// It is arised when is requested to change a look of the grid to readonly.
        /// </summary>
        public event ItemEventHandler GridReadonlyChanged;

        /// <summary>
        /// It is arised when is requested to show only selected attributes or show all attributes.
        /// </summary>
        public event ChangeEventHandler ShowingOnlySelectedChanged;

        /// <summary>
        /// It is arised when relates collection is changed.
        /// </summary>
        public event EventHandler RelatesCollectionChanged;

        /// <summary>
        /// It is arised when is needed to acknowledge about current cell in the grid.
        /// </summary>
        public event SelectionEventHandler CurrentCellAddressNeeded;

        /// <summary>
        /// It is arised when search and replace must be processed.
        /// </summary>
        public event ValidationEventHandler FindReplaceRequested;

        /// <summary>
        /// It is arised when column order must be updated.
        /// </summary>
        public event EventHandler MustUpdateColumnOrder;

        /// <summary>
        /// Arises when a column info is changed.
        /// </summary>
        public event ActionEventHandler ColumnInfoChanged;

        /// <summary>
        /// Arises when a grid look is changed.
        /// </summary>
        public event EventHandler GridLookChanged;

        /// <summary>
        /// Arises when a property of DataSource is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Arises when a sorting options of DataSource is changed.
        /// </summary>
        public event EventHandler SortingOptionsChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Lazily created cache.
        /// </summary>
        public InitiatorMap Cache
        {
            // Created on first read, so this property never returns null. It is not released by
            // Dispose.
            get { return cache ?? (cache = new InitiatorMap()); }
        }

        /// <summary>
        /// Columns in which the attributes are holded.
        /// </summary>
        public virtual IList<ColumnInfo> Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// Sorting option, if it equals NULL it is not supported.
        /// </summary>
        public virtual IList<SortingOption> SortingOptions2
        {
            // Null means sorting is not supported. The list is stored by reference, not copied.
            get { return sortingOptions; }
            set { sortingOptions = value; }
        }

        public virtual IList<int> HiddenColumns2
        {
            get { return hiddenColumns; }
        }

        public virtual IList<int> HiddenRows
        {
            get { return hiddenRows; }
        }

        public virtual bool IsSortingEnabled
        {
            get { return isSortingEnabled; }
            set { isSortingEnabled = value; }
        }

        /// <summary>
        /// Null by default, meaning no search filter.
        /// </summary>
        public virtual IStyleScheme SearchFilter
        {
            get { return null; }
        }

        public virtual int FocusedRowIndex
        {
            get { return focusedRowIndex; }
            set { focusedRowIndex = value; }
        }

        public virtual IList<string> ColumnNames
        {
            // Null by default. Descendants that provide names override this.
            get { return null; }
        }

        public virtual IList<NamedFlag> ItemList
        {
            // Null by default.
            get { return null; }
        }

        public virtual int CurrentRowIndex2
        {
            get { return currentRowIndex; }
            set { currentRowIndex = value; }
        }

        /// <summary>
        /// Returns the attribute count included in the class.
        /// </summary>
        public abstract int Count { get; }

        public abstract int VisibleRowCount { get; }

        public abstract int ColumnCount2 { get; }

        /// <summary>
        /// Indicate if the instanse of the attributes is readonly.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        public virtual AttributeFlags NoSelectionIndex
        {
            // Undefined unless a descendant overrides it.
            get { return AttributeFlags.Undefined; }
        }

        /// <summary>
        /// Returns the src type for current attributes.
        /// </summary>
        public virtual SourceType DataSourceType
        {
            // Unknown unless a descendant supplies the source type.
            get { return SourceType.Unknown; }
        }

        public virtual bool IsModified
        {
            get { return isModified; }
            set { isModified = value; }
        }

        public virtual IList<int> PinnedRows
        {
            // Null by default, meaning no rows are pinned.
            get { return null; }
        }

        public virtual IList<int> SelectedRows2
        {
            get { return selectedRows; }
            set { selectedRows = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// sourceIndex defaults to -1 when the caller does not name a source row.
        /// </summary>
        public abstract object GetCellValue(int rowIndex, int columnIndex, int sourceIndex = -1);

        /// <summary>
        /// Only a column index is taken, so the row affected is decided by the descendant.
        /// </summary>
        public abstract void SetCellValue(int columnIndex, object value);

        public abstract void SetLoadingState(bool isLoading);

        public abstract void SetItemSelectedState(ItemSelectedState state);

        public virtual bool TryApplyFilter(TokenKind queryArgs)
        {
            // By default every filter is reported as applied.
            return true;
        }

        public virtual void SetColumnFormat(int index, ItemKind type, bool relates)
        {
        }

        public virtual void OnItemActivated(int index)
        {
        }

        public virtual void AddHighlight(NamedFlag flag)
        {
        }

        public virtual void RemoveHighlight(NamedFlag flag)
        {
        }

        public virtual string GetColumnCaption(ColumnInfo column, bool useAlias)
        {
            // The base always uses the column name and ignores useAlias.
            return column.Name;
        }

        public virtual void RefreshAll()
        {
            // The new() constraint on TDataSource lets the base replace the data item with a
            // fresh, empty instance.
            item = new TDataSource();
            // Count is abstract and is read after the item is replaced. The value goes through the
            // virtual setter, so an override of CurrentRowIndex2 sees it. For example, Count 10
            // sets the current row index to 10.
            CurrentRowIndex2 = Count;
        }

        public virtual EditAction GetComboBoxItems(int rowIndex, int columnIndex, IList<ComboBoxItem> sourceItems, out IList<ComboBoxItem> resultItems)
        {
            // No items and no edit action are offered by default.
            resultItems = null;
            return EditAction.None;
        }

        public virtual Image GetFeatureImage(int rowIndex, int columnIndex, int sourceIndex)
        {
            return null;
        }

        public virtual void OnCellMouseDown(int rowIndex, int columnIndex, Point location)
        {
        }

        public virtual ScaleLevel GetCellDisplay(int rowIndex, int columnIndex, object value, out string text)
        {
            // The default display text is empty, with the default scale level.
            text = string.Empty;
            return ScaleLevel.Default;
        }

        public virtual ScaleLevel GetCellDisplayValue(int rowIndex, int columnIndex, object value, out string text)
        {
            // Same default as GetCellDisplay: empty text and the default scale level.
            text = string.Empty;
            return ScaleLevel.Default;
        }

        public virtual void SelectRange(int fromIndex, int toIndex)
        {
        }

        public virtual ContextMenuStrip GetCellContextMenu(int rowIndex, int columnIndex, DataGridViewTextBoxEditingControl editingControl = null)
        {
            return null;
        }

        /// <summary>
        /// Attaches the grid to the presenter.
        /// </summary>
        public virtual void AttachGrid(bool isActivated, AttributeGrid grid)
        {
            // isActivated is not used by the base. The stored grid is set to null on Dispose.
            Grid = grid;
        }

        public virtual void ScrollToRow(int sourceFromIndex, int attrFromIndex = -1)
        {
            // The base only records the source index. attrFromIndex is ignored here.
            CurrentRowIndex2 = sourceFromIndex;
        }

        internal string BuildSortExpression()
        {
            // Read once through the virtual property, so a descendant's override decides the
            // options. Null and an empty list both give an empty string.
            var sortingOptions = SortingOptions2;
            if (sortingOptions != null)
            {
                var count = sortingOptions.Count;
                if (count != 0)
                {
                    var textBuilder = new StringBuilder();
                    for (var i = 0; i < sortingOptions.Count; i++)
                    {
                        // The separator goes only between field names, never before the first one,
                        // and is skipped when the text already ends in a comma. For options with
                        // field names A, B and C the result is A, separator, B, separator, C. Only
                        // FieldName is read, so nothing else in a SortingOption reaches the
                        // expression.
                        if (textBuilder.Length > 0 && textBuilder[textBuilder.Length - 1] != ',')
                        {
                            textBuilder.Append(ResourceLoader.LookupString(13496));
                        }
                        textBuilder.Append(sortingOptions[i].FieldName);
                    }
                    return textBuilder.ToString();
                }
            }
            return string.Empty;
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done the cleanup, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region The grid's names for these members

        event EventHandler IAttributesPresenter.ColumnsChanged { add { DataChanged += value; } remove { DataChanged -= value; } }
        event EventHandler IAttributesPresenter.SelectionChanged { add { FullRefreshNeeded += value; } remove { FullRefreshNeeded -= value; } }
        event ValidationEventHandler IAttributesPresenter.FilterApplied { add { FindReplaceRequested += value; } remove { FindReplaceRequested -= value; } }
        event ItemEventHandler IAttributesPresenter.SortChanged { add { GridReadonlyChanged += value; } remove { GridReadonlyChanged -= value; } }
        event EventHandler IAttributesPresenter.DataLoaded { add { DataSourceSelectionChanged += value; } remove { DataSourceSelectionChanged -= value; } }
        event EventHandler IAttributesPresenter.DataRefreshed { add { RelatesCollectionChanged += value; } remove { RelatesCollectionChanged -= value; } }
        event EventHandler IAttributesPresenter.EditingStarted { add { GridLookChanged += value; } remove { GridLookChanged -= value; } }
        event ChangeEventHandler IAttributesPresenter.CellEdited { add { ShowingOnlySelectedChanged += value; } remove { ShowingOnlySelectedChanged -= value; } }
        event ActionEventHandler IAttributesPresenter.HighlightChanged { add { ColumnInfoChanged += value; } remove { ColumnInfoChanged -= value; } }
        event SelectionEventHandler IAttributesPresenter.ContextMenuRequested { add { CurrentCellAddressNeeded += value; } remove { CurrentCellAddressNeeded -= value; } }
        event EventHandler IAttributesPresenter.ShowingModeChanged { add { MustUpdateColumnOrder += value; } remove { MustUpdateColumnOrder -= value; } }
        event EventHandler IAttributesPresenter.ColumnOrderChanged { add { SortingOptionsChanged += value; } remove { SortingOptionsChanged -= value; } }

        IList<ColumnInfo> IAttributesPresenter.ColumnInfos => Columns;
        IList<SortingOption> IAttributesPresenter.SortingOptions { get => SortingOptions2; set => SortingOptions2 = value; }
        string IAttributesPresenter.GetColumnTitle(ColumnInfo colInfo, bool editMode) => GetColumnCaption(colInfo, editMode);
        AttributeFlags IAttributesPresenter.DataSource => NoSelectionIndex;
        SourceType IAttributesPresenter.CurrentSourceType => DataSourceType;
        bool IAttributesPresenter.HasSelection { get => IsModified; set => IsModified = value; }
        int IAttributesPresenter.FirstRow => VisibleRowCount;
        IList<int> IAttributesPresenter.SelectedRows { get => SelectedRows2; set => SelectedRows2 = value; }
        void IAttributesPresenter.DeleteRows(ItemSelectedState state) => SetItemSelectedState(state);
        ContextMenuStrip IAttributesPresenter.GetContextMenu(int columnInDataSource, int rowInDataSource, DataGridViewTextBoxEditingControl dgvEditingControl) => GetCellContextMenu(columnInDataSource, rowInDataSource, dgvEditingControl);
        IList<int> IAttributesPresenter.VisibleRows => PinnedRows;
        IStyleScheme IAttributesPresenter.ActiveQuery => SearchFilter;
        InitiatorMap IAttributesPresenter.CurrentSorting => Cache;
        int IAttributesPresenter.ColumnCount => ColumnCount2;
        IList<int> IAttributesPresenter.HiddenColumns => HiddenColumns2;
        IList<int> IAttributesPresenter.ReadOnlyColumns => HiddenRows;
        bool IAttributesPresenter.AutoRefresh { get => IsSortingEnabled; set => IsSortingEnabled = value; }
        int IAttributesPresenter.CurrentRowIndex { get => FocusedRowIndex; set => FocusedRowIndex = value; }
        IList<string> IAttributesPresenter.ColumnAliases => ColumnNames;
        IList<NamedFlag> IAttributesPresenter.Highlights => ItemList;
        void IAttributesPresenter.SelectColumnAliases(int rowInDataSource) => OnItemActivated(rowInDataSource);
        int IAttributesPresenter.SortColumnIndex { get => CurrentRowIndex2; set => CurrentRowIndex2 = value; }

        #endregion

        #region Methods intended for internal use

        protected bool IsDisposed
        {
            get { return isDisposed; }
            private set { isDisposed = value; }
        }

        /// <summary>
        /// Method for disposing all inner objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls return here. Without this guard a second Dispose(true) would call Clear
            // on lists already set to null and throw NullReferenceException.
            if (IsDisposed)
                return;

            // Runs only from Dispose(). The finalizer passes false because other managed objects
            // may already be finalized, so only the flag below is set.
            if (disposing)
            {
                // After disposal SelectedRows2, Columns, HiddenColumns2 and HiddenRows return
                // null, and Grid is null, so none of them may be used afterwards. The setter
                // stores whatever list it is given, so Clear here empties the caller's list as
                // well.
                selectedRows.Clear();
                selectedRows = null;

                columns.Clear();
                columns = null;

                hiddenColumns.Clear();
                hiddenColumns = null;

                hiddenRows.Clear();
                hiddenRows = null;

                Grid = null;

                // Release hook on events.
                if (DataChanged != null)
                {
                    // GetInvocationList returns a snapshot array, so removing handlers inside the
                    // loop does not disturb the iteration. Dropping every subscriber stops this
                    // presenter from keeping them reachable.
                    foreach (Delegate t in DataChanged.GetInvocationList())
                    {
                        DataChanged -= (EventHandler)t;
                    }
                }
                if (FullRefreshNeeded != null)
                {
                    foreach (Delegate t in FullRefreshNeeded.GetInvocationList())
                    {
                        FullRefreshNeeded -= (EventHandler)t;
                    }
                }
                if (DataSourceSelectionChanged != null)
                {
                    foreach (Delegate t in DataSourceSelectionChanged.GetInvocationList())
                    {
                        DataSourceSelectionChanged -= (EventHandler)t;
                    }
                }
                if (GridReadonlyChanged != null)
                {
                    foreach (Delegate t in GridReadonlyChanged.GetInvocationList())
                    {
                        GridReadonlyChanged -= (ItemEventHandler)t;
                    }
                }
                if (ShowingOnlySelectedChanged != null)
                {
                    foreach (Delegate t in ShowingOnlySelectedChanged.GetInvocationList())
                    {
                        ShowingOnlySelectedChanged -= (ChangeEventHandler)t;
                    }
                }
                if (RelatesCollectionChanged != null)
                {
                    foreach (Delegate t in RelatesCollectionChanged.GetInvocationList())
                    {
                        RelatesCollectionChanged -= (EventHandler)t;
                    }
                }
                if (CurrentCellAddressNeeded != null)
                {
                    foreach (Delegate t in CurrentCellAddressNeeded.GetInvocationList())
                    {
                        CurrentCellAddressNeeded -= (SelectionEventHandler)t;
                    }
                }
                if (FindReplaceRequested != null)
                {
                    foreach (Delegate t in FindReplaceRequested.GetInvocationList())
                    {
                        FindReplaceRequested -= (ValidationEventHandler)t;
                    }
                }
                if (MustUpdateColumnOrder != null)
                {
                    foreach (Delegate t in MustUpdateColumnOrder.GetInvocationList())
                    {
                        MustUpdateColumnOrder -= (EventHandler)t;
                    }
                }
                if (ColumnInfoChanged != null)
                {
                    foreach (Delegate t in ColumnInfoChanged.GetInvocationList())
                    {
                        ColumnInfoChanged -= (ActionEventHandler)t;
                    }
                }
                if (GridLookChanged != null)
                {
                    foreach (Delegate t in GridLookChanged.GetInvocationList())
                    {
                        GridLookChanged -= (EventHandler)t;
                    }
                }
                if (PropertyChanged != null)
                {
                    foreach (Delegate t in PropertyChanged.GetInvocationList())
                    {
                        PropertyChanged -= (PropertyChangedEventHandler)t;
                    }
                }
                if (SortingOptionsChanged != null)
                {
                    Delegate[] delegates = SortingOptionsChanged.GetInvocationList();
                    for (int i = 0; i < delegates.Length; i++)
                    {
                        EventHandler t = (EventHandler)delegates[i];
                        SortingOptionsChanged -= t;
                    }
                }
            }

            // Set on both the finalizer path and the Dispose path.
            IsDisposed = true;
        }

        /// <summary>
        /// Method which is only needed for more transparent realization.
        /// This method must be called every time when there are some news in the DataSource.
        /// </summary>
        protected internal virtual void OnChangedDataInDatasource()
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke. The same pattern is used by every
            // raise method below.
            EventHandler handler = DataChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Method which is only needed for more transparent realization.
        /// This method must be called when full refreshing is needed.
        /// </summary>
        protected virtual void OnFullRefreshNeeded()
        {
            EventHandler handler = FullRefreshNeeded;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Method which is only needed for more transparent realization.
        /// This method must be called when selection in the datasource is changed.
        /// </summary>
        protected internal virtual void OnDataSourceSelectionChanged()
        {
            EventHandler handler = DataSourceSelectionChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Method which is only needed for more transparent realization.
        /// This method must be called when is arised the necessary to modify the grid readonly property.
        /// </summary>
        /// <param name="isGridReadonly">Indicate if the grid must be diplayed in readonly mode.</param>
        protected virtual void OnGridReadonlyChangedDatasource(bool isGridReadonly)
        {
            ItemEventHandler handler = GridReadonlyChanged;
            if (handler != null)
                handler(this, new ChangedFlagEventArgs(isGridReadonly));
        }

        /// <summary>
        /// Method which is only needed for more transparent realization.
        /// This method must be called when is arised the necessary to modify the showing only selected property.
        /// </summary>
        /// <param name="showingOnlySelected">Indicate if the grid must be diplayed only row with selected attributes or all.</param>
        protected virtual void OnShowingOnlySelectedChangedDatasource(bool showingOnlySelected)
        {
            ChangeEventHandler handler = ShowingOnlySelectedChanged;
            if (handler != null)
                handler(this, new StateChangedEventArgs(showingOnlySelected));
        }

        /// <summary>
        /// Method which is only needed for more transparent realization.
        /// This method must be called when relates collection is changed.
        /// </summary>
        protected virtual void OnRelatesCollectionChanged()
        {
            EventHandler handler = RelatesCollectionChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method must be called when current cell address is needed.
        /// </summary>
        protected internal virtual void OnCurrentCellAddressNeeded(ref Point address)
        {
            SelectionEventHandler handler = CurrentCellAddressNeeded;
            if (handler != null)
            {
                // Point is a value type, so handlers change only the copy in the event args. It is
                // written back to the caller's ref afterwards. With no subscribers, address stays
                // unchanged.
                LocationEventArgs e = new LocationEventArgs
                                          {
                                              Location = address
                                          };
                // Subscribers run in order, and each sees the Location left by the previous one.
                handler(this, e);
                address = e.Location;
            }
        }

        /// <summary>
        /// This method must be called when search and replace must be processed.
        /// </summary>
        /// <param name="eventargs"></param>
        protected internal virtual void OnFindReplaceAction(ItemEventArgs eventargs)
        {
            ValidationEventHandler handler = FindReplaceRequested;
            if (handler != null)
                handler(this, eventargs);
        }

        /// <summary>
        /// This method must be called when column order must be updated.
        /// </summary>
        protected internal virtual void OnMustUpdateColumnOrder()
        {
            EventHandler handler = MustUpdateColumnOrder;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method must be called when some column info is changed.
        /// </summary>
        protected internal virtual void OnColumnInfoChanged(int columnIndex, ColumnChanges changes)
        {
            ActionEventHandler handler = ColumnInfoChanged;
            if (handler != null)
                handler(this, new ColumnChangedEventArgs(columnIndex, changes));
        }

        /// <summary>
        /// This method must be called when a grid look is changed.
        /// </summary>
        protected virtual void OnGridLookChanged()
        {
            EventHandler handler = GridLookChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method must be call when a property of DataSource is changed.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// This method must be called when a sorting options are changed.
        /// </summary>
        protected virtual void OnSortingOptionsChanged()
        {
            EventHandler handler = SortingOptionsChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #endregion
    }
}
