using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Provides attached properties that enable more efficient sorting of data grid columns.
    /// </summary>
    public class DataGridSortBehavior
    {
        #region Attached properties
        /// <summary>
        /// Attached behavior property that determines whether a sort direction can be removed, returning a column to its unsorted state.
        /// </summary>
        public static readonly DependencyProperty AllowResetSortDirectionProperty = DependencyProperty.RegisterAttached("AllowResetSortDirection", typeof(bool), typeof(DataGridSortBehavior), new UIPropertyMetadata(false, OnBoolPropertyChanged));

        /// <summary>
        /// Gets the value of the attached <see cref="AllowResetSortDirectionProperty" />.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static bool GetAllowResetSortDirection(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowResetSortDirectionProperty);
        }

        /// <summary>
        /// Sets the value of the attached <see cref="AllowResetSortDirectionProperty" />.
        /// </summary>
        public static void SetAllowResetSortDirection(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowResetSortDirectionProperty, value);
        }


        /// <summary>
        /// Attached behavior property that provides a custom <see cref="IGridViewColumnComparer" /> instance for a column.
        /// </summary>
        public static readonly DependencyProperty CustomSorterProperty = DependencyProperty.RegisterAttached("CustomSorter", typeof(IGridViewColumnComparer), typeof(DataGridSortBehavior));

        /// <summary>
        /// Gets the value of the attached <see cref="CustomSorterProperty" />.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(DataGridColumn))]
        public static IGridViewColumnComparer GetCustomSorter(DependencyObject obj)
        {
            return (IGridViewColumnComparer)obj.GetValue(CustomSorterProperty);
        }

        /// <summary>
        /// Sets the value of the attached <see cref="CustomSorterProperty" />.
        /// </summary>
        public static void SetCustomSorter(DependencyObject obj, IGridViewColumnComparer value)
        {
            obj.SetValue(CustomSorterProperty, value);
        }


        /// <summary>
        /// Attached behavior property that determines whether a custom <see cref="IGridViewColumnComparer" /> can be used for sorting a column.
        /// </summary>
        public static readonly DependencyProperty AllowCustomSortProperty = DependencyProperty.RegisterAttached("AllowCustomSort", typeof(bool), typeof(DataGridSortBehavior), new UIPropertyMetadata(false, OnBoolPropertyChanged));

        /// <summary>
        /// Gets the value of the attached <see cref="AllowCustomSortProperty" />.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static bool GetAllowCustomSort(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowCustomSortProperty);
        }

        /// <summary>
        /// Sets the value of the attached <see cref="AllowCustomSortProperty" />.
        /// </summary>
        public static void SetAllowCustomSort(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowCustomSortProperty, value);
        }
        #endregion


        #region Event handling code
        /// <summary>
        /// Invoked when any of the bool attached properties on this class has been changed.
        /// </summary>
        private static void OnBoolPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGrid dataGrid = d as DataGrid;
            if (dataGrid != null)
            {
                WeakEventManager<DataGrid, DataGridSortingEventArgs>.RemoveHandler(dataGrid, "Sorting", HandleSorting);
                if ((bool)e.NewValue == true)
                    WeakEventManager<DataGrid, DataGridSortingEventArgs>.AddHandler(dataGrid, "Sorting", HandleSorting);
            }
        }

        /// <summary>
        /// Handles the DataGrid.Sorting event for the grid and columns specified in the attached properties.
        /// </summary>
        private static void HandleSorting(object sender, DataGridSortingEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                Stopwatch sw = Stopwatch.StartNew();
                try
                {
                    ListSortDirection? nextSortDirection = GetNextSortDirection(dataGrid, e.Column.SortDirection);
                    ListCollectionView lcv = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource) as ListCollectionView;
                    IGridViewColumnComparer comparer = GetAllowCustomSort(dataGrid) ? GetCustomSorter(e.Column) : null;
                    if (lcv != null && comparer != null)
                    {
                        if (dataGrid.Items.IsLiveSorting == true)
                            dataGrid.Items.LiveSortingProperties.Clear();
                        dataGrid.Items.SortDescriptions.Clear();
                        comparer.Direction = nextSortDirection;
                        lcv.CustomSort = nextSortDirection.HasValue ? comparer : null;	// if nextSortDirection does not have a value, we are not sorting. In this case pass in null for the custom sorter
                        if (lcv.NeedsRefresh == true)
                            lcv.Refresh();
                    }
                    else if (dataGrid.Items.CanSort)
                    {
                        if (lcv != null)
                            lcv.CustomSort = null;
                        if (dataGrid.Items.IsLiveSorting == true)
                        {
                            dataGrid.Items.LiveSortingProperties.Clear();
                            if (nextSortDirection != null)
                                dataGrid.Items.LiveSortingProperties.Add(e.Column.SortMemberPath);
                        }
                        dataGrid.Items.SortDescriptions.Clear();
                        if (nextSortDirection != null)
                        {
                            SortDescription sd = new SortDescription(e.Column.SortMemberPath, nextSortDirection.Value);
                            dataGrid.Items.SortDescriptions.Add(sd);
                        }
                        if (dataGrid.Items.NeedsRefresh)
                            dataGrid.Items.Refresh();
                    }
                    e.Column.SortDirection = nextSortDirection;
                }
                catch (Exception)
                {
                }
                finally
                {
                    sw.Stop();
                }
                e.Handled = true;
            }
        }

        private static ListSortDirection? GetNextSortDirection(DataGrid dataGrid, ListSortDirection? currentSortDirection)
        {
            if (currentSortDirection == null)
                return ListSortDirection.Ascending;
            else if (currentSortDirection == ListSortDirection.Ascending)
                return ListSortDirection.Descending;
            else if (GetAllowResetSortDirection(dataGrid))
                return null;
            else
                return ListSortDirection.Ascending;
        }
        #endregion
    }
}
