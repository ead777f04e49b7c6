/*
 * A metadata editor panel for grid spatial representations. A list panel hands a nested item panel
 * to its base class and moves the whole list to and from a MetadataManager. The item panel copies
 * one MD_GridSpatialRepresentation into its controls and builds a new one back from them. It shows
 * the number of dimensions, a grid of axis dimensions, a cell-geometry code and a
 * transformation-parameter flag. SetMetadata always calls Cleanup first, and the same controls
 * raise the events wired by SubscribeToChangeData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Grid spatial representation")]
    public class MD_GridSpatialRepresentationListPanel : CollectionBasePanel<ListableAbstractData, MD_GridSpatialRepresentation>
    {
        /// <summary>
        /// The single item panel passed to the base edits whichever list entry is selected; this
        /// class only supplies captions and the manager accessors.
        /// </summary>
        public MD_GridSpatialRepresentationListPanel()
            : base(new MD_GridSpatialRepresentationPanel())
        {
            ComboBoxCaption = Resources.MD_GridSpatialRepresentationCaption;
            ComboBoxItemCaption = Resources.MD_GridSpatialRepresentationItemCaption;

            ComboBoxHelp = Resources.MD_GridSpatialRepresentationHelp;
            NewItemText = Resources.MD_GridSpatialRepresentationAdd;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMD_GridSpatialRepresentationList();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // Any value that is not a ListableAbstractData reaches the manager as null through the
            // as-cast.
            manager.SetMD_GridSpatialRepresentationList(data as ListableAbstractData);
        }
    }

    public class MD_GridSpatialRepresentationPanel : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label labelNumberOfDimensions;
        private ObriNo.UI.Controls.NumericTextBox numericTextBoxNumberOfDimensions;
        private Label labelCellGeometry;
        private ComboBox comboBoxCellGeometry;
        private Label labelAxisDimensionProperties;
        private DataGridView dataGridViewAxisDimensionProperties;

        private System.Windows.Forms.CheckBox checkBoxTransformationParameterAvailability;

        private DataGridViewComboBoxColumn dataGridViewComboBoxColumnDimensionName;
        private DataGridViewNumericColumn dataGridViewNumericColumnDimensionSize;
        private DataGridViewNumericColumn dataGridViewNumericColumnResolution;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumnUom;


        /// <summary>
        /// Dimension-name cells hold MD_DimensionNameTypeCode.Codes values, because the column is
        /// filled from that enum type.
        /// </summary>
        public MD_GridSpatialRepresentationPanel()
        {
            InitializeComponent();

            ComboBoxItem<MD_CellGeometryCode.Codes>.FillComboBox(comboBoxCellGeometry, MD_CellGeometryCode.GetName);

            // The combo box is sorted and uses DropDownList, so index 0 is the first entry in
            // sorted caption order, not necessarily the first enum value.
            comboBoxCellGeometry.SelectedIndex = 0;

            IxdaVan.DialogFactory.FillComboBoxColumn(dataGridViewComboBoxColumnDimensionName, typeof(MD_DimensionNameTypeCode.Codes));

            // Pre-fills the name cell of the grid's first row with the first code.
            dataGridViewAxisDimensionProperties.Rows[0].Cells[0].Value = dataGridViewComboBoxColumnDimensionName.Items[0];
        }

        public virtual void Cleanup()
        {
            numericTextBoxNumberOfDimensions.Value = 0;            
            dataGridViewAxisDimensionProperties.Rows.Clear();

            // Rows[0] must exist right after Clear, so this relies on the grid keeping its new-row
            // placeholder.
            dataGridViewAxisDimensionProperties.Rows[0].Cells[0].Value = dataGridViewComboBoxColumnDimensionName.Items[0];

            comboBoxCellGeometry.SelectedIndex = 0;
            checkBoxTransformationParameterAvailability.Checked = false;
        }

        public virtual void SetMetadata(MD_GridSpatialRepresentation data)
        {
            // Resetting first means a null argument leaves the panel in its empty default state.
            Cleanup();
            if (data == null) return;

            // These Rows.Add calls and the selection changes below raise the events wired in
            // SubscribeToChangeData, so a subscribed handler also runs while data is loaded.
            numericTextBoxNumberOfDimensions.Value = (int)data.NumberOfDimensions;

            foreach (MD_Dimension item in data.AxisDimensionProperties)
                dataGridViewAxisDimensionProperties.Rows.Add(
                    item.DimensionName.Code,
                    item.DimensionSize.Value,
                    item.Resolution.Value,
                    item.Resolution.Uom);

            // The new wrapper only selects an entry if ComboBoxItem treats items with the same
            // code as equal.
            comboBoxCellGeometry.SelectedItem = new ComboBoxItem<MD_CellGeometryCode.Codes>(data.CellGeometry.Code);
            checkBoxTransformationParameterAvailability.Checked = (bool)data.TransformationParameterAvailability;
        }

        /// <summary>
        /// Returns a new object on each call; the panel keeps no reference to it.
        /// </summary>
        public virtual MD_GridSpatialRepresentation GetMetadata()
        {
            MD_GridSpatialRepresentation data = new MD_GridSpatialRepresentation();

            data.NumberOfDimensions = new NapInteger((int)numericTextBoxNumberOfDimensions.Value);

            foreach (System.Windows.Forms.DataGridViewRow item in dataGridViewAxisDimensionProperties.Rows)
            {
                // Skips the uncommitted placeholder row, so it never becomes a dimension.
                if (item.IsNewRow) continue;
                MD_Dimension dimension = new MD_Dimension();

                // The unboxing cast needs a Codes value in the cell;
                // DataGridViewAxisDimensionPropertiesUserAddedRow puts one there for rows the user
                // adds.
                dimension.DimensionName = new MD_DimensionNameTypeCode((MD_DimensionNameTypeCode.Codes)(item.Cells[0].Value));
                // Convert.ToInt32 turns an empty (null) cell into 0, so a blank size is stored as
                // 0.
                dimension.DimensionSize = new NapInteger(Convert.ToInt32(item.Cells[1].Value));
                dimension.Resolution.Value = Convert.ToDouble(item.Cells[2].Value);
                // Anything other than a string, including an empty cell, gives a null unit.
                dimension.Resolution.Uom = item.Cells[3].Value as string;

                data.AxisDimensionProperties.Add(dimension);
            }

            data.CellGeometry = new MD_CellGeometryCode(((ComboBoxItem<MD_CellGeometryCode.Codes>)(comboBoxCellGeometry.SelectedItem)).Value);
            data.TransformationParameterAvailability = new NapBoolean(checkBoxTransformationParameterAvailability.Checked);

            return data;
        }

        public virtual void InitHelpProvider(HelpProvider helper)
        {
            // The grid entry below passes one help text per column, in column order: name, size,
            // resolution, unit.
            if (helper == null) throw new ArgumentNullException("helper");
            
            Gui.InitHelpText(helper, labelNumberOfDimensions, numericTextBoxNumberOfDimensions, Resources.MD_GridSpatialRepresentationNumberOfDimensionsHelp);

            Gui.InitHelpText(helper, labelAxisDimensionProperties, dataGridViewAxisDimensionProperties, Resources.MD_GridSpatialRepresentationAxisDimensionPropertiesHelp);
            Gui.InitHelpText(helper, dataGridViewAxisDimensionProperties, Resources.MD_GridSpatialRepresentationAxisDimensionPropertiesHelp,
                Resources.MD_GridSpatialRepresentationAxisDimensionPropertiesDimensionNameHelp,
                Resources.MD_GridSpatialRepresentationAxisDimensionPropertiesDimensionSizeHelp,
                Resources.MD_GridSpatialRepresentationAxisDimensionPropertiesResolutionHelp,
                Resources.MD_GridSpatialRepresentationAxisDimensionPropertiesResolutionUomHelp);

            Gui.InitHelpText(helper, labelCellGeometry, comboBoxCellGeometry, Resources.MD_GridSpatialRepresentationCellGeometryHelp);

            Gui.InitHelpText(helper, checkBoxTransformationParameterAvailability, Resources.MD_GridSpatialRepresentationTransformationParameterAvailabilityHelp);
        }

        /// <summary>
        /// Wraps one handler in each event's own delegate type, so a single callback sees every
        /// edit: value, row add or remove, cell change, selection or check.
        /// </summary>
        public virtual void SubscribeToChangeData(EventHandler handler)
        {
            numericTextBoxNumberOfDimensions.ValueChanged += new System.EventHandler<System.EventArgs>(handler);            
            dataGridViewAxisDimensionProperties.RowsAdded += new DataGridViewRowsAddedEventHandler(handler);
            comboBoxCellGeometry.SelectedIndexChanged += handler;
            checkBoxTransformationParameterAvailability.CheckedChanged += handler;
            dataGridViewAxisDimensionProperties.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler);
            dataGridViewAxisDimensionProperties.CellValueChanged += new DataGridViewCellEventHandler(handler);
        }

        private void DataGridViewAxisDimensionPropertiesUserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Gives each row the user starts a default dimension name, so committed rows carry a
            // code for GetMetadata.
            e.Row.Cells[0].Value = dataGridViewComboBoxColumnDimensionName.Items[0];
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MD_GridSpatialRepresentationPanel));
            this.labelNumberOfDimensions = new System.Windows.Forms.Label();
            this.numericTextBoxNumberOfDimensions = new ObriNo.UI.Controls.NumericTextBox();
            this.labelCellGeometry = new System.Windows.Forms.Label();
            this.comboBoxCellGeometry = new System.Windows.Forms.ComboBox();
            this.labelAxisDimensionProperties = new System.Windows.Forms.Label();
            this.dataGridViewAxisDimensionProperties = new System.Windows.Forms.DataGridView();
            this.dataGridViewComboBoxColumnDimensionName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewNumericColumnDimensionSize = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewNumericColumn();
            this.dataGridViewNumericColumnResolution = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewNumericColumn();
            this.dataGridViewTextBoxColumnUom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.checkBoxTransformationParameterAvailability = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAxisDimensionProperties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelNumberOfDimensions
            // 
            resources.ApplyResources(this.labelNumberOfDimensions, "labelNumberOfDimensions");
            this.labelNumberOfDimensions.Name = "labelNumberOfDimensions";
            // 
            // numericTextBoxNumberOfDimensions
            // 
            resources.ApplyResources(this.numericTextBoxNumberOfDimensions, "numericTextBoxNumberOfDimensions");
            this.numericTextBoxNumberOfDimensions.IntegerOnly = true;
            this.numericTextBoxNumberOfDimensions.MinValue = 0;
            this.numericTextBoxNumberOfDimensions.Name = "numericTextBoxNumberOfDimensions";
            this.numericTextBoxNumberOfDimensions.Value = 0;
            // 
            // labelCellGeometry
            // 
            resources.ApplyResources(this.labelCellGeometry, "labelCellGeometry");
            this.labelCellGeometry.Name = "labelCellGeometry";
            // 
            // comboBoxCellGeometry
            // 
            resources.ApplyResources(this.comboBoxCellGeometry, "comboBoxCellGeometry");
            this.comboBoxCellGeometry.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxCellGeometry.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxCellGeometry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCellGeometry.FormattingEnabled = true;
            this.comboBoxCellGeometry.Name = "comboBoxCellGeometry";
            this.comboBoxCellGeometry.Sorted = true;
            // 
            // labelAxisDimensionProperties
            // 
            resources.ApplyResources(this.labelAxisDimensionProperties, "labelAxisDimensionProperties");
            this.labelAxisDimensionProperties.Name = "labelAxisDimensionProperties";
            // 
            // dataGridViewAxisDimensionProperties
            // 
            resources.ApplyResources(this.dataGridViewAxisDimensionProperties, "dataGridViewAxisDimensionProperties");
            this.dataGridViewAxisDimensionProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAxisDimensionProperties.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewComboBoxColumnDimensionName,
            this.dataGridViewNumericColumnDimensionSize,
            this.dataGridViewNumericColumnResolution,
            this.dataGridViewTextBoxColumnUom});
            this.dataGridViewAxisDimensionProperties.Name = "dataGridViewAxisDimensionProperties";
            this.dataGridViewAxisDimensionProperties.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.DataGridViewAxisDimensionPropertiesUserAddedRow);
            // 
            // dataGridViewComboBoxColumnDimensionName
            // 
            resources.ApplyResources(this.dataGridViewComboBoxColumnDimensionName, "dataGridViewComboBoxColumnDimensionName");
            this.dataGridViewComboBoxColumnDimensionName.Name = "dataGridViewComboBoxColumnDimensionName";
            // 
            // dataGridViewNumericColumnDimensionSize
            // 
            resources.ApplyResources(this.dataGridViewNumericColumnDimensionSize, "dataGridViewNumericColumnDimensionSize");
            this.dataGridViewNumericColumnDimensionSize.Name = "dataGridViewNumericColumnDimensionSize";
            // 
            // dataGridViewNumericColumnResolution
            // 
            resources.ApplyResources(this.dataGridViewNumericColumnResolution, "dataGridViewNumericColumnResolution");
            this.dataGridViewNumericColumnResolution.Name = "dataGridViewNumericColumnResolution";
            this.dataGridViewNumericColumnResolution.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewNumericColumnResolution.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dataGridViewTextBoxColumnUom
            // 
            this.dataGridViewTextBoxColumnUom.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumnUom, "dataGridViewTextBoxColumnUom");
            this.dataGridViewTextBoxColumnUom.Name = "dataGridViewTextBoxColumnUom";
            // 
            // checkBoxTransformationParameterAvailability
            // 
            resources.ApplyResources(this.checkBoxTransformationParameterAvailability, "checkBoxTransformationParameterAvailability");
            this.checkBoxTransformationParameterAvailability.Name = "checkBoxTransformationParameterAvailability";
            this.checkBoxTransformationParameterAvailability.UseVisualStyleBackColor = true;
            // 
            // MD_GridSpatialRepresentationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxTransformationParameterAvailability);
            this.Controls.Add(this.dataGridViewAxisDimensionProperties);
            this.Controls.Add(this.labelAxisDimensionProperties);
            this.Controls.Add(this.comboBoxCellGeometry);
            this.Controls.Add(this.labelCellGeometry);
            this.Controls.Add(this.numericTextBoxNumberOfDimensions);
            this.Controls.Add(this.labelNumberOfDimensions);
            this.Name = "MD_GridSpatialRepresentationPanel";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAxisDimensionProperties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
