namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string MultiRenaming_replace_with_DisplayName {
            get {
                return ResourceManager.GetString("MultiRenaming_replace_with_DisplayName", resourceCulture);
            }
        }

        public static string MultiRenaming_search_for_DisplayName {
            get {
                return ResourceManager.GetString("MultiRenaming_search_for_DisplayName", resourceCulture);
            }
        }
        
        public static string Near_fields_Description {
            get {
                return ResourceManager.GetString("Near_fields_Description", resourceCulture);
            }
        }
        
        public static string Near_fields_DisplayName {
            get {
                return ResourceManager.GetString("Near_fields_DisplayName", resourceCulture);
            }
        }
        
        public static string Near_fields_Tooltip {
            get {
                return ResourceManager.GetString("Near_fields_Tooltip", resourceCulture);
            }
        }
        
        public static string Near_geo_units_Description {
            get {
                return ResourceManager.GetString("Near_geo_units_Description", resourceCulture);
            }
        }
        
        public static string Near_geo_units_DisplayName {
            get {
                return ResourceManager.GetString("Near_geo_units_DisplayName", resourceCulture);
            }
        }
        
        public static string Near_geo_units_Tooltip {
            get {
                return ResourceManager.GetString("Near_geo_units_Tooltip", resourceCulture);
            }
        }
        
        public static string Near_in_features_Description {
            get {
                return ResourceManager.GetString("Near_in_features_Description", resourceCulture);
            }
        }
        
        public static string Near_in_features_DisplayName {
            get {
                return ResourceManager.GetString("Near_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string Near_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Near_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Near_method_Description {
            get {
                return ResourceManager.GetString("Near_method_Description", resourceCulture);
            }
        }
        
        public static string Near_method_DisplayName {
            get {
                return ResourceManager.GetString("Near_method_DisplayName", resourceCulture);
            }
        }
        
        public static string Near_method_Tooltip {
            get {
                return ResourceManager.GetString("Near_method_Tooltip", resourceCulture);
            }
        }
        
        public static string Near_near_features_Description {
            get {
                return ResourceManager.GetString("Near_near_features_Description", resourceCulture);
            }
        }
        
        public static string Near_near_features_DisplayName {
            get {
                return ResourceManager.GetString("Near_near_features_DisplayName", resourceCulture);
            }
        }
        
        public static string Near_near_features_Tooltip {
            get {
                return ResourceManager.GetString("Near_near_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Near_out_type_DisplayName {
            get {
                return ResourceManager.GetString("Near_out_type_DisplayName", resourceCulture);
            }
        }
        
        public static string Near_search_radius_Description {
            get {
                return ResourceManager.GetString("Near_search_radius_Description", resourceCulture);
            }
        }
        
        public static string Near_search_radius_DisplayName {
            get {
                return ResourceManager.GetString("Near_search_radius_DisplayName", resourceCulture);
            }
        }
        
        public static string Near_search_radius_Tooltip {
            get {
                return ResourceManager.GetString("Near_search_radius_Tooltip", resourceCulture);
            }
        }
        
        public static string NearDirection_features_count_Description {
            get {
                return ResourceManager.GetString("NearDirection_features_count_Description", resourceCulture);
            }
        }
        
        public static string NearDirection_features_count_DisplayName {
            get {
                return ResourceManager.GetString("NearDirection_features_count_DisplayName", resourceCulture);
            }
        }
        
        public static string NearDirection_fields_Description {
            get {
                return ResourceManager.GetString("NearDirection_fields_Description", resourceCulture);
            }
        }
        
        public static string NearDirection_fields_DisplayName {
            get {
                return ResourceManager.GetString("NearDirection_fields_DisplayName", resourceCulture);
            }
        }
        
        public static string NearDirection_fields_Tooltip {
            get {
                return ResourceManager.GetString("NearDirection_fields_Tooltip", resourceCulture);
            }
        }
        
        public static string NearDirection_geo_units_Description {
            get {
                return ResourceManager.GetString("NearDirection_geo_units_Description", resourceCulture);
            }
        }
        
        public static string NearDirection_geo_units_DisplayName {
            get {
                return ResourceManager.GetString("NearDirection_geo_units_DisplayName", resourceCulture);
            }
        }
        
        public static string NearDirection_geo_units_Tooltip {
            get {
                return ResourceManager.GetString("NearDirection_geo_units_Tooltip", resourceCulture);
            }
        }
        
        public static string NearDirection_in_features_Description {
            get {
                return ResourceManager.GetString("NearDirection_in_features_Description", resourceCulture);
            }
        }
        
        public static string NearDirection_in_features_DisplayName {
            get {
                return ResourceManager.GetString("NearDirection_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string NearDirection_in_features_Tooltip {
            get {
                return ResourceManager.GetString("NearDirection_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string NearDirection_method_Description {
            get {
                return ResourceManager.GetString("NearDirection_method_Description", resourceCulture);
            }
        }
        
        public static string NearDirection_method_DisplayName {
            get {
                return ResourceManager.GetString("NearDirection_method_DisplayName", resourceCulture);
            }
        }
        
        public static string NearDirection_method_Tooltip {
            get {
                return ResourceManager.GetString("NearDirection_method_Tooltip", resourceCulture);
            }
        }
        
        public static string NearDirection_near_features_Description {
            get {
                return ResourceManager.GetString("NearDirection_near_features_Description", resourceCulture);
            }
        }
        
        public static string NearDirection_near_features_DisplayName {
            get {
                return ResourceManager.GetString("NearDirection_near_features_DisplayName", resourceCulture);
            }
        }
        
        public static string NearDirection_near_features_Tooltip {
            get {
                return ResourceManager.GetString("NearDirection_near_features_Tooltip", resourceCulture);
            }
        }
        
        public static string NearDirection_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("NearDirection_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string NearDirection_search_radius_Description {
            get {
                return ResourceManager.GetString("NearDirection_search_radius_Description", resourceCulture);
            }
        }
        
        public static string NearDirection_search_radius_DisplayName {
            get {
                return ResourceManager.GetString("NearDirection_search_radius_DisplayName", resourceCulture);
            }
        }
        
        public static string NearDirection_search_radius_Tooltip {
            get {
                return ResourceManager.GetString("NearDirection_search_radius_Tooltip", resourceCulture);
            }
        }
        
        public static string NearNewTable_features_count_Description {
            get {
                return ResourceManager.GetString("NearNewTable_features_count_Description", resourceCulture);
            }
        }
        
        public static string NearNewTable_features_count_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_features_count_DisplayName", resourceCulture);
            }
        }
        
        public static string NearNewTable_fields_Description {
            get {
                return ResourceManager.GetString("NearNewTable_fields_Description", resourceCulture);
            }
        }
        
        public static string NearNewTable_fields_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_fields_DisplayName", resourceCulture);
            }
        }
        
        public static string NearNewTable_fields_Tooltip {
            get {
                return ResourceManager.GetString("NearNewTable_fields_Tooltip", resourceCulture);
            }
        }
        
        public static string NearNewTable_geo_units_Description {
            get {
                return ResourceManager.GetString("NearNewTable_geo_units_Description", resourceCulture);
            }
        }
        
        public static string NearNewTable_geo_units_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_geo_units_DisplayName", resourceCulture);
            }
        }
        
        public static string NearNewTable_geo_units_Tooltip {
            get {
                return ResourceManager.GetString("NearNewTable_geo_units_Tooltip", resourceCulture);
            }
        }
        
        public static string NearNewTable_in_features_Description {
            get {
                return ResourceManager.GetString("NearNewTable_in_features_Description", resourceCulture);
            }
        }
        
        public static string NearNewTable_in_features_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string NearNewTable_in_features_Tooltip {
            get {
                return ResourceManager.GetString("NearNewTable_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string NearNewTable_method_Description {
            get {
                return ResourceManager.GetString("NearNewTable_method_Description", resourceCulture);
            }
        }
        
        public static string NearNewTable_method_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_method_DisplayName", resourceCulture);
            }
        }
        
        public static string NearNewTable_method_Tooltip {
            get {
                return ResourceManager.GetString("NearNewTable_method_Tooltip", resourceCulture);
            }
        }
        
        public static string NearNewTable_near_features_Description {
            get {
                return ResourceManager.GetString("NearNewTable_near_features_Description", resourceCulture);
            }
        }
    }
}
