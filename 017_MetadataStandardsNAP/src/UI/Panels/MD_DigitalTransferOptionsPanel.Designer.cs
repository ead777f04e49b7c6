namespace Metadata.Standards.NAP.UI.Panels
{
    partial class MD_DigitalTransferOptionsPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_DigitalTransferOptionsPanel));
            this.m_unitsDistributionLabel = new System.Windows.Forms.Label();
            this.m_unitsDistributionTextBox = new System.Windows.Forms.TextBox();
            this.m_transferSizeLabel = new System.Windows.Forms.Label();
            this.m_transferSize = new ObriNo.UI.Controls.NumericTextBox();
            this.m_onLine = new System.Windows.Forms.DataGridView();
            this.m_onLineTG = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.m_offLineGB = new System.Windows.Forms.GroupBox();
            this.m_offLine = new Metadata.Standards.NAP.UI.Panels.MD_MediumPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_onLine)).BeginInit();
            this.m_offLineGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_unitsDistributionLabel
            // 
            resources.ApplyResources(this.m_unitsDistributionLabel, "m_unitsDistributionLabel");
            this.m_unitsDistributionLabel.Name = "m_unitsDistributionLabel";
            // 
            // m_unitsDistributionTextBox
            // 
            resources.ApplyResources(this.m_unitsDistributionTextBox, "m_unitsDistributionTextBox");
            this.m_unitsDistributionTextBox.Name = "m_unitsDistributionTextBox";
            // 
            // m_transferSizeLabel
            // 
            resources.ApplyResources(this.m_transferSizeLabel, "m_transferSizeLabel");
            this.m_transferSizeLabel.Name = "m_transferSizeLabel";
            // 
            // m_transferSize
            // 
            resources.ApplyResources(this.m_transferSize, "m_transferSize");
            this.m_transferSize.MinValue = 0.0D;
            this.m_transferSize.Name = "m_transferSize";
            this.m_transferSize.Value = 0.0D;
            // 
            // m_onLine
            // 
            resources.ApplyResources(this.m_onLine, "m_onLine");
            this.m_onLine.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_onLine.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_onLineTG});
            this.m_onLine.MultiSelect = false;
            this.m_onLine.Name = "m_onLine";
            this.m_onLine.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_classRes_NuevoElemento);
            // 
            // m_onLineTG
            // 
            this.m_onLineTG.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.m_onLineTG, "m_onLineTG");
            this.m_onLineTG.Name = "m_onLineTG";
            // 
            // m_ofLineGB
            // 
            resources.ApplyResources(this.m_offLineGB, "m_ofLineGB");
            this.m_offLineGB.Controls.Add(this.m_offLine);
            this.m_offLineGB.Name = "m_ofLineGB";
            this.m_offLineGB.TabStop = false;
            // 
            // m_offLine
            // 
            resources.ApplyResources(this.m_offLine, "m_offLine");
            this.m_offLine.Name = "m_offLine";
            // 
            // DigitalTransferOptionsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_offLineGB);
            this.Controls.Add(this.m_onLine);
            this.Controls.Add(this.m_transferSize);
            this.Controls.Add(this.m_transferSizeLabel);
            this.Controls.Add(this.m_unitsDistributionTextBox);
            this.Controls.Add(this.m_unitsDistributionLabel);
            this.Name = "DigitalTransferOptionsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.m_onLine)).EndInit();
            this.m_offLineGB.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_unitsDistributionLabel;
        private System.Windows.Forms.TextBox m_unitsDistributionTextBox;
        private System.Windows.Forms.Label m_transferSizeLabel;
        private ObriNo.UI.Controls.NumericTextBox m_transferSize;
        private System.Windows.Forms.DataGridView m_onLine;
        private SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn m_onLineTG;
        private System.Windows.Forms.GroupBox m_offLineGB;
        private MD_MediumPanel m_offLine;
    }
}
