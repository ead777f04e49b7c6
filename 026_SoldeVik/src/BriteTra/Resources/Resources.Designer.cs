namespace BriteTra.Resources {
    public partial class Resource {
        
        public static string ExportingFeatures {
            get {
                return ResourceManager.GetString("ExportingFeatures", resourceCulture);
            }
        }
        
        public static string ExportingLayersProgress {
            get {
                return ResourceManager.GetString("ExportingLayersProgress", resourceCulture);
            }
        }
        
        public static string ExportMapCmd_Caption {
            get {
                return ResourceManager.GetString("ExportMapCmd_Caption", resourceCulture);
            }
        }
        
        public static string ExportMapCmd_Message {
            get {
                return ResourceManager.GetString("ExportMapCmd_Message", resourceCulture);
            }
        }
        
        public static string ExportMapCmd_Tooltip {
            get {
                return ResourceManager.GetString("ExportMapCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportTableTemplate_ProgressDescription {
            get {
                return ResourceManager.GetString("ExportTableTemplate_ProgressDescription", resourceCulture);
            }
        }
        
        public static string ExtarctMapNoLayers4Replicate {
            get {
                return ResourceManager.GetString("ExtarctMapNoLayers4Replicate", resourceCulture);
            }
        }
        
        public static string ExtarctMapSuchReplicaNameExists {
            get {
                return ResourceManager.GetString("ExtarctMapSuchReplicaNameExists", resourceCulture);
            }
        }
        
        public static string ExtractionBoundariesTitle {
            get {
                return ResourceManager.GetString("ExtractionBoundariesTitle", resourceCulture);
            }
        }
        
        public static string ExtractionLayerFailed {
            get {
                return ResourceManager.GetString("ExtractionLayerFailed", resourceCulture);
            }
        }
        
        public static string ExtractMap_CheckoutReplication {
            get {
                return ResourceManager.GetString("ExtractMap_CheckoutReplication", resourceCulture);
            }
        }
        
        public static string ExtractMap_FailedToCreateMxd {
            get {
                return ResourceManager.GetString("ExtractMap_FailedToCreateMxd", resourceCulture);
            }
        }
        
        public static string ExtractMap_FilebasedDoesNotSupported {
            get {
                return ResourceManager.GetString("ExtractMap_FilebasedDoesNotSupported", resourceCulture);
            }
        }
        
        public static string ExtractMap_LayerIsEmpty {
            get {
                return ResourceManager.GetString("ExtractMap_LayerIsEmpty", resourceCulture);
            }
        }
        
        public static string ExtractMap_NeedFilebased {
            get {
                return ResourceManager.GetString("ExtractMap_NeedFilebased", resourceCulture);
            }
        }
        
        public static string ExtractMap_OutOfBounds {
            get {
                return ResourceManager.GetString("ExtractMap_OutOfBounds", resourceCulture);
            }
        }
        
        public static string ExtractMap_SelectOutputFieldNames_NewFieldsColumn {
            get {
                return ResourceManager.GetString("ExtractMap_SelectOutputFieldNames_NewFieldsColumn", resourceCulture);
            }
        }
        
        public static string ExtractMap_SelectOutputFieldNames_OriginalFieldsColumn {
            get {
                return ResourceManager.GetString("ExtractMap_SelectOutputFieldNames_OriginalFieldsColumn", resourceCulture);
            }
        }
        
        public static string ExtractMap_WriteDomainDescription {
            get {
                return ResourceManager.GetString("ExtractMap_WriteDomainDescription", resourceCulture);
            }
        }
        
        public static string ExtractMapAvailableLayers4Replacation {
            get {
                return ResourceManager.GetString("ExtractMapAvailableLayers4Replacation", resourceCulture);
            }
        }
        
        public static string ExtractMapFailedToCreateReplica {
            get {
                return ResourceManager.GetString("ExtractMapFailedToCreateReplica", resourceCulture);
            }
        }
        
        public static string ExtractMapIsFinished {
            get {
                return ResourceManager.GetString("ExtractMapIsFinished", resourceCulture);
            }
        }
        
        public static string ExtractMapOnly1CheckoutSupported {
            get {
                return ResourceManager.GetString("ExtractMapOnly1CheckoutSupported", resourceCulture);
            }
        }
        
        public static string ExtractMapReplicaName {
            get {
                return ResourceManager.GetString("ExtractMapReplicaName", resourceCulture);
            }
        }
        
        public static string ExtractMapSelectGdbToReplicate {
            get {
                return ResourceManager.GetString("ExtractMapSelectGdbToReplicate", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatisticsExecutor_Count {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatisticsExecutor_Count", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatisticsExecutor_Feature_Processing_Message {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatisticsExecutor_Feature_Processing_Message", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatisticsExecutor_Max {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatisticsExecutor_Max", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatisticsExecutor_Mean {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatisticsExecutor_Mean", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatisticsExecutor_Min {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatisticsExecutor_Min", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatisticsExecutor_Range {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatisticsExecutor_Range", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatisticsExecutor_Standard_Deviation {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatisticsExecutor_Standard_Deviation", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatisticsExecutor_Sum {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatisticsExecutor_Sum", resourceCulture);
            }
        }
        
        public static string ExtrMapInvalidOutputTableName {
            get {
                return ResourceManager.GetString("ExtrMapInvalidOutputTableName", resourceCulture);
            }
        }
        
        public static string EyeDropperCmd_Caption {
            get {
                return ResourceManager.GetString("EyeDropperCmd_Caption", resourceCulture);
            }
        }
        
        public static string EyeDropperCmd_Message {
            get {
                return ResourceManager.GetString("EyeDropperCmd_Message", resourceCulture);
            }
        }
        
        public static string EyeDropperCmd_Tooltip {
            get {
                return ResourceManager.GetString("EyeDropperCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string FailedReadDocumentAtributes {
            get {
                return ResourceManager.GetString("FailedReadDocumentAtributes", resourceCulture);
            }
        }
        
        public static string FailedToCreateFeatureClass {
            get {
                return ResourceManager.GetString("FailedToCreateFeatureClass", resourceCulture);
            }
        }
        
        public static string FailedToCreateTable {
            get {
                return ResourceManager.GetString("FailedToCreateTable", resourceCulture);
            }
        }
        
        public static string FailedToDelete {
            get {
                return ResourceManager.GetString("FailedToDelete", resourceCulture);
            }
        }
        
        public static string FalseText {
            get {
                return ResourceManager.GetString("FalseText", resourceCulture);
            }
        }
        
        public static string FeatureSortConverter_CopyingFeatures {
            get {
                return ResourceManager.GetString("FeatureSortConverter_CopyingFeatures", resourceCulture);
            }
        }
        
        public static string FeatureSortConverter_CopyingRows {
            get {
                return ResourceManager.GetString("FeatureSortConverter_CopyingRows", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConverter_ProcessDescription0 {
            get {
                return ResourceManager.GetString("FeatureStatisticsConverter_ProcessDescription0", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConverter_ProcessDescription1 {
            get {
                return ResourceManager.GetString("FeatureStatisticsConverter_ProcessDescription1", resourceCulture);
            }
        }
        
        public static string FieldErrorsFound {
            get {
                return ResourceManager.GetString("FieldErrorsFound", resourceCulture);
            }
        }
        
        public static string FieldErrorsFound2 {
            get {
                return ResourceManager.GetString("FieldErrorsFound2", resourceCulture);
            }
        }
        
        public static string FindDatasetsAndDocumentsForm_DatasetResultColumn_Name {
            get {
                return ResourceManager.GetString("FindDatasetsAndDocumentsForm_DatasetResultColumn_Name", resourceCulture);
            }
        }
        
        public static string FindDatasetsAndDocumentsForm_DatasetResultColumn_Path {
            get {
                return ResourceManager.GetString("FindDatasetsAndDocumentsForm_DatasetResultColumn_Path", resourceCulture);
            }
        }
        
        public static string FindDatasetsAndDocumentsForm_DatasetResultColumn_Type {
            get {
                return ResourceManager.GetString("FindDatasetsAndDocumentsForm_DatasetResultColumn_Type", resourceCulture);
            }
        }
        
        public static string FindDatasetsAndDocumentsForm_DeleteDatasetConfirmation {
            get {
                return ResourceManager.GetString("FindDatasetsAndDocumentsForm_DeleteDatasetConfirmation", resourceCulture);
            }
        }
        
        public static string FindDatasetsAndDocumentsForm_DeleteDatasetsConfirmation {
            get {
                return ResourceManager.GetString("FindDatasetsAndDocumentsForm_DeleteDatasetsConfirmation", resourceCulture);
            }
        }
        
        public static string FindDatasetsAndDocumentsForm_DeleteDocumentConfirmation {
            get {
                return ResourceManager.GetString("FindDatasetsAndDocumentsForm_DeleteDocumentConfirmation", resourceCulture);
            }
        }
    }
}
