namespace SoldeVik.IxdaVan.UI.Properties {
    
    
    public partial class Resources {

        public static string MapScaleManager_Settings_Snapping_SnapToBounds_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61966), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_SnapToBounds_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58326), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_SnapToMapScales_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62806), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_SnapToMapScales_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63634), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_SnapToScaleIndicator_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61205), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_SnapToScaleIndicator_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62429), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_Title
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60129), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_Tolerance
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59944), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_Tolerance_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60847), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Snapping_ToleranceMm
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60136), resourceCulture); }
        }

        public static string MapScaleManager_Settings_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57513), resourceCulture); }
        }

        public static string MapScaleManager_Snapping_LabelClass_MaxScale
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61331), resourceCulture); }
        }

        public static string MapScaleManager_Snapping_LabelClass_MinScale
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62115), resourceCulture); }
        }

        public static string MapScaleManager_Snapping_Layer_MaxScale
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60028), resourceCulture); }
        }

        public static string MapScaleManager_Snapping_Layer_MinScale
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62132), resourceCulture); }
        }

        public static string MapScaleManager_Snapping_MapScale
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58643), resourceCulture); }
        }

        public static string MapScaleManager_Snapping_ScaleIndicator
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59085), resourceCulture); }
        }

        public static string MapScaleManager_Title
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57850), resourceCulture); }
        }

        public static string MaxValue
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60328), resourceCulture); }
        }

        public static string Menu_AllToolsTabHeader
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57998), resourceCulture); }
        }

        public static string Menu_FavoritesTabHeader
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62131), resourceCulture); }
        }

        public static string Menu_SearchWatermark
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63356), resourceCulture); }
        }

        public static string MessagesCenter_RecieveMessageError
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62267), resourceCulture); }
        }

        public static string MessagesCenterArticlesTab
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58023), resourceCulture); }
        }

        public static string MessagesCenterDateColumn
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62948), resourceCulture); }
        }

        public static string MessagesCenterLicenseTab
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60246), resourceCulture); }
        }

        public static string MessagesCenterMarkAllAsRead
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63645), resourceCulture); }
        }

        public static string MessagesCenterOf
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59925), resourceCulture); }
        }

        public static string MessagesCenterSubjectColumn
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57964), resourceCulture); }
        }

        public static string MessagesCenterSummaryTab
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58845), resourceCulture); }
        }

        public static string MessagesCenterTitle
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63482), resourceCulture); }
        }

        public static string MessagesCenterTypeColumn
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63334), resourceCulture); }
        }

        public static string MessagesCenterUpdatesTab
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62750), resourceCulture); }
        }

        public static string MessagesCenterVideoTab
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59311), resourceCulture); }
        }

        public static string MetadataStyle_SelectMetadataStyle
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58181), resourceCulture); }
        }

        public static string MinValue
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59887), resourceCulture); }
        }

        public static string ModifyTableDataOptionsPage_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57867), resourceCulture); }
        }

        public static string ModifyTableFieldDefinitionTablePage_DefineFields_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62836), resourceCulture); }
        }

        public static string ModifyTableFieldDefinitionTablePage_DefineFields_Error
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61776), resourceCulture); }
        }

        public static string ModifyTableFieldDefinitionTablePage_DefineFields_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63540), resourceCulture); }
        }

        public static string ModifyTableFieldDefinitionTablePage_ImportFields_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59520), resourceCulture); }
        }

        public static string ModifyTableFieldDefinitionTablePage_ImportFields_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62256), resourceCulture); }
        }

        public static string ModifyTableFieldDefinitionTablePage_LoadFieldSchema_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58517), resourceCulture); }
        }

        public static string ModifyTableFieldDefinitionTablePage_LoadFieldSchema_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60985), resourceCulture); }
        }

        public static string ModifyTableFieldDefinitionTablePage_SaveFieldSchema_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62425), resourceCulture); }
        }
    }
}
