/*
 * Builds a geoprocessing tool that groups an input table's rows by one or more case fields and
 * writes the result to a new output table. It can also count rows into an integer frequency field
 * and sum numeric summary fields. ConstructParameters defines the five named parameters,
 * UpdateParameters keeps the output default and schema in step with them, and
 * ValidateParameterInternal checks each one as it changes. Execute records usage statistics, then
 * hands an aggregate executor the case fields as group-by fields, plus a map from
 * GenerateAggregationInfo with one Count entry under the frequency name and a Sum entry per
 * summary field. GetFields and GetFrequencyField are shared helpers, so every stage reads the
 * parameters the same way.
 */
namespace SoldeVik.IxdaVan.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;
    using SoldeVik.Common.Converters;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.Core.Validation;
    using SoldeVik.IxdaVan.Statistics;
    using SoldeVik.IxdaVan.Tools.Aggregate;
    using SoldeVik.IxdaVan.Tools.Properties;
    using global::IxdaVan;

    internal sealed class XtFrequencyTool : XtBaseTool
    {
        /// <summary>
        /// Filter for the summary field picker (applied in ConstructParameters). Only these four
        /// numeric types can be chosen, and each chosen field later gets a Sum aggregation.
        /// </summary>
        private static readonly XtFieldType[] SummaryFieldsTypes = new[]
        {
            XtFieldType.SmallInteger,
            XtFieldType.Integer,
            XtFieldType.Single,
            XtFieldType.Double,
        };

        /// <summary>
        /// Result of the most recent CanBeExecutedInBackground call. It starts as true and every
        /// branch assigns a plain bool, so it is never null; it is reused when a later call throws
        /// before assigning.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        //-------------------------------------------------------------------------
        public XtFrequencyTool()
            : base("generateFrequencyTable", Resources.LocalizedText313)
        {
        }

        //-------------------------------------------------------------------------
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Any exception in the checks is swallowed, and the stored value from an earlier call,
            // or the initial true, is returned instead.
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    this._canBeExecutedInBackground = false;
                    return this._canBeExecutedInBackground.Value;
                }

                // The "as" cast yields null for a non-dataset table, so reading Workspace then
                // throws and lands in the catch below.
                var inputDataset = ((SoldeVikGPAttributeTableParameter)parameters["table"].GpParameter).Table.AttributeTable as IDataset;
                if (inputDataset.Workspace.IsPersonalGdbWorkspace())
                {
                    this._canBeExecutedInBackground = false;
                    return this._canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    this._canBeExecutedInBackground = true;
                    return this._canBeExecutedInBackground.Value;
                }

                // Only the output path's workspace is needed here; the table name and feature
                // dataset outputs are discarded.
                var tableOrFeatureClassPath = ((XtDatasetParameter)parameters["outputTable"]).GpParameter.GpValue.GetAsText();
                string unused1;
                IWorkspace workspace;
                IFeatureDataset unused2;
                XtGpUtilities.ParseTableOrFeatureClassPath(tableOrFeatureClassPath, out unused1, out workspace, out unused2, null);

                this._canBeExecutedInBackground = !workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
                // Ignore exceptions.
            }

            return this._canBeExecutedInBackground.GetValueOrDefault();
        }

        //-------------------------------------------------------------------------
        public override IXtParameters ConstructParameters()
        {
            var parameters = new XtParameters();

            var table = new XtTableViewParameter(
                this.Name,
                "table",
                XtParameterType.Required,
                XtParameterDirection.Input);
            parameters.Add(table);

            var outTable = new XtDatasetParameter(
                this.Name,
                "outputTable",
                XtParameterType.Required,
                XtParameterDirection.Output);
            // The output is set up as a table-typed parameter with an empty table value and a
            // fresh schema; UpdateParameters later fills that schema's additional fields.
            var outTableEdit = (IGPParameterEdit3)outTable.GpParameter3;
            outTableEdit.Domain = null;
            outTableEdit.DataType = new DETableTypeClass();
            outTableEdit.Value = new DETableClass();
            outTableEdit.Schema = new GPTableSchemaClass();
            parameters.Add(outTable);

            var frequencyField = new XtStringValueParameter(
                this.Name,
                "frequencyFieldName",
                XtParameterType.Optional,
                XtParameterDirection.Input);
            frequencyField.AddDependency(table, true);
            frequencyField.AddDependency(outTable, true);
            parameters.Add(frequencyField);

            var caseFields = new XtFieldsParameter(
                this.Name,
                "caseFields",
                XtParameterType.Required,
                XtParameterDirection.Input);
            caseFields.AddDependency(table, false);
            // Case fields may be of any type except geometry.
            caseFields.AddFilters(XtFieldUtils.Except(XtFieldType.Geometry));
            parameters.Add(caseFields);

            var summaryFields = new XtFieldsParameter(
                this.Name,
                "summaryFields",
                XtParameterType.Optional,
                XtParameterDirection.Input);
            summaryFields.AddDependency(table, false);
            summaryFields.AddFilters(SummaryFieldsTypes);
            parameters.Add(summaryFields);

            return parameters;
        }

        //-------------------------------------------------------------------------
        public override void Execute(
            IXtParameters parameters,
            TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            // Execute reads the input and records statistics before touching the output, so the
            // statistics are written even when the overwrite check below stops the run.
            var gpTable = (XtTableViewParameter)parameters["table"];
            IAttributeTable inputTable = gpTable.GpParameter.Table;

            ParameterStatistics.WriteTableViewInput(gpTable, this.Name);
            ParameterStatistics.WriteTableViewCount(gpTable, this.Name, true);

            // GetFields returns an empty sequence rather than null for an unset parameter, so the
            // count recorded here is 0 when no case fields are chosen.
            IEnumerable<IXtField> caseFields = GetFields((XtFieldsParameter)parameters["caseFields"]);

            StatisticsRegistry.SetValue(
                this.Name,
                StatisticsPropertyType.TotalFields,
                caseFields?.Count());

            // The frequency field is a new integer field built from the typed name; it is not
            // looked up in the input table.
            IXtField frequencyField = GetFrequencyField((XtStringValueParameter)parameters["frequencyFieldName"]);

            StatisticsRegistry.SetValue(this.Name, StatisticsPropertyType.UseFrequencyField, frequencyField != null);

            IEnumerable<IXtField> summaryFields = GetFields((XtFieldsParameter)parameters["summaryFields"]);

            StatisticsRegistry.SetValue(
                this.Name,
                StatisticsPropertyType.TotalSummaryFields,
                summaryFields?.Count());

            var outTable = (XtDatasetParameter)parameters["outputTable"];
            ParameterStatistics.WriteDatasetOutput(outTable, this.Name);

            IGPValue outputTable = outTable.GpParameter.GpValue;

            string outputName = outputTable.GetAsText();
            // Overwriting is allowed when no environment manager is supplied. If OverwriteDataset
            // returns false, an error is reported and nothing is created.
            if (!XtGpUtilities.OverwriteDataset(outputTable, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                this.ReportErrorMessage(string.Format(Resources.LocalizedString414, outputName), gpMessages);
                return;
            }

            string newTableName;
            IWorkspace workspace;
            IFeatureDataset outputStorage;
            // The output path is split into table name, workspace and feature dataset; the storage
            // below prefers the feature dataset and falls back to the workspace.
            XtGpUtilities.ParseTableOrFeatureClassPath(outputName, out newTableName, out workspace, out outputStorage, null);

            // The aggregation map is rebuilt from the raw parameters rather than from the field
            // lists read above.
            var aggregateParameters = new AggregateExecutor.Parameters
            {
                InputTable = inputTable,
                UseSelection = true,
                OutputStorage = outputStorage ?? (object)workspace,
                OutputDatasetName = newTableName,

                GroupByFields = caseFields,
                AggregationInfo = GenerateAggregationInfo(parameters),
            };

            var executor = new AggregateExecutor(aggregateParameters);
            // Without a tracker, no cancel tracker is passed to the executor.
            executor.Execute(tracker != null ? tracker.TrackCancel : null);
        }

        //-------------------------------------------------------------------------
        private static IDictionary<IXtField, IEnumerable<AggregateExecutor.FieldAggregationInfo>>
            GenerateAggregationInfo(IXtParameters parameters)
        {
            // Maps each input field to the aggregations computed from it. Dictionary.Add throws on
            // a duplicate key, so whether a field picked as both the first case field and a
            // summary field collides depends on how IXtField compares. Case fields here come
            // straight from SelectedFields, without GetFields' identifier conversion.
            var aggregateInfo = new Dictionary<IXtField, IEnumerable<AggregateExecutor.FieldAggregationInfo>>();

            IEnumerable<IXtField> caseFields =
                ((XtFieldsParameter)parameters["caseFields"]).SelectedFields;

            var frequencyField = GetFrequencyField((XtStringValueParameter)parameters["frequencyFieldName"]);

            if (frequencyField != null)
            {
                IXtField countedField = null;
                // The count is taken on the first case field. With no case fields, no Count entry
                // is added and the frequency field is left out of the map.
                if (caseFields != null && caseFields.Any())
                {
                    countedField = caseFields.First();
                }

                if (countedField != null)
                {
                    aggregateInfo.Add(
                        countedField,
                        new[]
                        {
                            new AggregateExecutor.FieldAggregationInfo
                            {
                                // For example, case fields [A, B], frequency name "FREQ" and
                                // summary field X give {A: Count as FREQ, X: Sum as X}.
                                Aggregation = AggregationType.Count,
                                OutputName = frequencyField.Name,
                                OutputAlias = frequencyField.Alias,
                            }
                        });
                }
            }

            foreach (var f in GetFields((XtFieldsParameter)parameters["summaryFields"]))
            {
                aggregateInfo.Add(
                    f,
                    new[]
                    {
                        new AggregateExecutor.FieldAggregationInfo
                        {
                            // Each summary field is summed into an output column with its own name
                            // and alias.
                            Aggregation = AggregationType.Sum,
                            OutputName = f.Name,
                            OutputAlias = f.Alias,
                        }
                    });
            }

            return aggregateInfo;
        }

        //-------------------------------------------------------------------------
        private static IXtField GetFrequencyField(XtStringValueParameter parameter)
        {
            // Returns null when the parameter is missing, empty, or its text is null or empty.
            // Otherwise the text becomes the name of a new Integer field, so all callers agree on
            // the frequency field's type.
            if (parameter == null || parameter.IsEmpty || string.IsNullOrEmpty(parameter.Value))
            {
                return null;
            }

            return XtAoFactory.Instance.ConstructXtField(parameter.Value, XtFieldType.Integer);
        }

        //-------------------------------------------------------------------------
        public override void UpdateParameters(
            IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, then the output's default value and file extension are
            // set, before the schema is rebuilt from the current parameters.
            base.UpdateParameters(parameters, gpEnvManager);

            IXtParameter param = parameters["outputTable"];
            XtDatasetParameter value = (XtDatasetParameter)param;

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, this.Name, value, parameters["table"]);
            XtGpUtilities.UpdateOutputFileExtension((IXtParameter)value, XtDatasetType.Table);

            // The output's table schema is created and attached if missing, so the rebuilt field
            // list always has a schema to land on.
            IGPTableSchema tableSchema = value.GpParameter3.Schema as IGPTableSchema;
            if (tableSchema == null)
            {
                tableSchema = new GPTableSchemaClass();
                ((IGPParameterEdit3)value.GpParameter3).Schema = (IGPSchema)tableSchema;
            }

            // The additional fields are reset here and reassigned at the end, so each call
            // replaces the previous list instead of extending it.
            tableSchema.AdditionalFields = null;

            // This factory set's existing fields are counted so they can be skipped after
            // validation. Only the user-derived fields end up in the schema, in the order case,
            // frequency, summary.
            IXtFields fields = XtAoFactory.Instance.ConstructTableXtFields();

            int fieldsCount = fields.Count;

            /* Case fields */
            fields.Add(
                GetFields((XtFieldsParameter)parameters["caseFields"]));

            /* Frequency field */
            {
                IXtField frequencyField = GetFrequencyField(
                    (XtStringValueParameter)parameters["frequencyFieldName"]);
                if (frequencyField != null)
                {
                    fields.Add(frequencyField);
                }
            }

            /* Summary fields */
            fields.Add(
                GetFields((XtFieldsParameter)parameters["summaryFields"]));

            string newTableName;
            IWorkspace workspace;
            IFeatureDataset unused1;
            XtGpUtilities.ParseTableOrFeatureClassPath(value.ValueAsText, out newTableName, out workspace, out unused1, null);

            IXtFields reservedFields = XtAoFactory.Instance.ConstructXtFields();

            // If the output path has no workspace, validation runs with a null workspace.
            IXtWorkspace workspaceToValidate =
                workspace == null ? null : XtAoFactory.Instance.ConstructXtWorkspace(workspace);

            // Skip(fieldsCount) relies on Validate returning one result per field, in the same
            // order. For example, 1 base field, 2 case fields, a frequency field and 1 summary
            // field give 5 results; 1 is skipped and 4 validated fields are kept.
            reservedFields.Add(
                fields.Validate(workspaceToValidate)
                    .Skip(fieldsCount)
                    .Select(vr => vr.ValidField));

            // If the bridged object is not an IFields, the "as" cast leaves the schema with no
            // additional fields.
            tableSchema.AdditionalFields = reservedFields.Bridge.OriginalObject as IFields;
        }

        //-------------------------------------------------------------------------
        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result,
            IXtParameter param,
            IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            // Validation is chosen by parameter name; most checks stop at their first error with
            // break. Parameters with no case here are left unchecked by this method.
            switch (param.Name)
            {
                case "table":
                    var table = (XtTableViewParameter)param;
                    // An empty table parameter, or one whose underlying GP table is not yet
                    // resolved, gets no errors. An error is added only when the resolved parameter
                    // yields no usable table.
                    if (table.IsEmpty)
                    {
                        break;
                    }

                    if (table.GpParameter.Table == null)
                    {
                        break;
                    }

                    if (table.Table == null)
                    {
                        result.AddError(Resources.LocalizedString062);
                        break;
                    }

                    // The input must have an object ID field. If it does, a warning is added when
                    // it has no records.
                    if (!table.HasOID)
                    {
                        result.AddError(Resources.LocalizedString082);
                        break;
                    }

                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;

                case "outputTable":
                    var tableParameter = (XtDatasetParameter)param;
                    if (tableParameter.IsEmpty)
                    {
                        break;
                    }

                    IXtParameter inputTableParameter = parameters["table"];
                    if (!inputTableParameter.IsEmpty)
                    {
                        // The output may not be the same dataset as the input.
                        if (!XtGpUtilities.ValidateInputNotOutput(inputTableParameter, param))
                        {
                            result.AddError(Resources.LocalizedText209);
                            break;
                        }
                    }

                    string newTableName;
                    IWorkspace workspace;
                    IFeatureDataset featureDataset;
                    XtGpUtilities.ParseTableOrFeatureClassPath(tableParameter.ValueAsText, out newTableName, out workspace, out featureDataset);

                    if (workspace != null)
                    {
                        // Shapefile tables allow at most 255 fields. The count adds the factory's
                        // base fields, one for a frequency field, and every case and summary
                        // field. For example, 1 base field, a frequency field, 200 case fields and
                        // 54 summary fields make 256, which is an error.
                        if (workspace.IsShapefileWorkspace())
                        {
                            int availableFieldsCount = XtAoFactory.Instance.ConstructTableXtFields().Count;
                            if (GetFrequencyField((XtStringValueParameter)parameters["frequencyFieldName"]) != null)
                            {
                                availableFieldsCount++;
                            }

                            availableFieldsCount +=
                                GetFields((XtFieldsParameter)parameters["caseFields"])
                                    .Concat(GetFields((XtFieldsParameter)parameters["summaryFields"]))
                                    .Count();

                            if (availableFieldsCount > 255)
                            {
                                result.AddError(Resources.LocalizedString172);
                                break;
                            }
                        }
                    }

                    // An output path inside a feature dataset is rejected.
                    if (featureDataset != null)
                    {
                        result.AddError(Resources.LocalizedString182);
                        break;
                    }

                    string friendlyErrName;
                    esriTableNameErrorType error;
                    // An empty name or one rejected by CheckOutputTableName gives the same error;
                    // the detailed error outputs are not used.
                    if (string.IsNullOrEmpty(newTableName) ||
                        !TableUtils.CheckOutputTableName(newTableName, workspace, out friendlyErrName, out error))
                    {
                        result.AddError(Resources.LocalizedString122);
                        break;
                    }

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(
                        result,
                        (IXtDataSourceParameter)tableParameter);
                    // When called from the GP tool, the dataset-exists notice is skipped.
                    // Otherwise it uses the tool runner singleton's overwrite setting.
                    if (invokedFromGpTool)
                    {
                        break;
                    }

                    XtParameterValidator.NotifyIfDatasetExists(
                        result,
                        (IXtDataSourceParameter)tableParameter,
                        XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;

                // The frequency name is validated together with the base and case fields against
                // the output workspace. This catches a name that clashes with those fields or that
                // the workspace rejects.
                case "frequencyFieldName":
                    IXtField frequencyField = GetFrequencyField((XtStringValueParameter)param);
                    if (frequencyField == null)
                    {
                        break;
                    }

                    var freqFields = XtAoFactory.Instance.ConstructTableXtFields();

                    freqFields.Add(GetFields((XtFieldsParameter)parameters["caseFields"]));

                    freqFields.Add(frequencyField);

                    string unused1;
                    IWorkspace outputWorkspace;
                    IFeatureDataset unused2;
                    XtGpUtilities.ParseTableOrFeatureClassPath(
                        ((XtDatasetParameter)parameters["outputTable"]).ValueAsText,
                        out unused1,
                        out outputWorkspace,
                        out unused2);

                    // With no parseable output workspace there is nothing to validate against, so
                    // no error is added.
                    if (outputWorkspace == null)
                    {
                        break;
                    }

                    // Only the last result is checked, which belongs to the frequency field since
                    // it was added last. The error shows the name the validator proposes.
                    XtFieldValidationResult fieldValidationRes =
                        freqFields.Validate(XtAoFactory.Instance.ConstructXtWorkspace(outputWorkspace)).LastOrDefault();
                    if (fieldValidationRes == null)
                    {
                        break;
                    }

                    if (fieldValidationRes.IsOk)
                    {
                        break;
                    }

                    result.AddError(
                        string.Format(
                            Resources.LocalizedString252,
                            fieldValidationRes.ValidField.Name));
                    break;
            }

            return result;
        }

        //-------------------------------------------------------------------------
        private static IEnumerable<IXtField> GetFields(
            XtFieldsParameter parameter)
        {
            // An unset parameter or one with no selected fields gives an empty sequence rather
            // than null, so callers can enumerate and count it directly.
            if (parameter == null || parameter.IsEmpty || parameter.SelectedFields == null)
            {
                return Enumerable.Empty<IXtField>();
            }

            // Identifier-typed fields are replaced by clones with TurnOidIntoInteger set. The
            // Select is lazy, so each enumeration makes new clones.
            return
                parameter.SelectedFields.Select(f => f.Type == XtFieldType.Identifier
                    ? f.Clone(new FieldCloneOptions { TurnOidIntoInteger = true })
                    : f);
        }
    }
}
