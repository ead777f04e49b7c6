/*
 * A geoprocessing tool that removes chosen fields from a table. It declares three parameters: an
 * input table, a field list and a derived output table. The field list and output both depend on
 * the input. Validation checks only the input table, and UpdateParameters predicts the output
 * schema as the input fields minus the chosen ones. Execute hands the table and field names to
 * DropMultipleFieldsExecutor and reports its failures and any shortfall as warnings, not errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;

using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
    internal class XtDropFieldsTool : XtBaseTool
    {
        #region Constants

        protected const string InputTableParamName = "in_table";
        protected const string FieldsParamName = "fields";
        protected const string OutputTableParamName = "out_table";

        #endregion

        #region Constructor

        public XtDropFieldsTool()
            : base(global::IxdaVan.StringLookup.Decrypt("", 61029), Resources.LocalizedText313) { }

        #endregion

        #region Protected overrides

        /// <summary>
        /// Starts as true and is reused across calls, so a call whose workspace lookup throws
        /// returns whatever the last successful call decided.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Background execution is refused while an edit session is in progress, or when the
        /// input's workspace is a personal geodatabase or a shapefile folder; any other workspace
        /// allows it.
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

                // Any failure here, such as a missing parameter, a null table or a table that is
                // not an IDataset, throws and lands in the empty catch below.
                var inputWorkspace = (((XtTableViewParameter)parameters[InputTableParamName]).GpParameter.Table.AttributeTable as IDataset).Workspace;
                _canBeExecutedInBackground = !inputWorkspace.IsPersonalGdbWorkspace() && !inputWorkspace.IsShapefileWorkspace();
            }
            catch // if the input workspace type can't be determined, keep the previous value
            {
            }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            XtTableViewParameter inputTableParameter = new XtTableViewParameter(Name, InputTableParamName, XtParameterType.Required, XtParameterDirection.Input, false);

            // Type filters are added for ten field types; the last filter is a predicate that
            // drops fields marked Required.
            XtFieldsParameter fieldsParameter = new XtFieldsParameter(Name, FieldsParamName, XtParameterType.Required, XtParameterDirection.Input);
            fieldsParameter.AddFilter(XtFieldType.SmallInteger);
            fieldsParameter.AddFilter(XtFieldType.Integer);
            fieldsParameter.AddFilter(XtFieldType.Float);
            fieldsParameter.AddFilter(XtFieldType.Double);
            fieldsParameter.AddFilter(XtFieldType.String);
            fieldsParameter.AddFilter(XtFieldType.Date);
            fieldsParameter.AddFilter(XtFieldType.Blob);
            fieldsParameter.AddFilter(XtFieldType.GUID);
            fieldsParameter.AddFilter(XtFieldType.Raster);
            fieldsParameter.AddFilter(XtFieldType.XML);
            fieldsParameter.AddFilter(f => !f.Required); // filter out required fields, i.e. OID/ShapeField

            XtTableViewParameter outputTableParameter = new XtTableViewParameter(Name, OutputTableParamName, XtParameterType.Derived, XtParameterDirection.Output, false);
            // CloneDependency makes the output schema start from the dependent input table;
            // UpdateParameters then supplies the surviving fields through AdditionalFields.
            outputTableParameter.GpParameterEdit.Schema = new GPTableSchema { CloneDependency = true, FieldsRule = (esriGPSchemaFieldsType)5 };
            
            // The field list and the output both take the input table as their dependency, so they
            // are tied to whatever table is currently chosen.
            fieldsParameter.AddDependency(inputTableParameter);
            outputTableParameter.AddDependency(inputTableParameter);

            XtParameters parameters = new XtParameters();
            parameters.Add(inputTableParameter);
            parameters.Add(fieldsParameter);
            parameters.Add(outputTableParameter);

            return parameters;
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // 1. Validate InputTable parameter

            bool isTableParameter = string.Equals(param.Name, InputTableParamName, StringComparison.OrdinalIgnoreCase);

            // Only the input table parameter is checked, and it is skipped once a critical error
            // is already recorded. ValidateInputTable returns null when it finds no problem, or
            // the message of the first failed check.
            if (isTableParameter && !result.HasError(XtErrorType.Critical))
            {
                result.AddError(ValidateInputTable(param, invokedFromGpTool), XtErrorType.TableInvalid);
            }

            return result;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            XtTableViewParameter inputParameter = (XtTableViewParameter)parameters[InputTableParamName];
            XtFieldsParameter fieldsParameter = (XtFieldsParameter)parameters[FieldsParamName];

            // Nothing is updated when the output has no table schema or the input has no
            // underlying IFields yet.
            IGPTableSchema schema = ((XtTableViewParameter)parameters[OutputTableParamName]).GpParameter3.Schema as IGPTableSchema;
            if (schema == null)
            {
                return;
            }

            IFields inputFields;
            if (inputParameter.Fields == null || (inputFields = inputParameter.Fields.Bridge.OriginalObject as IFields) == null)
            {
                return;
            }

            // Names are compared case-insensitively. For example, with input fields OBJECTID, NAME
            // and AREA and "name" selected, the schema receives clones of OBJECTID and AREA.
            HashSet<string> deletingFieldNames = new HashSet<string>(((XtFieldsBasedParameter<SoldeVikGPFieldsListParameter>)fieldsParameter).GpParameter.SelectedFields.Select(f => f.Name), StringComparer.OrdinalIgnoreCase);
            
            IFieldsEdit fieldsEdit = new FieldsClass();
            foreach (IField field in inputFields.AsEnumerable())
            {
                if (!deletingFieldNames.Contains(field.Name))
                {
                    fieldsEdit.AddField(GpUtils.CloneField(field));
                }
            }
            
            // When every field would be removed, AdditionalFields is set to null rather than to an
            // empty field set.
            schema.AdditionalFields = (fieldsEdit.FieldCount > 0 ? fieldsEdit : null);
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtTableViewParameter inputParam = (XtTableViewParameter)parameters[InputTableParamName];
            IAttributeTable inputTable = inputParam.GpParameter.Table;
            // The parameter's table may already be an ITable; otherwise its AttributeTable is
            // used, and a null table stays null.
            ITable inputTableAsTable = (inputTable is ITable) ? (ITable)inputTable : (inputTable == null ? null : inputTable.AttributeTable);

            List<string> fields = ((SoldeVikGPFieldsListParameter)parameters[FieldsParamName].GpParameter).SelectedFields.Select(f => f.Name).ToList();

            global::IxdaVan.ParameterStatistics.WriteTableViewInput(inputParam, Name);

            DropMultipleFieldsExecutor executor = new DropMultipleFieldsExecutor();
            try
            {
                executor.Table = inputTableAsTable;
                executor.Fields = fields.AsReadOnly();

                executor.Execute(tracker != null ? tracker.TrackCancel : null);
            }
            catch (SoldeVikAggregateException agEx)
            {
                foreach (Exception ex in agEx.Flatten().InnerExceptions)
                {
                    if (string.IsNullOrEmpty(ex.Message))
                    {
                        continue;
                    }

                    ReportWarningMessage(ex.Message, gpMessages);
                }
            }

            // Print a warning message if some fields are not deleted         
            if (executor.DeletedFieldCount < fields.Count)
            {
                ReportWarningMessage(string.Format(Resources.LocalizedText237, executor.DeletedFieldCount, fields.Count), gpMessages);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// The checks run in a fixed order, and the first one that fails supplies the message. An
        /// empty parameter or a missing table yields null, so no error is reported for it.
        /// </summary>
        private string ValidateInputTable(IXtParameter inputTableParam, bool invokedFromGpTool)
        {
            XtTableViewParameter inputTableParameter = (XtTableViewParameter)inputTableParam;
            if (inputTableParameter.IsEmpty)
            {
                return null;
            }

            IXtTable table = inputTableParameter.Table;
            if (table == null)
            {
                return null;
            }

            ITable nativeInputTable = null;
            IDataset nativeDataset = null;

            // When called from the geoprocessing tool, no native table is resolved. That skips the
            // read-only, editing, delete-permission, deletable-field and lock checks, leaving only
            // the field-count check.
            if (!invokedFromGpTool)
            {
                var attributeTable = inputTableParameter.GpParameter.Table;
                nativeInputTable = attributeTable?.AttributeTable;
                nativeDataset = nativeInputTable as IDataset;
            }

            if (!invokedFromGpTool)
            {
                if (nativeInputTable == null)
                {
                    return Resources.LocalizedString062;
                }
            }

            // If we have a native dataset, run simple validation on the dataset
            if (nativeDataset != null)
            {
                if (nativeDataset.IsReadOnly())
                {
                    return Resources.ResourceText083;
                }

                if (nativeDataset.IsBeingEdited())
                {
                    return Resources.LocalizedText045;
                }
             
                // The delete-permission check applies only when the workspace can report it; if
                // TryGetCanDeleteField returns false, this check is skipped.
                if (nativeDataset.Workspace.TryGetCanDeleteField(out bool canDeleteFields))
                {
                    if (!canDeleteFields)
                    {
                        return Resources.LocalizedText217;
                    }
                }
            }

            IXtFields fields = inputTableParameter.Fields;
            if (fields == null || fields.Count <= 0)
            {
                return Resources.LocalizedString152;
            }

            // A table can have fields yet none that may be dropped, so this check is separate from
            // the empty-field check above.
            if (nativeInputTable != null && !nativeInputTable.HasDeletableFields())
            {
                return Resources.LocalizedText227;
            }

            if (nativeDataset != null && nativeDataset.HasMultipleLocks())
            {
                return Resources.LocalizedText489;
            }

            return null;
        }

        #endregion
    }
}
