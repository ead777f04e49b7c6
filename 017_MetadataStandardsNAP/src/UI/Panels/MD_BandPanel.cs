using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Panel to show for the MD_Band metadata type: the range dimension's fields and the band's units
    /// </summary>
    public class MD_BandPanel : MD_RangeDimensionPanel
    {
        private Label lbUnits;
        private TextBox tbUnits;

        public MD_BandPanel()
        {
            this.lbUnits = new Label();
            this.tbUnits = new TextBox();
            this.lbUnits.AutoSize = true;
            this.lbUnits.Location = new System.Drawing.Point(3, 78);
            this.lbUnits.Text = "Units";
            this.tbUnits.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbUnits.Location = new System.Drawing.Point(3, 94);
            this.tbUnits.Size = new System.Drawing.Size(344, 20);
            this.Controls.Add(this.lbUnits);
            this.Controls.Add(this.tbUnits);
        }

        public override void EditMetadataObject(object md)
        {
            base.EditMetadataObject(md);
            this.tbUnits.Text = ((Standards.NAP.AL.MD_Band)md).Units;
        }

        public override object GetMetadataObject()
        {
            Standards.NAP.AL.MD_RangeDimension dimension = GetMetadata();
            return new Standards.NAP.AL.MD_Band
                       {
                           SequenceIdentifier = dimension.SequenceIdentifier,
                           Descriptor = dimension.Descriptor,
                           Units = this.tbUnits.Text,
                       };
        }

        public override void ClearEditor()
        {
            base.ClearEditor();
            this.tbUnits.Text = string.Empty;
        }

        public override void SubscribeToChangeData(System.EventHandler handler)
        {
            base.SubscribeToChangeData(handler);
            this.tbUnits.TextChanged += handler;
        }
    }
}
