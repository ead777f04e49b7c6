namespace BriteTra.Resources {
    public partial class Resource {
        
        /// <summary>
        ///   Gets the CustomizerCmd_Caption localized string.
        /// </summary>
        public static string CustomizerCmd_Caption {
            get {
                return ResourceManager.GetString("CustomizerCmd_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the CustomizerCmd_Message localized string.
        /// </summary>
        public static string CustomizerCmd_Message {
            get {
                return ResourceManager.GetString("CustomizerCmd_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the CustomizerCmd_ToolTip localized string.
        /// </summary>
        public static string CustomizerCmd_ToolTip {
            get {
                return ResourceManager.GetString("CustomizerCmd_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Dark_blue localized string.
        /// </summary>
        public static string Dark_blue {
            get {
                return ResourceManager.GetString("Dark_blue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Dark_blue_without_css localized string.
        /// </summary>
        public static string Dark_blue_without_css {
            get {
                return ResourceManager.GetString("Dark_blue_without_css", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Default_Template_Title localized string.
        /// </summary>
        public static string Default_Template_Title {
            get {
                return ResourceManager.GetString("Default_Template_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefaultTemplate localized string.
        /// </summary>
        public static string DefaultTemplate {
            get {
                return ResourceManager.GetString("DefaultTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryForm_InvalidSqlStatement localized string.
        /// </summary>
        public static string DefinitionQueryForm_InvalidSqlStatement {
            get {
                return ResourceManager.GetString("DefinitionQueryForm_InvalidSqlStatement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryForm_Query_Info localized string.
        /// </summary>
        public static string DefinitionQueryForm_Query_Info {
            get {
                return ResourceManager.GetString("DefinitionQueryForm_Query_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryForm_Query_Name_Template localized string.
        /// </summary>
        public static string DefinitionQueryForm_Query_Name_Template {
            get {
                return ResourceManager.GetString("DefinitionQueryForm_Query_Name_Template", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryForm_Remove_All_Queries_Confirmation localized string.
        /// </summary>
        public static string DefinitionQueryForm_Remove_All_Queries_Confirmation {
            get {
                return ResourceManager.GetString("DefinitionQueryForm_Remove_All_Queries_Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryForm_Remove_Selected_Queries_Confirmation localized string.
        /// </summary>
        public static string DefinitionQueryForm_Remove_Selected_Queries_Confirmation {
            get {
                return ResourceManager.GetString("DefinitionQueryForm_Remove_Selected_Queries_Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryManager_CantShowSQLQueryDialog localized string.
        /// </summary>
        public static string DefinitionQueryManager_CantShowSQLQueryDialog {
            get {
                return ResourceManager.GetString("DefinitionQueryManager_CantShowSQLQueryDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryManager_TooManySelectedFeatures localized string.
        /// </summary>
        public static string DefinitionQueryManager_TooManySelectedFeatures {
            get {
                return ResourceManager.GetString("DefinitionQueryManager_TooManySelectedFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryManagerEmptyQuery localized string.
        /// </summary>
        public static string DefinitionQueryManagerEmptyQuery {
            get {
                return ResourceManager.GetString("DefinitionQueryManagerEmptyQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Caption localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Caption {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Empty_Query_Caption localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Empty_Query_Caption {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Empty_Query_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Empty_Query_Message localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Empty_Query_Message {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Empty_Query_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Message localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Message {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Query_Message localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Query_Message {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Query_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Manage_Queries_Caption localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Manage_Queries_Caption {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Manage_Queries_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Manage_Queries_Message localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Manage_Queries_Message {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Manage_Queries_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Turn_Selection_To_Query_Caption localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Turn_Selection_To_Query_Caption {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Turn_Selection_To_Query_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryMultiItem_Turn_Selection_To_Query_Message localized string.
        /// </summary>
        public static string DefinitionQueryMultiItem_Turn_Selection_To_Query_Message {
            get {
                return ResourceManager.GetString("DefinitionQueryMultiItem_Turn_Selection_To_Query_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefinitionQueryNameTemplate localized string.
        /// </summary>
        public static string DefinitionQueryNameTemplate {
            get {
                return ResourceManager.GetString("DefinitionQueryNameTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DefragmentButtonText localized string.
        /// </summary>
        public static string DefragmentButtonText {
            get {
                return ResourceManager.GetString("DefragmentButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DeleteDataSetCmd localized string.
        /// </summary>
        public static string DeleteDataSetCmd {
            get {
                return ResourceManager.GetString("DeleteDataSetCmd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DeleteDataSetCmdButton localized string.
        /// </summary>
        public static string DeleteDataSetCmdButton {
            get {
                return ResourceManager.GetString("DeleteDataSetCmdButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DeleteDataSetCmdCantDeleteDataSet localized string.
        /// </summary>
        public static string DeleteDataSetCmdCantDeleteDataSet {
            get {
                return ResourceManager.GetString("DeleteDataSetCmdCantDeleteDataSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DeleteDataSetCmdCaption localized string.
        /// </summary>
        public static string DeleteDataSetCmdCaption {
            get {
                return ResourceManager.GetString("DeleteDataSetCmdCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DeleteDataSetCmdDoYouWantToDelete localized string.
        /// </summary>
        public static string DeleteDataSetCmdDoYouWantToDelete {
            get {
                return ResourceManager.GetString("DeleteDataSetCmdDoYouWantToDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DeleteDataSetCmdMessage localized string.
        /// </summary>
        public static string DeleteDataSetCmdMessage {
            get {
                return ResourceManager.GetString("DeleteDataSetCmdMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DeleteDataSetCmdTooltip localized string.
        /// </summary>
        public static string DeleteDataSetCmdTooltip {
            get {
                return ResourceManager.GetString("DeleteDataSetCmdTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DeleteDatasetsConfirmation localized string.
        /// </summary>
        public static string DeleteDatasetsConfirmation {
            get {
                return ResourceManager.GetString("DeleteDatasetsConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Density_DefaultRadiusSearching localized string.
        /// </summary>
        public static string Density_DefaultRadiusSearching {
            get {
                return ResourceManager.GetString("Density_DefaultRadiusSearching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Density_DensityComputation localized string.
        /// </summary>
        public static string Density_DensityComputation {
            get {
                return ResourceManager.GetString("Density_DensityComputation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Density_EmptyRasterCreation localized string.
        /// </summary>
        public static string Density_EmptyRasterCreation {
            get {
                return ResourceManager.GetString("Density_EmptyRasterCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Density_RasterSaving localized string.
        /// </summary>
        public static string Density_RasterSaving {
            get {
                return ResourceManager.GetString("Density_RasterSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Density_RasterSizeComputation localized string.
        /// </summary>
        public static string Density_RasterSizeComputation {
            get {
                return ResourceManager.GetString("Density_RasterSizeComputation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Density_SearchDefaultRadiusText localized string.
        /// </summary>
        public static string Density_SearchDefaultRadiusText {
            get {
                return ResourceManager.GetString("Density_SearchDefaultRadiusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Density_SearchMajorRadiusText localized string.
        /// </summary>
        public static string Density_SearchMajorRadiusText {
            get {
                return ResourceManager.GetString("Density_SearchMajorRadiusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the Density_SearchMinorRadiusText localized string.
        /// </summary>
        public static string Density_SearchMinorRadiusText {
            get {
                return ResourceManager.GetString("Density_SearchMinorRadiusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_Clustered_ClusterConstruction localized string.
        /// </summary>
        public static string DispersePoints_Clustered_ClusterConstruction {
            get {
                return ResourceManager.GetString("DispersePoints_Clustered_ClusterConstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_Clustered_GridConstruction localized string.
        /// </summary>
        public static string DispersePoints_Clustered_GridConstruction {
            get {
                return ResourceManager.GetString("DispersePoints_Clustered_GridConstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_Clustered_ProduceOutput localized string.
        /// </summary>
        public static string DispersePoints_Clustered_ProduceOutput {
            get {
                return ResourceManager.GetString("DispersePoints_Clustered_ProduceOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_InvalidPointsFeatureLayer localized string.
        /// </summary>
        public static string DispersePoints_InvalidPointsFeatureLayer {
            get {
                return ResourceManager.GetString("DispersePoints_InvalidPointsFeatureLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_NegativeRadius_Error localized string.
        /// </summary>
        public static string DispersePoints_NegativeRadius_Error {
            get {
                return ResourceManager.GetString("DispersePoints_NegativeRadius_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_NegativeTolerance_Error localized string.
        /// </summary>
        public static string DispersePoints_NegativeTolerance_Error {
            get {
                return ResourceManager.GetString("DispersePoints_NegativeTolerance_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_OutputFilesCannotBeTheSame localized string.
        /// </summary>
        public static string DispersePoints_OutputFilesCannotBeTheSame {
            get {
                return ResourceManager.GetString("DispersePoints_OutputFilesCannotBeTheSame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_Randomly_DispersePoint localized string.
        /// </summary>
        public static string DispersePoints_Randomly_DispersePoint {
            get {
                return ResourceManager.GetString("DispersePoints_Randomly_DispersePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DispersePoints_ToleranceRadius_Error localized string.
        /// </summary>
        public static string DispersePoints_ToleranceRadius_Error {
            get {
                return ResourceManager.GetString("DispersePoints_ToleranceRadius_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DocInfoAuthor localized string.
        /// </summary>
        public static string DocInfoAuthor {
            get {
                return ResourceManager.GetString("DocInfoAuthor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DocInfoCredits localized string.
        /// </summary>
        public static string DocInfoCredits {
            get {
                return ResourceManager.GetString("DocInfoCredits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DocInfoDescription localized string.
        /// </summary>
        public static string DocInfoDescription {
            get {
                return ResourceManager.GetString("DocInfoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gets the DocInfoHyperlinkBase localized string.
        /// </summary>
        public static string DocInfoHyperlinkBase {
            get {
                return ResourceManager.GetString("DocInfoHyperlinkBase", resourceCulture);
            }
        }
    }
}
