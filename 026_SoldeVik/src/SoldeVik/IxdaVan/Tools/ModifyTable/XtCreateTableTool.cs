/*
 * Creates a new, empty geodatabase table whose fields come from a text schema file, working as a
 * geoprocessing tool. ConstructParameters builds four parameters: the output table, the schema
 * file, an optional alias and an optional configuration keyword. UpdateParameters fills in a
 * default output path, turns the alias on or off to suit the target workspace, and refreshes the
 * keyword list. ValidateParameterInternal checks the output name and the schema. Execute honours
 * the overwrite setting, keeps the schema fields the workspace supports (minus geometry) and
 * passes them to RestructureTableExecutor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal class XtCreateTableTool : XtBaseTool, IReorderWindowSettings
    {
        #region Fields

        // parameter names
        public const string OutputDatasetParamName = "out_table";
        public const string SchemaParamName = "schema";
        public const string OutputDatasetAliasParamName = "alias";
        public const string OuputDatasetConfigurationKeywordParamName = "config_keyword";

        /// <summary>
        /// Starts as true, but once a personal geodatabase output sets it to false it stays false
        /// for this instance, so later calls that reach the final return also answer false.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion

        #region Constructor

        public XtCreateTableTool()
            : base("956b2051-5b9e-4e9a-9375-0fe38043fa97", Resources.LocalizedText253)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Background execution is refused when the base class refuses it, when the output
        /// workspace is a personal geodatabase, or when reading the output parameter throws, for
        /// example because the cast fails.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            if (!base.CanBeExecutedInBackground(parameters))
            {
                return false;
            }

            try
            {
                // The named lookup and the cast both sit inside the try, so a missing or
                // differently typed parameter ends in the catch and yields false.
                XtDatasetParameter outputParam = (XtDatasetParameter)parameters[OutputDatasetParamName];
                IWorkspace outputWorkspace = outputParam.GpParameter.Workspace;

                if (outputWorkspace != null && outputWorkspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;

                    return _canBeExecutedInBackground.Value;
                }
            }
            catch
            {
                return false;
            }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            XtDatasetParameter outDatasetParam = new XtDatasetParameter(Name, OutputDatasetParamName, XtParameterType.Required,
                                                                        XtParameterDirection.Output);

            // The output is set up as a table data element with no domain, an empty table value
            // and a fresh table schema whose CloneDependency is off.
            IGPParameterEdit3 gpOutputParam = (IGPParameterEdit3)outDatasetParam.GpParameter3;
            gpOutputParam.Domain = null;
            gpOutputParam.DataType = new DETableTypeClass();
            gpOutputParam.Value = new DETableClass();
            gpOutputParam.Schema = new GPTableSchemaClass { CloneDependency = false };

            // Despite the variable name, this is the schema file parameter, limited to .txt files
            // by the filter.
            var outputFolderPath = new XtFileParameter(Name, SchemaParamName, XtParameterType.Required, XtParameterDirection.Input);
            outputFolderPath.AddFilter(Resources.TextFileGpFilter, new[] { ".txt" });

            // Links the schema file to the output dataset parameter, so the schema is tied to the
            // chosen output.
            outputFolderPath.AddDependency(outDatasetParam, false);

            XtStringValueParameter nameParam = new XtStringValueParameter(Name, OutputDatasetAliasParamName,
                                                                          XtParameterType.Optional, XtParameterDirection.Input);

            XtCollectionParameter cfgKeywordsParam = new XtCollectionParameter(Name, OuputDatasetConfigurationKeywordParamName, XtParameterType.Optional, XtParameterDirection.Input);
            
            return new XtParameters { outDatasetParam, outputFolderPath, nameParam, cfgKeywordsParam };
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var outTargetParam = (XtDatasetParameter)parameters[OutputDatasetParamName];
            // A throwaway table view parameter that only feeds GenerateDefaultOutputValue; it is
            // never added to the tool's parameters.
            var filePathParam = new XtTableViewParameter(Name, "out_path", XtParameterType.Required,
                                                                  XtParameterDirection.Input, false);

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, outTargetParam, filePathParam, false, false, false);

            XtGpUtilities.UpdateOutputFileExtension(outTargetParam);

            // Both keep their defaults when the output is empty or its path gives no workspace,
            // which leaves the alias enabled.
            IWorkspace outWorkspace = null;
            bool isEnabled = true;
            if (!outTargetParam.IsEmpty)
            {
                IFeatureDataset ds;
                XtGpUtilities.ParseTableOrFeatureClassPath(outTargetParam.ValueAsText, out _, out outWorkspace, out ds);

                if (outWorkspace != null)
                {
                    // The alias is allowed for geodatabase workspaces that are not file-system
                    // based, or for file-system workspaces that are in-memory. For example, a
                    // plain folder (file system, not in-memory) gives false, so the alias is
                    // disabled and cleared below.
                    isEnabled = ((outWorkspace.Type != esriWorkspaceType.esriFileSystemWorkspace && outWorkspace.IsGdbWorkspace())
                                || (outWorkspace.Type == esriWorkspaceType.esriFileSystemWorkspace && outWorkspace.IsInMemoryWorkspace()));
                }
            }

            var nameParam = (XtStringValueParameter)parameters[OutputDatasetAliasParamName];
            nameParam.Enabled = (outWorkspace == null || isEnabled);
            if (!nameParam.Enabled)
            {
                // Clearing the value keeps a disabled alias from being passed on to Execute.
                nameParam.Value = string.Empty;
            }
            
            var kwParam = (XtCollectionParameter)parameters[OuputDatasetConfigurationKeywordParamName];
            // The keyword list is refreshed from the current output so it fits the target
            // workspace.
            XtModifyTableTool.UpdateConfigurationKeywords(outTargetParam, kwParam);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
                                                                          XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                // An invalid table name breaks out at once, so the length and existence checks run
                // only for valid names.
                case OutputDatasetParamName:
                    // check if table/fc name is valid
                    if (!XtGpUtilities.CheckTableName(parameters[OutputDatasetParamName]))
                    {
                        result.AddError(string.Format(Resources.LocalizedString324, param.ValueAsText));
                        break;
                    }

                    var outputParam = param as IXtDataSourceParameter;

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParam);

                    // The existence notice is skipped when the check is invoked from a
                    // geoprocessing tool. Otherwise it uses the runner's overwrite setting.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, outputParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;

                case SchemaParamName:
                    // Validates the schema file against the rules for a table dataset type.
                    XtModifyTableTool.ValidateSchema(result, param, parameters, XtDatasetType.Table);

                    break;
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            IFeatureDataset featureDataset = null;
            IWorkspace workspace = null;

            var outputDatasetParam = (XtDatasetParameter)parameters[OutputDatasetParamName];

            // With no environment manager, overwriting is assumed to be allowed. If
            // OverwriteDataset returns false, an error is reported and no table is created.
            if (!XtGpUtilities.OverwriteDataset(outputDatasetParam.GpParameter.GpValue, gpEnvManager is null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString414, outputDatasetParam.GpParameter.GpValue.GetAsText()), gpMessages);

                return;
            }

            IDatasetName datasetName = outputDatasetParam.GpParameter.DatasetName;

            featureDataset = outputDatasetParam.GpParameter.FeatureDataset;
            workspace = outputDatasetParam.GpParameter.Workspace;

            // add only fields from schema
            var newFields = new FieldsClass();
            // Only fields read from the schema file are used; the output gets no other fields.
            var fields = XtModifyTableTool.GetFields(parameters);

            // filter out unsupported fields
            var tableSupportedFieldTypes = outputDatasetParam.Workspace.GetSupportedFieldTypes();

            // Geometry fields are dropped because the output is a plain table, and any type the
            // target workspace does not support is skipped. For example, a schema with a text, a
            // geometry and an unsupported field yields one field.
            foreach (IXtField field in fields.Where(x => tableSupportedFieldTypes.Contains(x.Type) && x.Type != XtFieldType.Geometry))
            {
                newFields.AddField(field.OriginalObject as IField);
            }

            // OutputStorage prefers the feature dataset when the output path lies inside one;
            // otherwise the workspace is used.
            var actionParameters = new ModifyTableParameters
            {
                OutputDatasetName = datasetName.Name,
                OutputStorage = (object)featureDataset ?? workspace,
                Fields = newFields,
                OutputDatasetAlias = ((XtStringValueParameter)parameters[OutputDatasetAliasParamName]).Value,
                ConfigurationKeyword = ((XtCollectionParameter)parameters[OuputDatasetConfigurationKeywordParamName]).Value,
                DatasetType = esriDatasetType.esriDTTable
            };

            var executor = new RestructureTableExecutor(actionParameters);

            executor.Execute(tracker.TrackCancel);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Backs IReorderWindowSettings. It is hidden from customization and defaults to true.
        /// </summary>
        [XtCustomizableProperty(null, IsHidden = true, DefaultValue = true)]
        public bool UseCompactReorderWindow { get; set; }

        #endregion
    }
}
