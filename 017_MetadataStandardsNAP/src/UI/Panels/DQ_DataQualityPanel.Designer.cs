namespace Metadata.Standards.NAP.UI.Panels
{
    partial class DQ_DataQualityPanel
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
            this.gbDataQualityScope = new System.Windows.Forms.GroupBox();
            this.ucDQ_Scope = new Metadata.Standards.NAP.UI.Panels.DQ_ScopePanel();
            this.dgvDQ_Element = new System.Windows.Forms.DataGridView();
            this.dgvdfDQ_Element = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.lblListQuality = new System.Windows.Forms.Label();
            this.gbLineage = new System.Windows.Forms.GroupBox();
            this.ucLI_Lineage = new Metadata.Standards.NAP.UI.Panels.LI_LineagePanel();
            this.gbDataQualityScope.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDQ_Element)).BeginInit();
            this.gbLineage.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbDataQualityScope
            // 
            this.gbDataQualityScope.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.gbDataQualityScope.Controls.Add(this.ucDQ_Scope);
            this.gbDataQualityScope.Location = new System.Drawing.Point(4, 4);
            this.gbDataQualityScope.Name = "gbDataQualityScope";
            this.gbDataQualityScope.Size = new System.Drawing.Size(485, 199);
            this.gbDataQualityScope.TabIndex = 0;
            this.gbDataQualityScope.TabStop = false;
            this.gbDataQualityScope.Text = "DQ_DataQuality";
            // 
            // ucDQ_Scope
            // 
            this.ucDQ_Scope.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucDQ_Scope.Location = new System.Drawing.Point(3, 16);
            this.ucDQ_Scope.Name = "ucDQ_Scope";
            this.ucDQ_Scope.Size = new System.Drawing.Size(479, 180);
            this.ucDQ_Scope.TabIndex = 0;
            // 
            // dgvDQ_Element
            // 
            this.dgvDQ_Element.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvDQ_Element.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDQ_Element.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvdfDQ_Element});
            this.dgvDQ_Element.Location = new System.Drawing.Point(4, 222);
            this.dgvDQ_Element.MultiSelect = false;
            this.dgvDQ_Element.Name = "dgvDQ_Element";
            this.dgvDQ_Element.RowHeadersWidth = 21;
            this.dgvDQ_Element.Size = new System.Drawing.Size(485, 95);
            this.dgvDQ_Element.TabIndex = 2;
            this.dgvDQ_Element.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDQ_Element_CellContentClick);
            // 
            // dgvdfDQ_Element
            // 
            this.dgvdfDQ_Element.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvdfDQ_Element.HeaderText = "DQ_Element";
            this.dgvdfDQ_Element.Name = "dgvdfDQ_Element";
            // 
            // lblListQuality
            // 
            this.lblListQuality.AutoSize = true;
            this.lblListQuality.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblListQuality.Location = new System.Drawing.Point(4, 206);
            this.lblListQuality.Name = "lblListQuality";
            this.lblListQuality.Size = new System.Drawing.Size(42, 13);
            this.lblListQuality.TabIndex = 1;
            this.lblListQuality.Text = "Quality";
            // 
            // gbLineage
            // 
            this.gbLineage.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.gbLineage.Controls.Add(this.ucLI_Lineage);
            this.gbLineage.Location = new System.Drawing.Point(4, 323);
            this.gbLineage.Name = "gbLineage";
            this.gbLineage.Size = new System.Drawing.Size(485, 308);
            this.gbLineage.TabIndex = 3;
            this.gbLineage.TabStop = false;
            this.gbLineage.Text = "LI_Lineage";
            // 
            // ucLI_Lineage
            // 
            this.ucLI_Lineage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLI_Lineage.Location = new System.Drawing.Point(3, 16);
            this.ucLI_Lineage.Name = "ucLI_Lineage";
            this.ucLI_Lineage.Size = new System.Drawing.Size(479, 289);
            this.ucLI_Lineage.TabIndex = 0;
            // 
            // DQ_DataQualityPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbLineage);
            this.Controls.Add(this.dgvDQ_Element);
            this.Controls.Add(this.lblListQuality);
            this.Controls.Add(this.gbDataQualityScope);
            this.Name = "DQ_DataQualityPanel";
            this.Size = new System.Drawing.Size(492, 634);
            this.gbDataQualityScope.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDQ_Element)).EndInit();
            this.gbLineage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbDataQualityScope;
        private System.Windows.Forms.DataGridView dgvDQ_Element;
        private System.Windows.Forms.Label lblListQuality;
        private SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn dgvdfDQ_Element;
        private System.Windows.Forms.GroupBox gbLineage;
        private DQ_ScopePanel ucDQ_Scope;
        private LI_LineagePanel ucLI_Lineage;
    }
}
