/*
 * Adds or updates length, perimeter, area, acres and hectares fields on a feature layer, run as a
 * geoprocessing tool. ValidateParameterInternal checks each parameter as it changes. The input
 * must resolve to an editable source that is not a raster or annotation layer, the chosen fields
 * are checked against that source, and an output coordinate system must not be geographic. Execute
 * works out source and output units from the layer's and the chosen spatial references, builds a
 * calculator for polylines or for polygons, configures it and runs it. SaveParametersState and
 * LoadParametersState copy units, measurement type and field choices to and from the customizable
 * properties, which carry them between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
	/// <summary>
	/// The customizable properties below are written by SaveParametersState and read back by
	/// LoadParametersState; the nested field config classes hold, for each output field, whether it
	/// is added and under what name.
	/// </summary>
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
	public class XtCalculateGeometryTool : XtBaseTool
	{
		/// <summary>
		/// Default output field names, used both as the nested configs' default FieldName values
		/// and in ParametersProperties.
		/// </summary>
		private const string LengthDefaultFieldName = "Length";
		private const string PerimeterDefaultFieldName = "Perimeter";
		private const string AreaDefaultFieldName = "Area";
		private const string AcresDefaultFieldName = "Acres";
		private const string HectaresDefaultFieldName = "Hectares";

		/// <summary>
		/// Stays null until SaveParametersState creates it; LoadParametersState skips restoring
		/// field choices while any of the five field configs is null.
		/// </summary>
		[XtCustomizableProperty(IsHidden = true)]
		public LengthFieldConfig LengthField { get; set; }

		[XtCustomizableProperty(IsHidden = true)]
		public PerimeterFieldConfig PerimeterField { get; set; }

		[XtCustomizableProperty(IsHidden = true)]
		public AreaFieldConfig AreaField { get; set; }

		[XtCustomizableProperty(IsHidden = true)]
		public AcresFieldConfig AcresField { get; set; }

		[XtCustomizableProperty(IsHidden = true)]
		public HectaresFieldConfig HectaresField { get; set; }

		/// <summary>
		/// Holds the value of the unknown spatial reference units parameter, not the geo_units
		/// parameter.
		/// </summary>
		[XtCustomizableProperty(Units.Unknown, IsHidden = true)]
		public Units DefaultOutputUnits { get; set; }

		[XtCustomizableProperty(MeasurementType.Geodesic, IsHidden = true)]
		public MeasurementType MeasurementType { get; set; }

		/// <summary>
		/// Only reaches the polygon calculator, as UseSurveyAcres; polyline runs ignore it.
		/// </summary>
		[XtCustomizableProperty(false)]
		public bool USSurveyAcre { get; set; }

		/// <summary>
		/// Pairs each geometry parameter with its default field name and its field type, which is
		/// double for all five.
		/// </summary>
		private static readonly Dictionary<GeometryParameter, Tuple<string, XtFieldType>> ParametersProperties = new Dictionary<GeometryParameter, Tuple<string, XtFieldType>>
		{
			[GeometryParameter.Length] = Tuple.Create(LengthDefaultFieldName, XtFieldType.Double),
			[GeometryParameter.Perimeter] = Tuple.Create(PerimeterDefaultFieldName, XtFieldType.Double),
			[GeometryParameter.Area] = Tuple.Create(AreaDefaultFieldName, XtFieldType.Double),
			[GeometryParameter.Acres] = Tuple.Create(AcresDefaultFieldName, XtFieldType.Double),
			[GeometryParameter.Hectares] = Tuple.Create(HectaresDefaultFieldName, XtFieldType.Double),
		};

		/// <summary>
		/// Every Units value except Unknown and Degrees, so it stays current if the enum gains
		/// members.
		/// </summary>
		private static readonly Units[] LinearUnits = Enum.GetValues(typeof(Units)).Cast<Units>()
			.Where(u => u != Units.Unknown && u != Units.Degrees).ToArray();
		private static readonly Units[] AngularUnits = { Units.Degrees };
		private static readonly Units[] UnknownUnits = { Units.Unknown };
		private static readonly MeasurementType[] AllMeasurementTypes = (MeasurementType[])Enum.GetValues(typeof(MeasurementType));

		/// <summary>
		/// Keys used to look up parameters in IXtParameters; they must match the names the
		/// parameters were registered under.
		/// </summary>
		private const string InputFeaturesParamName = "in_features";
		private const string FieldsParamName = "fields";
		private const string OutputUnitsParamName = "geo_units";
		private const string UnknownSpatialRefUnitsParamName = "unknown_sr_units";
		private const string OutputSpatialReferenceParamName = "spatial_ref";
		private const string MeasurementTypeParamName = "measurement_type";
		private const string OutputFeaturesParamName = "out_features";

		public XtCalculateGeometryTool()
			: base(Resources.Tool_CalculateGeometry_Name, Resources.LocalizedText313)
		{
		}

		/// <summary>
		/// Starts as true and keeps the last computed answer, so when the check below throws, the
		/// previous result is returned instead.
		/// </summary>
		private bool? _canBeExecutedInBackground = true;

		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			#region Implementation

			try
			{
				// An active edit session forces foreground execution.
				if (NullableFlagChecks.IsEditInProgress())
				{
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}

				// Personal geodatabase and shapefile sources run in the foreground; any other
				// workspace type allows background execution.
				var workspace = ((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).FeatureLayer.FeatureClass as IDataset;
				_canBeExecutedInBackground = !workspace.Workspace.IsPersonalGdbWorkspace() && !workspace.Workspace.IsShapefileWorkspace();
			}
			catch
			{
				// ignored
			}

			// The field is never null here, so this returns the cached value.
			return _canBeExecutedInBackground.GetValueOrDefault();

			#endregion
		}

		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
			IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			#region Implementation

			switch (param.Name)
			{
				case InputFeaturesParamName:
					{
						// Null when the parameter has no value or its path cannot be resolved;
						// validation of the input then stops without an error.
						var inFeatures = GetTableOrWorkspace((XtFeatureLayerParameter)param);

						if (inFeatures == null)
						{
							break;
						}

						var layer = ((XtFeatureLayerParameter)param).Layer;

						if (layer != null)
						{
							// Raster layers and annotation feature classes both get the same fatal
							// error and return at once, skipping the no-records warning.
							if (layer.LayerType == XtLayerType.RasterLayer)
							{
								result.AddError(Resources.LocalizedText53, XtErrorType.Fatal);
								return result;
							}

							var featLayer = layer.AsTable.OriginalObject as IFeatureLayer;

							if (featLayer != null
							    && featLayer.FeatureClass.FeatureType == esriFeatureType.esriFTAnnotation)
							{
								result.AddError(Resources.LocalizedText53, XtErrorType.Fatal);
								return result;
							}
						}

						// Only the first failing condition in this chain is reported; workspace
						// permissions are checked only when the source is writable, not being
						// edited and not multiply locked.
						if (inFeatures.IsReadOnly())
						{
							result.AddError(Resources.ResourceText083, XtErrorType.Fatal);
						}

						else if (inFeatures.IsBeingEdited())
						{
							result.AddError(Resources.LocalizedText045, XtErrorType.Fatal);
						}

						else if (inFeatures.HasMultipleLocks())
						{
							result.AddError(Resources.LocalizedText489, XtErrorType.Fatal);
						}

						else
						{
							// GetTableOrWorkspace may return the workspace itself when the path
							// names no existing dataset, so both cases are handled here.
							var workspace = inFeatures as IWorkspace ?? inFeatures.Workspace;
							bool canEdit;

							try
							{
								// An error is added only when the permission query succeeds and
								// answers no; a failed query or an exception adds nothing.
								if (workspace.TryGetCanEdit(out canEdit))
								{
									if (!canEdit)
									{
										result.AddError(Resources.LocalizedString246, XtErrorType.Fatal);
									}
								}
							}
							catch
							{
								// no-op
							}

							try
							{
								bool canAddFields = false;
								if (workspace.TryGetCanAddField(out canAddFields))
								{
									if (!canAddFields)
									{
										result.AddError(Resources.LocalizedString256, XtErrorType.Fatal);
									}
								}
							}
							catch
							{
								// no-op
							}
						}

						// Reached for every input that resolved to a source, including ones that
						// already got a permission error above.
						XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);

						break;
					}

				case FieldsParamName:
					{
						// Without a layer the field names have nothing to be checked against, so
						// validation returns early.
						if (((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).Layer == null)
						{
							return result;
						}

						var parameter = (XtParametersParameter<GeometryParameter>)param;

						// An empty selection is accepted here with no error.
						if (parameter.SelectedParameters.Count == 0)
						{
							break;
						}

						var inputFeatures = GetTableOrWorkspace(((XtFeatureLayerParameter)parameters[InputFeaturesParamName]));
						var inWorkspace = inputFeatures as IWorkspace;
						var inTable = inputFeatures as ITable;

						// Exactly one of the table and workspace wrappers is non-null when the
						// input resolved, matching what GetTableOrWorkspace returned.
						var table = (inTable != null ? XtAoFactory.Instance.ConstructXtTable(inTable) : null);

						return XtParameterValidator.ValidateParametersParameter(
							parameter, table,
							(inWorkspace != null ? XtAoFactory.Instance.ConstructXtWorkspace(inWorkspace) : null),
							null, ValidationDatasetType.Input, null, false);
					}

				case OutputSpatialReferenceParamName: // When using SoldeVikGPCoordinateSystemParameter
					{
						var outsrParameter = (XtCoordinateSystemParameter)param;

						if (!outsrParameter.IsEmpty)
						{
							var value = outsrParameter.CoordinateSystem;

							if (value == null)
							{
								break;
							}

							// Only projected or other non-geographic systems are accepted as the
							// output spatial reference.
							if (value.SpatialReferenceType == XtSpatialReferenceType.Geographic)
							{
								result.AddError(Resources.LocalizedString212, XtErrorType.Fatal);
							}
						}

						break;
					}
			}

			return result;

			#endregion
		}

		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
			#region Intialization

			var inputFeaturesParam = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
			var lengthsFiedNameParam = (XtParametersParameter<GeometryParameter>)parameters[FieldsParamName];
			var outputUnitsParam = (XtEnumValueParameter<Units>)parameters[OutputUnitsParamName];
			var outputSRParam = (XtCoordinateSystemParameter)parameters[OutputSpatialReferenceParamName];
			var unknownSpatialRefUnitsParam = (XtEnumValueParameter<Units>)parameters[UnknownSpatialRefUnitsParamName];
			var measurementTypeParam = (XtEnumValueParameter<MeasurementType>)parameters[MeasurementTypeParamName];

			ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParam, Name);
			ParameterStatistics.WriteSelectedParameterNames(Name, lengthsFiedNameParam);
			ParameterStatistics.WriteEnumValue(measurementTypeParam, Name, StatisticsPropertyType.MeasurementType);
			ParameterStatistics.WriteEnumValue(outputUnitsParam, Name, StatisticsPropertyType.OutputUnits);

			#endregion

			#region Parameters acquisition

			var layer = inputFeaturesParam.FeatureLayer;
			var fieldsParameter = lengthsFiedNameParam.SelectedParameters;
			// The cast goes by numeric value from MeasurementType to LengthMeasurementType; an
			// empty parameter yields the value 0.
			var mt = (LengthMeasurementType)(measurementTypeParam.IsEmpty ? 0 : measurementTypeParam.Value);

			#endregion

			#region Units determination

			IUnit outputUnits = null;
			IUnit unknownSpatialRefUnits = null;
			IUnit selectedUnits = null;

			// Units.Unknown is treated the same as no selection, leaving selectedUnits null.
			if (!outputUnitsParam.IsEmpty && outputUnitsParam.Value != Units.Unknown)
			{
				selectedUnits = Localization2.UnitConverter.CreateUnit(outputUnitsParam.Value);
			}

			var validSRFromInputGeoDataset = GetValidCoordinateSystem(layer);
			// Null when the parameter is empty; IsNullOrUnknown is then used on it below.
			var outputSRFromParameter = outputSRParam.IsEmpty ? null : (ISpatialReference)outputSRParam.CoordinateSystem.OriginalObject;

			// Getting output and calculation spatial references
			if (validSRFromInputGeoDataset is IGeographicCoordinateSystem || validSRFromInputGeoDataset is IProjectedCoordinateSystem)
			{
				// Prefers the chosen output spatial reference's unit and falls back to the input's
				// when none is chosen or it is unknown.
				var outputFeaturesGeoDatasetUnits = (outputSRFromParameter.IsNullOrUnknown() ? validSRFromInputGeoDataset : outputSRFromParameter).GetUnit();

				// Units are passed to the calculator only when conversion is needed. With an input
				// in meters (factor 1) and feet selected (factor 0.3048), outputUnits becomes
				// meters and unknownSpatialRefUnits becomes feet. With meters selected and no
				// acres or hectares requested, both stay null.
				if ((outputFeaturesGeoDatasetUnits != null
					&& selectedUnits != null
					&& outputFeaturesGeoDatasetUnits.ConversionFactor != selectedUnits.ConversionFactor)
					|| fieldsParameter.ContainsKey(GeometryParameter.Acres) || fieldsParameter.ContainsKey(GeometryParameter.Hectares))
				{
					outputUnits = outputFeaturesGeoDatasetUnits;
					unknownSpatialRefUnits = selectedUnits;
				}
			}
			else
			{
				// With no usable spatial reference, the source units come from the
				// unknown_sr_units parameter, and Unknown there means none.
				var value = unknownSpatialRefUnitsParam.Value;
				outputUnits = value != Units.Unknown ? Localization2.UnitConverter.CreateUnit(value) : null;

				unknownSpatialRefUnits = selectedUnits;

				if (outputSRFromParameter.IsNullOrUnknown())
				{
					// Warns when neither the input nor the output parameter supplies a spatial
					// reference.
					ReportWarningMessage(Resources.LocalizedText193, gpMessages);
				}
			}

			#endregion

			#region Configure output fields

			UnitConvertingCalculator geomEngine = null;

			// Check Shape type
			var shapeType = layer.GetShapeType();
			var table = layer as IAttributeTable;
			// Selected features are used only when the layer has a selection and the parameter and
			// environment allow selected objects.
			var useSelection = layer.HasSelection() && inputFeaturesParam.CanUseSelectedObjects(gpEnvManager);

			ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParam, Name, useSelection);

			if (shapeType == esriGeometryType.esriGeometryPolyline)
			{
				// Polylines only take the Length field; for polygons Perimeter goes into
				// LengthFieldName along with the area fields. Unselected fields get null names
				// from GetFieldName.
				geomEngine = new LicensedLengthCalculator(table, useSelection)
				{
					LengthFieldName = GetFieldName(fieldsParameter, GeometryParameter.Length)
				};
			}
			else if (shapeType == esriGeometryType.esriGeometryPolygon)
			{
				geomEngine = new MeasurementFieldsCalculator(table, useSelection)
				{
					LengthFieldName = GetFieldName(fieldsParameter, GeometryParameter.Perimeter),
					AreaFieldName = GetFieldName(fieldsParameter, GeometryParameter.Area),
					AcreFieldName = GetFieldName(fieldsParameter, GeometryParameter.Acres),
					HectareFieldName = GetFieldName(fieldsParameter, GeometryParameter.Hectares),
					UseSurveyAcres = this.USSurveyAcre
				};
			}

			// LoadOnlyMode is turned off for feature classes in any relationship class, and for
			// dimension feature classes in a file geodatabase.
			var shapeOwnership = true;
			var featureClass = layer.FeatureClass;

			if (featureClass.get_RelationshipClasses(esriRelRole.esriRelRoleAny).AsEnumerable().Any()
				|| (featureClass.FeatureType == esriFeatureType.esriFTDimension
					&& ((IDataset)featureClass).Workspace.IsFileGdbWorkspace()))
			{
				shapeOwnership = false;
			}

			geomEngine.LoadOnlyMode = shapeOwnership;
			// The names cross over: the user's selected units become the calculator's OutputUnit,
			// and the dataset units chosen above become its SourceUnit.
			geomEngine.OutputUnit = unknownSpatialRefUnits;
			geomEngine.LengthMeasurement = mt;
			geomEngine.SourceUnit = outputUnits;
			// A separate calculation spatial reference is set only when both the input and the
			// chosen output references are known.
			geomEngine.SpatialReference = (!validSRFromInputGeoDataset.IsNullOrUnknown() &&
												 !outputSRFromParameter.IsNullOrUnknown())
				? outputSRFromParameter
				: null;

			#endregion

			#region Calculate

			// Cancellation comes from the tracker when one is supplied; otherwise the run is given
			// no cancel handle.
			geomEngine.Run(tracker != null ? tracker.TrackCancel : null, null);

			#endregion
		}

		/**********************************************************************************
		** Customization
		***********************************************************************************/

		public sealed class LengthFieldConfig
		{
			/// <summary>
			/// A field is added by default, under the default name shown in its FieldName
			/// attribute.
			/// </summary>
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }

			[XtCustomizableProperty(LengthDefaultFieldName)]
			public string FieldName { get; set; }
		}

		public sealed class PerimeterFieldConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }

			[XtCustomizableProperty(PerimeterDefaultFieldName)]
			public string FieldName { get; set; }
		}

		public sealed class AreaFieldConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }

			[XtCustomizableProperty(AreaDefaultFieldName)]
			public string FieldName { get; set; }
		}

		public sealed class AcresFieldConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }

			[XtCustomizableProperty(AcresDefaultFieldName)]
			public string FieldName { get; set; }
		}

		public sealed class HectaresFieldConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }

			[XtCustomizableProperty(HectaresDefaultFieldName)]
			public string FieldName { get; set; }
		}

		/**********************************************************************************
		** Parameters persistence
		***********************************************************************************/

		public override void SaveParametersState(IXtParameters parameters)
		{
			#region Implementation

			// The base state is saved before the tool-specific values below.
			base.SaveParametersState(parameters);

			var unknownSpatialRefBoxParam = (XtEnumValueParameter<Units>)parameters[UnknownSpatialRefUnitsParamName];
			var measurementTypeParam = (XtEnumValueParameter<MeasurementType>)parameters[MeasurementTypeParamName];
			var selectedParams = ((XtParametersParameter<GeometryParameter>)parameters[FieldsParamName]).SelectedParameters;

			// DefaultOutputUnits is taken from the unknown spatial reference units parameter, the
			// same one LoadParametersState writes it back to.
			DefaultOutputUnits = unknownSpatialRefBoxParam.Value;
			MeasurementType = measurementTypeParam.Value;

			// Each config is created on first save so the assignments below never hit null.
			if (LengthField == null)
			{
				LengthField = new LengthFieldConfig();
			}

			if (PerimeterField == null)
			{
				PerimeterField = new PerimeterFieldConfig();
			}

			if (AreaField == null)
			{
				AreaField = new AreaFieldConfig();
			}

			if (AcresField == null)
			{
				AcresField = new AcresFieldConfig();
			}

			if (HectaresField == null)
			{
				HectaresField = new HectaresFieldConfig();
			}

			string s;
			bool b;

			// Add records whether the field was selected; FieldName is overwritten only when it
			// was, so an unselected field keeps its earlier name.
			LengthField.Add = b = selectedParams.TryGetValue(GeometryParameter.Length, out s);
			if (b) LengthField.FieldName = s;

			PerimeterField.Add = b = selectedParams.TryGetValue(GeometryParameter.Perimeter, out s);
			if (b) PerimeterField.FieldName = s;

			AreaField.Add = b = selectedParams.TryGetValue(GeometryParameter.Area, out s);
			if (b) AreaField.FieldName = s;

			AcresField.Add = b = selectedParams.TryGetValue(GeometryParameter.Acres, out s);
			if (b) AcresField.FieldName = s;

			HectaresField.Add = b = selectedParams.TryGetValue(GeometryParameter.Hectares, out s);
			if (b) HectaresField.FieldName = s;

			#endregion
		}

		public override void LoadParametersState(IXtParameters parameters)
		{
			#region Implementation

			// Units and measurement type are restored before the null check below, so they apply
			// even when the field configs were never saved.
			base.LoadParametersState(parameters);

			((XtEnumValueParameter<Units>)parameters[UnknownSpatialRefUnitsParamName]).Value = DefaultOutputUnits;
			((XtEnumValueParameter<MeasurementType>)parameters[MeasurementTypeParamName]).Value = MeasurementType;

			var parameter = ((XtParametersParameter<GeometryParameter>)parameters[FieldsParamName]);

			var descriptions = parameter.Descriptions;

			// Before the first save the field configs are null, so the parameter keeps its own
			// default field names and selection.
			if (LengthField == null || PerimeterField == null || AreaField == null
				|| AcresField == null || HectaresField == null)
			{
				return;
			}

			foreach (var pair in new Dictionary<GeometryParameter, string>
			{
				{GeometryParameter.Length, LengthField.FieldName},
				{GeometryParameter.Perimeter, PerimeterField.FieldName},
				{GeometryParameter.Area, AreaField.FieldName},
				{GeometryParameter.Acres, AcresField.FieldName},
				{GeometryParameter.Hectares, HectaresField.FieldName}
			})
			{
				// Every geometry parameter key must be present in Descriptions, or the indexer
				// fails.
				descriptions[pair.Key].DefaultFieldName = pair.Value;
			}

			// Only parameters whose Add flag is true end up selected.
			parameter.SelectedParametersKeys = new Dictionary<GeometryParameter, bool>
			{
				{GeometryParameter.Length, LengthField.Add},
				{GeometryParameter.Perimeter, PerimeterField.Add},
				{GeometryParameter.Area, AreaField.Add},
				{GeometryParameter.Acres, AcresField.Add},
				{GeometryParameter.Hectares, HectaresField.Add}
			}.Where(p => p.Value).Select(p => p.Key);

			#endregion
		}

		/**********************************************************************************
		** Helper methods
		***********************************************************************************/

		private string GetFieldName(IDictionary<GeometryParameter, string> parameters, GeometryParameter geometryParameter)
		{
			#region Implementation

			// Returns null when the parameter is not among the selected fields, because
			// TryGetValue leaves fieldName at its default.
			string fieldName;

			parameters.TryGetValue(geometryParameter, out fieldName);

			return fieldName;

			#endregion
		}

		private static IField CreateField(string name)
		{
			#region Implementation

			// Builds an editable, nullable, optional double field whose alias equals its name.
			var field = new FieldClass
			{
				AliasName = name,
				Editable = true,
				IsNullable = true,
				Name = name,
				Required = false,
				Type = esriFieldType.esriFieldTypeDouble
			};
			return field;

			#endregion
		}

		/// <summary>
		/// Tries to get valid co ordinate system from an specified layer.
		/// </summary>
		/// <param name="layer">The layer to get the co ordinate system from.</param>
		private static ISpatialReference GetValidCoordinateSystem(IFeatureLayer layer)
		{
			#region Implementation

			// The layer's own spatial reference wins, and the feature class's is the fallback. For
			// example, a layer with an unknown reference over a feature class in a projected
			// system returns the projected one; if both are null or unknown, null is returned.
			IGeoDataset geoDataset = null;

			if (layer != null)
			{
				geoDataset = layer as IGeoDataset;

				if (geoDataset != null)
				{
					ISpatialReference outputSpatialReferenceGDS;

					if (!(outputSpatialReferenceGDS = geoDataset.SpatialReference).IsNullOrUnknown())
					{
						return outputSpatialReferenceGDS;
					}
				}

				geoDataset = layer.FeatureClass as IGeoDataset;

				if (geoDataset != null)
				{
					ISpatialReference outputSpatialReferenceFC;

					if (!(outputSpatialReferenceFC = geoDataset.SpatialReference).IsNullOrUnknown())
					{
						return outputSpatialReferenceFC;
					}
				}
			}

			return null;

			#endregion
		}

		/// <summary>
		/// Get the Parameter data source as table or workspace
		/// </summary>
		/// <param name="inFeatures">The parameter to get the dataset from</param>
		/// <returns>The table or workspace from the feature layer parameter</returns>
		internal static IDataset GetTableOrWorkspace(XtFeatureLayerParameter inFeatures)
		{
			#region Implementation

			try
			{
				var layer = inFeatures.GpParameter.GpValue;

				// An empty or missing value yields null, which makes callers skip validation of
				// the source.
				if (layer == null || layer.IsEmpty())
				{
					return null;
				}

				if (XtGpUtilities.GpUtilities.Exists(layer))
				{
					// For an existing dataset the layer's display table is unwrapped to its source
					// table, so joined layers report their underlying dataset.
					return ((IDisplayTable)inFeatures.FeatureLayer).DisplayTable.GetSourceTable() as IDataset;
				}

				string tableName;
				IWorkspace workspace;
				IFeatureDataset datasetFeature;

				// For a path that does not exist yet, only the workspace part is used, and callers
				// then receive a workspace rather than a table.
				XtGpUtilities.ParseTableOrFeatureClassPath(
					layer.GetAsText(),
					out tableName,
					out workspace,
					out datasetFeature);

				return workspace as IDataset;
			}
			catch (Exception)
			{
				//no-op
			}

			return null;

			#endregion
		}
	}
}
