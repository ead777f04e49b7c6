/*
 * Builds a new table that describes the fields of an input table, with one output column for each
 * chosen per-field statistic and each chosen field property. UpdateParameters adds those columns
 * to the output schema preview, using the names the user picked. ValidateParameterInternal checks
 * the input table, the output path and the column names, and tests the statistic names and
 * property names against each other so that no column name is used twice. Execute passes the
 * table, the selected fields, the name maps and the static type maps to TableBuilder.
 * SaveParametersState and LoadParametersState copy the selections and column names between the
 * "stats"/"props" parameters and the customizable config properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Marks the tool as a customizable tool in the Components group, with IsHidden set to true.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public class XtTableStatisticsTool : XtBaseTool
    {
        /// <summary>
        /// Gives the column type used for each statistic's output column. UpdateParameters reads it
        /// through the indexer, so a selected statistic that is missing here throws
        /// KeyNotFoundException. Execute passes it on to TableBuilder as statisticTypes. Min, Max,
        /// First, Last and Duplicates are Text, so one column can hold them whatever the input
        /// field's type is.
        /// </summary>
        public static readonly IReadOnlyDictionary<FieldStatistics, XtFieldType> StatisticsFieldTypes = new Dictionary
            <FieldStatistics, XtFieldType>
            {
                {FieldStatistics.NumNulls, XtFieldType.Integer},
                {FieldStatistics.Count, XtFieldType.Integer},
                {FieldStatistics.Duplicates, XtFieldType.Text},
                {FieldStatistics.First, XtFieldType.Text},
                {FieldStatistics.Last, XtFieldType.Text},
                {FieldStatistics.Max, XtFieldType.Text},
                {FieldStatistics.Mean, XtFieldType.Double},
                {FieldStatistics.Min, XtFieldType.Text},
                {FieldStatistics.Range, XtFieldType.Double},
                {FieldStatistics.StdDev, XtFieldType.Double},
                {FieldStatistics.Sum, XtFieldType.Double},
                {FieldStatistics.Variance, XtFieldType.Double},
            };

        /// <summary>
        /// Gives the column type for each field property column, used in the same way as
        /// StatisticsFieldTypes. Length, Scale and Precision are Integer. The yes/no properties
        /// (Editable, Nullable, Required, HasZ, HasM) are stored as Text.
        /// </summary>
        public static readonly IReadOnlyDictionary<FieldProperties, XtFieldType> PropertiesFieldTypes = new Dictionary
            <FieldProperties, XtFieldType>
            {
                { FieldProperties.Alias,XtFieldType.Text},
                { FieldProperties.DefaultValue,XtFieldType.Text},
                { FieldProperties.Editable,XtFieldType.Text},
                { FieldProperties.Length,XtFieldType.Integer},
                { FieldProperties.Name,XtFieldType.Text},
                { FieldProperties.Nullable,XtFieldType.Text},
                { FieldProperties.Required,XtFieldType.Text},
                { FieldProperties.Scale,XtFieldType.Integer},
                { FieldProperties.Precision,XtFieldType.Integer},
                { FieldProperties.Type,XtFieldType.Text},
                { FieldProperties.GeometryType, XtFieldType.Text},
                { FieldProperties.HasZ,XtFieldType.Text},
                { FieldProperties.HasM,XtFieldType.Text},
                { FieldProperties.SpatialReference, XtFieldType.Text},
            };

        /// <summary>
        /// These strings match the XtCustomizableProperty defaults on the statistic config classes
        /// in the Config region. If one is edited without the other, the two default names no
        /// longer agree.
        /// </summary>
        public static readonly IReadOnlyDictionary<FieldStatistics, string> DefaultStatisticsFieldNames = new Dictionary
            <FieldStatistics, string>
            {
                {FieldStatistics.NumNulls,"Null_Val"},
                {FieldStatistics.Count,"Count_Val"},
                {FieldStatistics.Duplicates,"Dups_Val"},
                {FieldStatistics.First,"First_Val"},
                {FieldStatistics.Last,"Last_Val"},
                {FieldStatistics.Max,"Max_Val"},
                {FieldStatistics.Mean,"Avg_Val"},
                {FieldStatistics.Min,"Min_Val"},
                {FieldStatistics.Range,"Range_Val"},
                {FieldStatistics.StdDev,"StDev_Val"},
                {FieldStatistics.Sum,"Sum_Val"},
                {FieldStatistics.Variance,"Var_Val"},
            };

        /// <summary>
        /// These strings match the XtCustomizableProperty defaults on the property config classes
        /// in the Config region, for example Precision maps to "Fld_Prec" in both places.
        /// </summary>
        public static readonly IReadOnlyDictionary<FieldProperties, string> DefaultPropertiesFieldNames = new Dictionary
            <FieldProperties, string>
            {
                {FieldProperties.Name,"Fld_Name"},
                {FieldProperties.Alias,"Fld_Alias"},
                {FieldProperties.Type,"Fld_Type"},
                {FieldProperties.Length,"Fld_Length"},
                {FieldProperties.Precision,"Fld_Prec"},
                {FieldProperties.Editable,"Fld_Edit"},
                {FieldProperties.Nullable,"Fld_Null"},
                {FieldProperties.Required,"Fld_Req"},
                {FieldProperties.DefaultValue,"Fld_Def"},
                {FieldProperties.Scale,"Fld_Scale"},
                {FieldProperties.GeometryType,"Fld_Geom"},
                {FieldProperties.HasZ,"Fld_HasZ"},
                {FieldProperties.HasM, "Fld_HasM"},
                {FieldProperties.SpatialReference, "Fld_SpRef"},
            };

        /// <summary>
        /// Holds the last answer of CanBeExecutedInBackground. It starts as true, and nothing in
        /// this class sets it to null. When the first call throws before any assignment, the method
        /// therefore returns true. On later calls it returns whatever the previous call decided.
        /// </summary>
        private Nullable<bool> _canBeExecutedInBackground = true;

        /// <summary>
        /// Passes the tool's internal name and its localized display text to the base tool. The
        /// inherited Name is the key used for ParameterStatistics, StatisticsRegistry and default
        /// output naming.
        /// </summary>
        public XtTableStatisticsTool()
            : base("TableSchema", Resources.LocalizedText313)
        {
        }

        /// <summary>
        /// Decides in a fixed order, and the first rule that matches wins. An edit in progress
        /// gives false. An input table in a personal geodatabase gives false. An unset flag gives
        /// true without looking at the output. Otherwise the result is true unless the output
        /// workspace is a personal geodatabase. Any exception, such as a failed cast or a null
        /// dataset, is swallowed and the cached value is returned.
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

                // The direct cast throws when the "table" parameter holds another type. The `as
                // IDataset` can yield null, which makes the next line throw. Both cases end in the
                // catch block.
                var inputParam = (SoldeVikGPAttributeTableParameter)parameters["table"].GpParameter;
                var inputDataset = inputParam.Table.AttributeTable as IDataset;
                if (inputDataset.Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // When the flag is not set, the output location is never checked, so even an
                // output in a personal geodatabase is allowed to run in the background.
                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                // Only this path looks at the output. For example, an output in a personal
                // geodatabase sets the cache to false.
                var param = (SoldeVikGPTableParameter)parameters["outTable"].GpParameter;
                _canBeExecutedInBackground = !param.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }
            // The field is never null here, so the default of false from GetValueOrDefault is not
            // reached in practice.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Dispatches on the parameter name. For "table" and "outTable", errors are added to the
        /// incoming result and that result is returned. For "stats" and "props", a new result from
        /// ValidateFieldParameter is returned instead, so anything already in the incoming result
        /// is dropped for those two.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            var name = param.Name;
            if (name == "table")
            {
                var tableParam = (XtTableViewParameter)param;
                // Skipped for an empty parameter or one already marked Invalid, so a bad path does
                // not also produce field errors.
                if (!tableParam.IsEmpty && !result.HasError(XtErrorType.Invalid))
                {
                    var fieldList = tableParam.Fields;
                    // A table with no fields gets an error, and the OID check is reached only when
                    // fields exist. The no-records warning below runs either way.
                    if (fieldList == null || fieldList.Count == 0)
                    {
                        result.AddError(Resources.LocalizedString152);
                    }
                    else if (!tableParam.HasOID)
                    {
                        result.AddError(Resources.LocalizedString082);
                    }
                    XtParameterValidator.WarnIfNoRecords(result, tableParam);
                }
            }
            else if ("outTable" == name)
            {
                if (!param.IsEmpty)
                {
                    var value = param.ValueAsText;
                    string tableName;
                    IWorkspace ws;
                    IFeatureDataset fds;
                    // Splits the output path into a table name, a workspace and an optional
                    // feature dataset. A null workspace means the path did not resolve.
                    XtGpUtilities.ParseTableOrFeatureClassPath(value, out tableName, out ws, out fds);
                    if (ws != null)
                    {
                        if (fds != null)
                        {
                            // The output is a plain table, so a path inside a feature dataset is
                            // rejected.
                            result.AddError(Resources.LocalizedString182);
                        }
                        else
                        {
                            string newTableName;
                            esriTableNameErrorType tableNameError;
                            // Only the pass or fail result is used. The suggested name and the
                            // error kind are discarded, and the message shows the name as the user
                            // typed it.
                            if (!TableUtils.CheckOutputTableName(tableName, ws, out newTableName, out tableNameError))
                            {
                                result.AddError(string.Format(Resources.LocalizedString324,tableName), XtErrorType.Invalid);
                            }
                        }
                    }
                    else
                    {
                        // An unresolved workspace is reported with the whole path text, not just
                        // the table name.
                        result.AddError(string.Format(Resources.LocalizedString324,value), XtErrorType.Invalid);
                    }
                    // The input-is-output check runs only when the result has no errors so far,
                    // which avoids stacking it on top of a path that is already invalid.
                    if (!result.HasErrors)
                    {
                        if (!XtGpUtilities.ValidateInputNotOutput(parameters["table"], param))
                        {
                            result.AddError(Resources.LocalizedText209);
                        }
                    }

                    var datasetParam = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, datasetParam);
                    // The existing-dataset notice is given only for interactive validation, and it
                    // follows the runner's global OverwriteOutput setting.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, datasetParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    }
                }
            }
            else if ("stats" == name)
            {
                return ValidateFieldParameter<FieldStatistics, FieldProperties>(param, parameters, "props");
            }
            else if ("props" == name)
            {
                return ValidateFieldParameter<FieldProperties, FieldStatistics>(param, parameters, "stats");
            }
            return result;
        }

        /// <summary>
        /// Returns success without checking names when the input layer is null or no output
        /// workspace can be resolved. Otherwise it validates the names against the output
        /// workspace, and CustomValidator flags any name the other group already uses. For example,
        /// if Count is named "Fld_Name" while the Name property is also "Fld_Name", both entries
        /// are marked FieldSpecifiedMultipleTimes.
        /// </summary>
        private IXtValidationResult ValidateFieldParameter<T, U>(IXtParameter param, IXtParameters parameters, string otherParamName) where T : struct where U : struct
        {
            var layer = ((XtTableViewParameter)parameters["table"]).Layer;
            if (layer == null)
            {
                return XtValidationResultUtils.Success();
            }

            var fieldParam = (XtParametersParameter<T>)param;
            var otherParam = (XtParametersParameter<U>)parameters[otherParamName];

            // Uses the column names (the Values) the other parameter has currently selected.
            // Repeated names in that group collapse to one entry in the set.
            var usedOtherNamesValidator = new CustomValidator(new HashSet<string>(otherParam.SelectedParameters.Values));
            var outTableParam = (XtTableParameter)parameters["outTable"];
            IWorkspace workspace = null;
            if (!outTableParam.IsEmpty)
            {
                string tableName;
                IFeatureDataset featureDataset;
                XtGpUtilities.ParseTableOrFeatureClassPath(outTableParam.DataSourcePath, out tableName, out workspace, out featureDataset);
            }

            var xtWorkspace = workspace == null ? null : XtAoFactory.Instance.ConstructXtWorkspace(workspace);
            if (xtWorkspace == null)
            {
                return XtValidationResultUtils.Success(fieldParam);
            }
            // No table or existing field list is supplied, so the names are checked only against
            // the workspace's naming rules and the custom validator.
            return XtParameterValidator.ValidateParametersParameter<T>(fieldParam, (IXtTable)null, xtWorkspace, (IEnumerable<IXtField>)null, default(ValidationDatasetType), usedOtherNamesValidator, false);
        }

        /// <summary>
        /// Maps the selected field names to the input table's field objects in selection order.
        /// Names that Find cannot locate (index below zero) are skipped without error. The result
        /// is always a list, possibly an empty one.
        /// </summary>
        private IEnumerable<IXtField> GetSelectedFields(XtFieldsParameter fieldList, XtTableViewParameter table)
        {
            var fields = table.Fields;
            var selectedFields = new List<IXtField>();
            foreach (var field in fieldList.SelectedFields)
            {
                var index = fields.Find(field.Name);
                if (index >= 0)
                {
                    selectedFields.Add(fields[index]);
                }
            }
            return selectedFields;
        }

        /// <summary>
        /// Records the input, the row count, the output and the selections for usage statistics. It
        /// then builds the output table, or reports an error when the output may not be
        /// overwritten.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var tableParam = (XtTableViewParameter)parameters["table"];
            var table = tableParam.GpParameter.Table;
            // Selected rows are used only when the environment allows selection and the table view
            // actually has a selection. Otherwise every row is processed.
            var useSelected = tableParam.CanUseSelectedObjects(gpEnvManager) &&  tableParam.HasSelectedObjects;
            ParameterStatistics.WriteTableViewInput(tableParam, Name);
            ParameterStatistics.WriteTableViewCount(tableParam, Name, useSelected);

            var tableOutParam = (XtTableParameter)parameters["outTable"];
            var gpParam = tableOutParam.GpParameter;
            ParameterStatistics.WriteTableOutput(tableOutParam, Name);

            var fields = GetSelectedFields((XtFieldsParameter)parameters["fields"],(XtTableViewParameter) parameters["table"]);
            // Stores how many of the chosen fields were found in the table, after names missing
            // from the table were dropped.
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.SelectedFieldsCount, fields == null ? (int?)null : fields.Count());

            var name = gpParam.DatasetName;
            IWorkspace workspace = gpParam.Workspace;

            var stats = (XtParametersParameter<FieldStatistics>)parameters["stats"];
            // Each of SelectedParameters maps a chosen statistic or property to the column name
            // the user gave it.
            var statSettings = stats.SelectedParameters;
            var props = (XtParametersParameter<FieldProperties>)parameters["props"];
            var fieldSettings = props.SelectedParameters;

            ParameterStatistics.WriteSelectedParameters(Name, props, StatisticsPropertyType.SelectedProperties, StatisticsPropertyType.SelectedPropertiesFieldNameChanged);
            ParameterStatistics.WriteSelectedParameters(Name, stats, StatisticsPropertyType.SelectedStatistics, StatisticsPropertyType.SelectedStatisticsFieldNameChanged);

            // With no environment manager, overwriting is treated as allowed. When
            // OverwriteDataset returns false, an error naming the output path is reported and no
            // table is built.
            var overwrite = XtGpUtilities.OverwriteDataset(gpParam.GpValue,  gpEnvManager == null || gpEnvManager.OverwriteOutput);

            if (!overwrite)
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString414,gpParam.GpValue.GetAsText()),gpMessages);
            }
            else 
            {
                // The name maps hold only the selected entries, while the type maps are the full
                // static tables, so each selected key looks up its type there.
                var options = new TableBuilder.TableBuildOptions
                                       {
                                           Table = table,
                                           TableName = name,
                                           Source = workspace,
                                           statisticNames = statSettings,
                                           statisticTypes = StatisticsFieldTypes,
                                           propertyNames = fieldSettings,
                                           propertyTypes = PropertiesFieldTypes,
                                           fields = fields,
                                           SelectedOnly = useSelected
                                       };

                var builder = new TableBuilder(options);
                // The tracker must be non-null here, because its TrackCancel is passed to Build.
                builder.Build(tracker.TrackCancel);
            }
        }

        /// <summary>
        /// After the base update, this fills in a default output path and fixes its file extension
        /// for a table. It then rebuilds the output schema's extra fields from the current
        /// selections.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            // out put table target workspace and output schema options
            var tableParam = (XtTableViewParameter)parameters["table"];
            var tableOutParam = (XtTableParameter)parameters["outTable"];

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef, Name, tableOutParam as IXtParameter,tableParam as IXtParameter,false, false,false);

            XtGpUtilities.UpdateOutputFileExtension(tableOutParam, XtDatasetType.Table);

            var fieldParam = (XtParametersParameter<FieldStatistics>)parameters["stats"];
            // Only the statistics parameter is corrected with MakeValueValid. The properties
            // parameter is used as it is.
            fieldParam.MakeValueValid();
            var fieldProperties = (XtParametersParameter<FieldProperties>)parameters["props"];

            var schemaParam = tableOutParam.GpParameter3.Schema as IGPTableSchema;

            // With no table schema available, the schema is left untouched.
            if ((schemaParam) == null) {
            }            
 
            else if (fieldParam.SelectedParameters.Count <= 0 && fieldProperties.SelectedParameters.Count <= 0)
            {
                // With nothing selected in either group, null clears any extra fields left from an
                // earlier update.
                schemaParam.AdditionalFields = null; 
            }
            else
            {
                // Statistic columns are added first, then property columns. For example, Count as
                // "Count_Val" gives an Integer field and Name as "Fld_Name" gives a Text field, in
                // that order.
                var outTableSchemaFields = new FieldsClass();
                foreach (var option in fieldParam.SelectedParameters)
                {
                    outTableSchemaFields.AddField(CreateField(option.Value,
                                                              XtFieldUtils.ToEsriFieldType(StatisticsFieldTypes[option.Key])));
                }
                foreach (var option in fieldProperties.SelectedParameters)
                {
                    outTableSchemaFields.AddField(CreateField(option.Value, 
                                                              XtFieldUtils.ToEsriFieldType(PropertiesFieldTypes[option.Key])));
                }
                schemaParam.AdditionalFields = outTableSchemaFields;
            }
        }

        /// <summary>
        /// Creates a bare schema field that is nullable, not required and editable. Length,
        /// precision and scale keep FieldClass defaults.
        /// </summary>
        private static IField CreateField(string name, esriFieldType type)
        {
            var field = new FieldClass();
            IFieldEdit fieldEdit = field;
            fieldEdit.Name_2 = name;
            fieldEdit.Type_2 = type;
            fieldEdit.Required_2 = false;
            fieldEdit.IsNullable_2 = true;
            fieldEdit.Editable_2 = true;
            return field;
        }


        /// <summary>
        /// Writes the current selections into the config properties. Add is true exactly when the
        /// item is selected, and FieldName is overwritten only then, so a deselected item keeps its
        /// last saved name. For example, if Min was saved as "MyMin" and is then deselected, it
        /// keeps "MyMin" with Add set to false.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var param = (XtParametersParameter<FieldStatistics>)parameters["stats"];
            var selected = param.SelectedParameters;

            // A config object is created on demand when it is null, so the assignments that follow
            // cannot hit a null target.
            if (Count == null) Count = new CountConfig();
            string countField;
            string minField;
            string maxField;
            string rangeField;
            string sumField;
            string averageField;
            string stDevField;
            string nullsField;
            string duplicatesField;
            string firstField;
            string lastField;
            string varianceField;


            Count.Add = selected.TryGetValue(FieldStatistics.Count, out countField);
            if (Count.Add) Count.FieldName = countField;
            if (Min == null) Min = new MinConfig();
            Min.Add = selected.TryGetValue(FieldStatistics.Min, out minField);
            if (Min.Add) Min.FieldName = minField;
            if (Max == null) Max = new MaxConfig();
            Max.Add = selected.TryGetValue(FieldStatistics.Max, out maxField);
            if (Max.Add) Max.FieldName = maxField;
            if (Range == null) Range = new RangeConfig();
            Range.Add = selected.TryGetValue(FieldStatistics.Range, out rangeField);
            if (Range.Add) Range.FieldName = rangeField;
            if (Sum == null) Sum = new SumConfig();
            Sum.Add = selected.TryGetValue(FieldStatistics.Sum, out sumField);
            if (Sum.Add) Sum.FieldName = sumField;
            if (Average == null) Average = new AverageConfig();
            // The Average config is keyed by FieldStatistics.Mean. Nulls uses NumNulls,
            // DefaultProperty uses DefaultValue, and SpatialRefProperty uses SpatialReference.
            Average.Add = selected.TryGetValue(FieldStatistics.Mean, out averageField);
            if (Average.Add) Average.FieldName = averageField;
            if (StDev == null) StDev = new StDevConfig();
            StDev.Add = selected.TryGetValue(FieldStatistics.StdDev, out stDevField);
            if (StDev.Add) StDev.FieldName = stDevField;
            if (Nulls == null) Nulls = new NullsConfig();
            Nulls.Add = selected.TryGetValue(FieldStatistics.NumNulls, out nullsField);
            if (Nulls.Add) Nulls.FieldName = nullsField;
            if (Duplicates == null) Duplicates = new DuplicatesConfig();
            Duplicates.Add = selected.TryGetValue(FieldStatistics.Duplicates, out duplicatesField);
            if (Duplicates.Add) Duplicates.FieldName = duplicatesField;
            if (First == null) First = new FirstConfig();
            First.Add = selected.TryGetValue(FieldStatistics.First, out firstField);
            if (First.Add) First.FieldName = firstField;
            if (Last == null) Last = new LastConfig();
            Last.Add = selected.TryGetValue(FieldStatistics.Last, out lastField);
            if (Last.Add) Last.FieldName = lastField;
            if (Variance == null) Variance = new VarianceConfig();
            Variance.Add = selected.TryGetValue(FieldStatistics.Variance, out varianceField);
            if (Variance.Add) Variance.FieldName = varianceField;

            // The same pattern is repeated for the field-property parameter.
            var param2 = (XtParametersParameter<FieldProperties>)parameters["props"];
            var selected2 = param2.SelectedParameters;

            string nameField, aliasField, typeField, lengthField, precisionField, editableField, nullableField, requiredField, defaultField, scaleField, geometryTypeField, hasZField, hasMField, spatialRefField;

            if (NameProperty == null) NameProperty = new NameConfig();
            NameProperty.Add = selected2.TryGetValue(FieldProperties.Name, out nameField);
            if (NameProperty.Add) NameProperty.FieldName = nameField;
            if (AliasProperty == null) AliasProperty = new AliasConfig();
            AliasProperty.Add = selected2.TryGetValue(FieldProperties.Alias, out aliasField);
            if (AliasProperty.Add) AliasProperty.FieldName = aliasField;
            if (TypeProperty == null) TypeProperty = new TypeConfig();
            TypeProperty.Add = selected2.TryGetValue(FieldProperties.Type, out typeField);
            if (TypeProperty.Add) TypeProperty.FieldName = typeField;
            if (LengthProperty == null) LengthProperty = new LengthConfig();
            LengthProperty.Add = selected2.TryGetValue(FieldProperties.Length, out lengthField);
            if (LengthProperty.Add) LengthProperty.FieldName = lengthField;
            if (PrecisionProperty == null) PrecisionProperty = new PrecisionConfig();
            PrecisionProperty.Add = selected2.TryGetValue(FieldProperties.Precision, out precisionField);
            if (PrecisionProperty.Add) PrecisionProperty.FieldName = precisionField;
            if (EditableProperty == null) EditableProperty = new EditableConfig();
            EditableProperty.Add = selected2.TryGetValue(FieldProperties.Editable, out editableField);
            if (EditableProperty.Add) EditableProperty.FieldName = editableField;
            if (NullableProperty == null) NullableProperty = new NullableConfig();
            NullableProperty.Add = selected2.TryGetValue(FieldProperties.Nullable, out nullableField);
            if (NullableProperty.Add) NullableProperty.FieldName = nullableField;
            if (RequiredProperty == null) RequiredProperty = new RequiredConfig();
            RequiredProperty.Add = selected2.TryGetValue(FieldProperties.Required, out requiredField);
            if (RequiredProperty.Add) RequiredProperty.FieldName = requiredField;
            if (DefaultProperty == null) DefaultProperty = new DefaultConfig();
            DefaultProperty.Add = selected2.TryGetValue(FieldProperties.DefaultValue, out defaultField);
            if (DefaultProperty.Add) DefaultProperty.FieldName = defaultField;
            if (ScaleProperty == null) ScaleProperty = new ScaleConfig();
            ScaleProperty.Add = selected2.TryGetValue(FieldProperties.Scale, out scaleField);
            if (ScaleProperty.Add) ScaleProperty.FieldName = scaleField;
            if (GeometryTypeProperty == null) GeometryTypeProperty = new GeometryTypeConfig();
            GeometryTypeProperty.Add = selected2.TryGetValue(FieldProperties.GeometryType, out geometryTypeField);
            if (GeometryTypeProperty.Add) GeometryTypeProperty.FieldName = geometryTypeField;
            if (HasZProperty == null) HasZProperty = new HasZConfig();
            HasZProperty.Add = selected2.TryGetValue(FieldProperties.HasZ, out hasZField);
            if (HasZProperty.Add) HasZProperty.FieldName = hasZField;
            if (HasMProperty == null) HasMProperty = new HasMConfig();
            HasMProperty.Add = selected2.TryGetValue(FieldProperties.HasM, out hasMField);
            if (HasMProperty.Add) HasMProperty.FieldName = hasMField;
            if (SpatialRefProperty == null) SpatialRefProperty = new SpatialRefConfig();
            SpatialRefProperty.Add = selected2.TryGetValue(FieldProperties.SpatialReference, out spatialRefField);
            if (SpatialRefProperty.Add) SpatialRefProperty.FieldName = spatialRefField;
        }

        /// <summary>
        /// Does the reverse of SaveParametersState. It first sets each description's default column
        /// name from the config, then selects the items whose Add is true. Every config property is
        /// read without a null check, so all of them must be set beforehand.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var param = (XtParametersParameter<FieldStatistics>)parameters["stats"];
            var descriptions = param.Descriptions;
            foreach (var item in new Dictionary<FieldStatistics, string>
                                     {
                                         {FieldStatistics.Count, Count.FieldName},
                                                                     {FieldStatistics.Min, Min.FieldName},
                                                                     {FieldStatistics.Max, Max.FieldName},
                                                                     {FieldStatistics.Mean, Average.FieldName},
                                                                     {FieldStatistics.Range, Range.FieldName},
                                                                     {FieldStatistics.StdDev, StDev.FieldName},
                                                                     {FieldStatistics.Sum, Sum.FieldName},
                                                                     {FieldStatistics.NumNulls, Nulls.FieldName},
                                                                     {FieldStatistics.Duplicates, Duplicates.FieldName},
                                                                     {FieldStatistics.First, First.FieldName},
                                                                     {FieldStatistics.Last, Last.FieldName},
                                                                     {FieldStatistics.Variance, Variance.FieldName},
                                     })
            {
                // Assigns a default name for every item, including those that will not be
                // selected, so re-selecting an item later brings back its saved name.
                descriptions[item.Key].DefaultFieldName = item.Value;
            }
            // The dictionary is filled now, so the lazy Where/Select sees copied flags, and later
            // changes to the configs do not alter it. For example, with Count.Add true and all
            // others false, the keys are just {Count}.
            param.SelectedParametersKeys = new Dictionary<FieldStatistics, bool>
                                               {
                                                   {FieldStatistics.Count, Count.Add},
                                                   {FieldStatistics.Min, Min.Add},
                                                   {FieldStatistics.Max, Max.Add},
                                                   {FieldStatistics.Mean, Average.Add},
                                                   {FieldStatistics.Range, Range.Add},
                                                   {FieldStatistics.StdDev, StDev.Add},
                                                   {FieldStatistics.Sum, Sum.Add},
                                                   {FieldStatistics.NumNulls, Nulls.Add},
                                                   {FieldStatistics.Duplicates, Duplicates.Add},
                                                   {FieldStatistics.First, First.Add},
                                                   {FieldStatistics.Last, Last.Add},
                                                   {FieldStatistics.Variance, Variance.Add},
                                               }.Where(p => p.Value).Select(p => p.Key);

            // The same steps are repeated for the properties parameter with its own config
            // objects.
            var param2 = (XtParametersParameter<FieldProperties>)parameters["props"];
            var descriptions2 = param2.Descriptions;
            foreach (var item in new Dictionary<FieldProperties, string>
                                     {
                                                                     {FieldProperties.Name, NameProperty.FieldName},
                                                                     {FieldProperties.Alias, AliasProperty.FieldName},
                                                                     {FieldProperties.Type, TypeProperty.FieldName},
                                                                   {FieldProperties.Length, LengthProperty.FieldName},
                                                      {FieldProperties.Precision, PrecisionProperty.FieldName},
                                                                     {FieldProperties.Editable, EditableProperty.FieldName},
                                                                     {FieldProperties.Nullable, NullableProperty.FieldName},
                                                                     {FieldProperties.Required, RequiredProperty.FieldName},
                                                                     {FieldProperties.DefaultValue, DefaultProperty.FieldName},
                                                                     {FieldProperties.Scale, ScaleProperty.FieldName},
                                                                     {FieldProperties.GeometryType, GeometryTypeProperty.FieldName},
                                                                     {FieldProperties.HasZ, HasZProperty.FieldName},
                                                                     {FieldProperties.HasM, HasMProperty.FieldName},
                                                                     {FieldProperties.SpatialReference, SpatialRefProperty.FieldName},
                                     })
            {
                descriptions2[item.Key].DefaultFieldName = item.Value;
            }
            param2.SelectedParametersKeys = new Dictionary<FieldProperties, bool>
                                                {
                                                    {FieldProperties.Name, NameProperty.Add},
                                                    {FieldProperties.Alias, AliasProperty.Add},
                                                    {FieldProperties.Type, TypeProperty.Add},
                                                    {FieldProperties.Length, LengthProperty.Add},
                                                    {FieldProperties.Precision, PrecisionProperty.Add},
                                                    {FieldProperties.Editable, EditableProperty.Add},
                                                    {FieldProperties.Nullable, NullableProperty.Add},
                                                    {FieldProperties.Required, RequiredProperty.Add},
                                                    {FieldProperties.DefaultValue, DefaultProperty.Add},
                                                    {FieldProperties.Scale, ScaleProperty.Add},
                                                    {FieldProperties.GeometryType, GeometryTypeProperty.Add},
                                                    {FieldProperties.HasZ, HasZProperty.Add},
                                                    {FieldProperties.HasM, HasMProperty.Add},
                                                    {FieldProperties.SpatialReference, SpatialRefProperty.Add},
                                                }.Where(p => p.Value).Select(p => p.Key);
        }

        #region Config

        /// <summary>
        /// Each config below pairs an Add flag (default false) with a FieldName whose default
        /// matches DefaultStatisticsFieldNames or DefaultPropertiesFieldNames. SaveParametersState
        /// and LoadParametersState are the only code here that reads or writes them.
        /// </summary>
        [XtCustomizableProperty]
        public CountConfig Count { get; set; }

        /// <summary>
        /// Holds the Count setting: whether to add the column, and what to name it.
        /// </summary>
        public sealed class CountConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Count_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public MinConfig Min { get; set; }

        public sealed class MinConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Min_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public MaxConfig Max { get; set; }

        public sealed class MaxConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Max_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public RangeConfig Range { get; set; }

        public sealed class RangeConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Range_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public SumConfig Sum { get; set; }

        public sealed class SumConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Sum_Val")]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Average stores the Mean statistic, and its default name "Avg_Val" matches the Mean entry
        /// in DefaultStatisticsFieldNames.
        /// </summary>
        [XtCustomizableProperty]
        public AverageConfig Average { get; set; }

        public sealed class AverageConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Avg_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public StDevConfig StDev { get; set; }

        public sealed class StDevConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("StDev_Val")]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Nulls stores the NumNulls statistic, whose output column is typed Integer.
        /// </summary>
        [XtCustomizableProperty]
        public NullsConfig Nulls { get; set; }

        public sealed class NullsConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Null_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public DuplicatesConfig Duplicates { get; set; }

        public sealed class DuplicatesConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Dups_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public FirstConfig First { get; set; }

        public sealed class FirstConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("First_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public LastConfig Last { get; set; }

        public sealed class LastConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Last_Val")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public VarianceConfig Variance { get; set; }

        public sealed class VarianceConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Var_Val")]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// The property configs begin here. They follow the same Add/FieldName shape and map to
        /// FieldProperties values in SaveParametersState.
        /// </summary>
        [XtCustomizableProperty]
        public NameConfig NameProperty { get; set; }

        public sealed class NameConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Name")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public AliasConfig AliasProperty { get; set; }

        public sealed class AliasConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Alias")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public TypeConfig TypeProperty { get; set; }

        public sealed class TypeConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Type")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public LengthConfig LengthProperty { get; set; }

        public sealed class LengthConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Length")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public PrecisionConfig PrecisionProperty { get; set; }

        public sealed class PrecisionConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Prec")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public EditableConfig EditableProperty { get; set; }

        public sealed class EditableConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Edit")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public NullableConfig NullableProperty { get; set; }

        public sealed class NullableConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Null")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public RequiredConfig RequiredProperty { get; set; }

        public sealed class RequiredConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Req")]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// DefaultProperty stores FieldProperties.DefaultValue.
        /// </summary>
        [XtCustomizableProperty]
        public DefaultConfig DefaultProperty { get; set; }

        public sealed class DefaultConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Def")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public ScaleConfig ScaleProperty { get; set; }

        public sealed class ScaleConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Scale")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public GeometryTypeConfig GeometryTypeProperty { get; set; }

        public sealed class GeometryTypeConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_Geom")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public HasZConfig HasZProperty { get; set; }

        public sealed class HasZConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_HasZ")]
            public string FieldName { get; set; }
        }

        [XtCustomizableProperty]
        public HasMConfig HasMProperty { get; set; }

        public sealed class HasMConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_HasM")]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// SpatialRefProperty stores FieldProperties.SpatialReference, with the default column name
        /// "Fld_SpRef".
        /// </summary>
        [XtCustomizableProperty]
        public SpatialRefConfig SpatialRefProperty { get; set; }

        public sealed class SpatialRefConfig
        {
            [XtCustomizableProperty(false)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Fld_SpRef")]
            public string FieldName { get; set; }
        }

        #endregion


        /// <summary>
        /// Marks a validated field as duplicated when its name is already used by the other group
        /// (statistics or properties), on top of the workspace checks.
        /// </summary>
        private class CustomValidator : IXtFieldsCustomValidator
        {
            /// <summary>
            /// Built with the default string comparer, so matching is case-sensitive. "Count_Val"
            /// and "count_val" are not treated as the same name here.
            /// </summary>
            private HashSet<string> _usedFieldNames;

            public CustomValidator(HashSet<string> usedFieldNames)
            {
                _usedFieldNames = usedFieldNames;
            }

            public void Validate(IReadOnlyList<XtFieldValidationResult> fieldValidationResults)
            {
                foreach (var result in fieldValidationResults)
                {
                    // Sets both the error kind and the SpecifiedMultipleTimes flag on the same
                    // result object, so the caller sees the clash through the list it passed in.
                    if (_usedFieldNames.Contains(result.ValidField.Name))
                    {
                        result.Error = XtFieldValidationErrorType.FieldSpecifiedMultipleTimes;
                        result.SpecifiedMultipleTimes = true;
                    }
                }
            }
        }
    }
}
