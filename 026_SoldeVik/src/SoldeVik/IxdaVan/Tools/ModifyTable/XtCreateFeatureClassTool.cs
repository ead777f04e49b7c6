/*
 * Defines a hidden geoprocessing tool that creates an empty feature class whose fields come from a
 * schema input. ConstructParameters builds five parameters: output dataset, schema, alias, spatial
 * reference and configuration keyword. UpdateParameters then enables or fills the later ones from
 * the workspace and feature dataset parsed out of the output path. ValidateParameterInternal
 * checks the output name and the schema. Execute keeps only the schema fields the target workspace
 * supports and passes them, with the other parameter values, to RestructureTableExecutor. The
 * spatial reference of the result is checked afterwards.
 */
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal class XtCreateFeatureClassTool : XtBaseTool, global::IxdaVan.IReorderWindowSettings
    {
        /// <summary>
        /// Elsewhere the parameters are looked up by string literals such as "schema", "alias",
        /// "spatial_ref" and "config_keyword", so those literals must stay equal to these constant
        /// values.
        /// </summary>
        public const string OutputDatasetParamName = "out_table";
        public const string SchemaParamName = "schema";

        public const string OutputDatasetAliasParamName = "alias";
        public const string OuputDatasetSpatialReferenceParamName = "spatial_ref";
        public const string OuputDatasetConfigurationKeywordParamName = "config_keyword";

        /// <summary>
        /// Hidden customizable setting required by IReorderWindowSettings; it defaults to true
        /// through the attribute.
        /// </summary>
        [XtCustomizableProperty(IsHidden = true, DefaultValue = true)]
        public bool UseCompactReorderWindow { get; set; }

        /// <summary>
        /// Starts as true and is only ever set to false. Once a personal geodatabase output has
        /// been seen, every later call on this instance that gets past the base check answers
        /// false.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtCreateFeatureClassTool()
            : base("FeatureClass", Resources.LocalizedText253)
        {
        }

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // A base veto wins without inspecting the output workspace.
            if (!base.CanBeExecutedInBackground(parameters))
            {
                return false;
            }

            try
            {
                // Casting or reading the workspace may throw when the output is unset or
                // malformed; the catch turns any such failure into "not in background".
                var outputWorkspace = ((XtDatasetParameter)parameters[OutputDatasetName]).GpParameter.Workspace;
                if (outputWorkspace != null)
                {
                    if (outputWorkspace.IsPersonalGdbWorkspace())
                    {
                        _canBeExecutedInBackground = false;
                        return _canBeExecutedInBackground.GetValueOrDefault();
                    }
                }
            }
            catch
            {
                return false;
            }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// The order of the returned collection determines the parameter order; the schema
        /// parameter also depends on the output parameter.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var outputDatasetParameter = new XtDatasetParameter(
                Name,
                OutputDatasetName,
                XtParameterType.Required,
                XtParameterDirection.Output);

            var templateParam = new XtFileParameter(
                Name,
                "schema",
                XtParameterType.Required,
                XtParameterDirection.Input);
            // Ties the schema input to the output dataset parameter, so updates to the output can
            // affect how the schema is handled.
            templateParam.AddDependency(outputDatasetParameter, false);

            var aliasParam = new XtStringValueParameter(
                Name,
                "alias",
                XtParameterType.Optional,
                XtParameterDirection.Input);

            var spatialRefParameter = new XtCoordinateSystemParameter(
                Name,
                "spatial_ref",
                XtParameterType.Optional,
                XtParameterDirection.Input);

            var configKeywordsParam = new XtCollectionParameter(
                Name,
                "config_keyword",
                XtParameterType.Optional,
                XtParameterDirection.Input);

            // Set default schema
            var schemaParameter = (IGPParameterEdit3) outputDatasetParameter.GpParameter3;
            // The domain is cleared and the output is retyped as a feature class with an empty
            // value and a feature schema, so the output behaves as a new feature class.
            schemaParameter.Domain = null;
            schemaParameter.DataType = new DEFeatureClassTypeClass();
            schemaParameter.Value = new DEFeatureClassClass();
            schemaParameter.Schema = new GPFeatureSchemaClass()
            {
                CloneDependency = false
            };

            // Only feature class datasets are accepted as schema sources.
            templateParam.AddFilter(
                Name,
                new[] { "DEFeatureClass" });

            return new XtParameters
            {
                outputDatasetParameter,
                templateParam,
                aliasParam,
                spatialRefParameter,
                configKeywordsParam
            };
        }

        /// <summary>
        /// Builds a view parameter that is not part of the tool's parameters, only to give
        /// GenerateDefaultOutputValue an input to derive a default output name from.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // Update the base parameters
            base.UpdateParameters(parameters, gpEnvManager);

            // Get the parameters
            var viewParameter = new XtTableViewParameter(
                Name,
                "view",
                XtParameterType.Required,
                XtParameterDirection.Input);

            var outputDatasetParameter = (XtDatasetParameter)parameters[OutputDatasetName];
            XtGpUtilities.GenerateDefaultOutputValue(
                gpEnvManager?.AoRef,
                Name,
                outputDatasetParameter,
                viewParameter);
            XtGpUtilities.UpdateOutputFileExtension(outputDatasetParameter);

            // If we are modifying an existing feature class
            var isDatabase = true;
            ESRI.ArcGIS.Geodatabase.IWorkspace outputWorkspace = null;
            ESRI.ArcGIS.Geodatabase.IFeatureDataset outputDataset = null;
            if (!outputDatasetParameter.IsEmpty)
            {
                XtGpUtilities.ParseTableOrFeatureClassPath(
                    outputDatasetParameter.ValueAsText,
                    out _,
                    out outputWorkspace,
                    out outputDataset);
                if (outputWorkspace != null)
                {
                    // True for a non-file-system geodatabase workspace, or for a file-system
                    // workspace that is in memory. A plain folder workspace gives false, which
                    // disables the alias and empties it.
                    isDatabase =
                        (outputWorkspace.Type != esriWorkspaceType.esriFileSystemWorkspace &&
                            outputWorkspace.IsGdbWorkspace()) ||
                        (outputWorkspace.Type == esriWorkspaceType.esriFileSystemWorkspace &&
                            outputWorkspace.IsInMemoryWorkspace());
                }
            }

            var outputDatasetAliasParameter = (XtStringValueParameter)parameters["alias"];
            outputDatasetAliasParameter.Enabled = outputWorkspace == null || isDatabase;
            if (!outputDatasetAliasParameter.Enabled)
            {
                outputDatasetAliasParameter.Value = string.Empty;
            }

            var outputDatasetConfigurationKeywordParameter = (XtCollectionParameter)parameters["config_keyword"];
            // The result is true only when the output path resolved to a feature dataset; when
            // outputDataset is null it is false.
            var hasGeometry = outputDataset is IGeoDataset;

            var spatialRefParameter = (XtCoordinateSystemParameter)parameters["spatial_ref"];
            // Inside a feature dataset the spatial reference cannot be chosen: it is locked and
            // copied from the dataset. Otherwise the user may set it.
            spatialRefParameter.Enabled = !hasGeometry;

            if (hasGeometry)
            {
                spatialRefParameter.Value = ((IGeoDataset)outputDataset).SpatialReference;
            }

            // Refreshes the keyword choices for the current output location.
            XtModifyTableTool.UpdateConfigurationKeywords(outputDatasetParameter, outputDatasetConfigurationKeywordParameter);
        }

        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result,
            IXtParameter param,
            IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case OutputDatasetName:
                    // A failed name check records one error and skips the length and existence
                    // checks below.
                    if (!XtGpUtilities.CheckFeatureClassName(parameters[OutputDatasetName]))
                    {
                        result.AddError(
                            string.Format(Resources.LocalizedString324, param.ValueAsText),
                            XtErrorType.None);
                        break;
                    }

                    var outputParameter = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParameter);

                    // The existence notice is given only for interactive validation. It takes the
                    // overwrite flag from the GpToolRunner singleton rather than from
                    // gpEnvManager.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(
                            result,
                            outputParameter,
                            XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    }

                    break;

                case "schema":
                    XtModifyTableTool.ValidateSchema(
                        result,
                        param,
                        parameters,
                        XtDatasetType.FeatureClass);
                    break;
            }

            return result;
        }

        public override void Execute(
            IXtParameters parameters,
            TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            var outputDatasetParameter = (XtDatasetParameter)parameters[OutputDatasetName];
            var gpParameter = outputDatasetParameter.GpParameter;
            var outputValue = gpParameter.GpValue;

            // Validate environment settings
            if (!XtGpUtilities.OverwriteDataset(
                    outputValue,
                    gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(
                    string.Format(Resources.LocalizedString414, outputValue.GetAsText()),
                    gpMessages);
                
                return;
            }

            // Get the parameters
            var outputDatasetName = gpParameter.DatasetName;
            var outputDataset = gpParameter.FeatureDataset;
            var outputWorkspace = gpParameter.Workspace;

            // Fields whose type the target workspace does not support are dropped without any
            // message, so the result may have fewer fields than the schema.
            var supportedTypes = outputDatasetParameter.Workspace.GetSupportedFieldTypes();
            var fields = new FieldsClass() as IFieldsEdit;
            foreach (var field in XtModifyTableTool.GetFields(parameters).Where(a => supportedTypes.Contains(a.Type)))
            {
                fields.AddField(field.OriginalObject as IField);
            }

            // The feature class goes into the feature dataset when the path named one, otherwise
            // directly into the workspace.
            var outputParameters = new ModifyTableParameters()
            {
                OutputDatasetName = outputDatasetName.Name,
                OutputDatasetAlias = ((XtStringValueParameter)parameters["alias"]).Value,
                OutputStorage = (object)outputDataset ?? outputWorkspace,
                OutputSpatialReference = ((XtCoordinateSystemParameter)parameters["spatial_ref"]).Value,
                ConfigurationKeyword = ((XtCollectionParameter)parameters["config_keyword"]).Value,
                Fields = fields,
                DatasetType = esriDatasetType.esriDTFeatureClass
            };

            var executor = new RestructureTableExecutor(outputParameters);
            var returnedValue = executor.Execute(tracker.TrackCancel);

            // Runs only after the executor returns, checking the spatial reference of the created
            // dataset and reporting through gpMessages.
            XtModifyTableTool.CheckSpatialReference(returnedValue, gpMessages);
        }
    }
}
