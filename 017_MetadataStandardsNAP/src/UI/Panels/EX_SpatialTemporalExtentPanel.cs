/*
 * A WinForms control that edits a spatial-temporal extent, made of a temporal part and a list of
 * geographic extents. Each grid row stands for one geographic extent: its combo cell picks the
 * kind and its Tag holds the extent object. Selecting a row shows the matching child editor and
 * loads the Tag into it. Before switching, StoreCurrentRow writes the enabled editor's result back
 * into the previously shown row. SetMetadata fills the grid and GetMetadata flushes the current
 * row and collects the Tags, while isFilling and the optional beginInit/endInit callbacks shield
 * that flow from grid events.
 */
namespace Metadata.Standards.NAP.UI.Panels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Metadata.Standards.NAP.AL;

    public class EX_SpatialTemporalExtentPanel : UserControl
    {
        /// <summary>
        /// Set by SubscribeBeginEndInit and called around every ShowRow; endInit runs in a finally
        /// block, so it fires even if loading an editor throws.
        /// </summary>
        private Action beginInit;
        private Action endInit;
        /// <summary>
        /// True while SetMetadata adds rows, so SelectionChanged does not call ShowRow for each row
        /// as it is added.
        /// </summary>
        private bool isFilling;
        /// <summary>
        /// The row whose Tag the enabled editor currently represents; StoreCurrentRow writes into
        /// this row, and null means there is nothing to write back.
        /// </summary>
        private DataGridViewRow currentRow;
        private IContainer components;
        private Label label1;
        private DataGridView dataGridView1;
        private GroupBox groupBox1;
        private DataGridViewComboBoxColumn contextType;
        private EX_GeographicDescriptionPanel geographicDescription1;
        private EX_GeographicBoundingBoxPanel geoBoundingBox1;
        private EX_BoundingPolygonPanel boundingPolygon1;
        private EX_TemporalExtentPanel temporalExtent1;

        public EX_SpatialTemporalExtentPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// currentRow is cleared before the rows, so any ShowRow raised by Rows.Clear, and the
        /// explicit ShowRow(null), store nothing into a removed row; ShowRow(null) then hides and
        /// disables all three editors.
        /// </summary>
        public void Cleanup()
        {
            this.currentRow = null;
            this.temporalExtent1.Cleanup();
            this.dataGridView1.Rows.Clear();
            this.ShowRow(null);
        }

        public EX_SpatialTemporalExtent GetMetadata()
        {
            EX_SpatialTemporalExtent extent = new EX_SpatialTemporalExtent();
            // Edits in the visible editor reach a row's Tag only when StoreCurrentRow runs, so it
            // is flushed first or the last edits would be lost.
            this.StoreCurrentRow();
            extent.Extent = this.temporalExtent1.GetMetadata().Extent;
            foreach (DataGridViewRow row in (System.Collections.IEnumerable) this.dataGridView1.Rows)
            {
                // The new-row placeholder is skipped, and so is any row whose Tag is not a
                // geographic extent, e.g. a row whose kind was never chosen and so still has a
                // null Tag.
                if (!row.IsNewRow && (row.Tag is EX_GeographicExtent))
                {
                    extent.SpatialExtent.Add(row.Tag as EX_GeographicExtent);
                }
            }
            return extent;
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            // Gives the label and grid their own help text, then lets each child editor register
            // its own.
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.label1, this.dataGridView1, Resources.ErrorSpatialTemporal_Help);
            this.boundingPolygon1.InitHelpProvider(helper);
            this.geoBoundingBox1.InitHelpProvider(helper);
            this.geographicDescription1.InitHelpProvider(helper);
            this.temporalExtent1.InitHelpProvider(helper);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // Calls are ignored while SetMetadata is filling. With MultiSelect off and full-row
            // selection, at most one row is selected, so SelectedRows[0] is the only candidate.
            if (!this.isFilling)
            {
                if (this.dataGridView1.SelectedRows.Count > 0)
                {
                    this.ShowRow(this.dataGridView1.SelectedRows[0]);
                }
                else
                {
                    this.ShowRow(null);
                }
            }
        }

        private void ShowRow(DataGridViewRow row)
        {
            try
            {
                if (this.beginInit != null)
                {
                    this.beginInit();
                }
                // Storing must happen before currentRow is replaced and before the editors are
                // switched, because StoreCurrentRow finds the editor holding the previous row's
                // data by its Enabled flag.
                this.StoreCurrentRow();
                this.currentRow = row;
                if (row == null)
                {
                    this.boundingPolygon1.Enabled = false;
                    this.boundingPolygon1.Visible = false;
                    this.geoBoundingBox1.Visible = false;
                    this.geoBoundingBox1.Enabled = false;
                    this.geographicDescription1.Visible = false;
                    this.geographicDescription1.Enabled = false;
                }
                else
                {
                    // The kind is read from the combo cell's value and matched by position against
                    // the column's items: 0 is a bounding polygon, 1 a bounding box and 2 a
                    // description.
                    string strB = row.Cells[0].Value as string;
                    if (object.Equals(this.contextType.Items[0], strB))
                    {
                        EX_BoundingPolygon tag = row.Tag as EX_BoundingPolygon;
                        // A null Tag, or one of another kind after the user changed the combo,
                        // loads a fresh empty object; the row's Tag is replaced only when
                        // StoreCurrentRow runs later.
                        if (tag == null)
                        {
                            tag = new EX_BoundingPolygon();
                        }
                        this.boundingPolygon1.Visible = true;
                        this.boundingPolygon1.Enabled = true;
                        this.boundingPolygon1.SetMetadata(tag);
                        this.geoBoundingBox1.Visible = false;
                        this.geoBoundingBox1.Enabled = false;
                        this.geographicDescription1.Visible = false;
                        this.geographicDescription1.Enabled = false;
                    }
                    else if (object.Equals(this.contextType.Items[1], strB))
                    {
                        EX_GeographicBoundingBox bounding = row.Tag as EX_GeographicBoundingBox;
                        if (bounding == null)
                        {
                            bounding = new EX_GeographicBoundingBox();
                        }
                        this.boundingPolygon1.Visible = false;
                        this.boundingPolygon1.Enabled = false;
                        this.geoBoundingBox1.Visible = true;
                        this.geoBoundingBox1.Enabled = true;
                        this.geoBoundingBox1.SetMetadata(bounding);
                        this.geographicDescription1.Visible = false;
                        this.geographicDescription1.Enabled = false;
                    }
                    else if (object.Equals(this.contextType.Items[2], strB))
                    {
                        EX_GeographicDescription description = row.Tag as EX_GeographicDescription;
                        if (description == null)
                        {
                            description = new EX_GeographicDescription();
                        }
                        this.boundingPolygon1.Visible = false;
                        this.boundingPolygon1.Enabled = false;
                        this.geoBoundingBox1.Visible = false;
                        this.geoBoundingBox1.Enabled = false;
                        this.geographicDescription1.Visible = true;
                        this.geographicDescription1.Enabled = true;
                        this.geographicDescription1.SetMetadata(description);
                    }
                    else
                    {
                        // An empty or unknown kind, such as a new row with no choice yet, leaves
                        // all editors disabled, so a later StoreCurrentRow leaves that row's Tag
                        // untouched.
                        this.boundingPolygon1.Visible = false;
                        this.boundingPolygon1.Enabled = false;
                        this.geoBoundingBox1.Visible = false;
                        this.geoBoundingBox1.Enabled = false;
                        this.geographicDescription1.Visible = false;
                        this.geographicDescription1.Enabled = false;
                    }
                }
            }
            finally
            {
                if (this.endInit != null)
                {
                    this.endInit();
                }
            }
        }

        private void StoreCurrentRow()
        {
            DataGridViewRow row = this.currentRow;
            if (row != null)
            {
                // ShowRow keeps at most one editor enabled, so at most one of these branches
                // applies; with none enabled the Tag stays unchanged.
                if (this.boundingPolygon1.Enabled)
                {
                    this.currentRow.Tag = this.boundingPolygon1.GetMetadata();
                }
                else if (this.geoBoundingBox1.Enabled)
                {
                    this.currentRow.Tag = this.geoBoundingBox1.GetMetadata();
                }
                else if (this.geographicDescription1.Enabled)
                {
                    this.currentRow.Tag = this.geographicDescription1.GetMetadata();
                }
            }
        }

        /// <summary>
        /// Commits a combo change at once so the cell value holds the new kind, then reruns
        /// selection handling. For example, switching a row from polygon to bounding box first
        /// stores the polygon into the Tag, then shows an empty bounding-box editor.
        /// </summary>
        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.dataGridView1.IsCurrentCellDirty)
            {
                this.dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
                this.dataGridView1_SelectionChanged(sender, e);
            }
        }

        /// <summary>
        /// Designer setup. The combo column's three item strings are added in the order that
        /// ShowRow and SetMetadata rely on by index. The three geographic editors share groupBox1,
        /// and the temporal editor sits directly on the control.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EX_SpatialTemporalExtentPanel));
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.contextType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.boundingPolygon1 = new Metadata.Standards.NAP.UI.Panels.EX_BoundingPolygonPanel();
            this.geographicDescription1 = new Metadata.Standards.NAP.UI.Panels.EX_GeographicDescriptionPanel();
            this.geoBoundingBox1 = new Metadata.Standards.NAP.UI.Panels.EX_GeographicBoundingBoxPanel();
            this.temporalExtent1 = new Metadata.Standards.NAP.UI.Panels.EX_TemporalExtentPanel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dataGridView1
            // 
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.contextType});
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // contextType
            // 
            this.contextType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.contextType, "contextType");
            this.contextType.Items.AddRange(new object[] {
            "EX_BoundingPolygon",
            "EX_GeographicBoundingBox",
            "EX_GeographicDescription"});
            this.contextType.Name = "contextType";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.boundingPolygon1);
            this.groupBox1.Controls.Add(this.geographicDescription1);
            this.groupBox1.Controls.Add(this.geoBoundingBox1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // boundingPolygon1
            // 
            resources.ApplyResources(this.boundingPolygon1, "boundingPolygon1");
            this.boundingPolygon1.Name = "boundingPolygon1";
            // 
            // geographicDescription1
            // 
            resources.ApplyResources(this.geographicDescription1, "geographicDescription1");
            this.geographicDescription1.Name = "geographicDescription1";
            // 
            // geoBoundingBox1
            // 
            resources.ApplyResources(this.geoBoundingBox1, "geoBoundingBox1");
            this.geoBoundingBox1.Name = "geoBoundingBox1";
            // 
            // temporalExtent1
            // 
            resources.ApplyResources(this.temporalExtent1, "temporalExtent1");
            this.temporalExtent1.Name = "temporalExtent1";
            // 
            // EX_SpatialTemporalExtentPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.temporalExtent1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.label1);
            this.Name = "EX_SpatialTemporalExtentPanel";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A null argument throws. Cleanup runs before isFilling is set, so its own ShowRow(null)
        /// still takes effect.
        /// </summary>
        public void SetMetadata(EX_SpatialTemporalExtent data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.Cleanup();
            this.isFilling = true;
            this.temporalExtent1.SetMetadata(data);
            // Extents of any other type get no row, so GetMetadata will not return them.
            foreach (EX_GeographicExtent extent in data.SpatialExtent)
            {
                if (extent is EX_BoundingPolygon)
                {
                    // Rows.Add returns the new row's index, which is used to attach the original
                    // extent object as the Tag.
                    this.dataGridView1.Rows[this.dataGridView1.Rows.Add(new object[] { this.contextType.Items[0] })].Tag = extent;
                    continue;
                }
                if (extent is EX_GeographicBoundingBox)
                {
                    this.dataGridView1.Rows[this.dataGridView1.Rows.Add(new object[] { this.contextType.Items[1] })].Tag = extent;
                    continue;
                }
                if (extent is EX_GeographicDescription)
                {
                    this.dataGridView1.Rows[this.dataGridView1.Rows.Add(new object[] { this.contextType.Items[2] })].Tag = extent;
                }
            }
            this.isFilling = false;
            // Selection is set only after isFilling is reset, so selecting row 0 raises
            // SelectionChanged and ShowRow shows that row's editor.
            if (this.dataGridView1.Rows.Count > 0)
            {
                this.dataGridView1.ClearSelection();
                this.dataGridView1.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Replaces any earlier pair; either callback may be null and is then skipped.
        /// </summary>
        public void SubscribeBeginEndInit(Action beginInit, Action endInit)
        {
            this.beginInit = beginInit;
            this.endInit = endInit;
        }

        /// <summary>
        /// The handler is wrapped to fit the grid's row event signatures. Because RowsAdded is
        /// subscribed, filling the grid in SetMetadata also raises the handler once for each added
        /// row.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            this.boundingPolygon1.SubscribeToChangeData(new EventHandler(handler.Invoke));
            this.geoBoundingBox1.SubscribeToChangeData(new EventHandler(handler.Invoke));
            this.geographicDescription1.SubscribeToChangeData(new EventHandler(handler.Invoke));
            this.dataGridView1.RowsAdded += new DataGridViewRowsAddedEventHandler(handler.Invoke);
            this.dataGridView1.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler.Invoke);
            this.temporalExtent1.SubscribeToChangeData(handler);
        }
    }
}
