namespace SoldeVik.Utils.Configurator
{
    using System;

    public partial class Resource
    {
        /// <summary>
        ///   Looks up a localized string similar to Perimeter, length etc. of polygons.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculations_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculations_Description", 57876), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work with polygons.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculations_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculations_DisplayName", 59306), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate area in acres.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculationsSet_AcresCalculation_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculationsSet_AcresCalculation_Description", 58278), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate acres.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculationsSet_AcresCalculation_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculationsSet_AcresCalculation_DisplayName", 61095), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate area.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculationsSet_AreaCalculation_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculationsSet_AreaCalculation_Description", 59124), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate area.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculationsSet_AreaCalculation_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculationsSet_AreaCalculation_DisplayName", 59959), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate area in hectares.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculationsSet_HectaresCalculation_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculationsSet_HectaresCalculation_Description", 60465), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate hectares.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculationsSet_HectaresCalculation_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculationsSet_HectaresCalculation_DisplayName", 59497), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate perimeter.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculationsSet_PerimeterCalculation_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculationsSet_PerimeterCalculation_Description", 62554), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate perimeter.
        /// </summary>
        public static string CalculateToolConfig_PolygonsCalculationsSet_PerimeterCalculation_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolygonsCalculationsSet_PerimeterCalculation_DisplayName", 63508), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Length etc. of polylines.
        /// </summary>
        public static string CalculateToolConfig_PolylinesCalculations_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolylinesCalculations_Description", 62612), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work with polylines.
        /// </summary>
        public static string CalculateToolConfig_PolylinesCalculations_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolylinesCalculations_DisplayName", 59624), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate length.
        /// </summary>
        public static string CalculateToolConfig_PolylinesCalculationsSet_CalculateLength_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolylinesCalculationsSet_CalculateLength_Description", 63718), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate length.
        /// </summary>
        public static string CalculateToolConfig_PolylinesCalculationsSet_CalculateLength_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolylinesCalculationsSet_CalculateLength_DisplayName", 60479), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The name of the field the calculated value wil be written to.
        /// </summary>
        public static string CalculateToolConfig_PolylinesCalculationsSet_FieldName_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolylinesCalculationsSet_FieldName_Description", 60800), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Measurement type.
        /// </summary>
        public static string CalculateToolConfig_PolylinesCalculationsSet_LengthMeasurementType_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolylinesCalculationsSet_LengthMeasurementType_Description", 62479), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Measurement type.
        /// </summary>
        public static string CalculateToolConfig_PolylinesCalculationsSet_LengthMeasurementType_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_PolylinesCalculationsSet_LengthMeasurementType_DisplayName", 59046), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calculate geometric properties of geometries in selected shape files.
        ///Calculation precision is defined by the display precision property of the selected field.
        ///You can choose to calculate: area size, perimeter, length in US acres, hectares, and miles or kilometers.
        ///
        ///To get area in hectares, just create a new field with type Double and Field Precision e.g. 15, Scale (Precision after the comma) e.g. 2.
        ///After running the tool you will get area widh precision 2.
        ///Example: {WITH precision 2. Area=997.31}
        ///Precis [rest of string was truncated]&quot;;.
        /// </summary>
        public static string CalculateToolConfig_ToolTip
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_ToolTip", 61986), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A warning will be written to console and log file if certain field exists.
        ///If the field does not exist - warning will not be thrown..
        /// </summary>
        public static string CalculateToolConfig_WarningIfFieldExists_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_WarningIfFieldExists_Description", 61407), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Warning if field exists.
        /// </summary>
        public static string CalculateToolConfig_WarningIfFieldExists_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CalculateToolConfig_WarningIfFieldExists_DisplayName", 63395), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To modify those values refer to the Options dialog..
        /// </summary>
        public static string CatalogPreviewConfig_Message
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CatalogPreviewConfig_Message", 60086), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Catalog preview.
        /// </summary>
        public static string CatalogPreviewConfig_Name
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CatalogPreviewConfig_Name", 63275), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enables configuration of received data..
        /// </summary>
        public static string CatalogPreviewConfig_Tooltip
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CatalogPreviewConfig_Tooltip", 61512), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To modify those values refer to the Options dialog..
        /// </summary>
        public static string CatalogWindowConfig_Message
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CatalogWindowConfig_Message", 61699), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Catalog window.
        /// </summary>
        public static string CatalogWindowConfig_Name
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CatalogWindowConfig_Name", 59729), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enables configuration of the catalog preview cofiguration..
        /// </summary>
        public static string CatalogWindowConfig_Tooltip
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CatalogWindowConfig_Tooltip", 58793), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hexagonal.
        /// </summary>
        public static string CellType_Hexagonal
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CellType_Hexagonal", 59097), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rectangular.
        /// </summary>
        public static string CellType_Rectangular
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("CellType_Rectangular", 63127), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Check opened document.
        /// </summary>
        public static string ChangeDatasourcesConfig_CheckOpenedDocumet_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_CheckOpenedDocumet_DisplayName", 61538), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fix broken document links.
        /// </summary>
        public static string ChangeDatasourcesConfig_DocumentFolder_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_DocumentFolder_DisplayName", 57895), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Will not check any open document at all (this will disable the following two checkboxes).
        /// </summary>
        public static string ChangeDatasourcesConfig_DontCheckDocument_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_DontCheckDocument_DisplayName", 58208), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fix broken links.
        /// </summary>
        public static string ChangeDatasourcesConfig_FixLinks_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_FixLinks_Description", 62939), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fix broken links.
        /// </summary>
        public static string ChangeDatasourcesConfig_FixLinks_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_FixLinks_DisplayName", 61894), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nesting depth.
        /// </summary>
        public static string ChangeDatasourcesConfig_FoldersNestingDepth_Description
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_FoldersNestingDepth_Description", 63627), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nesting depth.
        /// </summary>
        public static string ChangeDatasourcesConfig_FoldersNestingDepth_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_FoldersNestingDepth_DisplayName", 62745), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To modify those values refer to the Options dialog..
        /// </summary>
        public static string ChangeDatasourcesConfig_Message
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_Message", 61707), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Change datasources..
        /// </summary>
        public static string ChangeDatasourcesConfig_Name
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_Name", 57371), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document folder.
        /// </summary>
        public static string ChangeDatasourcesConfig_OriginalAndDocumentFolders_DisplayName
        {
            get
            {
                return ResourceManager.GetString(StringLookup.blr("ChangeDatasourcesConfig_OriginalAndDocumentFolders_DisplayName", 60510), resourceCulture);
            }
        }
    }
}
