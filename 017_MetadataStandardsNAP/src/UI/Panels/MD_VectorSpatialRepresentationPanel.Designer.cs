namespace Metadata.Standards.NAP.UI.Panels
{
	partial class MD_VectorSpatialRepresentationPanel
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label_topology;
		private System.Windows.Forms.ComboBox topologyList;
		private System.Windows.Forms.Label label_geometricObject;
		private System.Windows.Forms.DataGridView geometricObjectDataGrid;
		private System.Windows.Forms.DataGridViewComboBoxColumn DataGridViewComboBoxColumn_type;
		private SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewNumericColumn DataGridViewNumericColumn_count;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_VectorSpatialRepresentationPanel));
			this.label_topology = new System.Windows.Forms.Label();
			this.topologyList = new System.Windows.Forms.ComboBox();
			this.label_geometricObject = new System.Windows.Forms.Label();
			this.geometricObjectDataGrid = new System.Windows.Forms.DataGridView();
			this.DataGridViewComboBoxColumn_type = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.DataGridViewNumericColumn_count = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewNumericColumn();
			((System.ComponentModel.ISupportInitialize)(this.geometricObjectDataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// label_topology
			// 
			resources.ApplyResources(this.label_topology, "label_topology");
			this.label_topology.Name = "label_topology";
			// 
			// topologyList
			// 
			resources.ApplyResources(this.topologyList, "topologyList");
			this.topologyList.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.topologyList.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.topologyList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.topologyList.FormattingEnabled = true;
			this.topologyList.Name = "topologyList";
			this.topologyList.Sorted = true;
			// 
			// label_geometricObject
			// 
			resources.ApplyResources(this.label_geometricObject, "label_geometricObject");
			this.label_geometricObject.Name = "label_geometricObject";
			// 
			// geometricObjectDataGrid
			// 
			resources.ApplyResources(this.geometricObjectDataGrid, "geometricObjectDataGrid");
			this.geometricObjectDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.geometricObjectDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.DataGridViewComboBoxColumn_type,
			this.DataGridViewNumericColumn_count});
			this.geometricObjectDataGrid.Name = "geometricObjectDataGrid";
			this.geometricObjectDataGrid.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.geometricObjectDataGrid_UserAddedRow);
			// 
			// DataGridViewComboBoxColumn_type
			// 
			resources.ApplyResources(this.DataGridViewComboBoxColumn_type, "DataGridViewComboBoxColumn_type");
			this.DataGridViewComboBoxColumn_type.Name = "DataGridViewComboBoxColumn_type";
			// 
			// DataGridViewNumericColumn_count
			// 
			this.DataGridViewNumericColumn_count.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.DataGridViewNumericColumn_count, "DataGridViewNumericColumn_count");
			this.DataGridViewNumericColumn_count.Name = "DataGridViewNumericColumn_count";
			// 
			// MD_VectorSpatialRepresentationPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.geometricObjectDataGrid);
			this.Controls.Add(this.label_geometricObject);
			this.Controls.Add(this.topologyList);
			this.Controls.Add(this.label_topology);
			this.Name = "MD_VectorSpatialRepresentationPanel";
			((System.ComponentModel.ISupportInitialize)(this.geometricObjectDataGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
