/*
 * Exposes localized text strings as read-only static properties of the partial Resources class.
 * Each getter works in two steps. First it passes an empty string and a fixed integer to
 * StringLookup.GetMessage to get a resource key. Then it hands that key and resourceCulture to
 * ResourceManager.GetString and returns the result as is. Nothing is cached here, so every read
 * repeats both steps and uses whatever culture resourceCulture holds at that moment. The
 * properties share no state beyond ResourceManager and resourceCulture, and none depends on
 * another, so they can be read in any order.
 */
namespace SoldeVik.IxdaVan.Core.Properties
{
	public partial class Resources
	{
		/// <summary>
		/// Reads one entry by key. As in every getter below, the key is not written in the source
		/// but is produced at call time from the number 63689. Renaming this property leaves the
		/// lookup unchanged, while changing the number points it at a different key.
		/// </summary>
		public static string SplitPolygons_buffer_value_Tooltip
		{
			get
			{
				// GetMessage runs first because its result is the name argument of GetString. If
				// it yields a key the resources do not hold, the outcome is whatever GetString
				// does for that name; this getter adds no fallback or check of its own.
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63689), resourceCulture);
			}
		}

		/// <summary>
		/// The three id_field_name properties share a parameter name and differ by the suffixes
		/// Description, DisplayName and Tooltip. Each still uses its own number (63137, 60384,
		/// 61899), so each text is fetched independently of the others.
		/// </summary>
		public static string SplitPolygons_id_field_name_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63137), resourceCulture);
			}
		}

		public static string SplitPolygons_id_field_name_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60384), resourceCulture);
			}
		}

		public static string SplitPolygons_id_field_name_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61899), resourceCulture);
			}
		}

		/// <summary>
		/// The in_features texts are read with 60356 for Description and 62827 for Tooltip.
		/// </summary>
		public static string SplitPolygons_in_features_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60356), resourceCulture);
			}
		}

		public static string SplitPolygons_in_features_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62827), resourceCulture);
			}
		}

		public static string SplitPolygons_out_feature_class_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60864), resourceCulture);
			}
		}

		public static string SplitPolygons_out_feature_class_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61112), resourceCulture);
			}
		}

		public static string SplitPolygons_out_feature_class_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59341), resourceCulture);
			}
		}

		public static string SplitPolygons_split_layer_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57529), resourceCulture);
			}
		}

		public static string SplitPolygons_split_layer_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59503), resourceCulture);
			}
		}

		public static string SplitPolygons_split_layer_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58740), resourceCulture);
			}
		}

		/// <summary>
		/// The SplitPolylines entries begin here and follow the same two-step lookup. The numbers
		/// are not ordered by property name, so the number behind a property can only be found by
		/// reading its getter.
		/// </summary>
		public static string SplitPolylines_id_field_name_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59264), resourceCulture);
			}
		}

		public static string SplitPolylines_id_field_name_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59070), resourceCulture);
			}
		}

		public static string SplitPolylines_id_field_name_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61563), resourceCulture);
			}
		}

		public static string SplitPolylines_in_features_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58799), resourceCulture);
			}
		}

		public static string SplitPolylines_in_features_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59763), resourceCulture);
			}
		}

		public static string SplitPolylines_in_features_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60817), resourceCulture);
			}
		}

		/// <summary>
		/// Each interval text is fetched separately. Reading its Description, DisplayName and
		/// Tooltip together costs three GetMessage calls and three GetString calls.
		/// </summary>
		public static string SplitPolylines_interval_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59633), resourceCulture);
			}
		}

		public static string SplitPolylines_interval_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57524), resourceCulture);
			}
		}

		public static string SplitPolylines_interval_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61582), resourceCulture);
			}
		}

		/// <summary>
		/// The two method properties, Description and DisplayName, build their keys from the
		/// adjacent numbers 61100 and 61142. Neither shares a key with the other.
		/// </summary>
		public static string SplitPolylines_method_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61100), resourceCulture);
			}
		}

		public static string SplitPolylines_method_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61142), resourceCulture);
			}
		}

		public static string SplitPolylines_out_feature_class_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61504), resourceCulture);
			}
		}

		public static string SplitPolylines_out_feature_class_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61844), resourceCulture);
			}
		}

		public static string SplitPolylines_out_feature_class_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63238), resourceCulture);
			}
		}

		public static string SplitPolylines_point_tolerance_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62604), resourceCulture);
			}
		}

		public static string SplitPolylines_point_tolerance_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60005), resourceCulture);
			}
		}

		public static string SplitPolylines_point_tolerance_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62878), resourceCulture);
			}
		}

		/// <summary>
		/// Each seg_count string goes to the caller exactly as GetString returns it, with no
		/// trimming or formatting applied.
		/// </summary>
		public static string SplitPolylines_seg_count_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62410), resourceCulture);
			}
		}

		public static string SplitPolylines_seg_count_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63666), resourceCulture);
			}
		}

		public static string SplitPolylines_seg_count_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60063), resourceCulture);
			}
		}

		public static string SplitPolylines_split_layer_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60026), resourceCulture);
			}
		}

		public static string SplitPolylines_split_layer_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60627), resourceCulture);
			}
		}

		public static string SplitPolylines_split_layer_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58807), resourceCulture);
			}
		}

		/// <summary>
		/// The SquareOffPolygons entries use the same pattern. max_deviation has all three
		/// suffixes, keyed by 62915, 60250 and 61945.
		/// </summary>
		public static string SquareOffPolygons_max_deviation_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62915), resourceCulture);
			}
		}

		public static string SquareOffPolygons_max_deviation_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60250), resourceCulture);
			}
		}

		public static string SquareOffPolygons_max_deviation_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61945), resourceCulture);
			}
		}

		/// <summary>
		/// other_output_cs and output_cs are separate properties with separate numbers (58580 here,
		/// and 60729 and 60665 below). They can therefore return different texts even though their
		/// names are close.
		/// </summary>
		public static string SquareOffPolygons_other_output_cs_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58580), resourceCulture);
			}
		}

		public static string SquareOffPolygons_output_cs_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60729), resourceCulture);
			}
		}

		public static string SquareOffPolygons_output_cs_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60665), resourceCulture);
			}
		}

		/// <summary>
		/// The TableStatistics entries begin here. The key for each is again resolved on every read
		/// rather than stored in a field.
		/// </summary>
		public static string TableStatistics_fields_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58931), resourceCulture);
			}
		}

		public static string TableStatistics_fields_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62691), resourceCulture);
			}
		}

		public static string TableStatistics_fields_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62402), resourceCulture);
			}
		}

		/// <summary>
		/// in_properties and in_statistics are each read through a DisplayName property, with 59034
		/// and 62972 respectively.
		/// </summary>
		public static string TableStatistics_in_properties_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59034), resourceCulture);
			}
		}

		public static string TableStatistics_in_statistics_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62972), resourceCulture);
			}
		}

		/// <summary>
		/// The three in_table properties use 61050, 62443 and 63514. Changing any one of those
		/// numbers affects only that single property.
		/// </summary>
		public static string TableStatistics_in_table_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61050), resourceCulture);
			}
		}

		public static string TableStatistics_in_table_DisplayName
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62443), resourceCulture);
			}
		}

		public static string TableStatistics_in_table_Tooltip
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63514), resourceCulture);
			}
		}

		/// <summary>
		/// The last property reads out_table's Description with 63313. A new entry would repeat
		/// this getter shape, using the number that GetMessage maps to the wanted key.
		/// </summary>
		public static string TableStatistics_out_table_Description
		{
			get
			{
				return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63313), resourceCulture);
			}
		}
	}
}
