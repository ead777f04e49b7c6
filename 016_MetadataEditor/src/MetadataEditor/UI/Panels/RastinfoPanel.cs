/*
 * Shows and edits raster-information metadata as plain strings in a user control. SetMetadata
 * copies a RastinfoData into the controls, and GetMetadata reads them back into a new object, so
 * values round-trip as text with no parsing or conversion. The host calls InitHelpProvider and
 * SubscribeToChangeData after construction to attach help text and change notification. The combo
 * box and the Rastdtyp and Rastifor boxes are wired in the designer to CheckEmptyString, which
 * reports through the panel's single error provider.
 */
using System;
using System.Windows.Forms;

using IxdaVan;
using MetadataEditor.Common.Utils;
using static MetadataEditor.AL.Data.SpdoinfoData;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
  public partial class RastinfoPanel : UserControl
  {
    public RastinfoPanel()
    {
      // Must run first: it creates every control the other methods touch, so calling them before
      // this line would hit null fields.
      InitializeComponent();
    }

    public void SetMetadata(RastinfoData data)
    {
      // A null argument leaves the controls as they are, so earlier values stay on screen rather
      // than being cleared.
      if (data == null)
        return;

      txtColcount.Text = data.Colcount;
      txtRastband.Text = data.Rastband;
      txtRastbpp.Text = data.Rastbpp;
      txtRastcmap.Text = data.Rastcmap;
      txtRastcomp.Text = data.Rastcomp;
      txtRastdtyp.Text = data.Rastdtyp;
      txtRastifor.Text = data.Rastifor;
      txtRastityp.Text = data.Rastityp;
      txtRastnodt.Text = data.Rastnodt;
      txtRastorig.Text = data.Rastorig;
      // txtRastplyr is read-only in the designer, so this is the only way its value gets in;
      // GetMetadata then copies it back unchanged.
      txtRastplyr.Text = data.Rastplyr;
      // Sets Text rather than SelectedItem, so a stored value is passed to the combo box even if
      // it matches none of its four resource items.
      cboRasttype.Text = data.Rasttype;
      txtRastxsz.Text = data.Rastxsz;
      txtRastxu.Text = data.Rastxu;
      txtRastysz.Text = data.Rastysz;
      txtRastyu.Text = data.Rastyu;
      txtRowcount.Text = data.Rowcount;
      txtVrtcount.Text = data.Vrtcount;
    }

    public RastinfoData GetMetadata()
    {
      // Each call builds a new object from the current control text, and empty boxes come back as
      // empty strings.
      var data = new RastinfoData
                   {
                     Colcount = txtColcount.Text,
                     Rastband = txtRastband.Text,
                     Rastbpp = txtRastbpp.Text,
                     Rastcmap = txtRastcmap.Text,
                     Rastcomp = txtRastcomp.Text,
                     Rastdtyp = txtRastdtyp.Text,
                     Rastifor = txtRastifor.Text,
                     Rastityp = txtRastityp.Text,
                     Rastnodt = txtRastnodt.Text,
                     Rastorig = txtRastorig.Text,
                     Rastplyr = txtRastplyr.Text,
                     Rasttype = cboRasttype.Text,
                     Rastxsz = txtRastxsz.Text,
                     Rastxu = txtRastxu.Text,
                     Rastysz = txtRastysz.Text,
                     Rastyu = txtRastyu.Text,
                     Rowcount = txtRowcount.Text,
                     Vrtcount = txtVrtcount.Text
                   };
      return data;
    }

    /// <summary>
    /// Initialize controls with the provided help provider
    /// </summary>
    public void InitHelpProvider(HelpProvider helper)
    {
      // The resource string is passed as ArgumentNullException's paramName argument, not as its
      // message.
      if (helper == null)
        throw new ArgumentNullException(Resources.MISSING_HELPPROVIDER_ERROR);

      // Each call gives a label and its input control the same help text, so the pair shows one
      // help entry.
      Gui.InitHelpText(helper, lblRasttype, cboRasttype, Resources.LocalizedText053);

      Gui.InitHelpText(helper, lbRastdtyp, txtRastdtyp, Resources.LocalizedText063);

      Gui.InitHelpText(helper, lbcRowcount, txtRowcount, Resources.LocalizedText153);

      Gui.InitHelpText(helper, lbcColcount, txtColcount, Resources.LocalizedText163);

      Gui.InitHelpText(helper, lbRastorig, txtRastorig, Resources.LocalizedText183);

      Gui.InitHelpText(helper, lbcVrtcount, txtVrtcount, Resources.LocalizedText173);

      Gui.InitHelpText(helper, lbRastxsz, txtRastxsz, Resources.LocalizedText203);

      Gui.InitHelpText(helper, lbRastxu, txtRastxu, Resources.LocalizedText213);

      Gui.InitHelpText(helper, lbRastysz, txtRastysz, Resources.LocalizedText223);

      Gui.InitHelpText(helper, lbRastyu, txtRastyu, Resources.LocalizedText073);

      Gui.InitHelpText(helper, lbcRastband, txtRastband, Resources.LocalizedText193);

      Gui.InitHelpText(helper, lbRastityp, txtRastityp, Resources.LocalizedText123);

      Gui.InitHelpText(helper, lbRastifor, txtRastifor, Resources.LocalizedText113);

      Gui.InitHelpText(helper, lbRastplyr, txtRastplyr, Resources.LocalizedText103);

      Gui.InitHelpText(helper, lbRastbpp, txtRastbpp, Resources.LocalizedText083);

      Gui.InitHelpText(helper, lbRastcomp, txtRastcomp, Resources.LocalizedText143);

      Gui.InitHelpText(helper, lbRastnodt, txtRastnodt, Resources.LocalizedText093);

      Gui.InitHelpText(helper, lbRastcmap, txtRastcmap, Resources.LocalizedText133);
    }

    /// <summary>
    /// Assign delegate for the 'Changed' event of the editable controls
    /// </summary>
    public void SubscribeToChangeData(EventHandler handler)
    {
      // Covers 17 of the 18 fields; txtRastplyr is left out because it is read-only. Calling this
      // method twice adds the handler twice, so it fires twice per change.
      txtColcount.TextChanged += handler;
      txtRastband.TextChanged += handler;
      txtRastbpp.TextChanged += handler;
      txtRastcmap.TextChanged += handler;
      txtRastcomp.TextChanged += handler;
      txtRastdtyp.TextChanged += handler;
      txtRastifor.TextChanged += handler;
      txtRastityp.TextChanged += handler;
      txtRastnodt.TextChanged += handler;
      txtRastorig.TextChanged += handler;
      cboRasttype.TextChanged += handler;
      txtRastxsz.TextChanged += handler;
      txtRastxu.TextChanged += handler;
      txtRastysz.TextChanged += handler;
      txtRastyu.TextChanged += handler;
      txtRowcount.TextChanged += handler;
      txtVrtcount.TextChanged += handler;
    }

    private void CheckEmptyString(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Validates the control that raised the event and shows any error on epErrors. The event
      // arguments are not changed, so focus can still leave a failing field.
      Validators.ValidateEmptyString(sender as Control, epErrors);
    }
  }
}
