namespace SoldeVik.IxdaVan.Tools
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.Core.Validation;
    using SoldeVik.IxdaVan.Tools.Customization;
    using SoldeVik.IxdaVan.Tools.Properties;

    /// <summary>
    /// A tool that takes a feature layer possibly with selected features as an input and generates
    /// an output table containing the feature count info.
    /// </summary>
    internal sealed class XtFeatureStatisticsTool_OutputTable : XtBaseTool
    {
        #region Fields

        /// <summary>
        /// Indicates if this tool instance can be executed in the background.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the XtFeatureStatisticsTool_OutputTable class.
        /// </summary>
        public XtFeatureStatisticsTool_OutputTable()
            : base(Extras.ToolDisplayName_OutputTable, Resources.LocalizedText313)
        {
        }

        #endregion

        #region Methods (public)

        #region XtBaseTool Members

        /// <summary>
        /// Indicates whether the tool can be executed in a background thread.
        /// </summary>
        /// <param name="parameters">The tool's parameters</param>
        /// <returns>True if the tool can be executed in a background thread; false otherwise.</returns>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    this._canBeExecutedInBackground = false;
                    return this._canBeExecutedInBackground.Value;
                }

                // Don't allow tool to run in background thread if the input is in a PGDB.
                var featLayerParam = (XtFeatureLayerParameter)parameters[Extras.Param_FeatureLayer];
                if ((featLayerParam.FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    this._canBeExecutedInBackground = false;
                    return this._canBeExecutedInBackground.Value;
                }

                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    this._canBeExecutedInBackground = true;
                    return this._canBeExecutedInBackground.Value;
                }

                // Don't allow tool to run in background thread if the output is in a PGDB.
                var outputTable = (XtTableParameter)parameters[Extras.Param_OutputTable];
                this._canBeExecutedInBackground =
                    !outputTable.GpParameter.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }

            return this._canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Constructs the parameters for this tool.
        /// </summary>
        /// <returns>A collection of parameters.</returns>
        public override IXtParameters ConstructParameters()
        {
            XtTableParameter outputTable;
            XtParametersParameter<FeatureStatistics> statsParams;
            var featLayerParam = new XtFeatureLayerParameter(
                Extras.ParameterCategory_General,
                Extras.Param_FeatureLayer,
                XtParameterType.Required,
                XtParameterDirection.Read)
            {
                SupportedGeometryTypes = XtGeometryType.AnyGeometry
            };

            outputTable = new XtTableParameter(
                Extras.ParameterCategory_General,
                Extras.Param_OutputTable,
                XtParameterType.Required,
                XtParameterDirection.Write);

            outputTable.GpParameterEdit.Schema = new GPTableSchemaClass
            {
                CloneDependency = true,
                FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsAllFIDsOnly
            };

            outputTable.AddDependency(featLayerParam, false);

            statsParams = new XtParametersParameter<FeatureStatistics>(
                Extras.ParameterCategory_General,
                Extras.Param_Statistics,
                XtParameterType.Required,
                XtFeatureStatisticsTool.GetFeatureStatisticsDescriptions(false),
                Enum.GetValues(typeof(FeatureStatistics)).Cast<FeatureStatistics>());

            statsParams.AddDependency(featLayerParam, false);

            return new XtParameters
            {
                featLayerParam,
                outputTable,
                statsParams,
            };
        }

        /// <summary>
        /// Filter the tool's parameters
        /// </summary>
        /// <param name="parameters">The tool's full parameter set</param>
        /// <returns>A filtered list of parameters</returns>
        public override IXtParameters FilterParameters(IXtParameters parameters)
        {
            var filteredParams = new XtParameters();

            filteredParams.Add(parameters[Extras.Param_FeatureLayer]);
            filteredParams.Add(parameters[Extras.Param_OutputTable]);
            filteredParams.Add(parameters[Extras.Param_Statistics]);

            return filteredParams;
        }

        /// <summary>
        /// Updates the tool's parameters.
        /// </summary>
        /// <param name="parameters">The tool's parameters</param>
        /// <param name="gpEnvManager">The geoprocessing environment manager of the running tool. Normally
        /// will be null, unless this tool is being executed as a Geoprocessing tool. The GP environment
        /// manager contains the values of any override GP environments.</param>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var featLayerParam = (XtFeatureLayerParameter)parameters[Extras.Param_FeatureLayer];
            var outputTableParam = (XtTableParameter)parameters[Extras.Param_OutputTable];
            XtParametersParameter<FeatureStatistics> statsParams
                = (XtParametersParameter<FeatureStatistics>)parameters[Extras.Param_Statistics];
            IEnumerable<FeatureStatistics> compatFeatStats;
            IDictionary<FeatureStatistics, string> selectedNames;
            IGPTableSchema tableSchema;

            XtGpUtilities.GenerateDefaultOutputValue(
                gpEnvManager == null ? null : gpEnvManager.AoRef,
                this.Name,
                outputTableParam,
                featLayerParam);

            XtGpUtilities.UpdateOutputFileExtension(outputTableParam, XtDatasetType.Table);

            compatFeatStats = XtFeatureStatisticsTool.GetFeatureStatistics(FeatureStatisticsOutputType.Table);

            // Include stats that require OIDs only if the input has OIDs
            if (!featLayerParam.IsEmpty && !featLayerParam.HasOID)
                compatFeatStats = compatFeatStats.Where(p => p != 0).ToList();

            statsParams.AvailableKeys = featLayerParam.IsEmpty
                ? compatFeatStats
                : compatFeatStats.Intersect(
                    XtFeatureStatisticsTool.GetFeatureStatistics(featLayerParam.ShapeType));

            statsParams.MakeValueValid();

            tableSchema = outputTableParam.GpParameter3.Schema as IGPTableSchema;
            if (tableSchema != null)
            {
                // Construct additional fields schema
                IFieldsEdit fieldsEdit = (IFieldsEdit)new ObjectClassDescriptionClass().RequiredFields;

                selectedNames = statsParams.SelectedParameters;
                if (selectedNames.Count > 0)
                {
                    foreach (var statName in selectedNames)
                    {
                        fieldsEdit.AddField(XtFeatureStatisticsTool.ConstructField(
                            statName.Key,
                            statName.Value));
                    }
                }

                tableSchema.AdditionalFields = (IFields)fieldsEdit;
            }
        }

        #endregion

        #region XtTool Members

        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="result">The validation results of the tool's current parameter values.</param>
        /// <param name="param">The parameter to validate.</param>
        /// <param name="parameters">The parameters of the tool.</param>
        /// <param name="gpEnvManager">The geoprocessing environment manager of the running tool. Normally
        /// will be null, unless this tool is being executed as a Geoprocessing tool. The GP environment
        /// manager contains the values of any override GP environments.</param>
        /// <param name="invokedFromGpTool">Indicates if this method is being invoked from the UpdateParameters()
        /// method of a GP tool.</param>
        /// <returns>The possibly updated validation results.</returns>
        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result, IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            string name = param.Name;

            if (name == Extras.Param_FeatureLayer)
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            else if (name == Extras.Param_Statistics)
            {
                var outputTable = (XtTableParameter)parameters[Extras.Param_OutputTable];
                if (!outputTable.IsEmpty)
                {
                    var statsParam = (XtParametersParameter<FeatureStatistics>)param;
                    IXtWorkspace workspace = outputTable == null ? null : outputTable.Workspace;
                    if (workspace != null)
                        return XtParameterValidator.ValidateParametersParameter(
                            statsParam,
                            null/*table*/,
                            workspace,
                            null/*fields*/,
                            ValidationDatasetType.Table);
                }
            }
            else if (name == Extras.Param_OutputTable)
            {
                if (!param.IsEmpty)
                {
                    string path;
                    IWorkspace workspace;
                    IFeatureDataset featDataset;
                    string catName;
                    esriTableNameErrorType errLocation;

                    path = param.ValueAsText;
                    try
                    {
                        XtGpUtilities.ParseTableOrFeatureClassPath(path, out catName, out workspace, out featDataset);
                        if (featDataset != null)
                            result.AddError(
                                Resources.LocalizedString182,
                                XtErrorType.CannotBeDetectedInToolValidator);
                        else if (!TableUtils.CheckOutputTableName(catName, workspace, out path, out errLocation))
                            result.AddError(
                                string.Format(Resources.LocalizedString324, catName),
                                XtErrorType.CannotBeDetectedInToolValidator);
                    }
                    catch
                    {
                        result.AddError(
                            string.Format(Resources.LocalizedString324, path),
                            XtErrorType.CannotBeDetectedInToolValidator);
                    }

                    if (!result.HasErrors)
                    {
                        // Check that the input table and the output summary table are not the same
                        // This only can check for the case where the input is a feature table
                        IXtParameter inputTableParam = parameters[Extras.Param_FeatureLayer];
                        if (!XtGpUtilities.ValidateInputNotOutput(inputTableParam, param))
                            result.AddError(Resources.LocalizedText209);
                    }
                }

                //Check long names.
                var dataSourceParam = param as IXtDataSourceParameter;
                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, dataSourceParam);

                if (!invokedFromGpTool)
                    XtParameterValidator.NotifyIfDatasetExists(
                        result, dataSourceParam, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Executes the tool.
        /// </summary>
        /// <param name="parameters">The parameters of the tool.</param>
        /// <param name="tracker">Track cancel</param>
        /// <param name="gpEnvManager">The geoprocessing environment manager of the running tool. Normally
        /// will be null, unless this tool is being executed as a Geoprocessing tool. The GP environment
        /// manager contains the values of any override GP environments.</param>
        /// <param name="gpMessages">Geoprocessing messages. Normally will be null, unless this tool is
        /// being executed as a Geoprocessing tool, in which case it can be used to report messages
        /// back to the owning geoprocessing tool.</param>
        public override void Execute(IXtParameters parameters,
            Common.Converters.TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            var featLayerParam = (XtFeatureLayerParameter)parameters[Extras.Param_FeatureLayer];
            bool useSelectedObjects = featLayerParam.CanUseSelectedObjects(gpEnvManager)
                && featLayerParam.HasSelectedObjects;
            var outputTableParam = (XtTableParameter)parameters[Extras.Param_OutputTable];
            XtParametersParameter<FeatureStatistics> statisticsParam
                = (XtParametersParameter<FeatureStatistics>)parameters[Extras.Param_Statistics];

            SoldeVikGPTableParameter outputTable;
            IWorkspace outputWorkspace;
            string outputTableName;

            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(featLayerParam, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(featLayerParam, Name, useSelectedObjects);
            global::IxdaVan.ParameterStatistics.WriteTableOutput(outputTableParam, Name);
            global::IxdaVan.ParameterStatistics.WriteSelectedParameterNames(Name, statisticsParam);

            outputTable = outputTableParam.GpParameter;

            if (!XtGpUtilities.OverwriteDataset(outputTable.GpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(
                    string.Format(Resources.LocalizedString414, outputTableParam.ValueAsText),
                    gpMessages);
                return;
            }

            outputWorkspace = outputTable.Workspace;
            outputTableName = outputTable.TableName;

            XtToolCustomizer.Apply(XtSingleton<XtFeatureStatisticsTool>.Instance);

            FeatureStatisticsExecutor statisticsExecutor = new FeatureStatisticsExecutor();
            statisticsExecutor.Execute(
                featLayerParam.FeatureLayer,
                useSelectedObjects,
                outputTableName,
                outputWorkspace,
                XtFeatureStatisticsTool.GetFixedFieldsDescriptions(statisticsParam.SelectedParameters, outputWorkspace, new ObjectClassDescriptionClass()),
                FeatureStatisticsOutputType.Table,
                XtSingleton<XtFeatureStatisticsTool>.Instance.DirectionCalculationMethod,
                false/*outputToCurrentMap*/,
                tracker == null ? null : tracker.TrackCancel);
        }

        #endregion
    }
}
