/*
 * Exposes read-only static string properties on the partial Resources class. Each getter gets a
 * resource name by calling StringLookup.GetMessage with an empty string and a fixed integer, then
 * passes that name and resourceCulture to ResourceManager.GetString. The properties keep no state
 * of their own and only read ResourceManager and resourceCulture, which this part of the class
 * never sets. Nothing is cached, so every read repeats both calls, and the string returned depends
 * on whatever resourceCulture holds at that moment.
 */
namespace SoldeVik.IxdaVan.Core.Properties
{
    public partial class Resources
    {
        /// <summary>
        /// The resource name is not a literal here but whatever GetMessage returns for the integer.
        /// Renaming this property leaves the lookup unchanged, while changing the integer selects a
        /// different resource.
        /// </summary>
        public static string CreatePersonalGdb_gdb_name_DisplayName
        {
            // The global:: prefix makes IxdaVan resolve from the root namespace. Without it, the
            // name would bind first to SoldeVik.IxdaVan, the namespace that encloses this class.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62915), resourceCulture); }
        }

        public static string CreatePersonalGdb_out_gdb_DisplayName
        {
            // The getter does no null check or fallback, so whatever GetString yields, including
            // null if it finds no entry, reaches the caller unchanged.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59443), resourceCulture); }
        }

        /// <summary>
        /// Properties that share a prefix, such as the four excluding_features entries, differ only
        /// in the integer they pass. None reads another, so they can be called in any order.
        /// </summary>
        public static string CreateRandomSamplingPoints_excluding_features_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62719), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_excluding_features_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61968), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_excluding_features_Label
        {
            // Among the properties shown, only excluding_features has a Label entry. Code that
            // asks for a label for any other prefix has no property here to read.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63463), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_excluding_features_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62748), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_extent_Description
        {
            // Reading this property calls GetMessage("", 60173) and hands its result, with
            // resourceCulture, to GetString. Every getter in the class follows that same two-step
            // trace.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60173), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_extent_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63204), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_extent_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61412), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_point_field_Description
        {
            // Each integer appears once in this part, so editing one property's integer cannot
            // alter any sibling's lookup.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59569), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_point_field_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60779), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_point_field_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62953), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_point_number_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63028), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_point_number_DisplayName
        {
            // Reading this property calls GetMessage("", 57736), then GetString on that result.
            // Its Description and Tooltip siblings repeat the same calls with 63028 and 61337
            // instead.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57736), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_point_number_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61337), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_points_number_source_Description
        {
            // The in_points_number_source and in_points_number_type sets are separate from
            // in_point_number. Each has its own three integers, so changing one set leaves the
            // other two untouched.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60923), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_points_number_source_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62939), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_points_number_source_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58794), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_points_number_type_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63481), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_points_number_type_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61291), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_in_points_number_type_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57805), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_Description
        {
            // min_distance, min_distance_field, min_distance_source and min_distance_units each
            // form their own set of properties. Adjusting the integers for one of these names does
            // not affect the others.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60038), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62468), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_field_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58454), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_field_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58680), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_field_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62618), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_source_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58588), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_source_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59331), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_source_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57466), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_Tooltip
        {
            // This Tooltip belongs to the plain min_distance set even though it sits after the
            // _source entries. Its position in the class has no effect on which resource it reads.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60740), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_units_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62645), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_units_DisplayName
        {
            // Because resourceCulture is read on every call, two reads of this property can return
            // different text if the culture changes between them.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57682), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_min_distance_units_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57820), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_out_feature_class_Description
        {
            // out_feature_class has only Description and Tooltip properties here. Code that wants
            // a display name for it has no property in this part of the class.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61167), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_out_feature_class_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58323), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_random_input_type_DisplayName
        {
            // random_input_type has only a DisplayName property here. No matching Description or
            // Tooltip sits alongside it.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61704), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_randomization_level_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58205), resourceCulture); }
        }

        public static string CreateRandomSamplingPoints_randomization_level_DisplayName
        {
            // Like every getter above, this one runs both lookups on each read, so the cost of a
            // read is two calls and not a stored field access.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62052), resourceCulture); }
        }
    }
}
