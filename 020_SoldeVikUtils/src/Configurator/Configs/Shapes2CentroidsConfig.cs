/*
 * Holds the settings for the component keyed "Shapes to Centroids": whether output is added to the
 * map, the output storage type, whether a spatial index is built and, in the nested
 * CentroidLocationsConfig, where the point is placed for multipoint, polyline and polygon shapes.
 * The constructor sets, for each geometry kind, which PointLocation values are allowed and creates
 * the nested settings object. GetWrappedProperties gives the same choices to
 * EnumPropertyDescriptor, so each of the three location settings offers only its allowed values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Linq.Expressions;

using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.PropertyDescriptors;
using SoldeVik.Utils.AL;

namespace SoldeVik.Utils.Configurator.Configs 
{
	[ConfigKeyName("Shapes to Centroids")]
	public sealed class Shapes2CentroidsConfig : TopConfig
	{
		const string COMPONENT_NAME = "Shapes2CentroidsConfig_Name";

        /// <summary>
        /// Allowed locations for multipoint shapes. Each instance builds its own list, and
        /// AsReadOnly stops callers from adding or removing entries.
        /// </summary>
        public readonly System.Collections.ObjectModel.ReadOnlyCollection<PointLocation> MultipointCentroidLocations;
        public readonly System.Collections.ObjectModel.ReadOnlyCollection<PointLocation> PolylineCentroidLocations;
        public readonly System.Collections.ObjectModel.ReadOnlyCollection<PointLocation> PolygonCentroidLocations;

		internal Shapes2CentroidsConfig(IConfigManager configManager)
			: base(configManager)
		{
            // The three sets are: multipoint CENTER or NEAREST_TO_CENTER; polyline START, CENTER
            // or END; polygon CENTER or LABEL. CENTER, the default of every location setting, is
            // in all three.
            MultipointCentroidLocations = (new List<PointLocation>() { PointLocation.CENTER, PointLocation.NEAREST_TO_CENTER}).AsReadOnly();
            PolylineCentroidLocations = (new List<PointLocation>() { PointLocation.START, PointLocation.CENTER, PointLocation.END}).AsReadOnly();
            PolygonCentroidLocations = (new List<PointLocation>() { PointLocation.CENTER, PointLocation.LABEL }).AsReadOnly();
            // The nested settings exist from construction, so CentroidLocations is not null unless
            // a caller sets it so.
            CentroidLocations = new CentroidLocationsConfig();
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
				return Resource.Shapes2CentroidsConfig_Name;
			}
		}

		public override string ToolTip
		{
			get
			{
				return Resource.Shapes2CentroidsConfig_ToolTip;
			}
		}

		public override string Message
		{
			get
			{
				return Resource.Shapes2CentroidsConfig_Message;
			}
		}
        
		public override int? GetHelpId() { return 10034; }

		/// <summary>
		/// Uses the same resource keys and stored name, "addDataToCurMap", as the matching setting
		/// in ImportDataFromKMLConfig.
		/// </summary>
		bool _addToMap;
		[
		CategoryLocalizable(typeof(Resource), COMPONENT_NAME),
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

		GxTableType _gxTableType;
		[
			CategoryLocalizable(typeof(Resource), COMPONENT_NAME),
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
			CategoryLocalizable(typeof(Resource), COMPONENT_NAME),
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
		/// Unlike the other settings it has no ConfigValueName or DefaultValue. Its three values
		/// carry their own stored names inside CentroidLocationsConfig.
		/// </summary>
		CentroidLocationsConfig _centroidLocations;
		[
			CategoryLocalizable(typeof(Resource), COMPONENT_NAME),
			DisplayNameLocalizable(typeof(Resource), "Shapes2CentroidsConfig_CentroidLocations_DisplayName"),
			DescriptionLocalizable(typeof(Resource), "Shapes2CentroidsConfig_CentroidLocations_Description")
		]
        public CentroidLocationsConfig CentroidLocations
		{
			get
			{
				return _centroidLocations;
			}
			set
			{
				_centroidLocations = value;
			}
		}

        /// <summary>
        /// Nested settings for the point placed for each geometry kind. Each value has its own
        /// ConfigValueName and a default of CENTER.
        /// </summary>
        public sealed class CentroidLocationsConfig : InnerConfig
        {
            private PointLocation _multipointPoint;
            [
                DisplayNameLocalizable(typeof(Resource), "Shapes2CentroidsConfig_CentroidLocations_MultipointPoint_DisplayName"),
                DescriptionLocalizable(typeof(Resource), "Shapes2CentroidsConfig_CentroidLocations_MultipointPoint_Description"),
                ConfigValueName("PointsCentroid"),
                DefaultValue(PointLocation.CENTER)
            ]
            public PointLocation MultipointPoint
            {
                get
                {
                    return _multipointPoint;
                }
                set
                {
                    _multipointPoint = value;
                }
            }

            private PointLocation _polylinePoint;
            [
                DisplayNameLocalizable(typeof(Resource), "Shapes2CentroidsConfig_CentroidLocations_PolylinePoint_DisplayName"),
                DescriptionLocalizable(typeof(Resource), "Shapes2CentroidsConfig_CentroidLocations_PolylinePoint_Description"),
                ConfigValueName("PolylineCentroid"),
                DefaultValue(PointLocation.CENTER)
            ]
            public PointLocation PolylinePoint
            {
                get
                {
                    return _polylinePoint;
                }
                set
                {
                    _polylinePoint = value;
                }
            }

            private PointLocation _polygonPoint;
            [
                DisplayNameLocalizable(typeof(Resource), "Shapes2CentroidsConfig_CentroidLocations_PolygonPoint_DisplayName"),
                DescriptionLocalizable(typeof(Resource), "Shapes2CentroidsConfig_CentroidLocations_PolygonPoint_Description"),
                ConfigValueName("PolygonCentroid"),
                DefaultValue(PointLocation.CENTER)
            ]
            public PointLocation PolygonPoint
            {
                get
                {
                    return _polygonPoint;
                }
                set
                {
                    _polygonPoint = value;
                }
            }

            /// <summary>
            /// Builds one EnumPropertyDescriptor for each location setting. Each is built from the
            /// standard descriptor of the property with that name, the property's current value and
            /// the values allowed for it. The names come from lambdas, so the lookup keeps working
            /// if a property is renamed.
            /// </summary>
            public override List<PropertyDescriptor> GetWrappedProperties()
            {
                var props = new List<PropertyDescriptor>();

                var descriptors = TypeDescriptor.GetProperties(this);
                // These lists repeat MultipointCentroidLocations, PolylineCentroidLocations and
                // PolygonCentroidLocations of the outer class. Change both places together to keep
                // the choices the same.
                props.Add(new EnumPropertyDescriptor<PointLocation>(
                            descriptors[ReflectionUtils.GetName(() => MultipointPoint)],
                            MultipointPoint,
                            (new List<PointLocation>() { PointLocation.CENTER, PointLocation.NEAREST_TO_CENTER })
                            ));

                props.Add(new EnumPropertyDescriptor<PointLocation>(
                            descriptors[ReflectionUtils.GetName(() => PolylinePoint)],
                            PolylinePoint,
                            (new List<PointLocation>() { PointLocation.START, PointLocation.CENTER, PointLocation.END })
                            ));

                props.Add(new EnumPropertyDescriptor<PointLocation>(
                            descriptors[ReflectionUtils.GetName(() => PolygonPoint)],
                            PolygonPoint,
                            (new List<PointLocation>() { PointLocation.CENTER, PointLocation.LABEL })
                            ));

                // Returns a new list of fresh descriptors on every call, in the order multipoint,
                // polyline, polygon.
                return props;
            }
        }
	}
}
