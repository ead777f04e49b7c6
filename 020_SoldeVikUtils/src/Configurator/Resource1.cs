/*
 * Exposes localized text entries as static read-only string properties, each of which passes its
 * own key literal and the shared resourceCulture to ResourceManager.GetString at the moment it is
 * read. Nothing is cached in these getters, so every read repeats the lookup and reflects whatever
 * resourceCulture holds at that time. The properties do not depend on one another and may be read
 * in any order. The only shared state is ResourceManager and resourceCulture, which every getter
 * uses unchanged, and each key literal is spelled exactly like its property name.
 */
namespace SoldeVik.Utils.Configurator {
    public partial class Resource {
        
        /// <summary>
        /// The literal passed to GetString, not the property name, decides which entry is fetched:
        /// renaming the property leaves the lookup intact, while changing the literal needs a
        /// matching entry in the resource file.
        /// </summary>
        public static string SmartAddDataConfig_ReplaceInTOCContextMenu_Description {
            get {
                // With the standard ResourceManager, a key missing from the requested culture
                // falls back through parent cultures to the neutral resources. A key missing
                // everywhere yields null rather than an exception, so callers get null text
                // instead of a failure.
                return ResourceManager.GetString("SmartAddDataConfig_ReplaceInTOCContextMenu_Description", resourceCulture);
            }
        }
        
        public static string SmartAddDataConfig_ReplaceInTOCContextMenu_DisplayName {
            get {
                // Passing resourceCulture as the second argument overrides the thread's current UI
                // culture for this lookup. When resourceCulture is null, the standard
                // ResourceManager uses the current UI culture instead.
                return ResourceManager.GetString("SmartAddDataConfig_ReplaceInTOCContextMenu_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter and the next differ only in key suffix, and each returns only its own entry,
        /// so copying one getter to make another means editing the literal too, or both properties
        /// return the same text.
        /// </summary>
        public static string SmoothingAlgorithm_Bezier {
            get {
                return ResourceManager.GetString("SmoothingAlgorithm_Bezier", resourceCulture);
            }
        }
        
        public static string SmoothingAlgorithm_BSplines {
            get {
                return ResourceManager.GetString("SmoothingAlgorithm_BSplines", resourceCulture);
            }
        }
        
        public static string SmoothPolylinesConfig_LevelOfDetail_Description {
            get {
                return ResourceManager.GetString("SmoothPolylinesConfig_LevelOfDetail_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolylinesConfig_LevelOfDetail_DisplayName {
            get {
                return ResourceManager.GetString("SmoothPolylinesConfig_LevelOfDetail_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Message, Name and Tooltip are separate entries, and each getter reads only its own key,
        /// so an empty or missing value for one leaves the others unaffected.
        /// </summary>
        public static string SmoothPolylinesConfig_Message {
            get {
                return ResourceManager.GetString("SmoothPolylinesConfig_Message", resourceCulture);
            }
        }
        
        public static string SmoothPolylinesConfig_Name {
            get {
                return ResourceManager.GetString("SmoothPolylinesConfig_Name", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal must stay identical to the resource entry's name character for character.
        /// Changing the spelling in the literal alone, or only in the resource file, makes the
        /// lookup miss and return null.
        /// </summary>
        public static string SmoothPolylinesConfig_SmothingAlgorithm_Description {
            get {
                return ResourceManager.GetString("SmoothPolylinesConfig_SmothingAlgorithm_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolylinesConfig_SmothingAlgorithm_DisplayName {
            get {
                return ResourceManager.GetString("SmoothPolylinesConfig_SmothingAlgorithm_DisplayName", resourceCulture);
            }
        }
        
        public static string SmoothPolylinesConfig_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolylinesConfig_Tooltip", resourceCulture);
            }
        }
        
        public static string SortFeaturesOrRecordsConfig_Message {
            get {
                return ResourceManager.GetString("SortFeaturesOrRecordsConfig_Message", resourceCulture);
            }
        }
        
        public static string SortFeaturesOrRecordsConfig_Name {
            get {
                return ResourceManager.GetString("SortFeaturesOrRecordsConfig_Name", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Description and DisplayName for the same setting are independent lookups. Nothing
        /// here ties them together, so either one can be present in a culture while the other falls
        /// back.
        /// </summary>
        public static string SortFeaturesOrRecordsConfig_SpatialSortMethod_Description {
            get {
                return ResourceManager.GetString("SortFeaturesOrRecordsConfig_SpatialSortMethod_Description", resourceCulture);
            }
        }
        
        public static string SortFeaturesOrRecordsConfig_SpatialSortMethod_DisplayName {
            get {
                return ResourceManager.GetString("SortFeaturesOrRecordsConfig_SpatialSortMethod_DisplayName", resourceCulture);
            }
        }
        
        public static string SortFeaturesOrRecordsConfig_Tooltip {
            get {
                return ResourceManager.GetString("SortFeaturesOrRecordsConfig_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Standard ResourceManager lookups are case-sensitive unless IgnoreCase is set, so the
        /// upper-case suffix in this key must match the entry's casing exactly.
        /// </summary>
        public static string SortOrder_ASCENDING {
            get {
                return ResourceManager.GetString("SortOrder_ASCENDING", resourceCulture);
            }
        }
        
        public static string SortOrder_DESCENDING {
            get {
                return ResourceManager.GetString("SortOrder_DESCENDING", resourceCulture);
            }
        }
        
        public static string SortOrder_NONE {
            get {
                return ResourceManager.GetString("SortOrder_NONE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Name and Description are joined here without an underscore, unlike the keys around it,
        /// so the literal must keep that joined form to reach the entry.
        /// </summary>
        public static string SpatialReference_NameDescription {
            get {
                return ResourceManager.GetString("SpatialReference_NameDescription", resourceCulture);
            }
        }
        
        public static string SpatialReference_NameDisplayName {
            get {
                return ResourceManager.GetString("SpatialReference_NameDisplayName", resourceCulture);
            }
        }
        
        public static string SpatialReference_Type_Geographic {
            get {
                return ResourceManager.GetString("SpatialReference_Type_Geographic", resourceCulture);
            }
        }
        
        public static string SpatialReference_Type_Projected {
            get {
                return ResourceManager.GetString("SpatialReference_Type_Projected", resourceCulture);
            }
        }
        
        /// <summary>
        /// An entry named Unknown is fetched like any other; the getter supplies no default text of
        /// its own, so an empty value in the resource file comes back as an empty string.
        /// </summary>
        public static string SpatialReference_Type_Unknown {
            get {
                return ResourceManager.GetString("SpatialReference_Type_Unknown", resourceCulture);
            }
        }
        
        public static string SpatialReference_TypeDescription {
            get {
                return ResourceManager.GetString("SpatialReference_TypeDescription", resourceCulture);
            }
        }
        
        public static string SpatialReference_TypeDisplayName {
            get {
                return ResourceManager.GetString("SpatialReference_TypeDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// These five getters differ only in key suffix. Adding another entry to this group needs
        /// both a getter here and a matching key in the resource file, since no lookup is built
        /// from a prefix at run time.
        /// </summary>
        public static string SpatialSortOrder_LL {
            get {
                return ResourceManager.GetString("SpatialSortOrder_LL", resourceCulture);
            }
        }
        
        public static string SpatialSortOrder_LR {
            get {
                return ResourceManager.GetString("SpatialSortOrder_LR", resourceCulture);
            }
        }
        
        public static string SpatialSortOrder_NONE {
            get {
                return ResourceManager.GetString("SpatialSortOrder_NONE", resourceCulture);
            }
        }
        
        public static string SpatialSortOrder_UL {
            get {
                return ResourceManager.GetString("SpatialSortOrder_UL", resourceCulture);
            }
        }
        
        public static string SpatialSortOrder_UR {
            get {
                return ResourceManager.GetString("SpatialSortOrder_UR", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike the DisplayName and Description pairs around it, this key has no suffix; it is
        /// fetched the same way and has no companion entry in this class.
        /// </summary>
        public static string SplitConfig_DetectChangeDirection {
            get {
                return ResourceManager.GetString("SplitConfig_DetectChangeDirection", resourceCulture);
            }
        }
        
        public static string SplitConfig_SplitMethod_Description {
            get {
                return ResourceManager.GetString("SplitConfig_SplitMethod_Description", resourceCulture);
            }
        }
        
        public static string SplitConfig_SplitMethod_DisplayName {
            get {
                return ResourceManager.GetString("SplitConfig_SplitMethod_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitConfig_SplitUsingSelectedFeatures_DisplayName {
            get {
                return ResourceManager.GetString("SplitConfig_SplitUsingSelectedFeatures_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitPolygonsConfig_Message {
            get {
                return ResourceManager.GetString("SplitPolygonsConfig_Message", resourceCulture);
            }
        }
        
        public static string SplitPolygonsConfig_Name {
            get {
                return ResourceManager.GetString("SplitPolygonsConfig_Name", resourceCulture);
            }
        }
        
        public static string SplitPolygonsConfig_SplitUsingSelectedFeatures_Description {
            get {
                return ResourceManager.GetString("SplitPolygonsConfig_SplitUsingSelectedFeatures_Description", resourceCulture);
            }
        }
        
        public static string SplitPolygonsConfig_Tooltip {
            get {
                return ResourceManager.GetString("SplitPolygonsConfig_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitPolygonsMethod_DrawingLayer {
            get {
                return ResourceManager.GetString("SplitPolygonsMethod_DrawingLayer", resourceCulture);
            }
        }
        
        public static string SplitPolygonsMethod_FeatureLayer {
            get {
                return ResourceManager.GetString("SplitPolygonsMethod_FeatureLayer", resourceCulture);
            }
        }
        
        /// <summary>
        /// Six SplitPolylineMethod_ getters follow. Each is a plain lookup with no validation, so a
        /// missing entry shows up only as null when the property is read.
        /// </summary>
        public static string SplitPolylineMethod_All {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_All", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_ChangeDirection {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_ChangeDirection", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_EqSegments {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_EqSegments", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_Intersections {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_Intersections", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_OtherLayer {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_OtherLayer", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_Segments {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_Segments", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethodChangeDirectionMethod_Any {
            get {
                return ResourceManager.GetString("SplitPolylineMethodChangeDirectionMethod_Any", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethodChangeDirectionMethod_Slope3D {
            get {
                return ResourceManager.GetString("SplitPolylineMethodChangeDirectionMethod_Slope3D", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key has no underscore separator. GetString matches the whole literal, so grouping
        /// by prefix is only a naming habit, not something the lookup relies on.
        /// </summary>
        public static string SplitPolylinesCaption {
            get {
                return ResourceManager.GetString("SplitPolylinesCaption", resourceCulture);
            }
        }
        
        public static string SplitPolylinesConfig_Name {
            get {
                return ResourceManager.GetString("SplitPolylinesConfig_Name", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text is returned verbatim. If the entry holds format placeholders, filling them is
        /// left to the caller, since nothing here applies string.Format.
        /// </summary>
        public static string SplitPolylinesConfig_SegmentCount_Description {
            get {
                return ResourceManager.GetString("SplitPolylinesConfig_SegmentCount_Description", resourceCulture);
            }
        }
        
        public static string SplitPolylinesConfig_SegmentCount_DisplayName {
            get {
                return ResourceManager.GetString("SplitPolylinesConfig_SegmentCount_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Because the value is fetched on every read, a caller that stores the returned string
        /// keeps the text of the culture in effect at that moment; later changes to resourceCulture
        /// do not update the stored copy.
        /// </summary>
        public static string SplitPolylinesConfig_SegmentLength_Description {
            get {
                return ResourceManager.GetString("SplitPolylinesConfig_SegmentLength_Description", resourceCulture);
            }
        }
    }
}
