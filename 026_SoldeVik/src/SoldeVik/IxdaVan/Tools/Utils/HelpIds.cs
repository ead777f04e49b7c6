/*
 * Assigns a fixed integer to each tool or tool variant, held as compile-time constants in a static
 * class. The numbers fall into two blocks, one from 30001 and one from 31000. Declaration order
 * does not strictly follow the numbers: ImportFromGpx, the highest value, is on the last line, but
 * NearNewTable (31054) sits between Near and Frequency. The constant names line up with some
 * ToolNames values, such as DeleteMultipleFields and Export2Excel, though nothing in either class
 * ties the two together.
 */
namespace SoldeVik.IxdaVan.Tools.Utils
{
    /// <summary>
    /// Being internal and const, each value is copied at compile time into the code of this same
    /// assembly that uses it. The compiler does not check that two constants hold different
    /// numbers, so a new entry needs a number not already used anywhere in the class.
    /// </summary>
    internal static class HelpIds
    {
        /// <summary>
        /// The first block runs from 30001 to 30037 without gaps, one number per entry in
        /// declaration order.
        /// </summary>
        public const int EraseFeatures = 30001;
        public const int Points2Polygons = 30002;
        public const int Points2Polylines = 30003;
        public const int Polylines2Polygons = 30004;
        public const int TransferConvertFeatures = 30005;
        public const int CreatePersonalGdb = 30006;
        public const int ConvexHull = 30007;
        public const int CalculateLength = 30008;
        public const int CalculateArea = 30009;
        public const int AddXYZ = 30010;
        public const int AddLatLong = 30011;
        public const int UpdatePolygonFeatures = 30012;
        public const int Identity = 30013;
        public const int Multipart2Singlepart = 30014;
        public const int Polygons2Polylines = 30015;
        public const int Features2Points = 30016;
        /// <summary>
        /// Variants of one tool get their own numbers: Features2Points is 30016 and its two
        /// suffixed variants follow as 30017 and 30018.
        /// </summary>
        public const int Features2Points_EqPointsNumber = 30017;
        public const int Features2Points_EqPointsInterval = 30018;
        public const int Features2Centroids = 30019;
        public const int Export2Text = 30020;
        /// <summary>
        /// The BatchScript entries 30021 to 30024 are numbered separately from the entries they
        /// share a stem with: CalculateArea 30009, CalculateLength 30008, AddLatLong 30011 and
        /// AddXYZ 30010.
        /// </summary>
        public const int CalculateAreaBatchScript = 30021;
        public const int CalculateLengthBatchScript = 30022;
        public const int AddLatLongBatchScript = 30023;
        public const int Add_XYZ_BatchScript = 30024;
        public const int SmoothPolylines = 30025;
        public const int SplitPolylines = 30026;
        public const int ConvexHullMultiple = 30027;
        public const int CreateFileGdb = 30028;
        public const int ExportDataToKML = 30029;
        public const int SplitPolygons = 30030;
        public const int DeleteMultipleFields = 30031;
        public const int KMLImport = 30032;
        public const int CreateGridFromPoints = 30033;
        public const int CreateGridFromContours = 30034;
        public const int ConvertGridToContours = 30035;
        public const int FindDuplicates = 30036;
        public const int BuildThiessenPolygons = 30037;
        
        /// <summary>
        /// Numbering resumes at 30042 after 30037, so 30038 to 30041 are not assigned in this
        /// class. 30043 is the top of this block.
        /// </summary>
        public const int Export2Excel = 30042;
        public const int NearDirection = 30043;

        /// <summary>
        /// The second block starts at 31000 and mostly counts up by one in declaration order.
        /// </summary>
        public const int SplitLayerByAttributes = 31000;
        public const int ExtractRasterValues = 31001;

        public const int TableToHtml = 31002;
        public const int CreateIntersectionPoints = 31003;
        public const int ExtractRasterZonalStatistics = 31004;
        public const int CreateRandomSamplingPoints = 31005;
        public const int MultiRenaming = 31006;
        public const int Near = 31007;
        /// <summary>
        /// NearNewTable is declared beside Near (31007) but holds 31054, between
        /// Export2ExcelMultiple (31053) and ModifyTable (31055). Search the whole class, not just
        /// the neighbouring lines, before picking a new number.
        /// </summary>
        public const int NearNewTable = 31054;
        public const int Frequency = 31008;
        public const int DispersePoints = 31009;
        public const int SortFeatures = 31010;
        public const int FeatureStatistics = 31011;
        public const int SmoothPolygons = 31012;
        public const int SimplifyPolylines = 31013;
        public const int SimplifyPolygons = 31014;
        public const int EliminateSlivers = 31015;
        public const int ExportDataToGeoRSS = 31016;
        public const int ThematicMapper = 31017;

        public const int Density = 31018;
        public const int CreateFishnet = 31019;
        public const int CreateFishnet_Hexagonal = 31020;
        public const int CreateFishnet_Rectangular = 31021;
        public const int FeatureStatistics_AppendNewFields = 31022;
        public const int FeatureStatistics_OutputTable = 31023;
        public const int FeatureStatistics_OutputFeatureClass = 31024;
        public const int Export2File = 31025;
        public const int Aggregate = 31026;
        public const int CalculateGeometry = 31027;
        public const int TableStatistics = 31028;
        public const int ExtractMap = 31029;
        public const int ConcaveHull = 31030;
        public const int DivideOverlappingAreas = 31031;
        public const int ExportTableTemplateToXlsx = 31032;
        public const int BatchExportMetadataToHtml = 31033;
        public const int BatchEraseMetadata = 31034;
        public const int SquareOffPolygons = 31035;
        public const int ConvertPolygonsToCenterLines = 31036;
        public const int AppendRasterZonalStatistics = 31037;
        public const int AggregateFeatures = 31038;
        public const int Aggregate2Table = 31039;
        public const int AlignPolygons = 31040;
        public const int AttractFeatures = 31041;
        public const int CalculatePolygonWidth = 31042;
        public const int RotatePointSymbols = 31043;
        public const int CenterLinesOutside = 31044;
        /// <summary>
        /// 31045 is skipped between CenterLinesOutside (31044) and CreateFeatureClass (31046).
        /// </summary>
        public const int CreateFeatureClass = 31046;
        public const int CreateTable = 31047;
        public const int BuildWeightedThiessenPolygons = 31048;
        public const int BuildConstrainedThiessenPolygons = 31049;
        public const int ExportDataToKMLMultiple = 31050;
        public const int ExportCoordinates = 31051;
        public const int FillHoles = 31052;
        public const int Export2ExcelMultiple = 31053;
        public const int ModifyTable = 31055;
        public const int Export2Gpx = 31056;
        /// <summary>
        /// ImportFromGpx holds 31057, the largest value in the class.
        /// </summary>
        public const int ImportFromGpx = 31057;
    }
}
