/*
 * Exposes localized user-interface text as static read-only string properties of the partial
 * Resource class, one property per text. Every getter follows the same path: it passes an empty
 * string and an integer to StringLookup.blr, uses the result as the resource key, and asks
 * ResourceManager for that key under resourceCulture. Those two members are shared by all getters,
 * so changing resourceCulture changes what every property returns from the next read on. The
 * integer is the only thing that varies between getters, which makes it the real identity of each
 * text.
 */
namespace SoldeVik.Utils.Configurator {
    public partial class Resource {
        
        /// <summary>
        /// The property name plays no part in the lookup; renaming it keeps the same text, while
        /// changing the integer points it at a different key.
        /// </summary>
        public static string NearConfig_DatasetPath_FieldName_Description {
            get {
                // Nothing is cached, so each read repeats both the key computation and the
                // resource lookup and reflects resourceCulture at the moment of the call. The
                // value from GetString is returned as is, with no fallback text.
                return ResourceManager.GetString(StringLookup.blr("", 61909), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Distance, Fid and NearestPoint options each get their own DisplayName, Description
        /// and Add texts, each under its own integer, so one option's texts can be changed without
        /// touching another's.
        /// </summary>
        public static string NearConfig_Distance_Add_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59218), resourceCulture);
            }
        }
        
        public static string NearConfig_Distance_Add_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 61253), resourceCulture);
            }
        }
        
        public static string NearConfig_Distance_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 61683), resourceCulture);
            }
        }
        
        public static string NearConfig_Distance_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 58752), resourceCulture);
            }
        }
        
        /// <summary>
        /// Per-option field-name descriptions (Distance, Fid, DatasetPath, NearestPoint X and Y)
        /// each use a distinct integer. The single NearConfig_FieldName_DisplayName further down
        /// also has its own key.
        /// </summary>
        public static string NearConfig_Distance_FieldName_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 60875), resourceCulture);
            }
        }
        
        public static string NearConfig_Fid_Add_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62701), resourceCulture);
            }
        }
        
        public static string NearConfig_Fid_Add_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 60211), resourceCulture);
            }
        }
        
        public static string NearConfig_Fid_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59163), resourceCulture);
            }
        }
        
        public static string NearConfig_Fid_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62418), resourceCulture);
            }
        }
        
        public static string NearConfig_Fid_FieldName_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59283), resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike the descriptions above, no option prefix appears in this name; it still resolves
        /// through its own integer like every other getter.
        /// </summary>
        public static string NearConfig_FieldName_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62499), resourceCulture);
            }
        }
        
        /// <summary>
        /// Message, Name and ToolTip carry the top-level texts for the NearConfig group and follow
        /// the same lookup as the option texts.
        /// </summary>
        public static string NearConfig_Message {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62967), resourceCulture);
            }
        }
        
        public static string NearConfig_Name {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62709), resourceCulture);
            }
        }
        
        /// <summary>
        /// The X and Y variants of NearestPoint use separate integers; swapping the two numbers
        /// would swap the texts shown for the two coordinates.
        /// </summary>
        public static string NearConfig_NearestPoint_AddX_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 61354), resourceCulture);
            }
        }
        
        public static string NearConfig_NearestPoint_AddX_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 63036), resourceCulture);
            }
        }
        
        public static string NearConfig_NearestPoint_AddY_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62167), resourceCulture);
            }
        }
        
        public static string NearConfig_NearestPoint_AddY_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 60086), resourceCulture);
            }
        }
        
        /// <summary>
        /// NearestPoint has both option-level texts (Description, DisplayName) and per-axis ones
        /// (AddX, AddY, XFieldName, YFieldName), all resolved independently.
        /// </summary>
        public static string NearConfig_NearestPoint_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 63556), resourceCulture);
            }
        }
        
        public static string NearConfig_NearestPoint_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62658), resourceCulture);
            }
        }
        
        public static string NearConfig_NearestPoint_XFieldName_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 60095), resourceCulture);
            }
        }
        
        public static string NearConfig_NearestPoint_YFieldName_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 58251), resourceCulture);
            }
        }
        
        /// <summary>
        /// SearchRadius has top-level texts plus separate Units and Value texts, giving six keys in
        /// total for this option.
        /// </summary>
        public static string NearConfig_SearchRadius_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 58309), resourceCulture);
            }
        }
        
        public static string NearConfig_SearchRadius_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 61079), resourceCulture);
            }
        }
        
        public static string NearConfig_SearchRadius_Units_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 58684), resourceCulture);
            }
        }
        
        public static string NearConfig_SearchRadius_Units_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62802), resourceCulture);
            }
        }
        
        public static string NearConfig_SearchRadius_Value_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59376), resourceCulture);
            }
        }
        
        public static string NearConfig_SearchRadius_Value_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 61218), resourceCulture);
            }
        }
        
        /// <summary>
        /// Within the NearConfig group, each property passes a different integer, so no two of them
        /// return the same text through a shared key.
        /// </summary>
        public static string NearConfig_ToolTip {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 57438), resourceCulture);
            }
        }
        
        /// <summary>
        /// These coordinate field display names are separate keys from the NearestPoint_XFieldName
        /// and YFieldName descriptions above, so the label and its description can differ.
        /// </summary>
        public static string NearConfig_XFieldName_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62248), resourceCulture);
            }
        }
        
        public static string NearConfig_YFieldName_DisplayName {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59245), resourceCulture);
            }
        }
        
        /// <summary>
        /// One property is provided per attribute-table mode name. A new mode needs a new property
        /// with an integer not used elsewhere in the class, since reusing one returns another
        /// property's text.
        /// </summary>
        public static string OpenAttributeTableMode_ArcMapAttributeTable {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 58576), resourceCulture);
            }
        }
        
        public static string OpenAttributeTableMode_LastUsedDockableWindow {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59170), resourceCulture);
            }
        }
        
        public static string OpenAttributeTableMode_StandaloneWindow {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62739), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each point-location name has a short text and a matching Description text, each with its
        /// own lookup.
        /// </summary>
        public static string PointLocation_CENTER {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 60228), resourceCulture);
            }
        }
        
        /// <summary>
        /// The same integer is passed here and in PointLocation_NEAREST_TO_CENTER_Description, and
        /// the first argument is the same empty string. Both calls therefore give blr identical
        /// input, and the two properties resolve to the same text if the key depends only on these
        /// arguments.
        /// </summary>
        public static string PointLocation_CENTER_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 61732), resourceCulture);
            }
        }
        
        public static string PointLocation_END {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 58984), resourceCulture);
            }
        }
        
        public static string PointLocation_END_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59125), resourceCulture);
            }
        }
        
        public static string PointLocation_LABEL {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59463), resourceCulture);
            }
        }
        
        public static string PointLocation_LABEL_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62116), resourceCulture);
            }
        }
        
        public static string PointLocation_NEAREST_TO_CENTER {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62633), resourceCulture);
            }
        }
        
        /// <summary>
        /// Editing the text behind this key also changes PointLocation_CENTER_Description. To give
        /// this property its own text, it needs an integer of its own.
        /// </summary>
        public static string PointLocation_NEAREST_TO_CENTER_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 61732), resourceCulture);
            }
        }
        
        /// <summary>
        /// START and END follow the same pair pattern as CENTER and LABEL, and none of their four
        /// integers is shared with another property.
        /// </summary>
        public static string PointLocation_START {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 60474), resourceCulture);
            }
        }
        
        public static string PointLocation_START_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 60434), resourceCulture);
            }
        }
        
        /// <summary>
        /// One property per regression-method name, each returning the localized label through its
        /// own distinct key.
        /// </summary>
        public static string RegressionMethod_CubicRadialLinearTending {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 62096), resourceCulture);
            }
        }
        
        public static string RegressionMethod_LinearRadialConstantTending {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59335), resourceCulture);
            }
        }
        
        public static string RegressionMethod_LinearRadialLinearTending {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 57589), resourceCulture);
            }
        }
        
        /// <summary>
        /// The regression-method keys do not overlap with any other group, so adding or removing
        /// one of these properties leaves the other texts unchanged.
        /// </summary>
        public static string RegressionMethod_MultiLinearPositiveDefinite {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 58694), resourceCulture);
            }
        }
        
        public static string RegressionMethod_QuadraticRadialLinearTending {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 61300), resourceCulture);
            }
        }
        
        /// <summary>
        /// One property per option for handling topological errors. Each of the three passes a
        /// different integer, so each option shows distinct text.
        /// </summary>
        public static string SHandlingTopologicalErrors_FlagErrors {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59884), resourceCulture);
            }
        }
        
        public static string SHandlingTopologicalErrors_NoCheck {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59001), resourceCulture);
            }
        }
        
        public static string SHandlingTopologicalErrors_ResolveErrors {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 59826), resourceCulture);
            }
        }
        
        /// <summary>
        /// This text for the centroid-location description is the only Shapes2CentroidsConfig entry
        /// here and resolves through the same ResourceManager and culture as every other property.
        /// </summary>
        public static string Shapes2CentroidsConfig_CentroidLocations_Description {
            get {
                return ResourceManager.GetString(StringLookup.blr("", 58164), resourceCulture);
            }
        }
    }
}
