/*
 * Declares the option sets used by the application's appearance settings and by its individual
 * tools: theme, accent and color scheme, grid conversion and creation, dataset naming, delimiters,
 * density analysis, point dispersal, sliver elimination, data source and direction changes,
 * baseline crossing, buffering, line closing, coded domain export, text case and centroid
 * placement. Most tool options carry attributes that name Properties.EnumRes members through
 * nameof, so a renamed resource key fails at compile time. Some options also carry an icon
 * resource key string. Enums without explicit values number from 0 in declaration order, so
 * inserting or reordering members changes the integers that any stored or cast value relies on.
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.IxdaVan.Core.Enums
{
    #region Colors and Themes
    /// <summary>
    /// Defines the theme type of SoldeVik RibbonControl.
    /// </summary>
    [Serializable]
    public enum AppThemeType { BaseLight, BaseDark }
    /// <summary>
    /// Defines accent color overlays for the SoldeVik RibbonControl.
    /// </summary>
    [Serializable]
    public enum AccentType { Red, Green, Blue, Purple, Orange, Lime, Emerald, Teal, Cyan, Cobalt, Indigo, Violet, Pink, Magenta, Crimson, Amber, Yellow, Brown, Olive, Steel, Mauve, Taupe, Sienna }
    /// <summary>
    /// Defines IxdaVan ColorSchemes.
    /// </summary>
    [Serializable]
    public enum ColorSchemeType
    {
        /// <summary>
        /// The implicit numbering runs 0 to 11 in pairs. Each Light_ member is even, and its Dark_
        /// partner is one higher, for example Light_Steel 4 and Dark_Steel 5. Adding a scheme
        /// anywhere but the end shifts every later value.
        /// </summary>
        Light_Blue, Dark_Blue,
        Light_Brown, Dark_Brown,
        Light_Steel, Dark_Steel,
        Light_Green, Dark_Green,
        Light_MidnightBlue, Dark_MidnightBlue,
        Light_Olive, Dark_Olive
    }

    #endregion

    #region Convert Feature Class to Grid
    /// <summary>
    /// Defines which coordinate will be used in Convert-FC-to-Grid tool.
    /// </summary>
    [Serializable]
    public enum CoordinateParameter
    { X, Y, Z }

    /// <summary>
    /// Defines what filetype will be used in Convert-FC-to-Grid tool.
    /// </summary>
    [Serializable]
    public enum DataSourceSubtype
    { GeometryType, FeatureType, FileType }

    /// <summary>
    /// Defines remove actions.
    /// </summary>
    [Serializable]
    public enum ActionType
    { REMOVE, DO_NOT_REMOVE }

    #endregion

    #region Create and Update Grid
    /// <summary>
    /// Defines what type of interpolation algorithm will be used in Create/Update Grid From Point tool.
    /// </summary>
    [Serializable]
    public enum AlgorithmType
    {
        /// <summary>
        /// Interpolate is 0 and Approximate is 1 by implicit numbering. Besides the display name
        /// and description keys, each member names an icon by a literal resource key string, which
        /// nameof does not check.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AlgorithmType_INTER))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AlgorithmType_INTER_Description))]
        [IconResourceKey("SoldeVik_CreateGridFromPoints_ALGO_INTER")]
        Interpolate,

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AlgorithmType_APPROX))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AlgorithmType_APPROX_Description))]
        [IconResourceKey("SoldeVik_CreateGridFromPoints_ALGO_APPROX")]
        Approximate
    }

    #endregion

    #region Create New Dataset By Query

    /// <summary>
    /// This enums represents new dataset name postfix type.
    /// </summary>
    [Serializable]
    public enum DatasetNamePostfixType
    {
        /// <summary>
        /// ORDER_NUMBER is 0 and FIELD_VALUE is 1 by implicit numbering, so a default-initialized
        /// value means ORDER_NUMBER.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DatasetNamePostfixType_ORDER_NUMBER))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DatasetNamePostfixType_ORDER_NUMBER_Description))]
        ORDER_NUMBER,

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DatasetNamePostfixType_FIELD_VALUE))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DatasetNamePostfixType_FIELD_VALUE_Description))]
        FIELD_VALUE
    }

    #endregion

    #region Custom joins and Join field ( combine tables based on delimeter )

    /// <summary>
    /// This enum represents fields delimiter.
    /// </summary>
    [Serializable]
    public enum DelimiterType
    {
        /// <summary>
        /// Semicolon or ';' character.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.Delimiter_Semicolon))]
        SEMICOLON = 3,
        /// <summary>
        /// Space character.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.Delimiter_Space))]
        SPACE = 2,
        /// <summary>
        /// Equals sym or '=' character.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.Delimiter_EqualsSign))]
        EQUAL_SIGN = 5,
        /// <summary>
        /// Comma or ',' character.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.Delimiter_Comma))]
        COMMA = 0,
        /// <summary>
        /// Colon or ':' character.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.Delimiter_Colon))]
        COLON = 4,
        /// <summary>
        /// Tab character.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.Delimiter_Tab))]
        TAB = 1,
        /// <summary>
        /// Defines custom delimiter. 
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.Delimiter_Custom))]
        CUSTOM = 6
    }

    #endregion

    #region Density Analysis

    /// <summary>
    /// This enum represents density analysis parameters.
    /// </summary>
    [Serializable]
    public enum AggregationType {
        /// <summary>
        /// Each option is a distinct bit, from FIRST = 1 up to STDEV = 256. A bitwise OR therefore
        /// keeps them apart, for example FIRST | SUM = 9. The type has no [Flags] attribute, so
        /// ToString of such a combination prints the number instead of the member names, and 0 has
        /// no name.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_FIRST))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_FIRST_Description))]
        FIRST = (1 << 0),
        
        /// <summary>
        /// LAST = 2. On this member and several below, the description attribute is listed before
        /// the display name, which does not affect which keys are attached.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_LAST_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_LAST))]
        LAST = (1 << 1),
        
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_COUNT_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_COUNT))]
        COUNT = (1 << 2),
        
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_SUM_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_SUM))]
        SUM = (1 << 3),

        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_AVG_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_AVG))]
        AVG = (1 << 4),
        
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_MIN_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_MIN))]
        MIN = (1 << 5),

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_MAX))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_MAX_Description))]
        MAX = (1 << 6),

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_VAR))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_VAR_Description))]
        VAR = (1 << 7),
        
        /// <summary>
        /// STDEV = 1 &lt;&lt; 8 = 256 is the highest bit in use. A new option would take 1 &lt;&lt;
        /// 9 = 512 to stay separable from the others.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_STDEV))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.AggregationType_STDEV_Description))]
        STDEV = (1 << 8),
    }

    /// <summary>
    /// This enum represents density analysis parameters.
    /// </summary>
    [Serializable]
    public enum DensityNeighborhoodType { 
        /// <summary>
        /// The neighborhood shapes number implicitly from CIRCLE 0 to WEDGE 4, so CIRCLE is the
        /// default value.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_CIRCLE))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_CIRCLE_Description))]
        CIRCLE, 
        
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_ELLIPSE_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_ELLIPSE))]
        ELLIPSE, 

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_ANNULUS))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_ANNULUS_Description))]
        ANNULUS, 

        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_RECTANGLE_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_RECTANGLE))]
        RECTANGLE, 
        
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_WEDGE_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DensityNeighborhoodType_WEDGE))]
        WEDGE
    }

    #endregion

    #region Disperse Points Tool

    /// <summary>
    /// This enum represents methods of dispersing.
    /// </summary>
    [Serializable]
    public enum DispersePointsMethod
    {
        /// <summary>
        /// Numbering starts at 1, so default(DispersePointsMethod) is 0 and names neither method.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsMethod_RANDOMLY))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsMethod_RANDOMLY_Description))]
        RANDOMLY = 1,

        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsMethod_BY_CLUSTERS_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsMethod_BY_CLUSTERS))]
        BY_CLUSTERS = 2
    }

    /// <summary>
    /// This enum represents dispersing point pattern.
    /// </summary>
    [Serializable]
    public enum DispersePointsPattern
    {
        /// <summary>
        /// The patterns are explicitly 1 to 3, and 0 is unnamed. Because the numbers are fixed,
        /// reordering the members would not change them.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsPattern_EXPANDED_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsPattern_EXPANDED))]
        EXPANDED = 1,
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsPattern_RANDOM))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsPattern_RANDOM_Description))]
        RANDOM = 2,

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsPattern_RING))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsPattern_RING_Description))]
        RING = 3,
    }

    /// <summary>
    /// This enum represents disperse point parameters.
    /// </summary>
    [Serializable]
    public enum DispersePointsParameter
    {
        /// <summary>
        /// The values 0 to 2 are explicit, and FID is the default.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsParameter_FID_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsParameter_FID))]
        FID = 0,
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsParameter_POINT_X_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsParameter_POINT_X))]
        POINT_X = 1,
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsParameter_POINT_Y_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.DispersePointsParameter_POINT_Y))]
        POINT_Y = 2
    }

    #endregion

    #region Eliminate Sliver Features

    /// <summary>
    /// This enums represents features origins.
    /// </summary>
    [Serializable]
    public enum EliminateSliversOriginType
    {
        /// <summary>
        /// Plain implicit values from Intact 0 to Updated 3, with no display attributes. A
        /// default-initialized value reads as Intact.
        /// </summary>
        Intact,
        Sliver,
        Merged,
        Updated
    }

    #endregion

    #region Change Data Source
    /// <summary>
    /// This enum represents which type of data source to change will define.
    /// </summary>
    public enum ChangeDatasourceByType
    {
        /// <summary>
        /// The values run from Search 0 to HistoryList 2. This enum is the only one in this group
        /// without [Serializable].
        /// </summary>
        Search,
        Manual,
        HistoryList
    }

    #endregion

    #region Change Direction
    /// <summary>
    /// This enums represents types of defining direction algorithm.
    /// </summary>
    [Serializable]
    public enum ChangeDirectionMethod
    {
        /// <summary>
        /// Both attributes on each member use the same resource key, so the display name and the
        /// description show the same text. Numbering starts at 1, and 0 is unnamed.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.ChangeDirectionMethod_Slope3D))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.ChangeDirectionMethod_Slope3D))]
        Slope3D = 1,

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.ChangeDirectionMethod_Any))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.ChangeDirectionMethod_Any))]
        Any = 2,
    }
    #endregion

    #region Linear Directional Mean Tool

    /// <summary>
    /// This enum represents what kind of baseline should be used in analysis.
    /// </summary>
    public enum BaselineCrossingOption
    {
        /// <summary>
        /// IconResourceKeyAttribute is the same attribute as IconResourceKey used elsewhere,
        /// written with its full class name, which C# allows.
        /// </summary>
        [IconResourceKeyAttribute("SoldeVik_BaselineCrossingOption_SKIP")]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BaselineCrossingOption_SKIP))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BaselineCrossingOption_SKIP_Description))]
        SKIP = 0,

        /// <summary>
        /// ATTRACT is 1 and SKIP is 0, so a default-initialized option is SKIP.
        /// </summary>
        [IconResourceKeyAttribute("SoldeVik_BaselineCrossingOption_ATTRACT")]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BaselineCrossingOption_ATTRACT))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BaselineCrossingOption_ATTRACT_Description))]
        ATTRACT = 1
    }
    #endregion

    #region Buffer Tool
    /// <summary>
    /// This enum represents buffer options.
    /// </summary>
    [Serializable]
    public enum BufferType
    {
        /// <summary>
        /// As with the direction method above, the display name and the description share one key.
        /// NO_BUFFER is 0 and therefore the default.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BufferType_NO_BUFFER))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BufferType_NO_BUFFER))]
        NO_BUFFER = 0,

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BufferType_FIELD))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BufferType_FIELD))]
        FIELD = 1,

        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BufferType_CONSTANT))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.BufferType_CONSTANT))]
        CONSTANT = 2
    }
    #endregion    
    #region Convert Menu
    /// <summary>
    /// This enum represents direction close or not the line.
    /// </summary>
    [Serializable]
    public enum CloseLineOption
    {
        /// <summary>
        /// The explicit 0 and 1 match false and true when the option is converted to or from an
        /// int.
        /// </summary>
        DONT_CLOSE_LINE = 0,
        CLOSE_LINE = 1
    }
    #endregion
    #region Coded Domains Import / Export
    /// <summary>
    /// This enum represents coded domain export format
    /// </summary>
    [Serializable]
    public enum CodedDomainExportFormat
    {
        /// <summary>
        /// Each member has only a description attribute and no display name. CODES_AND_DESCRIPTIONS
        /// = 3 also equals CODES | DESCRIPTIONS (1 | 2) numerically, although the type has no
        /// [Flags].
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CodedDomainExportFormat_Code))]
        CODES = 1,
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CodedDomainExportFormat_Name))]
        DESCRIPTIONS = 2,
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CodedDomainExportFormat_CodeAndName))]
        CODES_AND_DESCRIPTIONS = 3
    }

    #endregion

    #region Attribute Operation
    /// <summary>
    /// This enum represents case options 
    /// </summary>
    [Serializable]
    public enum CaseType
    {
        /// <summary>
        /// The values run implicitly from UNCHANGED 0 to FIRST_LETTER_UPPERCASE 3, so an
        /// uninitialized option leaves text case unchanged.
        /// </summary>
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CaseType_UNCHANGED_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CaseType_UNCHANGED))]
        UNCHANGED,
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CaseType_ALL_LOWERCASE))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CaseType_ALL_LOWERCASE_Description))]
        ALL_LOWERCASE,
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CaseType_ALL_UPPERCASE_Description))]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CaseType_ALL_UPPERCASE))]
        ALL_UPPERCASE,
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CaseType_FIRST_LETTER_UPPERCASE))]
        [DescriptionLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CaseType_FIRST_LETTER_UPPERCASE_Description))]
        FIRST_LETTER_UPPERCASE
    }
    #endregion

    #region Features to Centroids
    /// <summary>
    /// This enum represents feature centroid location.
    /// </summary>
    [Serializable]
    public enum CentroidLocation
    {
        /// <summary>
        /// The members fall in three numeric bands: CENTER 1 and NEAREST_TO_CENTER 2 below 1000,
        /// START 1001 and END 1002 in the 1000s, and LABEL 2001 in the 2000s. These members have
        /// display names and icons but no description attributes.
        /// </summary>
        [IconResourceKeyAttribute("SoldeVik_Features2Centroids_CenterPoint")]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CentroidLocation_CENTER))]
        CENTER = 1,

        [IconResourceKeyAttribute("SoldeVik_Features2Centroids_NearestToCenterPoint")]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CentroidLocation_NEAREST_TO_CENTER))]
        NEAREST_TO_CENTER = 2,

        /// <summary>
        /// START and END are defined relative to CENTER (1 + 1000 = 1001 and 1 + 1001 = 1002).
        /// Changing CENTER moves START, END and LABEL with it.
        /// </summary>
        [IconResourceKeyAttribute("SoldeVik_Features2Centroids_FromPoint")]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CentroidLocation_START))]
        START = CENTER + 1000,

        [IconResourceKeyAttribute("SoldeVik_Features2Centroids_ToPoint")]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CentroidLocation_END))]
        END = CENTER + 1001,

        /// <summary>
        /// LABEL = CENTER + 2000 = 2001. It is the only member in the 2000 band.
        /// </summary>
        [IconResourceKeyAttribute("SoldeVik_Features2Centroids_LabelPoint")]
        [DisplayNameLocalizable(typeof(Properties.EnumRes), nameof(Properties.EnumRes.CentroidLocation_LABEL))]
        LABEL = CENTER + 2000
    }
    #endregion
}
