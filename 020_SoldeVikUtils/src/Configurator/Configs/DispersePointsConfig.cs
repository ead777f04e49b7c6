/*
 * Describes the settings of a point-dispersal tool as a TopConfig. Fixed overrides give its group,
 * resource-based name, message, tooltip and help id. Fifteen read-write properties each wrap one
 * private field with no logic in the getter or setter. Each property carries a ConfigValueName
 * string, a category, a localized display name and description from Resource, and a DefaultValue,
 * and whatever reads or fills these settings works through those attributes and the plain
 * accessors.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Disperse Points")]
    public sealed class DispersePointsConfig : TopConfig
    {
        #region Constants

        /// <summary>
        /// Resource key used as the category of every setting below; it is the same key name that
        /// Name reads through Resource.DispersePointsConfig_Name, so all settings fall under a
        /// category labelled with the config's own name.
        /// </summary>
        private const string configName = "DispersePointsConfig_Name";

        #endregion

        #region Private fields

        /// <summary>
        /// Fields start at CLR defaults (false, 0, null, the zero enum value) because a
        /// DefaultValue attribute only declares a default and never assigns it; the values declared
        /// on the properties take effect only if other code applies them.
        /// </summary>
        private bool _addToMap;
        private GxTableType _gxTableType;
        private bool _createSpatialIndex;
        private bool _generateSpiderLines;
        private bool _addOID;
        private string _OIDFieldName;
        private bool _addX;
        private string _XFieldName;
        private bool _addY;
        private string _YFieldName;
        private double _tolerance;
        private double _radius;
        private esriUnits _units;
        private DisperseMethod _method;
        private DispersePattern _pattern;

        #endregion

        #region Constructors

        /// <summary>
        /// Internal, so only code in this assembly can create the config; the IConfigManager goes
        /// straight to TopConfig and the body adds nothing.
        /// </summary>
        internal DispersePointsConfig(IConfigManager configMgr)
            : base(configMgr)
        {

        }

        #endregion

        #region Public properties

        /// <summary>
        /// Puts the config in the Components group, the same group both export configs use.
        /// </summary>
        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.DispersePointsConfig_Name; }
        }

        public override string Message
        {
            get { return Resource.DispersePointsConfig_Message; }
        }

        public override string ToolTip
        {
            get { return Resource.DispersePointsConfig_Tooltip; }
        }

        /// <summary>
        /// The int? return type permits null, but this config always returns the same fixed help
        /// id.
        /// </summary>
        public override int? GetHelpId()
        {
            return 10204;
        }

        /// <summary>
        /// The ConfigValueName here is addDataToCurMap, not the property name, so the attribute
        /// string and the C# name have to be kept apart when renaming either one.
        /// </summary>
        [ConfigValueName("addDataToCurMap"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Configs_AddToMap_Description"),
        DisplayNameLocalizable(typeof (Resource), "Configs_AddToMap_DisplayName"),
        DefaultValue(true)]
        public bool AddToMap
        {
            get { return _addToMap; }
            set { _addToMap = value; }
        }


        /// <summary>
        /// Output storage type declares GxShapefileTableType as its default.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), configName),
        ConfigValueName("gxTableType"),
        DisplayNameLocalizable(typeof (Resource), "Configs_OutputStorageType_DisplayName"),
        DescriptionLocalizable(typeof (Resource), "Configs_OutputStorageType_Description"),
        DefaultValue(GxTableType.GxShapefileTableType)]
        public GxTableType OutputStorageType
        {
            get { return _gxTableType; }
            set { _gxTableType = value; }
        }

        [ConfigValueName("createSpatialIndex"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Configs_CreateSpatialIndex_Description"),
        DisplayNameLocalizable(typeof (Resource), "Configs_CreateSpatialIndex_DisplayName"),
        DefaultValue(true)]
        public bool CreateSpatialIndex
        {
            get { return _createSpatialIndex; }
            set { _createSpatialIndex = value; }
        }

        /// <summary>
        /// Exposed as GenerateSpiderLines with spider-line resource text, but its ConfigValueName
        /// is generateLeaderLines.
        /// </summary>
        [ConfigValueName("generateLeaderLines"),
         CategoryLocalizable(typeof (Resource), configName),
         DescriptionLocalizable(typeof (Resource), "DispersePointsConfigs_GenerateSpiderLines_Description"),
         DisplayNameLocalizable(typeof(Resource), "DispersePointsConfigs_GenerateSpiderLines_DisplayName"),
         DefaultValue(true)]
        public bool GenerateSpiderLines
        {
            get { return _generateSpiderLines; }
            set { _generateSpiderLines = value; }
        }

        /// <summary>
        /// The flag and the field name after it are independent: OIDFieldName keeps its value when
        /// AddOID is false, and nothing here checks that the name is non-null or non-empty.
        /// </summary>
        [ConfigValueName("addOID"),
         CategoryLocalizable(typeof (Resource), configName),
         DescriptionLocalizable(typeof (Resource), "Configs_AddIdField_Description"),
         DisplayNameLocalizable(typeof (Resource), "Configs_AddIdField_DisplayName"),
         DefaultValue(true)]
        public bool AddOID
        {
            get { return _addOID; }
            set { _addOID = value; }
        }

        [ConfigValueName("OIDFieldName"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Configs_IdFieldName_Description"),
        DisplayNameLocalizable(typeof (Resource), "Configs_IdFieldName_DisplayName"),
        DefaultValue("ORIG_OID")]
        public string OIDFieldName
        {
            get { return _OIDFieldName; }
            set { _OIDFieldName = value; }
        }

        /// <summary>
        /// Same flag-plus-name pairing as the id field, with ORIG_X as the declared default name;
        /// AddY and YFieldName follow the same pattern with ORIG_Y.
        /// </summary>
        [ConfigValueName("addX"),
         CategoryLocalizable(typeof (Resource), configName),
         DescriptionLocalizable(typeof (Resource), "Configs_AddX_Description"),
         DisplayNameLocalizable(typeof (Resource), "Configs_AddX_DisplayName"),
         DefaultValue(true)]
        public bool AddX
        {
            get { return _addX; }
            set { _addX = value; }
        }

        [ConfigValueName("XFieldName"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Configs_XFieldName_Description"),
        DisplayNameLocalizable(typeof (Resource), "Configs_XFieldName_DisplayName"),
        DefaultValue("ORIG_X")]
        public string XFieldName
        {
            get { return _XFieldName; }
            set { _XFieldName = value; }
        }

        [ConfigValueName("addY"),
         CategoryLocalizable(typeof (Resource), configName),
         DescriptionLocalizable(typeof (Resource), "Configs_AddY_Description"),
         DisplayNameLocalizable(typeof (Resource), "Configs_AddY_DisplayName"),
         DefaultValue(true)]
        public bool AddY
        {
            get { return _addY; }
            set { _addY = value; }
        }

        [ConfigValueName("YFieldName"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Configs_YFieldName_Description"),
        DisplayNameLocalizable(typeof (Resource), "Configs_YFieldName_DisplayName"),
        DefaultValue("ORIG_Y")]
        public string YFieldName
        {
            get { return _YFieldName; }
            set { _YFieldName = value; }
        }

        /// <summary>
        /// Tolerance and DisperseRadius both declare 0.0 as their default and accept any double,
        /// including negatives, NaN or infinity, since the setters enforce no range.
        /// </summary>
        [ConfigValueName("tolerance"),
         CategoryLocalizable(typeof (Resource), configName),
         DescriptionLocalizable(typeof (Resource), "DispersePointsConfigs_Tolerance_Description"),
         DisplayNameLocalizable(typeof (Resource), "DispersePointsConfigs_Tolerance_DisplayName"),
         DefaultValue(0.0)]
        public double Tolerance
        {
            get { return _tolerance; }
            set { _tolerance = value; }
        }

        [ConfigValueName("disperseRadius"),
         CategoryLocalizable(typeof (Resource), configName),
         DescriptionLocalizable(typeof (Resource), "DispersePointsConfigs_Radius_Description"),
         DisplayNameLocalizable(typeof (Resource), "DispersePointsConfigs_Radius_DisplayName"),
         DefaultValue(0.0)]
        public double DisperseRadius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        /// <summary>
        /// Unit enum from ESRI.ArcGIS.esriSystem, with esriMeters declared as the default.
        /// </summary>
        [ConfigValueName("measureUnits"),
         CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "DispersePointsConfigs_MeasureUnits_Description"),
        DisplayNameLocalizable(typeof (Resource), "DispersePointsConfigs_MeasureUnits_DisplayName"),
        DefaultValue(esriUnits.esriMeters)]
        public esriUnits MeasureUnits
        {
            get { return _units; }
            set { _units = value; }
        }

        /// <summary>
        /// Method declares RANDOMLY and Pattern declares EXPANDED; both are plain enum fields, so
        /// any numeric value, defined member or not, can be assigned.
        /// </summary>
        [ConfigValueName("method"),
         CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "DispersePointsConfigs_DisperseMethod_Description"),
        DisplayNameLocalizable(typeof (Resource), "DispersePointsConfigs_DisperseMethod_DisplayName"),
        DefaultValue(DisperseMethod.RANDOMLY)]
        public DisperseMethod Method
        {
            get { return _method; }
            set { _method = value; }
        }

        [ConfigValueName("pattern"),
         CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "DispersePointsConfigs_DispersePattern_Description"),
        DisplayNameLocalizable(typeof (Resource), "DispersePointsConfigs_DispersePattern_DisplayName"),
        DefaultValue(DispersePattern.EXPANDED)]
        public DispersePattern Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }

        #endregion
    }
}
