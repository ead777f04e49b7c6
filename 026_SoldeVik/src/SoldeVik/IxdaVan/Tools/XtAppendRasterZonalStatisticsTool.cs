/*
 * Defines a hidden tool that sets up zonal statistics of a raster over polygon zones, with the
 * results written as a table. ConstructParameters builds six linked parameters. UpdateParameters
 * picks a default zone field and keeps the output feature schema's extra fields in step with the
 * chosen statistics. ValidateParameterInternal passes each parameter to static validators on
 * XtExtractRasterZonalStatisticsUITool. Execute calls GetExecutor, which writes parameter
 * statistics and returns a configured ZonalStatisticsTool, then rebuilds the schema fields and
 * runs that tool. CanBeExecutedInBackground chooses foreground or background from the edit state
 * and the workspace types, and keeps its last answer in a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal class XtAppendRasterZonalStatisticsTool : XtBaseTool
    {
        /// <summary>
        /// Maps the raster width and height statistics to the "RST_" prefix; GetExecutor hands this
        /// map to StatisticsPropertyCatalog.MergeRuleGroup under the tool's name before any
        /// statistics are written.
        /// </summary>
        private static readonly Dictionary<StatisticsPropertyType, string> StatisticsPropertyPrefixes = new Dictionary
            <StatisticsPropertyType, string>
            {
                {StatisticsPropertyType.RasterWidth, "RST_"},
                {StatisticsPropertyType.RasterHeight, "RST_"}
            };

        private const string InputRasterPrefix = "InputRaster";
        /// <summary>
        /// Holds the last foreground/background answer so the catch block in
        /// CanBeExecutedInBackground can return it; it starts as true, so a failure on the first
        /// call allows background execution.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtAppendRasterZonalStatisticsTool() : base("XtAppendRasterZonalStatisticsTool", Tools.Properties.Resources.LocalizedText303) { }
        protected XtAppendRasterZonalStatisticsTool(string name, string category) : base(name, category) { }

        /// <summary>
        /// Returns false while an edit is in progress or when the input raster sits in a personal
        /// geodatabase. Otherwise it judges by the zone features' workspace and, on one path, by
        /// the output table's workspace. Any exception, such as a cast failing because a parameter
        /// is not yet filled, falls back to the cached answer.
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

                // The raster's workspace comes from casting its dataset to IDataset; a null
                // workspace skips the personal geodatabase check and moves on to the zone
                // features.
                var inputWorkspace =
                    ((IDataset)((XtRasterLayerParameter)parameters["InputRasterOrMosaicLayer"]).GpParameter.RasterDataset).Workspace;

                if (inputWorkspace != null)
                {
                    //If the input parameter is a PersonalGDB, then this needs to execute in the foreground.
                    if (inputWorkspace.IsPersonalGdbWorkspace())
                    {
                        _canBeExecutedInBackground = false;
                        return _canBeExecutedInBackground.Value;
                    }
                }

                var inputFeatures = (XtFeatureLayerParameter)parameters["InputZoneFeaturesOrLayer"];
                var outputType = (XtEnumValueParameter<RasterStatisticsOutputType>)parameters["OutputType"];
                var outputWorkspace = ((IDataset)inputFeatures.FeatureLayer.FeatureClass).Workspace;

                // Background is possible only when the zone features are not in a personal
                // geodatabase and the output is not a table in a shapefile workspace. For example,
                // shapefile zones with Table output fail this test and run in the foreground.
                if (!outputWorkspace.IsPersonalGdbWorkspace() &&
                    (outputType.Value != RasterStatisticsOutputType.Table ||
                     !outputWorkspace.IsShapefileWorkspace()))
                {
                    if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                    {
                        _canBeExecutedInBackground = true;
                        return _canBeExecutedInBackground.Value;
                    }

                    // This path returns without updating the cached field, so a later exception
                    // still sees the earlier answer.
                    return !((XtTableParameter)parameters["OutputTable"]).GpParameter.Workspace.IsPersonalGdbWorkspace();
                }


                //Otherwise, it NEEDS to be run in the foreground.
                _canBeExecutedInBackground = false;
                return _canBeExecutedInBackground.Value;
            }
            catch
            {
                // GetValueOrDefault would give false if the field were null, but every assignment
                // here sets it to true or false.
                return _canBeExecutedInBackground.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Builds the parameters and their dependencies: the zone field, statistics table, merged
        /// output and output type all depend on the zone features, so they refresh when the
        /// features change. Callers look parameters up by name, not by position.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var inputRasterLayerParameter = new XtRasterLayerParameter(Name, "InputRasterOrMosaicLayer");
            // Only polygon layers are accepted as zones.
            var inputZoneFeatureParameter = new XtFeatureLayerParameter(Name, "InputZoneFeaturesOrLayer") { SupportedGeometryTypes = XtGeometryType.Polygon };
            var zoneIdFieldParameter = new XtFieldParameter(Name, "ZoneIdField");
            // These filters limit which field types can be chosen as the zone ID; the default
            // picked in UpdateParameters always falls within them.
            zoneIdFieldParameter.AddFilters(new[] { XtFieldType.ObjectId, XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double, XtFieldType.Date, XtFieldType.GlobalId, XtFieldType.Guid, XtFieldType.String });
            zoneIdFieldParameter.AddDependency(inputZoneFeatureParameter);

            var statisticFieldSet = new global::IxdaVan.ZonalStatisticsTool.StatisticFieldSet();
            var statisticFields = new Dictionary<StatisticsParameters, global::IxdaVan.ZonalStatisticsTool.StatisticField>
            {
                {StatisticsParameters.Count, statisticFieldSet.Count},
                {StatisticsParameters.Max, statisticFieldSet.Max},
                {StatisticsParameters.Min, statisticFieldSet.Min},
                {StatisticsParameters.Mean, statisticFieldSet.Mean},
                {StatisticsParameters.Range, statisticFieldSet.Range},
                {StatisticsParameters.StdDev, statisticFieldSet.StdDev},
                {StatisticsParameters.Sum, statisticFieldSet.Sum}
            };
            // Each statistic gets a description whose default field name is the statistic's Alias
            // and whose display name is its Name. Its field type is converted from the statistic's
            // field type, and FieldName editing lets the user rename the output field. The
            // SelectedParameters map used later holds these names.
            var outputTtableParam = new XtParametersParameter<StatisticsParameters>(Name, "OutputTable",
                                                                                    descriptions: statisticFields
                                                                                                      .ToDictionary(kv => kv.Key, kv => new XtParameterDescription
                                                                                                      {
                                                                                                          DefaultFieldName = kv.Value.Alias,
                                                                                                          Description = ReflectionUtils.GetEnumDescription<StatisticsParameters>(kv.Key),
                                                                                                          DisplayName = kv.Value.Name,
                                                                                                          FieldType = XtFieldUtils.ToXtFieldType(kv.Value.FieldType),
                                                                                                          EditingTypes = XtParameterEditingType.FieldName
                                                                                                      }));
            outputTtableParam.AddDependency(inputZoneFeatureParameter);
            outputTtableParam.AddDependency(zoneIdFieldParameter);

            var outputFeatureClassParameter = new XtFeatureLayerParameter(Name, "MergedOutputFeatures", XtParameterType.Recommended, XtParameterDirection.Output);
            outputFeatureClassParameter.AddDependency(inputZoneFeatureParameter);
            // CloneDependency makes the merged output's schema a clone of the dependent zone
            // features' schema, to which UpdateParameters and Execute add the statistics fields.
            outputFeatureClassParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass { CloneDependency = true };

            // The output type starts as Table, which matches the only output source GetExecutor
            // configures.
            var outputTypeParam = new XtEnumValueParameter<RasterStatisticsOutputType>(Name, "OutputType", XtParameterType.Recommended) { Value = RasterStatisticsOutputType.Table };
            outputTypeParam.AddDependency(inputZoneFeatureParameter);
            outputTtableParam.AddDependency(outputTypeParam);
            inputZoneFeatureParameter.AddDependency(outputTypeParam, true);

            var parameters = new XtParameters();
            parameters.Add(inputRasterLayerParameter);
            parameters.Add(inputZoneFeatureParameter);
            parameters.Add(zoneIdFieldParameter);
            parameters.Add(outputTtableParam);
            parameters.Add(outputFeatureClassParameter);
            parameters.Add(outputTypeParam);

            return parameters;
        }

        /// <summary>
        /// Calls the base update first, then makes the statistics selection valid before reading
        /// it, so later steps never see a stale selection.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var inputFeatureLayerParam = (XtFeatureLayerParameter)parameters["InputZoneFeaturesOrLayer"];
            var statisticsType = (XtParametersParameter<StatisticsParameters>)parameters["OutputTable"];
            statisticsType.MakeValueValid();
            var zoneIdField = (XtFieldParameter)parameters["ZoneIdField"];


            // A zone field is filled in only when none is chosen and a zone layer exists, so a
            // user's choice is never overwritten.
            if (zoneIdField.IsEmpty && !inputFeatureLayerParam.IsEmpty)
            {
                var fields = inputFeatureLayerParam.Fields;
                if (fields != null)
                {
                    // Prefers the ObjectId field; otherwise takes the first small integer, integer
                    // or string field, and leaves the field empty (null) if neither kind exists.
                    zoneIdField.SelectedField = fields.FirstOrDefault(f => f.Type == XtFieldType.ObjectId) ??
                                                fields.FirstOrDefault(
                                                    f =>
                                                    f.Type == XtFieldType.SmallInteger || f.Type == XtFieldType.Integer || f.Type == XtFieldType.String);
                }
            }


            // Without a feature schema on the merged output there is nothing to extend, so the
            // method stops here.
            var schema = ((XtFeatureLayerParameter)parameters["MergedOutputFeatures"]).GpParameter3.Schema as IGPFeatureSchema;
            if (schema == null)
            {
                return;
            }

            IFieldsEdit additionalFields = null;
            IDictionary<StatisticsParameters, string> statisticsFieldNames = statisticsType.SelectedParameters;
            // With no statistics selected, additionalFields stays null, so the assignment below
            // clears any extra fields left from an earlier selection.
            if (statisticsFieldNames != null && statisticsFieldNames.Count > 0)
            {
                additionalFields = new FieldsClass();
                AddAdditionalStatisticsFields(additionalFields, statisticsFieldNames);
            }

            schema.AdditionalFields = (IFields)additionalFields;
        }

        /// <summary>
        /// Dispatches on parameter name; names not listed pass through with the incoming result
        /// unchanged.
        /// </summary>
        protected override SoldeVik.IxdaVan.Core.Validation.IXtValidationResult ValidateParameterInternal(SoldeVik.IxdaVan.Core.Validation.IXtValidationResult result, SoldeVik.IxdaVan.Core.IXtParameter param, SoldeVik.IxdaVan.Core.IXtParameters parameters, SoldeVik.IxdaVan.Core.Geoprocessing.XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            var name = param.Name;
            switch (name)
            {
                case "InputRasterOrMosaicLayer":
                    result.AddError(XtExtractRasterZonalStatisticsUITool.ValidateInputRaster(param, parameters),
                                    XtErrorType.Error);
                    break;
                case "InputZoneFeaturesOrLayer":
                    // Zone features are validated against Table output, and a warning is added
                    // when the source has no records.
                    result.AddError(XtExtractRasterZonalStatisticsUITool.ValidateInputFeatures(param, parameters, global::IxdaVan.ZonalStatisticsTool.OutputSourceKind.Table),
                                    XtErrorType.Error);
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case "OutputTable":
                    // The statistics validator's result is returned in place of the accumulated
                    // result, so anything already added to result for this parameter is not
                    // carried over.
                    return XtExtractRasterZonalStatisticsUITool.ValidateStatistics(param, parameters);
                case "ZoneIdField":
                    result.AddError(XtExtractRasterZonalStatisticsUITool.ValidateZoneIdField(param, parameters),
                                    XtErrorType.Error);
                    break;
            }

            return result;
        }

        /// <summary>
        /// GetExecutor runs first, so statistics are written and the raster band is removed from
        /// the parameter before the schema is rebuilt and the tool runs.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var executor = GetExecutor(parameters, gpEnvManager);

            //Get Additional Statistics Fields.
            var gpParameters = (XtParametersParameter<StatisticsParameters>)parameters["OutputTable"];
            var schema = ((XtFeatureLayerParameter)parameters["MergedOutputFeatures"]).GpParameter3.Schema as IGPFeatureSchema;

            // Rebuilds the schema's extra fields from the selected statistics, naming each field
            // by the user's chosen name and typing it from that statistic's description; an empty
            // selection leaves the schema as UpdateParameters set it.
            if (schema != null && !gpParameters.IsEmpty)
            {
                var fieldDescriptions = gpParameters.Descriptions;
                var selectedStatistics = gpParameters.SelectedParameters;

                IXtFields fields = SoldeVik.IxdaVan.Core.XtAoFactory.Instance.ConstructXtFields();

                foreach (var keyValue in selectedStatistics)
                {
                    fields.Add(SoldeVik.IxdaVan.Core.XtAoFactory.Instance.ConstructXtField(keyValue.Value, fieldDescriptions[keyValue.Key].FieldType));
                }

                schema.AdditionalFields = null;
                schema.AdditionalFields = fields.Bridge.OriginalObject as IFields;
            }

            executor.Execute(tracker.TrackCancel);
        }

        #region Helper Methods

        /// <summary>
        /// Writes the tool's parameter statistics and builds a ZonalStatisticsTool that reads the
        /// raster layer and band, the zone layer and field, and the per-statistic field names.
        /// </summary>
        protected global::IxdaVan.ZonalStatisticsTool GetExecutor(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            var customToolName = Name;

            var statisticsPropertyPrefixes = StatisticsPropertyPrefixes;

            // The prefix rules are merged under this tool's name before the Write calls that use
            // the same name.
            global::IxdaVan.StatisticsPropertyCatalog.MergeRuleGroup(customToolName, statisticsPropertyPrefixes);

            var inputRasterParameter = (XtRasterLayerParameter)parameters["InputRasterOrMosaicLayer"];

            // The band index is read before RemoveRasterBand so the executor still gets it as
            // BandIndex after the band is removed from the parameter.
            int band;
            inputRasterParameter.GetXtRasterBand(out band);

            inputRasterParameter.RemoveRasterBand();

            global::IxdaVan.ParameterStatistics.WriteRasterDatasetSizes(customToolName, inputRasterParameter.RasterDataset, StatisticsPropertyType.RasterWidth, StatisticsPropertyType.RasterHeight);
            global::IxdaVan.ParameterStatistics.WriteRasterLayerStatistics(inputRasterParameter, customToolName, StatisticsPropertyType.InputRasterDataType, StatisticsPropertyType.InputRasterDataDBMSType);

            var inputFeatures = (XtFeatureLayerParameter)parameters["InputZoneFeaturesOrLayer"];

            var inputFeatureLayer = inputFeatures.FeatureLayer;
            // Only selected features are used when the parameter allows selected objects and the
            // layer exists and has a selection; any other case processes all features.
            var useClassifiedFeatures =
                inputFeatures.CanUseSelectedObjects(gpEnvManager)
                    ? inputFeatureLayer != null && LayerUtils.HasSelection(inputFeatureLayer)
                    : false;

            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(inputFeatures, customToolName);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(inputFeatures, customToolName, useClassifiedFeatures);

            // The output source is fixed to Table, so the conditional always sets the OutputType
            // parameter to Table before its value is written.
            var outputType = global::IxdaVan.ZonalStatisticsTool.OutputSourceKind.Table;
            var gpParameters = (XtEnumValueParameter<RasterStatisticsOutputType>)parameters["OutputType"];
            gpParameters.Value = outputType == global::IxdaVan.ZonalStatisticsTool.OutputSourceKind.Table
                                     ? RasterStatisticsOutputType.Table
                                     : RasterStatisticsOutputType.FeatureClass;

            var zoneIdField =
                ((XtFieldParameter)parameters["ZoneIdField"]).GpParameter.SelectedField;

            global::IxdaVan.ParameterStatistics.WriteEnumValue(gpParameters, customToolName, StatisticsPropertyType.OutputType);

            //Outputs
            var statisticsParamValues = (XtParametersParameter<StatisticsParameters>)parameters["OutputTable"];
            var statisticsFields = statisticsParamValues.SelectedParameters;

            global::IxdaVan.ParameterStatistics.WriteSelectedParameters<StatisticsParameters>(customToolName, statisticsParamValues, StatisticsPropertyType.SelectedStatistics, StatisticsPropertyType.SelectedStatisticsFieldNameChanged);

            var execValue = new global::IxdaVan.ZonalStatisticsTool();
            execValue.OutputSource = global::IxdaVan.ZonalStatisticsTool.OutputSourceKind.Table;
            execValue.FeatureLayer = inputFeatureLayer;
            execValue.BandIndex = band;

            execValue.RasterLayer = inputRasterParameter.RasterLayer;
            execValue.SelectedOnly = useClassifiedFeatures;

            // TryGetValue sets fieldName to null when a statistic is not selected. For example, a
            // selection of only Count and Sum leaves the Max, Mean, Min, Range and StdDev aliases
            // null.
            string fieldName;
            statisticsFields.TryGetValue(StatisticsParameters.Count, out fieldName);
            execValue.Statistics.Count.Alias = fieldName;
            statisticsFields.TryGetValue(StatisticsParameters.Max, out fieldName);
            execValue.Statistics.Max.Alias = fieldName;
            statisticsFields.TryGetValue(StatisticsParameters.Mean, out fieldName);
            execValue.Statistics.Mean.Alias = fieldName;
            statisticsFields.TryGetValue(StatisticsParameters.Min, out fieldName);
            execValue.Statistics.Min.Alias = fieldName;
            statisticsFields.TryGetValue(StatisticsParameters.Range, out fieldName);
            execValue.Statistics.Range.Alias = fieldName;
            statisticsFields.TryGetValue(StatisticsParameters.StdDev, out fieldName);
            execValue.Statistics.StdDev.Alias = fieldName;
            statisticsFields.TryGetValue(StatisticsParameters.Sum, out fieldName);
            execValue.Statistics.Sum.Alias = fieldName;

            execValue.ZoneField = zoneIdField;


            return execValue;
        }

        /// <summary>
        /// Adds one editable, nullable, non-required field for each selected statistic, named by
        /// the user's field name and typed from a fresh StatisticFieldSet.
        /// </summary>
        protected static void AddAdditionalStatisticsFields(IFieldsEdit additionalFields,
                                                            IDictionary<StatisticsParameters, string>
                                                                statisticsFieldNames)
        {
            var zonalStatistics = new global::IxdaVan.ZonalStatisticsTool.StatisticFieldSet();
            foreach (var keyValuePair in statisticsFieldNames)
            {
                IFieldEdit fieldEdit = new FieldClass();
                fieldEdit.Editable = true;
                fieldEdit.Name = keyValuePair.Value;

                // A key outside these seven cases leaves the field type at the FieldClass default.
                switch (keyValuePair.Key)
                {
                    case StatisticsParameters.Count: fieldEdit.Type = zonalStatistics.Count.FieldType; break;
                    case StatisticsParameters.Max: fieldEdit.Type = zonalStatistics.Max.FieldType; break;
                    case StatisticsParameters.Range: fieldEdit.Type = zonalStatistics.Range.FieldType; break;
                    case StatisticsParameters.Min: fieldEdit.Type = zonalStatistics.Min.FieldType; break;
                    case StatisticsParameters.Sum: fieldEdit.Type = zonalStatistics.Sum.FieldType; break;
                    case StatisticsParameters.Mean: fieldEdit.Type = zonalStatistics.Mean.FieldType; break;
                    case StatisticsParameters.StdDev: fieldEdit.Type = zonalStatistics.StdDev.FieldType; break;
                }

                fieldEdit.IsNullable = true;
                fieldEdit.Required = false;
                additionalFields.AddField((IField)fieldEdit);
            }
        }

        #endregion
    }
}
