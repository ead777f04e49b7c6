namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string RotatePointSymbols_in_baseline_Tooltip {
            get {
                return ResourceManager.GetString("RotatePointSymbols_in_baseline_Tooltip", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_in_features_Description {
            get {
                return ResourceManager.GetString("RotatePointSymbols_in_features_Description", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_in_features_DisplayName {
            get {
                return ResourceManager.GetString("RotatePointSymbols_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_in_features_Tooltip {
            get {
                return ResourceManager.GetString("RotatePointSymbols_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_rotation_style_Description {
            get {
                return ResourceManager.GetString("RotatePointSymbols_rotation_style_Description", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_rotation_style_DisplayName {
            get {
                return ResourceManager.GetString("RotatePointSymbols_rotation_style_DisplayName", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_rotation_style_Tooltip {
            get {
                return ResourceManager.GetString("RotatePointSymbols_rotation_style_Tooltip", resourceCulture);
            }
        }
        
        public static string simplify_alg_DisplayName {
            get {
                return ResourceManager.GetString("simplify_alg_DisplayName", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_handling_errors_Description {
            get {
                return ResourceManager.GetString("SimplifyPolygons_handling_errors_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_handling_errors_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolygons_handling_errors_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_in_features_Description {
            get {
                return ResourceManager.GetString("SimplifyPolygons_in_features_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_in_features_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolygons_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_keep_points_Description {
            get {
                return ResourceManager.GetString("SimplifyPolygons_keep_points_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_keep_points_DisplayName {
            get {
                return ResourceManager.GetString("SimplifyPolygons_keep_points_DisplayName", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_keep_points_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolygons_keep_points_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_min_area_Description {
            get {
                return ResourceManager.GetString("SimplifyPolygons_min_area_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_min_area_DisplayName {
            get {
                return ResourceManager.GetString("SimplifyPolygons_min_area_DisplayName", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_min_area_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolygons_min_area_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_out_feature_class_Description {
            get {
                return ResourceManager.GetString("SimplifyPolygons_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolygons_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_simplify_alg_Description {
            get {
                return ResourceManager.GetString("SimplifyPolygons_simplify_alg_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_simplify_alg_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolygons_simplify_alg_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_tolerance_Description {
            get {
                return ResourceManager.GetString("SimplifyPolygons_tolerance_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("SimplifyPolygons_tolerance_DisplayName", resourceCulture);
            }
        }
        
        public static string SimplifyPolygons_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolygons_tolerance_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_handling_errors_Description {
            get {
                return ResourceManager.GetString("SimplifyPolylines_handling_errors_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_handling_errors_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolylines_handling_errors_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_in_features_Description {
            get {
                return ResourceManager.GetString("SimplifyPolylines_in_features_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_in_features_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolylines_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_keep_points_Description {
            get {
                return ResourceManager.GetString("SimplifyPolylines_keep_points_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_keep_points_DisplayName {
            get {
                return ResourceManager.GetString("SimplifyPolylines_keep_points_DisplayName", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_keep_points_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolylines_keep_points_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_out_feature_class_Description {
            get {
                return ResourceManager.GetString("SimplifyPolylines_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolylines_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_simplify_alg_Description {
            get {
                return ResourceManager.GetString("SimplifyPolylines_simplify_alg_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_simplify_alg_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolylines_simplify_alg_Tooltip", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_tolerance_Description {
            get {
                return ResourceManager.GetString("SimplifyPolylines_tolerance_Description", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("SimplifyPolylines_tolerance_DisplayName", resourceCulture);
            }
        }
        
        public static string SimplifyPolylines_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("SimplifyPolylines_tolerance_Tooltip", resourceCulture);
            }
        }
        
        public static string smooth_alg_DisplayName {
            get {
                return ResourceManager.GetString("smooth_alg_DisplayName", resourceCulture);
            }
        }
        
        public static string SmoothPolygons_id_field_name_Description {
            get {
                return ResourceManager.GetString("SmoothPolygons_id_field_name_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolygons_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolygons_id_field_name_Tooltip", resourceCulture);
            }
        }
        
        public static string SmoothPolygons_in_features_Description {
            get {
                return ResourceManager.GetString("SmoothPolygons_in_features_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolygons_in_features_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolygons_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string SmoothPolygons_level_of_detail_Description {
            get {
                return ResourceManager.GetString("SmoothPolygons_level_of_detail_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolygons_level_of_detail_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolygons_level_of_detail_Tooltip", resourceCulture);
            }
        }
        
        public static string SmoothPolygons_out_feature_class_Description {
            get {
                return ResourceManager.GetString("SmoothPolygons_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolygons_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolygons_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string SmoothPolylines_id_field_name_Description {
            get {
                return ResourceManager.GetString("SmoothPolylines_id_field_name_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolylines_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolylines_id_field_name_Tooltip", resourceCulture);
            }
        }
    }
}
