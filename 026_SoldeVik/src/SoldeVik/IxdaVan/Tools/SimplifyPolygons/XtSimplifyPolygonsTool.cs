/*
 * Gathers polygon simplification settings from geoprocessing parameters, checks them, and hands
 * them to a SimplifyPolygonsExecutor that does the actual work. ConstructParameters defines the
 * parameter set under the name constants, and ValidateParameterInternal checks each parameter by
 * that name. Execute reads the values back, records them in statistics and converts the tolerance
 * and minimum area into spatial reference units, each with a floor based on the XY resolution.
 * SaveParametersState and LoadParametersState copy the algorithm, error handling, keep-points,
 * tolerance and minimum area settings between the parameters and the customizable properties.
 * CanBeExecutedInBackground caches its last answer in a field.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.SimplifyPolygons
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtSimplifyPolygonsTool : XtBaseTool
    {
        #region Constants

        /// <summary>
        /// These names are the keys for every parameters[...] lookup and for the cases of the
        /// validation switch, so changing one changes how the parameter is found in every method of
        /// this class.
        /// </summary>
        public const string InputFeaturesParamName = "in_features";
        public const string OutputFeatureClassParamName = "out_feature_class";
        public const string OutputPointFeatureClassParamName = "out_point_feature_class";
        public const string SimplifyAlgorithmParamName = "simplify_alg";
        public const string HandlingErrorsParamName = "handling_errors";
        public const string ToleranceParamName = "tolerance";
        public const string MinimumAreaParamName = "min_area";
        public const string KeepPointsParamName = "keep_points";

        /// <summary>
        /// Appended to the output class name to form the point class name, e.g. an output named
        /// "Parcels" gives "Parcels_Point".
        /// </summary>
        private const string _pointFeatureClassSuffix = "_Point";

        #endregion
        #region Private Member Variables

        /// <summary>
        /// Starts true and is only ever assigned true or false here, so after an exception it still
        /// holds the answer from the previous call.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion
        public XtSimplifyPolygonsTool()
            : base(Resources.Tool_SimplifyPolygons, Resources.LocalizedText263)
        {
        }

        #region IGPTool Members

        /// <summary>
        /// The checks run in a fixed order and the first match decides: an edit in progress gives
        /// false, input in a personal geodatabase gives false, an unset flag gives true, and
        /// otherwise the output workspace decides. Any exception, such as a failed cast yielding
        /// null, is swallowed and the cached value is returned.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return false;
                }
                // If the input parameter is not a feature layer parameter, the cast gives null and
                // the chain throws, which the empty catch absorbs.
                if (((parameters[InputFeaturesParamName] as XtFeatureLayerParameter)
                        .FeatureLayer.FeatureClass as IDataset).Workspace
                                              .IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return false;
                }
                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return true;
                }
                // Only reached when the flag is set, so the output workspace type is checked only
                // in that case.
                var outputClassParam = parameters[OutputFeatureClassParamName]
                                .GpParameter as SoldeVikGPFeatureClassParameter;
                _canBeExecutedInBackground = !outputClassParam.Workspace.IsPersonalGdbWorkspace();
            }
            catch 
            { }
            // Because the field is never null here, this returns either the value just assigned
            // or, after an exception, the earlier one.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            var parameters = new XtParameters();

            // The input accepts polygon layers only, which matches the polygon geometry set on the
            // output schema.
            parameters.Add(
                new XtFeatureLayerParameter(Name, InputFeaturesParamName, XtParameterType.Input,
                                            XtParameterDirection.Input)
                    {
                        SupportedGeometryTypes = XtGeometryType.Polygon
                    });

            var outputClassParam = new XtFeatureClassParameter(Name, OutputFeatureClassParamName, XtParameterType.Input,
                                                  XtParameterDirection.Output);

            // Set schema for output class parameter
            outputClassParam.GpParameterEdit.Schema =
                new GPFeatureSchemaClass()
                {
                    CloneDependency = true,
                    GeometryTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                    GeometryType = ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon
                };

            // Together with CloneDependency this makes the output schema follow the input layer,
            // so the output class describes the same data as the input.
            outputClassParam.AddDependency(parameters[InputFeaturesParamName], false);

            parameters.Add(outputClassParam);

            parameters.Add(
                new XtEnumValueParameter<SimplificationAlgorithm>(Name, SimplifyAlgorithmParamName, XtParameterType.Input,
                                                     XtParameterDirection.Input)
                    {
                        Value = SimplificationAlgorithm.washer
                    });
            parameters.Add(
                new XtEnumValueParameter<HandlingTopologicalErrors>(Name, HandlingErrorsParamName, XtParameterType.Input,
                                                       XtParameterDirection.Input)
                    {
                        Value = HandlingTopologicalErrors.Ignore
                    });
            // Tolerance is required and minimum area is optional; both reject values below zero
            // through Minimum and again in validation.
            parameters.Add(
                new XtLengthValueParameter(Name, ToleranceParamName, XtParameterType.Input,
                                           XtParameterDirection.Input) { Minimum = 0 });
            parameters.Add(
                new XtAreaParameter(Name, MinimumAreaParamName, XtParameterType.Optional,
                                    XtParameterDirection.Input) { Minimum = 0 });
            parameters.Add(
                new XtEnumValueParameter<KeepPointsOption>(Name, KeepPointsParamName, XtParameterType.Input,
                                              XtParameterDirection.Input)
                    {
                        Value = KeepPointsOption.KeepAllPoints
                    });

            // Derived output for the points kept from collapsed polygons; it depends on the
            // polygon output class, so it follows that class.
            var outputPointClassParam = new XtFeatureClassParameter(Name, OutputPointFeatureClassParamName,
                                                  XtParameterType.Derived, XtParameterDirection.Output)
                {
                    SupportedGeometryTypes = XtGeometryType.Point
                };

            outputPointClassParam.AddDependency(outputClassParam, false);

            parameters.Add(outputPointClassParam);

            return parameters;
        }

        /// <summary>
        /// Only the input, output, tolerance and minimum area parameters are checked; any other
        /// parameter returns the result unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
                                                IXtParameters parameters, XtGpEnvManager gpEnvManager = null,
                                                bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case InputFeaturesParamName:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case OutputFeatureClassParamName:
                    // Adds an error when the output would be the same dataset as the input.
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters[InputFeaturesParamName],
                                                    parameters[OutputFeatureClassParamName]))
                    {
                        result.AddError(Resources.LocalizedText209, XtErrorType.Internal);
                    }
                    IXtDataSourceParameter outputParam = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParam);
                    // The existence notice is skipped when called from a GP tool, and otherwise
                    // takes the runner's overwrite setting into account.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, outputParam,
                                           XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;
                case ToleranceParamName:
                    double? valueInMeters = (param as XtLengthValueParameter).Value;
                    // The comparison value is zero, so this only rejects negative tolerances: -1
                    // adds an error and 0 passes. Execute later raises small values to the XY
                    // resolution.
                    double resolution = 0.0;
                    if (valueInMeters.HasValue && valueInMeters.Value < resolution)
                    {
                        result.AddError(Resources.LocalizedString396, XtErrorType.Internal);
                    }
                    break;
                case MinimumAreaParamName:
                    double? valueInUnits = (param as XtAreaParameter).Value;

                    // A null value passes because the parameter is optional; only negative areas
                    // add an error.
                    if (valueInUnits.HasValue && valueInUnits.Value <0)
                    {
                        result.AddError(Resources.LocalizedString386, XtErrorType.Internal);
                    }
                    break;
            }
            return result;
        }


        /// <summary>
        /// Reads every parameter, writes statistics, turns tolerance and minimum area into spatial
        /// reference units, checks whether overwriting is allowed, and then runs the executor. The
        /// order matters only in that the overwrite check must come before the executor is built.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureClassParameter outputParameter = parameters[OutputFeatureClassParamName] as XtFeatureClassParameter;
            XtFeatureLayerParameter inputParam = parameters[InputFeaturesParamName] as XtFeatureLayerParameter;
            IFeatureLayer inputLayer = inputParam.FeatureLayer;
            // Selected features are used only when the environment allows it and a selection
            // exists; otherwise the whole layer is processed.
            bool useSelectedFeatures = inputParam.CanUseSelectedObjects(gpEnvManager) &&
                                       inputParam.HasSelectedObjects;
            // Record the input and output parameters in statistics
            SoldeVikGPFeatureClassParameter output = outputParameter.GpParameter;
            ParameterStatistics.WriteFeatureLayerInput(inputParam, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputParam, Name, useSelectedFeatures);
            ParameterStatistics.WriteFeatureClassInput(outputParameter, Name);
            XtLengthValueParameter toleranceParam = parameters[ToleranceParamName] as XtLengthValueParameter;
            ISpatialReference spatialRef =
                (inputLayer.FeatureClass as IGeoDataset).SpatialReference as ISpatialReference;
            // The resolution is taken in the spatial reference's own units, the same units the
            // converted tolerance ends up in, so the Math.Max below compares like with like.
            double resolution = (spatialRef as ISpatialReferenceResolution).XYResolution[true];
            // The tolerance falls back to the resolution when the parameter is missing, and never
            // drops below it. For example, with a resolution of 0.0001 m, a tolerance of 0 becomes
            // 0.0001, and 5 feet becomes 1.524.
            double tolerance = resolution;
            if (toleranceParam != null)
            {
                double? paramValue = toleranceParam.Value;
                // A null tolerance value is treated as 0 and then raised to the resolution.
                tolerance = Math.Max(UnitConverter.ConvertUnits(paramValue.GetValueOrDefault(), toleranceParam.Units, spatialRef),
                                     resolution);
            }
            ParameterStatistics.WriteToleranceUnits(toleranceParam, Name);

            ParameterStatistics.WriteValuePosition(Name, tolerance, 0d, StatisticsPropertyType.Tolerance);

            XtAreaParameter minAreaParam = parameters[MinimumAreaParamName] as XtAreaParameter;
            double minArea = 0;
            double? minAreaValue = minAreaParam.Value;
            // The floor is the area of a square two resolution cells wide. With a resolution of
            // 0.0001 it is 4 × 0.0001² = 4e-8, and an empty optional value (0) becomes that floor.
            minArea = Math.Max(GetMinArea(minAreaValue.GetValueOrDefault(), minAreaParam.AreaUnits, spatialRef),
                               4 * resolution * resolution);
            ParameterStatistics.WriteMinAreaUnits(minAreaParam, Name);
            ParameterStatistics.WriteValuePosition(Name, minArea, 0d, StatisticsPropertyType.MinArea);

            XtEnumValueParameter<HandlingTopologicalErrors> handleErrorsParam =
                parameters[HandlingErrorsParamName] as XtEnumValueParameter<HandlingTopologicalErrors>;
            HandlingTopologicalErrors hlErrors = handleErrorsParam.Value;
            ParameterStatistics.WriteEnumValue(handleErrorsParam, Name, StatisticsPropertyType.HandlingTopologicalErrors);

            XtEnumValueParameter<SimplificationAlgorithm> simplifyAlgParam =
                parameters[SimplifyAlgorithmParamName] as XtEnumValueParameter<SimplificationAlgorithm>;
            SimplificationAlgorithm algorithm = simplifyAlgParam.Value;
            ParameterStatistics.WriteEnumValue(simplifyAlgParam, Name, StatisticsPropertyType.Algorithm);

            XtEnumValueParameter<KeepPointsOption> keepPointsParam =
                parameters[KeepPointsParamName] as XtEnumValueParameter<KeepPointsOption>;
            // Only KeepAllPoints gives true; every other option turns keeping collapsed points
            // off.
            bool keepCollapsedPoints = keepPointsParam.Value == KeepPointsOption.KeepAllPoints;
            
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.KeepPoints, keepCollapsedPoints);

            // Overwriting is allowed when there is no environment manager or when its
            // OverwriteOutput is set. If it is refused, an error is reported and the method
            // returns before the executor is created.
            if (!XtGpUtilities.OverwriteDataset(output.GpParameter.Value,
                                  gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, outputParameter.ValueAsText),
                                   gpMessages);
                return;
            }

            // The point class name is derived from the polygon class name, so both outputs land in
            // the same storage under related names.
            var geoOperators = new SimplifyPolygonsExecutor
            {
                InputFeatureLayer = inputLayer,
                UseSelectedFeatures = useSelectedFeatures,
                OutputFeatureClassName = output.FeatureClassName,
                OutputPointFeatureClassName = output.FeatureClassName + _pointFeatureClassSuffix,
                OutputStorage = output.FeatureDataset ?? (object)output.Workspace,
                Algorithm = algorithm,
                HandlingErrors = hlErrors,
                Tolerance = tolerance,
                MinArea = minArea,
                KeepCollapsedPoints = keepCollapsedPoints
            };

            // With no tracker, a null cancel tracker is passed on.
            geoOperators.Execute(tracker == null ? null : tracker.TrackCancel, gpMessages);
        }

        /// <summary>
        /// Copies the current parameter values into the customizable properties so they can be
        /// restored later by LoadParametersState.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var algoParam =
                parameters[SimplifyAlgorithmParamName] as XtEnumValueParameter<SimplificationAlgorithm>;
            SimplificationAlgorithm = algoParam.Value;

            var handlingErrorsParam =
                parameters[HandlingErrorsParamName] as XtEnumValueParameter<HandlingTopologicalErrors>;
            HandlingTopologicalErrors = handlingErrorsParam.Value;

            var keepPointsParam = parameters[KeepPointsParamName] as XtEnumValueParameter<KeepPointsOption>;
            KeepPointsOption = keepPointsParam.Value;

            // Tolerance defaults to null, so the config object is created on first save; a null
            // parameter value is stored as 0.
            if (Tolerance == null)
                Tolerance = new ToleranceConfig();
            XtLengthValueParameter toleranceParam = parameters[ToleranceParamName] as XtLengthValueParameter;
            Tolerance.Value = toleranceParam.Value.GetValueOrDefault(0);
            Tolerance.Units = toleranceParam.XtUnits;

            // Same lazy creation for the minimum area config; an empty optional area is saved as
            // 0.
            if (MinArea == null)
                MinArea = new AreaConfig();
            XtAreaParameter minAreaParam = parameters[MinimumAreaParamName] as XtAreaParameter;
            MinArea.Value = minAreaParam.Value.GetValueOrDefault(0);
            MinArea.Units = minAreaParam.XtAreaUnits;
        }

        /// <summary>
        /// Reverses SaveParametersState. The tolerance and area parameters are set only when their
        /// configs exist, so before the first save they keep the values from ConstructParameters.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var algoParam = parameters[SimplifyAlgorithmParamName] as XtEnumValueParameter<SimplificationAlgorithm>;
            algoParam.Value = SimplificationAlgorithm;

            var handlingErrorsParam =
                parameters[HandlingErrorsParamName] as XtEnumValueParameter<HandlingTopologicalErrors>;
            handlingErrorsParam.Value = HandlingTopologicalErrors;

            var keepPointsParam = parameters[KeepPointsParamName] as XtEnumValueParameter<KeepPointsOption>;
            keepPointsParam.Value = KeepPointsOption;

            if (Tolerance != null)
            {
                XtLengthValueParameter toleranceParam = parameters[ToleranceParamName] as XtLengthValueParameter;
                toleranceParam.Value = Tolerance.Value;
                toleranceParam.XtUnits = Tolerance.Units;
            }

            if (MinArea != null)
            {
                XtAreaParameter minAreaParam = parameters[MinimumAreaParamName] as XtAreaParameter;
                minAreaParam.Value = MinArea.Value;
                minAreaParam.XtAreaUnits = MinArea.Units;
            }
        }

        #endregion

        #region Tool Configuration properties

        /// <summary>
        /// The attribute argument is the default value for the property: washer, Ignore and
        /// KeepAllPoints match the defaults set in ConstructParameters.
        /// </summary>
        [XtCustomizableProperty(SimplificationAlgorithm.washer)]
        public SimplificationAlgorithm SimplificationAlgorithm { get; set; }

        [XtCustomizableProperty(HandlingTopologicalErrors.Ignore)]
        public HandlingTopologicalErrors HandlingTopologicalErrors { get; set; }

        [XtCustomizableProperty(KeepPointsOption.KeepAllPoints)]
        public KeepPointsOption KeepPointsOption { get; set; }

        public sealed class ToleranceConfig
        {
            [XtCustomizableProperty(0D)]
            public double Value { get; set; }

            [XtCustomizableProperty(Units.Meters)]
            public Units Units { get; set; }
        }

        /// <summary>
        /// The default is null, which LoadParametersState treats as nothing to restore.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ToleranceConfig Tolerance { get; set; }

        public sealed class AreaConfig
        {
            [XtCustomizableProperty(0D)]
            public double Value { get; set; }

            [XtCustomizableProperty(XtAreaUnits.SquareMeters)]
            public XtAreaUnits Units { get; set; }
        }

        [XtCustomizableProperty(null)]
        public AreaConfig MinArea { get; set; }

        #endregion

        #region Private Implementations
        /// <summary>
        /// Converts an area to spatial reference units by converting the side of an equal-area
        /// square, because the converter works on linear units: sqrt, convert, then square. For
        /// example, 1 hectare is 10000 m², whose side is 100 m; that is 328.084 ft, and squared it
        /// gives about 107639 ft² in a feet-based reference.
        /// </summary>
        private static double GetMinArea(double area, esriAreaUnits units,
                                                              ISpatialReference spatialRef)
        {
            // Pairs each square unit with its linear unit so the square-root side can be
            // converted.
            Dictionary<esriAreaUnits, esriUnits> areaUnitsToUnitsMap = new Dictionary<esriAreaUnits, esriUnits>();
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriUnknownAreaUnits,
                                                   esriUnits.esriUnknownUnits);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareInches, esriUnits.esriInches);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareFeet, esriUnits.esriFeet);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareYards, esriUnits.esriYards);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareMiles, esriUnits.esriMiles);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareMillimeters, esriUnits.esriMillimeters);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareCentimeters, esriUnits.esriCentimeters);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareDecimeters, esriUnits.esriDecimeters);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareMeters, esriUnits.esriMeters);
            areaUnitsToUnitsMap.Add(esriAreaUnits.esriSquareKilometers, esriUnits.esriKilometers);

            // Acres, ares and hectares have no linear counterpart, so they are first scaled to
            // square meters; for example, 2 acres becomes 8093.7128448 m².
            Dictionary<esriAreaUnits, double> areaScaleMap = new Dictionary<esriAreaUnits, double>();
            areaScaleMap.Add(esriAreaUnits.esriAcres, 4046.8564224);
            areaScaleMap.Add(esriAreaUnits.esriAres, 100);
            areaScaleMap.Add(esriAreaUnits.esriHectares, 10000);

            // After scaling, the units are switched to square meters so the linear lookup finds
            // meters. Units in neither map throw KeyNotFoundException at the lookup below.
            if (areaScaleMap.ContainsKey(units))
            {
                area *= areaScaleMap[units];
                units = esriAreaUnits.esriSquareMeters;
            }

            // A negative area would give NaN from Math.Sqrt, which validation prevents by
            // rejecting negative values.
            return Math.Pow(UnitConverter.ConvertUnits(Math.Sqrt(area),
                                           areaUnitsToUnitsMap[units],
                                           spatialRef), 2);
        }
        #endregion
    }
}
