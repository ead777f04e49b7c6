/*
 * Builds a new table or feature class from an input table, using a field layout read from an XML
 * schema file. ConstructParameters declares the parameters and their dependencies.
 * UpdateParameters then works out the output extension, alias, configuration keywords, spatial
 * reference and the three copy flags from what the input, output and schema reveal.
 * ValidateParameterInternal checks the input, output and schema parameters separately. Execute
 * reloads the schema fields through GetFields, keeps those the output workspace supports, renames
 * them through XtFieldsValidator and hands everything to RestructureTableExecutor. GetFields
 * rereads the XML file on each call from UpdateParameters, ValidateOutputDataset and Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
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

namespace SoldeVik.IxdaVan.Tools.ModifyTable {
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    internal sealed class XtModifyTableTool : XtBaseTool, global::IxdaVan.IReorderWindowSettings {
        #region Properties

        /// <summary>
        /// Only read by UpdateParameters: when false, the copy-domains flag is disabled and forced
        /// to false whenever an input table is known.
        /// </summary>
        public bool FieldSourcesHasDomains { get; set; } = true;
        /// <summary>
        /// Counterpart of FieldSourcesHasDomains for the copy-subtypes flag; when false, that flag
        /// is disabled and cleared once an input table is known.
        /// </summary>
        public bool FieldSourcesHasSubtypes { get; set; } = true;

        [XtCustomizableProperty(IsHidden = true, DefaultValue = true)]
        public bool UseCompactReorderWindow { get; set; }

        #endregion

        #region Constants

        /// <summary>
        /// Serves both as the tool name passed to the base class and as the key for generating the
        /// default output path in UpdateParameters.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "ModifyTable";

        /// <summary>
        /// These names are the keys used to look parameters up in IXtParameters and the labels
        /// matched in ValidateParameterInternal, so renaming one means changing both sides.
        /// </summary>
        public const string InputDatasetParamName = "in_table";
        public const string OutputDatasetParamName = "out_table";
        public const string SchemaParamName = "schema";
        public const string OutputDatasetAliasParamName = "alias";
        public const string OuputDatasetSpatialReferenceParamName = "spatial_ref";
        public const string OuputDatasetConfigurationKeywordParamName = "config_keyword";
        public const string CopyDomainsParamName = "copy_domains";
        public const string CopySubtypesParamName = "copy_subtypes";
        public const string CopyAttachmentsParamName = "copy_attachments";
        public const string NumberDecimalSeparatorParamName = "num_decimal_separator";
        public const string SortByFieldsParamName = "order_by_fields";

        /// <summary>
        /// Fields of these types are taken from the schema as they are in GetField, instead of
        /// using the validator's corrected copy.
        /// </summary>
        private static readonly XtFieldType[] asIsFieldTypes = new[] {XtFieldType.OID, XtFieldType.Geometry};

        #endregion

        #region Fields

        /// <summary>
        /// Starts true and is only ever set to false here, so once a personal geodatabase has been
        /// seen this instance keeps answering false.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion

        #region Constructors

        public XtModifyTableTool()
            : base(ToolNameToGenerateDefaultPath, Resources.LocalizedText313) { }

        #endregion

        #region Override methods

        /// <summary>
        /// The base class must allow background execution first. A personal geodatabase on either
        /// the input or the output side then forces false, and any failure while casting or reading
        /// the workspaces also yields false.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters) {
            if (!base.CanBeExecutedInBackground(parameters)) return false;
            try {
                #region Personal geodatabase validation

                var inputWorkspace = ((XtTableViewParameter) parameters[InputDatasetParamName])
                    .GpParameter.Workspace;
                if (inputWorkspace != null && inputWorkspace.IsPersonalGdbWorkspace()) {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                var outputWorkspace = ((XtDatasetParameter) parameters[OutputDatasetParamName])
                    .GpParameter.Workspace;
                if (outputWorkspace != null && outputWorkspace.IsPersonalGdbWorkspace()) {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                #endregion
            } catch {
                return false;
            }
            // Reached only when neither workspace is a personal geodatabase; returns whatever an
            // earlier call left in the field.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// The dependencies wired here drive refresh order: the output follows the input, the
        /// schema follows the output (ValidateSchema reads the output workspace), and the three
        /// copy flags follow the input.
        /// </summary>
        public override IXtParameters ConstructParameters() {
            var inputDatasetParam = new XtTableViewParameter(Name, InputDatasetParamName,
                XtParameterType.Required, XtParameterDirection.Input, false);
            var schemaParam = new XtFileParameter(Name, SchemaParamName,
                XtParameterType.Required, XtParameterDirection.Input);
            schemaParam.AddFilter(Resources.XmlFileFilter, new[] {"xml"});
            var outputDatasetParam = new XtDatasetParameter(Name, OutputDatasetParamName,
                XtParameterType.Required, XtParameterDirection.Output);
            // The output accepts either a feature class or a table through a composite data type,
            // starts as an empty table value, and clones its schema from its dependency.
            var outputParameterEdit = (IGPParameterEdit3) outputDatasetParam.GpParameter3;
            outputParameterEdit.Domain = null;
            var compositeDataType = new GPCompositeDataTypeClass();
            compositeDataType.AddDataType(new DEFeatureClassTypeClass());
            compositeDataType.AddDataType(new DETableTypeClass());
            outputParameterEdit.DataType = (IGPDataType) compositeDataType;
            outputParameterEdit.Value = new DETableClass();
            outputParameterEdit.Schema = new GPFeatureSchemaClass {CloneDependency = true};
            outputDatasetParam.AddDependency(inputDatasetParam, false);
            schemaParam.AddDependency(outputDatasetParam, false);

            var datasetAliasParam = new XtStringValueParameter(Name, OutputDatasetAliasParamName,
                    XtParameterType.Optional, XtParameterDirection.Input);
            var outputSpatialReferenceParam = new XtCoordinateSystemParameter(Name,
                    OuputDatasetSpatialReferenceParamName, XtParameterType.Optional, XtParameterDirection.Input);
            var fgdbConfigurationKeywordParam = new XtCollectionParameter(Name,
                    OuputDatasetConfigurationKeywordParamName, XtParameterType.Optional, XtParameterDirection.Input);
            var copyDomainsParam = new XtBooleanValueParameter(Name,
                    CopyDomainsParamName, XtParameterType.Optional, XtParameterDirection.Input);
            // Each copy flag gets the localized No/Yes labels and is refreshed whenever the input
            // changes.
            copyDomainsParam.SetDomainValues(Resources.No, Resources.Yes);
            copyDomainsParam.AddDependency(inputDatasetParam, false);
            var copySubtypesParam = new XtBooleanValueParameter(Name, CopySubtypesParamName,
                    XtParameterType.Optional, XtParameterDirection.Input);
            copySubtypesParam.SetDomainValues(Resources.No, Resources.Yes);
            copySubtypesParam.AddDependency(inputDatasetParam, false);
            var copyAttachmentsParam = new XtBooleanValueParameter(Name, CopyAttachmentsParamName,
                    XtParameterType.Optional, XtParameterDirection.Input);
            copyAttachmentsParam.SetDomainValues(Resources.No, Resources.Yes);
            copyAttachmentsParam.AddDependency(inputDatasetParam, false);

            // The collection order here is the order in which the parameters are presented.
            return new XtParameters {
                inputDatasetParam,
                outputDatasetParam,
                schemaParam,
                datasetAliasParam,
                outputSpatialReferenceParam,
                fgdbConfigurationKeywordParam,
                copyDomainsParam,
                copySubtypesParam,
                copyAttachmentsParam
            };
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null) {
            base.UpdateParameters(parameters, gpEnvManager);
            var inputTableParam = (XtTableViewParameter) parameters[InputDatasetParamName];
            var outputTableParam = (XtDatasetParameter) parameters[OutputDatasetParamName];

            // Without an environment manager a null reference is passed, and the default output
            // path is generated from the input alone.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null,
                ToolNameToGenerateDefaultPath, outputTableParam, inputTableParam, false);

            #region Output file extension

            // The output type comes from the schema first. Fields with a geometry give
            // FeatureClass and fields without one give Table. With no schema fields the input's
            // dataset type is used, and with neither known it is null. Example: a schema holding
            // OID, NAME and SHAPE (Geometry) makes the output a feature class.
            var isInputEmpty = inputTableParam.IsEmpty;
            var orderFields = GetFields(parameters);
            XtDatasetType? outputType;
            if (orderFields.Any()) {
                outputType = orderFields.Any(f => f.Type == XtFieldType.Geometry)
                    ? XtDatasetType.FeatureClass
                    : XtDatasetType.Table;
            } else if (!isInputEmpty) {
                outputType = inputTableParam.DatasetType;
            } else {
                outputType = null;
            }
            XtGpUtilities.UpdateOutputFileExtension(outputTableParam, outputType);

            #endregion

            #region Input domains

            var fields = inputTableParam.Fields;
            // True when the input is empty or its field list is unavailable, so the domain flag is
            // not disabled for lack of information; false only when the fields are known and none
            // carries a domain.
            var inputHasDomains = isInputEmpty || fields == null || fields.Any(f => f.Domain != null);

            #endregion

            #region Output workspace capabilities

            var isOutputEmpty = outputTableParam.IsEmpty;
            // Both capabilities default to true, so an empty or unparsable output path never
            // disables anything.
            var hasDomain = true;
            var hasSubtypes = true;
            IWorkspace workspace = null;
            IFeatureDataset featureDataset = null;
            if (!isOutputEmpty) {
                XtGpUtilities.ParseTableOrFeatureClassPath(outputTableParam.ValueAsText,
                    out string _, out workspace, out featureDataset, null);
                if (workspace != null) {
                    // Operator precedence groups this as (not file-system and geodatabase) or
                    // in-memory. A folder of shapefiles therefore gets neither subtypes nor,
                    // unless it implements IWorkspaceDomains, domains.
                    var isInMemory = workspace.Type == esriWorkspaceType.esriFileSystemWorkspace &&
                                     workspace.IsInMemoryWorkspace();
                    hasDomain = workspace is IWorkspaceDomains || isInMemory;
                    hasSubtypes = workspace.Type != esriWorkspaceType.esriFileSystemWorkspace &&
                                  workspace.IsGdbWorkspace() || isInMemory;
                }
            }

            #endregion

            #region Alias and configuration keywords

            var aliasParam = (XtStringValueParameter) parameters[OutputDatasetAliasParamName];
            // The alias stays available while the output workspace is unknown or is a geodatabase.
            // Otherwise it is disabled and cleared so a stale alias is not passed to Execute.
            aliasParam.Enabled = workspace == null || hasSubtypes;
            if (!aliasParam.Enabled) {
                aliasParam.Value = string.Empty;
            }

            var keywordsParam = (XtCollectionParameter) parameters[OuputDatasetConfigurationKeywordParamName];
            UpdateConfigurationKeywords(outputTableParam, keywordsParam);

            #endregion

            #region Populate default output spatial reference

            var outputSpatialReferenceParam =
                (XtCoordinateSystemParameter) parameters[OuputDatasetSpatialReferenceParamName];
            // Only an output path inside a feature dataset gives a geodataset here; a null feature
            // dataset fails the type test. In that case the spatial reference is fixed to the
            // dataset's own and locked.
            var hasGeometry = featureDataset is IGeoDataset;
            outputSpatialReferenceParam.Enabled = !hasGeometry;
            if (hasGeometry) {
                outputSpatialReferenceParam.Value = ((IGeoDataset) featureDataset).SpatialReference;
            }

            #endregion

            #region Copy domains, subtypes and attachments flags

            var copyAttachmentsParam = (XtBooleanValueParameter) parameters[CopyAttachmentsParamName];
            var copySubtypesParam = (XtBooleanValueParameter) parameters[CopySubtypesParamName];
            var copyDomainsParam = (XtBooleanValueParameter) parameters[CopyDomainsParamName];

            // With nothing known on either side, every flag stays enabled and the method ends
            // early.
            if (isInputEmpty && isOutputEmpty) {
                copyAttachmentsParam.Enabled = true;
                copySubtypesParam.Enabled = true;
                copyDomainsParam.Enabled = true;
                return;
            }

            // Only the input is known, so each flag follows the input's capabilities. A null Table
            // means they are still unknown and keeps the flag enabled.
            if (!isInputEmpty && isOutputEmpty) {
                var inputTable = inputTableParam.Table;
                var inputTableAttachments =
                    inputTable == null ? null : inputTable.OriginalObject as ITableAttachments;
                var hasAttachments = inputTableAttachments != null &&
                                     inputTableAttachments.HasAttachments;
                var inputHasSubtypes = inputTableParam.HasSubtypes && FieldSourcesHasSubtypes;

                copyAttachmentsParam.Enabled = inputTableParam.Table == null || hasAttachments;
                if (!copyAttachmentsParam.Enabled) {
                    copyAttachmentsParam.Value = false;
                }
                copySubtypesParam.Enabled = inputTableParam.Table == null || inputHasSubtypes;
                if (!copySubtypesParam.Enabled) {
                    copySubtypesParam.Value = false;
                }
                copyDomainsParam.Enabled = inputTableParam.Table == null ||
                                           inputHasDomains && FieldSourcesHasDomains;
                if (!copyDomainsParam.Enabled) {
                    copyDomainsParam.Value = false;
                }
            } else if (isInputEmpty) {
                copyAttachmentsParam.Enabled = hasSubtypes;
                if (!copyAttachmentsParam.Enabled) {
                    copyAttachmentsParam.Value = false;
                }
                copySubtypesParam.Enabled = hasSubtypes;
                if (!copySubtypesParam.Enabled) {
                    copySubtypesParam.Value = false;
                }
                copyDomainsParam.Enabled = hasDomain;
                if (!copyDomainsParam.Enabled) {
                    copyDomainsParam.Value = false;
                }
            } else {
                // Both sides are known, so each flag needs the input to offer the feature (or be
                // unknown) and the output workspace to support it. Example: an input with
                // attachments written to a shapefile folder leaves hasSubtypes false, so the
                // attachments flag is disabled and set to false.
                var inputTable = inputTableParam.Table;
                var inputTableAttachments =
                    inputTable == null ? null : inputTable.OriginalObject as ITableAttachments;
                var hasAttachments1 = (inputTableParam.Table == null || inputTableAttachments != null
                                       && inputTableAttachments.HasAttachments) &&
                                      hasSubtypes;
                var hasSubtypes1 = (
                    inputTableParam.Table == null || inputTableParam.HasSubtypes &&
                    FieldSourcesHasSubtypes) &&
                    hasSubtypes;
                var hasDomains = (inputTableParam.Table == null ||
                    inputHasDomains &&
                    FieldSourcesHasDomains) &&
                    hasDomain;

                copyAttachmentsParam.Enabled = hasAttachments1;
                if (!copyAttachmentsParam.Enabled) {
                    copyAttachmentsParam.Value = false;
                }
                copySubtypesParam.Enabled = hasSubtypes1;
                if (!copySubtypesParam.Enabled) {
                    copySubtypesParam.Value = false;
                }
                copyDomainsParam.Enabled = hasDomains;
                if (!copyDomainsParam.Enabled) {
                    copyDomainsParam.Value = false;
                }
            }

            #endregion
        }

        protected override IXtValidationResult ValidateParameterInternal(
                IXtValidationResult result, IXtParameter param,
                IXtParameters parameters,
                XtGpEnvManager gpEnvManager = null,
                bool invokedFromGpTool = false) {
            switch (param.Name) {
                case InputDatasetParamName:
                    // Annotation inputs are checked only when earlier checks found no error, and
                    // they are rejected with a critical error.
                    if (result.HasErrors) break;
                    var tableViewParam = (XtTableViewParameter) param;
                    if (tableViewParam.FeatureType == XtFeatureType.Annotation) {
                        result.AddError(string.Format(
                            global::SoldeVik.IxdaVan.Core.Properties.Resources.Validate_InvalidDatasetName_0,
                            tableViewParam.ValueAsText), XtErrorType.Critical);
                    }
                    break;
                case OutputDatasetParamName:
                    // The existence notice is skipped when invoked from the geoprocessing tool and
                    // otherwise uses the runner's overwrite setting. ValidateOutputDataset returns
                    // an empty string when it finds nothing.
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, (IXtDataSourceParameter) param);
                    if (!invokedFromGpTool) {
                        XtParameterValidator.NotifyIfDatasetExists(result, (IXtDataSourceParameter) param,
                            XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    }
                    result.AddError(ValidateOutputDataset(param, parameters), XtErrorType.Anyway);
                    break;
                case SchemaParamName:
                    ValidateSchema(result, param, parameters);
                    break;
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null) {
            var outputDatasetParam = (XtDatasetParameter) parameters[OutputDatasetParamName];
            var outputGpParameter = outputDatasetParam.GpParameter;
            var outputTable = outputGpParameter.GpValue;
            // A missing environment manager counts as permission to overwrite. If the existing
            // output cannot be replaced, an error is reported and nothing is created.
            if (!XtGpUtilities.OverwriteDataset(outputTable,
                    gpEnvManager == null || gpEnvManager.OverwriteOutput)) {
                ReportErrorMessage(string.Format(Resources.LocalizedString414, outputTable.GetAsText()),
                    gpMessages);
                return;
            }
            var workspace = outputDatasetParam.Workspace;
            // Schema fields whose type the output workspace does not support are silently dropped
            // here; ValidateSchema is where they are reported.
            var supportedFieldTypes = workspace.GetSupportedFieldTypes();
            var fields = XtAoFactory.Instance.ConstructXtFields();
            fields.Add(GetFields(parameters).Where(f => supportedFieldTypes.Contains(f.Type)));

            // The type is decided after filtering, so a geometry field unsupported by the
            // workspace turns the result into a plain table.
            var datasetType = fields.Any(x => x.Type == XtFieldType.Geometry)
                ? esriDatasetType.esriDTFeatureClass : esriDatasetType.esriDTTable;
            var inputTableParam = (XtTableViewParameter) parameters[InputDatasetParamName];

            var validationResults = XtFieldsValidator.Validate(fields, workspace, inputTableParam.Workspace, 0, null, null);
            var fieldDescriptors = new List<FieldDescriptor>();
            // The meta info is read before GetField runs, because GetField writes new meta info
            // onto the same object for OID and Geometry fields. The original field is then renamed
            // to the validated name and stripped of its domain before its underlying object goes
            // into the descriptor.
            foreach (var validationResult in validationResults) {
                var field = validationResult.OriginalField;
                var metaInfo = FieldMetaInfo.GetMetaInfo(field);
                var fieldName = GetField(validationResult).Name;
                field.Name = fieldName;
                field.ModelName = fieldName;
                field.Domain = null;
                fieldDescriptors.Add(new FieldDescriptor {
                    Field = (IField) field.OriginalObject,
                    MetaInfo = metaInfo
                });
            }

            // The output goes into the feature dataset when the path names one, otherwise into the
            // workspace. Selected rows are used only when selection is allowed, requested and
            // present.
            var modifyTableParameters = new ModifyTableParameters {
                InputTable = (ITable) inputTableParam.GpParameter.Table,
                OutputDatasetName = outputGpParameter.DatasetName.Name,
                OutputDatasetAlias =
                    ((XtStringValueParameter) parameters[OutputDatasetAliasParamName]).Value,
                DatasetType = datasetType,
                OutputStorage = (object) outputGpParameter.FeatureDataset ?? outputGpParameter.Workspace,
                OutputSpatialReference =
                    ((XtCoordinateSystemParameter) parameters[OuputDatasetSpatialReferenceParamName]).Value,
                Fields = (IFields) fields.Bridge.OriginalObject,
                FieldDescriptors = fieldDescriptors.ToArray(),
                UseSelectedItems =
                    inputTableParam.CanUseSelectedObjects(gpEnvManager) &&
                    inputTableParam.UseSelectedObjects && inputTableParam.HasSelectedObjects,
                ConfigurationKeyword = ((XtCollectionParameter) parameters[OuputDatasetConfigurationKeywordParamName]).Value,
                CopySubtypes = ((XtBooleanValueParameter) parameters[CopySubtypesParamName]).Value,
                CopyDomains = ((XtBooleanValueParameter) parameters[CopyDomainsParamName]).Value,
                CopyAttachments = ((XtBooleanValueParameter) parameters[CopyAttachmentsParamName]).Value
            };
            var executor = new RestructureTableExecutor(modifyTableParameters);
            // The table returned by the executor is checked so an unknown coordinate system
            // produces a warning.
            CheckSpatialReference(executor.Execute(tracker.TrackCancel, gpMessages), gpMessages);
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Returns an empty sequence when no schema is set, its path is blank, or loading or
        /// default-value normalization throws. Otherwise it returns the loaded array with defaults
        /// adjusted by UpdateDefaultValue.
        /// </summary>
        public static IEnumerable<IXtField> GetFields(IXtParameters parameters) {
            var schemaParam = (XtFileParameter) parameters[SchemaParamName];
            if (schemaParam.IsEmpty) {
                return Enumerable.Empty<IXtField>();
            }
            var fieldsFilePath = schemaParam.FullName;
            if (string.IsNullOrWhiteSpace(fieldsFilePath)) {
                return Enumerable.Empty<IXtField>();
            }
            try {
                var fields = DatasetDescriptor.LoadFromXMLFile(fieldsFilePath).Fields;
                for (var i = 0; i < fields.Length; i++) {
                    UpdateDefaultValue(fields[i]);
                }
                return fields;
            } catch {
                return Enumerable.Empty<IXtField>();
            }
        }

        /// <summary>
        /// OID and Geometry fields keep the schema field itself, and other types take the
        /// validator's ValidField. Either way the result is tagged as copying values from the
        /// source field under its original name. Example: if validation turns field A into B, B is
        /// returned with SourceFieldName A.
        /// </summary>
        public static IXtField GetField(XtFieldValidationResult validationResult) {
            var field = validationResult.OriginalField;
            var isAsIs = asIsFieldTypes.Contains(field.Type);
            var newField = isAsIs ? field : validationResult.ValidField;
            new FieldMetaInfo {
                ValueSource = FieldValueSourceType.Field,
                SourceFieldName = field.Name
            }.ApplyToField(newField);
            return newField;
        }

        /// <summary>
        /// Only schema-type keywords are offered. The list is rebuilt only when the comma-joined
        /// names differ from the current values, and the previous choice is restored if it is still
        /// present. No keywords disables and clears the parameter. With no workspace it is cleared
        /// but left enabled.
        /// </summary>
        public static void UpdateConfigurationKeywords(XtDatasetParameter outputTableParam,
                XtCollectionParameter keywordParam) {
            var workspace = outputTableParam == null ? null : outputTableParam.Workspace;
            if (workspace != null) {
                var keywordNames = outputTableParam.Workspace.ConfigurationKeywords
                    .Where(x => x.Type == XtWorkspaceConfiguartionKeywordType.Schema).Select(x => x.Name).ToList();
                if (string.Join(",", keywordNames) != string.Join(",", keywordParam.Values)) {
                    var oldKeyword = keywordParam.Value;
                    keywordParam.Clear();
                    keywordParam.AddValues(keywordNames);
                    if (keywordParam.Values.Contains(oldKeyword)) {
                        keywordParam.Value = oldKeyword;
                    }
                }
                keywordParam.Enabled = keywordParam.Values.Any();
                if (!keywordParam.Enabled) {
                    keywordParam.Value = string.Empty;
                }
            } else {
                keywordParam.Clear();
                keywordParam.Value = string.Empty;
                keywordParam.Enabled = true;
            }
        }

        /// <summary>
        /// Warns only when the output is a geodataset whose spatial reference is an unknown
        /// coordinate system and a message sink exists; plain tables pass silently.
        /// </summary>
        public static void CheckSpatialReference(ESRI.ArcGIS.Geodatabase.ITable outputTable,
            IGPMessages gpMessages) {
            var geoDataset = outputTable as IGeoDataset;
            ISpatialReference spatialReference;
            if (outputTable is IGeoDataset) {
                spatialReference = geoDataset.SpatialReference;
            } else {
                spatialReference = null;
            }
            if (spatialReference is IUnknownCoordinateSystem && gpMessages != null) {
                gpMessages.AddWarning(Resources.Text36);
            }
        }

        /// <summary>
        /// A load failure adds an error, and an empty field list then ends validation quietly. The
        /// dataset-type checks run only when a caller passes datasetType; the call in
        /// ValidateParameterInternal passes none, so they are skipped there.
        /// </summary>
        public static void ValidateSchema(IXtValidationResult result, IXtParameter param,
                IXtParameters parameters, XtDatasetType? datasetType = null) {
            var schemaParam = (XtFileParameter) param;
            if (schemaParam.IsEmpty) return;
            var fieldsFilePath = schemaParam.FullName;
            if (string.IsNullOrWhiteSpace(fieldsFilePath)) return;
            IXtField[] fields = null;
            try {
                fields = DatasetDescriptor.LoadFromXMLFile(fieldsFilePath).Fields;
            } catch {
                result.AddError(Resources.LocalizedText3211, XtErrorType.Anyway);
            }
            if (fields == null || !fields.Any()) return;
            if (datasetType == XtDatasetType.FeatureClass && !fields.Any(f => f.Type == XtFieldType.Geometry)) {
                result.AddError(Resources.LocalizedString204, XtErrorType.Anyway);
                return;
            }
            var errors = new List<string>();
            var geometryField = fields.FirstOrDefault(f => f.Type == XtFieldType.Geometry);
            if (datasetType == XtDatasetType.Table && geometryField != null) {
                errors.Add(geometryField.Name + " " + Resources.LocalizedText3511);
            }
            // Unsupported field types are checked only once the output workspace is known. The
            // remaining supported fields must still be enough to create a dataset in that
            // workspace.
            var workspace = ((XtDatasetParameter) parameters[OutputDatasetParamName]).Workspace;
            if (workspace != null) {
                var supportedFieldTypes = workspace.GetSupportedFieldTypes();
                foreach (var field in fields) {
                    if (supportedFieldTypes.Contains(field.Type)) continue;
                    errors.Add(field.Name + " " + Resources.LocalizedText3511);
                }
                var fieldsClone = XtAoFactory.Instance.ConstructXtFields();
                foreach (var field in fields.Where(field => supportedFieldTypes.Contains(field.Type))) {
                    fieldsClone.Add(field);
                }
                if (!fieldsClone.IsEnoughFieldsToCreateNewDataset(workspace)) {
                    result.AddError(Resources.LocalizedString214, XtErrorType.Anyway);
                }
            }
            // Field-level messages become errors only if an error is already present; otherwise
            // they are warnings and do not block the tool on their own.
            foreach (var error in errors) {
                if (result.HasErrors) {
                    result.AddError(error, XtErrorType.Anyway);
                } else {
                    result.AddWarning(error, XtWarningType.Anyway);
                }
            }
        }

        /// <summary>
        /// Returns a message describing the first problem found, or an empty string when the output
        /// is empty or acceptable. Writing over the input is refused first.
        /// </summary>
        private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters) {
            var outputTableParam = (XtDatasetParameter) param;
            if (outputTableParam == null || outputTableParam.IsEmpty) return string.Empty;
            var inputTableParam = (XtTableViewParameter) parameters[InputDatasetParamName];
            if (inputTableParam != null && !inputTableParam.IsEmpty &&
                !XtGpUtilities.ValidateInputNotOutput(inputTableParam, param)) {
                return Resources.LocalizedText209;
            }
            var orderFields = GetFields(parameters);
            var necessaryDatasetType = XtDatasetType.FeatureClass;
            // Materialized once so the two Any calls do not enumerate the result twice.
            var xtFields = orderFields as IXtField[] ?? orderFields.ToArray();
            if (xtFields.Any()) {
                necessaryDatasetType = xtFields.Any(f => f.Type == XtFieldType.Geometry)
                    ? XtDatasetType.FeatureClass
                    : XtDatasetType.Table;
            } else if (inputTableParam != null) {
                var datasetType = inputTableParam.DatasetType;
                // Without schema fields the input's type decides, and FeatureClass is the fallback
                // when that is unknown, as it is when there is no input at all.
                necessaryDatasetType = datasetType ?? XtDatasetType.FeatureClass;
            }
            switch (necessaryDatasetType) {
                case XtDatasetType.Table:
                    string str;
                    ESRI.ArcGIS.Geodatabase.IWorkspace ptrOutputWorkspace;
                    IFeatureDataset ptrOutFeatureDataset;
                    XtGpUtilities.ParseTableOrFeatureClassPath(outputTableParam.ValueAsText, out str,
                        out ptrOutputWorkspace, out ptrOutFeatureDataset, null);
                    // A plain table is refused inside a feature dataset; otherwise its name is
                    // checked against table naming rules.
                    if (ptrOutFeatureDataset != null) {
                        return Resources.LocalizedString182;
                    }
                    if (!XtGpUtilities.CheckTableName(outputTableParam)) {
                        return string.Format(Resources.LocalizedString324, param.ValueAsText);
                    }
                    break;
                case XtDatasetType.FeatureClass:
                    if (!XtGpUtilities.CheckFeatureClassName(outputTableParam)) {
                        return string.Format(Resources.LocalizedString324, param.ValueAsText);
                    }
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// An empty-string default on any non-text field becomes null. Short and Long defaults are
        /// converted to Int32. Examples: "" on a Double field becomes null; "15" on a Short field
        /// becomes 15; "abc" on a Long field makes Convert throw, which GetFields catches and
        /// treats as no schema. An empty string on a Text field is kept.
        /// </summary>
        private static void UpdateDefaultValue(IXtField field) {
            var value = field.DefaultValue;
            if (value != null) {
                var toField = field.Type;
                var fromAsString = value as string;
                if (fromAsString != null && string.IsNullOrEmpty(fromAsString) && toField != XtFieldType.Text) {
                    value = null;
                } else if (toField == XtFieldType.Short || toField == XtFieldType.Long) {
                    value = Convert.ToInt32(value);
                }
            }
            field.DefaultValue = value;
        }

        #endregion
    }
}
