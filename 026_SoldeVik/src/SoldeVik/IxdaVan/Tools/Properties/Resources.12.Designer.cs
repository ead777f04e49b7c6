namespace SoldeVik.IxdaVan.Tools.Properties {
    using global::IxdaVan;
    using global::System.Reflection;

    
    internal partial class Resources {
        
        public static string LocalizedText0110 {
            get {
                return ResourceManager.GetString("Import_Installer_fGDB_Rules_Tool.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText0210 {
            get {
                return ResourceManager.GetString("SoldeVik_-_Import_Installer_fGDB_Rules_Tool.label", resourceCulture);
            }
        }
        
        public static string LocalizedText0310 {
            get {
                return ResourceManager.GetString("Import_Installer_fGDB_Rules_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText0410 {
            get {
                return ResourceManager.GetString("Import_Installer_fGDB_Rules_Tool.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText0510 {
            get {
                return ResourceManager.GetString("DataTransferValidation_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText0610 {
            get {
                return ResourceManager.GetString("Import_Installer_fGDB_Workspace.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText0710 {
            get {
                return ResourceManager.GetString("Import_Installer_fGDB_Workspace.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText0810 {
            get {
                return ResourceManager.GetString("Import_Installer_fGDB_Workspace.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText0910 {
            get {
                return ResourceManager.GetString("Convert_Things.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText1010 {
            get {
                return ResourceManager.GetString("IxdaVan_-_Convert_Geodatabase_Geometry", resourceCulture);
            }
        }
        
        public static string LocalizedText1110 {
            get {
                return ResourceManager.GetString("Convert_Things.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText1210 {
            get {
                return ResourceManager.GetString("Convert_Things.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText1310 {
            get {
                return ResourceManager.GetString("GEOMETRY_TYPE_COMPLIANCE_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText1410 {
            get {
                return ResourceManager.GetString("U3DToPoly_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText1510 {
            get {
                return ResourceManager.GetString("U3DToPoly_Tool.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText1610 {
            get {
                return ResourceManager.GetString("U3DToPoly_Tool.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText1710 {
            get {
                return ResourceManager.GetString("Remove_Subtype_Tool.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText1810 {
            get {
                return ResourceManager.GetString("Remove_Subtype_Tool.label", resourceCulture);
            }
        }
        
        public static string LocalizedText1910 {
            get {
                return ResourceManager.GetString("Remove_Subtype_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText2010 {
            get {
                return ResourceManager.GetString("Document_Tracker.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText2110 {
            get {
                return ResourceManager.GetString("SoldeVik_CAD_Document_Tracker_(2.8D)", resourceCulture);
            }
        }
        
        public static string LocalizedText2210 {
            get {
                return ResourceManager.GetString("Document_Tracker.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText2310 {
            get {
                return ResourceManager.GetString("Document_Tracker.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText2410 {
            get {
                return ResourceManager.GetString("Export_Installer_fGDB_Rules_Tool.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText2510 {
            get {
                return ResourceManager.GetString("SoldeVik_-_Export_Installer_fGDB_Rules_Tool.label", resourceCulture);
            }
        }
        
        public static string LocalizedText2610 {
            get {
                return ResourceManager.GetString("Export_Installer_fGDB_Rules_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText2710 {
            get {
                return ResourceManager.GetString("Export_Installer_fGDB_Rules_Tool.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText2810 {
            get {
                return ResourceManager.GetString("Export_Installer_fGDB_Workspace.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText2910 {
            get {
                return ResourceManager.GetString("Export_Installer_fGDB_Workspace.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText3010 {
            get {
                return ResourceManager.GetString("Export_Installer_fGDB_Workspace.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText3110 {
            get {
                return ResourceManager.GetString("MosaicRasterStats_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText3210 {
            get {
                return ResourceManager.GetString("REMOVE_PD_ATTACH_TOOL.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText3310 {
            get {
                return ResourceManager.GetString("SoldeVik_-_REMOVE_PD_ATTACH_TOOL.Label", resourceCulture);
            }
        }
        
        public static string LocalizedText3410 {
            get {
                return ResourceManager.GetString("REMOVE_PD_ATTACH_TOOL.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText3510 {
            get {
                return ResourceManager.GetString("REMOVE_PD_ATTACH_TOOL.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText3610 {
            get {
                return ResourceManager.GetString("Relationship_Class_Exporter.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText3710 {
            get {
                return ResourceManager.GetString("IxdaVan_-_Relationship_Class_Exporter", resourceCulture);
            }
        }
        
        public static string LocalizedText3810 {
            get {
                return ResourceManager.GetString("Export_Installer_fGDB_Workspace.Name1", resourceCulture);
            }
        }
        
        public static string LocalizedText3910 {
            get {
                return ResourceManager.GetString("Export_Installer_csv_Workspace.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText4010 {
            get {
                return ResourceManager.GetString("MultipartToSinglepart_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText4110 {
            get {
                return ResourceManager.GetString("getCondition_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText4210 {
            get {
                return ResourceManager.GetString("ConvertCad_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText4310 {
            get {
                return ResourceManager.GetString("Convert_XpathCondition.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText4410 {
            get {
                return ResourceManager.GetString("Update_Installer_version_number_Tool.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText4510 {
            get {
                return ResourceManager.GetString("SoldeVik_-_Update_Installer_version_number_Tool.Label", resourceCulture);
            }
        }
        
        public static string LocalizedText4610 {
            get {
                return ResourceManager.GetString("Update_Installer_version_number_Tool.Description", resourceCulture);
            }
        }
        
        public static string LocalizedText4710 {
            get {
                return ResourceManager.GetString("Update_Installer_version_number_Tool.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText489 {
            get {
                return ResourceManager.GetString("Report_Evaluator.DisplayName", resourceCulture);
            }
        }
        
        public static string LocalizedText498 {
            get {
                return ResourceManager.GetString("Update_Installer_guiID_Tool.Name", resourceCulture);
            }
        }
        
        public static string LocalizedText507 {
            get {
                return ResourceManager.GetString("SoldeVik_-_Update_Installer_Guid_Tool.Label", resourceCulture);
            }
        }
        
        public static string LocalizedText516 {
            get {
                return ResourceManager.GetString("Update_Installer_guidID_Tool.Name", resourceCulture);
            }
        }
    }
}
