/*
 * Builds a geoprocessing tool from four parameters looked up by fixed names: an input layer
 * (IN_FEATURES), an erase layer (ERASE_FEATURES), an output feature class (OUT_FEATURE_CLASS) and
 * an optional XY tolerance. ConstructParameters creates them, UpdateParameters fills the default
 * output name and geometry type, and ValidateParameterInternal checks each one by name. Execute
 * reads them back, logs them, and passes the layers, selection flags, output name and storage, and
 * tolerance to EraseFeaturesExecutor, which does the work. CanBeExecutedInBackground decides from
 * the same parameters whether the run may leave the foreground.
 */
namespace SoldeVik.IxdaVan.Tools
{
    using System.Collections.Generic;

    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Geoprocessing;
    using ESRI.ArcGIS.Geodatabase;

    using SoldeVik.Utils.AL;
    using SoldeVik.Common.Converters;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Validation;

    using T = SoldeVik.IxdaVan.Tools.EraseFeatures;
    using SoldeVik.IxdaVan.Tools.Properties;

    internal sealed class XtEraseFeaturesTool : XtBaseTool
    {
        /// <summary>
        /// Both input layers accept this same flag combination of polygon, polyline, point and
        /// multipoint geometry.
        /// </summary>
        private const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Polygon | XtGeometryType.Polyline | XtGeometryType.Point | XtGeometryType.Multipoint;
        /// <summary>
        /// Holds the last background decision. If a check throws, the method returns whatever this
        /// held before, which is the value from an earlier call or the initial true.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtEraseFeaturesTool() : base("XtEraseFeaturesToolDisplayName", Resources.LocalizedText293)
        {
        }

        /// <summary>
        /// Background execution is not allowed when a personal geodatabase is involved.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Checks run in order and the first match wins: an edit in progress, then an input
            // layer in a personal geodatabase, then a non-empty erase layer in one. Each of these
            // gives false. Only after them does the flag check or the output workspace decide.
            try
            {
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (((parameters["IN_FEATURES"] as XtFeatureLayerParameter).FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                XtFeatureLayerParameter filParam = (XtFeatureLayerParameter)parameters["ERASE_FEATURES"];
                // An empty erase layer skips this check, so its workspace is not read.
                if (!filParam.IsEmpty && (filParam.FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // When this flag check passes, the answer is true without looking at the output
                // workspace.
                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                SoldeVikGPFeatureClassParameter fcParam = parameters["OUT_FEATURE_CLASS"].GpParameter as SoldeVikGPFeatureClassParameter;
                // The output is refused for background use only when its workspace is a personal
                // geodatabase.
                _canBeExecutedInBackground = !fcParam.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }

            // Any exception above lands here with the field unchanged by the step that threw.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Constructs Erase tool parameters
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            XtFeatureLayerParameter inFeaturesParam =
                new XtFeatureLayerParameter(base.Name, "IN_FEATURES", XtParameterType.Required, XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = InputFeaturesGeometryTypes
                };

            XtFeatureLayerParameter eraseFeaturesParam =
                new XtFeatureLayerParameter(base.Name, "ERASE_FEATURES", XtParameterType.Required, XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = InputFeaturesGeometryTypes
                };
            // Makes the erase layer depend on the input layer.
            eraseFeaturesParam.AddDependency(inFeaturesParam, true);

            // The output schema starts as polygon under the maximum geometry rule.
            // UpdateParameters later replaces the geometry type with the input layer's shape.
            XtFeatureClassParameter outFeatureClassParam =
                new XtFeatureClassParameter(base.Name, "OUT_FEATURE_CLASS", XtParameterType.Required, XtParameterDirection.Output)
                {
                    GpParameterEdit =
                    {
                        Schema = new GPFeatureSchemaClass()
                        {
                            CloneDependency = true,
                            GeometryType = esriGeometryType.esriGeometryPolygon,
                            GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax
                        }
                    }
                };
            // Ties the output to the input layer, so the schema can clone from it.
            outFeatureClassParam.AddDependency(inFeaturesParam, false);

            XtLengthValueParameter toleranceParam = new XtLengthValueParameter(
                base.Name,
                "XY_TOLERANCE",
                XtParameterType.Optional,
                XtParameterDirection.Input);

            // Each parameter is added under the name given in its constructor. Those names are the
            // keys that Execute, UpdateParameters and validation use to look it up.
            XtParameters xtParameters = new XtParameters();
            xtParameters.Add(inFeaturesParam);
            xtParameters.Add(eraseFeaturesParam);
            xtParameters.Add(outFeatureClassParam);
            xtParameters.Add(toleranceParam);
            return xtParameters;
        }

        /// <summary>
        /// Executes the erase tool
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter gpParameter = (XtFeatureLayerParameter)parameters["IN_FEATURES"];

            bool useSourceSel;
            // A layer's selection is used only when the environment allows it and the layer
            // actually has selected features. Otherwise the whole layer is processed.
            if (gpParameter.CanUseSelectedObjects(gpEnvManager) && gpParameter.HasSelectedObjects)
            {
                useSourceSel = true;
            }
            else
            {
                useSourceSel = false;
            }

            XtFeatureLayerParameter gpParameter2 = (XtFeatureLayerParameter)parameters["ERASE_FEATURES"];
            bool useOverlaySel;
            if (gpParameter2.CanUseSelectedObjects(gpEnvManager) && gpParameter2.HasSelectedObjects)
            {
                useOverlaySel = true;
            }
            else
            {
                useOverlaySel = false;
            }

            XtFeatureClassParameter gpParameter3 = (XtFeatureClassParameter)parameters["OUT_FEATURE_CLASS"];
            SoldeVikGPFeatureClassParameter param = ((XtBaseParameter<SoldeVikGPFeatureClassParameter>)gpParameter3).GpParameter;

            XtLengthValueParameter lengthParam = (XtLengthValueParameter)parameters["XY_TOLERANCE"];

            // log parameters
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(gpParameter, base.Name);
            // The logged counts take the same selection flags, so they match what the executor
            // will read.
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(gpParameter, base.Name, useSourceSel);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerOverlay(gpParameter2, base.Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerSplitCount(gpParameter2, base.Name, useOverlaySel);
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(gpParameter3, base.Name);
            global::IxdaVan.ParameterStatistics.WriteToleranceUnits(lengthParam, base.Name);

            T.EraseFeaturesExecutor eraseFeaturesExecutor = new T.EraseFeaturesExecutor()
            {
                InputFeatureLayer = gpParameter.Layer.OriginalObject as IFeatureLayer,
                UseSourceLayerSelection = useSourceSel,
                OverlayLayer = gpParameter2.Layer.OriginalObject as IFeatureLayer,
                UseOverlayLayerSelection = useOverlaySel,
                OutputFeatureClassName = param.FeatureClassName,
            };
            // A feature dataset, when set, takes priority over the workspace as the place to write
            // output. The object cast lets the two unrelated types share one ?? expression.
            eraseFeaturesExecutor.OutputStorage = (object)param.FeatureDataset ?? param.Workspace;
            // An empty tolerance becomes 0, while the units are passed along unchanged.
            eraseFeaturesExecutor.Tolerance = lengthParam.Length == null ? 0 : lengthParam.Length.Value;
            eraseFeaturesExecutor.ToleranceUnits = lengthParam.Units;
            // With no tracker, null is passed as the cancel object.
            eraseFeaturesExecutor.Execute(tracker?.TrackCancel);
        }

        /// <summary>
        /// Generates output filename and sets out schema to input's schema
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // Base handling runs first, before the output name and schema are derived here.
            base.UpdateParameters(parameters, gpEnvManager);

            XtFeatureLayerParameter inputFeatureLayerParameter = (XtFeatureLayerParameter)parameters["IN_FEATURES"];
            XtFeatureClassParameter outputFeatureClassParameter = (XtFeatureClassParameter)parameters["OUT_FEATURE_CLASS"];

            // generate output filename
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, outputFeatureClassParameter, inputFeatureLayerParameter, false, false, false);
            // The extension is adjusted after the default name is generated, so a generated name
            // also gets the feature class extension.
            XtGpUtilities.UpdateOutputFileExtension(outputFeatureClassParameter, XtDatasetType.FeatureClass);
            // set output schema based on input layer's shape
            IXtLayer inLayer = inputFeatureLayerParameter.Layer;
            // With no input layer chosen, the output schema keeps its previous geometry type.
            if (inLayer != null)
            {
                // Puts a fresh feature schema in place when the current one is of another kind, so
                // the cast below cannot yield null.
                if (!(outputFeatureClassParameter.GpParameter3.Schema is IGPFeatureSchema))
                {
                    outputFeatureClassParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass();
                }
                IGPFeatureSchema schema = outputFeatureClassParameter.GpParameter3.Schema as IGPFeatureSchema;
                ((IGPSchema)schema).CloneDependency = true;
                // Overrides the polygon default from ConstructParameters with the input layer's
                // own shape type.
                schema.GeometryType = XtGeometryUtils.ToEsriGeometryType(inputFeatureLayerParameter.ShapeType);
            }
        }

        /// <summary>
        /// Validates input parameters
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            double? nullable;
            string name = param.Name;
            switch (name)
            {
                case "IN_FEATURES":
                    {
                        XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                        break;
                    }
                case "ERASE_FEATURES":
                    {
                        // If the input layer and erase layer fail this check, an error is added
                        // and the geometry comparison is skipped.
                        if (!XtGpUtilities.ValidateInputNotOutput(parameters["IN_FEATURES"], param))
                        {
                            result.AddError(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText4513, XtErrorType.Undefined);
                        }
                        else
                        {
                            XtFeatureLayerParameter eraseFeatureLayerParam = (XtFeatureLayerParameter)param;
                            XtFeatureLayerParameter inFeatureLayerParam = (XtFeatureLayerParameter)parameters["IN_FEATURES"];

                            // A missing or empty layer maps to Undefined, and an Undefined type on
                            // either side skips the comparison. Otherwise the underlying enum
                            // values are compared, and an erase type whose value is lower than the
                            // input's gives an error.
                            XtGeometryType inFeaturesGeomType = (inFeatureLayerParam == null || inFeatureLayerParam.IsEmpty) ? XtGeometryType.Undefined : inFeatureLayerParam.ShapeType;
                            XtGeometryType eraseFeaturesGeomType = (eraseFeatureLayerParam == null || eraseFeatureLayerParam.IsEmpty) ? XtGeometryType.Undefined : eraseFeatureLayerParam.ShapeType;

                            // check input geometry types
                            if ((inFeaturesGeomType != XtGeometryType.Undefined) &&
                                (eraseFeaturesGeomType != XtGeometryType.Undefined) &&
                                (eraseFeaturesGeomType < inFeaturesGeomType))
                            {
                                result.AddError(SoldeVik.IxdaVan.Tools.Properties.Resources.ResourceString10, XtErrorType.Undefined);
                            }
                        }

                        // The no-records warning is added even after an error on this parameter.
                        XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                        break;
                    }
                case "OUT_FEATURE_CLASS":
                    {
                        // The output is compared with the input layer first. Because of the
                        // else-if, at most one of these two errors is added.
                        if (!XtGpUtilities.ValidateInputNotOutput(parameters["IN_FEATURES"], param))
                        {
                            result.AddError(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText209, XtErrorType.Undefined);
                        }
                        else if (!XtGpUtilities.ValidateInputNotOutput(parameters["ERASE_FEATURES"], param))
                        {
                            result.AddError(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText4613, XtErrorType.Undefined);
                        }

                        var dsParam = param as IXtDataSourceParameter;
                        // The name length check runs whatever happened in the comparisons above.
                        XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, dsParam);
                        if (!invokedFromGpTool)
                        {
                            // The existing-dataset notice is skipped when the call comes from the
                            // GP tool. Otherwise it uses the runner's overwrite setting.
                            XtParameterValidator.NotifyIfDatasetExists(result, dsParam, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                        }
                        break;
                    }
                case "XY_TOLERANCE":
                    {
                        nullable = ((XtLengthValueParameter)param).Length;
                        // Only a non-null negative length is an error. For example, null or 0
                        // passes and -1 fails.
                        if (!(nullable.HasValue && nullable.Value < 0))
                            break;
                        result.AddError(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText4413, XtErrorType.Undefined);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // The same result object that was passed in is returned, now holding any errors or
            // warnings added above.
            return result;
        }
    }
}
