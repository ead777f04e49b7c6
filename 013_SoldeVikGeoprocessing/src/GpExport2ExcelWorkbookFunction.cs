/*
 * Defines the Excel export tool. It declares an input table, a field list that depends on that
 * table and is limited to exportable field types, an .xlsx output file and an optional flag for
 * descriptions and codes. At run time it detects whether the table carries a selection and passes
 * the table, selected fields, flag and output path to ExportAttributesToExcelFileExecutor. The
 * parameter fields are set in GetParameters and read in DoExecute, so DoExecute depends on the
 * base class having built the parameters and copied the values into them first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Geoprocessing.Base;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;
using SoldeVik.Utils.Logging;
using BriteTra.Executors;

namespace SoldeVik.Geoprocessing {
	public sealed class GpExport2ExcelWorkbookFunction : SoldeVikGPFunctionBase {
		private SoldeVikGPAttributeTableParameter _attrTable;
		private SoldeVikGPBooleanParameter        _exportLookups;
		private SoldeVikGPFieldsListParameter     _fldNames;
		private SoldeVikGPFileParameter           _fileName;

		public override string Name {
			get { return "ExportToExcelWorkbook_soldevik"; }
		}

		public override string DisplayName {
			get { return Resources.rf; }
		}

		public override string Category {
			get { return Resources.ps; }
		}

		public override int HelpContext {
			get { return 30042; }
		}

		/// <summary>
		/// The order below fixes each parameter's Index: InTable 0, Fields 1, OutFile 2,
		/// DescriptionsAndCodes 3.
		/// </summary>
		protected override IList<SoldeVikGPParameterBase> GetParameters() {
			var parameters = new List<SoldeVikGPParameterBase>();

			parameters.Add(_attrTable = new SoldeVikGPAttributeTableParameter("InTable", Resources.rj));

			parameters.Add(_fldNames = new SoldeVikGPFieldsListParameter("Fields", Resources.ri));

			// Only field types that the file executor reports as supported are added as filters.
			foreach (esriFieldType fieldType in Enum.GetValues(typeof (esriFieldType))) {
				if (!ExportAttributesToFileExecutor.IsFieldTypeSupported(fieldType))
					continue;

				_fldNames.AddFilter(fieldType);
			}

			// Records InTable as a dependency of Fields; calling this again would not add a
			// duplicate.
			_fldNames.AddDependency(_attrTable);

			parameters.Add(_fileName =
			               new SoldeVikGPFileParameter("OutFile", Resources.rk) {
				               Direction = esriGPParameterDirection.esriGPParameterDirectionOutput,
			               });

			// Registers xlsx as the file type of the output parameter.
			_fileName.AddType("xlsx");

			parameters.Add(_exportLookups =
			               new SoldeVikGPBooleanParameter("DescriptionsAndCodes", Resources.rg) {
				               ParameterType = esriGPParameterType.esriGPParameterTypeOptional,
			               });

			return parameters;
		}

		public override void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr,
		                               IGPMessages message) {
			IAttributeTable table     = _attrTable.Table;

			ISelectionSet   selSet    = null;
			var             displayTable =
				table as IDisplayTable;

			// The do/while(false) lets the first matching interface end the search with break. A
			// display table's selection wins over a feature selection, which wins over a table
			// selection.
			do {
				if (displayTable != null) {
					selSet = displayTable.DisplaySelectionSet;

					break;
				}

				var featSelection =
					table as IFeatureSelection;

				if (featSelection != null) {
					selSet = featSelection.SelectionSet;
					break;
				}

				var tableSelection =
					table as ITableSelection;

				if (tableSelection != null)
					selSet = tableSelection.SelectionSet;
			} while (false);

			// JustSelectedItems is true only when a selection set was found and holds at least one
			// row. With no selection set, or an empty one, it stays false.
			var exporter = new ExportAttributesToExcelFileExecutor {
				                                                       DataSource
					                                                       =
					                                                       table,
				                                                       JustSelectedItems
					                                                       =
					                                                       selSet !=
					                                                       null
					                                                       &&
					                                                       selSet.
					                                                       Count
					                                                       > 0,
				                                                       SourceName
					                                                       =
					                                                       _attrTable.
					                                                       TableName,
				                                                       FieldNames
					                                                       =
					                                                       _fldNames.
					                                                       SelectedFields,
				                                                       DomainAndSubtypeDescriptions
					                                                       =
					                                                       _exportLookups.
					                                                       Value,
				                                                       FileName
					                                                       =
					                                                       _fileName.
					                                                       Path,
			                                                       };

			try {
				exporter.Execute(trackCancel);
			} catch (OperationCanceledException) {
				message.AddAbort(Resources.ua);
			} catch (Exception ex) {
				Logger.Error(ex);
				message.AddError(0, string.Format(Resources.rh, ex.Message));
			}

			// Calls Empty on the unpacked output file value after every run, whether the export
			// succeeded or a caught error occurred.
			_fileName.GpValue.Empty();
		}
	}
}
