namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string Density_minor_radius_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59641), resourceCulture);
            }
        }
        
        public static string Density_minor_radius_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61588), resourceCulture);
            }
        }
        
        public static string Density_minor_radius_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63081), resourceCulture);
            }
        }
        
        public static string Density_neighborhood_type_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59303), resourceCulture);
            }
        }
        
        public static string Density_outer_radius_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61417), resourceCulture);
            }
        }
        
        public static string Density_outer_radius_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61056), resourceCulture);
            }
        }
        
        public static string Density_outer_radius_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63654), resourceCulture);
            }
        }
        
        public static string Density_population_field_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61017), resourceCulture);
            }
        }
        
        public static string Density_population_field_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60525), resourceCulture);
            }
        }
        
        public static string Density_population_field_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60296), resourceCulture);
            }
        }
        
        public static string Density_radius_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62149), resourceCulture);
            }
        }
        
        public static string Density_radius_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59217), resourceCulture);
            }
        }
        
        public static string Density_radius_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61469), resourceCulture);
            }
        }
        
        public static string Density_rect_height_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60403), resourceCulture);
            }
        }
        
        public static string Density_rect_height_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57888), resourceCulture);
            }
        }
        
        public static string Density_rect_height_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58908), resourceCulture);
            }
        }
        
        public static string Density_rect_width_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60159), resourceCulture);
            }
        }
        
        public static string Density_rect_width_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62989), resourceCulture);
            }
        }
        
        public static string Density_rect_width_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60907), resourceCulture);
            }
        }
        
        public static string Density_start_angle_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57941), resourceCulture);
            }
        }
        
        public static string Density_start_angle_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58448), resourceCulture);
            }
        }
        
        public static string Density_start_angle_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62853), resourceCulture);
            }
        }
        
        public static string Density_wedge_radius_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58783), resourceCulture);
            }
        }
        
        public static string Density_wedge_radius_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57685), resourceCulture);
            }
        }
        
        public static string Density_wedge_radius_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57381), resourceCulture);
            }
        }
        
        public static string DispersePoints_fields_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60726), resourceCulture);
            }
        }
        
        public static string DispersePoints_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62842), resourceCulture);
            }
        }
        
        public static string DispersePoints_fields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61405), resourceCulture);
            }
        }
        
        public static string DispersePoints_in_features_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58729), resourceCulture);
            }
        }
        
        public static string DispersePoints_in_features_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58654), resourceCulture);
            }
        }
        
        public static string DispersePoints_in_features_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62389), resourceCulture);
            }
        }
        
        public static string DispersePoints_method_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63465), resourceCulture);
            }
        }
        
        public static string DispersePoints_method_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63211), resourceCulture);
            }
        }
        
        public static string DispersePoints_method_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59209), resourceCulture);
            }
        }
        
        public static string DispersePoints_out_feature_class_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61126), resourceCulture);
            }
        }
        
        public static string DispersePoints_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58360), resourceCulture);
            }
        }
        
        public static string DispersePoints_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59789), resourceCulture);
            }
        }
        
        public static string DispersePoints_out_lines_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61844), resourceCulture);
            }
        }
        
        public static string DispersePoints_out_lines_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57398), resourceCulture);
            }
        }
        
        public static string DispersePoints_out_lines_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60731), resourceCulture);
            }
        }
        
        public static string DispersePoints_pattern_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60123), resourceCulture);
            }
        }
        
        public static string DispersePoints_pattern_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59809), resourceCulture);
            }
        }
        
        public static string DispersePoints_pattern_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59211), resourceCulture);
            }
        }
        
        public static string DispersePoints_radius_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60192), resourceCulture);
            }
        }
        
        public static string DispersePoints_radius_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57934), resourceCulture);
            }
        }
        
        public static string DispersePoints_radius_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62504), resourceCulture);
            }
        }
        
        public static string DispersePoints_tolerance_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59558), resourceCulture);
            }
        }
        
        public static string DispersePoints_tolerance_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58281), resourceCulture);
            }
        }
        
        public static string DispersePoints_tolerance_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57870), resourceCulture);
            }
        }
        
        public static string DomainManager_Domain2Table_code_field_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62653), resourceCulture);
            }
        }
        
        public static string DomainManager_Domain2Table_code_field_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59030), resourceCulture);
            }
        }
        
        public static string DomainManager_Domain2Table_code_field_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59084), resourceCulture);
            }
        }
        
        public static string DomainManager_Domain2Table_config_keyword_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63175), resourceCulture);
            }
        }
    }
}
