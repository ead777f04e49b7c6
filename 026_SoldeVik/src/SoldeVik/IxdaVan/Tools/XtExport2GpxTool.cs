/*
 * Exports a point, line or polygon feature layer to a GPX file as a geoprocessing tool.
 * ConstructParameters builds the parameter set and links parameters so edits to one refresh the
 * others. UpdateParameters runs as the user edits: it narrows the GPX attribute choices and
 * geometry types to fit the input layer and keeps the last input path in a field, so the costlier
 * refresh runs only when the input changes. ValidateParameterInternal checks each parameter.
 * Execute reads the final values, records usage statistics and hands everything to GpxExporter in
 * one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.GPX;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using Resources = SoldeVik.IxdaVan.Core.Properties.Resources;
using static SoldeVik.Utils.AL.GpxPluginDatasourceUtilities; 

namespace SoldeVik.IxdaVan.Tools
{
	/// <summary>
	/// Registers the tool in the Components group of the customizable tool list.
	/// </summary>
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
	internal sealed class XtExport2GpxTool : XtBaseTool
	{
		#region Nested type: ParameterNames

		/// <summary>
		/// Keys used to look up parameters in IXtParameters; every method here indexes the
		/// collection with these strings, so they must match the names given in
		/// ConstructParameters.
		/// </summary>
		public static class ParameterNames
		{

			public const string InFeatures = "in_features";
			public const string OutFile = "out_file";

			public const string Geometry = "geometry";

			public const string Fields = "fields";

			public const string KeepAdditionalAttributes = "keep_additional_attributes";

			public const string UtcTimezone = "utc_timezone";

			public const string UseZeroDate = "use_zero_date";
		}
		#endregion

		/// <summary>
		/// Passed to the default output path generator in UpdateParameters to name the suggested
		/// output file.
		/// </summary>
		public const string ToolNameToGenerateDefaultPath = "ExportToGPX";
		/// <summary>
		/// Lower-cased data source path of the input seen on the last UpdateParameters call; the
		/// refresh of geometry type, attribute descriptions and the extra-attribute label runs only
		/// when the current path differs from this.
		/// </summary>
		private string _inputDatasetPath;
		/// <summary>
		/// Default input field name for each GPX attribute. Both this map and the type map are
		/// indexed with every enum value in ConstructParameters and UpdateParameters, so a new
		/// GPXAttributeTypes member needs an entry in both or those lookups throw
		/// KeyNotFoundException.
		/// </summary>
		private readonly IDictionary<GPXAttributeTypes, string> _gpxAttributeDefaultFieldNames = new Dictionary<GPXAttributeTypes, string>
		                                                                                         {
		                                                                                         	{ GPXAttributeTypes.Name, Resources.Name },
		                                                                                         	{ GPXAttributeTypes.Description, Resources.Description },
		                                                                                         	{ GPXAttributeTypes.Symbol, Resources.Symbol },
		                                                                                         	{ GPXAttributeTypes.DateTime, Resources.DateTime },
		                                                                                         	{ GPXAttributeTypes.ExternalResourceLink, Resources.LinkField },
		                                                                                         	{ GPXAttributeTypes.Accuracy, Resources.Accuracy }
		                                                                                         };

		/// <summary>
		/// Field type expected for each GPX attribute's input field; DateTime maps to a date field
		/// and Accuracy to a double, all others to text.
		/// </summary>
		private readonly IDictionary<GPXAttributeTypes, XtFieldType> _gpxAttributeDefaultFieldTypes
			= new Dictionary<GPXAttributeTypes, XtFieldType>
			  {
			  	{ GPXAttributeTypes.Name, XtFieldType.Text },
			  	{ GPXAttributeTypes.Description, XtFieldType.Text },
			  	{ GPXAttributeTypes.Symbol, XtFieldType.Text },
			  	{ GPXAttributeTypes.DateTime, XtFieldType.Date },
			  	{ GPXAttributeTypes.ExternalResourceLink, XtFieldType.Text },
			  	{ GPXAttributeTypes.Accuracy, XtFieldType.Double }
			  };

		public XtExport2GpxTool()
			: base(Resources.InteropPluginName, Properties.Resources.LocalizedText253)
		{
		}

		#region Implementation of IXtUIBase

		/// <summary>
		/// Decides whether the tool may run in the background; any exception during the check
		/// yields false.
		/// </summary>
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			try
			{
				if (!base.CanBeExecutedInBackground(parameters))
					return false;
				// When the flag is not set, no workspace check is made and background execution is
				// allowed.
				if (!NullableFlagChecks.IsFlagSet())
					return true;

				// With the flag set, only inputs from a personal geodatabase are refused; a
				// missing layer or workspace still allows background execution.
				IXtLayer inputDatasetLayer = ((XtFeatureLayerParameter)parameters[ParameterNames.InFeatures]).Layer;
				if (inputDatasetLayer == null)
					return true;
				IXtWorkspace workspace = inputDatasetLayer.Workspace;
				bool? IsPersonalGeodatabase = workspace == null ? (bool?)null : workspace.IsPersonalGeodatabase();
				return !(IsPersonalGeodatabase == true);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Builds the seven parameters and links them so that a change to one parameter triggers an
		/// update of those depending on it.
		/// </summary>
		public override IXtParameters ConstructParameters()
		{
			// Only polyline, line and point layers can be chosen as input.
			XtFeatureLayerParameter inputDatasetParameter =
				new XtFeatureLayerParameter(Name, ParameterNames.InFeatures, XtParameterType.Required, XtParameterDirection.Input)
					{ SupportedGeometryTypes = XtGeometryType.Polyline | XtGeometryType.Line | XtGeometryType.Point };

			XtFileParameter outputFileParameter =
				new XtFileParameter(Name, ParameterNames.OutFile, XtParameterType.Required, XtParameterDirection.Output)
					{
						AppendAllFilesFilter = true, DesiredExtension = "gpx"
					};

			outputFileParameter.AddFilter(Properties.Resources.ResourceText25, new[] { "gpx" });

			// Every GPX attribute is offered at first; UpdateParameters later narrows the choice
			// for line and polygon inputs.
			var availableGpxAttrs = Enum.GetValues(typeof(GPXAttributeTypes)).Cast<GPXAttributeTypes>();
			XtParametersParameter<GPXAttributeTypes> gpxAttributesParameter =
				new XtParametersParameter<GPXAttributeTypes>(Name, ParameterNames.Fields, XtParameterType.Optional,
				                                             availableGpxAttrs.ToDictionary(parameter => parameter, parameter => new XtParameterDescription
				                                                                                                                 {
				                                                                                                                 	DisplayName = ReflectionUtils.GetEnumDisplayName(parameter),
				                                                                                                                 	Description = ReflectionUtils.GetEnumDescription(parameter),
				                                                                                                                 	DefaultFieldName = _gpxAttributeDefaultFieldNames[parameter],
				                                                                                                                 	FieldType = _gpxAttributeDefaultFieldTypes[parameter],
				                                                                                                                 	EditingTypes = XtParameterEditingType.UIAndCode
				                                                                                                                 })) { AvailableKeys = availableGpxAttrs };
			XtEnumValueParameter<GpxObjectType> objectTypeParameter =
				new XtEnumValueParameter<GpxObjectType>(Name, ParameterNames.Geometry, XtParameterType.Required, XtParameterDirection.Input);

			XtBooleanValueParameter keepAdditionalAttributesParameter =
				new XtBooleanValueParameter(Name, ParameterNames.KeepAdditionalAttributes, XtParameterType.Optional, XtParameterDirection.Input);

			XtCollectionParameter timeZonesParameter =
				new XtCollectionParameter(Name, ParameterNames.UtcTimezone, XtParameterType.Optional, XtParameterDirection.Input);
			// Lists each system time zone by display name, storing its Id as the value; Execute
			// looks the zone up again by that Id.
			foreach (System.TimeZoneInfo timeZoneInfo in System.TimeZoneInfo.GetSystemTimeZones())
				timeZonesParameter.AddValue(timeZoneInfo.DisplayName, timeZoneInfo.Id);
			timeZonesParameter.Value = System.TimeZoneInfo.Utc.Id;

			XtBooleanValueParameter zeroDateParameter =
				new XtBooleanValueParameter(Name, ParameterNames.UseZeroDate, XtParameterType.Optional, XtParameterDirection.Input);

			// Dependency chain: the output, geometry type, attribute mapping and extra-attribute
			// option follow the input; the mapping and extra-attribute option also follow the
			// geometry type; the time zone and zero-date options follow the attribute mapping.
			outputFileParameter.AddDependency(inputDatasetParameter, true);
			objectTypeParameter.AddDependency(inputDatasetParameter, false);
			gpxAttributesParameter.AddDependency(inputDatasetParameter, false);
			gpxAttributesParameter.AddDependency(objectTypeParameter, false);
			keepAdditionalAttributesParameter.AddDependency(inputDatasetParameter, false);
			keepAdditionalAttributesParameter.AddDependency(objectTypeParameter, false);
			timeZonesParameter.AddDependency(gpxAttributesParameter, false);
			zeroDateParameter.AddDependency(gpxAttributesParameter, false);

			return new XtParameters
			       {
			       	inputDatasetParameter,
			       	outputFileParameter,
			       	objectTypeParameter,
			       	gpxAttributesParameter,
			       	keepAdditionalAttributesParameter,
			       	timeZonesParameter,
			       	zeroDateParameter
			       };
		}

		/// <summary>
		/// Refreshes parameters after each edit; the output path and attribute choices update on
		/// every call, the rest only when the input data source changes.
		/// </summary>
		public override void UpdateParameters(IXtParameters parameters,
		                                      XtGpEnvManager gpEnvManager = null)
		{
			base.UpdateParameters(parameters, gpEnvManager);
			var inputDatasetPar = (XtFeatureLayerParameter)parameters[ParameterNames.InFeatures];
			var outputFilePar = (XtFileParameter)parameters[ParameterNames.OutFile];
			// Suggests an output path built from the input and the tool's default name.
			XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef, ToolNameToGenerateDefaultPath,
			                                          outputFilePar, inputDatasetPar);
			XtGpUtilities.UpdateOutputFileExtension(outputFilePar);
			var gpxAttrsPar = (XtParametersParameter<GPXAttributeTypes>)parameters[ParameterNames.Fields];
			IFeatureLayer inputLayer = inputDatasetPar.FeatureLayer;
			gpxAttrsPar.MakeValueValid();
			// Polyline and polygon inputs may only map Name, Description and Symbol; point inputs,
			// or no input, get every GPX attribute.
			gpxAttrsPar.AvailableKeys =
				inputLayer != null && (LayerUtils.GetShapeType(inputLayer) == esriGeometryType.esriGeometryPolygon ||
				                       LayerUtils.GetShapeType(inputLayer) == esriGeometryType.esriGeometryPolyline)
					? new[] { GPXAttributeTypes.Name, GPXAttributeTypes.Description, GPXAttributeTypes.Symbol }
					: Enum.GetValues(typeof(GPXAttributeTypes)).Cast<GPXAttributeTypes>();
			gpxAttrsPar.SetAvailableFields(inputDatasetPar.Fields);

			// Lower-casing makes the comparison with the cached path ignore case, so the same
			// source typed with other casing does not trigger a refresh.
			string inputDatasetPath = inputDatasetPar.DataSourceFullPath == null ? null : inputDatasetPar.DataSourceFullPath.ToLower();

			// Stays -1 when there is no input layer, which clears the extra-attribute label.
			int additionalAttrsCnt = -1;
			if (_inputDatasetPath != inputDatasetPath)
			{
				_inputDatasetPath = inputDatasetPath;
				var objectTypeParameter = (XtEnumValueParameter<GpxObjectType>)parameters[ParameterNames.Geometry];

				// Way points are the default; line, polygon and point inputs may switch this to
				// track or route points below.
				var gpxFeatureType = GpxFeatureType.WayPoint;
				IDisplayTable inputDisplayTable;
				IFields inputFields = null;
				IFields inputUnqualifiedFields = null;
				if (inputLayer != null)
				{
					inputDisplayTable = (IDisplayTable)inputLayer;

					esriGeometryType inputGeometryType = LayerUtils.GetShapeType(inputLayer);
					if (inputGeometryType == esriGeometryType.esriGeometryPolyline ||
					    inputGeometryType == esriGeometryType.esriGeometryPolygon)
					{
						var objectType = objectTypeParameter.Value;
						// An undefined geometry choice falls back to Track, and Undefined is
						// removed from the allowed values for line and polygon inputs.
						GpxObjectType defaultValue = objectType == GpxObjectType.Undefined
						                      	? GpxObjectType.Track
						                      	: objectType;
						objectTypeParameter.ReInitialize(
							objType => objType != GpxObjectType.Undefined, defaultValue);
						// Any value other than Track, that is Route, leads to route points.
						gpxFeatureType = objectTypeParameter.Value ==
						                 GpxObjectType.Track
						                 	? GpxFeatureType.TrackPoint
						                 	: GpxFeatureType.RoutePoint;
					}
					else if (inputGeometryType == esriGeometryType.esriGeometryPoint)
					{
						var objectTypeValue = objectTypeParameter.Value;
						// Point inputs keep every object type, including Undefined, and keep the
						// current value.
						objectTypeParameter.ReInitialize(
							null, objectTypeValue);
						// Tracing the condition: Track sets the local to TrackPoint and the
						// comparison then fails, Route sets RoutePoint, and any other value leaves
						// WayPoint.
						if (objectTypeParameter.Value == GpxObjectType.Track &&
						    (gpxFeatureType = GpxFeatureType.TrackPoint) == GpxFeatureType.RoutePoint
						    || objectTypeParameter.Value == GpxObjectType.Route)
							gpxFeatureType = GpxFeatureType.RoutePoint;
					}

					ITable inputTable = inputDisplayTable.DisplayTable;
					inputFields = inputTable.Fields;
					inputUnqualifiedFields = inputTable.GetUnqualifiedFields();

					// Counts input fields that feed the GPX output beyond the user's mapping. For
					// example, default indexes {2, -1, 5} count 2, three unprefixed fields count 3
					// and extension indexes {-1, 4} count 1, giving 6; indexes of -1 are fields
					// not found.
					int[] defaultFieldsIndexes = GpxFieldIndexMapper.GetFieldIndexes(inputTable, gpxFeatureType, ExportOptions2.All, null);
					int[] schemaFieldsIndexes = GpxFieldIndexMapper.GetUnprefixedFieldIndexes(inputTable);
					int[] osmAttrsFieldsIndexes = GpxFieldIndexMapper.GetExtensionFieldIndexes(inputTable, gpxFeatureType);
					additionalAttrsCnt = defaultFieldsIndexes.Count(x => x > -1) + schemaFieldsIndexes.Length + osmAttrsFieldsIndexes.Count(x => x > -1);
				}
				else
				{
					objectTypeParameter.ReInitialize(null, objectTypeParameter.Value);
				}

				// Rebuilds attribute descriptions for every GPX attribute. A default name found
				// among the unqualified fields is replaced by the name at the same index among the
				// qualified fields, so both collections must list fields in the same order; a name
				// not found is kept as is.
				gpxAttrsPar.Descriptions = Enum.GetValues(typeof(GPXAttributeTypes)).Cast<GPXAttributeTypes>().ToDictionary(parameter => parameter, a =>
				                                                                                                                                    {
				                                                                                                                                    	string defaultFieldName =
				                                                                                                                                    		_gpxAttributeDefaultFieldNames[a];
				                                                                                                                                    	int defaultFieldIdx =
				                                                                                                                                    		inputUnqualifiedFields == null ? -1 : inputUnqualifiedFields.FindField(defaultFieldName);
				                                                                                                                                    	return new XtParameterDescription
				                                                                                                                                    	       {
				                                                                                                                                    	       	DisplayName = ReflectionUtils.GetEnumDisplayName(a),
				                                                                                                                                    	       	Description = ReflectionUtils.GetEnumDescription(a),
				                                                                                                                                    	       	DefaultFieldName =
				                                                                                                                                    	       		defaultFieldIdx < 0 ? defaultFieldName : inputFields.get_Field(defaultFieldIdx).Name,
				                                                                                                                                    	       	FieldType = _gpxAttributeDefaultFieldTypes[a],
				                                                                                                                                    	       	EditingTypes = XtParameterEditingType.UIAndCode
				                                                                                                                                    	       };
				                                                                                                                                    });
				UpdateKeepAdditionalAttributesParameter(parameters, additionalAttrsCnt);
			}
			// The time zone applies only when DateTime is mapped, and the zero-date option only
			// when it is not, so exactly one of the two is enabled.
			parameters[ParameterNames.UtcTimezone].Enabled = gpxAttrsPar.SelectedParametersKeys.Contains(GPXAttributeTypes.DateTime);
			parameters[ParameterNames.UseZeroDate].Enabled = !gpxAttrsPar.SelectedParametersKeys.Contains(GPXAttributeTypes.DateTime);
		}

		/// <summary>
		/// Shows the count of extra attributes in the option's label when positive; zero or the -1
		/// placeholder sets the label to null.
		/// </summary>
		private static void UpdateKeepAdditionalAttributesParameter(IXtParameters parameters, int additionalAttrsCnt)
		{
			XtBooleanValueParameter keepAdditionalAttributesParameter = (XtBooleanValueParameter)parameters[ParameterNames.KeepAdditionalAttributes];
			if (additionalAttrsCnt > 0)
				keepAdditionalAttributesParameter.Label = string.Format(SoldeVik.Utils.Properties.Resources.PluginListItemWithNum,
				                                                        keepAdditionalAttributesParameter.DisplayName,
				                                                        additionalAttrsCnt);
			else
				keepAdditionalAttributesParameter.Label = null;
		}

		/// <summary>
		/// Reads the final parameter values, writes statistics, then runs the export once with the
		/// cancel tracker.
		/// </summary>
		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
		                             XtGpEnvManager gpEnvManager = null,
		                             IGPMessages gpMessages = null)
		{
			XtFeatureLayerParameter inputDatasetParameter = (XtFeatureLayerParameter)parameters[ParameterNames.InFeatures];
			IFeatureLayer inputDatasetLayer = inputDatasetParameter.FeatureLayer;
			// The input counts as a selection set only if selections may be used in this
			// environment and the layer has a selection.
			bool isSelectionSet = inputDatasetParameter.CanUseSelectedObjects(gpEnvManager) && inputDatasetParameter.HasSelectedObjects;
			XtFileParameter outputFileParameter = (XtFileParameter)parameters[ParameterNames.OutFile];
			GpxFeatureType gpxFeatureType = GpxTypeExtensions.ToFeatureType(((XtEnumValueParameter<GpxObjectType>)parameters[ParameterNames.Geometry]).Value);
			IDictionary<GPXAttributeTypes, string> gpxAttributeInputFields =
				((XtParametersParameter<GPXAttributeTypes>)parameters[ParameterNames.Fields]).SelectedParameters;
			var keepAdditionalAttributes = ((XtBooleanValueParameter)parameters[ParameterNames.KeepAdditionalAttributes]).Value;
			XtCollectionParameter timeZonesParameter = (XtCollectionParameter)parameters[ParameterNames.UtcTimezone];
			XtBooleanValueParameter zeroDateParameter = (XtBooleanValueParameter)parameters[ParameterNames.UseZeroDate];
			// A disabled time zone parameter, or an Id matching no system zone, leaves null here
			// and the export then uses UTC.
			System.TimeZoneInfo timeZone = timeZonesParameter.Enabled
			                               	? System.TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(
			                               		a => a.Id == timeZonesParameter.Value) : null;
			// A disabled zero-date option counts as false whatever its stored value.
			bool useZeroDate = zeroDateParameter.Enabled && zeroDateParameter.Value;

			// Statistics are recorded before the export starts, so they are written even if the
			// export fails.
			ParameterStatistics.WriteFeatureLayerInput(inputDatasetParameter, Name);
			ParameterStatistics.WriteFeatureLayerInputCount(inputDatasetParameter, Name, isSelectionSet);
			ParameterStatistics.WriteFileOutput(outputFileParameter, Name);
			StatisticsRegistry.SetValue(Name, StatisticsPropertyType.OutputGpxFeatureType, gpxFeatureType);
			StatisticsRegistry.SetValue(Name, StatisticsPropertyType.Attributes, gpxAttributeInputFields.Count);
			StatisticsRegistry.SetValue(Name, StatisticsPropertyType.KeepAdditionalAttributes, keepAdditionalAttributes);
			StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseZeroDate, useZeroDate);

			new GpxExporter(
				new ExportSettings
				{
					FeatureLayer = inputDatasetLayer,
					IncludeAllFeatures = isSelectionSet,
					OutputPath = outputFileParameter.FullName,
					FeatureType = gpxFeatureType,
					AttributeNameOverrides = gpxAttributeInputFields,
					UseLocalTime = keepAdditionalAttributes,
					TimeZone = timeZone ?? System.TimeZoneInfo.Utc,
					IncludeExtensions = useZeroDate,
				}).Export(tracker);
		}

		#endregion

		#region Overrides of XtBaseTool

		/// <summary>
		/// Adds errors, warnings or notices per parameter; parameters without a case pass through
		/// unchanged.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(
			IXtValidationResult result, IXtParameter parameter, IXtParameters parameters,
			XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			switch (parameter.Name)
			{
				case ParameterNames.InFeatures:
					{
						XtFeatureLayerParameter featureParameter = (XtFeatureLayerParameter)parameter;
						IFeatureLayer featureLayer = featureParameter == null ? null : featureParameter.FeatureLayer;
						// Without a layer there is nothing to check here.
						if (featureLayer == null)
							break;
						// A layer whose feature class already comes from the GPX plugin data
						// source is refused.
						if (TableUtils.IsDatasetOfWorkspaceFactory(featureLayer.FeatureClass as IDataset, Guid.Parse(PluginDatasourceID)))
							result.AddError(Resources.Validate_InputIsGPX);
						// A missing or unknown spatial reference is an error.
						if (SpatialReference.IsNullOrUnknown(((IGeoDataset)featureLayer).SpatialReference))
							result.AddError(Properties.Resources.LocalizedString212);
						result.WarnIfNoRecords(parameter as IXtDataSourceParameter);
					}
					break;
				case ParameterNames.OutFile:
					IXtFileParameter fileParameter = (IXtFileParameter)parameter;
					result.ErrorIfDatasetNameIsTooLong(fileParameter);
					// When run from the geoprocessing tool the existing-output notice is skipped;
					// the name length check above always runs.
					if (invokedFromGpTool)
						break;
					result.NotifyIfDatasetExists(fileParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
					break;
				case ParameterNames.Fields:
					XtParametersParameter<GPXAttributeTypes> gpxAttributesParameter =
						(XtParametersParameter<GPXAttributeTypes>)parameter;
					IXtFields inputFields = ((XtFeatureLayerParameter)parameters[ParameterNames.InFeatures]).Fields;
					// The mapping is checked against input fields only when at least one attribute
					// is selected and the input's fields are known.
					if (gpxAttributesParameter.SelectedParameters.Any() && inputFields != null)
						result = result.ValidateInputMapping(gpxAttributesParameter, inputFields);
					break;
			}
			return result;
		}

		#endregion
	}
}
