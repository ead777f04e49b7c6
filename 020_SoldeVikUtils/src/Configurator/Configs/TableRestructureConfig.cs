/*
 * Holds the settings for the Table Restructure component in the Components group. They cover
 * adding the output to the map, the output storage type, creating a spatial index and showing a
 * summary page. Name, message and tooltip are fixed Resource strings, and the help id is a
 * constant. Each setting is a field behind a property whose attributes give a value name, a
 * declared default and text keys. The first three settings share their keys and value names with
 * the other output-producing configs.
 */
using System.ComponentModel;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// Unlike the other configs here it is not sealed, but its constructor is internal, so only
    /// types in this assembly can derive from it or create it.
    /// </summary>
    [ConfigKeyName("Table Restructure")]
    public class TableRestructureConfig : TopConfig
    {
        private const string ConfigKeyName = "TableRestructureConfig_Name";
        private bool _addToMap;
        private GxTableType _gxTableType;
        private bool _createSpatialIndex;
        private bool _showSummaryPage;

        /// <summary>
        /// Sets nothing: the bool fields start false and _gxTableType at the enum's zero value
        /// until assigned.
        /// </summary>
        internal TableRestructureConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.TableRestructureConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.TableRestructureConfig_ToolTip; }
        }

        public override string Message
        {
            get { return Resource.TableRestructureConfig_Message; }
        }

        /// <summary>
        /// Fixed help topic number for this component.
        /// </summary>
        public override int? GetHelpId()
        {
            return 10010;
        }

        /// <summary>
        /// DefaultValue(true) declares the default only; _addToMap starts false.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "TableRestructureConfig_Name")]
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
        /// _gxTableType starts at the enum's zero value, not necessarily GxShapefileTableType.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "TableRestructureConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "Configs_OutputStorageType_DisplayName")]
        [DefaultValue(GxTableType.GxShapefileTableType)]
        [DescriptionLocalizable(typeof (Resource), "Configs_OutputStorageType_Description")]
        [ConfigValueName("gxTableType")]
        public GxTableType OutputStorageType
        {
            get { return _gxTableType; }
            set { _gxTableType = value; }
        }

        [CategoryLocalizable(typeof (Resource), "TableRestructureConfig_Name")]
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
        /// Uses the shared Configs_ text keys; the declared default is true, but _showSummaryPage
        /// starts false until something assigns it.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "TableRestructureConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "Configs_ShowSummaryPage_DisplayName")]
        [DefaultValue(true)]
        [DescriptionLocalizable(typeof (Resource), "Configs_ShowSummaryPage_Description")]
        [ConfigValueName("showSummaryPage")]
        public bool ShowSummaryPage
        {
            get { return _showSummaryPage; }
            set { _showSummaryPage = value; }
        }
    }
}
