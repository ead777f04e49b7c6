/*
 * A DataGrid that puts a checkbox column first and keeps three collections in step: the caller's
 * item list in ItemsSource_, a grid-owned ObservableCollection of CheckedRowVM wrappers assigned
 * to ItemsSource, and CheckedValues, which holds the data items whose rows are checked. Items
 * added to or removed from the caller's list are mirrored into the wrappers. Changes to
 * CheckedValues set each wrapper's IsRowChecked. A checkbox toggle handled by OnChecked updates
 * CheckedValues and the wrapper. Ctrl+click and Space set many rows at once through their visual
 * checkboxes. The shared _isSuspended flag stops these handlers from re-entering one another, and
 * the input handlers and the column are set up on Loaded.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SoldeVik.IxdaVan.UI.Common;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for MultiCheckDataGrid.xaml
    /// </summary>
    public partial class MultiCheckDataGrid : DataGrid, INotifyPropertyChanged
    {
        /// <summary>
        /// Set once the checkbox column has been inserted, so later Loaded events, which can fire
        /// again after the grid is re-parented, do not add a second column.
        /// </summary>
        private bool _isCheckboxColumnAdded;
        /// <summary>
        /// Re-entrancy guard shared by OnChecked and both collection-changed handlers. While it is
        /// set, each of them returns at once, so an update one of them makes does not echo back
        /// through another.
        /// </summary>
        private bool _isSuspended;

        /// <summary>
        /// Raised with no particular property name after most state changes, so that bindings on
        /// this grid, such as one to AreAllItemsChecked, re-read their values.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The callback only subscribes to the new collection. Items already in the collection when
        /// it is assigned are not copied into the wrapper collection by the code shown.
        /// </summary>
        public static readonly DependencyProperty ItemsSource_Property = DependencyProperty.Register(
            "ItemsSource_",
            typeof(IEnumerable),
            typeof(MultiCheckDataGrid),
            new PropertyMetadata(null, OnItemsSourceChanged)); // used in place of the itemssource because it just didn't work

        public IEnumerable ItemsSource_
        {
            get { return (IEnumerable)GetValue(ItemsSource_Property); }
            set { SetValue(ItemsSource_Property, value); }
        }

        /// <summary>
        /// Starts with empty wrapper and CheckedValues collections, so the change handlers always
        /// have a non-null target.
        /// </summary>
        public MultiCheckDataGrid()
        {
            ItemsSource = new ObservableCollection<CheckedRowVM>();

            CheckedValues = new ObservableCollection<object>();
            // Assigning CheckedValues above already runs OnCheckedValuesChanged, which subscribes
            // this same handler. The Add and Remove branches give the same result when run twice.
            CheckedValues.CollectionChanged += CheckedValues_CollectionChanged;

            InitializeComponent();

            // Input handlers and the checkbox column are set up on Loaded, not here, so that the
            // visual tree and resources are available.
            Loaded += MultiCheckDataGrid_Loaded;
            Unloaded += MultiCheckDataGrid_Unloaded;
        }

        /// <summary>
        /// How the checked items are returned after processing
        /// </summary>
        public static readonly DependencyProperty CheckedValuesProperty = DependencyProperty.Register(
            "CheckedValues",
            typeof(ObservableCollection<object>),
            typeof(MultiCheckDataGrid),
            new PropertyMetadata(null, OnCheckedValuesChanged));

        /// <summary>
        /// Only data objects are stored here, never the CheckedRowVM wrappers. Callers may add or
        /// remove items to check or uncheck rows.
        /// </summary>
        public ObservableCollection<object> CheckedValues
        {
            get { return (ObservableCollection<object>)GetValue(CheckedValuesProperty); }
            set { SetValue(CheckedValuesProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as MultiCheckDataGrid;
            // Only an ObservableCollection<object> gets its changes tracked. Any other IEnumerable
            // is accepted but never mirrored.
            var collection = e.NewValue as ObservableCollection<object>;
            if (collection != null)
            {
                collection.CollectionChanged += grid.ItemsSource_CollectionChanged;
            }
            grid.PropertyChanged?.Invoke(grid, new PropertyChangedEventArgs(""));
        }

        private static void OnCheckedValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as MultiCheckDataGrid;
            var collection = e.NewValue as ObservableCollection<object>;
            if (collection != null)
            {
                collection.CollectionChanged += grid.CheckedValues_CollectionChanged;
            }
            grid.PropertyChanged?.Invoke(grid, new PropertyChangedEventArgs(""));
        }

        /// <summary>
        /// The getter uses LINQ All, so an empty wrapper list yields true, while a null list or one
        /// of another type yields false. The setter casts every item to CheckedRowVM and raises no
        /// change notification itself.
        /// </summary>
        public bool AreAllItemsChecked
        {
            get
            {
                var collection = ItemsSource as ObservableCollection<CheckedRowVM>;
                return collection?.All(x => x.IsRowChecked) == true;
            }

            set
            {
                foreach (CheckedRowVM data in ItemsSource)
                {
                    data.IsRowChecked = value;
                }
            }
        }

        /// <summary>
        /// Defaults to true. The value is only read during Loaded, so changing it afterwards has no
        /// effect until the grid loads again.
        /// </summary>
        public static readonly DependencyProperty AutoBringIntoViewProperty =
            DependencyProperty.Register("AutoBringIntoView", typeof(bool), typeof(MultiCheckDataGrid),
                new PropertyMetadata(true));

        public bool AutoBringIntoView
        {
            get { return (bool)GetValue(AutoBringIntoViewProperty); }
            set { SetValue(AutoBringIntoViewProperty, value); }
        }

        /// <summary>
        /// Returns null for a null row or when the cells presenter cannot be found. The columnIndex
        /// must be a valid index into Columns.
        /// </summary>
        private DataGridCell GetRowCell(DataGridRow row, int columnIndex)
        {
            if (row == null)
            {
                return null;
            }

            DataGridCell cell = null;
            DataGridCellsPresenter presenter = row.GetVisualChild<DataGridCellsPresenter>();
            // A cell may not yet be generated because of virtualization. Scrolling its row and
            // column into view makes the generator create it, so it can be fetched again below.
            if ((cell = presenter?.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell) == null)
            {
                ScrollIntoView(row, Columns[columnIndex]);
            }
            return presenter?.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
        }

        /// <summary>
        /// Virtualized rows have no container until they come into view. The fallback forces a
        /// layout and scrolls the item into view before asking again, and the result can still be
        /// null.
        /// </summary>
        private DataGridRow GetRow(int index)
        {
            DataGridRow row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // UpdateLayout comes first so that the generator's state is current before
                // scrolling.
                UpdateLayout();
                ScrollIntoView(Items[index]);
                row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(index);
            }

            return row;
        }

        private void MultiCheckDataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(MultiCheckDataGrid_MouseLeftButtonDown));
            RemoveHandler(KeyDownEvent, new KeyEventHandler(MultiCheckDataGrid_KeyDown));
        }

        private void MultiCheckDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription of each handler when Loaded
            // fires more than once. Removing a handler that is not attached does nothing.
            RemoveHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(MultiCheckDataGrid_MouseLeftButtonDown));
            AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(MultiCheckDataGrid_MouseLeftButtonDown));
            RemoveHandler(KeyDownEvent, new KeyEventHandler(MultiCheckDataGrid_KeyDown));
            AddHandler(KeyDownEvent, new KeyEventHandler(MultiCheckDataGrid_KeyDown));
            if (!_isCheckboxColumnAdded)
            {
                var column = new DataGridCheckBoxColumn
                {
                    MinWidth = 40,
                    IsReadOnly = false,
                    CanUserSort = true,
                    CanUserReorder = false,
                    SortMemberPath = ""
                };
                // The header template and checkbox style come from resources found with
                // FindResource. The column sits at index 0, which GetRowCell(row, 0) in the input
                // handlers relies on.
                column.HeaderTemplate = (DataTemplate)FindResource("");
                column.ElementStyle = (Style)FindResource("");
                Columns.Insert(0, column);
                _isCheckboxColumnAdded = true;                
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(""));

            // When bring-into-view is off, marking the scroll presenter's RequestBringIntoView as
            // handled stops the grid from scrolling on its own when a row or cell gets focus or is
            // clicked.
            if (!AutoBringIntoView)
            {
                ScrollContentPresenter scrollviewer = this.GetVisualChild<ScrollContentPresenter>();
                if (scrollviewer != null)
                {
                    scrollviewer.RequestBringIntoView += MultiCheckDataGrid_RequestBringIntoView;
                }
            }
        }

        /// <summary>
        /// Reacts only to a Ctrl+left-click inside a checkbox cell shown in the first display
        /// position. All other clicks pass through untouched.
        /// </summary>
        private void MultiCheckDataGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var cell = WindowLocator.FindAncestor<DataGridCell>((DependencyObject)e.OriginalSource);
            if (cell != null && cell.Column is DataGridCheckBoxColumn && cell.Column.DisplayIndex == 0 &&
                (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
            {
                // Whether the clicked row was selected sets the scope. If it was, only the
                // selected rows change. If it was not, every row does. For example, Ctrl+clicking
                // an unchecked box in selected row 2, with rows 2 and 5 selected, checks rows 2
                // and 5 only.
                bool wasRowSelected = WindowLocator.FindAncestor<DataGridRow>(cell).IsSelected;
                CheckBox checkbox = cell.GetVisualChild<CheckBox>();
                if (checkbox == null)
                {
                    e.Handled = true;
                    return;
                }

                // A null (indeterminate) state counts as unchecked, so such a click checks the
                // boxes.
                bool isChecked = checkbox.IsChecked.HasValue ? checkbox.IsChecked.Value : false;
                checkbox.IsChecked = !isChecked;
                // GetRow can scroll and realize containers, so visiting every item may scroll the
                // grid through all its rows.
                for (int i = 0; ; i++)
                {
                    if (i < this.Items.Count)
                    {
                        DataGridRow row = GetRow(i);
                        if (row == null || (wasRowSelected && !row.IsSelected))
                        {
                            continue;
                        }
                        CheckBox checkbox1 = GetRowCell(row, 0).GetVisualChild<CheckBox>();
                        if (checkbox1 != null)
                        {
                            checkbox1.IsChecked = !isChecked;
                        }
                        continue;
                    }

                    // The click is marked handled so the checkbox's own click does not toggle the
                    // state set here back again.
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Keeps the wrapper collection in step with the caller's list. Replace and Move changes
        /// are ignored, and so are changes that arrive while _isSuspended is set.
        /// </summary>
        internal void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var collection = ItemsSource as ObservableCollection<CheckedRowVM>;
            if (_isSuspended || collection == null)
            {
                return;
            }

            _isSuspended = true;
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (object newRow in e.NewItems)
                        {
                            // Matching uses Equals on the data object, so an item that is already
                            // wrapped is not wrapped again. A new wrapper starts checked if its
                            // item is already in CheckedValues.
                            if (!collection.Any(x => x.RowDataContext.Equals(newRow)))
                            {
                                collection.Add(new CheckedRowVM()
                                {
                                    RowDataContext = newRow,
                                    IsRowChecked = CheckedValues.Any(x => x.Equals(newRow))
                                });
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Walks backwards so RemoveAt does not shift rows that are still to be
                        // visited, and it removes every wrapper whose data is among the old items,
                        // not just one at a given index.
                        for (int i = collection.Count - 1; i >= 0; i--)
                        {
                            //  oldIndex doesn't seem to be set right by ItemSource through bindings...
                            //  just find and remove by object equals, we just take out anything that isn't needed anymore.
                            if (e.OldItems.Contains(collection[i].RowDataContext))
                            {
                                collection.RemoveAt(i);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // A Reset, as raised by Clear, drops every wrapper. CheckedValues is left
                        // unchanged.
                        collection.Clear();
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                _isSuspended = false;
            }
        }

        /// <summary>
        /// Applies changes in CheckedValues to the wrappers' IsRowChecked by Equals matching. Each
        /// Add or Remove compares every row with every changed item.
        /// </summary>
        internal void CheckedValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var collection = ItemsSource as ObservableCollection<CheckedRowVM>;
            if (_isSuspended || collection == null)
            {
                return;
            }

            // Only Add, Remove and Reset change row state, so only those raise PropertyChanged at
            // the end.
            bool redrawAll = true;

            _isSuspended = true;
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        for (int i = 0; i < collection.Count; i++)
                        {
                            foreach (object checkedRow in e.NewItems)
                            {
                                if (collection[i].RowDataContext.Equals(checkedRow))
                                {
                                    collection[i].IsRowChecked = true;
                                }
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        for (int i = 0; i < collection.Count; i++)
                        {
                            foreach (object uncheckedRow in e.OldItems)
                            {
                                if (collection[i].RowDataContext.Equals(uncheckedRow))
                                {
                                    collection[i].IsRowChecked = false;
                                }
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // A Reset, as from CheckedValues.Clear(), unchecks every row, because the
                        // old items are not listed in the event.
                        for (int i = 0; i < collection.Count; i++)
                        {
                            collection[i].IsRowChecked = false;
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                    case NotifyCollectionChangedAction.Move:
                        redrawAll = false;
                        break;
                    default:
                        redrawAll = false;
                        break;
                }
            }
            finally
            {
                _isSuspended = false;
            }

            if (redrawAll)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(""));
            }
        }

        /// <summary>
        /// Space toggles the checkboxes of all selected rows together. If every selected row is
        /// already checked, they are all unchecked. Otherwise they are all checked.
        /// </summary>
        private void MultiCheckDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            int rowIndex;
            // This reads the current keyboard state rather than the event's key, so any KeyDown
            // raised while Space is held goes on.
            if (!Keyboard.IsKeyDown(Key.Space))
            {
                return;
            }

            // Starts as true once any item exists and turns false at the first selected row whose
            // checkbox is unchecked or indeterminate. For example, with selected rows A checked
            // and B unchecked, it ends as false and both rows are then checked.
            bool? isChecked = null;
            for (rowIndex = 0; ; rowIndex++)
            {
                if (rowIndex < this.Items.Count)
                {
                    if (!isChecked.HasValue)
                    {
                        isChecked = new bool?(true);
                    }
                    DataGridRow row = GetRow(rowIndex);
                    if (!row.IsSelected)
                    {
                        continue;
                    }
                    DataGridCell cell = GetRowCell(row, 0);
                    CheckBox checkbox = cell?.GetVisualChild<CheckBox>();
                    if (checkbox == null || (checkbox.IsChecked.HasValue && checkbox.IsChecked.Value))
                    {
                        continue;
                    }

                    isChecked = new bool?(false);
                    break;
                }
                else
                {
                    // With no items at all, the value is still null and the method returns without
                    // changing anything.
                    if (isChecked.HasValue)
                    {
                        break;
                    }

                    return;
                }
            }

            if (isChecked == null)
            {
                return;
            }

            for (rowIndex = 0; ; rowIndex++)
            {
                if (rowIndex < this.Items.Count)
                {
                    DataGridRow row = GetRow(rowIndex);
                    if (row.IsSelected)
                    {
                        DataGridCell cell = GetRowCell(row, 0);
                        CheckBox checkbox = cell?.GetVisualChild<CheckBox>();
                        if (checkbox != null)
                        {
                            // Each selected row gets the opposite of the "all checked" result
                            // found above.
                            checkbox.IsChecked = new bool?(!isChecked.Value);
                        }
                    }
                    continue;
                }

                return;
            }
        }

        /// <summary>
        /// Runs with a CheckBox as sender when its check state changes. It puts the row's data
        /// object into CheckedValues or takes it out, then updates the matching wrapper.
        /// </summary>
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // This skip stops check changes that the grid makes while it is already syncing from
            // being handled a second time.
            if (_isSuspended)
            {
                return;
            }
            var origCheckbox = sender as CheckBox;
            DataGridRow row = WindowLocator.FindAncestor<DataGridRow>(origCheckbox);
            if (origCheckbox != null && row != null)
            {
                _isSuspended = true;
                try
                {
                    // The row's DataContext is taken to be a CheckedRowVM, because the grid's
                    // ItemsSource is the wrapper collection.
                    var row1 = row.DataContext as CheckedRowVM;
                    var collection = ItemsSource as ObservableCollection<CheckedRowVM>;
                    bool isChecked = origCheckbox.IsChecked == true;
                    if (isChecked)
                    {
                        // The Contains check keeps each data object in CheckedValues at most once.
                        // Because _isSuspended is set, the Add does not come back through
                        // CheckedValues_CollectionChanged.
                        if (!CheckedValues.Contains(row1.RowDataContext))
                        {
                            CheckedValues.Add(row1.RowDataContext);
                        }
                    }
                    else
                    {
                        // Remove takes out a single matching entry, and that is the only one,
                        // because adds are de-duplicated above.
                        CheckedValues.Remove(row1.RowDataContext);
                    }

                    // Updates the first wrapper whose data equals this row's data, keeping
                    // IsRowChecked in step with the checkbox.
                    CheckedRowVM match = collection?.FirstOrDefault(x => x.RowDataContext.Equals(row1.RowDataContext));
                    if (match != null)
                    {
                        match.IsRowChecked = isChecked;
                    }
                }
                finally
                {
                    _isSuspended = false;
                }
                // Raised after the flag is cleared, so that handlers reacting to it see the grid
                // as not suspended.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(""));
            }
        }

        /// <summary>
        /// Marks every bring-into-view request from the scroll presenter as handled, so none of
        /// them scroll the grid.
        /// </summary>
        private void MultiCheckDataGrid_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
