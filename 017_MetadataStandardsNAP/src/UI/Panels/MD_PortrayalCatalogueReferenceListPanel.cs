/*
 * Edits a list of portrayal catalogue references: the combo box holds one item per reference, and
 * the embedded detail panel edits whichever item is selected. SetMetadata fills the combo from the
 * list and selects the first entry. On each selection change, the detail panel's citation is first
 * written back into the item recorded in the panel's Tag, and then the new item is loaded.
 * GetMetadata does the same write-back before building a new list from the combo items, so pending
 * edits are kept. Adding items, removing items and editing details all raise
 * ControlContentChanged.
 */
using System;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using Metadata.Standards.NAP.AL;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using SoldeVik.IxdaVan.UI;
using MetadataEditor.Common.Utils;


namespace Metadata.Standards.NAP.UI.Panels
{
  [MetadataPanel("Portrayal catalogue reference")]
  public partial class MD_PortrayalCatalogueReferenceListPanel : MetadataPanel
  {
    /// <summary>
    /// Numbers the item labels and is only reset on a reload or Cleanup, so a label number is not
    /// reused after removals; for example, three loaded references get 0, 1 and 2, and the next
    /// added item gets 3.
    /// </summary>
    private int _newItemCount = 0;

    public MD_PortrayalCatalogueReferenceListPanel()
    {
      InitializeComponent();
      InitEventHandlers();
    }

    public override Type DataType { get { return typeof(MD_PortrayalCatalogueReferenceList); } }

    protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
    {
      return manager.GetMD_PortrayalCatalogueReferenceList() as MD_PortrayalCatalogueReferenceList;
    }

    protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
    {
      manager.SetMD_PortrayalCatalogueReferenceList(data as MD_PortrayalCatalogueReferenceList);
    }

    public override void SetMetadata(AbstractData data)
    {
      MD_PortrayalCatalogueReferenceList md = data as MD_PortrayalCatalogueReferenceList;
      if (md == null)
        return;

      try
      {
        this.BeginInitMetadata();

        // Details stay disabled until selecting index 0 runs the selected-index handler, which
        // enables them; with an empty list they remain disabled.
        groupBoxDetails.Enabled = false;
        _newItemCount = 0;
        comboBoxCatalogues.Items.Clear();
        foreach (MD_PortrayalCatalogueReference r in md.Values)
        {
          comboBoxCatalogues.Items.Add(new ComboBoxItem<MD_PortrayalCatalogueReference>(r, 
            string.Format(Resources.comboBoxItem_ToString, _newItemCount++)));
        }

        // select first, if any.
        if (comboBoxCatalogues.Items.Count > 0)
          comboBoxCatalogues.SelectedIndex = 0;
      }
      finally
      {
        // Runs in finally so that loading, including the selection it triggers, never leaves the
        // panel marked dirty.
        IsDataDirty = false;
        EndInitMetadata();
      }
    }

    public override AbstractData GetMetadata()
    {
      // Without this write-back, edits still sitting in the detail panel would be missing from the
      // returned list.
      NotifyItemUpdate();

      MD_PortrayalCatalogueReferenceList r = new MD_PortrayalCatalogueReferenceList();
      foreach (ComboBoxItem <MD_PortrayalCatalogueReference> c in comboBoxCatalogues.Items)
      {
        r.Values.Add(c.Value);
      }
      return r;
    }

    public override void InitHelpProvider(System.Windows.Forms.HelpProvider helper)
    {
      if (helper == null)
        throw new ArgumentNullException("helper");
      portrayalCatalogueReferencePanel.SetHelpProvider(helper);
      Gui.InitHelpText(helper, labelCataloguesList, comboBoxCatalogues, Resources.MD_PortrayalCatalogueReferenceList_Help);
    }

    public override void Cleanup()
    {
      _newItemCount = 0;
      comboBoxCatalogues.Items.Clear();
      portrayalCatalogueReferencePanel.CleanupCitation();
      // With the list already cleared, the handler saves to the old Tag item, finds no selection,
      // then clears and disables the details.
      this.comboBoxItem_SelectedIndexChanged(this, EventArgs.Empty);
    }

    private void InitEventHandlers()
    {
      portrayalCatalogueReferencePanel.SubscribeToChangeData(this.ControlContentChanged);

      comboBoxCatalogues.ItemRemoved += this.ControlContentChanged;
    }

    private void NotifyItemUpdate()
    {
      // Tag holds the item last loaded into the detail panel and is null before any selection;
      // only the citation is copied back.
      var item = portrayalCatalogueReferencePanel.Tag as ComboBoxItem<MD_PortrayalCatalogueReference>;
      if (item != null)
      {
        MD_PortrayalCatalogueReference catalogue = item.Value;
        MD_PortrayalCatalogueReference new_c = portrayalCatalogueReferencePanel.GetMetadata();
        catalogue.PortrayalCatalogueCitation = new_c.PortrayalCatalogueCitation; 
      }
    }

    private void comboBoxItem_SelectedIndexChanged(object sender, EventArgs e) // ComboBoxItem Changed
    {
      NotifyItemUpdate();

      var selected = comboBoxCatalogues.SelectedItem;
      if (selected == null)
      {
        portrayalCatalogueReferencePanel.CleanupCitation();
        groupBoxDetails.Enabled = false;
        return;
      }
      groupBoxDetails.Enabled = true;

      ComboBoxItem <MD_PortrayalCatalogueReference> item = comboBoxCatalogues.SelectedItem as ComboBoxItem<MD_PortrayalCatalogueReference>;
      MD_PortrayalCatalogueReference md = item.Value;

      try
      {
        this.BeginInitMetadata();
        portrayalCatalogueReferencePanel.SetMetadata(md);
      }
      finally
      {
        this.EndInitMetadata();
      }
      // Tag is set after loading, so the next write-back targets this item rather than the one
      // shown before it.
      portrayalCatalogueReferencePanel.Tag = item;
    }

    private void comboBoxItem_NewItemNeeded(object sender, EventArgs e) // add item
    {
      MD_PortrayalCatalogueReference d = new MD_PortrayalCatalogueReference();

      // Items.Add returns the new index; selecting it fires the handler, which saves the previous
      // item and shows the blank new reference.
      comboBoxCatalogues.SelectedIndex = comboBoxCatalogues.Items.Add(new
              ComboBoxItem<MD_PortrayalCatalogueReference>(d, string.Format(Resources.comboBoxItem_ToString, _newItemCount++)));
      ControlContentChanged(this, e);
    }

    private void comboBoxItem_ItemRemoved(object sender, EventArgs e) // remove item
    {
      // Only removing the last item clears and disables the details here.
      if (comboBoxCatalogues.Items.Count == 0)
      {
        groupBoxDetails.Enabled = false;
        portrayalCatalogueReferencePanel.CleanupCitation();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

  }
}
