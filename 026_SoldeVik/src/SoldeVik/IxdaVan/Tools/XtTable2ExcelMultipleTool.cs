/*
 * Exports the attribute tables of one or more input table views into a single xlsx workbook.
 * ConstructParameters builds five parameters. UpdateParameters derives a default output name, sets
 * the xlsx extension, enables the domain-description option only when some source has coded value
 * domains or subtypes, and enables the open option only when a supported Excel version is
 * installed. Validation warns about empty inputs and checks the output path. Execute wraps each
 * attribute table in a data source, records statistics and hands everything to the Excel export
 * executor, while SaveParametersState and LoadParametersState carry the three boolean choices
 * between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using BriteTra.Executors;

namespace SoldeVik.IxdaVan.Tools {

	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	internal sealed class XtTable2ExcelMultipleTool : XtBaseTool {

		/// <summary>
		/// Keys by which every method here looks up parameters in the collection; each lookup is
		/// followed by a cast to a specific parameter class.
		/// </summary>
		public static class ParameterNames {
			public const string InTable = "in_table";
			public const string OutFile = "out_file";
			public const string DomainDescriptions = "domain_descriptions";
			public const string FieldAliases = "field_aliases";
			/// <summary>
			/// Distinct from the OpenFile property, which only holds this parameter's saved value.
			/// </summary>
			public const string OpenFile2 = "open_file";
		}

		public XtTable2ExcelMultipleTool() : base(Localizer.IXDAVAN_TOOL_NAME_TABLE_2_EXCEL_MULTIPLE, Resources.LocalizedText313) { }

		/// <summary>
		/// Saved domain-description choice, written by SaveParametersState and restored by
		/// LoadParametersState.
		/// </summary>
		[XtCustomizableProperty(false)]
		public bool ExportDomainDescriptions { get; set; }

		[XtCustomizableProperty(false)]
		public bool ExportFieldAliases { get; set; }

		/// <summary>
		/// Set only inside this class, by SaveParametersState.
		/// </summary>
		[XtCustomizableProperty(true)]
		public bool OpenFile { get; private set; }

		/// <summary>
		/// Reports false whatever the parameters.
		/// </summary>
		public override bool CanBeExecutedInBackground(IXtParameters parameters) {
			return false;
		}

		public override IXtParameters ConstructParameters() {
			XtTableViewsParameter inTableParameter = new XtTableViewsParameter(Name, Localizer.IN_TABLE, type: XtParameterType.Required, direction: XtParameterDirection.Input, isMultiValue: false);
			XtFileParameter outFileParameter;
			{
				outFileParameter = new XtFileParameter(Name, Localizer.OUT_FILE, type: XtParameterType.Required, direction: XtParameterDirection.Output) {
					AppendAllFilesFilter = true,
					DesiredExtension = "xlsx"
				};
				outFileParameter.AddDependency(inTableParameter, false);
				outFileParameter.AddFilter(Resources.ResourceText24, "xlsx");
			}
			XtBooleanValueParameter exportDomainDescriptionParameter;
			{
				exportDomainDescriptionParameter = new XtBooleanValueParameter(Name, Localizer.EXPORT_DOMAIN_DESCRIPTIONS, type: XtParameterType.Optional, direction: XtParameterDirection.Input) {
					Value = false
				};
			}
			XtBooleanValueParameter exportFieldAliasesParameter;
			{
				exportFieldAliasesParameter = new XtBooleanValueParameter(Name, Localizer.EXPORT_FIELD_ALIASES, type: XtParameterType.Optional, direction: XtParameterDirection.Input) {
					Value = false
				};
			}
			XtBooleanValueParameter openFileParameter;
			{
				// Unlike the two options above, no initial Value is given here;
				// LoadParametersState supplies the saved OpenFile value.
				openFileParameter = new XtBooleanValueParameter(Name, Localizer.OPEN_AFTER_EXPORT, type: XtParameterType.Optional, direction: XtParameterDirection.Input);
			}
			IXtParameters parameters = new XtParameters {
				inTableParameter,
				outFileParameter,
				exportDomainDescriptionParameter,
				exportFieldAliasesParameter,
				openFileParameter
			};
			return parameters;
		}

		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null) {
			base.UpdateParameters(parameters, gpEnvManager);
			{
				XtTableViewsParameter inTableParameter = (XtTableViewsParameter)parameters[ParameterNames.InTable];
				IXtFileParameter outFileParameter = (IXtFileParameter)parameters[ParameterNames.OutFile];
				// Default output file name
				XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, outFileParameter, inTableParameter);
				// Append correct output file extension
				XtGpUtilities.UpdateOutputFileExtension(outFileParameter, XtDatasetType.Excel2007);
				// Domain descriptions export allowed?
				bool? domainExportAllowed = default;
				// domainExportAllowed stays null when the input is empty, and
				// GetValueOrDefault(true) below then leaves the option enabled. With three sources
				// where only the second has a coded value domain holding two codes, the loop sets
				// true at i = 1 and stops; if no source qualifies it ends false and the option is
				// disabled.
				if (!inTableParameter.IsEmpty) {
					for (int i = 0; i < inTableParameter.DataSourcesCount; i++) {
						IXtFields currentFields = inTableParameter.GetFields(i);
						// A source whose fields are null counts as having no domains, and coded
						// value domains with zero codes are ignored.
						bool dataSourceHasCodedValueDomains = currentFields != null && currentFields
							.Select(f => f.Domain)
							.OfType<XtCodedValueDomain>()
							.Any(d => d.Count > 0);
						bool dataSourceHasSubtypes = inTableParameter.GetHasSubtypes(i);
						var hasCodedDomains = dataSourceHasCodedValueDomains || dataSourceHasSubtypes;
						// Once true the flag stays true, so the break below only skips sources
						// that can no longer change the outcome.
						domainExportAllowed = domainExportAllowed.GetValueOrDefault() || hasCodedDomains;
						if (domainExportAllowed.GetValueOrDefault()) { break; }
					}
				}
				var domainDescriptionsParameter = (XtBooleanValueParameter)parameters[ParameterNames.DomainDescriptions];
				domainDescriptionsParameter.Enabled = domainExportAllowed.GetValueOrDefault(true);
				// Clearing the value keeps a previously checked but now disabled option from
				// reaching Execute as true.
				if (!domainDescriptionsParameter.Enabled) {
					domainDescriptionsParameter.Value = false;
				}
			}
			// Check for installed Excel version
			{
				var openFileParameter = (XtBooleanValueParameter)parameters[ParameterNames.OpenFile2];
				// Execute combines this Enabled state with the value, so a saved true choice is
				// ignored where no supported Excel is found.
				openFileParameter.Enabled = ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled();
			}
			// Add a missing output file extension
			{
				var outFileParameter = (IXtFileParameter)parameters[ParameterNames.OutFile];
				string outFileName = outFileParameter.FullName;
				// Only names with no extension at all are changed here, e.g. "C:\out\report"
				// becomes "C:\out\report.xlsx", while "report.csv" keeps its extension. An
				// ArgumentException from an invalid path leaves the name as typed.
				if (!string.IsNullOrWhiteSpace(outFileName) && GetFileExtension(outFileName) == null) {
					try {
						outFileParameter.FullName = Path.ChangeExtension(outFileName, "xlsx");
					} catch (ArgumentException) { }
				}
			}
		}

		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false) {
			switch (param.Name) {
				// Warn for zero records
				case ParameterNames.InTable: {
					// The empty-table warning is skipped when the parameter already carries an
					// error.
					if (!param.IsEmpty && !result.HasError(XtErrorType.Error)) {
						var inTableParameter = (XtTableViewsParameter)param;
						XtParameterValidator.WarnIfNoRecords(result, inTableParameter);
					}
					break;
				}
				case ParameterNames.OutFile: {
					var outFileParameter = (XtFileParameter)param;
					XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outFileParameter);
					// The existing-output notice, which uses the runner's overwrite setting, is
					// only raised when validation is not invoked from the GP tool.
					if (!invokedFromGpTool) {
						XtParameterValidator.NotifyIfDatasetExists(result, outFileParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
					}
					break;
				}
			}
			return result;
		}

		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null) {
			var inTableParameter = (XtTableViewsParameter)parameters[ParameterNames.InTable];
			// Holds the output path string, not the parameter object.
			var outFileParameter = ((XtFileParameter)parameters[ParameterNames.OutFile]).FullName;
			var domainDescriptionsParameter = (XtBooleanValueParameter)parameters[ParameterNames.DomainDescriptions];
			var fieldAliasesParameter = (XtBooleanValueParameter)parameters[ParameterNames.FieldAliases];
			var openFileParameter = (XtBooleanValueParameter)parameters[ParameterNames.OpenFile2];
			var dataSources = inTableParameter.AttributeTables
				.Select(x => new ExportAttributesDataSource(x))
				.ToList();
			// Fields are summed over all sources, e.g. two tables with 5 and 7 fields give 12.
			var totalInputFieldCount = dataSources.Sum(x => x.GetFieldInfos().Count());
			ParameterStatistics.WriteTableViewsInput(inTableParameter, Name);
			ParameterStatistics.WriteMultipleDataSourceCount(inTableParameter, Name, StatisticsPropertyType.InputDataCount, true);
			StatisticsRegistry.SetValue(Name, StatisticsPropertyType.InputDataFieldCount, totalInputFieldCount);
			StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ExportFieldAliases, fieldAliasesParameter.Value);
			StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ExportDomainSubtypeDescriptions, domainDescriptionsParameter.Value);
			StatisticsRegistry.SetValue(Name, StatisticsPropertyType.OpenAfterExecution, openFileParameter.Value);

			// OpenAfterCreation needs both Enabled and Value, matching the Excel check made in
			// UpdateParameters.
			ExportAttributesToExcelFileExecutor executor = new ExportAttributesToExcelFileExecutor() {
				DataSources = dataSources,
				FileName = outFileParameter,
				OpenAfterCreation = openFileParameter.Enabled && openFileParameter.Value
			};
			executor.DomainAndSubtypeDescriptions = domainDescriptionsParameter.Value;
			executor.ExportFieldAliases = fieldAliasesParameter.Value;
			// With no tracker, null is passed as the cancel object.
			executor.Execute(tracker?.TrackCancel);
		}

		/// <summary>
		/// The base state is saved first, then the current values of the three boolean parameters
		/// are copied into the customizable properties.
		/// </summary>
		public override void SaveParametersState(IXtParameters parameters) {
			base.SaveParametersState(parameters);
			var exportDomainParameter = (XtBooleanValueParameter)parameters[ParameterNames.DomainDescriptions];
			ExportDomainDescriptions = exportDomainParameter.Value;
			var exportFieldAliasesParameter = (XtBooleanValueParameter)parameters[ParameterNames.FieldAliases];
			ExportFieldAliases = exportFieldAliasesParameter.Value;
			var openFileParameter = (XtBooleanValueParameter)parameters[ParameterNames.OpenFile2];
			OpenFile = openFileParameter.Value;
		}

		/// <summary>
		/// Writes the stored properties back onto the parameters after the base state is restored,
		/// the reverse of SaveParametersState.
		/// </summary>
		public override void LoadParametersState(IXtParameters parameters) {
			base.LoadParametersState(parameters);
			((XtBooleanValueParameter)parameters[ParameterNames.DomainDescriptions]).Value = ExportDomainDescriptions;
			((XtBooleanValueParameter)parameters[ParameterNames.FieldAliases]).Value = ExportFieldAliases;
			((XtBooleanValueParameter)parameters[ParameterNames.OpenFile2]).Value = OpenFile;
		}

		/// <summary>
		/// Returns the extension without its leading dot, or null when there is none or the path is
		/// invalid: "a.xlsx" gives "xlsx", while "a" and "a." both give null, since
		/// Path.GetExtension returns an empty string for them.
		/// </summary>
		private static string GetFileExtension(string fileName) {
			try {
				string extension = Path.GetExtension(fileName);
				if (!string.IsNullOrEmpty(extension)) {
					return extension.TrimStart('.');
				}
			} catch (ArgumentException) { }
			return null;
		}

	}

}
