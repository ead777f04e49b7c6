/*
 * Shows and edits the display settings of one column in an attribute grid: its alias, whether it
 * is hidden, highlighted or read-only, and its number format. The field's name, type and schema
 * details are shown read-only. The constructor resolves the field and its field info through the
 * presenter by index, and OnLoad copies their values into the controls. Edits reach the field info
 * only through ApplyChanges, which the OK and Apply buttons call. The number format is the
 * exception: the number format dialog writes it at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.AttributeInfo.Properties;
using IxdaVan;

namespace SoldeVik.AttributeInfo.UI
{
    internal class FieldProperties : Form
    {
        private readonly AttributeGridPresenter presenter;
        private readonly IField2 field;
        private readonly IFieldInfo fieldInfo;
        /// <summary>
        /// Non-null only when the field info also implements IFieldInfo3; it gates the highlight
        /// and read-only options.
        /// </summary>
        private readonly IFieldInfo3 fieldInfo3;

        private IContainer components;
        private Label nameLabel;
        private Label aliasLabel;
        private Label typeLabel;
        private Button okButton;
        private Button cancelButton;
        private Button applyButton;
        private TextBox nameTextBox;
        private TextBox aliasTextBox;
        private TextBox typeTextBox;
        private GroupBox optionsGroupBox;
        private Button numberFormatButton;
        private CheckBox highlightCheckBox;
        private CheckBox readOnlyCheckBox;
        private CheckBox hiddenCheckBox;
        private Label noteLabel;
        private GroupBox detailsGroupBox;
        private DataGridView detailsGrid;
        private DataGridViewTextBoxColumn propertyColumn;
        private DataGridViewTextBoxColumn Value;

        internal FieldProperties(AttributeGridPresenter presenter, int fieldIndex)
        {
            this.presenter = presenter;
            field = this.presenter.LoadedTable.Fields.get_Field(fieldIndex) as IField2;
            fieldInfo = this.presenter.GetFieldInfo(fieldIndex);
            InitializeComponent();
            // The highlight and read-only boxes start disabled and are enabled only when the
            // IFieldInfo3 cast below succeeds, because only that interface carries those two
            // settings.
            highlightCheckBox.Enabled = false;
            readOnlyCheckBox.Enabled = false;
            fieldInfo3 = fieldInfo as IFieldInfo3;
            if (fieldInfo3 != null)
            {
                highlightCheckBox.Enabled = true;
                readOnlyCheckBox.Enabled = true;
            }
            applyButton.Enabled = false;
            // Number formatting is offered only for columns the presenter marks as numeric.
            numberFormatButton.Enabled = this.presenter.Columns[fieldIndex].IsNumeric;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Appends the field name to the designer-supplied caption, through a format pattern
            // from the string lookup.
            Text = Text + string.Format(StringLookup.Decrypt("", 61454), field.Name);
            nameTextBox.Text = field.Name;
            typeTextBox.Text = FieldTypeFormatter.GetFieldTypeName(field.Type);
            aliasTextBox.Text = fieldInfo.Alias;
            hiddenCheckBox.Checked = !fieldInfo.Visible;
            if (fieldInfo3 != null)
            {
                highlightCheckBox.Checked = fieldInfo3.Highlight;
                readOnlyCheckBox.Checked = fieldInfo3.Readonly;
            }
            // A field the schema marks as not editable is forced to show read-only and is locked.
            // Later applies then write Readonly as true whenever IFieldInfo3 is present.
            if (!field.Editable)
            {
                readOnlyCheckBox.Checked = true;
                readOnlyCheckBox.Enabled = false;
            }
            FillDetails();
            // Handlers are attached only after the controls are filled, so loading the initial
            // values does not enable the Apply button.
            aliasTextBox.TextChanged += OnValueChanged;
            hiddenCheckBox.CheckStateChanged += OnValueChanged;
            highlightCheckBox.CheckStateChanged += OnValueChanged;
            readOnlyCheckBox.CheckStateChanged += OnValueChanged;
        }

        private void OnNumberFormatClick(object sender, EventArgs e)
        {
            NumberFormatDialogClass numberFormatDialogClass = new NumberFormatDialogClass
            {
                NumberFormat = 
                    fieldInfo.NumberFormat
            };
            INumberFormatDialog numberFormatDialog = numberFormatDialogClass;
            // If the dialog is dismissed without confirming, the current format is kept.
            if (!numberFormatDialog.DoModal(presenter.ColumnCount))
                return;
            // Written straight to the field info, without going through ApplyChanges or the Apply
            // button state.
            fieldInfo.NumberFormat = numberFormatDialog.NumberFormat;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            ApplyChanges();
            Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnApplyClick(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        private void ApplyChanges()
        {
            IFieldInfo info = fieldInfo;
            string text = aliasTextBox.Text;
            info.Alias = text;
            fieldInfo.Visible = !hiddenCheckBox.Checked;
            if (fieldInfo3 != null)
            {
                fieldInfo3.Highlight = highlightCheckBox.Checked;
                fieldInfo3.Readonly = readOnlyCheckBox.Checked;
            }
            // Apply stays disabled until OnValueChanged sees another edit.
            applyButton.Enabled = false;
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            applyButton.Enabled = true;
        }

        private void FillDetails()
        {
            // Batches the grid setup so the rows below are added in a single initialization pass.
            ISupportInitialize supportInitialize = detailsGrid;
            if (supportInitialize != null)
                supportInitialize.BeginInit();
            detailsGrid.AllowUserToResizeRows = false;
            detailsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            try
            {
                // Object ID fields get no details, so the whole details area is hidden.
                if (field.Type == esriFieldType.esriFieldTypeOID)
                {
                    detailsGrid.Visible = false;
                    detailsGroupBox.Visible = false;
                }
                else if (field.Type == esriFieldType.esriFieldTypeRaster)
                {
                    IRasterDef rasterDef = field.RasterDef;
                    // Returning inside the try still runs the finally block, so EndInit is never
                    // skipped.
                    if (rasterDef == null)
                        return;
                    AddDetailRow(Resources.FieldProperties_Description, rasterDef.Description);
                    AddDetailRow(Resources.FieldProperties_Managed_By_GDB, rasterDef.IsManaged ? Resources.Yes : Resources.No);
                }
                else
                {
                    // Every listed type gets an "allow nulls" row. OID and raster are handled
                    // above; any other type gets no such row.
                    switch (field.Type)
                    {
                        case esriFieldType.esriFieldTypeSmallInteger:
                        case esriFieldType.esriFieldTypeInteger:
                        case esriFieldType.esriFieldTypeSingle:
                        case esriFieldType.esriFieldTypeDouble:
                        case esriFieldType.esriFieldTypeString:
                        case esriFieldType.esriFieldTypeDate:
                        case esriFieldType.esriFieldTypeGeometry:
                        case esriFieldType.esriFieldTypeBlob:
                        case esriFieldType.esriFieldTypeGUID:
                        case esriFieldType.esriFieldTypeGlobalID:
                            AddDetailRow(Resources.FieldProperties_Allow_NULL_Values, field.IsNullable ? Resources.Yes : Resources.No);
                            break;
                    }
                    // Relies on the esriFieldType order SmallInteger, Integer, Single, Double,
                    // String, Date. For example, a String field gets a default value row here and
                    // also a domain row below, while a Date field gets a default value row but no
                    // domain row.
                    if (field.Type <= esriFieldType.esriFieldTypeDate)
                        AddDetailRow(Resources.FieldProperties_Default_Value, Convert.ToString(field.DefaultValue));
                    if (field.Type <= esriFieldType.esriFieldTypeString)
                        AddDetailRow(Resources.FieldProperties_Domain, field.Domain != null ? field.Domain.Name : string.Empty);
                    if (field.Type == esriFieldType.esriFieldTypeString || field.Type == esriFieldType.esriFieldTypeBlob)
                        AddDetailRow(Resources.FieldProperties_Length, Convert.ToString(field.Length));
                    // Only geometry fields go on to the geometry definition and spatial grid rows.
                    if (field.Type != esriFieldType.esriFieldTypeGeometry)
                        return;
                    IGeometryDef geometryDef = field.GeometryDef;
                    if (geometryDef == null)
                        return;
                    AddDetailRow(Resources.FieldProperties_Type, FieldTypeFormatter.GetGeometryTypeName(geometryDef));
                    int gridCount = geometryDef.GridCount;
                    // Grid rows appear only when at least one grid is defined. With GridCount 1,
                    // Grid 1 shows size 0 and Grid 2 and Grid 3 show 0.
                    if (gridCount <= 0)
                        return;
                    AddDetailRow(Resources.FieldProperties_Grid_1, Convert.ToString(geometryDef.get_GridSize(0)));
                    AddDetailRow(Resources.FieldProperties_Grid_2, Convert.ToString(gridCount > 1 ? geometryDef.get_GridSize(1) : 0.0));
                    AddDetailRow(Resources.FieldProperties_Grid_3, Convert.ToString(gridCount > 2 ? geometryDef.get_GridSize(2) : 0.0));
                }
            }
            finally 
            {
                // Clearing the current cell leaves no row shown as selected when the dialog opens.
                detailsGrid.CurrentCell = null;
                if (supportInitialize != null)
                    supportInitialize.EndInit();
            }
        }

        /// <summary>
        /// Adds a fixed-height, two-cell row: name in the property column, value in the value
        /// column.
        /// </summary>
        private void AddDetailRow(string name, string value)
        {
            DataGridViewRow dataGridViewRow = new DataGridViewRow
            {
                Height = 20
            };
            // CreateCells builds cells matching the grid's columns and fills them in column order
            // from the given values.
            dataGridViewRow.CreateCells(detailsGrid, name, value);
            detailsGrid.Rows.Add(dataGridViewRow);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container along with the form.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies their text and layout from the form's resources, with
        /// control names taken from the string lookup. Enter triggers the Apply button and Escape
        /// the Cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FieldProperties));
            nameLabel = new Label();
            aliasLabel = new Label();
            typeLabel = new Label();
            okButton = new Button();
            cancelButton = new Button();
            applyButton = new Button();
            nameTextBox = new TextBox();
            aliasTextBox = new TextBox();
            typeTextBox = new TextBox();
            optionsGroupBox = new GroupBox();
            numberFormatButton = new Button();
            highlightCheckBox = new CheckBox();
            readOnlyCheckBox = new CheckBox();
            hiddenCheckBox = new CheckBox();
            noteLabel = new Label();
            detailsGroupBox = new GroupBox();
            detailsGrid = new DataGridView();
            propertyColumn = new DataGridViewTextBoxColumn();
            Value = new DataGridViewTextBoxColumn();
            optionsGroupBox.SuspendLayout();
            detailsGroupBox.SuspendLayout();
            ((ISupportInitialize)detailsGrid).BeginInit();
            SuspendLayout();
            resources.ApplyResources(nameLabel, StringLookup.Decrypt("", 58899));
            nameLabel.Name = StringLookup.Decrypt("", 58899);
            resources.ApplyResources(aliasLabel, StringLookup.Decrypt("", 62120));
            aliasLabel.Name = StringLookup.Decrypt("", 62120);
            resources.ApplyResources(typeLabel, StringLookup.Decrypt("", 59644));
            typeLabel.Name = StringLookup.Decrypt("", 59644);
            resources.ApplyResources(okButton, StringLookup.Decrypt("", 62691));
            okButton.Name = StringLookup.Decrypt("", 62691);
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OnOkClick;
            resources.ApplyResources(cancelButton, StringLookup.Decrypt("", 58514));
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = StringLookup.Decrypt("", 58514);
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += OnCancelClick;
            resources.ApplyResources(applyButton, StringLookup.Decrypt("", 60595));
            applyButton.Name = StringLookup.Decrypt("", 60595);
            applyButton.UseVisualStyleBackColor = true;
            applyButton.Click += OnApplyClick;
            resources.ApplyResources(nameTextBox, StringLookup.Decrypt("", 58175));
            nameTextBox.Name = StringLookup.Decrypt("", 58175);
            nameTextBox.ReadOnly = true;
            resources.ApplyResources(aliasTextBox, StringLookup.Decrypt("", 59664));
            aliasTextBox.Name = StringLookup.Decrypt("", 59664);
            resources.ApplyResources(typeTextBox, StringLookup.Decrypt("", 61737));
            typeTextBox.Name = StringLookup.Decrypt("", 61737);
            typeTextBox.ReadOnly = true;
            resources.ApplyResources(optionsGroupBox, StringLookup.Decrypt("", 59477));
            optionsGroupBox.Controls.Add(numberFormatButton);
            optionsGroupBox.Controls.Add(highlightCheckBox);
            optionsGroupBox.Controls.Add(readOnlyCheckBox);
            optionsGroupBox.Controls.Add(hiddenCheckBox);
            optionsGroupBox.Controls.Add(noteLabel);
            optionsGroupBox.Name = StringLookup.Decrypt("", 59477);
            optionsGroupBox.TabStop = false;
            resources.ApplyResources(numberFormatButton, StringLookup.Decrypt("", 58729));
            numberFormatButton.Name = StringLookup.Decrypt("", 58729);
            numberFormatButton.UseVisualStyleBackColor = true;
            numberFormatButton.Click += OnNumberFormatClick;
            resources.ApplyResources(highlightCheckBox, StringLookup.Decrypt("", 60879));
            highlightCheckBox.Name = StringLookup.Decrypt("", 60879);
            highlightCheckBox.UseVisualStyleBackColor = true;
            resources.ApplyResources(readOnlyCheckBox, StringLookup.Decrypt("", 60012));
            readOnlyCheckBox.Name = StringLookup.Decrypt("", 60012);
            readOnlyCheckBox.UseVisualStyleBackColor = true;
            resources.ApplyResources(hiddenCheckBox, StringLookup.Decrypt("", 58777));
            hiddenCheckBox.Name = StringLookup.Decrypt("", 58777);
            hiddenCheckBox.UseVisualStyleBackColor = true;
            resources.ApplyResources(noteLabel, StringLookup.Decrypt("", 57580));
            noteLabel.Name = StringLookup.Decrypt("", 57580);
            resources.ApplyResources(detailsGroupBox, StringLookup.Decrypt("", 59684));
            detailsGroupBox.Controls.Add(detailsGrid);
            detailsGroupBox.Name = StringLookup.Decrypt("", 59684);
            detailsGroupBox.TabStop = false;
            resources.ApplyResources(detailsGrid, StringLookup.Decrypt("", 62425));
            detailsGrid.AllowUserToAddRows = false;
            detailsGrid.AllowUserToDeleteRows = false;
            detailsGrid.BackgroundColor = SystemColors.Control;
            detailsGrid.BorderStyle = BorderStyle.None;
            detailsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            detailsGrid.ColumnHeadersVisible = false;
            detailsGrid.Columns.AddRange(new DataGridViewColumn[2] { propertyColumn, Value });
            detailsGrid.Name = StringLookup.Decrypt("", 62425);
            detailsGrid.ReadOnly = true;
            detailsGrid.RowHeadersVisible = false;
            detailsGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            detailsGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            resources.ApplyResources(propertyColumn, StringLookup.Decrypt("", 57944));
            propertyColumn.Name = StringLookup.Decrypt("", 57944);
            propertyColumn.ReadOnly = true;
            resources.ApplyResources(Value, StringLookup.Decrypt("", 58246));
            Value.Name = StringLookup.Decrypt("", 58246);
            Value.ReadOnly = true;
            AcceptButton = applyButton;
            resources.ApplyResources(this, StringLookup.Decrypt("", 60922));
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            Controls.Add(detailsGroupBox);
            Controls.Add(optionsGroupBox);
            Controls.Add(typeTextBox);
            Controls.Add(aliasTextBox);
            Controls.Add(nameTextBox);
            Controls.Add(applyButton);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(typeLabel);
            Controls.Add(aliasLabel);
            Controls.Add(nameLabel);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringLookup.Decrypt("", 60481);
            ShowIcon = false;
            ShowInTaskbar = false;
            optionsGroupBox.ResumeLayout(false);
            optionsGroupBox.PerformLayout();
            detailsGroupBox.ResumeLayout(false);
            ((ISupportInitialize)detailsGrid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
