/*
 * Edits a single SV_ServiceIdentificationOtherData record through three grids (credits, points of
 * contact, coupled resources), a checkable progress-status list and a coupling-type combo box.
 * SetMetadata clears the controls and refills them between BeginInitMetadata and EndInitMetadata.
 * GetMetadata builds a new data object from the current control contents. User edits in the
 * controls are routed to ControlContentChanged. Each point of contact keeps its full
 * CI_ResponsibleParty object in the row's Tag and is edited through one shared dialog wrapping a
 * single ResponsiblePartyTabPanel.
 */
using System;
using System.Collections.Generic;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using SoldeVik.IxdaVan.Logging;
using MetadataEditor.Common.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Metadata.Standards.NAP.UI.Panels
{
  // Deze UI Controls is wel gereed.
  [MetadataPanel("Other service identification information")]
  public class SV_ServiceIdentificationOtherPanel : MetadataPanel
  {
    /// <summary>
    /// Shared modal dialog around _itpResponsibleParty, reused for every point-of-contact edit and
    /// disposed in Dispose.
    /// </summary>
    private YesNoForm _ynfResponsibleParty;
    private ResponsiblePartyTabPanel _itpResponsibleParty;    
    
    // --------------------------------------
    // Constructor
    // --------------------------------------
    public SV_ServiceIdentificationOtherPanel()
    {
      // Init
      InitializeComponent();

      // dialoog voor responsible party
      _itpResponsibleParty = new ResponsiblePartyTabPanel();
      // The dialog shows the tab panel, so the panel is filled before ShowDialog and read back
      // after OK.
      _ynfResponsibleParty = IxdaVan.DialogFactory.nq(_itpResponsibleParty);
      _ynfResponsibleParty.Text = Resources.cjr;

      // dropdown lists moeten expliciet geinitialiseerd worden
      StringComposerBox.FillByEnum<MD_ProgressCode.Codes>(m_stackedtbProgressCode,MD_ProgressCode.GetName);
      // Picking the first code means SelectedItem is set from the start; GetMetadata casts it
      // without a null check.
      ComboBoxItem<SV_CouplingType.Codes>.FillComboBox(m_cbCouplingType, SV_CouplingType.GetName);
      m_cbCouplingType.SelectedIndex = 0;

      // Event handlers hier
      m_dgvCredit.RowsAdded += new DataGridViewRowsAddedEventHandler(ControlContentChanged);
      m_dgvCredit.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
      m_dgvCredit.CellValueChanged += new DataGridViewCellEventHandler(ControlContentChanged);
      m_stackedtbProgressCode.ItemCheck += new ItemCheckEventHandler(ControlContentChanged);

      // This grid has no CellValueChanged subscription, because its caption cell changes only
      // through the dialog, which calls ControlContentChanged itself.
      m_dgvPointOfContact.RowsAdded += new DataGridViewRowsAddedEventHandler(ControlContentChanged);
      m_dgvPointOfContact.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);

      m_cbCouplingType.SelectedIndexChanged += new EventHandler(ControlContentChanged);

      m_dgvCoupledResource.RowsAdded += new DataGridViewRowsAddedEventHandler(ControlContentChanged);
      m_dgvCoupledResource.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
      m_dgvCoupledResource.CellValueChanged += new DataGridViewCellEventHandler(ControlContentChanged);
    }

    /// <summary>
    /// Empties every control; the coupling type goes back to the first code rather than to no
    /// selection, keeping SelectedItem set.
    /// </summary>
    public override void Cleanup()
    {
      m_stackedtbProgressCode.SetAllItemCheck(false);
      m_cbCouplingType.SelectedIndex = 0;

      m_dgvCredit.Rows.Clear();
      m_dgvPointOfContact.Rows.Clear();
      m_dgvCoupledResource.Rows.Clear();
    }

    /// <summary>
    /// Reads and stores this panel's data object on the MetadataManager.
    /// </summary>
    protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
    {
      return manager.GetSV_ServiceIdentificationOtherData();
    }
    protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
    {
      manager.SetSV_ServiceIdentificationOtherData(data as SV_ServiceIdentificationOtherData);
    }
    public override void SetMetadata(AbstractData data)
    {
      // Void method
      SV_ServiceIdentificationOtherData metadata = data as SV_ServiceIdentificationOtherData;
      // Null or data of another type leaves the controls as they are.
      if (metadata == null)
        return;

      try
      {
        // Clearing first makes the loaded rows replace earlier rows instead of being appended to
        // them.
        Cleanup();

        // The finally block calls EndInitMetadata and resets IsDataDirty even if filling throws,
        // so the load itself is not left marked as a user change.
        BeginInitMetadata();

        // NapStrings
        foreach (NapString credit in metadata.Credit)
          m_dgvCredit.Rows.Add(credit.Value);

        foreach (MD_ProgressCode status in metadata.Status)
          m_stackedtbProgressCode.SetItemChecked(new ComboBoxItem<MD_ProgressCode.Codes>(status.Code),true);

        foreach (CI_ResponsibleParty party in metadata.PointOfContact)
        {
          // Rows.Add returns the new row's index, which is used to attach the party to its Tag;
          // the grid shows only the caption.
          int rowid = m_dgvPointOfContact.Rows.Add(CI_ResponsibleParty.CreateCaption(party));
          m_dgvPointOfContact.Rows[rowid].Tag = party;
        }

        m_cbCouplingType.SelectedItem = new ComboBoxItem<SV_CouplingType.Codes>(metadata.CouplingType.Code);

        // Values go in designer column order: identifier first, then operation name.
        foreach (SV_CoupledResource resource in metadata.CoupledResource)
          m_dgvCoupledResource.Rows.Add(resource.Identifier.Value, resource.OperationName.Value);
      }
      finally
      {
        EndInitMetadata();
        IsDataDirty = false;
      }
    }
    
    public override AbstractData GetMetadata()
    {
      SV_ServiceIdentificationOtherData metadata = new SV_ServiceIdentificationOtherData();

      // NapStrings
      foreach (DataGridViewRow row in m_dgvCredit.Rows)
      {
        // The grid's trailing new row is skipped; an empty cell gives null through the as-cast
        // before conversion to NapString.
        if (!row.IsNewRow)
          metadata.Credit.Add((NapString)(row.Cells[0].Value as string));
      }

      // ProgressCode -> Status
      foreach (ComboBoxItem<MD_ProgressCode.Codes> item in m_stackedtbProgressCode.CheckedItems)
        metadata.Status.Add(new MD_ProgressCode(item.Value));

      foreach (DataGridViewRow row in m_dgvPointOfContact.Rows)
      {
        // The Tag holds the party set by SetMetadata or by the click handler, not the displayed
        // caption.
        if (!row.IsNewRow)
          metadata.PointOfContact.Add(row.Tag as CI_ResponsibleParty);
      }

      // Depends on the selection kept by the constructor and Cleanup.
      metadata.CouplingType = new SV_CouplingType(((ComboBoxItem<SV_CouplingType.Codes>)m_cbCouplingType.SelectedItem).Value);

      foreach (DataGridViewRow row in m_dgvCoupledResource.Rows)
      {
        if (!row.IsNewRow)
          metadata.CoupledResource.Add(new SV_CoupledResource((NapString)(row.Cells[0].Value as string), (NapString)(row.Cells[1].Value as string)));
      }

      return metadata;
    }

    public override void InitHelpProvider(HelpProvider helper)
    {
      // Each call links a label and its control to one help text resource.
      Gui.InitHelpText(helper, m_lblCredit, m_dgvCredit, Resources.cle);
      Gui.InitHelpText(helper, m_lblCoupledResource, m_dgvCoupledResource, Resources.cli);
      Gui.InitHelpText(helper, m_lblProgressCode, m_stackedtbProgressCode, Resources.clf);
      Gui.InitHelpText(helper, m_lblResponsibleParty, m_dgvPointOfContact, Resources.clg);
      Gui.InitHelpText(helper, m_lblCouplingType, m_cbCouplingType, Resources.clh);
    }

    // ----------

    private void m_dgvPointOfContact_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      CI_ResponsibleParty rp;

      // Clicks on headers report index -1 and are ignored.
      if (e.RowIndex < 0 || e.ColumnIndex < 0)
        return;

      DataGridViewRow row = m_dgvPointOfContact.Rows[e.RowIndex];

      // check for previous value
      if (row.IsNewRow)
      {
        // Clicking the placeholder new row first adds a real row with an empty caption and a fresh
        // party, so the dialog has an object to edit; if the dialog is cancelled, this row stays
        // with that empty party.
        row = m_dgvPointOfContact.Rows[m_dgvPointOfContact.Rows.Add(new object[] { "" })];
        row.Tag = new CI_ResponsibleParty();
        m_dgvPointOfContact.ClearSelection();
        row.Selected = true;
      }

      DataGridViewCell cell = row.Cells[e.ColumnIndex];

      // dialoog tonen
      _itpResponsibleParty.SetMetadata(row.Tag as CI_ResponsibleParty);
      if (_ynfResponsibleParty.ShowDialog() == DialogResult.OK)
      {
        rp = _itpResponsibleParty.GetMetadata();
        // On OK both the Tag and the caption are replaced, keeping what GetMetadata reads in step
        // with what the grid shows.
        row.Tag = rp;
        cell.Value = CI_ResponsibleParty.CreateCaption(rp);
        ControlContentChanged(this, EventArgs.Empty);
      }
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && (components != null) )
      {
        components.Dispose();
      }

      // The dialog is not part of components, so it is disposed separately here.
      if (disposing && _ynfResponsibleParty != null)
        _ynfResponsibleParty.Dispose();

      base.Dispose( disposing );
    }
			
    // --------------------------------------
    // Methoden
    // --------------------------------------    

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SV_ServiceIdentificationOtherPanel));
      this.m_stackedtbProgressCode = new SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox();
      this.m_lblCredit = new System.Windows.Forms.Label();
      this.m_dgvCredit = new System.Windows.Forms.DataGridView();
      this.m_dgvCreditCitation = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_lblResponsibleParty = new System.Windows.Forms.Label();
      this.m_dgvPointOfContact = new System.Windows.Forms.DataGridView();
      this.m_dgvPointOfContactInfo = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
      this.m_lblCouplingType = new System.Windows.Forms.Label();
      this.m_lblProgressCode = new System.Windows.Forms.Label();
      this.m_cbCouplingType = new System.Windows.Forms.ComboBox();
      this.m_dgvCoupledResource = new System.Windows.Forms.DataGridView();
      this.m_dgvCROperationName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_dgvCRIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_lblCoupledResource = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgvCredit)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgvPointOfContact)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgvCoupledResource)).BeginInit();
      this.SuspendLayout();
      // 
      // m_stackedtbProgressCode
      // 
      resources.ApplyResources(this.m_stackedtbProgressCode, "m_stackedtbProgressCode");
      this.m_stackedtbProgressCode.DropDownHeight = 1;
      this.m_stackedtbProgressCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_stackedtbProgressCode.FormattingEnabled = true;
      this.m_stackedtbProgressCode.Name = "m_stackedtbProgressCode";
      this.m_stackedtbProgressCode.Separator = ", ";
      // 
      // m_lblCredit
      // 
      resources.ApplyResources(this.m_lblCredit, "m_lblCredit");
      this.m_lblCredit.Name = "m_lblCredit";
      // 
      // m_dgvCredit
      // 
      resources.ApplyResources(this.m_dgvCredit, "m_dgvCredit");
      this.m_dgvCredit.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dgvCredit.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_dgvCreditCitation});
      this.m_dgvCredit.Name = "m_dgvCredit";
      // 
      // m_dgvCreditCitation
      // 
      resources.ApplyResources(this.m_dgvCreditCitation, "m_dgvCreditCitation");
      this.m_dgvCreditCitation.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.m_dgvCreditCitation.Name = "m_dgvCreditCitation";
      // 
      // m_lblResponsibleParty
      // 
      resources.ApplyResources(this.m_lblResponsibleParty, "m_lblResponsibleParty");
      this.m_lblResponsibleParty.Name = "m_lblResponsibleParty";
      // 
      // m_dgvPointOfContact
      // 
      resources.ApplyResources(this.m_dgvPointOfContact, "m_dgvPointOfContact");
      this.m_dgvPointOfContact.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dgvPointOfContact.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_dgvPointOfContactInfo});
      this.m_dgvPointOfContact.MultiSelect = false;
      this.m_dgvPointOfContact.Name = "m_dgvPointOfContact";
      this.m_dgvPointOfContact.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dgvPointOfContact_CellContentClick);
      // 
      // m_dgvPointOfContactInfo
      // 
      this.m_dgvPointOfContactInfo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.m_dgvPointOfContactInfo, "m_dgvPointOfContactInfo");
      this.m_dgvPointOfContactInfo.Name = "m_dgvPointOfContactInfo";
      // 
      // m_lblCouplingType
      // 
      resources.ApplyResources(this.m_lblCouplingType, "m_lblCouplingType");
      this.m_lblCouplingType.Name = "m_lblCouplingType";
      // 
      // m_lblProgressCode
      // 
      resources.ApplyResources(this.m_lblProgressCode, "m_lblProgressCode");
      this.m_lblProgressCode.Name = "m_lblProgressCode";
      // 
      // m_cbCouplingType
      // 
      resources.ApplyResources(this.m_cbCouplingType, "m_cbCouplingType");
      this.m_cbCouplingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_cbCouplingType.FormattingEnabled = true;
      this.m_cbCouplingType.Name = "m_cbCouplingType";
      // 
      // m_dgvCoupledResource
      // 
      resources.ApplyResources(this.m_dgvCoupledResource, "m_dgvCoupledResource");
      this.m_dgvCoupledResource.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dgvCoupledResource.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_dgvCRIdentifier,
            this.m_dgvCROperationName});
      this.m_dgvCoupledResource.MultiSelect = false;
      this.m_dgvCoupledResource.Name = "m_dgvCoupledResource";
      // 
      // m_dgvCROperationName
      // 
      this.m_dgvCROperationName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.m_dgvCROperationName, "m_dgvCROperationName");
      this.m_dgvCROperationName.Name = "m_dgvCROperationName";
      // 
      // m_dgvCRIdentifier
      // 
      resources.ApplyResources(this.m_dgvCRIdentifier, "m_dgvCRIdentifier");
      this.m_dgvCRIdentifier.Name = "m_dgvCRIdentifier";
      // 
      // m_lblCoupledResource
      // 
      resources.ApplyResources(this.m_lblCoupledResource, "m_lblCoupledResource");
      this.m_lblCoupledResource.Name = "m_lblCoupledResource";
      // 
      // SV_ServiceIdentificationOtherPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_dgvCoupledResource);
      this.Controls.Add(this.m_lblCoupledResource);
      this.Controls.Add(this.m_cbCouplingType);
      this.Controls.Add(this.m_lblCouplingType);
      this.Controls.Add(this.m_dgvPointOfContact);
      this.Controls.Add(this.m_lblResponsibleParty);
      this.Controls.Add(this.m_stackedtbProgressCode);
      this.Controls.Add(this.m_lblProgressCode);
      this.Controls.Add(this.m_dgvCredit);
      this.Controls.Add(this.m_lblCredit);
      this.Name = "SV_ServiceIdentificationOtherPanel";
      ((System.ComponentModel.ISupportInitialize)(this.m_dgvCredit)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgvPointOfContact)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgvCoupledResource)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Stays null unless designer components are added, which is why Dispose checks it.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox m_stackedtbProgressCode;
    private System.Windows.Forms.Label m_lblProgressCode;
    private System.Windows.Forms.DataGridView m_dgvCredit;
    private System.Windows.Forms.DataGridViewTextBoxColumn m_dgvCreditCitation;
    private System.Windows.Forms.Label m_lblCredit;
    private System.Windows.Forms.DataGridView m_dgvPointOfContact;
    private SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn m_dgvPointOfContactInfo;
    private System.Windows.Forms.Label m_lblResponsibleParty;
    private System.Windows.Forms.Label m_lblCouplingType;
    private System.Windows.Forms.ComboBox m_cbCouplingType;
    private System.Windows.Forms.DataGridView m_dgvCoupledResource;
    private System.Windows.Forms.Label m_lblCoupledResource;
    private System.Windows.Forms.DataGridViewTextBoxColumn m_dgvCRIdentifier;
    private System.Windows.Forms.DataGridViewTextBoxColumn m_dgvCROperationName;
  }
}
