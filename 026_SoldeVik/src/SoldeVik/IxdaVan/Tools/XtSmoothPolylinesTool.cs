/*
 * Smooths the polyline features of an input layer and writes the result to a new feature class.
 * ConstructParameters builds the parameter set: input layer, an output class whose schema follows
 * the input, the algorithm, topological-error handling, a level of detail and an optional ID
 * field. UpdateParameters and ValidateParameterInternal keep those values consistent while they
 * are edited. Execute then reads them, records usage statistics, checks whether the output may be
 * overwritten and hands the work to SmoothPolylinesExecutor. SaveParametersState and
 * LoadParametersState copy the chosen values between the parameter set and the customizable
 * properties below.
 */
using System;
using ESRI.ArcGIS.Carto;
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
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.SmoothPolylines;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtSmoothPolylinesTool : XtBaseTool
    {
        #region Fields

        /// <summary>
        /// These names are the keys every method uses to look parameters up in IXtParameters, so a
        /// parameter's name here and its lookups elsewhere must match.
        /// </summary>
        public const string InputFeaturesParamName = "in_features";
        public const string OutputFeatureClassParamName = "out_feature_class";
        public const string SmoothAlgorithmParamName = "smooth_alg";
        public const string HandlingErrorsParamName = "handling_errors";
        public const string LevelOfDetailParamName = "level_of_detail";
        public const string IdFieldParamName = "id_field_name";

        private const string _pointFeatureClassSuffix = "_Point";

        /// <summary>
        /// Holds the last answer of CanBeExecutedInBackground and starts as true. If a check
        /// throws, the stored value is returned, so a failure on the very first call yields true.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Passes the tool name and its localized display text to the base tool.
        /// </summary>
        public XtSmoothPolylinesTool()
            : base(ToolNames.SmoothPolylines, Properties.Resources.LocalizedText263)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Customizable default for the algorithm; LoadParametersState copies it into the algorithm
        /// parameter.
        /// </summary>
        [XtCustomizableProperty(SmoothingAlgorithm.Bezier)]
        public SmoothingAlgorithm SmoothingAlgorithm { get; set; }

        /// <summary>
        /// The customizable choices are limited to these two values. ConstructParameters separately
        /// filters the enum parameter to members whose integer value is below 2.
        /// </summary>
        [XtCustomizableProperty(HandlingTopologicalErrors.IdentifyAndWarn,
            Values = new object[]
            {
                HandlingTopologicalErrors.IdentifyAndWarn,
                HandlingTopologicalErrors.NoCheck
            })]
        public HandlingTopologicalErrors HandlingTopologicalErrors { get; set; }

        /// <summary>
        /// Stays null until SaveParametersState runs for the first time. While it is null,
        /// LoadParametersState leaves the ID field parameter untouched.
        /// </summary>
        [XtCustomizableProperty(null)]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// Defaults to 100, the same default the level-of-detail parameter gets in
        /// ConstructParameters.
        /// </summary>
        [XtCustomizableProperty(100)]
        public int LOD { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// The checks run in a fixed order and each result is also stored in the field. An edit in
        /// progress gives false. An input in a personal geodatabase gives false. When the flag is
        /// not set the answer is true. Otherwise the answer is true only if the output workspace is
        /// not a personal geodatabase.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // A failed cast or a null reference anywhere below lands in the empty catch, and the
            // previously stored answer is returned.
            try
            {
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if ((((XtFeatureLayerParameter)parameters[InputFeaturesParamName])
                    .FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                // The `as` cast yields null for any other parameter type; the next line would then
                // throw, and the catch would keep the old answer.
                SoldeVikGPFeatureClassParameter gpFeatureClass =
                    parameters[OutputFeatureClassParamName].GpParameter
                    as SoldeVikGPFeatureClassParameter;

                _canBeExecutedInBackground = !gpFeatureClass.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }

            // No line in this class sets the field to null, so this returns the value stored by
            // the last successful check, or the initial true.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Parameters are added in a fixed order because later ones look up earlier ones by name to
        /// declare dependencies. The output and ID field parameters therefore need the input layer
        /// to be added first.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var parameters = new XtParameters();

            // Only polyline layers are accepted as input.
            XtFeatureLayerParameter inputFeatures = new XtFeatureLayerParameter(Name, InputFeaturesParamName,
                XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polyline
            };
            parameters.Add(inputFeatures);

            var outputFeatureClass =
                new XtFeatureClassParameter(
                    Name, OutputFeatureClassParamName, XtParameterType.Required, XtParameterDirection.Output);
            // CloneDependency makes the output schema a clone of its dependency (the input layer).
            // The geometry type is forced to polyline, and the feature type is taken from the
            // first dependency.
            outputFeatureClass.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                GeometryType = esriGeometryType.esriGeometryPolyline,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
            };

            outputFeatureClass.AddDependency(parameters[InputFeaturesParamName], false);
            parameters.Add(outputFeatureClass);

            parameters.Add(new XtEnumValueParameter<SmoothingAlgorithm>(
                Name, SmoothAlgorithmParamName, XtParameterType.Required, XtParameterDirection.Input)
            {
                Value = SmoothingAlgorithm.Bezier
            });

            // The filter offers only members whose underlying integer value is 0 or 1.
            parameters.Add(new XtEnumValueParameter<HandlingTopologicalErrors>(Name, HandlingErrorsParamName,
                XtParameterType.Required, XtParameterDirection.Input, x_ => (int)x_ < 2)
            {
                Value = HandlingTopologicalErrors.IdentifyAndWarn
            });

            // Optional, limited to 50–500 and defaulting to 100. Its limits are the same numbers
            // that ValidateParameterInternal and Execute use.
            parameters.Add(new XtIntValueParameter(
                Name, LevelOfDetailParamName, XtParameterType.Optional, XtParameterDirection.Input)
            {
                Minimum = 50,
                Maximum = 500,
                Value = 100
            });

            // The ID field depends on both the input layer and the output class. UpdateParameters
            // and the validation below use all three together.
            XtStringValueParameter idField =
                new XtStringValueParameter(Name, IdFieldParamName, XtParameterType.Optional, XtParameterDirection.Input);
            idField.AddDependency(parameters[InputFeaturesParamName], false);
            idField.AddDependency(outputFeatureClass, false);
            parameters.Add(idField);

            return parameters;
        }

        /// <summary>
        /// The base update runs first. The output then gets a default name derived from the input
        /// and a matching file extension, and the schema is given any additional ID field.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef,
                Name, parameters[OutputFeatureClassParamName], parameters[InputFeaturesParamName], false, false, false);

            XtGpUtilities.UpdateOutputFileExtension(parameters[OutputFeatureClassParamName], XtDatasetType.FeatureClass);

            SmoothingAlgorithm smoothingAlgorithm =
                ((XtEnumValueParameter<SmoothingAlgorithm>)parameters[SmoothAlgorithmParamName]).Value;
            // Choosing any algorithm other than Bezier disables the level of detail. Validation
            // then skips its range check, and Execute records no level-of-detail statistic.
            parameters[LevelOfDetailParamName].Enabled = smoothingAlgorithm == SmoothingAlgorithm.Bezier;

            XtGpUtilities.SetupSchemaAdditionalFields(parameters[InputFeaturesParamName],
                parameters[OutputFeatureClassParamName], parameters[IdFieldParamName]);
        }

        /// <summary>
        /// Checks one parameter at a time and adds errors or warnings to the result passed in.
        /// Parameters with no case here return that result unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case InputFeaturesParamName:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case OutputFeatureClassParamName:
                    // When the input and output are the same, an error is added. The checks below
                    // still run, so one pass can add several messages.
                    if (!XtGpUtilities.ValidateInputNotOutput(
                        parameters[InputFeaturesParamName], parameters[OutputFeatureClassParamName]))
                    {
                        result.AddError(Properties.Resources.LocalizedText209,
                            XtErrorType.ParameterInvalid);
                    }

                    IXtDataSourceParameter outputFeatureClass = param as IXtDataSourceParameter;

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFeatureClass);
                    // The "dataset exists" notice is only raised for interactive validation and
                    // uses the overwrite setting of the GpToolRunner singleton.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, outputFeatureClass,
                            XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;
                case IdFieldParamName:
                    {
                        XtGpUtilities.FieldValidationResult validateField =
                            XtGpUtilities.ValidateFieldName(
                                parameters[InputFeaturesParamName], parameters[OutputFeatureClassParamName], param);
                        // Passes on the error reported by ValidateFieldName for the ID field name
                        // against the input and output.
                        result.AddError(validateField.Error, XtErrorType.ParameterInvalid);
                    }
                    break;
                case LevelOfDetailParamName:
                    // The range check applies only to Bezier, the algorithm for which
                    // UpdateParameters enables this parameter.
                    if (((XtEnumValueParameter<SmoothingAlgorithm>)parameters[SmoothAlgorithmParamName]).Value !=
                        SmoothingAlgorithm.Bezier)
                    {
                        break;
                    }

                    XtIntValueParameter lod = (XtIntValueParameter)parameters[LevelOfDetailParamName];
                    if (!lod.Enabled)
                    {
                        // This returns a fresh success result instead of the result that was
                        // passed in.
                        return XtValidationResultUtils.Success();
                    }

                    // A call from the GP tool treats an empty value as an error, while interactive
                    // validation accepts an empty value. In both branches 40 fails, 50 and 500
                    // pass, and 501 fails, each with the same 50–500 message.
                    if (invokedFromGpTool)
                    {
                        double? value = lod.Value;
                        if (value == null)
                        {
                            result.AddError(
                                string.Format(Properties.Resources.LocalizedText4710, 50, 500),
                                XtErrorType.ParameterInvalid);
                            break;
                        }

                        value = lod.Value;
                        if (value < (double)50)
                        {
                            result.AddError(
                                string.Format(Properties.Resources.LocalizedText4710, 50, 500),
                                XtErrorType.ParameterInvalid);
                        }
                        else
                        {
                            value = lod.Value;
                            if (value > (double)500)
                            {
                                result.AddError(
                                    string.Format(Properties.Resources.LocalizedText4710, 50, 500),
                                    XtErrorType.ParameterInvalid);
                            }
                        }
                    }
                    else
                    {
                        double? value = lod.Value;
                        if (!value.HasValue)
                        {
                        }
                        else
                        {
                            value = lod.Value;
                            if (value < (double)50)
                            {
                                result.AddError(
                                    string.Format(Properties.Resources.LocalizedText4710, 50, 500),
                                    XtErrorType.ParameterInvalid);
                            }
                            else
                            {
                                value = lod.Value;
                                if (value > (double)500)
                                {
                                    result.AddError(
                                        string.Format(Properties.Resources.LocalizedText4710, 50, 500),
                                        XtErrorType.ParameterInvalid);
                                }
                            }
                        }
                    }
                    break;
            }

            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter features = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];

            IFeatureLayer fl = features.FeatureLayer;

            // The selection is used only when the environment allows selected objects and the
            // layer actually has a selection; otherwise every feature is processed.
            bool selectedFeatures = features.CanUseSelectedObjects(gpEnvManager) &&
                                    features.HasSelectedObjects;

            XtFeatureClassParameter outputFeatureClassParam =
                (XtFeatureClassParameter)parameters[OutputFeatureClassParamName];
            // The same output parameter is read twice: once as the tool wrapper for statistics and
            // messages, and once as its underlying GP parameter for the name and storage location.
            var output = (SoldeVikGPFeatureClassParameter)parameters[OutputFeatureClassParamName].GpParameter;

            // Statistics are written before the overwrite check, so they are recorded even when
            // the run stops there.
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(features, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(features, Name, selectedFeatures);
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(outputFeatureClassParam, Name);

            XtEnumValueParameter<SmoothingAlgorithm> smoothingAlgorithmParam =
                (XtEnumValueParameter<SmoothingAlgorithm>)parameters[SmoothAlgorithmParamName];
            var algorithm = smoothingAlgorithmParam.Value;
            global::IxdaVan.ParameterStatistics.WriteEnumValue(smoothingAlgorithmParam, Name,
                StatisticsPropertyType.Algorithm);

            XtEnumValueParameter<HandlingTopologicalErrors> errorHandlingTypeParam =
                (XtEnumValueParameter<HandlingTopologicalErrors>)parameters[HandlingErrorsParamName];
            var errorHandlingType = errorHandlingTypeParam.Value;
            global::IxdaVan.ParameterStatistics.WriteEnumValue(errorHandlingTypeParam, Name,
                StatisticsPropertyType.HandlingTopologicalErrors);

            double? lod = ((XtIntValueParameter)parameters[LevelOfDetailParamName]).Value;
            // An empty value becomes 100, and any value outside 50–500 is reset to 100 instead of
            // clamped. For example, 600 gives 100, 40 gives 100 and 75 stays 75. Convert.ToInt32
            // rounds a fractional double to the nearest integer, with ties going to the even
            // number.
            int currentSmoothingTolerance = Convert.ToInt32(lod ?? 100);
            if (currentSmoothingTolerance > 500)
            {
                currentSmoothingTolerance = 100;
            }
            else if (currentSmoothingTolerance < 50)
            {
                currentSmoothingTolerance = 100;
            }

            if (algorithm == SmoothingAlgorithm.Bezier)
            {
                global::IxdaVan.ParameterStatistics.WriteValuePosition(
                    Name, currentSmoothingTolerance, 100, StatisticsPropertyType.LevelOfDetail);
            }

            string idfield = ((XtStringValueParameter)parameters[IdFieldParamName]).Value;
            // When the environment marks the ID field as skipped, the field name is cleared, so no
            // ID field is passed to the executor.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "type", "id_field_name"))
            {
                idfield = string.Empty;
            }

            global::IxdaVan.StatisticsRegistry.SetValue(
                Name, StatisticsPropertyType.AddInputIdField, !string.IsNullOrEmpty(idfield));

            // Overwriting is allowed when there is no environment manager or when its
            // OverwriteOutput is set. If OverwriteDataset returns false, an error naming the
            // output is reported and no smoothing runs.
            if (!XtGpUtilities.OverwriteDataset(((SoldeVikGPParameterBase)output).GpParameter.Value,
                gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(
                    string.Format(Properties.Resources.LocalizedString334,
                        outputFeatureClassParam.ValueAsText), gpMessages);
                return;
            }

            // Output goes into the output's feature dataset when it has one, otherwise directly
            // into its workspace.
            SmoothPolylinesExecutor executor = new SmoothPolylinesExecutor
            {
                InputFeatureLayer = fl,
                UseSelectedFeatures = selectedFeatures,
                OutputFeatureClassName = output.FeatureClassName,
                OutputStorage = (object)output.FeatureDataset ?? output.Workspace,
                Algorithm = algorithm,
                HandlingErrors = errorHandlingType,
                LevelOfDetail = currentSmoothingTolerance,
                IdFieldName = idfield
            };
            // Without a tracker, a null cancel tracker is passed to the executor.
            executor.Execute(tracker?.TrackCancel, gpMessages);
        }

        /// <summary>
        /// Copies the current parameter values into the customizable properties after the base
        /// state is saved. An empty level of detail is stored as 0, and Execute maps any value
        /// below 50 back to 100.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            HandlingTopologicalErrors =
                ((XtEnumValueParameter<HandlingTopologicalErrors>)parameters[HandlingErrorsParamName]).Value;
            SmoothingAlgorithm =
                ((XtEnumValueParameter<SmoothingAlgorithm>)parameters[SmoothAlgorithmParamName]).Value;
            XtIntValueParameter lod = (XtIntValueParameter)parameters[LevelOfDetailParamName];
            LOD = Convert.ToInt32(lod.Value ?? 0);
            // The ID field holder is created the first time state is saved and reused afterwards.
            if (IdField == null)
            {
                IdField = new XtIdField();
            }

            XtStringValueParameter idField = (XtStringValueParameter)parameters[IdFieldParamName];
            IdField.Add = idField.AddField;
            IdField.FieldName = idField.Value;
        }

        /// <summary>
        /// Restores the parameters from the properties after the base state is loaded. The ID field
        /// is restored only if state was saved before, but the level of detail is always written,
        /// so it is 100 on a fresh instance.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            ((XtEnumValueParameter<HandlingTopologicalErrors>)parameters[HandlingErrorsParamName]).Value =
                HandlingTopologicalErrors;
            ((XtEnumValueParameter<SmoothingAlgorithm>)parameters[SmoothAlgorithmParamName]).Value =
                SmoothingAlgorithm;
            if (IdField != null)
            {
                XtStringValueParameter idField = (XtStringValueParameter)parameters[IdFieldParamName];
                idField.AddField = IdField.Add;
                idField.Value = IdField.FieldName;
            }

            ((XtIntValueParameter)parameters[LevelOfDetailParamName]).Value = LOD;
        }

#endregion Methods
    }
}
