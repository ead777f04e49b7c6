namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        public static string MapScaleManager_SetBoundKind_Close_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63199), resourceCulture);
            }
        }
        public static string MapScaleManager_SetBoundKind_Close_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58054), resourceCulture);
            }
        }
        public static string MapScaleManager_SetBoundKind_Open_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62372), resourceCulture);
            }
        }
        public static string MapScaleManager_SetBoundKind_Open_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61454), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_HighlightGroup_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58158), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_HighlightGroup_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57834), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_MoveChildrenWithParent_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60996), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_MoveChildrenWithParent_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58021), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_ShowGroupBorders_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57955), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_ShowGroupBorders_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60590), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_ShowScaleIndicator_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58212), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_ShowScaleIndicator_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60930), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_Additional_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63630), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_BoundsKind_BothBoundsClosed_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58133), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_BoundsKind_BothBoundsClosed_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62489), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_BoundsKind_ClosedMaxOpenedMin_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57420), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_BoundsKind_ClosedMaxOpenedMin_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60840), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_BoundsKind_OpenedMaxClosedMin_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63432), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_BoundsKind_OpenedMaxClosedMin_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63381), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_BoundsKind_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60943), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_MapScaleGrid_Show_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61303), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_MapScaleGrid_Show_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63586), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_MapScaleGrid_ShowLabels_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59529), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_MapScaleGrid_ShowLabels_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61692), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_MapScaleGrid_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62249), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleDirection_MaxToMin_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61655), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleDirection_MaxToMin_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57931), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleDirection_MinToMax_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58415), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleDirection_MinToMax_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57400), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleDirection_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62852), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleType_Linear_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60851), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleType_Linear_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58620), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleType_Logarithmic_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61923), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleType_Logarithmic_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61662), resourceCulture);
            }
        }
        public static string MapScaleManager_Settings_ScaleType_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63694), resourceCulture);
            }
        }
    }
}
