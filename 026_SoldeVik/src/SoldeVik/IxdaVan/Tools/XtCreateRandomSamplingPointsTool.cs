/*
 * Collects, checks and runs the settings for generating random points inside an extent or a
 * reference layer, with optional constraining layers, a point count and a minimum spacing.
 * ConstructParameters builds the parameter set. UpdateParameters keeps that set consistent by
 * enabling inputs, narrowing choice lists from the reference layer's geometry, and caching the
 * layer's extent in _featureExtent. ValidateParameterInternal checks one parameter at a time.
 * Execute reads the values, maps them onto a CreateRandomSamplingPointsExecutor and runs it.
 * Execute and the input-type validation both read _featureExtent, so UpdateParameters must have
 * handled a change of input type before either one uses the reference layer's extent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtCreateRandomSamplingPointsTool : XtBaseTool
    {
        #region Properties

        /// <summary>
        /// Each customizable property's attribute argument matches the initial value that
        /// ConstructParameters gives the matching parameter. SaveParametersState copies the live
        /// parameter values into these properties, and LoadParametersState writes them back.
        /// </summary>
        [XtCustomizableProperty(RandomInputType.FromReferenceLayer)]
        public RandomInputType ExtentType { get; set; }

        [XtCustomizableProperty(RandomPointsNumberType.Total)]
        public RandomPointsNumberType PointsNumberType { get; set; }

        [XtCustomizableProperty(RandomizationType.NoConstraint)]
        public RandomizationType RandomizationTypeChoice { get; set; }

        /// <summary>
        /// Stored as an int. SaveParametersState casts the parameter's value, which truncates it,
        /// so 37.9 would be saved as 37.
        /// </summary>
        [XtCustomizableProperty(50, Min = 0, Max = 100)]
        public int RandomizationLevel { get; set; }

        [XtCustomizableProperty(RandomPointsNumberSource.NotFromField)]
        public RandomPointsNumberSource PointsNumberSource { get; set; }

        /// <summary>
        /// Kept as a double because a Percentage count may be fractional, down to the 0.01 lower
        /// limit in PointNumberLimits.
        /// </summary>
        [XtCustomizableProperty(100)]
        public double PointsNumber { get; set; }

        [XtCustomizableProperty(ToleranceSource.Value)]
        public ToleranceSource MinDistanceSource { get; set; }

        /// <summary>
        /// Stays null until the first SaveParametersState call creates it. While it is null,
        /// LoadParametersState leaves the distance parameter untouched.
        /// </summary>
        [XtCustomizableProperty(null)]
        public MinDistanceConfig MinDistance { get; set; }

        #endregion

        /// <summary>
        /// Extent of the reference layer's feature class. UpdateParameters sets it only while
        /// handling an altered input-type parameter in reference-layer mode. Execute uses it as the
        /// constraining extent, and validation of the input type checks it.
        /// </summary>
        private IEnvelope _featureExtent;

        public const string ToolNameToGenerateDefaultPath = "RandomSamplingPoints";

        /// <summary>
        /// Point-number types allowed for each reference geometry, filled in the static
        /// constructor. Point geometry has no entry.
        /// </summary>
        private static readonly IDictionary<XtGeometryType, RandomPointsNumberType[]> NumberTypes;
        private static readonly RandomPointsNumberType[] AllNumberTypes;
        private static readonly RandomPointsNumberSource[] AllPointsNumberSources;
        private static readonly ToleranceSource[] AllToleranceSources;
        /// <summary>
        /// Maps each point-number type to the executor's unit. Only PerFeature, Percentage and
        /// Total have entries, so Execute throws KeyNotFoundException for any other value.
        /// </summary>
        private static readonly IDictionary<RandomPointsNumberType, CreateRandomSamplingPointsExecutor.PointNumberUnits> PointUnits;
        private static readonly XtFieldType[] ToleranceFieldTypes;
        /// <summary>
        /// Inclusive lower and upper bounds for the count of each point-number type.
        /// UpdateParameters applies them to the count parameter, and validation rejects values
        /// outside them.
        /// </summary>
        private static readonly IDictionary<RandomPointsNumberType, Tuple<double, double>> PointNumberLimits;

        #region Constructors

        /// <summary>
        /// Passes two localized resource strings to the base tool.
        /// </summary>
        public XtCreateRandomSamplingPointsTool()
            : base(Resources.RandomSamplingPointsToolName, Resources.LocalizedText253)
        {
        }

        #endregion

        #region UI

        /// <summary>
        /// Holds the last answer of CanBeExecutedInBackground. Every path assigns it a value, so
        /// when an exception cuts a call short, that call returns the answer left by an earlier
        /// call, or true before the first one.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Checks in a fixed order. An edit in progress gives false. A reference layer or any
        /// constraining layer in a personal geodatabase gives false. When IsFlagNotSet returns true
        /// the result is true. Otherwise the answer depends on the output workspace.
        /// </summary>
        public override bool CanBeExecutedInBackground(Core.IXtParameters parameters)
        {
            // Any exception in the checks, such as a failed cast or a null layer or workspace, is
            // swallowed. The method then falls back to the stored field value.
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }
                // If the reference layer or one of the constraining layers is in a personal geodatabase,
                // then don't allow this to run in the background
                if (((XtFeatureLayerParameter)parameters[XtFields.ReferenceLayer]).IsEmpty == false)
                {
                    // If the feature class does not implement IDataset, reading Workspace throws
                    // and control moves to the empty catch.
                    IFeatureClass featureClass = ((XtFeatureLayerParameter)parameters[XtFields.ReferenceLayer]).FeatureLayer.FeatureClass;
                    IDataset dataset = featureClass as IDataset;
                    IWorkspace workspace = dataset.Workspace;
                    if (workspace.IsPersonalGdbWorkspace())
                    {
                        _canBeExecutedInBackground = false;
                        return _canBeExecutedInBackground.Value;
                    }
                }
                XtFeatureLayersParameter constrainingLayerParam = (XtFeatureLayersParameter)parameters[XtFields.ConstrainingLayers];
                if (!constrainingLayerParam.IsEmpty)
                {
                    // Any stops at the first constraining layer whose workspace is a personal
                    // geodatabase.
                    if (
                        constrainingLayerParam.Layers.Any(
                            layer => ((layer.OriginalObject as IFeatureLayer).FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace()))
                    {
                        _canBeExecutedInBackground = false;
                        return _canBeExecutedInBackground.Value;
                    }
                }
                // When this returns true, the output workspace is not inspected at all.
                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }
                SoldeVikGPFeatureClassParameter parameter = parameters[XtFields.OutputFeatureClassName].GpParameter as SoldeVikGPFeatureClassParameter;
                // Background execution is allowed only when the output is not written to a
                // personal geodatabase.
                _canBeExecutedInBackground = parameter.Workspace.IsPersonalGdbWorkspace() == false;
            }

            catch
            {
            }
            // The field is never null in this class, so GetValueOrDefault's false fallback is not
            // reached here.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds the tool's 15 parameters with their defaults, filters and dependencies. This
        /// class always reads them back by their XtFields name. The order of the collection below
        /// sets their positions, as the index comments mark.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            // This local and randomlyGeneratedPointsParameter refer to the same extent parameter,
            // and the collection adds it through this name.
            XtExtentParameter extent;
            XtFeatureClassParameter outputFeaturesParameter = new XtFeatureClassParameter(
                Name,
                XtFields.OutputFeatureClassName,
                XtParameterType.Required,
                XtParameterDirection.Output);

            XtEnumValueParameter<RandomInputType> extentTypeParameter = new XtEnumValueParameter<RandomInputType>(
                    Name,
                    XtFields.RandomInputType,
                    XtParameterType.Required,
                    XtParameterDirection.Input)
            {
                Value = RandomInputType.FromReferenceLayer
            };

            // A reference layer can be polygon, polyline or multipoint, but not point.
            // GetAllowablePointsNumberTypes relies on this, since NumberTypes has entries only for
            // these three.
            XtFeatureLayerParameter referenceLayerParameter =
                new XtFeatureLayerParameter(
                    Name,
                    XtFields.ReferenceLayer,
                    XtParameterType.Required,
                    XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = XtGeometryType.Polygon | XtGeometryType.Polyline | XtGeometryType.Multipoint,
                    Enabled = true,
                    ShouldBeInitialized = false
                };

            // Constraining layers also accept points. AllowSameDataSources permits the same source
            // to be picked more than once.
            XtFeatureLayersParameter constrainingLayersParameter =
                new XtFeatureLayersParameter(
                    Name,
                    XtFields.ConstrainingLayers,
                    XtParameterType.Optional,
                    XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = XtGeometryType.Polygon | XtGeometryType.Polyline | XtGeometryType.Multipoint | XtGeometryType.Point,

                    AllowSameDataSources = true
                };
            // The two layer parameters are registered as dependencies of each other, here and
            // again after the schema line below.
            constrainingLayersParameter.AddDependency(referenceLayerParameter, true);

            // Fixes the output schema to point geometry, since the tool writes points only.
            outputFeaturesParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass { GeometryType = esriGeometryType.esriGeometryPoint };
            referenceLayerParameter.AddDependency(constrainingLayersParameter, true);

            XtEnumValueParameter<RandomizationType> randomization = new XtEnumValueParameter<RandomizationType>(
                Name,
                XtFields.RandomizationTypeChoice,
                XtParameterType.Required,
                XtParameterDirection.Input)
            {
                Value = RandomizationType.NoConstraint
            };

            XtExtentParameter randomlyGeneratedPointsParameter = extent = new XtExtentParameter(
                Name,
                XtFields.RandomlyGeneratedPointsParameter,
                XtParameterType.Required,
                XtParameterDirection.Input);

            // Defaults to 50 within 0–100 and starts disabled. UpdateParameters enables it only
            // when the randomization type is Random.
            XtIntValueParameter randomizationLevelParameter = new XtIntValueParameter(
                Name,
                XtFields.RandomizationLevel,
                XtParameterType.Required,
                XtParameterDirection.Input)
            {
                Value = 50.0,
                Minimum = 0,
                Maximum = 100,
                NumericFormat = XtFields.PercentageFormat,
                Enabled = false
            };

            XtEnumValueParameter<RandomPointsNumberType> pointNumberTypeParameter = new XtEnumValueParameter<RandomPointsNumberType>(
                Name,
                XtFields.PointNumberTypeParameter,
                XtParameterType.Required,
                XtParameterDirection.Input)
            {
                Value = RandomPointsNumberType.Total
            };

            // Starts at NotFromField. UpdateParameters forces this value whenever the point-number
            // type is Total.
            XtEnumValueParameter<RandomPointsNumberSource> pointsCountSourceParameter = new XtEnumValueParameter<RandomPointsNumberSource>(
                Name,
                XtFields.PointsNumberSourceParameter,
                XtParameterType.Required,
                XtParameterDirection.Input,
                x => false)
            {
                Value = RandomPointsNumberSource.NotFromField
            };

            // Counts a fixed number of points. Its upper bound depends on the point-number type,
            // so UpdateParameters sets it from PointNumberLimits on each call.
            XtDoubleValueParameter pointsCountOptionParameter = new XtDoubleValueParameter(
                Name,
                XtFields.PointNumberNotFromFieldParameter,
                XtParameterType.Optional,
                XtParameterDirection.Input)
            {
                Minimum = 0,
                // NOTE: Maximum is set on the fly in UpdateParameters
                Value = 100
            };

            // A per-feature count field may be any numeric type, and the OID field is accepted
            // too.
            XtFieldParameter pointsCountFieldParameter = new XtFieldParameter(
                Name,
                XtFields.PointNumberFromFieldParameter,
                XtParameterType.Optional,
                XtParameterDirection.Input);
            pointsCountFieldParameter.AddFilters(new[] {
                XtFieldType.Double,
                XtFieldType.Integer,
                XtFieldType.OID,
                XtFieldType.Single,
                XtFieldType.SmallInteger
            });

            XtEnumValueParameter<ToleranceSource> toleranceSourceParameter = new XtEnumValueParameter<ToleranceSource>(
                Name,
                XtFields.MinAllowedDistanceSource,
                XtParameterType.Required,
                XtParameterDirection.Input,
                x => false)
            {
                Value = ToleranceSource.Value
            };

            // Has no initial value. Execute turns a missing value into a distance of 0.
            XtLengthValueParameter toleranceFromValueParameter = new XtLengthValueParameter(
                Name,
                XtFields.MinAllowedDistance,
                XtParameterType.Optional,
                XtParameterDirection.Input)
            {
                Minimum = 0
            };

            // Gives the units of a distance read from a field. Execute converts it with
            // UnitConverter.ConvertToEsriUnits.
            XtEnumValueParameter<Units> toleranceFromFieldUnitsParameter = new XtEnumValueParameter<Units>(
                Name,
                XtFields.MinAllowedDistanceOtherUnits,
                XtParameterType.Required,
                XtParameterDirection.Input);

            XtFieldParameter toleranceFromFieldParameter = new XtFieldParameter(
                Name,
                XtFields.MinAllowedDistanceField,
                XtParameterType.Optional,
                XtParameterDirection.Input);
            // Distance fields are limited to the four numeric types in ToleranceFieldTypes. Unlike
            // the count field, the OID field is not accepted.
            foreach (var fieldType in ToleranceFieldTypes)
            {
                toleranceFromFieldParameter.AddFilter(fieldType);
            }
            toleranceFromFieldParameter.AddDependency(referenceLayerParameter, false);

            // The count value depends on both the reference layer and the point-number type,
            // because the allowed types and their limits come from those two.
            pointsCountOptionParameter.AddDependency(referenceLayerParameter, true);
            pointsCountOptionParameter.AddDependency(pointNumberTypeParameter, true);
            pointsCountFieldParameter.AddDependency(referenceLayerParameter, false);
            pointsCountFieldParameter.AddDependency(pointNumberTypeParameter, true);

            XtParameters parameters = new XtParameters
            {
                //0
                outputFeaturesParameter,

                extentTypeParameter,
                extent,
                referenceLayerParameter,

                //4         
                randomization,
                randomizationLevelParameter,

                pointNumberTypeParameter,
                pointsCountSourceParameter,

                pointsCountOptionParameter,
                pointsCountFieldParameter,

                toleranceSourceParameter,

                toleranceFromValueParameter,
                toleranceFromFieldParameter,
                toleranceFromFieldUnitsParameter,

                constrainingLayersParameter
            };

            return parameters;
        }

        /// <summary>
        /// Runs synchronously. It chooses the extent, gathers the layers and option values, records
        /// statistics, then fills one executor and calls it. Options that belong to an inactive
        /// source are passed as null or 0, never as stale values.
        /// </summary>
        public override void Execute(Core.IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            IEnvelope extent;
            XtFeatureLayerParameter referenceLayerParameter = (XtFeatureLayerParameter)parameters[XtFields.ReferenceLayer];
            // A layer's selection is honoured only when the environment allows selected objects
            // and the layer actually has a selection. The constraining layers follow the same rule
            // below.
            bool extraUseReferenceLayerSelection = referenceLayerParameter.CanUseSelectedObjects(gpEnvManager) && referenceLayerParameter.HasSelectedObjects;

            IXtLayer referenceLayer = null;
            // In extent mode the reference layer is ignored even if one is filled in, so the
            // executor receives a null reference layer.
            if (((XtEnumValueParameter<RandomInputType>)parameters[XtFields.RandomInputType]).Value == RandomInputType.FromReferenceLayer)
            {
                referenceLayer = referenceLayerParameter.Layer;
            }
            // In reference-layer mode the cached _featureExtent is used. The extent parameter is
            // read only when no reference layer applies.
            if (referenceLayer != null)
            {
                extent = _featureExtent;
            }
            else
            {
                extent = ((XtExtentParameter)parameters[XtFields.RandomlyGeneratedPointsParameter]).Value;
            }
            // Statistics Capture
            ParameterStatistics.WriteFeatureLayerStatistics(referenceLayerParameter, Name,
                StatisticsPropertyType.ReferenceDataType,
                StatisticsPropertyType.ReferenceDataDBMSType);
            
            XtFeatureLayersParameter constrainingLayersParameter = (XtFeatureLayersParameter)parameters[XtFields.ConstrainingLayers];
            bool extraUseConstrainingLayersSelection = constrainingLayersParameter.CanUseSelectedObjects(gpEnvManager) && constrainingLayersParameter.HasSelectedObjects;
            IFeatureLayer[] constrainingLayers = null;
            if (constrainingLayersParameter.IsEmpty == false)
            {
                // Copies the layers into an array. Any entry whose original object is not an
                // IFeatureLayer becomes null. With no constraining layers, the array stays null.
                constrainingLayers = new IFeatureLayer[constrainingLayersParameter.Layers.Count()];
                int i = 0;
                foreach (var layer in constrainingLayersParameter.Layers)
                {
                    constrainingLayers[i++] = layer.OriginalObject as IFeatureLayer;
                }
            }
            // Statistics Capture
            ParameterStatistics.WriteFeatureLayersStatistics(constrainingLayersParameter, Name,
                StatisticsPropertyType.ConstrainingDataType,
                StatisticsPropertyType.ConstrainingDataDBMSType);

            XtEnumValueParameter<RandomPointsNumberSource> pointCountSourceParameter = (XtEnumValueParameter<RandomPointsNumberSource>)parameters[XtFields.PointsNumberSourceParameter];
            RandomPointsNumberSource pointCountSource = pointCountSourceParameter.Value;

            string pointCountField = ((XtFieldParameter)parameters[XtFields.PointNumberFromFieldParameter]).SelectedFieldName;

            XtEnumValueParameter<RandomPointsNumberType> pointNumberTypeParameter =
                (XtEnumValueParameter<RandomPointsNumberType>)parameters[XtFields.PointNumberTypeParameter];
            RandomPointsNumberType pointNumberType = pointNumberTypeParameter.Value;

            // Nullable. A cleared count reaches the executor as 0, through the PointNumberValue
            // mapping below.
            double? pointNumberValue = ((XtDoubleValueParameter)parameters[XtFields.PointNumberNotFromFieldParameter]).Value;

            XtFeatureClassParameter outputParam = (XtFeatureClassParameter)parameters[XtFields.OutputFeatureClassName];
            SoldeVikGPFeatureClassParameter outputFeatureClassParameter = outputParam.GpParameter;
            // Statistics Capture
            ParameterStatistics.WriteFeatureClassInput(outputParam, Name);

            XtEnumValueParameter<RandomizationType> rndType = (XtEnumValueParameter<RandomizationType>) parameters[XtFields.RandomizationTypeChoice];

            // Read even when randomization is not Random. The parameter must hold a value, because
            // Nullable.Value throws on null. Its default of 50 satisfies this.
            double randomizationLevel = ((XtIntValueParameter) parameters[XtFields.RandomizationLevel]).Value.Value;

            XtEnumValueParameter<ToleranceSource> toleranceSourceParameter =
                (XtEnumValueParameter<ToleranceSource>)parameters[XtFields.MinAllowedDistanceSource];
            ToleranceSource toleranceSource = toleranceSourceParameter.Value;

            XtLengthValueParameter toleranceValueParameter =
                (XtLengthValueParameter)parameters[XtFields.MinAllowedDistance];

            XtEnumValueParameter<Units> toleranceFromFieldUnitsParameter =
                (XtEnumValueParameter<Units>)parameters[XtFields.MinAllowedDistanceOtherUnits];

            string toleranceFromFieldName = ((XtFieldParameter)parameters[XtFields.MinAllowedDistanceField]).SelectedFieldName;
            // Statistics Capture
            ParameterStatistics.WriteEnumValue(pointCountSourceParameter, Name, StatisticsPropertyType.PointsNumberSource);
            ParameterStatistics.WriteEnumValue(pointNumberTypeParameter, Name, StatisticsPropertyType.PointsNumberType);
            ParameterStatistics.WriteEnumValue(toleranceSourceParameter, Name, StatisticsPropertyType.MinDistanceSource);
            // Only the units of the active distance source are recorded in the statistics.
            if (toleranceSource == ToleranceSource.Value)
            {
                ParameterStatistics.WriteLengthValue(toleranceValueParameter, Name,
                    StatisticsPropertyType.MinDistanceConstantUnits);
            }
            else if (toleranceSource == ToleranceSource.Field)
            {
                ParameterStatistics.WriteEnumValue(toleranceFromFieldUnitsParameter, Name,
                    StatisticsPropertyType.MinDistanceFromFieldUnits);
            }

            // Each option is set only for its active source. With a Field distance source, the
            // field name and the converted field units are passed and the distance value is 0.
            // With a Value source, the field name is null and the value is the length, or 0 if
            // empty. A FromField count passes the field name and a value of 0. A NotFromField
            // count of 100 passes 100 with a null field name. The output goes into the feature
            // dataset if one is set, otherwise into the workspace.
            CreateRandomSamplingPointsExecutor executor = new CreateRandomSamplingPointsExecutor
            {
                ConstrainingExtent = extent,
                ConstrainingLayers = constrainingLayers,
                ReferenceLayer = referenceLayer == null ? null : referenceLayer.OriginalObject as  IFeatureLayer,
                RandomizationMethod = rndType.Value,
                RandomizationLevel = randomizationLevel,
                MinAllowedDistanceFieldName = toleranceSource == ToleranceSource.Field
                    ? toleranceFromFieldName
                    : null,
                MinAllowedDistanceUnits = toleranceSource == ToleranceSource.Value
                    ? toleranceValueParameter.Units
                    : UnitConverter.ConvertToEsriUnits(toleranceFromFieldUnitsParameter.Value),
                MinAllowedDistanceValue = toleranceSource == ToleranceSource.Value
                    ? (toleranceValueParameter.Value == null
                        ? 0d
                        : toleranceValueParameter.Value.Value)
                    : 0d,
                OutputFeatureClassName = outputFeatureClassParameter.FeatureClassName,
                OutputStorage =
                    outputFeatureClassParameter.FeatureDataset != null
                        ? (object)outputFeatureClassParameter.FeatureDataset
                        : outputFeatureClassParameter.Workspace,
                PointNumberFieldName = pointCountSource == RandomPointsNumberSource.FromField
                    ? pointCountField
                    : null,
                PointNumberUnit = PointUnits[pointNumberType],
                PointNumberValue = pointCountSource != RandomPointsNumberSource.NotFromField || pointNumberValue == null
                    ? 0d
                    : pointNumberValue.Value,
                UseReferenceLayerSelection = extraUseReferenceLayerSelection,
                UseConstrainingLayersSelection = extraUseConstrainingLayersSelection
            };

            // Without a tracker, the executor receives a null cancel object.
            executor.Execute(tracker?.TrackCancel);


        }

        /// <summary>
        /// Checks only the parameter named by param and adds any messages to the same result it
        /// returns. Missing-value errors for the count field and the count value are raised only
        /// when invokedFromGpTool is true.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, Core.IXtParameter param, Core.IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case XtFields.OutputFeatureClassName:
                    result.AddError(ValidateOutputDataset(param, parameters));
                    IXtDataSourceParameter outputParameter = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParameter);
                    // The notice about an existing dataset is skipped for runs from the
                    // geoprocessing tool. It takes the overwrite setting from the GpToolRunner
                    // singleton.
                    if (invokedFromGpTool == false)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, outputParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;

                case XtFields.RandomlyGeneratedPointsParameter:
                    result.AddError(ValidateExtent(param as XtExtentParameter));
                    break;

                // Checks the cached reference-layer extent only in reference-layer mode with a
                // layer set. Extent mode is validated under the extent parameter's own case.
                case XtFields.RandomInputType:
                    if (((XtEnumValueParameter<RandomInputType>)param).Value == RandomInputType.FromReferenceLayer)
                    {
                        var referenceLayer = ((XtFeatureLayerParameter)parameters[XtFields.ReferenceLayer]);

                        if (referenceLayer.Layer != null)
                        {
                            result.AddError(XtGpUtilities.ValidateExtent(_featureExtent));
                        }
                    }
                    break;

                case XtFields.PointNumberFromFieldParameter:
                    // The count field matters only when the count comes from a field. Otherwise it
                    // is not checked at all.
                    if (((XtEnumValueParameter<RandomPointsNumberSource>)parameters[XtFields.PointsNumberSourceParameter]).Value != RandomPointsNumberSource.FromField)
                    {
                        break;
                    }

                    var param2 = ((XtFieldParameter)param);
                    // A selected field passes. Having no field is an error only in a run from the
                    // geoprocessing tool.
                    if (((param2.IsEmpty == false && param2.SelectedField != null)))
                    {
                        break;
                    }
                    if (invokedFromGpTool)
                    {
                        result.AddError(Resources.LocalizedText384);
                    }
                    break;

                case XtFields.PointNumberNotFromFieldParameter:
                    // A fixed count is checked only when it does not come from a field.
                    if (((XtEnumValueParameter<RandomPointsNumberSource>)parameters[XtFields.PointsNumberSourceParameter]).Value != RandomPointsNumberSource.NotFromField)
                    {
                        break;
                    }
                    var param3 = (XtDoubleValueParameter)param;
                    double? value = param3.Value;

                    if ((param3.IsEmpty == true || value == null))
                    {
                        if (invokedFromGpTool)
                        {
                            result.AddError(Resources.LocalizedText394);
                        }
                        break;
                    }

                    // The value is known to be non-null here, so the 0 fallback is never used.
                    double number = value ?? 0;

                    // validate against value limits
                    double min;
                    double max;
                    // The limits come from the selected type. Percentage 150 fails as above 100.
                    // Total 0 fails as below 1. Percentage 0.5 passes this check.
                    RandomPointsNumberType type = ((XtEnumValueParameter<RandomPointsNumberType>)parameters[XtFields.PointNumberTypeParameter]).Value;
                    var limits = PointNumberLimits[type];
                    min = limits.Item1;
                    max = limits.Item2;

                    if (number < min || number > max)
                    {
                        result.AddError(Resources.LocalizedText404);
                        // Returning here gives the same result as breaking out of the switch,
                        // since only the range error is added.
                        return result;
                    }

                    // if the number is within range then check it against all allowable values
                    var allowablePointsNumbers = GetAllowablePointsNumberTypes(parameters);
                    if (allowablePointsNumbers == null || allowablePointsNumbers.Contains(type))
                    {
                        break;
                    }
                    result.AddError(Resources.LocalizedText364);
                    break;

                case XtFields.MinAllowedDistance:
                    // A fixed distance is checked only when the distance source is not Field. Only
                    // negative values are rejected, so 0 and an empty value pass.
                    if (((XtEnumValueParameter<ToleranceSource>)parameters[XtFields.MinAllowedDistanceSource]).Value == ToleranceSource.Field)
                    {
                        break;
                    }
                    double? toleranceValue = ((XtLengthValueParameter)param).Value;
                    if (toleranceValue != null && toleranceValue.Value < 0)
                    {
                        result.AddError(Resources.LocalizedText374);
                    }
                    break;

                // An empty or null level passes. Any other value must lie within 0–100 inclusive,
                // so 100 passes and 101 adds error 354.
                case XtFields.RandomizationLevel:
                    var rlParam = (XtIntValueParameter)param;
                    if (rlParam.IsEmpty)
                    {
                        break;
                    }
                    var randomizationLevel = rlParam.Value;
                    if (randomizationLevel == null)
                    {
                        break;
                    }
                    double? level = randomizationLevel;
                    if ((level >= 0 && level <= 100))
                    {
                        break;
                    }

                    result.AddError(Resources.LocalizedText354);
                    break;

                case XtFields.ReferenceLayer:
                    // Only warns, through WarnIfNoRecords, so a reference layer with no records
                    // does not block the run.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
            }
            return result;
        }

        private static string ValidateOutputDataset(Core.IXtParameter param, Core.IXtParameters parameters)
        {
            return string.Empty;
        }

        /// <summary>
        /// Only an explicitly entered extent value is passed to XtGpUtilities.ValidateExtent. Every
        /// other extent kind that GpUtils.ExtractEnvelope reports returns an empty string.
        /// </summary>
        private string ValidateExtent(XtExtentParameter extentParameter)
        {
            esriGPExtentEnum extentType;
            var extent = GpUtils.ExtractEnvelope(extentParameter.GpParameter.GpValue, out extentType);

            switch (extentType)
            {
                case esriGPExtentEnum.esriGPExtentValue:
                    return XtGpUtilities.ValidateExtent(extent);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Runs on every parameter change. The order matters: output extension, then randomization
        /// level, then any input-type switch and extent caching, then the choice lists for the
        /// current geometry, then forcing the source for Total, then reinitializing the lists, then
        /// the count limits, then the enabled states. Each later step reads values that the earlier
        /// steps have settled.
        /// </summary>
        public override void UpdateParameters(Core.IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            XtGpUtilities.UpdateOutputFileExtension(parameters[XtFields.OutputFeatureClassName], XtDatasetType.FeatureClass);

            // Enable randomization level if randomization type is Random
            XtEnumValueParameter<RandomizationType> randomizationParam = ((XtEnumValueParameter<RandomizationType>)parameters[XtFields.RandomizationTypeChoice]);
            XtIntValueParameter randomizationLevelParam = (XtIntValueParameter)parameters[XtFields.RandomizationLevel];
            // The level is enabled only for Random. A polygon reference layer disables it again
            // further down.
            randomizationLevelParam.Enabled = randomizationParam.Value == RandomizationType.Random;

            XtFeatureLayerParameter referenceLayer = (XtFeatureLayerParameter)parameters[XtFields.ReferenceLayer];
            XtEnumValueParameter<RandomPointsNumberSource> pointsCountSourceParameter = ((XtEnumValueParameter<RandomPointsNumberSource>)parameters[XtFields.PointsNumberSourceParameter]);
            XtEnumValueParameter<RandomPointsNumberType> pointTypeParams = ((XtEnumValueParameter<RandomPointsNumberType>)parameters[XtFields.PointNumberTypeParameter]);
            XtFieldParameter pointNumberFieldParam = (XtFieldParameter)parameters[XtFields.PointNumberFromFieldParameter];
            var pointNumberLimitParams =
                ((XtDoubleValueParameter)
                    parameters[XtFields.PointNumberNotFromFieldParameter]);
            XtEnumValueParameter<ToleranceSource> toleranceTypeParam = ((XtEnumValueParameter<ToleranceSource>)parameters[XtFields.MinAllowedDistanceSource]);
            XtFieldParameter fieldParam = (XtFieldParameter)parameters[XtFields.MinAllowedDistanceField];
            XtLengthValueParameter toleranceValueParam = (XtLengthValueParameter)parameters[XtFields.MinAllowedDistance];
            XtEnumValueParameter<Units> toleranceUnitsParam = (XtEnumValueParameter<Units>)parameters[XtFields.MinAllowedDistanceOtherUnits];
            XtExtentParameter extentParam = (XtExtentParameter)parameters[XtFields.RandomlyGeneratedPointsParameter];
            XtEnumValueParameter<RandomInputType> inputTypeParam = (XtEnumValueParameter<RandomInputType>)parameters[XtFields.RandomInputType];

            // Runs only when the input type has been flagged as altered. The flag is cleared at
            // the end of this block, so _featureExtent is captured once per change of input type,
            // not on every update.
            if (inputTypeParam.GpParameter.Altered)
            {
                if (inputTypeParam.Value ==
                    RandomInputType.FromReferenceLayer)
                {
                    extentParam.Enabled = false;
                    referenceLayer.Enabled = true;

                    // Cleared first, so a missing, invalid or non-feature layer leaves the extent
                    // null rather than keeping an earlier one.
                    _featureExtent = null;

                    if (referenceLayer.IsEmpty == false)
                    {
                        IXtLayer xtLayer = referenceLayer.Layer;
                        if (xtLayer != null && xtLayer.Valid)
                        {
                            // Becomes null if the original object is not a feature layer, or if
                            // its feature class is not an IGeoDataset.
                            _featureExtent = ((xtLayer.OriginalObject as IFeatureLayer)?.FeatureClass as IGeoDataset)?.Extent;
                        }
                    }
                }
                else
                {
                    extentParam.Enabled = true;
                    referenceLayer.Enabled = false;
                }

                inputTypeParam.GpParameter.Altered =
                    false;
            }

            RandomPointsNumberSource[] pointTypeSources = null;
            ToleranceSource[] tolTypeSources = null;
            RandomPointsNumberType[] pointNumberTypes = null;
            bool needUpdatePointTypeSources = true;
            bool needUpdateTolTypeSources = true;
            bool needUpdatePointNumberTypes = true;

            // Builds the lists each choice parameter may offer. A single-element array created
            // with new holds the enum's default value, and that value becomes the only choice and
            // is disabled.
            if (referenceLayer.Layer != null &&
                inputTypeParam.Value == RandomInputType.FromReferenceLayer)
            {
                // A polygon reference layer gets one fixed count source and no randomization
                // level. Polyline and multipoint layers may take the count from any source.
                if (referenceLayer.ShapeType ==
                    XtGeometryType.Polygon)
                {
                    pointTypeSources = new RandomPointsNumberSource[1];
                    needUpdatePointTypeSources = false;
                    randomizationLevelParam.Enabled = false;
                }
                else
                {
                    pointTypeSources = AllPointsNumberSources;
                }
                tolTypeSources = AllToleranceSources;
                pointNumberTypes =
                    GetAllowablePointsNumberTypes(parameters)
                        .ToArray();
            }
            else
            {
                // Without a usable reference layer, all three choice lists shrink to one
                // default-valued element and all three are disabled.
                pointTypeSources = new RandomPointsNumberSource[1];
                needUpdatePointTypeSources = false;

                tolTypeSources = new ToleranceSource[1];
                needUpdateTolTypeSources = false;

                pointNumberTypes = new RandomPointsNumberType[1];
                needUpdatePointNumberTypes = false;
            }

            // Have to check the existing value first
            if (pointTypeParams.Value == RandomPointsNumberType.Total)
            {
                // Setting NotFromField before ReInitialize makes it the current value that
                // ReInitialize receives, and the source choice stays disabled.
                pointsCountSourceParameter.Value = RandomPointsNumberSource.NotFromField;
                needUpdatePointTypeSources = false;
            }
            pointsCountSourceParameter.ReInitialize(pointTypeSources, pointsCountSourceParameter.Value);
            pointsCountSourceParameter.Enabled = needUpdatePointTypeSources;

            toleranceTypeParam.ReInitialize(tolTypeSources, toleranceTypeParam.Value);
            toleranceTypeParam.Enabled = needUpdateTolTypeSources;

            pointTypeParams.ReInitialize(pointNumberTypes, pointTypeParams.Value);
            pointTypeParams.Enabled = needUpdatePointNumberTypes;

            //validate point limits when point number input changes
            var limits = PointNumberLimits[pointTypeParams.Value];
            pointNumberLimitParams.Minimum = limits.Item1;
            pointNumberLimitParams.Maximum = limits.Item2;

            // Exactly one count input is enabled, the field for FromField and the number for
            // NotFromField, so the input shown matches what Execute reads.
            pointNumberFieldParam.Enabled =
                pointsCountSourceParameter.Value ==
                RandomPointsNumberSource.FromField;
            pointNumberLimitParams.Enabled =
                pointsCountSourceParameter.Value ==
                RandomPointsNumberSource.NotFromField;

            // The field and its units are enabled together for the Field source. The fixed length
            // is enabled only for the Value source.
            var enableDistanceField = toleranceTypeParam.Value == ToleranceSource.Field;
            toleranceUnitsParam.Enabled = enableDistanceField;
            fieldParam.Enabled = enableDistanceField;
            toleranceValueParam.Enabled = toleranceTypeParam.Value == ToleranceSource.Value;
        }

        /// <summary>
        /// With a reference layer set, returns its geometry's entry from NumberTypes. A Polyline
        /// layer, for example, gives Total and PerFeature. A geometry with no entry gets a
        /// one-element array holding the enum's default value. With no layer set, every enum value
        /// is returned. The result is never null.
        /// </summary>
        private static IEnumerable<RandomPointsNumberType> GetAllowablePointsNumberTypes(Core.IXtParameters parameters)
        {
            XtFeatureLayerParameter referenceLayer = (XtFeatureLayerParameter)parameters[XtFields.ReferenceLayer];

            if (!referenceLayer.IsEmpty && referenceLayer.Layer != null)
            {
                if (NumberTypes.ContainsKey(referenceLayer.ShapeType))
                {
                    return NumberTypes[referenceLayer.ShapeType];
                }
                return new RandomPointsNumberType[1];
            }

            return AllNumberTypes;
        }

        #endregion

        #region Nested type: MinDistanceConfig

        /// <summary>
        /// Stores the fixed minimum distance and its units for the saved tool state. A null Value
        /// means no distance was entered.
        /// </summary>
        public sealed class MinDistanceConfig
        {
            public MinDistanceConfig() { }

            [XtCustomizableProperty(null)]
            public double? Value { get; set; }

            [XtCustomizableProperty(Units.Meters)]
            public Units Units { get; set; }
        }

        #endregion

        #region ToolState

        /// <summary>
        /// Copies the current parameter values into the customizable properties after the base
        /// save. A null level or count is saved as 0. The distance field name and the field units
        /// are not saved.
        /// </summary>
        public override void SaveParametersState(Core.IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            ExtentType = ((XtEnumValueParameter<RandomInputType>)parameters[XtFields.RandomInputType]).Value;
            RandomizationTypeChoice = ((XtEnumValueParameter<RandomizationType>)parameters[XtFields.RandomizationTypeChoice]).Value;
            PointsNumberSource = ((XtEnumValueParameter<RandomPointsNumberSource>)parameters[XtFields.PointsNumberSourceParameter]).Value;
            RandomizationLevel = (int)((XtIntValueParameter)parameters[XtFields.RandomizationLevel]).Value.GetValueOrDefault();
            PointsNumberType = ((XtEnumValueParameter<RandomPointsNumberType>)parameters[XtFields.PointNumberTypeParameter]).Value;
            PointsNumber = ((XtDoubleValueParameter)parameters[XtFields.PointNumberNotFromFieldParameter]).Value.GetValueOrDefault();
            MinDistanceSource = ((XtEnumValueParameter<ToleranceSource>)parameters[XtFields.MinAllowedDistanceSource]).Value;

            // Created lazily, so a state that was never saved keeps MinDistance null.
            if (MinDistance == null)
            {
                MinDistance = new MinDistanceConfig();
            }
            var value = (XtLengthValueParameter)parameters[XtFields.MinAllowedDistance];
            MinDistance.Value = value.Value;
            MinDistance.Units = value.XtUnits;
        }

        /// <summary>
        /// Writes the saved properties back into the parameters after the base load. It does not
        /// call UpdateParameters, so enabled states and choice lists stay as they are until the
        /// next update.
        /// </summary>
        public override void LoadParametersState(Core.IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            ((XtEnumValueParameter<RandomInputType>)parameters[XtFields.RandomInputType]).Value = ExtentType;
            ((XtEnumValueParameter<RandomizationType>)parameters[XtFields.RandomizationTypeChoice]).Value = RandomizationTypeChoice;
            ((XtEnumValueParameter<RandomPointsNumberSource>)parameters[XtFields.PointsNumberSourceParameter]).Value = PointsNumberSource;
            ((XtIntValueParameter)parameters[XtFields.RandomizationLevel]).Value = RandomizationLevel;
            ((XtEnumValueParameter<RandomPointsNumberType>)parameters[XtFields.PointNumberTypeParameter]).Value = PointsNumberType;
            ((XtDoubleValueParameter)parameters[XtFields.PointNumberNotFromFieldParameter]).Value = PointsNumber;
            ((XtEnumValueParameter<ToleranceSource>)parameters[XtFields.MinAllowedDistanceSource]).Value = MinDistanceSource;

            // When nothing has been saved yet, the distance parameter keeps its current value and
            // units.
            if (MinDistance != null)
            {
                var value = (XtLengthValueParameter)parameters[XtFields.MinAllowedDistance];
                value.Value = MinDistance.Value;
                value.XtUnits = MinDistance.Units;
            }
        }

        #endregion

        #region Static Members

        /// <summary>
        /// Builds the shared lookup tables once for every instance of the tool.
        /// </summary>
        static XtCreateRandomSamplingPointsTool()
        {
            var numberTypes = new Dictionary<XtGeometryType, RandomPointsNumberType[]>();

            // A polygon allows Total and Percentage. A polyline or multipoint allows Total and
            // PerFeature. Point has no entry and falls back to the single default element in
            // GetAllowablePointsNumberTypes.
            numberTypes[XtGeometryType.Polygon] = new[] { RandomPointsNumberType.Total, RandomPointsNumberType.Percentage };
            numberTypes[XtGeometryType.Polyline] = new[] {
                RandomPointsNumberType.Total,
                RandomPointsNumberType.PerFeature
            };
            numberTypes[XtGeometryType.Multipoint] = new[] {
                RandomPointsNumberType.Total,
                RandomPointsNumberType.PerFeature
            };

            NumberTypes = numberTypes;

            // Enum.GetValues returns an array of the enum's own type, so these casts succeed. The
            // values come out sorted by their underlying numbers.
            AllNumberTypes = (RandomPointsNumberType[])Enum.GetValues(typeof(RandomPointsNumberType));
            AllPointsNumberSources = (RandomPointsNumberSource[])Enum.GetValues(typeof(RandomPointsNumberSource));
            AllToleranceSources = (ToleranceSource[])Enum.GetValues(typeof(ToleranceSource));

            PointUnits = new Dictionary<RandomPointsNumberType, CreateRandomSamplingPointsExecutor.PointNumberUnits>
            {
                {RandomPointsNumberType.PerFeature, CreateRandomSamplingPointsExecutor.PointNumberUnits.MaxPerFeature},
                {RandomPointsNumberType.Percentage, CreateRandomSamplingPointsExecutor.PointNumberUnits.Percentage},
                {RandomPointsNumberType.Total, CreateRandomSamplingPointsExecutor.PointNumberUnits.Total}
            };

            ToleranceFieldTypes = new[] {
                XtFieldType.SmallInteger,
                XtFieldType.Integer,
                XtFieldType.Single,
                XtFieldType.Double
            };

            // Bounds are inclusive, because validation rejects only values below Item1 or above
            // Item2. A Percentage of 0.01 therefore passes and 0.009 fails.
            PointNumberLimits = new Dictionary<RandomPointsNumberType, Tuple<double, double>>
            {
                {RandomPointsNumberType.PerFeature, Tuple.Create<double,double>(1, double.MaxValue)},
                {RandomPointsNumberType.Percentage, Tuple.Create<double, double>(0.01d, 100)},
                {RandomPointsNumberType.Total, Tuple.Create<double, double>(1, double.MaxValue)}
            };
        }

        #endregion
    }
}
