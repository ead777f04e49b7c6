using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxdaVan;

namespace BriteTra.UI.Controls
{
    /// <summary>
    /// This control extends the <see cref="TreeView"/> adding support for multiple columns
    /// and multiple selection.
    /// </summary>
    public partial class TreeListView : TreeView
    {
        #region Fields

        /// <summary>
        /// Dependency property for <see cref="Columns"/>
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty;

        /// <summary>
        /// Dependency property for <see cref="AllowsColumnReorder"/>
        /// </summary>
        public static readonly DependencyProperty AllowsColumnReorderProperty;

        /// <summary>
        /// Dependency property tracking whether or not User can make
        /// multiple selections.
        /// </summary>
        public static readonly DependencyProperty AllowsMultiSeletionProperty;

        /// <summary>
        /// Scroll viewer used to synchronize the horizontal scroll.
        /// </summary>
        private ScrollViewer headerScrollViewer, innerScrollViewer;

        /// <summary>
        /// The internal IsSelectionChangeActive property of the <see cref="TreeView"/>.
        /// </summary>
        private static readonly PropertyInfo selectionChangedInfo;

        /// <summary>
        /// info on which TreeViewItem to select when user hold shift key.
        /// </summary>
        private SelectionState mSelectionInfo;

        /// <summary>
        /// Property tracking the current selections in the TreeListView when Multiselect is On.
        /// </summary>
        private ObservableCollection<TreeViewItem> mSelectedItems;

        #endregion Fields

        #region ColumnsProperty

        /// <summary>
        /// Lists the column headers.
        /// </summary>
        public GridViewColumnCollection Columns
        {
            get { return (GridViewColumnCollection) GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        #endregion ColumnsProperty

        #region AllowsColumnReorderProperty

        /// <summary>
        /// Determines wether the user can reorder the columns.
        /// </summary>
        public bool AllowsColumnReorder
        {
            get { return (bool) GetValue(AllowsColumnReorderProperty); }
            set { SetValue(AllowsColumnReorderProperty, value); }
        }

        #endregion AllowsColumnReorderProperty

        #region AllowsMultiSeletionProperty

        /// <summary>
        /// Gets or sets whether or not user can make multiple selections in a <see cref="TreeListView"/>.
        /// </summary>
        public bool AllowsMultiSeletion
        {
            get { return (bool) GetValue(AllowsMultiSeletionProperty); }
            set { SetValue(AllowsMultiSeletionProperty, value); }
        }

        #endregion AllowsMultiSeletionProperty

        #region IsSelectionChangeActiveProperty

        /// <summary>
        /// Gets or sets the internal IsSelectionChangeActive flag of the <see cref="TreeView"/> that is
        /// used to check whether blocking should occur.
        /// </summary>
        public bool IsSelectionChangeActive
        {
            get { return (bool) selectionChangedInfo.GetValue(this, null); }
            set { selectionChangedInfo.SetValue(this, value, null); }
        }

        #endregion IsSelectionChangeActiveProperty

        #region SelectedItems

        /// <summary>
        /// Gets or sets the items that have been selected when multiple selections are on.
        /// </summary>
        public ObservableCollection<TreeViewItem> SelectedItems
        {
            get { return mSelectedItems; }
            set { mSelectedItems = value; }
        }

        #endregion SelectedItems

        #region Construction

        static TreeListView()
        {
            // Initialize dependency properties
            ColumnsProperty =
                DependencyProperty.Register("Columns", typeof(GridViewColumnCollection), typeof(TreeListView),
                                            new UIPropertyMetadata(null));

            AllowsColumnReorderProperty =
                DependencyProperty.Register("AllowsColumnReorder", typeof (bool), typeof (TreeListView),
                                            new UIPropertyMetadata(null));

            AllowsMultiSeletionProperty =
                DependencyProperty.Register("AllowsMultiSeletion", typeof (bool), typeof (TreeListView),
                                            new UIPropertyMetadata(null));

            // Initialize dependency property values
            selectionChangedInfo = typeof (TreeView).GetProperty("IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeListView"/> class.
        /// </summary>
        public TreeListView()
        {
            InitializeComponent();
            Loaded += TreeViewLoaded;
            Columns = new GridViewColumnCollection();
            AllowMultiSelection(this);
        }

        #endregion Construction

        #region multiple selection

        /// <summary>
        /// Add center of multiple selection to this TreeListView
        /// </summary>
        /// <param name="treeView">the treeView to attach the multiple selection.</param>
        public void AllowMultiSelection(TreeListView treeView)
        {
            // Make sure this was called properly
            if (selectionChangedInfo == null)
                return;

            // Initialize properties
            SelectedItems = new ObservableCollection<TreeViewItem>();

            treeView.SelectedItemChanged += (sender, e) =>
                                            UpdateSelectedItems(treeView);
        }

        private void TreeItemAddHandlers(object sender, RoutedEventArgs e)
        {
            if (!AllowsMultiSeletion)
                return;
            CtrlxMultiSelected(e.OriginalSource as TreeViewItem);
        }

        private void CtrlxMultiSelected(TreeViewItem selectedItem)
        {
            SelectionState info = mSelectionInfo ?? new SelectionState();

            // If a selection change is running, leave the multiple selection as it is
            if (info.IsActive)
                return;

            info.ExtendSelection(selectedItem);
            mSelectionInfo = info;
        }

        private void TreeViewItem_IsMouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = WindowLocator.FindItemsControlParent(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (item == null)
                return;

            // Move the focus from an editor of the tree onto the clicked item
            var element = Keyboard.FocusedElement as TextBox;
            if (Keyboard.FocusedElement is ComboBox || element != null)
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(Keyboard.FocusedElement as DependencyObject), item);

            if (AllowsMultiSeletion)
            {
                // If the CTRL, SHIFT keys are not down, then start a new selection
                if (!Keyboard.IsKeyDown(Key.LeftCtrl) &&
                    !Keyboard.IsKeyDown(Key.RightCtrl) &&
                    !Keyboard.IsKeyDown(Key.LeftShift) &&
                    !Keyboard.IsKeyDown(Key.RightShift))
                {
                    mSelectionInfo = null;
                }

                // If CTRL key is not down, extend the selection to the clicked item
                if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    CtrlxMultiSelected(item);
                }
                else
                {
                    // If CTRL key is down, and the item is selected, then unselect it
                    if (item.IsSelected)
                    {
                        SelectionState info = mSelectionInfo ?? new SelectionState();
                        info.Anchor = item;

                        item.IsSelected = false;
                    }
                    return;
                }
            }

            if (!item.IsSelected)
                item.IsSelected = true;
        }

        /// <summary>
        /// Search for TreeView from visual tree helper .net 3.5 and 3.0 version.
        /// </summary>
        private static TreeView FindParenetITreeView(DependencyObject visual)
        {
            if (visual is TreeView)
                return visual as TreeView;

            var parnet = VisualTreeHelper.GetParent(visual);

            while (!(parnet is TreeView))
            {
                parnet = VisualTreeHelper.GetParent(parnet);
            }

            return parnet as TreeView;
        }

        private static IEnumerable<TreeViewItem> Detect(TreeViewItem first, TreeViewItem last)
        {
            var ret = new List<TreeViewItem>();
            var equal = first.Equals(last);
            while (equal == false)
            {
                var item = GetNextItem(first, false);

                if (item == null || item.Equals(last))
                    break;

                ret.Add(item);
                first = item;
            }
            return ret;
        }

        private static TreeViewItem GetNextItem(ItemsControl visual, bool checkparent)
        {
            if (!checkparent)
            {
                List<TreeViewItem> children = WindowLocator.GetChildOfType(visual);
                if (children.Count > 0)
                    return children[0];
            }

            ItemsControl ic = WindowLocator.FindItemsControlParent(visual);

            if (ic == null)
                return null;

            List<TreeViewItem> list = WindowLocator.GetChildOfType(ic);
            int index = 0;

            while (index < list.Count && !object.Equals(visual, list[index]))
                index++;

            index++;
            if (index < list.Count)
                return list[index];

            return GetNextItem(ic, true);
        }

        #endregion multiple selection

        #region Column Alignment

        private void handler_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {      
            if (headerScrollViewer != null)
            {
                headerScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
                headerScrollViewer.VerticalScrollBarVisibility = innerScrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible ? System.Windows.Controls.ScrollBarVisibility.Visible : System.Windows.Controls.ScrollBarVisibility.Disabled;
            }
        }

        void handler_GotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            IInputElement focusedControl = Keyboard.FocusedElement;
        }

        void handler_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            IInputElement focusedControl = Keyboard.FocusedElement;
        }

        #endregion Column Alignment

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key;

            if (key == Key.Escape || key == Key.Return)
            {
                if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is ComboBox)
                {
                    var item = WindowLocator.FindItemsControlParent((DependencyObject)Keyboard.FocusedElement);
                    if (item != null)
                    {
                        e.Handled = true;
                        FocusManager.SetFocusedElement(FocusManager.GetFocusScope(Keyboard.FocusedElement as DependencyObject), item);
                        return;
                    }
                }
            }

            if (!(key == Key.Down || key == Key.Up || key == Key.Tab || key == Key.Escape) &&
                !(Keyboard.FocusedElement is TextBox) &&
                !(Keyboard.FocusedElement is ComboBox))
            {
                DependencyObject starter = e.OriginalSource as DependencyObject;
                if (starter == null)
                {
                    e.Handled = false;
                    return;
                }

                TextBox t = WindowLocator.GetChildOfType<TextBox>(starter);
                if (t != null)
                    Keyboard.Focus(t);
                else
                {
                    ComboBox b = WindowLocator.GetChildOfType<ComboBox>(starter);

                    if (b != null)
                        Keyboard.Focus(b);
                }
                e.Handled = false;
                return;
            }

            e.Handled = false;
        }

        /// <summary>
        /// Initialize this treeview when loaded, set scrollviewer and keyboard event.
        /// </summary>
        private void TreeViewLoaded(object sender, RoutedEventArgs e)
        {
            TreeListView treeView = this;

            treeView.headerScrollViewer = (ScrollViewer)Template.FindName("PART_HeaderScroller", this);

            // Add the horizon scroll
            this.innerScrollViewer = (ScrollViewer)this.Template.FindName("PART_ScrollViewer", this);
            if (this.innerScrollViewer != null)
            {
                this.innerScrollViewer.ScrollChanged += new System.Windows.Controls.ScrollChangedEventHandler(this.handler_ScrollChanged);
            }
        }

        class SelectionState
        {
            private TreeViewItem mLastItem;

            private TreeViewItem mCurrentItem;

            public List<TreeViewItem> SelectionRange { get; private set; }

            public TreeViewItem Anchor { get; set; }

            public bool IsActive { get; set; }

            public SelectionState()
            {
                SelectionRange = new List<TreeViewItem>();
            }

            /// <summary>
            /// Collects the items to select up to the TreeViewItem <paramref name="seleceditem"/>.
            /// </summary>
            /// <param name="seleceditem">the clicked item.</param>
            public void ExtendSelection(TreeViewItem seleceditem)
            {
                TreeViewItem first = null, last = null;
                mLastItem = mCurrentItem;
                mCurrentItem = seleceditem;
                SelectionRange.Clear();

                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    first = mLastItem;
                    last = mCurrentItem;

                    if (mCurrentItem != null)
                        if (!mCurrentItem.Equals(mLastItem))
                        {
                            TreeViewItem p = GetNextItem(FindParenetITreeView(mCurrentItem), false);

                            while (p != null)
                            {
                                if (p.Equals(mLastItem))
                                {
                                    first = mLastItem;
                                    last = mCurrentItem;
                                    break;
                                }
                                if (p.Equals(mCurrentItem))
                                {
                                    first = mCurrentItem;
                                    last = mLastItem;
                                    break;
                                }
                                p = GetNextItem(p, false);
                            }
                        }

                    if (first != null)
                        SelectionRange.Add(first);

                    if (first != null && last != null)
                    {
                        var connectors = Detect(first, last);
                        SelectionRange.AddRange(connectors);
                    }

                    if (last != null)
                        SelectionRange.Add(last);

                    return;
                }

                SelectionRange.Add(mCurrentItem);
            }
        }
    }
}
