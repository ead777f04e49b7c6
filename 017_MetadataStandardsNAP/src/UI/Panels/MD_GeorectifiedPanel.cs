/*
 * Edits georectified grid metadata in a WinForms panel that adds fields to the generic grid
 * spatial representation panel: check point, corner and center points, pixel orientation and
 * transformation dimensions. SetMetadata clears the controls, lets the base panel load the shared
 * grid fields, then fills this panel's controls. GetMetadata reads the base fields back and builds
 * a new MD_Georectified from them plus these controls. InitHelpProvider and SubscribeToChangeData
 * extend the base versions to cover the added controls. InitializeComponent must run first, as the
 * constructor does, because the other members use the controls it creates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_GeorectifiedPanel : MD_GridSpatialRepresentationPanel
    {
        private System.ComponentModel.IContainer components;
        private Label CPD_label;
        private TextBox CPD_textBox;
        private CheckBox CPA_checkBox;
        private GroupBox checkPoint_groupBox;
        private GroupBox points_groupBox;
        private DataGridView CP_dataGridView;
        private Label CP_label;
        private DataGridViewTextBoxColumn CP_posColumn;
        private DataGridViewTextBoxColumn CP_coordinatesColumn;
        private Label CCP_label;
        private TextBox CCP_textBox;
        private TextBox CCC_textBox;
        private Label CCC_label;
        private Label PIP_label;
        private ComboBox PIP_comboBox;
        private GroupBox transformation_groupBox;
        private Label TDD_label;
        private TextBox TDD_textBox;
        private Label TDM_label1;
        private TextBox TDM_textBox1;
        private TextBox TDM_textBox2;

        public MD_GeorectifiedPanel()
        {
            InitializeComponent();

            CPD_textBox.DataBindings.Add(nameof(TextBox.Text), CPA_checkBox, nameof(CheckBox.Checked));

            // Fills the combo with the pixel orientation codes, shown by name, and selects the
            // first so GetMetadata has a selected item to cast; Cleanup restores the same index.
            ComboBoxItem<MD_PixelOrientationCode.Codes>.FillComboBox(PIP_comboBox, MD_PixelOrientationCode.GetName);
            PIP_comboBox.SelectedIndex = 0;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            CPD_textBox.Text = string.Empty;
            CPA_checkBox.Checked = false;
            CP_dataGridView.Rows.Clear();
            CCP_textBox.Text = string.Empty;
            CCC_textBox.Text = string.Empty;
            PIP_comboBox.SelectedIndex = 0;
            TDD_textBox.Text = string.Empty;
            TDM_textBox1.Text = string.Empty;
            TDM_textBox2.Text = string.Empty;
        }

        public override void SetMetadata(MD_GridSpatialRepresentation data)
        {
            // The as cast yields null when data is a grid representation of another type, so the
            // overload below throws ArgumentNullException for that case as well as for null.
            SetMetadata(data as MD_Georectified);
        }

        public void SetMetadata(MD_Georectified data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));

            // Cleanup runs first, base.Cleanup included, so values from an earlier load do not
            // remain; without it corner point rows would pile up, since the loop below only adds
            // rows.
            Cleanup();

            base.SetMetadata(data);
            
            CPD_textBox.Text = data.CheckPointDescription;
            CPA_checkBox.Checked = data.CheckPointAvailability;

            foreach (var p in data.CornerPoints)
                CP_dataGridView.Rows.Add(p.Pos, p.Coordinates);

            CCP_textBox.Text = data.CenterPoint.Pos;
            CCC_textBox.Text = data.CenterPoint.Coordinates;
            PIP_comboBox.SelectedItem = new ComboBoxItem<MD_PixelOrientationCode.Codes>(data.PointInPixel.Code);
            TDD_textBox.Text = data.TransformationDimensionDescription;

            // Only the first two mapping entries have a text box: for a list of a, b and c the
            // panel shows a and b, and GetMetadata later returns just those two.
            if (data.TransformationDimensionMapping.Count > 0)
                TDM_textBox1.Text = data.TransformationDimensionMapping[0];

            if (data.TransformationDimensionMapping.Count > 1)
                TDM_textBox2.Text = data.TransformationDimensionMapping[1];
        }

        public override MD_GridSpatialRepresentation GetMetadata()
        {
            // The base result supplies the shared grid fields, which are copied onto a new
            // MD_Georectified; everything else is read from this panel's controls.
            var data = base.GetMetadata();

            var md = new MD_Georectified();
            md.NumberOfDimensions = data.NumberOfDimensions;
            md.AxisDimensionProperties = data.AxisDimensionProperties;
            md.CellGeometry = data.CellGeometry;
            md.TransformationParameterAvailability = data.TransformationParameterAvailability;
            md.CheckPointDescription = CPD_textBox.Text;
            md.CheckPointAvailability = new NapBoolean(CPA_checkBox.Checked);

            foreach (DataGridViewRow row in CP_dataGridView.Rows)
            {
                // Skips the grid's placeholder row for new input, which would otherwise add an
                // empty corner point; an empty cell becomes null through the as cast.
                if (row.IsNewRow) continue;

                md.CornerPoints.Add(new GM_Point(row.Cells[0].Value as string,
                                                 row.Cells[1].Value as string));
            }

            md.CenterPoint.Pos = CCP_textBox.Text;
            md.CenterPoint.Coordinates = CCC_textBox.Text;
            md.PointInPixel = new MD_PixelOrientationCode(((ComboBoxItem<MD_PixelOrientationCode.Codes>)PIP_comboBox.SelectedItem).Value);
            md.TransformationDimensionDescription = TDD_textBox.Text;

            // Empty boxes are left out, so two empty boxes give an empty list, and a filled second
            // box under an empty first one becomes entry 0.
            if (string.IsNullOrEmpty(TDM_textBox1.Text) == false)
                md.TransformationDimensionMapping.Add(TDM_textBox1.Text);

            if (string.IsNullOrEmpty(TDM_textBox2.Text) == false)
                md.TransformationDimensionMapping.Add(TDM_textBox2.Text);

            return md;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            base.InitHelpProvider(helper);

            helper.InitHelpText(CPD_label, CPD_textBox, Resources.georectifiedpanel_CPD);
            helper.InitHelpText(CPA_checkBox, Resources.georectifiedpanel_CPA);
            helper.InitHelpText(CP_label, CP_dataGridView, Resources.georectifiedpanel_CP);
            helper.InitHelpText(CCP_label, CCP_textBox, Resources.georectifiedpanel_CCP);
            helper.InitHelpText(CCC_label, CCC_textBox, Resources.georectifiedpanel_CCP);
            helper.InitHelpText(PIP_label, PIP_comboBox, Resources.georectifiedpanel_PIP);
            helper.InitHelpText(TDD_label, TDD_textBox, Resources.georectifiedpanel_TDD);
            helper.InitHelpText(TDM_label1, TDM_textBox1, Resources.georectifiedpanel_TDM);
            helper.InitHelpText(TDM_textBox2, Resources.georectifiedpanel_TDM);
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            base.SubscribeToChangeData(handler);

            CPD_textBox.TextChanged += handler;
            CPA_checkBox.CheckedChanged += handler;
            // Grid events use their own delegate types, so the handler is attached through its
            // Invoke method group, which converts to each of them; editing, adding and removing
            // rows all notify.
            CP_dataGridView.CellValueChanged += handler.Invoke;
            CP_dataGridView.RowsAdded += handler.Invoke;
            CP_dataGridView.RowsRemoved += handler.Invoke;
            CCP_textBox.TextChanged += handler;
            CCC_textBox.TextChanged += handler;
            PIP_comboBox.SelectedIndexChanged += handler;
            TDD_textBox.TextChanged += handler;
            TDM_textBox1.TextChanged += handler;
            TDM_textBox2.TextChanged += handler;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the component container when disposing managed resources, then lets the
            // base class finish.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls inside three group boxes, taking texts and positions from the
        /// panel's resources, with layout suspended until all are added. The SetChildIndex calls
        /// bring the group boxes to the front, checkPoint_groupBox last, at index 0.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_GeorectifiedPanel));
            CPD_label = new Label();
            CPD_textBox = new TextBox();
            CPA_checkBox = new CheckBox();
            checkPoint_groupBox = new GroupBox();
            points_groupBox = new GroupBox();
            PIP_comboBox = new ComboBox();
            PIP_label = new Label();
            CCC_textBox = new TextBox();
            CCC_label = new Label();
            CCP_textBox = new TextBox();
            CCP_label = new Label();
            CP_dataGridView = new DataGridView();
            CP_posColumn = new DataGridViewTextBoxColumn();
            CP_coordinatesColumn = new DataGridViewTextBoxColumn();
            CP_label = new Label();
            transformation_groupBox = new GroupBox();
            TDM_textBox2 = new TextBox();
            TDM_textBox1 = new TextBox();
            TDM_label1 = new Label();
            TDD_label = new Label();
            TDD_textBox = new TextBox();
            checkPoint_groupBox.SuspendLayout();
            points_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)CP_dataGridView).BeginInit();
            transformation_groupBox.SuspendLayout();
            SuspendLayout();
            // 
            // CPD_label
            // 
            resources.ApplyResources(CPD_label, "CPD_label");
            CPD_label.Name = "CPD_label";
            // 
            // CPD_textBox
            // 
            resources.ApplyResources(CPD_textBox, "CPD_textBox");
            CPD_textBox.Name = "CPD_textBox";
            // 
            // CPA_checkBox
            // 
            resources.ApplyResources(CPA_checkBox, "CPA_checkBox");
            CPA_checkBox.Name = "CPA_checkBox";
            CPA_checkBox.UseVisualStyleBackColor = true;
            // 
            // checkPoint_groupBox
            // 
            resources.ApplyResources(checkPoint_groupBox, "checkPoint_groupBox");
            checkPoint_groupBox.Controls.Add(CPD_textBox);
            checkPoint_groupBox.Controls.Add(CPD_label);
            checkPoint_groupBox.Controls.Add(CPA_checkBox);
            checkPoint_groupBox.Name = "checkPoint_groupBox";
            checkPoint_groupBox.TabStop = false;
            // 
            // points_groupBox
            // 
            resources.ApplyResources(points_groupBox, "points_groupBox");
            points_groupBox.Controls.Add(PIP_comboBox);
            points_groupBox.Controls.Add(PIP_label);
            points_groupBox.Controls.Add(CCC_textBox);
            points_groupBox.Controls.Add(CCC_label);
            points_groupBox.Controls.Add(CCP_textBox);
            points_groupBox.Controls.Add(CCP_label);
            points_groupBox.Controls.Add(CP_dataGridView);
            points_groupBox.Controls.Add(CP_label);
            points_groupBox.Name = "points_groupBox";
            points_groupBox.TabStop = false;
            // 
            // PIP_comboBox
            // 
            resources.ApplyResources(PIP_comboBox, "PIP_comboBox");
            PIP_comboBox.FormattingEnabled = true;
            PIP_comboBox.Name = "PIP_comboBox";
            // 
            // PIP_label
            // 
            resources.ApplyResources(PIP_label, "PIP_label");
            PIP_label.Name = "PIP_label";
            // 
            // CCC_textBox
            // 
            resources.ApplyResources(CCC_textBox, "CCC_textBox");
            CCC_textBox.Name = "CCC_textBox";
            // 
            // CCC_label
            // 
            resources.ApplyResources(CCC_label, "checkPoint_groupBox");
            CCC_label.Name = "checkPoint_groupBox";
            // 
            // CCP_textBox
            // 
            resources.ApplyResources(CCP_textBox, "CCP_textBox");
            CCP_textBox.Name = "CCP_textBox";
            // 
            // CCP_label
            // 
            resources.ApplyResources(CCP_label, "CCP_label");
            CCP_label.Name = "CCP_label";
            // 
            // CP_dataGridView
            // 
            resources.ApplyResources(CP_dataGridView, "CP_dataGridView");
            CP_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            CP_dataGridView.Columns.AddRange(new DataGridViewColumn[] { CP_posColumn, CP_coordinatesColumn });
            CP_dataGridView.Name = "CP_dataGridView";
            // 
            // CP_posColumn
            // 
            resources.ApplyResources(CP_posColumn, "CP_posColumn");
            CP_posColumn.Name = "CP_posColumn";
            // 
            // CP_coordinatesColumn
            // 
            CP_coordinatesColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(CP_coordinatesColumn, "CP_coordinatesColumn");
            CP_coordinatesColumn.Name = "CP_coordinatesColumn";
            // 
            // CP_label
            // 
            resources.ApplyResources(CP_label, "CP_label");
            CP_label.Name = "CP_label";
            // 
            // transformation_groupBox
            // 
            resources.ApplyResources(transformation_groupBox, "transformation_groupBox");
            transformation_groupBox.Controls.Add(TDM_textBox1);
            transformation_groupBox.Controls.Add(TDD_textBox);
            transformation_groupBox.Controls.Add(TDM_textBox2);
            transformation_groupBox.Controls.Add(TDM_label1);
            transformation_groupBox.Controls.Add(TDD_label);
            transformation_groupBox.Name = "transformation_groupBox";
            transformation_groupBox.TabStop = false;
            // 
            // TDM_textBox2
            // 
            resources.ApplyResources(TDM_textBox2, "TDM_textBox2");
            TDM_textBox2.Name = "TDM_textBox2";
            // 
            // TDM_textBox1
            // 
            resources.ApplyResources(TDM_textBox1, "TDM_textBox1");
            TDM_textBox1.Name = "TDM_textBox1";
            // 
            // TDM_label1
            // 
            resources.ApplyResources(TDM_label1, "TDM_label1");
            TDM_label1.Name = "TDM_label1";
            // 
            // TDD_label
            // 
            resources.ApplyResources(TDD_label, "TDD_label");
            TDD_label.Name = "TDD_label";
            // 
            // TDD_textBox
            // 
            resources.ApplyResources(TDD_textBox, "TDD_textBox");
            TDD_textBox.Name = "TDD_textBox";
            // 
            // MD_GeorectifiedPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(checkPoint_groupBox);
            Controls.Add(points_groupBox);
            Controls.Add(transformation_groupBox);
            Name = "MD_GeorectifiedPanel";
            Controls.SetChildIndex(transformation_groupBox, 0);
            Controls.SetChildIndex(points_groupBox, 0);
            Controls.SetChildIndex(checkPoint_groupBox, 0);
            checkPoint_groupBox.ResumeLayout(false);
            checkPoint_groupBox.PerformLayout();
            points_groupBox.ResumeLayout(false);
            points_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)CP_dataGridView).EndInit();
            transformation_groupBox.ResumeLayout(false);
            transformation_groupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
