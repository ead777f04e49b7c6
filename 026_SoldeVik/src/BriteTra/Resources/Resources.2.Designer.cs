namespace BriteTra.Resources {
    public partial class Resource {
        
        public static string FindMultiPart_CantAddFieldWhileEditMessage {
            get {
                return ResourceManager.GetString(@"FindMultiPart_CantAddFieldMessage", resourceCulture);
            }
        }
        
        public static string FindMultiPart_FeaturesSelected {
            get {
                return ResourceManager.GetString(@"FindMultiPart_FeaturesSelected", resourceCulture);
            }
        }
        
        public static string FindMultiPart_InvalidFieldNameMessage {
            get {
                return ResourceManager.GetString(@"FindMultiPart_InvalidFieldNameMessage", resourceCulture);
            }
        }
        
        public static string FindMultiPart_LookForMultiPart {
            get {
                return ResourceManager.GetString(@"FindMultiPart_LookForMultiPart", resourceCulture);
            }
        }
        
        public static string FindMultiPart_Processing {
            get {
                return ResourceManager.GetString(@"FindMultiPart_Processing", resourceCulture);
            }
        }
        
        public static string FindMultiPart_ProcessingState {
            get {
                return ResourceManager.GetString(@"FindMultiPart_ProcessingState", resourceCulture);
            }
        }
        
        public static string FindMultiPart_Result {
            get {
                return ResourceManager.GetString(@"FindMultiPart_Result", resourceCulture);
            }
        }
        
        public static string FinishButtonText {
            get {
                return ResourceManager.GetString(@"FinishButtonText", resourceCulture);
            }
        }
        
        public static string FishnetBuilder_CreatingHexagonalFishnet {
            get {
                return ResourceManager.GetString(@"FishnetBuilder_CreatingHexagonalFishnet", resourceCulture);
            }
        }
        
        public static string FishnetBuilder_CreatingPolygonalFishnet {
            get {
                return ResourceManager.GetString(@"FishnetBuilder_CreatingPolygonalFishnet", resourceCulture);
            }
        }
        
        public static string FishnetBuilder_CreatingPolylinearFishnet {
            get {
                return ResourceManager.GetString(@"FishnetBuilder_CreatingPolylinearFishnet", resourceCulture);
            }
        }
        
        public static string GeoRss_CreatingConnection {
            get {
                return ResourceManager.GetString(@"GeoRss_CreatingConnection", resourceCulture);
            }
        }
        
        public static string GeoRss_LoadingData {
            get {
                return ResourceManager.GetString(@"GeoRss_LoadingData", resourceCulture);
            }
        }
        
        public static string GeoRss_UpdatingConnection {
            get {
                return ResourceManager.GetString(@"GeoRss_UpdatingConnection", resourceCulture);
            }
        }
        
        public static string GeoRssAddConnectionCommand_Caption {
            get {
                return ResourceManager.GetString(@"GeoRssAddConnectionCommand_Caption", resourceCulture);
            }
        }
        
        public static string GeoRssAddConnectionCommand_Message {
            get {
                return ResourceManager.GetString(@"GeoRssAddConnectionCommand_Message", resourceCulture);
            }
        }
        
        public static string GeoRssAddConnectionCommand_Tooltip {
            get {
                return ResourceManager.GetString(@"GeoRssAddConnectionCommand_Tooltip", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Caption {
            get {
                return ResourceManager.GetString(@"GeoRssConnectionProperties_Caption", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Message {
            get {
                return ResourceManager.GetString(@"GeoRssConnectionProperties_Message", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Tooltip {
            get {
                return ResourceManager.GetString(@"GeoRssConnectionProperties_Tooltip", resourceCulture);
            }
        }
        
        public static string GeoRssFeed_CreateFromLayerProgress {
            get {
                return ResourceManager.GetString(@"GeoRssFeed_CreateFromLayerProgress", resourceCulture);
            }
        }
        
        public static string GoToArcGISEarthCmd_ArcGISEarthNotFound {
            get {
                return ResourceManager.GetString(@"GoToArcGISEarthCmd_ArcGISEarthNotFound", resourceCulture);
            }
        }
        
        public static string GoToArcGISEarthCmd_Caption {
            get {
                return ResourceManager.GetString(@"GoToArcGISEarthCmd_Caption", resourceCulture);
            }
        }
        
        public static string GoToArcGISEarthCmd_Message {
            get {
                return ResourceManager.GetString(@"GoToArcGISEarthCmd_Message", resourceCulture);
            }
        }
        
        public static string GoToArcGISEarthCmd_Tooltip {
            get {
                return ResourceManager.GetString(@"GoToArcGISEarthCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string GoToArcGISExplorerCmd_Caption {
            get {
                return ResourceManager.GetString(@"GoToArcGISExplorerCmd_Caption", resourceCulture);
            }
        }
        
        public static string GoToArcGISExplorerCmd_Message {
            get {
                return ResourceManager.GetString(@"GoToArcGISExplorerCmd_Message", resourceCulture);
            }
        }
        
        public static string GoToArcGISOnlineCmd_Caption {
            get {
                return ResourceManager.GetString(@"GoToArcGISOnlineCmd_Caption", resourceCulture);
            }
        }
        
        public static string GoToArcGISOnlineCmd_Message {
            get {
                return ResourceManager.GetString(@"GoToArcGISOnlineCmd_Message", resourceCulture);
            }
        }
        
        public static string GoToArcGISOnlineCmd_Tooltip {
            get {
                return ResourceManager.GetString(@"GoToArcGISOnlineCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string GoToBingMapsCmd_Caption {
            get {
                return ResourceManager.GetString(@"GoToBingMapsCmd_Caption", resourceCulture);
            }
        }
        
        public static string GoToBingMapsCmd_Message {
            get {
                return ResourceManager.GetString(@"GoToBingMapsCmd_Message", resourceCulture);
            }
        }
        
        public static string GoToBingMapsCmd_Tooltip {
            get {
                return ResourceManager.GetString(@"GoToBingMapsCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string GoToGoogleEarthCmd_Caption {
            get {
                return ResourceManager.GetString(@"GoToGoogleEarthCmd_Caption", resourceCulture);
            }
        }
        
        public static string GoToGoogleEarthCmd_GoogleEarthNotFound {
            get {
                return ResourceManager.GetString(@"GoToGoogleEarthCmd_GoogleEarthNotFound", resourceCulture);
            }
        }
        
        public static string GoToGoogleEarthCmd_Message {
            get {
                return ResourceManager.GetString(@"GoToGoogleEarthCmd_Message", resourceCulture);
            }
        }
        
        public static string GoToGoogleEarthCmd_Tooltip {
            get {
                return ResourceManager.GetString(@"GoToGoogleEarthCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string GoToGoogleEarthWebCmd_Caption {
            get {
                return ResourceManager.GetString(@"GoToGoogleEarthWebCmd_Caption", resourceCulture);
            }
        }
        
        public static string GoToGoogleEarthWebCmd_Message {
            get {
                return ResourceManager.GetString(@"GoToGoogleEarthWebCmd_Message", resourceCulture);
            }
        }
        
        public static string GoToGoogleEarthWebCmd_Tooltip {
            get {
                return ResourceManager.GetString(@"GoToGoogleEarthWebCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string GoToGoogleMapsCmd_Caption {
            get {
                return ResourceManager.GetString(@"GoToGoogleMapsCmd_Caption", resourceCulture);
            }
        }
        
        public static string GoToGoogleMapsCmd_Message {
            get {
                return ResourceManager.GetString(@"GoToGoogleMapsCmd_Message", resourceCulture);
            }
        }
        
        public static string GoToGoogleMapsCmd_Tooltip {
            get {
                return ResourceManager.GetString(@"GoToGoogleMapsCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string GoToOpenStreetMapCmd_Caption {
            get {
                return ResourceManager.GetString(@"GoToOpenStreetMapCmd_Caption", resourceCulture);
            }
        }
        
        public static string GoToOpenStreetMapCmd_Message {
            get {
                return ResourceManager.GetString(@"GoToOpenStreetMapCmd_Message", resourceCulture);
            }
        }
        
        public static string GoToOpenStreetMapCmd_Tooltip {
            get {
                return ResourceManager.GetString(@"GoToOpenStreetMapCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string GroupLayer {
            get {
                return ResourceManager.GetString(@"GroupLayer", resourceCulture);
            }
        }
        
        public static string GxBrowseDialogButtonCaption {
            get {
                return ResourceManager.GetString(@"GxBrowseDialogButtonCaption", resourceCulture);
            }
        }
        
        public static string GxFiltersCustomizeForm_NewFilter {
            get {
                return ResourceManager.GetString(@"GxFiltersCustomizeForm_NewFilter", resourceCulture);
            }
        }
        
        public static string HelpButtonText {
            get {
                return ResourceManager.GetString(@"HelpButtonText", resourceCulture);
            }
        }
        
        public static string HighLevelGeometryType_Multipatch {
            get {
                return ResourceManager.GetString(@"HighLevelGeometryType_Multipatch", resourceCulture);
            }
        }
        
        public static string IdentityBadFieldMessage {
            get {
                return ResourceManager.GetString(@"IdentityBadFieldMessage", resourceCulture);
            }
        }
        
        public static string IdentityCorrectedFieldMessage {
            get {
                return ResourceManager.GetString(@"IdentityCorrectedFieldMessage", resourceCulture);
            }
        }
        
        public static string IdentityFieldsNamesChanged {
            get {
                return ResourceManager.GetString(@"IdentityFieldsNamesChanged", resourceCulture);
            }
        }
        
        public static string ImportEditsFromExcelCmd_AnotherWorkspaceIsBeingEdited {
            get {
                return ResourceManager.GetString(@"ImportEditsFromExcelCmd_AnotherWorkspaceIsBeingEdited", resourceCulture);
            }
        }
        
        public static string ImportEditsFromExcelCmd_Caption {
            get {
                return ResourceManager.GetString(@"ImportEditsFromExcelCmd_Caption", resourceCulture);
            }
        }
        
        public static string ImportEditsFromExcelCmd_EditSessionIsNotStarted {
            get {
                return ResourceManager.GetString(@"ImportEditsFromExcelCmd_EditSessionIsNotStarted", resourceCulture);
            }
        }
        
        public static string ImportEditsFromExcelCmd_Message {
            get {
                return ResourceManager.GetString(@"ImportEditsFromExcelCmd_Message", resourceCulture);
            }
        }
        
        public static string ImportEditsFromExcelCmd_OpearationSuccessfullyCompleted {
            get {
                return ResourceManager.GetString(@"ImportEditsFromExcelCmd_OpearationSuccessfullyCompleted", resourceCulture);
            }
        }
    }
}
