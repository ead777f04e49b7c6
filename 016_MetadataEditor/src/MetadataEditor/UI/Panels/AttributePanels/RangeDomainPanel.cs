using System;
using System.Windows.Forms;

using static MetadataEditor.AL.Data.DetailedData.AttrDomain;

namespace MetadataEditor.UI.Panels.AttributePanels
{
  /// <summary>
  /// A range domain of an attribute: its minimum, maximum, mean, standard deviation, units and measurement
  /// resolution, beside the codeset and enumerated domain panels.
  /// </summary>
  public class RangeDomainPanel : UserControl
  {
    private readonly TextBox txtMin = new TextBox();
    private readonly TextBox txtMax = new TextBox();
    private readonly TextBox txtMean = new TextBox();
    private readonly TextBox txtStdv = new TextBox();
    private readonly TextBox txtUnits = new TextBox();
    private readonly TextBox txtResolution = new TextBox();

    public RangeDomainPanel()
    {
      var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
      GeographicHorizontalCSDefPanel.AddRow(layout, "Range Domain Minimum:", txtMin);
      GeographicHorizontalCSDefPanel.AddRow(layout, "Range Domain Maximum:", txtMax);
      GeographicHorizontalCSDefPanel.AddRow(layout, "Range Domain Mean:", txtMean);
      GeographicHorizontalCSDefPanel.AddRow(layout, "Range Domain Standard Deviation:", txtStdv);
      GeographicHorizontalCSDefPanel.AddRow(layout, "Attribute Units of Measure:", txtUnits);
      GeographicHorizontalCSDefPanel.AddRow(layout, "Attribute Measurement Resolution:", txtResolution);
      Controls.Add(layout);
    }

    public void SetMetadata(Rdom data)
    {
      if (data == null) throw new ArgumentNullException(paramName: "");

      txtMin.Text = data.Rdommin;
      txtMax.Text = data.Rdommax;
      txtMean.Text = data.Rdommean;
      txtStdv.Text = data.Rdomstdv;
      txtUnits.Text = data.Attrunit;
      txtResolution.Text = data.Attrmres;
    }

    public Rdom GetMetadata()
    {
      return new Rdom()
        {
          Rdommin = txtMin.Text,
          Rdommax = txtMax.Text,
          Rdommean = txtMean.Text,
          Rdomstdv = txtStdv.Text,
          Attrunit = txtUnits.Text,
          Attrmres = txtResolution.Text,
        };
    }

    public void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null) throw new ArgumentNullException(paramName: "");
    }

    public void SubscribeToChangeData(EventHandler handler)
    {
      foreach (Control box in new Control[] { txtMin, txtMax, txtMean, txtStdv, txtUnits, txtResolution })
        box.TextChanged += handler;
    }
  }
}
