/*
 * Builds contour polylines from one band of an input raster, as a geoprocessing tool with eight
 * parameters. ConstructParameters creates the parameters, their dependencies and a polyline output
 * schema. UpdateParameters fills the output path, band index, base contour and interval from the
 * raster when the raster changes and the user has not edited those values.
 * ValidateParameterInternal sends each parameter to a check that returns a message, or an empty
 * string when it passes. Execute resolves the band, derives the base contour, interval and contour
 * count, and passes them to AdvancedContourer. SaveParametersState and LoadParametersState keep
 * the Z field name, drop-bounding flag and z factor in the customizable properties at the end of
 * the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Tools.ContourFromGrid;
using ESRI.ArcGIS.DataSourcesRaster;
using SoldeVik.IxdaVan.Utilities;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// The XtCustomizableProperty defaults declared further down seed the Z field name, z factor
    /// and drop flag, and set how many contours the automatic interval aims for.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    class XtConvertGridToContoursTool : XtBaseTool
    {
        #region Fields

        public const string ToolNameToGenerateDefaultPath = "GridToContours";

        private const string InputDataPrefix = "InputData";

        //tells if tool execution is available in background process
        //it is calculated AFTER invoking CanBeExecutedInBackground function

        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Maps the three raster size properties to the raster statistics prefix. Execute merges
        /// this map under the tool's Name before it writes any of these three values.
        /// </summary>
        private static readonly Dictionary<StatisticsPropertyType, string> StatisticsPropertyPrefixes =
            new Dictionary<StatisticsPropertyType, string>
            {
                { StatisticsPropertyType.RasterWidth, ToolDependent.raster_statistics_prefix },
                { StatisticsPropertyType.RasterHeight, ToolDependent.raster_statistics_prefix },
                { StatisticsPropertyType.RasterBandsCount, ToolDependent.raster_statistics_prefix }
            };

        #endregion

        #region Constructors

        public XtConvertGridToContoursTool()
            : base((Resources.apix), Resources.LocalizedText303)
        {
        }

        #endregion

        #region IXtTool Members

        /// <summary>
        /// Tests the rules in a fixed order, and the first one that applies decides the answer: an
        /// edit in progress, then a personal geodatabase input, then the flag check, then the
        /// output workspace. Each decision is stored in _canBeExecutedInBackground. If a lookup
        /// throws, the catch keeps whatever value the field already held. That is true on the first
        /// call, or the last value stored by an earlier call.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // When NullableFlagChecks.IsEditInProgress reports true, background execution is
                // refused before any parameter is read.
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                //if Input parameter workspace is local, we can not use 2 instances of ArcGIS at the same time

                var firstParamWorkspace =
                    ((parameters[(ToolDependent.input_raster)] as XtRasterLayerParameter).GpParameter.RasterDataset as IDataset)
                        .Workspace;
                // A null workspace skips this rule and falls through to the flag and output
                // checks.
                if (firstParamWorkspace != null && firstParamWorkspace.IsPersonalGdbWorkspace())
                {
                    //1 raster parameter is local gdb
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }
                // When this flag check passes, background execution is allowed without looking at
                // the output workspace.
                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }
                // Otherwise background execution depends only on whether the output workspace is a
                // personal geodatabase. An exception while reading it leaves the earlier value in
                // place.
                _canBeExecutedInBackground = !((XtFeatureClassParameter)parameters[ToolDependent.output_gdb_contours]).
                                                    GpParameter.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            { }
            // The field is set to true at start and only ever assigned bool values, so this
            // returns the last stored decision.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Parameters are later looked up by their ToolDependent names, not by position. The band
        /// and output depend on the input raster, and the Z field depends on the output. This lets
        /// the framework refresh them when the raster or output changes.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var gpParameters = new XtParameters();

            var inputParameter = new XtRasterLayerParameter(Name, ToolDependent.input_raster, XtParameterType.Required, XtParameterDirection.Input);
            gpParameters.Add(inputParameter);

            var rasterBandNumberParameter = new XtIntValueParameter(Name, ToolDependent.Raster_Band, XtParameterType.WithDefaultValueType, XtParameterDirection.Input);
            gpParameters.Add(rasterBandNumberParameter);

            var outputParameter = new XtFeatureClassParameter(Name, ToolDependent.output_gdb_contours, XtParameterType.Required, XtParameterDirection.Output);
            gpParameters.Add(outputParameter);

            // The Z field parameter starts out with a string field named after DefaultZFieldName.
            // SetupSchemaAdditionalFields in UpdateParameters later adds this field to the output
            // schema.
            var zField = XtFieldUtils.CreateField(DefaultZFieldName, XtFieldType.String);
            var zFieldParameter = new XtStringValueParameter(Name, ToolDependent.Z_Field, XtParameterType.WithDefaultValueType, XtParameterDirection.Input, zField);
            gpParameters.Add(zFieldParameter);

            // The lower bound is set to double.MinValue so that any negative base contour is
            // accepted. ValidateBaseContour separately keeps the base inside the band's value
            // range.
            var baseContourParameter = new XtDoubleValueParameter(Name, ToolDependent.Base_Contour, XtParameterType.WithDefaultValueType, XtParameterDirection.Input)
                                                        { Minimum = double.MinValue };
            gpParameters.Add(baseContourParameter);

            var contourIntervalParameter = new XtDoubleValueParameter(Name, ToolDependent.Contour_Interval, XtParameterType.WithDefaultValueType, XtParameterDirection.Input);
            gpParameters.Add(contourIntervalParameter);

            // Defaults to 1.0 with a minimum of 0.1. ValidateZFactor also rejects values of 0 or
            // less.
            var zFactorParameter = new XtDoubleValueParameter(Name, ToolDependent.Z_Factor, XtParameterType.WithDefaultValueType, XtParameterDirection.Input)
                                                        { Value = 1.0, Minimum = 0.1 };
            gpParameters.Add(zFactorParameter);

            var dropContoursParameter = new XtBooleanValueParameter(Name, ToolDependent.Drop_bounding_contours, XtParameterType.WithDefaultValueType, XtParameterDirection.Input);
            gpParameters.Add(dropContoursParameter);

            rasterBandNumberParameter.AddDependency(inputParameter, false);
            outputParameter.AddDependency(inputParameter, false);

            zFieldParameter.AddDependency(outputParameter, false);
            // The output is declared as simple polyline features. Its extent is the union of the
            // dependencies, and CloneDependency is set to true.
            outputParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                GeometryType = esriGeometryType.esriGeometryPolyline,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified,
                ExtentRule = esriGPSchemaExtentType.esriGPSchemaExtentUnion
            };
            return gpParameters;
        }

        /// <summary>
        /// Runs in two stages. The first stage fires when the raster is new or altered and none of
        /// the band, base, interval or z factor values was edited. It clears those values, picks
        /// the default band and marks the band as unvalidated. That unvalidated band then triggers
        /// the second stage, which reads the band's statistics to set the base and interval. The
        /// second stage marks the band validated, so it runs once per raster change.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
            var inputRasterParameter = (XtRasterLayerParameter)parameters[ToolDependent.input_raster];
            var outputParameter = parameters[ToolDependent.output_gdb_contours];

            // The default output name comes from the input raster. When no environment manager is
            // passed, a null reference is handed on.
            XtGpUtilities.
                GenerateDefaultOutputValue((gpEnvManager != null) ? gpEnvManager.AoRef : null, ToolDependent.default_output_name, outputParameter, inputRasterParameter, false, false, false);
            // Adjusts the output path's extension to match a shapefile output.
            XtGpUtilities.UpdateOutputFileExtension(outputParameter, XtDatasetType.Shapefile);

            var rasterGpValue = inputRasterParameter.GpParameter.GpValue;
            var rasterBandNumberParameter = (XtIntValueParameter)parameters[ToolDependent.Raster_Band];
            var baseContourParameter = (XtDoubleValueParameter)parameters[ToolDependent.Base_Contour];
            var baseIntervalParameter = (XtDoubleValueParameter)(parameters[ToolDependent.Contour_Interval]);
            var zFactorParameter = (XtDoubleValueParameter)parameters[ToolDependent.Z_Factor];
            // User edits to any dependent value block the reset, so a manually chosen band, base,
            // interval or z factor survives a change to the raster.
            if ((!inputRasterParameter.GpParameter.HasBeenValidated || inputRasterParameter.GpParameter.Altered) &&
                !rasterBandNumberParameter.GpParameter.Altered && !baseContourParameter.GpParameter.Altered &&
                !baseIntervalParameter.GpParameter.Altered && !zFactorParameter.GpParameter.Altered)
            {
                rasterBandNumberParameter.GpParameter.GpValue.Empty();
                baseContourParameter.GpParameter.GpValue.Empty();
                baseIntervalParameter.GpParameter.GpValue.Empty();
                // GetDefaultRasterBand returns 0 when the layer has no band or the dataset has no
                // band collection.
                rasterBandNumberParameter.GpParameter.Value = GetDefaultRasterBand(inputRasterParameter, rasterGpValue);

                inputRasterParameter.GpParameter.HasBeenValidated = true;
                inputRasterParameter.GpParameter.Altered = false;
                // Clearing HasBeenValidated here is what makes the next block recompute the base
                // contour and interval.
                rasterBandNumberParameter.GpParameter.HasBeenValidated = false;
            }
            // This also runs when the raster is unchanged but the band was reset by the block
            // above.
            if (!rasterBandNumberParameter.GpParameter.Altered && rasterGpValue != null &&
                !rasterBandNumberParameter.GpParameter.HasBeenValidated)
            {
                baseIntervalParameter.GpParameter.GpValue.Empty();
                baseIntervalParameter.GpParameter.HasBeenValidated = false;
                // GetRasterStatistics also writes the index of the layer's band back into the
                // Raster_Band parameter.
                var rasterStatistics = GetRasterStatistics(parameters);
                if (rasterStatistics != null)
                {
                    // An infinite minimum is replaced by 0 on the statistics object itself. The
                    // base contour and GetContourInterval then both use 0 as the minimum.
                    if (double.IsInfinity(rasterStatistics.Minimum))
                        rasterStatistics.Minimum = 0;
                    baseContourParameter.Value = rasterStatistics.Minimum;
                    baseIntervalParameter.Value = GetContourInterval(rasterStatistics);
                }
                else
                {
                    // With no statistics the base is cleared, and the interval stays empty from
                    // the reset above.
                    baseContourParameter.Value = null;
                }
                rasterBandNumberParameter.GpParameter.HasBeenValidated = true;
            }
            // Registers the Z field as an extra field in the output schema so downstream tools can
            // see it.
            XtGpUtilities.SetupSchemaAdditionalFields(null, outputParameter, new[] { parameters[ToolDependent.Z_Field] });
        }

        /// <summary>
        /// Each check returns an empty string when the parameter passes, and that result is added
        /// as an error with XtErrorType.ToManyErrors. Drop_bounding_contours has no case, so it is
        /// never checked here.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
            IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case ToolDependent.input_raster:
                    result.AddError(ValidateInputRaster(param, parameters), XtErrorType.ToManyErrors);
                    break;
                case ToolDependent.Raster_Band:
                    result.AddError(ValidateRasterBand(param, parameters), XtErrorType.ToManyErrors);
                    break;
                case ToolDependent.output_gdb_contours:
                    result.AddError(ValidateOutputDataset(param, parameters), XtErrorType.ToManyErrors);
                    var dataSourceParameter = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, dataSourceParameter);
                    // The "dataset exists" notice is skipped when validation comes from the
                    // geoprocessing tool itself. Otherwise it uses the runner's overwrite setting.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, dataSourceParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case ToolDependent.Z_Factor:
                    result.AddError(ValidateZFactor(param, parameters), XtErrorType.ToManyErrors);
                    break;
                case ToolDependent.Base_Contour:
                    result.AddError(ValidateBaseContour(param, parameters), XtErrorType.ToManyErrors);
                    break;
                case ToolDependent.Contour_Interval:
                    result.AddError(ValidateContourInterval(param, parameters), XtErrorType.ToManyErrors);
                    break;
                case ToolDependent.Z_Field:
                    result.AddError(ValidateZField(param, parameters), XtErrorType.ToManyErrors);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Records statistics first, then resolves the raster band. It checks overwrite, dataset
        /// and band, in that order, and returns after the first failure it reports. Next it ensures
        /// the band has statistics and derives the contour settings. The last step runs
        /// AdvancedContourer.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // This must come before the writes below so the raster size properties are grouped
            // under the raster statistics prefix.
            StatisticsPropertyCatalog.MergeRuleGroup(Name, StatisticsPropertyPrefixes);

            //retrieve raster dataset from raster layer parameter                                                
            var rasterParameter = (XtRasterLayerParameter) parameters[(ToolDependent.input_raster)];
            var rasterDataset = rasterParameter.RasterDataset;

            ParameterStatistics.WriteRasterLayerInput(rasterParameter, Name);
            if (rasterDataset != null)
            {
                ParameterStatistics.WriteRasterDatasetSizes(Name, rasterDataset, StatisticsPropertyType.RasterWidth, StatisticsPropertyType.RasterHeight);
                var bands = rasterDataset.GetBands();
                // The band count is recorded as null when GetBands returns null.
                StatisticsRegistry.SetValue(Name, StatisticsPropertyType.RasterBandsCount, bands != null ? bands.Count() : (int?)null);
            }
            
            //retrieve featureClass parameter
            var contoursFeatureClassParameter = (XtFeatureClassParameter)parameters[(ToolDependent.output_gdb_contours)];
            var contoursFeatureClassParam = contoursFeatureClassParameter.GpParameter;
            ParameterStatistics.WriteFeatureClassInput(contoursFeatureClassParameter, Name);
            var rasterBandParam = (XtIntValueParameter)parameters[ToolDependent.Raster_Band];
            var rasterBand = rasterParameter.RasterBand;
            // The layer's own band takes precedence over the Raster_Band parameter. If the layer
            // has no band and the parameter is empty, rasterBand stays null and is reported below.
            if (rasterBand == null)
            {
                if(!rasterBandParam.IsEmpty)
                {
                    // A null value gives band 0.
                    var selectedRasterBand = (int)rasterBandParam.Value.GetValueOrDefault();

                    var rasterBandCollection = (rasterDataset as IRasterBandCollection);
                    // Takes the band from the dataset's band collection first, and falls back to
                    // the parameter's own band lookup if that yields null.
                    rasterBand = (rasterDataset is IRasterBandCollection) ? 
                                    rasterBandCollection.Item(selectedRasterBand) : null;

                    if (rasterBand == null)
                    {
                        var xtRasterBand = rasterParameter.GetRasterBand(selectedRasterBand);
                        rasterBand = xtRasterBand.OriginalObject as IRasterBand;
                    }
                }
            }
            //retrieve feature class ref for gp
            var outputParamValue = contoursFeatureClassParam.GpValue;

            // Overwriting is allowed when no environment manager is given. If OverwriteDataset
            // returns false, the output's text is reported and nothing else runs.
            if (!XtGpUtilities.OverwriteDataset(outputParamValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, outputParamValue.GetAsText()), gpMessages);
                return;
            }
            if (rasterDataset == null)
            {
                ReportErrorMessage(Resources.LocalizedString412, gpMessages);
                return;
            }
            if (rasterBand == null)
            {
                ReportErrorMessage(Resources.LocalizedString422, gpMessages);
                return;
            }

            // Statistics are computed only when the band lacks them. Any failure is reported with
            // the same message as a missing band.
            try
            {
                bool hasStatistics;
                rasterBand.HasStatistics(out hasStatistics);
                if (!hasStatistics)
                {
                    rasterBand.ComputeStatsAndHist();
                }
            }
            catch
            {
                ReportErrorMessage(Resources.LocalizedString422, gpMessages);
                return;
            }

            var rasterStatistics = rasterBand.Statistics;
            if (rasterStatistics == null)
            {
                ReportErrorMessage(Resources.LocalizedString422, gpMessages);
                return;
            }
            // An empty or null Z field falls back to DefaultZFieldName. A whitespace-only name is
            // kept as it is, and then useZField becomes false.
            var zFieldName =  ((XtStringValueParameter)parameters[(ToolDependent.Z_Field)]).Value;
            if(string.IsNullOrEmpty(zFieldName))
            {
                zFieldName = DefaultZFieldName;
            }
            var useZField = !string.IsNullOrWhiteSpace(zFieldName);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseZField, useZField);

            // The output uses the raster's spatial reference.
            var featureClassSpatialReference = ((IGeoDataset) rasterDataset).SpatialReference;
            var outFeatureDataset = contoursFeatureClassParam.FeatureDataset;
            var outWorkspace = contoursFeatureClassParam.Workspace;
            var outFeatureClassName = contoursFeatureClassParam.FeatureClassName;

            var zFactorParameter = (XtDoubleValueParameter)parameters[(ToolDependent.Z_Factor)];
            // An empty z factor uses DefaultZFactorValue instead of the parameter.
            var zFactorValue = !zFactorParameter.GpParameter.GpValue.IsEmpty() ? zFactorParameter.Value.GetValueOrDefault() : DefaultZFactorValue;
            ParameterStatistics.WriteValuePosition(Name, zFactorValue, 1.0, StatisticsPropertyType.ZFactor);
            var dropBoundingContoursValue = ((XtBooleanValueParameter)parameters[(ToolDependent.Drop_bounding_contours)]).Value;
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.DropBoundingContours, dropBoundingContoursValue);
            // The maximum and the base are both scaled by the z factor. For example, a band range
            // of 100 to 500 with z factor 2 gives a base of 200 and a maximum of 1000. A
            // user-given base is scaled too.
            var maxContourValue = rasterStatistics.Maximum * zFactorValue;
            var baseContourParameter = (XtDoubleValueParameter)(parameters[ToolDependent.Base_Contour]);
            var minContourValue = !baseContourParameter.GpParameter.GpValue.IsEmpty()
                ? baseContourParameter.Value.GetValueOrDefault() : rasterStatistics.Minimum;
            minContourValue *= zFactorValue;
            // The automatic interval uses the unscaled range split into DefaultTotalContourValues
            // - 1 steps. This matches GetContourInterval.
            var contourInterval = rasterStatistics.Maximum - rasterStatistics.Minimum;

            contourInterval /= DefaultTotalContourValues - 1;
            // The loop body runs at most once because of the break. It floors the interval only
            // when the interval is at least 1. For example, a range of 95 with 10 contours gives
            // 95 / 9 = 10.56, which becomes 10. A range of 5 gives 0.556, which is left unchanged.
            while (Math.Floor(contourInterval) >= 1)
            {
                contourInterval = Math.Floor(contourInterval);
                break;
            }
            var baseIntervalParameter = (XtDoubleValueParameter)(parameters[ToolDependent.Contour_Interval]);
            // An interval entered by the user replaces the automatic one, and neither one is
            // multiplied by the z factor.
            if (!baseIntervalParameter.GpParameter.GpValue.IsEmpty())
            {
                contourInterval = baseIntervalParameter.Value.GetValueOrDefault();
            }
            // Counts every multiple of the interval from the base up to the maximum, including the
            // base itself. For example, a base of 200, a maximum of 1000 and an interval of 10
            // give 1 + floor(800 / 10) = 81 contours.
            var contourValuesCount = 1 + (int)Math.Floor(((maxContourValue - minContourValue) / contourInterval));
            // The output goes into the feature dataset when there is one, and otherwise directly
            // into the workspace.
            var advancedContourer = new AdvancedContourer
            {
                OutputStorage = outFeatureDataset ?? (object) outWorkspace,
                OutputFeatureClassName = outFeatureClassName,
                OutputSpatialReference = featureClassSpatialReference,
                ContourFieldName = zFieldName,
                ClipBoundingContours = dropBoundingContoursValue,
                RasterBand = rasterBand,
                TotalContours = contourValuesCount,
                BaseContour = minContourValue,
                ContourInterval = contourInterval,
                ZFactor = zFactorValue
            };

            // Contouring runs with the tracker's cancel object, so the user can cancel the run.
            advancedContourer.Execute(tracker.TrackCancel);
        }

        /// <summary>
        /// Copies the current Z field, drop flag and z factor into the customizable defaults, which
        /// LoadParametersState reads back. A null z factor is stored as 0.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            DefaultZFieldName = ((XtStringValueParameter)parameters[(ToolDependent.Z_Field)]).Value;
            DefaultDropBoundingContours = ((XtBooleanValueParameter)parameters[(ToolDependent.Drop_bounding_contours)]).Value;
            var zFactorValue = ((XtDoubleValueParameter)parameters[(ToolDependent.Z_Factor)]).Value;
            DefaultZFactorValue = zFactorValue.GetValueOrDefault();
        }

        /// <summary>
        /// Restores the three values kept by SaveParametersState after the base state has loaded.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            ((XtDoubleValueParameter)parameters[(ToolDependent.Z_Factor)]).Value = DefaultZFactorValue;
            ((XtBooleanValueParameter)parameters[(ToolDependent.Drop_bounding_contours)]).Value = DefaultDropBoundingContours;
            ((XtStringValueParameter)parameters[(ToolDependent.Z_Field)]).Value = DefaultZFieldName;
        }

        #endregion

        #region XtCustomizableProperty

        /// <summary>
        /// Sets how many contours the automatic interval aims for. The default is 10, which splits
        /// the band range into 9 steps. Both GetContourInterval and Execute divide by this value
        /// minus one.
        /// </summary>
        [XtCustomizableProperty(10, Min = 1, Max = int.MaxValue)]
        public int DefaultTotalContourValues { get; set; }

        /// <summary>
        /// Default name for the contour value field, used by ConstructParameters and as the
        /// fallback in Execute.
        /// </summary>
        [XtCustomizableProperty("Contour", IsHidden = true)]
        public string DefaultZFieldName { get; set; }

        /// <summary>
        /// Default for the drop-bounding-contours option, restored by LoadParametersState.
        /// </summary>
        [XtCustomizableProperty(false, IsHidden = true)]
        public bool DefaultDropBoundingContours { get; set; }

        /// <summary>
        /// Fallback z factor used by Execute when the parameter is empty. The minimum of 0.1
        /// matches the parameter's own bound.
        /// </summary>
        [XtCustomizableProperty(1.0, Min = 0.1, IsHidden = true)]
        public double DefaultZFactorValue { get; set; }

        #endregion

        #region Validation
        /// <summary>
        /// An empty input gives no message. A dataset that cannot be extracted but is an
        /// IDERasterDataset is accepted without further checks. Otherwise the first band is checked
        /// for size and for statistics.
        /// </summary>
        private string ValidateInputRaster(IXtParameter param, IXtParameters parameters)
        {
            IRasterDataset rasterDatasetValue;
            var rawPath = parameters[ToolDependent.input_raster].GpParameter.GpValue;

            if (rawPath == null || rawPath.IsEmpty())
            {
                return string.Empty;
            }

            rasterDatasetValue = XtGpUtilities.ExtractRasterDataset(rawPath);
            var deRasterDataset = rawPath as IDERasterDataset;
            if (rasterDatasetValue == null && deRasterDataset == null)
            {
                return Resources.LocalizedString412;
            }
            if (rasterDatasetValue == null)
            {
                return string.Empty;
            }
            // Only band 0 is checked here, whatever band is selected. ValidateRasterBand covers
            // the band index.
            var firstBandParameter = ((parameters[ToolDependent.input_raster]) as XtRasterLayerParameter).GetRasterBand(0);
            if (firstBandParameter == null)
            {
                return Resources.LocalizedString412;
            }
            var props = (firstBandParameter.OriginalObject as IRasterProps);

            if (props != null)
            {
                //estimated memory usage by contour algorithm
                if (8L * props.Width * props.Height > 2147000000L)
                {
                    return Resources.LocalizedString432;
                }
            }

            try
            {
                // Statistics are computed here if missing, and checked again afterwards. A band
                // that still lacks them, or throws, is reported as an invalid raster.
                if (!firstBandParameter.HasStatistics)
                {
                    firstBandParameter.ComputeStatsAndHist();
                }
                if (!firstBandParameter.HasStatistics)
                {
                    return Resources.LocalizedString412;
                }
            }
            catch (Exception)
            {
                return Resources.LocalizedString412;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the band count from the dataset's band collection, or from an IDERasterDataset.
        /// When neither is available, or the count is not positive, the index is not checked.
        /// </summary>
        private string ValidateRasterBand(IXtParameter param, IXtParameters parameters)
        {
            //tip: validate that number of band do not exceeds number of bands in raster
            var rawPath = parameters[ToolDependent.input_raster].GpParameter.GpValue;

            int numberOfBands = -1;
            IRasterDataset rasterDatasetValue = XtGpUtilities.ExtractRasterDataset(rawPath);
            IRasterBandCollection rasterBandCollection;
            IDERasterDataset deRasterDataset;
            if (rasterDatasetValue != null)
            {
                if ((rasterBandCollection = rasterDatasetValue as IRasterBandCollection) != null)
                {
                    numberOfBands = rasterBandCollection.Count;
                }
            }
            else if ((deRasterDataset = rawPath as IDERasterDataset) != null)
            {
                numberOfBands = deRasterDataset.BandCount;
            }
            else
            {
                return string.Empty;
            }
            if (numberOfBands > 0)
            {
                // Band indexes are zero-based. With 3 bands, the values 0, 1 and 2 pass, and 3 or
                // -1 give the same message.
                var selectedRasterBand = ((IGPLong)(parameters[(ToolDependent.Raster_Band)].GpParameter).GpValue).Value;
                if(selectedRasterBand < 0)
                {
                    return Resources.LocalizedString282;
                }
                if(selectedRasterBand > numberOfBands - 1)
                {
                    return Resources.LocalizedString282;
                }
            }
            return string.Empty;
        }

        private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
        {
            // Rejects an output that is the same as the input raster.
            if (!XtGpUtilities.ValidateInputNotOutput(parameters[ToolDependent.input_raster], param))
            {
                return Resources.LocalizedText209;
            }
            return string.Empty;
        }

        private string ValidateZFactor(IXtParameter param, IXtParameters parameters)
        {
            var zFactorParameter = parameters[ToolDependent.Z_Factor];
            var zFactorGpParameter = zFactorParameter.GpParameter.GpValue;
            // An empty z factor passes because Execute then uses DefaultZFactorValue. Only values
            // of 0 or less are rejected.
            if (zFactorGpParameter != null && !zFactorGpParameter.IsEmpty())
            {
                if (((IGPDouble)zFactorGpParameter).Value <= 0)
                {
                    return Resources.LocalizedString442;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Tolerance for the base contour range check, so that a base equal to the band's minimum
        /// or maximum, give or take rounding, still passes.
        /// </summary>
        const double minimumDifferenceBetweenDoublesValue = 1e-10;

        /// <summary>
        /// Checks the base contour only when a raster can be extracted, the selected band exists
        /// and its statistics can be read. Any of these missing gives no message.
        /// </summary>
        private string ValidateBaseContour(IXtParameter param, IXtParameters parameters)
        {
            //tip: require base contour to be within the value range of the raster band (must be validated if raster param contains file)
            var rawPath = parameters[ToolDependent.input_raster].GpParameter.GpValue;

            IRasterDataset rasterDatasetValue;

            if (rawPath != null && !rawPath.IsEmpty())
            {
                rasterDatasetValue = XtGpUtilities.ExtractRasterDataset(rawPath);
            }
            else
            {
                rasterDatasetValue = null;
            }
            if (rasterDatasetValue == null)
                return string.Empty;
            //retrieve band number and try to get statistics for that band
            var rasterBand = ((int)((IGPLong)(parameters[ToolDependent.Raster_Band].GpParameter).GpValue).Value);
            var xtBand = ((parameters[ToolDependent.input_raster]) as XtRasterLayerParameter).GetRasterBand(rasterBand);
            if (xtBand == null)
            {
                return string.Empty;
            }
            // A failure to compute statistics is swallowed here. The null check below then skips
            // the range test.
            try
            {
                if (!xtBand.HasStatistics)
                {
                    xtBand.ComputeStatsAndHist();
                }
            }
            catch { }
            var rasterStatistics = xtBand.Statistics;
            if (rasterStatistics == null)
            {
                return string.Empty;
            }
            var baseContourValue = ((IGPDouble)(parameters[ToolDependent.Base_Contour].GpParameter).GpValue).Value;
            const double differenceThreshold = minimumDifferenceBetweenDoublesValue;
            // The base must lie within [min - 1e-10, max + 1e-10]. With a band range of 10 to 50,
            // the value 9.99999999999 passes and 9.9 fails.
            if (rasterStatistics.Minimum - baseContourValue > differenceThreshold ||
                baseContourValue - rasterStatistics.Maximum > differenceThreshold)
            {
                return Resources.LocalizedString292;
            }

            return string.Empty;
        }

        /// <summary>
        /// The interval is checked only when a raster dataset can be extracted. An empty interval
        /// passes because Execute then derives one.
        /// </summary>
        private string ValidateContourInterval(IXtParameter param, IXtParameters parameters)
        {
            //require contour interval to be greater than 0
            var rawPath = parameters[ToolDependent.input_raster].GpParameter.GpValue;

            IRasterDataset rasterDatasetValue;

            if (rawPath != null && !rawPath.IsEmpty())
            {
                rasterDatasetValue = XtGpUtilities.ExtractRasterDataset(rawPath);
            }
            else
            {
                rasterDatasetValue = null;
            }
            if (rasterDatasetValue == null)
                return string.Empty;

            var gpParameter = parameters[ToolDependent.Contour_Interval].GpParameter.GpValue;
            if (gpParameter == null)
                return string.Empty;
            if (!gpParameter.IsEmpty())
            {
                if (((IGPDouble) (gpParameter)).Value <= 0)
                {
                    return Resources.LocalizedString302;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The field name check runs against the output parameter, with both trailing flags passed
        /// as true.
        /// </summary>
        private string ValidateZField(IXtParameter param, IXtParameters parameters)
        {
            //Z_Field parameter is optional so just validate field name
            return XtGpUtilities.ValidateFieldName(null, parameters[ToolDependent.output_gdb_contours], param, null, true, true).Error;
        }
        #endregion

        #region GpUtils

        /// <summary>
        /// Uses the same formula as Execute's automatic interval: the range divided by
        /// DefaultTotalContourValues - 1, floored only when the result is at least 1. For example,
        /// a range of 0 to 250 with 10 contours gives 27.78, which becomes 27.
        /// </summary>
        private double GetContourInterval(IXtRasterStatistics bandStatistics)
        {
            var contourInterval = bandStatistics.Maximum - bandStatistics.Minimum;
            contourInterval /= DefaultTotalContourValues - 1;
            while (Math.Floor(contourInterval) >= 1)
            {
                contourInterval = Math.Floor(contourInterval);
                break;
            }
            return contourInterval;
        }

        /// <summary>
        /// Finds the position of the layer's band in the dataset's band collection by band name.
        /// The result stays 0 when the input is empty, has no band, or is not a band collection.
        /// </summary>
        private int GetDefaultRasterBand(XtRasterLayerParameter rasterGpParameter, IGPValue rasterGpValue)
        {
            var firstInputBand = rasterGpParameter.RasterBand;
            var rasterDataset = !rasterGpValue.IsEmpty() ? XtGpUtilities.ExtractRasterDataset(rasterGpValue) : null;
            var rasterBandCollection = rasterDataset as IRasterBandCollection;
            var outValue = 0;
            if (firstInputBand != null && rasterBandCollection != null)
            {
                outValue = rasterBandCollection.get_BandIndex(firstInputBand.Bandname);
            }
            return outValue;
        }

        /// <summary>
        /// Returns the statistics of the layer's band, computing them if needed. As a side effect
        /// it writes the band's index into the Raster_Band parameter. A missing band or a failed
        /// computation returns null.
        /// </summary>
        private IXtRasterStatistics GetRasterStatistics(IXtParameters parameters)
        {
            int index;
            var band = ((parameters[ToolDependent.input_raster]) as XtRasterLayerParameter).GetXtRasterBand(out index);
            if (band == null)
            {
                return null;
            }
            ((XtIntValueParameter)parameters[ToolDependent.Raster_Band]).Value = index;

            try
            {
                if (!band.HasStatistics)
                {
                    band.ComputeStatsAndHist();
                }
            }
            catch { return null; }

            return band.Statistics;
        }
        #endregion
    }
}
