/*
 * Defines six editor panels for service-identification metadata lists, each built the same way on
 * CollectionBasePanel. Each constructor hands the base a fresh single-item editor panel and sets
 * four resource strings: the combo box caption, item caption, help text and add-new text. Each
 * class overrides two hooks, one reading its list from a MetadataManager and one writing a list
 * back, so the manager passed in is the only state they touch. The MetadataPanel attribute on each
 * class carries its display name.
 */
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels {
    ///<summary>Make the panel available in panels</summary>
    [MetadataPanel("Service general constraints")]
    public class SV_ServiceIdentificationGeneralConstraintsPanel : CollectionBasePanel<ListableAbstractData, MD_Constraints> {
        /// <summary>
        /// The MD_ConstraintsPanel instance given to the base edits one MD_Constraints item,
        /// matching the second generic argument; the four properties set next only supply text.
        /// </summary>
        public SV_ServiceIdentificationGeneralConstraintsPanel() : base(new MD_ConstraintsPanel()) {
            this.ComboBoxCaption = Resources.ConstraintsCaption;
            this.ComboBoxItemCaption = Resources.ConstraintInfoCaption;
            this.ComboBoxHelp = Resources.ConstraintInfoHelp;
            this.NewItemText = Resources.AddNewConstraint;
        }

        /// <summary>
        /// Returns the manager's general-constraints list typed as AbstractData; the element type
        /// comes from the generic arguments, not from this value.
        /// </summary>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
            return manager.GetSV_ServiceIdentificationGeneralConstraints();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data) {
            // The `as` cast yields null for data that is not a ListableAbstractData, and that null
            // is what the manager's setter then receives.
            manager.SetSV_ServiceIdentificationGeneralConstraints(data as ListableAbstractData);
        }
    }

    ///<summary>Make the panel available in panels</summary>
    [MetadataPanel("Service graphic overview")]
    public class SV_ServiceIdentificationGraphicOverviewPanel : CollectionBasePanel<ListableAbstractData, MD_BrowseGraphic> {
        /// <summary>
        /// The MD_BrowseGraphicPanel given to the base edits one MD_BrowseGraphic item.
        /// </summary>
        public SV_ServiceIdentificationGraphicOverviewPanel() : base(new MD_BrowseGraphicPanel()) {
            this.ComboBoxCaption = Resources.GraphicOverviewCaption;
            this.ComboBoxItemCaption = Resources.GraphicOverviewInfoCaption;
            this.ComboBoxHelp = Resources.GraphicOverviewInfoHelp;
            this.NewItemText = Resources.AddNewGraphicOverview;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
            return manager.GetSV_ServiceIdentificationBrowseGraphic();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data) {
            // The same `as` rule applies: a non-ListableAbstractData value reaches the manager as
            // null.
            manager.SetSV_ServiceIdentificationBrowseGraphic(data as ListableAbstractData);
        }
    }

    ///<summary>Make the panel available in panels</summary>
    [MetadataPanel("Service descriptive keywords")]
    public class SV_ServiceIdentificationKeywordsPanel : CollectionBasePanel<ListableAbstractData, MD_Keywords> {
        /// <summary>
        /// The MD_KeywordsPanel given to the base edits one MD_Keywords item.
        /// </summary>
        public SV_ServiceIdentificationKeywordsPanel() : base(new MD_KeywordsPanel()) {
            this.ComboBoxCaption = Resources.KeywordsCaption;
            this.ComboBoxItemCaption = Resources.KeywordInfoCaption;
            this.ComboBoxHelp = Resources.KeywordInfoHelp;
            this.NewItemText = Resources.AddNewKeyword;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
            // This pair of manager accessors carries the MD_ prefix, unlike the SV_ accessors the
            // other panels here call.
            return manager.GetMD_ServiceIdentificationKeywords();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data) {
            manager.SetMD_ServiceIdentificationKeywords(data as ListableAbstractData);
        }
    }

    ///<summary>Make the panel available in panels</summary>
    [MetadataPanel("Service legal constraints")]
    public class SV_ServiceIdentificationLegalConstraintsPanel : CollectionBasePanel<ListableAbstractData, MD_LegalConstraints> {
        /// <summary>
        /// Sets the same four strings as the general constraints panel; only the item editor,
        /// element type and manager accessors differ between the two.
        /// </summary>
        public SV_ServiceIdentificationLegalConstraintsPanel() : base(new MD_LegalConstraintsPanel()) {
            this.ComboBoxCaption = Resources.ConstraintsCaption;
            this.ComboBoxItemCaption = Resources.ConstraintInfoCaption;
            this.ComboBoxHelp = Resources.ConstraintInfoHelp;
            this.NewItemText = Resources.AddNewConstraint;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
            return manager.GetSV_ServiceIdentificationLegalConstraints();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data) {
            // The `as` cast turns any other data type into null before the call.
            manager.SetSV_ServiceIdentificationLegalConstraints(data as ListableAbstractData);
        }
    }

    ///<summary>Make the panel available in panels</summary>
    [MetadataPanel("Service resource maintenance information")]
    public class SV_ServiceIdentificationMaintanceInformationListPanel : CollectionBasePanel<ListableAbstractData, MD_MaintenanceInformation> {
        /// <summary>
        /// The MD_MaintenanceInformationPanel given to the base edits one MD_MaintenanceInformation
        /// item.
        /// </summary>
        public SV_ServiceIdentificationMaintanceInformationListPanel() : base(new MD_MaintenanceInformationPanel()) {
            this.ComboBoxCaption = Resources.MaintenanceInfoCaption;
            this.ComboBoxItemCaption = Resources.MaintenanceInfoInfoCaption;
            this.ComboBoxHelp = Resources.MaintenanceInfoInfoHelp;
            this.NewItemText = Resources.AddNewMaintenanceInfo;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
            // Reads the list through GetSV_ServiceMaintenanceInformationList, so changing the
            // class name does not change which manager member is used.
            return manager.GetSV_ServiceMaintenanceInformationList();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data) {
            manager.SetSV_ServiceMaintenanceInformationList(data as ListableAbstractData);
        }
    }

    ///<summary>Make the panel available in panels</summary>
    [MetadataPanel("Service contains operations")]
    public class SV_ServiceIdentificationOperationMetadataPanel : CollectionBasePanel<ListableAbstractData, SV_OperationMetadata> {
        /// <summary>
        /// The SV_OperationMetadataPanel given to the base edits one SV_OperationMetadata item.
        /// </summary>
        public SV_ServiceIdentificationOperationMetadataPanel() : base(new SV_OperationMetadataPanel()) {
            this.ComboBoxCaption = Resources.ContainOperationCaption;
            this.ComboBoxItemCaption = Resources.ContainOperationInfoCaption;
            this.ComboBoxHelp = Resources.ContainOperationInfoHelp;
            this.NewItemText = Resources.AddNewContainOperation;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
            return manager.GetSV_ServiceIdentificationOperation();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data) {
            // As in the other setters, data that is not a ListableAbstractData reaches the manager
            // as null.
            manager.SetSV_ServiceIdentificationOperation(data as ListableAbstractData);
        }
    }
}
