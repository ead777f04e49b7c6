/*
 * Lets the user choose which layouts to print from a checklist, previewing the selected one. The
 * constructor fills a flat tree view with one checked node per non-null LayoutSyncManager, storing
 * the manager in the node's Tag. Select All, None and Invert change the check states through
 * UpdateNodes. OkClick and CancelClick rebuild or empty the private list that SelectedLayouts
 * exposes, so callers should read it only after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;

using App.Documents;
using SoldeVik.Common.UI;
using SoldeVik.MultipleLayouts.Utils;
using System.Collections.ObjectModel;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
    internal class PrintLayoutsForm
        : CommandDialogBase
    {
        /// <summary>
        /// Filled only by OkClick, in tree order, and emptied at the start of OkClick and by
        /// CancelClick.
        /// </summary>
        private readonly List<LayoutSyncManager> _options = new List<LayoutSyncManager>();

        public PrintLayoutsForm(IList<LayoutSyncManager> options)
        {
            this.InitializeComponent();

            // Sizes the list for the worst case, where no entries are null.
            this._options.Capacity = options.Count;

            // The preview control is created here rather than in InitializeComponent, so it must
            // come after that call, which creates groupBox2.
            this.pageLayoutControl = new AxPageLayoutControl();
            this.pageLayoutControl.Dock = DockStyle.Fill;
            this.groupBox2.Controls.Add(this.pageLayoutControl);

            try
            {
                this.treeView1.BeginUpdate();

                // Null entries are skipped, so the tree can have fewer nodes than options has
                // entries; every node starts checked.
                foreach (LayoutSyncManager option in options.Where(e => e != null))
                {
                    TreeNode node = new TreeNode();
                    node.Checked = true;
                    node.Name = node.Text = option.Name;
                    node.Tag = option;
                    this.treeView1.Nodes.Add(node);
                }
            }
            finally
            {
                this.treeView1.EndUpdate();
            }
        }

        public override int HelpId
        {
            get { return 16650; }
        }

        public IList<LayoutSyncManager> SelectedLayouts
        {
            // Wraps the live list rather than copying it, so a later OkClick or CancelClick also
            // changes what an earlier caller sees.
            get { return new ReadOnlyCollection<LayoutSyncManager>(this._options); }
        }

        public override void OkClick(CancelEventArgs args)
        {
            // Clearing first leaves the list empty if the check below rejects the click.
            this._options.Clear();

            if (!this.treeView1.Nodes.Cast<TreeNode>().Any(e => e.Checked))
            {
                MessageBox.Show(
                    this,
                    Properties.Resources.StringResource12,
                    Properties.Resources.StringResource18,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                // Signals cancellation through args when no node is checked.
                args.Cancel = true;
                return;
            }

            this._options.AddRange(
                this.treeView1.Nodes.Cast<TreeNode>().Where(e => e.Checked).Select(e => e.Tag as LayoutSyncManager));
        }

        public override void CancelClick(CancelEventArgs args)
        {
            // Leaves SelectedLayouts empty after a cancel.
            this._options.Clear();
        }

        /// <summary>
        /// The three button handlers touch only the top-level nodes, which are the only ones the
        /// constructor adds.
        /// </summary>
        private void SelectAllClick(object sender, EventArgs e)
        {
            this.UpdateNodes(
                this.treeView1.Nodes,
                c => c.Checked = true);
        }

        private void SelectNoneClick(object sender, EventArgs e)
        {
            this.UpdateNodes(
                this.treeView1.Nodes,
                c => c.Checked = false);
        }

        private void InvertClick(object sender, EventArgs e)
        {
            this.UpdateNodes(
                this.treeView1.Nodes,
                c => c.Checked = !c.Checked);
        }

        private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Skips the preview while the preview control does not exist yet.
            if (this.pageLayoutControl == null)
            {
                return;
            }

            IPageLayout pageLayout = (e.Node.Tag as LayoutSyncManager).Layout;
            // The preview is given the result of Cloneable.DeepClone rather than the manager's
            // Layout object itself.
            this.pageLayoutControl.PageLayout = Cloneable.DeepClone(pageLayout);
        }

        private void UpdateNodes(TreeNodeCollection elements, Action<TreeNode> transform)
        {
            // Wrapping the changes in BeginUpdate and EndUpdate lets the tree redraw once, and the
            // finally block runs EndUpdate even if transform throws.
            try
            {
                this.treeView1.BeginUpdate();

                foreach (TreeNode element in elements)
                {
                    transform(element);
                }
            }
            finally
            {
                this.treeView1.EndUpdate();
            }
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                { this.components.Dispose(); }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer-defined controls and wires the button and tree events to the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintLayoutsForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.treeView1ImageList = new System.Windows.Forms.ImageList(this.components);
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.buttonInvert = new System.Windows.Forms.Button();
            this.buttonSelectNone = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _helpProvider
            // 
            resources.ApplyResources(this._helpProvider, "_helpProvider");
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._helpProvider.SetHelpKeyword(this._helpButton, resources.GetString("_helpButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._helpProvider.SetHelpKeyword(this._okButton, resources.GetString("_okButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._okButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_okButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.CausesValidation = false;
            this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cancelButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "dq");
            this._helpProvider.SetHelpKeyword(this.splitContainer1, resources.GetString("dq.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.splitContainer1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dq.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.splitContainer1, resources.GetString("dq.HelpString"));
            this.splitContainer1.Name = "dq";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "dq.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this._helpProvider.SetHelpKeyword(this.splitContainer1.Panel1, resources.GetString("dq.Panel1.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.splitContainer1.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dq.Panel1.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.splitContainer1.Panel1, resources.GetString("dq.Panel1.HelpString"));
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "dq.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this._helpProvider.SetHelpKeyword(this.splitContainer1.Panel2, resources.GetString("dq.Panel2.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.splitContainer1.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dq.Panel2.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.splitContainer1.Panel2, resources.GetString("dq.Panel2.HelpString"));
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "dr");
            this.groupBox1.Controls.Add(this.treeView1);
            this.groupBox1.Controls.Add(this.buttonSelectAll);
            this.groupBox1.Controls.Add(this.buttonInvert);
            this.groupBox1.Controls.Add(this.buttonSelectNone);
            this._helpProvider.SetHelpKeyword(this.groupBox1, resources.GetString("dr.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.groupBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dr.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.groupBox1, resources.GetString("dr.HelpString"));
            this.groupBox1.Name = "dr";
            this.groupBox1.TabStop = false;
            // 
            // treeView1
            // 
            resources.ApplyResources(this.treeView1, "ds");
            this.treeView1.CheckBoxes = true;
            this._helpProvider.SetHelpKeyword(this.treeView1, resources.GetString("ds.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.treeView1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("ds.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.treeView1, resources.GetString("ds.HelpString"));
            this.treeView1.HideSelection = false;
            this.treeView1.ImageList = this.treeView1ImageList;
            this.treeView1.Name = "ds";
            this.treeView1.ShowPlusMinus = false;
            this.treeView1.ShowRootLines = false;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewAfterSelect);
            // 
            // treeView1ImageList
            // 
            this.treeView1ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("dt.ImageStream")));
            this.treeView1ImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.treeView1ImageList.Images.SetKeyName(0, "Document Layout.bmp");
            // 
            // buttonSelectAll
            // 
            resources.ApplyResources(this.buttonSelectAll, "dm");
            this._helpProvider.SetHelpKeyword(this.buttonSelectAll, resources.GetString("dm.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.buttonSelectAll, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dm.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.buttonSelectAll, resources.GetString("dm.HelpString"));
            this.buttonSelectAll.Name = "dm";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new System.EventHandler(this.SelectAllClick);
            // 
            // buttonInvert
            // 
            resources.ApplyResources(this.buttonInvert, "dk");
            this._helpProvider.SetHelpKeyword(this.buttonInvert, resources.GetString("dk.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.buttonInvert, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dk.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.buttonInvert, resources.GetString("dk.HelpString"));
            this.buttonInvert.Name = "dk";
            this.buttonInvert.UseVisualStyleBackColor = true;
            this.buttonInvert.Click += new System.EventHandler(this.InvertClick);
            // 
            // buttonSelectNone
            // 
            resources.ApplyResources(this.buttonSelectNone, "dl");
            this._helpProvider.SetHelpKeyword(this.buttonSelectNone, resources.GetString("dl.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.buttonSelectNone, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dl.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.buttonSelectNone, resources.GetString("dl.HelpString"));
            this.buttonSelectNone.Name = "dl";
            this.buttonSelectNone.UseVisualStyleBackColor = true;
            this.buttonSelectNone.Click += new System.EventHandler(this.SelectNoneClick);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "dp");
            this._helpProvider.SetHelpKeyword(this.groupBox2, resources.GetString("dp.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.groupBox2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dp.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.groupBox2, resources.GetString("dp.HelpString"));
            this.groupBox2.Name = "dp";
            this.groupBox2.TabStop = false;
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "dn");
            this.labelDescription.AutoEllipsis = true;
            this._helpProvider.SetHelpKeyword(this.labelDescription, resources.GetString("dn.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.labelDescription, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dn.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.labelDescription, resources.GetString("dn.HelpString"));
            this.labelDescription.Name = "dn";
            // 
            // PrintLayoutsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.labelDescription);
            this.HelpButton = false;
            this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.Name = "PrintLayoutsForm";
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this.labelDescription, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Assigned in the constructor, not in InitializeComponent, and checked for null in
        /// TreeViewAfterSelect.
        /// </summary>
        private AxPageLayoutControl pageLayoutControl;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonInvert;
        private System.Windows.Forms.Button buttonSelectNone;
        private System.Windows.Forms.Button buttonSelectAll;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ImageList treeView1ImageList;
    }
}
