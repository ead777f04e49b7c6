namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {
        
        public static string XtFindFeaturesOutputType_CreateSelectionLayer_Description {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_CreateSelectionLayer_Description", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_CreateSelectionLayer_DisplayName {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_CreateSelectionLayer_DisplayName", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_NewSelection_Description {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_NewSelection_Description", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_NewSelection_DisplayName {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_NewSelection_DisplayName", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_RemoveFromCurrentSelection_Description {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_RemoveFromCurrentSelection_Description", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_RemoveFromCurrentSelection_DisplayName {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_RemoveFromCurrentSelection_DisplayName", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_SelectSubsetFromCurrentSelection_Description {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_SelectSubsetFromCurrentSelection_Description", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_SelectSubsetFromCurrentSelection_DisplayName {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_SelectSubsetFromCurrentSelection_DisplayName", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_SymmetricDifferenceWithCurrentSelection_Description {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_SymmetricDifferenceWithCurrentSelection_Description", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_SymmetricDifferenceWithCurrentSelection_DisplayName {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_SymmetricDifferenceWithCurrentSelection_DisplayName", resourceCulture);
            }
        }
        
        public static string XtRasterType_ERDAS_IMAGINE {
            get {
                return ResourceManager.GetString("XtRasterType_ERDAS_IMAGINE", resourceCulture);
            }
        }
        
        public static string XtRasterType_ERDAS_IMAGINE_Description {
            get {
                return ResourceManager.GetString("XtRasterType_ERDAS_IMAGINE_Description", resourceCulture);
            }
        }
        
        public static string XtRasterType_ESRI_GRID {
            get {
                return ResourceManager.GetString("XtRasterType_ESRI_GRID", resourceCulture);
            }
        }
        
        public static string XtRasterType_ESRI_GRID_Description {
            get {
                return ResourceManager.GetString("XtRasterType_ESRI_GRID_Description", resourceCulture);
            }
        }
        
        public static string XtRasterType_TIFF {
            get {
                return ResourceManager.GetString("XtRasterType_TIFF", resourceCulture);
            }
        }
        
        public static string XtRasterType_TIFF_Description {
            get {
                return ResourceManager.GetString("XtRasterType_TIFF_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_Contains_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_Contains_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_Contains_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_Contains_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_DoesNotContain_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_DoesNotContain_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_DoesNotContain_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_DoesNotContain_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_DoesNotEndWith_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_DoesNotEndWith_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_DoesNotEndWith_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_DoesNotEndWith_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_DoesNotIncludeValues_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_DoesNotIncludeValues_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_DoesNotIncludeValues_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_DoesNotIncludeValues_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_DoesNotStartWith_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_DoesNotStartWith_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_DoesNotStartWith_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_DoesNotStartWith_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_EndsWith_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_EndsWith_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_EndsWith_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_EndsWith_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_Equal_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_Equal_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_Equal_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_Equal_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_GreaterOrEqual_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_GreaterOrEqual_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_GreaterOrEqual_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_GreaterOrEqual_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_GreaterThan_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_GreaterThan_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_GreaterThan_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_GreaterThan_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IncludesValues_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_IncludesValues_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IncludesValues_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_IncludesValues_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsAboveAverage_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_IsAboveAverage_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsAboveAverage_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_IsAboveAverage_DisplayName", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsBelowAverage_Description {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_IsBelowAverage_Description", resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsBelowAverage_DisplayName {
            get {
                return ResourceManager.GetString("XtSqlAttributeOperator_IsBelowAverage_DisplayName", resourceCulture);
            }
        }
    }
}
