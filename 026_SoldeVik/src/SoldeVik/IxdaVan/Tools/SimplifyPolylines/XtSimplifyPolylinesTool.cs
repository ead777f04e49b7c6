/*
 * Defines a hidden geoprocessing tool that simplifies polyline features and writes them to a new
 * feature class. ConstructParameters builds the parameter set, and ValidateParameterInternal
 * checks each parameter by its name. Execute reads those same parameters, records their values in
 * statistics and works out a tolerance in spatial reference units. It then confirms the output may
 * be overwritten and hands everything to SimplifyPolylinesExecutor. SaveParametersState and
 * LoadParametersState copy the algorithm, error handling, keep-points and tolerance values between
 * the parameters and the customizable properties, so a later run can start from the saved choices.
 */
using System;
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
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Tools.Tools;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.SimplifyPolylines
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtSimplifyPolylinesTool : XtBaseTool
    {
        #region Param names

        /// <summary>
        /// These names are the keys used to look up parameters in the collection, and
        /// ValidateParameterInternal branches on them, so renaming one changes which validation and
        /// which Execute lookup applies.
        /// </summary>
        public const String InputFeaturesParamName = "in_features";
        public const String OutputFeatureClassParamName = "out_feature_class";
        public const String OutputPointFeatureClassParamName = "out_point_feature_class";
        public const String SimplifyAlgorithmParamName = "simplify_alg";
        public const String HandlingErrorsParamName = "handling_errors";
        public const String ToleranceParamName = "tolerance";
        public const String KeepPointsParamName = "keep_points";

        /// <summary>
        /// Execute appends this to the output feature class name to form the name it passes as
        /// OutputPointFeatureClassName.
        /// </summary>
        private const String _pointFeatureClassSuffix = "_Point";

        #endregion

        #region Fields

        /// <summary>
        /// Holds the last answer of CanBeExecutedInBackground; if an exception is caught there,
        /// that method returns whatever this held before the call, which is true on the first call.
        /// </summary>
        private Boolean? _canBeExecutedInBackground = true;

        #endregion

        #region Constructors

        public XtSimplifyPolylinesTool() : 
            base(ToolbarTipResources.XtSimplifyPolylinesTool_Name, Resources.ToolIcon) {}

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Checks run in order and the first match decides: an edit in progress gives false, a
        /// personal geodatabase input gives false, and an unset flag gives true. Otherwise the
        /// answer is true only when the output workspace is not a personal geodatabase.
        /// </summary>
        public override Boolean CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                var featureLayerParameter = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
                var inputDataset = featureLayerParameter.FeatureLayer.FeatureClass as IDataset;

                if (inputDataset.Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                var gpFeatureClass = parameters[OutputFeatureClassParamName].GpParameter as SoldeVikGPFeatureClassParameter;
                _canBeExecutedInBackground = !gpFeatureClass.Workspace.IsPersonalGdbWorkspace();
            }
            catch{}

            // Reached after the last check or after a swallowed exception; the field is only ever
            // set to true or false here, so GetValueOrDefault's false fallback covers a null
            // value.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            var parameters = new XtParameters();

            var inputFeatures = new XtFeatureLayerParameter(Name, InputFeaturesParamName,
                        XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polyline
            };

            parameters.Add(inputFeatures);

            var outputFeatures = new XtFeatureClassParameter(Name, OutputFeatureClassParamName,
                                                             XtParameterType.Required, XtParameterDirection.Output);
            // The output schema clones its dependency and fixes the geometry to simple polylines,
            // so the output takes the input layer's schema but always holds polylines.
            outputFeatures.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                GeometryType = esriGeometryType.esriGeometryPolyline,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
            };

            // The dependency on the input layer is what CloneDependency in the schema above draws
            // on.
            outputFeatures.AddDependency(inputFeatures);

            parameters.Add(outputFeatures);

            parameters.Add(new XtEnumValueParameter<SimplificationAlgorithm>(Name, SimplifyAlgorithmParamName,
                XtParameterType.Required, XtParameterDirection.Input)
                {
                    Value = SimplificationAlgorithm.DouglasPeucker
                });

            parameters.Add(new XtEnumValueParameter<HandlingTopologicalErrors>(Name, HandlingErrorsParamName,
                XtParameterType.Required, XtParameterDirection.Input)
            {
                Value = HandlingTopologicalErrors.ResolveErrors
            });

            // Minimum of zero bounds the value in the parameter itself; ValidateParameterInternal
            // separately reports an error for a negative tolerance.
            parameters.Add(new XtLengthValueParameter(Name, ToleranceParamName,
                                                      XtParameterType.Required, XtParameterDirection.Input)
            {
                Minimum = 0
            });

            parameters.Add(new XtEnumValueParameter<KeepPointsOption>(Name, KeepPointsParamName,
                XtParameterType.Required, XtParameterDirection.Input)
            {
                Value = KeepPointsOption.Keep
            });

            // This optional point output depends on the polyline output, and Execute builds the
            // point class name from the polyline output name rather than reading this parameter.
            var outputPointFeatures = new XtFeatureClassParameter(Name, OutputPointFeatureClassParamName,
                                                                  XtParameterType.Optional,
                                                                  XtParameterDirection.Output)
                {
                    SupportedGeometryTypes = XtGeometryType.Point
                };

            outputPointFeatures.AddDependency(outputFeatures);

            parameters.Add(outputPointFeatures);

            return parameters;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validation is keyed on the parameter name, and each branch adds its messages to the
        /// passed result and returns that same object.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
            IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null,
            Boolean invokedFromGpTool = false)
        {
            var name = param.Name;

            if (name == InputFeaturesParamName)
            {
                // Empty input only raises a warning, so the tool can still run on a layer with no
                // records.
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);

                return result;
            }

            // The output is checked against the input first, then for an overlong dataset name;
            // both add errors rather than stopping early.
            if (name == OutputFeatureClassParamName)
            {
                if (!XtGpUtilities.ValidateInputNotOutput(parameters[InputFeaturesParamName],
                                                          parameters[OutputFeatureClassParamName]))
                {
                    result.AddError(Resources.OutputIsInputError);
                }

                var val = param as IXtDataSourceParameter;

                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, val);

                // When called from the geoprocessing tool, the dataset-exists notice is skipped
                // and only the two checks above apply.
                if (invokedFromGpTool)
                    return result;

                // Whether an existing dataset is only reported or treated as a problem depends on
                // the runner's global OverwriteOutput setting.
                XtParameterValidator.NotifyIfDatasetExists(result, val,
                                                           XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
            }

            if (name == ToleranceParamName)
            {
                var tolerance = ((XtLengthValueParameter)param).Value;

                // A null tolerance compares false here and passes; Execute later treats null as 0.
                if (tolerance < 0)
                {
                    result.AddError(Resources.LocalizedString396);
                }
            }

            return result;
        }

        #endregion

        #region Execution

        /// <summary>
        /// Reads every parameter, writes statistics, computes the tolerance, checks overwrite
        /// permission and then runs the executor; if overwrite is refused it reports an error and
        /// returns without creating output.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var featureLayerParameter = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            var featureLayer = featureLayerParameter.FeatureLayer;

            // Selected features are used only when the layer may use selections in this
            // environment and actually has a selection; otherwise the whole layer is processed.
            var useSelectedFeatures = featureLayerParameter.CanUseSelectedObjects(gpEnvManager)
                                      && featureLayerParameter.HasSelectedObjects;

            var outputFeatureClass =
                (XtFeatureClassParameter)parameters[OutputFeatureClassParamName];

            var gpOutputFeatureClass = outputFeatureClass.GpParameter;

            ParameterStatistics.WriteFeatureLayerInput(featureLayerParameter, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(featureLayerParameter, Name, useSelectedFeatures);
            ParameterStatistics.WriteFeatureClassInput(outputFeatureClass, Name);

            if (gpOutputFeatureClass.FeatureDataset == null)
            {
                // ReSharper disable once UnusedVariable
                var workspace = gpOutputFeatureClass.Workspace;
            }

            // ReSharper disable once UnusedVariable
            var outputFeatureClassName = gpOutputFeatureClass.FeatureClassName;

            var algorithmParameter = (XtEnumValueParameter<SimplificationAlgorithm>)parameters[SimplifyAlgorithmParamName];
            var algorithm = algorithmParameter.Value;
            ParameterStatistics.WriteEnumValue(algorithmParameter, Name, StatisticsPropertyType.Algorithm);

            var topologicalErrorsParameter = (XtEnumValueParameter<HandlingTopologicalErrors>)parameters[HandlingErrorsParamName];
            var topologicalErrors = topologicalErrorsParameter.Value;
            ParameterStatistics.WriteEnumValue(topologicalErrorsParameter, Name, StatisticsPropertyType.HandlingTopologicalErrors);

            var toleranceParameter = (XtLengthValueParameter)parameters[ToleranceParamName];

            var spatialReference = ((IGeoDataset)featureLayer.FeatureClass).SpatialReference;

            // The spatial reference XY resolution acts as the lower bound for the tolerance, so
            // simplification never runs with a step finer than the data's coordinate grid.
            var xyResolution = ((ISpatialReferenceResolution)spatialReference).get_XYResolution(true);

            var tolerance = xyResolution;

            // The user tolerance is converted into the input spatial reference units and clamped
            // up to the resolution. For example, 0.5 with resolution 0.0001 stays 0.5, while 0 or
            // a null value (read as 0) becomes 0.0001.
            if (toleranceParameter != null)
            {
                tolerance =
                    Math.Max(UnitConverter.ConvertUnits(toleranceParameter.Value.GetValueOrDefault(),
                                                        toleranceParameter.Units, spatialReference),
                             xyResolution);
            }

            ParameterStatistics.WriteToleranceUnits(toleranceParameter, Name);

            ParameterStatistics.WriteValuePosition(Name, tolerance, 0, StatisticsPropertyType.Tolerance);

            // Only the Keep option sets this to true; any other value of the enum gives false.
            var keepCollapsedPoints =
                ((XtEnumValueParameter<KeepPointsOption>)parameters[KeepPointsParamName]).Value ==
                KeepPointsOption.Keep;

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.KeepPoints, keepCollapsedPoints);

            // With no environment manager, overwriting is allowed by default; otherwise the
            // environment's OverwriteOutput setting decides.
            if (!XtGpUtilities.OverwriteDataset(((SoldeVikGPParameterBase)gpOutputFeatureClass).GpParameter.Value,
                gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(String.Format(Resources.LocalizedString334, outputFeatureClass.ValueAsText),
                    gpMessages);

                return;
            }

            // Output goes into the feature dataset when the output has one and otherwise straight
            // into the workspace. The point output name is the polyline output name plus the
            // suffix, so a polyline output named Roads gives Roads_Point.
            var executor = new SimplifyPolylinesExecutor
            {
                InputFeatureLayer = featureLayer,
                UseSelectedFeatures = useSelectedFeatures,
                OutputFeatureClassName = gpOutputFeatureClass.FeatureClassName,
                OutputPointFeatureClassName = gpOutputFeatureClass.FeatureClassName + _pointFeatureClassSuffix,
                OutputStorage = (object)gpOutputFeatureClass.FeatureDataset ?? gpOutputFeatureClass.Workspace,
                Algorithm = algorithm,
                HandlingErrors = topologicalErrors,
                Tolerance = tolerance,
                KeepCollapsedPoints = keepCollapsedPoints,
                ReleaseOutput = true
            };

            executor.Execute(tracker.TrackCancel, gpMessages);
        }

        #endregion

        #region Saving/loading state

        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            // The base state is saved first, then the tool's own values are copied from the
            // parameters into the customizable properties.
            SimplificationAlgorithm = ((XtEnumValueParameter<SimplificationAlgorithm>)parameters[SimplifyAlgorithmParamName]).Value;
            HandlingTopologicalErrors = ((XtEnumValueParameter<HandlingTopologicalErrors>)parameters[HandlingErrorsParamName]).Value;
            KeepPointsOption = ((XtEnumValueParameter<KeepPointsOption>)parameters[KeepPointsParamName]).Value;

            // The tolerance config is created on first save, since its customizable default is
            // null.
            if (Tolerance == null)
                Tolerance = new ToleranceConfig();

            var toleranceParameter = (XtLengthValueParameter)parameters[ToleranceParamName];

            // A null tolerance value is stored as 0, and units are taken from XtUnits rather than
            // from the Units property that Execute uses for conversion.
            Tolerance.Value = toleranceParameter.Value.GetValueOrDefault();
            Tolerance.Units = toleranceParameter.XtUnits;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            ((XtEnumValueParameter<SimplificationAlgorithm>)parameters[SimplifyAlgorithmParamName]).Value =
                SimplificationAlgorithm;
            ((XtEnumValueParameter<HandlingTopologicalErrors>)parameters[HandlingErrorsParamName]).Value = HandlingTopologicalErrors;
            ((XtEnumValueParameter<KeepPointsOption>)parameters[KeepPointsParamName]).Value =
                KeepPointsOption;

            // With no saved tolerance config, the tolerance parameter keeps the values set in
            // ConstructParameters.
            if (Tolerance != null)
            {
                var toleranceParameter = (XtLengthValueParameter)parameters[ToleranceParamName];

                toleranceParameter.Value = Tolerance.Value;
                toleranceParameter.XtUnits = Tolerance.Units;
            }
        }

        #endregion

        #endregion

        #region Properties

        #region Customizable

        /// <summary>
        /// Each customizable default here matches the default value that ConstructParameters gives
        /// the matching parameter.
        /// </summary>
        [XtCustomizableProperty(SimplificationAlgorithm.DouglasPeucker)]
        public SimplificationAlgorithm SimplificationAlgorithm { get; set; }

        [XtCustomizableProperty(HandlingTopologicalErrors.ResolveErrors)]
        public HandlingTopologicalErrors HandlingTopologicalErrors { get; set; }

        [XtCustomizableProperty(KeepPointsOption.Keep)]
        public KeepPointsOption KeepPointsOption { get; set; }

        [XtCustomizableProperty(null)]
        public ToleranceConfig Tolerance { get; set; }

        #endregion

        #region Customization

        /// <summary>
        /// Saved form of the tolerance parameter, defaulting to 0 meters; Execute would raise a 0
        /// tolerance to the XY resolution.
        /// </summary>
        public sealed class ToleranceConfig
        {
            [XtCustomizableProperty(0.0)]
            public Double Value { get; set; }

            [XtCustomizableProperty(Units.Meters)]
            public Units Units { get; set; }
        }

        #endregion

        #endregion
    }
}
