/*
 * Shows one AzimequiData record in four text boxes and rebuilds it from them, behind the
 * EncodingPanelBase members, so callers can drive it like any other encoding panel. SetMetadata
 * fills the boxes, GetMetadata reads them back, SubscribeToChangeData hooks edits, and
 * InitHelpProvider attaches help text to each label and box pair.
 */
using System;
using System.Windows.Forms;
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class AzimuthalEquidistantPanel : EncodingPanelBase
    {
        public AzimuthalEquidistantPanel()
        {
            InitializeComponent();
        }

        public override void SetMetadata(object data)
        {
            // An argument of any other type becomes null through the as cast, so the typed
            // overload returns early and the boxes keep their text.
            SetMetadata(data as AzimequiData);
        }

        public void SetMetadata(AzimequiData data)
        {
            if (data == null) return;
            feastTextBox.Text = data.Feast;
            fnorthTextBox.Text = data.Fnorth;
            latprjoTextBox.Text = data.Latprjo;
            longcmTextBox.Text = data.Longcm;
        }

        public override object GetMetadata()
        {
            // A new record is built from the current text on each call, so later edits need
            // another call.
            return new AzimequiData
                       {
                           Feast = feastTextBox.Text,
                           Fnorth = fnorthTextBox.Text,
                           Latprjo = latprjoTextBox.Text,
                           Longcm = longcmTextBox.Text
                       };
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            // Each call adds the handler again, so subscribing twice runs it twice per edit.
            feastTextBox.TextChanged += handler;
            fnorthTextBox.TextChanged += handler;
            latprjoTextBox.TextChanged += handler;
            longcmTextBox.TextChanged += handler;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null) throw new ArgumentNullException(string.Empty);

            // azimequi
            Gui.InitHelpText(helper, label3, longcmTextBox, Resources.LocalizedText49);
            Gui.InitHelpText(helper, label4, latprjoTextBox, Resources.LocalizedText50);
            Gui.InitHelpText(helper, label2, feastTextBox, Resources.LocalizedText51);
            Gui.InitHelpText(helper, label1, fnorthTextBox, Resources.LocalizedText52);
        }
    }
}
