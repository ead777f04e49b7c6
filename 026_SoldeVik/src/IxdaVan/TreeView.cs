/*
 * Binds objects of one class type to a WinForms TreeView and adjusts PropertyGrid toolbars and
 * sorting. TreeNodeBinder turns each object into a node that carries the object in Tag and
 * supplies its icon. BindableTreeView uses it to build group nodes with item children, and
 * registers each item's icon in the tree's ImageList under a new string key. Selection handling is
 * opt-in: ApplyExpandImages, SubscribeAfterSelect and HookBeforeSelect each attach handlers, and
 * NodeSelected fires only after SubscribeAfterSelect has been called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SoldeVik.Utils.UI;

namespace IxdaVan
{
    /// <summary>
    /// Pairs a text function with an image function for T1, so a node and its icon come from the
    /// same object.
    /// </summary>
    internal class TreeNodeBinder<T1> where T1 : class
    {
        private readonly Func<T1, String> text;
        private readonly Func<T1, Bitmap> image;

        internal TreeNodeBinder(Func<T1, String> text, Func<T1, Bitmap> image)
        {
            this.text = text;
            this.image = image;
        }

        /// <summary>
        /// The text function runs twice, so it must return the same string each time for a given
        /// object. Name then equals Text, which lets key-based lookups in TreeNodeCollection find
        /// the node.
        /// </summary>
        internal TreeNode CreateNode(T1 obj)
        {
            var tostring = this.text(obj);

            return new TreeNode(
                this.text(obj))
                {
                    Tag = obj,
                    Name = tostring
                };
        }

        /// <summary>
        /// Returns null for a null node and also for a node whose Tag is missing or is not a T1,
        /// such as a group node made by Add.
        /// </summary>
        internal T1 GetItem(TreeNode node)
        {
            return (node == null) ? null : node.Tag as T1;
        }

        internal Bitmap GetImage(T1 obj)
        {
            return this.image(obj);
        }
    }

    internal class BindableTreeView<T1> where T1 : class
    {
        /// <summary>
        /// These are string keys into the tree's ImageList, not indexes. For example, "2" is stored
        /// first, at index 0.
        /// </summary>
        private const String NORMAL_KEY = "0";
        private const String SELECTED_KEY = "1";
        private const String EMPTY_KEY = "2";

        private readonly TreeView tree;
        private readonly ImageList mIconList;
        private readonly TreeNodeBinder<T1> ImageProvider;
        private readonly ImageList mSelectedIconList;

        internal BindableTreeView(
            TreeView tree,
            TreeNodeBinder<T1> imageProvider)
        {
            this.tree = tree;

            // Holds one blank 16x16 image and is assigned as the StateImageList.
            this.mIconList = new ImageList();
            this.mIconList.Images.Add(new Bitmap(16, 16));

            this.tree.StateImageList = this.mIconList;

            this.ImageProvider = imageProvider;

            this.mSelectedIconList = new ImageList();
            this.mSelectedIconList.Images.Add(EMPTY_KEY, new Bitmap(16, 16));
            this.mSelectedIconList.Images.Add(NORMAL_KEY, this.mIconList.Images[1]);
            this.mSelectedIconList.Images.Add(SELECTED_KEY, this.mIconList.Images[2]);

            this.tree.ImageList = this.mSelectedIconList;

            this.tree.MouseUp += new MouseEventHandler(this.tree_MouseUp);
        }

        /// <summary>
        /// Builds one top-level group node whose children come from CreateNode, in the order of the
        /// sequence. The sequence is enumerated once here.
        /// </summary>
        public void Add(String text,  IEnumerable<T1> children)
        {
            var node = new TreeNode(
                text,
                 children.Select(this.CreateNode).ToArray())
                {
                    ImageKey = NORMAL_KEY,
                    SelectedImageKey = NORMAL_KEY
                };

            this.tree.Nodes.Add(node);
        }

        /// <summary>
        /// Switches a node's icon between the two keys as it expands and collapses. Each call
        /// attaches another pair of handlers.
        /// </summary>
        internal void ApplyExpandImages()
        {
            this.tree.AfterExpand +=
                (o, e) =>
                {
                    e.Node.ImageKey = SELECTED_KEY;
                    e.Node.SelectedImageKey = SELECTED_KEY;
                };

            this.tree.AfterCollapse +=
                (o, e) =>
                {
                    e.Node.ImageKey = NORMAL_KEY;
                    e.Node.SelectedImageKey = NORMAL_KEY;
                };
        }

        internal void SubscribeAfterSelect()
        {
            this.tree.AfterSelect += new TreeViewEventHandler(tree_AfterSelect);
        }

        /// <summary>
        /// Before the selection moves, resets the state image of the item tied to the outgoing
        /// node. Expand and Collapse actions are skipped.
        /// </summary>
        internal void HookBeforeSelect()
        {
            this.tree.BeforeSelect +=
                (o, e) =>
                {
                    var tree = (TreeView)o;

                    if (e.Action == TreeViewAction.Collapse ||
                        e.Action == TreeViewAction.Expand)
                    {
                        return;
                    }

                    var selectedNode = tree.SelectedNode;

                    if (selectedNode == null)
                    {
                        return;
                    }

                    TreeNode node = FirstChild(tree.SelectedNode);

                    if (node != null)
                    {
                        node.StateImageIndex = 0;
                    }
                };
        }

        private static Boolean Empty(TreeNode node)
        {
            return node.GetNodeCount(false) == 0;
        }

        /// <summary>
        /// For a childless node, returns the node itself only when it carries a Tag; otherwise
        /// FirstNode is null. For a node with children, returns its first child, so selecting a
        /// group targets that group's first item.
        /// </summary>
        private static TreeNode FirstChild(TreeNode node)
        {
            if (Empty(node) == true)
            {
                return (node.Tag != null) ? node : node.FirstNode;
            }

            return node.FirstNode;
        }

        internal event EventHandler<TreeNodeEventArgs> NodeSelected;

        protected virtual void RaiseNodeSelected(TreeNode node)
        {
            var handler = this.NodeSelected;
            if (handler != null)
            {
                handler(this, new TreeNodeEventArgs(node));
            }
        }

        internal class TreeNodeEventArgs : EventArgs
        {
            internal TreeNodeEventArgs(TreeNode node)
            {
                this.Node = node;
            }

            public TreeNode Node { get; private set; }
        }


        /// <summary>
        /// A right-click moves the selection to the node under the cursor. On empty space GetNodeAt
        /// returns null, which clears the selection.
        /// </summary>
        private void tree_MouseUp(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.tree.SelectedNode = this.tree.GetNodeAt(e.X, e.Y);
            }
        }

        private TreeNode CreateNode(T1 obj)
        {
            var node = this.ImageProvider.CreateNode(obj);
            // Every item starts at state index 0. tree_AfterSelect sets it to 3, and the
            // BeforeSelect hook sets it back to 0.
            node.StateImageIndex = 0;

            var image = this.ImageProvider.GetImage(obj);

            // Items without an image share the blank EMPTY_KEY entry instead of adding a new one.
            if (image == null)
            {
                node.ImageKey = EMPTY_KEY;
                node.SelectedImageKey = EMPTY_KEY;
                return node;
            }

            SoldeVik.Utils.UI.ImageUtils.MakeBitmapTransparent(image);

            // The current count gives an unused key as long as no entries are removed. With the
            // three entries added in the constructor, the first item gets "3" at index 3 and the
            // next gets "4". Each item adds its own entry, even when bitmaps repeat.
            var key = this.mSelectedIconList.Images.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
            this.mSelectedIconList.Images.Add(key, image);
            node.ImageKey = key;
            node.SelectedImageKey = key;

            return node;
        }       

        private void tree_AfterSelect(Object sender, TreeViewEventArgs e)
        {
            // Selections caused by Collapse or Expand neither mark a node nor raise NodeSelected.
            if (e.Action == TreeViewAction.Collapse)
            {
                return;
            }

            switch (e.Action)
            {
                case TreeViewAction.Expand:
                    return;
                default:
                    // A childless group with no Tag yields null, so nothing is marked and nothing
                    // is raised.
                    var node = FirstChild(e.Node);

                    if (node != null)
                    {
                        node.StateImageIndex = 3;
                        this.RaiseNodeSelected(node);
                    }
                    break;
            }
        }       

    }

    internal class PropertyGridHelper
    {
        /// <summary>
        /// Matches the button text "Property Pages" with an ordinal, case-sensitive comparison. If
        /// there is no toolbar or no such button, nothing changes.
        /// </summary>
        internal static void HideItem(PropertyGrid instance)
        {
            var toolbar = instance.Controls.OfType<ToolStrip>().FirstOrDefault();
            if (toolbar != null)
            {
                var property_grid_button = toolbar.Items.OfType<ToolStripItem>().FirstOrDefault(
                    (item) => String.Equals(item.Text, "Property Pages"));

                if (property_grid_button != null)
                {
                    property_grid_button.Visible = false;
                }
            }
        }

        internal static void SetCategorizedSort(PropertyGrid instance)
        {
            // Whenever the sort becomes CategorizedAlphabetical, the handler sets it back to
            // Categorized. That assignment raises the event again, but the new value fails the
            // check, so the cycle stops.
            instance.PropertySortChanged
                += (sender, eventArgs) =>
                    {
                        var prop_grid = sender as PropertyGrid;

                        if ((prop_grid != null) &&
                            (prop_grid.PropertySort ==
                             PropertySort.CategorizedAlphabetical))
                        {
                            prop_grid.PropertySort = PropertySort.Categorized;
                        }
                    };
            instance.PropertySort = PropertySort.Categorized;
        }

        /// <summary>
        /// Appends to the end of the first ToolStrip among the grid's controls. If the grid has
        /// none, the item is silently not added.
        /// </summary>
        internal static void AddToolbarItem(PropertyGrid instance, ToolStripItem item)
        {
            var toolbar = instance.Controls.OfType<ToolStrip>().FirstOrDefault();
            if (toolbar != null)
            {
                toolbar.Items.Add(item);
            }
        }
    }
}
