/*
 * Holds the settings for the component keyed "Import Data from KML" in the Components group. Each
 * public setting pairs a plain backing field with attributes that give its localized category,
 * display name and description from Resource, its default and the name it is stored under. Every
 * setting uses COMPONENTS_NAME as its category, so all of them are listed under this component's
 * title. The add-to-map, output storage and spatial index settings use the same Configs_ resource
 * keys and stored names as Shapes2CentroidsConfig.
 */
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;
using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using System.Linq.Expressions;
using System.Drawing.Design;
using SoldeVik.Utils.AL;

namespace SoldeVik.Utils.Configurator.Configs 
{
	[ConfigKeyName("Import Data from KML")]
    public sealed class ImportDataFromKMLConfig: TopConfig
	{
		/// <summary>
		/// Resource key of the component name; it doubles as the category key for every setting
		/// below.
		/// </summary>
		const string COMPONENTS_NAME = "ImportDataFromKMLConfig_Name";

		// Internal constructor - Prevent other assemblies from deriving from this class
		internal ImportDataFromKMLConfig(IConfigManager configManager) : base(configManager) 
		{
		}

		public override ConfigGroup Group
		{
			get
			{
				return ConfigGroup.Components;
			}
		}

		public override string Name
		{
			get
			{
				return Resource.ImportDataFromKMLConfig_Name;
			}
		}

		public override string ToolTip
		{
			get
			{
				return Resource.ImportDataFromKMLConfig_Tooltip;
			}
		}

		public override string Message
		{
			get
			{
				return Resource.ImportDataFromKMLConfig_Message;
			}
		}

		/// <summary>
		/// Help topic id linked to this settings page.
		/// </summary>
		public override int? GetHelpId() { return 10079; }

		bool _addToMap;
		[
		CategoryLocalizable(typeof(Resource), COMPONENTS_NAME),
		DisplayNameLocalizable(typeof(Resource), "Configs_AddToMap_DisplayName"),
		DescriptionLocalizable(typeof(Resource), "Configs_AddToMap_Description"),
		DefaultValue(true),
		ConfigValueName("addDataToCurMap")
		]
		public bool AddToMap
		{
			get
			{
				return _addToMap;
			}
			set
			{
				_addToMap = value;
			}
		}

		/// <summary>
		/// Output storage type, stored as "gxTableType", with the shapefile table type as its
		/// default.
		/// </summary>
		GxTableType _gxTableType;
		[
			CategoryLocalizable(typeof(Resource), COMPONENTS_NAME),
			DisplayNameLocalizable(typeof(Resource), "Configs_OutputStorageType_DisplayName"),
			DescriptionLocalizable(typeof(Resource), "Configs_OutputStorageType_Description"),
			DefaultValue(GxTableType.GxShapefileTableType),
			ConfigValueName("gxTableType")
		]
		public GxTableType OutputStorageType
		{
			get
			{
				return _gxTableType;
			}
			set
			{
				_gxTableType = value;
			}
		}

		bool _createSpatialIndex;
		[
			CategoryLocalizable( typeof(Resource), COMPONENTS_NAME),
			DisplayNameLocalizable(typeof(Resource), "Configs_CreateSpatialIndex_DisplayName"),
			DescriptionLocalizable(typeof(Resource), "Configs_CreateSpatialIndex_Description"),
			DefaultValue(true),
			ConfigValueName( "createSpatialIndex")
		]
		public bool CreateSpatialIndex
		{
			get
			{
				return _createSpatialIndex;
			}
			set
			{
				_createSpatialIndex = value;
			}
		}

		/// <summary>
		/// Starts false, matching its DefaultValue, and is stored as "importCurrentDataframe"
		/// rather than under the property name.
		/// </summary>
		bool _importWithinDataframe = false;
		[
			CategoryLocalizable(typeof(Resource), COMPONENTS_NAME),
			DisplayNameLocalizable(typeof(Resource), "ImportDataFromKMLConfig_ImportWithinDataframe_DisplayName"),
			DescriptionLocalizable(typeof(Resource), "ImportDataFromKMLConfig_ImportWithinDataframe_Description"),
			DefaultValue(false),
			ConfigValueName("importCurrentDataframe")
		]
		public bool ImportWithinDataframe
		{
			get
			{
				return _importWithinDataframe;
			}
			set
			{
				_importWithinDataframe = value;
			}
		}

		/// <summary>
		/// Starts false like its DefaultValue; it is stored as "includeZ", a shorter name than the
		/// property.
		/// </summary>
		bool _includeZCoordinate = false;
		[
			CategoryLocalizable(typeof(Resource), COMPONENTS_NAME),
			DisplayNameLocalizable(typeof(Resource), "ImportDataFromKMLConfig_IncludeZCoordinate_DisplayName"),
			DescriptionLocalizable(typeof(Resource), "ImportDataFromKMLConfig_IncludeZCoordinate_Description"),
			DefaultValue(false),
			ConfigValueName("includeZ")
		]
		public bool IncludeZCoordinate
		{
			get
			{
				return _includeZCoordinate;
			}
			set
			{
				_includeZCoordinate = value;
			}
		}

		/// <summary>
		/// The ConfigValueName is "keepAttributesName", not the property name, so renaming the
		/// property leaves the stored name unchanged.
		/// </summary>
		bool _keepName;
		[
			CategoryLocalizable(typeof(Resource), COMPONENTS_NAME),
			DisplayNameLocalizable(typeof(Resource), "ImportDataFromKMLConfig_KeepName_DisplayName"),
			DescriptionLocalizable(typeof(Resource), "ImportDataFromKMLConfig_KeepName_Description"),
			DefaultValue(true),
			ConfigValueName("keepAttributesName")
		]
		public bool KeepName
		{
			get
			{
				return _keepName;
			}
			set
			{
				_keepName = value;
			}
		}

		/// <summary>
		/// Stored as "keepAttributesDescription"; like KeepName, its stored name is set by the
		/// attribute and does not follow a rename of the property.
		/// </summary>
		bool _keepDescription;
		[
			CategoryLocalizable(typeof(Resource), COMPONENTS_NAME),
			DisplayNameLocalizable(typeof(Resource), "ImportDataFromKMLConfig_KeepDescription_DisplayName"),
			DescriptionLocalizable(typeof(Resource), "ImportDataFromKMLConfig_KeepDescription_Description"),
			DefaultValue(true),
			ConfigValueName("keepAttributesDescription")
		]
		public bool KeepDescription
		{
			get
			{
				return _keepDescription;
			}
			set
			{
				_keepDescription = value;
			}
		}
	}
}
