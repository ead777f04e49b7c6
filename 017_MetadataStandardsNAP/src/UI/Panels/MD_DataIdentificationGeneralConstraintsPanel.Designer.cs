using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataEditor.Common.MetadataPanel("Data general constraints")]
    public class MD_DataIdentificationGeneralConstraintsPanel : CollectionBasePanel<MetadataEditor.Common.AL.Data.ListableAbstractData, AL.MD_Constraints>
    {
        public MD_DataIdentificationGeneralConstraintsPanel()
            : base(new MD_ConstraintsPanel())
        {
            // 
            // MD_DataIdentificationGeneralConstraintsPanel
            // 
            ComboBoxCaption = Properties.Resources.ckv;
            ComboBoxItemCaption = Properties.Resources.ckw;
            ComboBoxHelp = Properties.Resources.ckx;
            NewItemText = Properties.Resources.cky;
        }

        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(AL.MetadataManager manager)
        {
            return manager.GetMD_DataIdentificationGeneralConstraints();
        }

        protected override void SetRelatedDataTo(AL.MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            manager.SetMD_DataIdentificationGeneralConstraints(data as MetadataEditor.Common.AL.Data.ListableAbstractData);
        }
    }
}
