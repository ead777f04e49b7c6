using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataEditor.Common.MetadataPanel("Data descriptive keywords")]
    public class MD_DataIdentificationKeywordsPanel : CollectionBasePanel<MetadataEditor.Common.AL.Data.ListableAbstractData, AL.MD_Keywords>
    {
        public MD_DataIdentificationKeywordsPanel()
            : base(new MD_KeywordsPanel())
        {
            // 
            // MD_DataIdentificationKeywordsPanel
            // 
            ComboBoxCaption = Properties.Resources.cen;
            ComboBoxItemCaption = Properties.Resources.ceo;
            ComboBoxHelp = Properties.Resources.cep;
            NewItemText = Properties.Resources.ceq;
        }

        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(AL.MetadataManager manager)
        {
            return manager.GetMD_DataIdentificationKeywords();
        }

        protected override void SetRelatedDataTo(AL.MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            manager.SetMD_DataIdentificationKeywords(data as MetadataEditor.Common.AL.Data.ListableAbstractData);
        }
    }
}
