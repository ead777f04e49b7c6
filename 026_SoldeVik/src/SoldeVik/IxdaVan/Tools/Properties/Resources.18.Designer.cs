namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {
        
        public static string LocalizedString016 {
            get {
                return ResourceManager.GetString("Class_Feature_MatrixRowDomain_BaseFeatureAlias", resourceCulture);
            }
        }
        
        public static string LocalizedString026 {
            get {
                return ResourceManager.GetString("Class_Feature_MatrixRowDomain_BaseFeatureClassAlias", resourceCulture);
            }
        }
        
        public static string LocalizedString036 {
            get {
                return ResourceManager.GetString("Class_Feature_MatrixRowDomain_RelatedFeatureAlias", resourceCulture);
            }
        }
        
        public static string LocalizedString046 {
            get {
                return ResourceManager.GetString("Class_Feature_MatrixRowDomain_RelatedFeatureLayerAlias", resourceCulture);
            }
        }
        
        public static string LocalizedString056 {
            get {
                return ResourceManager.GetString("Classification_Criteria_Extents_MaxX_field", resourceCulture);
            }
        }
        
        public static string LocalizedString066 {
            get {
                return ResourceManager.GetString("Classification_Criteria_Extents_MaxY_field", resourceCulture);
            }
        }
        
        public static string LocalizedString076 {
            get {
                return ResourceManager.GetString("Classification_Criteria_Extents_MinX_field", resourceCulture);
            }
        }
        
        public static string LocalizedString086 {
            get {
                return ResourceManager.GetString("Classification_Criteria_Extents_MinY_field", resourceCulture);
            }
        }
        
        public static string LocalizedString096 {
            get {
                return ResourceManager.GetString("Classification_Criteria_ShapeType_PointGeometry_field", resourceCulture);
            }
        }
        
        public static string LocalizedString106 {
            get {
                return ResourceManager.GetString("Classification_Criteria_ShapeType_PointZ_field", resourceCulture);
            }
        }
        
        public static string LocalizedString116 {
            get {
                return ResourceManager.GetString("Classification_Criteria_hasMetadata_aliasName", resourceCulture);
            }
        }
        
        public static string LocalizedString126 {
            get {
                return ResourceManager.GetString("Classification_Criteria_hasMetadata_description", resourceCulture);
            }
        }
        
        public static string LocalizedString136 {
            get {
                return ResourceManager.GetString("Classification_Criteria_hasMetadata_field_Shapefile", resourceCulture);
            }
        }
        
        public static string LocalizedString146 {
            get {
                return ResourceManager.GetString("Classification_Criteria_hasMetadata_valueListInvalidAliasName", resourceCulture);
            }
        }
        
        public static string LocalizedString156 {
            get {
                return ResourceManager.GetString("Classification_Criteria_hasMetadata_valueListInvalidDescription", resourceCulture);
            }
        }
        
        public static string LocalizedString166 {
            get {
                return ResourceManager.GetString("Classification_Criteria_hasMetadata_valueListValidAliasName", resourceCulture);
            }
        }
        
        public static string LocalizedString176 {
            get {
                return ResourceManager.GetString("Classification_Criteria_hasMetadata_valueListValidDescription", resourceCulture);
            }
        }
        
        public static string LocalizedString186 {
            get {
                return ResourceManager.GetString("Classification_Criteria_itemType_Geodatabase_field", resourceCulture);
            }
        }
        
        public static string LocalizedString196 {
            get {
                return ResourceManager.GetString("Classification_Criteria_itemType_Shapefile_field", resourceCulture);
            }
        }
        
        public static string LocalizedString206 {
            get {
                return ResourceManager.GetString("Classification_Criteria_modified_field", resourceCulture);
            }
        }
        
        public static string LocalizedString216 {
            get {
                return ResourceManager.GetString("Classification_Criteria_pubish_instructions", resourceCulture);
            }
        }
        
        public static string LocalizedString226 {
            get {
                return ResourceManager.GetString("Classification_Criteria_related_description", resourceCulture);
            }
        }
        
        public static string LocalizedString236 {
            get {
                return ResourceManager.GetString("Classification_Criteria_related_name", resourceCulture);
            }
        }
        
        public static string LocalizedString246 {
            get {
                return ResourceManager.GetString("Classification_Criteria_related_tags", resourceCulture);
            }
        }
        
        public static string LocalizedString256 {
            get {
                return ResourceManager.GetString("Classification_Criteria_result_name", resourceCulture);
            }
        }
        
        public static string LocalizedString266 {
            get {
                return ResourceManager.GetString("Classification_Criteria_result_path", resourceCulture);
            }
        }
        
        public static string LocalizedString276 {
            get {
                return ResourceManager.GetString("Classification_Criteria_spatialIndex_NONE_Access", resourceCulture);
            }
        }
        
        public static string LocalizedString286 {
            get {
                return ResourceManager.GetString("Classification_Criteria_spatialIndex_NONE_Legacy", resourceCulture);
            }
        }
        
        public static string LocalizedString296 {
            get {
                return ResourceManager.GetString("Classification_Criteria_table_rows_field", resourceCulture);
            }
        }
        
        public static string LocalizedString306 {
            get {
                return ResourceManager.GetString("Classification_Entries_unknown", resourceCulture);
            }
        }
        
        public static string LocalizedString316 {
            get {
                return ResourceManager.GetString("Content_Plan_Name", resourceCulture);
            }
        }
        
        public static string LocalizedString326 {
            get {
                return ResourceManager.GetString("FolderDescriptionFieldName", resourceCulture);
            }
        }
        
        public static string LocalizedString336 {
            get {
                return ResourceManager.GetString("FolderNameFieldName", resourceCulture);
            }
        }
        
        public static string LocalizedString346 {
            get {
                return ResourceManager.GetString("FolderTypeFieldName", resourceCulture);
            }
        }
        
        public static string LocalizedString356 {
            get {
                return ResourceManager.GetString("LabelFromTags", resourceCulture);
            }
        }
        
        public static string LocalizedString366 {
            get {
                return ResourceManager.GetString("Messages_ErrorMessage_invalidValueOfInterest", resourceCulture);
            }
        }
        
        public static string LocalizedString376 {
            get {
                return ResourceManager.GetString("Messages_MetadataTagPanelController_FileValidityCheck", resourceCulture);
            }
        }
        
        public static string LocalizedString386 {
            get {
                return ResourceManager.GetString("Messages_MetadataTagPanelController_OpenMetadata", resourceCulture);
            }
        }
        
        public static string LocalizedString396 {
            get {
                return ResourceManager.GetString("Messages_PackageSettingsUIController_target_folder_isEmpty", resourceCulture);
            }
        }
        
        public static string LocalizedString406 {
            get {
                return ResourceManager.GetString("Messages_PackageSettingsUIController_targetdir_notExists", resourceCulture);
            }
        }
        
        public static string LocalizedString416 {
            get {
                return ResourceManager.GetString("PowerPoint_Validation", resourceCulture);
            }
        }
        
        public static string LocalizedString426 {
            get {
                return ResourceManager.GetString("Save_Metadata", resourceCulture);
            }
        }
        
        public static string LocalizedString436 {
            get {
                return ResourceManager.GetString("Select_a_Feature_Class", resourceCulture);
            }
        }
        
        public static string LocalizedString446 {
            get {
                return ResourceManager.GetString("Select_a_Feature_Layer", resourceCulture);
            }
        }
        
        public static string LocalizedString456 {
            get {
                return ResourceManager.GetString("Select_a_Table", resourceCulture);
            }
        }
        
        public static string LocalizedString466 {
            get {
                return ResourceManager.GetString("Select_a_Table_View", resourceCulture);
            }
        }
        
        public static string LocalizedString476 {
            get {
                return ResourceManager.GetString("LocalizedString476", resourceCulture);
            }
        }
    }
}
