/*
 * Shows the layouts passed in as a flat, checkable tree and returns the ones the user keeps
 * checked. The constructor adds one node per non-null layout, checked by default, with the layout
 * stored in the node's Tag. Selecting a node previews a deep copy of its page layout in a page
 * layout control built in code. OkClick collects the checked layouts into layoutsSelected, which
 * ChosenLayouts exposes read-only; CancelClick empties it. The button handlers all go through
 * SelectAll, which applies one action to every top-level node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.ADF.BaseClasses;
using SoldeVik.Common.UI;
using SoldeVik.MultipleLayouts.Properties;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
namespace SoldeVik.MultipleLayouts.DockableWindow
{
    internal partial class PrintLayoutsForm : CommandDialogBase
    {
        public override int HelpId
        {
            get
            {
                return 16650;
            }
        }
        protected override string StatisticsName
        {
            get
            {
                return "";
            }
        }

        protected override StatisticsPropertyType? DialogClosedByUserStatisticsProperty
        {
            get { return null; }
        }

        protected override StatisticsPropertyType? OpenTimeStatisticsProperty
        {
            get { return null; }
        }

        protected override StatisticsPropertyType? OpenStatisticsProperty
        {
            get { return null; }
        }
        protected override StatisticsPropertyType? HelpGeneralStatisticsProperty
        {
            get { return StatisticsPropertyType.PrintLayoutHelpGeneral; }
        }

        /// <summary>
        /// Wraps the live list rather than a snapshot, so it stays empty until OK succeeds and is
        /// emptied again by Cancel.
        /// </summary>
        public IList<Layout2> ChosenLayouts
        {
            get
            {
                return new ReadOnlyCollection<Layout2>(this.layoutsSelected);
            }
        }
        private List<Layout2> layoutsSelected = new List<Layout2>();

        public PrintLayoutsForm(IList<Layout2> layoutsAll)
        {
            InitializeComponent();

            // Pre-sizes the list to the input count, the most that OkClick can add.
            this.layoutsSelected.Capacity = layoutsAll.Count;
            // The preview control is created here instead of in the designer code, then docked to
            // fill the preview group box.
            this.axPageLayoutControl1 = new AxPageLayoutControl();

            this.axPageLayoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbPreview.Controls.Add(this.axPageLayoutControl1);
            try
            {
                // Redrawing is suspended while nodes are added; the finally block re-enables it
                // even if reading a layout's Name throws.
                this.treeViewLayout.BeginUpdate();
                foreach (Layout2 layout in layoutsAll.Where((layout) => layout != null))
                {
                    TreeNode node = new TreeNode();
                    node.Text = node.Name = layout.Name;
                    node.Checked = true; // default all checked
                    node.Tag = layout;
                    this.treeViewLayout.Nodes.Add(node);
                }
            }
            finally
            {
                this.treeViewLayout.EndUpdate();
            }
        }


        public override void OkClick(CancelEventArgs args)
        {
            // Clearing first means a rejected OK never leaves results from an earlier attempt.
            this.layoutsSelected.Clear();
            if (!this.treeViewLayout.Nodes.Cast<TreeNode>().Any((node) => node.Checked))
            {
                MessageBox.Show(this, Resources.TextResource22, 
                    Resources.TextResource30,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Cancel is set so the OK action is stopped and the dialog can stay open with
                // nothing chosen.
                args.Cancel = true;
                return;
            }
            // The result keeps the tree order, which is the input order with nulls dropped.
            this.layoutsSelected.AddRange(this.treeViewLayout.Nodes.Cast<TreeNode>().Where((node) => node.Checked).Select((node)=> node.Tag as Layout2));
        }

        public override void CancelClick(CancelEventArgs args)
        {
            this.layoutsSelected.Clear();
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll(this.treeViewLayout.Nodes, (item => item.Checked = true));
        }

        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            SelectAll(this.treeViewLayout.Nodes, (item => item.Checked = false));
        }

        private void btnClearSelecteion_Click(object sender, EventArgs e)
        {
            // Flips each node, so checked ones become unchecked and the reverse.
            SelectAll(this.treeViewLayout.Nodes, (item => item.Checked = !item.Checked));
        }
        private void treeViewLayout_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (this.axPageLayoutControl1 == null)
            {
                return;
            }
            // Assumes every node's Tag holds a Layout2, as the constructor sets it.
            IPageLayout pageLayout = (e.Node.Tag as Layout2).PageLayout;
            // The control gets a deep copy, not the layout's own PageLayout object.
            this.axPageLayoutControl1.PageLayout = ObjectCloner.DeepCopy<IPageLayout>(pageLayout);
        }

        /// <summary>
        /// Visits only the given collection, not child nodes; the constructor adds top-level nodes
        /// only, so this covers every node.
        /// </summary>
        private void SelectAll(TreeNodeCollection nodes, Action<TreeNode> action)
        {
            try
            {
                this.treeViewLayout.BeginUpdate();
                var node = nodes.GetEnumerator();
                while (node.MoveNext())
                {
                    var current = (TreeNode)node.Current;
                    action(current);
                }
            }
            finally
            {
                this.treeViewLayout.EndUpdate();
            }
        }
    }

}
