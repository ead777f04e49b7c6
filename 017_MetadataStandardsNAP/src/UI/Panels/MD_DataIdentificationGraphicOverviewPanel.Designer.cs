using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataEditor.Common.MetadataPanel("Data graphic overview")]
    public class MD_DataIdentificationGraphicOverviewPanel : CollectionBasePanel<MetadataEditor.Common.AL.Data.ListableAbstractData, AL.MD_BrowseGraphic>
    {
        public MD_DataIdentificationGraphicOverviewPanel()
            : base(new MD_BrowseGraphicPanel())
        {
            // 
            // MD_DataIdentificationGraphicOverviewPanel
            // 
            ComboBoxCaption = Properties.Resources.ckr;
            ComboBoxItemCaption = Properties.Resources.cem;
            ComboBoxHelp = Properties.Resources.ckt;
            NewItemText = Properties.Resources.cku;
        }

        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(AL.MetadataManager manager)
        {
            return manager.GetMD_DataIdentificationBrowseGraphic();
        }

        protected override void SetRelatedDataTo(AL.MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            manager.SetMD_DataIdentificationBrowseGraphic(data as MetadataEditor.Common.AL.Data.ListableAbstractData);
        }
    }
}
