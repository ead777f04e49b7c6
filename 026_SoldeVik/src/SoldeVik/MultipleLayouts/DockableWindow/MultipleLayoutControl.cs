using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SoldeVik.MultipleLayouts.Properties;
using IxdaVan;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
    internal partial class MultipleLayoutControl : UserControl
    {

        private const string ROOT_NODE_NAME = "Layouts";
        private const string ROOT_NODE_IMAGE = "layouts_manager.png";
        private const string LAYOUT_NODE_IMAGE = "layout.png";
        #region Fields

        private List<string> _iconsForDeletion = new List<string>();
        private EventSuppressor _modificationLock;
        private ItemDescriptor _layouts;
        private LayoutIconProvider _iconCreator;

        private TreeNode _rootNode;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleLayoutControl"/> class.
        /// </summary>
        public MultipleLayoutControl()
        {
            InitializeComponent();
            _iconCreator = new LayoutIconProvider();
            _modificationLock = new EventSuppressor(TreeView);
            Init();
        }

        #endregion

        /// <summary>
        /// Gets or sets the tracked collection of layouts loaded with the currently cosed MXD.
        /// </summary>
        /// <value>The tracked collection of layouts.</value>
        internal ItemDescriptor CurrentLayout
        {
            get { return _layouts; }
            set
            {
                if (_layouts == value) return;

                //Unhook events from existing tracked collection if there is one
                if (_layouts != null)
                {
                    _layouts.Layouts.CollectionChanged -= _layouts_CollectionChanged;
                    _layouts.ActiveLayoutChanging -= _layouts_ActiveLayoutChanging;
                    _layouts.ActiveLayoutChanged -= _layouts_ActiveLayoutChanged;
                }

                _layouts = value;

                if (_layouts != null)
                {
                    _layouts.Layouts.CollectionChanged += _layouts_CollectionChanged;
                    _layouts.ActiveLayoutChanging += _layouts_ActiveLayoutChanging;
                    _layouts.ActiveLayoutChanged += _layouts_ActiveLayoutChanged;
                }

                UpdateUI();
            }
        }

        /// <summary>
        /// Gets or sets the root node of the tree view that represents the collection of layouts.
        /// </summary>
        /// <value>The root node.</value>
        internal TreeNode RootNode
        {
            get { return _rootNode; }
            private set { _rootNode = value; }
        }

        /// <summary>
        /// Releases the images of the icon provider and removes the layout icons waiting for deletion.
        /// </summary>
        public void ReleasePendingImages()
        {
            if (_iconCreator != null)
            {
                _iconCreator.ReleaseImages();
            }

            _iconsForDeletion.ForEach(RemoveLayoutIcon);
            _iconsForDeletion.Clear();
        }

        internal IDisposable SuppressEvents()
        {
            return _modificationLock.BeginSuppression();
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="MultipleLayoutControl"/> is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_layouts != null)
                {
                    _layouts.Layouts.CollectionChanged -= _layouts_CollectionChanged;
                    _layouts.ActiveLayoutChanging -= _layouts_ActiveLayoutChanging;
                    _layouts.ActiveLayoutChanged -= _layouts_ActiveLayoutChanged;
                }
                if (_iconCreator != null)
                {
                    _iconCreator.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            RootNode = new TreeNode();
            RootNode.Text = Resources.TextResource27;
            RootNode.NodeFont = new Font(TreeView.Font, FontStyle.Bold);
            RootNode.SelectedImageKey = RootNode.ImageKey = ROOT_NODE_IMAGE;
            RootNode.Name = ROOT_NODE_IMAGE;
            TreeView.Nodes.Add(RootNode);
        }

        /// <summary>
        /// Styles the given tree node to indicate whether the node is bold or not which represents selected or not.
        /// </summary>
        /// <param name="node">the node.</param>
        /// <param name="isBold">if set to <c>true</c> [node is bold].</param>
        private void StyleTreeNode(TreeNode node, bool isBold)
        {
            node.NodeFont = new Font(TreeView.Font, isBold ? FontStyle.Bold : FontStyle.Regular);
            node.Text = node.Text;
        }

        /// <summary>
        /// Updates the UI.
        /// </summary>
        private void UpdateUI()
        {
            try
            {

                TreeView.BeginUpdate();
                RootNode.Nodes.Clear();

                if (CurrentLayout != null)
                {
                    foreach (var item in CurrentLayout.Layouts)
                    {
                        var treeNode = CreateCorrespondingTreeNode(item);

                        if (Equals(item, CurrentLayout.CurrentlySelected))
                        {
                            StyleTreeNode(treeNode, true);
                        }
                        RootNode.Nodes.Add(treeNode);
                    }
                }
            }
            finally
            {
                TreeView.EndUpdate();
            }
            RootNode.Expand();
        }

        /// <summary>
        /// Creates the corresponding tree node from the given layout information.
        /// </summary>
        /// <param name="item">The layout information.</param>
        /// <returns></returns>
        private TreeNode CreateCorrespondingTreeNode(Layout2 item)
        {
            var newNode = new TreeNode();

            newNode.ImageKey = newNode.SelectedImageKey = LAYOUT_NODE_IMAGE;
            newNode.Text = item.Name;
            newNode.Expand();

            newNode.Name = item.Name;

            newNode.Tag = item;

            //Go through the elements of the item and create tree nodes for each.
            foreach (var child in item.Elements)
            {
                var newChildNode = CreateCorrespondingTreeNode(child);
                newNode.Nodes.Add(newChildNode);
            }

            return newNode;
        }

        private TreeNode CreateCorrespondingTreeNode(GuidKeyedItem item)
        {
            //attempt to create an icon for the node and associate it with the 'key' (guid) of the layout element.
            //this method is called internally by CreateCorrespondingTreeNode.
            var element = new TreeNode();

            var key = item.Key.ToString();
            if (!_imageList.Images.ContainsKey(key))
            {
                //Create the icon we'll be using for this element.
                var icon = _iconCreator.CreateIcon(item.Key);
                _imageList.Images.Add(key, icon);
                _iconsForDeletion.Add(key);
            }
            element.ImageKey = element.SelectedImageKey = key;

            //Set the node key as the value of the layout element / guid key.
            element.Name = item.Key.ToString();
            element.Text = item.Name;
            element.Tag = item;

            return element;
        }

        /// <summary>
        /// Handles the CollectionChanged event of the _layouts control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CollectionChangedArgs&lt;Layout2&gt;"/> instance containing the event data.</param>
        private void _layouts_CollectionChanged(object sender, CollectionChangedArgs<Layout2> e)
        {
            if (_modificationLock.IsSuppressed) return; //Reentrancy Check

            switch (e.ChangeKind)
            {
                case RunState.ItemAdded:
                    HandleItemsAdded(e.Items[0], true);
                    break;
                case RunState.ItemRemoved:
                    HandleItemsRemoved(e.Items[0]);
                    break;
                case RunState.ItemChanged:
                    HandleItemsChanged(e.Items[0]);
                    break;
                case RunState.ItemsAdded:
                    HandleItemsAdded(e.Items);
                    break;
                case RunState.Reset:
                    UpdateUI();
                    break;
            }
        }

        /// <summary>
        /// Synchronizes the treenode that represents the current layout and styles it 'Bold'. Internally gets the current layout and passes it to the <see cref="SyncLayoutNode"/> method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _layouts_ActiveLayoutChanged(object sender, EventArgs e)
        {
            var item = _layouts.CurrentlySelected;
            if (item == null) return;

            SyncLayoutNode(item, true);
        }

        /// <summary>
        /// Synchronizes the treenode that represents the current layout and styles it 'Regular'. Internally gets the current layout and passes it to the <see cref="SyncLayoutNode"/> method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _layouts_ActiveLayoutChanging(object sender, EventArgs e)
        {
            var item = _layouts.CurrentlySelected;
            if (item == null) return;

            SyncLayoutNode(item, false);
        }

        /// <summary>
        /// Gets the node instance corresponding to the given layout information.
        /// </summary>
        /// <param name="r">The layout information.</param>
        /// <returns>A <see cref="TreeNode">TreeNode</see>.</returns>
        private TreeNode GetNodeInstance(Layout2 r)
        {
            TreeNode foundNode = null;
            foreach (TreeNode node in RootNode.Nodes)
            {
                if (node.Tag != r) continue;
                foundNode = node;
                break;
            }
            return foundNode;
        }

        /// <summary>
        /// Collapses all of the nodes in the tree view of layouts.
        /// </summary>
        public void CollapseAll()
        {
            CollapseAll(RootNode.Nodes);
        }

        /// <summary>
        /// Collapses all treeview nodes in the given tree view node collection.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        private void CollapseAll(TreeNodeCollection nodes)
        {
            TreeView.BeginUpdate();

            foreach (TreeNode node in nodes)
            {
                node.Collapse(true);
            }

            TreeView.EndUpdate();
        }

        /// <summary>
        /// Expands all.
        /// </summary>
        public void ExpandAll()
        {
            ExpandAll(RootNode.Nodes);
        }

        /// <summary>
        /// Expands all of the treeview nodes in the given tree view node collection.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        private void ExpandAll(TreeNodeCollection nodes)
        {
            TreeView.BeginUpdate();

            foreach (TreeNode node in nodes)
            {
                node.Expand();
            }

            TreeView.EndUpdate();
        }

        /// <summary>
        /// Handles the items added.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="select">if set to <c>true</c> the new node is selected.</param>
        private void HandleItemsAdded(Layout2 item, bool select)
        {

            //Get tree node for the layout info and add it to our tree view.
            TreeView.BeginUpdate();
            var newNode = CreateCorrespondingTreeNode(item);
            RootNode.Nodes.Add(newNode);
            TreeView.EndUpdate();
            if (select)
            {
                TreeView.SelectedNode = newNode;
                newNode.EnsureVisible();
            }
        }

        /// <summary>
        /// Handles the items added.
        /// </summary>
        /// <param name="items">The items.</param>
        private void HandleItemsAdded(IList<Layout2> items)
        {
            TreeView.BeginUpdate();
            foreach (var item in items)
            {
                //Create an associated tree node for each added item.
                var newNode = CreateCorrespondingTreeNode(item);
                RootNode.Nodes.Add(newNode);
            }
            TreeView.EndUpdate();
        }

        /// <summary>
        /// Rebuilds the element nodes of the tree node that represents the given layout information.
        /// </summary>
        /// <param name="item">The item.</param>
        private void HandleItemsChanged(Layout2 item)
        {
            var existing = GetNodeInstance(item);
            if (existing == null) return;

            var layout = existing.Tag as Layout2;
            if (layout == null) return;

            var expanded = existing.IsExpanded;
            try
            {
                TreeView.BeginUpdate();
                existing.Nodes.Clear();
                if (!string.Equals(item.Name, layout.Name))
                {
                    existing.Text = item.Name;
                }
                foreach (var layoutElement in layout.Elements)
                {
                    var newNode = CreateCorrespondingTreeNode(layoutElement);
                    existing.Nodes.Add(newNode);
                }
                if (expanded)
                {
                    existing.Expand();
                }
                else
                {
                    existing.Collapse();
                }
            }
            finally
            {
                TreeView.EndUpdate();
            }
        }

        /// <summary>
        /// Handles the layoutinformation in <paramref name="item">item</paramref> have been removed.
        /// </summary>
        /// <param name="item">The item.</param>
        private void HandleItemsRemoved(Layout2 item)
        {
            var existing = GetNodeInstance(item);
            if (existing != null)
                //We don't want to re-create the whole list we just want to update the corresponding node.
                existing.Remove();
        }

        /// <summary>
        /// Restyles the node of the given layout information and synchronizes the names and order of its element nodes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="isCurrent">if set to <c>true</c> the node is styled as the current layout.</param>
        internal void SyncLayoutNode(Layout2 item, bool isCurrent)
        {
            var layoutNode = GetNodeInstance(item);
            if (layoutNode == null) return;

            StyleTreeNode(layoutNode, isCurrent);
            //We don't want to update the whole UI so we are going to do more grainular synchronization.
            try
            {
                TreeView.BeginUpdate();
                for (var i = 0; i < item.Elements.Count; ++i)
                {
                    //get the element
                    var element = item.Elements[i];
                    //See if the element is already associated with a node and update the existing node.
                    var matchingNodeIndex = layoutNode.Nodes.IndexOfKey(element.Key.ToString());
                    if (matchingNodeIndex < 0) continue;

                    //Update name if name of element has changed.
                    var elementNode = layoutNode.Nodes[matchingNodeIndex];
                    elementNode.Text = element.Name;

                    if (i == matchingNodeIndex) continue;
                    //handle scenario where user has dragged and dropped this layout into the layout or removed and re-added it.
                    //We need to move node and at this point have no choice but to remove and set it back in.
                    layoutNode.Nodes.RemoveAt(matchingNodeIndex);
                    layoutNode.Nodes.Insert(i, elementNode);
                }
            }
            finally
            {
                TreeView.EndUpdate();
            }
        }

        /// <summary>
        /// Handles the BeforeCollapse event of the TreeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewCancelEventArgs"/> instance containing the event data.</param>
        private void TreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {

            if (e.Action != TreeViewAction.Collapse) return;

            // disable collapsing of the root node
            e.Cancel = e.Node == null || e.Node == RootNode;
        }

        /// <summary>
        /// Handles the NodeMouseClick event of the TreeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeNodeMouseClickEventArgs"/> instance containing the event data.</param>
        private void TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (Control.ModifierKeys != Keys.Shift) return;

                //bring the sibling nodes into the same expanded state as the toggled node
                var info = TreeView.HitTest(e.Location);
                var node = info.Node;
                var parent = node.Parent;

                if (parent != null && info.Location == TreeViewHitTestLocations.PlusMinus)
                {
                    if (node.IsExpanded)
                    {
                        ExpandAll(parent.Nodes);
                    }
                    else
                    {
                        CollapseAll(parent.Nodes);
                    }
                    return;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (TreeView.SelectedNode != e.Node)
                {
                    TreeView.SelectedNode = e.Node;
                }
            }
        }
    }
}
