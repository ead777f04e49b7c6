/*
 * Exposes localized UI text as static read-only properties of the Resources partial class, each
 * looking up one entry in a resource table when it is read. Every getter takes the same two steps.
 * It passes an empty string and an integer to global::IxdaVan.StringLookup.Decrypt to get the
 * resource name, then hands that name and resourceCulture to ResourceManager.GetString. No result
 * is stored, so each read repeats both calls, and a change to resourceCulture shows on the next
 * read. The getters share only the class's ResourceManager and resourceCulture members and can be
 * read in any order.
 */
namespace SoldeVik.IxdaVan.UI.Properties
{
    public partial class Resources
    {
        /// <summary>
        /// The integer argument is the only part of the lookup that differs from one getter to the
        /// next, since the first argument is the same empty string in every property.
        /// </summary>
        public static string XtExpressionConstraint_NotWithinDistanceGeodesic_DisplayName
        {
            // ResourceManager.GetString returns null when neither the requested culture nor its
            // fallback cultures hold an entry with this name, so a missing entry reaches callers
            // as null rather than as an exception. If resourceCulture is null, the manager
            // resolves against the calling thread's current UI culture.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58562), resourceCulture); }
        }

        /// <summary>
        /// The Description and DisplayName getters for one constraint name each pass their own
        /// integer, so the two texts are separate entries and can be localized or changed
        /// independently.
        /// </summary>
        public static string XtExpressionConstraint_SharesLineSegment_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58247), resourceCulture); }
        }

        public static string XtExpressionConstraint_SharesLineSegment_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60313), resourceCulture); }
        }

        /// <summary>
        /// Each getter is a plain expression with no branching, and nothing in the class checks the
        /// returned string, so an empty entry comes back unchanged.
        /// </summary>
        public static string XtExpressionConstraint_Touches_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59370), resourceCulture); }
        }

        /// <summary>
        /// The property name is not used as the lookup key: the key comes only from the Decrypt
        /// call. Renaming a property therefore leaves the returned text unchanged, and changing its
        /// integer makes it return a different entry.
        /// </summary>
        public static string XtExpressionConstraint_Touches_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62035), resourceCulture); }
        }

        /// <summary>
        /// Where and Within are separate entries with separate lookups, even though their property
        /// names share a prefix.
        /// </summary>
        public static string XtExpressionConstraint_Where_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60033), resourceCulture); }
        }

        public static string XtExpressionConstraint_Where_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60689), resourceCulture); }
        }

        public static string XtExpressionConstraint_Within_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57821), resourceCulture); }
        }

        public static string XtExpressionConstraint_Within_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61052), resourceCulture); }
        }

        /// <summary>
        /// Like every getter here, this one runs its lookup on each read, so a caller that needs
        /// the text many times can hold the returned string itself.
        /// </summary>
        public static string XtExpressionConstraint_WithinClementini_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60612), resourceCulture); }
        }

        public static string XtExpressionConstraint_WithinClementini_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63080), resourceCulture); }
        }

        public static string XtExpressionConstraint_WithinCompletely_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57626), resourceCulture); }
        }

        public static string XtExpressionConstraint_WithinCompletely_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59795), resourceCulture); }
        }

        /// <summary>
        /// WithinDistance, WithinDistance3D and WithinDistanceGeodesic each run their own lookup,
        /// and none builds its text from another's result.
        /// </summary>
        public static string XtExpressionConstraint_WithinDistance_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61984), resourceCulture); }
        }

        public static string XtExpressionConstraint_WithinDistance_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61376), resourceCulture); }
        }

        public static string XtExpressionConstraint_WithinDistance3D_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57926), resourceCulture); }
        }

        public static string XtExpressionConstraint_WithinDistance3D_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62580), resourceCulture); }
        }

        public static string XtExpressionConstraint_WithinDistanceGeodesic_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61484), resourceCulture); }
        }

        public static string XtExpressionConstraint_WithinDistanceGeodesic_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63461), resourceCulture); }
        }

        /// <summary>
        /// For each of Bottom, Left, Right and Top, the XtExtentControl group has a plain getter, a
        /// _Tooltip getter and a _Watermark getter. Those are three independent lookups per side,
        /// twelve in all.
        /// </summary>
        public static string XtExtentControl_Bottom
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61471), resourceCulture); }
        }

        public static string XtExtentControl_Bottom_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58107), resourceCulture); }
        }

        public static string XtExtentControl_Bottom_Watermark
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60258), resourceCulture); }
        }

        /// <summary>
        /// BottomGreaterThanTop, LeftGreaterThanRight, RightLessThanLeft and TopLessThanBottom only
        /// return text. No coordinate is compared here, so the code that checks an extent decides
        /// which of these messages to read.
        /// </summary>
        public static string XtExtentControl_BottomGreaterThanTop
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63159), resourceCulture); }
        }

        /// <summary>
        /// DataSourceSelectorTooltip and DataSourceSelectorWatermark join their suffix without an
        /// underscore, unlike the per-side _Tooltip and _Watermark getters. The lookup works the
        /// same way in both naming styles.
        /// </summary>
        public static string XtExtentControl_DataSourceSelectorTooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58096), resourceCulture); }
        }

        public static string XtExtentControl_DataSourceSelectorWatermark
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61689), resourceCulture); }
        }

        /// <summary>
        /// Draw_DisplayName and Draw_Tooltip, like Zoom_DisplayName and Zoom_Tooltip further down,
        /// are pairs that each take two lookups with different integers.
        /// </summary>
        public static string XtExtentControl_Draw_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62945), resourceCulture); }
        }

        public static string XtExtentControl_Draw_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63623), resourceCulture); }
        }

        /// <summary>
        /// Error_Invalid is a single entry with no culture-specific logic of its own. Any
        /// localization comes from ResourceManager choosing a resource set for resourceCulture.
        /// </summary>
        public static string XtExtentControl_Error_Invalid
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58040), resourceCulture); }
        }

        public static string XtExtentControl_Left
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60747), resourceCulture); }
        }

        public static string XtExtentControl_Left_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57925), resourceCulture); }
        }

        public static string XtExtentControl_Left_Watermark
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59280), resourceCulture); }
        }

        public static string XtExtentControl_LeftGreaterThanRight
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61043), resourceCulture); }
        }

        public static string XtExtentControl_Right
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60573), resourceCulture); }
        }

        public static string XtExtentControl_Right_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58032), resourceCulture); }
        }

        public static string XtExtentControl_Right_Watermark
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58085), resourceCulture); }
        }

        public static string XtExtentControl_RightLessThanLeft
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57585), resourceCulture); }
        }

        /// <summary>
        /// XtExtentControl_Source has no _Tooltip or _Watermark sibling among these getters, and it
        /// reads in the same way as the rest.
        /// </summary>
        public static string XtExtentControl_Source
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63228), resourceCulture); }
        }

        /// <summary>
        /// SpatialReferenceControlTooltip and SpatialReferenceControlWatermark follow the
        /// suffix-without-underscore style of the data source selector getters.
        /// </summary>
        public static string XtExtentControl_SpatialReferenceControlTooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58641), resourceCulture); }
        }

        public static string XtExtentControl_SpatialReferenceControlWatermark
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62081), resourceCulture); }
        }

        public static string XtExtentControl_Top
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58695), resourceCulture); }
        }

        public static string XtExtentControl_Top_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60844), resourceCulture); }
        }

        public static string XtExtentControl_Top_Watermark
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58630), resourceCulture); }
        }

        public static string XtExtentControl_TopLessThanBottom
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62399), resourceCulture); }
        }

        /// <summary>
        /// UseExtent_Tooltip uses an underscore and UseExtentCaption does not. Both still resolve
        /// only through their own integer, so the naming difference has no effect on which text is
        /// returned.
        /// </summary>
        public static string XtExtentControl_UseExtent_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59877), resourceCulture); }
        }

        public static string XtExtentControl_UseExtentCaption
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63105), resourceCulture); }
        }

        /// <summary>
        /// Each read calls Decrypt before GetString. Any exception from either call propagates to
        /// the caller unchanged, because no getter catches anything.
        /// </summary>
        public static string XtExtentControl_Zoom_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59332), resourceCulture); }
        }

        public static string XtExtentControl_Zoom_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63675), resourceCulture); }
        }

        /// <summary>
        /// XtExtentSourceType_Custom_Description follows the same two-step lookup under a different
        /// name prefix. The prefix is part of the property name only and does not feed into the
        /// resource key.
        /// </summary>
        public static string XtExtentSourceType_Custom_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60305), resourceCulture); }
        }
    }
}
