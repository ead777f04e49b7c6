namespace SoldeVik.IxdaVan.Core.Properties
{
    public partial class Resources {

        public static string CreateRandomSamplingPoints_randomization_type_Description {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPoints_randomization_type_Description", resourceCulture);
            }
        }

        public static string CreateRandomSamplingPoints_randomization_type_DisplayName {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPoints_randomization_type_DisplayName", resourceCulture);
            }
        }

        public static string CreateRandomSamplingPoints_randomization_type_Tooltip {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPoints_randomization_type_Tooltip", resourceCulture);
            }
        }

        public static string CreateRandomSamplingPoints_reference_features_Description {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPoints_reference_features_Description", resourceCulture);
            }
        }

        public static string CreateRandomSamplingPoints_reference_features_DisplayName {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPoints_reference_features_DisplayName", resourceCulture);
            }
        }

        public static string CreateRandomSamplingPoints_reference_features_Tooltip {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPoints_reference_features_Tooltip", resourceCulture);
            }
        }

        public static string CreateTable_out_table_Description {
            get {
                return ResourceManager.GetString("CreateTable_out_table_Description", resourceCulture);
            }
        }

        public static string CreateTable_out_table_DisplayName {
            get {
                return ResourceManager.GetString("CreateTable_out_table_DisplayName", resourceCulture);
            }
        }

        public static string CreateTable_out_table_Tooltip {
            get {
                return ResourceManager.GetString("CreateTable_out_table_Tooltip", resourceCulture);
            }
        }

        public static string CreateTable_schema_Description {
            get {
                return ResourceManager.GetString("CreateTable_schema_Description", resourceCulture);
            }
        }

        public static string CreateTable_schema_DisplayName {
            get {
                return ResourceManager.GetString("CreateTable_schema_DisplayName", resourceCulture);
            }
        }

        public static string CreateTable_schema_Tooltip {
            get {
                return ResourceManager.GetString("CreateTable_schema_Tooltip", resourceCulture);
            }
        }

        public static string DatasetInfo_FeatureDataset {
            get {
                return ResourceManager.GetString("DatasetInfo_FeatureDataset", resourceCulture);
            }
        }

        public static string DatasetInfo_FeatureType {
            get {
                return ResourceManager.GetString("DatasetInfo_FeatureType", resourceCulture);
            }
        }

        public static string DatasetInfo_Fields_Caption {
            get {
                return ResourceManager.GetString("DatasetInfo_Fields_Caption", resourceCulture);
            }
        }

        public static string DatasetInfo_Fields_Template {
            get {
                return ResourceManager.GetString("DatasetInfo_Fields_Template", resourceCulture);
            }
        }

        public static string DatasetInfo_GeometryType {
            get {
                return ResourceManager.GetString("DatasetInfo_GeometryType", resourceCulture);
            }
        }

        public static string DatasetInfo_GroupLayer {
            get {
                return ResourceManager.GetString("DatasetInfo_GroupLayer", resourceCulture);
            }
        }

        public static string DatasetInfo_Location {
            get {
                return ResourceManager.GetString("DatasetInfo_Location", resourceCulture);
            }
        }

        public static string DatasetInfo_Name {
            get {
                return ResourceManager.GetString("DatasetInfo_Name", resourceCulture);
            }
        }

        public static string DatasetInfo_SelectedFeatureCount {
            get {
                return ResourceManager.GetString("DatasetInfo_SelectedFeatureCount", resourceCulture);
            }
        }

        public static string DatasetInfo_SelectedRowCount {
            get {
                return ResourceManager.GetString("DatasetInfo_SelectedRowCount", resourceCulture);
            }
        }

        public static string DatasetInfo_SpatialReference {
            get {
                return ResourceManager.GetString("DatasetInfo_SpatialReference", resourceCulture);
            }
        }

        public static string DatasetInfo_SpatialReferenceUnits {
            get {
                return ResourceManager.GetString("DatasetInfo_SpatialReferenceUnits", resourceCulture);
            }
        }

        public static string DatasetInfo_TotalFeatureCount {
            get {
                return ResourceManager.GetString("DatasetInfo_TotalFeatureCount", resourceCulture);
            }
        }

        public static string DatasetInfo_TotalRowCount {
            get {
                return ResourceManager.GetString("DatasetInfo_TotalRowCount", resourceCulture);
            }
        }

        public static string DatasetInfo_Type {
            get {
                return ResourceManager.GetString("DatasetInfo_Type", resourceCulture);
            }
        }

        public static string DatasetInfo_VerticalSpatialReference {
            get {
                return ResourceManager.GetString("DatasetInfo_VerticalSpatialReference", resourceCulture);
            }
        }

        public static string DatasetInfo_VerticalSpatialReferenceUnits {
            get {
                return ResourceManager.GetString("DatasetInfo_VerticalSpatialReferenceUnits", resourceCulture);
            }
        }

        public static string DeleteMultipleFields_fields_Description {
            get {
                return ResourceManager.GetString("DeleteMultipleFields_fields_Description", resourceCulture);
            }
        }

        public static string DeleteMultipleFields_fields_DisplayName {
            get {
                return ResourceManager.GetString("DeleteMultipleFields_fields_DisplayName", resourceCulture);
            }
        }

        public static string DeleteMultipleFields_fields_Tooltip {
            get {
                return ResourceManager.GetString("DeleteMultipleFields_fields_Tooltip", resourceCulture);
            }
        }

        public static string DeleteMultipleFields_in_table_Description {
            get {
                return ResourceManager.GetString("DeleteMultipleFields_in_table_Description", resourceCulture);
            }
        }

        public static string DeleteMultipleFields_in_table_DisplayName {
            get {
                return ResourceManager.GetString("DeleteMultipleFields_in_table_DisplayName", resourceCulture);
            }
        }

        public static string DeleteMultipleFields_in_table_Tooltip {
            get {
                return ResourceManager.GetString("DeleteMultipleFields_in_table_Tooltip", resourceCulture);
            }
        }

        public static string DeleteMultipleFields_out_table_DisplayName {
            get {
                return ResourceManager.GetString("DeleteMultipleFields_out_table_DisplayName", resourceCulture);
            }
        }

        public static string Density_angle_Description {
            get {
                return ResourceManager.GetString("Density_angle_Description", resourceCulture);
            }
        }

        public static string Density_angle_DisplayName {
            get {
                return ResourceManager.GetString("Density_angle_DisplayName", resourceCulture);
            }
        }

        public static string Density_angle_Tooltip {
            get {
                return ResourceManager.GetString("Density_angle_Tooltip", resourceCulture);
            }
        }

        public static string Density_area_units_Description {
            get {
                return ResourceManager.GetString("Density_area_units_Description", resourceCulture);
            }
        }

        public static string Density_area_units_DisplayName {
            get {
                return ResourceManager.GetString("Density_area_units_DisplayName", resourceCulture);
            }
        }

        public static string Density_cell_size_Description {
            get {
                return ResourceManager.GetString("Density_cell_size_Description", resourceCulture);
            }
        }

        public static string Density_cell_size_DisplayName {
            get {
                return ResourceManager.GetString("Density_cell_size_DisplayName", resourceCulture);
            }
        }

        public static string Density_cell_size_Tooltip {
            get {
                return ResourceManager.GetString("Density_cell_size_Tooltip", resourceCulture);
            }
        }

        public static string Density_end_angle_Description {
            get {
                return ResourceManager.GetString("Density_end_angle_Description", resourceCulture);
            }
        }

        public static string Density_end_angle_DisplayName {
            get {
                return ResourceManager.GetString("Density_end_angle_DisplayName", resourceCulture);
            }
        }

        public static string Density_end_angle_Tooltip {
            get {
                return ResourceManager.GetString("Density_end_angle_Tooltip", resourceCulture);
            }
        }

        public static string Density_in_features_Description {
            get {
                return ResourceManager.GetString("Density_in_features_Description", resourceCulture);
            }
        }

        public static string Density_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Density_in_features_Tooltip", resourceCulture);
            }
        }

        public static string Density_inner_radius_Description {
            get {
                return ResourceManager.GetString("Density_inner_radius_Description", resourceCulture);
            }
        }

        public static string Density_inner_radius_DisplayName {
            get {
                return ResourceManager.GetString("Density_inner_radius_DisplayName", resourceCulture);
            }
        }

        public static string Density_inner_radius_Tooltip {
            get {
                return ResourceManager.GetString("Density_inner_radius_Tooltip", resourceCulture);
            }
        }

        public static string Density_kernel_function_DisplayName {
            get {
                return ResourceManager.GetString("Density_kernel_function_DisplayName", resourceCulture);
            }
        }

        public static string Density_major_radius_Description {
            get {
                return ResourceManager.GetString("Density_major_radius_Description", resourceCulture);
            }
        }

        public static string Density_major_radius_DisplayName {
            get {
                return ResourceManager.GetString("Density_major_radius_DisplayName", resourceCulture);
            }
        }

        public static string Density_major_radius_Tooltip {
            get {
                return ResourceManager.GetString("Density_major_radius_Tooltip", resourceCulture);
            }
        }
    }
}
