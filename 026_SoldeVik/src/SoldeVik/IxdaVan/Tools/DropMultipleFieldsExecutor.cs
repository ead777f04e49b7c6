/*
 * Deletes a set of named fields from an ArcGIS table after checking a time-limited license and the
 * inputs. The public Execute wraps a cancel tracker, logs and rethrows any failure, and hands off
 * to the private Execute. That method resets the shared deleted-field counter and validates the
 * license period, the table and the field list. It then maps each requested name to the base table
 * that owns it (through relationship query info when the table is a join) and to a deletable
 * IField through FindField. Each base table gets an exclusive schema lock while its fields are
 * deleted one by one, and per-field failures are collected and thrown together as one aggregate
 * exception after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Provides functionality to delete a given collection of fields from a workspace.
    /// </summary>
    public sealed class DropMultipleFieldsExecutor
    {
        /// <summary>
        /// COM HRESULT values from DeleteField that the catch block below turns into specific
        /// DeleteFieldException kinds; any other code falls to the default kind.
        /// </summary>
        private const int NoSchemaLicenseErrorCode = -2147220960;
        private const int ColumnNotFoundErrorCode = -2147220648;
        private const int DbmsNotSupportedErrorCode = -2147215862;
        private const int DeleteLastFieldErrorCode = -2147219875;
        private const int DeleteRelKeyFieldErrorCode = -2147219873;
        private const int DeleteRequiredFieldErrorCode = -2147219877;
        private const int DeleteSubtypeFieldErrorCode = -2147219876;
        private const int DeleteWeightFieldErrorCode = -2147219878;

        /// <summary>
        /// Read and written only through Interlocked, so DeletedFieldCount can be read from another
        /// thread while deletion runs; it is reset at the start of each run and incremented once
        /// per successful DeleteField.
        /// </summary>
        private long _deletedFieldCount;

        /// <summary>
        /// Gets or sets the table containing the fields to be deleted.
        /// </summary>
        /// <value>The table containing the fields to be deleted.</value>
        public ITable Table { get; set; }


        /// <summary>
        /// Gets or sets the names of the fields to be deleted.
        /// </summary>
        /// <value>The names of the fields to be deleted.</value>
        public ICollection<string> Fields { get; set; }

        /// <summary>
        /// Gets the number of fields deleted in the dataset.
        /// </summary>
        /// <value>The number of fields deleted in the dataset.</value>
        public int DeletedFieldCount => (int) Interlocked.Read(ref _deletedFieldCount);

        /// <summary>
        /// Excecutes this Fields Deleter with the values provided in the properties of this instance.
        /// </summary>
        public void Execute(ITrackCancel? trackCancel = null)
        {
            // Wraps the optional ITrackCancel for progress and cancellation; the helper is
            // disposed when Execute returns or throws.
            using var progressor = new TrackCancelHelper(trackCancel);

            try
            {
                Execute(progressor);
            }
            catch (Exception ex)
            {
                // Logs with the method name and then rethrows unchanged, so callers still get the
                // original exception, including the aggregate of per-field failures.
                Logger.Error(ex, nameof(Execute));
                throw;
            }
        }
        
        /// <summary>
        /// Table and Fields must be set before this runs. It returns quietly when no field matches
        /// or cancellation is pending, and throws after the loop if any field failed.
        /// </summary>
        private void Execute(TrackCancelHelper progressor)
        {
            #region Precondition Checks

            // Reset fieldcount
            Interlocked.Exchange(ref _deletedFieldCount, 0);

            // When the license is bound to a host, a missing host ID or one that differs from this
            // machine's code stops the run before any input is checked.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (License.TimeLimitedLicense.Lic.HostID == null ||
                    License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new NotSupportedFault055();
                }
            }

            // now and end bound the allowed period: now starts at the earliest value and is raised
            // to the latest known start date, while end starts at the latest value and is lowered
            // to the earliest applicable limit.
            var now = DateTime.MinValue;
            var end = DateTime.MaxValue;

            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        // A missing protection date falls back to year 1, which leaves now
                        // unchanged; begin is also the base for the day limit further down.
                        var begin = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null ? License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);

                        if (now < begin)
                        {
                            now = begin;
                        }

                        // Check if the build date is latest
                        if (License.TimeLimitedLicense.Lic.CreationDate != null)
                        {
                            if (now < License.TimeLimitedLicense.Lic.CreationDate.Value)
                            {
                                now = License.TimeLimitedLicense.Lic.CreationDate.Value;
                            }
                        }

                        if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            // Check if current is latest
                            if (now < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                            {
                                now = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                            }

                            // Convert algorithm to get real ending date
                            if (License.TimeLimitedLicense.Lic.ActivationLimit != null)
                            {
                                // Only a positive activation limit narrows end; an activation at
                                // day D with a limit of 30 gives an end of D plus 30 days, if that
                                // is earlier than the current end.
                                if (License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                                {
                                    // Check if ending date is latest
                                    if (end > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    {
                                        end = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                                    }
                                }
                            }
                        }

                        // Convert algorithm to get real ending date
                        if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                        {
                            // Check if ending date is latest
                            if (License.TimeLimitedLicense.Lic.UseExpirationDate == true)
                            {
                                // The expiration date applies only when UseExpirationDate is
                                // explicitly true; a null or false flag ignores it even when a
                                // date is present.
                                if (end > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                {
                                    end = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                                }
                            }
                        }

                        // Convert algorithm to get real ending date
                        if (License.TimeLimitedLicense.Lic.DayLimit != null)
                        {
                            // The day limit counts from begin (the protection date or year 1), not
                            // from activation, and like the other limits it can only lower end.
                            if (License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                            {
                                // Check if ending date is latest
                                if (end > begin.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                                {
                                    end = begin.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                                }
                            }
                        }

                        // Double check, make sure not using simulated date to assume
                        var tenDays = new TimeSpan(1, 0, 0, 0);
                        // The check below passes when now, the latest start date, is at most one
                        // day past the current UTC time and that UTC time has not passed end. For
                        // example, a start date twelve hours ahead passes, one two days ahead
                        // fails with NotSupportedFault056.
                        var now2 = DateTime.Now;

                        var utcTime = now2.ToUniversalTime();

                        if (now <= utcTime + tenDays && utcTime <= end)
                        {
                        }
                        else
                        {
                            throw new NotSupportedFault056();
                        }

                        if (License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                        {
                            throw new SysFault057();
                        }
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    {
                        // A null remaining time passes without a check. Otherwise the run stops
                        // only when the regular remaining time is zero or negative and the extra
                        // remaining time is absent or also zero or negative.
                        if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                        {
                            var daysLeft = License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;

                            if (daysLeft.TotalSeconds <= 0)
                            {
                                if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
                                {
                                    daysLeft = License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                                }

                                if (daysLeft.TotalSeconds <= 0)
                                {
                                    throw new OutOfMemoryException();
                                }
                            }
                        }
                    }
                    break;
                // Usage type None and any value not listed above both stop the run before the
                // table is touched.
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new InvalidOperationException();

                default:
                    throw new MemberAccessException();
            }
            
            // Inputs are checked in this order: Table null, Fields null, then Fields empty, each
            // with its own exception.
            if (Table == null)
            {
                throw new RequiredParameterNullException($"Invalid {nameof(Table)}.");
            }

            if (Fields == null)
            {
                throw new RequiredParameterNullException($"Invalid {nameof(Fields)}.");
            }

            if (Fields.Count == 0)
            {
                throw new InvalidRequiredParameterException($"Invalid {nameof(Fields)}");
            }

            // For a layer that exposes IAttributeTable, the read-only and edit-session checks
            // apply to its underlying attribute table; if neither object is a dataset, both checks
            // are skipped.
            var attributeTable = Table as IAttributeTable;

            var dataset = (attributeTable != null ? attributeTable.AttributeTable as IDataset : Table as IDataset);

            if (dataset != null)
            {
                if (dataset.IsReadOnly())
                {
                    throw new InvalidRequiredParameterException($"Invalid {nameof(Table)}.", Resource.DropMultipleFieldsExecutor_ReadonlyDataset);
                }

                if (dataset.IsBeingEdited())
                {
                    throw new InvalidRequiredParameterException($"Invalid {nameof(Table)}.", Resource.DropMultipleFieldsExecutor_DatasetIsBeingEdited);
                }
            }

            #endregion

            // Prepare fields set mapping with their base table
            var relQueryTableInfo = (Table is IDisplayTable ? ((IDisplayTable)Table).DisplayTable as IRelQueryTableInfo : Table as IRelQueryTableInfo);

            // For a joined table (directly or through IDisplayTable's display table), each name is
            // resolved to the base table that owns it, so the field is deleted from that table
            // rather than the join. Names with no base table or no deletable match are dropped,
            // and the rest are grouped by base table.
            IDictionary<ITable, ICollection<IField>> tableFieldsMap;

            if (relQueryTableInfo != null)
            {
                tableFieldsMap = Fields
                    .Select(f => Tuple.Create(f, relQueryTableInfo.GetBaseTableOfField(f)))
                    .Where(sb => (sb.Item2 != null))
                    .Select(sc => Tuple.Create(sc, FindField(sc.Item2, sc.Item1)))
                    .Where(si => (si.Item2 != null))
                    .GroupBy(sr => sr.Item1.Item2, sr => sr.Item2).Select(fieldGroup => fieldGroup)
                    .ToDictionary(x => x.Key, x => (ICollection<IField>)x.ToList());
            }
            else
            {
                // Without join info every name is looked up in one table (the attribute table for
                // a layer); unmatched or non-deletable names are silently left out, so the map
                // always holds one entry, possibly with an empty list.
                var table = attributeTable != null ? attributeTable.AttributeTable : Table;

                var tmpMapping = new Dictionary<ITable, ICollection<IField>>();
                tmpMapping.Add(table, Fields.Select(f => FindField(table, f)).Where(x => x != null).ToList());

                tableFieldsMap = tmpMapping;
            }

            // Total fields across all tables, used as the progressor range; when it is zero, for
            // example because every name is unknown, the method ends without error.
            var itemCount = tableFieldsMap.Aggregate(0, (x, y) => x + y.Value.Count);

            if (itemCount == 0 || progressor.CancellationPending)
            {
                return;
            }
            
            progressor.SetProgressorValues(0, itemCount, 1);

            // Create a list of exceptions which will be populated with occurred exceptions during the delete
            var exceptions = new List<Exception>(itemCount);

            try
            {
                foreach (var sets in tableFieldsMap)
                {
                    // Tables that do not implement ISchemaLock are edited without any lock change.
                    var schemaLock = sets.Key as ISchemaLock;

                    // The exclusive lock is requested before the first delete in this table, and
                    // the finally block restores the shared lock even on cancellation or failure.
                    // If getting the lock throws, that exception leaves the loop and the remaining
                    // tables are skipped.
                    try
                    {
                        // Try to acquire an exclusive schema lock
                        schemaLock?.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);

                        foreach (var field in sets.Value)
                        {
                            // Check if user cancelled
                            if (progressor.CancellationPending)
                            {
                                // Returns from the whole method; the inner finally still restores
                                // this table's lock, and the outer finally still throws any
                                // failures collected before the cancel.
                                return;
                            }

                            progressor.Message = string.Format(Resource.DropMultipleFieldsExecutor_DeletingField, field.Name);

                            try
                            {
                                // A failed delete does not stop the loop: the error is recorded
                                // below and the next field is tried.
                                sets.Key.DeleteField(field);

                                Interlocked.Increment(ref _deletedFieldCount);
                            }
                            catch (System.Runtime.InteropServices.COMException exception)
                            {
                                switch (exception.ErrorCode)
                                {
                                    case NoSchemaLicenseErrorCode:
                                        exceptions.Add(DeleteFieldException.CreateNoSchemaLicenseDeleteFieldException(field.Name, exception));
                                        break;
                                    case DbmsNotSupportedErrorCode:
                                        exceptions.Add(DeleteFieldException.CreateDbmsNotSupportDeleteFieldException(field.Name, exception));
                                        break;
                                    case ColumnNotFoundErrorCode:
                                        exceptions.Add(DeleteFieldException.CreateColumnNotFoundDeleteFieldException(field.Name, exception));
                                        break;
                                    case DeleteLastFieldErrorCode:
                                        exceptions.Add(DeleteFieldException.CreateDeleteLastFieldException(field.Name, exception));
                                        break;
                                    case DeleteRelKeyFieldErrorCode:
                                        exceptions.Add(DeleteFieldException.CreateDeleteRelKeyFieldException(field.Name, exception));
                                        break;
                                    case DeleteRequiredFieldErrorCode:
                                        exceptions.Add(DeleteFieldException.CreateDeleteRequiredFieldException(field.Name, exception));
                                        break;
                                    case DeleteSubtypeFieldErrorCode:
                                        exceptions.Add(DeleteFieldException.CreateDeleteSubtypeFieldException(field.Name, exception));
                                        break;
                                    case DeleteWeightFieldErrorCode:
                                        exceptions.Add(DeleteFieldException.CreateDeleteWeightFieldException(field.Name, exception));
                                        break;
                                    default:
                                        exceptions.Add(DeleteFieldException.CreateDefaultDeleteFieldException(field.Name, exception));
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                // Exceptions other than COM errors are recorded with the default
                                // kind.
                                exceptions.Add(DeleteFieldException.CreateDefaultDeleteFieldException(field.Name, e));
                            }

                            // Advances once per attempted field, whether it succeeded or not, so
                            // after the last field the position equals itemCount.
                            progressor.Step();
                        }
                    }
                    finally
                    {
                        schemaLock?.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                    }
                }
            }
            finally
            {
                // Progress is marked complete only when not cancelled, but collected failures are
                // thrown in both cases; this throw replaces any exception already leaving the try
                // block.
                if (!progressor.CancellationPending)
                {
                    progressor.Position = progressor.MaxRange;
                    progressor.Message = Resource.OperationComplete;
                }

                if (exceptions.Count > 0)
                {
                    throw new SoldeVikAggregateException(exceptions);
                }
            }
        }

        /// <summary>
        /// Returns the field only if it is found and deletable; a null or empty name, an unknown
        /// name or a non-deletable field gives null. The lookup first ignores name qualification
        /// using the workspace's SQL syntax, then falls back to an exact FindField. The table must
        /// be an IDataset, or the cast throws InvalidCastException.
        /// </summary>
        private static IField? FindField(ITable table, string? fieldExpression)
        {
            if (!string.IsNullOrEmpty(fieldExpression))
            {
                int iFieldIndex = -1;

                ISQLSyntax? sqlSyntax;

                if ((sqlSyntax = ((IDataset)table).Workspace as ISQLSyntax) != null)
                {
                    ((IFields2)table.Fields).FindFieldIgnoreQualification(sqlSyntax, fieldExpression, out iFieldIndex);
                }

                if (iFieldIndex < 0)
                {
                    iFieldIndex = table.FindField(fieldExpression);
                }

                if (iFieldIndex >= 0)
                {
                    var field = table.Fields.Field[iFieldIndex];

                    if (field != null && field.IsDeletable())
                    {
                        return field;
                    }
                }
            }

            return null;
        }
    }
}
