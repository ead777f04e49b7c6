/*
 * Implements a geoprocessing tool that builds polygon features from a polyline layer.
 * ConstructParameters declares the parameters, keyed by the name constants, and
 * ValidateParameterInternal checks them one at a time. UpdateParameters fills a default output
 * path and turns the order-by field on only for the classifying algorithm. Execute reads the
 * parameters into a Polylines2PolygonParams and runs PolylinesToPolygonsTool. For the classifying
 * algorithm with no order field, it then reports intersection points, either as a warning or as
 * markers drawn on the map. The Algorithm property carries the chosen algorithm between
 * SaveParametersState and LoadParametersState.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.PolylinesToPolygons
{
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	public sealed class XtPolylines2PolygonsTool : XtBaseTool
	{
		/// <summary>
		/// Tool name passed to GenerateDefaultOutputValue to build the default output path; it
		/// holds the same text the constructor passes to the base class.
		/// </summary>
		public const string ToolNameToGenerateDefaultPath = "PolygonsFromPolylines";

		/// <summary>
		/// The parameter name constants are the keys into IXtParameters and the cases of the
		/// validation switch, so each must match the name given to its parameter in
		/// ConstructParameters.
		/// </summary>
		public const string InputFeaturesParamName = "in_features";

		public const string OutputFeatureClassParamName = "out_feature_class";

		public const string GroupByFieldParamName = "group_by_field";

		public const string PolygonAlgorithmParamName = "polygon_alg";

		public const string OrderByFieldParamName = "order_by_field";

		public const string ToleranceParamName = "tolerance";

		public const string LabelPointFeaturesParamName = "label_point_features";

		/// <summary>
		/// Starts as true and keeps the result of the previous call, so when a lookup in
		/// CanBeExecutedInBackground throws, that stored value is returned.
		/// </summary>
		private bool? _canBeExecutedInBackground = true;

		/// <summary>
		/// Persisted choice of algorithm: SaveParametersState copies the parameter's value here and
		/// LoadParametersState writes it back.
		/// </summary>
		[XtCustomizableProperty(PolygonBuildingAlgorithm.ClassifyPolygonsIntoIslandsOverlapsAndLakes)]
		public PolygonBuildingAlgorithm Algorithm { get; set; }

		public XtPolylines2PolygonsTool() : base("PolygonsFromPolylines", Resources.LocalizedText263) { }

		/// <summary>
		/// Returns false when the input feature class or the output workspace is a personal
		/// geodatabase. Any exception is swallowed, for example when the input layer is not set
		/// yet.
		/// </summary>
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			try
			{
				// Disable background processing if a feature layer is based on personal geodatabase
				if (((IDataset)((XtFeatureLayerParameter) parameters[InputFeaturesParamName]).FeatureLayer.FeatureClass).Workspace.IsPersonalGdbWorkspace())
				{
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}

				// The "as" cast yields null when the output parameter is another type; the
				// NullReferenceException that follows lands in the empty catch, and the stored
				// flag is returned.
				SoldeVikGPFeatureClassParameter resultPath = parameters[OutputFeatureClassParamName].GpParameter as SoldeVikGPFeatureClassParameter;
				_canBeExecutedInBackground = !resultPath.Workspace.IsPersonalGdbWorkspace();
			}
			catch (Exception)
			{
			}
			return _canBeExecutedInBackground.GetValueOrDefault();
		}

		public override IXtParameters ConstructParameters()
		{
			var parameters = new XtParameters();

			var inputLayer = new XtFeatureLayerParameter(Name, InputFeaturesParamName, XtParameterType.Required, XtParameterDirection.Input)
			{
				SupportedGeometryTypes = XtGeometryType.Polyline
			};
			parameters.Add(inputLayer);

			// Output must be a simple polygon feature class; CloneDependency makes its schema
			// derive from the input layer it depends on.
			var outputFeatureClass = new XtFeatureClassParameter(Name, OutputFeatureClassParamName, XtParameterType.Required, XtParameterDirection.Output);
			outputFeatureClass.GpParameterEdit.Schema = new GPFeatureSchemaClass
			{
				CloneDependency = true,
				GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
				GeometryType = esriGeometryType.esriGeometryPolygon,
				FeatureType = esriFeatureType.esriFTSimple,
				FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
			};
			outputFeatureClass.AddDependency(inputLayer, false);
			parameters.Add(outputFeatureClass);

			var groupBy = new XtFieldParameter(Name, GroupByFieldParamName, XtParameterType.Optional, XtParameterDirection.Input);
			// Group-by accepts OID, numeric, string and date fields of the input layer; order-by
			// uses the same list below.
			groupBy.AddFilters(new[] { XtFieldType.OID, XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double, XtFieldType.String, XtFieldType.Date });
			groupBy.AddDependency(inputLayer, false);
			parameters.Add(groupBy);

			// Defaults to the classifying algorithm, which is also the only setting that enables
			// order-by in UpdateParameters.
			var classifier = new XtEnumValueParameter<PolygonBuildingAlgorithm>(Name, PolygonAlgorithmParamName, XtParameterType.Required, XtParameterDirection.Input, null)
			{
				Value = PolygonBuildingAlgorithm.ClassifyPolygonsIntoIslandsOverlapsAndLakes
			};
			parameters.Add(classifier);

			var orderBy = new XtFieldParameter(Name, OrderByFieldParamName, XtParameterType.Optional, XtParameterDirection.Input);
			orderBy.AddFilters(new[] { XtFieldType.OID, XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double, XtFieldType.String, XtFieldType.Date });
			orderBy.AddDependency(inputLayer, false);
			parameters.Add(orderBy);

			parameters.Add(new XtLengthValueParameter(Name, ToleranceParamName, XtParameterType.Optional, XtParameterDirection.Input));

			var labelPoints = new XtFeatureLayerParameter(Name, LabelPointFeaturesParamName, XtParameterType.Optional, XtParameterDirection.Input)
			{
				SupportedGeometryTypes = XtGeometryType.Point
			};
			parameters.Add(labelPoints);

			return parameters;
		}

		/// <summary>
		/// Validates only the parameter named in param and adds errors or warnings to result, which
		/// is returned.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			switch (param.Name)
			{
				case InputFeaturesParamName:
					XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
					break;
				case OutputFeatureClassParamName:
					// Reports an error when the output is the same dataset as the input.
					if (!XtGpUtilities.ValidateInputNotOutput(parameters[InputFeaturesParamName], parameters[OutputFeatureClassParamName]))
					{
						result.AddError(Resources.LocalizedText209, XtErrorType.ParametersCollisionError);
					}

					var massPath = param as IXtDataSourceParameter;
					XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, massPath);
					// The existence notice is shown only for calls not made from the GP tool,
					// using the runner's overwrite setting.
					if (!invokedFromGpTool)
					{
						XtParameterValidator.NotifyIfDatasetExists(result, massPath, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
					}
					break;
				// Group-by and order-by share one check: an empty field is skipped, and a chosen
				// field must exist in the current input layer.
				case GroupByFieldParamName: //don't break
				case OrderByFieldParamName:
					var textParam = param as XtFieldParameter;
					if (textParam.IsEmpty)
					{
						break;
					}

					var existingField = textParam.SelectedField;
					if (!XtGpUtilities.FieldExists(parameters[InputFeaturesParamName], existingField))
					{
						result.AddError(string.Format(Resources.LocalizedString112, existingField.Name), XtErrorType.ParametersCollisionError);
					}
					break;
				case LabelPointFeaturesParamName:
					var labelLayer = param as XtFeatureLayerParameter;
					if (labelLayer == null || labelLayer.IsEmpty)
					{
						break;
					}

					// Warns when the label layer's display field name cannot be found in that
					// layer's fields; an empty or missing label layer gets no check.
					var oid1 = labelLayer.FeatureLayer.DisplayField;
					if (((ITable)labelLayer.FeatureLayer).Fields.FindField(oid1) >= 0)
					{
						break;
					}

					result.AddWarning(string.Format(Resources.LocalizedString222), XtWarningType.GpWarning);
					break;
			}
			return result;
		}

		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
		{
			base.UpdateParameters(parameters, gpEnvManager);

			// Fills a default output path named from ToolNameToGenerateDefaultPath and the input
			// layer.
			XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, ToolNameToGenerateDefaultPath, parameters[OutputFeatureClassParamName], parameters[InputFeaturesParamName], false, false, false);

			// Remove extension (*.shp) on update to avoid geodatabase error 999999 (ERROR [000524] Object non-existent (deleted?)).
			// Geoprocessing framework internally adds extension at runtime.
			XtGpUtilities.UpdateOutputFileExtension(parameters[OutputFeatureClassParamName], XtDatasetType.FeatureClass);

			var orderByField = parameters[OrderByFieldParamName] as XtFieldParameter;
			var classifier = (XtEnumValueParameter<PolygonBuildingAlgorithm>) parameters[PolygonAlgorithmParamName];
			// Order-by is enabled only for ClassifyPolygonsIntoIslandsOverlapsAndLakes. When it is
			// disabled, its text is cleared, so Execute sees a blank field name and UseOrder
			// becomes false.
			orderByField.Enabled = classifier.Value == PolygonBuildingAlgorithm.ClassifyPolygonsIntoIslandsOverlapsAndLakes;

			var enabled = orderByField.Enabled;
			if (!enabled)
			{
				orderByField.ValueAsText = string.Empty;
			}
		}

		/// <summary>
		/// Reads the parameters, writes usage statistics, checks for overwrite, runs the engine and
		/// then optionally reports intersection issues.
		/// </summary>
		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
			var inputLayerGp = (XtFeatureLayerParameter) parameters[InputFeaturesParamName];
			var inputLayer = inputLayerGp.FeatureLayer;
			// The selection is used only when the parameter allows it, the layer exists and it has
			// selected features.
			var useSelection = inputLayerGp.CanUseSelectedObjects(gpEnvManager) && inputLayer != null && inputLayer.HasSelection();

			var groupBy = ((XtFieldParameter) parameters[GroupByFieldParamName]).SelectedField;

			var tolerance = (XtLengthValueParameter) parameters[ToleranceParamName];
			var toleranceValueGp = tolerance.GpParameter;
			ParameterStatistics.WriteToleranceUnits(tolerance, Name);

			var outputFeatureClass = (XtFeatureClassParameter) parameters[OutputFeatureClassParamName];
			var outputFCByParamValue = outputFeatureClass.GpParameter;
			ParameterStatistics.WriteFeatureLayerInput(inputLayerGp, Name);
			ParameterStatistics.WriteFeatureLayerInputCount(inputLayerGp, Name, useSelection);
			ParameterStatistics.WriteFeatureClassInput(outputFeatureClass, Name);

			// The output goes into the target feature dataset when there is one, otherwise
			// straight into the workspace.
			var geoDataset = outputFCByParamValue.FeatureDataset;
			if (geoDataset == null)
			{
				geoDataset = outputFCByParamValue.Workspace as IDataset;
			}
			var outputName = outputFCByParamValue.FeatureClassName;
			var outputStorage = new OutputStorage();
			outputStorage.InitFromGpTool(geoDataset, outputName);

			var polygonAlgorithm = ((XtEnumValueParameter<PolygonBuildingAlgorithm>) parameters[PolygonAlgorithmParamName]).Value;
			var orderField = ((XtFieldParameter) parameters[OrderByFieldParamName]).SelectedFieldName;

			var labelPoints = (XtFeatureLayerParameter) parameters[LabelPointFeaturesParamName];
			if (!labelPoints.IsEmpty && labelPoints.FeatureLayer != null)
			{
				ParameterStatistics.WriteFeatureLayerLabel(labelPoints, Name);
				ParameterStatistics.WriteFeatureLayerDestinationCount(labelPoints, Name, false);
			}

			// UseGroup, UseOrder and UseLabelPoint each turn on only when their optional parameter
			// has a value; GroupFields stays null without a group field.
			var engineParams = new Polylines2PolygonParams
			{
				InputLayer = inputLayer,
				UseSelected = useSelection,
				OutputStorage = outputStorage,
				AddToCurrentMap = true,
				UseGroup = groupBy != null,
				GroupFields = groupBy != null ? new IXtField[] {groupBy} : null,
				Tolerance = new Tolerance() {Units = toleranceValueGp.Units, Value = toleranceValueGp.Value},
				PolygonAlgorithm = polygonAlgorithm,
				UseOrder = !string.IsNullOrWhiteSpace(orderField),
				OrderFieldName = orderField,
				UseLabelPoint = (labelPoints.Layer != null),
				LabelPointLayer = labelPoints.Layer?.OriginalObject as IFeatureLayer
			};

			// Stops with an error before the engine runs when OverwriteDataset returns false; with
			// no gpEnvManager, overwriting is passed as allowed.
			if (!XtGpUtilities.OverwriteDataset(((SoldeVikGPParameterBase)outputFCByParamValue).GpParameter.Value, gpEnvManager == null || gpEnvManager.OverwriteOutput))
			{
				ReportErrorMessage(string.Format(Resources.LocalizedString334, outputFeatureClass.ValueAsText), gpMessages);
				return;
			}
			var engine = new PolylinesToPolygonsTool(engineParams);
			ReadOnlyCollection<string> outputNames;
			engine.CreateOutputFeatureClass(tracker != null ? tracker.TrackCancel : null, out outputNames);

			// Intersection issues are searched only for the classifying algorithm and only when no
			// order field is used.
			if (polygonAlgorithm != PolygonBuildingAlgorithm.ClassifyPolygonsIntoIslandsOverlapsAndLakes || engine.Parameters.UseOrder)
			{
				return;
			}

			// Add issue markers if there are any
			var issues = engine.FindIntersections(tracker != null ? tracker.TrackCancel : null);
			if (issues.Count <= 0)
			{
				return;
			}

			// When IsNotExcludedProcess is true or the input is not a map layer, only the warning
			// with the issue count is given; otherwise markers are also drawn on the map.
			if (ToolMessageFiles.IsNotExcludedProcess() || !inputLayerGp.Layer.IsMapLayer)
			{
				ReportWarningMessage(string.Format(Resources.ResourceText063, issues.Count), gpMessages);
				return;
			}

			ReportWarningMessage(string.Format(Resources.ResourceText073, issues.Count), gpMessages);

			var map = XtGpUtilities.GpUtilities.GetMap();
			if (map == null)
			{
				return;
			}

			var spatialReference = map.SpatialReference;

			// Ensure proper spatial reference of point issues
			if (!((IClone)issues[0].SpatialReference).IsEqual((IClone)spatialReference))
			{
				issues.ForEach(it => it.Project(spatialReference));
			}

			var av = (IActiveView)map;
			GeoHelpers.AddPointMarkers(av.GraphicsContainer, issues);
			// Redraws only the graphics phase, so the new markers appear without a full refresh.
			av.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
		}

		/// <summary>
		/// Runs after the base load, so the saved Algorithm value overrides whatever value the
		/// algorithm parameter had.
		/// </summary>
		public override void LoadParametersState(IXtParameters parameters)
		{
			base.LoadParametersState(parameters);
			((XtEnumValueParameter<PolygonBuildingAlgorithm>) parameters[PolygonAlgorithmParamName]).Value = Algorithm;
		}

		public override void SaveParametersState(IXtParameters parameters)
		{
			base.SaveParametersState(parameters);
			var classifier = (XtEnumValueParameter<PolygonBuildingAlgorithm>)parameters[PolygonAlgorithmParamName];
			Algorithm = classifier.Value;
		}
	}
}
