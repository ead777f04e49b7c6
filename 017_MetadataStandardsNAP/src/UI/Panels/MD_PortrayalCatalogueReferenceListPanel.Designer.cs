namespace Metadata.Standards.NAP.UI.Panels
{
  partial class MD_PortrayalCatalogueReferenceListPanel
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_PortrayalCatalogueReferenceListPanel));
      this.comboBoxCatalogues = new SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox();
      this.labelCataloguesList = new System.Windows.Forms.Label();
      this.groupBoxDetails = new System.Windows.Forms.GroupBox();
      this.portrayalCatalogueReferencePanel = new MD_PortrayalCatalogueReferencePanel();
      this.groupBoxDetails.SuspendLayout();
      this.SuspendLayout();
      // 
      // comboBoxCatalogues
      // 
      resources.ApplyResources(this.comboBoxCatalogues, "comboBoxCatalogues");
      this.comboBoxCatalogues.DropDownHeight = 1;
      this.comboBoxCatalogues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxCatalogues.FormattingEnabled = true;
      this.comboBoxCatalogues.Name = "comboBoxCatalogues";
      this.comboBoxCatalogues.NewItemNeeded += new System.EventHandler(this.comboBoxItem_NewItemNeeded);
      this.comboBoxCatalogues.ItemRemoved += new System.EventHandler(this.comboBoxItem_ItemRemoved);
      this.comboBoxCatalogues.SelectedIndexChanged += new System.EventHandler(this.comboBoxItem_SelectedIndexChanged);
      // 
      // labelCataloguesList
      // 
      resources.ApplyResources(this.labelCataloguesList, "labelCataloguesList");
      this.labelCataloguesList.Name = "labelCataloguesList";
      // 
      // groupBoxDetails
      // 
      resources.ApplyResources(this.groupBoxDetails, "groupBoxDetails");
      this.groupBoxDetails.Controls.Add(this.portrayalCatalogueReferencePanel);
      this.groupBoxDetails.Name = "groupBoxDetails";
      this.groupBoxDetails.TabStop = false;
      // 
      // portrayalCatalogueReferencePanel
      // 
      resources.ApplyResources(this.portrayalCatalogueReferencePanel, "portrayalCatalogueReferencePanel");
      this.portrayalCatalogueReferencePanel.Name = "portrayalCatalogueReferencePanel";
      // 
      // MD_PortrayalCatalogueReferenceList
      // 
      this.Controls.Add(this.comboBoxCatalogues);
      this.Controls.Add(this.groupBoxDetails);
      this.Controls.Add(this.labelCataloguesList);
      this.Name = "MD_PortrayalCatalogueReferenceList";
      resources.ApplyResources(this, "$this");
      this.groupBoxDetails.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox comboBoxCatalogues;
    private System.Windows.Forms.Label labelCataloguesList;
    private System.Windows.Forms.GroupBox groupBoxDetails;
    private MD_PortrayalCatalogueReferencePanel portrayalCatalogueReferencePanel;
  }
}
