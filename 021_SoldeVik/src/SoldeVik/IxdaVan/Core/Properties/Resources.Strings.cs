namespace SoldeVik.IxdaVan.Core.Properties
{
    public partial class Resources
    {
        public static string ERROR_DEFAULT_VALUE_GEN_FAILED
        {
            get { return ResourceManager.GetString("ERROR_DEFAULT_VALUE_GEN_FAILED", resourceCulture); }
        }

        public static string ExceptionMessageUnknownSpatialReference
        {
            get { return ResourceManager.GetString("ExceptionMessageUnknownSpatialReference", resourceCulture); }
        }

        public static string ExceptionMessageUnknownSpatialReferenceParamName
        {
            get { return ResourceManager.GetString("ExceptionMessageUnknownSpatialReferenceParamName", resourceCulture); }
        }

        public static string Expression_AbsFunctionDescription
        {
            get { return ResourceManager.GetString("Expression_AbsFunctionDescription", resourceCulture); }
        }

        public static string Expression_AtanFunctionDescription
        {
            get { return ResourceManager.GetString("Expression_AtanFunctionDescription", resourceCulture); }
        }

        public static string Expression_CosFunctionDescription
        {
            get { return ResourceManager.GetString("Expression_CosFunctionDescription", resourceCulture); }
        }

        public static string Expression_DateFunctionDescription
        {
            get { return ResourceManager.GetString("Expression_DateFunctionDescription", resourceCulture); }
        }

        public static string Expression_DayFunctionDescription
        {
            get { return ResourceManager.GetString("Expression_DayFunctionDescription", resourceCulture); }
        }

        public static string Expression_Error
        {
            get { return ResourceManager.GetString("Expression_Error", resourceCulture); }
        }

        public static string Expression_ExpFunctionDescription
        {
            get { return ResourceManager.GetString("Expression_ExpFunctionDescription", resourceCulture); }
        }

        public static string Expression_ExpressionType_Blob
        {
            get { return ResourceManager.GetString("Expression_ExpressionType_Blob", resourceCulture); }
        }

        public static string SelectedObjectsEnvironmentName
        {
            get { return ResourceManager.GetString("SelectedObjectsEnvironmentName", resourceCulture); }
        }

        public static string SettingDomainValuesFailedMessage
        {
            get { return ResourceManager.GetString("SettingDomainValuesFailedMessage", resourceCulture); }
        }

        public static string SoldeVikGPFieldsParameter_Description
        {
            get { return ResourceManager.GetString("SoldeVikGPFieldsParameter_Description", resourceCulture); }
        }

        public static string XtSprtialReferenceInfoMetersPerUnitLabel
        {
            get { return ResourceManager.GetString("XtSprtialReferenceInfoMetersPerUnitLabel", resourceCulture); }
        }

        public static string XtSprtialReferenceInfoRadiansPerUnitLabel
        {
            get { return ResourceManager.GetString("XtSprtialReferenceInfoRadiansPerUnitLabel", resourceCulture); }
        }

        public static string MapRasterBandToAttributeBoxTitleTemplate
        {
            get { return ResourceManager.GetString("MapRasterBandToAttributeBoxTitleTemplate", resourceCulture); }
        }

        public static string FolderFilterName
        {
            get { return ResourceManager.GetString("FolderFilterName", resourceCulture); }
        }

        public static string XtParameterDescriptionNoEditingTypeIsAvailableDesc
        {
            get { return ResourceManager.GetString("XtParameterDescriptionNoEditingTypeIsAvailableDesc", resourceCulture); }
        }

        public static string XtParameterDescriptionNoEditingTypeIsAvailable
        {
            get { return ResourceManager.GetString("XtParameterDescriptionNoEditingTypeIsAvailable", resourceCulture); }
        }

        public static string MessageInputOnlySupportedDirection
        {
            get { return ResourceManager.GetString("MessageInputOnlySupportedDirection", resourceCulture); }
        }

        /// <summary>
        ///   Texts of the exceptions and messages that the GeoRSS geometries raise.
        /// </summary>
        public static class Strings
        {
            public static class Exceptions
            {
                public const string ArgNotOfType = "The argument is not of the expected type.";
            }

            public static class Messages
            {
                public const string LinearRingNotClosed = "The linear ring is not closed.";

                public const string PolygonMissesExteriorRing = "The polygon has no exterior ring.";
            }
        }
    }
}
