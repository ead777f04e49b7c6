/*
 * Sets up a geoprocessing tool that takes an input table or feature class, a set of fields to
 * compare, optional sort fields, Z/M and tolerance settings, and writes the result to a new table
 * or feature class through FeatureTableWriter. ConstructParameters builds the thirteen parameters
 * and their dependencies. UpdateParameters enables or disables options and shapes the output
 * schema as inputs change. ValidateParameterInternal checks one parameter per call. Execute reads
 * every parameter, records usage statistics and hands one ExportOptions object to the writer.
 * SaveParametersState and LoadParametersState copy chosen values to and from the customizable
 * properties so they carry over between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Tools.SortFeatures;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using FieldTuple = System.Tuple<SoldeVik.IxdaVan.Core.IXtField, System.Nullable<SoldeVik.Utils.Configurator.Configs.SortOrder>>;
using OrderTuple =
    System.Collections.Generic.KeyValuePair<string, SoldeVik.Utils.Configurator.Configs.SortOrder>;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtFindDuplicatesTool : XtBaseTool
    {
        /// <summary>
        /// Holds the last answer given by CanBeExecutedInBackground and starts as true. When that
        /// method throws before assigning, the catch returns this stored value, so the first
        /// failing call answers true and later failing calls repeat the previous answer.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Passes two strings to the base constructor: the first is looked up at run time and the
        /// second comes from the localized resources.
        /// </summary>
        public XtFindDuplicatesTool()
            : base(global::IxdaVan.StringLookup.Decrypt("", 60784), Resources.LocalizedText313)
        {
        }

        /// <summary>
        /// Checks run in a fixed order and the first match decides: an edit in progress gives
        /// false, an input stored in a personal geodatabase gives false, an unset flag gives true,
        /// and otherwise the result depends on the output workspace. Every answer is also stored in
        /// the field before it is returned.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;

                    return _canBeExecutedInBackground.Value;
                }

                // If the input table does not implement IDataset, the as-cast yields null and the
                // workspace access below throws; the catch then returns the stored value.
                IDataset inputDataset =
                    ((SoldeVikGPAttributeTableParameter) parameters[InputTableParameterName].GpParameter)
                        .Table.AttributeTable as IDataset;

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

                string gdbPath;
                IWorkspace workspace;
                IFeatureDataset fds;

                // Splits the output path into its geodatabase path, workspace and feature dataset;
                // only the workspace is used here. If the workspace comes back null, the next line
                // throws and the catch decides the result.
                XtGpUtilities.ParseTableOrFeatureClassPath(((XtDatasetParameter) parameters[OutputDatasetParameterName])
                                                               .GpParameter
                                                               .GpValue
                                                               .GetAsText(),
                                                           out gdbPath,
                                                           out workspace,
                                                           out fds,
                                                           null);

                // Once the input and the flag checks pass, background execution is allowed only
                // when the output also goes outside a personal geodatabase.
                _canBeExecutedInBackground = !workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }

            // The field is never null because it starts as true and is only ever assigned bool
            // values, so GetValueOrDefault just unwraps it.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds each parameter and wires its dependencies. Every other method finds a parameter
        /// by its name constant, so the order of the returned collection does not affect those
        /// lookups. Default values set here match the XtCustomizableProperty defaults declared on
        /// the properties further down.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            XtTableViewParameter inputFeatures = new XtTableViewParameter(Name,
                                                                          InputTableParameterName,
                                                                          XtParameterType.Required,
                                                                          XtParameterDirection.Input);

            XtFieldsParameter fieldsToCompare =
                new XtFieldsParameter(Name, FieldsToCompareParameterName, XtParameterType.Required,
                                      XtParameterDirection.Input);

            // Only these seven field types can be chosen as comparison fields.
            fieldsToCompare.AddFilters(new[]
                {
                    XtFieldType.Blob, XtFieldType.Date, XtFieldType.Double, XtFieldType.Geometry, XtFieldType.Integer,
                    XtFieldType.Single, XtFieldType.String,
                });

            // The list of fields offered for comparison is taken from the input table.
            fieldsToCompare.AddDependency(inputFeatures, false);

            // Each chosen sort field carries one of the two directions listed in Parameters.
            XtParameterizedFieldsParameter<SortOrder> fieldsToSort =
                new XtParameterizedFieldsParameter<SortOrder>(Name,
                                                              FieldsToSortParameterName,
                                                              XtParameterType.Optional,
                                                              XtParameterDirection.Input)
                {
                    Parameters = new[] {SortOrder.Ascending, SortOrder.Descending},
                };

            // The sort-field filter is built from every esriFieldType value that IsSortable
            // accepts, each converted to its Xt field type.
            foreach (var fieldType in Enum.GetValues(typeof (esriFieldType))
                                          .Cast<esriFieldType>()
                                          .Where(FieldExtensionMethods.IsSortable))
            {
                fieldsToSort.AddFilter(XtFieldUtils.ToXtFieldType(fieldType));
            }

            fieldsToSort.AddDependency(inputFeatures, false);

            XtDatasetParameter outputFeatures =
                new XtDatasetParameter(Name, OutputDatasetParameterName, XtParameterType.Required,
                                       XtParameterDirection.Output);

            // The output parameter is reconfigured through the ArcObjects edit interface: its
            // domain is cleared, it accepts either a feature class or a table, and it starts with
            // an empty table value.
            IGPParameterEdit3 edit3 = (IGPParameterEdit3) outputFeatures.GpParameter3;

            edit3.Domain = null;

            IGPCompositeDataType dataType = new GPCompositeDataTypeClass();
            dataType.AddDataType(new DEFeatureClassType());
            dataType.AddDataType(new DETableType());
            edit3.DataType = (IGPDataType) dataType;

            edit3.Value = new DETableClass();

            // The output schema clones its dependency, keeps all fields except the FID, and takes
            // its feature type from the first dependency, which is the input. The geometry type is
            // applied later by UpdateSchemaGeometryType in UpdateParameters.
            edit3.Schema = new GPFeatureSchemaClass
                               {
                                   CloneDependency = true,
                                   FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsAllNoFID,
                                   FeatureType = esriFeatureType.esriFTSimple,
                                   FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency,
                                   GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                               };

            // Making the output depend on the input gives the schema rules above the dependency
            // they refer to.
            outputFeatures.AddDependency(inputFeatures, false);

            // This default matches the RemoveDuplicates property default. UpdateParameters reads
            // this value to decide whether the output-record options are enabled.
            XtEnumValueParameter<ActionType> removeDuplicates =
                new XtEnumValueParameter<ActionType>(Name, RemoveDuplicatesParameterName,
                                                     XtParameterType.Optional,
                                                     XtParameterDirection.Input)
                    {
                        Value = ActionType.CopyOnlyDuplicates
                    };

            XtEnumValueParameter<OutputRecordsOption> outputRecords =
                new XtEnumValueParameter<OutputRecordsOption>(Name, OutputRecordsParameterName,
                                                              XtParameterType.Optional,
                                                              XtParameterDirection.Input)
                    {
                        Value = OutputRecordsOption.SameAsInput
                    };

            XtEnumValueParameter<GroupingIndexType> indexType =
                new XtEnumValueParameter<GroupingIndexType>(Name, IndexTypeParameterName, XtParameterType.Optional,
                                                            XtParameterDirection.Input)
                {
                    Value = GroupingIndexType.ContinuousIntegers,
                };

            // The index field name depends on both the input and the output, so ValidateFieldName
            // can compare the name against both datasets.
            XtStringValueParameter indexFieldName =
                new XtStringValueParameter(Name, IndexFieldNameParameterName, XtParameterType.Optional,
                                                        XtParameterDirection.Input);

            indexFieldName.AddDependency(inputFeatures, false);
            indexFieldName.AddDependency(outputFeatures, false);

            XtEnumValueParameter<ZMComparison> compareZValues =
                new XtEnumValueParameter<ZMComparison>(Name, CompareZParameterName,
                                                       XtParameterType.Optional,
                                                       XtParameterDirection.Input)
                    {
                        Value = ZMComparison.Yes
                    };

            XtEnumValueParameter<ZMComparison> compareMValues =
                new XtEnumValueParameter<ZMComparison>(Name, CompareMParameterName,
                                                       XtParameterType.Optional,
                                                       XtParameterDirection.Input)
                    {
                        Value = ZMComparison.Yes
                    };

            // Units start undefined; UpdateParameters switches them to meters when the input uses
            // a geographic coordinate system.
            XtLengthValueParameter xyTolerance =
                new XtLengthValueParameter(Name, XyToleranceParameterName, XtParameterType.Optional,
                                                     XtParameterDirection.Input)
                {
                    XtUnits = Units.Undefined
                };

            XtDoubleValueParameter zTolerance =
                new XtDoubleValueParameter(Name, ZToleranceParameterName, XtParameterType.Optional,
                                                     XtParameterDirection.Input);

            XtStringValueParameter inputIdField = new XtStringValueParameter(Name,
                                                                             IdFieldNameParameterName,
                                                                             XtParameterType.Optional,
                                                                             XtParameterDirection.Input);

            // The id field name depends on the input and the output, just like the index field
            // name does.
            inputIdField.AddDependency(inputFeatures, false);
            inputIdField.AddDependency(outputFeatures, false);
            // The id and index name parameters list each other as dependencies. These are the only
            // two dependencies here created with true as the second argument.
            inputIdField.AddDependency(indexFieldName, true);
            indexFieldName.AddDependency(inputIdField, true);

            return new XtParameters
                       {
                           inputFeatures, outputFeatures, fieldsToCompare, fieldsToSort, removeDuplicates,
                           outputRecords, indexType, indexFieldName, compareZValues,
                           compareMValues, xyTolerance, zTolerance, inputIdField
                       };
        }

        /// <summary>
        /// Runs as the user edits the dialog. An empty input sets every capability flag to true, so
        /// the Z, M and tolerance options stay enabled until a real input shows what it supports.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            XtTableViewParameter inputFeatures =
                (XtTableViewParameter) parameters[InputTableParameterName];

            XtDatasetParameter outputFeatures =
                (XtDatasetParameter) parameters[OutputDatasetParameterName];

            // The base update runs after both parameters are fetched and before anything derived
            // from them is computed.
            base.UpdateParameters(parameters, gpEnvManager);

            // The literal here is the same text as ToolNameToGenerateDefaultPath and names the
            // default output generated from the input.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null,
                                                     "FindDuplicateFeatures",
                                                     outputFeatures,
                                                     inputFeatures,
                                                     false,
                                                     false,
                                                     false);

            // The dataset type is null while the input is empty, and that null is passed on to the
            // file-extension update.
            XtDatasetType? datasetType =
                inputFeatures.IsEmpty ? (XtDatasetType?) null : inputFeatures.DatasetType;

            XtGpUtilities.UpdateOutputFileExtension(outputFeatures, datasetType);

            bool notEmpty = !inputFeatures.IsEmpty;
            // Example: with no input, notEmpty is false, so isFeatureClass, hasZ and hasM all
            // become true. With a plain table input, isFeatureClass becomes false, which disables
            // the Z, M and both tolerance parameters.
            bool isFeatureClass = (!notEmpty || datasetType == XtDatasetType.FeatureClass);
            bool hasZ = !notEmpty || inputFeatures.HasZ;
            bool hasM = !notEmpty || inputFeatures.HasM;

            var inputFields = (XtFieldsParameter) parameters[FieldsToCompareParameterName];

            // Geometry counts as compared when the input is empty, when no candidate comparison
            // fields exist, or when any selected field is a Geometry field. Candidates come from
            // the field parameter's own Fields, or else from the input's fields passed through its
            // filter. Example: an input whose only selected field is a string gives false.
            bool hasGeometry = !notEmpty ||
                               !(inputFields.Fields ??
                                 (inputFeatures.Fields ?? Enumerable.Empty<IXtField>())
                                     .Where(f => inputFields.Filter(f))
                                ).Any()
                               ||
                               (inputFields.SelectedFields ?? Enumerable.Empty<IXtField>())
                                   .Any(f => f.Type == XtFieldType.Geometry);

            // Output-record choices apply only when the action is not RemoveDuplicates. The
            // output-records, index-type and index-name parameters are enabled only in that case.
            bool outputRecords = ((XtEnumValueParameter<ActionType>) parameters[RemoveDuplicatesParameterName]).Value !=
                                 ActionType.RemoveDuplicates;

            ((XtEnumValueParameter<OutputRecordsOption>) parameters[OutputRecordsParameterName]).Enabled = outputRecords;
            ((XtEnumValueParameter<GroupingIndexType>) parameters[IndexTypeParameterName]).Enabled = outputRecords;

            XtStringValueParameter indexFieldParameter =
                (XtStringValueParameter) parameters[IndexFieldNameParameterName];

            indexFieldParameter.Enabled = outputRecords;

            ((XtEnumValueParameter<ZMComparison>) parameters[CompareZParameterName]).Enabled = isFeatureClass && hasGeometry && hasZ;
            ((XtEnumValueParameter<ZMComparison>) parameters[CompareMParameterName]).Enabled = isFeatureClass && hasGeometry && hasM;

            // XY tolerance needs both a feature class and a compared geometry field.
            XtLengthValueParameter xyTolerance = (XtLengthValueParameter) parameters[XyToleranceParameterName];
            xyTolerance.Enabled = isFeatureClass && hasGeometry;

            // Projected inputs leave the units undefined, and geographic inputs switch them to
            // meters. A null spatial reference, or any other reference type, leaves the units as
            // they already were.
            if (notEmpty)
            {
                var sr = inputFeatures.SpatialReference;
                if (sr != null)
                {
                    if (sr.SpatialReferenceType == XtSpatialReferenceType.ProjectedCS)
                    {
                        xyTolerance.XtUnits = Units.Undefined;
                    }
                    else if (sr.SpatialReferenceType == XtSpatialReferenceType.GeographicCS)
                    {
                        xyTolerance.XtUnits = Units.Meters;
                    }
                }
            }

            XtDoubleValueParameter zTolerance =
                (XtDoubleValueParameter) parameters[ZToleranceParameterName];

            // Z tolerance takes the same conditions as the compare-Z option and also requires that
            // option to be set to Yes, so choosing No disables it.
            zTolerance.Enabled = isFeatureClass &&
                                 hasGeometry &&
                                 hasZ &&
                                 ((XtEnumValueParameter<ZMComparison>) parameters[CompareZParameterName]).Value ==
                                 ZMComparison.Yes;

            XtStringValueParameter idFieldParameter =
                (XtStringValueParameter) parameters[IdFieldNameParameterName];

            // The index field is added to the output schema only when records are output. The id
            // field is always passed, and SetupSchemaAdditionalFields receives both lists.
            IXtParameter[] additionalFields = outputRecords
                                                  ? new IXtParameter[] {indexFieldParameter, idFieldParameter}
                                                  : new IXtParameter[] {idFieldParameter};

            XtGpUtilities.SetupSchemaAdditionalFields(inputFeatures, outputFeatures, additionalFields);
            // The geometry type of the output schema follows the input's shape type, which
            // completes the AsSpecified rule set in ConstructParameters.
            XtGpUtilities.UpdateSchemaGeometryType(outputFeatures, inputFeatures.ShapeType);
        }

        /// <summary>
        /// Validates the single parameter named by param and appends any errors or warnings to
        /// result. Names without a case fall through and return result unchanged. The output case
        /// can return early; every other path ends at the final return.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
                                                                         IXtParameter param,
                                                                         IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null,
                                                                         bool invokedFromGpTool = false)
        {
            // Fetched before the switch, but only the index-field case reads it.
            var removeDuplicatesParam = (XtEnumValueParameter<ActionType>) parameters[RemoveDuplicatesParameterName];

            switch (param.Name)
            {
                case InputTableParameterName:
                {
                    // Skips the checks when there is no input yet, or when an invalid-input error
                    // is already recorded for it.
                    if (param.IsEmpty || result.HasError(XtErrorType.InvalidInput))
                    {
                        break;
                    }

                    XtTableViewParameter featureClass = (XtTableViewParameter) param;
                    var fields = featureClass.Fields;

                    // A missing or empty field list and a missing object id field give two
                    // different errors. In either case the zero-record warning below still runs.
                    if (fields == null || fields.Count <= 0)
                    {
                        result.AddError(Resources.LocalizedString152,
                                        XtErrorType.Unknown);
                    }
                    else if (!featureClass.HasOID)
                    {
                        result.AddError(Resources.LocalizedString082,
                                        XtErrorType.Unknown);
                    }

                    // warning for 0 records

                    XtParameterValidator.WarnIfNoRecords(result, featureClass as IXtDataSourceParameter);

                    break;
                }
                case IndexFieldNameParameterName:
                {
                    // The index name is checked only when the action is CopyOnlyDuplicates; any
                    // other action value skips this check.
                    if (removeDuplicatesParam.Value != ActionType.CopyOnlyDuplicates)
                    {
                        break;
                    }

                    if (param.IsEmpty)
                    {
                        result.AddError(Resources.LocalizedString242,
                                        XtErrorType.Unknown);

                        break;
                    }

                    IList<IXtField> outputFields = new List<IXtField>();

                    // This lookup returns the same parameter that is being validated.
                    var indexField = (XtStringValueParameter) parameters[IndexFieldNameParameterName];

                    // A new Integer field with the typed name is passed as a field to be created
                    // only when the call comes from the geoprocessing tool or the user chose to
                    // add the field. Otherwise the list stays empty.
                    if (!indexField.IsEmpty && (invokedFromGpTool || indexField.AddField))
                    {
                        outputFields.Add(XtAoFactory.Instance.ConstructXtField(indexField.ValueAsText,
                                                                               XtFieldType.Integer));
                    }

                    // The only difference from the id-field call below is the final argument,
                    // which is false here and true there.
                    XtGpUtilities.FieldValidationResult indexFieldResult = XtGpUtilities.ValidateFieldName(
                        parameters[InputTableParameterName],
                        parameters[OutputDatasetParameterName],
                        param,
                        outputFields,
                        false, false);

                    result.AddError(indexFieldResult.Error, XtErrorType.Unknown);

                    break;
                }
                // Unlike the index name, the id field name is checked for every action value.
                case IdFieldNameParameterName:
                {
                    IList<IXtField> outputFields = new List<IXtField>();

                    var idField = (XtStringValueParameter) parameters[IdFieldNameParameterName];

                    if (!idField.IsEmpty && (invokedFromGpTool || idField.AddField))
                    {
                        outputFields.Add(XtAoFactory.Instance.ConstructXtField(idField.ValueAsText,
                                                                               XtFieldType.Integer));
                    }

                    XtGpUtilities.FieldValidationResult idFieldResult = XtGpUtilities.ValidateFieldName(
                        parameters[InputTableParameterName],
                        parameters[OutputDatasetParameterName],
                        param,
                        outputFields,
                        false, true);

                    result.AddError(idFieldResult.Error, XtErrorType.Unknown);
                    break;
                }
                // An empty output is not checked. When the input is set, an input that fails
                // ValidateInputNotOutput adds an error and returns at once, skipping the path and
                // name checks.
                case OutputDatasetParameterName:
                {
                    var outputSetParam = (XtDatasetParameter) param;

                    if (outputSetParam.IsEmpty)
                    {
                        break;
                    }

                    XtDatasetType? inputDatasetType = null;

                    XtTableViewParameter inputParam = (XtTableViewParameter) parameters[InputTableParameterName];

                    if (!inputParam.IsEmpty)
                    {
                        if (!XtGpUtilities.ValidateInputNotOutput(inputParam, param))
                        {
                            result.AddError(Resources.LocalizedText209,
                                            XtErrorType.Unknown);

                            return result;
                        }

                        inputDatasetType = inputParam.DatasetType;
                    }

                    string gdbPath;
                    IWorkspace workspace;
                    IFeatureDataset fds;

                    // The same parsing is used in CanBeExecutedInBackground and in Execute, so all
                    // three read the output path the same way.
                    XtGpUtilities.ParseTableOrFeatureClassPath(outputSetParam.ValueAsText,
                                                               out gdbPath,
                                                               out workspace,
                                                               out fds,
                                                               null);

                    // These checks run only when the path resolves to a workspace and the input
                    // type is known. A table input whose path lands inside a feature dataset is
                    // rejected; otherwise the table name is checked against the workspace.
                    if (workspace != null && inputDatasetType != null)
                    {
                        if (inputDatasetType == XtDatasetType.Table &&
                            fds != null)
                        {
                            result.AddError(Resources.LocalizedString182, XtErrorType.Unknown);
                        }
                        else
                        {
                            string validTableName;
                            esriTableNameErrorType errorType;

                            if (!TableUtils.CheckOutputTableName(gdbPath,
                                                                 workspace,
                                                                 out validTableName,
                                                                 out errorType))
                            {
                                result.AddError(Resources.LocalizedString122, XtErrorType.Unknown);
                            }
                        }
                    }

                    // An unparsed path gives the same error as an invalid table name, so both
                    // checks can add that same message.
                    if (string.IsNullOrEmpty(gdbPath))
                    {
                        result.AddError(Resources.LocalizedString122, XtErrorType.Unknown);
                    }

                    IXtDataSourceParameter datasetParam = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, datasetParam);

                    // Existence is reported only for dialog validation, using the runner's
                    // overwrite setting; runs from the geoprocessing tool skip this notice.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result,
                                                                   datasetParam,
                                                                   XtSingleton<GpToolRunner>.Instance
                                                                                            .OverwriteOutput);
                    }
                    break;
                }
                // The two tolerances share one case. A null value is accepted, and only a negative
                // value is an error. Example: a Z tolerance of -0.5 on a Z-enabled input fails,
                // while 0 passes.
                case XyToleranceParameterName:
                case ZToleranceParameterName:
                {
                    XtTableViewParameter inputParam =
                        (XtTableViewParameter) parameters[InputTableParameterName];

                    if (inputParam.IsEmpty)
                    {
                        break;
                    }

                    SoldeVikGPAttributeTableParameter gpAttributeTable = inputParam.GpParameter;

                    // tolerance must not be negative
                    if (param.Name == ZToleranceParameterName &&
                        gpAttributeTable.HasZ)
                    {
                        double? value = ((XtDoubleValueParameter) param).Value;
                        if (value == null || value.Value >= 0)
                        {
                            break;
                        }

                        result.AddError(Resources.LocalizedText4413,
                                        XtErrorType.Unknown);

                        break;
                    }

                    // The XY check applies only when the input has a real shape type, and its
                    // value is read from Length instead of Value.
                    if (param.Name == XyToleranceParameterName &&
                        (gpAttributeTable.ShapeType != esriGeometryType.esriGeometryNull))
                    {
                        double? value = ((XtLengthValueParameter) param).Length;
                        if (value == null || value.Value >= 0)
                        {
                            break;
                        }

                        result.AddError(Resources.LocalizedText4413,
                                        XtErrorType.Unknown);
                    }

                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads every parameter, records usage statistics, clears the id field name when the
        /// environment asks for it, stops if the output exists and may not be overwritten, and then
        /// builds the export options and lets FeatureTableWriter create the output. Cancellation is
        /// passed to the writer only when a tracker is given.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtTableViewParameter inputParam =
                (XtTableViewParameter) parameters[InputTableParameterName];

            IAttributeTable inputFeatures = inputParam.GpParameter.Table;
            // Only selected records are exported when the input has a selection and the
            // environment allows that selection to be used.
            var selectedOnly = inputParam.HasSelectedObjects && inputParam.CanUseSelectedObjects(gpEnvManager);

            ParameterStatistics.WriteTableViewInput(inputParam, Name);
            ParameterStatistics.WriteTableViewCount(inputParam, Name, selectedOnly);

            IEnumerable<IXtField> inputFields = ((XtFieldsParameter) parameters[FieldsToCompareParameterName]).SelectedFields;
            List<string> fieldsToCompare = inputFields.Select(f => f.Name).ToList();

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.FieldsToCompareCount, fieldsToCompare.Count);

            // Each tuple carries a field and its chosen direction. The projection into OrderTuple
            // below reads Item2.Value, so every selected sort field needs a direction.
            List<Tuple<IXtField, SortOrder?>> fieldsToSort =
                ((XtParameterizedFieldsParameter<SortOrder>) parameters[FieldsToSortParameterName])
                    .SelectedParameterizedFields.ToList();

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.FieldsToSortCount, fieldsToSort.Count);

            XtDatasetParameter outputFeaturesParam =
                (XtDatasetParameter) parameters[OutputDatasetParameterName];

            ParameterStatistics.WriteDatasetOutput(outputFeaturesParam, Name);

            var removeDuplicates =
                (XtEnumValueParameter<ActionType>) parameters[RemoveDuplicatesParameterName];

            var outputRecords = (XtEnumValueParameter<OutputRecordsOption>) parameters[OutputRecordsParameterName];

            var indexType = (XtEnumValueParameter<GroupingIndexType>) parameters[IndexTypeParameterName];

            var indexFieldName = (XtStringValueParameter) parameters[IndexFieldNameParameterName];

            var compareZParameter =
                (XtEnumValueParameter<ZMComparison>) parameters[CompareZParameterName];

            var compareMParameter =
                (XtEnumValueParameter<ZMComparison>) parameters[CompareMParameterName];

            XtLengthValueParameter xyToleranceParameter =
                (XtLengthValueParameter) parameters[XyToleranceParameterName];

            XtDoubleValueParameter zToleranceParameter =
                (XtDoubleValueParameter) parameters[ZToleranceParameterName];

            // These calls only record statistics and do not change the options. Null tolerances
            // are recorded as 0, and both are recorded against a reference value of 0.
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.RemoveDuplicates,
                                        removeDuplicates.Value == ActionType.RemoveDuplicates);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.OutputOnlyDuplicates,
                                        outputRecords.Value == OutputRecordsOption.CopyOnlyDuplicates);
            ParameterStatistics.WriteEnumValue(indexType, Name, StatisticsPropertyType.IndexType);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CompareZ,
                                        compareZParameter.Value == ZMComparison.Yes);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CompareM,
                                        compareMParameter.Value == ZMComparison.Yes);
            ParameterStatistics.WriteValuePosition(Name, xyToleranceParameter.Value.GetValueOrDefault(), 0d,
                                                   StatisticsPropertyType.XYTolerance);
            ParameterStatistics.WriteLengthValue(xyToleranceParameter, Name, StatisticsPropertyType.XYToleranceUnits);
            ParameterStatistics.WriteValuePosition(Name, zToleranceParameter.Value.GetValueOrDefault(), 0d,
                                                   StatisticsPropertyType.ZTolerance);

            var addId = (XtStringValueParameter) parameters[IdFieldNameParameterName];
            string idFieldName = addId.Value;

            // When the environment reports that this parameter is skipped for the output
            // workspace, the id field name is cleared, so the writer receives an empty name.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager,
                                                       EnvironmentNames.Output.Workspace,
                                                       IdFieldNameParameterName))
            {
                idFieldName = String.Empty;
            }

            // This flag feeds only the statistics entry; the writer receives idFieldName itself.
            bool addInputIndex = !string.IsNullOrEmpty(idFieldName);

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addInputIndex);

            IGPValue outputGpValue = outputFeaturesParam.GpParameter.GpValue;
            string outputPath = outputGpValue.GetAsText();

            // Without an environment manager, overwriting is allowed. When it is refused, an error
            // naming the output path is reported and nothing is written. The message differs for
            // feature-layer inputs and other inputs.
            if (!XtGpUtilities.OverwriteDataset(outputGpValue,
                                                gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(String.Format(inputFeatures is IFeatureLayer
                                                     ? Resources.LocalizedString334
                                                     : Resources.LocalizedString414,
                                                 outputPath),
                                   gpMessages);

                return;
            }

            string gdbPath;
            IWorkspace workspace;
            IFeatureDataset fds;
            XtGpUtilities.ParseTableOrFeatureClassPath(outputPath,
                                                       out gdbPath,
                                                       out workspace,
                                                       out fds,
                                                       null);

            // Output goes into the feature dataset when the path contains one, and otherwise into
            // the workspace itself.
            object outputDataset = (object) fds ?? workspace;

            // UseExistingOutput is true only for the RemoveDuplicates action. Null tolerance
            // values become 0, and the id field name here may already have been cleared by the
            // skip check above.
            FeatureTableWriter.ExportOptions options = new FeatureTableWriter.ExportOptions
                                                  {
                                                      AttributeTable = inputFeatures,
                                                      ExportSelectedOnly = selectedOnly,
                                                      DatasetName = gdbPath,
                                                      OutputWorkspace = outputDataset,
                                                      OutputRecords = outputRecords.Value,
                                                      SelectedFieldNames = fieldsToCompare,
                                                      UseExistingOutput =
                                                          removeDuplicates.Value ==
                                                          ActionType.RemoveDuplicates,
                                                      OrderFieldName = indexFieldName.Value,
                                                      GroupingIndex = indexType.Value,
                                                      IdFieldName = idFieldName,
                                                      SourceUnitScale = xyToleranceParameter.Value ?? 0,
                                                      SourceUnits = xyToleranceParameter.Units,
                                                      OutputScale = zToleranceParameter.Value ?? 0,
                                                      RetainInputFields = compareZParameter.Value ==
                                                                     ZMComparison.Yes,
                                                      IgnoreErrors = compareMParameter.Value ==
                                                                       ZMComparison.Yes,
                                                  };

            // Sort orders are set on the input table from the chosen fields, with no spatial sort.
            options.FieldOrder.SetFieldSortOrders((ITable) inputFeatures,
                                                  fieldsToSort.Select(
                                                                  t =>
                                                                  new OrderTuple(t.Item1.Name,
                                                                                 t.Item2.Value)),
                                                  SpatialSortOrder.None);

            FeatureTableWriter writer = new FeatureTableWriter(options);

            // The writer receives the cancel tracker when one is given, and null otherwise.
            writer.CreateOutputTable(tracker != null ? tracker.TrackCancel : null);
        }

        /// <summary>
        /// Copies the current parameter values into the customizable properties after the base
        /// class saves its part. Field-to-compare, sort and tolerance values are not copied here.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var removeDuplicates =
                (XtEnumValueParameter<ActionType>) parameters[RemoveDuplicatesParameterName];

            var outputRecords = (XtEnumValueParameter<OutputRecordsOption>) parameters[OutputRecordsParameterName];

            var indexType = (XtEnumValueParameter<GroupingIndexType>) parameters[IndexTypeParameterName];

            var indexFieldName = (XtStringValueParameter) parameters[IndexFieldNameParameterName];

            XtEnumValueParameter<ZMComparison> compareZ = (XtEnumValueParameter<ZMComparison>) parameters[CompareZParameterName];
            XtEnumValueParameter<ZMComparison> compareM = (XtEnumValueParameter<ZMComparison>) parameters[CompareMParameterName];

            var idFieldParam = (XtStringValueParameter) parameters[IdFieldNameParameterName];

            RemoveDuplicates = removeDuplicates.Value;
            // The property named CopyOnlyDuplicates holds the output-records option, while
            // RemoveDuplicates holds the action type.
            CopyOnlyDuplicates = outputRecords.Value;
            IndexType = indexType.Value;
            CompareZ = compareZ.Value;
            CompareM = compareM.Value;
            IndexFieldName = indexFieldName.Value;

            // IdField starts as null, so it is created on the first save and reused on later
            // saves.
            if (IdField == null)
            {
                IdField = new XtIdField();
            }

            IdField.Add = idFieldParam.AddField;
            IdField.FieldName = idFieldParam.Value;
        }

        /// <summary>
        /// Does the reverse of SaveParametersState. When IdField is null because nothing was saved
        /// yet, the id field parameter keeps the state it was constructed with.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            XtEnumValueParameter<ActionType> removeDuplicates =
                (XtEnumValueParameter<ActionType>) parameters[RemoveDuplicatesParameterName];

            removeDuplicates.Value = RemoveDuplicates;

            var outputRecords = (XtEnumValueParameter<OutputRecordsOption>) parameters[OutputRecordsParameterName];

            outputRecords.Value = CopyOnlyDuplicates;

            var indexFieldParam = (XtStringValueParameter) parameters[IndexFieldNameParameterName];

            indexFieldParam.Value = IndexFieldName;

            var indexType = (XtEnumValueParameter<GroupingIndexType>) parameters[IndexTypeParameterName];

            indexType.Value = IndexType;

            if (IdField != null)
            {
                var idFieldParam = (XtStringValueParameter) parameters[IdFieldNameParameterName];
                idFieldParam.AddField = IdField.Add;
                idFieldParam.Value = IdField.FieldName;
            }

            XtEnumValueParameter<ZMComparison> compareZ = (XtEnumValueParameter<ZMComparison>) parameters[CompareZParameterName];
            compareZ.Value = CompareZ;

            XtEnumValueParameter<ZMComparison> compareM = (XtEnumValueParameter<ZMComparison>) parameters[CompareMParameterName];
            compareM.Value = CompareM;
        }

        /// <summary>
        /// Null until SaveParametersState first creates it; only the Add flag and the field name
        /// are stored in it.
        /// </summary>
        [XtCustomizableProperty(null)]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// Defaults to "DUP_Index". SaveParametersState and LoadParametersState copy this value to
        /// and from the index field name parameter.
        /// </summary>
        [XtCustomizableProperty("DUP_Index")]
        public string IndexFieldName
        {
            get;
            set;
        }

        [XtCustomizableProperty(ActionType.CopyOnlyDuplicates)]
        public ActionType RemoveDuplicates { get; set; }

        [XtCustomizableProperty(OutputRecordsOption.SameAsInput)]
        public OutputRecordsOption CopyOnlyDuplicates { get; set; }

        [XtCustomizableProperty(GroupingIndexType.ContinuousIntegers)]
        public GroupingIndexType IndexType { get; set; }

        [XtCustomizableProperty(ZMComparison.Yes)]
        public ZMComparison CompareZ { get; set; }

        [XtCustomizableProperty(ZMComparison.Yes)]
        public ZMComparison CompareM { get; set; }

        #region Constant variables

        /// <summary>
        /// Holds the same text that UpdateParameters passes as a literal when it generates the
        /// default output.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "FindDuplicateFeatures";
        /// <summary>
        /// These parameter names are the keys used to look parameters up throughout the tool.
        /// Changing one requires changing every lookup, because each lookup is an unchecked cast on
        /// the value returned for that name.
        /// </summary>
        private const string InputTableParameterName = "in_table";
        private const string FieldsToCompareParameterName = "fields_to_compare";
        private const string FieldsToSortParameterName = "fields_to_sort";
        private const string OutputDatasetParameterName = "out_dataset";
        private const string RemoveDuplicatesParameterName = "remove_duplicates";
        private const string OutputRecordsParameterName = "output_records";
        private const string IndexTypeParameterName = "index_type";
        private const string IndexFieldNameParameterName = "index_field_name";
        private const string CompareZParameterName = "compare_z";
        private const string CompareMParameterName = "compare_m";
        private const string XyToleranceParameterName = "xy_tolerance";
        private const string ZToleranceParameterName = "z_tolerance";
        private const string IdFieldNameParameterName = "id_field_name";

        #endregion
    }
}
