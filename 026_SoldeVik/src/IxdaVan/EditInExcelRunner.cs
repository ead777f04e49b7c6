/*
 * Checks that an Excel export can go ahead, then hands a table, its chosen field names and a
 * selection flag to the shared ExcelDataTransferManager instance. The checks run in a fixed order:
 * a supported Excel version must be installed, the manager instance must exist, and the table must
 * be exportable. Each failed check throws before any export starts.
 */
using System;
using SoldeVik.IxdaVan.Tools.EditInExcel;
using BriteTra.Executors;

namespace IxdaVan
{
    internal sealed class EditInExcelRunner
    {
        private readonly EditInExcelParameters _parameters;
        private readonly ExcelDataTransferManager _exportManager;

        public EditInExcelRunner(EditInExcelParameters parameters)
        {
            _parameters = parameters;
            // The instance is read once, here; if it is null, the failure comes later from Export
            // as an InvalidOperationException.
            _exportManager = ExcelDataTransferManager.Instance;
        }

        public void Export(ESRI.ArcGIS.esriSystem.ITrackCancel tracker = null)
        {
            if (!ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled())
                throw new Exception(BriteTra.Resources.Resource.ExportAttributesToExcelSupportedExcelVersionNotIstalled);

            if (_exportManager == null)
                throw new InvalidOperationException();

            var table = _parameters.Table;
            if (!_exportManager.CanExportToExcel(table))
                throw new Exception(BriteTra.Resources.Resource.ExcelDataTransferManager_DatasetCannotBeExported);

            var exportParams = new ExcelDataTransferManager.TableExportParameters
            {
                Table = table,
                FieldNames = _parameters.FieldNames,
                UseSelection = _parameters.UseSelection
            };

            _exportManager.ExportToExcel(exportParams, tracker);
        }
    }
}
