/*
 * Provides the shared base for grid models over an entity type T. It stores the grid's column,
 * selection, frozen and hidden column lists, paging, read-only and busy flags, and a lazily
 * created options map, while subclasses supply the row count, cell access and layout. Most
 * behaviour members are virtual with do-nothing or pass-through defaults, so a subclass overrides
 * only what its grid needs. Callers attach the grid with SetGrid, build the entity with
 * CreateModel and move the current row with MoveToRow, and events are raised through the protected
 * On... methods. Dispose empties the lists, drops the grid reference and detaches every event
 * subscriber, after which the base list properties return null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using SoldeVik.AttributeInfo.Independent;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Independent.Interfaces;

namespace IxdaVan
{
    /// <summary>
    /// T needs a public parameterless constructor because CreateModel builds the model with new
    /// T().
    /// </summary>
    internal abstract class GridModelBase<T> : IDisposable, INotifyPropertyChanged, IAttributesPresenter
        where T : class, ICloneable, new()
    {
        /// <summary>
        /// Starts as an empty list, but the SelectedRows setter can replace it with any list,
        /// including null.
        /// </summary>
        private IList<int> selectedRows = new List<int>();
        private List<ColumnInfo> columns = new List<ColumnInfo>();
        private IList<SortingOption> sortingOptions;
        private InitiatorMap options;
        private bool isBusy;
        /// <summary>
        /// A value of -1 means no row is current until CreateModel, MoveToRow or the CurrentRow
        /// setter assigns one.
        /// </summary>
        private int currentRow = -1;
        private IList<int> frozenColumns = new List<int>();
        private IList<int> hiddenColumns = new List<int>();
        private bool allowSorting = true;
        /// <summary>
        /// Stays null until CreateModel runs; subclasses read and replace it directly.
        /// </summary>
        protected T model;
        private AttributeGrid grid;
        private int pageIndex;
        private bool isReadOnly;
        /// <summary>
        /// Set once by Dispose and never reset, so a second Dispose call returns at once.
        /// </summary>
        private bool isDisposed;

        public event EventHandler SelectionChanged2;
        public event EventHandler ValueChanged;
        public event EventHandler Validating;
        public event SelectionHandler ReadOnlyChanged;
        public event ValueChangedHandler ItemStateChanged;
        public event EventHandler DataLoaded;
        public event ValidationHandler CellEdit;
        public event ItemCommandHandler ColumnAdded;
        public event EventHandler Refreshed;
        public event RowActionHandler ColumnModified;
        public event EventHandler Sorting;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Closing;

        protected GridModelBase()
        {
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization. It
        /// passes false, so the lists and event handlers are left alone and only the disposed flag
        /// is set.
        /// </summary>
        ~GridModelBase()
        {
            Dispose(false);
        }

        public abstract RelationshipTableManager Layout {get;}

        /// <summary>
        /// CreateModel reads Count right after building a new model, so an override must return a
        /// usable value at that point.
        /// </summary>
        public abstract int Count {get;}

        public abstract int TotalRows {get;}

        public abstract int ColumnCount {get;}

        public abstract object GetCellValue(int rowIndex, int columnIndex, int subIndex = -1);

        public abstract void SetCellValue(int columnIndex, object value);

        public abstract void SetBusy(bool busy);

        public abstract void SetItemSelection(ItemSelectedState state);

        /// <summary>
        /// Assigned only through SetGrid and cleared to null by Dispose.
        /// </summary>
        protected AttributeGrid Grid
        {
            get {return grid;}
            private set {grid = value;}
        }

        public InitiatorMap Options
        {
            get
            {
                // The map is created on the first read and the same instance is returned
                // afterwards, so callers never get null here.
                return options ??
                       (options = new InitiatorMap());
            }
        }

        /// <summary>
        /// Returns the live list, so callers add and remove columns in place. It is null once
        /// Dispose(true) has run.
        /// </summary>
        public virtual IList<ColumnInfo> Columns
        {
            get {return columns;}
        }

        public virtual IList<SortingOption> SortingOptions
        {
            get {return sortingOptions;}
            set {sortingOptions = value;}
        }

        public virtual IList<int> FrozenColumns
        {
            get {return frozenColumns;}
        }

        public virtual IList<int> HiddenColumns
        {
            get {return hiddenColumns;}
        }

        public virtual bool AllowSorting
        {
            get {return allowSorting;}
            set {allowSorting = value;}
        }

        /// <summary>
        /// The base model has no data source; an override supplies one.
        /// </summary>
        public virtual IThemeSettings DataSource
        {
            get {return null;}
        }

        /// <summary>
        /// By default every command is allowed on every row.
        /// </summary>
        public virtual bool CanEditRow(CommandId command)
        {
            return true;
        }

        public virtual void FormatCell(int index, CellInfo state, bool userAction)
        {
        }

        public virtual int PageIndex
        {
            get {return pageIndex;}
            set {pageIndex = value;}
        }

        /// <summary>
        /// Returns null in the base model, so callers must check for null before using the list.
        /// </summary>
        public virtual IList<string> ColumnNames
        {
            get {return null;}
        }

        /// <summary>
        /// Returns null in the base model, so callers must check for null before using the list.
        /// </summary>
        public virtual IList<NamedFlag> Relates
        {
            get {return null;}
        }

        public virtual void OnRowChanged(int featureIndex)
        {
        }

        public virtual void AddRelation(NamedFlag relation)
        {
        }

        public virtual void RemoveRelation(NamedFlag relation)
        {
        }

        public virtual int CurrentRow
        {
            get {return currentRow;}
            set {currentRow = value;}
        }

        /// <summary>
        /// The base ignores showDefaultHeaderNames and always uses the column's Name as the header.
        /// </summary>
        public virtual string GetColumnHeader(ColumnInfo columnInfo, bool showDefaultHeaderNames)
        {
            return columnInfo.Name;
        }

        public virtual bool IsReadOnly
        {
            get {return isReadOnly;}
            set {isReadOnly = value;}
        }

        public virtual SelectMode HeaderKind
        {
            get {return SelectMode.None;}
        }

        public virtual SourceType SourceType
        {
            get {return SourceType.Unknown;}
        }

        public virtual bool IsBusy
        {
            get {return isBusy;}
            set {isBusy = value;}
        }

        /// <summary>
        /// Replaces any existing model with a fresh T, then points CurrentRow at Count. For
        /// example, if Count returns 5 after the model is built, CurrentRow becomes 5.
        /// </summary>
        public virtual void CreateModel()
        {
            model = new T();
            CurrentRow = Count;
        }

        /// <summary>
        /// By default no filtering happens: filteredReference comes back null and the result is
        /// RowAction.Undefined.
        /// </summary>
        public virtual RowAction GetComboItems(int rowIndex, int colIndex,
                                               IList<ComboBoxItem> reference,
                                               out IList<ComboBoxItem> filteredReference)
        {
            filteredReference = null;
            return RowAction.Undefined;
        }

        public virtual Image GetComboBoxImageColumnValue(int rowIndex, int columnIndex, int width)
        {
            return null;
        }

        public virtual void HandleMouseDown(int rowIndex, int columnIndex, Point location)
        {
        }

        /// <summary>
        /// Accepts every value by default, with level None and an empty message.
        /// </summary>
        public virtual NotificationLevel ValidateCell(int rowIndex, int columnIndex, object newValue, out string
                                                          errorMessage)
        {
            errorMessage = string.Empty;
            return NotificationLevel.None;
        }

        /// <summary>
        /// Accepts every value by default, with level None and an empty message, the same as
        /// ValidateCell.
        /// </summary>
        public virtual NotificationLevel ParseCell(int rowIndex, int columnIndex,
                                                   object newValue, out string errorMessage)
        {
            errorMessage = string.Empty;
            return NotificationLevel.None;
        }

        public virtual void OnCellDoubleClick(int rowIndex, int columnIndex)
        {
        }

        public virtual System.Windows.Forms.ContextMenuStrip GetContextMenu(int rowIndex, int columnIndex,
                                                                            System.Windows.Forms.DataGridViewTextBoxEditingControl editingControl = null)
        {
            return null;
        }

        /// <summary>
        /// Returns null in the base model, so callers must check for null before using the list.
        /// </summary>
        public virtual IList<int> PinnedColumns
        {
            get {return null;}
        }

        public virtual IList<int> SelectedRows
        {
            get {return selectedRows;}
            set {selectedRows = value;}
        }

        /// <summary>
        /// The base stores the grid and ignores the initialize flag.
        /// </summary>
        public virtual void SetGrid(bool initialize, AttributeGrid attributeGrid)
        {
            Grid = attributeGrid;
        }

        /// <summary>
        /// The base records the row only; columnIndex is not used.
        /// </summary>
        public virtual void MoveToRow(int rowIndex, int columnIndex = -1)
        {
            CurrentRow = rowIndex;
        }

        /// <summary>
        /// Joins the FieldName of each sorting option in list order, putting a separator from
        /// StringLookup between them. With the fields Name and Size, the result is Name, then the
        /// separator, then Size. Sort direction is not part of the result.
        /// </summary>
        internal string BuildSortExpression()
        {
            var sortCriteria = SortingOptions;
            // A null or empty option list yields an empty string rather than null.
            if(sortCriteria == null || sortCriteria.Count == 0)
            {
                return string.Empty;
            }

            var sortString = new StringBuilder();
            for(int index = 0; index < sortCriteria.Count; index++)
            {
                // A separator goes in only when something has already been written and the text
                // does not already end in a comma. If the first field name is empty, the builder
                // is still empty, so no separator comes before the second name.
                if(sortString.Length > 0 && sortString[sortString.Length - 1] != ',')
                {
                    sortString.Append(StringLookup.Decrypt("\uEBCB", 60388));
                }
                sortString.Append(sortCriteria[index].FieldName);
            }
            return sortString.ToString();
        }

        protected bool IsDisposed
        {
            get {return isDisposed;}
            private set {isDisposed = value;}
        }

        /// <summary>
        /// Releases managed state first, then suppresses the finalizer, since there is nothing left
        /// for it to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated calls harmless, including a finalizer run after a partial dispose.
            if (IsDisposed)
            {
                return;
            }

            // Managed lists and delegates are touched only on an explicit Dispose, not from the
            // finalizer.
            if (disposing)
            {
                // Each list is emptied and then set to null, so code still holding a reference
                // sees it empty, while the properties return null.
                this.selectedRows.Clear();
                this.selectedRows = null;
                this.columns.Clear();
                this.columns = null;
                this.frozenColumns.Clear();
                this.frozenColumns = null;
                this.hiddenColumns.Clear();
                this.hiddenColumns = null;
                // Drops the grid reference so the model no longer holds the grid.
                Grid = null;

                // GetInvocationList returns a snapshot array, so removing handlers while looping
                // over it is allowed. This same pattern detaches each subscriber of each event
                // below, so the model holds no references to its listeners.
                if (this.SelectionChanged2 != null)
                {
                    foreach (var a in this.SelectionChanged2.GetInvocationList())
                    {
                        this.SelectionChanged2 -= (EventHandler) a;
                    }
                }

                if (this.ValueChanged != null)
                {
                    foreach (var a in this.ValueChanged.GetInvocationList())
                    {
                        this.ValueChanged -= (EventHandler) a;
                    }
                }

                if (this.Validating != null)
                {
                    foreach (var a in this.Validating.GetInvocationList())
                    {
                        this.Validating -= (EventHandler) a;
                    }
                }

                if (this.ReadOnlyChanged != null)
                {
                    foreach (var a in this.ReadOnlyChanged.GetInvocationList())
                    {
                        this.ReadOnlyChanged -= (SelectionHandler) a;
                    }
                }

                if (this.ItemStateChanged != null)
                {
                    foreach (var a in this.ItemStateChanged.GetInvocationList())
                    {
                        this.ItemStateChanged -= (ValueChangedHandler) a;
                    }
                }

                if (this.DataLoaded != null)
                {
                    foreach (var a in this.DataLoaded.GetInvocationList())
                    {
                        this.DataLoaded -= (EventHandler) a;
                    }
                }

                if (this.CellEdit != null)
                {
                    foreach (var a in this.CellEdit.GetInvocationList())
                    {
                        this.CellEdit -= (ValidationHandler) a;
                    }
                }

                if (this.ColumnAdded != null)
                {
                    foreach (var a in this.ColumnAdded.GetInvocationList())
                    {
                        this.ColumnAdded -= (ItemCommandHandler) a;
                    }
                }

                if (this.Refreshed != null)
                {
                    foreach (var a in this.Refreshed.GetInvocationList())
                    {
                        this.Refreshed -= (EventHandler) a;
                    }
                }

                if (this.ColumnModified != null)
                {
                    foreach (var a in this.ColumnModified.GetInvocationList())
                    {
                        this.ColumnModified -= (RowActionHandler) a;
                    }
                }

                if (this.Sorting != null)
                {
                    foreach (var a in this.Sorting.GetInvocationList())
                    {
                        this.Sorting -= (EventHandler) a;
                    }
                }

                if (this.PropertyChanged != null)
                {
                    foreach (var a in this.PropertyChanged.GetInvocationList())
                    {
                        this.PropertyChanged -= (PropertyChangedEventHandler) a;
                    }
                }

                if (this.Closing != null)
                {
                    foreach (var a in this.Closing.GetInvocationList())
                    {
                        this.Closing -= (EventHandler) a;
                    }
                }
            }

            // Set in both the disposing and the finalizer paths.
            IsDisposed = true;
        }

        protected internal virtual void OnSelectionChanged()
        {
            // Copying the delegate first means a subscriber removed after the null check cannot
            // cause a null invocation. Every raiser below uses the same pattern.
            var handler = SelectionChanged2;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnValueChanged()
        {
            var handler = ValueChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected internal virtual void OnValidating()
        {
            var handler = Validating;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Wraps the new flag in FlagChangedEventArgs for ReadOnlyChanged subscribers.
        /// </summary>
        protected virtual void OnReadOnlyChanged(bool value)
        {
            var handler = ReadOnlyChanged;
            if (handler != null)
            {
                handler(this, new FlagChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Wraps the flag in StateChangedEventArgs2 for ItemStateChanged subscribers.
        /// </summary>
        protected virtual void OnItemStateChanged(bool value)
        {
            var handler = ItemStateChanged;
            if (handler != null)
            {
                handler(this, new StateChangedEventArgs2(value));
            }
        }

        protected virtual void OnDataLoaded()
        {
            var handler = DataLoaded;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handlers may change Location on the shared args, and the final value is copied back to
        /// the caller's point. With no subscribers, location is left unchanged.
        /// </summary>
        protected internal virtual void OnCellEdit(ref Point location)
        {
            var handler = CellEdit;
            if (handler != null)
            {
                var pointEventArgs = new PointEventArgs {Location = location};
                handler(this, pointEventArgs);
                location = pointEventArgs.Location;
            }
        }

        /// <summary>
        /// Passes the caller's args object through unchanged, so handlers can set values on it that
        /// the caller reads afterwards.
        /// </summary>
        protected internal virtual void OnColumnAdded(ProblemEventArgs e)
        {
            var handler = ColumnAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected internal virtual void OnRefreshed()
        {
            var handler = Refreshed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Packs the column index and the kind of change into ColumnChangedEventArgs.
        /// </summary>
        protected internal virtual void OnColumnModified(int columnIndex, ColumnChanges changes)
        {
            var handler = ColumnModified;
            if (handler != null)
            {
                handler(this, new ColumnChangedEventArgs(columnIndex, changes));
            }
        }

        protected virtual void OnSorting()
        {
            var handler = Sorting;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Subclasses must call this themselves, because the base setters, such as IsReadOnly and
        /// IsBusy, only store the value.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises Closing with empty args. The base never calls it, and Dispose detaches Closing
        /// subscribers, so it must run before disposal to reach them.
        /// </summary>
        protected virtual void OnClosing()
        {
            var handler = Closing;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
