namespace Metadata.Standards.NAP.UI.Panels
{
    partial class MD_ContentInformationListEditorPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_ContentInformationListEditorPanel));
            _mdCoverageDescription = new MD_CoverageDescriptionPanel();
            _mdImageDescription = new MD_ImageDescriptionPanel();
            _mdFeatureCatalogueDescription = new MD_FeatureCatalogueDescriptionPanel();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(_mdFeatureCatalogueDescription);
            groupBox1.Controls.Add(_mdCoverageDescription);
            groupBox1.Controls.Add(_mdImageDescription);
            groupBox1.Size = new System.Drawing.Size(444, 1113);
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(3, -1);
            label1.Size = new System.Drawing.Size(400, 13);
            label1.Text = resources.GetString("LabelUILTitle.Text");
            // 
            // ccRDList
            // 
            ccRDList.Location = new System.Drawing.Point(3, 17);
            ccRDList.Size = new System.Drawing.Size(444, 21);
            // 
            // _mdCoverageDescription
            // 
            _mdCoverageDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _mdCoverageDescription.Location = new System.Drawing.Point(3, 19);
            _mdCoverageDescription.Name = "_mdCoverageDescription";
            _mdCoverageDescription.Size = new System.Drawing.Size(435, 545);
            _mdCoverageDescription.TabIndex = 1;
            _mdCoverageDescription.Visible = false;
            _mdCoverageDescription.BeginInitMetadata += new System.EventHandler(InnerControl_BeginInitMetadata);
            _mdCoverageDescription.EndInitMetadata += new System.EventHandler(InnerControl_EndInitMetadata);
            // 
            // _mdImageDescription
            // 
            _mdImageDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _mdImageDescription.Location = new System.Drawing.Point(3, 19);
            _mdImageDescription.Name = "_mdImageDescription";
            _mdImageDescription.Size = new System.Drawing.Size(435, 1088);
            _mdImageDescription.TabIndex = 2;
            _mdImageDescription.Visible = false;
            _mdImageDescription.BeginInitMetadata += new System.EventHandler(InnerControl_BeginInitMetadata);
            _mdImageDescription.EndInitMetadata += new System.EventHandler(InnerControl_EndInitMetadata);
            // 
            // _mdFeatureCatalogueDescription
            // 
            _mdFeatureCatalogueDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _mdFeatureCatalogueDescription.Location = new System.Drawing.Point(6, 19);
            _mdFeatureCatalogueDescription.Name = "_mdFeatureCatalogueDescription";
            _mdFeatureCatalogueDescription.Size = new System.Drawing.Size(432, 570);
            _mdFeatureCatalogueDescription.TabIndex = 3;
            _mdFeatureCatalogueDescription.Visible = false;
            // 
            // MD_ContentInformationListEditorPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Metadata = ((System.Collections.IEnumerable)(resources.GetObject("$this.Metadata")));
            Name = "MD_ContentInformationListEditorPanel";
            Size = new System.Drawing.Size(450, 1159);
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();

        }

        private MD_CoverageDescriptionPanel _mdCoverageDescription;
        private MD_ImageDescriptionPanel _mdImageDescription;
        private MD_FeatureCatalogueDescriptionPanel _mdFeatureCatalogueDescription;

        #endregion
    }
}
