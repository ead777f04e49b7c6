namespace BriteTra.Resources {
    
    
    public partial class Resource {
        
        public static string MxdInfoSublayerTransparency {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62680), resourceCulture);
            }
        }
        
        public static string MxdInfoTargetField {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 63380), resourceCulture);
            }
        }
        
        public static string MxdInfoTransformation {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57795), resourceCulture);
            }
        }
        
        public static string MxdInfoTransformationDir {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60187), resourceCulture);
            }
        }
        
        public static string MxdInfoTransformForward {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57636), resourceCulture);
            }
        }
        
        public static string MxdInfoTransformReverse {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59654), resourceCulture);
            }
        }
        
        public static string MxdInfoUnknownProjectType {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57560), resourceCulture);
            }
        }
        
        public static string MxdInfoUseCurrentMapScale {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 61796), resourceCulture);
            }
        }
        
        public static string MxdInfoValue {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57448), resourceCulture);
            }
        }
        
        public static string MxdInfoXSLT {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57916), resourceCulture);
            }
        }
        
        public static string NameNewFeatureClass {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58305), resourceCulture);
            }
        }
        
        public static string Never {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60353), resourceCulture);
            }
        }
        
        public static string NewFileOrPgdbName {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62813), resourceCulture);
            }
        }
        
        public static string NewMapDocument {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 61381), resourceCulture);
            }
        }
        
        public static string NextButtonText {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59759), resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58113), resourceCulture);
            }
        }
        
        public static string NorthEast {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58157), resourceCulture);
            }
        }
        
        public static string NorthWest {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58306), resourceCulture);
            }
        }
        
        public static string NoTableError {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60909), resourceCulture);
            }
        }
        
        public static string OKButtonText {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60031), resourceCulture);
            }
        }
        
        public static string OnlyIfIndexExists {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57897), resourceCulture);
            }
        }
        
        public static string OpenAnotherArcMapSession {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60125), resourceCulture);
            }
        }
        
        public static string OpenFolderInExplorerCmd_Caption {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58634), resourceCulture);
            }
        }
        
        public static string OpenFolderInExplorerCmd_Message {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62487), resourceCulture);
            }
        }
        
        public static string OpenFolderInExplorerCmd_Message2 {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62113), resourceCulture);
            }
        }
        
        public static string OpenFolderInExplorerCmd_Tooltip {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60209), resourceCulture);
            }
        }
        
        public static string OpenInArcMapButtonText {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 63291), resourceCulture);
            }
        }
        
        public static string OpenStorageShareViolation {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57605), resourceCulture);
            }
        }
        
        public static string OpenTableCmd_Caption {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 63697), resourceCulture);
            }
        }
        
        public static string OpenTableCmd_Message {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59050), resourceCulture);
            }
        }
        
        public static string OpenTableCmd_Tooltip {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58750), resourceCulture);
            }
        }
        
        public static string OperationComplete {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58933), resourceCulture);
            }
        }
        
        public static string OperationFailed {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60482), resourceCulture);
            }
        }
        
        public static string OperationWasCancelled {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57419), resourceCulture);
            }
        }
        
        public static string OutDataFormat {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59596), resourceCulture);
            }
        }
        
        public static string OutputMapLocationError {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 63226), resourceCulture);
            }
        }
        
        public static string OutputProjection {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60364), resourceCulture);
            }
        }
        
        public static string OutputStorageLocationError {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57697), resourceCulture);
            }
        }
        
        public static string OutsideCenterLinesExecutor_BuildngLines {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 61402), resourceCulture);
            }
        }
        
        public static string PackageMapGpToolFailed {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60134), resourceCulture);
            }
        }
        
        public static string PasteLayerPropertiesCmd_Caption {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58902), resourceCulture);
            }
        }
        
        public static string PasteLayerPropertiesCmd_Message {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60715), resourceCulture);
            }
        }
        
        public static string PasteLayerPropertiesCmd_Properties_Are_Applicable {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58824), resourceCulture);
            }
        }
        
        public static string PasteLayerPropertiesCmd_Properties_Are_Not_Applicable {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 61549), resourceCulture);
            }
        }
        
        public static string PasteLayerPropertiesCmd_ToolTip {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58122), resourceCulture);
            }
        }
        
        public static string PGDBFormat {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62694), resourceCulture);
            }
        }
        
        public static string PleaseWait {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58997), resourceCulture);
            }
        }
        
        public static string Polylines2PolygonCmd_FindingIntersections {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58169), resourceCulture);
            }
        }
        
        public static string PrepareSourceData {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62336), resourceCulture);
            }
        }
        
        public static string ProgressExportingLayer {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59972), resourceCulture);
            }
        }
        
        public static string ProjectData {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62669), resourceCulture);
            }
        }
        
        public static string RasterToPointExecutor_ErrorMessage {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59347), resourceCulture);
            }
        }
        
        public static string RasterToPointExecutor_ProgressDescription1 {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62603), resourceCulture);
            }
        }
        
        public static string RasterToPointExecutor_ProgressDescription2 {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 63517), resourceCulture);
            }
        }
        
        public static string RasterToPointExecutor_ProgressDescription3 {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 61592), resourceCulture);
            }
        }
        
        public static string RegisterCmd_Caption {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60398), resourceCulture);
            }
        }
        
        public static string RegisterCmd_Message {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 61390), resourceCulture);
            }
        }
        
        public static string RegisterCmd_Tooltip {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58237), resourceCulture);
            }
        }
        
        public static string RendererExtractionFailed {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59424), resourceCulture);
            }
        }
        
        public static string RestructureTable_OutputDatasetType_FeatureClass {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 63720), resourceCulture);
            }
        }
        
        public static string RestructureTable_OutputDatasetType_Table {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 58088), resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59171), resourceCulture);
            }
        }
        
        public static string SaveToFileButtonText {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 59392), resourceCulture);
            }
        }
        
        public static string SelectBySymbol_ProcessProgressMsg {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 57605), resourceCulture);
            }
        }
        
        public static string SelectBySymbolMultiItem_Caption {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60089), resourceCulture);
            }
        }
        
        public static string SelectedFeatureCount {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62440), resourceCulture);
            }
        }
        
        public static string SelectedLayerOnly {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 62726), resourceCulture);
            }
        }
        
        public static string SelectedObjectsCount {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 61565), resourceCulture);
            }
        }
        
        public static string SelectedPolygonalElementsCount {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60278), resourceCulture);
            }
        }
        
        public static string SelectedRecordsCount {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("", 60561), resourceCulture);
            }
        }
    }
}
