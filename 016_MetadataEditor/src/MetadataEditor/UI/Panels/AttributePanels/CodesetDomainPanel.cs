/*
 * Shows one Codesetd in two text boxes and reads it back. SetMetadata copies Codesetn into
 * txtDomainName and Codesets into txtDomainSource, and GetMetadata reads the same two boxes into a
 * new object. InitHelpProvider pairs each label with its box for help text, and
 * SubscribeToChangeData reports edits to either box.
 */
using System;
using System.Windows.Forms;

using static MetadataEditor.AL.Data.DetailedData.AttrDomain;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels.AttributePanels
{
  public partial class CodesetDomainPanel : UserControl
  {
    public CodesetDomainPanel()
    {
      InitializeComponent();
    }

    public void SetMetadata(Codesetd data)
    {
      // Null data throws before either box is touched, so the panel keeps its earlier text.
      if (data == null) throw new ArgumentNullException(paramName: "");

      txtDomainName.Text = data.Codesetn;
      txtDomainSource.Text = data.Codesets;
    }

    public Codesetd GetMetadata()
    {
      // A fresh instance is built on each call, so later edits to it do not reach the boxes.
      return new Codesetd()
        {
          Codesetn = txtDomainName.Text,
          Codesets = txtDomainSource.Text,
        };
    }

    public void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null) throw new ArgumentNullException(paramName: "");

      helper.InitHelpText(lblDomainName, txtDomainName, Metadata.Standards.FGDC.Properties.Resources.LocalizedText60383);
      helper.InitHelpText(lblDomainSource, txtDomainSource, Metadata.Standards.FGDC.Properties.Resources.LocalizedText59703);
    }

    public void SubscribeToChangeData(EventHandler handler)
    {
      // TextChanged also fires when SetMetadata assigns different text, and subscribing twice adds
      // the handler twice.
      txtDomainName.TextChanged += handler;
      txtDomainSource.TextChanged += handler;
    }
  }
}
