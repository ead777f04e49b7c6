/*
 * Exposes 49 read-only static string properties, each answering with a single resource lookup.
 * Every getter first turns a fixed integer into a resource name through StringLookup.GetMessage,
 * with an empty first argument. It then passes that name and the shared resourceCulture to
 * ResourceManager.GetString. Nothing is cached here: each read repeats both calls, so a new value
 * in resourceCulture is used on the next read. The getters share no state beyond ResourceManager
 * and resourceCulture, and they need no call order.
 */
namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {
        /// <summary>
        /// The property name plays no part in the lookup. Only the number 62377 picks the resource
        /// name, so renaming this property keeps its text, while editing the number points it at a
        /// different entry.
        /// </summary>
        public static string ModifyTable_copy_subtypes_Tooltip {
            get {
                // The two calls must run in this order because GetString needs the resource name
                // before it can search. The same empty string is passed to every GetMessage call
                // in this class.
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62377), resourceCulture);
            }
        }

        /// <summary>
        /// The Description, DisplayName and Tooltip getters for fields are three separate lookups
        /// with unrelated numbers, so updating one text leaves the other two as they were.
        /// </summary>
        public static string ModifyTable_fields_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61097), resourceCulture);
            }
        }

        public static string ModifyTable_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58167), resourceCulture);
            }
        }

        public static string ModifyTable_fields_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60220), resourceCulture);
            }
        }

        public static string ModifyTable_in_table_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61664), resourceCulture);
            }
        }

        public static string ModifyTable_in_table_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62790), resourceCulture);
            }
        }

        public static string ModifyTable_in_table_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 57987), resourceCulture);
            }
        }

        /// <summary>
        /// All 49 numbers in this class are distinct, so no two getters pass GetString the same
        /// name. A getter copied from this one needs its own number, or it would make exactly the
        /// same calls as ModifyTable_JS_TrimDefinitions.
        /// </summary>
        public static string ModifyTable_JS_TrimDefinitions {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60958), resourceCulture);
            }
        }

        /// <summary>
        /// The result of GetString is returned as it comes, with no trimming, formatting or check,
        /// so any processing of this text is left to the caller.
        /// </summary>
        public static string ModifyTable_JScriptMainFunction {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60636), resourceCulture);
            }
        }

        /// <summary>
        /// The ForNullable variant is looked up under its own number, 60309, rather than derived
        /// from ModifyTable_JScriptMainFunction. The two texts can therefore differ, and they have
        /// to be kept in step by hand if they should match.
        /// </summary>
        public static string ModifyTable_JScriptMainFunctionForNullable {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60309), resourceCulture);
            }
        }

        /// <summary>
        /// The decimal separator texts, numbers 59772, 58138 and 57528, are resolved like every
        /// other getter, so the culture used for them is whatever resourceCulture holds at the
        /// moment of the read.
        /// </summary>
        public static string ModifyTable_num_decimal_separator_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 59772), resourceCulture);
            }
        }

        public static string ModifyTable_num_decimal_separator_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58138), resourceCulture);
            }
        }

        public static string ModifyTable_num_decimal_separator_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 57528), resourceCulture);
            }
        }

        public static string ModifyTable_order_by_fields_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 63169), resourceCulture);
            }
        }

        public static string ModifyTable_order_by_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 63468), resourceCulture);
            }
        }

        public static string ModifyTable_order_by_fields_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62954), resourceCulture);
            }
        }

        /// <summary>
        /// The out_table and in_table texts come from separate numbers, so the code does not
        /// enforce any matching wording between the two.
        /// </summary>
        public static string ModifyTable_out_table_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60611), resourceCulture);
            }
        }

        public static string ModifyTable_out_table_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60003), resourceCulture);
            }
        }

        public static string ModifyTable_out_table_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61643), resourceCulture);
            }
        }

        /// <summary>
        /// The three Python getters, plain, ForGeometry and ForNullable, use the numbers 60149,
        /// 59858 and 60976. Choosing among them is left to the caller, since nothing here falls
        /// back from one to another.
        /// </summary>
        public static string ModifyTable_PythonScriptMainFunction {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60149), resourceCulture);
            }
        }

        /// <summary>
        /// The ForGeometry text is fetched on its own and is not assembled from the plain Python
        /// getter, so a change to one does not carry over to the other.
        /// </summary>
        public static string ModifyTable_PythonScriptMainFunctionForGeometry {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 59858), resourceCulture);
            }
        }

        public static string ModifyTable_PythonScriptMainFunctionForNullable {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60976), resourceCulture);
            }
        }

        public static string ModifyTable_schema_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 59594), resourceCulture);
            }
        }

        public static string ModifyTable_schema_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60664), resourceCulture);
            }
        }

        public static string ModifyTable_schema_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 63580), resourceCulture);
            }
        }

        public static string ModifyTable_spatial_ref_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62624), resourceCulture);
            }
        }

        public static string ModifyTable_spatial_ref_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61510), resourceCulture);
            }
        }

        public static string ModifyTable_spatial_ref_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58251), resourceCulture);
            }
        }

        /// <summary>
        /// The VBScript pair, 60936 and 62902, follows the same pattern as the JScript and Python
        /// getters. Each language set is resolved on its own, so changing one language's text has
        /// no effect on the others.
        /// </summary>
        public static string ModifyTable_VBScriptMainFunction {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60936), resourceCulture);
            }
        }

        public static string ModifyTable_VBScriptMainFunctionForNullable {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62902), resourceCulture);
            }
        }

        /// <summary>
        /// The Multipart2Singlepart getters use the same two-step lookup as the ModifyTable ones.
        /// The prefix in the property name is not part of the lookup, so this grouping exists in
        /// the names only.
        /// </summary>
        public static string Multipart2Singlepart_id_field_name_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 63268), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58192), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62821), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_in_features_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58358), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_in_features_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61475), resourceCulture);
            }
        }

        /// <summary>
        /// The method texts, 60098, 59406 and 61124, are three independent entries, like every
        /// Description, DisplayName and Tooltip set in this class.
        /// </summary>
        public static string Multipart2Singlepart_method_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60098), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_method_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 59406), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_method_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61124), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_out_feature_class_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58523), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61234), resourceCulture);
            }
        }

        public static string Multipart2Singlepart_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61040), resourceCulture);
            }
        }

        /// <summary>
        /// The MultiRenaming getters also read resourceCulture on every call. A display name
        /// fetched before the culture changes keeps its old text, while the next read passes the
        /// new culture to GetString.
        /// </summary>
        public static string MultiRenaming_case_type_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58338), resourceCulture);
            }
        }

        /// <summary>
        /// The counter display names for digits, sequence type, start and step are four independent
        /// lookups, 59553, 60801, 57621 and 60047, and none is built from another.
        /// </summary>
        public static string MultiRenaming_counter_digits_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 59553), resourceCulture);
            }
        }

        public static string MultiRenaming_counter_sequence_type_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60801), resourceCulture);
            }
        }

        public static string MultiRenaming_counter_start_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 57621), resourceCulture);
            }
        }

        public static string MultiRenaming_counter_step_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60047), resourceCulture);
            }
        }

        public static string MultiRenaming_in_dataset_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61793), resourceCulture);
            }
        }

        public static string MultiRenaming_mask_file_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60296), resourceCulture);
            }
        }

        /// <summary>
        /// The rename_mask getter, with 60889, resolves the same way as the rest. A getter added
        /// after it needs a number not among the 49 already used here, or it will share a resource
        /// name with an existing property.
        /// </summary>
        public static string MultiRenaming_rename_mask_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60889), resourceCulture);
            }
        }
    }
}
