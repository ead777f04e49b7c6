/*
 * Defines a geoprocessing tool that takes a polygon input layer, a polygon overlay layer, an
 * output feature class and an optional cluster tolerance, and passes them to
 * UpdatePolygonLayerExecutor. ConstructParameters builds the four parameters and their
 * dependencies, UpdateParameters fills in a default output path, and ValidateParameterInternal
 * checks each parameter by its name. Execute reads the same parameters, records usage statistics
 * and then runs the executor. CanBeExecutedInBackground refuses background runs when any workspace
 * involved is a personal geodatabase. The parameter names are string keys repeated in every
 * method, so renaming one means changing each lookup.
 */
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Enums;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// An IxdaVan tool which updates a polygon layer, creating holes or islands where they are needed, base on a second polygon layer.
    /// </summary>
    internal sealed class XtUpdatePolygonFeaturesTool : XtBaseTool
    {
        /// <summary>
        /// Tool name used when generating the default output path
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = @"UpdatePolygonLayer";

        /// <summary>
        /// Caches the last background decision. It starts as true, so if the very first check
        /// throws, background execution is allowed. It is never set to null, so GetValueOrDefault
        /// only falls back to false when false was stored.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="XtUpdatePolygonFeaturesTool"/> class.
        /// </summary>
        public XtUpdatePolygonFeaturesTool()
            : base("UpdatePolygonLayer", Properties.Resources.LocalizedText293)
        {
        }

        /// <summary>
        /// Checks the input workspace, then the overlay workspace, then the output workspace, and
        /// stops at the first personal geodatabase it finds, which gives false. If none of them is
        /// one, the result is true.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                var inputLayerParameter = (XtFeatureLayerParameter)parameters["Input_Features"];
                // The feature class is cast to IDataset only to reach its Workspace.
                if (((IDataset)inputLayerParameter.FeatureLayer.FeatureClass).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                }
                else
                {
                    var overlayLayerParameter = (XtFeatureLayerParameter)parameters["Overlay_Features"];
                    // IsEmpty is checked first, so an overlay with no value yet is skipped instead
                    // of reading its FeatureLayer.
                    if (!overlayLayerParameter.IsEmpty && ((IDataset)overlayLayerParameter.FeatureLayer.FeatureClass).Workspace.IsPersonalGdbWorkspace())
                    {
                        _canBeExecutedInBackground = false;
                    }
                    else
                    {
                        // The as cast gives null if the GP parameter is another type. The next
                        // line then throws, and the catch block returns the previously cached
                        // value.
                        var gpFeatureClass = parameters["Output_Feature_Class"].GpParameter as SoldeVikGPFeatureClassParameter;
                        _canBeExecutedInBackground = !gpFeatureClass.Workspace.IsPersonalGdbWorkspace();
                    }
                }
                return _canBeExecutedInBackground.GetValueOrDefault();
            }
            catch
            {
                // Ignore any errors
            }
            // Reached only after an exception, so the answer from the last call that succeeded, or
            // the initial true, is reused.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Constructs the parameters for this tool.
        /// </summary>
        /// <returns></returns>
        public override IXtParameters ConstructParameters()
        {
            // Inputs
            var input = new XtFeatureLayerParameter(Name, "Input_Features", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polygon,
            };
            var overlay = new XtFeatureLayerParameter(Name, "Overlay_Features", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polygon,
            };
            // The overlay and the output both register the input as a dependency, but with
            // different flags.
            overlay.AddDependency(input, true);

            var output = new XtFeatureClassParameter(Name, "Output_Feature_Class", XtParameterType.Required, XtParameterDirection.Output);
            // CloneDependency lets the output schema be taken from the dependent input, with the
            // geometry type fixed to polygon.
            output.GpParameterEdit.Schema = new GPFeatureSchemaClass() { GeometryType = esriGeometryType.esriGeometryPolygon, GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax, CloneDependency = true };
            output.AddDependency(input, false);

            // Optional with no defaults set. When it is left empty, Execute passes a tolerance of
            // 0.
            var tolerance = new XtLengthValueParameter(Name, "Cluster_Tolerance", XtParameterType.Optional, XtParameterDirection.Input)
            {
            };

            // Execute and the validator look these parameters up by name, not by their position in
            // this collection.
            return new XtParameters { input, overlay, output, tolerance };
        }

        /// <summary>
        /// Executes this tool.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="tracker">The tool tracker.</param>
        /// <returns></returns>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var input = (XtFeatureLayerParameter)parameters["Input_Features"];
            // Selected features are used only when the environment allows it and a selection
            // actually exists. This ternary has the same effect as the && on the overlay line
            // below.
            var useSelectedInputFeatures = input.CanUseSelectedObjects(gpEnvManager) ? input.HasSelectedObjects : false;

            var overlay = (XtFeatureLayerParameter)parameters["Overlay_Features"];
            var useSelectedOverlayFeatures = overlay.CanUseSelectedObjects(gpEnvManager) && overlay.HasSelectedObjects;
            var outputParameters = (XtFeatureClassParameter)parameters["Output_Feature_Class"];
            var output = outputParameters.GpParameter;
            var tolerance = (XtLengthValueParameter)parameters["Cluster_Tolerance"];

            // Record parameter statistics
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(input, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(input, Name, useSelectedInputFeatures);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerOverlay(overlay, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerSplitCount(overlay, Name, useSelectedOverlayFeatures);
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(outputParameters, Name);
            global::IxdaVan.ParameterStatistics.WriteToleranceUnits(tolerance, Name);

            // OutputStorage is the target feature dataset when there is one, otherwise the
            // workspace. With an empty tolerance, Tolerance becomes 0 and ToleranceUnits is still
            // taken from the parameter.
            var connectivityExecutor = new UpdatePolygonLayerExecutor()
            {
                InputFeatureLayer = input.Layer.OriginalObject as IFeatureLayer,
                UseSelectedFeatures = useSelectedInputFeatures,
                OverlayLayer = overlay.Layer.OriginalObject as IFeatureLayer,
                UseOverlaySelectedFeatures = useSelectedOverlayFeatures,
                OutputFeatureClassName = output.FeatureClassName,
                OutputStorage = (output.FeatureDataset != null) ? (object)output.FeatureDataset : output.Workspace,
                Tolerance = (tolerance.Value != null) ? tolerance.Value.Value : 0,
                ToleranceUnits = tolerance.Units,
            };

            // Without a tracker, no cancel object is passed, so the run cannot be cancelled
            // through it.
            connectivityExecutor.Execute(tracker != null ? tracker.TrackCancel : null, gpMessages);
        }

        /// <summary>
        /// Updates the parameters.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="gpEnvManager"></param>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, and then the default output path is built from the tool
            // name and the input features.
            base.UpdateParameters(parameters, gpEnvManager);

            // Genrate output "paths"
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, ToolNameToGenerateDefaultPath,
                parameters["Output_Feature_Class"], parameters["Input_Features"], false);

            // Update default output file extension
            XtGpUtilities.UpdateOutputFileExtension(parameters["Output_Feature_Class"]);
        }

        /// <summary>
        /// Validates the parameter.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="param">The parameter to validate.</param>
        /// <param name="parameters">The parameters to be used for the validation.</param>
        /// <param name="gpEnvManager"></param>
        /// <returns>
        /// An error when the type of the input doesn't match the given type. Null otherwise.
        /// </returns>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // Parameters whose names match no case are returned without any checks.
            switch (param.Name)
            {
                case "Input_Features":
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case "Overlay_Features":
                    // An error is added when the helper rejects the overlay against the input, and
                    // the no-records warning is still checked after that.
                    if (XtGpUtilities.ValidateInputNotOutput(parameters["Input_Features"], param) == false)
                    {
                        result.AddError(Properties.Resources.LocalizedText4513, XtErrorType.Unrecognized);
                    }

                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case "Output_Feature_Class":
                    // Because of the else-if, at most one of the two conflict errors is reported,
                    // and a conflict with the input takes precedence over one with the overlay.
                    if (XtGpUtilities.ValidateInputNotOutput(parameters["Input_Features"], param) == false)
                    {
                        result.AddError(Properties.Resources.LocalizedText209, XtErrorType.Unrecognized);
                    }
                    else if (XtGpUtilities.ValidateInputNotOutput(parameters["Overlay_Features"], param) == false)
                    {
                        result.AddError(Properties.Resources.LocalizedText4613, XtErrorType.Unrecognized);
                    }

                    var outputFeatureClass = param as IXtDataSourceParameter;

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFeatureClass);
                    // The dataset-exists notice is skipped when called from the GP tool. Otherwise
                    // it depends on the runner's OverwriteOutput setting.
                    if (invokedFromGpTool == false)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, outputFeatureClass, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;
                case "Cluster_Tolerance":
                    double? clusterTolerance = ((XtLengthValueParameter)param).Length;
                    // A null length compares as false, so an empty tolerance passes. Zero passes
                    // too, while -1 adds an error.
                    if (clusterTolerance < 0)
                    {
                        result.AddError(Properties.Resources.LocalizedText4413, XtErrorType.Unrecognized);
                    }
                    break;
            }

            // The same result object that was passed in is returned, with any errors or warnings
            // added to it.
            return result;
        }
    }
}
