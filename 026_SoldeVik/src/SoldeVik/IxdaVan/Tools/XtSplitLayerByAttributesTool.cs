/*
 * Splits a feature layer into several outputs, one set per combination of values in the chosen
 * fields, as a configurable geoprocessing tool. ConstructParameters builds seven named parameters,
 * and UpdateParameters adjusts them while the user edits. ValidateParameterInternal checks the
 * input layer, output storage and name template. Execute reads the same parameters, hands them to
 * SplitLayerByAttributesExecutor, and adds the resulting feature classes or layers to the derived
 * output parameter. SaveParametersState and LoadParametersState keep the postfix and output type
 * choices in the two customizable properties between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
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
using SoldeVik.IxdaVan.Tools.SplitLayerByAttribute;
using GpToolRunner = IxdaVan.GpToolRunner;
using ParameterStatistics = IxdaVan.ParameterStatistics;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtSplitLayerByAttributesTool :

        XtBaseTool
    {
        /// <summary>
        /// Keys used to look up parameters in every method; each must match the name given to the
        /// parameter in ConstructParameters.
        /// </summary>
        public static class ParameterNames
        {
            public const string InputFeatures = "in_features";

            public const string OutType = "out_type";

            public const string OutputStorage = "output_storage";

            public const string SplitByField = "split_by_field";

            public const string Template = "template";

            public const string AppendValue = "append_value";

            public const string OutDatasets = "out_datasets";
        }

        /// <summary>
        /// Separator that GenerateDefaultTemplate puts between the layer name and each split field
        /// name.
        /// </summary>
        private const string TemplatePartsSplitter = "_";

        private bool? _canBeExecutedInBackground = true;

        public XtSplitLayerByAttributesTool() : base("", Resources.LocalizedText263)
        {
        }

        /// <summary>
        /// Remembered append-value choice, written by SaveParametersState and pushed back into the
        /// parameter by LoadParametersState.
        /// </summary>
        [XtCustomizableProperty(DatasetNamePostfixType.None)]
        public DatasetNamePostfixType PostfixType { get; set; }

        /// <summary>
        /// Remembered output type, saved and restored the same way as PostfixType.
        /// </summary>
        [XtCustomizableProperty(SplitByAttributesOutputType.Standalone)]
        public SplitByAttributesOutputType OutputType { get; set; }

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Returns false whatever the parameters hold, so the tool always reports that it
            // cannot run in the background.
            return false;
        }

        public override IXtParameters ConstructParameters()
        {
            XtParameters parameters = new XtParameters();

            // Only point, polyline, polygon and multipatch layers are accepted as input.
            XtFeatureLayerParameter inputFeatures = new XtFeatureLayerParameter(
                Name, ParameterNames.InputFeatures,
                XtParameterType.UserInput, XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = XtGeometryType.Point |
                        XtGeometryType.Polyline |
                        XtGeometryType.Polygon |
                        XtGeometryType.MultiPatch
                };

            XtEnumValueParameter<SplitByAttributesOutputType> outType = new XtEnumValueParameter<SplitByAttributesOutputType>(
                Name, ParameterNames.OutType,
                XtParameterType.UserInput, XtParameterDirection.Input);

            XtWorkspaceParameter outputStorage = new XtWorkspaceParameter(
                Name, ParameterNames.OutputStorage,
                XtParameterType.ExtendedType, XtParameterDirection.Input,
                false, true);
            // Output storage depends on the input layer, and UpdateParameters derives a default
            // storage value from that input.
            outputStorage.AddDependency(inputFeatures, true);

            XtFieldsParameter splitByField = new XtFieldsParameter(
                Name, ParameterNames.SplitByField,
                XtParameterType.UserInput, XtParameterDirection.Input);
            // Splitting is limited to text, date, boolean and numeric field types; other field
            // types are filtered out.
            splitByField.AddFilters(new[]
            {
                XtFieldType.Text, XtFieldType.Date, XtFieldType.DateTime,
                XtFieldType.Boolean, XtFieldType.Single, XtFieldType.SmallInteger,
                XtFieldType.Integer, XtFieldType.Float, XtFieldType.Double
            });
            // The field list comes from the input layer, so it changes when the input changes.
            splitByField.AddDependency(inputFeatures, false);

            XtStringValueParameter template = new XtStringValueParameter(
                Name, ParameterNames.Template,
                XtParameterType.ExtendedType, XtParameterDirection.Input);

            XtEnumValueParameter<DatasetNamePostfixType> appendValue = new XtEnumValueParameter<DatasetNamePostfixType>(
                Name, ParameterNames.AppendValue,
                XtParameterType.ExtendedType, XtParameterDirection.Input);

            // Derived output that Execute fills with the created feature classes and layers; the
            // user never sets it.
            XtMultipleLayerParameter outDatasets = new XtMultipleLayerParameter(
                Name, ParameterNames.OutDatasets,
                XtParameterType.Derived, XtParameterDirection.Output);
            outDatasets.AddDependency(outputStorage, false);

            // Parameters are registered under their ParameterNames keys, which every other method
            // uses to find them.
            parameters.Add(inputFeatures);
            parameters.Add(outType);
            parameters.Add(outputStorage);
            parameters.Add(splitByField);
            parameters.Add(template);
            parameters.Add(appendValue);
            parameters.Add(outDatasets);

            return parameters;
        }

        public override void UpdateParameters(
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // Base handling runs first so the checks below see parameter values it has already
            // refreshed.
            base.UpdateParameters(parameters, gpEnvManager);

            IXtParameter outputStorage = parameters[ParameterNames.OutputStorage];
            // Fills output storage with a default taken from the input layer, using the
            // environment's reference only when an environment manager is passed.
            XtGpUtilities.GenerateDefaultOutputStorageValue(
                gpEnvManager != null ? gpEnvManager.AoRef : null,
                Name, outputStorage, parameters[ParameterNames.InputFeatures], false);

            XtEnumValueParameter<SplitByAttributesOutputType> outType =
                (XtEnumValueParameter<SplitByAttributesOutputType>)parameters[ParameterNames.OutType];
            // Output storage is only editable for Standalone output; for Layers output it is
            // disabled.
            outputStorage.Enabled = outType.Value == SplitByAttributesOutputType.Standalone;

            XtStringValueParameter template = (XtStringValueParameter)parameters[ParameterNames.Template];
            string newLayerName = template.ValueAsText;
            // An empty template is left alone; a non-empty one is corrected against the target
            // workspace and written back, so the user sees a name that workspace accepts.
            if (!string.IsNullOrEmpty(newLayerName))
            {
                if (outType.Value == SplitByAttributesOutputType.Standalone && !outputStorage.IsEmpty)
                {
                    XtWorkspaceParameter workspaceParameter = (XtWorkspaceParameter)parameters[ParameterNames.OutputStorage];
                    newLayerName = DatasetUtils.CorrectDatasetName(workspaceParameter.Workspace.Bridge.Workspace as IWorkspace, newLayerName, false);
                    template.ValueAsText = newLayerName;
                }
            }

            // A null field selection is treated as no fields, so the count check below never fails
            // on null.
            var fieldsToSplit = ((XtFieldsParameter)parameters[ParameterNames.SplitByField]).SelectedFields ?? Enumerable.Empty<IXtField>();

            var filedsToSplitArray = fieldsToSplit.ToArray();

            var appendValueParam = (XtEnumValueParameter<DatasetNamePostfixType>)parameters[ParameterNames.AppendValue];

            // With two or more split fields only None is offered, because one attribute value
            // cannot name a combined split; with zero or one field, None and AttributeValue are
            // both allowed, and the default is None in both cases.
            if (filedsToSplitArray.Length > 1)
            {
                appendValueParam.ReInitialize(new[] { DatasetNamePostfixType.None }, DatasetNamePostfixType.None);
            }
            else
            {
                appendValueParam.ReInitialize(new[] { DatasetNamePostfixType.None, DatasetNamePostfixType.AttributeValue }, DatasetNamePostfixType.None);
            }
        }

        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                // A missing layer skips all input checks; a layer without an object ID field gets
                // an error and skips the rest.
                case ParameterNames.InputFeatures:
                    XtFeatureLayerParameter featureLayerParameter = (XtFeatureLayerParameter)param;
                    IXtLayer inputLayer = featureLayerParameter.Layer;
                    if (inputLayer == null)
                    {
                        break;
                    }

                    if (!featureLayerParameter.HasOID)
                    {
                        result.AddError(Resources.LocalizedString082, XtErrorType.Unknown);
                        break;
                    }

                    IXtWorkspace workspace = inputLayer.Workspace;
                    // Layers output is accepted only when the input workspace implements
                    // ISQLSyntax; a null workspace skips this check.
                    if (((XtEnumValueParameter<SplitByAttributesOutputType>)parameters[ParameterNames.OutType])
                        .Value == SplitByAttributesOutputType.Layers)
                    {
                        if (workspace != null)
                        {
                            if (!(workspace.Bridge.Workspace is ISQLSyntax))
                            {
                                result.AddError(Resources.LocalizedString295, XtErrorType.Unknown);
                            }
                        }
                    }

                    // The no-records warning still runs after the workspace error, so both can be
                    // reported.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);

                    break;
                case ParameterNames.OutputStorage:
                    XtEnumValueParameter<SplitByAttributesOutputType> outType =
                        (XtEnumValueParameter<SplitByAttributesOutputType>)parameters[ParameterNames.OutType];
                    // The storage error is raised only when the output type is set to Standalone,
                    // storage is empty and validation comes from the geoprocessing tool;
                    // interactive edits never get it.
                    if (!outType.IsEmpty &&
                        outType.Value == SplitByAttributesOutputType.Standalone &&
                        param.IsEmpty && invokedFromGpTool)
                    {
                        result.AddError(Resources.LocalizedString285, XtErrorType.Unknown);
                    }
                    break;
                case ParameterNames.Template:
                    XtStringValueParameter outputLayerNameParameter = (XtStringValueParameter)param;

                    XtEnumValueParameter<DatasetNamePostfixType> appendValueParam = (XtEnumValueParameter<DatasetNamePostfixType>)parameters[ParameterNames.AppendValue];

                    // An error needs all three: a blank or whitespace template, append value None,
                    // and a call from the geoprocessing tool. For example, template "" with
                    // AttributeValue passes, but "" with None fails.
                    if (!string.IsNullOrWhiteSpace(outputLayerNameParameter.Value)
                        || appendValueParam.Value != DatasetNamePostfixType.None ||
                        !invokedFromGpTool)
                    {
                        break;
                    }

                    result.AddError(Resources.LocalizedString406, XtErrorType.Unknown);
                    break;
            }

            return result;
        }

        public override void Execute(
            IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter splitLayerParam = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];

            IFeatureLayer inputLayer = splitLayerParam.FeatureLayer;
            // Selected features are used only when the environment allows it and the layer
            // actually has a selection.
            bool inputLayerUseSelectedFeatures =
                splitLayerParam.CanUseSelectedObjects(gpEnvManager) && splitLayerParam.HasSelectedObjects;

            ParameterStatistics.WriteFeatureLayerInput(splitLayerParam, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(splitLayerParam, Name, inputLayerUseSelectedFeatures);

            XtWorkspaceParameter outputStorageParam = (XtWorkspaceParameter)parameters[ParameterNames.OutputStorage];
            SoldeVikGPWorkspaceParameter outputStorage = outputStorageParam.GpParameter;
            // A feature dataset, when set, takes precedence; otherwise the plain workspace is the
            // output target.
            object outputInfo = outputStorage.FeatureDataset;
            if (outputInfo == null)
            {
                outputInfo = outputStorage.Workspace;
            }

            string outputLayerName = ((XtStringValueParameter)parameters[ParameterNames.Template]).Value;

            // Null field selection becomes an empty list, as in UpdateParameters.
            var fieldsToSplit =
                ((XtFieldsParameter)parameters[ParameterNames.SplitByField]).SelectedFields ?? Enumerable.Empty<IXtField>();
            var fieldsToSplitNames = fieldsToSplit.Select(x => x.Name).ToList();

            XtEnumValueParameter<DatasetNamePostfixType> appendValueParam =
                (XtEnumValueParameter<DatasetNamePostfixType>)parameters[ParameterNames.AppendValue];
            DatasetNamePostfixType appendValue = appendValueParam.Value;
            ParameterStatistics.WriteEnumValue(appendValueParam, Name, StatisticsPropertyType.PostfixType);

            XtEnumValueParameter<SplitByAttributesOutputType> outTypeParam =
                (XtEnumValueParameter<SplitByAttributesOutputType>)parameters[ParameterNames.OutType];
            SplitByAttributesOutputType outType = outTypeParam.Value;
            ParameterStatistics.WriteEnumValue(outTypeParam, Name, StatisticsPropertyType.OutputType);

            // Workspace output statistics are recorded only for Standalone output, the only type
            // that writes to the storage.
            if (outType == SplitByAttributesOutputType.Standalone)
            {
                ParameterStatistics.WriteWorkspaceOutput(outputStorageParam, Name);
            }

            // The postfix is AttributeValue only when exactly one field is split and the user
            // chose it; for example, two fields with AttributeValue still give None. Existing
            // datasets are removed only when the global overwrite setting is on.
            SplitLayerByAttributesExecutor.ExecutionResult result = new SplitLayerByAttributesExecutor
            {
                CreateSpatialIndex = true,
                InputFeatureLayer = inputLayer,
                InputLayerUseSelectedFeatures = inputLayerUseSelectedFeatures,
                OutputStorage = outputInfo,
                OutputLayerName = outputLayerName,
                FieldsToSplit = fieldsToSplitNames,
                DatasetNamePostfix = fieldsToSplitNames.Count == 1 && appendValue == DatasetNamePostfixType.AttributeValue
                    ? DatasetNamePostfixType.AttributeValue
                    : DatasetNamePostfixType.None,
                OutputType = outType,
                RemoveExistingDatasets = XtSingleton<GpToolRunner>.Instance.OverwriteOutput,
                AllowLayersWithoutPrefix = false
            }.Execute(tracker.TrackCancel);

            XtMultipleLayerParameter outputDatasetsParameter = (XtMultipleLayerParameter)parameters[ParameterNames.OutDatasets];
            // Either result list may be null, and each non-null list is appended to the derived
            // output separately.
            if (result.FeatureClasses != null)
            {
                outputDatasetsParameter.AddLayers(result.FeatureClasses.ToArray());
            }

            if (result.FeatureLayers != null)
            {
                outputDatasetsParameter.AddLayers(result.FeatureLayers.ToArray());
            }
        }

        public override void SaveParametersState(IXtParameters parameters)
        {
            // Base state is saved first; then the two enum choices are copied into the
            // customizable properties.
            base.SaveParametersState(parameters);
            DatasetNamePostfixType value = ((XtEnumValueParameter<DatasetNamePostfixType>)parameters[ParameterNames.AppendValue]).Value;
            PostfixType = value;
            OutputType = ((XtEnumValueParameter<SplitByAttributesOutputType>)parameters[ParameterNames.OutType]).Value;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            // Base state is restored first; then the remembered postfix and output type overwrite
            // the parameter values.
            base.LoadParametersState(parameters);
            ((XtEnumValueParameter<DatasetNamePostfixType>)parameters[ParameterNames.AppendValue]).Value = PostfixType;
            ((XtEnumValueParameter<SplitByAttributesOutputType>)parameters[ParameterNames.OutType]).Value = OutputType;
        }

        /// <summary>
        /// Builds a default name from the layer name followed by each split field name, joined by
        /// the separator. For example, layer "Roads" with fields "Type" and "Zone" gives
        /// "Roads_Type_Zone". With null fields the result is the layer name alone, and with a null
        /// layer it is an empty string.
        /// </summary>
        public static string GenerateDefaultTemplate(IXtLayer inputLayer, IEnumerable<IXtField> splitByFields)
        {
            if (inputLayer == null)
            {
                return string.Empty;
            }

            return string.Join(TemplatePartsSplitter, new[] { inputLayer.Name }
                .Concat(
                    (splitByFields ?? Enumerable.Empty<IXtField>())
                    .Select(@field => @field.Name)));
        }
    }
}
