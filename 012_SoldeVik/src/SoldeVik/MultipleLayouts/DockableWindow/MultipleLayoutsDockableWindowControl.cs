/*
 * Shows a tree of layouts and their map frames in a dockable panel, and turns toolbar,
 * context-menu, keyboard and drag-and-drop actions into changes on a LayoutManager. The Document
 * setter attaches the manager, hands it to the tree control and subscribes to its change events,
 * and each of those events recomputes which buttons and menu items are enabled. Layout nodes carry
 * a LayoutSyncManager in their Tag, frame nodes carry a FrameKey and sit under their layout node,
 * and every handler tells the two kinds apart by that Tag. Activating, removing an active layout,
 * saving and printing first stop while an edit session is open, then ask ConfirmDataOverwrite;
 * adding asks only ConfirmDataOverwrite. Application must be set before these actions run, because
 * they use its editor, its main window and the extension checker built from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using App.Documents;
using SoldeVik.MultipleLayouts.Properties;
using SoldeVik.MultipleLayouts.Utils;
using SoldeVik.Utils.Logging;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
    partial class MultipleLayoutsDockableWindowControl : UserControl
    {
        /// <summary>
        /// Source of the editor state and of the owner window for every dialog and message box
        /// shown here.
        /// </summary>
        private ApplicationContext mApplicationContext;
        /// <summary>
        /// The manager behind the tree, or null. Assign it only through Document so that event
        /// subscriptions stay paired.
        /// </summary>
        private LayoutManager mMultipleLayouts;
        /// <summary>
        /// Supplies the default name offered in the add-layout dialog, compared case-insensitively
        /// against the current layout names.
        /// </summary>
        private UniqueNameQueue mList;
        /// <summary>
        /// Rebuilt each time Application is set. ConfirmDataOverwrite asks nothing unless it
        /// reports an extension.
        /// </summary>
        private ExtensionChecker mExtensionChecker;

        /// <summary>
        /// Creates the designer controls, configures the default-name source and routes all tree
        /// events to this class. The tree's own context menu is replaced by cmsLayouts.
        /// </summary>
        public MultipleLayoutsDockableWindowControl()
        {
            InitializeComponent();
            mList = new UniqueNameQueue(StringComparer.CurrentCultureIgnoreCase);
            mList.StartIndex = 1;
            mList.BaseName = Resources.StringResource08;
            // Hands over the iterator property rather than a list of names, so each enumeration
            // reads the layouts as they stand at that moment.
            mList.ExistingNames = EnumerateAddedStrings_Layouts;
            multipleLayoutControl.LayoutTree.ContextMenuStrip = cmsLayouts;

            multipleLayoutControl.LayoutTree.AfterCollapse += new TreeViewEventHandler(multipleLayoutControl_AfterCollapse);
            multipleLayoutControl.LayoutTree.AfterExpand += new TreeViewEventHandler(multipleLayoutControl_AfterExpand);
            multipleLayoutControl.LayoutTree.AfterSelect += new TreeViewEventHandler(multipleLayoutControl_AfterSelect);
            multipleLayoutControl.LayoutTree.AfterLabelEdit += new NodeLabelEditEventHandler(multipleLayoutControl_AfterLabelEdit);
            multipleLayoutControl.LayoutTree.BeforeLabelEdit += new NodeLabelEditEventHandler(multipleLayoutControl_BeforeLabelEdit);
            multipleLayoutControl.LayoutTree.KeyDown += new KeyEventHandler(multipleLayoutControl_KeyDown);
            multipleLayoutControl.LayoutTree.ItemDrag += new ItemDragEventHandler(multipleLayoutControl_ItemDrag);
            multipleLayoutControl.LayoutTree.DragDrop += new DragEventHandler(multipleLayoutControl_DragDrop);
            multipleLayoutControl.LayoutTree.DragEnter += new DragEventHandler(multipleLayoutControl_DragEnter);
            multipleLayoutControl.LayoutTree.DragOver += new DragEventHandler(multipleLayoutControl_DragOver);
            multipleLayoutControl.LayoutTree.DragLeave += new EventHandler(multipleLayoutControl_DragLeave);

        }

        #region Properties

        /// <summary>
        /// Swapping the manager detaches the three handlers from the old instance before attaching
        /// them to the new one. The tree control gets the new manager in between, and the button
        /// states are then recomputed against it.
        /// </summary>
        internal LayoutManager Document
        {
            get
            {
                return this.mMultipleLayouts;
            }
            set
            {
                // Returning early on the same instance keeps the handlers from being subscribed
                // twice.
                if (object.ReferenceEquals(this.mMultipleLayouts, value))
                    return;
                if (this.mMultipleLayouts != null)
                {
                    this.mMultipleLayouts.Layouts.CollectionChanged -= new ItemHandler<LayoutSyncManager>(Layouts_CollectionChangedEvent);
                    this.mMultipleLayouts.ActiveDocumentChanged -= new EventHandler(mMultipleLayouts_ActiveDocumentChanged);
                    this.mMultipleLayouts.LayoutsChanged -= new EventHandler(mMultipleLayouts_LayoutsChanged);
                }
                this.mMultipleLayouts = value;
                this.multipleLayoutControl.Manager = this.mMultipleLayouts;
                if (this.mMultipleLayouts != null)
                {
                    this.mMultipleLayouts.Layouts.CollectionChanged += new ItemHandler<LayoutSyncManager>(Layouts_CollectionChangedEvent);
                    this.mMultipleLayouts.ActiveDocumentChanged += new EventHandler(mMultipleLayouts_ActiveDocumentChanged);
                    this.mMultipleLayouts.LayoutsChanged += new EventHandler(mMultipleLayouts_LayoutsChanged);
                }
                this.UpdateToolStripButtons();
            }
        }

        /// <summary>
        /// Setting this also builds a new ExtensionChecker for the given context.
        /// </summary>
        internal ApplicationContext Application
        {
            get { return this.mApplicationContext; }
            set
            {
                this.mApplicationContext = value;
                this.mExtensionChecker = new ExtensionChecker(this.mApplicationContext);
            }
        }

        /// <summary>
        /// Lazily yields the name of each current layout. It yields nothing while no manager is
        /// attached.
        /// </summary>
        IEnumerable<string> EnumerateAddedStrings_Layouts
        {
            get
            {
                if (this.mMultipleLayouts != null)
                {
                    foreach (LayoutSyncManager layout in this.mMultipleLayouts.Layouts)
                    {
                        yield return layout.Name;
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Resets the default-name sequence and asks the tree control to release its images.
        /// </summary>
        public void RefreshLayouts()
        {
            this.mList.Reset();
            this.multipleLayoutControl.ReleaseImages();
        }

        /// <summary>
        /// Detaches the same three manager handlers that the Document setter attached, so a
        /// disposed control no longer receives manager events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.mMultipleLayouts != null)
                {
                    this.mMultipleLayouts.ActiveDocumentChanged -= new EventHandler(mMultipleLayouts_ActiveDocumentChanged);
                    this.mMultipleLayouts.LayoutsChanged -= new EventHandler(mMultipleLayouts_LayoutsChanged);
                    this.mMultipleLayouts.Layouts.CollectionChanged -= new ItemHandler<LayoutSyncManager>(Layouts_CollectionChangedEvent);
                }
                if (this.components != null)
                    this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Event handlers

        /// <summary>
        /// Recomputes every selection-dependent item. Each toolbar button and its context-menu twin
        /// get the same value: Activate and Remove follow their rules, and Edit is enabled only for
        /// a layout node.
        /// </summary>
        private void UpdateToolStripButtons()
        {
            TreeNode node = this.multipleLayoutControl.LayoutTree.SelectedNode;
            this.tsbActivateLayout.Enabled = this.mActivateLayout.Enabled = this.ActivateEnabled(node);
            this.tsbRemoveLayout.Enabled = this.mRemoveLayout.Enabled = this.RemoveEnabled(node);
            this.tsbEditLayout.Enabled = this.mEditLayout.Enabled = this.IsLayoutNode(node);
            this.UpdateExpandStripButtons();
        }

        /// <summary>
        /// Checks the top-level nodes and stops as soon as both an expanded and a collapsed one are
        /// found. Collapse-all is enabled if any node is expanded, and expand-all if any is
        /// collapsed. For example, [expanded, collapsed] enables both, all expanded enables only
        /// collapse-all, and an empty tree disables both.
        /// </summary>
        private void UpdateExpandStripButtons()
        {
            bool xx = false, yy = false;
            foreach (TreeNode node in this.multipleLayoutControl.RootNode.Nodes)
            {
                xx |= node.IsExpanded;
                yy |= !node.IsExpanded;
                if (xx && yy)
                    break;
            }
            this.tsbCollapseAll.Enabled = this.mCompressAll.Enabled = xx;
            this.tsbExpandAll.Enabled = this.mExpandAll.Enabled = yy;
        }

        /// <summary>
        /// True whenever the application's editor is in any state other than not-editing.
        /// </summary>
        private bool IsEditing()
        {
            return mApplicationContext.Editor.EditState != esriEditState.esriStateNotEditing;
        }

        /// <summary>
        /// Returns true, after an information message, when an edit session is open, and callers
        /// then abandon their action. Otherwise it returns false silently.
        /// </summary>
        private bool EditingAbort()
        {
            if (IsEditing())
            {
                System.Windows.Forms.MessageBox.Show(mApplicationContext.ApplicationWnd, Resources.StringResource14, Resources.StringResource18,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the user declines, which callers treat as "abort". Without the
        /// extension it returns false and asks nothing. It asks first through the check-box dialog
        /// with Yes as the default; if that returns -1, a plain Yes/No box asks instead. Yes
        /// proceeds, and No or Cancel aborts.
        /// </summary>
        private bool ConfirmDataOverwrite()
        {
            if (!this.mExtensionChecker.HasExtension)
                return false;
            int dr = MessageBoxCheck.Show(mApplicationContext.ApplicationWnd,
                Resources.StringResource10, Resources.StringResource18, MessageBoxCheckButtons.YesNo, MessageBoxCheckIcon.Question,
                (int)System.Windows.Forms.DialogResult.Yes, StartupLoader.GetSharedString(14028));
            if (dr == -1)
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show(mApplicationContext.ApplicationWnd,
                    Resources.StringResource10, Resources.StringResource18, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                return result == System.Windows.Forms.DialogResult.No;
            }
            switch ((System.Windows.Forms.DialogResult)dr)
            {
                case System.Windows.Forms.DialogResult.Yes:
                    return false;
                case System.Windows.Forms.DialogResult.No:
                case System.Windows.Forms.DialogResult.Cancel:
                    return true;
            }
            // Any other result from the check-box dialog is treated as permission to proceed.
            return false;
        }

        /// <summary>
        /// Appends nothing for a null layout or an empty list, and skips frames without a map. Each
        /// frame is wrapped in a FrameKey named after its map and inserted at index 0. Frames [A,
        /// B] therefore end up as B, A at the front of the layout.
        /// </summary>
        private void ImportFrames(LayoutSyncManager layout, IList<IMapFrame> mapFramesImporting)
        {
            if (layout == null || mapFramesImporting == null || mapFramesImporting.Count == 0)
                return;
            foreach (IMapFrame mapFrame in mapFramesImporting)
            {
                if (mapFrame == null || mapFrame.Map == null)
                    continue;
                FrameKey frame = new FrameKey(mapFrame.Map.Name);
                frame.MapFrame = mapFrame;
                layout.Frames.Insert(0, frame);
            }
        }

        /// <summary>
        /// The collection, layout and active-document events all funnel into the same full button
        /// refresh.
        /// </summary>
        private void Layouts_CollectionChangedEvent(object sender, CollectionChangedEventArgs<LayoutSyncManager> e)
        {
            this.UpdateToolStripButtons();
        }

        void mMultipleLayouts_LayoutsChanged(object sender, EventArgs e)
        {
            this.UpdateToolStripButtons();
        }

        void mMultipleLayouts_ActiveDocumentChanged(object sender, EventArgs e)
        {
            this.UpdateToolStripButtons();
        }

        /// <summary>
        /// Expanding or collapsing changes only the expand/collapse buttons, so the cheaper update
        /// is enough.
        /// </summary>
        void multipleLayoutControl_AfterExpand(object sender, TreeViewEventArgs e)
        {
            this.UpdateExpandStripButtons();
        }

        void multipleLayoutControl_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            this.UpdateExpandStripButtons();
        }

        void multipleLayoutControl_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.UpdateToolStripButtons();
        }

        /// <summary>
        /// Only layout nodes can be renamed in place; label edits on frame nodes are cancelled.
        /// </summary>
        private void multipleLayoutControl_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            e.CancelEdit = !this.IsLayoutNode(e.Node);
        }

        /// <summary>
        /// A null label means the edit produced no new text. The trimmed name must be non-empty and
        /// must not match any top-level node text, ignoring case. When it is unique, the layout is
        /// renamed under LockRefresh and the edit is kept. Every other path falls through to cancel
        /// the edit.
        /// </summary>
        private void multipleLayoutControl_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            string label = e.Label;
            if (label != null)
            {
                label = label.Trim();
                if (label.Length > 0)
                {
                    TreeNode other = this.multipleLayoutControl.RootNode.Nodes.Cast<TreeNode>().FirstOrDefault(n => string.Equals(n.Text, label, StringComparison.CurrentCultureIgnoreCase));
                    TreeNode node = e.Node;
                    if (other == null)
                    {
                        using (this.multipleLayoutControl.LockRefresh())
                        {
                            LayoutSyncManager layout = node.Tag as LayoutSyncManager;
                            layout.Name = label;
                        }
                        return;
                    }
                    else if (other != node)
                    {
                        System.Windows.Forms.MessageBox.Show(this, Resources.StringResource06,
                            Resources.StringResource18, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            e.CancelEdit = true;
        }

        /// <summary>
        /// Only left-button drags of frame nodes that still have a map frame start a drag. The data
        /// object carries the map frame plus the TreeNode itself; DragOver and DragDrop use that
        /// TreeNode to recognise a move within the tree.
        /// </summary>
        void multipleLayoutControl_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;
            TreeNode itemTreeNode = e.Item as TreeNode;
            if (itemTreeNode == null || !(itemTreeNode.Tag is FrameKey))
                return;

            FrameKey frame = itemTreeNode.Tag as FrameKey;
            IMapFrame mapFrame = frame.MapFrame;
            if (mapFrame == null)
                return;

            System.Windows.Forms.IDataObject dropData = DragDropUtils.CreateDataObject(mapFrame);
            if (dropData == null)
                return;

            dropData.SetData(e.Item);
            System.Windows.Forms.DragDropEffects allowedEffects = System.Windows.Forms.DragDropEffects.Copy | System.Windows.Forms.DragDropEffects.Scroll;
            // Move is offered only when the source layout has more than one frame, so dragging
            // never empties a layout. Remove enforces the same rule.
            LayoutSyncManager layout = itemTreeNode.Parent.Tag as LayoutSyncManager;
            if (layout.Frames.Count > 1)
                allowedEffects |= System.Windows.Forms.DragDropEffects.Move;

            (sender as Control).DoDragDrop(dropData, allowedEffects);
        }

        /// <summary>
        /// Accepts any data that holds map frames, including drags that start outside this tree.
        /// Scroll is added so the tree can scroll while hovering.
        /// </summary>
        void multipleLayoutControl_DragEnter(object sender, DragEventArgs e)
        {
            if (DragDropUtils.GetMapFramesPresent(e.Data))
            {
                e.Effect = e.AllowedEffect | System.Windows.Forms.DragDropEffects.Scroll;
            }
            else
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
            }
        }

        void multipleLayoutControl_DragLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Picks the drop effect from the node under the cursor and from the key state. Hovering a
        /// layout node, or a frame node (which means its parent layout), expands that node and
        /// selects the layout node. Every case that is not accepted ends in None.
        /// </summary>
        void multipleLayoutControl_DragOver(object sender, DragEventArgs e)
        {
            TreeView dropTreeView = (TreeView)sender;
            System.Drawing.Point targetPoint = dropTreeView.PointToClient(new System.Drawing.Point(e.X, e.Y));
            TreeViewHitTestInfo hitInfo = dropTreeView.HitTest(targetPoint);
            // Points outside any node, or a miss, reject the drop.
            if ((hitInfo.Location & TreeViewHitTestLocations.None) != 0 || hitInfo.Node == null)
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
                return;
            }
            TreeNode layoutNode = null;
            LayoutSyncManager layout = null;
            if (hitInfo.Node.Tag is LayoutSyncManager)
            {
                layoutNode = hitInfo.Node;
                layout = layoutNode.Tag as LayoutSyncManager;
            }
            else if (hitInfo.Node.Tag is FrameKey)
            {
                layoutNode = hitInfo.Node.Parent;
                layout = layoutNode.Tag as LayoutSyncManager;
            }

            if (DragDropUtils.GetMapFramesPresent(e.Data))
            {
                // Autoexpand
                if (!hitInfo.Node.IsExpanded)
                    hitInfo.Node.Expand();
                // Autoselect
                if (layoutNode != null && !layoutNode.IsSelected)
                    dropTreeView.SelectedNode = layoutNode;
                // Left mouse button down
                if (layout != null && (e.KeyState & 1/*Left button*/) != 0)
                {
                    FrameKey mapFrameDraging = null;
                    TreeNode mapFrameDragNode;
                    if (e.Data.GetDataPresent(typeof(TreeNode)))
                    {
                        mapFrameDragNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                        if (mapFrameDragNode != null)
                            if (mapFrameDragNode.Tag is FrameKey)
                                mapFrameDraging = mapFrameDragNode.Tag as FrameKey;
                    }

                    // KeyState bit 1 is the left button, 4 is Shift and 8 is Ctrl. Because the
                    // left bit is known to be set, XOR with 1 leaves only the other bits. So 0
                    // means no modifier, 4 means Shift alone and 8 means Ctrl alone. Any other
                    // combination, such as Ctrl+Shift (12), gets None.
                    switch (e.KeyState ^ 1)
                    {
                        // A frame from this tree whose key the target layout already holds is
                        // refused. This covers its own layout. Otherwise Move is preferred over
                        // Copy.
                        case 0:
                            if (mapFrameDraging != null && layout.Frames.Contains(mapFrameDraging.Key))
                                break;
                            if ((e.AllowedEffect & System.Windows.Forms.DragDropEffects.Move) != 0)
                            {
                                e.Effect = System.Windows.Forms.DragDropEffects.Move | System.Windows.Forms.DragDropEffects.Scroll;
                                return;
                            }
                            if ((e.AllowedEffect & System.Windows.Forms.DragDropEffects.Copy) != 0)
                            {
                                e.Effect = System.Windows.Forms.DragDropEffects.Copy | System.Windows.Forms.DragDropEffects.Scroll;
                                return;
                            }
                            break;
                        // Shift forces a move, under the same rule against a layout that already
                        // holds the key.
                        case 4/*Shift*/:
                            if ((e.AllowedEffect & System.Windows.Forms.DragDropEffects.Move) != 0
                                && !(mapFrameDraging != null && layout.Frames.Contains(mapFrameDraging.Key)))
                            {
                                e.Effect = System.Windows.Forms.DragDropEffects.Move | System.Windows.Forms.DragDropEffects.Scroll;
                                return;
                            }
                            break;
                        // Ctrl copies even when the target layout already holds the same key.
                        case 8/*Ctrl*/:
                            if ((e.AllowedEffect & System.Windows.Forms.DragDropEffects.Copy) != 0)
                            {
                                e.Effect = System.Windows.Forms.DragDropEffects.Copy | System.Windows.Forms.DragDropEffects.Scroll;
                                return;
                            }
                            break;
                    }
                }
            }

            e.Effect = System.Windows.Forms.DragDropEffects.None;
        }

        /// <summary>
        /// Resolves the target layout the same way DragOver does and needs a Copy or Move effect
        /// and a non-empty frame list. On a move from this tree, the frame is removed from its
        /// source layout before the frames are imported at the front of the target.
        /// </summary>
        void multipleLayoutControl_DragDrop(object sender, DragEventArgs e)
        {
            TreeView dropTreeView = (TreeView)sender;
            System.Drawing.Point targetPoint = dropTreeView.PointToClient(new System.Drawing.Point(e.X, e.Y));
            TreeViewHitTestInfo hitInfo = dropTreeView.HitTest(targetPoint);
            if ((hitInfo.Location & TreeViewHitTestLocations.None) != 0 || hitInfo.Node == null)
                return;
            LayoutSyncManager layout = null;
            if (hitInfo.Node.Tag is LayoutSyncManager)
            {
                layout = hitInfo.Node.Tag as LayoutSyncManager;
            }
            else if (hitInfo.Node.Tag is FrameKey)
            {
                layout = hitInfo.Node.Parent.Tag as LayoutSyncManager;
            }
            if (layout == null)
                return;

            if ((e.Effect & System.Windows.Forms.DragDropEffects.Copy) == 0 && (e.Effect & System.Windows.Forms.DragDropEffects.Move) == 0)
                return;
            if (!DragDropUtils.GetMapFramesPresent(e.Data))
                return;

            IList<IMapFrame> mapFrames = DragDropUtils.GetMapFrames(e.Data);
            if (mapFrames == null || mapFrames.Count == 0)
                return;
            if ((e.Effect & System.Windows.Forms.DragDropEffects.Move) != 0 && e.Data.GetDataPresent(typeof(TreeNode)))
            {
                TreeNode treeNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                if (treeNode == null || !(treeNode.Tag is FrameKey))
                    return;
                LayoutSyncManager layoutDrag = treeNode.Parent.Tag as LayoutSyncManager;
                FrameKey mapFrameDrag = treeNode.Tag as FrameKey;
                layoutDrag.Frames.Remove(mapFrameDrag);
            }
            ImportFrames(layout, mapFrames);
        }

        /// <summary>
        /// F2 starts an in-place rename, but only when a layout node is selected.
        /// </summary>
        void multipleLayoutControl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case (Keys.F2):
                    TreeNode node = this.multipleLayoutControl.LayoutTree.SelectedNode;
                    if (this.IsLayoutNode(node))
                    {
                        e.Handled = true;
                        node.EnsureVisible();
                        node.BeginEdit();
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks ConfirmDataOverwrite first. The dialog opens with the next default name and the
        /// current layouts, and activation is offered only outside an edit session. On OK a layout
        /// is built from the chosen frames and template, added, and optionally activated.
        /// Cancelling returns before the button refresh, and exceptions are logged rather than
        /// shown.
        /// </summary>
        private void tsbAddLayout_Click(object sender, EventArgs e)
        {
            if (this.ConfirmDataOverwrite())
                return;
            try
            {
                bool activate = false;
                string name = null;
                LayoutSyncManager templateLayout = null;
                IList<FrameKey> frames = null;
                using (AddLayoutForm form = new AddLayoutForm())
                {
                    // The suggested name comes from the name queue, whose existing names are the
                    // current layouts.
                    form.LayoutName = this.mList.NextUniqueName();
                    form.Layout = this.mMultipleLayouts;
                    form.ActivateEnabled = !this.IsEditing();
                    DialogResult dr = SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog(StartupLoader.GetSharedString(14059), form, mApplicationContext.ApplicationWnd);
                    if (dr == DialogResult.OK)
                    {
                        name = form.LayoutName;
                        activate = form.ActivateOnOpen;
                        frames = form.CheckedFrames;
                        templateLayout = form.SelectedLayout;
                    }
                    else
                        return;
                }
                if (name != null)
                {
                    LayoutSyncManager layout = this.mMultipleLayouts.CreateDocumentFromTemplate(name, frames, templateLayout);
                    this.mMultipleLayouts.Layouts.Add(layout);
                    if (activate)
                        this.SetActiveLayout(layout, null);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            this.UpdateToolStripButtons();
        }

        private bool IsLayoutNode(TreeNode node)
        {
            return node != null && node.Tag is LayoutSyncManager;
        }

        /// <summary>
        /// Same action as F2: scrolls the selected layout node into view and begins label editing.
        /// </summary>
        private void tsbEditLayout_Click(object sender, EventArgs e)
        {
            TreeNode node = this.multipleLayoutControl.LayoutTree.SelectedNode;
            if (this.IsLayoutNode(node))
            {
                node.EnsureVisible();
                node.BeginEdit();
            }
        }

        /// <summary>
        /// Removal needs a layout or frame node with at least one sibling, so the last layout and
        /// the last frame of a layout can never be removed. For example, a layout with frames [A]
        /// disables Remove on A, and [A, B] enables it.
        /// </summary>
        private bool RemoveEnabled(TreeNode node)
        {
            if (node != null && (node.Tag is LayoutSyncManager || node.Tag is FrameKey))
                return node.Parent.Nodes.Count > 1;
            return false;
        }

        /// <summary>
        /// Removing a layout, or a frame, that belongs to the active layout first requires no edit
        /// session and a confirmation. The model change and the node removal then run under
        /// LockRefresh and BeginUpdate. EndUpdate is in finally so the tree redraws even when the
        /// removal throws.
        /// </summary>
        private void tsbRemoveLayout_Click(object sender, EventArgs e)
        {
            TreeNode node = this.multipleLayoutControl.LayoutTree.SelectedNode;
            if (!this.RemoveEnabled(node))
                return;

            LayoutSyncManager layout = node.Tag as LayoutSyncManager;
            if (layout == null)
                layout = node.Parent.Tag as LayoutSyncManager;
            if (layout != null && layout.IsActive)
            {
                if (this.EditingAbort() || this.ConfirmDataOverwrite())
                    return;
            }

            using (this.multipleLayoutControl.LockRefresh())
            {
                try
                {
                    // The selection is cleared before the node goes away, so the tree does not
                    // keep selecting the node being removed.
                    this.multipleLayoutControl.LayoutTree.SelectedNode = null;
                    this.multipleLayoutControl.LayoutTree.BeginUpdate();
                    LayoutSyncManager removing = node.Tag as LayoutSyncManager;
                    if (removing != null)
                    {
                        this.mMultipleLayouts.Layouts.Remove(removing);
                    }
                    else
                    {
                        removing = node.Parent.Tag as LayoutSyncManager;
                        FrameKey frame = node.Tag as FrameKey;
                        if (frame != null)
                            removing.Frames.Remove(frame);
                    }
                    node.Remove();
                }
                finally
                {
                    this.multipleLayoutControl.LayoutTree.EndUpdate();
                }
            }
            this.UpdateToolStripButtons();
        }

        /// <summary>
        /// True for a layout node that is not active, or for a frame node whose parent layout is
        /// not active. A frame of the active layout gives false.
        /// </summary>
        private bool ActivateEnabled(TreeNode node)
        {
            if (node == null)
                return false;
            LayoutSyncManager layout = node.Tag as LayoutSyncManager;
            if (layout != null && !object.Equals(this.mMultipleLayouts.ActiveDocument, layout))
                return true;
            FrameKey frame = node.Tag as FrameKey;
            if (frame == null)
                return false;
            layout = node.Parent.Tag as LayoutSyncManager;
            return layout != null && !object.Equals(this.mMultipleLayouts.ActiveDocument, layout);
        }

        /// <summary>
        /// Does nothing if the layout is already active. On failure it logs the error, shows a
        /// message with the layout name, and puts the previously active document back.
        /// </summary>
        private void SetActiveLayout(LayoutSyncManager layout, FrameKey frame)
        {
            if (layout == null)
                return;
            LayoutSyncManager previous = this.mMultipleLayouts.ActiveDocument;
            try
            {
                if (!object.Equals(this.mMultipleLayouts.ActiveDocument, layout))
                    this.mMultipleLayouts.SetActiveDocument(layout, frame);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                System.Windows.Forms.MessageBox.Show(this.mApplicationContext.ApplicationWnd, string.Format(Resources.StringResource01, layout.Name), Resources.StringResource18,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.mMultipleLayouts.ActiveDocument = previous;
            }
        }

        /// <summary>
        /// A selected frame node passes its FrameKey, together with its parent layout, to
        /// SetActiveLayout. A selected layout node passes null for the frame.
        /// </summary>
        private void tsbActivateLayout_Click(object sender, EventArgs e)
        {
            TreeNode node = this.multipleLayoutControl.LayoutTree.SelectedNode;
            if (!this.ActivateEnabled(node))
                return;
            LayoutSyncManager layout = node.Tag as LayoutSyncManager;
            FrameKey frame = node.Tag as FrameKey;
            if (layout == null)
                layout = node.Parent.Tag as LayoutSyncManager;
            if (layout == null)
                return;

            if (this.EditingAbort() || this.ConfirmDataOverwrite())
                return;

            this.SetActiveLayout(layout, frame);
        }

        private void tsbCollapseAll_Click(object sender, EventArgs e)
        {
            this.multipleLayoutControl.CollapseAll();
        }

        private void tsbExpandAll_Click(object sender, EventArgs e)
        {
            this.multipleLayoutControl.ExpandAll();
        }

        /// <summary>
        /// After the usual edit and confirmation checks, the dialog returns pairs of layouts and
        /// file names. A cancelled or empty result does nothing. The pairs are handed to
        /// PrintDocuments under a wait cursor, and any exception is shown with its message.
        /// </summary>
        private void tsbSaveAsLayout_Click(object sender, EventArgs e)
        {
            if (this.mMultipleLayouts == null)
                return;
            if (this.EditingAbort() || this.ConfirmDataOverwrite())
                return;

            IList<KeyValuePair<LayoutSyncManager, string>> fileNames = null;
            using (LayoutsSaveAsForm form = new LayoutsSaveAsForm(this.mMultipleLayouts.Layouts))
            {
                if (form.ShowDialog(this.mApplicationContext.ApplicationWnd) == System.Windows.Forms.DialogResult.OK)
                {
                    fileNames = form.Results;
                }
            }
            if (fileNames == null || fileNames.Count == 0)
                return;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                this.mMultipleLayouts.PrintDocuments(fileNames);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this.mApplicationContext.ApplicationWnd, ex.Message, Resources.StringResource18,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Same flow as save-as, but the dialog returns only the selected layouts. Cancel returns
        /// straight away, inside the using block, so the form is still disposed.
        /// </summary>
        private void tsbPrintLayout_Click(object sender, EventArgs e)
        {
            if (this.mMultipleLayouts == null)
                return;
            if (this.EditingAbort() || this.ConfirmDataOverwrite())
                return;

            IList<LayoutSyncManager> layouts = null;
            using (PrintLayoutsForm form = new PrintLayoutsForm(this.mMultipleLayouts.Layouts))
            {
                if (form.ShowDialog(this.mApplicationContext.ApplicationWnd) != System.Windows.Forms.DialogResult.OK)
                    return;
                layouts = form.SelectedLayouts;
            }
            if (layouts == null || layouts.Count == 0)
                return;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                this.mMultipleLayouts.PrintDocuments(layouts);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this.mApplicationContext.ApplicationWnd, ex.Message, Resources.StringResource18,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Only frame nodes can be copied.
        /// </summary>
        private bool CopyEnabled(TreeNode node)
        {
            return node != null && node.Tag is FrameKey;
        }

        /// <summary>
        /// Clears the clipboard before checking the frame, so a frame node without a map frame
        /// leaves the clipboard empty. SetDataObject with false does not keep the data after the
        /// application exits.
        /// </summary>
        private void mCopyLayout_Click(object sender, EventArgs e)
        {
            TreeNode node = this.multipleLayoutControl.LayoutTree.SelectedNode;
            if (!this.CopyEnabled(node))
                return;
            System.Windows.Forms.Clipboard.Clear();

            FrameKey frame = node.Tag as FrameKey;
            if (frame == null)
                return;
            IMapFrame mapFrame = frame.MapFrame;
            if (mapFrame == null)
                return;

            System.Windows.Forms.IDataObject dataObject = DragDropUtils.CreateDataObject(mapFrame);
            System.Windows.Forms.Clipboard.SetDataObject(dataObject, false);
        }

        /// <summary>
        /// Paste is offered only on a layout node, and only when the clipboard holds data in the
        /// shared-string format.
        /// </summary>
        private bool PastLayoutEnabled(TreeNode node)
        {
            if (node != null && node.Tag is LayoutSyncManager)
                return System.Windows.Forms.Clipboard.ContainsData(StartupLoader.GetSharedString(13660));
            return false;
        }

        /// <summary>
        /// Pasted frames go through ImportFrames, so they are inserted at the front of the selected
        /// layout.
        /// </summary>
        private void mPasteLayout_Click(object sender, EventArgs e)
        {
            TreeNode node = this.multipleLayoutControl.LayoutTree.SelectedNode;
            if (!this.PastLayoutEnabled(node))
                return;
            System.Windows.Forms.IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();
            if (!DragDropUtils.GetMapFramesPresent(dataObject))
                return;
            IList<IMapFrame> list = DragDropUtils.GetMapFrames(dataObject);
            LayoutSyncManager layout = node.Tag as LayoutSyncManager;
            this.ImportFrames(layout, list);
        }

        /// <summary>
        /// Copy and paste are decided when the menu opens, because clipboard contents can change
        /// without any tree event. The other menu items are kept in step by UpdateToolStripButtons.
        /// </summary>
        private void cmsLayouts_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TreeNode node = this.multipleLayoutControl.LayoutTree.SelectedNode;
            this.mCopyLayout.Enabled = this.CopyEnabled(node);
            this.mPasteLayout.Enabled = this.PastLayoutEnabled(node);
        }

        #endregion
    }
}
