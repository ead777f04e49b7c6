/*
 * Exports an attribute table into an Excel worksheet and tells whether a table can be imported
 * back from Excel. The export builds column definitions, loads the rows into an ADODB recordset
 * and stores the row ids that were used in rowIdsByTable, keyed by table. It then opens or reuses
 * an Excel instance and workbook and fills a new sheet through a ListObject. Next it applies
 * per-column validation from ColumnWriterFactory. The shared workbookName field makes later
 * exports add sheets to the same workbook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Common.Converters;
using ADODB;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using IQueryTable = Microsoft.Office.Interop.Excel.QueryTable;

namespace BriteTra.Executors
{
    public sealed partial class ExcelDataTransferManager
    {
        /// <summary>
        /// Changes Excel's application settings, writes one sheet and puts the settings back in
        /// finally. Cancellation rethrows after Excel is shut down. Any other exception ends the
        /// method with no result and no rethrow.
        /// </summary>
        private void AcquireExcelApplication(
            string tableName,
            IAttributeTable srcTable,
            TableExportParameters exportParameters,
            ITrackCancel trackCancel = null)
        {
            Microsoft.Office.Interop.Excel.Range chunkRange = null;
            string displayName = GetTableDisplayName(srcTable);

            using (var tc = new TrackCancelHelper(trackCancel))
            {
                tc.Message = Resources.Resource.ExcelDataTransferManager_Import_AnalyzingMsg;
                CheckCancellation(tc);
                DateTime lastUpdate = DateTime.UtcNow;

                IReadOnlyList<ColumnDefinition2> fieldsSelection = BuildExportColumns(srcTable, exportParameters.FieldNames);

                // validRows comes out of the recordset build, so the ids stored per table match
                // the exported rows and their order.
                Recordset rs = _CreateRecordset(srcTable, exportParameters.UseSelection, fieldsSelection, tc, out IReadOnlyList<int> validRows);
                rowIdsByTable[srcTable] = validRows;

                Microsoft.Office.Interop.Excel.Application xlApp = GetOrCreateExcelApplication(out bool newApp);
                _PrepareForActivity(xlApp, comInvoker);

                ColumnWriterFactory rsw = new ColumnWriterFactory(comInvoker);
                int sheetsCount = 3;
                Microsoft.Office.Interop.Excel.Worksheet ws = null;
                Microsoft.Office.Interop.Excel.Workbook wb = null;
                Microsoft.Office.Interop.Excel.ListObject lo = null;
                bool cancelled = false;

                try
                {
                    xlApp.EnableEvents = false;
                    if (newApp)
                        xlApp.Visible = false;
                    xlApp.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlNormal;

                    comInvoker.SetPropertyValue(xlApp, x => x.ScreenUpdating, false);

                    sheetsCount = Convert.ToInt32(comInvoker.GetPropertyValue(xlApp, x => x.SheetsInNewWorkbook));
                    // A workbook added below then starts with a single sheet. The saved count is
                    // restored afterward.
                    comInvoker.SetPropertyValue(xlApp, x => x.SheetsInNewWorkbook, 1);

                    rsw.AddFields(fieldsSelection);

                    // Reuses the workbook whose name was stored by an earlier export, if it is
                    // still open. Otherwise it adds a workbook and records its name in
                    // workbookName.
                    if (xlApp.Workbooks.Count == 0 ||
                        !xlApp.Workbooks.Cast<Microsoft.Office.Interop.Excel.Workbook>().Any(MatchesWorkbookName))
                    {
                        wb = (Microsoft.Office.Interop.Excel.Workbook)comInvoker.InvokeMethod(xlApp.Workbooks, "Add", null);
                        workbookName = wb.Name;
                        ws = (Microsoft.Office.Interop.Excel.Worksheet)wb.ActiveSheet;
                    }
                    else
                    {
                        wb = xlApp.Workbooks[workbookName];
                        comInvoker.InvokeMethod(wb, "Activate", null);
                        ws = (Microsoft.Office.Interop.Excel.Worksheet)comInvoker.InvokeMethod(wb.Sheets, "Add", null);
                    }

                    // The name is checked against the sheets that already exist. If no usable name
                    // comes back, tableName is used.
                    displayName = _GetValidSheetName(displayName, wb.Worksheets.Cast<Microsoft.Office.Interop.Excel.Worksheet>().Select(sh => sh.Name).ToArray(), comInvoker);
                    if (string.IsNullOrEmpty(displayName))
                        displayName = tableName;
                    ws.Name = displayName;

                    CheckCancellation(tc);

                    // Excel 12 and later can bind the recordset to a ListObject directly. Older
                    // versions load a QueryTable, keep its result range, delete the query and wrap
                    // the range in a range-based ListObject.
                    if (comInvoker.ExcelVersion >= 12)
                    {
                        lo = (Microsoft.Office.Interop.Excel.ListObject)comInvoker.InvokeMethod(ws.ListObjects, "Add", new object[] { Microsoft.Office.Interop.Excel.XlListObjectSourceType.xlSrcQuery, rs, Type.Missing, Microsoft.Office.Interop.Excel.XlYesNoGuess.xlYes, ws.get_Range("A1", Type.Missing) });
                        lo.QueryTable.Refresh(true);
                        comInvoker.SetMemberValue(lo, "ShowAutoFilter", true);
                    }
                    else
                    {
                        IQueryTable qt = ws.QueryTables.Add(rs, ws.get_Range("A1", Type.Missing), Type.Missing);
                        qt.Refresh(Type.Missing);
                        chunkRange = (Microsoft.Office.Interop.Excel.Range)comInvoker.GetPropertyValue(qt, q => q.ResultRange);
                        qt.Delete();
                        lo = (Microsoft.Office.Interop.Excel.ListObject)comInvoker.InvokeMethod(ws.ListObjects, "Add", new object[] { Microsoft.Office.Interop.Excel.XlListObjectSourceType.xlSrcRange, chunkRange, Type.Missing, Microsoft.Office.Interop.Excel.XlYesNoGuess.xlNo });
                    }

                    lo.Name = tableName;

                    CheckCancellation(tc);

                    Fields fields = rs.Fields;
                    ws.UsedRange.Locked = false;
                    var joinedView = srcTable as IDisplayRelationshipClass;
                    bool hasJoins = (joinedView != null) && SoldeVik.Utils.AL.LayerUtils.HasJoins(joinedView);
                    // The prefix is the base dataset name plus the separator. With joins present,
                    // any field not starting with it comes from a joined table and gets a warning.
                    // For example, with base name Parcels and a dot separator, Parcels.AREA gets
                    // no warning but Owners.NAME does.
                    string usedFieldWarningPrefix = ((IDataset)new LayerDatasetWrapper(srcTable).Table2).Name + _StringSeparator;
                    Microsoft.Office.Interop.Excel.Range headerRange = lo.HeaderRowRange;
                    // DataBodyRange is null when the list has no data rows, so the insert row
                    // takes validation instead. If both are null, only headers are handled.
                    Microsoft.Office.Interop.Excel.Range dataRange = lo.DataBodyRange ?? lo.InsertRowRange;

                    for (int col = 0; col < fields.Count; col++)
                    {
                        // Cancellation is polled at most once every 100 ms so that wide tables
                        // don't check on each column.
                        var timeSpan = DateTime.UtcNow - lastUpdate;
                        if (timeSpan.TotalMilliseconds > 100)
                        {
                            CheckCancellation(tc);
                            lastUpdate = DateTime.UtcNow;
                        }
                        string fieldName = fields[col].Name;
                        var fieldWrapper = rsw[fieldName];
                        // Headers get validation with no field type. Data columns get the
                        // validation of their own field wrapper, matched by recordset field name.
                        ColumnFormatter.ApplyValidation((Microsoft.Office.Interop.Excel.Range)headerRange.Columns[col + 1, Type.Missing], default(esriFieldType?));
                        var dstCol = dataRange != null ? (Microsoft.Office.Interop.Excel.Range)dataRange.Columns[col + 1, Type.Missing] : null;
                        if (dstCol != null)
                        {
                            bool hasWarning = hasJoins && !fieldName.StartsWith(usedFieldWarningPrefix, StringComparison.OrdinalIgnoreCase);
                            fieldWrapper.ApplyValidation(dstCol, hasWarning);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    cancelled = true;
                    // COM references are released only when ShutdownExcel reports true. The
                    // exception is then rethrown to the caller.
                    if (xlApp != null && wb != null && ws != null && ShutdownExcel(xlApp, wb, ws, comInvoker))
                    {
                        if (lo != null)
                            Marshal.ReleaseComObject(lo);
                        Marshal.ReleaseComObject(ws);
                        Marshal.ReleaseComObject(wb);
                        Marshal.ReleaseComObject(xlApp);
                    }
                    throw;
                }
                catch (ArgumentNullException) { return; }
                catch (Exception) { return; }
                finally
                {
                    // On cancellation, settings are not restored because Excel was shut down.
                    // Otherwise, including after a swallowed exception, Excel is made visible and
                    // its sheet count, events and screen updating are restored.
                    if (!cancelled)
                    {
                        xlApp.Visible = true;
                        comInvoker.SetPropertyValue(xlApp, a => a.SheetsInNewWorkbook, sheetsCount);
                        xlApp.EnableEvents = true;
                        comInvoker.SetPropertyValue(xlApp, a => a.ScreenUpdating, true);
                        // An Excel instance that was already running is brought to the foreground,
                        // since it may be behind other windows.
                        if (!newApp)
                            IxdaVan.NativeWindowMethods.SwitchToThisWindow((IntPtr)xlApp.Hwnd, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for a table that is non-null, not read-only, has an object id and has
        /// a non-empty name, checked in that order.
        /// </summary>
        public bool CanImportFromExcel(IAttributeTable table)
        {
            if (table == null)
                return false;
            if (IsReadonly(table))
                return false;
            if (!HasObjectId(table))
                return false;
            return !String.IsNullOrEmpty(GetTableName(table));
        }
    }
}
