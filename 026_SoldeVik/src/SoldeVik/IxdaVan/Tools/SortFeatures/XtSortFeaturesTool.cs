/*
 * Provides a hidden geoprocessing tool that copies a table or feature class into a new dataset
 * with its rows ordered by chosen fields and, optionally, by a spatial order. ConstructParameters
 * builds five linked parameters: the input table view, the output dataset, the sort fields, the
 * spatial sort order and an optional ID field name. UpdateParameters and ValidateParameterInternal
 * reshape and check them as the user edits. Execute then packs the parameter values into a
 * SortFeaturesParameters object and hands it to SortedTableBuilder, which writes the output.
 * Save/LoadParametersState carry the spatial sort order and ID field settings between runs through
 * the two customizable properties at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.SortFeatures
{
    /// <summary>
    /// Registered in the Components group of the customizable tools but marked hidden.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtSortFeaturesTool : XtBaseTool
    {
        /// <summary>
        /// Parameter names used as keys into IXtParameters and as the cases matched in
        /// ValidateParameterInternal, so each must stay unique and match the names passed to the
        /// parameter constructors.
        /// </summary>
        private const string InputDatasetParamName = "in_dataset";
        private const string FieldsParamName = "fields";
        private const string SpatialSortOrderParamName = "spatial_sort_order";
        private const string OutputDatasetParamName = "out_dataset";
        private const string IdFieldNameParamName = "id_field_name";

        /// <summary>
        /// Cached result of CanBeExecutedInBackground. It starts as true, and it is returned
        /// unchanged when a later call fails part way, so a failed check repeats the previous
        /// answer.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtSortFeaturesTool()
            : base(SortFeaturesStrings.ToolName,
                   Resources.LocalizedText313) {}

        /// <summary>
        /// Decides background execution in order: an edit in progress or a personal geodatabase
        /// input forces false, an unset flag forces true, and otherwise the answer depends on
        /// whether the output path resolves to a personal geodatabase workspace.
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
                // The input parameter is cast down to its attribute table's dataset to reach its
                // workspace; any failed cast or null along this chain throws and lands in the
                // empty catch below.
                if ((((SoldeVikGPAttributeTableParameter)parameters[InputDatasetParamName].GpParameter).Table.AttributeTable as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                string parent;
                IWorkspace workspace;
                IFeatureDataset dataset2;
                // Only reached when the flag is set; the output path text is parsed into its
                // dataset name, workspace and feature dataset, and only the workspace is used
                // here.
                XtGpUtilities.ParseTableOrFeatureClassPath(((XtDatasetParameter)parameters[OutputDatasetParamName]).GpParameter.GpValue.GetAsText(),
                                                           out parent,
                                                           out workspace,
                                                           out dataset2);
                _canBeExecutedInBackground = !workspace.IsPersonalGdbWorkspace();
            }
            catch
            {}

            // The field is never null in this class, so this returns the last stored value,
            // including after an exception.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds the parameters, wires their dependencies on the input table view, and returns
        /// them in the order input, output, fields, spatial sort, ID field, which differs from the
        /// order they are created in.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            XtTableViewParameter tableView = new XtTableViewParameter(Name,
                                                                      InputDatasetParamName);

            // Each selected field carries an Ascending or Descending choice.
            XtParameterizedFieldsParameter<SortOrder> fields = new XtParameterizedFieldsParameter<SortOrder>(Name,
                                                                                                             FieldsParamName)
                                                               {
                                                                   Parameters = new[]
                                                                                {
                                                                                    SortOrder.Ascending,
                                                                                    SortOrder.Descending
                                                                                }
                                                               };

            XtDatasetParameter outputDset = new XtDatasetParameter(Name,
                                                                   OutputDatasetParamName,
                                                                   XtParameterType.Required,
                                                                   XtParameterDirection.Output);
            // The output accepts either a feature class or a table: the domain is cleared and
            // replaced by a composite type of both, with an empty table value as the starting
            // value.
            IGPParameterEdit3 outputEdit = (IGPParameterEdit3)outputDset.GpParameter3;
            outputEdit.Domain = null;
            IGPCompositeDataType compositeDataType = new GPCompositeDataTypeClass();
            compositeDataType.AddDataType(new DEFeatureClassTypeClass() as IGPDataType);
            compositeDataType.AddDataType(new DETableTypeClass() as IGPDataType);
            outputEdit.DataType = compositeDataType as IGPDataType;
            outputEdit.Value = new DETableClass();
            // The output schema clones its dependency, takes its feature type from the first
            // dependency, adds no fields by rule, and keeps extent and geometry type as set later
            // by UpdateParameters.
            outputEdit.Schema = new GPFeatureSchemaClass
                                {
                                    CloneDependency = true,
                                    ExtentRule = esriGPSchemaExtentType.esriGPSchemaExtentAsSpecified,
                                    FeatureType = esriFeatureType.esriFTSimple,
                                    FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency,
                                    FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsNone,
                                    GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified
                                };
            outputDset.AddDependency(tableView, false);

            // Restricts the field picker to the esriFieldType values that SortedTableBuilder
            // reports as sortable, converted to the tool's own field type enum.
            foreach (esriFieldType type in Enum.GetValues(typeof(esriFieldType)).Cast<esriFieldType>().Where(SortedTableBuilder.IsSortableType))
            {
                fields.AddFilter(type.ToXtFieldType());
            }
            fields.AddDependency(tableView, false);

            XtStringValueParameter outputIdField = new XtStringValueParameter(Name,
                                                                              IdFieldNameParamName,
                                                                              XtParameterType.Optional);
            outputIdField.AddDependency(tableView, false);

            // Starts at SpatialSortOrder.None; UpdateParameters later narrows the offered values.
            XtEnumValueParameter<SpatialSortOrder> spatialSortOrder = new XtEnumValueParameter<SpatialSortOrder>(Name,
                                                                                                                 SpatialSortOrderParamName,
                                                                                                                 XtParameterType.Optional,
                                                                                                                 XtParameterDirection.Input)
                                                                      {
                                                                          Value = SpatialSortOrder.None
                                                                      };

            // The ID field also depends on the output dataset, in addition to the input dependency
            // added above.
            outputIdField.AddDependency(outputDset, false);

            return new XtParameters
                   {
                       tableView,
                       outputDset,
                       fields,
                       spatialSortOrder,
                       outputIdField
                   };
        }

        /// <summary>
        /// Refreshes derived state after any edit: default output name and extension, default sort
        /// directions, the allowed spatial sort values, and the output schema's extra fields and
        /// geometry type.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters,
                                              XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters,
                                  gpEnvManager);

            XtTableViewParameter tableView = (XtTableViewParameter)parameters[InputDatasetParamName];
            XtDatasetParameter outputDset = (XtDatasetParameter)parameters[OutputDatasetParamName];

            // A null environment manager passes no reference through when generating the default
            // output value.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef,
                                                     Name,
                                                     outputDset,
                                                     tableView);

            // When the input is empty, a null dataset type is passed so no type-specific extension
            // is applied to the output.
            bool isEmpty = tableView.IsEmpty;
            XtGpUtilities.UpdateOutputFileExtension(outputDset,
                                                    isEmpty ? null : tableView.DatasetType);

            XtParameterizedFieldsParameter<SortOrder> fields = (XtParameterizedFieldsParameter<SortOrder>)parameters[FieldsParamName];
            fields.SetDefaultParameters();

            // True when any selected sort field is a geometry field; this drives both the spatial
            // sort choices and whether the spatial sort control is enabled.
            bool hasShapeField = fields.SelectedFields.Any(f => f.Type == XtFieldType.Geometry);

            XtEnumValueParameter<SpatialSortOrder> spatialSortParam = (XtEnumValueParameter<SpatialSortOrder>)parameters[SpatialSortOrderParamName];
            // With no input or an unknown dataset type, every SpatialSortOrder value is offered
            // and the current value is kept.
            if (isEmpty || !tableView.DatasetType.HasValue)
            {
                spatialSortParam.ReInitialize(Enum.GetValues(typeof(SpatialSortOrder))
                                                  .Cast<SpatialSortOrder>()
                                                  .ToArray(),
                                              spatialSortParam.Value);
            }
            else
            {
                // For a feature class with no geometry field selected, every value except
                // default(SpatialSortOrder) is offered; for tables, or when a geometry field is
                // selected, only the default value is offered.
                if (!hasShapeField
                    && tableView.DatasetType.Value == XtDatasetType.FeatureClass)
                    spatialSortParam.ReInitialize(Enum.GetValues(typeof(SpatialSortOrder))
                                                      .Cast<SpatialSortOrder>()
                                                      .Where(x => x != default(SpatialSortOrder))
                                                      .ToArray(),
                                                  spatialSortParam.Value);
                else
                    spatialSortParam.ReInitialize(new[]
                                                  {
                                                      default(SpatialSortOrder)
                                                  },
                                                  spatialSortParam.Value);
            }

            // The control is editable only while the input is empty or a geometry field is among
            // the sort fields.
            spatialSortParam.Enabled = isEmpty || hasShapeField;
            // Adds the optional ID field to the output schema when one is named, then matches the
            // output geometry type to the input shape type.
            XtGpUtilities.SetupSchemaAdditionalFields(tableView,
                                                      outputDset,
                                                      parameters[IdFieldNameParamName]);
            XtGpUtilities.UpdateSchemaGeometryType(outputDset,
                                                   tableView.ShapeType);
        }

        /// <summary>
        /// Runs per parameter and appends messages to the shared result; parameters other than the
        /// three named cases pass through untouched.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
                                                                         IXtParameter param,
                                                                         IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null,
                                                                         bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case InputDatasetParamName:
                {
                    XtTableViewParameter tableView = (XtTableViewParameter)param;
                    // Skips the field checks when there is no input yet or a recoverable error is
                    // already recorded, so only one such error is reported.
                    if (tableView.IsEmpty
                        || result.HasError(XtErrorType.Recoverable))
                        break;

                    IXtFields tableFields = tableView.Fields;

                    // Checks are chained so only the first problem is reported: no fields, then no
                    // sortable field, then no object ID field.
                    if (tableFields == null
                        || tableFields.Count <= 0)
                        result.AddError(Resources.LocalizedString152);
                    else if (!tableFields.Any(f => SortedTableBuilder.IsSortableType(f.Type.ToEsriFieldType())))
                        result.AddError(Resources.LocalizedString195);
                    else if (!tableView.HasOID)
                        result.AddError(Resources.LocalizedString082);

                    // Runs after the chain whether or not an error was added, warning when the
                    // input has no records.
                    XtParameterValidator.WarnIfNoRecords(result,
                                                         param as IXtDataSourceParameter);
                }
                    break;
                case OutputDatasetParamName:
                {
                    XtDatasetParameter outputParam = (XtDatasetParameter)param;
                    if (outputParam.IsEmpty)
                        break;

                    XtDatasetType? datasetType = null;
                    XtFeatureType? geomType = null;

                    XtTableViewParameter table = (XtTableViewParameter)parameters[InputDatasetParamName];
                    // Dataset and geometry types stay null when the input is empty, which skips
                    // the type-specific checks further down.
                    if (!table.IsEmpty)
                    {
                        // Writing the output over the input is rejected at once and returns
                        // without the remaining checks.
                        if (!(XtGpUtilities.ValidateInputNotOutput(table,
                                                                     param)))
                        {
                            result.AddError(Resources.LocalizedText209);
                            return result;
                        }

                        datasetType = table.DatasetType;
                        geomType = table.FeatureType;
                    }

                    string name = outputParam.ValueAsText;
                    string parent;
                    IWorkspace workspace;
                    IFeatureDataset dataset;
                    // Splits the output path into its dataset name, workspace and feature dataset;
                    // a null workspace means the path's location could not be resolved.
                    XtGpUtilities.ParseTableOrFeatureClassPath(name,
                                                               out parent,
                                                               out workspace,
                                                               out dataset);
                    if (workspace == null)
                        result.AddError(string.Format(Resources.LocalizedString324,
                                                      name));
                    else if (datasetType != null)
                    {
                        string errorMsg;
                        esriTableNameErrorType errorType;
                        // A table input whose output path lands inside a feature dataset is an
                        // error; otherwise the name is checked against the workspace's naming
                        // rules.
                        if (datasetType.Value == XtDatasetType.Table
                            && dataset != null)
                            result.AddError(Resources.LocalizedString182);
                        else if (!TableUtils.CheckOutputTableName(parent,
                                                                  workspace,
                                                                  out errorMsg,
                                                                  out errorType))
                            result.AddError(Resources.LocalizedString122);

                        // A feature class input written to a shapefile workspace is reported as an
                        // error.
                        if (geomType.Value == XtFeatureType.FeatureClass
                            && workspace.IsShapefileWorkspace())
                            result.AddError(Resources.LocalizedString072);
                    }

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result,
                                                                     outputParam);

                    // The existing-dataset notice, which depends on the runner's overwrite
                    // setting, is only shown when not invoked from the geoprocessing tool itself.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result,
                                                                   outputParam,
                                                                   XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                }
                    break;
                case IdFieldNameParamName:
                {
                    // Checks the ID field name against both the input and output datasets; the
                    // returned error, if any, is added to the result.
                    var fieldTableValidationResult = XtGpUtilities.ValidateFieldName(parameters[InputDatasetParamName],
                                                                                     parameters[OutputDatasetParamName],
                                                                                     param,
                                                                                     null,
                                                                                     true,
                                                                                     true);
                    result.AddError(fieldTableValidationResult.Error);
                }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Records usage statistics for every parameter, resolves the ID field and output location,
        /// refuses to replace an existing output unless overwrite is allowed, then builds the
        /// sorted table.
        /// </summary>
        public override void Execute(IXtParameters parameters,
                                     TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null,
                                     IGPMessages gpMessages = null)
        {
            XtTableViewParameter tableView = (XtTableViewParameter)parameters[InputDatasetParamName];
            IAttributeTable attributeTable = tableView.GpParameter.Table;

            // Only the selection is sorted when the view allows selected objects, the table exists
            // and it actually has a selection; otherwise all rows are used.
            bool useSelectedItems = tableView.CanUseSelectedObjects(gpEnvManager) && attributeTable != null && TableUtils.HasSelection(attributeTable);
            ParameterStatistics.WriteTableViewInput(tableView,
                                                    Name);
            ParameterStatistics.WriteTableViewCount(tableView,
                                                    Name,
                                                    useSelectedItems);

            XtDatasetParameter outputDataset = (XtDatasetParameter)parameters[OutputDatasetParamName];
            ParameterStatistics.WriteDatasetOutput(outputDataset,
                                                   Name);

            XtParameterizedFieldsParameter<SortOrder> fields = (XtParameterizedFieldsParameter<SortOrder>)parameters[FieldsParamName];
            // The field count is recorded as null when the fields parameter or its selection is
            // null.
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.FieldCount,
                                        fields == null ? null : fields.SelectedFields?.Count());

            XtEnumValueParameter<SpatialSortOrder> spatialSortOrder = (XtEnumValueParameter<SpatialSortOrder>)parameters[SpatialSortOrderParamName];
            ParameterStatistics.WriteEnumValue(spatialSortOrder, Name, StatisticsPropertyType.SpatialSortOrder);

            // A null or whitespace-only name becomes empty after trimming, so for example "
            // SRC_ID " becomes "SRC_ID" and adds a field, while "   " adds none.
            string idFieldName = ((XtStringValueParameter)parameters[IdFieldNameParamName]).Value ?? string.Empty;
            idFieldName = idFieldName.Trim();
            bool skipStatus = XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager,
                                                                     Resources.SortFeaturesIdFieldEnv,
                                                                     IdFieldNameParamName);
            // When the environment setting marks the ID field as skipped, the name is cleared and
            // no ID field is added whatever the user typed.
            if (skipStatus)
                idFieldName = string.Empty;
            bool hasIdField = !string.IsNullOrEmpty(idFieldName);
            StatisticsRegistry.SetValue(Name,
                                        StatisticsPropertyType.AddInputIdField,
                                        hasIdField);

            IGPValue outputGpValue = outputDataset.GpParameter.GpValue;
            string tableName = outputGpValue.GetAsText();

            // Overwrite is allowed when there is no environment manager or its overwrite flag is
            // set; if the existing output cannot be replaced, an error naming it is reported and
            // nothing is written.
            if (!XtGpUtilities.OverwriteDataset(outputGpValue,
                                                gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                // The message text differs for feature layer input and other table input.
                ReportErrorMessage(string.Format(attributeTable is IFeatureLayer
                                                     ? Resources.LocalizedString334
                                                     : Resources.LocalizedString414,
                                                 tableName),
                                   gpMessages);
                return;
            }

            string tableNameParent;
            IWorkspace workspace;
            IFeatureDataset inputFeatureDataset;

            // The same parsing as in validation: the output goes into the feature dataset when the
            // path contains one, otherwise straight into the workspace.
            XtGpUtilities.ParseTableOrFeatureClassPath(tableName,
                                                       out tableNameParent,
                                                       out workspace,
                                                       out inputFeatureDataset);

            // Always requests a spatial index; the input attribute table must also be an ITable or
            // the cast throws.
            SortFeaturesParameters sortFeaturesParameters = new SortFeaturesParameters()
                                                            {
                                                                InputTable = (ITable)attributeTable,
                                                                OutputStorage = (object)inputFeatureDataset ?? workspace,
                                                                OutputDatasetName = tableNameParent,
                                                                CreateSpatialIndex = true,
                                                                AddIdField = hasIdField,
                                                                IdFieldName = idFieldName,
                                                                UseSelectedItems = useSelectedItems,
                                                            };
            // Passes each selected field as a name and direction pair, together with the spatial
            // sort order, so the builder sorts in the order the fields were selected.
            sortFeaturesParameters.FieldOrderData.SetFieldSortOrders((ITable)attributeTable,
                                                                     fields.SelectedParameterizedFields.Select(t => new KeyValuePair<string, SortOrder>(t.Item1.Name,
                                                                                                                                          t.Item2.Value)),
                                                                     spatialSortOrder.Value);

            SortedTableBuilder tableBuilder = new SortedTableBuilder(sortFeaturesParameters);
            // The cancel tracker is passed through when present, so a long sort can be cancelled;
            // with no tracker null is passed.
            tableBuilder.CreateSortedTable((tracker == null ? null : tracker.TrackCancel));
        }

        /// <summary>
        /// Copies the spatial sort order and the ID field name and add flag from the parameters
        /// into the customizable properties, creating the ID field holder on first save.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            SpatialSortOrder = ((XtEnumValueParameter<SpatialSortOrder>)parameters[SpatialSortOrderParamName]).Value;

            if (IdField == null)
                IdField = new XtIdField();
            XtStringValueParameter xtStringValueParameter = (XtStringValueParameter)parameters[IdFieldNameParamName];
            IdField.FieldName = xtStringValueParameter.Value;
            IdField.Add = xtStringValueParameter.AddField;
        }

        /// <summary>
        /// Restores the spatial sort order every time, but the ID field settings only when
        /// something was saved, leaving the parameter's own defaults otherwise.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            ((XtEnumValueParameter<SpatialSortOrder>)parameters[SpatialSortOrderParamName]).Value = SpatialSortOrder;
            if (IdField != null)
            {
                var outIdWidget = (XtStringValueParameter)parameters[IdFieldNameParamName];
                // AddField is restored before Value, the reverse of the order they are read in
                // SaveParametersState.
                outIdWidget.AddField = IdField.Add;
                outIdWidget.Value = IdField.FieldName;
            }
        }

        /// <summary>
        /// Builds an optional, nullable, editable integer field with the given name and a default
        /// value of -1.
        /// </summary>
        private static IField CreateIdField(string idFieldName)
        {
            IField field = new FieldClass();

            IFieldEdit edit5 = (IFieldEdit)field;
            edit5.Type = esriFieldType.esriFieldTypeInteger;
            edit5.Name = idFieldName;
            edit5.Required = false;
            edit5.IsNullable = true;
            edit5.Editable = true;
            edit5.DefaultValue = -1;

            return field;
        }

        #region Customizable part

        /// <summary>
        /// Defaults to None, and the customization UI offers only these four spatial sort values.
        /// </summary>
        [XtCustomizableProperty(SpatialSortOrder.None, Values = new object[] { SpatialSortOrder.None, SpatialSortOrder.Shape, SpatialSortOrder.XYCoordinate, SpatialSortOrder.PartialXYCoordinate })]
        public SpatialSortOrder SpatialSortOrder { get; set; }

        /// <summary>
        /// Null until the first SaveParametersState, which is why loading checks it before use.
        /// </summary>
        [XtCustomizableProperty(null)]
        public XtIdField IdField { get; private set; }

        #endregion
    }
}
