/*
 * Exposes localized text for export settings as static read-only string properties. Each getter
 * passes a fixed key and the shared resourceCulture to ResourceManager.GetString. Nothing is
 * stored here, so every read is a fresh lookup, and a change to resourceCulture shows up on the
 * next read with no call order to follow. Settings appear as key triplets ending in Description,
 * DisplayName and Tooltip, grouped under the ExportDataToKML and ExportDataToKMLMultiple prefixes.
 * Because the class is partial, these properties merge with the other declarations of Resources
 * into one type.
 */
namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {
        
        /// <summary>
        /// The string literal, not the property name, decides which entry is read. Both are spelled
        /// identically here, so renaming only the property keeps the lookup working, while editing
        /// only the literal makes the same property read a different entry.
        /// </summary>
        public static string ExportDataToKML_label_points_location_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_points_location_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Mask layer texts use three separate keys, so the short display name, the longer
        /// description and the hover tooltip can each be translated on their own and are read
        /// through different properties.
        /// </summary>
        public static string ExportDataToKML_mask_layer_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_mask_layer_Description", resourceCulture);
            }
        }

        public static string ExportDataToKML_mask_layer_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_mask_layer_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKML_mask_layer_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_mask_layer_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The getters in a triplet are independent, so reading the DisplayName does no lookup for
        /// the Description or the Tooltip, and nothing from one read is reused by the next.
        /// </summary>
        public static string ExportDataToKML_start_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_start_field_Description", resourceCulture);
            }
        }

        public static string ExportDataToKML_start_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_start_field_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKML_start_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_start_field_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The key text is used exactly as written, including its case and underscores, so the
        /// entry name must be spelled ExportDataToKML_time_Tooltip with the same casing for this
        /// triplet to find it.
        /// </summary>
        public static string ExportDataToKML_time_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_time_Description", resourceCulture);
            }
        }

        public static string ExportDataToKML_time_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_time_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKML_time_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_time_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The altitude setting has its own triplet plus four sub-settings (field, mode, units,
        /// value) whose keys extend the same altitude_ prefix. A prefix search for
        /// "ExportDataToKMLMultiple_altitude_" therefore matches all five groups, not just this
        /// one.
        /// </summary>
        public static string ExportDataToKMLMultiple_altitude_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_field_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_field_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_field_Tooltip", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_mode_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_mode_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_mode_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_mode_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_mode_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_mode_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Members run in alphabetical order ignoring case. For example, altitude_Tooltip comes
        /// after the altitude_mode keys because "T" sorts after "m" when case is ignored, and the
        /// whole altitude group comes before boundaries_type. Keeping this order when adding keys
        /// keeps each setting's group together.
        /// </summary>
        public static string ExportDataToKMLMultiple_altitude_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_Tooltip", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_units_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_units_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_units_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_units_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_units_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_units_Tooltip", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_value_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_value_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_value_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_value_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_altitude_value_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_altitude_value_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The boundaries_type triplet follows the same pattern. Each property returns whatever
        /// text is stored for its key under the current resourceCulture, with no trimming or
        /// formatting applied here.
        /// </summary>
        public static string ExportDataToKMLMultiple_boundaries_type_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_boundaries_type_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_boundaries_type_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_boundaries_type_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_boundaries_type_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_boundaries_type_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// class_by and class_field are separate keys that differ only after the shared class_
        /// prefix. Swapping one getter for the other would compile and run, but it would show one
        /// setting's text against the other.
        /// </summary>
        public static string ExportDataToKMLMultiple_class_by_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_class_by_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_class_by_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_class_by_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_class_by_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_class_by_Tooltip", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_class_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_class_field_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_class_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_class_field_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_class_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_class_field_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The end_field keys carry the ExportDataToKMLMultiple prefix, while start_field above
        /// uses ExportDataToKML. The two prefixes are separate key spaces, so building a key with
        /// the wrong prefix reads a different entry.
        /// </summary>
        public static string ExportDataToKMLMultiple_end_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_end_field_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_end_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_end_field_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_end_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_end_field_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The extent texts follow the triplet pattern. A caller that needs all three reads three
        /// properties, which means three separate lookups against the same culture.
        /// </summary>
        public static string ExportDataToKMLMultiple_extent_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_extent_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_extent_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_extent_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_extent_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_extent_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The extrude triplet is independent of the altitude group even though it comes after it.
        /// Its keys share no prefix beyond ExportDataToKMLMultiple_, so a search on altitude keys
        /// will not include it.
        /// </summary>
        public static string ExportDataToKMLMultiple_extrude_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_extrude_Description", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_extrude_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_extrude_DisplayName", resourceCulture);
            }
        }

        public static string ExportDataToKMLMultiple_extrude_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_extrude_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// image_format follows the same rule as every member above: the property name and the key
        /// literal are identical, and the value is fetched with resourceCulture on every read.
        /// </summary>
        public static string ExportDataToKMLMultiple_image_format_Description {
            get {
                return ResourceManager.GetString("ExportDataToKMLMultiple_image_format_Description", resourceCulture);
            }
        }
    }
}
