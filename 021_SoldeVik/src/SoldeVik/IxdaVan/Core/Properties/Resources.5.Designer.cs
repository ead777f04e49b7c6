namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to Features or feature class that overlay each input feature. Input features with common IDs will share the same Thiessen polygon..
        /// </summary>
        public static string BuildConstrainedThiessenPolygons_overlay_features_Description {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_overlay_features_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to overlay_features.
        /// </summary>
        public static string BuildConstrainedThiessenPolygons_overlay_features_DisplayName {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_overlay_features_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Features or feature class that overlay each input feature. Input features with common IDs will share the same Thiessen polygon..
        /// </summary>
        public static string BuildConstrainedThiessenPolygons_overlay_features_Tooltip {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_overlay_features_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Build extent for the Thiessen polygons..
        /// </summary>
        public static string BuildThiessenPolygons_extent_Description {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_extent_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to extent.
        /// </summary>
        public static string BuildThiessenPolygons_extent_DisplayName {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_extent_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extent for the new Thiessen polygon coverage..
        /// </summary>
        public static string BuildThiessenPolygons_extent_Tooltip {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_extent_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field in the Input Features that identifies which Thiessen polygon goes with which features..
        /// </summary>
        public static string BuildThiessenPolygons_id_field_name_Description {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_id_field_name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to gen_side_id_field_name.
        /// </summary>
        public static string BuildThiessenPolygons_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_id_field_name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field that stores the unique ID for each input feature..
        /// </summary>
        public static string BuildThiessenPolygons_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_id_field_name_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point or polygon features for which Thiessen polygons will be created..
        /// </summary>
        public static string BuildThiessenPolygons_in_features_Description {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_in_features_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to in_features.
        /// </summary>
        public static string BuildThiessenPolygons_in_features_DisplayName {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_in_features_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Input Features for which Thiessen polygons will be created..
        /// </summary>
        public static string BuildThiessenPolygons_in_features_Tooltip {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_in_features_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the new Theissen Polygon feature class to create..
        /// </summary>
        public static string BuildThiessenPolygons_out_feature_class_Description {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_out_feature_class_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to thiessen_poly_fc.
        /// </summary>
        public static string BuildThiessenPolygons_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Feature Class - the name of the new Theissen Polygon feature class to create..
        /// </summary>
        public static string BuildThiessenPolygons_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("BuildThiessenPolygons_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Densify the input features by this distance..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_densify_Description {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_densify_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to densify.
        /// </summary>
        public static string BuildWeightedThiessenPolygons_densify_DisplayName {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_densify_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Densify the input features by this distance..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_densify_Tooltip {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_densify_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Build extent for the Thiessen polygons..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_extent_Description {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_extent_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to extent.
        /// </summary>
        public static string BuildWeightedThiessenPolygons_extent_DisplayName {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_extent_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extent for the new Thiessen polygon coverage..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_extent_Tooltip {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_extent_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field that holds the unique identifier for each input feature..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_id_field_name_Description {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_id_field_name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to gen_side_id_field_name.
        /// </summary>
        public static string BuildWeightedThiessenPolygons_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_id_field_name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field that stores the unique ID for each input feature..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_id_field_name_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point and/or polygon feature class or feature layer for which Thiessen polygons will be created..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_in_features_Description {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_in_features_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to in_features.
        /// </summary>
        public static string BuildWeightedThiessenPolygons_in_features_DisplayName {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_in_features_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point or polygon features for which Thiessen polygons will be created..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_in_features_Tooltip {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_in_features_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the new Theissen Polygon feature class to create..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_out_feature_class_Description {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_out_feature_class_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to thiessen_poly_fc.
        /// </summary>
        public static string BuildWeightedThiessenPolygons_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the new Theissen Polygon feature class to create..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field in the Input Features that holds weighting values for the Thiessen polygons..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_weight_by_field_Description {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_weight_by_field_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to weight_by_field.
        /// </summary>
        public static string BuildWeightedThiessenPolygons_weight_by_field_DisplayName {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_weight_by_field_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field that holds a value you want to account for when calculating the outputs..
        /// </summary>
        public static string BuildWeightedThiessenPolygons_weight_by_field_Tooltip {
            get {
                return ResourceManager.GetString("BuildWeightedThiessenPolygons_weight_by_field_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The fields to update..
        /// </summary>
        public static string CalculateGeometry_fields_Description {
            get {
                return ResourceManager.GetString("CalculateGeometry_fields_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to fields.
        /// </summary>
        public static string CalculateGeometry_fields_DisplayName {
            get {
                return ResourceManager.GetString("CalculateGeometry_fields_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The units to use when specifying measurement values..
        /// </summary>
        public static string CalculateGeometry_geo_units_Description {
            get {
                return ResourceManager.GetString("CalculateGeometry_geo_units_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to geo_units.
        /// </summary>
        public static string CalculateGeometry_geo_units_DisplayName {
            get {
                return ResourceManager.GetString("CalculateGeometry_geo_units_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The features that will have a field updated with geometry..
        /// </summary>
        public static string CalculateGeometry_in_features_Description {
            get {
                return ResourceManager.GetString("CalculateGeometry_in_features_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to in_features.
        /// </summary>
        public static string CalculateGeometry_in_features_DisplayName {
            get {
                return ResourceManager.GetString("CalculateGeometry_in_features_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Features - the features that will have a field updated with geometry..
        /// </summary>
        public static string CalculateGeometry_in_features_Tooltip {
            get {
                return ResourceManager.GetString("CalculateGeometry_in_features_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines the geometry type.
        ///Area
        ///Centroid
        ///Centroid_Inside
        ///Length
        ///Perimeter.
        /// </summary>
        public static string CalculateGeometry_measurement_type_Description {
            get {
                return ResourceManager.GetString("CalculateGeometry_measurement_type_Description", resourceCulture);
            }
        }
    }
}
