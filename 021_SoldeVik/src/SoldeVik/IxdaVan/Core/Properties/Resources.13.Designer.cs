namespace SoldeVik.IxdaVan.Core.Properties {
    
    
    public partial class Resources {

        public static string Export2Excel_fields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58393), resourceCulture);
            }
        }

        public static string Export2Excel_in_table_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57741), resourceCulture);
            }
        }

        public static string Export2Excel_in_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61546), resourceCulture);
            }
        }

        public static string Export2Excel_in_table_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59275), resourceCulture);
            }
        }

        public static string Export2Excel_open_file_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63582), resourceCulture);
            }
        }

        public static string Export2Excel_open_file_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62466), resourceCulture);
            }
        }

        public static string Export2Excel_open_file_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59160), resourceCulture);
            }
        }

        public static string Export2Excel_out_file_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57710), resourceCulture);
            }
        }

        public static string Export2Excel_out_file_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61491), resourceCulture);
            }
        }

        public static string Export2Excel_out_file_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61284), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_domain_descriptions_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60854), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_domain_descriptions_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62739), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_domain_descriptions_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58638), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_field_aliases_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60322), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_field_aliases_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63424), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_field_aliases_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61464), resourceCulture);
            }
        }
        
        public static string Export2ExcelMultiple_in_table_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58581), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_in_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60062), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_in_table_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61600), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_open_file_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63058), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_open_file_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58511), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_open_file_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59642), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_out_file_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61508), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_out_file_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58744), resourceCulture);
            }
        }

        public static string Export2ExcelMultiple_out_file_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59469), resourceCulture);
            }
        }
        
        public static string Export2File_custom_delimiter_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62054), resourceCulture);
            }
        }

        public static string Export2File_custom_delimiter_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60894), resourceCulture);
            }
        }

        public static string Export2File_custom_delimiter_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59918), resourceCulture);
            }
        }

        public static string Export2File_delimiter_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60870), resourceCulture);
            }
        }

        public static string Export2File_delimiterUI_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63340), resourceCulture);
            }
        }

        public static string Export2File_domain_descriptions_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57588), resourceCulture);
            }
        }

        public static string Export2File_domain_descriptions_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61105), resourceCulture);
            }
        }

        public static string Export2File_field_aliases_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59059), resourceCulture);
            }
        }

        public static string Export2File_field_aliases_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58431), resourceCulture);
            }
        }

        public static string Export2File_fields_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61375), resourceCulture);
            }
        }

        public static string Export2File_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58262), resourceCulture);
            }
        }

        public static string Export2File_fields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61609), resourceCulture);
            }
        }

        public static string Export2File_in_table_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57547), resourceCulture);
            }
        }

        public static string Export2File_in_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63733), resourceCulture);
            }
        }

        public static string Export2File_in_table_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60020), resourceCulture);
            }
        }

        public static string Export2File_open_file_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59214), resourceCulture);
            }
        }

        public static string Export2File_open_file_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61837), resourceCulture);
            }
        }

        public static string Export2File_out_file_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63241), resourceCulture);
            }
        }

        public static string Export2File_out_file_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59851), resourceCulture);
            }
        }

        public static string Export2File_out_file_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58077), resourceCulture);
            }
        }
        
        public static string Export2Gpx_fields_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63267), resourceCulture);
            }
        }

        public static string Export2Gpx_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63661), resourceCulture);
            }
        }
        
        public static string Export2Gpx_fields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63664), resourceCulture);
            }
        }
        
        public static string Export2Gpx_geometry_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60199), resourceCulture);
            }
        }

        public static string Export2Gpx_geometry_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62307), resourceCulture);
            }
        }

        public static string Export2Gpx_geometry_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58757), resourceCulture);
            }
        }

        public static string Export2Gpx_keep_additional_attributes_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61781), resourceCulture);
            }
        }
    }
}
