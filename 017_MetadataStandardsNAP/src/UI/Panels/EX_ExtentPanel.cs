/*
 * Edits a metadata extent using a description box, a grid with one row per extent, and six
 * sub-panels. Each row holds its extent type as the text of a combo-box cell and its extent object
 * in the row Tag. SetMetadata fills the grid from the geographic, temporal and vertical element
 * lists. Selecting a row calls DisplayModifiedExtent, which first writes the panel being left back
 * into the previous row's Tag through UpdateModifiedExtent. It then loads the new row's extent
 * into the matching panel, which is the only one shown and enabled. GetMetadata saves the visible
 * panel once more and sorts the rows back into the three lists by their type text.
 */
using System;
using MetadataEditor.Common.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Extent
    /// </summary>
    public class EX_ExtentPanel : UserControl
    {
        // Positions of the extent types in the extent type combo box
        private const int BoundingPolygonIndex = 0;
        /// <summary>
        /// These indexes must follow the order of the items added to c_eX_ExtentType in
        /// InitializeComponent, e.g. index 4 is "Spatial / Temporal extent". Rows are matched by
        /// the item at each index, so reordering the items without changing these values would file
        /// extents under the wrong type.
        /// </summary>
        private const int GeographicBoundingBoxIndex = 1;
        private const int GeographicDescriptionIndex = 2;
        private const int TemporalExtentIndex = 3;
        private const int SpatialTemporalExtentIndex = 4;
        private const int EX_VerticalExtentIndex = 5;

        /// <summary>
        /// Builds the sub-panel list after InitializeComponent has created the panels. The list
        /// order is not tied to the index constants, because panels are matched by reference when
        /// one is chosen.
        /// </summary>
        public EX_ExtentPanel()
        {
            this.InitializeComponent();

            // Initialize the control's data
            this.m_extentPanels = new List<Control>();
            this.m_extentPanels.Add(this.m_boundingPolygon);
            this.m_extentPanels.Add(this.m_geographicBoundingBox);
            this.m_extentPanels.Add(this.m_geographicDescription);
            this.m_extentPanels.Add(this.m_temporalExtent);
            this.m_extentPanels.Add(this.m_spatialTemporalExtent);
            this.m_extentPanels.Add(this.m_verticalExtent);
        }

        #region Interface implementation
        /// <summary>
        /// m_currentRow is cleared before the rows go, so the DisplayModifiedExtent(null) call
        /// below has no row to save into and only hides and disables every sub-panel.
        /// </summary>
        public void Cleanup()
        {
            this.m_currentRow = null;

            // Cleanup the controls
            this.m_extentDescription.Text = string.Empty;

            // Cleanup extent list
            this.m_extentList.Rows.Clear();

            // Hide all extent panels
            this.DisplayModifiedExtent(null);
        }

        // Get display data and dispatch to controls
        public void SetMetadata(EX_Extent data)
        {
            // The data can't be null
            if (data == null) throw new ArgumentNullException("data");
            // Clearing first removes rows left from a previous call and stops the old current row
            // from being written back.
            this.Cleanup();

            // Set the extent list
            this.m_handleRowsAdded = true;

            // Set the extent description
            this.m_extentDescription.Text = (string)data.Description;

            // Populate geographic extent references
            foreach (EX_GeographicExtent extentReference in data.GeographicElement)
            {
                // The row value is the combo item text for the extent's kind and the extent object
                // goes in the Tag. A geographic extent of any other subclass gets no row, so
                // GetMetadata will not return it.
                int index;
                if (extentReference is EX_BoundingPolygon)
                {
                    index = this.m_extentList.Rows.Add(this.c_eX_ExtentType.Items[EX_ExtentPanel.BoundingPolygonIndex]);
                }
                else if (extentReference is EX_GeographicBoundingBox)
                {
                    index = this.m_extentList.Rows.Add(this.c_eX_ExtentType.Items[EX_ExtentPanel.GeographicBoundingBoxIndex]);
                }
                else if (extentReference is EX_GeographicDescription)
                {
                    index = this.m_extentList.Rows.Add(this.c_eX_ExtentType.Items[EX_ExtentPanel.GeographicDescriptionIndex]);
                }
                else continue;

                this.m_extentList.Rows[index].Tag = extentReference;
            }

            // Populate temporal extent references
            foreach (EX_TemporalExtent extentReference in data.TemporalElement)
            {
                int index;
                // EX_SpatialTemporalExtent is tested first; any other temporal extent, including
                // the base type, is listed as a plain temporal extent.
                if (extentReference is EX_SpatialTemporalExtent)
                {
                    index = this.m_extentList.Rows.Add(this.c_eX_ExtentType.Items[EX_ExtentPanel.SpatialTemporalExtentIndex]);
                }
                else
                {
                    index = this.m_extentList.Rows.Add(this.c_eX_ExtentType.Items[EX_ExtentPanel.TemporalExtentIndex]);
                }

                this.m_extentList.Rows[index].Tag = extentReference;
            }

            // Populate vertical extent references
            foreach (EX_VerticalExtent extentReference in data.VerticalElement)
            {
                int index = this.m_extentList.Rows.Add(this.c_eX_ExtentType.Items[EX_ExtentPanel.EX_VerticalExtentIndex]);
                this.m_extentList.Rows[index].Tag = extentReference;
            }

            // Selection handling was off while rows were added, so adding rows loaded no panel. It
            // is turned back on before the first row is selected so that this selection displays
            // the row's extent.
            this.m_handleRowsAdded = false;

            // Select the first extent
            if (this.m_extentList.Rows.Count > 0)
            {
                // With MultiSelect off, row 0 becomes the only selected row, and the
                // SelectionChanged handler loads its extent into the matching panel.
                this.m_extentList.ClearSelection();
                this.m_extentList.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// UpdateModifiedExtent runs first so edits still in the visible panel reach the current
        /// row's Tag before the rows are read. Rows are sorted into lists by their type text, not
        /// by the Tag's runtime type. A Tag of a type the list does not take is added as null by
        /// the as casts.
        /// </summary>
        public EX_Extent GetMetadata()
        {
            EX_Extent data = new EX_Extent();
            this.UpdateModifiedExtent();
            data.Description = (NapString)this.m_extentDescription.Text;

            foreach (DataGridViewRow row in this.m_extentList.Rows)
            {
                // Skips the grid's placeholder row for new entries.
                if (row.IsNewRow) continue;

                string extentType = row.Cells[0].Value as string;
                // A row whose type cell holds no string, such as a row added by the user with no
                // type picked yet, is left out of the result.
                if (extentType != null)
                {
                    if (extentType.Equals(this.c_eX_ExtentType.Items[EX_ExtentPanel.BoundingPolygonIndex]) ||
                        extentType.Equals(this.c_eX_ExtentType.Items[EX_ExtentPanel.GeographicBoundingBoxIndex]) ||
                        extentType.Equals(this.c_eX_ExtentType.Items[EX_ExtentPanel.GeographicDescriptionIndex]))
                    {
                        data.GeographicElement.Add(row.Tag as EX_GeographicExtent);
                    }

                    else if (extentType.Equals(this.c_eX_ExtentType.Items[EX_ExtentPanel.TemporalExtentIndex]) ||
                             extentType.Equals(this.c_eX_ExtentType.Items[EX_ExtentPanel.SpatialTemporalExtentIndex]))
                    {
                        data.TemporalElement.Add(row.Tag as EX_TemporalExtent);
                    }

                    else if (extentType.Equals(this.c_eX_ExtentType.Items[EX_ExtentPanel.EX_VerticalExtentIndex]))
                    {
                        data.VerticalElement.Add(row.Tag as EX_VerticalExtent);
                    }
                }
            }

            return data;
        }
        #endregion

        #region Intitialize controls
        /// <summary>
        /// Sets help for the description field here and hands the same provider to each of the six
        /// sub-panels.
        /// </summary>
        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, this.labelExtentDescription, this.m_extentDescription, Resources.NAP_ExtentDescriptionHelp);
            this.m_boundingPolygon.InitHelpProvider(helper);
            this.m_geographicBoundingBox.InitHelpProvider(helper);
            this.m_geographicDescription.InitHelpProvider(helper);
            this.m_temporalExtent.InitHelpProvider(helper);
            m_spatialTemporalExtent.InitHelpProvider(helper);
            this.m_verticalExtent.InitHelpProvider(helper);
        }

        /// <summary>
        /// Subscribe to changes events for providing on the fly validation
        /// </summary>
        /// <param name="handler">Event handler to add</param>
        public void SubscribeToChangeData(EventHandler handler)
        {
            // User input/change events
            this.m_extentDescription.TextChanged += handler;
            this.m_boundingPolygon.SubscribeToChangeData(handler);
            this.m_verticalExtent.SubscribeToChangeData(handler);
            this.m_spatialTemporalExtent.SubscribeToChangeData(handler);
            this.m_geographicDescription.SubscribeToChangeData(handler);
            this.m_geographicBoundingBox.SubscribeToChangeData(handler);
            this.m_temporalExtent.SubscribeToChangeData(handler);

            // Events related to extent list changes
            this.m_extentList.RowsAdded += handler.Invoke;
            // handler.Invoke is used as a method group so the EventHandler fits the grid's row
            // event delegates. Adding or removing rows, like RowsAdded above, also raises the
            // change callback.
            this.m_extentList.RowsRemoved += handler.Invoke;
        }

        /// <summary>
        /// Subscribe to the begin and end init events
        /// </summary>
        public void SubscribeBeginEndInit(Action beginInit, Action endInit)
        {
            // The callbacks are kept for DisplayModifiedExtent, which brackets every panel switch
            // with them. Only the spatial/temporal sub-panel receives them as well.
            this.m_beginInit = beginInit;
            this.m_spatialTemporalExtent.SubscribeBeginEndInit(beginInit, endInit);
            this.m_endInit = endInit;
        }
        #endregion

        /// <summary>
        /// True only while SetMetadata adds rows. While it is true, selection changes do not switch
        /// or save panels.
        /// </summary>
        private bool m_handleRowsAdded;

        #region Control event handlers
        /// <summary>
        /// Shows the extent of the single selected row, or hides all panels when no row is
        /// selected.
        /// </summary>
        private void m_extentList_SelectionChanged(object sender, EventArgs e)
        {
            if (!this.m_handleRowsAdded)
            {
                if (this.m_extentList.SelectedRows.Count > 0)
                {
                    this.DisplayModifiedExtent(this.m_extentList.SelectedRows[0]);
                }
                else
                {
                    this.DisplayModifiedExtent(null);
                }
            }
        }

        private void m_extentList_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.m_extentList.IsCurrentCellDirty)
            {
                // Commits a combo-box choice at once instead of when the cell loses focus, so the
                // cell value already holds the new type text. The selection handler is called
                // directly because the selected row itself has not changed, and this switches the
                // panel as soon as a type is picked.
                this.m_extentList.CommitEdit(DataGridViewDataErrorContexts.Commit);
                this.m_extentList_SelectionChanged(sender, e);
            }
        }
        #endregion
        /// <summary>
        /// Row whose extent is shown in the enabled panel. UpdateModifiedExtent writes the panel's
        /// data back into this row's Tag.
        /// </summary>
        private DataGridViewRow m_currentRow;

        /// <summary>
        /// Set by SubscribeBeginEndInit and null until then, in which case DisplayModifiedExtent
        /// skips them.
        /// </summary>
        private Action m_beginInit;
        private Action m_endInit;

        /// <summary>
        /// Update extent being modified and disable modification of anything but the selected extent type
        /// </summary>
        /// <param name="row">The row containing the extent type combo box being modified</param>
        private void DisplayModifiedExtent(DataGridViewRow row)
        {
            // The finally block runs endInit even when a branch returns early or a panel throws,
            // so every beginInit call is matched.
            try
            {
                // The Spatial Temporal extent panel generates change events when 
                // displaying new data, which have the potential to nullify the 
                // selected Extend row and effectively prevent users from modifying
                // those entries.
                if (this.m_beginInit != null)
                {
                    this.m_beginInit();
                }

                // Store the extent being left
                this.UpdateModifiedExtent();

                // Update extent
                this.m_currentRow = row;
                // With no row, every panel is hidden and disabled and m_currentRow is null, so the
                // next UpdateModifiedExtent writes nothing.
                if (row == null)
                {
                    // Deactivate non-selected extent panels
                    foreach (Control panel in this.m_extentPanels)
                    {
                        panel.Visible = panel.Enabled = false;
                    }
                    return;
                }

                // Selected new extent type
                string extentType = row.Cells[0].Value as string;
                if (object.Equals(extentType, this.c_eX_ExtentType.Items[EX_ExtentPanel.BoundingPolygonIndex]))
                {
                    // Suppose the user changes a row from "Temporal extent" to "Vertical Extent".
                    // The temporal panel is first saved into the Tag, but the Tag then holds an
                    // EX_TemporalExtent, so the as cast gives null and a new empty extent is
                    // shown. The next UpdateModifiedExtent replaces the Tag with the vertical
                    // panel's data.
                    EX_BoundingPolygon extent = row.Tag as EX_BoundingPolygon;
                    if (extent == null) extent = new EX_BoundingPolygon();

                    // Bounding polygon panel
                    foreach (Control panel in this.m_extentPanels)
                    {
                        // Exactly one panel, compared by reference, ends up visible and enabled.
                        // Enabled is the flag UpdateModifiedExtent uses to find the panel to read
                        // back.
                        bool b = (panel == this.m_boundingPolygon);
                        panel.Visible = b;
                        panel.Enabled = b;
                    }

                    // The extent is loaded only into the panel here; the Tag is not updated until
                    // UpdateModifiedExtent reads the panel back.
                    this.m_boundingPolygon.SetMetadata(extent);
                }
                else if (object.Equals(extentType, this.c_eX_ExtentType.Items[EX_ExtentPanel.GeographicBoundingBoxIndex]))
                {
                    EX_GeographicBoundingBox extent = row.Tag as EX_GeographicBoundingBox;
                    if (extent == null) extent = new EX_GeographicBoundingBox();

                    // Geographic bounding box panel
                    foreach (Control panel in this.m_extentPanels)
                    {
                        bool b = (panel == this.m_geographicBoundingBox);
                        panel.Visible = b;
                        panel.Enabled = b;
                    }

                    this.m_geographicBoundingBox.SetMetadata(extent);
                }
                else if (object.Equals(extentType, this.c_eX_ExtentType.Items[EX_ExtentPanel.GeographicDescriptionIndex]))
                {
                    EX_GeographicDescription extent = row.Tag as EX_GeographicDescription;
                    if (extent == null) extent = new EX_GeographicDescription();

                    // Geographic description panel
                    foreach (Control panel in this.m_extentPanels)
                    {
                        bool b = (panel == this.m_geographicDescription);
                        panel.Visible = b;
                        panel.Enabled = b;
                    }

                    this.m_geographicDescription.SetMetadata(extent);
                }
                else if (object.Equals(extentType, this.c_eX_ExtentType.Items[EX_ExtentPanel.TemporalExtentIndex]))
                {
                    EX_TemporalExtent extent = row.Tag as EX_TemporalExtent;
                    if (extent == null) extent = new EX_TemporalExtent();

                    // Temporal extent panel
                    foreach (Control panel in this.m_extentPanels)
                    {
                        bool b = (panel == this.m_temporalExtent);
                        panel.Visible = b;
                        panel.Enabled = b;
                    }

                    this.m_temporalExtent.SetMetadata(extent);
                }
                else if (object.Equals(extentType, this.c_eX_ExtentType.Items[EX_ExtentPanel.SpatialTemporalExtentIndex]))
                {
                    EX_SpatialTemporalExtent extent = row.Tag as EX_SpatialTemporalExtent;
                    if (extent == null) extent = new EX_SpatialTemporalExtent();

                    // Spatial / temporal extent panel
                    foreach (Control panel in this.m_extentPanels)
                    {
                        bool b = (panel == this.m_spatialTemporalExtent);
                        panel.Visible = b;
                        panel.Enabled = b;
                    }

                    this.m_spatialTemporalExtent.SetMetadata(extent);
                }
                else if (object.Equals(extentType, this.c_eX_ExtentType.Items[EX_ExtentPanel.EX_VerticalExtentIndex]))
                {
                    EX_VerticalExtent extent = row.Tag as EX_VerticalExtent;
                    if (extent == null) extent = new EX_VerticalExtent();

                    // Vertical extent panel
                    foreach (Control panel in this.m_extentPanels)
                    {
                        bool b = (panel == this.m_verticalExtent);
                        panel.Visible = b;
                        panel.Enabled = b;
                    }

                    this.m_verticalExtent.SetMetadata(extent);
                }
                else
                {
                    // Deactivate all extent panels
                    foreach (Control panel in this.m_extentPanels)
                    {
                        // An empty or unknown type, such as a row with no type picked, leaves no
                        // panel enabled. UpdateModifiedExtent then finds nothing to read, and that
                        // row's Tag stays as it is.
                        panel.Visible = panel.Enabled = false;
                    }
                }
            }
            finally
            {
                if (this.m_endInit != null)
                {
                    this.m_endInit();
                }
            }
        }

        /// <summary>
        /// Copies the data of the first enabled sub-panel into the current row's Tag. It calls the
        /// panel's GetMetadata through ReflectionHelper, since m_extentPanels holds plain Controls.
        /// It relies on DisplayModifiedExtent leaving at most one panel enabled, and changes
        /// nothing when there is no current row or no enabled panel.
        /// </summary>
        private void UpdateModifiedExtent()
        {
            if (this.m_currentRow == null) return;

            foreach (Control panel in this.m_extentPanels)
            {
                if (panel.Enabled)
                {
                    this.m_currentRow.Tag = ReflectionHelper.InvokeMethod(panel, "GetMetadata");
                    break;
                }
            }
        }

        /// <summary>
        /// Disposes the designer component container when called with disposing true, then lets the
        /// base class dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Extent type panels
        private readonly List<Control> m_extentPanels;
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EX_ExtentPanel));
            this.labelExtentDescription = new System.Windows.Forms.Label();
            this.m_extentDescription = new System.Windows.Forms.TextBox();
            this.m_extentList = new System.Windows.Forms.DataGridView();
            this.c_eX_ExtentType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_extentPanel = new System.Windows.Forms.GroupBox();
            this.m_verticalExtent = new EX_VerticalExtentPanel();
            this.m_spatialTemporalExtent = new EX_SpatialTemporalExtentPanel();
            this.m_temporalExtent = new EX_TemporalExtentPanel();
            this.m_geographicDescription = new EX_GeographicDescriptionPanel();
            this.m_geographicBoundingBox = new EX_GeographicBoundingBoxPanel();
            this.m_boundingPolygon = new EX_BoundingPolygonPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_extentList)).BeginInit();
            this.m_extentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelExtentDescription
            // 
            resources.ApplyResources(this.labelExtentDescription, "labelExtentDescription");
            this.labelExtentDescription.Name = "labelExtentDescription";
            // 
            // m_extentDescription
            // 
            resources.ApplyResources(this.m_extentDescription, "m_extentDescription");
            this.m_extentDescription.Name = "m_extentDescription";
            // 
            // m_extentList
            // 
            resources.ApplyResources(this.m_extentList, "m_extentList");
            this.m_extentList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_extentList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.c_eX_ExtentType});
            this.m_extentList.MultiSelect = false;
            this.m_extentList.Name = "m_extentList";
            this.m_extentList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_extentList.CurrentCellDirtyStateChanged += new System.EventHandler(m_extentList_CurrentCellDirtyStateChanged);
            this.m_extentList.SelectionChanged += new System.EventHandler(this.m_extentList_SelectionChanged);
            // 
            // c_eX_ExtentType
            // 
            this.c_eX_ExtentType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.c_eX_ExtentType, "c_eX_ExtentType");
            this.c_eX_ExtentType.Items.AddRange(new object[] {
            "Bounding polygon",
            "Geographic bounding box",
            "Geographic Description",
            "Temporal extent",
            "Spatial / Temporal extent",
            "Vertical Extent"});
            this.c_eX_ExtentType.DisplayStyleForCurrentCellOnly = true;
            this.c_eX_ExtentType.Name = "c_eX_ExtentType";
            // 
            // m_extentPanel
            // 
            resources.ApplyResources(this.m_extentPanel, "m_extentPanel");
            this.m_extentPanel.Controls.Add(this.m_temporalExtent);
            this.m_extentPanel.Controls.Add(this.m_verticalExtent);
            this.m_extentPanel.Controls.Add(this.m_spatialTemporalExtent);
            this.m_extentPanel.Controls.Add(this.m_geographicDescription);
            this.m_extentPanel.Controls.Add(this.m_geographicBoundingBox);
            this.m_extentPanel.Controls.Add(this.m_boundingPolygon);
            this.m_extentPanel.Name = "m_extentPanel";
            this.m_extentPanel.TabStop = false;
            // 
            // m_verticalExtent
            // 
            resources.ApplyResources(this.m_verticalExtent, "m_verticalExtent");
            this.m_verticalExtent.Name = "m_verticalExtent";
            // 
            // m_spatialTemporalExtent
            // 
            resources.ApplyResources(this.m_spatialTemporalExtent, "m_spatialTemporalExtent");
            this.m_spatialTemporalExtent.Name = "m_spatialTemporalExtent";
            // 
            // m_temporalExtent
            // 
            resources.ApplyResources(this.m_temporalExtent, "m_temporalExtent");
            this.m_temporalExtent.Name = "m_temporalExtent";
            // 
            // m_geographicDescription
            // 
            resources.ApplyResources(this.m_geographicDescription, "m_geographicDescription");
            this.m_geographicDescription.Name = "m_geographicDescription";
            // 
            // m_geographicBoundingBox
            // 
            resources.ApplyResources(this.m_geographicBoundingBox, "m_geographicBoundingBox");
            this.m_geographicBoundingBox.Name = "m_geographicBoundingBox";
            // 
            // m_boundingPolygon
            // 
            resources.ApplyResources(this.m_boundingPolygon, "m_boundingPolygon");
            this.m_boundingPolygon.Name = "m_boundingPolygon";
            // 
            // EX_ExtentPanel
            // 
            this.Controls.Add(this.m_extentPanel);
            this.Controls.Add(this.m_extentList);
            this.Controls.Add(this.m_extentDescription);
            this.Controls.Add(this.labelExtentDescription);
            this.Name = "EX_ExtentPanel";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.m_extentList)).EndInit();
            this.m_extentPanel.ResumeLayout(false);

            // Set everything back
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Component Designer generated variables
        /// <summary>
        /// Grid with the single combo-box column c_eX_ExtentType, whose cell text is the extent
        /// type read throughout this class. MultiSelect is off and FullRowSelect is on, so
        /// SelectedRows holds at most one row.
        /// </summary>
        private DataGridView m_extentList;
        private DataGridViewComboBoxColumn c_eX_ExtentType;
        private Label labelExtentDescription;
        private TextBox m_extentDescription;
        /// <summary>
        /// Group box that holds all six sub-panels; the visibility set by DisplayModifiedExtent
        /// decides which one the user sees.
        /// </summary>
        private GroupBox m_extentPanel;
        private EX_BoundingPolygonPanel m_boundingPolygon;
        private EX_GeographicBoundingBoxPanel m_geographicBoundingBox;
        private EX_GeographicDescriptionPanel m_geographicDescription;
        private EX_TemporalExtentPanel m_temporalExtent;
        private EX_SpatialTemporalExtentPanel m_spatialTemporalExtent;
        private EX_VerticalExtentPanel m_verticalExtent;
        #endregion
    }
}
