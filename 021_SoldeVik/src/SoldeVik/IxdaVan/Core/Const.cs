/*
 * Declares fixed string keys, grouped into regions named after parameter groups and tools,
 * together with a delegate for reporting that a named property of a parameter changed and an
 * enumeration of script languages. Every key is a lowercase snake_case literal, and most equal
 * their constant's name in lowercase. A number of keys differ from their constant's name by
 * prefix, suffix, abbreviation or plural, so code should refer to the constants rather than retype
 * the strings. Because the members are const, C# compiles their values into every assembly that
 * reads them, so changing a value needs those assemblies rebuilt before it takes effect.
 */
using System;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Static class with only const string fields: it cannot be instantiated, holds no state, and
    /// each value is fixed at compile time.
    /// </summary>
    public static class Param
    {
        #region In Features Parameters

        /// <summary>
        /// The value keeps an in_ prefix that the constant name lacks, giving
        /// 'in_baseline_crossing'.
        /// </summary>
        public const string BASELINE_CROSSING = "in_baseline_crossing";

        public const string IN_FEATURES = "in_features";

        public const string IN_BASELINE = "in_baseline";

        public const string IN_TABLE = "in_table";

        /// <summary>
        /// Separate from IN_TABLE even though the value only adds a _virtual suffix, so the two
        /// keys are easy to confuse when read as strings.
        /// </summary>
        public const string IN_TABLE_VIRTUAL = "in_table_virtual";

        public const string IN_DATASET = "in_dataset";

        public const string IN_PROPERTIES = "in_properties";

        public const string IN_RASTER = "in_raster";

        public const string IN_STATISTICS = "in_statistics";

        /// <summary>
        /// TARGET_FEATURES and NEAR_FEATURES sit among the inputs but, unlike most keys in this
        /// region, carry no in_ prefix.
        /// </summary>
        public const string TARGET_FEATURES = "target_features";

        public const string NEAR_FEATURES = "near_features";

        public const string IN_FILE = "in_file";

        public const string IN_OUT_POINTS = "in_out_points";

        public const string IN_GRAPHICS = "in_graphics";

        public const string DENSIFY = "densify";

        #endregion

        #region Output Parameters

        /// <summary>
        /// Output keys use both out_ and output_ prefixes; OUT_STORAGE, OUTPUT_CS_SOURCE and
        /// OUTPUT_CS take the longer one.
        /// </summary>
        public const string OUT_FEATURES = "out_features";

        public const string OUT_TABLE = "out_table";

        public const string OUT_FEATURE_CLASS = "out_feature_class";

        public const string OUT_POINT_FEATURE_CLASS = "out_point_feature_class";

        public const string OUT_RASTER_DATASET = "out_raster_dataset";

        public const string OUT_DATASET = "out_dataset";

        public const string OUT_LINES = "out_lines";

        public const string OUT_FILE = "out_file";

        /// <summary>
        /// The value is 'output_storage', not the 'out_storage' that the constant name suggests.
        /// </summary>
        public const string OUT_STORAGE = "output_storage";

        /// <summary>
        /// Distinct from OUTPUT_CS below; the value only appends _source.
        /// </summary>
        public const string OUTPUT_CS_SOURCE = "output_cs_source";

        public const string OUTPUT_CS = "output_cs";

        public const string OUT_TYPE = "out_type";

        #endregion

        #region General Parameters

        /// <summary>
        /// Single-word keys such as this one, METHOD and PATTERN give no hint of a tool, so any two
        /// tools that use them share the same key string.
        /// </summary>
        public const string EXTENT = "extent";

        public const string METHOD = "method";

        public const string PATTERN = "pattern";

        #endregion

        #region Template Parameters

        public const string TEMPLATE = "template";

        public const string TRANSFORM_FILE = "transform_file";

        public const string FORMAT = "format";

        #endregion

        #region Segmenting Parameters

        /// <summary>
        /// Has the same value, 'interval', as INTERVAL below, so both constants name one key. A
        /// dictionary built from both would hold a single entry, and Dictionary.Add with both would
        /// throw on the second. C# also rejects a switch that uses both as case labels, because
        /// constant case values must differ.
        /// </summary>
        public const string SEGMENT_LENGTH = "interval";
        
        /// <summary>
        /// Abbreviated key 'seg_count' rather than 'segment_count'.
        /// </summary>
        public const string SEGMENT_COUNT = "seg_count";

        /// <summary>
        /// Same string as SEGMENT_LENGTH, so either constant addresses the one 'interval' key.
        /// </summary>
        public const string INTERVAL = "interval";

        #endregion

        #region Split Layer Parameter

        /// <summary>
        /// 'points_number' differs from IN_POINTS_NUMBER's 'in_point_number' in both prefix and
        /// plural, so the two are separate keys.
        /// </summary>
        public const string POINTS_NUMBER = "points_number";

        public const string SPLIT_LAYER = "split_layer";

        /// <summary>
        /// Differs from SPLIT_LAYER only by the _drawing infix; the two are separate keys.
        /// </summary>
        public const string SPLIT_DRAWING_LAYER = "split_drawing_layer";

        #endregion

        #region Mask Parameters

        public const string MASK_LAYER = "mask_layer";

        public const string MASK_FILE = "mask_file";

        #endregion

        #region Sizes and Heights Parameters

        public const string CELL_SIZE = "cell_size";

        public const string RECT_HEIGHT = "rect_height";

        public const string RECT_WIDTH = "rect_width";

        public const string GRID_HEIGHT = "grid_height";

        public const string GRID_WIDTH = "grid_width";

        #endregion

        #region Buffer Parameters

        public const string BUFFER = "buffer";

        public const string BUFFER_TYPE = "buffer_type";

        public const string BUFFER_VALUE = "buffer_value";

        #endregion

        #region Tolerance Parameters

        public const string TOLERANCE = "tolerance";

        /// <summary>
        /// The value is 'point_tolerance', which is distinct from TOLERANCE, XY_TOLERANCE and
        /// Z_TOLERANCE despite the shared word.
        /// </summary>
        public const string SPLIT_LAYER_TOLERANCE = "point_tolerance";

        public const string CLOSE_LINE = "close_line";

        #endregion

        #region Radius Parameters

        public const string RADIUS = "radius";

        public const string MAJOR_RADIUS = "major_radius";

        public const string MINOR_RADIUS = "minor_radius";

        public const string INNER_RADIUS = "inner_radius";

        public const string OUTER_RADIUS = "outer_radius";

        public const string WEDGE_RADIUS = "wedge_radius";

        public const string SEARCH_RADIUS = "search_radius";

        #endregion

        #region Angle Parameters

        public const string ANGLE = "angle";

        public const string START_ANGLE = "start_angle";

        public const string END_ANGLE = "end_angle";

        public const string CELL_ANGLE = "cell_angle";

        public const string FISHNET_ANGLE = "fishnet_angle";

        #endregion

        #region Units Angle

        public const string LENGTH_UNITS = "length_units";

        public const string AREA_UNITS = "area_units";

        public const string GEO_UNITS = "geo_units";

        /// <summary>
        /// Abbreviated to 'unknown_sr_units', so the full constant name does not appear in the
        /// value.
        /// </summary>
        public const string UNKNOWN_SPATIAL_REFERENCE_UNITS = "unknown_sr_units";

        #endregion
        
        #region Field Parameters

        public const string FIELDS = "fields";

        public const string ANGLE_FIELD_NAME = "angle_field_name";

        /// <summary>
        /// ID_FIELD_NAME and ID_FIELD are two different keys, 'id_field_name' and 'id_field'; using
        /// one in place of the other reads a different entry.
        /// </summary>
        public const string ID_FIELD_NAME = "id_field_name";

        public const string ID_FIELD = "id_field";

        public const string POPULATION_FIELD = "population_field";

        public const string VALUE_FIELD = "value_field";

        public const string BUFFER_FIELD = "buffer_field";

        /// <summary>
        /// Singular key; GROUP_BY_FIELDS in the graphics region is the separate plural
        /// 'group_by_fields'.
        /// </summary>
        public const string GROUP_BY_FIELD = "group_by_field";

        /// <summary>
        /// Singular key; ORDER_BY_FIELDS in the CSV writer region is the separate plural
        /// 'order_by_fields'.
        /// </summary>
        public const string ORDER_BY_FIELD = "order_by_field";

        public const string WEIGHT_BY_FIELD = "weight_by_field";

        public const string WIDTH_FIELD_NAME = "width_field_name";

        public const string TEXT_FIELD_NAME = "text_field_name";

        public const string SPLIT_BY_FIELD = "split_by_field";

        #endregion

        #region Neighborhood Parameters

        public const string NEIGHBORHOOD_TYPE = "neighborhood_type";

        public const string KERNEL_FUNCTION = "kernel_function";

        public const string RANDOM_INPUT_TYPE = "random_input_type";

        public const string RANDOMIZATION_TYPE = "randomization_type";

        public const string RANDOMIZATION_LEVEL = "randomization_level";

        public const string QUALITY = "quality";

        public const string MEAN_NEIGHBORS = "mean_neighbors";

        public const string MAX_NEIGHBORS = "max_neighbors";

        public const string OUTLIER_PROBABILITY = "outlier_probability";

        public const string ALGORITHM_TYPE = "algorithm_type";

        #endregion

        #region Z Parameters

        /// <summary>
        /// Z_MIN and Z_MAX put the bound last, while the contour keys below put it first, as in
        /// 'min_contour_value' and 'max_contour_value'.
        /// </summary>
        public const string Z_FIELD = "z_field";

        public const string Z_FACTOR = "z_factor";

        public const string Z_MIN = "z_min";

        public const string Z_MAX = "z_max";

        public const string MIN_CONTOUR_VALUE = "min_contour_value";

        public const string MAX_CONTOUR_VALUE = "max_contour_value";

        public const string TOTAL_CONTOUR_VALUES = "total_contour_values";

        #endregion

        #region Raster Band Parameters

        public const string RASTER_BAND = "raster_band";

        public const string RASTER_BAND_ALIAS = "raster_band_alias";

        #endregion

        #region Contour Parameters

        public const string BASE_CONTOUR = "base_contour";

        public const string CONTOUR_INTERVAL = "contour_interval";

        public const string DROP_BOUNDING_CONTOURS = "drop_bounding_contours";

        #endregion

        #region Overlay Parameters

        public const string OVERLAY_FEATURES = "overlay_features";

        #endregion

        #region Generalize Parameters

        public const string LEVEL_OF_DETAIL = "level_of_detail";

        #endregion

        #region Geodatabase Export Parameters

        /// <summary>
        /// The value 'domain_descriptions' drops the subtype part of the constant name.
        /// </summary>
        public const string DOMAIN_SUBTYPE_DESCRIPTIONS = "domain_descriptions";

        public const string FIELD_ALIASES = "field_aliases";

        public const string EXPORT_RELATES = "export_relates";

        #endregion

        #region KML Layer Parameters

        /// <summary>
        /// 'label_point_features' is a separate key from LABEL_POINTS_LOCATION's
        /// 'label_points_location', which uses the plural.
        /// </summary>
        public const string LABEL_POINT_FEATURES = "label_point_features";

        public const string POINT_LOCATION = "point_location";

        public const string POINT_TYPE = "point_type";

        public const string POINT_DIRECTION = "point_direction";

        #endregion

        #region Intersect Parameters

        public const string SOURCE_FIELDS = "source_fields";

        public const string SOURCE_ID_FIELD = "source_id_field";

        #endregion

        #region Identity Parameters

        public const string IDENTITY_FEATURES = "identity_features";

        public const string IDENTITY_FIELDS = "identity_fields";

        public const string IDENTITY_ID_FIELD = "identity_id_field";

        #endregion

        #region Feature Compare Parameters

        public const string FIELDS_TO_COMPARE = "fields_to_compare";

        public const string FIELDS_TO_SORT = "fields_to_sort";

        public const string INDEX_TYPE = "index_type";

        public const string XY_TOLERANCE = "xy_tolerance";

        public const string Z_TOLERANCE = "z_tolerance";

        public const string OUTPUT_RECORDS = "output_records";

        public const string COMPARE_Z = "compare_z";

        public const string COMPARE_M = "compare_m";

        public const string REMOVE_DUPLICATES = "remove_duplicates";

        public const string INDEX_FIELD_NAME = "index_field_name";

        #endregion

        #region Simplify-Smooth Algorithm Parameters

        /// <summary>
        /// The three algorithm keys here end in the abbreviation _alg rather than _algorithm.
        /// </summary>
        public const string SIMPLIFY_ALGORITHM = "simplify_alg";

        public const string POLYGON_ALGORITHM = "polygon_alg";

        public const string SMOOTH_ALGORITHM = "smooth_alg";

        #endregion

        #region Point mapping Parameters

        public const string HANDLING_ERRORS = "handling_errors";

        public const string ROTATION_STYLE = "rotation_style";

        #endregion

        #region Create Sketches From Points

        public const string REFERENCE_FEATURES = "reference_features";

        public const string EXCLUDING_FEATURES = "excluding_features";

        public const string IN_POINTS_NUMBER_TYPE = "in_points_number_type";

        public const string IN_POINTS_NUMBER_SOURCE = "in_points_number_source";

        /// <summary>
        /// The value is singular, 'in_point_number', as is IN_POINTS_FIELD's 'in_point_field',
        /// while IN_POINTS_NUMBER_TYPE and IN_POINTS_NUMBER_SOURCE use the plural 'in_points_'.
        /// </summary>
        public const string IN_POINTS_NUMBER = "in_point_number";

        public const string IN_POINTS_FIELD = "in_point_field";

        public const string MIN_DISTANCE_SOURCE = "min_distance_source";

        /// <summary>
        /// 'min_distance' is the prefix of the _source, _field and _units keys around it, but each
        /// of them is its own key.
        /// </summary>
        public const string MIN_DISTANCE = "min_distance";

        public const string MIN_DISTANCE_FIELD = "min_distance_field";

        public const string MIN_DISTANCE_UNITS = "min_distance_units";

        public const string MEASUREMENT_TYPE = "measurement_type";

        /// <summary>
        /// The value is shortened to 'spatial_ref'.
        /// </summary>
        public const string SPATIAL_REFERENCE = "spatial_ref";

        #endregion

        #region Polygon Elongation Parameters

        public const string SHAPE_FACTOR = "shape_factor";

        public const string SHAPE_FACTOR_MAX = "shape_factor_max";

        #endregion

        #region Polygon Detect Small Polygons

        /// <summary>
        /// LENGTH and AREA are bare single words; MAX_AREA and MIN_AREA put the qualifier first, so
        /// neither starts with 'area'.
        /// </summary>
        public const string LENGTH = "length";

        public const string AREA = "area";

        public const string MAX_AREA = "max_area";

        public const string MIN_AREA = "min_area";

        #endregion

        #region Polygon AQI Parameters

        public const string MODIFICATION = "modification";

        public const string ORIGIN_FIELD_NAME = "origin_field_name";

        public const string POLYGON_ID_FIELD_NAME = "polygon_id_field_name";

        public const string PART_ID_FIELD_NAME = "part_id_field_name";

        #endregion

        #region Raster Statistics

        /// <summary>
        /// Each statistic key is 'in_statistics_' plus the statistic name, extending IN_STATISTICS
        /// ('in_statistics'); for example, IN_STATISTICS_MEAN is 'in_statistics_mean'.
        /// </summary>
        public const string IN_STATISTICS_MIN = "in_statistics_min";

        public const string IN_STATISTICS_MAX = "in_statistics_max";

        public const string IN_STATISTICS_RANGE = "in_statistics_range";

        public const string IN_STATISTICS_MEAN = "in_statistics_mean";

        public const string IN_STATISTICS_STD = "in_statistics_std";

        public const string IN_STATISTICS_COUNT = "in_statistics_count";

        public const string IN_STATISTICS_SUM = "in_statistics_sum";

        #endregion

        #region Raster Statistics Fields

        /// <summary>
        /// Each value here is the matching statistic key with '_field' appended; for example,
        /// 'in_statistics_mean' becomes 'in_statistics_mean_field'.
        /// </summary>
        public const string IN_STATISTICS_MIN_FIELD = "in_statistics_min_field";

        public const string IN_STATISTICS_MAX_FIELD = "in_statistics_max_field";

        public const string IN_STATISTICS_RANGE_FIELD = "in_statistics_range_field";

        public const string IN_STATISTICS_MEAN_FIELD = "in_statistics_mean_field";

        public const string IN_STATISTICS_STD_FIELD = "in_statistics_std_field";

        public const string IN_STATISTICS_COUNT_FIELD = "in_statistics_count_field";

        public const string IN_STATISTICS_SUM_FIELD = "in_statistics_sum_field";

        #endregion

        #region Create Graphics Parameters

        public const string VISIBILITY = "visibility";

        public const string IMAGE_FORMAT = "image_format";

        public const string LABEL_BY = "label_by";

        public const string LABEL_FIELD = "label_field";

        public const string CLASS_BY = "class_by";

        public const string CLASS_FIELD = "class_field";

        /// <summary>
        /// ALTITUDE and the four ALTITUDE_ keys after it are separate strings that share the
        /// 'altitude' prefix.
        /// </summary>
        public const string ALTITUDE = "altitude";

        public const string ALTITUDE_FIELD = "altitude_field";

        public const string ALTITUDE_VALUE = "altitude_value";

        public const string ALTITUDE_MODE = "altitude_mode";

        public const string ALTITUDE_UNITS = "altitude_units";

        public const string EXTRUDE = "extrude";

        /// <summary>
        /// 'label_points_location' is distinct from POINT_LOCATION's 'point_location' in the KML
        /// region.
        /// </summary>
        public const string LABEL_POINTS_LOCATION = "label_points_location";

        public const string TIME = "time";

        public const string START_FIELD = "start_field";

        public const string END_FIELD = "end_field";

        public const string KEEP_POINTS = "keep_points";

        public const string BOUNDARIES_TYPE = "boundaries_type";

        public const string EXTRACTION_BOUNDARIES = "extraction_boundaries";

        public const string ANGULAR_UNITS_FORMAT = "angular_units_format";

        public const string SPATIAL_SORT_ORDER = "spatial_sort_order";

        public const string OUT_LAYER = "out_layer";

        public const string KEEP_Z = "keep_z";

        public const string KEEP_ADDITIONAL_ATTRIBUTES = "keep_additional_attributes";

        /// <summary>
        /// Plural of OUT_DATASET ('out_dataset'); the two are separate keys.
        /// </summary>
        public const string OUT_DATASETS = "out_datasets";

        public const string PLACEMARKS_FILTER = "placemarks_filter";

        public const string SPLIT_OUTPUT = "split_output";

        public const string GROUP_BY_FIELDS = "group_by_fields";

        #endregion

        #region Fishnet Parameters

        public const string GEOMETRY_AGGREGATION = "geometry_aggregation";

        /// <summary>
        /// The value is 'parameters', which shares no word with the constant name, so a text search
        /// for 'aggregation' will not find code that matches this key by value.
        /// </summary>
        public const string AGGREGATION = "parameters";

        public const string USE_ORDER = "use_order";

        /// <summary>
        /// The value 'cell_shape' has no fishnet prefix and differs from CELL_SIZE ('cell_size')
        /// and CELL_ANGLE ('cell_angle') only in its last word.
        /// </summary>
        public const string FISHNET_CELL_SHAPE = "cell_shape";

        public const string GEOMETRY = "geometry";

        public const string HEXAGON_PARAMETER = "hexagon_parameter";

        public const string ROWS_PARAMETER = "rows_parameter";

        public const string ROWS_COUNT = "rows_count";

        public const string ROWS_HEIGHT = "rows_height";

        public const string ROWS_INDEX_TYPE = "rows_index_type";

        /// <summary>
        /// The value ends in _field, not _field_name as the constant name does;
        /// COLUMNS_INDEX_FIELD_NAME follows the same pattern.
        /// </summary>
        public const string ROWS_INDEX_FIELD_NAME = "rows_index_field";

        public const string COLUMNS_PARAMETER = "columns_parameter";

        public const string COLUMNS_COUNT = "columns_count";

        public const string COLUMNS_WIDTH = "columns_width";

        public const string COLUMNS_INDEX_TYPE = "columns_index_type";

        public const string COLUMNS_INDEX_FIELD_NAME = "columns_index_field";

        #endregion

        #region Add Field Parameters

        public const string SELECT_OUTPUT = "select_output";

        public const string ZOOM_TO_OUTPUT = "zoom_to_output";

        /// <summary>
        /// FREQUENCY_FIELD and FREQUENCY_FIELDS are separate keys that differ only by the final s.
        /// </summary>
        public const string FREQUENCY_FIELD = "frequency_field";

        public const string FREQUENCY_FIELDS = "frequency_fields";

        public const string SUMMARY_FIELDS = "summary_fields";

        #endregion

        #region PAGX Export Parameters

        public const string GRAPHICS_TYPE = "graphics_type";

        public const string DELETE_GRAPHICS = "delete_graphics";

        #endregion

        #region Advanced Calculate Parameters

        public const string APPEND_VALUE = "append_value";

        public const string COUNTER_DIGITS = "counter_digits";

        public const string CASE_TYPE = "case_type";

        public const string COUNTER_SEQUENCE_TYPE = "counter_sequence_type";

        public const string COUNTER_START = "counter_start";

        public const string COUNTER_STEP = "counter_step";

        public const string RENAME_MASK = "rename_mask";

        public const string REPLACE_WITH = "replace_with";

        public const string SEARCH_FOR = "search_for";

        #endregion

        #region Geoprocessing

        public const string FOLDER_PATH = "folder_path";

        public const string GDB_NAME = "gdb_name";

        public const string OUT_GDB = "out_gdb";

        #endregion

        #region Georss Feed

        public const string FEED_TITLE = "feed_title";

        public const string FEED_LINK = "feed_link";

        public const string FEED_AUTHOR = "feed_author";

        public const string ENTRY_TITLE_FIELD = "entry_title_field";

        public const string ENTRY_LINK_FIELD = "entry_link_field";

        public const string ENTRY_SUMMARY_FIELD = "entry_summary_field";

        /// <summary>
        /// The value 'multiparts_count_field' carries a _field suffix that the constant name lacks.
        /// </summary>
        public const string MULTIPARTS_COUNT = "multiparts_count_field";

        #endregion

        #region Package Map

        public const string DATA_FRAME = "data_frame";

        public const string VISIBLE_LAYERS = "visible_layers";

        public const string SELECTED_LAYERS = "selected_layers";

        public const string DROP_EMPTY_LAYERS = "drop_empty_layers";

        public const string CLIP_FEATURES = "clip_features";

        public const string PROJECT = "project";

        public const string SELECTED_FEATURES = "selected_features";

        public const string ADD_DOMAIN_DESCR = "add_domain_descr";

        public const string CREATE_MAP_PACKAGE = "create_map_package";

        public const string KEEP_LAYOUT = "keep_layout";

        public const string OPEN_IN_ANOTHER_SESSION = "open_in_another_session";

        #endregion

        #region Replica

        public const string CHECKOUT_REPLICA = "checkout_replica";

        public const string REPLICA_NAME = "replica_name";

        public const string WORKSPACE_TO_REPLICATE = "workspace_to_replicate";

        #endregion

        #region PublishTools

        /// <summary>
        /// The value is shortened to 'config_keyword'.
        /// </summary>
        public const string CONFIGURATION_KEYWORD = "config_keyword";

        #endregion

        #region Update XML Catalog

        /// <summary>
        /// The bare value 'alias' is separate from RASTER_BAND_ALIAS ('raster_band_alias') and
        /// FIELD_ALIASES ('field_aliases'). As a short generic word, it carries no tool context.
        /// </summary>
        public const string DATASET_ALIAS = "alias";

        #endregion

        #region CSVDataImport

        public const string COPY_DOMAINS = "copy_domains";

        public const string COPY_SUBTYPES = "copy_subtypes";

        public const string COPY_ATTACHMENTS = "copy_attachments";

        #endregion

        #region CSVDataWriter

        /// <summary>
        /// The value abbreviates number to 'num'.
        /// </summary>
        public const string NUMBER_DECIMAL_SEPARATOR = "num_decimal_separator";

        public const string ORDER_BY_FIELDS = "order_by_fields";

        public const string STYLES = "styles";

        #endregion

        #region NCPolygonOperator
        public const string REMOVE_DEGENERATED_POLYGONS = "remove_degenerated_polygons";

        public const string SPLIT_INTO_CLUSTERS = "split_into_clusters";

        public const string FILL_IN_HOLES = "fill_in_holes";

        public const string MAX_DEVIATION = "max_deviation";

        public const string MAX_DISTANCE = "max_distance";

        public const string ALLOW_HOLES = "allow_holes";

        public const string ANGLE_CORRECTION = "angle_correction";
        #endregion

        #region NCSchemaCreater

        public const string SCHEMA = "schema";

        public const string OPEN_FILE = "open_file";

        #endregion

        #region NCSpatialNodeCreator

        /// <summary>
        /// CUTOFF_DISTANCE_MIN and CUTOFF_DISTANCE_MAX put the bound last, unlike MIN_DISTANCE and
        /// MAX_DISTANCE, which put it first.
        /// </summary>
        public const string CUTOFF_DISTANCE_MIN = "cutoff_distance_min";

        public const string CUTOFF_DISTANCE_MAX = "cutoff_distance_max";

        #endregion

        #region CSVDataReader

        public const string DELIMITER = "delimiter";

        public const string CUSTOM_DELIMITER = "custom_delimiter";

        public const string UTC_TIMEZONE = "utc_timezone";

        public const string USE_ZERO_DATE = "use_zero_date";

        public const string FEATURES_COUNT = "features_count";

		#endregion
    }

    /// <summary>
    /// A handler gets the parameter instance and the name of the changed property as a plain
    /// String. One handler can therefore serve every property, and it must compare the name itself
    /// to tell which one changed.
    /// </summary>
    public delegate void ParameterPropertyChangedEventHandler(IXtParameter parameter, String paramPropertyName);

    /// <summary>
    /// Members have no explicit values, so C# numbers them in order: Python 0, VBScript 1, JScript
    /// 2. Inserting or reordering members changes those numbers for any code that stores or casts
    /// them.
    /// </summary>
    public enum ScriptType
    {
        Python,
        VBScript,
        JScript
    }   
}
