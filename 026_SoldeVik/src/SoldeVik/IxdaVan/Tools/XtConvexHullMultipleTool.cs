/*
 * Checks, validates and runs a tool that takes features from several input layers and hands them
 * to a ConvexHullTool helper, which writes one output feature class and can apply an optional
 * buffer distance. The three parameters are created in ConstructParameters and looked up
 * everywhere else by the same string keys, so renaming a key means changing every method.
 * CanBeExecutedInBackground works out whether the run may go to the background from the edit state
 * and from whether input or output workspaces are personal geodatabases. Execute records usage
 * statistics, checks overwrite permission, converts the buffer into the first layer's spatial
 * reference units and starts the helper.
 */
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Many2One;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    internal sealed class XtConvexHullMultipleTool : XtBaseTool
    {
        /// <summary>
        /// Keeps the last answer of CanBeExecutedInBackground; if that method throws before
        /// assigning, the value from the previous call (or the initial true) is returned.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtConvexHullMultipleTool()
            : base("multipoint_convex_hull", Properties.Resources.LocalizedText253) { }


        /// <summary>
        /// Checks run in order: an edit in progress gives false, then any input layer in a personal
        /// geodatabase gives false, then an unset flag gives true, and only after that does the
        /// output workspace decide. Any exception is swallowed.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                var layers = ((XtFeatureLayersParameter)parameters["feature_layers_2"]).Layers.ToArray();
                for (int i = 0; i < layers.Length; i++)
                {
                    // Each layer's feature class is treated as a dataset so that its workspace can
                    // be tested.
                    var dataset = (layers[i].OriginalObject as IFeatureLayer).FeatureClass as IDataset;
                    if (SoldeVik.Utils.AL.WorkspaceExtensions.IsPersonalGdbWorkspace(dataset.Workspace))
                    {
                        _canBeExecutedInBackground = false;
                        return _canBeExecutedInBackground.Value;
                    }
                }

                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                var outParam = parameters["output_multipoint_feature_class"].GpParameter as SoldeVikGPFeatureClassParameter;
                // The output workspace is checked only when the flag is set; a personal
                // geodatabase output forces foreground execution.
                _canBeExecutedInBackground = !SoldeVik.Utils.AL.WorkspaceExtensions.IsPersonalGdbWorkspace(outParam.Workspace);
            }
            catch { }
            return _canBeExecutedInBackground.GetValueOrDefault();
        }


        public override IXtParameters ConstructParameters()
        {
            // Inputs may be points, multipoints, polylines, polygons or multipatches.
            var fldParam = new XtFeatureLayersParameter(Name, "feature_layers_2", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon | XtGeometryType.MultiPatch
            };

            var outFcParam = new XtFeatureClassParameter(Name, "output_multipoint_feature_class", XtParameterType.Required, XtParameterDirection.Output);
            // The output parameter and the buffer parameter both depend on the input layers, but
            // with different boolean arguments to AddDependency.
            outFcParam.AddDependency(fldParam, false);

            var bufferParam = new XtLengthValueParameter(Name, "buffer_distance", XtParameterType.Optional, XtParameterDirection.Input);
            bufferParam.AddDependency(fldParam, true);

            // Parameters are added in the order input layers, output feature class, buffer
            // distance.
            return new XtParameters
                {
                    fldParam,
                    outFcParam,
                    bufferParam
                };
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var pOutFc = parameters["output_multipoint_feature_class"];
                // A default output value is generated from the input layers; without an
                // environment manager the reference passed is null.
                XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, Name, pOutFc, parameters["feature_layers_2"]);
            
            // The output extension follows the polygon dataset type, even though the parameter key
            // says multipoint.
            XtGpUtilities.UpdateOutputFileExtension(pOutFc, XtDatasetType.Polygon);
        }

        #region ValidateParameter

        /// <summary>
        /// Validation is chosen by parameter name; names other than these three return the result
        /// unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case "feature_layers_2":
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtMultipleDataSourceParameter);
                    break;
                case "output_multipoint_feature_class":
                    {
                        // Adds an error when the output refers to one of the inputs.
                        if (!XtGpUtilities.ValidateInputNotOutput(parameters["feature_layers_2"], param))
                            result.AddError(Properties.Resources.LocalizedText209, XtErrorType.None);

                        var outParam = param as IXtDataSourceParameter;
                        XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outParam);
                        // The "dataset exists" notice is skipped when called from the GP tool and
                        // otherwise uses the runner's overwrite setting.
                        if (!invokedFromGpTool)
                            XtParameterValidator.NotifyIfDatasetExists(result, outParam, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;
                case "buffer_distance":
                    {
                        var bufferError = ValidateBuffer(param, parameters);
                        result.AddError(bufferError, XtErrorType.None);
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Converts the buffer to meters and compares it with twice the semi-major axis of each
        /// input layer's spatial reference. For example, a semi-major axis of 6,378,137 m gives a
        /// limit of 12,756,274 m, so a 13,000 km buffer (13,000,000 m) returns the error text on
        /// the first layer that fails.
        /// </summary>
        private string ValidateBuffer(IXtParameter param, IXtParameters parameters)
        {
            var layers = ((XtFeatureLayersParameter)parameters["feature_layers_2"]).Layers.ToArray();
            var featLayers = new IFeatureLayer[layers.Length];
            for (int i = 0; i < layers.Length; ++i)
                featLayers[i] = layers[i].OriginalObject as IFeatureLayer;

            if (layers.Length > 0)
            {
                var lenParam = (XtLengthValueParameter)parameters["buffer_distance"];
                // A missing length counts as 0, which never exceeds the limit.
                double length = lenParam.Length != null ? lenParam.Length.GetValueOrDefault() : 0;
                var units = lenParam.Units;
                double? semiMajorAxis = null;

                for (int i = 0; i < featLayers.Length; i++)
                {
                    // Layers whose spatial reference gives no semi-major axis are skipped and
                    // cannot cause an error.
                    semiMajorAxis = SoldeVik.Utils.AL.GeometryUtils.GetSemiMajorAxis((featLayers[i].FeatureClass as IGeoDataset).SpatialReference);
                    if (!semiMajorAxis.HasValue)
                        continue;

                    // if validity error found, return this error string
                    var convertUnits = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(length, units, esriUnits.esriMeters);
                    double? maxUnits = 2.0*semiMajorAxis;
                    if (convertUnits > maxUnits.GetValueOrDefault() && maxUnits.HasValue)
                        return Properties.Resources.LocalizedString492;
                }

                // no errors
                return string.Empty;
            }

            // With no input layers there is nothing to compare against.
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Records statistics, prepares output storage, stops if overwriting is refused, then runs
        /// the buffered hull helper.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var layersParam = (XtFeatureLayersParameter)parameters["feature_layers_2"];
            var layers = layersParam.Layers.ToArray();
            var featLayers = new IFeatureLayer[layers.Length];
            for (var i = 0; i < layers.Length; ++i)
                featLayers[i] = layers[i].OriginalObject as IFeatureLayer;

            // Statistics are written before the overwrite check, so they are recorded even for a
            // run that stops there.
            global::IxdaVan.ParameterStatistics.WriteFeatureLayersMultipleInput(layersParam, Name);
            global::IxdaVan.ParameterStatistics.WriteMultipleDataSourceCount(layersParam, Name, StatisticsPropertyType.InputDataCount, true);

            var pOutFc = (XtFeatureClassParameter)parameters["output_multipoint_feature_class"];
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(pOutFc, Name);

            // A feature dataset, when given, is used as the output container in place of the
            // workspace.
            object outWorkspace = ((SoldeVikGPFeatureClassParameter)pOutFc.GpParameter).FeatureDataset;
            if (outWorkspace == null)
                outWorkspace = ((SoldeVikGPFeatureClassParameter)pOutFc.GpParameter).Workspace;

            var outputStorage = new OutputStorage();
            outputStorage.InitFromGpTool((IDataset)outWorkspace, ((SoldeVikGPFeatureClassParameter)pOutFc.GpParameter).FeatureClassName);

            var bufferParam = (XtLengthValueParameter)parameters["buffer_distance"];
            // An empty buffer length becomes 0.
            var bufferSize = bufferParam.Length != null ? bufferParam.Length.GetValueOrDefault() : 0;
            var unit = bufferParam.Units;

            global::IxdaVan.ParameterStatistics.WriteBufferUnits(bufferParam, Name);

            // With no environment manager, overwriting counts as allowed; on refusal an error
            // naming the output path is reported and nothing is executed.
            if (!XtGpUtilities.OverwriteDataset(pOutFc.GpParameter.GpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Properties.Resources.LocalizedString334, pOutFc.DataSourcePath), gpMessages);
                return;
            }

            // The buffer is converted into the units of the first input layer's spatial reference,
            // so at least one input layer is needed here; the result is added to the current map.
            var convexHullHelper = new global::IxdaVan.ConvexHullTool(new ConvexHullParams()
            {
                InputLayers = featLayers,
                OutputStorage = outputStorage,
                AddToCurrentMap = true,
                BufferSize = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(bufferSize, unit, (ISpatialReferenceInfo)(featLayers[0].FeatureClass as IGeoDataset).SpatialReference)
            });
            // Passes the tracker's cancel object, or null when no tracker was given.
            convexHullHelper.ExecuteBuffer(tracker != null ? tracker.TrackCancel : null);
        }
    }
}
