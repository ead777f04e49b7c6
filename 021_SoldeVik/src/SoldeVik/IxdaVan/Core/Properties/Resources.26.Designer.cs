namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string Points2Polylines_order_by_field_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polylines_order_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polylines_out_feature_class_Description {
            get {
                return ResourceManager.GetString("Points2Polylines_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string Points2Polylines_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polylines_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string Points2Polylines_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polylines_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polylines_tolerance_Description {
            get {
                return ResourceManager.GetString("Points2Polylines_tolerance_Description", resourceCulture);
            }
        }
        
        public static string Points2Polylines_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polylines_tolerance_DisplayName", resourceCulture);
            }
        }
        
        public static string Points2Polylines_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polylines_tolerance_Tooltip", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_id_field_name_Description {
            get {
                return ResourceManager.GetString("Polygons2Polylines_id_field_name_Description", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("Polygons2Polylines_id_field_name_Tooltip", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_in_features_Description {
            get {
                return ResourceManager.GetString("Polygons2Polylines_in_features_Description", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Polygons2Polylines_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_method_Description {
            get {
                return ResourceManager.GetString("Polygons2Polylines_method_Description", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_method_DisplayName {
            get {
                return ResourceManager.GetString("Polygons2Polylines_method_DisplayName", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_method_Tooltip {
            get {
                return ResourceManager.GetString("Polygons2Polylines_method_Tooltip", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_out_feature_class_Description {
            get {
                return ResourceManager.GetString("Polygons2Polylines_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string Polygons2Polylines_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("Polygons2Polylines_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_group_by_field_Description {
            get {
                return ResourceManager.GetString("Polylines2Polygons_group_by_field_Description", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_group_by_field_DisplayName {
            get {
                return ResourceManager.GetString("Polylines2Polygons_group_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_group_by_field_Tooltip {
            get {
                return ResourceManager.GetString("Polylines2Polygons_group_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_in_features_Description {
            get {
                return ResourceManager.GetString("Polylines2Polygons_in_features_Description", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Polylines2Polygons_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_label_point_features_Description {
            get {
                return ResourceManager.GetString("Polylines2Polygons_label_point_features_Description", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_label_point_features_DisplayName {
            get {
                return ResourceManager.GetString("Polylines2Polygons_label_point_features_DisplayName", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_label_point_features_Tooltip {
            get {
                return ResourceManager.GetString("Polylines2Polygons_label_point_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_order_by_field_Description {
            get {
                return ResourceManager.GetString("Polylines2Polygons_order_by_field_Description", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_order_by_field_DisplayName {
            get {
                return ResourceManager.GetString("Polylines2Polygons_order_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_order_by_field_Tooltip {
            get {
                return ResourceManager.GetString("Polylines2Polygons_order_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_out_feature_class_Description {
            get {
                return ResourceManager.GetString("Polylines2Polygons_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("Polylines2Polygons_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_polygon_alg_Description {
            get {
                return ResourceManager.GetString("Polylines2Polygons_polygon_alg_Description", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_polygon_alg_DisplayName {
            get {
                return ResourceManager.GetString("Polylines2Polygons_polygon_alg_DisplayName", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_tolerance_Description {
            get {
                return ResourceManager.GetString("Polylines2Polygons_tolerance_Description", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("Polylines2Polygons_tolerance_DisplayName", resourceCulture);
            }
        }
        
        public static string Polylines2Polygons_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("Polylines2Polygons_tolerance_Tooltip", resourceCulture);
            }
        }
        
        public static string Raster {
            get {
                return ResourceManager.GetString("Raster", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_angle_correction_Description {
            get {
                return ResourceManager.GetString("RotatePointSymbols_angle_correction_Description", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_angle_correction_DisplayName {
            get {
                return ResourceManager.GetString("RotatePointSymbols_angle_correction_DisplayName", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_angle_correction_Tooltip {
            get {
                return ResourceManager.GetString("RotatePointSymbols_angle_correction_Tooltip", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_angle_field_name_Description {
            get {
                return ResourceManager.GetString("RotatePointSymbols_angle_field_name_Description", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_angle_field_name_DisplayName {
            get {
                return ResourceManager.GetString("RotatePointSymbols_angle_field_name_DisplayName", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_angle_field_name_Tooltip {
            get {
                return ResourceManager.GetString("RotatePointSymbols_angle_field_name_Tooltip", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_buffer_Description {
            get {
                return ResourceManager.GetString("RotatePointSymbols_buffer_Description", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_buffer_DisplayName {
            get {
                return ResourceManager.GetString("RotatePointSymbols_buffer_DisplayName", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_buffer_Tooltip {
            get {
                return ResourceManager.GetString("RotatePointSymbols_buffer_Tooltip", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_in_baseline_Description {
            get {
                return ResourceManager.GetString("RotatePointSymbols_in_baseline_Description", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_in_baseline_DisplayName {
            get {
                return ResourceManager.GetString("RotatePointSymbols_in_baseline_DisplayName", resourceCulture);
            }
        }
        
        public static string RotatePointSymbols_in_baseline_Label {
            get {
                return ResourceManager.GetString("RotatePointSymbols_in_baseline_Label", resourceCulture);
            }
        }
    }
}
