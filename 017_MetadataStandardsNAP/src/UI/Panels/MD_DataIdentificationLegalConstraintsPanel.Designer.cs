using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataEditor.Common.MetadataPanel("Data legal constraints")]
    public class MD_DataIdentificationLegalConstraintsPanel : CollectionBasePanel<MetadataEditor.Common.AL.Data.ListableAbstractData, AL.MD_LegalConstraints>
    {
        public MD_DataIdentificationLegalConstraintsPanel()
            : base(new MD_LegalConstraintsPanel())
        {
            // 
            // MD_DataIdentificationLegalConstraintsPanel
            // 
            ComboBoxCaption = Properties.Resources.ckv;
            ComboBoxItemCaption = Properties.Resources.ckw;
            ComboBoxHelp = Properties.Resources.ckx;
            NewItemText = Properties.Resources.cky;
        }

        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(AL.MetadataManager manager)
        {
            return manager.GetMD_DataIdentificationLegalConstraints();
        }

        protected override void SetRelatedDataTo(AL.MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            manager.SetMD_DataIdentificationLegalConstraints(data as MetadataEditor.Common.AL.Data.ListableAbstractData);
        }
    }
}
