#pragma warning disable 1591

namespace BriteTra.Resources {
    public partial class Resource {
        public static string SummarySelectedFeatures {
            get {
                return ResourceManager.GetString("SummarySelectedFeatures", resourceCulture);
            }
        }
        
        public static string SummaryStoragePath {
            get {
                return ResourceManager.GetString("SummaryStoragePath", resourceCulture);
            }
        }

        public static string TableNameHasInvalidCharacter {
            get {
                return ResourceManager.GetString("TableNameHasInvalidCharacter", resourceCulture);
            }
        }
        
        public static string TableNameHasInvalidStartingCharacter {
            get {
                return ResourceManager.GetString("TableNameHasInvalidStartingCharacter", resourceCulture);
            }
        }
        
        public static string TableNameIsSQLReservedWord {
            get {
                return ResourceManager.GetString("TableNameIsSQLReservedWord", resourceCulture);
            }
        }
        
        public static string TableTemplateToXlsxExecutor_DomainSheet {
            get {
                return ResourceManager.GetString("TableTemplateToXlsxExecutor_DomainSheet", resourceCulture);
            }
        }

        public static string TableTemplateToXlsxExecutor_ProcessingMessage {
            get {
                return ResourceManager.GetString("TableTemplateToXlsxExecutor_ProcessingMessage", resourceCulture);
            }
        }

        public static string TableTemplateToXlsxExecutor_Sheet {
            get {
                return ResourceManager.GetString("TableTemplateToXlsxExecutor_Sheet", resourceCulture);
            }
        }

        public static string TinLayerExtractError {
            get {
                return ResourceManager.GetString("TinLayerExtractError", resourceCulture);
            }
        }

        public static string ToggleDefinitionQueryCmd_Caption {
            get {
                return ResourceManager.GetString("ToggleDefinitionQueryCmd_Caption", resourceCulture);
            }
        }

        public static string ToggleDefinitionQueryCmd_Message {
            get {
                return ResourceManager.GetString("ToggleDefinitionQueryCmd_Message", resourceCulture);
            }
        }

        public static string ToggleDefinitionQueryCmd_Tooltip {
            get {
                return ResourceManager.GetString("ToggleDefinitionQueryCmd_Tooltip", resourceCulture);
            }
        }

        public static string TransferConvertCommandProcess {
            get {
                return ResourceManager.GetString("TransferConvertCommandProcess", resourceCulture);
            }
        }

        public static string Transforming_XML_Msg {
            get {
                return ResourceManager.GetString("Transforming_XML_Msg", resourceCulture);
            }
        }

        public static string TrueText {
            get {
                return ResourceManager.GetString("TrueText", resourceCulture);
            }
        }

        public static string Undefined {
            get {
                return ResourceManager.GetString("Undefined", resourceCulture);
            }
        }

        public static string UnitInplaceCalculator_IncompatibleSourceAndOutputUnits {
            get {
                return ResourceManager.GetString("UnitInplaceCalculator_IncompatibleSourceAndOutputUnits", resourceCulture);
            }
        }
        
        public static string UnitInplaceCalculator_NotSpecifiedOutputUnits {
            get {
                return ResourceManager.GetString("UnitInplaceCalculator_NotSpecifiedOutputUnits", resourceCulture);
            }
        }
        
        public static string UnitInplaceCalculator_NotSpecifiedSourceUnits {
            get {
                return ResourceManager.GetString("UnitInplaceCalculator_NotSpecifiedSourceUnits", resourceCulture);
            }
        }
        
        public static string UnknownException {
            get {
                return ResourceManager.GetString("UnknownException", resourceCulture);
            }
        }
        
        public static string UnsupportedGeometryType {
            get {
                return ResourceManager.GetString("UnsupportedGeometryType", resourceCulture);
            }
        }
        
        public static string UnsupportedOutFormat {
            get {
                return ResourceManager.GetString("UnsupportedOutFormat", resourceCulture);
            }
        }
        
        public static string UnsupportedPixelType {
            get {
                return ResourceManager.GetString("UnsupportedPixelType", resourceCulture);
            }
        }
        
        public static string VisibleLayers {
            get {
                return ResourceManager.GetString("VisibleLayers", resourceCulture);
            }
        }
        
        public static string WorkspaceIsBeingEdited {
            get {
                return ResourceManager.GetString("WorkspaceIsBeingEdited", resourceCulture);
            }
        }
        
        public static string SoldeVikMenu_Caption {
            get {
                return ResourceManager.GetString("SoldeVikMenu_Caption", resourceCulture);
            }
        }
        
        public static string SoldeVikMenu_Message {
            get {
                return ResourceManager.GetString("SoldeVikMenu_Message", resourceCulture);
            }
        }
        
        public static string SoldeVikMenu_ToolTip {
            get {
                return ResourceManager.GetString("SoldeVikMenu_ToolTip", resourceCulture);
            }
        }
        
        public static string IxdaVanHelpCmd_Caption {
            get {
                return ResourceManager.GetString("IxdaVanHelpCmd_Caption", resourceCulture);
            }
        }
        
        public static string IxdaVanHelpCmd_Message {
            get {
                return ResourceManager.GetString("IxdaVanHelpCmd_Message", resourceCulture);
            }
        }
        
        public static string IxdaVanHelpCmd_Tooltip {
            get {
                return ResourceManager.GetString("IxdaVanHelpCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string IxdaVanName {
            get {
                return ResourceManager.GetString("IxdaVanName", resourceCulture);
            }
        }

        public static string IxdaVanName_0 {
            get {
                return ResourceManager.GetString("IxdaVanName_0", resourceCulture);
            }
        }

                public static string XtSqlExpressionError_IncompatibleFieldTypes {
            get {
                return ResourceManager.GetString("XtSqlExpressionError_IncompatibleFieldTypes", resourceCulture);
            }
        }
        
        public static string XtSqlExpressionError_IncompatibleOperator {
            get {
                return ResourceManager.GetString("XtSqlExpressionError_IncompatibleOperator", resourceCulture);
            }
        }
        
        public static string XtSqlExpressionError_InvalidExpression {
            get {
                return ResourceManager.GetString("XtSqlExpressionError_InvalidExpression", resourceCulture);
            }
        }
        
        public static string XtSqlExpressionError_InvalidFieldName {
            get {
                return ResourceManager.GetString("XtSqlExpressionError_InvalidFieldName", resourceCulture);
            }
        }
        
        public static string XtSqlExpressionError_ValueIsMissing {
            get {
                return ResourceManager.GetString("XtSqlExpressionError_ValueIsMissing", resourceCulture);
            }
        }
        
        public static string XYCalculator_Error_UsupportedPointLocationType {
            get {
                return ResourceManager.GetString("XYCalculator_Error_UsupportedPointLocationType", resourceCulture);
            }
        }
        
        public static string XYCalculator_Message_CalculatingCoordsForMultipoints {
            get {
                return ResourceManager.GetString("XYCalculator_Message_CalculatingCoordsForMultipoints", resourceCulture);
            }
        }
        
        public static string XYCalculator_Message_CalculatingCoordsForPoints {
            get {
                return ResourceManager.GetString("XYCalculator_Message_CalculatingCoordsForPoints", resourceCulture);
            }
        }
        
        public static string XYCalculator_Message_CalculatingCoordsForPolygons {
            get {
                return ResourceManager.GetString("XYCalculator_Message_CalculatingCoordsForPolygons", resourceCulture);
            }
        }
        
        public static string XYCalculator_Message_CalculatingCoordsForPolylines {
            get {
                return ResourceManager.GetString("XYCalculator_Message_CalculatingCoordsForPolylines", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string ZFactorInvalid {
            get {
                return ResourceManager.GetString("ZFactorInvalid", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
