/*
 * Defines a tool that runs only in the foreground and is not a geoprocessing tool; it exports a
 * chosen table view and its fields to Excel for editing. ConstructParameters builds a table
 * parameter and a fields parameter, limited to exportable field types. ValidateParameterInternal
 * checks that the table can be exported and has fields, and that the selection stays within the
 * Excel column limit. Execute finds the underlying attribute table, records usage statistics and
 * copies the tool's coded-domain and validation settings into static ExcelDataTransferManager
 * state. It then runs EditInExcelRunner.
 */
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using CT = SoldeVik.IxdaVan.Tools.Customization.XtCustomizableToolAttribute;
using XP = SoldeVik.IxdaVan.Tools.Customization.XtCustomizablePropertyAttribute;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.Executors;

namespace SoldeVik.IxdaVan.Tools.EditInExcel
{
    [XtCustomizableTool(CT.Group.Components, IsHidden = false)]
    internal sealed class XtEditInExcelTool : XtBaseTool
    {
        /// <summary>
        /// These names key the parameters in ConstructParameters, in the validation switch and in
        /// Execute, so all three must change together.
        /// </summary>
        public static class ParameterNames
        {
            public const string TableParameterName = "in_table";
            public const string FieldsParameterName = "fields";
        }

        public XtEditInExcelTool() : base(PathUtils.ToolboxPath, Resources.LocalizedText313) { }

        [XP(true, IsHidden = true)]
        public bool AskAboutUI { get; set; }
        
        [XP(false)]
        public bool UseUI { get; set; }

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Returns false for every parameter set, so the tool never runs in the background.
            return false;
        }

        public override bool IsGpTool
        {
            get { return false; }
        }

        /// <summary>
        /// Defaults to CodedValue. Execute reads this setting from the singleton tool instance, not
        /// from the object being executed.
        /// </summary>
        [XP(CodedDomainExportFormat.CodedValue, Values = new object[] { CodedDomainExportFormat.Description, CodedDomainExportFormat.CodedValue, CodedDomainExportFormat.Both })]
        public CodedDomainExportFormat CodedDomainExportFormat { get; set; }

        [XP(true, IsHidden = true)]
        public bool UseExcelValidation { get; set; }

        public override IXtParameters ConstructParameters()
        {
            var table = new XtTableViewParameter(Name, ParameterNames.TableParameterName, XtParameterType.Required, XtParameterDirection.Input, false);

            var fields = new XtFieldsParameter(Name, ParameterNames.FieldsParameterName, XtParameterType.Required, XtParameterDirection.Input);

            // Each field type the file exporter supports is offered, except OID, GUID and
            // GlobalID, which are skipped even when supported.
            foreach (var fieldType in ((esriFieldType[])System.Enum.GetValues(typeof(esriFieldType))))
            {
                bool typeSupported = ExportAttributesToFileExecutor.IsFieldTypeSupported(fieldType);
                if (!typeSupported || fieldType == esriFieldType.esriFieldTypeOID || fieldType == esriFieldType.esriFieldTypeGUID || fieldType == esriFieldType.esriFieldTypeGlobalID)
                    continue;

                fields.AddFilter(XtFieldUtils.ToXtFieldType(fieldType));
            }

            fields.AddDependency(table, false);

            return new XtParameters
            {
                table,
                fields
            };
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case ParameterNames.TableParameterName:
                    // Later checks are skipped when no table is given or the required error is
                    // already set, so at most that one error shows.
                    if (param.IsEmpty || result.HasError(XtErrorType.Required))
                        break;
                    
                    var tableParam = (XtTableViewParameter) param;
                    var table = tableParam.GpParameter.Table;
                    // If the table cannot be exported, the field and record checks do not run, and
                    // this is the only error added.
                    if (!ExcelDataTransferManager.Instance.CanExportToExcel(table))
                    {
                        result.AddError(Resources.LocalizedText035, XtErrorType.Unknown);
                        break;
                    }

                    var f = tableParam.Fields;
                    // A null or empty field list adds an error, but the no-records warning below
                    // still runs.
                    if (f == null || f.Count <= 0)
                        result.AddError(Resources.LocalizedString152, XtErrorType.Unknown);

                    XtParameterValidator.WarnIfNoRecords(result, tableParam);

                    break;

                case ParameterNames.FieldsParameterName:
                    // The column limit is checked only when at least one field is selected. For
                    // example, with a limit of 256, selecting 300 fields adds an error that quotes
                    // 256, while selecting exactly 256 passes.
                    var selectedFields = ((IXtFieldsParameter)param).SelectedFields.Count();
                    if (selectedFields > 0)
                    {
                        var supportedVersionsCount = ExportAttributesToExcelFileExecutor.GetMaxColumnCount();
                        if (selectedFields <= supportedVersionsCount)
                            break;

                        result.AddError(string.Format(Resources.LocalizedString416, supportedVersionsCount), XtErrorType.Unknown);
                    }
            
                    break;
            }

            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, ESRI.ArcGIS.Geodatabase.IGPMessages gpMessages = null)
        {
            // Get parameters data
            var tableParam = (XtTableViewParameter)parameters[ParameterNames.TableParameterName];
            var lyr = tableParam.Layer;
            ESRI.ArcGIS.Carto.IAttributeTable table = null;
            // The layer's underlying object is tried first. If it is not an attribute table, the
            // standalone table is tried, and the table stays null when neither gives one.
            if (lyr != null)
            {
                table = lyr.OriginalObject as ESRI.ArcGIS.Carto.IAttributeTable;
            }
            if (table == null)
            {
                var standaloneTable = tableParam.StandaloneTable;
                table = standaloneTable?.OriginalObject as ESRI.ArcGIS.Carto.IAttributeTable;
            }
            
            var xtFields = parameters.Get<IXtFieldsParameter>(ParameterNames.FieldsParameterName).SelectedFields;
            // When there is no selection list, fieldNames is null; the statistics then record 0
            // fields and the runner gets null field names.
            var fieldNames = xtFields?.Select(f => f.Name).ToList();

            // Count variables
            StatisticsRegistry.SetValue(
                Name, 
                StatisticsPropertyType.FieldsCount,
                fieldNames != null ? fieldNames.Count : 0);

            // Check whether selection is used
            var useSelection = tableParam.UseSelectedObjects && tableParam.HasSelectedObjects;

            ParameterStatistics.WriteTableViewInput(tableParam, Name);
            // The count uses useSelection, which is true only when selection use is requested and
            // the view has selected objects.
            ParameterStatistics.WriteTableViewCount(tableParam, Name, useSelection);

            // Prepare parameters
            var excelParams = new EditInExcelParameters
            {
                Table = table,
                UseSelection = useSelection,
                FieldNames = fieldNames,
            };

            // Check whether Coded domain should be exported in Key or Description. It will be then forwarded to ExcelDataTransferManager
            var codedDomainExport = XtSingleton<XtEditInExcelTool>.Instance.CodedDomainExportFormat;
            // These settings are static, so they must be set before Export runs, and they stay in
            // effect for later exports until they are set again.
            ExcelDataTransferManager.CodedDomainExportFormat = codedDomainExport;
            ExcelDataTransferManager.UseExcelValidation = XtSingleton<XtEditInExcelTool>.Instance.UseExcelValidation;

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.FieldsWithDomains, codedDomainExport);

            // Execute editing
            var executor = new EditInExcelRunner(excelParams);
            // When no tracker helper is given, Export receives a null ITrackCancel, which matches
            // its default.
            executor.Export(tracker != null ? tracker.TrackCancel : null);
        }

        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
        }
    }
}
