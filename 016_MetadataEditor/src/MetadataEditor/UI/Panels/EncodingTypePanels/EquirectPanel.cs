/*
 * Maps one EquirectData record to four text boxes and back, behind the EncodingPanelBase members,
 * so callers can treat it like any other encoding panel. The Stdparll field is shown in
 * stanparllTextBox, and the other three fields match their box names.
 */
using System;
using System.Windows.Forms;
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class EquirectPanel : EncodingPanelBase
    {
        public EquirectPanel()
        {
            InitializeComponent();
        }

        public override void SetMetadata(object data)
        {
           // A null or wrongly typed argument casts to null, and the typed overload then returns
           // early, keeping the current text.
           SetMetadata(data as EquirectData);
        }

        public void SetMetadata(EquirectData data)
        {
            if (data == null) return;
            feastTextBox.Text = data.Feast;
            fnorthTextBox.Text = data.Fnorth;
            longcmTextBox.Text = data.Longcm;
            stanparllTextBox.Text = data.Stdparll;
        }

        public override object GetMetadata()
        {
            return new EquirectData
                       {
                           Feast = feastTextBox.Text,
                           Fnorth = fnorthTextBox.Text,
                           Longcm = longcmTextBox.Text,
                           Stdparll = stanparllTextBox.Text
                       };
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            // Three of the four help texts are the same resources the azimuthal panel uses for its
            // matching boxes, and only the stanparll box has its own.
            if (helper == null) throw new ArgumentNullException(string.Empty);

            // equirect
            Gui.InitHelpText(helper, label4, stanparllTextBox, Resources.LocalizedText48);
            Gui.InitHelpText(helper, label3, longcmTextBox, Resources.LocalizedText49);
            Gui.InitHelpText(helper, label2, feastTextBox, Resources.LocalizedText51);
            Gui.InitHelpText(helper, label1, fnorthTextBox, Resources.LocalizedText52);
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            // With the handler on all four boxes, any single edit in any field raises it once.
            feastTextBox.TextChanged += handler;
            fnorthTextBox.TextChanged += handler;
            longcmTextBox.TextChanged += handler;
            stanparllTextBox.TextChanged += handler;
        }
    }
}
