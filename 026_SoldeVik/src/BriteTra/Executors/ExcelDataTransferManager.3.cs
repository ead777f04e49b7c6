/*
 * Imports rows from an Excel table back into an ArcGIS attribute table, after checking the
 * license, the Excel installation and that the table can be imported. ImportFromExcel finds the
 * worksheet list object that was exported for the table and maps its columns to fields by name. It
 * deletes rows whose IDs were recorded at export but no longer appear in the sheet. It then
 * inserts or updates the sheet rows listed in selectedRowsByName for that worksheet. Finally it
 * shuts Excel down and unregisters the table, using instance state shared with the other parts of
 * ExcelDataTransferManager.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace BriteTra.Executors
{
    public sealed partial class ExcelDataTransferManager
    {
        public void ImportFromExcel(IAttributeTable table, ITrackCancel trackCancel = null)
        {
            // When the license is bound to a host, its HostID must equal this machine's code or
            // the import stops.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                // use a host license
                if (License.TimeLimitedLicense.Lic.HostID == null || License.TimeLimitedLicense.Lic.HostID != MachineIdentity.MachineCode) throw new Exception();
            }

            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                // Perpetual and trial licenses are valid between begin and limit. Begin is the
                // latest of the protection, creation and activation dates. Limit is the earliest
                // of activation plus ActivationLimit days, the expiration date when
                // UseExpirationDate is set, and the protection date plus DayLimit days. For
                // example, activation on day 0 with ActivationLimit 30 and no other limits gives
                // limit = day 30.
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    var start = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    var begin = DateTime.MinValue;
                    var limit = DateTime.MaxValue;
                    if (begin < start) begin = start;
                    if (License.TimeLimitedLicense.Lic.CreationDate != null)
                    {
                        if (begin < License.TimeLimitedLicense.Lic.CreationDate.Value) begin = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }
                    if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (begin < License.TimeLimitedLicense.Lic.ActivationDate.Value) begin = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        if (License.TimeLimitedLicense.Lic.ActivationLimit != null)
                        {
                            if (License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                if (limit > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    limit = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                    }
                    if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (limit > License.TimeLimitedLicense.Lic.ExpirationDate.Value) limit = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }
                    if (License.TimeLimitedLicense.Lic.DayLimit != null)
                    {
                        if (License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (limit > start.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                                limit = start.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                    }
                    // Begin may lie up to one day after the current UTC time and still pass; any
                    // time past limit fails.
                    var minAllowance = new TimeSpan(1, 0, 0, 0); // one day
                    var atm = DateTime.Now; var utc = atm.ToUniversalTime();
                    if (begin > utc + minAllowance || utc > limit) throw new SystemException();
                    break;
                // A subscription passes when DaysLeftByUsageType is null or positive; once it runs
                // out, only positive ExtraDaysLeftByUsageType lets it through.
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
                            {
                                if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds > 0)
                                {
                                }
                                else throw new OutOfMemoryException();
                            }
                            else throw new OutOfMemoryException();
                        }
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new UnsupportedLicenseException();
                default:
                    throw new OutOfMemoryException();
            }

            if (!ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled())
                throw new Exception(global::BriteTra.Resources.Resource.ExportAttributesToExcelSupportedExcelVersionNotIstalled);

            if (!CanImportFromExcel(table))
                throw new Exception(global::BriteTra.Resources.Resource.ExcelDataTransferManager_DatasetCannotBeImported);

            // Yields the Excel application, workbook and worksheet that hold this table's exported
            // list object.
            if (!TryFindExcelTable(table, out var app, out var wbk, out var wsh))
                throw new InvalidOperationException();

            if (ExcelHelpers.PulseInteractive(app))
                throw new TableExportException(null);

            var tableName = GetTableName(table);
            var listObject = wsh.ListObjects[tableName];
            // Assigned before ApplyFieldDefaults and SetValues run below, so the read-only fields
            // of this table are known to the instance.
            excludedFieldNames = global::SoldeVik.Utils.AL.TableUtils.GetReadOnlyFieldNames(table);
            var manager = new LayerDatasetWrapper(table);
            var featureTable = manager.Table2;
            var geometryField = featureTable.Fields;
            var oidFieldIndex = -1;
            var oidColumnIndex = -1;
            // Maps an Excel list column index (1-based) to the table's field index; columns whose
            // names match no field are skipped.
            var fieldIndexes = new Dictionary<int, int>(geometryField.FieldCount);

            foreach (ListColumn col in listObject.ListColumns)
            {
                var j = manager.FindFieldIndex(col.Name);
                if (j < 0) continue;
                if (geometryField.get_Field(j).Type == esriFieldType.esriFieldTypeOID)
                {
                    // Only the first OID column found is used; later OID columns are ignored.
                    if (oidFieldIndex < 0 && oidColumnIndex < 1)
                    {
                        oidFieldIndex = j;
                        oidColumnIndex = col.Index;
                    }
                }
                else
                    if (!fieldIndexes.ContainsKey(col.Index)) fieldIndexes[col.Index] = j;
            }

            // The import runs only when an OID column and at least one other mapped column exist;
            // otherwise the method goes straight to closing Excel.
            if (oidFieldIndex >= 0 && oidColumnIndex >= 1 && fieldIndexes.Count > 0)
            {
                var ch = new TrackCancelHelper(trackCancel);
                try
                {
                    this.CheckCancellation(ch);
                    var start = DateTime.UtcNow;

                    ch.Message = global::BriteTra.Resources.Resource.ExcelDataTransferManager_Import_AnalyzingMsg;

                    // The ID set is filled with the object IDs recorded for this table at export,
                    // or stays empty if none were recorded. Joined tables select through
                    // featureTable rather than the wrapper.
                    this.rowIdsByTable.TryGetValue(table, out var oids);
                    var compatibleOIDs = oids?.ToArray() ?? new int[0];
                    var hasJoins = table is IDisplayRelationshipClass displayRelationshipClass && global::SoldeVik.Utils.AL.LayerUtils.HasJoins(displayRelationshipClass);
                    var selectionSet = hasJoins ?
                        featureTable.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null) :
                        manager.SelectRows(esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);

                    // Starts empty and collects the object IDs actually present in the sheet.
                    var oids_check = hasJoins ?
                        featureTable.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null) :
                        manager.SelectRows(esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);


                    var count = compatibleOIDs.Length;
                    if (count > 0) selectionSet.AddList(count, ref compatibleOIDs[0]);

                    var datarowOnlyPartialyCompatiple = new HashSet<int>();

                    this.CheckCancellation(ch);
                    // ListRows is 1-based. A sheet row whose OID is already in oids_check leaves
                    // the count unchanged and is marked. For example, two rows with OID 7: the
                    // first raises the count from 0 to 1, and the second leaves it at 1. The
                    // second row is therefore later inserted as a new row instead of overwriting
                    // 7.
                    for (int i = 1, n = listObject.ListRows.Count; i <= n; i++)
                    {
                        var row = listObject.ListRows[i];
                        var oid_range = (Range)row.Range[Type.Missing, oidColumnIndex];
                        var oidValue = comInvoker.GetPropertyValue<Range, object>(oid_range, x => x.Value2);
                        if (TryGetObjectId(oidValue, comInvoker, out var objectId))
                        {
                            var idcount = oids_check.Count;
                            oids_check.Add(objectId);
                            if (oids_check.Count == idcount) datarowOnlyPartialyCompatiple.Add(row.Index);
                        }

                        var duration = DateTime.UtcNow - start;
                        // Cancellation is polled at most about every 100 ms instead of on every
                        // row, to limit overhead.
                        if (duration.TotalMilliseconds > 100)
                        {
                            this.CheckCancellation(ch);
                            start = DateTime.UtcNow;
                        }
                    }

                    // Exported IDs minus sheet IDs gives the rows the user removed. For example,
                    // exported {1,2,3} and sheet {1,3,9} gives {2}; 9 is not deleted.
                    selectionSet.Combine(oids_check, esriSetOperation.esriSetDifference, out var rowsToDelete);

                    if (rowsToDelete != null && rowsToDelete.Count > 0)
                    {
                        this.CheckCancellation(ch);

                        var deleteCount = 0;
                        var oldCount = rowsToDelete.Count;
                        //find and delete the oids
                        ((ISelectionSet2)rowsToDelete).Update(null, true, out var cursor);
                        try
                        {
                            while (cursor.NextRow() != null)
                            {
                                cursor.DeleteRow();

                                deleteCount++;
                                var duration = DateTime.UtcNow - start;
                                if (duration.TotalMilliseconds > 100)
                                {
                                    ch.Message = string.Format(global::BriteTra.Resources.Resource.ExcelDataTransferManager_Import_DeletedRows, deleteCount, oldCount);
                                    this.CheckCancellation(ch);
                                    start = DateTime.UtcNow;
                                }
                            }
                        }
                        finally
                        {
                            // Released in finally so the cursor is freed even when cancellation
                            // throws mid-delete.
                            if (cursor != null) Marshal.ReleaseComObject(cursor);
                        }
                    }

                    // Template geometry; each new feature gets its own clone of it.
                    var shape = this.CreateShapeGeometry(manager.FeatureClass);
                    var count2 = 0;

                    var checkedOIDs = new HashSet<int>();

                    // Whenever selectedRowsByName has any entry, it must contain this worksheet's
                    // name, or the indexer throws.
                    if (this.selectedRowsByName.Count > 0)
                    {
                        checkedOIDs = this.selectedRowsByName[wsh.Name];
                    }


                    // When export IDs exist, only those IDs may be updated. An existing row with
                    // any other ID is written as a new row. When no IDs were recorded, any
                    // existing ID is updated.
                    var compareOIDs = oids == null ? null : new HashSet<int>(oids);
                    // Each value i addresses list row i - 1, so a value of 5 reads list row 4.
                    foreach (var i in checkedOIDs)
                    {
                        // This check sits outside the per-row try, so cancellation ends the loop
                        // instead of being logged.
                        this.CheckCancellation(ch);
                        count2++;

                        try
                        {
                            var row = listObject.ListRows[i - 1];
                            var oid_range = (Range)row.Range[Type.Missing, oidColumnIndex];
                            var v0 = comInvoker.GetPropertyValue<Range, object>(oid_range, x => x.Value2);
                            //get all fields value
                            var fieldValues = new Dictionary<int, object>();
                            foreach (var fieldIndex in fieldIndexes.Keys)
                            {
                                var oidField = (Range)row.Range[Type.Missing, fieldIndex];
                                var transferIndex = fieldIndexes[fieldIndex];
                                var value = comInvoker.GetPropertyValue<Range, object>(oidField, x => x.Value2);
                                fieldValues[transferIndex] = value;
                            }
                            // Rows with an empty OID cell and only empty field values are skipped.
                            if (IsEmptyCellValue(v0) && fieldValues.Values.All(x => x == null)) continue;

                            IRow row2 = null;
                            // A row is updated only when its OID is unique in the sheet, parses
                            // and resolves to an existing row. Otherwise a new row is created.
                            if (!datarowOnlyPartialyCompatiple.Contains(row.Index) && TryGetObjectId(v0, comInvoker, out var objectID))
                            {
                                row2 = GetRowOrNull(featureTable, objectID);
                                if (row2 != null && compareOIDs != null && !compareOIDs.Contains(objectID)) row2 = null;
                            }
                            if (row2 == null)
                            {
                                row2 = featureTable.CreateRow();
                                if (row2 is IFeature feature)
                                {
                                    feature.Shape = global::SoldeVik.Utils.AL.GeometryUtils.Clone(shape);
                                }
                                // Defaults are applied only to new rows, before the sheet values
                                // are written over them.
                                this.ApplyFieldDefaults(row2, fieldValues);
                            }
                            // Keys and Values of the same unmodified dictionary enumerate in
                            // matching order, so field indexes and values stay paired.
                            this.SetValues(row2, fieldValues.Keys.ToArray(), fieldValues.Values.ToArray());
                            row2.Store();
                        }
                        catch (Exception ex)
                        {
                            // A failing row is logged and the loop moves on to the next one.
                            Logger.Error(ex);
                        }
                        finally
                        {
                            // Only the progress message is throttled here; cancellation is checked
                            // at the top of each pass.
                            var duration = DateTime.UtcNow - start;
                            if (duration.TotalMilliseconds > 100)
                            {
                                ch.Message = string.Format(global::BriteTra.Resources.Resource.ExcelDataTransferManager_Import_InsertedOrUpdatedRows, count2, checkedOIDs.Count);
                                start = DateTime.UtcNow;
                            }
                        }
                    }
                }
                finally
                {
                    if (ch != null) ((IDisposable)ch).Dispose();
                }
            }
            // The COM references are released only when ShutdownExcel reports success.
            if (ShutdownExcel(app, wbk, wsh, comInvoker))
            {
                Marshal.ReleaseComObject(listObject);
                Marshal.ReleaseComObject(wsh);
                Marshal.ReleaseComObject(wbk);
                Marshal.ReleaseComObject(app);
            }
            // Reached only when nothing above has thrown, so a failed import leaves the table
            // registered.
            this.UnregisterTable(table);
        }
    }
}
