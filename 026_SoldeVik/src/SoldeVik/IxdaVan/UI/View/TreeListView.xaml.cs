/*
 * A TreeView that exposes a GridViewColumnCollection and cell border settings for its template,
 * adds Ctrl and Shift multi-selection, and keeps two templated scroll viewers in step. Mouse-down
 * and TreeViewItem Selected events feed TreeViewItem_Click, where a SelectionState records the
 * clicked item and builds RangeItems. The SelectedItemChanged handler installed by
 * AllowMultiSelection then applies that range to SelectedItems and to each item's IsSelected, and
 * clears it. The state lives in selectionState across clicks and is dropped on a plain click, so
 * the next Shift-click ranges from the item clicked after that. Key and mouse handling also move
 * focus between TextBox or ComboBox cell editors and their items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WindowLocator = IxdaVan.WindowLocator;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for TreeListView.xaml
    /// </summary>
    public partial class TreeListView : TreeView
    {
        /// <summary>
        /// Template part named "sv", looked up on Loaded; it follows osv's horizontal offset and
        /// stays null until then, or if the template has no such part.
        /// </summary>
        private ScrollViewer sv;
        /// <summary>
        /// Template part "osv", whose ScrollChanged drives sv; the wheel handler reads its
        /// scrollbar visibility, so it must be found before wheel events arrive.
        /// </summary>
        private ScrollViewer osv;
        public static readonly DependencyProperty AllowsColumnReorderProperty = DependencyProperty.Register("AllowsColumnReorder",
            typeof(bool), typeof(TreeListView), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", 
            typeof(GridViewColumnCollection), typeof(TreeListView), new UIPropertyMetadata(null));
        public static readonly DependencyProperty CellBorderThicknessProperty = DependencyProperty.Register("CellBorderThickness",
            typeof(Thickness), typeof(TreeListView), new UIPropertyMetadata(null));
        public static readonly DependencyProperty CellBorderBrushProperty = DependencyProperty.Register("CellBorderBrush",
            typeof(Brush), typeof(TreeListView), new PropertyMetadata(new SolidColorBrush()));
        public static readonly DependencyProperty HeaderVisibilityProperty = DependencyProperty.Register("HeaderVisibility",
            typeof(Visibility), typeof(TreeListView), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Non-public TreeView property fetched by reflection once for the type; it is null if
        /// TreeView has no such property, and then AllowMultiSelection installs nothing.
        /// </summary>
        private static readonly PropertyInfo isSelectionChangeActiveProperty = typeof(TreeView).GetProperty("IsSelectionChangeActive", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// Feeds one click into the shared SelectionState, creating and keeping one if none exists
        /// yet. Calls made while the change handler is applying a selection (IsUpdating) are
        /// ignored, so item changes made by that handler cannot rebuild the range mid-update.
        /// </summary>
        private void TreeViewItem_Click(TreeViewItem item) {
            var state = selectionState ?? new SelectionState();
            if (state.IsUpdating)
                return;
            state.UpdateSelection(item);
            selectionState = state;
        }
        /// <summary>
        /// Walks visual parents from item up to the nearest TreeView; item is expected to sit
        /// inside one, since the loop has no other stop.
        /// </summary>
        private static TreeView GetTreeView(DependencyObject item) {
            if (item as TreeView != null)
                return item as TreeView;

            var parent = VisualTreeHelper.GetParent(item);
            while (!(parent is TreeView))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as TreeView;
        }
        /// <summary>
        /// Returns the items strictly between item1 and item2 in the order FindContainer walks the
        /// tree, excluding both ends. For top-level A with children A1 and A2, followed by B,
        /// FindRange(A1, B) yields [A2]. Equal or adjacent items give an empty list, and if item2
        /// never comes later the walk runs on to the last item.
        /// </summary>
        private static IEnumerable<TreeViewItem> FindRange(TreeViewItem item1, TreeViewItem item2) {
            var range = new List<TreeViewItem>();

            if (item1.Equals(item2))
                return range;
            TreeViewItem container = FindContainer(item1);
            if (container == null || container.Equals(item2))
                return range;
            range.Add(container);
            range.AddRange(FindRange(container, item2));
            return range;
        }
        // Worker method for the above function
        private static TreeViewItem FindContainer(ItemsControl item, bool isGenerated = false) {
            if (!isGenerated) {
                var children = WindowLocator.GetChildren(item);
                if (children.Count > 0)
                    return children[0];
            }

            var parent = WindowLocator.GetParentItemsControl(item);
            if (parent == null)
                return null;
            var siblings = WindowLocator.GetChildren(parent);
            int i = 0;
            while (i < siblings.Count && !object.Equals(item, siblings[i]))
                i++;
            // If item is not among its siblings, i ends past the list and the search climbs as if
            // item were the last sibling.
            i++;
            if (i < siblings.Count)
                return siblings[i];
            return FindContainer(parent, true);
        }


        /// <summary>
        /// Copies osv's horizontal offset to sv and mirrors osv's vertical scrollbar: sv's bar
        /// becomes Visible when osv shows one and Disabled otherwise.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs arg)
        {
            double hOffset = arg.HorizontalOffset;
            double hPreviousOffset = 0;

            // The comparison value is fixed at 0, so nothing is synced while the horizontal offset
            // is 0, including scroll changes that are only vertical.
            if (hOffset != hPreviousOffset)
            {
                var hsv = sv;
                if (hsv != null)
                {
                    hsv.ScrollToHorizontalOffset(arg.HorizontalOffset);

                    // osv is non-null here because this handler is only attached when osv was
                    // found.
                    if (osv.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                        sv.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    else
                        sv.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
        }
        public GridViewColumnCollection Columns
        {
            get { return (GridViewColumnCollection)this.GetValue(ColumnsProperty); }
            set { this.SetValue(ColumnsProperty, value); }
        }

        public bool AllowsColumnReorder
        {
            get { return (bool)this.GetValue(AllowsColumnReorderProperty); }
            set { this.SetValue(AllowsColumnReorderProperty, value); }
        }

        public Thickness CellBorderThickness
        {
            get { return (Thickness)this.GetValue(CellBorderThicknessProperty); }
            set { this.SetValue(CellBorderThicknessProperty, value); }
        }

        public Brush CellBorderBrush
        {
            get { return (Brush)this.GetValue(CellBorderBrushProperty); }
            set { this.SetValue(CellBorderBrushProperty, value); }
        }

        public Visibility HeaderVisibility
        {
            get { return (Visibility)this.GetValue(HeaderVisibilityProperty); }
            set { this.SetValue(HeaderVisibilityProperty, value); }
        }
        #region selectedItem binding
        /// <summary>
        /// Columns gets a fresh collection per instance, since the registered default is null;
        /// multi-selection is wired once here, not on Loaded.
        /// </summary>
        public TreeListView() {
            InitializeComponent();
            Columns = new GridViewColumnCollection();
            this.Loaded += TreeListView_Loaded;
            this.Unloaded += TreeListView_Unloaded;
            AllowMultiSelection(this);
        }
        /// <summary>
        /// When false, the mouse-down, Selected and change handlers skip all multi-selection work
        /// and plain TreeView selection applies.
        /// </summary>
        public static readonly DependencyProperty AllowsMultiSeletionProperty = DependencyProperty.Register("AllowsMultiSeletion",
            typeof(bool), typeof(TreeListView), new UIPropertyMetadata(null));
        public bool AllowsMultiSeletion {
            get { return (bool)this.GetValue(AllowsMultiSeletionProperty); }
            set { this.SetValue(AllowsMultiSeletionProperty, value); }
        }

        /// <summary>
        /// Reads and writes TreeView's non-public property through the reflected PropertyInfo; only
        /// usable when that lookup succeeded, which is the only case in which AllowMultiSelection's
        /// handler exists.
        /// </summary>
        public bool IsSelectionChangeActive {
            get { return (bool)isSelectionChangeActiveProperty.GetValue(this, null); }
            set { isSelectionChangeActiveProperty.SetValue(this, value, null); }
        }

        /// <summary>
        /// Carries the anchor, the computed range and the toggled item between the mouse-down,
        /// Selected and change handlers; set to null on a plain click so the next click starts a
        /// new anchor.
        /// </summary>
        private SelectionState selectionState;
        private ObservableCollection<TreeViewItem> selectedItems;
        /// <summary>
        /// Items the multi-selection handler keeps selected; stays null if the reflected property
        /// was not found. Assigning a new collection replaces the one the handler edits.
        /// </summary>
        public ObservableCollection<TreeViewItem> SelectedItems {
            get { return selectedItems; }
            set { this.selectedItems = value; }
        }

        /// <summary>
        /// Subscribes a SelectedItemChanged handler that applies the pending SelectionState.
        /// IsUpdating and IsSelectionChangeActive are set before any IsSelected write and restored
        /// at the end, so re-entrant calls that see the same state return at the IsUpdating check.
        /// </summary>
        public void AllowMultiSelection(TreeListView treeView) {
            if (isSelectionChangeActiveProperty == null)
                return;
            selectedItems = new ObservableCollection<TreeViewItem>();
            treeView.SelectedItemChanged += (s, e) => {
                if (!AllowsMultiSeletion)
                    return;

                var state = treeView.selectionState ?? new SelectionState();
                if (state.IsUpdating)
                    return;
                state.IsUpdating = true;

                bool oldIsSelectionChangeActive = IsSelectionChangeActive;
                IsSelectionChangeActive = true;

                // With Ctrl or Shift the existing selection stays, minus the toggled item.
                // Example: A is selected, C is clicked, then Shift-click on E gives the range [C,
                // D, E]; A stays, and D and E are added because C is already present.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                    Keyboard.IsKeyDown(Key.RightCtrl) ||
                    Keyboard.IsKeyDown(Key.LeftShift) ||
                    Keyboard.IsKeyDown(Key.RightShift)) {
                    // keep the current selection, only the toggled item is shown unselected
                    foreach (var item in selectedItems)
                        item.IsSelected = !object.Equals(item, state.ToggledItem);
                }
                else {
                    // keep only the items of the current range selected
                    foreach (var item in selectedItems)
                        item.IsSelected = state.RangeItems.Contains(item);
                    // Clearing lets the loop below re-add just the range, so a plain click on C
                    // over a selection of A and B leaves only C.
                    selectedItems.Clear();
                }

                // add the multiple selected items
                foreach (var item in state.RangeItems) {
                    // The Contains check also drops the duplicate that arises when a Shift-click
                    // repeats the anchor and RangeItems holds that item twice.
                    if (!selectedItems.Contains(item)) {
                        selectedItems.Add(item);
                        item.IsSelected = true;
                    }
                }

                // Removal comes after the range is added, so a Ctrl-toggled item ends unselected
                // even if the range contains it.
                if (state.ToggledItem != null) {
                    if (selectedItems.Contains(state.ToggledItem))
                        // if the toggled item was included remove it and change the IsSelected property to avoid showing it selected
                    {
                        state.ToggledItem.IsSelected = false;
                        selectedItems.Remove(state.ToggledItem);
                    }
                }

                // Consumed state is cleared so a later change event does not re-apply an old range
                // or toggle.
                state.RangeItems.Clear();
                state.ToggledItem = null;
                IsSelectionChangeActive = oldIsSelectionChangeActive;
                state.IsUpdating = false;
            };
        }

        /// <summary>
        /// Template parts exist only once the template is applied, hence the lookup here. The wheel
        /// handler is registered with handledEventsToo, so it also sees wheel events already marked
        /// handled.
        /// </summary>
        void TreeListView_Loaded(object sender, RoutedEventArgs e) {
            sv = (ScrollViewer)this.Template.FindName("sv", this);
            osv = (ScrollViewer)this.Template.FindName("osv", this);
            if (osv != null)
                osv.ScrollChanged += ScrollViewer_ScrollChanged;

            this.AddHandler(System.Windows.Controls.Control.MouseWheelEvent, new MouseWheelEventHandler(TreeListView_MouseWheelUp), true);
        }

        void TreeListView_Unloaded(object sender, RoutedEventArgs e) {
            // A new delegate to the same method and target compares equal, so this removes the one
            // added on Loaded.
            this.RemoveHandler(Control.MouseWheelEvent, new MouseWheelEventHandler(TreeListView_MouseWheelUp));
        }

        /// <summary>
        /// When osv shows neither scrollbar, a wheel event is marked unhandled again so it keeps
        /// routing to ancestors; otherwise its Handled state is left as it is.
        /// </summary>
        private void TreeListView_MouseWheelUp(object sender, MouseWheelEventArgs e) {
            if (osv.ComputedHorizontalScrollBarVisibility != Visibility.Visible) {
                if (osv.ComputedVerticalScrollBarVisibility != Visibility.Visible)
                    e.Handled = false;
            }
        }
        /// <summary>
        /// Passes the item that raised Selected to TreeViewItem_Click as if it were clicked.
        /// </summary>
        private void TreeView_Selected(object sender, RoutedEventArgs e) {
            if (!AllowsMultiSeletion)
                return;
            TreeViewItem_Click(e.OriginalSource as TreeViewItem);
        }
        #endregion

        private void keyboard_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
        }

        private void keyboard_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
        }

#region PreviewMouseLeftButtonDown
        /// <summary>
        /// Finds the item under the click. If a TextBox or ComboBox has keyboard focus, the item
        /// becomes the focused element of that editor's focus scope. With multi-selection on, a
        /// click without Ctrl or Shift drops selectionState to start a new anchor. A Ctrl-click
        /// returns early: it clears a selected item and records it as ToggledItem, and it leaves an
        /// unselected item alone. Other clicks go through TreeViewItem_Click, and then the item is
        /// selected.
        /// </summary>
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            TreeViewItem tvItem = WindowLocator.GetParentItemsControl(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (tvItem == null) return;

            if (System.Windows.Input.Keyboard.FocusedElement is TextBox || System.Windows.Input.Keyboard.FocusedElement is ComboBox)
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(System.Windows.Input.Keyboard.FocusedElement as DependencyObject), tvItem);
            if (AllowsMultiSeletion) {
                if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl) == false &&
                System.Windows.Input.Keyboard.IsKeyDown(Key.RightCtrl) == false &&
                System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) == false &&
                System.Windows.Input.Keyboard.IsKeyDown(Key.RightShift) == false)
                    selectionState = null;

                if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))) {
                    if (tvItem.IsSelected) {
                        var state = selectionState ?? new SelectionState();
                        state.ToggledItem = tvItem;
                        tvItem.IsSelected = false;
                    }
                    return;
                }
                TreeViewItem_Click(tvItem);
            }

            // Runs for single selection too, so a click without Ctrl leaves the item selected.
            if (!tvItem.IsSelected)
                tvItem.IsSelected = true;
        }
        #endregion PreviewMounseLeftButtonDown

        #region PreviewKeyDown
        /// <summary>
        /// Escape or Enter in a cell editor hands focus back to the containing item and stops the
        /// key. Up, Down, Tab and Escape, and any key while an editor has focus, pass on unchanged.
        /// Any other key first moves keyboard focus to the TextBox, or failing that the ComboBox,
        /// that WindowLocator.ParentOfType finds for the key's source, and the key still passes on.
        /// </summary>
        private void TreeView_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape || e.Key == Key.Enter) {
                if (System.Windows.Input.Keyboard.FocusedElement is TextBox || System.Windows.Input.Keyboard.FocusedElement is ComboBox) {
                    // leave the cell editor and move the focus to the item that holds it
                    var parentItem = WindowLocator.GetParentItemsControl((DependencyObject)System.Windows.Input.Keyboard.FocusedElement);
                    if (parentItem != null) {
                        FocusManager.SetFocusedElement(FocusManager.GetFocusScope(System.Windows.Input.Keyboard.FocusedElement as DependencyObject), parentItem);
                        e.Handled = true;
                        return;
                    }
                }
            }
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Tab || e.Key == Key.Escape ||
                System.Windows.Input.Keyboard.FocusedElement is TextBox ||
                System.Windows.Input.Keyboard.FocusedElement is ComboBox) {
                e.Handled = false;
                return;
            }
            else {
                var startElement = e.OriginalSource as DependencyObject;
                if (startElement == null) {
                    e.Handled = false;
                    return;
                }
                var tb2 = WindowLocator.ParentOfType<TextBox>(startElement);
                if (tb2 != null)
                    System.Windows.Input.Keyboard.Focus(tb2);
                else {
                    var cb = WindowLocator.ParentOfType<ComboBox>(startElement);
                    if (cb != null)
                        System.Windows.Input.Keyboard.Focus(cb);
                }

                e.Handled = false;
            }
        }
        #endregion

        /// <summary>
        /// Selection bookkeeping shared between clicks: previousItem and currentItem give the Shift
        /// anchor and target, RangeItems the items to select, ToggledItem the Ctrl-cleared item,
        /// and IsUpdating guards the change handler against re-entry.
        /// </summary>
        private class SelectionState {
            private TreeViewItem previousItem;
            private TreeViewItem currentItem;

            public List<TreeViewItem> RangeItems { get; private set; }
            public TreeViewItem ToggledItem { get; set; }
            public bool IsUpdating { get; set; }

            public SelectionState() {
                RangeItems = new List<TreeViewItem>();
            }

            /// <summary>
            /// Shifts current to previous and rebuilds RangeItems. Without Shift the range is just
            /// the clicked item. With Shift, the two ends are ordered by walking the tree from its
            /// first item until either one is met, then filled in with FindRange; for example,
            /// anchor E followed by a Shift-click on C gives [C, D, E]. With no anchor yet the
            /// range holds only the clicked item, and clicking the anchor again yields it twice.
            /// </summary>
            public void UpdateSelection(TreeViewItem item) {
                previousItem = currentItem;
                currentItem = item;
                RangeItems.Clear();

                if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift)) {
                    RangeItems.Add(currentItem);
                    return;
                }

                // If the walk meets neither end, first and last keep this anchor-then-clicked
                // order.
                TreeViewItem first = previousItem;
                TreeViewItem last = currentItem;
                if (currentItem != null && !currentItem.Equals(previousItem)) {
                    // order both ends as they appear in the tree
                    for (var container = FindContainer(GetTreeView(currentItem)); container != null; container = FindContainer(container)) {
                        if (container.Equals(previousItem)) {
                            first = previousItem;
                            last = currentItem;
                            break;
                        }
                        if (container.Equals(currentItem)) {
                            first = currentItem;
                            last = previousItem;
                            break;
                        }
                    }
                }
                if (first != null)
                    RangeItems.Add(first);
                if (first != null && last != null)
                    RangeItems.AddRange(FindRange(first, last));
                if (last != null)
                    RangeItems.Add(last);
            }
        }
    }
}
