/*
 * Shows one computer dial-up transfer record for editing and turns the edited controls back into a
 * record. Loading first clears every input, then copies the record's fields into the text boxes
 * and drop-downs and adds one grid row per telephone and file entry. Reading back builds a new
 * record from whatever the controls hold at that moment. The help setup pairs each label with its
 * input control, and the change subscription attaches one handler to every input's change events.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.AL.Data;

namespace MetadataEditor.UI.Panels
{
  public partial class DialupInstructionsPanel : UserControl
  {
    public DialupInstructionsPanel()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Throws on a null record. The controls are cleared first, so loading a second record replaces
    /// the grid rows instead of appending to them.
    /// </summary>
    public void SetMetadata(DigitalTransferInformationData.OnlineTransfter.Computer computer)
    {
      if (computer == null)
        throw new ArgumentNullException(nameof(computer));

      ClearControls();

      comboCompress.Text = computer.Compress;
      txtLowbps.Text = computer.Highbps;
      txtHighbps.Text = computer.Lowbps;
      comboNumdata.Text = computer.Numdata;
      comboNumstop.Text = computer.Numstop;
      comboParity.Text = computer.Parity;

      // If a change handler is already subscribed, each added row and each Text value that changes
      // raises it, so loading can look like a user edit.
      foreach (string tel in computer.Dialtel)
        gridTel.Rows.Add(new object[] { tel });

      foreach (string file in computer.Dialfile)
        gridFile.Rows.Add(new object[] { file });
    }

    /// <summary>
    /// Always returns a new record built from the controls; the record passed to SetMetadata is
    /// never updated.
    /// </summary>
    public DigitalTransferInformationData.OnlineTransfter.Computer GetMetadata()
    {
      DigitalTransferInformationData.OnlineTransfter.Computer computer = new DigitalTransferInformationData.OnlineTransfter.Computer();

      computer.Compress = comboCompress.Text;
      computer.Highbps = txtLowbps.Text;
      computer.Lowbps = txtHighbps.Text;
      computer.Numdata = comboNumdata.Text;
      computer.Numstop = comboNumstop.Text;
      computer.Parity = comboParity.Text;

      foreach (DataGridViewRow row in gridTel.Rows)
      {
        // The grid's blank editing row is skipped, and each other row's first cell is cast to
        // string, so a row whose cell was never filled adds null.
        if (!row.IsNewRow)
          computer.Dialtel.Add((string)row.Cells[0].Value);
      }

      foreach (DataGridViewRow row in gridFile.Rows)
      {
        if (!row.IsNewRow)
          computer.Dialfile.Add((string)row.Cells[0].Value);
      }

      return computer;
    }

    public void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null)
        throw new ArgumentNullException(nameof(helper));

      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblHighbps, txtHighbps, Resources.LocalizedText422);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblLowbps, txtLowbps, Resources.LocalizedText432);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblNumdata, comboNumdata, Resources.LocalizedText442);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblNumstop, comboNumstop, Resources.LocalizedText452);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblParity, comboParity, Resources.LocalizedText462);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblCompress, comboCompress, Resources.LocalizedText472);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblNegotiation, gridTel, Resources.LocalizedText482);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblError, gridFile, Resources.LocalizedText492);
    }

    /// <summary>
    /// Throws on a null handler. Each call adds another subscription, so calling twice makes the
    /// handler run twice per change.
    /// </summary>
    public void SubscribeToChangeData(EventHandler handler)
    {
      if (handler == null)
        throw new ArgumentNullException(nameof(handler));

      comboCompress.TextChanged += handler;
      txtLowbps.TextChanged += handler;
      txtHighbps.TextChanged += handler;
      comboNumdata.TextChanged += handler;
      comboNumstop.TextChanged += handler;
      comboParity.TextChanged += handler;

      // RowsAdded and RowsRemoved use their own delegate types, so handler.Invoke is wrapped in
      // them; their event args still reach the handler as EventArgs.
      gridFile.RowsAdded += new DataGridViewRowsAddedEventHandler(handler.Invoke);
      gridFile.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler.Invoke);
      // This fires as soon as a cell starts being edited, before the edit is committed, so the
      // owner hears of typing in a grid right away.
      gridFile.CurrentCellDirtyStateChanged += handler;

      gridTel.RowsAdded += new DataGridViewRowsAddedEventHandler(handler.Invoke);
      gridTel.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler.Invoke);
      gridTel.CurrentCellDirtyStateChanged += handler;
    }

    /// <summary>
    /// The three drop-downs get null text, while the compress box and both rate boxes get the same
    /// resource string.
    /// </summary>
    private void ClearControls()
    {
      comboCompress.Text = Resources.LocalizedText502;
      txtLowbps.Text = Resources.LocalizedText502;
      txtHighbps.Text = Resources.LocalizedText502;
      comboNumdata.Text = null;
      comboNumstop.Text = null;
      comboParity.Text = null;
      gridTel.Rows.Clear();
      gridFile.Rows.Clear();
    }
  }
}
