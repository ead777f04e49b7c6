/*
 * Exports the attribute rows of a layer or standalone table to a spreadsheet file as a
 * geoprocessing-style tool. ConstructParameters builds seven parameters: a table, an output file,
 * the fields to export, and four boolean options. UpdateParameters keeps them in step with the
 * chosen table, enabling the domain and relate options only when the table can use them and adding
 * the spreadsheet extension to a bare file name. ValidateParameterInternal checks each parameter
 * by its key, and Execute resolves the underlying attribute table, records statistics and hands
 * every setting to ExportAttributesToExcelFileExecutor. SaveParametersState and
 * LoadParametersState copy the four option values to and from the tool's properties, so the
 * options carry over between runs.
 */
using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.Executors;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Registered in the Components customization group with IsHidden set; the base constructor
    /// receives the tool name and a localized resource text.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtTable2ExcelTool : XtBaseTool
    {
        /// <summary>
        /// Every key is resolved once, when the type is initialized. The same field must be used to
        /// build a parameter and to look it up again, because parameters are found by key
        /// throughout.
        /// </summary>
        private static readonly string ToolNameText = StringLookup.Decrypt("", 57394);
        private static readonly string TableParamKey = StringLookup.Decrypt("", 59386);
        private static readonly string OutFileParamKey = StringLookup.Decrypt("", 63301);
        private static readonly string FieldsParamKey = StringLookup.Decrypt("", 63170);
        private static readonly string DomainDescriptionsParamKey = StringLookup.Decrypt("", 57520);
        private static readonly string FieldAliasesParamKey = StringLookup.Decrypt("", 63705);
        private static readonly string ExportRelatesParamKey = StringLookup.Decrypt("", 61635);
        private static readonly string OpenFileParamKey = StringLookup.Decrypt("", 59602);
        /// <summary>
        /// Used as the output's desired extension, as its file filter, and as the extension added
        /// by UpdateParameters when a name has none.
        /// </summary>
        private static readonly string ExcelExtension = StringLookup.Decrypt("", 57424);

        public XtTable2ExcelTool()
            : base(ToolNameText, Resources.LocalizedText313)
        {
        }

        /// <summary>
        /// The tool is never offered for background execution, whatever the parameters hold.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            return false;
        }

        public override IXtParameters ConstructParameters()
        {
            var tableParam = new XtTableViewParameter(Name, TableParamKey, XtParameterType.Required,
                                                     XtParameterDirection.Input, false);

            var outFileParam = new XtFileParameter(Name, OutFileParamKey, XtParameterType.Required,
                                                   XtParameterDirection.Output) {AppendAllFilesFilter = true, DesiredExtension = ExcelExtension};
            // Ties the output to the table, so UpdateParameters can generate a default output
            // value from the chosen table.
            outFileParam.AddDependency(tableParam, false);
            outFileParam.AddFilter(Resources.ResourceText24, new[] {ExcelExtension});

            var fieldsParam = new XtFieldsParameter(Name, FieldsParamKey, XtParameterType.Required, XtParameterDirection.Input);
            // Walks every esriFieldType and adds a filter only for the types the attribute export
            // executor reports as supported, so the field list is limited to exportable types.
            foreach (esriFieldType fieldType in Enum.GetValues(typeof (esriFieldType)))
            {
                if (ExportAttributesToFileExecutor.IsFieldTypeSupported(fieldType))
                {
                    fieldsParam.AddFilter(XtFieldUtils.ToXtFieldType(fieldType));
                }
            }
            // Makes the field list follow the chosen table, as the output file does.
            fieldsParam.AddDependency(tableParam, false);

            // The domain, alias and relate options start as false; the open-file option below gets
            // no value here, and LoadParametersState later assigns it from OpenFile.
            var domainParam = new XtBooleanValueParameter(Name,
                                    DomainDescriptionsParamKey, XtParameterType.Optional,
                                    XtParameterDirection.Input) { Value = false };

            var fieldAliasParam = new XtBooleanValueParameter(Name,
                                    FieldAliasesParamKey, XtParameterType.Optional,
                                    XtParameterDirection.Input) { Value = false };

            var addRelatesParam = new XtBooleanValueParameter(Name,
                                    ExportRelatesParamKey, XtParameterType.Optional,
                                    XtParameterDirection.Input) { Value = false };

            var openFileParam = new XtBooleanValueParameter(Name,
                                    OpenFileParamKey, XtParameterType.Optional,
                                    XtParameterDirection.Input);

            return new XtParameters
                {
                    tableParam, outFileParam, fieldsParam, domainParam, fieldAliasParam, addRelatesParam, openFileParam
                };
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, then the default output name and extension are set
            // before the options are enabled or disabled.
            base.UpdateParameters(parameters, gpEnvManager);

            var tableParam = (XtTableViewParameter)parameters[TableParamKey];
            var fileParam = (IXtFileParameter)parameters[OutFileParamKey];

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name,
                                                     fileParam, tableParam, false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(fileParam, XtDatasetType.Table);

            // Three states: null when no table is chosen or it has no fields, which leaves the
            // option enabled; true when the table has subtypes; otherwise true only if some field
            // has a coded value domain with at least one code. A table whose only domains are
            // range domains gives false, so the option is disabled and cleared.
            bool? exportDomains = null;
            if (!tableParam.IsEmpty)
            {
                if (tableParam.HasSubtypes)
                {
                    exportDomains = true;
                }
                else
                {
                    var fields = tableParam.Fields;
                    if (fields != null && fields.Count > 0)
                    {
                        // OfType keeps only coded value domains, so fields with no domain or
                        // another kind of domain drop out.
                        var domains = (from f in (IXtFields)fields select f.Domain).OfType<XtCodedValueDomain>();
                        exportDomains = domains.Any(d => d != null && d.Count > 0);
                    }
                }                
            }
            var exportDomainsParam = parameters.Get<IXtBooleanParameter>(DomainDescriptionsParamKey);
            ((IXtParameter)exportDomainsParam).Enabled = exportDomains ?? true;
            // A disabled option is forced to false, because Execute reads Value directly and would
            // otherwise still export descriptions set before the table changed.
            if (!((IXtParameter)exportDomainsParam).Enabled)
            {
                exportDomainsParam.Value = false;
            }

            var oTable = tableParam.GpParameter.Table;
            // The option stays enabled while no table is chosen or its Table object is null.
            // Otherwise it needs relates or related classes. The short-circuit order also guards
            // oTable.AttributeTable from being read when oTable is null.
            bool enableRelates = tableParam.IsEmpty || oTable == null
                                || (oTable is IRelationshipClassCollection
                                    && RelationshipUtilities.GetRelates((IRelationshipClassCollection)oTable).Any())
                                || (oTable.AttributeTable is IObjectClass
                                    && RelationshipUtilities.GetRelatedClasses((IObjectClass)oTable.AttributeTable).Any());
            var exportRelatesParam = parameters.Get<IXtBooleanParameter>(ExportRelatesParamKey);
            ((IXtParameter) exportRelatesParam).Enabled = enableRelates;
            // As with domains, a disabled relate option is reset so Execute never exports relates
            // the table cannot supply.
            if (!((IXtParameter) exportRelatesParam).Enabled)
            {
                exportRelatesParam.Value = false;
            }

            ((IXtParameter) parameters[OpenFileParamKey]).Enabled =
                ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled();

            // A name without an extension gets the spreadsheet extension, so a folder path plus
            // "rows" becomes "rows" with that extension. A name such as report.txt keeps its
            // extension. A path that ChangeExtension rejects with ArgumentException is left as
            // typed.
            string fullName = fileParam.FullName;
            if (!String.IsNullOrWhiteSpace(fullName))
            {
                var ext = GetFileExtension(fullName);
                if (ext == null)
                {
                    try
                    {
                        fileParam.FullName = Path.ChangeExtension(fullName, ExcelExtension);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns the extension without its dot, or null when there is none or the path is
        /// rejected: "a.csv" gives "csv", "a" gives null, and "a." gives null because GetExtension
        /// returns an empty string.
        /// </summary>
        private static string GetFileExtension(string fileName)
        {
            try
            {
                var ext = Path.GetExtension(fileName);
                if (!String.IsNullOrEmpty(ext))
                {
                    return ext.TrimStart('.');
                }
            }
            catch (ArgumentException)
            {
            }
            return null;
        }

        /// <summary>
        /// Checks only the table, output file and fields; any other parameter returns the result
        /// unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            string paramName = param.Name;
            if (paramName == TableParamKey)
            {
                // Skipped for an empty table or one already marked with an unexpected error. A
                // table with no fields is an error, while a table with no records only draws a
                // warning.
                if (!param.IsEmpty && !result.HasError(XtErrorType.Unexpected))
                {
                    var tableParam = (XtTableViewParameter) param;
                    var fields = tableParam.Fields;
                    if (fields == null || fields.Count <= 0)
                    {
                        result.AddError(Resources.LocalizedString152);
                    }
                    XtParameterValidator.WarnIfNoRecords(result, tableParam);
                }
            }
            else if (paramName == OutFileParamKey)
            {
                var outFileParam = (XtFileParameter) param;
                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outFileParam);

                // The existing-file notice is raised only outside a geoprocessing tool call and
                // follows the runner's overwrite setting.
                if (!invokedFromGpTool)
                {
                    XtParameterValidator.NotifyIfDatasetExists(result, outFileParam,
                                                               XtSingleton<GpToolRunner>.Instance.
                                                                   OverwriteOutput);
                }
            }
            else if (paramName == FieldsParamKey)
            {
                // With no selected fields the limit is not checked. If the executor's limit were
                // 100 and 120 fields were selected, the error would show 100 through the format
                // string.
                int selFieldCount = ((IXtFieldsParameter) param).SelectedFields.Count();
                if (selFieldCount > 0)
                {
                    int maxColumnCount = ExportAttributesToExcelFileExecutor.GetMaxColumnCount();
                    if (selFieldCount > maxColumnCount)
                    {
                        result.AddError(String.Format(Resources.LocalizedString416, maxColumnCount));
                    }
                }
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var tableParam = (XtTableViewParameter) parameters[TableParamKey];

            // The layer's object is tried first and the standalone table only if that yields no
            // IAttributeTable. If neither does, the data source receives null.
            IAttributeTable attrTable = null;
            var layer = tableParam.Layer;
            if (layer != null)
            {
                attrTable = layer.OriginalObject as IAttributeTable;
            }
            if (attrTable == null)
            {
                var standaloneTable = tableParam.StandaloneTable;
                if (standaloneTable != null)
                {
                    attrTable = standaloneTable.OriginalObject as IAttributeTable;
                }
            }

            var xtFields = parameters.Get<IXtFieldsParameter>(FieldsParamKey).SelectedFields;
            // A null selection gives a null field list, and the statistics then record a count of
            // 0.
            var exportFields = xtFields == null ? null : xtFields.Select(f => f.Name).ToList();

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.FieldsCount, exportFields != null ? exportFields.Count : 0);

            // The selection is used only when the environment allows it and the table actually has
            // selected objects; otherwise all rows are exported.
            bool useSelected = tableParam.CanUseSelectedObjects(gpEnvManager) && tableParam.HasSelectedObjects;

            ParameterStatistics.WriteTableViewInput(tableParam, Name);
            ParameterStatistics.WriteTableViewCount(tableParam, Name, useSelected);

            var outFileParam = parameters.Get<IXtFileParameter>(OutFileParamKey);
            var fileName = outFileParam.FullName;
            var gpValue = outFileParam.GpParameter.GpValue;

            // Each option value is recorded in the statistics registry before the export runs,
            // whatever the export's outcome.
            var exportDomainParam = parameters.Get<IXtBooleanParameter>(DomainDescriptionsParamKey);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ExportDomainSubtypeDescriptions, exportDomainParam.Value);
            var exportFieldAliasParam = parameters.Get<IXtBooleanParameter>(FieldAliasesParamKey);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ExportFieldAliases, exportFieldAliasParam.Value);
            var exportRelateParam = parameters.Get<IXtBooleanParameter>(ExportRelatesParamKey);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ExportRelates, exportRelateParam.Value);
            var openFileParam = (XtBooleanValueParameter) parameters[OpenFileParamKey];
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.OpenAfterExecution, openFileParam.Value);

            // OpenAfterCreation needs the option to be both enabled and true, so a stored true
            // value does nothing when UpdateParameters disabled it after the executor's
            // installed-version check.
            var exporter = new ExportAttributesToExcelFileExecutor
                {
                    DataSource = new ExportAttributesDataSource(attrTable) {FieldsToExport = exportFields, UseSelectionIfAny = useSelected},
                    FileName = fileName,
                    SourceName = tableParam.DatasetName,
                    OpenAfterCreation = openFileParam.Enabled && openFileParam.Value,
                    DomainAndSubtypeDescriptions = exportDomainParam.Value,
                    ExportFieldAliases = exportFieldAliasParam.Value,
                    ExportRelatedTables = exportRelateParam.Value
                };

            // A missing tracker passes null as the cancel handle.
            exporter.Execute(tracker?.TrackCancel);
        }

        /// <summary>
        /// These three options are filled by SaveParametersState and written back to their
        /// parameters by LoadParametersState.
        /// </summary>
        [XtCustomizableProperty(false)]
        public bool ExportDomainDescriptions { get; set; }

        [XtCustomizableProperty(false)]
        public bool ExportFieldAliases { get; set; }

        [XtCustomizableProperty(false)]
        public bool ExportRelates { get; set; }

        /// <summary>
        /// Its setter is private, so within this class only SaveParametersState changes it.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool OpenFile { get; private set; }

        public override void SaveParametersState(IXtParameters parameters)
        {
            // Base state is saved first, then the four option values are copied from their
            // parameters into the properties.
            base.SaveParametersState(parameters);

            var exportDomainsParam = (XtBooleanValueParameter) parameters[DomainDescriptionsParamKey];
            var exportFieldAliasesParam = (XtBooleanValueParameter) parameters[FieldAliasesParamKey];
            var exportRelatesParam = (XtBooleanValueParameter)parameters[ExportRelatesParamKey];
            var openFileParam = (XtBooleanValueParameter) parameters[OpenFileParamKey];

            ExportDomainDescriptions = exportDomainsParam.Value;
            ExportFieldAliases = exportFieldAliasesParam.Value;
            ExportRelates = exportRelatesParam.Value;
            OpenFile = openFileParam.Value;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            // Base state is loaded first, then the four option values are copied from the
            // properties back into their parameters.
            base.LoadParametersState(parameters);

            var exportDomainsParam = (XtBooleanValueParameter) parameters[DomainDescriptionsParamKey];
            var exportFieldAliasesParam = (XtBooleanValueParameter) parameters[FieldAliasesParamKey];
            var exportRelatesParam = (XtBooleanValueParameter)parameters[ExportRelatesParamKey];
            var openFileParam = (XtBooleanValueParameter) parameters[OpenFileParamKey];

            exportDomainsParam.Value = ExportDomainDescriptions;
            exportFieldAliasesParam.Value = ExportFieldAliases;
            exportRelatesParam.Value = ExportRelates;
            openFileParam.Value = OpenFile;
        }

        /// <summary>
        /// Public snake_case name constants; the members shown above look parameters up through the
        /// key fields, not through these.
        /// </summary>
        public static class ParameterNames
        {
            public const String InTableName = "in_table";
            public const String OutFileName = "out_file";
            public const String FieldsName = "fields";
            public const String DomainDescriptionsName = "domain_descriptions";
            public const String FieldAliasesName = "field_aliases";
            public const String ExportRelatesName = "export_relates";
            public const String OpenFileName = "open_file";
        }
    }
}
