namespace BriteTra.Resources {
    using System;
    
    
    public partial class Resource {
        
        /// <summary>
        ///   Looks up a localized string similar to Record(s) selected.
        /// </summary>
        public static string SetSrcDataForm_RecordsSelected {
            get {
                return ResourceManager.GetString("SetSrcDataForm_RecordsSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Selected Features ({0}).
        /// </summary>
        public static string SetSrcDataForm_UseSelectedFeatures {
            get {
                return ResourceManager.GetString("SetSrcDataForm_UseSelectedFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Selected Rows ({0}).
        /// </summary>
        public static string SetSrcDataForm_UseSelectedRecords {
            get {
                return ResourceManager.GetString("SetSrcDataForm_UseSelectedRecords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No field of geometry type -&gt; Shape field not found..
        /// </summary>
        public static string ShapeFieldNotFound {
            get {
                return ResourceManager.GetString("ShapeFieldNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shapefile.
        /// </summary>
        public static string ShapefileFormat {
            get {
                return ResourceManager.GetString("ShapefileFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Area.
        /// </summary>
        public static string ShowAreaCmd_DrawCaption {
            get {
                return ResourceManager.GetString("ShowAreaCmd_DrawCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Definition Query Manager.
        /// </summary>
        public static string ShowDefinitionQueryManagerCmd_Caption {
            get {
                return ResourceManager.GetString("ShowDefinitionQueryManagerCmd_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no layers with a Definition Query.
        /// </summary>
        public static string ShowDefinitionQueryManagerCmd_Message {
            get {
                return ResourceManager.GetString("ShowDefinitionQueryManagerCmd_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enables management of Layer Definitions, including SQL queries.
        /// </summary>
        public static string ShowDefinitionQueryManagerCmd_Tooltip {
            get {
                return ResourceManager.GetString("ShowDefinitionQueryManagerCmd_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Direction.
        /// </summary>
        public static string ShowDirectionsCmd_DrawCaption {
            get {
                return ResourceManager.GetString("ShowDirectionsCmd_DrawCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Length.
        /// </summary>
        public static string ShowLengthCmd_DrawCaption {
            get {
                return ResourceManager.GetString("ShowLengthCmd_DrawCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Nodes.
        /// </summary>
        public static string ShowNodesCmd_DrawCaption {
            get {
                return ResourceManager.GetString("ShowNodesCmd_DrawCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Silent Extraction.
        /// </summary>
        public static string SilentExtraction {
            get {
                return ResourceManager.GetString("SilentExtraction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection without layers.
        /// </summary>
        public static string SlectionManagerMultiItem_Empty {
            get {
                return ResourceManager.GetString("SlectionManagerMultiItem_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Data To....
        /// </summary>
        public static string SmartAddDataCmd_AddTo {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_AddTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At the bottom.
        /// </summary>
        public static string SmartAddDataCmd_AtTheBottom {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_AtTheBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By default.
        /// </summary>
        public static string SmartAddDataCmd_ByDefault {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_ByDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Data To....
        /// </summary>
        public static string SmartAddDataCmd_Caption {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No map documents to chose from..
        /// </summary>
        public static string SmartAddDataCmd_ErrorMessage {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label Features.
        /// </summary>
        public static string SmartAddDataCmd_LabelFeatures {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_LabelFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layers added to map as Invisible.
        /// </summary>
        public static string SmartAddDataCmd_LayersInvisible {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_LayersInvisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New data will be added to the destination mxd defined below..
        /// </summary>
        public static string SmartAddDataCmd_Message {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only Selectable.
        /// </summary>
        public static string SmartAddDataCmd_OnlySelectable {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_OnlySelectable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At the top.
        /// </summary>
        public static string SmartAddDataCmd_OnTop {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_OnTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Attribute Table.
        /// </summary>
        public static string SmartAddDataCmd_OpenAttributeTable {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_OpenAttributeTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smart Add Data (+ Arrows) can prevent data from a geodatabase from being added to the destination geodatabase..
        /// </summary>
        public static string SmartAddDataCmd_ToolTip {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom to Layer.
        /// </summary>
        public static string SmartAddDataCmd_ZoomToLayer {
            get {
                return ResourceManager.GetString("SmartAddDataCmd_ZoomToLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Layer.
        /// </summary>
        public static string SmartAddDataExecutor_AddDataOperationName {
            get {
                return ResourceManager.GetString("SmartAddDataExecutor_AddDataOperationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add
        ///Documents: {0}
        ///Maps: {1}.
        /// </summary>
        public static string SmartAddDataExecutor_Description1 {
            get {
                return ResourceManager.GetString("SmartAddDataExecutor_Description1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Layers.
        /// </summary>
        public static string SmartAddDataExecutor_Description2 {
            get {
                return ResourceManager.GetString("SmartAddDataExecutor_Description2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Data.
        /// </summary>
        public static string SmartAddDataExecutor_ErrorCaption3 {
            get {
                return ResourceManager.GetString("SmartAddDataExecutor_ErrorCaption3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to get mxApplication References.
        /// </summary>
        public static string SmartAddDataExecutor_ErrorDescription3 {
            get {
                return ResourceManager.GetString("SmartAddDataExecutor_ErrorDescription3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorting Features.... 
        ///Please wait.
        /// </summary>
        public static string SortedInputCursorCreator_SortingFeatures {
            get {
                return ResourceManager.GetString("SortedInputCursorCreator_SortingFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorting Rows... 
        ///Please wait.
        /// </summary>
        public static string SortedInputCursorCreator_SortingRows {
            get {
                return ResourceManager.GetString("SortedInputCursorCreator_SortingRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID field name is not specified..
        /// </summary>
        public static string SortFeaturesViewModel_IdFieldNameIsNotSpecified {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_IdFieldNameIsNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input and Output is the same..
        /// </summary>
        public static string SortFeaturesViewModel_InputAndOutputAreTheSame {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_InputAndOutputAreTheSame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input dataset has no sortable fields..
        /// </summary>
        public static string SortFeaturesViewModel_InputDatasetHasNoSortableFields {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_InputDatasetHasNoSortableFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input data is not correct..
        /// </summary>
        public static string SortFeaturesViewModel_InvalidInputData {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_InvalidInputData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No fields to sort by are selected..
        /// </summary>
        public static string SortFeaturesViewModel_NoFieldsSelectedToSortBy {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_NoFieldsSelectedToSortBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output storage is not specified..
        /// </summary>
        public static string SortFeaturesViewModel_OutputStorageIsNotSpecified {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_OutputStorageIsNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output table [{0}] will be created in workspace [{1}], but this workspace is open for editing now..
        /// </summary>
        public static string SortFeaturesViewModel_OutputTableWillBeCreatedInWorkspace {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_OutputTableWillBeCreatedInWorkspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output workspace [{0}] may be edited..
        /// </summary>
        public static string SortFeaturesViewModel_OutputWorkspaceIsBeingEdited {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_OutputWorkspaceIsBeingEdited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replacing ID field values.... Please wait.
        /// </summary>
        public static string SortFeaturesViewModel_ReplaceIdField {
            get {
                return ResourceManager.GetString("SortFeaturesViewModel_ReplaceIdField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source layer and Output Shapefile Path must be different.
        /// </summary>
        public static string SourceAndOutNotDifferent {
            get {
                return ResourceManager.GetString("SourceAndOutNotDifferent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to South East.
        /// </summary>
        public static string SouthEast {
            get {
                return ResourceManager.GetString("SouthEast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to South West.
        /// </summary>
        public static string SouthWest {
            get {
                return ResourceManager.GetString("SouthWest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify....
        /// </summary>
        public static string Specify {
            get {
                return ResourceManager.GetString("Specify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File geodatabase Annotation in Shapefile output is not supported.
        /// </summary>
        public static string SplitLayerByAttributesExecutor_CreateAnnotationInShapefileError {
            get {
                return ResourceManager.GetString("SplitLayerByAttributesExecutor_CreateAnnotationInShapefileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In bounding rectangle of Source mask there are no selected features.
        /// </summary>
        public static string SplitLayerByAttributesExecutor_Message0 {
            get {
                return ResourceManager.GetString("SplitLayerByAttributesExecutor_Message0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In bounding rectangle of Target layer there are no selected features.
        /// </summary>
        public static string SplitLayerByAttributesExecutor_Message1 {
            get {
                return ResourceManager.GetString("SplitLayerByAttributesExecutor_Message1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Degenerated Polygon.
        /// </summary>
        public static string SplitOverlappingPolygonsExecutor_DegeneratedPolygon {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_DegeneratedPolygon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty Polygon.
        /// </summary>
        public static string SplitOverlappingPolygonsExecutor_EmptyPolygon {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_EmptyPolygon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fix Angles failed.
        /// </summary>
        public static string SplitOverlappingPolygonsExecutor_FixAnglesFailed {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_FixAnglesFailed", resourceCulture);
            }
        }
    }
}
