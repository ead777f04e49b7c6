/*
 * Holds the settings for extracting map data as a TopConfig under the key name "Extract Map" in
 * the Components group. Most properties are plain get/set wrappers over private fields with
 * localized attributes, a ConfigValueName and a DefaultValue. Several display names and
 * descriptions use shared Configs_ resource keys rather than ExtractMapConfig_ ones.
 * OutputProjection is the exception: it holds an ISpatialReference, has no DefaultValue, and is
 * given a new UnknownCoordinateSystemClass in the constructor. Name, ToolTip and Message come from
 * Resource strings and GetHelpId returns a fixed id.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Extract Map")]
    public sealed class ExtractMapConfig : TopConfig
    {
        private bool _addToMap;
        private bool _summaryPage;
        /// <summary>
        /// Typed as AL.GxTableType; OutputStorageType declares GxShapefileTableType as its default.
        /// </summary>
        private AL.GxTableType _tableType;
        private const string _name = "ExtractMapConfig_Name";
        private CreateSpatialIndexType _createSpatialIndex;
        private ExtractionAreaType _extractionArea;
        private ExtractionSourceType _extractionSource;
        private bool _clipFeatures;
        private bool _dropEmptyLayers;
        private bool _projectData;
        private bool _silentExtraction;
        /// <summary>
        /// Null until the constructor assigns it through OutputProjection.
        /// </summary>
        private ISpatialReference _projection;
        private bool _writeDomDesc;

        /// <summary>
        /// Internal, so only code in this assembly creates it; the manager goes to TopConfig before
        /// the projection is set.
        /// </summary>
        internal ExtractMapConfig(IConfigManager configManager)
            : base(configManager)
        {
            // Goes through the setter, which stores whatever it is given, so the property holds a
            // non-null spatial reference from construction until another assignment replaces it.
            OutputProjection = new UnknownCoordinateSystemClass();
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.ExtractMapConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.ExtractMapConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.ExtractMapConfig_Message; }
        }

        public override int? GetHelpId()
        {
            return 10016;
        }

        /// <summary>
        /// Display name and description come from shared Configs_ keys; the ConfigValueName
        /// "addDataToCurMap" differs from the property name.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_AddToMap_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_AddToMap_Description")]
        [ConfigValueName("addDataToCurMap")]
        [DefaultValue(true)]
        public bool AddToMap
        {
            get { return _addToMap; }
            set { _addToMap = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_ShowSummaryPage_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_ShowSummaryPage_Description")]
        [ConfigValueName("showSummaryPage")]
        [DefaultValue(true)]
        public bool ShowSummaryPage
        {
            get { return _summaryPage; }
            set { _summaryPage = value; }
        }

        /// <summary>
        /// ConfigValueName "gxTableType" and shared Configs_ resource keys; default
        /// GxShapefileTableType.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_OutputStorageType_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_OutputStorageType_Description")]
        [ConfigValueName("gxTableType")]
        [DefaultValue(AL.GxTableType.GxShapefileTableType)]
        public AL.GxTableType OutputStorageType
        {
            get { return _tableType; }
            set { _tableType = value; }
        }

        /// <summary>
        /// Property shares its name with its enum type CreateSpatialIndexType; declared default
        /// Never.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExtractMapConfig_CreateSpatialIndexType_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExtractMapConfig_CreateSpatialIndexType_Description")]
        [ConfigValueName("createSpatialIndex")]
        [DefaultValue(CreateSpatialIndexType.Never)]
        public CreateSpatialIndexType CreateSpatialIndexType
        {
            get { return _createSpatialIndex; }
            set { _createSpatialIndex = value; }
        }

        /// <summary>
        /// Property shares its name with its enum type; declared default CurrentExtent, stored
        /// under "extractionArea".
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExtractMapConfig_ExtractionArea_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExtractMapConfig_ExtractionArea_Description")]
        [ConfigValueName("extractionArea")]
        [DefaultValue(ExtractionAreaType.CurrentExtent)]
        public ExtractionAreaType ExtractionAreaType
        {
            get { return _extractionArea; }
            set { _extractionArea = value; }
        }

        /// <summary>
        /// Property shares its name with its enum type; declared default VisibleLayers, stored
        /// under "extractionSource".
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExtractMapConfig_ExtractionSource_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExtractMapConfig_ExtractionSource_Description")]
        [ConfigValueName("extractionSource")]
        [DefaultValue(ExtractionSourceType.VisibleLayers)]
        public ExtractionSourceType ExtractionSourceType
        {
            get { return _extractionSource; }
            set { _extractionSource = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExtractMapConfig_ClipFeatures_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExtractMapConfig_ClipFeatures_Description")]
        [ConfigValueName("clipFeatures")]
        [DefaultValue(true)]
        public bool ClipFeatures
        {
            get { return _clipFeatures; }
            set { _clipFeatures = value; }
        }

        /// <summary>
        /// ConfigValueName is "skipEmptyLayers", not a form of the property name.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExtractMapConfig_DropEmptyLayers_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExtractMapConfig_DropEmptyLayers_Description")]
        [ConfigValueName("skipEmptyLayers")]
        [DefaultValue(true)]
        public bool DropEmptyLayers
        {
            get { return _dropEmptyLayers; }
            set { _dropEmptyLayers = value; }
        }

        /// <summary>
        /// ProjectOutputData and OutputProjection are separate properties; nothing in this class
        /// ties one to the other.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExtractMapConfig_ProjectOutputData_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExtractMapConfig_ProjectOutputData_Description")]
        [ConfigValueName("projectOutputData")]
        [DefaultValue(false)]
        public bool ProjectOutputData
        {
            get { return _projectData; }
            set { _projectData = value; }
        }

        /// <summary>
        /// ConfigValueName is "silentExport", which does not match the property name
        /// SilentExtraction.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExtractMapConfig_SilentExtraction_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExtractMapConfig_SilentExtraction_Description")]
        [ConfigValueName("silentExport")]
        [DefaultValue(false)]
        public bool SilentExtraction
        {
            get { return _silentExtraction; }
            set { _silentExtraction = value; }
        }

        /// <summary>
        /// The only property here without a DefaultValue; its starting value is the
        /// UnknownCoordinateSystemClass set in the constructor.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_OutputProjection_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_OutputProjection_Description")]
        [ConfigValueName("outputCoordinateSystem")]
        public ISpatialReference OutputProjection
        {
            get { return _projection; }
            set { _projection = value; }
        }

        /// <summary>
        /// Backed by _writeDomDesc and stored under "writeDomainDescription"; declared default
        /// false.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExtractMapConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExtractMapConfig_WriteDomainDescription_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExtractMapConfig_WriteDomainDescription_Description")]
        [ConfigValueName("writeDomainDescription")]
        [DefaultValue(false)]
        public bool WriteDomainDescription
        {
            get { return _writeDomDesc; }
            set { _writeDomDesc = value; }
        }
    }
}
