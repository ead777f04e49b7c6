namespace SoldeVik.IxdaVan.Core.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string FindMultipartFeatures_multiparts_count_field_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59350), resourceCulture);
            }
        }
        
        public static string FindMultipartFeatures_multiparts_count_field_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60929), resourceCulture);
            }
        }
        
        public static string FindMultipartFeatures_multiparts_count_field_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59229), resourceCulture);
            }
        }
        
        public static string FindMultipartFeatures_select_output_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61469), resourceCulture);
            }
        }
        
        public static string FindMultipartFeatures_select_output_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61019), resourceCulture);
            }
        }
        
        public static string FindMultipartFeatures_select_output_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60746), resourceCulture);
            }
        }
        
        public static string FindMultipartFeatures_zoom_to_output_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59958), resourceCulture);
            }
        }
        
        public static string FindMultipartFeatures_zoom_to_output_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62921), resourceCulture);
            }
        }
        
        public static string FindMultipartFeatures_zoom_to_output_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59090), resourceCulture);
            }
        }
        
        public static string Frequency_frequency_field_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63228), resourceCulture);
            }
        }
        
        public static string Frequency_frequency_field_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59195), resourceCulture);
            }
        }
        
        public static string Frequency_frequency_fields_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58781), resourceCulture);
            }
        }
        
        public static string Frequency_frequency_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60119), resourceCulture);
            }
        }
        
        public static string Frequency_in_table_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62768), resourceCulture);
            }
        }
        
        public static string Frequency_in_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60165), resourceCulture);
            }
        }
        
        public static string Frequency_out_table_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60908), resourceCulture);
            }
        }
        
        public static string Frequency_out_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59496), resourceCulture);
            }
        }
        
        public static string Frequency_summary_fields_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61537), resourceCulture);
            }
        }
        
        public static string Frequency_summary_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63549), resourceCulture);
            }
        }
        
        public static string Geoprocessing_OutOfBounds {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62724), resourceCulture);
            }
        }
        
        public static string GpExport2KmlFunction_InvalidInputLayer {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61061), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_delete_graphics_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61469), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_delete_graphics_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60999), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_delete_graphics_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59655), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_graphics_type_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62436), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_id_field_name_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57419), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58448), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63387), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_in_graphics_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59413), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_out_feature_class_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58770), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58678), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_spatial_ref_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62650), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_spatial_ref_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57474), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_text_field_name_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59930), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_text_field_name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63638), resourceCulture);
            }
        }
        
        public static string Graphics2Shapes_text_field_name_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61845), resourceCulture);
            }
        }
        
        public static string group_by_field_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60023), resourceCulture);
            }
        }
        
        public static string GxTableType_GxPGDBTableType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59051), resourceCulture);
            }
        }
        
        public static string GxTableType_GxSDETableType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58330), resourceCulture);
            }
        }
        
        public static string GxTableType_GxShapefileTableType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59556), resourceCulture);
            }
        }
        
        public static string handling_errors_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63246), resourceCulture);
            }
        }
        
        public static string id_field_name_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61478), resourceCulture);
            }
        }
        
        public static string id_field_name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60968), resourceCulture);
            }
        }
        
        public static string id_field_name_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63263), resourceCulture);
            }
        }
        
        public static string Identity_identity_features_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59916), resourceCulture);
            }
        }
        
        public static string Identity_identity_features_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59100), resourceCulture);
            }
        }
        
        public static string Identity_identity_features_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57347), resourceCulture);
            }
        }
        
        public static string Identity_identity_fields_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57911), resourceCulture);
            }
        }
        
        public static string Identity_identity_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61256), resourceCulture);
            }
        }
        
        public static string Identity_identity_fields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63050), resourceCulture);
            }
        }
    }
}
