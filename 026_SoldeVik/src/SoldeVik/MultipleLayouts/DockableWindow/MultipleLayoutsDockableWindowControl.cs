/*
 * Hosts a tree of layouts, each with its data frames as child nodes, plus a toolbar and a context
 * menu that add, rename, remove, activate, copy, paste, drag, save and print them. All data
 * changes go through the ItemDescriptor assigned to LayoutManager. The control listens to its
 * collection and activation events, and to the tree's selection and expand events, and routes them
 * all to UpdateToolStrips so each toolbar button and its matching menu item share one enabled
 * state from the Can* predicates. Most commands first pass a license check, and several refuse
 * while an edit session is open or offer to save edits. AppContext must be set before any handler
 * that uses the application window, editor or extension locator runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using SoldeVik.MultipleLayouts.Utils;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
    internal partial class MultipleLayoutsDockableWindowControl : UserControl
    {
        /// <summary>
        /// Source of the application window, the editor state and the extension locator; set
        /// through AppContext.
        /// </summary>
        private ApplicationContext applicationContext;
        /// <summary>
        /// Backing field for LayoutManager; the setter keeps the event subscriptions on it
        /// balanced.
        /// </summary>
        private ItemDescriptor layoutManager;
        /// <summary>
        /// Proposes default names for new layouts; read in the add-layout handler and reset by
        /// Refresh.
        /// </summary>
        private UniqueStringQueue layoutNameQueue;
        /// <summary>
        /// Rebuilt whenever AppContext is assigned; PromptSaveEdits asks it whether the extension
        /// is loaded.
        /// </summary>
        private ExtensionLocator2 extensionLocator;

        /// <summary>
        /// The designer builds the child controls first, then the name queue is configured and
        /// every tree event this control reacts to is wired to the hosted tree view.
        /// </summary>
        public MultipleLayoutsDockableWindowControl()
        {
            InitializeComponent();

            // Names are compared case-insensitively in the current culture, so "Layout 1" and
            // "layout 1" count as the same name.
            layoutNameQueue = new UniqueStringQueue( StringComparer.CurrentCultureIgnoreCase );
            layoutNameQueue.StartNumber = 1;
            layoutNameQueue.Prefix = Properties.Resources.TextResource16;
            // LayoutNameList is a lazy iterator, so each enumeration reads whatever layoutManager
            // holds at that moment, including a manager assigned after this constructor.
            layoutNameQueue.ExtraNames = LayoutNameList;

            // The tree, not this user control, owns the context menu, so it opens over tree nodes
            // and its Opening handler sees the tree's current selection.
            multipleLayoutControl.TreeView.ContextMenuStrip = contextMenuStrip1;
            multipleLayoutControl.TreeView.ItemDrag += TreeView_ItemDrag;
            multipleLayoutControl.TreeView.BeforeLabelEdit += TreeView_BeforeLabelEdit;
            multipleLayoutControl.TreeView.AfterLabelEdit += TreeView_AfterLabelEdit;
            multipleLayoutControl.TreeView.AfterExpand += TreeView_AfterExpand;
            multipleLayoutControl.TreeView.AfterCollapse += TreeView_AfterCollapse;
            multipleLayoutControl.TreeView.AfterSelect += TreeView_AfterSelect;
            multipleLayoutControl.TreeView.KeyDown += TreeView_KeyDown;
            multipleLayoutControl.TreeView.DragEnter += TreeView_DragEnter;
            multipleLayoutControl.TreeView.DragOver += TreeView_DragOver;
            multipleLayoutControl.TreeView.DragLeave += TreeView_DragLeave;
            multipleLayoutControl.TreeView.DragDrop += TreeView_DragDrop;
        }

        /// <summary>
        /// Swaps the manager the tree shows: detaches the three handlers from the old instance,
        /// pushes the new one to the tree control, attaches the same handlers to it and refreshes
        /// button states.
        /// </summary>
        internal ItemDescriptor LayoutManager
        {
            get { return this.layoutManager; }
            set
            {
                // Assigning the same instance again returns early, which also keeps the handlers
                // from being attached twice.
                if( this.layoutManager == value )
                    return;
                // Unsubscribing before the field changes keeps an old manager from calling back
                // into this control.
                ItemDescriptor old = this.layoutManager;
                if( old != null )
                {
                    this.layoutManager.Layouts.CollectionChanged -= Layouts_CollectionChanged;
                    this.layoutManager.ActiveLayoutChanged -= layoutManager_ActiveLayoutChanged;
                    this.layoutManager.LayoutsChanged -= layoutManager_LayoutsChanged;
                }
                this.layoutManager = value;
                // The tree control is updated before subscribing, so a null manager still clears
                // the tree.
                multipleLayoutControl.CurrentLayout = layoutManager;
                if( this.layoutManager != null )
                {
                    this.layoutManager.Layouts.CollectionChanged += Layouts_CollectionChanged;
                    this.layoutManager.ActiveLayoutChanged += layoutManager_ActiveLayoutChanged;
                    this.layoutManager.LayoutsChanged += layoutManager_LayoutsChanged;
                }

                // Runs in every case, including null, so buttons reflect the new tree and
                // selection.
                UpdateToolStrips();
            }
        }

        /// <summary>
        /// Setting the context also replaces the extension locator, so the two always refer to the
        /// same application context.
        /// </summary>
        internal ApplicationContext AppContext
        {
            get { return applicationContext; }
            set
            {
                this.applicationContext = value;
                this.extensionLocator = new ExtensionLocator2( applicationContext );
            }
        }

        /// <summary>
        /// Yields the names of the current layouts, or nothing when no manager is set; handed to
        /// the name queue as names to treat as taken.
        /// </summary>
        private IEnumerable<string> LayoutNameList
        {
            get
            {
                if( this.layoutManager == null )
                    yield break;
                // Each layout in the manager's collection contributes its Name once, in collection
                // order.
                foreach( Layout2 layout in this.layoutManager.Layouts )
                    yield return layout.Name;
            }
        }

        /// <summary>
        /// Hides Control.Refresh: resets the name queue and asks the tree control to release
        /// pending images, instead of repainting.
        /// </summary>
        public new void Refresh()
        {
            layoutNameQueue.Reset();
            this.multipleLayoutControl.ReleasePendingImages();
        }

        /// <summary>
        /// On disposing, detaches the same three manager handlers the LayoutManager setter
        /// attaches, then disposes the designer components.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The manager can outlive this control, so the handlers are removed here to keep
                // it from calling into a disposed control.
                if( this.layoutManager != null )
                {
                    this.layoutManager.ActiveLayoutChanged -= layoutManager_ActiveLayoutChanged;
                    this.layoutManager.LayoutsChanged -= layoutManager_LayoutsChanged;
                    this.layoutManager.Layouts.CollectionChanged -= Layouts_CollectionChanged;
                }

                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region メニュー

        /// <summary>
        /// Recomputes enabled states from the selected node; each toolbar button and its
        /// context-menu twin are set in one assignment so they never disagree.
        /// </summary>
        private void UpdateToolStrips()
        {
            TreeNode node = multipleLayoutControl.TreeView.SelectedNode;

            // A null selection makes all three predicates return false, so activate, remove and
            // rename are disabled when nothing is selected.
            this.activeLayoutToolStripButton.Enabled = this.activeLayoutToolStripMenuItem.Enabled = CanActivate( node );
            this.removeLayoutToolStripButton.Enabled = this.removeToolStripMenuItem.Enabled = CanRemove( node );
            this.renameLayoutToolStripButton.Enabled = this.renameToolStripMenuItem.Enabled = CanRename( node );
            UpdateExpandStateToolStrips();
        }

        /// <summary>
        /// Looks only at the top-level layout nodes: collapse-all is enabled when any is expanded,
        /// expand-all when any is collapsed.
        /// </summary>
        private void UpdateExpandStateToolStrips()
        {
            bool hasExpanded = false;
            bool hasCollapsed = false;
            // With no layout nodes both flags stay false and both commands are disabled; with one
            // expanded and one collapsed layout both are enabled.
            foreach( TreeNode node in multipleLayoutControl.RootNode.Nodes )
            {
                hasExpanded |= node.IsExpanded;
                hasCollapsed |= !node.IsExpanded;
                // Once both flags are true no later node can change the result, so the scan stops
                // early.
                if( hasExpanded && hasCollapsed )
                    break;
            }
            collapseAllToolStripButton.Enabled = collapseAllToolStripMenuItem1.Enabled = hasExpanded;
            expandAllToolStripButton.Enabled = expandAllToolStripMenuItem.Enabled = hasCollapsed;
        }

        /// <summary>
        /// True whenever the editor reports any state other than not-editing.
        /// </summary>
        private bool IsEditing { get { return (this.applicationContext.Editor.EditState != ESRI.ArcGIS.Editor.esriEditState.esriStateNotEditing); } }

        /// <summary>
        /// Returns true, after an information box, when an edit session is open; callers treat true
        /// as a signal to abort their command.
        /// </summary>
        private bool PromptStopEditing()
        {
            bool edit = IsEditing;
            if( edit )
            {
                MessageBox.Show( this.applicationContext.ApplicationWnd, Properties.Resources.TextResource29, Properties.Resources.TextResource30, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the caller should abort. Without the extension it returns false at
        /// once; otherwise it asks the user, through a message box whose answer can be suppressed
        /// under the "SavingEditsMessageDisabled" key.
        /// </summary>
        private bool PromptSaveEdits()
        {
            if( !extensionLocator.IsExtensionLoaded )
                return false;

            // Yes is passed as the default answer for the suppressible box.
            int button = NativeMessageBox.ShowMessageBox( applicationContext.ApplicationWnd, Properties.Resources.TextResource20, Properties.Resources.TextResource30, MessageBoxCheckButtons.YesNo, MessageBoxCheckIcon.Question, (int)DialogResult.Yes, "SavingEditsMessageDisabled" );
            // When the native box returns -1, a standard Yes/No box is shown instead, and only No
            // aborts.
            if( button == -1 )
                return MessageBox.Show( applicationContext.ApplicationWnd, Properties.Resources.TextResource20, Properties.Resources.TextResource30, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No;
            // Yes lets the command go on, while No or Cancel aborts it; any other value also lets
            // it go on.
            if( button == (int)DialogResult.Yes ) return false;
            if( button == (int)DialogResult.No || button == (int)DialogResult.Cancel ) return true;
            return false;
        }

        /// <summary>
        /// Every command that changes, activates, saves or prints layouts calls this first and
        /// returns quietly when it fails.
        /// </summary>
        private bool CheckLicense()
        {
            return SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check( false, false );
        }

        #endregion

        #region レイアウト構造変更ハンドラ

        /// <summary>
        /// Wraps each map frame in a new data-frame item named after its map and inserts it at the
        /// top of the layout, so a list [A, B] ends up as B, A above the existing frames.
        /// </summary>
        private void PasteMapFrames( Layout2 layout, IList<IMapFrame> mapFrames )
        {
            if( layout == null || mapFrames == null || mapFrames.Count == 0 )
                return;

            foreach( IMapFrame mapFrame in mapFrames )
            {
                if( mapFrame != null && mapFrame.Map != null )
                {
                    // Frames that are null or have no map are skipped, so an input with only such
                    // frames changes nothing.
                    GuidKeyedItem insertItem = new GuidKeyedItem( mapFrame.Map.Name )
                    {
                        MapFrame = mapFrame,
                    };
                    layout.DataFrames.Insert( 0, insertItem );
                }
            }
        }

        /// <summary>
        /// The three manager handlers below all just refresh the enabled states.
        /// </summary>
        private void Layouts_CollectionChanged( object sender, CollectionChangedArgs<Layout2> e )
        {
            this.UpdateToolStrips();
        }

        private void layoutManager_LayoutsChanged( object sender, EventArgs e )
        {
            this.UpdateToolStrips();
        }

        private void layoutManager_ActiveLayoutChanged( object sender, EventArgs e )
        {
            this.UpdateToolStrips();
        }

        private void TreeView_AfterExpand( object sender, TreeViewEventArgs e )
        {
            UpdateExpandStateToolStrips();
        }

        private void TreeView_AfterCollapse( object sender, TreeViewEventArgs e )
        {
            UpdateExpandStateToolStrips();
        }

        private void TreeView_AfterSelect( object sender, TreeViewEventArgs e )
        {
            UpdateToolStrips();
        }

        /// <summary>
        /// Only layout nodes may be edited in place; data-frame nodes and a null node are refused
        /// before the edit box opens.
        /// </summary>
        private void TreeView_BeforeLabelEdit( object sender, NodeLabelEditEventArgs e )
        {
            e.CancelEdit = !CanRename( e.Node );
        }

        /// <summary>
        /// Validates the typed name: empty or whitespace-only input is rejected, a name that
        /// matches another layout (case-insensitively) is refused with a message, and otherwise the
        /// trimmed name is written to the layout.
        /// </summary>
        private void TreeView_AfterLabelEdit( object sender, NodeLabelEditEventArgs e )
        {
            String label = e.Label;

            // The label is null when the user leaves the edit without changing the text.
            if( label == null )
            {
                e.CancelEdit = true;
                return;
            }

            // Trimming first means "  " is treated as empty and " Plan " is compared and stored as
            // "Plan".
            label = label.Trim();
            if( label.Length <= 0 )
            {
                e.CancelEdit = true;
                return;
            }
            // On a failed license check the method returns without touching the layout.
            if( !CheckLicense() )
                return;

            // Duplicates are searched among the top-level layout nodes only, with the same
            // culture-aware, case-insensitive rule the name queue uses.
            var n = multipleLayoutControl.RootNode.Nodes.Cast<TreeNode>().FirstOrDefault( node => String.Equals( node.Text, label, StringComparison.CurrentCultureIgnoreCase ) );

            var selectedNode = e.Node;
            // No match: the new name goes onto the layout, with the tree control's own events
            // suppressed during the assignment.
            if( n == null )
            {
                using( multipleLayoutControl.SuppressEvents() )
                {
                    (selectedNode.Tag as Layout2).Name = label;
                }
                return;
            }
            // A match that is the node being edited (for example "Layout 1" renamed to "layout 1")
            // is cancelled with no message; a match on a different node shows the duplicate-name
            // message.
            if( n != selectedNode )
            {
                MessageBox.Show( this, Properties.Resources.TextResource13, Properties.Resources.TextResource30, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
            }
            // Both kinds of match cancel the edit, so the node keeps its old text.
            e.CancelEdit = true;
        }

        /// <summary>
        /// Starts a drag only with the left button and only from a data-frame node whose item has a
        /// map frame; every other case returns without dragging.
        /// </summary>
        private void TreeView_ItemDrag( object sender, ItemDragEventArgs e )
        {
            if( e.Button != MouseButtons.Left )
                return;

            TreeNode node = e.Item as TreeNode;
            if( node == null )
                return;
            GuidKeyedItem item = node.Tag as GuidKeyedItem;
            if( item == null )
                return;
            IMapFrame mapFrame = item.MapFrame;
            if( mapFrame == null )
                return;

            // The drag payload carries the map-frame clipboard data, so other drop targets that
            // read that format can accept it.
            IDataObject data = MapFrameClipboard.ToDataObject( mapFrame );
            if( data == null )
                return;
            // The dragged TreeNode is added too, so DragOver and DragDrop can tell an in-tree drag
            // from an outside one and find the source layout.
            data.SetData(e.Item);

            DragDropEffects allowedEffects = DragDropEffects.Copy | DragDropEffects.Scroll;

            // Move is offered only when the source layout has more than one data frame, so a drag
            // can never leave a layout with none; copy is always offered.
            if( (node.Parent.Tag as Layout2).DataFrames.Count > 1 )
                allowedEffects |= DragDropEffects.Move;

            ((Control)sender).DoDragDrop( data, allowedEffects );
        }

        /// <summary>
        /// Rejects data without map frames; otherwise accepts whatever the source allows, with
        /// scrolling added.
        /// </summary>
        private void TreeView_DragEnter( object sender, DragEventArgs e )
        {
            if( !MapFrameClipboard.ContainsMapFrames( e.Data ) )
                e.Effect = DragDropEffects.None;
            else
                e.Effect = e.AllowedEffect | DragDropEffects.Scroll;
        }

        private void TreeView_DragLeave( object sender, System.EventArgs e )
        {
        }

        /// <summary>
        /// Chooses the effect for the node under the cursor: resolves the target layout from a
        /// layout node or from a data frame's parent, expands and selects that target, then picks
        /// copy or move from the modifier keys.
        /// </summary>
        private void TreeView_DragOver( object sender, DragEventArgs e )
        {
            TreeView treeView = (TreeView)sender;
            Point pt = treeView.PointToClient(new Point(e.X, e.Y));
            TreeViewHitTestInfo hitTestInfo = treeView.HitTest(pt);

            if( ((hitTestInfo.Location & TreeViewHitTestLocations.None) != 0) || (hitTestInfo.Node == null) )
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            TreeNode dropLayoutNode = null;
            Layout2 dropLayout = null;
            // A node tagged with neither type leaves the drop layout null, and the effect becomes
            // None below.
            if( hitTestInfo.Node.Tag is Layout2 )
            {
                dropLayoutNode = hitTestInfo.Node;
                dropLayout = dropLayoutNode.Tag as Layout2;
            }
            else if( hitTestInfo.Node.Tag is GuidKeyedItem )
            {
                dropLayoutNode = hitTestInfo.Node.Parent;
                dropLayout = dropLayoutNode.Tag as Layout2;
            }

            if( !MapFrameClipboard.ContainsMapFrames( e.Data ) )
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Hovering a collapsed node expands it so its children can be targeted.
            if( !hitTestInfo.Node.IsExpanded )
                hitTestInfo.Node.Expand();

            // Selecting the target layout node also runs AfterSelect, which refreshes the button
            // states while the drag is in progress.
            if( dropLayoutNode != null &&
                dropLayoutNode.IsSelected == false )
                treeView.SelectedNode = dropLayoutNode;

            // KeyState bit 1 is the left mouse button; without it, or without a target layout,
            // nothing may be dropped.
            if( dropLayout == null || (e.KeyState & 1) == 0 )
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Set only for drags that started in this tree; null for outside sources, which skips
            // the duplicate checks below.
            GuidKeyedItem draggedItem = null;
            if( e.Data.GetDataPresent( typeof( TreeNode ) ) )
            {
                TreeNode draggedNode = e.Data.GetData( typeof( TreeNode ) ) as TreeNode;
                if( draggedNode != null )
                {
                    if( draggedNode.Tag is GuidKeyedItem )
                    {
                        draggedItem = draggedNode.Tag as GuidKeyedItem;
                    }
                }
            }

            // Removing the left-button bit leaves the modifier keys: 8 is Ctrl alone, 4 is Shift
            // alone and 0 is no modifier; any other combination falls through to None.
            switch( e.KeyState ^ 1 )
            {
                // Ctrl forces a copy, even when the target layout already holds the dragged frame.
                case 8:
                    if( (e.AllowedEffect & DragDropEffects.Copy) != 0 )
                    {
                        e.Effect = DragDropEffects.Copy | DragDropEffects.Scroll;
                        return;
                    }
                    break;

                // Shift forces a move, refused when the source disallows it or the target already
                // holds a frame with the dragged item's key.
                case 4:
                    if( (e.AllowedEffect & DragDropEffects.Move) == 0 )
                        break;
                    if( draggedItem != null &&
                        dropLayout.DataFrames.Contains( draggedItem.Key ) )
                        break;
                    e.Effect = DragDropEffects.Move | DragDropEffects.Scroll;
                    return;

                // Without modifiers a move is preferred over a copy. Dragging the only frame of a
                // layout, where move is not allowed, onto another layout therefore copies it.
                case 0:
                    if( draggedItem != null &&
                        dropLayout.DataFrames.Contains( draggedItem.Key ) )
                        break;

                    if( (e.AllowedEffect & DragDropEffects.Move) != 0 )
                    {
                        e.Effect = DragDropEffects.Move | DragDropEffects.Scroll;
                        return;
                    }
                    if( (e.AllowedEffect & DragDropEffects.Copy) != 0 )
                    {
                        e.Effect = DragDropEffects.Copy | DragDropEffects.Scroll;
                        return;
                    }
                    break;
            }
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Performs the drop: resolves the target layout again from the node under the cursor,
        /// removes the dragged item from its source layout when moving within the tree, then pastes
        /// the map frames into the target.
        /// </summary>
        private void TreeView_DragDrop( object sender, DragEventArgs e )
        {
            TreeView treeView = (TreeView)sender;
            Point pt = treeView.PointToClient( new Point( e.X, e.Y ) );
            TreeViewHitTestInfo hitTestInfo = treeView.HitTest( pt );

            if( (hitTestInfo.Location & TreeViewHitTestLocations.None) != 0 || hitTestInfo.Node == null )
                return;

            Layout2 dropLayout = null;
            if( hitTestInfo.Node.Tag is Layout2 )
                dropLayout = hitTestInfo.Node.Tag as Layout2;
            else if( hitTestInfo.Node.Tag is GuidKeyedItem )
                dropLayout = hitTestInfo.Node.Parent.Tag as Layout2;

            // Only a copy or move chosen by DragOver gets past this check.
            if( dropLayout == null || ((e.Effect & DragDropEffects.Copy) == 0 && (e.Effect & DragDropEffects.Move) == 0) )
                return;
            if( !MapFrameClipboard.ContainsMapFrames( e.Data ) )
                return;
            if( !CheckLicense() )
                return;

            IList<IMapFrame> mapFrames = MapFrameClipboard.GetMapFrames( e.Data );
            if( mapFrames == null || mapFrames.Count == 0 )
                return;

            // The source removal happens only for moves whose payload carries the dragged
            // TreeNode; drops from outside the tree are always pasted without removing anything.
            if( (e.Effect & DragDropEffects.Move) != 0 && e.Data.GetDataPresent( typeof( TreeNode ) ) )
            {
                TreeNode draggedNode = e.Data.GetData( typeof( TreeNode ) ) as TreeNode;
                if( draggedNode == null || !(draggedNode.Tag is GuidKeyedItem) )
                    return;

                Layout2 sourceLayout = draggedNode.Parent.Tag as Layout2;
                GuidKeyedItem draggedItem = draggedNode.Tag as GuidKeyedItem;
                // Removed before pasting, so a frame moved within one layout ends up at the top
                // instead of appearing twice.
                sourceLayout.DataFrames.Remove( draggedItem );
            }

            // The pasted frames are new items built from the payload, not the removed item.
            PasteMapFrames( dropLayout, mapFrames );
        }
        #endregion

        #region TOOLBARメニュー

        /// <summary>
        /// F2 starts an in-place rename of the selected layout node, the same path as the rename
        /// command; other keys and non-layout nodes are left alone.
        /// </summary>
        private void TreeView_KeyDown( object sender, KeyEventArgs e )
        {
            Keys keyCode = e.KeyCode;
            if( (Keys)keyCode != Keys.F2 ) return;

            TreeNode node = multipleLayoutControl.TreeView.SelectedNode;

            if( !CanRename( node ) )
                return;

            e.Handled = true;
            node.EnsureVisible();
            node.BeginEdit();
        }

        /// <summary>
        /// Records usage, checks the license and offers to save edits, then shows the add-layout
        /// dialog and creates and optionally activates a layout from its answers. Any exception is
        /// logged, and usage counters are flushed in the finally block.
        /// </summary>
        private void addLayoutToolStripMenuItem_Click( object sender, EventArgs e )
        {
            StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.AddLayout, 1 );
            StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            if( !CheckLicense() )
                return;
            if( PromptSaveEdits() )
                return;

            try
            {
                bool activate = false;
                string layoutName = null;
                Layout2 templateLayout = null;
                IList<GuidKeyedItem> dataFrames = null;
                using( AddLayoutForm dialog = new AddLayoutForm() )
                {
                    // The dialog starts with a default name from the queue, which knows the
                    // current layout names through ExtraNames.
                    dialog.LayoutName = layoutNameQueue.GenerateName();
                    dialog.LayoutManager = layoutManager;
                    // Activating the new layout is offered only when no edit session is open.
                    dialog.ActivationEnabled = !IsEditing;
                    // Returning from here still runs the finally block but skips the final
                    // UpdateToolStrips.
                    if( SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog( StringLookup.Decrypt( "", 61464 ), dialog, applicationContext.ApplicationWnd ) != DialogResult.OK )
                        return;
                    layoutName = dialog.LayoutName;
                    activate = dialog.ActivateLayout;
                    dataFrames = dialog.SelectedDataFrames;
                    templateLayout = dialog.TemplateLayout;

                    if( activate )
                        StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.AddLayoutActivate, 1 );
                    if( dataFrames != null && dataFrames.Count > 0 )
                        StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.AddLayoutCopyDataFrames, 1 );
                    if( templateLayout != null )
                        StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.AddLayoutUseTemplate, 1 );
                }

                // AddLayout builds the layout and the Layouts.Add call inserts it; the add raises
                // CollectionChanged, which refreshes the buttons.
                if( layoutName != null )
                {
                    Layout2 newLayout = layoutManager.AddLayout( layoutName, dataFrames, templateLayout );
                    // Activation comes after the layout is in the collection.
                    layoutManager.Layouts.Add( newLayout );

                    if( activate )
                        Activate( newLayout, null );
                }
            }
            catch(Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error( ex );
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            }

            // Reached after a successful add or after a logged exception.
            UpdateToolStrips();
        }

        /// <summary>
        /// After the usage and license checks it starts in-place editing; the new name is validated
        /// and applied in TreeView_AfterLabelEdit.
        /// </summary>
        private void renameToolStripMenuItem_Click( object sender, System.EventArgs e )
        {
            StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.RenameLayout, 1 );
            StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            if( !CheckLicense() )
                return;

            TreeNode node = multipleLayoutControl.TreeView.SelectedNode;

            if( !CanRename( node ) )
                return;

            node.EnsureVisible();
            node.BeginEdit();
        }

        /// <summary>
        /// Removes the selected layout, or the selected data frame from its layout, provided it has
        /// at least one sibling. When the affected layout is active, it first refuses during
        /// editing and offers to save edits.
        /// </summary>
        private void removeToolStripMenuItem_Click( object sender, System.EventArgs e )
        {
            StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.RemoveLayout, 1 );
            StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            if( !CheckLicense() )
                return;

            TreeNode node = multipleLayoutControl.TreeView.SelectedNode;
            if( !CanRemove( node ) )
                return;

            // For a data-frame node the layout checked for activity is its parent.
            Layout2 layout = node.Tag as Layout2;
            if( layout == null )
            {
                layout = node.Parent.Tag as Layout2;
            }

            if( layout != null && layout.IsActive )
            {
                if( PromptStopEditing() )
                {
                    return;
                }
                if( PromptSaveEdits() )
                {
                    return;
                }
            }

            // The model change and the node removal are done with the tree control's own events
            // suppressed and painting paused; the node is removed from the tree here directly.
            using( multipleLayoutControl.SuppressEvents() )
            {
                try
                {
                    // Selection is cleared before the node goes away.
                    multipleLayoutControl.TreeView.SelectedNode = null;
                    multipleLayoutControl.TreeView.BeginUpdate();

                    // A layout node removes its layout from the manager's collection; a data-frame
                    // node removes only that frame from its parent layout.
                    Layout2 removedLayout = node.Tag as Layout2;
                    if( removedLayout != null )
                    {
                        layoutManager.Layouts.Remove( removedLayout );
                    }
                    else
                    {
                        removedLayout = node.Parent.Tag as Layout2;
                        GuidKeyedItem dataFrame = node.Tag as GuidKeyedItem;
                        if( dataFrame != null )
                            removedLayout.DataFrames.Remove( dataFrame );
                    }
                    node.Remove();
                }
                finally
                {
                    // EndUpdate is in finally so painting resumes even if a removal throws.
                    multipleLayoutControl.TreeView.EndUpdate();
                }
            }

            UpdateToolStrips();
        }

        /// <summary>
        /// Activates the selected layout, or the parent layout of a selected data frame, passing
        /// that data frame along; refuses while editing and offers to save edits first.
        /// </summary>
        private void activeLayoutToolStripMenuItem_Click( object sender, System.EventArgs e )
        {
            if( !CheckLicense() )
                return;

            TreeNode node = multipleLayoutControl.TreeView.SelectedNode;

            if( !CanActivate( node ) )
                return;

            // For a layout node dataFrame stays null, so the whole layout is activated without a
            // specific frame.
            Layout2 layout = node.Tag as Layout2;
            GuidKeyedItem dataFrame = node.Tag as GuidKeyedItem;
            if( layout == null )
            {
                layout = node.Parent.Tag as Layout2;
            }

            if( layout == null )
                return;
            if( PromptStopEditing() )
                return;
            if( PromptSaveEdits() )
                return;

            Activate( layout, dataFrame );
        }

        private void collapseAllToolStripMenuItem_Click( object sender, System.EventArgs e )
        {
            multipleLayoutControl.CollapseAll();
        }

        private void expandAllToolStripMenuItem_Click( object sender, System.EventArgs e )
        {
            multipleLayoutControl.ExpandAll();
        }

        /// <summary>
        /// Lets the user choose layouts and targets in a dialog, then creates them all in one call
        /// under a wait cursor; failures are shown to the user as a message box with the exception
        /// text.
        /// </summary>
        private void saveLayoutsToNewDatabaseToolStripMenuItem_Click( object sender, System.EventArgs e )
        {
            if( layoutManager == null )
                return;
            if( !CheckLicense() )
                return;
            if( PromptStopEditing() )
                return;
            if( PromptSaveEdits() )
                return;

            IList<KeyValuePair<Layout2, string>> layouts = null;
            // PlannedSaves pairs each chosen layout with a string the dialog supplies; it is read
            // only when the dialog returns OK.
            using( LayoutsSaveAsForm dialog = new LayoutsSaveAsForm( layoutManager.Layouts ) )
            {
                if( dialog.ShowDialog( applicationContext.ApplicationWnd ) == DialogResult.OK )
                    layouts = dialog.PlannedSaves;
            }
            StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            // Returns when the dialog was cancelled or nothing was chosen, after flushing usage
            // counters.
            if( layouts == null || layouts.Count == 0 ) return;

            // The wait cursor is reset in finally, so it never stays on after an exception.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                layoutManager.CreateLayoutsIn( layouts );
                StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.SaveLayout, layouts.Count );
            }
            catch (Exception ex)
            {
                MessageBox.Show(applicationContext.ApplicationWnd, ex.Message, Properties.Resources.TextResource30, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            }
        }

        /// <summary>
        /// Same flow as saving: checks, a dialog choosing layouts, one print call under a wait
        /// cursor, errors shown in a message box, and usage counters flushed on every path after
        /// the dialog.
        /// </summary>
        private void printLayoutToolStripMenuItem_Click( object sender, EventArgs e )
        {
            if( layoutManager == null )
                return;
            if( !CheckLicense() )
                return;
            if( PromptStopEditing() )
                return;
            if( PromptSaveEdits() )
                return;

            // Stays null when the dialog is cancelled; that path flushes counters and returns
            // inside the using block.
            IList<Layout2> layouts = null;
            using( PrintLayoutsForm dialog = new PrintLayoutsForm( layoutManager.Layouts ) )
            {
                if( dialog.ShowDialog( applicationContext.ApplicationWnd ) != DialogResult.OK )
                {
                    StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
                    return;
                }
                layouts = dialog.ChosenLayouts;
            }

            // Either a null or an empty choice ends the command without printing.
            StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            if( layouts == null )
                return;
            if( layouts.Count == 0 )
                return;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                layoutManager.PrintLayouts(layouts);
                StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.PrintLayout, layouts.Count );
            }
            catch(Exception ex)
            {
                MessageBox.Show(applicationContext.ApplicationWnd, ex.Message, Properties.Resources.TextResource30, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            }
        }

        #endregion

        /// <summary>
        /// Only data-frame nodes can be copied.
        /// </summary>
        private bool CanCopy( TreeNode tn )
        {
            return tn != null && tn.Tag is GuidKeyedItem;
        }

        /// <summary>
        /// Puts the selected data frame's map frame on the system clipboard in the map-frame
        /// clipboard format.
        /// </summary>
        private void copyMapFrameLayoutToolStripMenuItem_Click( object sender, System.EventArgs e )
        {
            StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.CopyDataFrame, 1 );
            StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            if( !CheckLicense() )
                return;

            TreeNode node = multipleLayoutControl.TreeView.SelectedNode;

            if (!CanCopy(node))
                return;

            // The clipboard is emptied before the item is read, so a data frame without a map
            // frame leaves the clipboard empty.
            System.Windows.Forms.Clipboard.Clear();

            GuidKeyedItem item = node.Tag as GuidKeyedItem;
            if( item == null )
                return;

            IMapFrame mapFrame = item.MapFrame;
            if( mapFrame != null )
                System.Windows.Forms.Clipboard.SetDataObject( MapFrameClipboard.ToDataObject( mapFrame ), false );
        }

        /// <summary>
        /// Paste needs a selected layout node and a specific data format present on the system
        /// clipboard.
        /// </summary>
        private bool CanPaste(TreeNode tn)
        {
            return tn != null && tn.Tag is Layout2 && System.Windows.Forms.Clipboard.ContainsData( StringLookup.Decrypt( "", 60756 ) );
        }

        /// <summary>
        /// Reads map frames from the system clipboard and inserts them at the top of the selected
        /// layout through PasteMapFrames.
        /// </summary>
        private void pasteDataFrameLayoutToolStripMenuItem_Click( object sender, System.EventArgs e )
        {
            StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.PasteDataFrame, 1 );
            StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            if( !CheckLicense() )
                return;

            TreeNode node = multipleLayoutControl.TreeView.SelectedNode;

            if( !CanPaste( node ) )
                return;
            var data = System.Windows.Forms.Clipboard.GetDataObject();
            if( !MapFrameClipboard.ContainsMapFrames( data ) )
                return;

            IList<IMapFrame> mapFrames = MapFrameClipboard.GetMapFrames( data );
            Layout2 layout = node.Tag as Layout2;
            PasteMapFrames( layout, mapFrames );
        }

        #region 右键菜单处理事件
        /// <summary>
        /// Copy and paste depend on the clipboard, so they are evaluated each time the menu opens;
        /// the other items keep the state set by UpdateToolStrips.
        /// </summary>
        private void OnContextMenuStrip1Opening( object sender, System.ComponentModel.CancelEventArgs e )
        {
            TreeNode node = multipleLayoutControl.TreeView.SelectedNode;

            copyToolStripMenuItem.Enabled = CanCopy( node );
            pasteDataFrameLayoutToolStripMenuItem.Enabled = CanPaste( node );
        }
        #endregion

        #region TreeView数据处理

        /// <summary>
        /// Only layout nodes can be renamed; used by the buttons, by F2 and by BeforeLabelEdit.
        /// </summary>
        private bool CanRename( TreeNode tn )
        {
            return tn != null &&
                    tn.Tag is Layout2;
        }

        /// <summary>
        /// A layout or data-frame node can be removed only while it has a sibling, so the last
        /// layout and the last data frame of a layout always stay.
        /// </summary>
        private bool CanRemove( TreeNode tn )
        {
            return tn != null && (tn.Tag is Layout2 || tn.Tag is GuidKeyedItem) &&
                tn.Parent.Nodes.Count > 1;
        }

        /// <summary>
        /// True for a layout node that is not the active layout, and for a data-frame node whose
        /// parent layout is not active; a data frame of the active layout cannot be activated.
        /// </summary>
        private bool CanActivate( TreeNode node )
        {
            if( node == null )
                return false;

            Layout2 layout = node.Tag as Layout2;
            // layoutManager is dereferenced here whenever the node is tagged with a layout.
            if( layout != null && !object.Equals( layoutManager.ActiveLayout, layout ) )
                return true;

            // Nodes tagged with neither type cannot be activated.
            if( !(node.Tag is GuidKeyedItem) )
                return false;

            layout = node.Parent.Tag as Layout2;

            return (layout != null &&
                    !object.Equals( layoutManager.ActiveLayout, layout ));
        }

        /// <summary>
        /// The attribute lets the catch below also receive corrupted-state exceptions raised during
        /// activation, so they are logged and reported instead of ending the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void Activate( Layout2 layout, GuidKeyedItem dataFrame )
        {
            StatisticsRegistry.IncrementValue( StringLookup.Decrypt( "", 58448 ), StatisticsPropertyType.ActivateLayout, 1 );
            StatisticsRegistry.ReleaseProperties( StringLookup.Decrypt( "", 58448 ), false, new StatisticsPropertyType[0] );
            // Counters are recorded before this check, so a request for the already-active layout
            // is counted but does nothing.
            if( layout == null || object.Equals( layoutManager.ActiveLayout, layout ) )
                return;

            try
            {
                layoutManager.Activate( layout, dataFrame );
            }
            catch(Exception exception)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error( exception );

                MessageBox.Show( applicationContext.ApplicationWnd, String.Format( Properties.Resources.TextResource02, layout.Name ), Properties.Resources.TextResource30, MessageBoxButtons.OK, MessageBoxIcon.Error );

                // After a failure the tree is re-synced to whichever layout the manager still
                // reports as active, so its display matches the manager.
                if( layoutManager.ActiveLayout != null )
                {
                    multipleLayoutControl.SyncLayoutNode( layoutManager.ActiveLayout, true );
                }
            }
        }
        #endregion
    }
}
