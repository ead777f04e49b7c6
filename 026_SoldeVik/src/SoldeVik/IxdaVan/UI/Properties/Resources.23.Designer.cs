namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Rows:.
        /// </summary>
        public static string XtMultipleDataSourceSelector_SelectedRowsContent {
            get {
                return ResourceManager.GetString("XtMultipleDataSourceSelector_SelectedRowsContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Selected _Layers (#selected).
        /// </summary>
        public static string XtMultipleDataSourceSelector_UseSelection_Content_Layers {
            get {
                return ResourceManager.GetString("XtMultipleDataSourceSelector_UseSelection_Content_Layers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limits layers and tables to only be those that are selected in the table of contents.
        ///
        ///Hold #key:control key#  down to invert this option for the current run..
        /// </summary>
        public static string XtMultipleDataSourceSelector_UseSelection_Tooltip_Layers {
            get {
                return ResourceManager.GetString("XtMultipleDataSourceSelector_UseSelection_Tooltip_Layers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply Changes.
        /// </summary>
        public static string XtMxdInfo_ApplyButton {
            get {
                return ResourceManager.GetString("XtMxdInfo_ApplyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcMap Documents (.*.mxd)|*.mxd;*.mxt|ArcGIS Maps (*.aprx)|*.aprx|ArcGIS Pro Layout Template (*.pagx)|*.pagx;*.pax.
        /// </summary>
        public static string XtMxdInfo_ArcMapFileFilter {
            get {
                return ResourceManager.GetString("XtMxdInfo_ArcMapFileFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse....
        /// </summary>
        public static string XtMxdInfo_BrowseButton {
            get {
                return ResourceManager.GetString("XtMxdInfo_BrowseButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse for a file to open..
        /// </summary>
        public static string XtMxdInfo_BrowseButtonTooltip {
            get {
                return ResourceManager.GetString("XtMxdInfo_BrowseButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;current mxd&gt;.
        /// </summary>
        public static string XtMxdInfo_CurrentDocumentName {
            get {
                return ResourceManager.GetString("XtMxdInfo_CurrentDocumentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Frames.
        /// </summary>
        public static string XtMxdInfo_DataFrames {
            get {
                return ResourceManager.GetString("XtMxdInfo_DataFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No data frames were found in this document..
        /// </summary>
        public static string XtMxdInfo_DataFrames_Empty {
            get {
                return ResourceManager.GetString("XtMxdInfo_DataFrames_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to defragmenting streaming info.
        /// </summary>
        public static string XtMxdInfo_Defragmentation {
            get {
                return ResourceManager.GetString("XtMxdInfo_Defragmentation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to defragmenting of streaming info is finished.
        /// </summary>
        public static string XtMxdInfo_DefragmentationIsFinished {
            get {
                return ResourceManager.GetString("XtMxdInfo_DefragmentationIsFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defragment....
        /// </summary>
        public static string XtMxdInfo_DefragmentButton {
            get {
                return ResourceManager.GetString("XtMxdInfo_DefragmentButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defragment streaming of ALL data frames in the current document..
        /// </summary>
        public static string XtMxdInfo_DefragmentButtonTooltip {
            get {
                return ResourceManager.GetString("XtMxdInfo_DefragmentButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document:.
        /// </summary>
        public static string XtMxdInfo_DocumentIsLoaded {
            get {
                return ResourceManager.GetString("XtMxdInfo_DocumentIsLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loaded Document.
        /// </summary>
        public static string XtMxdInfo_DocumentLoaded {
            get {
                return ResourceManager.GetString("XtMxdInfo_DocumentLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string XtMxdInfo_General {
            get {
                return ResourceManager.GetString("XtMxdInfo_General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layers.
        /// </summary>
        public static string XtMxdInfo_Layers {
            get {
                return ResourceManager.GetString("XtMxdInfo_Layers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No layers were found in this document..
        /// </summary>
        public static string XtMxdInfo_Layers_Empty {
            get {
                return ResourceManager.GetString("XtMxdInfo_Layers_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opening Document....
        /// </summary>
        public static string XtMxdInfo_MxdOpening {
            get {
                return ResourceManager.GetString("XtMxdInfo_MxdOpening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open in ArcMap....
        /// </summary>
        public static string XtMxdInfo_OpenInArcMapButton {
            get {
                return ResourceManager.GetString("XtMxdInfo_OpenInArcMapButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opens currently selected ESRI document (.*.mxd|*.aprx) in ArcMap or ArcGIS Pro (excerpt for spatial reference properties)..
        /// </summary>
        public static string XtMxdInfo_OpenInArcMapButtonTooltip {
            get {
                return ResourceManager.GetString("XtMxdInfo_OpenInArcMapButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open an existing map document or layout template....
        /// </summary>
        public static string XtMxdInfo_OpenMxdFileDialogTitle {
            get {
                return ResourceManager.GetString("XtMxdInfo_OpenMxdFileDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse for a #file type: map document# or #file type: layout template# and view the spatial reference properties of all data frames and layers in that document..
        /// </summary>
        public static string XtMxdInfo_OtherButtonTooltip {
            get {
                return ResourceManager.GetString("XtMxdInfo_OtherButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter….
        /// </summary>
        public static string XtMxdInfo_PropertyFilterButton {
            get {
                return ResourceManager.GetString("XtMxdInfo_PropertyFilterButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property.
        /// </summary>
        public static string XtMxdInfo_PropertyFilterColumnName {
            get {
                return ResourceManager.GetString("XtMxdInfo_PropertyFilterColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Changes.
        /// </summary>
        public static string XtMxdInfo_SaveButton {
            get {
                return ResourceManager.GetString("XtMxdInfo_SaveButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save all changes?
        ///
        ///#opened mxd:
        ///	{0}
        ///
        ///{1}.
        /// </summary>
        public static string XtMxdInfo_SaveConfirmation {
            get {
                return ResourceManager.GetString("XtMxdInfo_SaveConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save a copy….
        /// </summary>
        public static string XtMxdInfo_SaveToFileButton {
            get {
                return ResourceManager.GetString("XtMxdInfo_SaveToFileButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save a copy of this document for further analysis and/or changes later on..
        /// </summary>
        public static string XtMxdInfo_SaveToFileButtonTooltip {
            get {
                return ResourceManager.GetString("XtMxdInfo_SaveToFileButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map Document (.mxd)|*.mxd|Map Template (.mxt)|*.mxt|ArcGIS Map (*.aprx)|*.aprx|Layout Template (*.pagx)|*.pagx.
        /// </summary>
        public static string XtMxdInfo_SaveToFileFilter {
            get {
                return ResourceManager.GetString("XtMxdInfo_SaveToFileFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;unsaved changes&gt;.
        /// </summary>
        public static string XtMxdInfo_UnsavedDocument {
            get {
                return ResourceManager.GetString("XtMxdInfo_UnsavedDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;untitled&gt;.
        /// </summary>
        public static string XtMxdInfo_UntitledDocumentName {
            get {
                return ResourceManager.GetString("XtMxdInfo_UntitledDocumentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to These tools will set up grids, rings, and proximity zones as well as calculate distances to the source from all the target features..
        /// </summary>
        public static string XtNear_Confirmation {
            get {
                return ResourceManager.GetString("XtNear_Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geodesic Measurements.
        /// </summary>
        public static string XtNearOptionsPage_AddGeodesic {
            get {
                return ResourceManager.GetString("XtNearOptionsPage_AddGeodesic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Near and Proximity Tools.
        /// </summary>
        public static string XtNearOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString("XtNearOptionsPage_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Distance Unit.
        /// </summary>
        public static string XtNearOptionsPage_DistanceUnits {
            get {
                return ResourceManager.GetString("XtNearOptionsPage_DistanceUnits", resourceCulture);
            }
        }
        
        public static string IxdaVan_SupportEmail {
            get {
                return ResourceManager.GetString("IxdaVan_SupportEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IxdaVan.
        /// </summary>
        public static string IxdaVanName {
            get {
                return ResourceManager.GetString("IxdaVanName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Field Name: {0}..
        /// </summary>
        public static string XtParameter_FieldNameErrorMessage {
            get {
                return ResourceManager.GetString("XtParameter_FieldNameErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Name.
        /// </summary>
        public static string XtParametersSelector_FieldNameColumnHeader {
            get {
                return ResourceManager.GetString("XtParametersSelector_FieldNameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Name.
        /// </summary>
        public static string XtParametersSelector_NameColumnHeader {
            get {
                return ResourceManager.GetString("XtParametersSelector_NameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string XtSaveFieldSchemaForm_CancelButton_DisplayName {
            get {
                return ResourceManager.GetString("XtSaveFieldSchemaForm_CancelButton_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Generation Settings.
        /// </summary>
        public static string XtSaveFieldSchemaForm_DisplayName {
            get {
                return ResourceManager.GetString("XtSaveFieldSchemaForm_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Okay.
        /// </summary>
        public static string XtSaveFieldSchemaForm_RunButton_DisplayName {
            get {
                return ResourceManager.GetString("XtSaveFieldSchemaForm_RunButton_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Settings.
        /// </summary>
        public static string XtSaveFieldSchemaForm_SchemaTable_DisplayName {
            get {
                return ResourceManager.GetString("XtSaveFieldSchemaForm_SchemaTable_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blank fields will not be added to the output table. To add them to the output, tick the Include Where Empty box for each of these fields..
        /// </summary>
        public static string XtSaveFieldSchemaForm_SchemaTable_Watermark {
            get {
                return ResourceManager.GetString("XtSaveFieldSchemaForm_SchemaTable_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse the catalog for an existing spatial reference....
        /// </summary>
        public static string XtSpatialReferenceControl_QuickLinks_Catalog {
            get {
                return ResourceManager.GetString("XtSpatialReferenceControl_QuickLinks_Catalog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Links:.
        /// </summary>
        public static string XtSpatialReferenceControl_QuickLinks_Label {
            get {
                return ResourceManager.GetString("XtSpatialReferenceControl_QuickLinks_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map($0) spatial reference....
        /// </summary>
        public static string XtSpatialReferenceControl_QuickLinks_Map_Spatial_Reference {
            get {
                return ResourceManager.GetString("XtSpatialReferenceControl_QuickLinks_Map_Spatial_Reference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map spatial references....
        /// </summary>
        public static string XtSpatialReferenceControl_QuickLinks_Map_Spatial_References {
            get {
                return ResourceManager.GetString("XtSpatialReferenceControl_QuickLinks_Map_Spatial_References", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Redefine($0)….
        /// </summary>
        public static string XtSpatialReferenceControl_QuickLinks_Redefine_Label {
            get {
                return ResourceManager.GetString("XtSpatialReferenceControl_QuickLinks_Redefine_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to run this tool with incorrect field names?
        ///
        ///If you want to proceed with default field names this tool will add the fields now if they do not already exist..
        /// </summary>
        public static string XtSplitLayerByAttributes_Confirmation_AddOutputs_FeatureClasses {
            get {
                return ResourceManager.GetString("XtSplitLayerByAttributes_Confirmation_AddOutputs_FeatureClasses", resourceCulture);
            }
        }
    }
}
