namespace Metadata.Standards.NAP.UI.Panels
{
    partial class MD_PortrayalCatalogueReferencePanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_PortrayalCatalogueReferencePanel));
            cbCitation = new SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            citationCitationPanel = new CI_CitationPanel();
            citationLabel = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // cbCitation
            // 
            resources.ApplyResources(cbCitation, "cbCitation");
            cbCitation.DropDownHeight = 1;
            cbCitation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbCitation.FormattingEnabled = true;
            cbCitation.Name = "cbCitation";
            cbCitation.NewItemNeeded += new System.EventHandler(citationCb_NewItemNeeded);
            cbCitation.ItemRemoved += new System.EventHandler(cb_ItemRemoved);
            cbCitation.SelectedIndexChanged += new System.EventHandler(citationCb_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(citationCitationPanel);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // citationCitationPanel
            // 
            resources.ApplyResources(citationCitationPanel, "citationCitationPanel");
            citationCitationPanel.Name = "citationCitationPanel";
            // 
            // citationLabel
            // 
            resources.ApplyResources(citationLabel, "citationLabel");
            citationLabel.Name = "citationLabel";
            // 
            // MD_PortrayalCatalogueReferencePanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(cbCitation);
            Controls.Add(citationLabel);
            Controls.Add(groupBox1);
            Name = "MD_PortrayalCatalogueReferencePanel";
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox cbCitation;
        private System.Windows.Forms.GroupBox groupBox1;
        private CI_CitationPanel citationCitationPanel;
        private System.Windows.Forms.Label citationLabel;
    }
}
