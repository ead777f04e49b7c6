/*
 * Edits spatial domain polygons as a tree, with a latitude and longitude editor beside it.
 * SetMetadata rebuilds the tree under a fixed root node from SpatialDomainData. Each polygon
 * becomes a node holding an optional outer ring and any exclusion rings, and each ring holds
 * coordinate nodes whose Tag carries the CoordinateData. GetMetadata walks the same tree back into
 * a new SpatialDomainData, telling the nodes apart by their Name constants. A context menu offers
 * add and delete actions chosen by the kind of the selected node, and selecting a coordinate node
 * binds the two text boxes to it through the group box's Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using IxdaVan;

using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;

using Metadata.Standards.FGDC.Properties;
using SoldeVik.Utils.Configurator.Configs;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// Panel to display Spatial Domain Information.
    /// </summary>
    [MetadataPanel("Spatial domain information")]
    public class SpatialDomainPanel : MetadataPanel
    {
        /// <summary>
        /// Container that owns components created with it, such as the context menu, and is
        /// disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Tree shape: one root node loaded from the resources, polygon nodes under it, ring nodes
        /// under each polygon and coordinate nodes under each ring.
        /// </summary>
        private TreeView tvList;
        /// <summary>
        /// Its Tag holds the coordinate TreeNode bound to the text boxes, or null when none is
        /// bound; UpdateNodeDetails writes back only while it is set.
        /// </summary>
        private GroupBox gbCoordinates;
        private Label lblLatitude;
        private Label lblLongitude;
        private TextBox edtLongitude;
        private TextBox edtLatitude;
        private ContextMenuStrip cmsMenu;
        private ToolStripMenuItem tsmAddPolygon;
        private ToolStripMenuItem tsmAddOuterBoundary;
        private ToolStripMenuItem tsmAddCoordinate;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem tsmDeleteOuterBoundary;
        private ToolStripMenuItem tsmDeleteExclusionBoundary;
        private ToolStripMenuItem tsmDeleteItem;
        private ToolStripMenuItem tsmAddExclusionBoundary;
        private ToolStripMenuItem tsmDeletePolygon;
        
        /// <summary>
        /// Format of the coordinate node text.
        /// </summary>
        private const string _polygonText = @"({0}, {1})";
        /// <summary>
        /// Name of the outer ring node.
        /// </summary>
        private const string _outerGringName = "_outher_g_ring";
        /// <summary>
        /// Name of the exclusion ring node.
        /// </summary>
        private const string _excGringName = "_exclusion_g_ring";
        /// <summary>
        /// Name of the coordinate node.
        /// </summary>
        private const string _coordName = "_coordinate";
        /// <summary>
        /// Name of the polygon node.
        /// </summary>
        private const string _polyName = "_polygon";
        
        /// <summary>
        /// Constructing.
        /// </summary>
        public SpatialDomainPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Data type this panel serves.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(SpatialDomainData); }
        }

        /// <summary>
        /// Gets related metadata data from manager.
        /// </summary>
        /// <param name="manager">Manager to get data from.</param>
        /// <returns>Metadata data.</returns>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetSpatialDomainData();
        }

        /// <summary>
        /// Sets metadata data to manager.
        /// </summary>
        /// <param name="manager">Manager to set data.</param>
        /// <param name="data">Metadata to set.</param>
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // The as cast passes null to the manager when data is not SpatialDomainData.
            manager.SetSpatialDomainData(data as SpatialDomainData);
        }

        /// <summary>
        /// Set data to metadata panel.
        /// </summary>
        /// <param name="data">Metadata data.</param>
        public override void SetMetadata(AbstractData data)
        {
            // Data of any other type, or null, leaves the tree as it is.
            SpatialDomainData dsgmeta = data as SpatialDomainData;
            if (dsgmeta == null)
            {
                return;
            }

            try
            {
                // Init metadata.
                this.BeginInitMetadata();

                // Selecting the root before clearing runs tvList_AfterSelect, which unbinds and
                // disables the coordinate box so it no longer refers to a node that is about to be
                // removed.
                var spatial = tvList.Nodes.Count > 0 ? tvList.Nodes[0] : null;
                if (spatial != null)
                {
                    tvList.SelectedNode = spatial;
                    spatial.Nodes.Clear();
                }

                // Read polygon from metadata and add to node.
                foreach (var polygon in dsgmeta.Dsgpoly)
                {
                    // Polygons are appended under the root in Dsgpoly order.
                    this.AddSpatialDomainPolygonNode(polygon);
                }
            }
            finally
            {
                // End init.
                base.IsDataDirty = false;
                // Runs even if building the tree throws, and the loaded state is marked clean just
                // before it.
                base.EndInitMetadata();
            }
        }

        /// <summary>
        /// Get data from metadata panel.
        /// </summary>
        /// <returns>Metadata data.</returns>
        public override AbstractData GetMetadata()
        {
            // Built fresh on each call; it relies on the root node being present at Nodes[0].
            var dsgmeta = new SpatialDomainData();

            // Read nodes from node.
            foreach (TreeNode polygonNode in this.tvList.Nodes[0].Nodes)
            {
                // A polygon with no ring nodes is dropped, so a polygon just added from the menu
                // is not returned until it has at least one ring.
                if (polygonNode.Nodes.Count <= 0)
                {
                    continue;
                }

                var dsgpolygon = new SpatialDomainData.SpatialDomainPolygonData();

                foreach (TreeNode ringNode in polygonNode.Nodes)
                {
                    // Each outer ring node overwrites Dsgpolyo, so if a polygon had several, the
                    // last one would win; the menu normally allows only one.
                    if (ringNode.Name == _outerGringName)
                    {
                        dsgpolygon.Dsgpolyo = new SpatialDomainData.SpatialDomainGRingData
                        {
                        Grngpoins = GetCoordinatesFromNode(ringNode.Nodes)
                        };
                        continue;
                    }

                    // Any child that is neither an outer nor an exclusion ring is skipped.
                    if (ringNode.Name != _excGringName) continue;
                    var exc = new SpatialDomainData.SpatialDomainGRingData
                    {
                        Grngpoins = GetCoordinatesFromNode(ringNode.Nodes)
                    };
                    dsgpolygon.Dsgpolyx.Add(exc);
                }
                dsgmeta.Dsgpoly.Add(dsgpolygon);
            }
            return dsgmeta;
        }

        /// <summary>
        /// Initialize help text.
        /// </summary>
        /// <param name="helper">Help provider.</param>
        public override void InitHelpProvider(HelpProvider helper)
        {
            // Binds help texts to the tree and to each label and text box pair.
            Gui.InitHelpText(helper, this.tvList, Resources.LocalizedText483);
            Gui.InitHelpText(helper, lblLatitude, edtLatitude, Resources.LocalizedText493);
            Gui.InitHelpText(helper, lblLongitude, edtLongitude, Resources.LocalizedText503);
        }

        /// <summary>
        /// Get readed coordinates.
        /// </summary>
        /// <returns>Readed coordinates.</returns>
        private static List<CoordinateData> GetCoordinatesFromNode(TreeNodeCollection nodes)
        {
            // Keeps only children named as coordinates whose Tag is CoordinateData, in tree order;
            // an empty collection gives an empty list.
            var result = new List<CoordinateData>();

            foreach (TreeNode coordNode in nodes)
            {
                if (coordNode.Name != _coordName) continue;
                if (!(coordNode.Tag is CoordinateData)) continue;

                result.Add((CoordinateData) coordNode.Tag);
            }

            return result;
        }

        /// <summary>
        /// Add polygon node into tree with polygon data.
        /// </summary>
        private void AddSpatialDomainPolygonNode(SpatialDomainData.SpatialDomainPolygonData polygondata)
        {
            // The Tag starts true only when the outer ring has points, matching
            // AddSpatialDomainGringNode, which creates the outer ring node only in that case; a
            // polygon with zero outer points gets Tag false and no outer node, so Add outer
            // boundary stays offered.
            var polyNode = new TreeNode(Resources.LocalizedText30)
            {
                Name = _polyName,
                Tag = polygondata.Dsgpolyo.Grngpoins.Count > 0
            };

            // The polygon is added to the tree before its rings, so EnsureVisible in the ring
            // helpers acts on nodes that are already in the tree.
            tvList.Nodes[0].Nodes.Add(polyNode);
            AddSpatialDomainGringNode(polyNode, polygondata.Dsgpolyo);
            foreach (var polyExc in polygondata.Dsgpolyx)
            {
                AddSpatialDomainExclusionGringNode(polyNode, polyExc);
            }
        }

        /// <summary>
        /// Add outer GeneralRing node into node with gring data.
        /// </summary>
        private static void AddSpatialDomainGringNode(TreeNode polynode, SpatialDomainData.SpatialDomainGRingData gringdata)
        {
            // An outer ring with no points creates no node, so an empty outer ring saved by
            // GetMetadata does not reappear after a reload.
            if (gringdata.Grngpoins.Count <= 0) return;
            var ringNode = new TreeNode(Resources.LocalizedText18)
            {
                Name = _outerGringName
            };
            // Marks the polygon as having an outer ring; cmsMenu_Opening reads this flag.
            polynode.Tag = true;
            polynode.Nodes.Add(ringNode);
            ringNode.EnsureVisible();

            foreach (var coordData in gringdata.Grngpoins)
            {
                // The node text is "(latitude, longitude)": Latitude "45.5" and Longitude "-122.6"
                // give "(45.5, -122.6)". The Tag keeps the CoordinateData for editing and for
                // GetCoordinatesFromNode.
                var coordNode =
                    new TreeNode(string.Format(Configs.Instance.Language.UICulture, _polygonText, coordData.Latitude,
                        coordData.Longitude))
                    {
                        Name = _coordName,
                        Tag = coordData
                    };
                ringNode.Nodes.Add(coordNode);
            }
        }

        /// <summary>
        /// Add exclusion GeneralRing node into node with gring data.
        /// </summary>
        private static void AddSpatialDomainExclusionGringNode(TreeNode polynode, SpatialDomainData.SpatialDomainGRingData gringdata)
        {
            // Unlike the outer ring, this node is created even when the ring has no points, and it
            // leaves the polygon's Tag untouched because a polygon may hold any number of
            // exclusion rings.
            var ringNode = new TreeNode(Resources.LocalizedText16)
            {
                Name = _excGringName
            };

            polynode.Nodes.Add(ringNode);
            ringNode.EnsureVisible();

            foreach (var coordData in gringdata.Grngpoins)
            {
                var coordNode =
                    new TreeNode(string.Format(Configs.Instance.Language.UICulture, _polygonText, coordData.Latitude,
                        coordData.Longitude))
                    {
                        Name = _coordName,
                        Tag = coordData
                    };
                ringNode.Nodes.Add(coordNode);
            }
        }

        /// <summary>
        /// Update details for the active node.
        /// </summary>
        private void UpdateNodeDetails()
        {
            // Null when no coordinate node is bound, including while tvList_AfterSelect fills or
            // clears the boxes, so those programmatic text changes are not written back.
            var activenode = this.gbCoordinates.Tag as TreeNode;
            if (activenode == null) return;
            var data = (CoordinateData) activenode.Tag;
            // Both fields are rewritten from the boxes on every change to either box, then the
            // node text is refreshed and the change is reported to the base panel.
            data.Longitude = this.edtLongitude.Text;
            data.Latitude = this.edtLatitude.Text;
            activenode.Text = string.Format(Configs.Instance.Language.UICulture, _polygonText, data.Latitude, data.Longitude);
            base.ControlContentChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Show the menu items that fit the selected node.
        /// </summary>
        private void cmsMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no selection the menu is not shown at all.
            if (tvList.SelectedNode == null)
            {
                e.Cancel = true;
                return;
            }

            // Hide all menu items.
            this.tsmAddPolygon.Visible = false;
            this.tsmAddOuterBoundary.Visible = false;
            this.tsmAddCoordinate.Visible = false;
            this.tsmDeleteOuterBoundary.Visible = false;
            this.tsmDeleteExclusionBoundary.Visible = false;
            this.toolStripMenuItem1.Visible = false;
            this.tsmDeleteItem.Visible = false;
            this.tsmDeletePolygon.Visible = false;
            this.tsmAddExclusionBoundary.Visible = false;
            // The root node, which has no parent, only offers adding a polygon.
            if (tvList.SelectedNode.Parent == null)
            {
                tsmAddPolygon.Visible = true;
                return;
            }

            // A polygon always offers an exclusion ring, but offers an outer ring only while its
            // Tag is false; the bool cast requires every polygon node's Tag to be set, which
            // AddSpatialDomainPolygonNode does.
            if (tvList.SelectedNode.Name == _polyName)
            {
                this.tsmAddExclusionBoundary.Visible = true;
                // Only one outer boundary is allowed per polygon.
                tsmAddOuterBoundary.Visible = !(bool) tvList.SelectedNode.Tag;
                toolStripMenuItem1.Visible = true;
                tsmDeletePolygon.Visible = true;
                return;
            }

            // Enable menu item to add coords.
            if (tvList.SelectedNode.Name == _outerGringName ||
            tvList.SelectedNode.Name == _excGringName)
            {
                // Both ring kinds accept coordinates; their delete items differ, but both run
                // tsmDelete_Click.
                this.tsmAddCoordinate.Visible = true;
                toolStripMenuItem1.Visible = true;
                if (tvList.SelectedNode.Name == _outerGringName)
                {
                    tsmDeleteOuterBoundary.Visible = true;
                    return;
                }
                tsmDeleteExclusionBoundary.Visible = true;
                return;
            }

            if (tvList.SelectedNode.Name == _coordName)
            {
                tsmDeleteItem.Visible = true;
                return;
            }

            // Any other node kind cancels the menu.
            e.Cancel = true;
        }

        private void tsmAddPolygon_Click(object sender, System.EventArgs e)
        {
            if (tvList.SelectedNode == null)
            {
                return;
            }
            
            // The new polygon always goes under the root, whichever node is selected; a selection
            // only has to exist.
            this.AddSpatialDomainPolygonNode(new SpatialDomainData.SpatialDomainPolygonData());
            base.ControlContentChanged(sender, e);
        }

        private void tsmAddRing_Click(object sender, System.EventArgs e)
        {
            TreeNode selnode = tvList.SelectedNode;
            if (selnode == null)
            {
                return;
            }

            // Add into collection.
            var gringNode = new TreeNode(Resources.LocalizedText18)
            {
                Name = _outerGringName
            };
            // Setting the polygon's Tag hides Add outer boundary for it from then on; the new ring
            // starts with no coordinates.
            tvList.SelectedNode.Tag = true;
            tvList.SelectedNode.Nodes.Add(gringNode);
            gringNode.EnsureVisible();
            base.ControlContentChanged(sender, e);
        }

        private void tsmAddExc_Click(object sender, System.EventArgs e)
        {
            TreeNode selnode = tvList.SelectedNode;
            if (selnode == null)
            {
                return;
            }

            // Visually add representation.
            var gringNode = new TreeNode(Resources.LocalizedText16)
            {
                Name = _excGringName
            };
            // Exclusion rings are added under the polygon without a limit on their number.
            tvList.SelectedNode.Nodes.Add(gringNode);

            gringNode.EnsureVisible();
            base.ControlContentChanged(sender, e);
        }

        private void tsmAddCoordNode_Click(object sender, System.EventArgs e)
        {
            TreeNode selnode = tvList.SelectedNode;
            if (selnode == null)
            {
                return;
            }

            // Create node.
            var coordNode = new TreeNode(Resources.LocalizedText06)
            {
                Name = _coordName
            };
            // A new coordinate starts with empty strings, and its node shows resource placeholder
            // text until UpdateNodeDetails replaces it with "(latitude, longitude)".
            CoordinateData coord = new CoordinateData
            {
                Latitude = string.Empty,
                Longitude = string.Empty
            };
            coordNode.Tag = coord;
            tvList.SelectedNode.Nodes.Add(coordNode);

            coordNode.EnsureVisible();
            base.ControlContentChanged(sender, e);
        }

        private void tsmDelete_Click(object sender, System.EventArgs e)
        {
            TreeNode selnode = tvList.SelectedNode;
            if (selnode == null)
            {
                return;
            }

            // Unlock lock node.
            if (tvList.SelectedNode.Name == _outerGringName)
            {
                // Deleting an outer ring clears the parent polygon's flag so an outer boundary can
                // be added again; Remove takes the whole subtree with it, so deleting a polygon
                // drops all its rings and coordinates.
                tvList.SelectedNode.Parent.Tag = false;
            }
            // Delete node.
            tvList.SelectedNode.Remove();

            base.ControlContentChanged(sender, e);
        }

        private void tvList_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            TreeNode selnode = tvList.SelectedNode;
            if (selnode == null)
            {
                this.gbCoordinates.Enabled = false;
                this.gbCoordinates.Tag = null;
                return;
            }
            bool islock = (tvList.SelectedNode.Name == _coordName);
            if (islock)
            {
                // The Tag is cleared before the boxes are filled, so the TextChanged events from
                // these assignments reach UpdateNodeDetails with no bound node; the node is bound
                // only afterwards.
                this.gbCoordinates.Tag = null;
                CoordinateData data = (CoordinateData) tvList.SelectedNode.Tag;
                this.edtLatitude.Text = data.Latitude;
                this.edtLongitude.Text = data.Longitude;
                this.gbCoordinates.Tag = tvList.SelectedNode;
                this.gbCoordinates.Enabled = true;
            }
            else
            {
                // For any other node kind the box is unbound before its texts are cleared, so the
                // clearing is not written into any coordinate.
                this.gbCoordinates.Enabled = false;
                this.gbCoordinates.Tag = null;
                this.edtLatitude.Text = string.Empty;
                this.edtLongitude.Text = string.Empty;
            }
        }

        private void tvList_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right-click selects the node under the pointer, since the menu handlers act on
                // SelectedNode; a right-click on empty space keeps the current selection.
                TreeNode node = this.tvList.GetNodeAt(e.Location);
                if (node != null)
                {
                    tvList.SelectedNode = node;
                }
            }
        }

        private void edtLatitude_TextChanged(object sender, EventArgs e)
        {
            // Both boxes feed the same update, so editing either one rewrites both fields.
            this.UpdateNodeDetails();
        }
        
        private void edtLongitude_TextChanged(object sender, EventArgs e)
        {
            this.UpdateNodeDetails();
        }

        /// <summary>
        /// Disposes the component container, which owns the context menu, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls; the root node comes from the resource "tvList.Nodes", and every
        /// delete item shares tsmDelete_Click. Text and layout come from resource keys: three
        /// delete items read tsmGenerateBoundary, tsmCopyItem and tsmPasteItem, and lblLongitude
        /// reads lblLockNode.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpatialDomainPanel));
            this.tvList = new TreeView();
            this.cmsMenu = new ContextMenuStrip(this.components);
            this.tsmAddPolygon = new ToolStripMenuItem();
            this.tsmAddOuterBoundary = new ToolStripMenuItem();
            this.tsmAddExclusionBoundary = new ToolStripMenuItem();
            this.tsmAddCoordinate = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.tsmDeletePolygon = new ToolStripMenuItem();
            this.tsmDeleteOuterBoundary = new ToolStripMenuItem();
            this.tsmDeleteExclusionBoundary = new ToolStripMenuItem();
            this.tsmDeleteItem = new ToolStripMenuItem();
            this.gbCoordinates = new GroupBox();
            this.edtLongitude = new TextBox();
            this.edtLatitude = new TextBox();
            this.lblLongitude = new Label();
            this.lblLatitude = new Label();
            this.cmsMenu.SuspendLayout();
            this.gbCoordinates.SuspendLayout();
            base.SuspendLayout();
            //
            // tvList
            //
            resources.ApplyResources(this.tvList, "tvList");
            this.tvList.ContextMenuStrip = this.cmsMenu;
            this.tvList.Name = "tvList";
            this.tvList.Nodes.AddRange(new[]{(TreeNode)resources.GetObject("tvList.Nodes")});
            this.tvList.AfterSelect += new TreeViewEventHandler(this.tvList_AfterSelect);
            this.tvList.MouseClick += new MouseEventHandler(this.tvList_MouseClick);
            //
            // cmsMenu
            //
            resources.ApplyResources(cmsMenu, "cmsMenu");
            this.cmsMenu.Items.AddRange(new ToolStripItem[] {
            this.tsmAddPolygon,
            this.tsmAddOuterBoundary,
            this.tsmAddExclusionBoundary,
            this.tsmAddCoordinate,
            this.toolStripMenuItem1,
            this.tsmDeletePolygon,
            this.tsmDeleteOuterBoundary,
            this.tsmDeleteExclusionBoundary,
            this.tsmDeleteItem});
            this.cmsMenu.Name = "cmsMenu";
            this.cmsMenu.Opening += new System.ComponentModel.CancelEventHandler(this.cmsMenu_Opening);
            //
            // tsmAddPolygon
            //
            this.tsmAddPolygon.Name = "tsmAddPolygon";
            resources.ApplyResources(tsmAddPolygon, "tsmAddPolygon");
            this.tsmAddPolygon.Click += new System.EventHandler(this.tsmAddPolygon_Click);
            //
            // tsmAddOuterBoundary
            //
            resources.ApplyResources(tsmAddOuterBoundary, "tsmAddOuterBoundary");
            this.tsmAddOuterBoundary.Name = "tsmAddOuterBoundary";
            this.tsmAddOuterBoundary.Click += new System.EventHandler(this.tsmAddRing_Click);
            //
            // tsmAddExclusionBoundary
            //
            resources.ApplyResources(tsmAddExclusionBoundary, "tsmAddExclusionBoundary");
            this.tsmAddExclusionBoundary.Name = "tsmAddExclusionBoundary";
            this.tsmAddExclusionBoundary.Click += new System.EventHandler(this.tsmAddExc_Click);
            //
            // tsmAddCoordinate
            //
            resources.ApplyResources(tsmAddCoordinate, "tsmAddCoordinate");
            this.tsmAddCoordinate.Name = "tsmAddCoordinate";
            this.tsmAddCoordinate.Click += new System.EventHandler(this.tsmAddCoordNode_Click);
            //
            // toolStripMenuItem1
            //
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            //
            // tsmDeletePolygon
            //
            this.tsmDeletePolygon.Name = "tsmGenerateBoundary";
            resources.ApplyResources(tsmDeletePolygon, "tsmGenerateBoundary");
            this.tsmDeletePolygon.Click += new System.EventHandler(this.tsmDelete_Click);
            //
            // tsmDeleteOuterBoundary
            //
            this.tsmDeleteOuterBoundary.Name = "tsmCopyItem";
            resources.ApplyResources(tsmDeleteOuterBoundary, "tsmCopyItem");
            this.tsmDeleteOuterBoundary.Click += new System.EventHandler(this.tsmDelete_Click);
            //
            // tsmDeleteExclusionBoundary
            //
            this.tsmDeleteExclusionBoundary.Name = "tsmPasteItem";
            resources.ApplyResources(tsmDeleteExclusionBoundary, "tsmPasteItem");
            this.tsmDeleteExclusionBoundary.Click += new System.EventHandler(this.tsmDelete_Click);
            //
            // tsmDeleteItem
            //
            resources.ApplyResources(tsmDeleteItem, "tsmDeleteItem");
            this.tsmDeleteItem.Name = "tsmDeleteItem";
            this.tsmDeleteItem.Click += new System.EventHandler(this.tsmDelete_Click);
            //
            // gbCoordinates
            //
            resources.ApplyResources(gbCoordinates, "gbCoordinates");
            this.gbCoordinates.Controls.Add(this.edtLongitude);
            this.gbCoordinates.Controls.Add(this.edtLatitude);
            this.gbCoordinates.Controls.Add(this.lblLongitude);
            this.gbCoordinates.Controls.Add(this.lblLatitude);
            this.gbCoordinates.Name = "gbCoordinates";
            this.gbCoordinates.TabStop = false;
            //
            // edtLongitude
            //
            resources.ApplyResources(edtLongitude, "edtLongitude");
            this.edtLongitude.Name = "edtLongitude";
            this.edtLongitude.TextChanged += new EventHandler(this.edtLongitude_TextChanged);
            //
            // edtLatitude
            //
            resources.ApplyResources(edtLatitude, "edtLatitude");
            this.edtLatitude.Name = "edtLatitude";
            this.edtLatitude.TextChanged += new EventHandler(this.edtLatitude_TextChanged);
            //
            // lblLongitude
            //
            resources.ApplyResources(lblLongitude, "lblLockNode");
            this.lblLongitude.Name = "lblLockNode";
            //
            // lblLatitude
            //
            resources.ApplyResources(lblLatitude, "lblLatitude");
            this.lblLatitude.Name = "lblLatitude";
            //
            // SpatialDomainPanel
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gbCoordinates);
            this.Controls.Add(this.tvList);
            this.Name = "SpatialDomainPanel";
            this.cmsMenu.ResumeLayout(false);
            this.gbCoordinates.ResumeLayout(false);
            this.gbCoordinates.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
