/*
 * Edits a SpaceobqData record through four designer-built text boxes. SetMetadata copies the
 * Feast, Fnorth, Pathnum and Landsat strings into the boxes, and GetMetadata builds a new record
 * from their current text, so a set followed by a get round-trips the same four values.
 * SubscribeToChangeData hooks one handler to every box, and InitHelpProvider attaches localized
 * help to each label and box pair.
 */
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class SpaceobqPanel : EncodingPanelBase
    {
        public SpaceobqPanel()
        {
            InitializeComponent();
        }

        public override void SetMetadata(object data)
        {
            // The as cast turns any object that is not a SpaceobqData into null, which the typed
            // overload ignores, leaving all four boxes unchanged.
            SetMetadata(data as SpaceobqData);
        }

        public void SetMetadata(SpaceobqData data)
        {
            if (data == null)
                return;
            tb_Feast.Text = data.Feast;
            tb_Fnorth.Text = data.Fnorth;
            tb_Pathnum.Text = data.Pathnum;
            tb_Landsat.Text = data.Landsat;
        }

        public override object GetMetadata()
        {
            // Values are copied as typed, with no parsing, so Pathnum and Landsat stay strings
            // even if they hold digits.
            return new SpaceobqData
                       {
                           Feast = (tb_Feast.Text),
                           Fnorth = (tb_Fnorth.Text),
                           Pathnum = (tb_Pathnum.Text),
                           Landsat = (tb_Landsat.Text)
                       };
        }

        public override void InitHelpProvider(System.Windows.Forms.HelpProvider helper)
        {
            if (helper == null) throw new System.ArgumentNullException(@"helper");

            Gui.InitHelpText(helper, lbl_Spaceobq_landsat, tb_Landsat, Metadata.Standards.FGDC.Properties.Resources.LocalizedText393);
            Gui.InitHelpText(helper, lbl_Spaceobq_pathnum, tb_Pathnum, Metadata.Standards.FGDC.Properties.Resources.LocalizedText403);
            Gui.InitHelpText(helper, lbl_Spaceobq_feast, tb_Feast, Metadata.Standards.FGDC.Properties.Resources.LocalizedText51);
            Gui.InitHelpText(helper, lbl_Spaceobq_fnorth, tb_Fnorth, Metadata.Standards.FGDC.Properties.Resources.LocalizedText52);
        }

        public override void SubscribeToChangeData(System.EventHandler handler)
        {
            // Calling this twice adds the handler twice, so it then fires twice per edit.
            tb_Feast.TextChanged += handler;
            tb_Fnorth.TextChanged += handler;
            tb_Pathnum.TextChanged += handler;
            tb_Landsat.TextChanged += handler;
        }
    }
}
