/*
 * Shows a fixed-size dialog for one column of the presenter's table, picked by index, and lets the
 * user edit its alias, visibility and number format. The constructor resolves both the IField2 and
 * the presenter's IFieldInfo from the same index. OnLoad fills the controls, then builds a
 * read-only name/value grid through fillGrid and addRow. Apply writes alias and visibility into
 * the shared IFieldInfo; OK applies and closes, Cancel only closes. The number format is written
 * as soon as its dialog is accepted, without Apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;

using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Properties;

namespace AttributeTable
{
	internal class FieldPropertiesForm : Form
	{
		readonly AttributeGridPresenter _pr;
		readonly IField2 _field;
		readonly IFieldInfo _fieldInfo;

		IContainer components;
		System.Windows.Forms.Label label1;
		System.Windows.Forms.Label label2;
		System.Windows.Forms.Label label3;
		System.Windows.Forms.Button OKBtn;
		System.Windows.Forms.Button CancelBtn;
		System.Windows.Forms.Button ApplyBtn;
		System.Windows.Forms.TextBox nameTxt;
		TextBox aliasTxt;
		TextBox typeTxt;
		GroupBox groupBox1;
		Button numfrmtBtn;
		CheckBox requiredChk;
		CheckBox readOnlyChk;
		CheckBox hideChk;
		Label label4;
		GroupBox groupBox2;
		DataGridView dataGridView1;
		DataGridViewTextBoxColumn Pair1;
		DataGridViewTextBoxColumn Pair2;

		/// <summary>
		/// field_tag is used both as the index into the table's Fields and as the presenter's
		/// column index, so both lookups must address the same column.
		/// </summary>
		internal FieldPropertiesForm(AttributeGridPresenter pr, int field_tag)
		{
			this._pr = pr;
			this._field = this._pr.DataTable.Fields.get_Field(field_tag) as IField2;
			this._fieldInfo = this._pr.GetFieldInfo(field_tag);
			this.InitializeComponent();

			// The required and read-only boxes stay disabled; Apply starts disabled and turns on
			// only after a watched control changes.
			this.requiredChk.Enabled =
			this.readOnlyChk.Enabled =
			this.ApplyBtn.Enabled = false;

			// The number format button is enabled only when the presenter's column is not marked
			// custom.
			this.numfrmtBtn.Enabled = ((GridPresenterBase<RowItem>)this._pr).Columns[field_tag].IsCustom == false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Appends the formatted field name to the caption that the resources already set.
			this.Text = this.Text + string.Format(ResourceLoader.LookupString(3164), _field.Name);
			this.nameTxt.Text = _field.Name;
			this.typeTxt.Text = GeoExtensions.FieldTypeToString(_field.Type);
			this.aliasTxt.Text = _fieldInfo.Alias;
			// The hide box is the inverse of Visible, so a visible field shows unchecked.
			this.hideChk.Checked = !_fieldInfo.Visible;
			// Fields that are not editable show as read-only and the box is locked; for editable
			// fields the box keeps its designer state.
			if (!_field.Editable)
			{
				this.readOnlyChk.Checked = true;
				this.readOnlyChk.Enabled = false;
			}
			this.fillGrid();
			// Handlers are attached only after the controls are filled, so the assignments above
			// do not fire them and enable Apply.
			this.aliasTxt.TextChanged += new EventHandler(this.beforeChanged_InvokeApply);
			this.hideChk.CheckStateChanged += new EventHandler(this.beforeChanged_InvokeApply);
			this.requiredChk.CheckStateChanged += new EventHandler(this.beforeChanged_InvokeApply);
			this.readOnlyChk.CheckStateChanged += new EventHandler(this.beforeChanged_InvokeApply);
		}

		private void numfrmt_Click(object sender, EventArgs e)
		{
			INumberFormatDialog numberFormat;
			INumberFormatDialog numfrmtDialog = new NumberFormatDialogClass();
			numfrmtDialog.NumberFormat = _fieldInfo.NumberFormat;
			numberFormat = numfrmtDialog;
			// The while loop with a break acts as an if: the format is stored only when DoModal
			// returns true, and a cancelled dialog leaves it unchanged.
			while (numberFormat.DoModal(this._pr.ColumnCount2))
			{
				_fieldInfo.NumberFormat = numberFormat.NumberFormat;
				break;
			}
		}

		private void ok_Click(object sender, EventArgs e)
		{
			// OK reuses the Apply handler with null arguments, which it never reads, and then
			// closes.
			this.apply_Click(null, null);
			this.Close();
		}

		private void cancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void apply_Click(object sender, EventArgs e)
		{
			// Writes only the alias and visibility into the shared field info, then disables Apply
			// until the next edit.
			this._fieldInfo.Alias = this.aliasTxt.Text;
			this._fieldInfo.Visible = !this.hideChk.Checked;
			this.ApplyBtn.Enabled = false;
		}

		void beforeChanged_InvokeApply(object sender, EventArgs e)
		{
			this.ApplyBtn.Enabled = true;
		}

		/// <summary>
		/// Adds rows in a fixed order, each for a subset of field types: nullable, default value,
		/// domain, length, then geometry details. For example, a string field gets nullable,
		/// default, domain and length rows.
		/// </summary>
		void fillGrid()
		{
			this.dataGridView1.AllowUserToResizeRows = false;

			this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			// Clearing the current cell keeps any cell from being shown as selected.
			this.dataGridView1.CurrentCell = null;

			// OID fields show no properties grid at all: both the group box and the grid are
			// hidden and no rows are added.
			if (this._field.Type == esriFieldType.esriFieldTypeOID)
			{
				this.dataGridView1.Visible = this.groupBox2.Visible = false;
				return;
			}

			// Raster fields get only the description and managed rows, then return before the
			// shared type switches.
			if (this._field.Type == esriFieldType.esriFieldTypeRaster)
			{
				addRow(Resources.StringResource54, this._field.RasterDef.Description);
				addRow(Resources.StringResource60, this._field.RasterDef.IsManaged ? Resources.StringResource169 : Resources.StringResource134);
				return;
			}
			else
			{
				switch (this._field.Type)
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
						this.addRow(Resources.StringResource52, this._field.IsNullable ? Resources.StringResource169 : Resources.StringResource134);
						break;
					default:
						break;
				}
			}
			switch (this._field.Type)
			{
				case esriFieldType.esriFieldTypeSmallInteger:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeString:
				case esriFieldType.esriFieldTypeDate:
					this.addRow(Resources.StringResource53, this._field.DefaultValue.ToString());
					break;
				default:
					break;
			}
			switch (this._field.Type)
			{
				case esriFieldType.esriFieldTypeSmallInteger:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeString:
					// A field without a domain shows an empty value instead of a name.
					this.addRow(Resources.StringResource55, this._field.Domain != null ? this._field.Domain.Name : string.Empty);
					break;
				default:
					break;
			}
			if (this._field.Type == esriFieldType.esriFieldTypeString || 
				this._field.Type == esriFieldType.esriFieldTypeBlob)
			{
				// Invariant culture keeps the length digits independent of the user's locale.
				this.addRow(Resources.StringResource59, this._field.Length.ToString(CultureInfo.InvariantCulture));
			}
			if (this._field.Type == esriFieldType.esriFieldTypeGeometry)
			{
				IGeometryDef gdef = this._field.GeometryDef;
				this.addRow(Resources.StringResource61, GeoExtensions.GeometryDefDescription(gdef));

				// The first grid size is always shown; the second and third appear only when
				// GridCount exceeds 1 or 2. With GridCount 1, both of those rows show the fallback
				// resource string.
				this.addRow(Resources.StringResource56, gdef.get_GridSize(0).ToString(CultureInfo.InvariantCulture));
				this.addRow(Resources.StringResource57, gdef.GridCount > 1 ?
					gdef.get_GridSize(1).ToString(CultureInfo.InvariantCulture) : ResourceLoader.LookupString(3161));
				this.addRow(Resources.StringResource58, gdef.GridCount > 2 ?
					gdef.get_GridSize(2).ToString(CultureInfo.InvariantCulture) : ResourceLoader.LookupString(3161));
			}
		}

		private void addRow(string name, string value)
		{
			DataGridViewRow newDataRow = new DataGridViewRow();
			// Rows have a fixed 20-pixel height, and user resizing is turned off in fillGrid.
			newDataRow.Height = 20;
			// Using the grid as the template creates one cell per column, so name and value land
			// in Pair1 and Pair2.
			newDataRow.CreateCells(this.dataGridView1, new object[] { name, value });
			this.dataGridView1.Rows.Add(newDataRow);
		}

		/// <summary>
		/// Disposes the designer components container along with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
					this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Apply is the AcceptButton, so Enter applies without closing; Esc triggers CancelBtn,
		/// whose DialogResult closes a modal dialog.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldPropertiesForm));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.ApplyBtn = new System.Windows.Forms.Button();
			this.nameTxt = new System.Windows.Forms.TextBox();
			this.aliasTxt = new System.Windows.Forms.TextBox();
			this.typeTxt = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.numfrmtBtn = new System.Windows.Forms.Button();
			this.requiredChk = new System.Windows.Forms.CheckBox();
			this.readOnlyChk = new System.Windows.Forms.CheckBox();
			this.hideChk = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.Pair1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Pair2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// OKBtn
			// 
			resources.ApplyResources(this.OKBtn, "OKBtn");
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.UseVisualStyleBackColor = true;
			this.OKBtn.Click += new System.EventHandler(this.ok_Click);
			// 
			// CancelBtn
			// 
			resources.ApplyResources(this.CancelBtn, "CancelBtn");
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.UseVisualStyleBackColor = true;
			this.CancelBtn.Click += new System.EventHandler(this.cancel_Click);
			// 
			// ApplyBtn
			// 
			resources.ApplyResources(this.ApplyBtn, "ApplyBtn");
			this.ApplyBtn.Name = "ApplyBtn";
			this.ApplyBtn.UseVisualStyleBackColor = true;
			this.ApplyBtn.Click += new System.EventHandler(this.apply_Click);
			// 
			// nameTxt
			// 
			resources.ApplyResources(this.nameTxt, "nameTxt");
			this.nameTxt.Name = "nameTxt";
			this.nameTxt.ReadOnly = true;
			// 
			// aliasTxt
			// 
			resources.ApplyResources(this.aliasTxt, "aliasTxt");
			this.aliasTxt.Name = "aliasTxt";
			// 
			// typeTxt
			// 
			resources.ApplyResources(this.typeTxt, "typeTxt");
			this.typeTxt.Name = "typeTxt";
			this.typeTxt.ReadOnly = true;
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.numfrmtBtn);
			this.groupBox1.Controls.Add(this.requiredChk);
			this.groupBox1.Controls.Add(this.readOnlyChk);
			this.groupBox1.Controls.Add(this.hideChk);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// numfrmtBtn
			// 
			resources.ApplyResources(this.numfrmtBtn, "numfrmtBtn");
			this.numfrmtBtn.Name = "numfrmtBtn";
			this.numfrmtBtn.UseVisualStyleBackColor = true;
			this.numfrmtBtn.Click += new System.EventHandler(this.numfrmt_Click);
			// 
			// requiredChk
			// 
			resources.ApplyResources(this.requiredChk, "requiredChk");
			this.requiredChk.Name = "requiredChk";
			this.requiredChk.UseVisualStyleBackColor = true;
			// 
			// readOnlyChk
			// 
			resources.ApplyResources(this.readOnlyChk, "readOnlyChk");
			this.readOnlyChk.Name = "readOnlyChk";
			this.readOnlyChk.UseVisualStyleBackColor = true;
			// 
			// hideChk
			// 
			resources.ApplyResources(this.hideChk, "hideChk");
			this.hideChk.Name = "hideChk";
			this.hideChk.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.dataGridView1);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// dataGridView1
			// 
			resources.ApplyResources(this.dataGridView1, "dataGridView1");
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.ColumnHeadersVisible = false;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Pair1,
            this.Pair2});
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.RowHeaderSelect;
			// 
			// Pair1
			// 
			resources.ApplyResources(this.Pair1, "Pair1");
			this.Pair1.Name = "Pair1";
			this.Pair1.ReadOnly = true;
			// 
			// Pair2
			// 
			resources.ApplyResources(this.Pair2, "Pair2");
			this.Pair2.Name = "Pair2";
			this.Pair2.ReadOnly = true;
			// 
			// FieldPropertiesForm
			// 
			this.AcceptButton = this.ApplyBtn;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.CancelBtn;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.typeTxt);
			this.Controls.Add(this.aliasTxt);
			this.Controls.Add(this.nameTxt);
			this.Controls.Add(this.ApplyBtn);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FieldInfo";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
