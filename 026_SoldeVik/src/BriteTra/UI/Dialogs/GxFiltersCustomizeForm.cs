/*
 * Lets the user edit named filters, each a list of object-filter ids, through a tree and a checked
 * list. Root tree nodes are the filters: their Text is the name and their Tag is the id list.
 * Child nodes show the objects a filter holds. SetSettings loads a dictionary into the tree and
 * GetSettings rebuilds one from the root nodes, so between those calls the tree is the only store.
 * Selecting any node makes its root the current filter. Checking items then edits that root's list
 * and its child nodes, while the other handlers add, rename, delete and reorder root nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;

using SoldeVik;
using SoldeVik.Common;
using SoldeVik.Common.UI;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
    /// <summary>
    /// The help, OK and cancel buttons used in InitializeComponent come from CommandDialogBase and
    /// are not declared here.
    /// </summary>
    public class GxFiltersCustomizeForm : CommandDialogBase
    {
        public const string _NAME = "GxFiltersCustomizeForm";

        /// <summary>
        /// Always a root node, or null before the first selection; AfterSelect maps a selected
        /// child to its parent.
        /// </summary>
        private TreeNode _currentFilterNode;
        /// <summary>
        /// The same list object stored in _currentFilterNode.Tag, so adding or removing ids here
        /// changes the filter that GetSettings returns.
        /// </summary>
        private IList<string> _currentFilterObjects;

        /// <summary>
        /// Held while AfterSelect refreshes the check marks; itemListBox_ItemCheck tests IsOpen
        /// before it touches the current filter.
        /// </summary>
        private readonly Locker _loader;

        /// <summary>
        /// FillControls runs before _loader is created, and it only adds list items.
        /// </summary>
        public GxFiltersCustomizeForm()
        {
            InitializeComponent();

            FillControls();

            _loader = new Locker();

            StyleHelper.DisableFlicker(tvwFilters);
            StyleHelper.DisableFlicker(clistObjects);
        }

        /// <summary>
        /// Overrides the base dialog's HelpId with a fixed value.
        /// </summary>
        public override int HelpId
        {
            get
            {
                return 16684;
            }
        }

        /// <summary>
        /// Fills clistObjects with every filter object that can be created. Each call adds at most
        /// one entry, and the list is Sorted, so an entry's position need not follow the call
        /// order.
        /// </summary>
        private void FillControls()
        {
            FillControl(IxdaVan.StringLookup.Decrypt("", 59128));

            FillControl(IxdaVan.StringLookup.Decrypt("", 62272));

            FillControl(IxdaVan.StringLookup.Decrypt("", 59693));
            FillControl(IxdaVan.StringLookup.Decrypt("", 57514));
            FillControl(IxdaVan.StringLookup.Decrypt("", 60057));
            FillControl(IxdaVan.StringLookup.Decrypt("", 57976));

            FillControl(IxdaVan.StringLookup.Decrypt("", 57415));

            FillControl(IxdaVan.StringLookup.Decrypt("", 62798));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59509));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62692));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62516));

            FillControl(IxdaVan.StringLookup.Decrypt("", 57729));
            FillControl(IxdaVan.StringLookup.Decrypt("", 63347));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59227));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61602));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59724));

            FillControl(IxdaVan.StringLookup.Decrypt("", 57519));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58401));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61477));
            FillControl(IxdaVan.StringLookup.Decrypt("", 63525));
            FillControl(IxdaVan.StringLookup.Decrypt("", 63392));

            FillControl(IxdaVan.StringLookup.Decrypt("", 63348));
            FillControl(IxdaVan.StringLookup.Decrypt("", 57588));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59482));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62334));
            FillControl(IxdaVan.StringLookup.Decrypt("", 60291));

            FillControl(IxdaVan.StringLookup.Decrypt("", 60921));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59798));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61902));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61510));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58998));

            FillControl(IxdaVan.StringLookup.Decrypt("", 62587));
            FillControl(IxdaVan.StringLookup.Decrypt("", 60122));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62823));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61153));
            FillControl(IxdaVan.StringLookup.Decrypt("", 63129));

            FillControl(IxdaVan.StringLookup.Decrypt("", 58096));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59859));
            FillControl(IxdaVan.StringLookup.Decrypt("", 60533));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59508));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59527));

            FillControl(IxdaVan.StringLookup.Decrypt("", 62516));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61758));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58209));
            FillControl(IxdaVan.StringLookup.Decrypt("", 57861));
            FillControl(IxdaVan.StringLookup.Decrypt("", 63314));

            FillControl(IxdaVan.StringLookup.Decrypt("", 59103));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62724));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62432));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61154));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59457));

            FillControl(IxdaVan.StringLookup.Decrypt("", 58574));
            FillControl(IxdaVan.StringLookup.Decrypt("", 60633));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59443));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62791));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61332));

            FillControl(IxdaVan.StringLookup.Decrypt("", 60623));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59352));
            FillControl(IxdaVan.StringLookup.Decrypt("", 57593));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58367));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58527));

            FillControl(IxdaVan.StringLookup.Decrypt("", 59487));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61997));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59479));
            FillControl(IxdaVan.StringLookup.Decrypt("", 60009));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59820));

            FillControl(IxdaVan.StringLookup.Decrypt("", 57505));
            FillControl(IxdaVan.StringLookup.Decrypt("", 60666));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62855));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62337));
            FillControl(IxdaVan.StringLookup.Decrypt("", 57614));

            FillControl(IxdaVan.StringLookup.Decrypt("", 62147));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58411));
            FillControl(IxdaVan.StringLookup.Decrypt("", 57469));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59960));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58826));

            FillControl(IxdaVan.StringLookup.Decrypt("", 62410));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59326));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62686));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62880));
            FillControl(IxdaVan.StringLookup.Decrypt("", 57367));

            FillControl(IxdaVan.StringLookup.Decrypt("", 58451));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58665));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62942));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62783));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59013));

            FillControl(IxdaVan.StringLookup.Decrypt("", 62918));
            FillControl(IxdaVan.StringLookup.Decrypt("", 60141));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58061));
            FillControl(IxdaVan.StringLookup.Decrypt("", 62147));
            FillControl(IxdaVan.StringLookup.Decrypt("", 61758));

            FillControl(IxdaVan.StringLookup.Decrypt("", 59484));
            FillControl(IxdaVan.StringLookup.Decrypt("", 63078));
            FillControl(IxdaVan.StringLookup.Decrypt("", 58648));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59538));
            FillControl(IxdaVan.StringLookup.Decrypt("", 59841));

            FillControl(IxdaVan.StringLookup.Decrypt("", 59986));

            FillControl(IxdaVan.StringLookup.Decrypt("", 58296));

            FillControl(IxdaVan.StringLookup.Decrypt("", 61718));
        }

        /// <summary>
        /// Creates the COM object for the id through ComUtils and skips the id when that yields
        /// null. Otherwise it adds an item whose Value is the id and whose shown text is the
        /// object's Description.
        /// </summary>
        private void FillControl(string id)
        {
            var objectFilter = ComUtils.CreateObjectByGuid<IGxObjectFilter>(id);

            if (objectFilter == (IGxObjectFilter)null)
                return;

            clistObjects.Items.Add(new ComboBoxItem<string>(id, objectFilter.Description));
        }

        /// <summary>
        /// Replaces the whole tree, one root per dictionary entry, in enumeration order. Each
        /// entry's list is stored as is, and edits in the dialog change it in place.
        /// </summary>
        public void SetSettings(Dictionary<string, IList<string>> filters)
        {
            if (filters == null)
                throw new ArgumentNullException(IxdaVan.StringLookup.Decrypt("", 58408));

            // BeginUpdate/EndUpdate keep the tree from redrawing for every node added.
            tvwFilters.BeginUpdate();
            {
                tvwFilters.Nodes.Clear();

                foreach (KeyValuePair<string, IList<string>> filter in filters)
                    tvwFilters.Nodes.Add(CreateFilterNode(filter.Key, filter.Value));
            }
            tvwFilters.EndUpdate();

            // Selecting the first root raises AfterSelect, which fills the edit panel. With an
            // empty dictionary nothing is selected and the panel keeps its previous enabled state.
            if (tvwFilters.Nodes.Count > 0)
                tvwFilters.SelectedNode = tvwFilters.Nodes[0];
        }

        /// <summary>
        /// Reads only the root nodes, in their current tree order, so moves made in the dialog
        /// decide the order the entries are added. Two roots with the same text make Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        public Dictionary<string, IList<string>> GetSettings()
        {
            var result = new Dictionary<string, IList<string>>();

            foreach (TreeNode node in tvwFilters.Nodes)
                result.Add(node.Text, (IList<string>)node.Tag);

            return result;
        }

        /// <summary>
        /// Fires on every selection change, including those set in code by SetSettings, the move
        /// and new handlers, and right-clicks.
        /// </summary>
        private void tvwFilters_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                _loader.AcquireLock();

                // A child node resolves to its parent, so the edit panel always shows a whole
                // filter.
                _currentFilterNode = e.Node.Parent ?? e.Node;

                _currentFilterObjects = _currentFilterNode.Tag as IList<string>;
                // FillEditFields sets check states, and each change raises ItemCheck while the
                // lock is held; the finally block releases it even if filling throws.
                FillEditFields(_currentFilterNode.Text);

                splitContainer.Panel2.Enabled = true;
            }
            finally
            {
                _loader.ReleaseLock();
            }
        }

        /// <summary>
        /// Writing txtNodeLabel raises TextChanged, which copies the same name back onto the
        /// current node. Each list item is then checked exactly when its id is in the current
        /// filter's list.
        /// </summary>
        private void FillEditFields(string filterName)
        {
            txtNodeLabel.Text = filterName;

            for (int i = 0; i < clistObjects.Items.Count; i++)
            {
                var item = (ComboBoxItem<string>)clistObjects.Items[i];
                
                clistObjects.SetItemChecked(i, _currentFilterObjects.Contains(item.Value));
            }
        }

        /// <summary>
        /// Only root nodes may be renamed; editing a child label is cancelled.
        /// </summary>
        private void tvwFilters_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            e.CancelEdit = e.Node.Parent != null;
        }

        private void tvwFilters_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Label is null when the edit ends without a new text, and then nothing changes.
            // Otherwise the text box is updated, and through TextChanged so is the current node.
            if (e.Label == null)
                return;

            txtNodeLabel.Text = e.Label;
        }

        /// <summary>
        /// A right-click first selects the node under the pointer, so the context menu and
        /// AfterSelect act on that node. A click on empty space keeps the old selection.
        /// </summary>
        private void tvwFilters_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            var clickedOn = tvwFilters.GetNodeAt(e.Location);

            if (clickedOn!= null)
                tvwFilters.SelectedNode = clickedOn;
        }

        /// <summary>
        /// F2 starts a rename, but only on a root node, matching tvwFilters_BeforeLabelEdit.
        /// </summary>
        private void tvwFilters_KeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;

            if (key == Keys.F2 && tvwFilters.SelectedNode != null)
                if (tvwFilters.SelectedNode.Parent == null)
                    tvwFilters.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// The new filter starts with an empty list. Selecting it makes it current through
        /// AfterSelect before BeginEdit lets the user type its name.
        /// </summary>
        private void bttnNewFilter_Click(object sender, EventArgs e)
        {
            var newNode = CreateFilterNode(Resource.GxFiltersCustomizeForm_NewFilter, new List<string>());

            tvwFilters.Nodes.Add(newNode);
            newNode.Expand();

            tvwFilters.SelectedNode = newNode;
            newNode.BeginEdit();
        }

        /// <summary>
        /// Removes whatever node is selected, then reselects the first root if any remains. The
        /// edit panel is disabled once the tree is empty.
        /// </summary>
        private void bttnRemoveFilter_Click(object sender, EventArgs e)
        {
            TreeNode selected = tvwFilters.SelectedNode;

            if (selected != null)
            {
                tvwFilters.SelectedNode.Remove();

                if (tvwFilters.Nodes.Count > 0)
                    tvwFilters.SelectedNode = tvwFilters.Nodes[0];
            }

            splitContainer.Panel2.Enabled = tvwFilters.Nodes.Count > 0;
        }

        /// <summary>
        /// Only a root node that is not already first can move. For example, a node at index 2 gets
        /// destination 1, is removed and is inserted at 1, ahead of its former neighbour.
        /// </summary>
        private void bttnMoveFilterUp_Click(object sender, EventArgs e)
        {
            TreeNode selected = tvwFilters.SelectedNode;

            if (selected == null || 
                selected.Parent != null ||
                selected.Index <= 0 )
                return;

            // The destination is computed before Remove, because Remove clears the node's Index.
            int destionation = selected.Index - 1;

            selected.Remove();
            tvwFilters.Nodes.Insert(destionation, selected);
            tvwFilters.SelectedNode = selected;
        }

        /// <summary>
        /// Only a root node that is not already last can move. With four roots, a node at index 1
        /// gets destination 2. After Remove leaves three, inserting at 2 puts it after the node
        /// that had been at index 2.
        /// </summary>
        private void bttnMoveFilterDown_Click(object sender, EventArgs e)
        {
            TreeNode selected = tvwFilters.SelectedNode;

            if (selected == null ||
                selected.Parent != null ||
                selected.Index >= (tvwFilters.Nodes.Count - 1))
                return;

            int destination = selected.Index + 1;

            selected.Remove();
            tvwFilters.Nodes.Insert(destination, selected);
            tvwFilters.SelectedNode = selected;
        }

        /// <summary>
        /// Sets which menu items are available each time the menu opens. Move items are off for
        /// child nodes and at the ends of the root list, using the same tests as the move handlers.
        /// </summary>
        private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TreeNode selected = tvwFilters.SelectedNode;

            bttnRemoveFilter.Enabled = tvwFilters.Nodes.Count > 0;
            
            if (selected == null || selected.Parent != null)
                bttnMoveFilterUp.Enabled = bttnMoveFilterDown.Enabled = false;
            else
            {
                bttnMoveFilterDown.Enabled = selected.Index < (tvwFilters.Nodes.Count - 1);
                bttnMoveFilterUp.Enabled = selected.Index > 0;
            }
        }

        /// <summary>
        /// Keeps the current root's tree text in step with the text box, so a name typed in either
        /// place reaches GetSettings.
        /// </summary>
        private void txtNodeLabel_TextChanged(object sender, EventArgs e)
        {
            if (_currentFilterNode == null)
                return;

            _currentFilterNode.Text = txtNodeLabel.Text;
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so NewValue is the state being set. The
        /// early return stops this handler from changing a filter before one is selected.
        /// </summary>
        private void itemListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!_loader.IsOpen || _currentFilterObjects == null || _currentFilterNode == null)
                return;

            // e.Index is the item's position in the sorted list, so the item is read from Items
            // rather than looked up by id.
            var objectItem = (ComboBoxItem<string>)clistObjects.Items[e.Index];

            if (e.NewValue == CheckState.Checked)
            {
                _currentFilterObjects.Add(objectItem.Value);

                TreeNode node;

                // The new child gets image 1, its Tag holds the id, and its text is the item's
                // Capture, the same shape CreateFilterNode builds.
                _currentFilterNode.Nodes
                    .Add(node = new TreeNode(objectItem.Capture)
                                    {
                                        ImageIndex = 1,
                                        SelectedImageIndex = 1,
                                        Tag = objectItem.Value
                                    });
            }
            else
            {
                // List.Remove drops only the first matching id. The loop then removes the first
                // child whose Tag equals it, and the return stops the search there.
                _currentFilterObjects.Remove(objectItem.Value);

                foreach (TreeNode node in _currentFilterNode.Nodes)
                    if (object.Equals(objectItem.Value, node.Tag))
                    {
                        node.Remove();
                        return;
                    }
            }
        }

        /// <summary>
        /// Builds a root node whose Tag is the given sequence itself, with one child per id whose
        /// COM object can be created. An id that yields null gets no child but stays in the stored
        /// list and so still reaches GetSettings.
        /// </summary>
        private static TreeNode CreateFilterNode(string name, IEnumerable<string> filterObjects)
        {
            if (filterObjects == null)
                throw new ArgumentNullException(IxdaVan.StringLookup.Decrypt("", 59922));

            var node = new TreeNode(name)
                           {
                               ImageIndex = 0,
                               SelectedImageIndex = 0, 
                               Tag = filterObjects
                           };

            foreach (string filterObject in filterObjects)
            {
                var filterItem = ComUtils.CreateObjectByGuid<IGxObjectFilter>(filterObject);

                if (filterItem == (IGxObjectFilter) null)
                    continue;

                var objectNode = new TreeNode(filterItem.Description)
                                     {
                                         ImageIndex = 1,
                                         SelectedImageIndex = 1,
                                         Tag = filterObject
                                     };
                
                node.Nodes.Add(objectNode);
            }

            return node;
        }

        /// <summary>
        /// Disposes the designer-created components, such as the context menu, image list and tool
        /// tip, before the base dialog.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the filter tree and its buttons go in the left panel, and the name
        /// box and object list go in the right. The toolbar buttons and the matching context-menu
        /// items share the same click handlers. Layout is suspended while controls are added and
        /// resumed in the reverse order.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(GxFiltersCustomizeForm));
            splitContainer = new SplitContainer();
            bttnMoveDown = new Button();
            bttnMoveUp = new Button();
            lblFilters = new Label();
            bttnRemove = new Button();
            bttnNew = new Button();
            tvwFilters = new TreeView();
            contextMenu = new ContextMenuStrip(components);
            bttnNewFilter = new ToolStripMenuItem();
            bttnRemoveFilter = new ToolStripMenuItem();
            menuSeparator = new ToolStripSeparator();
            bttnMoveFilterUp = new ToolStripMenuItem();
            bttnMoveFilterDown = new ToolStripMenuItem();
            imageList = new ImageList(components);
            clistObjects = new CheckedListBox();
            lblObjects = new Label();
            txtNodeLabel = new TextBox();
            lblNodeLabel = new Label();
            toolTip = new ToolTip(components);
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            contextMenu.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(_helpButton, IxdaVan.StringLookup.Decrypt("", 60238));
            resources.ApplyResources(_okButton, IxdaVan.StringLookup.Decrypt("", 57418));
            resources.ApplyResources(_cancelButton, IxdaVan.StringLookup.Decrypt("", 60624));

            resources.ApplyResources(splitContainer, IxdaVan.StringLookup.Decrypt("", 59469));
            splitContainer.Name = IxdaVan.StringLookup.Decrypt("", 59469);
            splitContainer.Panel1.Controls.Add(bttnMoveDown);
            splitContainer.Panel1.Controls.Add(bttnMoveUp);
            splitContainer.Panel1.Controls.Add(lblFilters);
            splitContainer.Panel1.Controls.Add(bttnRemove);
            splitContainer.Panel1.Controls.Add(bttnNew);
            splitContainer.Panel1.Controls.Add(tvwFilters);
            splitContainer.Panel2.Controls.Add(clistObjects);
            splitContainer.Panel2.Controls.Add(lblObjects);
            splitContainer.Panel2.Controls.Add(txtNodeLabel);
            splitContainer.Panel2.Controls.Add(lblNodeLabel);
            resources.ApplyResources(splitContainer.Panel2, IxdaVan.StringLookup.Decrypt("", 62674));

            resources.ApplyResources(bttnMoveDown, IxdaVan.StringLookup.Decrypt("", 58002));
            bttnMoveDown.BackgroundImage = Properties.Resources.Bitmap16;
            bttnMoveDown.Name = IxdaVan.StringLookup.Decrypt("", 58002);
            toolTip.SetToolTip(bttnMoveDown, resources.GetString(IxdaVan.StringLookup.Decrypt("", 61596)));
            bttnMoveDown.UseVisualStyleBackColor = true;
            bttnMoveDown.Click += bttnMoveFilterDown_Click;

            resources.ApplyResources(bttnMoveUp, IxdaVan.StringLookup.Decrypt("", 61861));
            bttnMoveUp.BackgroundImage = Properties.Resources.Bitmap28;
            bttnMoveUp.Name = IxdaVan.StringLookup.Decrypt("", 61861);
            toolTip.SetToolTip(bttnMoveUp, resources.GetString(IxdaVan.StringLookup.Decrypt("", 63256)));
            bttnMoveUp.UseVisualStyleBackColor = true;
            bttnMoveUp.Click += bttnMoveFilterUp_Click;

            resources.ApplyResources(lblFilters, IxdaVan.StringLookup.Decrypt("", 58899));
            lblFilters.Name = IxdaVan.StringLookup.Decrypt("", 58899);

            resources.ApplyResources(bttnRemove, IxdaVan.StringLookup.Decrypt("", 60986));
            bttnRemove.BackgroundImage = Properties.Resources.Bitmap26;
            bttnRemove.Name = IxdaVan.StringLookup.Decrypt("", 60986);
            toolTip.SetToolTip(bttnRemove, resources.GetString(IxdaVan.StringLookup.Decrypt("", 62665)));
            bttnRemove.UseVisualStyleBackColor = true;
            bttnRemove.Click += bttnRemoveFilter_Click;

            resources.ApplyResources(bttnNew, IxdaVan.StringLookup.Decrypt("", 60848));
            bttnNew.BackgroundImage = Properties.Resources.Bitmap03;
            bttnNew.Name = IxdaVan.StringLookup.Decrypt("", 60848);
            toolTip.SetToolTip(bttnNew, resources.GetString(IxdaVan.StringLookup.Decrypt("", 62520)));
            bttnNew.UseVisualStyleBackColor = true;
            bttnNew.Click += bttnNewFilter_Click;

            resources.ApplyResources(tvwFilters, IxdaVan.StringLookup.Decrypt("", 59839));
            tvwFilters.ContextMenuStrip = contextMenu;
            tvwFilters.HideSelection = false;
            tvwFilters.ImageList = imageList;
            tvwFilters.LabelEdit = true;
            tvwFilters.Name = IxdaVan.StringLookup.Decrypt("", 59839);
            toolTip.SetToolTip(tvwFilters, resources.GetString(IxdaVan.StringLookup.Decrypt("", 61521)));
            tvwFilters.MouseClick += tvwFilters_MouseClick;
            tvwFilters.AfterLabelEdit += tvwFilters_AfterLabelEdit;
            tvwFilters.AfterSelect += tvwFilters_AfterSelect;
            tvwFilters.BeforeLabelEdit += tvwFilters_BeforeLabelEdit;
            tvwFilters.KeyDown += tvwFilters_KeyDown;

            contextMenu.ImageScalingSize = new Size(24, 24);
            contextMenu.Items.AddRange(new ToolStripItem[]
                                           {
                                               bttnNewFilter,
                                               bttnRemoveFilter,
                                               menuSeparator,
                                               bttnMoveFilterUp,
                                               bttnMoveFilterDown
                                           });
            contextMenu.Name = IxdaVan.StringLookup.Decrypt("", 59897);
            resources.ApplyResources(contextMenu, IxdaVan.StringLookup.Decrypt("", 59897));
            contextMenu.Opening += contextMenu_Opening;

            bttnNewFilter.Image = Properties.Resources.Bitmap03;
            bttnNewFilter.Name = IxdaVan.StringLookup.Decrypt("", 59199);
            resources.ApplyResources(bttnNewFilter, IxdaVan.StringLookup.Decrypt("", 59199));
            bttnNewFilter.Click += bttnNewFilter_Click;

            bttnRemoveFilter.Image = Properties.Resources.Bitmap26;
            bttnRemoveFilter.Name = IxdaVan.StringLookup.Decrypt("", 63410);
            resources.ApplyResources(bttnRemoveFilter, IxdaVan.StringLookup.Decrypt("", 63410));
            bttnRemoveFilter.Click += bttnRemoveFilter_Click;

            menuSeparator.Name = IxdaVan.StringLookup.Decrypt("", 58924);
            resources.ApplyResources(menuSeparator, IxdaVan.StringLookup.Decrypt("", 58924));

            bttnMoveFilterUp.Image = Properties.Resources.Bitmap28;
            bttnMoveFilterUp.Name = IxdaVan.StringLookup.Decrypt("", 59922);
            resources.ApplyResources(bttnMoveFilterUp, IxdaVan.StringLookup.Decrypt("", 59922));
            bttnMoveFilterUp.Click += bttnMoveFilterUp_Click;

            bttnMoveFilterDown.Image = Properties.Resources.Bitmap16;
            bttnMoveFilterDown.Name = IxdaVan.StringLookup.Decrypt("", 61651);
            resources.ApplyResources(bttnMoveFilterDown, IxdaVan.StringLookup.Decrypt("", 61651));
            bttnMoveFilterDown.Click += bttnMoveFilterDown_Click;

            imageList.ImageStream = (ImageListStreamer)resources.GetObject(IxdaVan.StringLookup.Decrypt("", 58761));
            imageList.TransparentColor = Color.Transparent;
            imageList.Images.SetKeyName(0, IxdaVan.StringLookup.Decrypt("", 58555));
            imageList.Images.SetKeyName(1, IxdaVan.StringLookup.Decrypt("", 58339));

            resources.ApplyResources(clistObjects, IxdaVan.StringLookup.Decrypt("", 60431));
            clistObjects.CheckOnClick = true;
            clistObjects.FormattingEnabled = true;
            clistObjects.Name = IxdaVan.StringLookup.Decrypt("", 60431);
            clistObjects.Sorted = true;
            toolTip.SetToolTip(clistObjects, resources.GetString(IxdaVan.StringLookup.Decrypt("", 62419)));
            clistObjects.ItemCheck += itemListBox_ItemCheck;

            resources.ApplyResources(lblObjects, IxdaVan.StringLookup.Decrypt("", 59644));
            lblObjects.Name = IxdaVan.StringLookup.Decrypt("", 59644);

            resources.ApplyResources(txtNodeLabel, IxdaVan.StringLookup.Decrypt("", 59864));
            txtNodeLabel.Name = IxdaVan.StringLookup.Decrypt("", 59864);
            toolTip.SetToolTip(txtNodeLabel, resources.GetString(IxdaVan.StringLookup.Decrypt("", 62064)));
            txtNodeLabel.TextChanged += txtNodeLabel_TextChanged;

            resources.ApplyResources(lblNodeLabel, IxdaVan.StringLookup.Decrypt("", 62120));
            lblNodeLabel.Name = IxdaVan.StringLookup.Decrypt("", 62120);

            resources.ApplyResources(this, IxdaVan.StringLookup.Decrypt("", 60922));
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            Controls.Add(splitContainer);
            Name = IxdaVan.StringLookup.Decrypt("", 57385);
            Controls.SetChildIndex(splitContainer, 0);
            Controls.SetChildIndex(_cancelButton, 0);
            Controls.SetChildIndex(_okButton, 0);
            Controls.SetChildIndex(_helpButton, 0);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel1.PerformLayout();
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.Panel2.PerformLayout();
            splitContainer.ResumeLayout(false);
            contextMenu.ResumeLayout(false);
            ResumeLayout(false);
        }

        private IContainer components;
        private SplitContainer splitContainer;
        private Button bttnRemove;
        private Button bttnNew;
        /// <summary>
        /// Root nodes use image 0 and hold a list of ids in Tag; child nodes use image 1 and hold
        /// one id string in Tag.
        /// </summary>
        private TreeView tvwFilters;
        private Label lblFilters;
        private TextBox txtNodeLabel;
        private Label lblNodeLabel;
        /// <summary>
        /// Holds ComboBoxItem&lt;string&gt; entries whose Value is a filter-object id, with
        /// CheckOnClick so one click toggles an item.
        /// </summary>
        private CheckedListBox clistObjects;
        private Label lblObjects;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem bttnNewFilter;
        private ToolStripMenuItem bttnRemoveFilter;
        private ToolTip toolTip;
        private ImageList imageList;
        private Button bttnMoveUp;
        private Button bttnMoveDown;
        private ToolStripSeparator menuSeparator;
        private ToolStripMenuItem bttnMoveFilterUp;
        private ToolStripMenuItem bttnMoveFilterDown;
    }
}
