/*
 * Declares the shared enums for geometry kinds, dimensions and segment extensions, for
 * geoprocessing data and parameter options, and for selections, layers, workspaces, field types
 * and field validation errors. Several of them are [Flags] sets whose members are single bits or
 * unions of bits, so callers can combine and test them. XtSelectionType and XtFieldType take their
 * numbers straight from the ArcObjects esriSelectionType and esriFieldType values, so a cast moves
 * between the two worlds. Two enums carry localizable display and description attributes, either
 * as literal strings or as Properties.Resources keys taken with nameof.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.IxdaVan.Core
{
    #region Geometry enums

    /// <summary>
    /// Each concrete kind is a single bit from 1 to 256, and Unknown is 0. A value can therefore
    /// hold several kinds at once, and membership is tested with &amp; or HasFlag.
    /// </summary>
    [Flags]
    [Serializable]
    public enum XtGeometryType
    {
        Unknown			= 0,
        Point			= 1,
        Multipoint		= 2,
        Line			= 4,
        Polygon			= 8,
        Multipatch		= 16,
        Envelope		= 32,
        Segment         = 64,
        Path            = 128,
        Ring            = 256,

        /// <summary>
        /// Evaluates to 1 | 4 | 8 | 2 = 15. Multipatch, Envelope, Segment, Path and Ring are
        /// outside it, so (Ring &amp; AllHighLevel) is 0.
        /// </summary>
        AllHighLevel    = Point | Line | Polygon | Multipoint,
    }

    /// <summary>
    /// Not every member is a single bit. Under [Flags], 5 holds bits 4 and 1, and 6 holds bits 4
    /// and 2. So HasFlag(esriGeometry2Dimension) is true for 5 and 6, and -1 (all bits set) passes
    /// every HasFlag test. Compare these values with == instead.
    /// </summary>
    [Flags]
    public enum XtGeometryDimension
    {
        GeometryNoDimension = -1,
        esriGeometry2Dimension = 4,
        Geometry1Dimension = 2,
        Geometry0Dimension = 1,
        esriGeometry25Dimension = 5,
        esriGeometry3Dimension = 6,
    }

    [Serializable]
    public enum XtSpatialReferenceType
    {
        Unknown,
        Geographic,
        Projected,
    }

    /// <summary>
    /// Bits 1, 2, 4 and 8 are the four basic extensions, and the other members are their unions.
    /// ExtendAtFrom 3 = 1 | 2, ExtendTangents 5 = 1 | 4, ExtendEmbedded 10 = 2 | 8, and ExtendAtTo
    /// 12 = 4 | 8.
    /// </summary>
    [Flags]
    public enum XtSegmentExtension
    {
        NoExtension = 0,
        ExtendTangentAtFrom = 1,
        ExtendEmbeddedAtFrom = 2,
        ExtendAtFrom = 3,
        ExtendTangentAtTo = 4,
        ExtendTangents = 5,
        ExtendEmbeddedAtTo = 8,
        ExtendEmbedded = 10,
        ExtendAtTo = 12,
    }

    #endregion Geometry Enums

    #region GP enums

    [Serializable]
    public enum XtGpDataType
    {
        FeatureClass,
        ShapeFile,
        Table,
        Workspace,
    }

    public enum XtParameterType
    { 
        Required,
        Optional,
        Derived,
    }

    public enum XtParameterDirection
    {
        Input,
        Output,
    }

    /// <summary>
    /// The bits start at 1, so 0 (the default of the type) has no name and ToString gives "0". A
    /// value can combine flags, for example Existing | New = 6.
    /// </summary>
    [Flags]
    public enum XtParameterEditingType
    {
        Readonly = 1,
        Existing = 2,
        New = 4,
    }

    #endregion GP enums

    #region Miscellaneous enums

    public enum XtOutlineType
    { 
        Unknown,
        Solid,
    }
    
    public enum XtFillType
    { 
        Unknown,
        Solid,
    }
 
    /// <summary>
    /// Numbering starts at 1, so default(XtSetOperation) is 0 and matches no named operation.
    /// </summary>
    public enum XtSetOperation
    {
        SetUnion = 1,
        SetIntersection = 2,
        SetDifference = 3,
        SetSymDifference = 4,
    }

    /// <summary>
    /// Represents the selection set types.
    /// </summary>
    public enum XtSelectionType
    {
        /// <summary>
        /// Each member reuses the numeric value of its esriSelectionType counterpart. A cast in
        /// either direction keeps the same selection type without a lookup table.
        /// </summary>
        IDSet = (int)esriSelectionType.esriSelectionTypeIDSet,
        Snapshot = (int)esriSelectionType.esriSelectionTypeSnapshot,
        Hybrid = (int)esriSelectionType.esriSelectionTypeHybrid,
    }

    /// <summary>
    /// Represents the selection options for IFeatureSelection
    /// </summary>
    public enum XtSelectionOption
    { 
        Normal = 1,
        OnlyOne = 2,
        Empty = 3,
    }

    /// <summary>
    /// Each layer kind is a single bit from 1 to 64. A filter such as FeatureLayer | GroupLayer (3)
    /// can match several kinds at once.
    /// </summary>
    [Flags]
    public enum XtLayerType
    {
        Unknown = 0,
        FeatureLayer = 1,
        GroupLayer = 2,
        RasterLayer = 4,
        GraphicsLayer = 8,
        AnnotationLayer = 16,
        GeoLayer = 32,
        RasterCatalogLayer = 64,
    }

    public enum XtWorkspaceType
    {
        FileSystemWorkspace,
        LocalDatabaseWorkspace,
        RemoteDatabaseWorkspace,
    }

    #endregion Missellaneous enums

    [Serializable]
    public enum XtFieldType
    {
        /// <summary>
        /// The numbers mirror esriFieldType, so (esriFieldType)XtFieldType.Date and the reverse
        /// cast name the same field type. The display names here are literal strings, not resource
        /// keys.
        /// </summary>
        [DisplayNameLocalizable("Short integer")]
        SmallInteger = (int)esriFieldType.esriFieldTypeSmallInteger,
        [DisplayNameLocalizable("Long integer")]
        Integer = (int)esriFieldType.esriFieldTypeInteger,
        [DisplayNameLocalizable("Float")]
        Single = (int)esriFieldType.esriFieldTypeSingle,
        [DisplayNameLocalizable("Double")]
        Double = (int)esriFieldType.esriFieldTypeDouble,
        [DisplayNameLocalizable("Text")]
        String = (int)esriFieldType.esriFieldTypeString,
        [DisplayNameLocalizable("Date")]
        Date = (int)esriFieldType.esriFieldTypeDate,
        [DisplayNameLocalizable("OID")]
        OID = (int)esriFieldType.esriFieldTypeOID,
        [DisplayNameLocalizable("Geometry")]
        Geometry = (int)esriFieldType.esriFieldTypeGeometry,
        [DisplayNameLocalizable("BLOB")]
        Blob = (int)esriFieldType.esriFieldTypeBlob,
        [DisplayNameLocalizable("Raster")]
        Raster = (int)esriFieldType.esriFieldTypeRaster,
        [DisplayNameLocalizable("GUID")]
        GUID = (int)esriFieldType.esriFieldTypeGUID,
        [DisplayNameLocalizable("Global ID")]
        GlobalID = (int)esriFieldType.esriFieldTypeGlobalID,
        [DisplayNameLocalizable("XML")]
        XML = (int)esriFieldType.esriFieldTypeXML,
    }

    /// <summary>
    /// The values 0 to 6 are explicit, so reordering the members does not change the numbers.
    /// </summary>
    [Serializable]
    public enum XtWorkspaceConfiguartionKeywordType
    {
        Unknown = 0,
        General = 1,
        Network = 2,
        Topology = 3,
        NetworkDataset = 4,
        Terrain = 5,
        Mosaic = 6,
    }

    [Serializable]
    public enum XtFieldValidationErrorType
    {
        /// <summary>
        /// Only NoError has an explicit value. The following members number on implicitly from 1
        /// (SqlReservedWord) to 5 (Custom). The attribute keys are written with nameof, so renaming
        /// a Properties.Resources member breaks compilation instead of leaving a dangling key.
        /// </summary>
        NoError = 0,
        [DescriptionLocalizable(typeof(Properties.Resources), nameof(Properties.Resources.XtFieldValidationErrorType_SqlReservedWord_Description))]
        [DisplayNameLocalizable(typeof(Properties.Resources), nameof(Properties.Resources.XtFieldValidationErrorType_SqlReservedWord))]
        SqlReservedWord,
        [DescriptionLocalizable(typeof(Properties.Resources), nameof(Properties.Resources.XtFieldValidationErrorType_InvalidNameLength_Description))]
        [DisplayNameLocalizable(typeof(Properties.Resources), nameof(Properties.Resources.XtFieldValidationErrorType_InvalidNameLength))]
        InvalidNameLength,
        [DescriptionLocalizable(typeof(Properties.Resources), nameof(Properties.Resources.XtFieldValidationErrorType_DuplicatedName_Description))]
        [DisplayNameLocalizable(typeof(Properties.Resources), nameof(Properties.Resources.XtFieldValidationErrorType_DuplicatedName))]
        DuplicatedName,
        [DescriptionLocalizable(typeof(Properties.Resources), nameof(Properties.Resources.XtFieldValidationErrorType_InvalidCharacter_Description))]
        [DisplayNameLocalizable(typeof(Properties.Resources), nameof(Properties.Resources.XtFieldValidationErrorType_InvalidCharacter))]
        InvalidCharacter,
        /// <summary>
        /// Unlike the four members above it, Custom carries no display name or description
        /// attribute.
        /// </summary>
        Custom,
    }
}
