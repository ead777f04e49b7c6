/*
 * Exposes localized text entries as static read-only string properties, each of which looks up one
 * resource entry by a fixed key through the class's ResourceManager, using the culture held in
 * resourceCulture. Nothing is stored in this code, so every property read makes a new GetString
 * call, and a change to resourceCulture shows up on the next read. Each key literal is identical
 * to the name of the property that requests it, so the property name, the key and the entry in the
 * resource file must stay in step. The properties are independent of one another and can be read
 * in any order.
 */
namespace BriteTra.Resources {
    public partial class Resource {

        /// <summary>
        /// GetString returns null when the resource set loads but has no entry with this key in the
        /// requested culture or any of its fallbacks, so callers must handle a null result; it
        /// throws MissingManifestResourceException only when no usable resource set can be found at
        /// all.
        /// </summary>
        public static string SplitOverlappingPolygonsExecutor_FixGeometryFailed {
            get {
                // When resourceCulture is null, GetString uses the current thread's
                // CurrentUICulture. Otherwise it walks the culture's parent chain for this one
                // key: with fr-CA requested and no fr-CA entry, it tries fr and then the neutral
                // resources.
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_FixGeometryFailed", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_HolesUnsupported {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_HolesUnsupported", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_InfiniteCycle {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_InfiniteCycle", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_InternalError {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_InternalError", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_MultiEmbedding {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_MultiEmbedding", resourceCulture);
            }
        }

        /// <summary>
        /// The key must match the resource entry's name exactly. ResourceManager compares names
        /// case-sensitively unless IgnoreCase is set on it, so a lookup with the first letter
        /// lowercased would return null here.
        /// </summary>
        public static string SplitOverlappingPolygonsExecutor_Overflow {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_Overflow", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_PreventCycling {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_PreventCycling", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_RecursiveEmbedding {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_RecursiveEmbedding", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_SelfIntersection {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_SelfIntersection", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_SplittingFeatures {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_SplittingFeatures", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_TooBigGeometry {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_TooBigGeometry", resourceCulture);
            }
        }

        public static string SplitOverlappingPolygonsExecutor_UnsupportedIntersection {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygonsExecutor_UnsupportedIntersection", resourceCulture);
            }
        }

        /// <summary>
        /// The key uses the spelling Sptial, exactly as the property name does. Changing the
        /// spelling in this literal without changing the resource entry's name would make the
        /// getter return null.
        /// </summary>
        public static string SptialReferenceCoordinateSystemLabel {
            get {
                return ResourceManager.GetString("SptialReferenceCoordinateSystemLabel", resourceCulture);
            }
        }

        public static string SptialReferenceGeographicTypeLabel {
            get {
                return ResourceManager.GetString("SptialReferenceGeographicTypeLabel", resourceCulture);
            }
        }

        public static string SptialReferenceName {
            get {
                return ResourceManager.GetString("SptialReferenceName", resourceCulture);
            }
        }

        public static string SptialReferenceProjectedTypeLabel {
            get {
                return ResourceManager.GetString("SptialReferenceProjectedTypeLabel", resourceCulture);
            }
        }

        public static string SptialReferenceTypeLabel {
            get {
                return ResourceManager.GetString("SptialReferenceTypeLabel", resourceCulture);
            }
        }

        public static string SptialReferenceUnknownTypeLabel {
            get {
                return ResourceManager.GetString("SptialReferenceUnknownTypeLabel", resourceCulture);
            }
        }

        /// <summary>
        /// This class keeps no cached copy of the result, so reading the property inside a loop
        /// repeats the lookup each time. ResourceManager caches the resource sets it has loaded, so
        /// a repeated read does not reload the resource files.
        /// </summary>
        public static string StartEditing_Error_SaveEdits {
            get {
                return ResourceManager.GetString("StartEditing_Error_SaveEdits", resourceCulture);
            }
        }

        public static string StartEditing_Error_StartEditing {
            get {
                return ResourceManager.GetString("StartEditing_Error_StartEditing", resourceCulture);
            }
        }

        public static string StartEditing_Question_SaveEdits {
            get {
                return ResourceManager.GetString("StartEditing_Question_SaveEdits", resourceCulture);
            }
        }

        public static string StartEditingFeaturesCmd_Info_Locked {
            get {
                return ResourceManager.GetString("StartEditingFeaturesCmd_Info_Locked", resourceCulture);
            }
        }

        public static string StartEditingFeaturesCmd_Info_NoEditableDatasets {
            get {
                return ResourceManager.GetString("StartEditingFeaturesCmd_Info_NoEditableDatasets", resourceCulture);
            }
        }

        public static string StartEditingFeaturesCmd_Info_NoSelection {
            get {
                return ResourceManager.GetString("StartEditingFeaturesCmd_Info_NoSelection", resourceCulture);
            }
        }

        public static string StartEditingFeaturesCmd_Info_ReadOnly {
            get {
                return ResourceManager.GetString("StartEditingFeaturesCmd_Info_ReadOnly", resourceCulture);
            }
        }

        public static string StartEditingFeaturesCmd_Info_TooManyWorkspaces {
            get {
                return ResourceManager.GetString("StartEditingFeaturesCmd_Info_TooManyWorkspaces", resourceCulture);
            }
        }

        public static string StartEditingLayerCmd_Info_Dataset_Is_Locked {
            get {
                return ResourceManager.GetString("StartEditingLayerCmd_Info_Dataset_Is_Locked", resourceCulture);
            }
        }

        public static string StartEditingLayerCmd_Info_Dataset_Is_Read_Only {
            get {
                return ResourceManager.GetString("StartEditingLayerCmd_Info_Dataset_Is_Read_Only", resourceCulture);
            }
        }

        public static string StartEditingLayerCmd_TableNotVersioned {
            get {
                return ResourceManager.GetString("StartEditingLayerCmd_TableNotVersioned", resourceCulture);
            }
        }

        public static string StartEditingSelectedFeaturesCmd_Caption {
            get {
                return ResourceManager.GetString("StartEditingSelectedFeaturesCmd_Caption", resourceCulture);
            }
        }

        public static string StartEditingSelectedFeaturesCmd_Message {
            get {
                return ResourceManager.GetString("StartEditingSelectedFeaturesCmd_Message", resourceCulture);
            }
        }

        public static string StartEditingSelectedFeaturesCmd_Tooltip {
            get {
                return ResourceManager.GetString("StartEditingSelectedFeaturesCmd_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// A new entry follows the same pattern: a static property whose getter passes its own name
        /// as the key and resourceCulture as the culture, plus a matching entry in each resource
        /// file that should supply the text.
        /// </summary>
        public static string SummaryAdd2CurrentMap {
            get {
                return ResourceManager.GetString("SummaryAdd2CurrentMap", resourceCulture);
            }
        }

        public static string SummaryAllLayers {
            get {
                return ResourceManager.GetString("SummaryAllLayers", resourceCulture);
            }
        }

        public static string SummaryAllSelectedLayers {
            get {
                return ResourceManager.GetString("SummaryAllSelectedLayers", resourceCulture);
            }
        }

        public static string SummaryAllVisibleFLayers {
            get {
                return ResourceManager.GetString("SummaryAllVisibleFLayers", resourceCulture);
            }
        }

        public static string SummaryBoundaries {
            get {
                return ResourceManager.GetString("SummaryBoundaries", resourceCulture);
            }
        }

        public static string SummaryChoosenLayer {
            get {
                return ResourceManager.GetString("SummaryChoosenLayer", resourceCulture);
            }
        }

        public static string SummaryClipFeatures {
            get {
                return ResourceManager.GetString("SummaryClipFeatures", resourceCulture);
            }
        }

        public static string SummaryCopyData {
            get {
                return ResourceManager.GetString("SummaryCopyData", resourceCulture);
            }
        }

        public static string SummaryCreateSpatialIndex {
            get {
                return ResourceManager.GetString("SummaryCreateSpatialIndex", resourceCulture);
            }
        }

        public static string SummaryCurrentExtent {
            get {
                return ResourceManager.GetString("SummaryCurrentExtent", resourceCulture);
            }
        }

        public static string SummaryDataSource {
            get {
                return ResourceManager.GetString("SummaryDataSource", resourceCulture);
            }
        }

        public static string SummaryDocumentPath {
            get {
                return ResourceManager.GetString("SummaryDocumentPath", resourceCulture);
            }
        }

        public static string SummaryExtractionArea {
            get {
                return ResourceManager.GetString("SummaryExtractionArea", resourceCulture);
            }
        }

        public static string SummaryOnlyIfIndexExists {
            get {
                return ResourceManager.GetString("SummaryOnlyIfIndexExists", resourceCulture);
            }
        }

        public static string SummaryOpenNewSession {
            get {
                return ResourceManager.GetString("SummaryOpenNewSession", resourceCulture);
            }
        }

        public static string SummaryOutputFormat {
            get {
                return ResourceManager.GetString("SummaryOutputFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Each output-format text is a separate key, and fallback is resolved per key. A culture's
        /// resource file can therefore provide one of these entries while the others fall back to
        /// the neutral text.
        /// </summary>
        public static string SummaryOutputFormatFGDB {
            get {
                return ResourceManager.GetString("SummaryOutputFormatFGDB", resourceCulture);
            }
        }

        public static string SummaryOutputFormatPGDB {
            get {
                return ResourceManager.GetString("SummaryOutputFormatPGDB", resourceCulture);
            }
        }

        public static string SummaryOutputFormatShapeFile {
            get {
                return ResourceManager.GetString("SummaryOutputFormatShapeFile", resourceCulture);
            }
        }

        public static string SummaryOutputSpatialReference {
            get {
                return ResourceManager.GetString("SummaryOutputSpatialReference", resourceCulture);
            }
        }

        public static string SummaryOutputStorage {
            get {
                return ResourceManager.GetString("SummaryOutputStorage", resourceCulture);
            }
        }

        public static string SummaryPolygonalGraphics {
            get {
                return ResourceManager.GetString("SummaryPolygonalGraphics", resourceCulture);
            }
        }

        public static string SummaryProjectOutputData {
            get {
                return ResourceManager.GetString("SummaryProjectOutputData", resourceCulture);
            }
        }
    }
}
