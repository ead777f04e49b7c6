using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataEditor.Common.MetadataPanel("Data aggregation information")]
    public class MD_DataIdentificationAggregateInformationPanel : CollectionBasePanel<MetadataEditor.Common.AL.Data.ListableAbstractData, AL.MD_AggregateInformation>
    {
        public MD_DataIdentificationAggregateInformationPanel()
            : base(new MD_AggregateInformationPanel())
        {
            // 
            // MD_DataIdentificationAggregateInformationPanel
            // 
            ComboBoxCaption = Properties.Resources.cei;
            ComboBoxItemCaption = Properties.Resources.cej;
            ComboBoxHelp = Properties.Resources.cek;
            NewItemText = Properties.Resources.cel;

        }

        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(AL.MetadataManager manager)
        {
            return manager.GetMD_DataIdentificationAggregateInformation();
        }

        protected override void SetRelatedDataTo(AL.MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            manager.SetMD_DataIdentificationAggregateInformation(data as MetadataEditor.Common.AL.Data.ListableAbstractData);
        }
    }
}
