/*
 * A panel that lists the MD_AggregateInformation entries of a service identification, with each
 * entry edited in the MD_AggregateInformationPanel handed to the base class. The constructor sets
 * the captions, help text and new-item text from resources. GetRelatedDataFrom and
 * SetRelatedDataTo read and write the collection through the MetadataManager.
 */
using System.Windows.Forms;

using Metadata.Standards.NAP.AL;

using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Service aggregation information")]
    public class SV_ServiceIdentificationAggregateInformationPanel : CollectionBasePanel<ListableAbstractData, MD_AggregateInformation>
    {
        public SV_ServiceIdentificationAggregateInformationPanel()
            : base(new MD_AggregateInformationPanel())
        {
            ComboBoxCaption = Resources.SV_ServiceIdentificationAggregateInformationPanel_ComboBoxCaption;
            ComboBoxItemCaption = Resources.SV_ServiceIdentificationAggregateInformationPanel_ComboBoxItemCaption;
            ComboBoxHelp = Resources.SV_ServiceIdentificationAggregateInformationPanel_ComboBoxHelp;

            NewItemText = Resources.SV_ServiceIdentificationAggregateInformationPanel_NewItemText;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetSV_ServiceIdentificationAggregateInformation();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // The "as" cast yields null when data is not a ListableAbstractData, and that null is
            // passed on to the manager.
            manager.SetSV_ServiceIdentificationAggregateInformation(data as ListableAbstractData);
        }
    }
}
