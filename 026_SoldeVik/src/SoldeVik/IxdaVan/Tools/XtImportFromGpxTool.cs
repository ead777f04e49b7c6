/*
 * Imports a GPX file into feature classes in a chosen workspace or feature dataset, acting as a
 * geoprocessing tool. ConstructParameters builds eight parameters, and UpdateParameters adjusts
 * them each time the user edits a value. UpdateParameters keeps the last seen input and storage
 * paths in two fields, so the geometry keys and default names are rebuilt only when one of those
 * paths changes. ValidateParameterInternal checks each parameter by name. Execute then gathers the
 * selected values into ImportFromGpxParameters, runs GpxImporter, and adds the resulting feature
 * classes to the derived output parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.GPX;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.ImportFromGpx;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using BriteTra.Executors.Kml;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.Tools
{
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
	internal sealed class XtImportFromGpxTool : XtBaseTool
	{
		/// <summary>
		/// Keys under which ConstructParameters registers each parameter; the other methods read
		/// the parameters back through these same keys.
		/// </summary>
		public static class ParameterNames
		{
			public const string InputFile = "in_file";
			public const string OutputStorage = "output_storage";
			public const string Geometry = "geometry";
			public const string Fields = "fields";
			public const string KeepAdditionalAttributes = "keep_additional_attributes";
			public const string SpatialReference = "spatial_ref";
			public const string TimeZone = "utc_timezone";
			public const string OutputFeatureClasses = "out_datasets";
		}

		/// <summary>
		/// Passed as the tool name when UpdateParameters asks for a generated default output
		/// storage value.
		/// </summary>
		public const string ToolNameToGenerateDefaultPath = "gpx";

		/// <summary>
		/// Input path from the last UpdateParameters call; a change in it triggers a rebuild of the
		/// geometry descriptions.
		/// </summary>
		private string _gpxPath;

		/// <summary>
		/// Storage path from the last UpdateParameters call; compared ignoring case, in the same
		/// way as the input path.
		/// </summary>
		private string _storagePath;

		/// <summary>
		/// Base output names per geometry type. Every enum value must have an entry, because
		/// ConstructParameters and UpdateParameters look up each enum value with the indexer, and a
		/// missing key would throw KeyNotFoundException.
		/// </summary>
		private readonly IDictionary<GPXGeometryTypes, string> gpxGeometryDefaultFieldNames =
			new Dictionary<GPXGeometryTypes, string>
				{
					{ GPXGeometryTypes.Point, "Point" },
					{ GPXGeometryTypes.Route, "Route" },
					{ GPXGeometryTypes.Track, "Track" },
					{ GPXGeometryTypes.TrackPoint, "ptsTrack" },
					{ GPXGeometryTypes.RoutePoint, "ptsRoute" }
				};

		/// <summary>
		/// Default field names per GPX attribute; like the geometry map, it needs an entry for
		/// every enum value that ConstructParameters looks up.
		/// </summary>
		private readonly IDictionary<GPXAttributeTypes, string> gpxAttributeDefaultFieldNames =
			new Dictionary<GPXAttributeTypes, string>
				{
					{ GPXAttributeTypes.Elevation, "ele" },
					{ GPXAttributeTypes.GeoIdHeight, "GeoIdHeight" },
					{ GPXAttributeTypes.Name, "Name" },
					{ GPXAttributeTypes.Description, "Desc" },
					{ GPXAttributeTypes.Time, "cTime" },
					{ GPXAttributeTypes.Magnetic, "Magnetic" }
				};

		public XtImportFromGpxTool()
			: base("Import From GPX", SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText253)
		{
		}

		/// <summary>
		/// Background execution is refused when the base check refuses it, when the global flag is
		/// set, or when either check throws.
		/// </summary>
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			try
			{
				if (!base.CanBeExecutedInBackground(parameters))
				{
					return false;
				}

				if (global::IxdaVan.NullableFlagChecks.IsFlagSet())
				{
					return false;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		public override IXtParameters ConstructParameters()
		{
			// The file filter offers only *.gpx files; content is checked later by ValidateGpx.
			var inFileParameter = new XtFileParameter(Name, ParameterNames.InputFile, XtParameterType.Required);
			inFileParameter.AddFilter(Resources.ResourceText25, "*.gpx");

			var outputStorageParameter = new XtWorkspaceParameter(Name, ParameterNames.OutputStorage, XtParameterType.Required);
			outputStorageParameter.AddDependency(inFileParameter, true);

			// Combined owner mask: a service field is reserved only when its Owner has all three
			// dataset flags set, since the AND must equal the whole mask.
			var servicefieldsForChecking = ImportFromKml.AttributeFieldOwner.PointDataset
				| ImportFromKml.AttributeFieldOwner.PolylineDataset
				| ImportFromKml.AttributeFieldOwner.PolygonDataset;
			var gpxGeometryTypes = Enum.GetValues(typeof(GPXGeometryTypes)).Cast<GPXGeometryTypes>();
			// The geometry parameter gets the full list of types as its last argument, while the
			// attribute parameter below gets null there.
			var geometryParameter = new XtParametersParameter<GPXGeometryTypes>(
				Name,
				ParameterNames.Geometry,
				XtParameterType.Required,
				gpxGeometryTypes.ToDictionary(
					parameter => parameter,
					parameter => new XtParameterDescription
					{
						DisplayName = ReflectionUtils.GetEnumDisplayName(parameter),
						Description = ReflectionUtils.GetEnumDescription(parameter),
						DefaultFieldName = gpxGeometryDefaultFieldNames[parameter],
						FieldType = XtFieldType.Text,
						EditingTypes = XtParameterEditingType.ByKeyAndDescription
					}),
						gpxGeometryTypes)
			{
				ReservedFieldNames =
					ImportFromKml.ServiceField.ServiceFields.Where(f => ((f.Owner) & servicefieldsForChecking) == servicefieldsForChecking).Select(f => f.FieldName).ToList(),
				AvailableKeys = gpxGeometryTypes.ToArray()
			};
			// Depends on both the input file and the storage, because UpdateParameters rebuilds
			// its keys and names from these two paths.
			geometryParameter.AddDependency(inFileParameter);
			geometryParameter.AddDependency(outputStorageParameter);

			// Attribute keys offered here are narrowed later in UpdateParameters, depending on
			// which geometries are selected.
			var gpxAttributeTypes = Enum.GetValues(typeof(GPXAttributeTypes)).Cast<GPXAttributeTypes>();
			var attributesParameter = new XtParametersParameter<GPXAttributeTypes>(
				Name,
				ParameterNames.Fields,
				XtParameterType.Optional,
				gpxAttributeTypes.ToDictionary(
					parameter => parameter,
					parameter => new XtParameterDescription
					{
						DisplayName = ReflectionUtils.GetEnumDisplayName(parameter),
						Description = ReflectionUtils.GetEnumDescription(parameter),
						DefaultFieldName = gpxAttributeDefaultFieldNames[parameter],
						FieldType = XtFieldType.Text,
						EditingTypes = XtParameterEditingType.ByKeyAndDescription
					}),
				null)
			{
				ReservedFieldNames =
					ImportFromKml.ServiceField.ServiceFields.Where(f => ((f.Owner) & servicefieldsForChecking) == servicefieldsForChecking).Select(f => f.FieldName).ToList(),
				AvailableKeys = gpxAttributeTypes.ToArray()
			};
			attributesParameter.AddDependency(outputStorageParameter);
			attributesParameter.AddDependency(geometryParameter);

			var keepAttributesParameter = new XtBooleanValueParameter(Name, ParameterNames.KeepAdditionalAttributes, XtParameterType.Optional);

			var coordinateSystemParameter = new XtCoordinateSystemParameter(Name, ParameterNames.SpatialReference, XtParameterType.Optional);

			// Each system time zone is shown by display name and stored by Id; Execute resolves
			// the zone by matching that Id.
			var timezoneParameter = new XtCollectionParameter(Name, ParameterNames.TimeZone, XtParameterType.Optional);
			foreach (var timezone in TimeZoneInfo.GetSystemTimeZones())
			{
				timezoneParameter.AddValue(timezone.DisplayName, timezone.Id);
			}
			// Defaults to UTC, which is also what Execute falls back to.
			timezoneParameter.Value = TimeZoneInfo.Utc.Id;

			// Derived output with no user input; Execute fills it with the imported feature
			// classes.
			var outFeatureClassesParameter = new XtMultipleLayerParameter(Name, ParameterNames.OutputFeatureClasses, XtParameterType.Derived, XtParameterDirection.Output);
			outFeatureClassesParameter.AddDependency(outputStorageParameter);
			outFeatureClassesParameter.AddDependency(geometryParameter);

			var result = new XtParameters
						 {
							 inFileParameter,
							 outputStorageParameter,
							 geometryParameter,
							 attributesParameter,
							 keepAttributesParameter,
							 coordinateSystemParameter,
							 timezoneParameter,
							 outFeatureClassesParameter
						 };
			return result;
		}

		public override void UpdateParameters(
		IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
		{
			base.UpdateParameters(parameters, gpEnvManager);

			var inFileParameter =
				(XtFileParameter)parameters[ParameterNames.InputFile];
			var outputStorageParameter = (XtWorkspaceParameter)parameters[ParameterNames.OutputStorage];

			// When no environment manager is passed, default storage generation goes to the shared
			// utility. Otherwise the home geodatabase is used, but only if the user hasn't touched
			// the output, the configuration allows defaults, and an input file is set.
			if (gpEnvManager == null)
			{
				XtGpUtilities.GenerateDefaultOutputStorageValue(gpEnvManager?.AoRef, ToolNameToGenerateDefaultPath, outputStorageParameter, inFileParameter);
			}
			else if (!outputStorageParameter.GpParameter.Altered
				&& Configs.Instance.Behavior.GenerateDefaultOutputValue)
			{
				if (!inFileParameter.IsEmpty)
				{
					outputStorageParameter.DataSourcePath = XtGpUtilities.GetHomeGdbPath();
				}
			}

			var geometryParameter = (XtParametersParameter<GPXGeometryTypes>)parameters[ParameterNames.Geometry];
			geometryParameter.MakeValueValid();
			var gpxPath = inFileParameter.DataSourceFullPath;
			var storagePath = outputStorageParameter.DataSourceFullPath;
			// Rebuilds only when either path changed, ignoring case; for example, going from
			// C:\a.gpx to C:\A.GPX with the same storage skips the whole block.
			if (String.Compare(_gpxPath, gpxPath, StringComparison.OrdinalIgnoreCase) != 0 || String.Compare(_storagePath, storagePath, StringComparison.OrdinalIgnoreCase) != 0)
			{
				_gpxPath = gpxPath;
				_storagePath = storagePath;
				// With no input file, all geometry types are offered, and their default names are
				// the plain base names made safe for the storage.
				if (String.IsNullOrEmpty(_gpxPath))
				{
					geometryParameter.AvailableKeys = this.gpxGeometryDefaultFieldNames.Keys;
					geometryParameter.Descriptions =
						Enum.GetValues(typeof(GPXGeometryTypes)).Cast<GPXGeometryTypes>().ToDictionary(
							geometryType =>
							geometryType,
							geometryType =>
							new XtParameterDescription
							{
								DisplayName = ReflectionUtils.GetEnumDisplayName(geometryType),
								Description = ReflectionUtils.GetEnumDescription(geometryType),
								DefaultFieldName = global::IxdaVan.FeatureNameExtensions.ToSafeFeatureName(
									gpxGeometryDefaultFieldNames[geometryType], outputStorageParameter),
								FieldType = XtFieldType.Text,
								EditingTypes = XtParameterEditingType.ByKeyAndDescription
							});
					geometryParameter.UpdateDefaults();
				}
				else if (GpxUtils.IsGpx(_gpxPath))
				{
					// If the file can't be loaded, every feature type is assumed. If it loads but
					// has no feature types, the fallback below offers all geometry keys.
					var featureTypes = global::IxdaVan.GpxDatasetFactory.Instance.TryLoad(_gpxPath, out var gpxDataset)
									   ? gpxDataset.GetFeatureTypes()
									   : Enum.GetValues(typeof(GpxFeatureType)).Cast<GpxFeatureType>();
					geometryParameter.AvailableKeys = featureTypes.Any()
														  ? featureTypes.Select(x => global::IxdaVan.GpxTypeExtensions.ToGeometryType(x))
														  : gpxGeometryDefaultFieldNames.Keys;
					// Default names get the file name as a prefix; for example, hike.gpx with
					// Track gives hike_Track before it is made safe for the storage.
					string baseFieldName = Path.GetFileNameWithoutExtension(_gpxPath);
					geometryParameter.Descriptions =
						Enum.GetValues(typeof(GPXGeometryTypes)).Cast<GPXGeometryTypes>().ToDictionary(
							geometryType =>
							geometryType,
							geometryType =>
							new XtParameterDescription
							{
								DisplayName = ReflectionUtils.GetEnumDisplayName(geometryType),
								Description = ReflectionUtils.GetEnumDescription(geometryType),
								DefaultFieldName = global::IxdaVan.FeatureNameExtensions.ToSafeFeatureName(
									$"{baseFieldName}_{gpxGeometryDefaultFieldNames[geometryType]}", outputStorageParameter),
								FieldType = XtFieldType.Text,
								EditingTypes = XtParameterEditingType.ByKeyAndDescription
							});
					geometryParameter.UpdateDefaults();
				}
			}

			var attributesParameter =
				(XtParametersParameter<GPXAttributeTypes>)parameters[ParameterNames.Fields];
			attributesParameter.MakeValueValid();
			// All six attributes are offered when no geometry is selected or when Point, Route or
			// TrackPoint is among the selection. When only Track or RoutePoint is selected, just
			// Elevation, GeoIdHeight and Name remain. The time zone choice is enabled further down
			// only while Time is a selected attribute.
			var selectedGeometryParameters = geometryParameter.SelectedParametersKeys;
			if (!selectedGeometryParameters.Any()
				|| selectedGeometryParameters.Contains(GPXGeometryTypes.Point)
				|| selectedGeometryParameters.Contains(GPXGeometryTypes.Route)
				|| selectedGeometryParameters.Contains(GPXGeometryTypes.TrackPoint))
			{
				attributesParameter.AvailableKeys = gpxAttributeDefaultFieldNames.Keys;
			}
			else
			{
				attributesParameter.AvailableKeys= new[]
				{
					GPXAttributeTypes.Elevation,
					GPXAttributeTypes.GeoIdHeight,
					GPXAttributeTypes.Name,
				};
			}

			var coordinateSystemParameter =
				(XtCoordinateSystemParameter)parameters[ParameterNames.SpatialReference];
			var inputDataset = outputStorageParameter.GpParameter.FeatureDataset;
			// The coordinate system can be edited only when the storage is empty or is not a
			// feature dataset. For a feature dataset, its own spatial reference is copied in and
			// the field is locked.
			coordinateSystemParameter.Enabled = outputStorageParameter.IsEmpty || inputDataset == null;
			IGeoDataset geoDataset;
			if (inputDataset != null && ((geoDataset = inputDataset as IGeoDataset) != null))
			{
				coordinateSystemParameter.Value = geoDataset.SpatialReference;
			}

			((XtCollectionParameter)parameters[ParameterNames.TimeZone]).Enabled =
				attributesParameter.SelectedParametersKeys.Contains(GPXAttributeTypes.Time);
		}

		public override void Execute(
		IXtParameters parameters, TrackCancelHelper tracker = null,
		XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
			var inputFileParameter = (XtFileParameter)parameters[ParameterNames.InputFile];
			var outputStorageParameter = (XtWorkspaceParameter)parameters[ParameterNames.OutputStorage];
			global::IxdaVan.ParameterStatistics.WriteWorkspaceOutput(outputStorageParameter, Name);
			var geometryParameter = ((XtParametersParameter<GPXGeometryTypes>)parameters[ParameterNames.Geometry]).SelectedParameters;
			var attributesParameter = ((XtParametersParameter<GPXAttributeTypes>)parameters[ParameterNames.Fields]).SelectedParameters;
			var keepAttributesParameter = ((XtBooleanValueParameter)parameters[ParameterNames.KeepAdditionalAttributes]).Value;
			var coordinateSystemParameter = ((XtCoordinateSystemParameter)parameters[ParameterNames.SpatialReference]).CoordinateSystem;
			// Stays null when no coordinate system is chosen or its object is not an
			// ISpatialReference.
			ISpatialReference spatialRef = coordinateSystemParameter?.OriginalObject as ISpatialReference;

			global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.Attributes, attributesParameter.Count);
			global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.KeepAdditionalAttributes, keepAttributesParameter);

			var timezoneParameter = (XtCollectionParameter)parameters[ParameterNames.TimeZone];
			// The zone is resolved only while the parameter is enabled, that is, while Time is
			// selected. A disabled parameter or an Id with no match leaves null, and null becomes
			// UTC below.
			var timezone = timezoneParameter.Enabled
							   ? TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(
									   zone => zone.Id == timezoneParameter.Value)
							   : null;
			// A selected feature dataset takes precedence over the workspace as the output target.
			var parametersCollection = new ImportFromGpxParameters
			{
				InputFile = inputFileParameter.FullName,
				OutputStorage =
						outputStorageParameter.GpParameter.FeatureDataset ?? (object)
						outputStorageParameter.GpParameter.Workspace,
				OutputStoragePath = outputStorageParameter.DataSourceFullPath,
				OutputFeatureClasses = geometryParameter,
				AttributeMapping = attributesParameter,
				KeepAdditionalAttributes = keepAttributesParameter,
				OutputSpatialReference = spatialRef,
				TimeZone = timezone ?? TimeZoneInfo.Utc
			};
			var gpxImporter = new global::IxdaVan.GpxImporter(parametersCollection);
			var result = gpxImporter.ImportGpx(tracker);
			global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.InputDataCount, result.FeatureClassCount);
			// Layers are added only when the importer returned a feature class list, because the
			// result may carry a count with a null list.
			if (result.FeatureClasses != null)
			{
				((XtMultipleLayerParameter)parameters[ParameterNames.OutputFeatureClasses]).AddLayers(result.FeatureClasses);
			}
		}

		protected override IXtValidationResult ValidateParameterInternal(
			IXtValidationResult result, IXtParameter param, IXtParameters parameters,
			XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			switch (param.Name)
			{
				case ParameterNames.InputFile:
					var fileParameter = (XtFileParameter)param;
					return ValidateGpx(result, fileParameter);
				case ParameterNames.OutputStorage:
					var outputParameter = (XtWorkspaceParameter)param;
					return ValidateWorkspace(result, outputParameter);
				case ParameterNames.Geometry:
					var geometryParameter = (XtParametersParameter<GPXGeometryTypes>)param;
					var geometryOutputStorageParameter = (XtWorkspaceParameter)parameters[ParameterNames.OutputStorage];
					var geometryOutputStorage = geometryOutputStorageParameter.Workspace;
					var geometryOutputStoragePath = geometryOutputStorageParameter.DataSourceFullPath;
                    // Names are checked against the storage's workspace and path, and the current
                    // overwrite-output setting decides how an existing name is treated.
                    return XtParameterValidator.ValidateDatasetNames(geometryParameter, geometryOutputStorage, geometryOutputStoragePath, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
				case ParameterNames.Fields:
					var attributeParameter = (XtParametersParameter<GPXAttributeTypes>)param;
					var fieldsOutputParameter = (XtWorkspaceParameter)parameters[ParameterNames.OutputStorage];
					return ValidateAttributes(result, attributeParameter, fieldsOutputParameter);
				case ParameterNames.SpatialReference:
					var coordinateSystemParameter = (XtCoordinateSystemParameter)param;
					// A geographic coordinate system raises only a warning, so it does not block
					// the run.
					if (!coordinateSystemParameter.IsEmpty
						&& coordinateSystemParameter.CoordinateSystem.SpatialReferenceType == XtSpatialReferenceType.Geographic)
					{
						result.AddError(Resources.ResourceString16, XtErrorType.Warning);
					}
					break;
			}
			return result;
		}

		private static IXtValidationResult ValidateGpx(
			IXtValidationResult result,
			XtFileParameter fileParameter)
		{
			// Skipped for an empty parameter or when earlier checks already found errors. The
			// order is an extension check, then a load, then a test for at least one feature type,
			// and each of these adds only a warning.
			if (!fileParameter.IsEmpty && !result.HasErrors)
			{
				var path = fileParameter.DataSourceFullPath;
				if (!GpxUtils.IsGpx(path))
				{
					result.AddError(Core.Properties.Resources.Validate_InputIsNotGPX, XtErrorType.Warning);
				}
				else
				{
					if (!global::IxdaVan.GpxDatasetFactory.Instance.TryLoad(path, out var gpxDataset))
					{
						result.AddError(Core.Properties.Resources.Validate_InputIsNotGPX, XtErrorType.Warning);
					}
					else if (!gpxDataset.GetFeatureTypes().Any())
					{
						result.AddError(Core.Properties.Resources.Validate_EmptyGPX, XtErrorType.Warning);
					}
				}
			}
			return result;
		}

		private static IXtValidationResult ValidateWorkspace(
			IXtValidationResult result,
			XtWorkspaceParameter workspaceParameter)
		{
			// An empty parameter passes here; checks run only on a given path.
			if (!workspaceParameter.IsEmpty)
			{
				var gpParameter = workspaceParameter.GpParameter;
				var dataSourcePath = workspaceParameter.DataSourceFullPath;
				var workspace = gpParameter.Workspace;
				var dataset = gpParameter.FeatureDataset;
				var fileExists = File.Exists(dataSourcePath);

				// An opened file, personal or SDE geodatabase passes at once. A shapefile
				// workspace passes only when its path is not an existing file.
				if (workspace != null
					&& (workspace.IsFileGdbWorkspace() || workspace.IsPersonalGdbWorkspace() || workspace.IsSdeWorkspace() || (workspace.IsShapefileWorkspace() && !fileExists)))
				{
					return result;
				}

				if (workspace != null && dataset != null)
				{
					return result;
				}

				// A .mdb path that did not open as a workspace is rejected without trying anything
				// else.
				if (dataSourcePath.EndsWith(".MDB", StringComparison.OrdinalIgnoreCase))
				{
					result.AddError(
						string.Format(Core.Properties.Resources.SoldeVikGPWorkspaceParameter_ValidateError, dataSourcePath),
						XtErrorType.Error);
					return result;
				}

				var dataSourceFolder = Path.GetDirectoryName(dataSourcePath);
				// A path ending in .gdb, with or without a trailing backslash, is accepted when
				// its parent folder exists. For example, C:\data\new.gdb passes if C:\data exists.
				var shouldBeGdb = dataSourcePath.EndsWith(".GDB", StringComparison.OrdinalIgnoreCase) || dataSourcePath.EndsWith(".GDB\\", StringComparison.OrdinalIgnoreCase);
				var folderExists = Directory.Exists(dataSourceFolder);
				if (shouldBeGdb)
				{
					if (!folderExists)
					{
						result.AddError(
							string.Format(Core.Properties.Resources.SoldeVikGPWorkspaceParameter_ValidateError, dataSourcePath),
							XtErrorType.Error);
					}
					return result;
				}

				try
				{
					// The parent folder is opened as a workspace. If the parent is a geodatabase,
					// the path names an item inside it that is not a feature dataset, so it is
					// rejected.
					var workspace2 = WorkspaceExtensions.OpenWorkspace(dataSourceFolder);
					if (workspace2 != null
						&& (workspace2.IsFileGdbWorkspace() || workspace2.IsPersonalGdbWorkspace() || workspace2.IsSdeWorkspace()))
					{
						result.AddError(
							string.Format(Core.Properties.Resources.SoldeVikGPWorkspaceParameter_ValidateError, dataSourcePath),
							XtErrorType.Error);
						return result;
					}

					// An existing folder with no file at the exact path is accepted as a new
					// output location.
					if (folderExists && !fileExists)
					{
						return result;
					}
				}
				catch { }

				// Reached when the parent folder check fails, when it throws (the empty catch
				// swallows the exception), or when the path is an existing file.
				result.AddError(
					string.Format(Core.Properties.Resources.SoldeVikGPWorkspaceParameter_ValidateError, dataSourcePath),
					XtErrorType.Error);
			}

			return result;
		}

		private static IXtValidationResult ValidateAttributes(
			IXtValidationResult result,
			XtParametersParameter<GPXAttributeTypes> attributesParameter,
			XtWorkspaceParameter outputWorkspaceParameter)
		{
			// Attribute names can only be checked against a real workspace, so an empty attribute
			// list, an empty storage, or a workspace that did not open leaves the result
			// unchanged.
			if (attributesParameter.IsEmpty || outputWorkspaceParameter.IsEmpty)
			{
				return result;
			}

			var ws = outputWorkspaceParameter.Workspace;
			if (ws == null)
			{
				return result;
			}

			return XtParameterValidator.ValidateParametersParameter(attributesParameter, null, ws, null);
		}
	}
}
