namespace MetadataEditor.UI.Panels
{
    partial class DepthSystemDefinitionPanel
    {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DepthSystemDefinitionPanel));
            this.depthResolutionGrid = new System.Windows.Forms.DataGridView();
            this.depthResolutionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.depthResolutionLabel = new System.Windows.Forms.Label();
            this.encodingMethodComboBox = new System.Windows.Forms.ComboBox();
            this.encodingMethodLabel = new System.Windows.Forms.Label();
            this.distanceUnitsComboBox = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.datumNameComboBox = new System.Windows.Forms.ComboBox();
            this.distanceUnitsLabel = new System.Windows.Forms.Label();
            this.datumNameLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.depthResolutionGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // depthResolutionGrid
            // 
            resources.ApplyResources(this.depthResolutionGrid, "xv");
            this.depthResolutionGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.depthResolutionGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.depthResolutionColumn});
            this.depthResolutionGrid.Name = "xv";
            // 
            // depthResolutionColumn
            // 
            this.depthResolutionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.depthResolutionColumn, "xw");
            this.depthResolutionColumn.Name = "xw";
            // 
            // depthResolutionLabel
            // 
            resources.ApplyResources(this.depthResolutionLabel, "xx");
            this.depthResolutionLabel.Name = "xx";
            // 
            // encodingMethodComboBox
            // 
            resources.ApplyResources(this.encodingMethodComboBox, "xy");
            this.encodingMethodComboBox.FormattingEnabled = true;
            errorProvider.SetIconAlignment((System.Windows.Forms.Control)this.encodingMethodComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("xb"))));
            this.encodingMethodComboBox.Items.AddRange(new object[] {
            resources.GetString("xc"),
            resources.GetString("xd"),
            resources.GetString("xe")});
            this.encodingMethodComboBox.Name = "xy";
            this.encodingMethodComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.ProcStep_Validating);
            // 
            // encodingMethodLabel
            // 
            resources.ApplyResources(this.encodingMethodLabel, "ya");
            this.encodingMethodLabel.Name = "ya";
            // 
            // distanceUnitsComboBox
            // 
            resources.ApplyResources(this.distanceUnitsComboBox, "yb");
            this.distanceUnitsComboBox.FormattingEnabled = true;
            errorProvider.SetIconAlignment(distanceUnitsComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("yb"))));
            this.distanceUnitsComboBox.Items.AddRange(new object[] {
            resources.GetString("yc"),
            resources.GetString("yd")});
            this.distanceUnitsComboBox.Name = "yb";
            this.distanceUnitsComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.ProcStep_Validating);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // datumNameComboBox
            // 
            resources.ApplyResources(this.datumNameComboBox, "yd");
            this.datumNameComboBox.FormattingEnabled = true;
            errorProvider.SetIconAlignment(datumNameComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ye"))));
            this.datumNameComboBox.Items.AddRange(new object[] {
            resources.GetString("yf"),
            resources.GetString("yg")});
            this.datumNameComboBox.Name = "yd";
            this.datumNameComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.ProcStep_Validating);
            // 
            // distanceUnitsLabel
            // 
            resources.ApplyResources(this.distanceUnitsLabel, "yc");
            this.distanceUnitsLabel.Name = "yc";
            // 
            // datumNameLabel
            // 
            resources.ApplyResources(this.datumNameLabel, "ye");
            this.datumNameLabel.Name = "ye";
            // 
            // DepthSystemDefinitionPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.depthResolutionGrid);
            this.Controls.Add(this.depthResolutionLabel);
            this.Controls.Add(this.encodingMethodComboBox);
            this.Controls.Add(this.encodingMethodLabel);
            this.Controls.Add(this.distanceUnitsComboBox);
            this.Controls.Add(this.distanceUnitsLabel);
            this.Controls.Add(this.datumNameComboBox);
            this.Controls.Add(this.datumNameLabel);
            this.Name = "DepthSystemDefinitionPanel";
            ((System.ComponentModel.ISupportInitialize)(this.depthResolutionGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView depthResolutionGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn depthResolutionColumn;
        private System.Windows.Forms.Label depthResolutionLabel;
        private System.Windows.Forms.ComboBox encodingMethodComboBox;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label encodingMethodLabel;
        private System.Windows.Forms.ComboBox distanceUnitsComboBox;
        private System.Windows.Forms.Label distanceUnitsLabel;
        private System.Windows.Forms.ComboBox datumNameComboBox;
        private System.Windows.Forms.Label datumNameLabel;
    }
}
