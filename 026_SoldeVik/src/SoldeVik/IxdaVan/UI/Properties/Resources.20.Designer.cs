namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        public static string XtFindFeatures_InputTocItemConstraintSelector_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58329), resourceCulture);
            }
        }

        public static string XtFindFeatures_ModifyQueryButton_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63416), resourceCulture);
            }
        }

        public static string XtFindFeatures_OutputLocationButton_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58156), resourceCulture);
            }
        }

        public static string XtFindFeatures_OutputOptionSelector_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58820), resourceCulture);
            }
        }

        public static string XtFindFeatures_OutputString_And {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63024), resourceCulture);
            }
        }

        public static string XtFindFeatures_OutputString_OnTheMap {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60952), resourceCulture);
            }
        }

        public static string XtFindFeatures_OutputString_ProvideSelectionLayerName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59339), resourceCulture);
            }
        }

        public static string XtFindFeatures_OutputString_SelectFeatureClassLocation {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57894), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_AddNew_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60186), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_AddNew_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59238), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_Delete_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63169), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_Delete_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62794), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_Group_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62169), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_Group_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59729), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_MoveDown_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60701), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_MoveDown_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58885), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_MoveUp_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59237), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_MoveUp_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62970), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_Ungroup_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59360), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ContextMenu_Ungroup_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61346), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_And {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61787), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_AttributeRelationsSelector_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60573), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_ConstraintsSelector_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61904), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_DistanceUnitsSelector_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58048), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_DistanceValueTextBoxTooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62647), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_Error_NoDistanceValue {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62428), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_Error_NoFieldValue {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57681), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_Error_NoMultipleFieldValues {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61856), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_Error_NoRangeFieldValues {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59866), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_Error_TooLong {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60503), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_FieldValueSourceButton_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61644), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_From {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62463), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_ProvideDistanceValue {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58979), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_ProvideFieldValue {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62626), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_Expression_ProvideFieldValues {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58185), resourceCulture);
            }
        }

        public static string XtFindFeatures_Query_ExpressionErrorTemplate {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62640), resourceCulture);
            }
        }

        public static string XtFindFeatures_Report_InputFeatures {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62590), resourceCulture);
            }
        }

        public static string XtFindFeatures_Report_InputLayer {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57698), resourceCulture);
            }
        }

        public static string XtFindFeatures_Report_Output {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57371), resourceCulture);
            }
        }

        public static string XtFindFeatures_Report_OutputFeatureClass {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62686), resourceCulture);
            }
        }
    }
}
