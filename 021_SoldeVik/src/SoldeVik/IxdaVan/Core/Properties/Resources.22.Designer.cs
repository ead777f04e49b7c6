namespace SoldeVik.IxdaVan.Core.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to The attribute column containing each feature&apos;s unique ID. This must be a small integer (16-bit type or smaller) field type. A unique ID column will be generated if the source features have no suitable column, or if this field is left blank..
        /// </summary>
        public static string Identity_identity_id_field_Description {
            get {
                return ResourceManager.GetString("Identity_identity_id_field_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identity ID Field.
        /// </summary>
        public static string Identity_identity_id_field_DisplayName {
            get {
                return ResourceManager.GetString("Identity_identity_id_field_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The incoming column containing each feature&apos;s unique ID..
        /// </summary>
        public static string Identity_identity_id_field_Tooltip {
            get {
                return ResourceManager.GetString("Identity_identity_id_field_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The identity features using which the in_features will be spatially identified. The identity features will carry unique Identifier ID attribute along with the attributes chosen.
        /// </summary>
        public static string Identity_in_features_Description {
            get {
                return ResourceManager.GetString("Identity_in_features_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identity Features.
        /// </summary>
        public static string Identity_in_features_DisplayName {
            get {
                return ResourceManager.GetString("Identity_in_features_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polygon features to be spatially identified..
        /// </summary>
        public static string Identity_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Identity_in_features_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The location and name of the output feature class..
        /// </summary>
        public static string Identity_out_feature_class_Description {
            get {
                return ResourceManager.GetString("Identity_out_feature_class_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Feature Class.
        /// </summary>
        public static string Identity_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("Identity_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The location and name of the output feature class..
        /// </summary>
        public static string Identity_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("Identity_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Fields from which attributes have to be carried in the output feature class..
        /// </summary>
        public static string Identity_source_fields_Description {
            get {
                return ResourceManager.GetString("Identity_source_fields_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Fields.
        /// </summary>
        public static string Identity_source_fields_DisplayName {
            get {
                return ResourceManager.GetString("Identity_source_fields_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The fields of source feature class to be carried over into the output feature class..
        /// </summary>
        public static string Identity_source_fields_Tooltip {
            get {
                return ResourceManager.GetString("Identity_source_fields_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The source column uniquely identifying each feature..
        /// </summary>
        public static string Identity_source_id_field_Description {
            get {
                return ResourceManager.GetString("Identity_source_id_field_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source ID Field.
        /// </summary>
        public static string Identity_source_id_field_DisplayName {
            get {
                return ResourceManager.GetString("Identity_source_id_field_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A column with unique identifier ID shall be stored as primary key in the out feature class. The default coulmn name is &lt;source feature class name&gt;_ID e.g. Parcel_ID..
        /// </summary>
        public static string Identity_source_id_field_Tooltip {
            get {
                return ResourceManager.GetString("Identity_source_id_field_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A tolerance matching the source data spatial accuracy is recommended. The values are in linear units of the source data..
        /// </summary>
        public static string Identity_tolerance_Description {
            get {
                return ResourceManager.GetString("Identity_tolerance_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cluster Tolerance.
        /// </summary>
        public static string Identity_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("Identity_tolerance_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polygon vertex tolerance for snapping to each other. Proper tolerance must be specified..
        /// </summary>
        public static string Identity_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("Identity_tolerance_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of fields to append.
        /// </summary>
        public static string ImportFields_fields_Description {
            get {
                return ResourceManager.GetString("ImportFields_fields_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fields.
        /// </summary>
        public static string ImportFields_fields_DisplayName {
            get {
                return ResourceManager.GetString("ImportFields_fields_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field names or field name = field expression pairs, separated by semi-cola:
        ///&lt;list type=&quot;bullet&quot;&gt;
        ///    &lt;item&gt;Without = the input field will be added or updated.&lt;/item&gt;
        ///    &lt;item&gt;Legacy syntax with a column name and a value, separated by a column is deprecated, but supported.&lt;/item&gt;
        ///&lt;/list&gt;.
        /// </summary>
        public static string ImportFields_fields_Tooltip {
            get {
                return ResourceManager.GetString("ImportFields_fields_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The table or feature class to update..
        /// </summary>
        public static string ImportFields_in_dataset_Description {
            get {
                return ResourceManager.GetString("ImportFields_in_dataset_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Dataset.
        /// </summary>
        public static string ImportFields_in_dataset_DisplayName {
            get {
                return ResourceManager.GetString("ImportFields_in_dataset_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The table or feature class to update..
        /// </summary>
        public static string ImportFields_in_dataset_Tooltip {
            get {
                return ResourceManager.GetString("ImportFields_in_dataset_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fields imported from GPX from the Track Points (trkpt) table. Available fields are:
        ///&lt;list type=&quot;bullet&quot;&gt;
        ///    &lt;item&gt;SHAPE@ (Geometry token object) - WKT field&lt;/item&gt;
        ///    &lt;item&gt;name - Name of the centerline&lt;/item&gt;
        ///    &lt;item&gt;cmt - Comment&lt;/item&gt;
        ///    &lt;item&gt;desc - Full Description of centerline&lt;/item&gt;
        ///    &lt;item&gt;src - Centerline source&lt;/item&gt;
        ///    &lt;item&gt;link1_href - Link to electronic data&lt;/item&gt;
        ///    &lt;item&gt;link1_text - Link key word&lt;/item&gt;
        ///    &lt;item&gt;link1_type - Link MIME type&lt;/item&gt;
        ///    &lt;item&gt;link2_href - Link to electronic data&lt;/item&gt;
        ///    &lt;item&gt;link2_text - Link key word&lt;/item&gt;
        ///    &lt;item&gt;link2_typ [rest of string was truncated]&quot;;.
        /// </summary>
        public static string ImportFromGpx_fields_Description {
            get {
                return ResourceManager.GetString("ImportFromGpx_fields_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fields.
        /// </summary>
        public static string ImportFromGpx_fields_DisplayName {
            get {
                return ResourceManager.GetString("ImportFromGpx_fields_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fields for import separated by ;. The available fields appear in List of Available Fields. If fields contains &quot;*&quot;, all fields are imported..
        /// </summary>
        public static string ImportFromGpx_fields_Tooltip {
            get {
                return ResourceManager.GetString("ImportFromGpx_fields_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available output geometries are:
        ///&lt;list type=&quot;bullet&quot;&gt;
        ///    &lt;item&gt;POINT&lt;/item&gt;
        ///    &lt;item&gt;POLYLINE&lt;/item&gt;
        ///    &lt;item&gt;MULTIPOINT&lt;/item&gt;
        ///    &lt;item&gt;POLYGON&lt;/item&gt;
        ///&lt;/list&gt;.
        /// </summary>
        public static string ImportFromGpx_geometry_Description {
            get {
                return ResourceManager.GetString("ImportFromGpx_geometry_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geometry Type.
        /// </summary>
        public static string ImportFromGpx_geometry_DisplayName {
            get {
                return ResourceManager.GetString("ImportFromGpx_geometry_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Geometry. POINT will import only Waypoints (wpt). MULTIPOINT, POLYLINE or POLYGON will import Track Points (trkpt)..
        /// </summary>
        public static string ImportFromGpx_geometry_Tooltip {
            get {
                return ResourceManager.GetString("ImportFromGpx_geometry_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GPX file from which Waypoints or Track Points will be imported.
        ///The path must be full UNC path if run by geoprocessing service..
        /// </summary>
        public static string ImportFromGpx_in_file_Description {
            get {
                return ResourceManager.GetString("ImportFromGpx_in_file_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This parameter is only used if Append to Existing Features Class checkbox is checked (i.e. Append operation is performed). If this value is false (off) new features without additional full attributes are appended to the feature class. If this value is true (on) all features including original additional full attributes are appended to the feature class. This setting overrides the Fields parameter..
        /// </summary>
        public static string ImportFromGpx_keep_additional_attributes_Description {
            get {
                return ResourceManager.GetString("ImportFromGpx_keep_additional_attributes_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keep Additional Attributes.
        /// </summary>
        public static string ImportFromGpx_keep_additional_attributes_DisplayName {
            get {
                return ResourceManager.GetString("ImportFromGpx_keep_additional_attributes_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keep additional attributes when append operation is performed..
        /// </summary>
        public static string ImportFromGpx_keep_additional_attributes_Tooltip {
            get {
                return ResourceManager.GetString("ImportFromGpx_keep_additional_attributes_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output polyline or point features with imported attributes..
        /// </summary>
        public static string ImportFromGpx_output_storage_Description {
            get {
                return ResourceManager.GetString("ImportFromGpx_output_storage_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Features Class.
        /// </summary>
        public static string ImportFromGpx_output_storage_DisplayName {
            get {
                return ResourceManager.GetString("ImportFromGpx_output_storage_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output feature class from imported attributes of &quot;in_file&quot; features. If parameter &quot;Append to Existing Features Class&quot; is checked the features will be appended into an existing feature class. Otherwise new feature class will be created..
        /// </summary>
        public static string ImportFromGpx_output_storage_Tooltip {
            get {
                return ResourceManager.GetString("ImportFromGpx_output_storage_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spatial reference of the output feature class..
        /// </summary>
        public static string ImportFromGpx_spatial_ref_Description {
            get {
                return ResourceManager.GetString("ImportFromGpx_spatial_ref_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spatial Reference.
        /// </summary>
        public static string ImportFromGpx_spatial_ref_DisplayName {
            get {
                return ResourceManager.GetString("ImportFromGpx_spatial_ref_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spatial Reference of the output feature class..
        /// </summary>
        public static string ImportFromGpx_spatial_ref_Tooltip {
            get {
                return ResourceManager.GetString("ImportFromGpx_spatial_ref_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imported time is considered UTC if this parameter is true. Otherwise time is assumed in Local zone..
        /// </summary>
        public static string ImportFromGpx_utc_timezone_Description {
            get {
                return ResourceManager.GetString("ImportFromGpx_utc_timezone_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time is UTC.
        /// </summary>
        public static string ImportFromGpx_utc_timezone_DisplayName {
            get {
                return ResourceManager.GetString("ImportFromGpx_utc_timezone_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized tooltip of the UTC time zone parameter.
        /// </summary>
        public static string ImportFromGpx_utc_timezone_Tooltip {
            get {
                return ResourceManager.GetString("ImportFromGpx_utc_timezone_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point features around which buffers will be spatially joined..
        /// </summary>
        public static string in_features_Description {
            get {
                return ResourceManager.GetString("in_features_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Features.
        /// </summary>
        public static string in_features_DisplayName {
            get {
                return ResourceManager.GetString("in_features_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Feature Class..
        /// </summary>
        public static string in_features_Tooltip {
            get {
                return ResourceManager.GetString("in_features_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GPX File.
        /// </summary>
        public static string in_file_DisplayName {
            get {
                return ResourceManager.GetString("in_file_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In GPX XML file..
        /// </summary>
        public static string in_file_Tooltip {
            get {
                return ResourceManager.GetString("in_file_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get the horizontal accuracy used for disperse, e.g. the diameter for the centre line bundle..
        /// </summary>
        public static string InteractiveOptions_disperse_radius_Description {
            get {
                return ResourceManager.GetString("InteractiveOptions_disperse_radius_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radius.
        /// </summary>
        public static string InteractiveOptions_disperse_radius_DisplayName {
            get {
                return ResourceManager.GetString("InteractiveOptions_disperse_radius_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get the horizontal accuracy used for disperse, e.g. the diameter for the centre line bundle..
        /// </summary>
        public static string InteractiveOptions_disperse_radius_Tooltip {
            get {
                return ResourceManager.GetString("InteractiveOptions_disperse_radius_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The tolerance to evaluate if the boundary distance from already dispersed boundary is smaller..
        /// </summary>
        public static string InteractiveOptions_disperse_tolerance_Description {
            get {
                return ResourceManager.GetString("InteractiveOptions_disperse_tolerance_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tolerance.
        /// </summary>
        public static string InteractiveOptions_disperse_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("InteractiveOptions_disperse_tolerance_DisplayName", resourceCulture);
            }
        }
    }
}
