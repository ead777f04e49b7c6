/*
 * Exports each table in DataSources to its own worksheet of one Excel workbook, after checking the
 * time-limited license and the column limits. ExportAttributesToExcel drives the run. It validates
 * the license, calls ValidateParameters and deletes any existing output file. Then, for each
 * table, it sets the inherited DataSource property, prepares a cursor and calls Export2File.
 * Export2File writes a header row and the data rows through an OpenXmlHelper created in a separate
 * AppDomain, and picks a unique sheet name from the _workbookSheetNames set that all tables share.
 * GetColumns decides which fields become columns, both for the export and for the column-count
 * check.
 */
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Policy;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using System.Reflection;
using System;
using ObriNo.Licensing.Core;
using BriteTra.Resources;

namespace BriteTra.Executors
{
    /// <summary>
    ///  Represents an executor object that exports table attributes to a Microsoft Excel file.
    /// </summary>
    public class ExportTablesToExcelFileExecutor : ExportAttributesToExcelFileExecutor
    {
        /// <summary>
        /// Sheet names already used by this instance. Export2File reads it to pick a free name and
        /// adds each name it uses. Nothing shown clears it, so names persist for the life of the
        /// executor.
        /// </summary>
        private readonly HashSet<string> _workbookSheetNames = new HashSet<string>();

        /// <summary>
        /// Gets the data source to export attributes from.
        /// </summary>
        /// <returns>The data source to export attributes from.</returns>
        public IReadOnlyList<IAttributeTable> DataSources { get; set; }

        /// <summary>
        /// Fails before anything is written if a table would produce more columns than allowed.
        /// DataSources must already be set, and the first table over the limit stops the check.
        /// </summary>
        protected override void ValidateParameters()
        {
            var fileName = string.IsNullOrEmpty(FileName);

            // If the file name set then use different max column size.
            var maxColumnCount = fileName ? GetMaxColumnCount() : 16384;

            foreach (var attributeTable in DataSources)
            {
                // The count comes from GetColumns, so the check sees the same filtered, visible
                // field list that Export2File later writes.
                var count = GetExportedFieldsCount(attributeTable);

                if (count > maxColumnCount)
                {
                    throw new Exception(string.Format(Resource.ExportAttributesToExcelFileExecutor_TooManyFieldsError,
                        maxColumnCount));
                }
            }
        }

        internal override void ExportAttributesToExcel(TrackCancelHelper tracker)
        {
            // License checks run first, so an invalid or expired license throws before any
            // parameter check, file deletion or export.
            var license = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic;

            // The license may be bound to this machine.
            if (license.NeedHostID)
            {
                // A missing host ID counts as a mismatch, as does any ID that differs from the
                // current machine's.
                int? hostId = license.HostID;
                if (!hostId.HasValue || hostId.Value != HostInfo.CurrentHostId)
                {
                    throw new LicenseHostMismatchException();
                }
            }

            switch (license.UsageType)
            {
                // For perpetual and trial licenses, validFrom becomes the latest of the first-use,
                // creation and activation dates. validTo becomes the earliest of activation plus
                // ActivationLimit days, the expiration date when UseExpirationDate is set, and
                // first use plus DayLimit days. Limits of zero or less are ignored. Example: first
                // use on day 5 and activation on day 10, with ActivationLimit 30 and DayLimit 14,
                // give a window from day 10 to day 19.
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // Without a recorded first use the fallback is year 1, which equals
                    // DateTime.MinValue and so leaves validFrom unchanged.
                    DateTime firstUseDate = license.ProtectionData.FirstUseDate ?? new DateTime(1, 1, 1);
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MaxValue;

                    if (validFrom < firstUseDate)
                    {
                        validFrom = firstUseDate;
                    }

                    if (license.CreationDate.HasValue && validFrom < license.CreationDate.Value)
                    {
                        validFrom = license.CreationDate.Value;
                    }

                    if (license.ActivationDate.HasValue)
                    {
                        if (validFrom < license.ActivationDate.Value)
                        {
                            validFrom = license.ActivationDate.Value;
                        }

                        if (license.ActivationLimit.HasValue && license.ActivationLimit.Value > 0)
                        {
                            DateTime activationEnd = license.ActivationDate.Value.AddDays(license.ActivationLimit.Value);
                            if (validTo > activationEnd)
                            {
                                validTo = activationEnd;
                            }
                        }
                    }

                    if (license.ExpirationDate.HasValue && license.UseExpirationDate &&
                        validTo > license.ExpirationDate.Value)
                    {
                        validTo = license.ExpirationDate.Value;
                    }

                    if (license.DayLimit.HasValue && license.DayLimit.Value > 0)
                    {
                        DateTime dayLimitEnd = firstUseDate.AddDays(license.DayLimit.Value);
                        if (validTo > dayLimitEnd)
                        {
                            validTo = dayLimitEnd;
                        }
                    }

                    DateTime now = DateTime.Now.ToUniversalTime();
                    // The start may lie up to one day after the current UTC time and still pass;
                    // the end has no such tolerance.
                    if (validFrom > now + new TimeSpan(1, 0, 0, 0) || now > validTo)
                    {
                        throw new LicenseExpiredException();
                    }

                    if (license.UsageType == LicenseUsageType.None)
                    {
                        throw new InvalidOperationException();
                    }

                    break;
                case LicenseUsageType.Subscription:
                    // A subscription is rejected only when DaysLeftByUsageType has a value of zero
                    // or less and no positive extra days remain. A null days-left value passes.
                    TimeSpan? daysLeft = license.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                    {
                        TimeSpan? extraDaysLeft = license.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                        {
                            throw new SubscriptionExpiredException();
                        }
                    }

                    break;
                case LicenseUsageType.None:
                    throw new LicenseMissingException();
                default:
                    throw new UnsupportedLicenseTypeException();
            }

            tracker.Message = Resource.Executor_ValidatingParameters;

            ValidateParameters();

            ExportAttributesToFileExecutor.CheckForCancellation(tracker);

            tracker.Message = Resource.PrepareSourceData;
            // The progress range counts tables, not rows: there is one Step per entry in
            // DataSources.
            tracker.MinRange = 0;
            tracker.MaxRange = DataSources.Count;
            tracker.StepValue = 1;

            // The helper does not overwirte the file. We will do this for the user.
            if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
            {
                // The deletion happens once, before the loop, so the file is removed only at the
                // start of a run and never between tables.
                File.Delete(FileName);
            }

            // export all tables one by one.
            foreach (var attributeTable in DataSources)
            {
                // DataSource is shared state. PrepareDataSource, GetColumns and the sheet naming
                // in Export2File all read the current table from it, so it must be set first.
                this.DataSource = attributeTable;

                ISelectionSet selectionSet = TableUtils.GetSelectionSet(this.DataSource);
                // JustSelectedItems is set before PrepareDataSource runs. A null or empty
                // selection set leaves it false.
                this.JustSelectedItems = (selectionSet?.Count ?? 0) > 0;

                PrepareDataSource(out ICursor cursor, out int featureCount);
                try
                {
                    ExportAttributesToFileExecutor.CheckForCancellation(tracker);

                    // Export to file.
                    if (string.IsNullOrEmpty(FileName) == false)
                    {
                        IList<ExportColumnInfo> columns = GetColumns(this.DataSource);
                        Export2File(tracker, columns, cursor, featureCount);
                    }
                }
                finally
                {
                    // The cursor is a COM object, released in finally so that it is freed even
                    // when cancellation or the export throws.
                    if (cursor != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                    }
                }

                tracker.Step();
            }
        }

        internal override void Export2File(TrackCancelHelper tracker, IList<ExportColumnInfo> columns, 
            ICursor cursor, int featureCount)
        {
            // An Excel sheet has 1,048,576 rows and row 1 holds the headers, so at most 1,048,575
            // data rows fit. This cap is also the total shown in progress messages.
            int howManyRowsCanBeExported = Math.Min(1048575, featureCount);
            tracker.Message = string.Format(Resource.ExportAttributesExecutor_Message, 0, howManyRowsCanBeExported);
            // Columns past 16384 are left out of both the header and the value buffer.
            int headerColumnsCount = Math.Min(16384, columns.Count);

            string assemblyPath = Assembly.GetExecutingAssembly().CodeBase;

            // The helper runs in a separate AppDomain built from MyComputer-zone evidence and that
            // zone's standard sandbox permission set. Unloading the domain in the outer finally
            // tears down everything the helper loaded.
            Evidence evidence = new Evidence();
            evidence.AddHostEvidence(new Zone(System.Security.SecurityZone.MyComputer));
            PermissionSet ps = SecurityManager.GetStandardSandbox(evidence);
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            AppDomain ad = AppDomain.CreateDomain("ClosedXmlDomain", evidence, setup, ps);

            // Answers every assembly-resolution request in the current domain with this assembly's
            // file, whatever name is asked for. It is attached only while this method runs and is
            // removed in the outer finally.
            ResolveEventHandler currentDomainOnAssemblyResolve = delegate
            {
                return Assembly.LoadFrom(assemblyPath);
            };

            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += currentDomainOnAssemblyResolve;

                // Name of the worksheet is the featue layer name.
                string workbookSheetName = (DataSource as IFeatureLayer)?.Name ?? (DataSource as IStandaloneTable)?.Name ?? 
                    Resource.ExportAttributesToExcelFileExecutor_ExcelWorkbookSheetName;
                // Names are cut to 26 characters, five under Excel's 31-character sheet-name
                // limit, so a suffix such as _2 or _9999 still fits.
                if (workbookSheetName.Length > 26)
                {
                    workbookSheetName = workbookSheetName.Substring(0, 26);
                }

                // Rename the worksheet to avoid name collisions.
                var worksheetName = workbookSheetName;
                // If the name is taken, the suffixes _2, _3 and so on are tried until a free one
                // is found. For example, a third table named Roads becomes Roads_3 after Roads and
                // Roads_2.
                if (_workbookSheetNames.Contains(workbookSheetName))
                {
                    for (int i = 2;; i++)
                    {
                        if (!_workbookSheetNames.Contains(worksheetName = string.Format("{0}_{1}", workbookSheetName, i)))
                        {
                            break;
                        }
                    }
                }

                // Use helper object to avoid locking the Excel file in case of any exception.
                var helper = (ExportAttributesToExcelFileExecutor.OpenXmlHelper)
                    ad.CreateInstanceFromAndUnwrap(assemblyPath, 
                        typeof(ExportAttributesToExcelFileExecutor.OpenXmlHelper).FullName ?? string.Empty,
                        true, BindingFlags.Default, null, new object[] { FileName, worksheetName, true }, null, null);
                // Add it to the set of used worksheet names.
                _workbookSheetNames.Add(worksheetName);
                // The helper is created in the other domain from this assembly's file, with
                // FileName, the chosen sheet name and true passed to its constructor. Its sheet
                // name is recorded only after creation succeeds. This try ensures the helper is
                // disposed whether writing succeeds or fails.
                try
                {
                    // If we are exporting alias names, otherwise we use the field names from our field.
                    bool exportFieldAliases = this.ExportFieldAliases;
                    // Write the headers on row number 1
                    for (var i = 0; i < headerColumnsCount; i++)
                    {
                        // Cell indices are 1-based. Row 1 takes each column's alias or field name,
                        // depending on ExportFieldAliases.
                        helper.SetCellValue(1, i + 1, exportFieldAliases ? columns[i].Alias : columns[i].Field.Name,
                            true);
                    }

                    if (cursor != null)
                    {
                        // Used to fill in the values in the rows.
                        ValueManager mgr = new ValueManager(this.DomainAndSubtypeDescriptions,
                            this.DataSource.AttributeTable as ISubtypes, columns);
                        int rowCounter = 0;
                        // One buffer is reused for every row; FillWithValues overwrites it each
                        // time before its cells are written.
                        object[] objects = new object[headerColumnsCount];

                        var started = DateTime.UtcNow;
                        // Write the values in rows.
                        while (true)
                        {
                            IRow row = cursor.NextRow();
                            if (row == null)
                            {
                                // No more rows.
                                break;
                            }

                            // The cap is checked after NextRow, so with more rows than fit, one
                            // extra row is fetched and then dropped as the loop ends. Data rows
                            // land on sheet rows 2 through 1,048,576.
                            if (rowCounter >= 1048575)
                            {
                                // XLWorkbook complains if we exceed the maximum number of rows.
                                break;
                            }

                            // Cancellation is checked once per row, so a cancel takes effect
                            // between rows.
                            ExportAttributesToFileExecutor.CheckForCancellation(tracker);
                            // Assign the field values to the objects array.
                            mgr.FillWithValues(objects, row, false);
                            // Write the objects[] in row <rowCounter + 2>.
                            for (int cellIndex = 0; cellIndex < objects.Length; cellIndex++)
                            {
                                // The target is row rowCounter + 2 because sheet row 1 holds the
                                // header and rowCounter starts at 0.
                                helper.SetCellValue(rowCounter + 2, cellIndex + 1, objects[cellIndex], false);
                            }

                            rowCounter++;
                            // How often should we send a message?
                            if ((DateTime.UtcNow - started).TotalMilliseconds > 100.0)
                            {
                                started = DateTime.UtcNow;
                                tracker.Message = string.Format(Resource.ExportAttributesExecutor_Message, rowCounter,
                                    howManyRowsCanBeExported);
                            }
                        }

                        // The final message shows the exact count written, which the throttled
                        // updates may have skipped.
                        tracker.Message = string.Format(Resource.ExportAttributesExecutor_Message, rowCounter,
                            howManyRowsCanBeExported);
                    }

                    // Save runs only after every row has been written; on an exception the helper
                    // is disposed without saving.
                    helper.Save();
                }
                finally
                {
                    helper?.Dispose();
                }
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= currentDomainOnAssemblyResolve;
                if (ad != null)
                {
                    // Unloading the domain after Dispose also unloads the assemblies it loaded.
                    AppDomain.Unload(ad);
                }
            }
            
        }

        /// <summary>
        /// Uses the same column selection as the export, so the count equals the number of columns
        /// Export2File would write before its 16384 cap.
        /// </summary>
        public static int GetExportedFieldsCount(IAttributeTable attributeTable)
        {
            return GetColumns(attributeTable).Count;
        }

        /// <summary>
        /// A null table, or one with no underlying AttributeTable, gives an empty list. Unsupported
        /// fields are skipped. Index keeps each field's position in its source collection, not its
        /// position in the result.
        /// </summary>
        private static IList<ExportColumnInfo> GetColumns(IAttributeTable attributeTable)
        {
            List<ExportColumnInfo> list = new List<ExportColumnInfo>();
            if (attributeTable?.AttributeTable == null)
            {
                return list;
            }

            switch (attributeTable)
            {
                // Case order matters: an object that implements both ILayerFields and ITableFields
                // is read as layer fields.
                case ILayerFields fields:
                    // For feature layers database fields and layer fields are going to be different. We are going to use layer fields to filter.
                    for (int i = 0; i < fields.FieldCount; i++)
                    {
                        var field = fields.get_Field(i);
                        if (ExportAttributesToFileExecutor.IsFieldSupported(field))
                        {
                            list.Add(new ExportColumnInfo(field, (IFieldInfo3) fields.get_FieldInfo(i)) {Index = i});
                        }
                    }
                    
                    break;
                // Export all fields of the table.
                case ITableFields tableFields:
                    for (int i = 0; i < tableFields.FieldCount; i++)
                    {
                        var field = tableFields.get_Field(i);
                        if (ExportAttributesToFileExecutor.IsFieldSupported(field))
                        {
                            list.Add(new ExportColumnInfo(field, (IFieldInfo3) tableFields.get_FieldInfo(i)) {Index = i});
                        }
                    }

                    break;
                default:
                    // Fallback columns carry no field info, only the field itself. The fields are
                    // read from the object as an ITable when it is one, and otherwise from its
                    // AttributeTable.
                    ITable table1 = attributeTable as ITable ?? attributeTable.AttributeTable;
                    IFields fields1 = table1.Fields;
                    for (int i = 0; i < fields1.FieldCount; i++)
                    {
                        var field = fields1.get_Field(i);
                        if (ExportAttributesToFileExecutor.IsFieldSupported(field))
                        {
                            list.Add(new ExportColumnInfo(field) {Index = i});
                        }
                    }

                    break;
            }

            // Keep only the visible fields in the layer's field order.
            if (attributeTable is IOrderedLayerFields orderedLayerFields)
            {
                IFieldInfoSet fieldInfos = orderedLayerFields.FieldInfos;
                var exportedFields = new List<ExportColumnInfo>();
                for (int i = 0; i < fieldInfos.Count; i++)
                {
                    if (fieldInfos.get_FieldInfo(i).Visible)
                    {
                        var exportColumnInfo = list.Find(p => p.Field.Name == fieldInfos.get_FieldName(i));
                        if (exportColumnInfo != null)
                        {
                            exportedFields.Add(exportColumnInfo);
                        }
                    }
                }

                list = exportedFields;
            }

            return list;
        }
    }
}
