namespace Metadata.Standards.NAP {
    /// <summary>
    ///   The strings that the code lists, the contact caption and the manager's checks look up by name.
    /// </summary>
    internal sealed partial class Resources {
        internal static string DefaultContactCaption {
            get {
                return ResourceStore.GetString("DefaultContactCaption", resourceCulture);
            }
        }

        internal static string ScopeCodeAttribute {
            get {
                return ResourceStore.GetString("ScopeCodeAttribute", resourceCulture);
            }
        }

        internal static string ScopeCodeAttributeType {
            get {
                return ResourceStore.GetString("ScopeCodeAttributeType", resourceCulture);
            }
        }

        internal static string ScopeCodeCollectionHardware {
            get {
                return ResourceStore.GetString("ScopeCodeCollectionHardware", resourceCulture);
            }
        }

        internal static string ScopeCodeCollectionSession {
            get {
                return ResourceStore.GetString("ScopeCodeCollectionSession", resourceCulture);
            }
        }

        internal static string ScopeCodeDataset {
            get {
                return ResourceStore.GetString("ScopeCodeDataset", resourceCulture);
            }
        }

        internal static string ScopeCodeDimensionGroup {
            get {
                return ResourceStore.GetString("ScopeCodeDimensionGroup", resourceCulture);
            }
        }

        internal static string ScopeCodeFeature {
            get {
                return ResourceStore.GetString("ScopeCodeFeature", resourceCulture);
            }
        }

        internal static string ScopeCodeFeatureType {
            get {
                return ResourceStore.GetString("ScopeCodeFeatureType", resourceCulture);
            }
        }

        internal static string ScopeCodeFieldSession {
            get {
                return ResourceStore.GetString("ScopeCodeFieldSession", resourceCulture);
            }
        }

        internal static string ScopeCodeInitiative {
            get {
                return ResourceStore.GetString("ScopeCodeInitiative", resourceCulture);
            }
        }

        internal static string ScopeCodeLevel0 {
            get {
                return ResourceStore.GetString("ScopeCodeLevel0", resourceCulture);
            }
        }

        internal static string ScopeCodeModel {
            get {
                return ResourceStore.GetString("ScopeCodeModel", resourceCulture);
            }
        }

        internal static string ScopeCodeNonGeographicDataset {
            get {
                return ResourceStore.GetString("ScopeCodeNonGeographicDataset", resourceCulture);
            }
        }

        internal static string ScopeCodeOtherAggregate {
            get {
                return ResourceStore.GetString("ScopeCodeOtherAggregate", resourceCulture);
            }
        }

        internal static string ScopeCodePlatformSeries {
            get {
                return ResourceStore.GetString("ScopeCodePlatformSeries", resourceCulture);
            }
        }

        internal static string ScopeCodeProductionSeries {
            get {
                return ResourceStore.GetString("ScopeCodeProductionSeries", resourceCulture);
            }
        }

        internal static string ScopeCodePropertyType {
            get {
                return ResourceStore.GetString("ScopeCodePropertyType", resourceCulture);
            }
        }

        internal static string ScopeCodeSensor {
            get {
                return ResourceStore.GetString("ScopeCodeSensor", resourceCulture);
            }
        }

        internal static string ScopeCodeSensorSeries {
            get {
                return ResourceStore.GetString("ScopeCodeSensorSeries", resourceCulture);
            }
        }

        internal static string ScopeCodeSeries {
            get {
                return ResourceStore.GetString("ScopeCodeSeries", resourceCulture);
            }
        }

        internal static string ScopeCodeService {
            get {
                return ResourceStore.GetString("ScopeCodeService", resourceCulture);
            }
        }

        internal static string ScopeCodeSoftware {
            get {
                return ResourceStore.GetString("ScopeCodeSoftware", resourceCulture);
            }
        }

        internal static string ScopeCodeStereomate {
            get {
                return ResourceStore.GetString("ScopeCodeStereomate", resourceCulture);
            }
        }

        internal static string ScopeCodeTile {
            get {
                return ResourceStore.GetString("ScopeCodeTile", resourceCulture);
            }
        }

        internal static string ScopeCodeTransferAggregate {
            get {
                return ResourceStore.GetString("ScopeCodeTransferAggregate", resourceCulture);
            }
        }

        internal static string _paramE {
            get {
                return ResourceStore.GetString("_paramE", resourceCulture);
            }
        }

        internal static string _paramX {
            get {
                return ResourceStore.GetString("_paramX", resourceCulture);
            }
        }

        internal static string help_GenerateMetadataGUID {
            get {
                return ResourceStore.GetString("help_GenerateMetadataGUID", resourceCulture);
            }
        }

        internal static string help_charset {
            get {
                return ResourceStore.GetString("help_charset", resourceCulture);
            }
        }

        internal static string help_date_stamp {
            get {
                return ResourceStore.GetString("help_date_stamp", resourceCulture);
            }
        }

        internal static string help_language {
            get {
                return ResourceStore.GetString("help_language", resourceCulture);
            }
        }

        internal static string help_parentIdentifier {
            get {
                return ResourceStore.GetString("help_parentIdentifier", resourceCulture);
            }
        }

        internal static string help_scope {
            get {
                return ResourceStore.GetString("help_scope", resourceCulture);
            }
        }

        internal static string help_standart {
            get {
                return ResourceStore.GetString("help_standart", resourceCulture);
            }
        }

        internal static string help_uniqueID {
            get {
                return ResourceStore.GetString("help_uniqueID", resourceCulture);
            }
        }

        internal static string help_uri {
            get {
                return ResourceStore.GetString("help_uri", resourceCulture);
            }
        }

        internal static string help_version {
            get {
                return ResourceStore.GetString("help_version", resourceCulture);
            }
        }

        internal static string AddNewConstraint {
            get {
                return ResourceStore.GetString("AddNewConstraint", resourceCulture);
            }
        }

        internal static string AddNewContainOperation {
            get {
                return ResourceStore.GetString("AddNewContainOperation", resourceCulture);
            }
        }

        internal static string AddNewGraphicOverview {
            get {
                return ResourceStore.GetString("AddNewGraphicOverview", resourceCulture);
            }
        }

        internal static string AddNewKeyword {
            get {
                return ResourceStore.GetString("AddNewKeyword", resourceCulture);
            }
        }

        internal static string AddNewMaintenanceInfo {
            get {
                return ResourceStore.GetString("AddNewMaintenanceInfo", resourceCulture);
            }
        }

        internal static string CI_Date_Date {
            get {
                return ResourceStore.GetString("CI_Date_Date", resourceCulture);
            }
        }

        internal static string CI_Date_DateType {
            get {
                return ResourceStore.GetString("CI_Date_DateType", resourceCulture);
            }
        }

        internal static string CI_Date_Today {
            get {
                return ResourceStore.GetString("CI_Date_Today", resourceCulture);
            }
        }

        internal static string CI_Series_IssueIdentification {
            get {
                return ResourceStore.GetString("CI_Series_IssueIdentification", resourceCulture);
            }
        }

        internal static string CI_Series_Name {
            get {
                return ResourceStore.GetString("CI_Series_Name", resourceCulture);
            }
        }

        internal static string CI_Series_Page {
            get {
                return ResourceStore.GetString("CI_Series_Page", resourceCulture);
            }
        }

        internal static string CollectionBasePanel_Strings_ComboBoxItemCaptionDefault {
            get {
                return ResourceStore.GetString("CollectionBasePanel_Strings_ComboBoxItemCaptionDefault", resourceCulture);
            }
        }

        internal static string ConstraintInfoCaption {
            get {
                return ResourceStore.GetString("ConstraintInfoCaption", resourceCulture);
            }
        }

        internal static string ConstraintInfoHelp {
            get {
                return ResourceStore.GetString("ConstraintInfoHelp", resourceCulture);
            }
        }

        internal static string ConstraintsCaption {
            get {
                return ResourceStore.GetString("ConstraintsCaption", resourceCulture);
            }
        }

        internal static string ContainOperationCaption {
            get {
                return ResourceStore.GetString("ContainOperationCaption", resourceCulture);
            }
        }

        internal static string ContainOperationInfoCaption {
            get {
                return ResourceStore.GetString("ContainOperationInfoCaption", resourceCulture);
            }
        }

        internal static string ContainOperationInfoHelp {
            get {
                return ResourceStore.GetString("ContainOperationInfoHelp", resourceCulture);
            }
        }

        internal static string Container_VSRL_ComboBoxCaption {
            get {
                return ResourceStore.GetString("Container_VSRL_ComboBoxCaption", resourceCulture);
            }
        }

        internal static string Container_VSRL_ComboBoxHelp {
            get {
                return ResourceStore.GetString("Container_VSRL_ComboBoxHelp", resourceCulture);
            }
        }

        internal static string Container_VSRL_ComboBoxItemCaption {
            get {
                return ResourceStore.GetString("Container_VSRL_ComboBoxItemCaption", resourceCulture);
            }
        }

        internal static string Container_VSRL_NewItemText {
            get {
                return ResourceStore.GetString("Container_VSRL_NewItemText", resourceCulture);
            }
        }

        internal static string EX_GeographicBoundingBoxPanel__labelEast {
            get {
                return ResourceStore.GetString("EX_GeographicBoundingBoxPanel__labelEast", resourceCulture);
            }
        }

        internal static string EX_GeographicBoundingBoxPanel__labelNorth {
            get {
                return ResourceStore.GetString("EX_GeographicBoundingBoxPanel__labelNorth", resourceCulture);
            }
        }

        internal static string EX_GeographicBoundingBoxPanel__labelSouth {
            get {
                return ResourceStore.GetString("EX_GeographicBoundingBoxPanel__labelSouth", resourceCulture);
            }
        }

        internal static string EX_GeographicBoundingBoxPanel__labelWest {
            get {
                return ResourceStore.GetString("EX_GeographicBoundingBoxPanel__labelWest", resourceCulture);
            }
        }

        internal static string ExtentPanel_inclusion_indicator {
            get {
                return ResourceStore.GetString("ExtentPanel_inclusion_indicator", resourceCulture);
            }
        }

        internal static string GraphicOverviewCaption {
            get {
                return ResourceStore.GetString("GraphicOverviewCaption", resourceCulture);
            }
        }

        internal static string GraphicOverviewInfoCaption {
            get {
                return ResourceStore.GetString("GraphicOverviewInfoCaption", resourceCulture);
            }
        }

        internal static string GraphicOverviewInfoHelp {
            get {
                return ResourceStore.GetString("GraphicOverviewInfoHelp", resourceCulture);
            }
        }

        internal static string Gsip_PurposeHelpText {
            get {
                return ResourceStore.GetString("Gsip_PurposeHelpText", resourceCulture);
            }
        }

        internal static string Gsip_ServiceAbstractHelp {
            get {
                return ResourceStore.GetString("Gsip_ServiceAbstractHelp", resourceCulture);
            }
        }

        internal static string Gsip_ServiceAccessPropertiesHelp {
            get {
                return ResourceStore.GetString("Gsip_ServiceAccessPropertiesHelp", resourceCulture);
            }
        }

        internal static string Gsip_ServiceTypeHelp {
            get {
                return ResourceStore.GetString("Gsip_ServiceTypeHelp", resourceCulture);
            }
        }

        internal static string Gsip_ServiceTypeVersionHelp {
            get {
                return ResourceStore.GetString("Gsip_ServiceTypeVersionHelp", resourceCulture);
            }
        }

        internal static string KeywordInfoCaption {
            get {
                return ResourceStore.GetString("KeywordInfoCaption", resourceCulture);
            }
        }

        internal static string KeywordInfoHelp {
            get {
                return ResourceStore.GetString("KeywordInfoHelp", resourceCulture);
            }
        }

        internal static string KeywordsCaption {
            get {
                return ResourceStore.GetString("KeywordsCaption", resourceCulture);
            }
        }

        internal static string MD_DataIdentificationSecurityConstraintsPanel_ComboBoxCaption {
            get {
                return ResourceStore.GetString("MD_DataIdentificationSecurityConstraintsPanel_ComboBoxCaption", resourceCulture);
            }
        }

        internal static string MD_DataIdentificationSecurityConstraintsPanel_ComboBoxHelp {
            get {
                return ResourceStore.GetString("MD_DataIdentificationSecurityConstraintsPanel_ComboBoxHelp", resourceCulture);
            }
        }

        internal static string MD_DataIdentificationSecurityConstraintsPanel_ComboBoxItemCaption {
            get {
                return ResourceStore.GetString("MD_DataIdentificationSecurityConstraintsPanel_ComboBoxItemCaption", resourceCulture);
            }
        }

        internal static string MD_DataIdentificationSecurityConstraintsPanel_NewItemText {
            get {
                return ResourceStore.GetString("MD_DataIdentificationSecurityConstraintsPanel_NewItemText", resourceCulture);
            }
        }

        internal static string MD_DigitalTransferOption_OnlineResource {
            get {
                return ResourceStore.GetString("MD_DigitalTransferOption_OnlineResource", resourceCulture);
            }
        }

        internal static string MD_GeoreferenceableList_ComboBoxCaption {
            get {
                return ResourceStore.GetString("MD_GeoreferenceableList_ComboBoxCaption", resourceCulture);
            }
        }

        internal static string MD_GeoreferenceableList_ComboBoxHelp {
            get {
                return ResourceStore.GetString("MD_GeoreferenceableList_ComboBoxHelp", resourceCulture);
            }
        }

        internal static string MD_GeoreferenceableList_ComboBoxItemCaption {
            get {
                return ResourceStore.GetString("MD_GeoreferenceableList_ComboBoxItemCaption", resourceCulture);
            }
        }

        internal static string MD_GeoreferenceableList_NewItemText {
            get {
                return ResourceStore.GetString("MD_GeoreferenceableList_NewItemText", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationAdd {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationAdd", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationAxisDimensionPropertiesDimensionNameHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationAxisDimensionPropertiesDimensionNameHelp", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationAxisDimensionPropertiesDimensionSizeHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationAxisDimensionPropertiesDimensionSizeHelp", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationAxisDimensionPropertiesHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationAxisDimensionPropertiesHelp", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationAxisDimensionPropertiesResolutionHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationAxisDimensionPropertiesResolutionHelp", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationAxisDimensionPropertiesResolutionUomHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationAxisDimensionPropertiesResolutionUomHelp", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationCaption {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationCaption", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationCellGeometryHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationCellGeometryHelp", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationHelp", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationItemCaption {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationItemCaption", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationNumberOfDimensionsHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationNumberOfDimensionsHelp", resourceCulture);
            }
        }

        internal static string MD_GridSpatialRepresentationTransformationParameterAvailabilityHelp {
            get {
                return ResourceStore.GetString("MD_GridSpatialRepresentationTransformationParameterAvailabilityHelp", resourceCulture);
            }
        }

        internal static string MD_MaintenanceInformationEntryLabel {
            get {
                return ResourceStore.GetString("MD_MaintenanceInformationEntryLabel", resourceCulture);
            }
        }

        internal static string MD_MaintenanceInformationList_Strings_ComboBoxHelp {
            get {
                return ResourceStore.GetString("MD_MaintenanceInformationList_Strings_ComboBoxHelp", resourceCulture);
            }
        }

        internal static string MD_MaintenanceInformationList_Strings_ComboBoxItemCaption {
            get {
                return ResourceStore.GetString("MD_MaintenanceInformationList_Strings_ComboBoxItemCaption", resourceCulture);
            }
        }

        internal static string MD_MaintenanceInformationList_Strings_NewItemText {
            get {
                return ResourceStore.GetString("MD_MaintenanceInformationList_Strings_NewItemText", resourceCulture);
            }
        }

        internal static string MD_MediumPanelMD_MediumDensity {
            get {
                return ResourceStore.GetString("MD_MediumPanelMD_MediumDensity", resourceCulture);
            }
        }

        internal static string MD_MediumPanelMD_MediumDensityUnits {
            get {
                return ResourceStore.GetString("MD_MediumPanelMD_MediumDensityUnits", resourceCulture);
            }
        }

        internal static string MD_MediumPanelMD_MediumFormat {
            get {
                return ResourceStore.GetString("MD_MediumPanelMD_MediumFormat", resourceCulture);
            }
        }

        internal static string MD_MediumPanelMD_MediumName {
            get {
                return ResourceStore.GetString("MD_MediumPanelMD_MediumName", resourceCulture);
            }
        }

        internal static string MD_MediumPanelMD_MediumNote {
            get {
                return ResourceStore.GetString("MD_MediumPanelMD_MediumNote", resourceCulture);
            }
        }

        internal static string MD_MediumPanelMD_MediumVolumes {
            get {
                return ResourceStore.GetString("MD_MediumPanelMD_MediumVolumes", resourceCulture);
            }
        }

        internal static string MD_PortrayalCatalogueReferenceList_Help {
            get {
                return ResourceStore.GetString("MD_PortrayalCatalogueReferenceList_Help", resourceCulture);
            }
        }

        internal static string MD_ScopeDescriptionPanel_InitEvents_ObjectReferences {
            get {
                return ResourceStore.GetString("MD_ScopeDescriptionPanel_InitEvents_ObjectReferences", resourceCulture);
            }
        }

        internal static string MD_VSR_geometricObjectDataGridHelp {
            get {
                return ResourceStore.GetString("MD_VSR_geometricObjectDataGridHelp", resourceCulture);
            }
        }

        internal static string MD_VSR_geometricObjectDataGridHelp_1 {
            get {
                return ResourceStore.GetString("MD_VSR_geometricObjectDataGridHelp_1", resourceCulture);
            }
        }

        internal static string MD_VSR_geometricObjectDataGridHelp_2 {
            get {
                return ResourceStore.GetString("MD_VSR_geometricObjectDataGridHelp_2", resourceCulture);
            }
        }

        internal static string MD_VSR_topologyList {
            get {
                return ResourceStore.GetString("MD_VSR_topologyList", resourceCulture);
            }
        }

        internal static string MaintenanceInfoCaption {
            get {
                return ResourceStore.GetString("MaintenanceInfoCaption", resourceCulture);
            }
        }

        internal static string MaintenanceInfoInfoCaption {
            get {
                return ResourceStore.GetString("MaintenanceInfoInfoCaption", resourceCulture);
            }
        }

        internal static string MaintenanceInfoInfoHelp {
            get {
                return ResourceStore.GetString("MaintenanceInfoInfoHelp", resourceCulture);
            }
        }

        internal static string Mon_MD_ScopeDescriptionPanel_InitHelp_AttributeInstances {
            get {
                return ResourceStore.GetString("Mon_MD_ScopeDescriptionPanel_InitHelp_AttributeInstances", resourceCulture);
            }
        }

        internal static string Mon_MD_ScopeDescriptionPanel_InitHelp_Attributes {
            get {
                return ResourceStore.GetString("Mon_MD_ScopeDescriptionPanel_InitHelp_Attributes", resourceCulture);
            }
        }

        internal static string Mon_MD_ScopeDescriptionPanel_InitHelp_Dataset {
            get {
                return ResourceStore.GetString("Mon_MD_ScopeDescriptionPanel_InitHelp_Dataset", resourceCulture);
            }
        }

        internal static string Mon_MD_ScopeDescriptionPanel_InitHelp_DescriptionType {
            get {
                return ResourceStore.GetString("Mon_MD_ScopeDescriptionPanel_InitHelp_DescriptionType", resourceCulture);
            }
        }

        internal static string Mon_MD_ScopeDescriptionPanel_InitHelp_FeatureInstances {
            get {
                return ResourceStore.GetString("Mon_MD_ScopeDescriptionPanel_InitHelp_FeatureInstances", resourceCulture);
            }
        }

        internal static string Mon_MD_ScopeDescriptionPanel_InitHelp_Features {
            get {
                return ResourceStore.GetString("Mon_MD_ScopeDescriptionPanel_InitHelp_Features", resourceCulture);
            }
        }

        internal static string Mon_MD_ScopeDescriptionPanel_InitHelp_Other {
            get {
                return ResourceStore.GetString("Mon_MD_ScopeDescriptionPanel_InitHelp_Other", resourceCulture);
            }
        }

        internal static string ObjectActuateDescription {
            get {
                return ResourceStore.GetString("ObjectActuateDescription", resourceCulture);
            }
        }

        internal static string ObjectArcRoleDescription {
            get {
                return ResourceStore.GetString("ObjectArcRoleDescription", resourceCulture);
            }
        }

        internal static string ObjectCoupledResourceType {
            get {
                return ResourceStore.GetString("ObjectCoupledResourceType", resourceCulture);
            }
        }

        internal static string ObjectCoupledResourceUuid {
            get {
                return ResourceStore.GetString("ObjectCoupledResourceUuid", resourceCulture);
            }
        }

        internal static string ObjectHRefDescription {
            get {
                return ResourceStore.GetString("ObjectHRefDescription", resourceCulture);
            }
        }

        internal static string ObjectRoleDescription {
            get {
                return ResourceStore.GetString("ObjectRoleDescription", resourceCulture);
            }
        }

        internal static string ObjectShowDescription {
            get {
                return ResourceStore.GetString("ObjectShowDescription", resourceCulture);
            }
        }

        internal static string ObjectTitleDescription {
            get {
                return ResourceStore.GetString("ObjectTitleDescription", resourceCulture);
            }
        }

        internal static string SV_ParameterListPanel_SV_ParameterListPanel_This_metadata_element_describes_the_parameters_to_which_an_operation_can_be_applied {
            get {
                return ResourceStore.GetString("SV_ParameterListPanel_SV_ParameterListPanel_This_metadata_element_describes_the_parameters_to_which_an_operation_can_be_applied", resourceCulture);
            }
        }

        internal static string SV_ParameterPanelSV_ParameterPanel_Parameter_attribute_type_as_defined_by_OGC_ {
            get {
                return ResourceStore.GetString("SV_ParameterPanelSV_ParameterPanel_Parameter_attribute_type_as_defined_by_OGC_", resourceCulture);
            }
        }

        internal static string SV_ParameterPanelSV_ParameterPanel_Specifies_if_an_operation_parameter_is_required_is_controlled_by_a_condition_or_conditional_if_not_applicable_ {
            get {
                return ResourceStore.GetString("SV_ParameterPanelSV_ParameterPanel_Specifies_if_an_operation_parameter_is_required_is_controlled_by_a_condition_or_conditional_if_not_applicable_", resourceCulture);
            }
        }

        internal static string SV_ParameterPanel_SV_ParameterPanel_Directions_supported_by_this_attribute_type__In_or_Out_ {
            get {
                return ResourceStore.GetString("SV_ParameterPanel_SV_ParameterPanel_Directions_supported_by_this_attribute_type__In_or_Out_", resourceCulture);
            }
        }

        internal static string SV_ParameterPanel_SV_ParameterPanel_Parameter_description__meaning_and_intent_ {
            get {
                return ResourceStore.GetString("SV_ParameterPanel_SV_ParameterPanel_Parameter_description__meaning_and_intent_", resourceCulture);
            }
        }

        internal static string SV_ParameterPanel_SV_ParameterPanel_This_metadata_element_describes_the_parameters_to_which_an_operation_can_be_applied_ {
            get {
                return ResourceStore.GetString("SV_ParameterPanel_SV_ParameterPanel_This_metadata_element_describes_the_parameters_to_which_an_operation_can_be_applied_", resourceCulture);
            }
        }

        internal static string SV_ParameterPanel_SV_ParameterPanel_True__if_the_parameter_or_value_can_be_repeated__False_otherwise {
            get {
                return ResourceStore.GetString("SV_ParameterPanel_SV_ParameterPanel_True__if_the_parameter_or_value_can_be_repeated__False_otherwise", resourceCulture);
            }
        }

        internal static string SV_ServiceIdentificationAggregateInformationPanel_ComboBoxCaption {
            get {
                return ResourceStore.GetString("SV_ServiceIdentificationAggregateInformationPanel_ComboBoxCaption", resourceCulture);
            }
        }

        internal static string SV_ServiceIdentificationAggregateInformationPanel_ComboBoxHelp {
            get {
                return ResourceStore.GetString("SV_ServiceIdentificationAggregateInformationPanel_ComboBoxHelp", resourceCulture);
            }
        }

        internal static string SV_ServiceIdentificationAggregateInformationPanel_ComboBoxItemCaption {
            get {
                return ResourceStore.GetString("SV_ServiceIdentificationAggregateInformationPanel_ComboBoxItemCaption", resourceCulture);
            }
        }

        internal static string SV_ServiceIdentificationAggregateInformationPanel_NewItemText {
            get {
                return ResourceStore.GetString("SV_ServiceIdentificationAggregateInformationPanel_NewItemText", resourceCulture);
            }
        }

        internal static string SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXCAPTION {
            get {
                return ResourceStore.GetString("SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXCAPTION", resourceCulture);
            }
        }

        internal static string SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXHELP {
            get {
                return ResourceStore.GetString("SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXHELP", resourceCulture);
            }
        }

        internal static string SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXITEMCAPTION {
            get {
                return ResourceStore.GetString("SV_ServiceIdentificationSecurityConstraintsPanel_COMBOBOXITEMCAPTION", resourceCulture);
            }
        }

        internal static string SV_ServiceIdentificationSecurityConstraintsPanel_NEWITEMTEXT {
            get {
                return ResourceStore.GetString("SV_ServiceIdentificationSecurityConstraintsPanel_NEWITEMTEXT", resourceCulture);
            }
        }

        internal static string TelephonePanel_TIP {
            get {
                return ResourceStore.GetString("TelephonePanel_TIP", resourceCulture);
            }
        }

        internal static string ToolTip_8927 {
            get {
                return ResourceStore.GetString("ToolTip_8927", resourceCulture);
            }
        }

        internal static string ToolTip_8928 {
            get {
                return ResourceStore.GetString("ToolTip_8928", resourceCulture);
            }
        }

        internal static string ToolTip_8929 {
            get {
                return ResourceStore.GetString("ToolTip_8929", resourceCulture);
            }
        }

        internal static string ToolTip_8930 {
            get {
                return ResourceStore.GetString("ToolTip_8930", resourceCulture);
            }
        }

        internal static string WarningConstraintDefaultName {
            get {
                return ResourceStore.GetString("WarningConstraintDefaultName", resourceCulture);
            }
        }

        internal static string WarningConstraint_HelpText_List {
            get {
                return ResourceStore.GetString("WarningConstraint_HelpText_List", resourceCulture);
            }
        }

        internal static string argumentNullMessage {
            get {
                return ResourceStore.GetString("argumentNullMessage", resourceCulture);
            }
        }

        internal static string cam {
            get {
                return ResourceStore.GetString("cam", resourceCulture);
            }
        }

        internal static string ccb {
            get {
                return ResourceStore.GetString("ccb", resourceCulture);
            }
        }

        internal static string ccc {
            get {
                return ResourceStore.GetString("ccc", resourceCulture);
            }
        }

        internal static string ceb {
            get {
                return ResourceStore.GetString("ceb", resourceCulture);
            }
        }

        internal static string cec {
            get {
                return ResourceStore.GetString("cec", resourceCulture);
            }
        }

        internal static string ced {
            get {
                return ResourceStore.GetString("ced", resourceCulture);
            }
        }

        internal static string cef {
            get {
                return ResourceStore.GetString("cef", resourceCulture);
            }
        }

        internal static string cei {
            get {
                return ResourceStore.GetString("cei", resourceCulture);
            }
        }

        internal static string cej {
            get {
                return ResourceStore.GetString("cej", resourceCulture);
            }
        }

        internal static string cek {
            get {
                return ResourceStore.GetString("cek", resourceCulture);
            }
        }

        internal static string cel {
            get {
                return ResourceStore.GetString("cel", resourceCulture);
            }
        }

        internal static string cem {
            get {
                return ResourceStore.GetString("cem", resourceCulture);
            }
        }

        internal static string cen {
            get {
                return ResourceStore.GetString("cen", resourceCulture);
            }
        }

        internal static string ceo {
            get {
                return ResourceStore.GetString("ceo", resourceCulture);
            }
        }

        internal static string cep {
            get {
                return ResourceStore.GetString("cep", resourceCulture);
            }
        }

        internal static string ceq {
            get {
                return ResourceStore.GetString("ceq", resourceCulture);
            }
        }

        internal static string cff {
            get {
                return ResourceStore.GetString("cff", resourceCulture);
            }
        }

        internal static string cfg {
            get {
                return ResourceStore.GetString("cfg", resourceCulture);
            }
        }

        internal static string cfh {
            get {
                return ResourceStore.GetString("cfh", resourceCulture);
            }
        }

        internal static string cfi {
            get {
                return ResourceStore.GetString("cfi", resourceCulture);
            }
        }

        internal static string cfj {
            get {
                return ResourceStore.GetString("cfj", resourceCulture);
            }
        }

        internal static string cfk {
            get {
                return ResourceStore.GetString("cfk", resourceCulture);
            }
        }

        internal static string cfl {
            get {
                return ResourceStore.GetString("cfl", resourceCulture);
            }
        }

        internal static string cfm {
            get {
                return ResourceStore.GetString("cfm", resourceCulture);
            }
        }

        internal static string cfn {
            get {
                return ResourceStore.GetString("cfn", resourceCulture);
            }
        }

        internal static string chs {
            get {
                return ResourceStore.GetString("chs", resourceCulture);
            }
        }

        internal static string chx {
            get {
                return ResourceStore.GetString("chx", resourceCulture);
            }
        }

        internal static string chy {
            get {
                return ResourceStore.GetString("chy", resourceCulture);
            }
        }

        internal static string chz {
            get {
                return ResourceStore.GetString("chz", resourceCulture);
            }
        }

        internal static string cia {
            get {
                return ResourceStore.GetString("cia", resourceCulture);
            }
        }

        internal static string cjp {
            get {
                return ResourceStore.GetString("cjp", resourceCulture);
            }
        }

        internal static string ckr {
            get {
                return ResourceStore.GetString("ckr", resourceCulture);
            }
        }

        internal static string ckt {
            get {
                return ResourceStore.GetString("ckt", resourceCulture);
            }
        }

        internal static string cku {
            get {
                return ResourceStore.GetString("cku", resourceCulture);
            }
        }

        internal static string ckv {
            get {
                return ResourceStore.GetString("ckv", resourceCulture);
            }
        }

        internal static string ckw {
            get {
                return ResourceStore.GetString("ckw", resourceCulture);
            }
        }

        internal static string ckx {
            get {
                return ResourceStore.GetString("ckx", resourceCulture);
            }
        }

        internal static string cky {
            get {
                return ResourceStore.GetString("cky", resourceCulture);
            }
        }

        internal static string comboBoxItem_ToString {
            get {
                return ResourceStore.GetString("comboBoxItem_ToString", resourceCulture);
            }
        }

        internal static string dataFileN {
            get {
                return ResourceStore.GetString("dataFileN", resourceCulture);
            }
        }

        internal static string georectifiedpanel_CCP {
            get {
                return ResourceStore.GetString("georectifiedpanel_CCP", resourceCulture);
            }
        }

        internal static string georectifiedpanel_CP {
            get {
                return ResourceStore.GetString("georectifiedpanel_CP", resourceCulture);
            }
        }

        internal static string georectifiedpanel_CPA {
            get {
                return ResourceStore.GetString("georectifiedpanel_CPA", resourceCulture);
            }
        }

        internal static string georectifiedpanel_CPD {
            get {
                return ResourceStore.GetString("georectifiedpanel_CPD", resourceCulture);
            }
        }

        internal static string georectifiedpanel_PIP {
            get {
                return ResourceStore.GetString("georectifiedpanel_PIP", resourceCulture);
            }
        }

        internal static string georectifiedpanel_TDD {
            get {
                return ResourceStore.GetString("georectifiedpanel_TDD", resourceCulture);
            }
        }

        internal static string georectifiedpanel_TDM {
            get {
                return ResourceStore.GetString("georectifiedpanel_TDM", resourceCulture);
            }
        }

        internal static string helpHoursOfService {
            get {
                return ResourceStore.GetString("helpHoursOfService", resourceCulture);
            }
        }

        internal static string helpIndividualName {
            get {
                return ResourceStore.GetString("helpIndividualName", resourceCulture);
            }
        }

        internal static string helpInstructions {
            get {
                return ResourceStore.GetString("helpInstructions", resourceCulture);
            }
        }

        internal static string helpOrganizationName {
            get {
                return ResourceStore.GetString("helpOrganizationName", resourceCulture);
            }
        }

        internal static string helpPositionName {
            get {
                return ResourceStore.GetString("helpPositionName", resourceCulture);
            }
        }

        internal static string helpRole {
            get {
                return ResourceStore.GetString("helpRole", resourceCulture);
            }
        }

        internal static string hlpSecurityConstraints {
            get {
                return ResourceStore.GetString("hlpSecurityConstraints", resourceCulture);
            }
        }

        internal static string lblAccessRestrictions {
            get {
                return ResourceStore.GetString("lblAccessRestrictions", resourceCulture);
            }
        }

        internal static string lblLimitationsPlus {
            get {
                return ResourceStore.GetString("lblLimitationsPlus", resourceCulture);
            }
        }

        internal static string lblOtherRestrictions {
            get {
                return ResourceStore.GetString("lblOtherRestrictions", resourceCulture);
            }
        }

        internal static string lblRestrictions {
            get {
                return ResourceStore.GetString("lblRestrictions", resourceCulture);
            }
        }

        internal static string lblRestrictionsMinus {
            get {
                return ResourceStore.GetString("lblRestrictionsMinus", resourceCulture);
            }
        }

        internal static string mdLegalConstraintsListHelp {
            get {
                return ResourceStore.GetString("mdLegalConstraintsListHelp", resourceCulture);
            }
        }

        internal static string messageSetHelpArgumentNull {
            get {
                return ResourceStore.GetString("messageSetHelpArgumentNull", resourceCulture);
            }
        }

        internal static string tiPeriodeTemporalExtentTimeInstant {
            get {
                return ResourceStore.GetString("tiPeriodeTemporalExtentTimeInstant", resourceCulture);
            }
        }

        internal static string tiPeriodeTemporalExtentTimePeriodBegin {
            get {
                return ResourceStore.GetString("tiPeriodeTemporalExtentTimePeriodBegin", resourceCulture);
            }
        }

        internal static string tiPeriodeTemporalExtentTimePeriodEind {
            get {
                return ResourceStore.GetString("tiPeriodeTemporalExtentTimePeriodEind", resourceCulture);
            }
        }

        internal static string tiVerticalExtentBovenwaarde {
            get {
                return ResourceStore.GetString("tiVerticalExtentBovenwaarde", resourceCulture);
            }
        }

        internal static string tiVerticalExtentOnderwaarde {
            get {
                return ResourceStore.GetString("tiVerticalExtentOnderwaarde", resourceCulture);
            }
        }

        internal static string tiVerticalExtentReferentieStelsel {
            get {
                return ResourceStore.GetString("tiVerticalExtentReferentieStelsel", resourceCulture);
            }
        }

        internal static string txtSecurityConstraintItemCaption {
            get {
                return ResourceStore.GetString("txtSecurityConstraintItemCaption", resourceCulture);
            }
        }

        internal static string CI_AddParty {
            get {
                return ResourceStore.GetString("CI_AddParty", resourceCulture);
            }
        }

        internal static string CI_AlternateTitle {
            get {
                return ResourceStore.GetString("CI_AlternateTitle", resourceCulture);
            }
        }

        internal static string CI_AtrributionGroup {
            get {
                return ResourceStore.GetString("CI_AtrributionGroup", resourceCulture);
            }
        }

        internal static string CI_CitedResponsibleParty {
            get {
                return ResourceStore.GetString("CI_CitedResponsibleParty", resourceCulture);
            }
        }

        internal static string CI_CollectiveTitle {
            get {
                return ResourceStore.GetString("CI_CollectiveTitle", resourceCulture);
            }
        }

        internal static string CI_Date {
            get {
                return ResourceStore.GetString("CI_Date", resourceCulture);
            }
        }

        internal static string CI_Edition {
            get {
                return ResourceStore.GetString("CI_Edition", resourceCulture);
            }
        }

        internal static string CI_EditionDate {
            get {
                return ResourceStore.GetString("CI_EditionDate", resourceCulture);
            }
        }

        internal static string CI_ISBN {
            get {
                return ResourceStore.GetString("CI_ISBN", resourceCulture);
            }
        }

        internal static string CI_ISSN {
            get {
                return ResourceStore.GetString("CI_ISSN", resourceCulture);
            }
        }

        internal static string CI_Identifier {
            get {
                return ResourceStore.GetString("CI_Identifier", resourceCulture);
            }
        }

        internal static string CI_OtherCitationDetails {
            get {
                return ResourceStore.GetString("CI_OtherCitationDetails", resourceCulture);
            }
        }

        internal static string CI_PresentationForm {
            get {
                return ResourceStore.GetString("CI_PresentationForm", resourceCulture);
            }
        }

        internal static string CI_Title {
            get {
                return ResourceStore.GetString("CI_Title", resourceCulture);
            }
        }

        internal static string CUSTOMODE_DATE {
            get {
                return ResourceStore.GetString("CUSTOMODE_DATE", resourceCulture);
            }
        }

        internal static string CUSTOMODE_DATETYPE {
            get {
                return ResourceStore.GetString("CUSTOMODE_DATETYPE", resourceCulture);
            }
        }

        internal static string ComboCitation {
            get {
                return ResourceStore.GetString("ComboCitation", resourceCulture);
            }
        }

        internal static string ErrorSpatialTemporal_Help {
            get {
                return ResourceStore.GetString("ErrorSpatialTemporal_Help", resourceCulture);
            }
        }

        internal static string MD_IdentifierPanel_AuthorityTitle {
            get {
                return ResourceStore.GetString("MD_IdentifierPanel_AuthorityTitle", resourceCulture);
            }
        }

        internal static string MD_IdentifierPanel_lblCode {
            get {
                return ResourceStore.GetString("MD_IdentifierPanel_lblCode", resourceCulture);
            }
        }

        internal static string MD_IdentifierPanel_mBtnAuthority {
            get {
                return ResourceStore.GetString("MD_IdentifierPanel_mBtnAuthority", resourceCulture);
            }
        }

        internal static string MD_IdentifierPanel_mLblAuthority {
            get {
                return ResourceStore.GetString("MD_IdentifierPanel_mLblAuthority", resourceCulture);
            }
        }

        internal static string NAP_ExtentDescriptionHelp {
            get {
                return ResourceStore.GetString("NAP_ExtentDescriptionHelp", resourceCulture);
            }
        }

        internal static string RefSysLabelWithNum {
            get {
                return ResourceStore.GetString("RefSysLabelWithNum", resourceCulture);
            }
        }

        internal static string RefSysMsgDefaultHelp {
            get {
                return ResourceStore.GetString("RefSysMsgDefaultHelp", resourceCulture);
            }
        }

        internal static string ResponsibleParty {
            get {
                return ResourceStore.GetString("ResponsibleParty", resourceCulture);
            }
        }

        internal static string cbi {
            get {
                return ResourceStore.GetString("cbi", resourceCulture);
            }
        }

        internal static string cbn {
            get {
                return ResourceStore.GetString("cbn", resourceCulture);
            }
        }

        internal static string cbo {
            get {
                return ResourceStore.GetString("cbo", resourceCulture);
            }
        }

        internal static string ccu {
            get {
                return ResourceStore.GetString("ccu", resourceCulture);
            }
        }

        internal static string ccv {
            get {
                return ResourceStore.GetString("ccv", resourceCulture);
            }
        }

        internal static string ccw {
            get {
                return ResourceStore.GetString("ccw", resourceCulture);
            }
        }

        internal static string ccx {
            get {
                return ResourceStore.GetString("ccx", resourceCulture);
            }
        }

        internal static string ccy {
            get {
                return ResourceStore.GetString("ccy", resourceCulture);
            }
        }

        internal static string ccz {
            get {
                return ResourceStore.GetString("ccz", resourceCulture);
            }
        }

        internal static string cda {
            get {
                return ResourceStore.GetString("cda", resourceCulture);
            }
        }

        internal static string cdq {
            get {
                return ResourceStore.GetString("cdq", resourceCulture);
            }
        }

        internal static string cdr {
            get {
                return ResourceStore.GetString("cdr", resourceCulture);
            }
        }

        internal static string cds {
            get {
                return ResourceStore.GetString("cds", resourceCulture);
            }
        }

        internal static string cdt {
            get {
                return ResourceStore.GetString("cdt", resourceCulture);
            }
        }

        internal static string cdu {
            get {
                return ResourceStore.GetString("cdu", resourceCulture);
            }
        }

        internal static string ceg {
            get {
                return ResourceStore.GetString("ceg", resourceCulture);
            }
        }

        internal static string ceh {
            get {
                return ResourceStore.GetString("ceh", resourceCulture);
            }
        }

        internal static string cer {
            get {
                return ResourceStore.GetString("cer", resourceCulture);
            }
        }

        internal static string ces {
            get {
                return ResourceStore.GetString("ces", resourceCulture);
            }
        }

        internal static string cet {
            get {
                return ResourceStore.GetString("cet", resourceCulture);
            }
        }

        internal static string ceu {
            get {
                return ResourceStore.GetString("ceu", resourceCulture);
            }
        }

        internal static string cev {
            get {
                return ResourceStore.GetString("cev", resourceCulture);
            }
        }

        internal static string cfd {
            get {
                return ResourceStore.GetString("cfd", resourceCulture);
            }
        }

        internal static string cfe {
            get {
                return ResourceStore.GetString("cfe", resourceCulture);
            }
        }

        internal static string cgp {
            get {
                return ResourceStore.GetString("cgp", resourceCulture);
            }
        }

        internal static string cgq {
            get {
                return ResourceStore.GetString("cgq", resourceCulture);
            }
        }

        internal static string cgr {
            get {
                return ResourceStore.GetString("cgr", resourceCulture);
            }
        }

        internal static string cgs {
            get {
                return ResourceStore.GetString("cgs", resourceCulture);
            }
        }

        internal static string cgt {
            get {
                return ResourceStore.GetString("cgt", resourceCulture);
            }
        }

        internal static string cgu {
            get {
                return ResourceStore.GetString("cgu", resourceCulture);
            }
        }

        internal static string cjq {
            get {
                return ResourceStore.GetString("cjq", resourceCulture);
            }
        }

        internal static string cjr {
            get {
                return ResourceStore.GetString("cjr", resourceCulture);
            }
        }

        internal static string cjs {
            get {
                return ResourceStore.GetString("cjs", resourceCulture);
            }
        }

        internal static string cjt {
            get {
                return ResourceStore.GetString("cjt", resourceCulture);
            }
        }

        internal static string cju {
            get {
                return ResourceStore.GetString("cju", resourceCulture);
            }
        }

        internal static string cjv {
            get {
                return ResourceStore.GetString("cjv", resourceCulture);
            }
        }

        internal static string cjx {
            get {
                return ResourceStore.GetString("cjx", resourceCulture);
            }
        }

        internal static string cjy {
            get {
                return ResourceStore.GetString("cjy", resourceCulture);
            }
        }

        internal static string cle {
            get {
                return ResourceStore.GetString("cle", resourceCulture);
            }
        }

        internal static string clf {
            get {
                return ResourceStore.GetString("clf", resourceCulture);
            }
        }

        internal static string clg {
            get {
                return ResourceStore.GetString("clg", resourceCulture);
            }
        }

        internal static string clh {
            get {
                return ResourceStore.GetString("clh", resourceCulture);
            }
        }

        internal static string cli {
            get {
                return ResourceStore.GetString("cli", resourceCulture);
            }
        }

        internal static string datadistrib_contact_title {
            get {
                return ResourceStore.GetString("datadistrib_contact_title", resourceCulture);
            }
        }

        internal static string datadistrib_edit_tooltip {
            get {
                return ResourceStore.GetString("datadistrib_edit_tooltip", resourceCulture);
            }
        }

        internal static string datadistrib_tooltip {
            get {
                return ResourceStore.GetString("datadistrib_tooltip", resourceCulture);
            }
        }

        internal static string helpMDapplicationschemainformation {
            get {
                return ResourceStore.GetString("helpMDapplicationschemainformation", resourceCulture);
            }
        }

        internal static string metadata_version_title {
            get {
                return ResourceStore.GetString("metadata_version_title", resourceCulture);
            }
        }

        internal static string metadata_version_tooltip {
            get {
                return ResourceStore.GetString("metadata_version_tooltip", resourceCulture);
            }
        }

        internal static string newItem {
            get {
                return ResourceStore.GetString("newItem", resourceCulture);
            }
        }

        internal static string panel_OnlineResource_title {
            get {
                return ResourceStore.GetString("panel_OnlineResource_title", resourceCulture);
            }
        }

        internal static string panel_SV_OperationMetadata_title {
            get {
                return ResourceStore.GetString("panel_SV_OperationMetadata_title", resourceCulture);
            }
        }

        internal static string panel_SV_Parameter_title {
            get {
                return ResourceStore.GetString("panel_SV_Parameter_title", resourceCulture);
            }
        }

        internal static string panel_toolTip_connectPoint {
            get {
                return ResourceStore.GetString("panel_toolTip_connectPoint", resourceCulture);
            }
        }

        internal static string panel_toolTip_dcp {
            get {
                return ResourceStore.GetString("panel_toolTip_dcp", resourceCulture);
            }
        }

        internal static string panel_toolTip_dependsOn {
            get {
                return ResourceStore.GetString("panel_toolTip_dependsOn", resourceCulture);
            }
        }

        internal static string panel_toolTip_description {
            get {
                return ResourceStore.GetString("panel_toolTip_description", resourceCulture);
            }
        }

        internal static string panel_toolTip_invocationName {
            get {
                return ResourceStore.GetString("panel_toolTip_invocationName", resourceCulture);
            }
        }

        internal static string panel_toolTip_name {
            get {
                return ResourceStore.GetString("panel_toolTip_name", resourceCulture);
            }
        }

        internal static string panel_toolTip_parameters {
            get {
                return ResourceStore.GetString("panel_toolTip_parameters", resourceCulture);
            }
        }

        internal static string strDataIdentificationExtentItemTitle {
            get {
                return ResourceStore.GetString("strDataIdentificationExtentItemTitle", resourceCulture);
            }
        }

        internal static string strDataIdentificationExtentToolTip {
            get {
                return ResourceStore.GetString("strDataIdentificationExtentToolTip", resourceCulture);
            }
        }

        internal static string dumParameterCitation {
            get {
                return ResourceStore.GetString("dumParameterCitation", resourceCulture);
            }
        }

        internal static string geoControlPointAvailability {
            get {
                return ResourceStore.GetString("geoControlPointAvailability", resourceCulture);
            }
        }

        internal static string geoGeoreferencedParameters {
            get {
                return ResourceStore.GetString("geoGeoreferencedParameters", resourceCulture);
            }
        }

        internal static string geoOrientationParameterAvailability {
            get {
                return ResourceStore.GetString("geoOrientationParameterAvailability", resourceCulture);
            }
        }

        internal static string geoOrientationParameterDescription {
            get {
                return ResourceStore.GetString("geoOrientationParameterDescription", resourceCulture);
            }
        }

        internal static string geoParameterCitation {
            get {
                return ResourceStore.GetString("geoParameterCitation", resourceCulture);
            }
        }
    }
}
