namespace SoldeVik.IxdaVan.UI.Images
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ToolImages {

        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal ToolImages() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new System.Resources.ResourceManager(global::IxdaVan.StringLookup.Decrypt("", 63235), typeof(ToolImages).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static System.Drawing.Bitmap AddXYZ {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59847), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Aggregate {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61550), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap AlignPolygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59823), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap AttractFeatures {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60692), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap AutoRendering {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63043), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap AutoSaveMXD {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58290), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap BatchEraseMetadata {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59406), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap BatchExportMetadataToHtml {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60171), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap BuildConstrainedThiessenPolygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59844), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap BuildThiessenPolygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61561), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap BuildWeightedThiessenPolygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63195), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CalculateGeometry {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58661), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CalculatePolygonWidth {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59290), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CatalogPreview {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62406), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CenterLinesOutside {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62813), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ChangeDatasources {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61793), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ConcaveHull {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61296), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ConvertGridToContours {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62329), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ConvertPolygonsToCenterLines {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62993), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ConvexHull {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61578), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreateFeatureClass {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63599), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreateFileGeodatabase {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62455), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreateFishnet {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60331), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreateGridFromContours {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63544), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreateGridFromPoints {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63478), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreateIntersectionPoints {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58749), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreatePersonalGeodatabase {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58852), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreateRandomSamplingPoints {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62184), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CreateTable {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60355), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CustomizeIxdaVan {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59811), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DeleteDataset {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57513), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DeleteMultipleFields {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61029), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Density {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63620), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DispersePoints {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58064), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DispersePoints_ByClusterExpanded {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61180), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DispersePoints_ByClusterRandom {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60935), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DispersePoints_ByClusterRing {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58015), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DispersePoints_ByClusters {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62572), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DispersePoints_Randomly {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59316), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DispersePoints_Randomly1 {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62244), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DivideOverlappingAreas {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59358), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DivideOverlappingAreas_Interactive {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62616), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DomainManager {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62984), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DrillDownFeatureReport {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58170), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap EditWithExcel {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57609), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap EliminateSlivers {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61864), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap EraseFeatures {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63424), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Export2Excel {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57394), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Export2File {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57441), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Export2Gpx {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62597), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ExportCoordinates {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57717), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ExportDataToKML {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59533), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ExportDataToKMLMultiple {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61305), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ExportTableTemplateToXlsx {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63429), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ExtractMap {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57882), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ExtractRasterValues {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61837), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ExtractRasterZonalStatistics {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58643), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap EyeDropper {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58481), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FeatureReport {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59932), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FeatureReportWithRelates {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62916), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Features2Centroids {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63036), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Features2Points {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58317), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FeatureStatistics {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59526), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FillHoles {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62105), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FindDuplicates {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60784), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FindFeatures {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59979), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FindInCatalog {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62221), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FindMultipartFeatures {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63426), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap GoToArcGISEarth {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59466), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap GoToArcGISOnline {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63253), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap GoToGoogleEarth {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62457), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap GoToGoogleEarthWeb {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61922), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap GoToGoogleMaps {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59459), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap GoToMicrosoftLive {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60922), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap GoToOpenStreetMap {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58383), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Graphics2Shapes {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61719), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap IdentifyPro {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57481), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap IdentifyProOld {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63398), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Identity {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63277), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ImportEditsFromExcel {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62655), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ImportFromGpx {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58307), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap InteractiveOptions {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58610), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap KMLImport {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58627), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap LayerProperties {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58332), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MakeAllLayersSelectable {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61513), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MakeLayerSelectable {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61038), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MapScaleManager {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59893), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MessagesCenter {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57779), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MessagesNewSmall {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57725), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ModifyTable {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58926), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Multipart2Singlepart {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61883), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Multipart2SinglePart_ByComponents {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59224), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Multipart2SinglePart_ByParts {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58350), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MultiRenaming {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61055), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MxdInfo {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61188), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Near {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63640), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OpenFolderInExplorerCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58072), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OpenTable {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59217), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Points2Polygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63028), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Points2Polylines {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63357), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Polygons2Polylines {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59103), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Polylines2Polygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61862), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap RegisterIxdaVan {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57648), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap RotatePointSymbols {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60904), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SelectionsManager {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59687), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ShowArea {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58481), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ShowDefinitionQueryManagerCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57463), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ShowDirections {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63453), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ShowLength {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62644), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ShowNodes {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61109), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SimplifyFeatures_BendSimplify {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63560), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SimplifyFeatures_PointRemove {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61275), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SimplifyPolygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58156), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SimplifyPolylines {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59018), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SmoothFeatures_Bezier {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62656), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SmoothFeatures_BSplines {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61153), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SmoothPolygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63440), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SmoothPolylines {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63514), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SortFeatures {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59193), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SplitLayerByAttributes {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57559), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SplitPolygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61420), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SplitPolylines {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59106), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SquareOff_Interactive {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57682), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SquareOffPolygons {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58367), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap StartEditingFeatures {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59370), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap StartEditingLayer {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60730), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap TableStatistics {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63307), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ThematicMapper {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61926), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap TransferConvertFeatures {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63061), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap UpdatePolygonFeatures {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59050), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_BatchEditMetadataCommand {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59180), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_CopyLayerLabelsCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63427), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_CopyLayerPropertiesCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59104), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_CopyLayerSymbologyCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63018), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_EditMetadataCommand {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57431), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_FindDocumentsCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59361), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_MultipleLayoutsDockableWindowCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57884), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_MultipleLayoutsDockableWindowCmdMany {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57693), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_OpenTableInDockableWindow {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 63223), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_OpenTableInForm {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58462), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_PasteLayerPropertiesCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62584), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_SmartAddDataCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58211), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_SyncMetadataCommand {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61917), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_ToggleDefinitionQueryCmd {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58177), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SoldeVik_ViewMetadataCommand {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58202), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap IxdaVanAbout {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60250), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap IxdaVanHelp {
            get {
                object obj = ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61271), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
