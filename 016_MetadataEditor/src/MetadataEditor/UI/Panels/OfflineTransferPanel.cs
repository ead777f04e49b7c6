using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MetadataEditor.AL.Data;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels
{
  /// <summary>
  /// Represents the gui elements to display the DigitalTransferInformation.OfflineOptions.Offline elements. 
  /// </summary>
  public partial class OfflineTransferPanel : UserControl
  {
    EventHandler changeDataHandler = null;

    DigitalTransferInformationData.OfflineTransfter curOff; // the current offline

    Action _BeginInitAction = null;
    Action _EndInitAction = null;

    internal Action BeginInitAction
    {
      get { return _BeginInitAction; }
      set { _BeginInitAction = value; }
    }

    internal Action EndInitAction
    {
      get { return _EndInitAction; }
      set { _EndInitAction = value; }
    }
    
    #region Constructor

    /// <summary>
    /// Instantiates a new instance of OfflineTransferPanel.
    /// </summary>
    public OfflineTransferPanel()
    {
      InitializeComponent();
    }
    #endregion

    #region Protected Methods

    /// <summary>
    /// Raise EndInitAction if available
    /// </summary>
    protected void OnEndInitMetadata()
    {
      if (EndInitAction != null)
        EndInitAction();
    }

    /// <summary>
    /// Raise BeginInitAction if available
    /// </summary>
    protected void OnBeginInitMetadata()
    {
      if (BeginInitAction != null)
        BeginInitAction();
    }

    #endregion

    #region Public Methods

    #region Set/Get Metadata

    /// <summary>
    /// Sets the offline options of digital transfer object.
    /// </summary>
    /// <param name="offoptn">List of offline options</param>
    public void SetMetadata(IList<DigitalTransferInformationData.OfflineTransfter> offoptn)
    {
      if (offoptn == null)
        throw new ArgumentNullException("offoptn");

      // clear the data
      lvOff.Items.Clear();
      ClearItem();
      btRemoveItm.Enabled = false;
      gbOffdtl.Enabled = false; 

      // add the offline options to the list
      foreach (DigitalTransferInformationData.OfflineTransfter off in offoptn)
        lvOff.AddNewItem(off);

      if (lvOff.Items.Count > 0)
        lvOff.Items[0].Selected = true;
    }

    /// <summary>
    /// Gets the list of offline options of distribution information
    /// </summary>
    /// <returns></returns>
    public IList<DigitalTransferInformationData.OfflineTransfter> GetMetadata()
    {
      SaveItem();

      List<DigitalTransferInformationData.OfflineTransfter> offLst = 
        new List<DigitalTransferInformationData.OfflineTransfter>();
      foreach (System.Windows.Forms.ListViewItem itm in lvOff.Items)
        offLst.Add(itm.Tag as DigitalTransferInformationData.OfflineTransfter);

      return offLst;
    }

    #endregion

    /// <summary>
    /// Initializes the helpprovider for this offline panel
    /// </summary>
    /// <param name="helper">The helper.</param>
    public void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null)
        throw new ArgumentNullException("helper");

      // ---------------------- Offline Options -------------------------
      Gui.InitHelpText(helper,lblOfflineoptions,lvOff,Metadata.Standards.FGDC.Properties.Resources.ResourceText60682);

      Gui.InitHelpText(helper, lblOffmedia, cbOffmedia, Metadata.Standards.FGDC.Properties.Resources.ResourceText57913);
      Gui.InitHelpText(helper, lblRecden, gvOffrecden, Metadata.Standards.FGDC.Properties.Resources.ResourceText58086);
      Gui.InitHelpText(helper, lblOffformtname, gvRecfmt, Metadata.Standards.FGDC.Properties.Resources.ResourceText58474);
      Gui.InitHelpText(helper, lblOfformtcomp, tbCompat, Metadata.Standards.FGDC.Properties.Resources.ResourceText60316);
      Gui.InitHelpText(helper, lblRECDENU, tbRecdenu, Metadata.Standards.FGDC.Properties.Resources.ResourceText57599);

      Gui.InitHelpText(helper, btAddItm, Metadata.Standards.FGDC.Properties.Resources.LocalizedText47);
      Gui.InitHelpText(helper, btRemoveItm, Metadata.Standards.FGDC.Properties.Resources.LocalizedText233);
    }

    /// <summary>
    /// Subscribe to handle the appropriate event handler when change of the metadata occurs
    /// </summary>
    public void SubscribeToChangeData(EventHandler handler)
    {
      changeDataHandler = handler;

      // Digital Transfer interface
      cbOffmedia.TextChanged += handler;
      tbRecdenu.TextChanged += handler;
      gvOffrecden.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler);
      gvOffrecden.RowsAdded += new DataGridViewRowsAddedEventHandler(handler);
      tbCompat.TextChanged += handler;
      gvOffrecden.CurrentCellDirtyStateChanged += OnCurrentCellDirtyStateChanged;
      gvRecfmt.RowsAdded += new DataGridViewRowsAddedEventHandler(handler);
      gvRecfmt.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler);
      gvRecfmt.CurrentCellDirtyStateChanged += OnCurrentCellDirtyStateChanged;
    }
    #endregion

    #region Private Methods

    private void AddItemClick(object sender, EventArgs e)
    {
      lvOff.AddNewItem(new DigitalTransferInformationData.OfflineTransfter());
    }

    private void RemoveItemClick(object sender, EventArgs e)
    {
      ClearItem(); // the removed item must not be saved
      lvOff.RemoveSelectedItem();
    }

    private void OnCurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      DataGridView grid = sender as DataGridView;
      if (grid != null && changeDataHandler != null && grid.IsCurrentCellDirty == false &&
        grid.CurrentCell != null && object.Equals(grid.CurrentCell.EditedFormattedValue, grid.CurrentCell.Value))
      {
        changeDataHandler(sender, e);
      }
    }

    private void OnSelectedOfflineItemChanged(object sender, EventArgs e)
    {
      try
      {
        OnBeginInitMetadata();

        SaveItem();

        if (lvOff.SelectedItems.Count == 0)
        {
          ClearItem();
          btRemoveItm.Enabled = false;
          gbOffdtl.Enabled = false; // disable the transfer group box when there is no offline option selected
          return;
        } // if

        btRemoveItm.Enabled = true;
        gbOffdtl.Enabled = true; // enable the transfer group box when an offline option is selected
        curOff = lvOff.SelectedItems[0].Tag as DigitalTransferInformationData.OfflineTransfter;
        if (curOff == null)
          return;

        // sets the gui components
        this.cbOffmedia.Text = curOff.Offmedia;

        gvOffrecden.Rows.Clear();
        this.tbRecdenu.Text = curOff.Recdenu;
        this.tbCompat.Text = curOff.Compat;

        // ----------------- Recording Densities -------------------
        foreach (string recden in curOff.Recden)
          gvOffrecden.Rows.Add(new object[] { recden });

        // ----------------- Record Formats -------------------
        gvRecfmt.Rows.Clear();
        foreach (string recfmt in curOff.Recfmt)
          gvRecfmt.Rows.Add(new object[] { recfmt });
      }
      finally
      {
        OnEndInitMetadata();
      }
    }

    private void ClearItem()
    {
      curOff = null;
      gvRecfmt.Rows.Clear();

      cbOffmedia.Text = "";
      tbCompat.Text = "";
      tbRecdenu.Text = "";
      gvOffrecden.Rows.Clear();
    }

    /// <summary>
    /// Saves the item to the metadata object.
    /// </summary>
    private void SaveItem()
    {
      DigitalTransferInformationData.OfflineTransfter off = curOff;
      if (off == null)
        return;

      // set the sub-properties
      curOff.Offmedia = this.cbOffmedia.Text;
      curOff.Compat = this.tbCompat.Text;
      curOff.Recdenu = this.tbRecdenu.Text;

      // ----------------- Recording Densities -------------------
      curOff.Recden.Clear();
      foreach (DataGridViewRow row in gvOffrecden.Rows)
      {
        if (row.IsNewRow == false)
          curOff.Recden.Add(row.Cells[0].Value as string);
      }

      // ----------------- Record Formats -------------------
      curOff.Recfmt.Clear();
      foreach (DataGridViewRow row in gvRecfmt.Rows)
      {
        if (row.IsNewRow == false)
          curOff.Recfmt.Add(row.Cells[0].Value as string);
      }
    }
    #endregion
  }
}
