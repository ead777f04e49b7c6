namespace SoldeVik.IxdaVan.Core.Properties {
    using System;


    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Group by another feature class.
        /// </summary>
        public static string ConcaveHull_group_by_fields_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60373), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group by another feature class to produce a set of polygons. Each point of the other feature class is contained in each produced polygon.
        /// </summary>
        public static string ConcaveHull_group_by_fields_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58698), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a number between zero and one. The closer to zero, the more concave the hull will be. 
        ///                . The closer to one the more convex it will be.
        /// </summary>
        public static string ConcaveHull_level_of_detail_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57794), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Level of detail.
        /// </summary>
        public static string ConcaveHull_level_of_detail_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62984), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set a small value for capturing detail and higher values for smoothing intricate edges.
        /// </summary>
        public static string ConcaveHull_level_of_detail_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59344), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If a split happens and the resulting non-intersecting multipolygon contains links without area (the most likely scenario) those are removed and the multipolygon is turned into a polygon. The tool cannot remove links from donuts because there is not a way to de-multipartize.
        ///
        ///Turns on/off the polygon sanitizer.
        /// </summary>
        public static string ConcaveHull_remove_degenerated_polygons_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57411), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove degenerated polygons.
        /// </summary>
        public static string ConcaveHull_remove_degenerated_polygons_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60652), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove those degenerated bits that stay inmersed in the polygon.
        /// </summary>
        public static string ConcaveHull_remove_degenerated_polygons_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58508), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gives the option to take a combination of the reference fields from the group by feature class to produce a polygon per combination. It identifies every cluster assuring the least amount of concave holes in the resulting geometry per polygon. The union of all the clusters equals the features in the Input Feature Class that are contained by every polygon. Degenerated polygon removal is performed if toggled on.
        /// </summary>
        public static string ConcaveHull_split_into_clusters_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63232), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split into clusters.
        /// </summary>
        public static string ConcaveHull_split_into_clusters_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62260), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keeps the geodatabase&apos;s metadata in the output feature class if selected.
        /// </summary>
        public static string config_keyword_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62619), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration keyword.
        /// </summary>
        public static string config_keyword_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59080), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When metadata is suppressed, old geodatabases can write metadata not related to their schema. With this parameter you keep the information about the projection, extent in every record and spatial references.
        /// </summary>
        public static string config_keyword_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58906), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies a starting elevation from which contours are generated. Contours will be produced at the base contour and at every (Contour Interval) units above and below that elevation.
        /// </summary>
        public static string ConvertGridToContours_base_contour_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58218), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base Contour.
        /// </summary>
        public static string ConvertGridToContours_base_contour_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60772), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The base contour is typically an increment of the interval. The base contour must be used with the contour interval value to determine the set of contours to be produced.
        /// </summary>
        public static string ConvertGridToContours_base_contour_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57799), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Determines the vertical distance between contour lines.
        /// </summary>
        public static string ConvertGridToContours_contour_interval_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57856), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contour interval.
        /// </summary>
        public static string ConvertGridToContours_contour_interval_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58820), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The output features represent contours at a given interval.
        /// </summary>
        public static string ConvertGridToContours_contour_interval_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61329), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies whether the contours around the side of the raster (which usually represent the edge of the known data) will be removed or not.
        /// </summary>
        public static string ConvertGridToContours_drop_bounding_contours_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63234), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drop bounding contours.
        /// </summary>
        public static string ConvertGridToContours_drop_bounding_contours_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62277), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If  is checked, the contours around the side of the raster (which usually represent the edge of the known data) will be removed. If  is not checked, the bounding contours will be present in the output.
        /// </summary>
        public static string ConvertGridToContours_drop_bounding_contours_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62360), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input raster that will be used to create contours.
        /// </summary>
        public static string ConvertGridToContours_in_raster_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63030), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input raster.
        /// </summary>
        public static string ConvertGridToContours_in_raster_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60635), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The z-value of the input should be float, integer, or double.
        /// </summary>
        public static string ConvertGridToContours_in_raster_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58728), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Contour Value.
        /// </summary>
        public static string ConvertGridToContours_max_contour_value_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62739), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The upper limit of the range of contours to generate, corresponding to the lowest value on a map. The  parameter calculates the maximum contour to create from the values in the input raster, and is entered automatically based on the input raster, if possible.
        /// </summary>
        public static string ConvertGridToContours_max_contour_value_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63306), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Contour Value.
        /// </summary>
        public static string ConvertGridToContours_min_contour_value_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61940), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The lower limit of the range of contours to generate, corresponding to the highest value on a map. The  parameter calculates the minimum contour to create from the values in the input raster, and is entered automatically based on the input raster, if possible.
        /// </summary>
        public static string ConvertGridToContours_min_contour_value_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58042), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The feature class that will contain the output contour features.
        /// </summary>
        public static string ConvertGridToContours_out_feature_class_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60233), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output feature class.
        /// </summary>
        public static string ConvertGridToContours_out_feature_class_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61244), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The output feature class will be created with the shape type of polyline, which will be the contours. The resulting feature class will have the type long with the attribute field name contour on it, and its values will correspond to the elevation.
        /// </summary>
        public static string ConvertGridToContours_out_feature_class_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61371), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raster band.
        /// </summary>
        public static string ConvertGridToContours_raster_band_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61688), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies the band on which contours will be created.
        ///
        ///If not specified, the contour will be generated on the default band.
        /// </summary>
        public static string ConvertGridToContours_raster_band_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62198), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Contour Values.
        /// </summary>
        public static string ConvertGridToContours_total_contour_values_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58221), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of layers of contours to be generated. The  parameter is calculated based on the values of the , , and . If possible, the parameter is automatically entered once those parameters have been given a value.
        /// </summary>
        public static string ConvertGridToContours_total_contour_values_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61174), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value by which elevations are to be multiplied before contour creation.
        /// </summary>
        public static string ConvertGridToContours_z_factor_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61688), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z factor.
        /// </summary>
        public static string ConvertGridToContours_z_factor_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57683), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiplies the z-value by the factor specified. The default is 1.
        /// </summary>
        public static string ConvertGridToContours_z_factor_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58685), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field containing the value to be contoured between points. It must be of type long, short, or text and contain unique values for the features.
        /// </summary>
        public static string ConvertGridToContours_z_field_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58948), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z-value field.
        /// </summary>
        public static string ConvertGridToContours_z_field_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61635), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a required parameter for TIN, terrain, and mosaic dataset input only.
        /// </summary>
        public static string ConvertGridToContours_z_field_Tooltip
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58838), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z Max.
        /// </summary>
        public static string ConvertGridToContours_z_max_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60267), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z Min.
        /// </summary>
        public static string ConvertGridToContours_z_min_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58671), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a buffer distance around the hull.
        /// </summary>
        public static string ConvexHull_buffer_Description
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60847), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buffer.
        /// </summary>
        public static string ConvexHull_buffer_DisplayName
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61222), resourceCulture);
            }
        }
    }
}
