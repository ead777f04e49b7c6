/*
 * Holds the settings for creating a fishnet grid as a TopConfig parameter set. They cover output
 * storage type, adding the result to the current map, building a spatial index, the extent source,
 * the ESRI geometry type, cell shape and polygon transparency, plus separate column and row
 * settings. The column and row settings are nested InnerConfig classes with the same six members:
 * a use-count switch, a count, an add-index switch, an index style, an index field name and an
 * invert switch. The two classes differ in key names, descriptions and some defaults. Every
 * editable property carries key-name, localizable display and DefaultValue attributes, and the
 * internal constructor hands the manager to the base and creates both nested objects.
 */
using System.ComponentModel;

using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    #region CreateFishnetConfig
    /// <summary>
    /// Configuration for CreateFishnet
    /// </summary>
    [ConfigKeyName("Create Fishnet")]
    public sealed class CreateFishnetConfig : TopConfig
    {
        #region Nested Classes

        /// <summary>
        /// Grid columns config
        /// </summary>
        public sealed class GridColumnsConfig : InnerConfig
        {
            /// <summary>
            /// Use col count
            /// </summary>
            [ConfigValueName("useColsCount")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_UseCount_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumnConfig_UseCount_Description")]
            [DefaultValue(true)]
            public bool UseCount { get; set; }
            /// <summary>
            /// Column count
            /// </summary>
            [ConfigValueName("ColumnCount")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_Count_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumnConfig_Count_Description")]
            [DefaultValue(10)]
            public int Count { get; set; }
            /// <summary>
            /// Add column index
            /// </summary>
            [ConfigValueName("addColIndex")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_AddIndex_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumnConfig_AddIndex_Description")]
            [DefaultValue(true)]
            public bool AddIndex { get; set; }
            /// <summary>
            /// Col index style
            /// </summary>
            [ConfigValueName("colIndexStyle")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumnConfig_IndexStyle_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumnConfig_IndexStyle_Description")]
            [DefaultValue(IndexStyle.NumberStartingWithZero)]
            public IndexStyle IndexStyle { get; set; }
            /// <summary>
            /// Col index field name
            /// </summary>
            [ConfigValueName("colIndexFieldName")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_IndexFieldName_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumnConfig_IndexFieldName_Description")]
            [DefaultValue("X_INDEX")]
            public string IndexFieldName { get; set; }
            /// <summary>
            /// Invert col index
            /// </summary>
            [ConfigValueName("invertColsIndex")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_InvertIndex_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumnConfig_InvertIndex_Description")]
            [DefaultValue(false)]
            public bool InvertIndex { get; set; }
        }

        /// <summary>
        /// Grid rows config
        /// </summary>
        public sealed class GridRowsConfig : InnerConfig
        {
            /// <summary>
            /// Use row count
            /// </summary>
            [ConfigValueName("useRowsCount")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_UseCount_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridRowConfig_UseCount_Description")]
            [DefaultValue(true)]
            public bool UseCount { get; set; }
            /// <summary>
            /// Row count
            /// </summary>
            [ConfigValueName("RowCount")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_Count_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridRowConfig_Count_Description")]
            [DefaultValue(10)]
            public int Count { get; set; }
            /// <summary>
            /// Add row index
            /// </summary>
            [ConfigValueName("addRowIndex")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_AddIndex_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridRowConfig_AddIndex_Description")]
            [DefaultValue(true)]
            public bool AddIndex { get; set; }
            /// <summary>
            /// Row index style
            /// </summary>
            [ConfigValueName("rowIndexStyle")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridRowConfig_IndexStyle_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridRowConfig_IndexStyle_Description")]
            [DefaultValue(IndexStyle.NumberStartingWithZero)]
            public IndexStyle IndexStyle { get; set; }
            /// <summary>
            /// Row index field name
            /// </summary>
            [ConfigValueName("rowIndexFieldName")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_IndexFieldName_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridRowConfig_IndexFieldName_Description")]
            [DefaultValue("Y_INDEX")]
            public string IndexFieldName { get; set; }
            /// <summary>
            /// Invert row index
            /// </summary>
            [ConfigValueName("invertRowsIndex")]
            [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridConfig_InvertIndex_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridRowConfig_InvertIndex_Description")]
            [DefaultValue(true)]
            public bool InvertIndex { get; set; }
        }

        #endregion // Nested Classes

        #region Constructor
        /// <summary>
        /// Internal, so only code in this assembly can create the config; the manager is passed to
        /// TopConfig and not kept in this class.
        /// </summary>
        internal CreateFishnetConfig(IConfigManager etConfigurationManager)
            : base(etConfigurationManager)
        {
            // Creating both nested objects here keeps GridColumns and GridRows non-null after
            // construction. Their auto-properties are not set by their DefaultValue attributes: a
            // fresh GridColumnsConfig has UseCount false, Count 0, AddIndex false, IndexFieldName
            // null and IndexStyle at its zero value. The attributes advertise true, 10, true,
            // "X_INDEX" and NumberStartingWithZero instead. Count is a plain int with no range
            // check, so zero or negative values are stored unchanged.
            GridColumns = new GridColumnsConfig();
            // Rows mirror columns, but two advertised defaults differ: IndexFieldName is "Y_INDEX"
            // rather than "X_INDEX", and InvertIndex is true rather than false. Both classes use
            // the same display-name resource keys, so the labels match. Their description keys and
            // key names are separate, for example "RowCount" versus "ColumnCount" and
            // "invertRowsIndex" versus "invertColsIndex".
            GridRows = new GridRowsConfig();
        }
        #endregion // Constructor

        #region Private variables
        /// <summary>
        /// Category key used only by the top-level properties below; the members of
        /// GridColumnsConfig and GridRowsConfig carry no category attribute.
        /// </summary>
        private const string CN = "CreateFishnetConfig_Name";
        #region Configuration Parameters
        /// <summary>
        /// Backing fields start at CLR defaults, not at the DefaultValue values. That means false
        /// for the flags, the zero member of each enum, and null for the nested configs until the
        /// constructor runs.
        /// </summary>
        private bool _addToMap;
        private GxTableType _outputStorageType;
        private bool _createSpatialIndex;
        private ExtentSource _extent;
        private esriGeometryType _geometryType;
        /// <summary>
        /// Holds the CellType member whose value is 0 until assigned, which is not necessarily
        /// Hexagonal, the advertised default.
        /// </summary>
        private CellType _cellShape;
        private bool _transparentPolygons;
        private GridColumnsConfig _gridColumns;
        private GridRowsConfig _gridRows;
        #endregion
        #endregion // Private variables

        #region Properties

        /// <summary>
        /// Returns parameter set instance type
        /// </summary>
        public override ConfigGroup Group
        {
            // Same fixed Components group as the graphics-to-shapes parameter set.
            get { return ConfigGroup.Components; }
        }

        /// <summary>
        /// Parameter set name
        /// </summary>
        public override string Name
        {
            // Read from Resource on each access rather than cached; ToolTip and Message below work
            // the same way.
            get { return Resource.CreateFishnetConfig_Name; }
        }

        /// <summary>
        /// Parameter set tooltip
        /// </summary>
        public override string ToolTip
        {
            get { return Resource.CreateFishnetConfig_Tooltip; }
        }

        /// <summary>
        /// Parameter set message
        /// </summary>
        public override string Message
        {
            get { return Resource.CreateFishnetConfig_Message; }
        }

        /// <summary>
        /// Help file topic ID
        /// </summary>
        public override int? GetHelpId()
        {
            // Returns the same topic number on every call; the nullable type comes from the base
            // declaration, and this override never returns null.
            return 10044;
        }

        /// <summary>
        /// Add data to current map
        /// </summary>
        [ConfigValueName("addDataToCurMap")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_AddToMap_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_AddToMap_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(true)]
        public bool AddToMap
        {
            // Plain pass-through with no validation or change notification, like every setter in
            // this class.
            get { return _addToMap; }
            set { _addToMap = value; }
        }

        /// <summary>
        /// Output for new feature class
        /// </summary>
        [ConfigValueName("gxTableType")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_OutputStorageType_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_OutputStorageType_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(GxTableType.GxShapefileTableType)]
        public GxTableType OutputStorageType
        {
            // Uses the same key name "gxTableType" and the same display and description resource
            // keys as the graphics-to-shapes config, so both show an identical label and text.
            get { return _outputStorageType; }
            set { _outputStorageType = value; }
        }

        /// <summary>
        /// Create spatial index
        /// </summary>
        [ConfigValueName("createSpatialIndex")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_CreateSpatialIndex_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_CreateSpatialIndex_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(true)]
        public bool CreateSpatialIndex
        {
            // Stored independently of OutputStorageType; the setter does not consult the chosen
            // storage type.
            get { return _createSpatialIndex; }
            set { _createSpatialIndex = value; }
        }

        /// <summary>
        /// Extent
        /// </summary>
        [ConfigValueName("Extent")]
        [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_Extent_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_Extent_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(ExtentSource.CurrentExtent)]
        public ExtentSource Extent
        {
            // Accepts any ExtentSource value, including an undefined numeric one; the advertised
            // default is CurrentExtent.
            get { return _extent; }
            set { _extent = value; }
        }

        /// <summary>
        /// Geometry Type
        /// </summary>
        [ConfigValueName("GeometryType")]
        [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GeometryType_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GeometryType_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(esriGeometryType.esriGeometryPolygon)]
        public esriGeometryType GeometryType
        {
            // esriGeometryType is the reason for the ESRI.ArcGIS.Geometry using directive. The
            // setter stores any member without looking at CellShape or TransparentPolygons.
            get { return _geometryType; }
            set { _geometryType = value; }
        }

        /// <summary>
        /// Cell Shape
        /// </summary>
        [ConfigValueName("CellType")]
        [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_CellShape_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_CellShape_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(CellType.Hexagonal)]
        public CellType CellShape
        {
            // Accepts any CellType value; stored independently of GeometryType.
            get { return _cellShape; }
            set { _cellShape = value; }
        }

        /// <summary>
        /// Transparent Polygons
        /// </summary>
        [ConfigValueName("transparentPolygons")]
        [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_TransparentPolygons_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_TransparentPolygons_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(true)]
        public bool TransparentPolygons
        {
            // Stored whatever GeometryType is chosen; nothing in this class links the two.
            get { return _transparentPolygons; }
            set { _transparentPolygons = value; }
        }

        /// <summary>
        /// Grid columns
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumns_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridColumns_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        public GridColumnsConfig GridColumns
        {
            // Unlike the scalar properties, this has no key-name or DefaultValue attribute; the
            // nested object's own members carry the key names. Assigning null replaces the
            // instance made in the constructor.
            get { return _gridColumns; }
            set { _gridColumns = value; }
        }

        /// <summary>
        /// Grid rows
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "CreateFishnetConfig_GridRows_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateFishnetConfig_GridRows_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        public GridRowsConfig GridRows
        {
            // Same shape as GridColumns: no key name of its own, and null is accepted and replaces
            // the instance created in the constructor.
            get { return _gridRows; }
            set { _gridRows = value; }
        }
        #endregion // Properties
    }
    #endregion // CreateFishnetConfig
}
