namespace BriteTra.Resources
{
    public partial class Resource
    {
        public static string DocInfoPathNames
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59485), resourceCulture);
            }
        }

        public static string DocInfoRelativePath
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59328), resourceCulture);
            }
        }

        public static string DocInfoSummary
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 63510), resourceCulture);
            }
        }

        public static string DocInfoTags
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59343), resourceCulture);
            }
        }

        public static string DocInfoTitle
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 58754), resourceCulture);
            }
        }

        public static string DocPropertiesText
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59038), resourceCulture);
            }
        }

        public static string Done
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 63350), resourceCulture);
            }
        }

        public static string DropEmptyLayers
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 60121), resourceCulture);
            }
        }

        public static string DropFieldsCmd_NoFieldsToBeDeleted
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 61891), resourceCulture);
            }
        }

        public static string DropMultipleFieldsExecutor_DatasetIsBeingEdited
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 63433), resourceCulture);
            }
        }

        public static string DropMultipleFieldsExecutor_DeletingField
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 60263), resourceCulture);
            }
        }

        public static string DropMultipleFieldsExecutor_ReadonlyDataset
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 63075), resourceCulture);
            }
        }

        public static string EditWithExcelCmd_Caption
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 58703), resourceCulture);
            }
        }

        public static string EditWithExcelCmd_Message
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 61043), resourceCulture);
            }
        }

        public static string EditWithExcelCmd_OperationCanceled
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59945), resourceCulture);
            }
        }

        public static string EditWithExcelCmd_Tooltip
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 60589), resourceCulture);
            }
        }

        public static string Empty_XSL_Directory_Msg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 60520), resourceCulture);
            }
        }

        public static string EmptyFieldsList_Msg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62100), resourceCulture);
            }
        }

        public static string ErrorCannotOverwriteGeodatabase
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62972), resourceCulture);
            }
        }

        public static string ExcelActiveProcessRunningError
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62705), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_DatasetCannotBeExported
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 63370), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_DatasetCannotBeImported
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 58029), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_DateFieldValidationInputMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62798), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_DoubleFieldValidationInputMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 60161), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_ExportData
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 57536), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_FloatFieldValidationInputMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62667), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_Import_AnalyzingMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 61702), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_Import_DeletedRows
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62567), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_Import_InsertedOrUpdatedRows
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 60859), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_Int16FieldValidationInputMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 58579), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_Int32FieldValidationInputMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 61560), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_ObjectIdFieldValidationInputMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59119), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_TextFieldValidationInputMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 57487), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_ValidationReadOnlyErrorMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59481), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_ValidationReadOnlyErrorTitle
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62405), resourceCulture);
            }
        }

        public static string ExcelDataTransferManager_ValidationReadOnlyInputMsg
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 57580), resourceCulture);
            }
        }

        public static string ExcelInEditStateError
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59562), resourceCulture);
            }
        }

        public static string Executor_ValidatingParameters
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 57463), resourceCulture);
            }
        }

        public static string Export2Kml_IncorrectExtrudeValue
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 60368), resourceCulture);
            }
        }

        public static string Export2Kml_NoGeoTransformations
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 58723), resourceCulture);
            }
        }

        public static string Export2Kml_NoName
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62391), resourceCulture);
            }
        }

        public static string Export2Kml_UnsupportedSpatialReferenceType
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 58252), resourceCulture);
            }
        }

        public static string Export2KmlExecutor_ExportingTiles
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 58517), resourceCulture);
            }
        }

        public static string Export2KmlExecutor_NotSupportedLayer
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 63290), resourceCulture);
            }
        }

        public static string ExportAttributes_OperationCanceled
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 63702), resourceCulture);
            }
        }

        public static string ExportAttributes_OperationSuccessfullyCompleted
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 62551), resourceCulture);
            }
        }

        public static string ExportAttributesExecutor_Message
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 60025), resourceCulture);
            }
        }

        public static string ExportAttributesExecutor_ProjectionError
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 58237), resourceCulture);
            }
        }

        public static string ExportAttributesToExcelFileExecutor_ExcelWorkbookSheetName
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 59474), resourceCulture);
            }
        }

        public static string ExportAttributesToExcelFileExecutor_TooManyFieldsError
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 63293), resourceCulture);
            }
        }

        public static string ExportAttributesToExcelSupportedExcelVersionNotIstalled
        {
            get
            {
                return ResourceManager.GetString(IxdaVan.StringLookup.Decrypt("", 61759), resourceCulture);
            }
        }
    }
}
