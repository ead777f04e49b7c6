/*
 * Edits the list of security constraints attached to a service identification. The collection
 * handling comes from CollectionBasePanel, which is given an MD_SecurityConstraintsPanel to edit
 * one MD_SecurityConstraints item at a time. The constructor only sets captions, help and new-item
 * text, and data moves through the MetadataManager's matching getter and setter.
 */
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.UI;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Service security constraints")]
    public class SV_ServiceIdentificationSecurityConstraintsPanel : CollectionBasePanel<ListableAbstractData, MD_SecurityConstraints>
    {
        public SV_ServiceIdentificationSecurityConstraintsPanel()
            : base(new MD_SecurityConstraintsPanel()){
            ComboBoxCaption = Resources.SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXCAPTION;
            ComboBoxItemCaption=Resources.SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXITEMCAPTION;
            ComboBoxHelp=Resources.SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXHELP;
            NewItemText=Resources.SV_ServiceIdentificationSecurityConstraintsPanel_NEWITEMTEXT;
        }

		protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        { return manager.GetSV_ServiceIdentificationSecurityConstraints(); }
		/// <summary>
		/// The as cast turns any value that is not a ListableAbstractData into null before it
		/// reaches the manager.
		/// </summary>
		protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        { manager.SetSV_ServiceIdentificationSecurityConstraints(data as ListableAbstractData); }

    }
}
