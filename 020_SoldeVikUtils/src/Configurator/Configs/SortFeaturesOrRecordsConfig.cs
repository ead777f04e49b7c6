/*
 * Holds the settings for the Sort Features/Records component in the Components group. They cover
 * whether the output is added to the map, its storage type, whether a spatial index and an ID
 * field are created, the ID field's name and the spatial sort order. Name, message and tooltip
 * come from fixed Resource strings, and the help id is a constant. Each setting is a plain field
 * behind a property whose attributes give its value name, declared default and text keys; several
 * of these names and keys are also used in SplitPolygonsConfig and TableRestructureConfig.
 */
using System.ComponentModel;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Sort Features/Records")]
    public sealed class SortFeaturesOrRecordsConfig : TopConfig
    {
        private const string ConfigKeyName = "SortFeaturesOrRecordsConfig_Name";
        private bool _addToMap;
        private GxTableType _gxTableType;
        private bool _createSpatialIndex;
        private bool _addIdField;
        private string _idFieldName;
        private SpatialSortOrder _spatialSortOrder;

        /// <summary>
        /// Internal, so only this assembly creates the config. It sets nothing, so every field
        /// keeps its CLR default until assigned.
        /// </summary>
        internal SortFeaturesOrRecordsConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.SortFeaturesOrRecordsConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.SortFeaturesOrRecordsConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.SortFeaturesOrRecordsConfig_Message; }
        }

        /// <summary>
        /// Fixed help topic number for this component.
        /// </summary>
        public override int? GetHelpId()
        {
            return 10065;
        }

        /// <summary>
        /// DefaultValue(true) only describes the default: _addToMap starts false until something
        /// assigns it.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SortFeaturesOrRecordsConfig_Name")]
        [DefaultValue(true)]
        [DisplayNameLocalizable(typeof (Resource), "Configs_AddToMap_DisplayName")]
        [DescriptionLocalizable(typeof (Resource), "Configs_AddToMap_Description")]
        [ConfigValueName("addDataToCurMap")]
        public bool AddToMap
        {
            get { return _addToMap; }
            set { _addToMap = value; }
        }

        /// <summary>
        /// The Configs_ text keys and the gxTableType value name also appear in SplitPolygonsConfig
        /// and TableRestructureConfig; _gxTableType starts at the enum's zero value, not
        /// necessarily GxShapefileTableType.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SortFeaturesOrRecordsConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "Configs_OutputStorageType_DisplayName")]
        [DescriptionLocalizable(typeof (Resource), "Configs_OutputStorageType_Description")]
        [DefaultValue(GxTableType.GxShapefileTableType)]
        [ConfigValueName("gxTableType")]
        public GxTableType OutputStorageType
        {
            get { return _gxTableType; }
            set { _gxTableType = value; }
        }

        [CategoryLocalizable(typeof (Resource), "SortFeaturesOrRecordsConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "Configs_CreateSpatialIndex_DisplayName")]
        [DefaultValue(true)]
        [DescriptionLocalizable(typeof (Resource), "Configs_CreateSpatialIndex_Description")]
        [ConfigValueName("createSpatialIndex")]
        public bool CreateSpatialIndex
        {
            get { return _createSpatialIndex; }
            set { _createSpatialIndex = value; }
        }

        /// <summary>
        /// Declared default true, but the field starts false after construction.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SortFeaturesOrRecordsConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "Configs_AddIdField_DisplayName")]
        [DefaultValue(true)]
        [DescriptionLocalizable(typeof (Resource), "Configs_AddIdField_Description")]
        [ConfigValueName("appendIdField")]
        public bool AddIdField
        {
            get { return _addIdField; }
            set { _addIdField = value; }
        }

        /// <summary>
        /// _idFieldName starts null, not "ID", until assigned; the attribute string is only the
        /// declared default.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SortFeaturesOrRecordsConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "Configs_IdFieldName_DisplayName")]
        [DefaultValue("ID")]
        [DescriptionLocalizable(typeof (Resource), "Configs_IdFieldName_Description")]
        [ConfigValueName("idFieldName")]
        public string IdFieldName
        {
            get { return _idFieldName; }
            set { _idFieldName = value; }
        }

        /// <summary>
        /// Unlike the shared Configs_ keys above, both text keys here belong to this component
        /// alone; _spatialSortOrder starts at the enum's zero value rather than UL until assigned.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "SortFeaturesOrRecordsConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "SortFeaturesOrRecordsConfig_SpatialSortMethod_DisplayName")]
        [DefaultValue(SpatialSortOrder.UL)]
        [DescriptionLocalizable(typeof(Resource), "SortFeaturesOrRecordsConfig_SpatialSortMethod_Description")]
        [ConfigValueName("spatialSortMethod")]
        public SpatialSortOrder SpatialSortOrder
        {
            get { return _spatialSortOrder; }
            set { _spatialSortOrder = value; }
        }
    }
}
