/*
 * Supplies public string constants that name each tool and command. Most values simply repeat the
 * constant's own name, but five differ. DropFields holds "DeleteMultipleFields",
 * SplitOverlappingPolygons holds "DivideOverlappingAreas", and Table2Excel, Table2ExcelMultiple
 * and Table2File hold Export2Excel, Export2ExcelMultiple and Export2File. For those five, the
 * value, not the constant name, is what matches the HelpIds entry of the same name.
 */
namespace SoldeVik.IxdaVan.Tools.Utils
{
    /// <summary>
    /// Unlike HelpIds, this class is public. A public const is copied into every assembly that uses
    /// it when that assembly is compiled, so a changed value here does not reach an assembly until
    /// that assembly is rebuilt.
    /// </summary>
    public static class ToolNames
    {
        /// <summary>
        /// Entries run roughly in alphabetical order of the constant name, with exceptions such as
        /// AppendRasterZonalStatistics, AttractFeatures and RotatePointSymbols. Check the whole
        /// list for an existing name before adding one.
        /// </summary>
        public const string AddXYZ = "AddXYZ";
        public const string Aggregate = "Aggregate";
        public const string Aggregate2Table = "Aggregate2Table";
        public const string AggregateFeatures = "AggregateFeatures";
        public const string AlignPolygons = "AlignPolygons";
        public const string BuildThiessenPolygons = "BuildThiessenPolygons";
        public const string BuildConstrainedThiessenPolygons = "BuildConstrainedThiessenPolygons";
        public const string CalculateGeometry = "CalculateGeometry";
        public const string CenterLinesOutside = "CenterLinesOutside";
        public const string ConcaveHull = "ConcaveHull";
        public const string ConvertGridToContours = "ConvertGridToContours";
        public const string ConvertPolygonsToCenterLines = "ConvertPolygonsToCenterLines";
        public const string ConvexHull = "ConvexHull";
        public const string ConvexHullMultiple = "ConvexHullMultiple";
        public const string CalculatePolygonWidth = "CalculatePolygonWidth";
        public const string CreateFeatureClass = "CreateFeatureClass";
        public const string CreateTable = "CreateTable";
        public const string CreateFileGdb = "CreateFileGdb";
        public const string CreatePersonalGdb = "CreatePersonalGdb";
        public const string CreateFishnet = "CreateFishnet";
        public const string CreateFishnet_Hexagonal = "CreateFishnet_Hexagonal";
        public const string CreateFishnet_Rectangular = "CreateFishnet_Rectangular";
        public const string CreateGridFromContours = "CreateGridFromContours";
        public const string CreateGridFromPoints = "CreateGridFromPoints";
        public const string CreateIntersectionPoints = "CreateIntersectionPoints";
        public const string CreateRandomSamplingPoints = "CreateRandomSamplingPoints";
        /// <summary>
        /// Several names here, such as DefinitionQueryManager, DomainManager, FeatureReport and
        /// FindFeatures, have no HelpIds constant of the same name.
        /// </summary>
        public const string DefinitionQueryManager = "DefinitionQueryManager";
        public const string Density = "Density";
        public const string DispersePoints = "DispersePoints";
        public const string DomainManager = "DomainManager";
        /// <summary>
        /// The constant name and its value differ here. Code comparing against the string sees
        /// "DeleteMultipleFields", which is also the name of the HelpIds entry numbered 30031.
        /// </summary>
        public const string DropFields = "DeleteMultipleFields";
        public const string EliminateSlivers = "EliminateSlivers";
        public const string ExtractRasterValues = "ExtractRasterValues";
        public const string AppendRasterZonalStatistics = "AppendRasterZonalStatistics";
        public const string ExtractRasterZonalStatistics = "ExtractRasterZonalStatistics";
        public const string EraseFeatures = "EraseFeatures";
        public const string Export2Gpx = "Export2Gpx";
        public const string ExportDataToKML = "ExportDataToKML";
        public const string ExportDataToKMLMultiple = "ExportDataToKMLMultiple";
        public const string ExportDataToGeoRSS = "ExportDataToGeoRSS";
        public const string ExportCoordinates = "ExportCoordinates";
        public const string FeatureReport = "FeatureReport";
        public const string Features2Centroids = "Features2Centroids";
        public const string Features2Points = "Features2Points";
        public const string Features2Points_EqPointsInterval = "Features2Points_EqPointsInterval";
        public const string Features2Points_EqPointsNumber = "Features2Points_EqPointsNumber";
        public const string FeatureStatistics = "FeatureStatistics";
        public const string FeatureStatistics_AppendNewFields = "FeatureStatistics_AppendNewFields";
        public const string FeatureStatistics_OutputTable = "FeatureStatistics_OutputTable";
        public const string FeatureStatistics_OutputFeatureClass = "FeatureStatistics_OutputFeatureClass";
        public const string FillHoles = "FillHoles";
        public const string FindDuplicates = "FindDuplicates";
        public const string FindFeatures = "FindFeatures";
        public const string FindMultipartFeatures = "FindMultipartFeatures";
        public const string Frequency = "Frequency";
        public const string Graphics2Shapes = "Graphics2Shapes";
        public const string Identity = "Identity";
        public const string ImportFromGpx = "ImportFromGpx";
        public const string KMLImport = "KMLImport";
        public const string AttractFeatures = "AttractFeatures";
        public const string MapScaleManager = "MapScaleManager";
        public const string Multipart2Singlepart = "Multipart2Singlepart";
        public const string MultiRenaming = "MultiRenaming";
        public const string Near = "Near";
        public const string NearDirection = "NearDirection";
        public const string NearNewTable = "NearNewTable";
        public const string Points2Polygons = "Points2Polygons";
        public const string Points2Polylines = "Points2Polylines";
        public const string Polylines2Polygons = "Polylines2Polygons";
        public const string Polygons2Polylines = "Polygons2Polylines";
        public const string SimplifyPolygons = "SimplifyPolygons";
        public const string SimplifyPolylines = "SimplifyPolylines";
        public const string SmoothPolygons = "SmoothPolygons";
        public const string SmoothPolylines = "SmoothPolylines";
        public const string SortFeatures = "SortFeatures";
        /// <summary>
        /// The value differs from the constant name: "DivideOverlappingAreas" is also the name of
        /// HelpIds entry 31031.
        /// </summary>
        public const string SplitOverlappingPolygons = "DivideOverlappingAreas";
        public const string SplitPolygons = "SplitPolygons";
        public const string SplitPolylines = "SplitPolylines";
        public const string SplitLayerByAttributes = "SplitLayerByAttributes";
        public const string SquareOffPolygons = "SquareOffPolygons";
        public const string RotatePointSymbols = "RotatePointSymbols";
        /// <summary>
        /// These three constants hold Export2 values, matching the HelpIds entries Export2Excel
        /// (30042), Export2ExcelMultiple (31053) and Export2File (31025) rather than their own
        /// names.
        /// </summary>
        public const string Table2Excel = "Export2Excel";
        public const string Table2ExcelMultiple = "Export2ExcelMultiple";
        public const string Table2File = "Export2File";
        public const string EditWithExcel = "EditWithExcel";
        public const string ImportEditsFromExcel = "ImportEditsFromExcel";
        
        /// <summary>
        /// TableRestructure and ModifyTable are two distinct strings, and only ModifyTable has a
        /// HelpIds number (31055).
        /// </summary>
        public const string TableRestructure = "TableRestructure";
        public const string ModifyTable = "ModifyTable";
        
        public const string TableStatistics = "TableStatistics";
        public const string ExportTableTemplateToXlsx = "ExportTableTemplateToXlsx";
        public const string ThematicMapper = "ThematicMapper";
        public const string TransferConvertFeatures = "TransferConvertFeatures";
        public const string UpdatePolygonFeatures = "UpdatePolygonFeatures";

        /// <summary>
        /// From here to ToolNotifications, the names have no HelpIds constant of the same name. The
        /// exceptions are BatchEraseMetadata, BatchExportMetadataToHtml, ExtractMap and
        /// BuildWeightedThiessenPolygons.
        /// </summary>
        public const string ShowDirections = "ShowDirections";
        public const string ShowNodes = "ShowNodes";
        public const string ShowArea = "ShowArea";
        public const string ShowLength = "ShowLength";

        public const string StartEditingSelectedLayer = "StartEditingSelectedLayer";
        public const string OpenAttributeTable = "OpenAttributeTable";

        public const string ChangeDatasources = "ChangeDatasources";

        public const string GoTo = "GoTo";
        public const string GoToArcGISOnline = "GoToArcGISOnline";
        public const string LayerProperties = "LayerProperties";
        public const string IdentifyPro = "IdentifyPro";
        public const string UpdateNotification = "UpdateNotification";

        public const string MetadataEditor = "MetadataEditor";
        public const string BatchEraseMetadata = "BatchEraseMetadata";
        public const string BatchExportMetadataToHtml = "BatchExportMetadataToHtml";

        public const string SmartAddData = "SmartAddData";
        public const string AutoSave = "AutoSave";
        public const string ExtractMap = "ExtractMap";
        
        public const string ExtractMapOld = "ExtractMapOld";
        public const string MultipleMapLayouts = "MultipleMapLayouts";
        /// <summary>
        /// CreateFeatureClassOrTable is a string separate from CreateFeatureClass and CreateTable
        /// above, so a comparison against one does not match the others.
        /// </summary>
        public const string CreateFeatureClassOrTable = "CreateFeatureClassOrTable";
       
        public const string MxdInfo = "MxdInfo";
        public const string MessagesCenter = "MessagesCenter";

        /// <summary>
        /// BuildWeightedThiessenPolygons is declared here, away from BuildThiessenPolygons and
        /// BuildConstrainedThiessenPolygons near the top of the list.
        /// </summary>
        public const string BuildWeightedThiessenPolygons = "BuildWeightedThiessenPolygons";
        public const string ToolNotifications = "ToolNotifications";

        /// <summary>
        /// Prefix and suffix that are put around a tool name. For example, with "Near" the combined
        /// text is "SoldeVikGP_Near_xtp".
        /// </summary>
        public const string GpPrefix = "SoldeVikGP_";
        public const string GpSuffix = "_xtp";
    }
}
