/*
 * Turns a License into an ExportFormat status. The three Is…Valid predicates each test whether one
 * license kind is inside its countdown window. GetLicenseStatus checks trial, then perpetual
 * maintenance, then subscription, and the first match wins. Inside a window, zero days gives the
 * hard-limit value and more days give the soft one.
 */
using SoldeVik.Common.Licensing;

namespace IxdaVan
{
    internal sealed class LicenseChecker2
    {
        /// <summary>
        /// True only for a trial with DaysLeft from 0 to 5 inclusive; a null license gives false
        /// through the null-conditional.
        /// </summary>
        public static bool IsTrialValid(License license)
        {
            return license?.Trial == true
                   && license.DaysLeft <= 5
                   && license.DaysLeft >= 0;
        }

        /// <summary>
        /// Needs a maintenance expiration date and MaintenanceDaysLeft from 0 to 30 inclusive.
        /// </summary>
        public static bool IsMaintenanceValid(License license)
        {
            return license?.Perpetual == true
                   && license.MaintenanceExpirationDate.HasValue
                   && license.MaintenanceDaysLeft <= 30
                   && license.MaintenanceDaysLeft >= 0;
        }

        /// <summary>
        /// Same 0 to 30 window and expiration-date rule as maintenance, but keyed on the
        /// Subscription flag.
        /// </summary>
        public static bool IsSubscriptionValid(License license)
        {
            return license?.Subscription == true
                   && license.MaintenanceExpirationDate.HasValue
                   && license.MaintenanceDaysLeft <= 30
                   && license.MaintenanceDaysLeft >= 0;
        }

        public static ExportFormat GetLicenseStatus(License license)
        {
            // A null license or a missing Lic returns NONE before any other flag is read.
            if (license?.Lic == null)
            {
                return ExportFormat.NONE;
            }

            if (license.Free)
            {
                return ExportFormat.FREE;
            }

            var daysLeft = license.DaysLeft;
            if (license.Trial && IsTrialValid(license))
            {
                // The window check leaves 0 as the only value that gets here; DaysLeft 3 gives the
                // soft limit and 0 gives the hard one.
                if (daysLeft <= 0)
                {
                    return ExportFormat.WARNING_HARD_LIMIT;
                }

                return ExportFormat.WARNING_SOFT_LIMIT;
            }

            var maintDaysLeft = license.MaintenanceDaysLeft;
            if (license.Perpetual && IsMaintenanceValid(license))
            {
                if (maintDaysLeft <= 0)
                {
                    return ExportFormat.WARNING_MAINT_HARD_LIMIT;
                }

                return ExportFormat.WARNING_MAINT_SOFT_LIMIT;
            }

            if (license.Subscription && IsSubscriptionValid(license))
            {
                if (maintDaysLeft <= 0)
                {
                    return ExportFormat.WARNING_SUBSCRIPTION_HARD_LIMIT;
                }

                return ExportFormat.WARNING_SUBSCRIPTION_SOFT_LIMIT;
            }

            // Reached when no window matched: a trial with 10 days left returns FREE, and one with
            // -1 returns NONE.
            return daysLeft > 0 ? ExportFormat.FREE : ExportFormat.NONE;
        }
    }
}
