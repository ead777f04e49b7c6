using System;
using System.Windows.Forms;

namespace MetadataEditor.UI.Panels.AttributePanels
{
  /// <summary>
  /// An unrepresentable domain of an attribute: the description of its values, beside the codeset and
  /// enumerated domain panels.
  /// </summary>
  public class UnrepresentableDomainPanel : UserControl
  {
    private readonly TextBox txtDescription = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };

    public UnrepresentableDomainPanel()
    {
      Controls.Add(txtDescription);
      Controls.Add(new Label { Text = "Unrepresentable Domain:", Dock = DockStyle.Top });
    }

    public void SetMetadata(string data)
    {
      if (data == null) throw new ArgumentNullException(paramName: "");

      txtDescription.Text = data;
    }

    public string GetMetadata()
    {
      return txtDescription.Text;
    }

    public void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null) throw new ArgumentNullException(paramName: "");
    }

    public void SubscribeToChangeData(EventHandler handler)
    {
      txtDescription.TextChanged += handler;
    }
  }
}
