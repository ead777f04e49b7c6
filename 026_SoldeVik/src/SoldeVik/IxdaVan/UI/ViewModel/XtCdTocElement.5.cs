/*
 * Guards two actions of this view model behind a time-limited license check and defines two change
 * records. CheckLicenseThenStopSearching and CheckLicenseThenReset read the same license, check
 * the machine binding when one is needed, then either narrow a validity window or test the
 * subscription balance, and throw before acting if any test fails. Only when every test passes
 * does the first record a statistic and call StopSearching, and the second call Reset. Both
 * methods follow the same steps but throw different exception types at matching failure points.
 * DataSourceChange and TocElementChange implement IXtChangeDatasourcesChange and describe
 * themselves as text through ToString.
 */
using System;
using System.Linq;
using ObriNo.Licensing.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed partial class XtCdTocElement : XtBaseVM, IDisposable, SoldeVik.IxdaVan.UI.View.ITreeModel, global::IxdaVan.IDispatcherHolder
    {
        /// <summary>
        /// Runs the full license check and, only if no exception is thrown, counts a stop-search
        /// statistic and stops searching; the parameter is not read.
        /// </summary>
        private void CheckLicenseThenStopSearching(object parameter)
        {
            var license = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic;

            // A machine-bound license passes only when a HostID is present and equals this
            // machine's code; a missing HostID fails the same way as a mismatch.
            if (license.NeedHostID)
            {
                if (!license.HostID.HasValue || license.HostID.Value != global::IxdaVan.MachineIdentity.MachineCode)
                {
                    throw new global::IxdaVan.SystemFault();
                }
            }

            switch (license.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        // Without a protection date, the earliest representable date is used, so
                        // it never narrows the window and DayLimit below counts from that base.
                        DateTime protectionDate = license.ProtectionData.ProtectionDate.HasValue
                            ? license.ProtectionData.ProtectionDate.Value
                            : new DateTime(1, 1, 1);

                        // The window starts fully open and each present limit only moves validFrom
                        // later or validTo earlier, so the result is the intersection of all
                        // limits.
                        DateTime validFrom = DateTime.MinValue;
                        DateTime validTo = DateTime.MaxValue;

                        if (validFrom < protectionDate)
                            validFrom = protectionDate;

                        if (license.CreationDate.HasValue && validFrom < license.CreationDate.Value)
                            validFrom = license.CreationDate.Value;

                        // Activation both delays the start and, with a positive ActivationLimit,
                        // caps the end; for example an ActivationLimit of 30 ends the window 30
                        // days after ActivationDate.
                        if (license.ActivationDate.HasValue)
                        {
                            if (validFrom < license.ActivationDate.Value)
                                validFrom = license.ActivationDate.Value;

                            if (license.ActivationLimit.HasValue && license.ActivationLimit.Value > 0)
                            {
                                DateTime activationEnd = license.ActivationDate.Value.AddDays(license.ActivationLimit.Value);
                                if (validTo > activationEnd)
                                    validTo = activationEnd;
                            }
                        }

                        // The expiration date applies only when UseExpirationDate is set, so a
                        // stored date with the flag off leaves validTo unchanged.
                        if (license.ExpirationDate.HasValue && license.UseExpirationDate && validTo > license.ExpirationDate.Value)
                            validTo = license.ExpirationDate.Value;

                        // DayLimit is counted from the protection date, not from activation, and
                        // zero or negative values are ignored.
                        if (license.DayLimit.HasValue && license.DayLimit.Value > 0)
                        {
                            DateTime dayLimitEnd = protectionDate.AddDays(license.DayLimit.Value);
                            if (validTo > dayLimitEnd)
                                validTo = dayLimitEnd;
                        }

                        // One day of tolerance applies only to the start: if validFrom is 12 hours
                        // after now the check passes, if it is 36 hours after now it fails, while
                        // the end has no grace.
                        TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
                        // The current time is converted to UTC before the comparison, and the
                        // license dates are compared against it as they are.
                        DateTime now = DateTime.Now.ToUniversalTime();

                        if (validFrom > now + tolerance || now > validTo)
                            throw new OutOfMemoryException();

                        if (license.UsageType == LicenseUsageType.None)
                            throw new Exception();
                        break;
                    }
                case LicenseUsageType.Subscription:
                    {
                        // A subscription fails only when its remaining time is known and at most
                        // zero and the extra time is missing or also at most zero; if
                        // DaysLeftByUsageType is null, the check passes.
                        TimeSpan? daysLeft = license.DaysLeftByUsageType;
                        if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                        {
                            TimeSpan? extraDaysLeft = license.ExtraDaysLeftByUsageType;
                            if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                                throw new MemberAccessException();
                        }
                        break;
                    }
                // A license with no usage type, and any usage type not listed above, stops the
                // action with an exception.
                case LicenseUsageType.None:
                    throw new MemberAccessException();
                default:
                    throw new OutOfMemoryException();
            }

            // The statistic is recorded under the change-datasources tool's name before
            // StopSearching runs, so it is counted even if StopSearching then throws.
            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.StopSearch, 1);
            StopSearching();
        }

        /// <summary>
        /// Runs the same license steps as CheckLicenseThenStopSearching, with different exception
        /// types at several failure points, and then calls Reset; no statistic is recorded here,
        /// and the parameter is not read.
        /// </summary>
        private void CheckLicenseThenReset(object parameter)
        {
            var license = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic;

            if (license.NeedHostID)
            {
                if (!license.HostID.HasValue || license.HostID.Value != global::IxdaVan.MachineIdentity.MachineCode)
                {
                    throw new global::IxdaVan.MemberVisibilityError();
                }
            }

            switch (license.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        DateTime protectionDate = license.ProtectionData.ProtectionDate.HasValue
                            ? license.ProtectionData.ProtectionDate.Value
                            : new DateTime(1, 1, 1);

                        DateTime validFrom = DateTime.MinValue;
                        DateTime validTo = DateTime.MaxValue;

                        if (validFrom < protectionDate)
                            validFrom = protectionDate;

                        if (license.CreationDate.HasValue && validFrom < license.CreationDate.Value)
                            validFrom = license.CreationDate.Value;

                        if (license.ActivationDate.HasValue)
                        {
                            if (validFrom < license.ActivationDate.Value)
                                validFrom = license.ActivationDate.Value;

                            if (license.ActivationLimit.HasValue && license.ActivationLimit.Value > 0)
                            {
                                DateTime activationEnd = license.ActivationDate.Value.AddDays(license.ActivationLimit.Value);
                                if (validTo > activationEnd)
                                    validTo = activationEnd;
                            }
                        }

                        if (license.ExpirationDate.HasValue && license.UseExpirationDate && validTo > license.ExpirationDate.Value)
                            validTo = license.ExpirationDate.Value;

                        if (license.DayLimit.HasValue && license.DayLimit.Value > 0)
                        {
                            DateTime dayLimitEnd = protectionDate.AddDays(license.DayLimit.Value);
                            if (validTo > dayLimitEnd)
                                validTo = dayLimitEnd;
                        }

                        TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
                        DateTime now = DateTime.Now.ToUniversalTime();

                        if (validFrom > now + tolerance || now > validTo)
                            throw new SystemException();

                        if (license.UsageType == LicenseUsageType.None)
                            throw new global::IxdaVan.NullDereferenceError();
                        break;
                    }
                case LicenseUsageType.Subscription:
                    {
                        TimeSpan? daysLeft = license.DaysLeftByUsageType;
                        if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                        {
                            TimeSpan? extraDaysLeft = license.ExtraDaysLeftByUsageType;
                            if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                                throw new SystemException();
                        }
                        break;
                    }
                case LicenseUsageType.None:
                    throw new MemberAccessException();
                default:
                    throw new OutOfMemoryException();
            }

            Reset();
        }

        /// <summary>
        /// Holds the old and new data source of a single change together with the optional way the
        /// change was chosen; the fields are set once in the constructor and never reassigned.
        /// </summary>
        public sealed class DataSourceChange : IXtChangeDatasourcesChange
        {
            private readonly XtDataSource oldDataSource;
            private readonly XtDataSource newDataSource;
            /// <summary>
            /// Nullable, so a change can be recorded without saying how its data source was chosen.
            /// </summary>
            private readonly ChangeDatasourceByType? changeDatasourceBy;

            public DataSourceChange(XtDataSource oldDataSource, XtDataSource newDataSource, ChangeDatasourceByType? changeDatasourceBy)
            {
                this.oldDataSource = oldDataSource;
                this.newDataSource = newDataSource;
                this.changeDatasourceBy = changeDatasourceBy;
            }

            public XtDataSource OldDataSource
            {
                get { return oldDataSource; }
            }

            public XtDataSource NewDataSource
            {
                get { return newDataSource; }
            }

            public ChangeDatasourceByType? ChangeDatasourceBy
            {
                get { return changeDatasourceBy; }
            }

            public override string ToString()
            {
                // Either data source may be null; a null source or a null FullPath becomes an
                // empty string in the text rather than throwing.
                string oldPath = OldDataSource == null ? null : OldDataSource.FullPath;
                string newPath = NewDataSource == null ? null : NewDataSource.FullPath;

                // The text joins three looked-up strings with the old path and the new path, in
                // that order.
                return string.Concat(
                    global::IxdaVan.StringLookup.Decrypt("", 61804),
                    oldPath ?? string.Empty,
                    global::IxdaVan.StringLookup.Decrypt("", 58662),
                    newPath ?? string.Empty,
                    global::IxdaVan.StringLookup.Decrypt("", 61150));
            }
        }

        /// <summary>
        /// Wraps a whole table-of-contents element as one change, and its text lists the element's
        /// own changes.
        /// </summary>
        public sealed class TocElementChange : IXtChangeDatasourcesChange
        {
            /// <summary>
            /// Set only through the private setter called from the constructor, so the wrapped
            /// element stays fixed for the object's lifetime.
            /// </summary>
            private XtCdTocElement tocElement;

            public TocElementChange(XtCdTocElement tocElement)
            {
                this.TocElement = tocElement;
            }

            public XtCdTocElement TocElement
            {
                get { return tocElement; }
                private set { tocElement = value; }
            }

            public override string ToString()
            {
                // Each entry of the element's Changes is rendered with its own ToString and placed
                // on its own line, so nested changes appear in the order Changes yields them.
                string changes = string.Join(Environment.NewLine, this.TocElement.Changes.Select(c => c.ToString()));
                // The element's DisplayName sits between two looked-up strings to form a header
                // line, and the joined list of changes follows after a line break.
                return global::IxdaVan.StringLookup.Decrypt("", 58668) + this.TocElement.DisplayName + global::IxdaVan.StringLookup.Decrypt("", 61617) + Environment.NewLine + changes;
            }
        }
    }
}
