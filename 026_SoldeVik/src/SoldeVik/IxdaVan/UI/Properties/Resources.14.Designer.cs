namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        public static string XtDomainManager_CodedValuesCodeColumn_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_CodedValuesCodeColumn_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_CodedValuesDescriptionColumn_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_CodedValuesDescriptionColumn_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_CodedValuesTextFilter_Description {
            get {
                return ResourceManager.GetString("XtDomainManager_CodedValuesTextFilter_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_CodedValuesTextFilter_Watermark {
            get {
                return ResourceManager.GetString("XtDomainManager_CodedValuesTextFilter_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_CodeValueOutOfRange {
            get {
                return ResourceManager.GetString("XtDomainManager_CodeValueOutOfRange", resourceCulture);
            }
        }
        
        public static string XtDomainManager_CopyCodedValues_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_CopyCodedValues_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_CutCodedValues_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_CutCodedValues_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Database_Label {
            get {
                return ResourceManager.GetString("XtDomainManager_Database_Label", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DatabasesInDocument {
            get {
                return ResourceManager.GetString("XtDomainManager_DatabasesInDocument", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DeleteAllDomain {
            get {
                return ResourceManager.GetString("XtDomainManager_DeleteAllDomain", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DeleteCodedValues_Description {
            get {
                return ResourceManager.GetString("XtDomainManager_DeleteCodedValues_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DeleteCodedValues_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_DeleteCodedValues_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DeleteConfirmation {
            get {
                return ResourceManager.GetString("XtDomainManager_DeleteConfirmation", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DeleteDomain_Description {
            get {
                return ResourceManager.GetString("XtDomainManager_DeleteDomain_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DeleteDomain_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_DeleteDomain_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Description_Description {
            get {
                return ResourceManager.GetString("XtDomainManager_Description_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Description_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_Description_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Description_Watermark {
            get {
                return ResourceManager.GetString("XtDomainManager_Description_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DisplayedDomainCount {
            get {
                return ResourceManager.GetString("XtDomainManager_DisplayedDomainCount", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Domain2Table_OK_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_Domain2Table_OK_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Domain2Table_ProgressMessage {
            get {
                return ResourceManager.GetString("XtDomainManager_Domain2Table_ProgressMessage", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Domain2Table_SuccessMessage {
            get {
                return ResourceManager.GetString("XtDomainManager_Domain2Table_SuccessMessage", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DomainTextFilter_Watermark {
            get {
                return ResourceManager.GetString("XtDomainManager_DomainTextFilter_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DomainType_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_DomainType_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DuplicatedCodeValue {
            get {
                return ResourceManager.GetString("XtDomainManager_DuplicatedCodeValue", resourceCulture);
            }
        }
        
        public static string XtDomainManager_DuplicatedDomainName {
            get {
                return ResourceManager.GetString("XtDomainManager_DuplicatedDomainName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_EditFilters_Description {
            get {
                return ResourceManager.GetString("XtDomainManager_EditFilters_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_EmptyCodeDescription {
            get {
                return ResourceManager.GetString("XtDomainManager_EmptyCodeDescription", resourceCulture);
            }
        }
        
        public static string XtDomainManager_EmptyCodeValue {
            get {
                return ResourceManager.GetString("XtDomainManager_EmptyCodeValue", resourceCulture);
            }
        }
        
        public static string XtDomainManager_EmptyDomainName {
            get {
                return ResourceManager.GetString("XtDomainManager_EmptyDomainName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_EmptyRangeMaxValue {
            get {
                return ResourceManager.GetString("XtDomainManager_EmptyRangeMaxValue", resourceCulture);
            }
        }
        
        public static string XtDomainManager_EmptyRangeMinValue {
            get {
                return ResourceManager.GetString("XtDomainManager_EmptyRangeMinValue", resourceCulture);
            }
        }
        
        public static string XtDomainManager_ErrorMessage {
            get {
                return ResourceManager.GetString("XtDomainManager_ErrorMessage", resourceCulture);
            }
        }
        
        public static string XtDomainManager_ExportDomain_Description {
            get {
                return ResourceManager.GetString("XtDomainManager_ExportDomain_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_ExportDomain_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_ExportDomain_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FieldType_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_FieldType_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_Add_Description {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_Add_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_Add_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_Add_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_Delete_Description {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_Delete_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_Delete_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_Delete_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_DomainDescription_Watermark {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_DomainDescription_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_DomainName_Watermark {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_DomainName_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_DomainOwner_Watermark {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_DomainOwner_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_DomainValue_Watermark {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_DomainValue_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_DomainValueDescription_Watermark {
            get {
                return ResourceManager.GetString("XtDomainManager_FilterEditor_DomainValueDescription_Watermark", resourceCulture);
            }
        }
    }
}
