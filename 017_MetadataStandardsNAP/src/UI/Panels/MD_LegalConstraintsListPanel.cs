/*
 * Edits a list of legal-constraint entries by holding each entry as an item in a creatable combo
 * box and showing the selected one in an embedded detail panel. SetMetadata fills the combo box
 * from the list, and GetMetadata builds a new list from the items. The detail panel's Tag points
 * at the item it is showing. On every selection change, the panel's edits are copied into that
 * item before the next entry loads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using CreatableComboBox = SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox;
using ComboBoxItem = SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<Metadata.Standards.NAP.AL.MD_LegalConstraints>;

namespace Metadata.Standards.NAP.UI.Panels
{
  [MetadataPanel("Legal constraints")]
  public class MD_LegalConstraintsListPanel : MetadataPanel
  {
    /// <summary>
    /// Counter passed to Resources.dataFileN to label items. SetMetadata resets it to 0 and each
    /// added item takes the next value; nothing decrements it. After loading two entries it is 2,
    /// so the next new item is labelled with 2.
    /// </summary>
    private int dataFilesIndex;
    private IContainer components;
    private Label legality_lbl;
    private CreatableComboBox legality_ccb;
    private GroupBox legalityConstraint_grp;
    private MD_LegalConstraintsPanel legalityConstraint_pnl;

    #region Data type getter

    public override Type DataType
    {
      get { return typeof(MD_LegalConstraintsList); }
    }

    #endregion

    #region Ctor

    public MD_LegalConstraintsListPanel()
    {
      InitializeComponent();
      SubscribeAll();
    }
    #endregion

    #region Cleanup

    public override void Cleanup()
    {
      // Emptying the list leaves SelectedItem null, so the direct handler call saves pending
      // edits, clears the detail panel and disables its group.
      legality_ccb.Items.Clear();
      legality_ccb_SelectedIndexChanged(this, EventArgs.Empty);
    }

    #endregion

    #region From Template related overrides

    protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
    {
      return manager.GetMD_LegalConstraintsList();
    }

    protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
    {
      manager.SetMD_LegalConstraintsList(data as MD_LegalConstraintsList);
    }

    #endregion

    #region Implementation od abstract class MetadataPanel

    public override void SetMetadata(AbstractData data)
    {
      var dt = data as MD_LegalConstraintsList;
      // Input that is not an MD_LegalConstraintsList is ignored and the panel keeps its content.
      if (dt == null) return;
      try
      {
        BeginInitMetadata();
        dataFilesIndex = 0;
        // populate combo box with entries
        foreach (var metadata in dt.Values)
        {
          legality_ccb.Items.Add(new ComboBoxItem(metadata, string.Format(Resources.dataFileN, dataFilesIndex++)));
        }

        // Selecting index 0 raises SelectedIndexChanged, which loads the first entry into the
        // detail panel.
        if (legality_ccb.Items.Count > 0) legality_ccb.SelectedIndex = 0;
      }
      finally
      {
        // This runs in finally, so the dirty flag is reset even if populating throws.
        IsDataDirty = false;
        EndInitMetadata();
      }
    }

    public override AbstractData GetMetadata()
    {
      // Flushes the shown entry first, otherwise its latest edits would be missing from the
      // result.
      UpdateSelectedEntryContent();
      var result = new MD_LegalConstraintsList();
      foreach (ComboBoxItem item in legality_ccb.Items)
      {
        result.Values.Add(item.Value);
      }
      return result;
    }

    public override void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null)
        throw new ArgumentNullException(nameof(helper));
      legalityConstraint_pnl.InitHelpProvider(helper);
      //------------------------------------------------
      // Help text
      Gui.InitHelpText(helper, legality_lbl, legality_ccb, Resources.mdLegalConstraintsListHelp);
    }

    #endregion

    #region Eventhandlers

    private void SubscribeAll()
    {
      legalityConstraint_pnl.SubscribeToChangeData(ControlContentChanged);
      // Removing an item counts as a content change.
      legality_ccb.ItemRemoved += (sender, args) => ControlContentChanged(sender, args);
    }

    /// <summary>
    /// The four fields are copied from the detail panel's result into the entry held by the Tag
    /// item, changing it in place. While nothing has been shown, Tag is null and nothing happens.
    /// </summary>
    private void UpdateSelectedEntryContent()
    {
      var currentSelected = legalityConstraint_pnl.Tag as ComboBoxItem;
      if (currentSelected != null)
      {
        MD_LegalConstraints md = currentSelected.Value;
        MD_LegalConstraints changedPanel = legalityConstraint_pnl.GetMetadata() as MD_LegalConstraints;
        md.UseLimitation = changedPanel.UseLimitation;
        md.AccessConstraints = changedPanel.AccessConstraints;
        md.OtherConstraints = changedPanel.OtherConstraints;
        md.UseConstraints = changedPanel.UseConstraints;
      }
    }

    private void legality_ccb_SelectedIndexChanged(object sender, EventArgs e)
    {
      // This must run before the new entry loads, while Tag still points at the previous item.
      UpdateSelectedEntryContent();
      if (legality_ccb.SelectedItem == null)
      {
        legalityConstraint_pnl.Cleanup();
        legalityConstraint_grp.Enabled = false;
        return;
      }
      legalityConstraint_grp.Enabled = true;
      ComboBoxItem cbItem = (ComboBoxItem) legality_ccb.SelectedItem;
      MD_LegalConstraints md = (MD_LegalConstraints) cbItem.Value;
      try
      {
        BeginInitMetadata();
        legalityConstraint_pnl.SetMetadata(md);
      }
      finally
      {
        EndInitMetadata();
      }

      // Tag is set only after loading, so later flushes write back into this item.
      legalityConstraint_pnl.Tag = cbItem; // pointer to content of panel
    }

    private void legality_ccb_NewItemNeeded(object sender, EventArgs e)
    {
      MD_LegalConstraints md = new MD_LegalConstraints();
      // Items.Add returns the new index. Selecting it raises SelectedIndexChanged, which saves the
      // previous entry and shows the empty new one.
      legality_ccb.SelectedIndex = legality_ccb.Items.Add(new ComboBoxItem(md,
        string.Format(Resources.dataFileN, dataFilesIndex++)));
      ControlContentChanged(this, e);
    }

    #endregion

    #region Component designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The selection and new-item handlers are wired here, before SubscribeAll runs in the
    /// constructor.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(MD_LegalConstraintsListPanel));
      legality_lbl = new Label();
      legality_ccb = new CreatableComboBox();
      legalityConstraint_grp = new GroupBox();
      legalityConstraint_pnl = new MD_LegalConstraintsPanel();
      legalityConstraint_grp.SuspendLayout();
      SuspendLayout();
      // 
      // legality_lbl
      // 
      resources.ApplyResources(legality_lbl, "legality_lbl");
      legality_lbl.Name = "legality_lbl";
      // 
      // legality_ccb
      // 
      resources.ApplyResources(legality_ccb, "legality_ccb");
      legality_ccb.DropDownHeight = 1;
      legality_ccb.DropDownStyle = ComboBoxStyle.DropDownList;
      legality_ccb.FormattingEnabled = true;
      legality_ccb.Name = "legality_ccb";
      legality_ccb.NewItemNeeded += new EventHandler(legality_ccb_NewItemNeeded);
      legality_ccb.SelectedIndexChanged += new EventHandler(legality_ccb_SelectedIndexChanged);
      // 
      // legalityConstraint_grp
      // 
      resources.ApplyResources(legalityConstraint_grp, "legalityConstraint_grp");
      legalityConstraint_grp.Controls.Add(legalityConstraint_pnl);
      legalityConstraint_grp.Name = "legalityConstraint_grp";
      legalityConstraint_grp.TabStop = false;
      // 
      // legalityConstraint_pnl
      // 
      resources.ApplyResources(legalityConstraint_pnl, "legalityConstraint_pnl");
      legalityConstraint_pnl.Name = "legalityConstraint_pnl";
      // 
      // MD_LegalConstraintsListPanel
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(legality_ccb);
      Controls.Add(legalityConstraint_grp);
      Controls.Add(legality_lbl);
      Name = "MD_LegalConstraintsListPanel";
      legalityConstraint_grp.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion
  }
}
