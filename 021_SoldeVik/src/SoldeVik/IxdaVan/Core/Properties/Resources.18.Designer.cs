namespace SoldeVik.IxdaVan.Core.Properties
{
    public partial class Resources
    {
        public static string ExtractMap_workspace_to_replicate_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63569), resourceCulture);
            }
        }

        public static string ExtractMap_workspace_to_replicate_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57783), resourceCulture);
            }
        }

        public static string ExtractMap_workspace_to_replicate_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59218), resourceCulture);
            }
        }

        public static string ExtractRasterValues_in_features_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59479), resourceCulture);
            }
        }

        public static string ExtractRasterValues_in_out_points_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58527), resourceCulture);
            }
        }

        public static string ExtractRasterValues_in_out_points_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63514), resourceCulture);
            }
        }

        public static string ExtractRasterValues_in_out_points_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60086), resourceCulture);
            }
        }

        public static string ExtractRasterValues_in_raster_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63517), resourceCulture);
            }
        }

        public static string ExtractRasterValues_in_raster_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59578), resourceCulture);
            }
        }

        public static string ExtractRasterValues_in_raster_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63069), resourceCulture);
            }
        }

        public static string ExtractRasterValues_raster_band_alias_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59242), resourceCulture);
            }
        }

        public static string ExtractRasterValues_raster_band_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62410), resourceCulture);
            }
        }

        public static string ExtractRasterValues_raster_band_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57436), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_id_field_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59796), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_id_field_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61034), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_id_field_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60681), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_features_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59396), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_features_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61831), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_features_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57665), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_raster_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63546), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_raster_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57964), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_raster_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63149), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_count_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61687), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_count_field_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62692), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_count_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58874), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63391), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_max_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63128), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_max_field_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61039), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_max_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58724), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_mean_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62661), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_mean_field_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58359), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_mean_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58209), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_min_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62681), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_min_field_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60297), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_min_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62967), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_range_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58840), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_range_field_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62285), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_range_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58876), resourceCulture);
            }
        }

        public static string ExtractRasterZonalStatistics_in_statistics_std_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63387), resourceCulture);
            }
        }
    }
}
