/*
 * Holds the settings for the Split Polygons component in the Components group. They cover adding
 * output to the map, the output storage type, creating a spatial index, the split method,
 * splitting with only selected features, and an optional ID field with its name. Name, message and
 * tooltip are fixed Resource strings, and the help id is a constant. Each setting is a field
 * behind a property whose attributes give a value name, a declared default and text keys. Several
 * of these are shared with SortFeaturesOrRecordsConfig and TableRestructureConfig, and the split
 * keys use a SplitConfig_ prefix.
 */
using System.ComponentModel;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Split Polygons")]
    public sealed class SplitPolygonsConfig : TopConfig
    {
        private const string ConfigKeyName = "SplitPolygonsConfig_Name";
        private bool _addToMap;
        private GxTableType _gxTableType;
        private bool _createSpatialIndex;
        private SplitPolygonsMethod _splitMethod;
        private bool _splitUsingSelectedFeatures;
        private bool _addIdField;
        private string _idFieldName;

        /// <summary>
        /// Internal and empty: only this assembly creates the config, and each field keeps its CLR
        /// default (false, zero enum value, null) until assigned.
        /// </summary>
        internal SplitPolygonsConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.SplitPolygonsConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.SplitPolygonsConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.SplitPolygonsConfig_Message; }
        }

        /// <summary>
        /// Fixed help topic number for this component.
        /// </summary>
        public override int? GetHelpId()
        {
            return 10080;
        }

        /// <summary>
        /// DefaultValue(true) does not assign _addToMap, which starts false.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SplitPolygonsConfig_Name")]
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
        /// Shares its keys and the gxTableType value name with the other output-producing configs;
        /// _gxTableType starts at the enum's zero value.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SplitPolygonsConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "Configs_OutputStorageType_DisplayName")]
        [DescriptionLocalizable(typeof (Resource), "Configs_OutputStorageType_Description")]
        [DefaultValue(GxTableType.GxShapefileTableType)]
        [ConfigValueName("gxTableType")]
        public GxTableType OutputStorageType
        {
            get { return _gxTableType; }
            set { _gxTableType = value; }
        }

        [CategoryLocalizable(typeof (Resource), "SplitPolygonsConfig_Name")]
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
        /// Both text keys start with SplitConfig_ rather than this class's SplitPolygonsConfig_
        /// prefix; _splitMethod starts at the enum's zero value, not necessarily BY_FEATURE_LAYER.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SplitPolygonsConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "SplitConfig_SplitMethod_DisplayName")]
        [DefaultValue(SplitPolygonsMethod.BY_FEATURE_LAYER)]
        [DescriptionLocalizable(typeof (Resource), "SplitConfig_SplitMethod_Description")]
        [ConfigValueName("SplitMethod")]
        public SplitPolygonsMethod SplitMethod
        {
            get { return _splitMethod; }
            set { _splitMethod = value; }
        }

        /// <summary>
        /// The declared default false equals the bool field's CLR default, so unlike the
        /// true-defaulted settings this one already matches it after construction. The display key
        /// is the shared SplitConfig_ one, and the description key is specific to this class.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SplitPolygonsConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "SplitConfig_SplitUsingSelectedFeatures_DisplayName")]
        [DefaultValue(false)]
        [DescriptionLocalizable(typeof (Resource), "SplitPolygonsConfig_SplitUsingSelectedFeatures_Description")]
        [ConfigValueName("SplitUseSelFeatures")]
        public bool SplitUsingSelectedFeatures
        {
            get { return _splitUsingSelectedFeatures; }
            set { _splitUsingSelectedFeatures = value; }
        }

        /// <summary>
        /// Declared default true, but _addIdField starts false until assigned.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SplitPolygonsConfig_Name")]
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
        /// _idFieldName starts null, not "ID"; the attribute string only declares the default.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "SplitPolygonsConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "Configs_IdFieldName_DisplayName")]
        [DefaultValue("ID")]
        [DescriptionLocalizable(typeof (Resource), "Configs_IdFieldName_Description")]
        [ConfigValueName("idFieldName")]
        public string IdFieldName
        {
            get { return _idFieldName; }
            set { _idFieldName = value; }
        }
    }
}
