/*
 * Exports the rows of a table view or standalone table to a delimited text file whose default
 * extension is .csv. ConstructParameters builds the input, output, field, delimiter and option
 * parameters and their dependencies. UpdateParameters and ValidateParameterInternal then keep them
 * consistent while the user edits. Execute resolves the source table, the selected fields, the
 * selection use and the delimiter text, records usage statistics, and hands everything to a
 * DelimitedTextExporter. LoadParametersState and SaveParametersState copy option values between
 * the parameters and the hidden customizable properties so that choices carry over between runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using BriteTra.Executors;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Registered in the components group of customizable tools, which is what lets the properties
    /// marked with XtCustomizableProperty below hold persisted settings.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    public sealed class XtTable2FileTool : XtBaseTool
    {
        /// <summary>
        /// Keys used both to build the parameters and to look them up again by name in every other
        /// method, so a renamed key must change here only.
        /// </summary>
        public static class ParameterNames
        {
            public const string InputTable = "in_table";
            public const string OutputFile = "out_file";
            public const string Fields = "fields";
            public const string Delimiter = "delimiter";
            public const string CustomDelimiter = "custom_delimiter";
            public const string DomainSubtypeDescriptions = "domain_descriptions";
            public const string FieldAliases = "field_aliases";
            public const string OpenFile = "open_file";
        }

        /// <summary>
        /// Tool name passed to the default output path generator in UpdateParameters, so generated
        /// paths follow this name rather than the tool's own name.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "TableToText";

        /// <summary>
        /// Starts as true and keeps the last computed answer, which CanBeExecutedInBackground
        /// returns again if its lookup throws.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtTable2FileTool()
            : base("ExportAttributes", SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText313)
        {
        }

        /// <summary>
        /// Background execution is refused during an edit session or when the input table lives in
        /// a personal geodatabase workspace; otherwise it is allowed.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // Editing is checked first, so an edit session forces a foreground run even before
                // the table is inspected.
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return false;
                }

                // Casting and dereferencing the input parameter can throw when no table is chosen
                // yet; the empty catch then leaves the field at its previous value.
                var table = ((SoldeVikGPAttributeTableParameter)parameters[ParameterNames.InputTable].GpParameter).Table;
                _canBeExecutedInBackground = !((IDataset)table.AttributeTable).Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }
            // The field is never null in the code shown, so GetValueOrDefault only guards the
            // nullable type.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// The parameters are returned in a fixed order: table, output file, fields, delimiter,
        /// custom delimiter, then three boolean options that all default to false.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var tablePar = new XtTableViewParameter(Name, ParameterNames.InputTable,
                XtParameterType.Required, XtParameterDirection.Input, false);

            var outputFilePar = new XtFileParameter(Name, ParameterNames.OutputFile,
                XtParameterType.Required, XtParameterDirection.Output) { AppendAllFilesFilter = true, DesiredExtension = XtDatasetExtensionUtils.CsvExtension };
            outputFilePar.AddFilter(SoldeVik.IxdaVan.Tools.Properties.Resources.ResourceText28, new[] { XtDatasetExtensionUtils.CsvExtension });
            // The output file depends on the table so that UpdateParameters can derive a default
            // path from the chosen table.
            outputFilePar.AddDependency(tablePar);

            var fieldsPar = new XtFieldsParameter(Name, ParameterNames.Fields, XtParameterType.Required,
                XtParameterDirection.Input);
            // Only field types the exporter reports as supported are offered, mapped into the
            // tool's own field type values.
            fieldsPar.AddFilters(
                Enum.GetValues(typeof(esriFieldType)).OfType<esriFieldType>().
                    Where(ExportAttributesToFileExecutor.IsFieldTypeSupported).Select(x => XtFieldUtils.ToXtFieldType(x)));

            var delimiterPar = new XtEnumValueParameter<DelimiterType>(Name, ParameterNames.Delimiter,
                XtParameterType.Required, XtParameterDirection.Input);

            var customDelimiterPar = new XtStringValueParameter(Name, ParameterNames.CustomDelimiter,
                XtParameterType.Required, XtParameterDirection.Input);
            // Tied to the delimiter choice because UpdateParameters enables this parameter only
            // when Custom is selected.
            customDelimiterPar.AddDependency(delimiterPar);

            var domainDescriptionsPar = new XtBooleanValueParameter(Name, ParameterNames.DomainSubtypeDescriptions,
               XtParameterType.Optional, XtParameterDirection.Input)
               {
                   Value = false
               };

            var fieldAliasesPar = new XtBooleanValueParameter(Name, ParameterNames.FieldAliases,
                XtParameterType.Optional, XtParameterDirection.Input)
                {
                    Value = false
                };

            var openFilePar = new XtBooleanValueParameter(Name, ParameterNames.OpenFile,
                XtParameterType.Optional, XtParameterDirection.Input)
                {
                    Value = false
                };

            // The field list is filled from the chosen table, so it must refresh whenever the
            // table changes.
            fieldsPar.AddDependency(tablePar);

            var parameters = new XtParameters
            {
                tablePar,
                outputFilePar,
                fieldsPar,
                delimiterPar,
                customDelimiterPar,
                domainDescriptionsPar,
                fieldAliasesPar,
                openFilePar
            };

            return parameters;
        }

        /// <summary>
        /// Runs on each parameter change: regenerates the default output path and extension,
        /// decides whether the domain option applies, and toggles the custom delimiter.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var table = parameters.Get<XtTableViewParameter>(ParameterNames.InputTable);
            var outputFile = parameters.Get<XtFileParameter>(ParameterNames.OutputFile);
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? (object)gpEnvManager.AoRef : null,
                    ToolNameToGenerateDefaultPath, outputFile, table, false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(outputFile, XtDatasetType.Table);

            // Stays null when no table is chosen, which leaves the domain option enabled by the
            // fallback below.
            bool? exportDomains = null;
            if (!table.IsEmpty)
            {
                if (table.HasSubtypes)
                {
                    exportDomains = true;
                }
                else
                {
                    var fields = table.Fields;
                    if (fields != null)
                    {
                        // Without subtypes the option applies only if some field has a coded value
                        // domain with at least one code; range or empty domains leave it disabled.
                        exportDomains = fields.Select(f => f.Domain).OfType<XtCodedValueDomain>().Any(d => d != null && d.Count > 0);
                    }
                }
            }
            var exportDomainsPar = parameters.Get<IXtBooleanParameter>(ParameterNames.DomainSubtypeDescriptions);
            // Example: a table with subtypes gives true, one whose fields carry no coded domains
            // gives false, and an empty table gives null and therefore true.
            exportDomainsPar.Enabled = exportDomains.GetValueOrDefault(true);

            // A disabled option is also cleared so that a stale true value is not passed to
            // Execute.
            if (!exportDomainsPar.Enabled)
            {
                exportDomainsPar.Value = false;
            }

            var delimiterPar = parameters.Get<XtEnumValueParameter<DelimiterType>>(ParameterNames.Delimiter);
            var delimiter = delimiterPar.Value;
            parameters.Get<XtStringValueParameter>(ParameterNames.CustomDelimiter).Enabled =
                delimiter == DelimiterType.Custom;
        }

        /// <summary>
        /// Reads every parameter, writes statistics for fields count, input, row count, options,
        /// output and delimiter, stops with an error if the output exists and may not be
        /// overwritten, then runs the exporter synchronously.
        /// </summary>
        public override void Execute(IXtParameters parameters, Common.Converters.TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            IAttributeTable attributeTable = null;
            string sourceName = null;
            bool selection = false;

            // The table view layer is tried first; the standalone table is used only when the
            // layer is missing or is not an attribute table.
            var tableParameter = ((XtTableViewParameter)parameters[ParameterNames.InputTable]);
            var tableView = tableParameter.Layer;
            if (tableView != null)
            {
                attributeTable = tableView.OriginalObject as IAttributeTable;
                sourceName = tableView.Name;
                selection = tableView.HasSelection;
            }
            if (attributeTable == null)
            {
                var standaloneTable = tableParameter.StandaloneTable;
                if (standaloneTable != null)
                {
                    attributeTable = standaloneTable.OriginalObject as IAttributeTable;
                    sourceName = standaloneTable.Name;
                    selection = standaloneTable.HasSelection;
                }
            }

            var fieldsPar = parameters.Get<IXtFieldsParameter>(ParameterNames.Fields);
            // Only field names are passed on; a null selection becomes a null list and is counted
            // as zero fields.
            var fields = fieldsPar.SelectedFields == null ? null : fieldsPar.SelectedFields.Select(f => f.Name).ToList();
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.FieldsCount,
                fields != null ? fields.Count : 0);

            // Selected rows are exported only when the source has a selection and the parameter
            // allows selected objects under the current environment.
            var selectedOnly = selection && tableParameter.CanUseSelectedObjects(gpEnvManager);
            global::IxdaVan.ParameterStatistics.WriteTableViewInput(tableParameter, Name);
            global::IxdaVan.ParameterStatistics.WriteTableViewCount(tableParameter, Name, selectedOnly);

            var exportDomainsPar = (IXtBooleanParameter)parameters.Get<XtBooleanValueParameter>(ParameterNames.DomainSubtypeDescriptions);
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ExportDomainSubtypeDescriptions, exportDomainsPar.Value);

            var fieldAliasesPar = parameters.Get<IXtBooleanParameter>(ParameterNames.FieldAliases);
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ExportFieldAliases, fieldAliasesPar.Value);

            var customDelimiterPar = parameters.Get<XtStringValueParameter>(ParameterNames.CustomDelimiter);
            var outputFilePar = parameters.Get<XtFileParameter>(ParameterNames.OutputFile);
            string outputPath = outputFilePar.FullName;
            var outFileValue = outputFilePar.GpParameter.GpValue;
            global::IxdaVan.ParameterStatistics.WriteFileOutput(outputFilePar, Name);

            // Without an environment manager overwriting counts as allowed, so the check only
            // blocks when the environment forbids it.
            if (!XtGpUtilities.OverwriteDataset(outFileValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(String.Format(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedString344, outputPath), gpMessages);
                return;
            }

            var openFilePar = (XtBooleanValueParameter)parameters.Get<XtBooleanValueParameter>(ParameterNames.OpenFile);

            var delimiter = parameters.Get<XtEnumValueParameter<DelimiterType>>(ParameterNames.Delimiter).Value;
            string delimiterText;
            // Example: Custom uses the custom text as given, Semicolon is found in the dictionary
            // and gives ";", and a delimiter value absent from the dictionary gives ",".
            if (delimiter == DelimiterType.Custom)
            {
                delimiterText = customDelimiterPar.Value;
            }
            else if (DelimitersDictionary.TryGetValue(delimiter, out delimiterText))
            {
            }
            else
            {
                delimiterText = ",";
            }

            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.TextDelimiter, delimiter);

            // The data source carries the field list and selection flag, while the exporter
            // receives the file, delimiter, encoding and option flags.
            var executor = new global::IxdaVan.DelimitedTextExporter
            {
                TextEncoding = GetEncoding(this.TextEncoding),
                DataSource = new ExportAttributesDataSource(attributeTable)
                {
                    FieldsToExport = fields,
                    UseSelectionIfAny = selectedOnly
                },
                SourceName = sourceName,
                FileName = outputPath,
                OpenAfterCreation = openFilePar.Value,
                DomainAndSubtypeDescriptions = exportDomainsPar.Value,
                ExportFieldAliases = fieldAliasesPar.Value,
                Delimiter = delimiterText
            };
            // Passes the cancel tracker when one was supplied, otherwise null.
            executor.Execute(tracker == null ? null : tracker.TrackCancel);
        }

        /// <summary>
        /// Checks one parameter at a time by name and adds errors or warnings to the same result
        /// object, which it returns.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result,
            IXtParameter param,
            IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            var paramName = param.Name;

            if (paramName == ParameterNames.InputTable)
            {
                // Table checks are skipped once the result already holds an error, so a missing
                // table is not reported twice.
                if (!param.IsEmpty && !result.HasError(XtErrorType.Error))
                {
                    var tablePar = (XtTableViewParameter)param;
                    var fields = tablePar.Fields;

                    // A table without fields is an error because there would be no columns to
                    // write.
                    if (fields == null || fields.Count <= 0)
                    {
                        result.AddError(Properties.Resources.LocalizedString152, XtErrorType.Eop);
                    }

                    // An empty table only warns, so exporting zero rows is still allowed.
                    XtParameterValidator.WarnIfNoRecords(result, tablePar);
                }
            }
            else if (paramName == ParameterNames.OutputFile)
            {
                var outputFilePar = (XtFileParameter)param;

                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFilePar);

                // Outside a geoprocessing tool run the user is told when the file exists, using
                // the runner's overwrite setting.
                if (!invokedFromGpTool)
                    XtParameterValidator.NotifyIfDatasetExists(result, outputFilePar, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
            }
            else if (paramName == ParameterNames.CustomDelimiter)
            {
                var value = ((XtStringValueParameter)param).ValueAsText;
                // Example: a 51-character custom delimiter is rejected, while 50 characters or a
                // null value pass.
                if (value != null && value.Length > 50)
                    result.AddError(string.Format(Core.Properties.Resources.Error_DelimiterIsTooLong, value), XtErrorType.Eop);
            }

            return result;
        }

        /// <summary>
        /// Restores saved option values into the parameters after the base class has loaded its own
        /// state.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var delimiterPar = (XtEnumValueParameter<DelimiterType>)parameters[ParameterNames.Delimiter];
            delimiterPar.Value = Delimiter;
            ((XtStringValueParameter)parameters[ParameterNames.CustomDelimiter]).Value = CustomDelimiter;
            // Called after the saved delimiter and custom text are assigned, with Comma as the
            // value passed for reinitialization.
            delimiterPar.ReInitialize(null, DelimiterType.Comma);
            ((XtBooleanValueParameter)parameters[ParameterNames.DomainSubtypeDescriptions]).Value = ExportDomainDescriptions;
            ((XtBooleanValueParameter)parameters[ParameterNames.FieldAliases]).Value = ExportFieldAliases;
            ((XtBooleanValueParameter)parameters[ParameterNames.OpenFile]).Value = OpenFile;
        }

        /// <summary>
        /// Mirror of LoadParametersState: copies the current option values back into the properties
        /// below so they persist.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            Delimiter = ((XtEnumValueParameter<DelimiterType>)parameters[ParameterNames.Delimiter]).Value;
            CustomDelimiter = ((XtStringValueParameter)parameters[ParameterNames.CustomDelimiter]).Value;
            ExportDomainDescriptions = ((XtBooleanValueParameter)parameters[ParameterNames.DomainSubtypeDescriptions]).Value;
            ExportFieldAliases = ((XtBooleanValueParameter)parameters[ParameterNames.FieldAliases]).Value;
            OpenFile = ((XtBooleanValueParameter)parameters[ParameterNames.OpenFile]).Value;
        }

        /// <summary>
        /// These hidden properties hold the state that Save and Load transfer, and their attribute
        /// values are the defaults.
        /// </summary>
        [XtCustomizableProperty(null, IsHidden = true)]
        public string CustomDelimiter { get; set; }

        [XtCustomizableProperty(DelimiterType.Comma, IsHidden = true)]
        public DelimiterType Delimiter { get; set; }

        [XtCustomizableProperty(false, IsHidden = true)]
        public bool ExportDomainDescriptions { get; set; }

        [XtCustomizableProperty(false, IsHidden = true)]
        public bool ExportFieldAliases { get; set; }

        [XtCustomizableProperty(false, IsHidden = true)]
        public bool OpenFile { get; set; }

        /// <summary>
        /// Unlike the other properties this one is visible and is read only by Execute, which
        /// converts it through GetEncoding.
        /// </summary>
        [XtCustomizableProperty(TextEncoding.Utf8)]
        public TextEncoding TextEncoding { get; set; }



        /// <summary>
        /// Maps each fixed delimiter choice to its text; Custom has no entry because Execute reads
        /// it from the custom delimiter parameter.
        /// </summary>
        public static readonly IDictionary<DelimiterType, string> DelimitersDictionary = new Dictionary
            <DelimiterType, string>
        {
            {DelimiterType.Comma, ","},
            {DelimiterType.Semicolon, ";"},
            {DelimiterType.Pipe, "|"},
            {DelimiterType.Space, " "},
            {DelimiterType.Tab, "\t"},
            {DelimiterType.Colon, null}
        };

        /// <summary>
        /// Maps the encoding setting to a .NET encoding, falling back to Encoding.Default for any
        /// value not listed.
        /// </summary>
        private static Encoding GetEncoding(TextEncoding textEncoding)
        {
            switch (textEncoding)
            {
                case TextEncoding.Ansi:
                    return Encoding.Default;

                case TextEncoding.Utf8:
                    return Encoding.UTF8;

                case TextEncoding.Unicode:
                    // Encoding.Unicode is UTF-16 little endian.
                    return Encoding.Unicode;

                default:
                    return Encoding.Default;
            }
        }
    }
}
