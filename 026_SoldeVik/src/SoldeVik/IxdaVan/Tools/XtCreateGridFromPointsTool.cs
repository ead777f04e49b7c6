/*
 * Interpolates point features into an output raster with an inverse-distance-weighted method,
 * built as a customizable geoprocessing tool. ConstructParameters declares the parameters,
 * UpdateParameters proposes a default cell size from the input extent and records whether
 * selections should be used, and the Validate* helpers check each parameter. Execute then deletes
 * any existing output, interpolates and saves the raster, and records usage statistics. The
 * selection flags set in UpdateParameters are stored in fields and read later by Execute, so
 * UpdateParameters must run before Execute for selections to be honoured. Neighbour count and
 * algorithm type are persisted through customizable properties between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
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
    /// <summary>
    /// Registers the tool among the customizable Components tools, which is what lets the
    /// XtCustomizableProperty values at the end of the class be configured.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    internal class XtCreateGridFromPointsTool : XtBaseTool
    {
        private const string OutputRasterPrefix = "OutputRaster";
        /// <summary>
        /// Maps the raster width and height statistics to the "OutputRaster" prefix. Execute merges
        /// this map into the statistics catalog under the tool's Name before any statistic is
        /// written.
        /// </summary>
        private readonly static Dictionary<StatisticsPropertyType, string> StatisticsPropertyPrefixes = new Dictionary<StatisticsPropertyType, string>
        {
            [StatisticsPropertyType.RasterWidth] = OutputRasterPrefix,
            [StatisticsPropertyType.RasterHeight] = OutputRasterPrefix
        };

        /// <summary>
        /// Number of cells the shorter side of the input extent is split into when UpdateParameters
        /// proposes a default cell size.
        /// </summary>
        private readonly int _gridResolution;
        /// <summary>
        /// Set in UpdateParameters and read in Execute, so the interpolation uses the same
        /// selection choice the dialog showed.
        /// </summary>
        private bool _useSelection;
        private bool _useMaskSelection;
        /// <summary>
        /// Starts as true and is overwritten by each branch of CanBeExecutedInBackground. When a
        /// check throws, the method returns whatever value was stored last.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtCreateGridFromPointsTool()
            : base(SoldeVik.IxdaVan.Core.Properties.Resources.InterpolatePointsInToGrid,
                Resources.LocalizedText303)
        {
            int gridResolution = LayerInterpolator.GetMaxInt();
            // Takes the smaller of MinGridSize and the interpolator's limit, but never less than
            // 2. This keeps the divisor in UpdateParameters positive. For example, a limit of 256
            // with a 1000 x 500 extent gives a default cell size of 500 / 256 ≈ 1.95.
            _gridResolution = Math.Max(Math.Min(MinGridSize, gridResolution), 2); // At least 2x2 cells
        }

        /// <summary>
        /// Checks run in priority order, and the first match decides the result. An edit in
        /// progress or point features stored in a personal geodatabase forbid background execution.
        /// An unset flag allows it. Otherwise the output raster's workspace decides.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (WorkspaceExtensions.IsPersonalGdbWorkspace((((XtFeatureLayerParameter) parameters["InputPointFeatures"]).FeatureLayer.FeatureClass as IDataset).Workspace))
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                XtRasterDatasetParameter xtRasterDatasetParameter = parameters["OutputRaster"] as XtRasterDatasetParameter;
                _canBeExecutedInBackground = !WorkspaceExtensions.IsPersonalGdbWorkspace(xtRasterDatasetParameter.GpParameter.Workspace);
            }
            catch
            {
            }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds the parameter set in the order the tool shows it. The value field, output raster
        /// and cell size depend on the point layer, so they follow changes to it.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            XtFeatureLayerParameter inputPointFeaturesParameter =
                new XtFeatureLayerParameter(Name, "InputPointFeatures", XtParameterType.Required,
                    XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = XtGeometryType.Point
                };

            XtFieldParameter valueFieldParameter =
                new XtFieldParameter(Name, "ValueField",
                    XtParameterType.Required,
                    XtParameterDirection.Input);

            valueFieldParameter.AddDependency(inputPointFeaturesParameter, false);
            // Only numeric field types are offered, because the chosen field supplies the values
            // being interpolated.
            valueFieldParameter.AddFilters(new[] {XtFieldType.Double, XtFieldType.Float, XtFieldType.Integer,
                XtFieldType.Short});

            XtRasterDatasetParameter outputRasterDatasetParameter =
                new XtRasterDatasetParameter(Name, "OutputRaster",
                    XtParameterType.Required,
                    XtParameterDirection.Output);

            XtFeatureLayerParameter maskLayerParameter =
                new XtFeatureLayerParameter(Name, "MaskLayer", XtParameterType.Optional,
                    XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = XtGeometryType.Polygons
                };

            // Minimum is left at Double.MinValue, so the parameter itself accepts any number.
            // ValidateCellSize is where zero and negative sizes are rejected.
            XtDoubleValueParameter cellSizeParameter =
                new XtDoubleValueParameter(Name, "CellSize",
                    XtParameterType.Required,
                    XtParameterDirection.Input)
                {
                    Minimum = Double.MinValue
                };

            // IDW needs at least two neighbouring points per cell, and NeighborsNumber carries the
            // same lower bound.
            XtIntValueParameter neighborsParameter =
                new XtIntValueParameter(Name, "Neighbors",
                    XtParameterType.Required,
                    XtParameterDirection.Input)
                {
                    Minimum = 2
                };

            XtEnumValueParameter<IDWAlgorithmType> IDWParameter =
                new XtEnumValueParameter<IDWAlgorithmType>(Name, "IDW",
                    XtParameterType.Optional,
                    XtParameterDirection.Input)
                {
                    Value = AlgorithmType
                };

            outputRasterDatasetParameter.AddDependency(inputPointFeaturesParameter, false);
            cellSizeParameter.AddDependency(inputPointFeaturesParameter, false);

            XtParameters result = new XtParameters();
            result.Add(inputPointFeaturesParameter);
            result.Add(valueFieldParameter);
            result.Add(outputRasterDatasetParameter);
            result.Add(cellSizeParameter);
            result.Add(IDWParameter);
            result.Add(neighborsParameter);
            result.Add(maskLayerParameter);
            return result;
        }

        public override void UpdateParameters(IXtParameters parameters,
            XtGpEnvManager gpEnvManager)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            // Sets the default raster extension before the default output name is generated below,
            // so the proposed name matches the configured raster type.
            XtGpUtilities.SetDefaultRasterExtension(RasterType);

            XtFeatureLayerParameter inputPointsParameter =
                parameters["InputPointFeatures"] as XtFeatureLayerParameter;

            var maskLayerParameter =
                (XtFeatureLayerParameter) parameters["MaskLayer"];

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef,
                "Output", parameters["OutputRaster"], inputPointsParameter);

            // When no points are chosen, the selection flag keeps its previous value and the cell
            // size is not recomputed.
            if ((inputPointsParameter == null) ||
                inputPointsParameter.IsEmpty) { }
            else
            {
                _useSelection = inputPointsParameter.CanUseSelectedObjects(gpEnvManager) &&
                    inputPointsParameter.UseSelectedObjects &&
                    inputPointsParameter.HasSelectedObjects;

                // A local copy of the mask selection flag is used only to compute the extent here.
                // The field version is set at the end of the method.
                bool useMaskSelection = maskLayerParameter.CanUseSelectedObjects(gpEnvManager) &&
                    maskLayerParameter.UseSelectedObjects &&
                    maskLayerParameter.HasSelectedObjects;

                var maxCellSizeParameter =
                    (XtDoubleValueParameter) parameters["CellSize"];

                // A cell size the user has edited is never overwritten. Otherwise it is recomputed
                // on every update, so it follows changes to the input or mask layer.
                if (!maxCellSizeParameter.GpParameter.Altered)
                {
                    var inputLayer = inputPointsParameter.Layer;

                    XtEnvelope extent = null;
                    if (inputLayer != null)
                    {
                        // The extent covers the points, optionally limited to the selection, and
                        // is clipped by the mask when one is given.
                        extent = LayerInterpolator.ComputeLayerExtent(inputLayer, _useSelection, maskLayerParameter.Layer,
                            useMaskSelection);
                    }

                    double? value = null;
                    if (extent != null && !extent.IsEmpty)
                    {
                        // Divides the shorter side by the grid resolution, then clamps the result
                        // into the parameter's minimum and maximum.
                        double defaultCellSize = Math.Min(extent.Width, extent.Height) / _gridResolution;
                        defaultCellSize = Math.Max(defaultCellSize, maxCellSizeParameter.Minimum);
                        defaultCellSize = Math.Min(defaultCellSize, maxCellSizeParameter.Maximum);
                        value = defaultCellSize;
                    }

                    // With no usable extent, the value is cleared. The spin step then comes from 0
                    // and becomes 0.001.
                    maxCellSizeParameter.Value = value;
                    maxCellSizeParameter.Interval = GetCellSizeInterval(value.GetValueOrDefault());
                }
            }

            XtFeatureLayerParameter metricsParameter =
                parameters["MaskLayer"] as XtFeatureLayerParameter;

            // The mask is optional. When it is empty, the field keeps its previous value and
            // Execute ignores the mask anyway.
            if (metricsParameter.IsEmpty)
                return;
            else
            {
                _useMaskSelection = metricsParameter.CanUseSelectedObjects(gpEnvManager) &&
                    metricsParameter.UseSelectedObjects &&
                    metricsParameter.HasSelectedObjects;
            }
        }

        /// <summary>
        /// Dispatches on the parameter name. Each helper returns an error string, where an empty
        /// string means no error, and the Warn/Notify helpers add warnings directly to the result.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
            IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            string name = param.Name;

            if (name == "InputPointFeatures")
            {
                result.AddError(ValidateInputDataset(param, parameters, gpEnvManager));
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            }
            else if (name == "MaskLayer")
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            else if (name == "ValueField")
                result.AddError(ValidateValueField(param, parameters));
            else if (name == "OutputRaster")
            {
                XtParameterValidator.ValidateRasterDatasetParameter(param, result);
                result.AddError(ValidateOutputDataset(param, parameters));

                var rasterDatasetParameter = param as IXtDataSourceParameter;

                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, rasterDatasetParameter);

                // The existing-dataset notice is shown only in the tool's own dialog, not when the
                // geoprocessing framework validates.
                if (!invokedFromGpTool)
                {
                    XtParameterValidator.NotifyIfDatasetExists(result, rasterDatasetParameter,
                        XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                }
            }
            else if (name == "CellSize")
                result.AddError(ValidateCellSize(param, parameters));

            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            IWorkspace workspace = null;

            // Statistics prefixes must be registered before any statistic for this run is written.
            StatisticsPropertyCatalog.MergeRuleGroup(Name, StatisticsPropertyPrefixes);
            var outputRasterParameter =
                (XtRasterDatasetParameter) parameters["OutputRaster"];

            var outputRasterGpParameter = outputRasterParameter.GpParameter;
            ParameterStatistics.WriteRasterDatasetOutput(outputRasterParameter, Name);

            var outputRasterValue = outputRasterGpParameter.GpValue;

            // Stops early if the output already exists and overwriting is not allowed. Overwriting
            // is assumed allowed when no environment manager is given.
            if (!XtGpUtilities.OverwriteDataset(outputRasterValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(
                    string.Format(Resources.LocalizedString384, outputRasterValue.GetAsText()),
                    gpMessages);

                return;
            }

            var rasterFileName = string.Empty;

            // Deleting the old raster also resolves the final file name and the target workspace
            // that Save uses later. When the delete fails, the reported name is the resolved one.
            if (!DeleteOutputRaster(parameters, out rasterFileName, out workspace))
            {
                ReportErrorMessage(string.Format(
                        Resources.LocalizedText164, rasterFileName),
                    gpMessages);

                return;
            }
            IRasterDataset rasterDataset = null;
            try
            {
                var inputPointsParameter =
                     (XtFeatureLayerParameter)parameters["InputPointFeatures"];
                var inputPointsFeatureLayer = inputPointsParameter.FeatureLayer;
                ParameterStatistics.WriteFeatureLayerInput(inputPointsParameter, Name);

                ParameterStatistics.WriteFeatureLayerInputCount(inputPointsParameter, Name, _useSelection);

                string valueFieldName =
                    ((XtFieldParameter) parameters["ValueField"]).SelectedFieldName;

                var maskLayerParameter =
                    (XtFeatureLayerParameter) parameters["MaskLayer"];
                var maskLayer = maskLayerParameter.FeatureLayer;
                // The mask counts only if the parameter has a value and resolves to a feature
                // layer. Its selection flag is still passed to LayerSource when the mask is null.
                bool useMask = !maskLayerParameter.IsEmpty && maskLayer != null;
                StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseMaskLayer, useMask);
                if (useMask)
                {
                    ParameterStatistics.WriteFeatureLayerMask(maskLayerParameter, Name);
                    ParameterStatistics.WriteFeatureLayerMaskCount(maskLayerParameter, Name, _useMaskSelection);
                }

                var pointsMetrics = new LayerSource(inputPointsFeatureLayer, _useSelection, valueFieldName,
                    maskLayer, _useMaskSelection);

                string outputDatasetName = outputRasterParameter.DatasetName;

                // The raster format is chosen from the output path's extension, not from the
                // RasterType property.
                var rasterType = LayerGeometryHelpers.GetRasterTypeByExtension(((IDataElement) outputRasterValue).GetExtension());

                double cellSize = ((XtDoubleValueParameter) parameters["CellSize"]).Value.GetValueOrDefault();

                var rasterParameters = new RasterSettings(null,
                    outputDatasetName, rasterType, cellSize);

                var idwParameter =
                    (XtEnumValueParameter<IDWAlgorithmType>) parameters["IDW"];
                IDWAlgorithmType algorithmType = idwParameter.Value;
                ParameterStatistics.WriteEnumValue(idwParameter, Name, StatisticsPropertyType.IDWMethod);

                // Neighbors is a required parameter, so a value is expected by the time Execute
                // runs.
                int neighborsNumber = (int) ((XtIntValueParameter) parameters["Neighbors"]).Value.Value;

                var idwParameters = new IdwParameters(algorithmType, neighborsNumber, IdwParameters.ScaleFactor,
                    0d, cellSize);

                // The cancel tracker is passed through so a long interpolation can be interrupted.
                IRaster raster = new LayerInterpolator().InterpolateRaster(pointsMetrics,
                    idwParameters, rasterParameters, tracker?.TrackCancel, out bool cancelled, gpMessages);

                // In-memory workspaces get the default result name. Other workspaces get the
                // format name matching rasterType.
                var workspaceName = WorkspaceExtensions.IsInMemoryWorkspace(workspace) ?
                    Constants.DefaultRasterResultName : LayerGeometryHelpers.GetRasterTypeName(rasterType);

                rasterDataset = Rasters.Save((ISaveAs) raster,
                    rasterFileName, workspace, workspaceName,
                    false) as IRasterDataset;

                XtGpUtilities.CorrectDirectoryName(rasterDataset, workspace);
            }
            finally
            {
                // Raster sizes are recorded only when saving produced a dataset. The COM object is
                // then released so the dataset is not left referenced after the tool finishes.
                if (rasterDataset != null)
                {
                    ParameterStatistics.WriteRasterSizes(Name, rasterDataset);
                    if (Marshal.IsComObject(rasterDataset))
                        Marshal.ReleaseComObject(rasterDataset);
                }
            }
        }

        /// <summary>
        /// Stores the chosen neighbour count and algorithm in the customizable properties, so
        /// LoadParametersState can restore them on the next run.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var obj = parameters["Neighbors"] as XtIntValueParameter;
            var num = obj?.Value;

            // A null neighbour count leaves the previously saved value in place.
            if (num.HasValue)
                NeighborsNumber = (int) num.Value;

            var idwESParameter =
                parameters["IDW"] as XtEnumValueParameter<IDWAlgorithmType>;

            AlgorithmType = idwESParameter.Value;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            // The base call restores common parameters first, then the tool-specific values are
            // applied on top.
            base.LoadParametersState(parameters); // Preload common parameters

            (parameters["Neighbors"]
                as XtIntValueParameter).Value = NeighborsNumber;

            (parameters["IDW"] as XtEnumValueParameter<IDWAlgorithmType>).Value =
                AlgorithmType;
        }

        /// <summary>
        /// Picks the cell size spin step from the magnitude of the value: 1.95 gives 1, 0.5 gives
        /// 0.1, 0.05 gives 0.01, and 0 or less gives 0.001.
        /// </summary>
        private double GetCellSizeInterval(double cellSize)
        {
            if (cellSize > 1)
                return 1;

            if (cellSize > 0.1)
                return 0.1;

            if (cellSize > 0.01)
                return 0.01;

            return 0.001;
        }

        /// <summary>
        /// Returns false when an existing dataset could not be deleted. The out values are assigned
        /// before the delete attempt, so Execute can still use the name in its error message.
        /// </summary>
        private bool DeleteOutputRaster(IXtParameters parameters, out string rasterFileName,
            out IWorkspace workspace)
        {
            const string outputRasterParameterName = "OutputRaster";

            IGPValue outputRasterGpValue = parameters[outputRasterParameterName].GpParameter.GpValue;
            string outputRasterAbsoluteFileName = (outputRasterGpValue as IDataElement).GetPath();
            workspace = LayerGeometryHelpers.OpenWorkspace(
                outputRasterAbsoluteFileName);
            // The dataset name is taken from the parameter's text rather than the path, because
            // the path only locates the workspace.
            string resultRasterFileName =
                (XtGpUtilities.GpUtilities.CreateRasterDatasetName(outputRasterGpValue.GetAsText())
                    as IDatasetName).Name;

            bool isGdbWorkspace = WorkspaceExtensions.IsGdbWorkspace(
                workspace);

            // Geodatabase and in-memory workspaces have naming rules for tables, so the name is
            // adjusted to one they accept. Folder workspaces keep it unchanged.
            if (isGdbWorkspace || WorkspaceExtensions.IsInMemoryWorkspace(workspace))
                resultRasterFileName = LayerGeometryHelpers.GetValidTableName(workspace, resultRasterFileName);

            rasterFileName = resultRasterFileName;

            return Rasters.DeleteRasterDatasetIfExist(workspace,
                resultRasterFileName, RdbListingTableHelper.UpperCorner);
        }

        /// <summary>
        /// Requires at least two points to interpolate. This applies both to the selection, when it
        /// is used, and to the layer's row count.
        /// </summary>
        private string ValidateInputDataset(IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null)
        {
            var metricsParameter =
                (XtFeatureLayerParameter) parameters["InputPointFeatures"];

            var pointsLayer = metricsParameter.FeatureLayer;

            if (pointsLayer != null)
            {
                bool useSelection =
                    metricsParameter.CanUseSelectedObjects(gpEnvManager) &&
                    metricsParameter.UseSelectedObjects &&
                    metricsParameter.HasSelectedObjects;

                if (useSelection && metricsParameter.SelectedObjectsCount < 2)
                {
                    return Resources.LocalizedText224;
                }

                TableUtils.GetRowsCount(pointsLayer as IAttributeTable, out int selectedCount, out int rowsCount);

                if (rowsCount < 2)
                {
                    return Resources.LocalizedText224;
                }
            }

            return string.Empty;
        }

        private string ValidateValueField(IXtParameter valueFieldParam,
            IXtParameters parameters)
        {
            var pointFeaturesLayerParameter =
                (XtFeatureLayerParameter) parameters[
                    "InputPointFeatures"];

            // Checks only that the chosen field still exists in the point layer. It returns no
            // error when no field is chosen or when the layer's fields cannot be read.
            if (pointFeaturesLayerParameter.IsEmpty == false)
            {
                IField valueField = (((XtFieldParameter) valueFieldParam)
                    .GpParameter)
                    .SelectedField;

                if ((valueField == null) || !(pointFeaturesLayerParameter.Fields
                                                  ?.Bridge.OriginalObject is IFields pointsFields))
                    return string.Empty;

                string valueFieldName = valueField.Name;

                if (String.IsNullOrEmpty(valueFieldName) == false)
                {
                    int fieldIndex = pointsFields.FindField(valueFieldName);

                    if (fieldIndex < 0)
                        return Resources.LocalizedText264;
                }
            }

            return string.Empty;
        }

        private string ValidateOutputDataset(IXtParameter outRasterDatasetParam,
            IXtParameters parameters)
        {
            // Rejects an output raster that is the same dataset as the input points.
            if (XtGpUtilities.ValidateInputNotOutput(parameters["InputPointFeatures"],
                outRasterDatasetParam) == false)
            {
                return Resources.LocalizedText209;
            }

            return string.Empty;
        }

        private string ValidateCellSize(IXtParameter cellSizeParam, IXtParameters parameters)
        {
            bool inputPointsParameterIsEmpty =
                (parameters["InputPointFeatures"]).IsEmpty;

            // Cell size is checked only once points are chosen. A missing value passes here, and
            // only a value of zero or less is an error.
            if (inputPointsParameterIsEmpty == false)
            {
                var cellSizeGpDouble = cellSizeParam.GpParameter.GpValue as IGPDouble;

                if (cellSizeGpDouble != null && cellSizeGpDouble.Value <= 0d)
                    return Resources.LocalizedString042;
            }

            return string.Empty;
        }

        /// <summary>
        /// Customizable upper bound for the grid resolution, with a default of 256 and a minimum of
        /// 1. It is read in the constructor to set _gridResolution.
        /// </summary>
        [XtCustomizableProperty(256,
            Min = 1)]
        public int MinGridSize { get; set; }

        /// <summary>
        /// Raster type whose extension becomes the default for new output names. It is limited to
        /// the three formats listed.
        /// </summary>
        [XtCustomizableProperty(XtRasterType.ESRIGrid,
            Values = new object[] {XtRasterType.ESRIGrid, XtRasterType.ESRIFloatGrid, XtRasterType.Tiff})]
        public XtRasterType RasterType { get; set; }

        /// <summary>
        /// Persisted neighbour count, with a default of 15 and a minimum of 2. It is written by
        /// SaveParametersState and read by LoadParametersState.
        /// </summary>
        [XtCustomizableProperty(15,
            Min = 2)]
        public int NeighborsNumber { get; set; }

        /// <summary>
        /// Persisted IDW algorithm, hidden from customization. It seeds the IDW parameter and is
        /// updated after each run.
        /// </summary>
        [XtCustomizableProperty(IDWAlgorithmType.GR,
            IsHidden = true)]
        public IDWAlgorithmType AlgorithmType { get; set; }
    }
}
