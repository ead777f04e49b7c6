/*
 * Mirrors a list of Edom items in a three-column grid. SetMetadata writes one row per item with
 * Edomv, Edomvd and Edomvds in columns 0 to 2. GetMetadata reads the rows back into a new list in
 * that same column order. InitHelpProvider gives the label one help string and gives the grid that
 * string plus one string per column. SubscribeToChangeData sends row additions, removals and cell
 * edits to one handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using static MetadataEditor.AL.Data.DetailedData.AttrDomain;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels.AttributePanels
{
  public partial class EnumeratedDomainPanel : UserControl
  {
    public EnumeratedDomainPanel()
    {
      InitializeComponent();
    }

    public void SetMetadata(IList<Edom> data)
    {
      if (data == null) throw new ArgumentNullException(paramName: "");

      // Clearing first makes repeated calls replace the rows rather than append to them.
      grdAttributeDomainValues.Rows.Clear();
      foreach (Edom domain in data) {
        grdAttributeDomainValues.Rows.Add(
          new object[] { domain.Edomv, domain.Edomvd, domain.Edomvds, }
        );
      }
    }

    public IList<Edom> GetMetadata()
    {
      List<Edom> data = new List<Edom>();
      foreach (DataGridViewRow row in grdAttributeDomainValues.Rows) {
        // This skips the grid's blank row for user entry so it never becomes an empty Edom.
        if (row.IsNewRow) continue;
        // Because of `as string`, an empty cell or a cell holding a non-string value gives null
        // instead of throwing.
        Edom domain = new Edom()
        {
          Edomv = row.Cells[0].Value as string,
          Edomvd = row.Cells[1].Value as string,
          Edomvds = row.Cells[2].Value as string,
        };
        data.Add(domain);
      }
      return data;
    }

    public void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null) throw new ArgumentNullException(paramName: "");

      helper.InitHelpText(lblEdom, Metadata.Standards.FGDC.Properties.Resources.LocalizedString30);
      helper.InitHelpText(grdAttributeDomainValues, Metadata.Standards.FGDC.Properties.Resources.LocalizedString30, new string[] { Metadata.Standards.FGDC.Properties.Resources.LocalizedString31, Metadata.Standards.FGDC.Properties.Resources.LocalizedString32, Metadata.Standards.FGDC.Properties.Resources.LocalizedString33, });
    }

    public void SubscribeToChangeData(EventHandler handler)
    {
      // The `handler.Invoke` method group adapts the EventHandler to the grid's own delegate
      // types, which the handler itself does not match.
      grdAttributeDomainValues.RowsAdded += handler.Invoke;
      grdAttributeDomainValues.RowsRemoved += handler.Invoke;
      grdAttributeDomainValues.CellValueChanged += handler.Invoke;
    }
  }
}
