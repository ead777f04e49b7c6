namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Run UI:
        ///You will be prompted to accept/cancel if you want UI to open or not.
        ///
        ///Skip UI:
        ///It will automatically go straight to Microsoft Excel (assuming there is no Extent and Theme Layer Filter to export).
        ///.
        /// </summary>
        public static string EditInExcelRunWithUIDialog_RunWithUI_Description {
            get {
                return ResourceManager.GetString("EditInExcelRunWithUIDialog_RunWithUI_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run UI.
        /// </summary>
        public static string EditInExcelRunWithUIDialog_RunWithUI_DisplayName {
            get {
                return ResourceManager.GetString("EditInExcelRunWithUIDialog_RunWithUI_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one Extent or Theme Layer Filters are set. Would you like to open the Extent/Filter/Definition tool now?.
        /// </summary>
        public static string EditInExcelRunWithUIDialog_RunWithUIQuestion {
            get {
                return ResourceManager.GetString("EditInExcelRunWithUIDialog_RunWithUIQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip UI.
        /// </summary>
        public static string EditInExcelRunWithUIDialog_SkipUI_DisplayName {
            get {
                return ResourceManager.GetString("EditInExcelRunWithUIDialog_SkipUI_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run UI?.
        /// </summary>
        public static string EditInExcelRunWithUIDialog_Title {
            get {
                return ResourceManager.GetString("EditInExcelRunWithUIDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Layer Files (*.lyr)|*.lyr.
        /// </summary>
        public static string ExportThemeFilterLayerFiles {
            get {
                return ResourceManager.GetString("ExportThemeFilterLayerFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string ExpressionEditor_CancelButton {
            get {
                return ResourceManager.GetString("ExpressionEditor_CancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Expression.
        /// </summary>
        public static string ExpressionEditor_CheckButton {
            get {
                return ResourceManager.GetString("ExpressionEditor_CheckButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets the expression to use VBScript instead of Python..
        /// </summary>
        public static string ExpressionEditor_Codeblock_Description {
            get {
                return ResourceManager.GetString("ExpressionEditor_Codeblock_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VBScript.
        /// </summary>
        public static string ExpressionEditor_Codeblock_DisplayName {
            get {
                return ResourceManager.GetString("ExpressionEditor_Codeblock_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field expression. You can enter a function here or type the expression into the Expression textbox..
        /// </summary>
        public static string ExpressionEditor_Expression_Description {
            get {
                return ResourceManager.GetString("ExpressionEditor_Expression_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Editing {0}.
        /// </summary>
        public static string ExpressionEditor_ExpressionEditorTitle {
            get {
                return ResourceManager.GetString("ExpressionEditor_ExpressionEditorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression is valid!.
        /// </summary>
        public static string ExpressionEditor_ExpressionIsValid {
            get {
                return ResourceManager.GetString("ExpressionEditor_ExpressionIsValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fields.
        /// </summary>
        public static string ExpressionEditor_FieldListHeader {
            get {
                return ResourceManager.GetString("ExpressionEditor_FieldListHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fix.
        /// </summary>
        public static string ExpressionEditor_Fix {
            get {
                return ResourceManager.GetString("ExpressionEditor_Fix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Functions.
        /// </summary>
        public static string ExpressionEditor_FunctionListHeader {
            get {
                return ResourceManager.GetString("ExpressionEditor_FunctionListHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter functions by name..
        /// </summary>
        public static string ExpressionEditor_FunctionTextFilter_Tooltip {
            get {
                return ResourceManager.GetString("ExpressionEditor_FunctionTextFilter_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter functions....
        /// </summary>
        public static string ExpressionEditor_FunctionTextFilter_Watermark {
            get {
                return ResourceManager.GetString("ExpressionEditor_FunctionTextFilter_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Need Help?&gt;.
        /// </summary>
        public static string ExpressionEditor_HelpButton {
            get {
                return ResourceManager.GetString("ExpressionEditor_HelpButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attempts to extract the shape of the input features. If there are none present, additional fields will not be available, regardless if they exist or not..
        /// </summary>
        public static string ExpressionEditor_ShowCodeblock_Description {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowCodeblock_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show shape functions.
        /// </summary>
        public static string ExpressionEditor_ShowCodeblock_DisplayName {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowCodeblock_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets whether or not the expression editor should display date functions..
        /// </summary>
        public static string ExpressionEditor_ShowDateFunctions_Description {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowDateFunctions_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show date functions.
        /// </summary>
        public static string ExpressionEditor_ShowDateFunctions_DisplayName {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowDateFunctions_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets whether or not the expression editor should display geometry functions..
        /// </summary>
        public static string ExpressionEditor_ShowGeometryFunctions_Description {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowGeometryFunctions_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show geometry functions.
        /// </summary>
        public static string ExpressionEditor_ShowGeometryFunctions_DisplayName {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowGeometryFunctions_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets whether or not the expression editor should display numeric functions..
        /// </summary>
        public static string ExpressionEditor_ShowNumericFunctions_Description {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowNumericFunctions_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show numeric functions.
        /// </summary>
        public static string ExpressionEditor_ShowNumericFunctions_DisplayName {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowNumericFunctions_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets whether or not the expression editor should display string functions..
        /// </summary>
        public static string ExpressionEditor_ShowStringFunctions_Description {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowStringFunctions_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show string functions.
        /// </summary>
        public static string ExpressionEditor_ShowStringFunctions_DisplayName {
            get {
                return ResourceManager.GetString("ExpressionEditor_ShowStringFunctions_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paper size (WxH):.
        /// </summary>
        public static string ExtentSizeLabel {
            get {
                return ResourceManager.GetString("ExtentSizeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map Extent.
        /// </summary>
        public static string ExtractMap_Boundaries_FeaturesLayer {
            get {
                return ResourceManager.GetString("ExtractMap_Boundaries_FeaturesLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GDB for Replication.
        /// </summary>
        public static string ExtractMap_GdbForReplication {
            get {
                return ResourceManager.GetString("ExtractMap_GdbForReplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose Layers....
        /// </summary>
        public static string ExtractMap_InputFeatures_ChooseLayers {
            get {
                return ResourceManager.GetString("ExtractMap_InputFeatures_ChooseLayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New GDB for Replication.
        /// </summary>
        public static string ExtractMap_ReplicaGDB {
            get {
                return ResourceManager.GetString("ExtractMap_ReplicaGDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replica name cannot be left empty..
        /// </summary>
        public static string ExtractMap_ReplicaNameEmpty {
            get {
                return ResourceManager.GetString("ExtractMap_ReplicaNameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name is automatically appended with the current date/time..
        /// </summary>
        public static string ExtractMap_ReplicaNameTooltip {
            get {
                return ResourceManager.GetString("ExtractMap_ReplicaNameTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to As specified in the metadata:  metadata_style.
        /// </summary>
        public static string ExtractMap_UseMetadataStyle {
            get {
                return ResourceManager.GetString("ExtractMap_UseMetadataStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID Field.
        /// </summary>
        public static string ExtractRasterZonalStatistics_id_field_Label {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_id_field_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add to Bookmarks.
        /// </summary>
        public static string Favorites_Add_Tooltip {
            get {
                return ResourceManager.GetString("Favorites_Add_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove from Bookmarks.
        /// </summary>
        public static string Favorites_Remove_Tooltip {
            get {
                return ResourceManager.GetString("Favorites_Remove_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direction:.
        /// </summary>
        public static string FeatureToPoints_Direction_Label {
            get {
                return ResourceManager.GetString("FeatureToPoints_Direction_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address (URL):.
        /// </summary>
        public static string GeoRssConnectionProperties_Address {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run UI.
        /// </summary>
        public static string GeoRssConnectionProperties_Address_Tooltip {
            get {
                return ResourceManager.GetString("EditInExcelRunWithUIDialog_RunWithUI_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter the URL to a GeoRSS service..
        /// </summary>
        public static string GeoRssConnectionProperties_Address_Watermark {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_Address_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The address cannot be left blank..
        /// </summary>
        public static string GeoRssConnectionProperties_Error_Address_Empty {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_Error_Address_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot validate the address. Its likely the URL is invalid..
        /// </summary>
        public static string GeoRssConnectionProperties_Error_Address_Invalid {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_Error_Address_Invalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The URL does not appear to be a GeoRSS service..
        /// </summary>
        public static string GeoRssConnectionProperties_Error_Address_NotGeoRss {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_Error_Address_NotGeoRss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name cannot be left blank..
        /// </summary>
        public static string GeoRssConnectionProperties_Error_Name_Empty {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_Error_Name_Empty", resourceCulture);
            }
        }
    }
}
