/*
 * Exports chosen numeric fields of an ArcMap layer or standalone table to an Excel file through
 * the geoprocessing tool framework. ConstructParameters builds three named parameters (input
 * table, fields, output file), and UpdateParameters, ValidateParameterInternal and Execute look
 * those same parameters up again by the same keys. UpdateParameters keeps the field list free of
 * fields that come from joined tables, walking the join chain with the static helpers at the end
 * of the class. Execute resolves the underlying attribute table, records statistics, checks
 * overwrite rules and hands the table, field names and output path to TableExporter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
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

namespace SoldeVik.IxdaVan.Tools
{
	/// <summary>
	/// Tool that exports the fields of a layer/table displayed in ArcMap to an Excel template.
	/// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    class XtExportTableTemplateToXlsxTool : XtBaseTool
	{
	    #region Constants

        public const string ToolNameToGenerateDefaultPath = "TableToExcelTemplate";

	    #endregion

        #region Fields

        /// <summary>
        /// Holds the result of the last background check and starts as true, so a check that throws
        /// returns the previous result rather than a fresh one.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

	    #endregion

        /// <summary>
        /// Initializes a new instance of <see cref="XtExportTableTemplateToXlsxTool"/> class.
        /// </summary>
        public XtExportTableTemplateToXlsxTool()
            : base(StringLookup.Decrypt("", 63429), Resources.LocalizedText313) { }

		/// <summary>
		/// Returns true if this tool CAN be executed by the SoldeVikGP.
		/// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
	    {
	        // Any exception from the parameter lookup or casts is swallowed, leaving the field at
	        // whatever it held before this call.
	        try
	        {
	            // An active edit session rules out background execution regardless of the input
	            // table.
	            if (NullableFlagChecks.IsEditInProgress())
	            {
	                _canBeExecutedInBackground = false;
	            }
	            else
	            {
	                var table = ((SoldeVikGPAttributeTableParameter) parameters[StringLookup.Decrypt("", 59386)].GpParameter).Table;
	                // Tables stored in a personal geodatabase workspace are kept in the
	                // foreground; every other workspace type allows background execution.
	                _canBeExecutedInBackground = !(table.AttributeTable as IDataset).Workspace.IsPersonalGdbWorkspace();
	            }
	        }
	        catch {}
	        
	        return _canBeExecutedInBackground.GetValueOrDefault();
	    }

		/// <summary>
		/// Constructs parameters collection for the tool.
		/// </summary>
		public override IXtParameters ConstructParameters()
		{
            #region Parameters
		    var inputTable = new XtTableViewParameter(Name, StringLookup.Decrypt("", 59386), XtParameterType.Required, XtParameterDirection.Input, false);
		    var fieldsParameter = new XtFieldsParameter(Name, StringLookup.Decrypt("", 63170), XtParameterType.Required, XtParameterDirection.Input);
            // Each field type that TableExporter treats as numeric is added as an allowed type, so
            // the picker offers only numeric fields.
            foreach (esriFieldType type in Enum.GetValues(typeof(esriFieldType)))
			{
				if (TableExporter.IsNumericType(type))
				{
					fieldsParameter.AddFilter(XtFieldUtils.ToXtFieldType(type));
				}
			}
            // A second filter narrows Double fields: a Double field is hidden when its name ends,
            // case-insensitively, with any of five looked-up suffixes, while fields of any other
            // allowed type always pass.
            fieldsParameter.AddFilter(field => 
                field.Type != XtFieldType.Double 
                || (!field.Name.EndsWith(StringLookup.Decrypt("", 59799), StringComparison.OrdinalIgnoreCase)
                && !field.Name.EndsWith(StringLookup.Decrypt("", 60961), StringComparison.OrdinalIgnoreCase)
                && !field.Name.EndsWith(StringLookup.Decrypt("", 58072), StringComparison.OrdinalIgnoreCase)
                && !field.Name.EndsWith(StringLookup.Decrypt("", 60535), StringComparison.OrdinalIgnoreCase)
                && !field.Name.EndsWith(StringLookup.Decrypt("", 62545), StringComparison.OrdinalIgnoreCase)));
		    var outputFileParameter = new XtFileParameter(Name, StringLookup.Decrypt("", 63301), XtParameterType.Required, XtParameterDirection.Output)
			{
			    AppendAllFilesFilter = false,
			    DesiredExtension = StringLookup.Decrypt("", 57424)
			};
            // Both the fields and the output file depend on the input table, so the framework
            // refreshes them when the input changes.
            fieldsParameter.AddDependency(inputTable, false);
			outputFileParameter.AddDependency(inputTable, false);
			outputFileParameter.AddFilter(Resources.ResourceText24, StringLookup.Decrypt("", 57424));
            #endregion 

            #region Construct Parameter List
			// The three parameters are added under the keys that the other methods later use to
			// fetch them by name.
			var parameters = new XtParameters();
			parameters.Add(inputTable);
			parameters.Add(fieldsParameter);
			parameters.Add(outputFileParameter);
			#endregion

			return parameters;
		}

		/// <summary>
		/// Updates all the parameter dependencies based on schema changes in other parameters.
		/// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
		{
			// The base update runs first so the framework's own dependency handling is applied
			// before the output and field list are adjusted here.
			base.UpdateParameters(parameters, gpEnvManager);

			IXtParameter param = parameters[StringLookup.Decrypt("", 63301)];
			var inputParam = (XtTableViewParameter) parameters[StringLookup.Decrypt("", 59386)];

			#region Initialize Arguments
			var outputFile = (IXtFileParameter)param;
			IFeatureLayer inputLayer = null;
			string[] except = null;
			#endregion

            // Fills in a default output path derived from the input parameter and a looked-up key,
            // using the environment's reference when a manager is supplied and null otherwise.
            XtGpUtilities.GenerateDefaultOutputValue(
                    gpEnvManager != null ? gpEnvManager.AoRef : null,
                    StringLookup.Decrypt("", 59719),
                    outputFile,
                    inputParam,
                    false,
                    false,
                    false);

			// Aligns the output file's extension with the Excel dataset type after the default
			// path has been set.
			XtGpUtilities.UpdateOutputFileExtension(outputFile, XtDatasetType.ExcelFile);

			if (!inputParam.IsEmpty)
			{
			    if (inputParam.HasSubtypes == false)
			    {
                    IXtFields fields = inputParam.Fields;
                    if (fields != null)
                    {
                        fields.Select(f => f.Domain).OfType<XtCodedValueDomain>().Any(d => d != null && d.Count > 0);
                    } 
			    }

				// Remove fields from the Join table
                if (inputParam.Layer != null)
                {
                    // For a feature layer the joined names come from its display feature class;
                    // the standalone check below replaces the result when the object is a
                    // standalone table.
                    if ((inputLayer = inputParam.Layer.OriginalObject as IFeatureLayer) != null)
                    {
                        except = GetAllJoinedFieldNames(inputLayer);
                    }
                    IStandaloneTable standaloneTable = inputParam.Layer.OriginalObject as IStandaloneTable; 
                    if (standaloneTable != null)
                    {
                        except = GetAllJoinedTableNames(standaloneTable);
                    }
                    // When the original object is neither a feature layer nor a standalone table,
                    // except stays null and the field list is left untouched.
                    if (except != null)
                    {
                        ((XtFieldsParameter)parameters[StringLookup.Decrypt("", 63170)]).RemoveFields(except);
                    }
                }
                
			}

            string outputFilePath = outputFile.FullName;
            // Only a non-blank path with no usable extension is changed; for example "C:\out" gets
            // the configured extension, while "C:\out.xlsx" is left as is.
            if (!string.IsNullOrWhiteSpace(outputFilePath) && GetFileExtension(outputFilePath) == null)
            {
                try
                {
                    // An ArgumentException from an invalid path is ignored, so the path the user
                    // typed stays unchanged.
                    outputFile.FullName = (System.IO.Path.ChangeExtension(outputFilePath, StringLookup.Decrypt("", 57424)));
                }
                catch (ArgumentException) { }
            }
        }

		/// <summary>
		/// Validates the tool.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{

			#region Initialize Arguments
			var outputFile = param as IXtFileParameter;
			#endregion 

			// Only the output parameter is validated here; every other parameter returns the
			// result without changes.
			if (param.Name == StringLookup.Decrypt("", 63301))	// Output Table
			{
                // outputFile comes from an "as" cast and is used only inside this branch, where
                // the parameter is the output file parameter.
                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFile);
			    // The existence notice is skipped when validation is invoked from the GP tool, and
			    // otherwise honours the runner's overwrite setting.
			    if (invokedFromGpTool == false)
			    {
			        XtParameterValidator.NotifyIfDatasetExists(result, outputFile, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
			    }
			}

			return result;
		}

		/// <summary>
		/// Performs the operation the tool is designed to perform.
		/// </summary>
		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{	
			#region Initialize Arguments
            IAttributeTable table = null;
            string tableName;
			bool selectionSet;
            List<string> fieldNames;
		    var inputParam = (XtTableViewParameter)parameters[StringLookup.Decrypt("", 59386)];
            var fieldsParameter = (XtFieldsParameter) parameters[StringLookup.Decrypt("", 63170)];

            // When no fields are selected the names list stays null, and the statistic below
            // records a null count instead of zero.
            var fields = fieldsParameter.SelectedFields;
            fieldNames = fields == null ? null : fields.Select(f => f.Name).ToList();

			#endregion

            // Get relevant stats here
            ParameterStatistics.WriteTableViewInput(inputParam, Name);
            ParameterStatistics.WriteTableViewCount(inputParam, Name, false);

			// The layer is tried first; the standalone table is consulted only when the layer is
			// absent or its original object is not an IAttributeTable.
			IXtLayer layer = inputParam.Layer;
            if (layer != null)
            {
                tableName = layer.Name;
                table = layer.OriginalObject as IAttributeTable;
                selectionSet = layer.HasSelection;
            }

            if (table == null)
			{
                var standaloneTable = inputParam.StandaloneTable;
                if (standaloneTable != null)
                {
                    table = standaloneTable.OriginalObject as IAttributeTable;
                    tableName = standaloneTable.Name;
                    selectionSet = standaloneTable.HasSelection;                    
                }
			}

            StatisticsRegistry.SetValue(Name
                    , StatisticsPropertyType.SelectedFieldsCount
                    , fieldNames == null ? (int?)null : fieldNames.Count());

            // Get the output file
            var outputFile = parameters.Get<IXtFileParameter>(StringLookup.Decrypt("", 63301));
		    string outputTableName = outputFile.FullName;
		    var outputValue = outputFile.GpParameter.GpValue;

            // Without an environment manager overwriting is allowed; when the existing output may
            // not be replaced, an error is reported and the export is not started.
            if (!XtGpUtilities.OverwriteDataset(outputValue, (gpEnvManager == null) || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString344, outputTableName), gpMessages);
                return;
            }

            // The resolved table, selected field names and output path go to TableExporter, and
            // the export receives the tracker's cancel object or null when no tracker is given.
            var util = new TableExporter(table, fieldNames, outputTableName, true);
            util.Export((tracker != null)
                ? tracker.TrackCancel
                : null);
		}
		
		/// <summary>
		/// Adds no state of its own and defers entirely to the base implementation, as does
		/// LoadParametersState below.
		/// </summary>
		public override void SaveParametersState(IXtParameters parameters)
		{
			base.SaveParametersState(parameters);
		}

		public override void LoadParametersState(IXtParameters parameters)
		{
			base.LoadParametersState(parameters);
		}

	    /// <summary>
	    /// Returns the extension without its leading dot, for example "xlsx" for "report.xlsx", and
	    /// null when there is none or Path rejects the name with an ArgumentException.
	    /// </summary>
	    private static string GetFileExtension(string fileName)
	    {
	        try
	        {
	            string extension = Path.GetExtension(fileName);
	            if ((string.IsNullOrEmpty(extension) == false))
	            {
	                return extension.TrimStart('.');
	            }
	        }
	        catch (ArgumentException) { }

	        return null;
	    }

        /// <summary>
        /// Walks the chain of RelQueryTables behind the layer's display feature class and collects
        /// qualified names of the fields it reaches; a layer with no joins yields an empty array.
        /// </summary>
        private static string[] GetAllJoinedFieldNames(IFeatureLayer featureLayer)
		{
            IRelQueryTable relQueryTable = ((IGeoFeatureLayer) featureLayer).DisplayFeatureClass as IRelQueryTable;
            var fieldNames = new List<string>();
            while (relQueryTable != null && relQueryTable.RelationshipClass != null)
            {
                // When the source is itself a RelQueryTable and the destination is not, the
                // destination's fields are collected and the walk moves inward to the source.
                var firstTable = relQueryTable.SourceTable as IRelQueryTable;
                if (firstTable != null)
                {
                    var secondTable = relQueryTable.DestinationTable as IRelQueryTable;
                    if (secondTable == null)
                    {
                        AddFieldNames(relQueryTable.DestinationTable, fieldNames);
                        relQueryTable = firstTable;
                        continue;
                    }
                }
                // When neither side is a RelQueryTable, the source's fields are collected, and
                // because the destination cast then yields null the loop ends.
                if (!(relQueryTable.DestinationTable is IRelQueryTable))
                {
                    if (!(relQueryTable.SourceTable is IRelQueryTable))
                    {
                        AddFieldNames(relQueryTable.SourceTable, fieldNames);
                        relQueryTable = relQueryTable.DestinationTable as IRelQueryTable;
                        continue;
                    }
                }

                // this is a case when there is no joins, just relates
                if (relQueryTable.SourceTable == featureLayer.FeatureClass)
                {
                    AddFieldNames(relQueryTable.DestinationTable, fieldNames);
                }
                if (relQueryTable.DestinationTable == featureLayer.FeatureClass)
                {
                    AddFieldNames(relQueryTable.SourceTable, fieldNames);
                }
                relQueryTable = null;
            }
            return fieldNames.ToArray();
        }

        /// <summary>
        /// Applies the same chain walk as GetAllJoinedFieldNames, starting from the standalone
        /// table's display table and comparing against its own table; it also returns qualified
        /// field names.
        /// </summary>
        private static string[] GetAllJoinedTableNames(IStandaloneTable standaloneTable)
        {
            IRelQueryTable relQueryTable = ((IDisplayTable) standaloneTable).DisplayTable as IRelQueryTable;
            var fieldNames = new List<string>();
            while (relQueryTable != null && relQueryTable.RelationshipClass != null)
            {
                var firstTable = relQueryTable.SourceTable as IRelQueryTable;
                if (firstTable != null)
                {
                    var secondTable = relQueryTable.DestinationTable as IRelQueryTable;
                    if (secondTable == null)
                    {
                        AddFieldNames(relQueryTable.DestinationTable, fieldNames);
                        relQueryTable = firstTable;
                        continue;
                    }
                }
                if (!(relQueryTable.DestinationTable is IRelQueryTable))
                {
                    if (!(relQueryTable.SourceTable is IRelQueryTable))
                    {
                        AddFieldNames(relQueryTable.SourceTable, fieldNames);
                        relQueryTable = relQueryTable.DestinationTable as IRelQueryTable;
                        continue;
                    }
                }

                // this is a case when there is no joins, just relates
                if (relQueryTable.SourceTable == standaloneTable.Table)
                {
                    AddFieldNames(relQueryTable.DestinationTable, fieldNames);
                }
                if (relQueryTable.DestinationTable == standaloneTable.Table)
                {
                    AddFieldNames(relQueryTable.SourceTable, fieldNames);
                }
                relQueryTable = null;
            }
            return fieldNames.ToArray();
        }

        /// <summary>
        /// Requires the table to implement IDataset, since the cast throws for any other table
        /// object.
        /// </summary>
        private static string GetName(ITable table)
		{
			return ((IDataset)table).Name;
		}

		private static void AddFieldNames(ITable table, List<string> fieldNames)
		{
			AddFieldNames(GetName(table), fieldNames, table.Fields);
		}

		/// <summary>
		/// Each entry is the table name, a looked-up separator and the field name, in field order;
		/// a table with zero fields adds nothing.
		/// </summary>
		private static void AddFieldNames(string tableName, List<string> fieldNames, IFields fields)
		{
			int fieldCount = fields.FieldCount;
			for (int i = 0; i < fieldCount; i++)
			{
				fieldNames.Add(tableName + StringLookup.Decrypt("", 61150) + fields.Field[i].Name);
			}
		}
	}
}
