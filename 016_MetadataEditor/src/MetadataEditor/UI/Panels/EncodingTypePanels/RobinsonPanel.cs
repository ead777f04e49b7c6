/*
 * Edits a SpaceobqData-style record for the Robinson case as a RobinsonData through three
 * designer-built text boxes. SetMetadata copies the Feast, Fnorth and Longpc strings into the
 * boxes, and GetMetadata builds a new record from their current text. SubscribeToChangeData hooks
 * one handler to each box, and InitHelpProvider attaches localized help to each label and box
 * pair.
 */
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class RobinsonPanel : EncodingPanelBase
    {
        public RobinsonPanel()
        {
            InitializeComponent();
        }

        public override void SetMetadata(object data)
        {
            // The as cast turns any object that is not a RobinsonData into null, which the typed
            // overload ignores, so the boxes keep their old text.
            SetMetadata(data as RobinsonData);
        }

        public void SetMetadata(RobinsonData data)
        {
            if (data == null)
                return;
            tb_Feast.Text = data.Feast;
            tb_Fnorth.Text = data.Fnorth;
            tb_Longpc.Text = data.Longpc;
        }

        public override object GetMetadata()
        {
            // Each call returns a fresh record, and an empty box gives an empty string, not null.
            return new RobinsonData
                       {
                           Feast = (tb_Feast.Text),
                           Fnorth = (tb_Fnorth.Text),
                           Longpc = (tb_Longpc.Text)
                       };
        }

        public override void InitHelpProvider(System.Windows.Forms.HelpProvider helper)
        {
            // The check runs before any help text is attached, so a null helper changes nothing.
            if (helper == null) throw new System.ArgumentNullException(@"helper");

            Gui.InitHelpText(helper, lbl_Robinson_longpc, tb_Longpc, Metadata.Standards.FGDC.Properties.Resources.LocalizedString42);
            Gui.InitHelpText(helper, lbl_Robinson_feast, tb_Feast, Metadata.Standards.FGDC.Properties.Resources.LocalizedText51);
            Gui.InitHelpText(helper, lbl_Robinson_fnorth, tb_Fnorth, Metadata.Standards.FGDC.Properties.Resources.LocalizedText52);
        }

        public override void SubscribeToChangeData(System.EventHandler handler)
        {
            tb_Feast.TextChanged += handler;
            tb_Fnorth.TextChanged += handler;
            tb_Longpc.TextChanged += handler;
        }
    }
}
