using System.Collections.Generic;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Utils;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.CreateIntersectionPoints;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.Utils.AL;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Represents Create Intersection Points tool.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    public sealed class XtCreateIntersectionPointsTool : XtBaseTool
    {
        /// <summary>
        /// Gets or sets a value indicating whether or not the tool should remove duplicate points before inserting.
        /// </summary>
        [XtCustomizableProperty(true, IsHidden = true)]
        public bool RemoveDuplicates { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not the new points should have Z values.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool ZAware { get; set; }

        /// <summary>
        /// Default name that will be assigned to output created through this tool.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "IntersectionPoints";
        const XtGeometryType LayersGeometryType = XtGeometryType.Polygon | XtGeometryType.Polyline;

        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="XtCreateIntersectionPointsTool"/> class.
        /// </summary>
        public XtCreateIntersectionPointsTool()
            : base("{D24C6BAF-1D3D-4040-A102-7EF360F82E0A}", Resources.LocalizedText293)
        {
        }

        /// <summary>
        /// Gets a value indicating whether or not the tool can be executed in background.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // If an edit is in progress then
                if (NullableFlagChecks.IsEditInProgress())
                {
                    // Set the Value to false
                    _canBeExecutedInBackground = false;

                    // Return
                    return _canBeExecutedInBackground.Value;
                }

                // If reading input is on Personal Geodatabase then
                if (((IDataset)((XtFeatureLayerParameter)parameters[ParameterName.InputLayer]).FeatureLayer.
                    FeatureClass).Workspace.IsPersonalGdbWorkspace())
                {
                    // Set the Value to false
                    _canBeExecutedInBackground = false;

                    // Return
                    return _canBeExecutedInBackground.Value;
                }

                // If reading overlay is on Personal Geodatabase then
                if (((IDataset)((XtFeatureLayerParameter)parameters[ParameterName.OverlayLayer]).FeatureLayer.
                    FeatureClass).Workspace.IsPersonalGdbWorkspace())
                {
                    // Set the Value to false
                    _canBeExecutedInBackground = false;

                    // Return
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    // Set the Value to true
                    _canBeExecutedInBackground = true;

                    // Return
                    return _canBeExecutedInBackground.Value;
                }

                // Output can be written in background unless it is on Personal Geodatabase
                var outputParameter =
                    parameters[ParameterName.OutputLayer].GpParameter as SoldeVikGPFeatureClassParameter;
                _canBeExecutedInBackground = !outputParameter.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
                // No handling, will return the default value
            }

            // Return
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Creates parameters for this tool.
        /// </summary>
        /// <returns></returns>
        public override IXtParameters ConstructParameters()
        {
            var inputFeatureLayerParameter =
                new XtFeatureLayerParameter(Name, ParameterName.InputLayer, XtParameterType.Required,
                    XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = LayersGeometryType
                };
            var outputFeatureClassParameter =
                new XtFeatureClassParameter(Name, ParameterName.OutputLayer, XtParameterType.Required,
                    XtParameterDirection.Output);
            outputFeatureClassParameter.AddDependency(inputFeatureLayerParameter);
            var overlayFeatureLayerParameter =
                new XtFeatureLayerParameter(Name, ParameterName.OverlayLayer, XtParameterType.Required,
                    XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = LayersGeometryType
                };
            outputFeatureClassParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryType = esriGeometryType.esriGeometryPoint,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryIntersection
            };
            var parametersDuplicates = new XtEnumValueParameter<RemoveDuplicatesType>(Name,
                ParameterName.RemoveDuplicates,
                XtParameterType.Required, XtParameterDirection.Input);
            return new XtParameters
            {
                inputFeatureLayerParameter,
                overlayFeatureLayerParameter,
                outputFeatureClassParameter,
                parametersDuplicates
            };
        }

        /// <summary>
        /// Executes this tool with the specified parameters.
        /// </summary>
        /// <param name="parameters">Parameters with which this tool should be executed.</param>
        /// <param name="tracker">Tracker allowing to cancel long-time operation.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        /// <param name="gpMessages">Geoprocessing messages.</param>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter inputLayer;
            XtFeatureLayerParameter inputLayerOverlay;
            XtFeatureClassParameter outputLayer;
            SoldeVikGPFeatureClassParameter outputClass;

            var canUseSelectedObjects = false;
            var canUseSelectedObjectsOverlay = false;
            var removeDuplicates = true;

            // Get Input Layer
            inputLayer = (XtFeatureLayerParameter)parameters[ParameterName.InputLayer];

            // Record Input Layer statistics
            ParameterStatistics.WriteFeatureLayerInput(inputLayer, Name);

            // Try to use selected features
            canUseSelectedObjects = inputLayer.CanUseSelectedObjects(gpEnvManager) && inputLayer.HasSelectedObjects;
            ParameterStatistics.WriteFeatureLayerInputCount(inputLayer, Name, canUseSelectedObjects);

            // Get Overlay Layer
            inputLayerOverlay = (XtFeatureLayerParameter)parameters[ParameterName.OverlayLayer];

            // Record Overlay Layer statistics
            ParameterStatistics.WriteFeatureLayerOverlay(inputLayerOverlay, Name);

            // Try to use selected overlay features
            canUseSelectedObjectsOverlay = inputLayerOverlay.CanUseSelectedObjects(gpEnvManager) &&
                inputLayerOverlay.HasSelectedObjects;
            ParameterStatistics.WriteFeatureLayerSplitCount(inputLayerOverlay, Name, canUseSelectedObjectsOverlay);

            // Get Output Layer and record its statistics
            outputLayer = (XtFeatureClassParameter)parameters[ParameterName.OutputLayer];
            ParameterStatistics.WriteFeatureClassInput(outputLayer, Name);

            outputClass = outputLayer.GpParameter;

            // Get value of Remove Duplicates
            removeDuplicates = ((XtEnumValueParameter<RemoveDuplicatesType>)parameters[ParameterName.RemoveDuplicates]).Value == RemoveDuplicatesType.True;

            // Record Remove Duplicates
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.RemoveDuplicates, removeDuplicates);

            // Create Executor
            var executor = new CreateIntersectionPointsExecutor
            {
                RemoveDuplicates = removeDuplicates,
                InputLayer = (IFeatureLayer)inputLayer.Layer.OriginalObject,
                InputLayerUseSelectedFeatures = canUseSelectedObjects,
                OutputFeatureClassName = outputClass.FeatureClassName,
                OutputStorage = outputClass.FeatureDataset ?? (object)outputClass.Workspace,
                OverlayLayer = (IFeatureLayer)inputLayerOverlay.Layer.OriginalObject,
                OverlayLayerUseSelectedFeatures = canUseSelectedObjectsOverlay,
                CreateSpatialIndex = true,
                ZAware = ZAware
            };

            // Execute the Tool
            executor.Execute(tracker?.TrackCancel);
        }

        /// <summary>
        /// Updates the parameters.
        /// </summary>
        /// <param name="parameters">Parameters to update.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, ToolNameToGenerateDefaultPath,
                parameters[ParameterName.OutputLayer], parameters[ParameterName.InputLayer], false);
            XtGpUtilities.UpdateOutputFileExtension(parameters[ParameterName.OutputLayer], XtDatasetType.Vector);
        }

        /// <summary>
        /// Validates the parameter internally.
        /// </summary>
        /// <param name="result">Allows aggregating many results of parameter validation.</param>
        /// <param name="param">Parameter to validate.</param>
        /// <param name="parameters">Parameters to validate.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        /// <param name="invokedFromGpTool">Determines whether the validation method was called by a geoprocessing tool.</param>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
            IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case ParameterName.OutputLayer:
                    result.AddError(ValidateOutputDataset(param, parameters), XtErrorType.UnhandledError);
                    var outputParameter = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParameter);
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, outputParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case ParameterName.InputLayer:
                case ParameterName.OverlayLayer:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Save parameters state of this tool.
        /// </summary>
        /// <param name="parameters">Parameters to save.</param>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            var parametersDuplicates = (XtEnumValueParameter<RemoveDuplicatesType>)parameters[ParameterName.RemoveDuplicates];
            RemoveDuplicates = parametersDuplicates.Value == RemoveDuplicatesType.True;
        }

        /// <summary>
        /// Load parameters state of this tool.
        /// </summary>
        /// <param name="parameters">Parameters to load.</param>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            ((XtEnumValueParameter<RemoveDuplicatesType>)parameters[ParameterName.RemoveDuplicates]).Value = (RemoveDuplicates) ? RemoveDuplicatesType.True : RemoveDuplicatesType.False;
        }

        /// <summary>
        /// Validates an output dataset.
        /// </summary>
        /// <param name="param">The input parameter.</param>
        /// <param name="parameters">The input parameters.</param>
        /// <returns>A validation error, if any was found.</returns>
        private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
        {
            // If input and output are same error is occurred
            if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterName.InputLayer],
                parameters[ParameterName.OutputLayer]))
                return Resources.LocalizedText209;

            return string.Empty;
        }
    }
}
