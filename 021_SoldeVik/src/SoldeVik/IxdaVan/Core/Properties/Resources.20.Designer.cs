#pragma warning disable 1591

namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string FieldName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62743), resourceCulture);
            }
        }

        public static string FeatureStatistics_out_features_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61444), resourceCulture);
            }
        }

        public static string FeatureStatistics_out_type_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61877), resourceCulture);
            }
        }

        public static string FeatureStatistics_out_type_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62547), resourceCulture);
            }
        }

        public static string FeatureStatistics_out_table_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59936), resourceCulture);
            }
        }

        public static string FeatureStatistics_out_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61463), resourceCulture);
            }
        }

        public static string FeatureStatistics_out_table_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58101), resourceCulture);
            }
        }

        public static string FillHoles_max_area_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59360), resourceCulture);
            }
        }

        public static string FillHoles_max_area_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58271), resourceCulture);
            }
        }

        public static string FillHoles_max_area_Label {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61852), resourceCulture);
            }
        }

        public static string FillHoles_max_area_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59074), resourceCulture);
            }
        }

        public static string FindDuplicates_compare_m_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58929), resourceCulture);
            }
        }

        public static string FindDuplicates_compare_m_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59800), resourceCulture);
            }
        }

        public static string FindDuplicates_compare_z_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62765), resourceCulture);
            }
        }

        public static string FindDuplicates_compare_z_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58443), resourceCulture);
            }
        }

        public static string FindDuplicates_fields_to_compare_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57974), resourceCulture);
            }
        }

        public static string FindDuplicates_fields_to_compare_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60440), resourceCulture);
            }
        }

        public static string FindDuplicates_fields_to_compare_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60005), resourceCulture);
            }
        }

        public static string FindDuplicates_fields_to_sort_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57679), resourceCulture);
            }
        }

        public static string FindDuplicates_fields_to_sort_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59231), resourceCulture);
            }
        }

        public static string FindDuplicates_fields_to_sort_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60198), resourceCulture);
            }
        }

        public static string FindDuplicates_id_field_name_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58041), resourceCulture);
            }
        }

        public static string FindDuplicates_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63721), resourceCulture);
            }
        }

        public static string FindDuplicates_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62285), resourceCulture);
            }
        }

        public static string FindDuplicates_in_table_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62753), resourceCulture);
            }
        }

        public static string FindDuplicates_in_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62392), resourceCulture);
            }
        }

        public static string FindDuplicates_in_table_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60696), resourceCulture);
            }
        }

        public static string FindDuplicates_index_field_name_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61306), resourceCulture);
            }
        }

        public static string FindDuplicates_index_field_name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62984), resourceCulture);
            }
        }

        public static string FindDuplicates_index_field_name_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59245), resourceCulture);
            }
        }

        public static string FindDuplicates_index_type_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59031), resourceCulture);
            }
        }

        public static string FindDuplicates_index_type_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61908), resourceCulture);
            }
        }

        public static string FindDuplicates_out_dataset_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63176), resourceCulture);
            }
        }

        public static string FindDuplicates_out_dataset_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62005), resourceCulture);
            }
        }

        public static string FindDuplicates_out_dataset_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62959), resourceCulture);
            }
        }

        public static string FindDuplicates_output_records_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59461), resourceCulture);
            }
        }

        public static string FindDuplicates_output_records_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60656), resourceCulture);
            }
        }

        public static string FindDuplicates_remove_duplicates_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62714), resourceCulture);
            }
        }

        public static string FindDuplicates_remove_duplicates_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62748), resourceCulture);
            }
        }

        public static string FindDuplicates_xy_tolerance_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61767), resourceCulture);
            }
        }

        public static string FindDuplicates_xy_tolerance_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60537), resourceCulture);
            }
        }

        public static string FindDuplicates_xy_tolerance_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60122), resourceCulture);
            }
        }

        public static string FindDuplicates_z_tolerance_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63335), resourceCulture);
            }
        }

        public static string FindDuplicates_z_tolerance_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57678), resourceCulture);
            }
        }

        public static string FindDuplicates_z_tolerance_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60216), resourceCulture);
            }
        }

        public static string FindMultipartFeatures_add_multiparts_count_field_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61327), resourceCulture);
            }
        }

        public static string FindMultipartFeatures_extent_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61057), resourceCulture);
            }
        }

        public static string FindMultipartFeatures_extent_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61788), resourceCulture);
            }
        }

        public static string FindMultipartFeatures_in_features_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61176), resourceCulture);
            }
        }

        public static string FindMultipartFeatures_in_features_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60397), resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
