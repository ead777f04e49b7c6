namespace MetadataEditor.UI.Panels
{
    partial class AccuracyPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccuracyPanel));
            this.dataSet = new System.Data.DataSet();
            this.attracTable = new System.Data.DataTable();
            this.attraccvColumn = new System.Data.DataColumn();
            this.attracceColumn = new System.Data.DataColumn();
            this.attracDataGrid = new System.Windows.Forms.DataGridView();
            this.attraccvDataGridViewColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attracceDataGridViewColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attracrLabel = new System.Windows.Forms.Label();
            this.accuracyHelpLabel = new System.Windows.Forms.Label();
            this.attracrTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.attracTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.attracDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "dataSet";
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.attracTable});
            // 
            // attracTable
            // 
            this.attracTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.attraccvColumn,
            this.attracceColumn});
            this.attracTable.TableName = "attracTable";
            // 
            // attraccvColumn
            // 
            this.attraccvColumn.Caption = "value";
            this.attraccvColumn.ColumnName = "value";
            // 
            // attracceColumn
            // 
            this.attracceColumn.ColumnName = "explain";
            // 
            // attracDataGrid
            // 
            this.attracDataGrid.AutoGenerateColumns = false;
            this.attracDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.attracDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.attraccvDataGridViewColumn,
            this.attracceDataGridViewColumn});
            this.attracDataGrid.DataSource = this.dataSet;
            this.attracDataGrid.DataMember = "attracTable";
            resources.ApplyResources(this.attracDataGrid, "attracDataGrid");
            this.attracDataGrid.Name = "attracDataGrid";
            this.attracDataGrid.DataError += this.attracDataGrid_DataError;
            // 
            // attraccvDataGridViewColumn
            // 
            this.attraccvDataGridViewColumn.DataPropertyName = "value";
            resources.ApplyResources(this.attraccvDataGridViewColumn, "attraccvDataGridViewColumn");
            this.attraccvDataGridViewColumn.Name = "attraccvDataGridViewColumn";
            // 
            // attracceDataGridViewColumn
            // 
            this.attracceDataGridViewColumn.DataPropertyName = "explain";
            resources.ApplyResources(this.attracceDataGridViewColumn, "attracceDataGridViewColumn");
            this.attracceDataGridViewColumn.Name = "attracceDataGridViewColumn";
            this.attracceDataGridViewColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            // 
            // accuracyHelpLabel
            // 
            resources.ApplyResources(this.accuracyHelpLabel, "accuracyHelpLabel");
            this.accuracyHelpLabel.Name = "accuracyHelpLabel";
            // 
            // attracrLabel
            // 
            resources.ApplyResources(this.attracrLabel, "attracrLabel");
            this.attracrLabel.Name = "attracrLabel";
            // 
            // attracrTextBox
            // 
            resources.ApplyResources(this.attracrTextBox, "attracrTextBox");
            this.attracrTextBox.Name = "attracrTextBox";
            // 
            // AccuracyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.attracrTextBox);
            this.Controls.Add(this.attracDataGrid);
            this.Controls.Add(this.attracrLabel);
            this.Controls.Add(this.accuracyHelpLabel);
            this.Name = "AccuracyPanel";
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.attracTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.attracDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Data.DataSet dataSet;
        private System.Data.DataTable attracTable;
        private System.Data.DataColumn attraccvColumn;
        private System.Data.DataColumn attracceColumn;
        private System.Windows.Forms.DataGridView attracDataGrid;
        private System.Windows.Forms.Label attracrLabel;
        private System.Windows.Forms.Label accuracyHelpLabel;
        private System.Windows.Forms.TextBox attracrTextBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn attraccvDataGridViewColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn attracceDataGridViewColumn;
    }
}
