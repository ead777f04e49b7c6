/*
 * Defines a hidden geoprocessing tool that takes polygon input features and line baseline
 * features, collects an output feature class, an output coordinate system choice, an optional
 * maximum distance and an optional ID field name, and passes them all to AlignPolygonsExecutor.
 * ConstructParameters builds the parameter set and its dependencies. UpdateParameters keeps the
 * default output, the schema and the coordinate system parameter in step with the inputs, and
 * ValidateParameterInternal checks each parameter by name. Execute reads the final values,
 * resolves the spatial reference and converts the distance before running the executor.
 * SaveParametersState and LoadParametersState carry the option, distance, ID field and well-known
 * text through the customizable properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Tools.AlignPolygons;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtAlignPolygonsTool : XtBaseTool
    {
        #region Constants

        /// <summary>
        /// Used as the supported geometry type of the input parameter in ConstructParameters, so
        /// only polygon layers are offered as input.
        /// </summary>
        internal const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Polygon;
        /// <summary>
        /// Used the same way for the baseline parameter, which accepts line layers only.
        /// </summary>
        internal const XtGeometryType BaselineFeaturesGeometryTypes = XtGeometryType.Line;

        /// <summary>
        /// Tracks the current value of the coordinate system option parameter. ConstructParameters,
        /// LoadParametersState and UpdateParameters set it.
        /// </summary>
        private OutputCSOption _currentOutputCSOption;
        /// <summary>
        /// Holds the last background-execution decision and starts as true. If a check throws
        /// before a new value is assigned, the previous decision is returned unchanged.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion

        #region Constructor

        public XtAlignPolygonsTool()
            : base(EnvConstants.CATEGORY_COMPONENTS, Resources.LocalizedText263)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Persisted coordinate system choice. SaveParametersState copies it from the option
        /// parameter, and LoadParametersState writes it back.
        /// </summary>
        [XtCustomizableProperty(OutputCSOption.UseInputCoordinateSystem)]
        public OutputCSOption OutputCSOptionValue { get; set; }

        /// <summary>
        /// Stays null until the first save. LoadParametersState skips restoring the distance while
        /// it is null.
        /// </summary>
        [XtCustomizableProperty(IsHidden = true)]
        public MaxDistanceConfig MaxDistance { get; set; }

        /// <summary>
        /// Assigned only in SaveParametersState. While it is null, LoadParametersState leaves the
        /// ID field parameter untouched.
        /// </summary>
        [XtCustomizableProperty(IsHidden = true)]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// Holds the text of the custom coordinate system when that option was saved, and an empty
        /// string otherwise. An empty value makes SetOutputCoordinateSystem fall back to the focus
        /// map.
        /// </summary>
        [XtCustomizableProperty("", IsHidden = true)]
        public string WellKnownText { get; private set; }

        #endregion

        #region Nested Types

        /// <summary>
        /// Pairs the saved distance with its units so that LoadParametersState can restore both
        /// together. A null Value means no distance was entered.
        /// </summary>
        public sealed class MaxDistanceConfig
        {
            #region Properties

            [XtCustomizableProperty]
            public double? Value { get; set; }

            [XtCustomizableProperty]
            public Units Units { get; set; }

            #endregion
        }

        #endregion

        #region Background Execution

        /// <summary>
        /// The checks run in a fixed order. An edit in progress, or an input or baseline feature
        /// class stored in a personal geodatabase, returns false. If IsFlagNotSet holds, the method
        /// returns true without looking at the output. Otherwise the result is true unless the
        /// output workspace is a personal geodatabase. Any exception raised along the way is
        /// swallowed, and the cached value is returned.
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

                XtFeatureLayerParameter inputFeatures =
                    (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];

                // The feature class is cast with as IDataset before its Workspace is read. Any
                // exception from this is caught by the surrounding handler.
                if (WorkspaceExtensions.IsPersonalGdbWorkspace((inputFeatures.FeatureLayer.FeatureClass as IDataset).Workspace))
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                XtFeatureLayerParameter baselineFeatures =
                    (XtFeatureLayerParameter)parameters[ParameterNames.BaselineFeatures];

                if (WorkspaceExtensions.IsPersonalGdbWorkspace((baselineFeatures.FeatureLayer.FeatureClass as IDataset).Workspace))
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                XtFeatureClassParameter outputParameter =
                    (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];

                // An output with no workspace yet counts as allowed for background execution.
                _canBeExecutedInBackground = outputParameter.Workspace == null ||
                                              !outputParameter.Workspace.IsPersonalGeodatabase();
            }
            catch (Exception)
            {
            }

            // Reads the cached field, so a failure on the first call returns the initial true.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        #endregion

        #region Tool Overrides

        /// <summary>
        /// Builds the seven parameters in the order returned below. Other methods find them by the
        /// keys in ParameterNames rather than by position.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            XtFeatureLayerParameter inputFeatures = new XtFeatureLayerParameter(Name, ParameterNames.InputFeatures,
                XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = InputFeaturesGeometryTypes
            };

            XtFeatureLayerParameter baselineFeatures = new XtFeatureLayerParameter(Name, ParameterNames.BaselineFeatures,
                XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = BaselineFeaturesGeometryTypes
            };

            // The output schema is set to simple polygon features and clones its dependency's
            // schema. The rule members are given as raw enum values.
            XtFeatureClassParameter outputFeatures =
                new XtFeatureClassParameter(Name, ParameterNames.OutputFeatures, XtParameterType.Required, XtParameterDirection.Output)
                {
                    GpParameterEdit =
                    {
                        Schema = new GPFeatureSchemaClass
                        {
                            CloneDependency = true,
                            GeometryType = esriGeometryType.esriGeometryPolygon,
                            GeometryTypeRule = (esriGPSchemaGeometryType)3,
                            FeatureType = esriFeatureType.esriFTSimple,
                            FeatureTypeRule = (esriGPSchemaFeatureType)1,
                            FieldsRule = (esriGPSchemaFieldsType)2
                        },
                    }
                };

            // Makes the output depend on the input parameter so that the output schema can be
            // derived from the input layer.
            outputFeatures.AddDependency(inputFeatures, false);
            // Starts each fresh parameter set with the input coordinate system option, and the
            // enum parameter below is given the same value.
            this._currentOutputCSOption = OutputCSOption.UseInputCoordinateSystem;

            XtEnumValueParameter<OutputCSOption> outputCsOption =
                new XtEnumValueParameter<OutputCSOption>(Name, ParameterNames.OutputCSOption, XtParameterType.Required, XtParameterDirection.Input, null)
                {
                    Value = this._currentOutputCSOption
                };

            // Starts disabled. UpdateParameters enables it only when the custom coordinate system
            // option is chosen.
            XtCoordinateSystemParameter outputCs =
                new XtCoordinateSystemParameter(Name, ParameterNames.OutputCS, XtParameterType.Required, XtParameterDirection.Input)
                {
                    Enabled = false
                };

            // Minimum 0 matches the check in ValidateParameterInternal, which blocks negative
            // lengths.
            XtLengthValueParameter maxDistance =
                new XtLengthValueParameter(Name, ParameterNames.MaxDistance, XtParameterType.Optional, XtParameterDirection.Input)
                {
                    Minimum = 0
                };

            XtStringValueParameter idFieldName =
                new XtStringValueParameter(Name, ParameterNames.IdFieldName, XtParameterType.Optional, XtParameterDirection.Input, null);

            // The ID field depends on both the input and the output, so
            // SetupSchemaAdditionalFields and ValidateFieldName can see both schemas when they
            // handle this parameter.
            idFieldName.AddDependency(inputFeatures, false);
            idFieldName.AddDependency(outputFeatures, false);

            return new XtParameters
            {
                inputFeatures,
                baselineFeatures,
                outputFeatures,
                outputCsOption,
                outputCs,
                maxDistance,
                idFieldName
            };
        }

        /// <summary>
        /// Execution of the tool
        /// </summary>
        /// <param name="parameters">Parameters of the tool</param>
        /// <param name="tracker">Cancellation tracker</param>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null, ESRI.ArcGIS.Geodatabase.IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter inputFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            // The layer's OriginalObject is cast directly to IFeatureLayer, which the executor
            // then receives.
            IFeatureLayer inputLayer = (IFeatureLayer)inputFeatures.Layer.OriginalObject;

            XtFeatureLayerParameter baselineFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.BaselineFeatures];
            IFeatureLayer baselineLayer = (IFeatureLayer)baselineFeatures.Layer.OriginalObject;

            SoldeVikGPFeatureClassParameter outputParameter = ((XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures]).GpParameter;

            // A target feature dataset takes precedence over the workspace, so the output is
            // created inside the dataset when one is given.
            object outputStorage = outputParameter.FeatureDataset ?? outputParameter.Workspace;
            string outputFeatureClassName = outputParameter.FeatureClassName;

            ISpatialReference outputSr = ((XtCoordinateSystemParameter)parameters[ParameterNames.OutputCS]).Value;

            // The coordinate system parameter can be empty. In that case the input feature class's
            // spatial reference is used, then the layer's own if the class has none.
            if (outputSr == null)
            {
                outputSr = ((IGeoDataset)inputLayer.FeatureClass).SpatialReference ?? ((IGeoDataset)inputLayer).SpatialReference;
            }

            XtStringValueParameter idField = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];

            // An ID field is added only when the environment does not skip this parameter and the
            // name is not blank. A name of only spaces, for example, gives false.
            bool addIdField = !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, EnvConstants.CATEGORY_COMPONENTS, ParameterNames.IdFieldName)
                    && !string.IsNullOrWhiteSpace(idField.ValueAsText);

            double? maxDistance = null;

            XtLengthValueParameter maxDistanceParameter = (XtLengthValueParameter)parameters[ParameterNames.MaxDistance];

            // The distance is converted after outputSr has been resolved above, so the conversion
            // targets the actual output spatial reference, including the fallback. Moving this
            // block earlier would convert against a possibly null reference. When no value is
            // entered, MaxDistance stays null.
            if (maxDistanceParameter.Value != null)
            {
                var maxDistanceValue = maxDistanceParameter.Length.Value;
                maxDistance = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(maxDistanceValue, maxDistanceParameter.Units, outputSr);
            }

            // Each layer uses only its selected features when the environment allows selections
            // and the layer has a selection. Otherwise all its features are used. A spatial index
            // is always requested for the output.
            AlignPolygonsExecutor exec = new AlignPolygonsExecutor
            {
                InputFeatureLayer = inputLayer,
                InputLayerUseSelectedFeatures = inputFeatures.CanUseSelectedObjects(gpEnvManager) && inputFeatures.HasSelectedObjects,
                BaselineLayer = baselineLayer,
                BaselineLayerUseSelectedFeatures = baselineFeatures.CanUseSelectedObjects(gpEnvManager) && baselineFeatures.HasSelectedObjects,
                OutputStorage = outputStorage,
                OutputSpatialReference = outputSr,
                CreateSpatialIndex = true,
                OutputFeatureClassName = outputFeatureClassName,
                AddIdField = addIdField,
                IdFieldName = idField.ValueAsText,
                MaxDistance = maxDistance
            };

            // A missing tracker passes null, so the executor runs without a cancel tracker.
            exec.Execute(tracker == null ? null : tracker.TrackCancel);
        }

        /// <summary>
        /// Runs the base restore first, then overwrites the tool's own parameters from the
        /// persisted properties. The option parameter and the tracking field are always set.
        /// Distance and ID field are restored only if they were saved before.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var outputCsOption = (XtEnumValueParameter<OutputCSOption>)parameters[ParameterNames.OutputCSOption];
            outputCsOption.Value = OutputCSOptionValue;
            _currentOutputCSOption = OutputCSOptionValue;

            if (MaxDistance != null)
            {
                XtLengthValueParameter maxDistance = (XtLengthValueParameter)parameters[ParameterNames.MaxDistance];
                maxDistance.Value = MaxDistance.Value;
                maxDistance.XtUnits = MaxDistance.Units;
            }
            if (IdField != null)
            {
                XtStringValueParameter idField = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
                idField.AddField = IdField.Add;
                idField.Value = IdField.FieldName;
            }

            // The custom coordinate system is rebuilt from the saved text, or taken from the focus
            // map when no text was saved.
            if (OutputCSOptionValue == OutputCSOption.CustomCoordinateSystem)
            {
                XtCoordinateSystemParameter outputCsParameter = (XtCoordinateSystemParameter)parameters[ParameterNames.OutputCS];
                SetOutputCoordinateSystem(outputCsParameter);
            }
        }

        /// <summary>
        /// The reverse of LoadParametersState. The config objects are created lazily on the first
        /// save, and then overwritten with the current parameter values each time.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var outputCsOption = (XtEnumValueParameter<OutputCSOption>)parameters[ParameterNames.OutputCSOption];
            var outputCsOptionValue = outputCsOption.Value;

            OutputCSOptionValue = outputCsOptionValue;
            if (MaxDistance == null)
            {
                MaxDistance = new MaxDistanceConfig();
            }
            XtLengthValueParameter maxDistance = (XtLengthValueParameter)parameters[ParameterNames.MaxDistance];
            MaxDistance.Value = maxDistance.Value;
            MaxDistance.Units = maxDistance.XtUnits;

            if (IdField == null)
            {
                IdField = new XtIdField();
            }
            XtStringValueParameter idField = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
            IdField.Add = idField.AddField;
            IdField.FieldName = idField.Value;

            // The text is stored only for the custom option. Clearing it otherwise makes a later
            // switch to custom without a new save fall back to the focus map.
            if (OutputCSOptionValue == OutputCSOption.CustomCoordinateSystem)
            {
                XtCoordinateSystemParameter outputCsParameter = (XtCoordinateSystemParameter)parameters[ParameterNames.OutputCS];
                WellKnownText = SpatialReference.ToWellKnownText(outputCsParameter.Value);
            }
            else
            {
                WellKnownText = string.Empty;
            }
        }

        /// <summary>
        /// Updates the tool parameters passed to the tool by the geoprocessor.
        /// </summary>
        /// <param name="parameters">Parameters to be updated.</param>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // Runs the base update first. It then fills in the default output location and file
            // extension from the input, adds any ID field to the output schema, and finally syncs
            // the coordinate system parameter with the chosen option.
            base.UpdateParameters(parameters, gpEnvManager);

            XtFeatureLayerParameter inputFeaturesParameter = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            XtFeatureClassParameter outputParameter = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, Name, outputParameter, inputFeaturesParameter, false, false, false);

            XtGpUtilities.UpdateOutputFileExtension(outputParameter, XtDatasetType.File);

            XtGpUtilities.SetupSchemaAdditionalFields(parameters[ParameterNames.InputFeatures],
                parameters[ParameterNames.OutputFeatures], parameters[ParameterNames.IdFieldName]);

            XtCoordinateSystemParameter outputCsParameter =
                (XtCoordinateSystemParameter)parameters[ParameterNames.OutputCS];

            XtEnumValueParameter<OutputCSOption> outputCSOption =
                (XtEnumValueParameter<OutputCSOption>)parameters[ParameterNames.OutputCSOption];
            // Keeps the tracking field equal to the option parameter's current value.
            if (_currentOutputCSOption != outputCSOption.Value)
            {
                _currentOutputCSOption = outputCSOption.Value;
            }

            var option = outputCSOption.Value;
            switch (option)
            {
                // With the input option, the coordinate system parameter is locked and shows the
                // input feature class's spatial reference. It becomes null when no input layer is
                // set.
                case OutputCSOption.UseInputCoordinateSystem:
                    {
                        outputCsParameter.Enabled = false;
                        outputCsParameter.Value = inputFeaturesParameter == null || inputFeaturesParameter.FeatureLayer == null
                            ? null
                            : (inputFeaturesParameter.FeatureLayer.FeatureClass as IGeoDataset).SpatialReference;

                        break;
                    }

                // With the custom option, the parameter is unlocked and keeps whatever value it
                // already holds. Option values not listed here leave it unchanged.
                case OutputCSOption.CustomCoordinateSystem:
                    {
                        outputCsParameter.Enabled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Validates the specified tool parameter.
        /// </summary>
        /// <param name="result">The validation result.</param>
        /// <param name="param">The tool parameter to validate.</param>
        /// <param name="parameters">All tool parameters.</param>
        /// <param name="gpEnvManager">Optional environments used by the validation.</param>
        /// <param name="invokedFromGpTool">if set to <c>true</c> this method has been invoked from a GP tool.</param>
        /// <returns>
        /// The modified validation result.
        /// </returns>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // Checks only the parameter currently being validated. Parameter names without a case
            // here, such as the baseline and the coordinate system option, get no checks of their
            // own.
            switch (param.Name)
            {
                case ParameterNames.InputFeatures:
                    {
                        XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                        break;
                    }

                case ParameterNames.OutputFeatures:
                        {
                            // Using the input feature class as the output is a blocking error.
                            if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InputFeatures], param))
                            {
                                result.AddError(Resources.LocalizedText209, XtErrorType.Blocker);
                            }

                            IXtDataSourceParameter outputFeaturesParameter = param as IXtDataSourceParameter;

                            // check if the length of the dataset name is greater than maximum length
                            XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFeaturesParameter);

                            // The existing-dataset notice is shown only outside GP tool
                            // invocation, and it uses the runner's overwrite setting.
                            if (!invokedFromGpTool)
                            {
                                // Show a message stating that the output represents an existing dataset
                                XtParameterValidator.NotifyIfDatasetExists(result, outputFeaturesParameter,
                                    XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                            }

                            break;
                        }

                case ParameterNames.IdFieldName:
                    {
                        // The name is checked against both the input and output schemas. The
                        // resulting Error is added as a blocker without a separate test for
                        // whether one was found.
                        var idFieldValidation = XtGpUtilities.ValidateFieldName(
                            parameters[ParameterNames.InputFeatures],
                            parameters[ParameterNames.OutputFeatures], param, null, true, true);
                        result.AddError(idFieldValidation.Error, XtErrorType.Blocker);

                        break;
                    }
                // An empty or unreadable length adds no error. Zero is accepted, and a negative
                // value such as -1 blocks execution.
                case ParameterNames.MaxDistance:
                    {
                        XtLengthValueParameter maxDistance = (XtLengthValueParameter)param;
                        if (maxDistance.IsEmpty)
                            break;

                        double? maxDistanceValue = maxDistance.Length;
                        if (maxDistanceValue == null)
                            break;

                        if (maxDistanceValue < 0)
                        {
                            result.AddError(Resources.LocalizedText51, XtErrorType.Blocker);
                        }
                        break;
                    }
                case ParameterNames.OutputCS:
                    {
                        // do nothing
                        break;
                    }
            }

            return result;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the output coordinate system from the saved well-known text or, if there is none, from the focus map.
        /// </summary>
        /// <param name="outputCSParameter"></param>
        public void SetOutputCoordinateSystem(XtCoordinateSystemParameter outputCSParameter)
        {
            // Without saved text, the focus map's spatial reference is used. This is null when the
            // application document is not an IMxDocument. Otherwise the reference is rebuilt from
            // the saved text.
            if (string.IsNullOrEmpty(WellKnownText))
            {
                var currentDocument = ArcGisUtils.Application.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;

                outputCSParameter.Value = currentDocument != null ? currentDocument.FocusMap.SpatialReference : null;
                return;
            }
            else
            {
                ISpatialReference spatialReference = SpatialReference.FromWellKnownText(WellKnownText);
                outputCSParameter.Value = spatialReference;
            }
        }

        #endregion

        #region Parameter Names

        /// <summary>
        /// These keys index the parameter collection in every method and name the ID field
        /// parameter in the environment skip check. A key must match the one used in
        /// ConstructParameters, or the lookups and casts elsewhere will not find that parameter.
        /// </summary>
        public static class ParameterNames
        {
            #region Constants

            public const string InputFeatures = "in_features";
            public const string BaselineFeatures = "in_baseline";
            public const string OutputFeatures = "out_feature_class";
            public const string OutputCSOption = "output_cs_source";
            public const string OutputCS = "output_cs";
            public const string MaxDistance = "max_distance";
            public const string IdFieldName = "id_field_name";

            #endregion
        }

        #endregion
    }
}
