/*
 * Defines the option sets used by the rest of the assembly as enums. Most members carry attributes
 * that pair the EnumRes resource class with a string key for a display name and, usually, a
 * description, and some also carry an icon resource key. Every key is a plain string literal, so
 * the compiler never checks it against EnumRes, and each must match its resource entry exactly as
 * spelled. Most enums are marked Serializable. Members without an explicit value are numbered from
 * 0 in declaration order, so inserting or reordering a member changes the stored integer of every
 * member after it.
 */
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Enums
{
    /// <summary>
    /// Two members with implicit values, SIMPLE = 0 and ADVANCED = 1, so an unassigned field of
    /// this type reads as SIMPLE.
    /// </summary>
    public enum PolygonBuildingAlgorithm
    {
        /// <summary>
        /// The keys follow the pattern EnumName_MEMBER for the display name and
        /// EnumName_MEMBER_Description for the description, a pattern most enums below share.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "PolygonBuildingAlgorithm_SIMPLE")]
        [DescriptionLocalizable(typeof(EnumRes), "PolygonBuildingAlgorithm_SIMPLE_Description")]
        [IconResourceKey("SoldeVik_PolygonBuildingAlgorithm_SIMPLE")]
        SIMPLE,
        /// <summary>
        /// ADVANCED is last, so a member appended after it would take the value 2 and leave both
        /// existing values unchanged.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "PolygonBuildingAlgorithm_ADVANCED")]
        [DescriptionLocalizable(typeof(EnumRes), "PolygonBuildingAlgorithm_ADVANCED_Description")]
        [IconResourceKey("SoldeVik_PolygonBuildingAlgorithm_ADVANCED")]
        ADVANCED
    }

    /// <summary>
    /// REMOVE_DUPLICATES = 0 and KEEP_DUPLICATES = 1. Each member passes one identical key to both
    /// its display name and description attributes, so both read the same resource entry.
    /// </summary>
    [System.Serializable]
    public enum RemoveDuplicatesType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RemoveDuplicatesType_REMOVE_DUPLICATES")]
        [DescriptionLocalizable(typeof(EnumRes), "RemoveDuplicatesType_REMOVE_DUPLICATES")]
        REMOVE_DUPLICATES,
        [DisplayNameLocalizable(typeof(EnumRes), "RemoveDuplicatesType_KEEP_DUPLICATES")]
        [DescriptionLocalizable(typeof(EnumRes), "RemoveDuplicatesType_KEEP_DUPLICATES")]
        KEEP_DUPLICATES
    }

    /// <summary>
    /// No localization or icon attributes are attached. REMOVE = 0 and DONT_REMOVE = 1, so a field
    /// of this type that is never assigned reads as REMOVE.
    /// </summary>
    [System.Serializable]
    public enum RemoveDegeneratedPolygonsType
    {
        REMOVE,
        DONT_REMOVE
    }

    /// <summary>
    /// The icon keys here lack the SoldeVik_ prefix that most icon keys in this file use, and they
    /// use mixed case. They are still matched exactly as written.
    /// </summary>
    [System.Serializable]
    public enum RotationStyle
    {
        /// <summary>
        /// GEOGRAPHIC is 0 and therefore the default value, while ARITHMETIC is 1.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "RotationStyle_GEOGRAPHIC")]
        [DescriptionLocalizable(typeof(EnumRes), "RotationStyle_GEOGRAPHIC_Description")]
        [IconResourceKey("RotationStyle_Geographic")]
        GEOGRAPHIC,
        [DisplayNameLocalizable(typeof(EnumRes), "RotationStyle_ARITHMETIC")]
        [DescriptionLocalizable(typeof(EnumRes), "RotationStyle_ARITHMETIC_Description")]
        [IconResourceKey("RotationStyle_Arithmetic")]
        ARITHMETIC
    }

    /// <summary>
    /// Numbered PLANAR = 0, GEODESIC = 1, LOXODROME = 2 and GREAT_ELLIPTIC = 3. Each member reuses
    /// its display name key as its description key.
    /// </summary>
    [System.Serializable]
    public enum MeasurementType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "MeasurementType_PLANAR")]
        [DescriptionLocalizable(typeof(EnumRes), "MeasurementType_PLANAR")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Planar")]
        PLANAR,
        [DisplayNameLocalizable(typeof(EnumRes), "MeasurementType_GEODESIC")]
        [DescriptionLocalizable(typeof(EnumRes), "MeasurementType_GEODESIC")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Geodesic")]
        GEODESIC,
        [DisplayNameLocalizable(typeof(EnumRes), "MeasurementType_LOXODROME")]
        [DescriptionLocalizable(typeof(EnumRes), "MeasurementType_LOXODROME")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Loxodrome")]
        LOXODROME,
        /// <summary>
        /// The icon key is matched character for character, so it must be written exactly as it
        /// appears in the resources, not as the member name is spelled.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "MeasurementType_GREAT_ELLIPTIC")]
        [DescriptionLocalizable(typeof(EnumRes), "MeasurementType_GREAT_ELLIPTIC")]
        [IconResourceKey("SoldeVik_CalculateGeometry_GreatEliptic")]
        GREAT_ELLIPTIC
    }

    /// <summary>
    /// Both members give the same icon key, so they differ only in their localized text. AS_INPUT =
    /// 0 is the default value.
    /// </summary>
    [System.Serializable]
    public enum OutputCSOption
    {
        [DisplayNameLocalizable(typeof(EnumRes), "OutputCSOption_AS_INPUT")]
        [DescriptionLocalizable(typeof(EnumRes), "OutputCSOption_AS_INPUT_Description")]
        [IconResourceKey("SoldeVik_SpatialReferenceOption")]
        AS_INPUT,
        [DisplayNameLocalizable(typeof(EnumRes), "OutputCSOption_OTHER")]
        [DescriptionLocalizable(typeof(EnumRes), "OutputCSOption_OTHER_Description")]
        [IconResourceKey("SoldeVik_SpatialReferenceOption")]
        OTHER
    }

    /// <summary>
    /// No icon attributes are given. START_TO_END = 0 is the default, and END_TO_START = 1.
    /// </summary>
    [System.Serializable]
    public enum PointDirection
    {
        [DisplayNameLocalizable(typeof(EnumRes), "PointDirection_START_TO_END")]
        [DescriptionLocalizable(typeof(EnumRes), "PointDirection_START_TO_END_Description")]
        START_TO_END,
        [DisplayNameLocalizable(typeof(EnumRes), "PointDirection_END_TO_START")]
        [DescriptionLocalizable(typeof(EnumRes), "PointDirection_END_TO_START_Description")]
        END_TO_START
    }

    /// <summary>
    /// The values are explicit, from 1 to 8, so reordering these lines does not renumber them. No
    /// member is 0, so default(PointCategory) matches no named member and Enum.IsDefined reports
    /// false for it.
    /// </summary>
    [System.Serializable]
    public enum PointCategory
    {
        [DisplayNameLocalizable(typeof(EnumRes), "PointCategory_ALL")]
        [DescriptionLocalizable(typeof(EnumRes), "PointCategory_ALL_Description")]
        ALL = 1,
        [DisplayNameLocalizable(typeof(EnumRes), "PointCategory_START")]
        [DescriptionLocalizable(typeof(EnumRes), "PointCategory_START_Description")]
        START = 2,
        [DisplayNameLocalizable(typeof(EnumRes), "PointCategory_END")]
        [DescriptionLocalizable(typeof(EnumRes), "PointCategory_END_Description")]
        END = 3,
        [DisplayNameLocalizable(typeof(EnumRes), "PointCategory_BOTH_ENDS")]
        [DescriptionLocalizable(typeof(EnumRes), "PointCategory_BOTH_ENDS_Description")]
        BOTH_ENDS = 4,
        /// <summary>
        /// EQUIDISTANT_NUMBER is 5 and EQUIDISTANT_INTERVAL is 6. Their integers come from the
        /// explicit assignments, not from their position.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "PointCategory_EQUIDISTANT_NUMBER")]
        [DescriptionLocalizable(typeof(EnumRes), "PointCategory_EQUIDISTANT_NUMBER_Description")]
        EQUIDISTANT_NUMBER = 5,
        [DisplayNameLocalizable(typeof(EnumRes), "PointCategory_EQUIDISTANT_INTERVAL")]
        [DescriptionLocalizable(typeof(EnumRes), "PointCategory_EQUIDISTANT_INTERVAL_Description")]
        EQUIDISTANT_INTERVAL = 6,
        [DisplayNameLocalizable(typeof(EnumRes), "PointCategory_CENTER")]
        [DescriptionLocalizable(typeof(EnumRes), "PointCategory_CENTER_Description")]
        CENTER = 7,
        [DisplayNameLocalizable(typeof(EnumRes), "PointCategory_INTERSECTION")]
        [DescriptionLocalizable(typeof(EnumRes), "PointCategory_INTERSECTION_Description")]
        INTERSECTION = 8
    }

    /// <summary>
    /// The icon keys reuse the CalculateGeometry entries: EXTENT takes the Geodesic icon key and
    /// FEATURES takes the Planar one. EXTENT = 0 is the default.
    /// </summary>
    [System.Serializable]
    public enum RandomInputType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RandomInputType_EXTENT")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomInputType_EXTENT_Description")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Geodesic")]
        EXTENT,
        [DisplayNameLocalizable(typeof(EnumRes), "RandomInputType_FEATURES")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomInputType_FEATURES_Description")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Planar")]
        FEATURES
    }

    /// <summary>
    /// Implicit values are TOTAL = 0, PERCENTAGE = 1 and PER_FEATURE = 2. Each member uses a single
    /// key for both its name and its description.
    /// </summary>
    [System.Serializable]
    public enum RandomPointsNumberType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RandomPointsNumberType_TOTAL")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomPointsNumberType_TOTAL")]
        TOTAL,
        [DisplayNameLocalizable(typeof(EnumRes), "RandomPointsNumberType_PERCENTAGE")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomPointsNumberType_PERCENTAGE")]
        PERCENTAGE,
        [DisplayNameLocalizable(typeof(EnumRes), "RandomPointsNumberType_PER_FEATURE")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomPointsNumberType_PER_FEATURE")]
        PER_FEATURE
    }

    /// <summary>
    /// CONSTANT = 0 and FIELD = 1, so CONSTANT is what an unassigned field holds.
    /// </summary>
    [System.Serializable]
    public enum RandomPointsNumberSource
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RandomPointsNumberSource_CONSTANT")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomPointsNumberSource_CONSTANT")]
        CONSTANT,
        [DisplayNameLocalizable(typeof(EnumRes), "RandomPointsNumberSource_FIELD")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomPointsNumberSource_FIELD")]
        FIELD
    }

    /// <summary>
    /// As in RandomInputType, the icon keys reuse the CalculateGeometry Geodesic and Planar
    /// entries. RANDOM = 0 and QUASI_RANDOM = 1.
    /// </summary>
    [System.Serializable]
    public enum RandomizationType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RandomizationType_RANDOM")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomizationType_RANDOM_Description")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Geodesic")]
        RANDOM,
        [DisplayNameLocalizable(typeof(EnumRes), "RandomizationType_QUASI_RANDOM")]
        [DescriptionLocalizable(typeof(EnumRes), "RandomizationType_QUASI_RANDOM_Description")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Planar")]
        QUASI_RANDOM
    }

    /// <summary>
    /// The icon keys sit under the CreateFishnet prefix. COUNT = 0 is the default and SIZE = 1.
    /// </summary>
    [System.Serializable]
    public enum RectangleSideParameter
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RectangleSideParameter_COUNT")]
        [DescriptionLocalizable(typeof(EnumRes), "RectangleSideParameter_COUNT")]
        [IconResourceKey("SoldeVik_CreateFishnet_COUNT")]
        COUNT,
        [DisplayNameLocalizable(typeof(EnumRes), "RectangleSideParameter_SIZE")]
        [DescriptionLocalizable(typeof(EnumRes), "RectangleSideParameter_SIZE")]
        [IconResourceKey("SoldeVik_CreateFishnet_SIZE")]
        SIZE
    }

    /// <summary>
    /// No localization or icon attributes are attached. Values run NONE = 0, LZ77 = 1, JPEG = 2 and
    /// JPEG2000 = 3, so an unassigned field means NONE.
    /// </summary>
    [System.Serializable]
    public enum RasterCompressionType
    {
        NONE,
        LZ77,
        JPEG,
        JPEG2000
    }

    /// <summary>
    /// The members are in PascalCase, and their resource keys copy that casing, for example
    /// RasterStatisticsOutputType_InputTable. A renamed member therefore needs its key renamed to
    /// match by case as well.
    /// </summary>
    [System.Serializable]
    public enum RasterStatisticsOutputType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RasterStatisticsOutputType_InputTable")]
        [DescriptionLocalizable(typeof(EnumRes), "RasterStatisticsOutputType_InputTable")]
        InputTable,
        [DisplayNameLocalizable(typeof(EnumRes), "RasterStatisticsOutputType_NewTable")]
        [DescriptionLocalizable(typeof(EnumRes), "RasterStatisticsOutputType_NewTable")]
        NewTable
    }

    /// <summary>
    /// The values are explicit, FEATURECLASS = 1 and TABLE = 2. No member is 0, so the default
    /// value of this type matches neither.
    /// </summary>
    [System.Serializable]
    public enum RestructureOutputDatasetType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RestructureOutputDatasetType_FEATURECLASS")]
        [DescriptionLocalizable(typeof(EnumRes), "RestructureOutputDatasetType_FEATURECLASS_Description")]
        [IconResourceKey("SoldeVik_Polygon")]
        FEATURECLASS = 1,
        [DisplayNameLocalizable(typeof(EnumRes), "RestructureOutputDatasetType_TABLE")]
        [DescriptionLocalizable(typeof(EnumRes), "RestructureOutputDatasetType_TABLE_Description")]
        [IconResourceKey("SoldeVik_Table")]
        TABLE = 2
    }

    /// <summary>
    /// ALL = 0 and DUPLICATES = 1, and each member uses one key for both its name and its
    /// description.
    /// </summary>
    [System.Serializable]
    public enum OutputRecordsOption
    {
        [DisplayNameLocalizable(typeof(EnumRes), "OutputRecordsOption_ALL")]
        [DescriptionLocalizable(typeof(EnumRes), "OutputRecordsOption_ALL")]
        ALL,
        [DisplayNameLocalizable(typeof(EnumRes), "OutputRecordsOption_DUPLICATES")]
        [DescriptionLocalizable(typeof(EnumRes), "OutputRecordsOption_DUPLICATES")]
        DUPLICATES
    }

    /// <summary>
    /// This enum has no Serializable or localization attributes. Success is 0, so
    /// default(RunResultType), for example a result variable that is never assigned, reads as
    /// Success rather than Failure or Cancel.
    /// </summary>
    public enum RunResultType
    {
        Success,
        Failure,
        Cancel
    }

    /// <summary>
    /// The values are explicit, LRCT = 1 and LRLT = 2, and no member is 0. The icon keys sit under
    /// the CreateGridFromPoints_Method prefix.
    /// </summary>
    [System.Serializable]
    public enum RegressionMethod
    {
        [DisplayNameLocalizable(typeof(EnumRes), "RegressionMethod_LRCT")]
        [DescriptionLocalizable(typeof(EnumRes), "RegressionMethod_LRCT_Description")]
        [IconResourceKey("SoldeVik_CreateGridFromPoints_Method_LRCT")]
        LRCT = 1,
        [DisplayNameLocalizable(typeof(EnumRes), "RegressionMethod_LRLT")]
        [DescriptionLocalizable(typeof(EnumRes), "RegressionMethod_LRLT_Description")]
        [IconResourceKey("SoldeVik_CreateGridFromPoints_Method_LRLT")]
        LRLT = 2
    }

    /// <summary>
    /// ALL = 0 is the default, and WORKSPACE = 1.
    /// </summary>
    [System.Serializable]
    public enum SequenceType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "SequenceType_ALL")]
        [DescriptionLocalizable(typeof(EnumRes), "SequenceType_ALL_Description")]
        ALL,
        [DisplayNameLocalizable(typeof(EnumRes), "SequenceType_WORKSPACE")]
        [DescriptionLocalizable(typeof(EnumRes), "SequenceType_WORKSPACE_Description")]
        WORKSPACE
    }

    /// <summary>
    /// Only display name attributes are given, with no description or icon keys. The keys keep the
    /// PascalCase member names. Values are Save = 0, AlwaysOn = 1 and AlwaysOff = 2.
    /// </summary>
    [System.Serializable]
    public enum OpenOutputFolderOption
    {
        [DisplayNameLocalizable(typeof(EnumRes), "OpenOutputFolderOption_Save")]
        Save,
        [DisplayNameLocalizable(typeof(EnumRes), "OpenOutputFolderOption_AlwaysOn")]
        AlwaysOn,
        [DisplayNameLocalizable(typeof(EnumRes), "OpenOutputFolderOption_AlwaysOff")]
        AlwaysOff
    }

    /// <summary>
    /// The order here is GEODESIC = 0, PLANAR = 1, the reverse of MeasurementType. Casting between
    /// the two enums by integer swaps their meaning: (NearMethodType)(int)MeasurementType.PLANAR
    /// gives GEODESIC.
    /// </summary>
    [System.Serializable]
    public enum NearMethodType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "NearMethodType_GEODESIC")]
        [DescriptionLocalizable(typeof(EnumRes), "NearMethodType_GEODESIC_Description")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Geodesic")]
        GEODESIC,
        [DisplayNameLocalizable(typeof(EnumRes), "NearMethodType_PLANAR")]
        [DescriptionLocalizable(typeof(EnumRes), "NearMethodType_PLANAR_Description")]
        [IconResourceKey("SoldeVik_CalculateGeometry_Planar")]
        PLANAR
    }

    /// <summary>
    /// Values are ADD = 0, CREATE_SPIDER_DIAGRAM = 1 and CREATE_NEW_TABLE = 2. Each has its own
    /// icon key under the Near_ prefix.
    /// </summary>
    [System.Serializable]
    public enum NearOutputType
    {
        [DisplayNameLocalizable(typeof(EnumRes), "NearOutputType_ADD")]
        [DescriptionLocalizable(typeof(EnumRes), "NearOutputType_ADD_Description")]
        [IconResourceKey("SoldeVik_Near_Add_To_Input")]
        ADD,
        [DisplayNameLocalizable(typeof(EnumRes), "NearOutputType_CREATE_SPIDER_DIAGRAM")]
        [DescriptionLocalizable(typeof(EnumRes), "NearOutputType_CREATE_SPIDER_DIAGRAM_Description")]
        [IconResourceKey("SoldeVik_Near_Create_Spider_Diagram")]
        CREATE_SPIDER_DIAGRAM,
        [DisplayNameLocalizable(typeof(EnumRes), "NearOutputType_CREATE_NEW_TABLE")]
        [DescriptionLocalizable(typeof(EnumRes), "NearOutputType_CREATE_NEW_TABLE_Description")]
        [IconResourceKey("SoldeVik_Near_Create_New_Table")]
        CREATE_NEW_TABLE
    }

    /// <summary>
    /// Eleven members are numbered implicitly from DISTANCE = 0 to INPUT_Y = 10. Inserting one in
    /// the middle would shift every later value, for example moving ANGLE from 6 to 7.
    /// </summary>
    [System.Serializable]
    public enum NearParameter
    {
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_DISTANCE")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_DISTANCE_Description")]
        DISTANCE,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_DISTANCE_ALONG")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_DISTANCE_ALONG_Description")]
        DISTANCE_ALONG,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_FID")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_FID_Description")]
        FID,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_DATASET_PATH")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_DATASET_PATH_Description")]
        DATASET_PATH,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_POINT_X")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_POINT_X_Description")]
        POINT_X,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_POINT_Y")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_POINT_Y_Description")]
        POINT_Y,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_ANGLE")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_ANGLE_Description")]
        ANGLE,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_LINE_SIDE")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_LINE_SIDE_Description")]
        LINE_SIDE,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_INPUT_ID")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_INPUT_ID_Description")]
        INPUT_ID,
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_INPUT_X")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_INPUT_X_Description")]
        INPUT_X,
        /// <summary>
        /// INPUT_Y is the last member, so appending a new one after it keeps all the existing
        /// values stable.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "NearParameter_INPUT_Y")]
        [DescriptionLocalizable(typeof(EnumRes), "NearParameter_INPUT_Y_Description")]
        INPUT_Y
    }
}
