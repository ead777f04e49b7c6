/*
 * Edits a list of MD_MaintenanceInformation entries by combining the generic collection panel with
 * an MD_MaintenanceInformationPanel as the content control. The list is held in a
 * ListableAbstractData, the constructor supplies captions, help text and new-item text from
 * resources, and the two overrides read and write the list through a MetadataManager.
 */
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Control design panel for the MD_MaintenanceInformation class.
    /// </summary>
    [MetadataPanel("Data resource maintenance information")]
	public class MD_MaintenanceInformationListPanel : CollectionBasePanel<ListableAbstractData, MD_MaintenanceInformation>
    {
        #region Constructors
                
        /// <summary>
        /// The content panel is created here and handed to the base, which wires its change events.
        /// </summary>
        public MD_MaintenanceInformationListPanel()
            : base(new MD_MaintenanceInformationPanel())
        {
            this.ComboBoxCaption = Resources.MD_MaintenanceInformationEntryLabel;
            // Formatted with each entry's number to produce the combo box entry captions.
            this.ComboBoxItemCaption = Resources.MD_MaintenanceInformationList_Strings_ComboBoxItemCaption;
            this.ComboBoxHelp = Resources.MD_MaintenanceInformationList_Strings_ComboBoxHelp;
            this.NewItemText = Resources.MD_MaintenanceInformationList_Strings_NewItemText;
        } 
        #endregion

        /// <summary>
        /// Backup method when loading data from parent
        /// </summary>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMD_MaintenanceInformationList();
        }

        /// <summary>
        /// Backup method when saving data to parent
        /// </summary>
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // Anything that is not a ListableAbstractData is passed on as null.
            manager.SetMD_MaintenanceInformationList( data as ListableAbstractData );
        }
	}
}
