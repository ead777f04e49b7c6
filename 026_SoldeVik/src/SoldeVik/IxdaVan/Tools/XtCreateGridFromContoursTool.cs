/*
 * Sets up a geoprocessing tool that takes polyline features with a numeric value field and hands
 * them to a ContourRasterBuilder, which writes a raster dataset, optionally limited by a polygon
 * mask layer. ConstructParameters creates five parameters: input lines, value field, cell size,
 * mask and output raster. UpdateParameters proposes a cell size from the layers' extent,
 * ValidateParameterInternal checks each parameter in turn, and Execute records statistics, checks
 * for overwrite and mask overlap, then runs the builder. Every method finds parameters by their
 * localized resource labels, so those labels must stay the same across all of them.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
	class XtCreateGridFromContoursTool : XtBaseTool
	{
		/// <summary>
		/// Prefix used for both output raster statistics entries in StatisticsPropertyPrefixes.
		/// </summary>
		private const string OutputRasterPrefix = "OutputRaster";
		
		/// <summary>
		/// Default 10, allowed range 0 to 100; Execute passes it to the builder as BufferPercent.
		/// </summary>
		[XtCustomizableProperty(10, Min = 0, Max = 100)]
		public int MaskBufferSize { get; set; }

		/// <summary>
		/// Default 256, minimum 1; the constructor combines it with the interpolator limit to get
		/// _gridResolution.
		/// </summary>
		[XtCustomizableProperty(256, Min = 1)]
		public int MinGridSize { get; set; }
		
		/// <summary>
		/// Restricted to three formats; UpdateParameters applies the chosen one as the default
		/// raster extension before proposing an output name.
		/// </summary>
		[XtCustomizableProperty(
			XtRasterType.Tiff, 
			Values = new object[] { XtRasterType.Tiff, XtRasterType.Img, XtRasterType.Crf })]
		public XtRasterType RasterType { get; set; }

		/// <summary>
		/// Execute merges this map into the statistics catalog under the tool name, so raster width
		/// and height are stored under the OutputRaster prefix.
		/// </summary>
		private static readonly Dictionary<StatisticsPropertyType, string> StatisticsPropertyPrefixes =
			new Dictionary<StatisticsPropertyType, string>
				{
					{ StatisticsPropertyType.RasterWidth,  OutputRasterPrefix },
					{ StatisticsPropertyType.RasterHeight, OutputRasterPrefix}
				};

		/// <summary>
		/// Number of cells along the shorter side of the extent, used as the divisor when
		/// UpdateParameters proposes a cell size.
		/// </summary>
		private readonly int _gridResolution;
		private HashSet<double> _calculatedCellSizeValues = new HashSet<double>();

		public XtCreateGridFromContoursTool()
			: base(
				"Create Grid From Contours",
				Resources.LocalizedText303)
		{
			// The divisor is whatever value MinGridSize holds when the constructor runs, capped by
			// this limit and never below 2. For example, 256 with a limit of 1000 gives 256, and a
			// limit of 1 gives 2.
			var defaultGridResolution = LayerInterpolator.GetMaxInt();
			_gridResolution = Math.Max(
				Math.Min(MinGridSize, defaultGridResolution), 
				2);
		}

		/// <summary>
		/// The order of the Add calls below sets the order of the parameters in the tool.
		/// </summary>
		public override IXtParameters ConstructParameters()
		{
			var parameters = new XtParameters();

			var inputSeaLandLayerParameter = new XtFeatureLayerParameter(
				Name,
				Resources.CreateGridFromContoursInputContoursLabel,
				XtParameterType.Required,
				XtParameterDirection.Input) { SupportedGeometryTypes = XtGeometryType.Polyline };

			var valueFieldParameter = new XtFieldParameter(
				Name,
				Resources.CreateGridFromContoursValueFieldLabel,
				XtParameterType.Required,
				XtParameterDirection.Input);

			// Only numeric field types can be chosen, because the field supplies the values for
			// the grid.
			valueFieldParameter.AddFilters(new[]
				{
					XtFieldType.SmallInteger,
					XtFieldType.Integer,
					XtFieldType.Single,
					XtFieldType.Double
				});
			// The field list depends on the chosen input layer; the cell size and output
			// parameters depend on it too.
			valueFieldParameter.AddDependency(inputSeaLandLayerParameter);

			var cellSizeParameter = new XtDoubleValueParameter(
				Name,
				Resources.CreateGridFromContoursCellSizeParameterLabel,
				XtParameterType.Required,
				XtParameterDirection.Input)
				{
					Minimum = double.MinValue
				};

			cellSizeParameter.AddDependency(inputSeaLandLayerParameter);

			var maskLayerParameter = new XtFeatureLayerParameter(
				Name,
				Resources.CreateGridFromContoursMaskLayerLabel,
				XtParameterType.Optional,
				XtParameterDirection.Input)
			{
				SupportedGeometryTypes = XtGeometryType.Polygon
			};

			// The output is typed as a raster dataset, and its schema is set to a raster schema
			// before the dependency is added.
			var outputGridParameter = new XtRasterDatasetParameter(
				Name,
				Resources.CreateGridFromContoursOutputGridParameterLabel,
				XtParameterType.Required,
				XtParameterDirection.Output);
			((IGPParameterEdit3)outputGridParameter.GpParameter.GpParameter).Schema = new GPRasterSchemaClass
				{
					RasterFormatRule = (esriGPSchemaRasterFormatType)1,
					RasterRule = (esriGPSchemaRasterType)0
				};
			outputGridParameter.AddDependency(inputSeaLandLayerParameter);

			parameters.Add(inputSeaLandLayerParameter);
			parameters.Add(valueFieldParameter);
			parameters.Add(cellSizeParameter);
			parameters.Add(maskLayerParameter);
			parameters.Add(outputGridParameter);

			return parameters;
		}

		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
		{
			// The default extension and the proposed output name are set before the early returns,
			// so they are updated even when no input is chosen yet.
			base.UpdateParameters(parameters, gpEnvManager);

			XtGpUtilities.SetDefaultRasterExtension(RasterType);

			var inputSeaLandLayerParameter = (XtFeatureLayerParameter)parameters[Resources.CreateGridFromContoursInputContoursLabel];
			var maskLayerParameter = (XtFeatureLayerParameter)parameters[Resources.CreateGridFromContoursMaskLayerLabel];

			XtGpUtilities.GenerateDefaultOutputValue(
				gpEnvManager != null ? gpEnvManager.AoRef : null,
				Resources.CreateGridFromContoursOutputGridParameterLabel,
				parameters[Resources.CreateGridFromContoursOutputGridParameterLabel],
				inputSeaLandLayerParameter);

			if (inputSeaLandLayerParameter == null || inputSeaLandLayerParameter.IsEmpty)
			{
				return;
			}

			// Selected features count only when the environment allows selections, the user asked
			// for them and some exist; the same test is applied to the mask.
			var useInputSelection = inputSeaLandLayerParameter.CanUseSelectedObjects(gpEnvManager) &&
									inputSeaLandLayerParameter.UseSelectedObjects && inputSeaLandLayerParameter.HasSelectedObjects;

			var useMaskSelection = maskLayerParameter.CanUseSelectedObjects(gpEnvManager) &&
									maskLayerParameter.UseSelectedObjects && maskLayerParameter.HasSelectedObjects;

			var sourceLayer = inputSeaLandLayerParameter.Layer;
			var cellSizeParameter = (XtDoubleValueParameter)parameters[Resources.CreateGridFromContoursCellSizeParameterLabel];
			// A value the user has typed is never replaced by the computed default.
			if (cellSizeParameter.GpParameter.Altered)
			{
				return;
			}

			XtEnvelope extent = null;
			if (sourceLayer != null)
			{
				// The extent comes from the source layer or its selection, together with the mask
				// layer and its selection flag.
				extent = LayerInterpolator.ComputeLayerExtent(sourceLayer, useInputSelection, maskLayerParameter.Layer, useMaskSelection);
			}

			double? value = null;
			if (extent != null && !extent.IsEmpty)
			{
				// For example, an extent of 5000 by 3000 with a divisor of 256 gives 3000 / 256 ≈
				// 11.72, then clamped to the parameter's bounds.
				var cellSize = Math.Min(extent.Width, extent.Height) / _gridResolution;
				cellSize = Math.Max(cellSize, cellSizeParameter.Minimum);
				cellSize = Math.Min(cellSize, cellSizeParameter.Maximum);
				value = cellSize;
			}

			// With no extent, both the value and its spinner step are reset; the null value gives
			// 0, which maps to an interval of 0.001.
			cellSizeParameter.Value = value;
			cellSizeParameter.Interval = GetCellSizeInterval(value.GetValueOrDefault());
		}

		/// <summary>
		/// Picks the spinner step from the size of the value: 11.7 gives 1, 0.5 gives 0.1, 0.05
		/// gives 0.01, and 0.005 or anything not above 0.01 gives 0.001.
		/// </summary>
		private double GetCellSizeInterval(double cellSize)
		{
			if (cellSize > 1)
			{
				return 1;
			}

			if (cellSize > 0.1)
			{
				return 0.1;
			}

			if (cellSize > 0.01)
			{
				return 0.01;
			}

			return 0.001;
		}
		/// <summary>
		/// Validates only the parameter named in param, chosen by comparing its name with the
		/// resource labels; the helpers return an empty string when there is nothing to report.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(
			IXtValidationResult result,
			IXtParameter param,
			IXtParameters parameters,
			XtGpEnvManager gpEnvManager = null,
			bool invokedFromGpTool = false)
		{
			var paramName = param.Name;
			if (paramName == Resources.CreateGridFromContoursValueFieldLabel)
			{
				result.AddError(ValidateValueField(param, parameters));
				XtParameterValidator.WarnIfNoRecords(result, parameters[Resources.CreateGridFromContoursInputContoursLabel] as IXtDataSourceParameter);
			}
			else if (paramName == Resources.CreateGridFromContoursOutputGridParameterLabel)
			{
				XtParameterValidator.ValidateRasterDatasetParameter(param, result);
				result.AddError(ValidateOutputDataset(param, parameters));
				var outputParameter = param as IXtDataSourceParameter;
				XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParameter);
				if (!invokedFromGpTool)
				{
					// Whether an existing output is reported depends on the runner's
					// OverwriteOutput setting; this check is skipped when called from the
					// geoprocessing tool itself.
					XtParameterValidator.NotifyIfDatasetExists(result, outputParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
				}
			}
			else if (paramName == Resources.CreateGridFromContoursCellSizeParameterLabel)
			{
				result.AddError(ValidateCellSize(param, parameters));
			}
			else if (paramName == Resources.CreateGridFromContoursMaskLayerLabel)
			{
				XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
			}

			return result;
		}

		/// <summary>
		/// Returns an error only when a selected field name cannot be found in the input layer's
		/// fields. With no input, no field, no field list or an empty name, it returns nothing.
		/// </summary>
		private string ValidateValueField(IXtParameter valueFieldParam, IXtParameters parameters)
		{
			var param = (XtFeatureLayerParameter) parameters[Resources.CreateGridFromContoursInputContoursLabel];
			if (param.IsEmpty)
			{
				return string.Empty;
			}

			var valueField = ((XtFieldParameter)valueFieldParam).GpParameter.SelectedField;
			IFields fields;
			// The assignment inside the condition fetches the underlying IFields only after a
			// field is known to be selected.
			if (valueField == null ||
				(fields = param.Fields == null ? null : param.Fields.Bridge.OriginalObject as IFields) == null)
			{
				return string.Empty;
			}

			var fieldName = valueField.Name;
			if (string.IsNullOrEmpty(fieldName))
			{
				return string.Empty;
			}

			if (fields.FindField(fieldName) < 0)
			{
				return Resources.LocalizedText034;
			}

			return string.Empty;
		}

		private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
		{
			// Rejects an output that is the same as the input contour layer.
			if (!XtGpUtilities.ValidateInputNotOutput(
				parameters[Resources.CreateGridFromContoursInputContoursLabel],
				parameters[Resources.CreateGridFromContoursOutputGridParameterLabel]))
			{
				return Resources.LocalizedText209;
			}

			return string.Empty;
		}

		private string ValidateCellSize(IXtParameter cellSizeParam, IXtParameters parameters)
		{
			if (parameters[Resources.CreateGridFromContoursInputContoursLabel].IsEmpty)
			{
				return string.Empty;
			}

			// Only user-entered double values are checked, because computed defaults are already
			// positive or null.
			if (!cellSizeParam.GpParameter.Altered || !(cellSizeParam.GpParameter.GpValue is IGPDouble))
			{
				return string.Empty;
			}

			var cellSize = (IGPDouble)cellSizeParam.GpParameter.GpValue;
			// Zero and negative cell sizes are rejected; any value above 0 passes.
			if (cellSize == null || cellSize.Value > 0)
			{
				return string.Empty;
			}

			return Resources.LocalizedString042;
		}

		/// <summary>
		/// Returns a message when the source and an existing mask are both set but filtering the
		/// source against the mask leaves no geometries; otherwise it returns an empty string.
		/// </summary>
		private string ValidateMask(IXtParameter param, IXtParameters parameters)
		{
			var sourceValue = parameters[Resources.CreateGridFromContoursInputContoursLabel].GpParameter.GpValue;
			if (sourceValue == null ||
				sourceValue.IsEmpty())
			{
				return string.Empty;
			}

			var maskValue = parameters[Resources.CreateGridFromContoursMaskLayerLabel].GpParameter.GpValue;
			if (maskValue == null ||
				maskValue.IsEmpty() ||
				!XtGpUtilities.GpUtilities.Exists(maskValue))
			{
				return string.Empty;
			}

			var sourceLayer = XtGpUtilities.ExtractFeatureLayer(sourceValue);
			var maskLayer = XtGpUtilities.ExtractFeatureLayer(maskValue);
			// Each layer's own selection decides whether only its selected features take part.
			var geometries = LayerGeometryHelpers.FilterGeometriesWithoutFeatures(
				sourceLayer,
				LayerUtils.HasSelection(sourceLayer),
				maskLayer,
				maskLayer != null && LayerUtils.HasSelection(maskLayer));
			if (geometries.Count > 0)
			{
				return string.Empty;
			}

			return BriteTra.Resources.Resource.CreateGridCmd_NoActualMasks;
		}

		public override void Execute(
			IXtParameters parameters,
			TrackCancelHelper tracker = null,
			XtGpEnvManager gpEnvManager = null,
			IGPMessages gpMessages = null)
		{
			// Statistics prefixes are merged before any statistics are written below.
			StatisticsPropertyCatalog.MergeRuleGroup(Name, StatisticsPropertyPrefixes);

			var outputSpecifier = (XtRasterDatasetParameter)parameters[Resources.CreateGridFromContoursOutputGridParameterLabel];
			ParameterStatistics.WriteRasterDatasetOutput(outputSpecifier, Name);

			var outputGpValue = outputSpecifier.GpParameter.GpValue;
			// When the output exists and cannot be overwritten, an error is reported and nothing
			// is built; overwriting is allowed when no environment manager is given.
			if (!XtGpUtilities.OverwriteDataset(outputGpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
			{
				ReportErrorMessage(
					string.Format(Resources.LocalizedString384, outputGpValue.GetAsText()),
					gpMessages);
				return;
			}

			// A mask with no overlap is reported as information only, so the run goes on.
			var tempMskRes = ValidateMask(parameters[Resources.CreateGridFromContoursMaskLayerLabel], parameters);
			if (!string.IsNullOrEmpty(tempMskRes))
			{
				ReportInfoMessage(
					tempMskRes,
					gpMessages);
			}

			var inputFeatureLayerParameter = parameters[Resources.CreateGridFromContoursInputContoursLabel] as XtFeatureLayerParameter;
			var useSourceSelection = inputFeatureLayerParameter.CanUseSelectedObjects(gpEnvManager) &&
									inputFeatureLayerParameter.UseSelectedObjects && inputFeatureLayerParameter.HasSelectedObjects;

			ParameterStatistics.WriteFeatureLayerInput(inputFeatureLayerParameter, Name);
			ParameterStatistics.WriteFeatureLayerInputCount(inputFeatureLayerParameter, Name, useSourceSelection);

			var sourceLayer = inputFeatureLayerParameter.GpParameter.FeatureLayer;
			var maskLayer = (parameters[Resources.CreateGridFromContoursMaskLayerLabel] as XtFeatureLayerParameter).GpParameter.FeatureLayer;
			var maskLayerParameter = parameters[Resources.CreateGridFromContoursMaskLayerLabel] as XtFeatureLayerParameter;
			var outputParameter = parameters[Resources.CreateGridFromContoursOutputGridParameterLabel] as XtRasterDatasetParameter;

			// The mask is used only when the parameter has a value and resolves to a feature
			// layer; the statistics record this either way.
			var useMask = !maskLayerParameter.IsEmpty && maskLayer != null;
			var useMaskSelection = maskLayerParameter.CanUseSelectedObjects(gpEnvManager) &&
									maskLayerParameter.UseSelectedObjects &&
									maskLayerParameter.HasSelectedObjects;

			StatisticsRegistry.SetValue(
				Name,
				StatisticsPropertyType.UseMaskLayer,
				useMask);
			
			if (useMask)
			{
				ParameterStatistics.WriteFeatureLayerMask(maskLayerParameter, Name);
				ParameterStatistics.WriteFeatureLayerMaskCount(maskLayerParameter, Name, useMaskSelection);
			}

			var outputWsName = outputParameter.GpParameter.Workspace;
			// The dataset name is first made valid for the target workspace, then qualified with
			// it.
			var outputName = DatasetUtils.GetQualifiedDatasetName(
				outputWsName, LayerGeometryHelpers.GetValidTableName(
				outputWsName, outputParameter.GpParameter.DatasetName));
			// The raster format follows the extension of the output path, not the RasterType
			// property.
			var outputRasterType = LayerGeometryHelpers.GetRasterTypeByExtension(
				(parameters[Resources.CreateGridFromContoursOutputGridParameterLabel].GpParameter.GpValue as IDataElement).GetExtension());

			var rasterBuilder = new ContourRasterBuilder
			{
				FeatureLayer = sourceLayer,
				UseSelection = useSourceSelection,
				ValueField = ((XtFieldParameter)parameters[Resources.CreateGridFromContoursValueFieldLabel]).SelectedField.OriginalObject as IField,
				CellSize = ((IGPDouble)parameters[Resources.CreateGridFromContoursCellSizeParameterLabel].GpParameter.GpValue).Value,
				Layer = maskLayer,
				ClipToLayer = useMaskSelection,
				OutputName = outputName,
				Workspace = outputWsName,
				BufferPercent = MaskBufferSize,
				RasterType = outputRasterType
			};
			// A null result means nothing was produced, so no raster sizes are recorded.
			var result = rasterBuilder.Execute(tracker.TrackCancel, gpMessages);

			if (result == null)
			{
				return;
			}

			// Sizes are read before the COM reference is released below, because the object cannot
			// be used after release.
			ParameterStatistics.WriteRasterSizes(Name, result);

			if (Marshal.IsComObject(result))
			{
				Marshal.ReleaseComObject(result);
			}
		}
	}
}
