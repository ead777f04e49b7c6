/*
 * Attached properties that let a WPF ListView sort its GridView rows when a column header is
 * clicked. Setting IsSortable on a ListView adds or removes one routed Click handler. Each header
 * click takes the column's property path from SortBindingMember, or from DisplayMemberBinding when
 * that is not a Binding. A column with a Comparer, over a ListCollectionView, gets that comparer
 * flipped and applied as the custom sort. Otherwise a single SortDescription on the path replaces
 * all others, and its direction alternates per click.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
    public class ListViewSortBehavior
    {
        /// <summary>
        /// Set on a GridViewColumn. The comparer instance itself keeps the current direction
        /// between clicks, so columns sharing one instance also share its direction.
        /// </summary>
        public static DependencyProperty ComparerProperty =
            DependencyProperty.RegisterAttached("Comparer", typeof(IGridViewColumnComparer), typeof(ListViewSortBehavior));

        /// <summary>
        /// Only a Binding yields a path; any other BindingBase kind falls back to the column's
        /// DisplayMemberBinding.
        /// </summary>
        public static DependencyProperty SortBindingMemberProperty =
            DependencyProperty.RegisterAttached("SortBindingMember", typeof(BindingBase), typeof(ListViewSortBehavior));

        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static IGridViewColumnComparer GetComparer(DependencyObject obj)
        {
            return (IGridViewColumnComparer)obj.GetValue(ComparerProperty);
        }

        public static void SetComparer(DependencyObject obj, IGridViewColumnComparer value)
        {
            obj.SetValue(ComparerProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static BindingBase GetSortBindingMember(DependencyObject obj)
        {
            return (BindingBase)obj.GetValue(SortBindingMemberProperty);
        }

        public static void SetSortBindingMember(DependencyObject obj, BindingBase value)
        {
            obj.SetValue(SortBindingMemberProperty, value);
        }

        public static readonly DependencyProperty IsSortableProperty =
          DependencyProperty.RegisterAttached("IsSortable",
                   typeof(bool),
                   typeof(ListViewSortBehavior),
                   new FrameworkPropertyMetadata(false, OnRegisterSortableGrid));

        [AttachedPropertyBrowsableForType(typeof(ListView))]
        public static bool GetIsSortable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSortableProperty);
        }

        public static void SetIsSortable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSortableProperty, value);
        }


        /// <summary>
        /// A true value adds the handler and false removes it; non-ListView targets are ignored.
        /// Removal works with a fresh delegate because delegates to the same static method compare
        /// equal.
        /// </summary>
        private static void OnRegisterSortableGrid(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var target = obj as ListView;

            if (target == null)
                return;

            if (((bool)args.NewValue) == true)
            {
                target.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
            }
            else
            {
                target.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
            }
        }

        /// <summary>
        /// Click bubbles up from any button inside the list, so only events whose original source
        /// is a real column header go on. The padding header is skipped.
        /// </summary>
        private static void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            var value = sender as ListView;

            if (value == null)
                return;

            var columnHeader = e.OriginalSource as GridViewColumnHeader;
            if (columnHeader == null || columnHeader.Role == GridViewColumnHeaderRole.Padding)
                return;

            string memberName = null;
            // A failure while reading the binding leaves memberName null, so the click is ignored.
            try
            {
                var binding = GetSortBindingMember(columnHeader.Column) as Binding;
                if(binding == null)
                {
                    binding = columnHeader.Column.DisplayMemberBinding as Binding;
                }

                if (binding != null)
                {
                    memberName = binding.Path.Path;

                }
            }
            catch
            {
            }

            if (string.IsNullOrWhiteSpace(memberName))
                return;

            var sw = Stopwatch.StartNew();
            try
            {
                // CustomSort exists only on ListCollectionView, so other view types, or a column
                // without a comparer, use SortDescriptions instead.
                var collectionView = CollectionViewSource.GetDefaultView(value.ItemsSource) as ListCollectionView;
                var comparer = GetComparer(columnHeader.Column);

                if (collectionView != null && comparer != null)
                {
                    // Each click toggles the stored direction before it is applied, e.g. Ascending
                    // becomes Descending.
                    comparer.Direction = comparer.Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    collectionView.CustomSort = comparer;
                }
                else
                {
                    // SortDescription is a struct, so a default value means this column is not
                    // sorted yet. No prior sort or a prior Descending gives Ascending, and a prior
                    // Ascending gives Descending. Clicking a different column therefore starts
                    // Ascending.
                    var found = value.Items.SortDescriptions.FirstOrDefault((sd) => string.Compare(sd.PropertyName, memberName) == 0);

                    var newSortDescription =
                        new SortDescription(memberName, ((found == default(SortDescription)) || (found.Direction == ListSortDirection.Descending)) ?
                            ListSortDirection.Ascending : ListSortDirection.Descending);

                    // Clearing first keeps sorting on one column at a time.
                    value.Items.SortDescriptions.Clear();
                    value.Items.SortDescriptions.Add(newSortDescription);

                    // Refresh is called only when the view reports itself stale.
                    if (value.Items.NeedsRefresh)
                    {
                        value.Items.Refresh();
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                sw.Stop();

            }

        }
    }
}
