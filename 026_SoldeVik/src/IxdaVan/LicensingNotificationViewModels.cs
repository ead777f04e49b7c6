/*
 * Concrete license notification view models, one per license situation, each filling the inherited
 * Commands array in its constructor and picking its header and body text from resources. Most keep
 * a day count in the inherited _daysLeft field, either read from a License or passed in directly.
 * A count of zero or less selects an expired header, and in most classes an expired text as well.
 * A positive count goes through FormatDaysLeft so the header names the remaining days. The header
 * and text are recomputed on every read, but _daysLeft does not change once construction ends.
 */
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel.Utils;
using SoldeVik.Common.Licensing;
using IxdaVan;

namespace IxdaVan
{
    /// <summary>
    /// Reads its count from license.DaysLeft and offers a single command; only the header depends
    /// on the count, while the text is always the same.
    /// </summary>
    internal sealed class ActiveLicenseViewModel : BaseLicenseNotificationViewModel
    {
        public ActiveLicenseViewModel(License license)            
        {
            _daysLeft = license.DaysLeft;
            Commands = new CommandViewModel[] { new MySoldeVikCommandViewModel() };
        }

        public override string InformationHeader
        {
            // Example: 7 days calls FormatDaysLeft with the maintenance header format, while 0 or
            // a negative count returns the TrialExpiredHeader resource unchanged.
            get { return (_daysLeft <= 0) ? Resources.XtLicenseNotificationWindow_TrialExpiredHeader 
                                          : FormatDaysLeft(Resources.XtLicenseNotificationWindow_MaintenanceHeader, _daysLeft); }
        }

        public override string InformationText
        {
            get { return Resources.XtLicenseNotificationWindow_MaintenanceText; }
        }
    }
}

namespace SoldeVik.IxdaVan.UI.ViewModel.Utils
{
    /// <summary>
    /// Both constructors build the same Renew and GoToSite commands; one reads
    /// license.MaintenanceDaysLeft and the other takes the count directly.
    /// </summary>
    public sealed class MaintenanceExpiringViewModel : BaseLicenseNotificationViewModel
    {
        public MaintenanceExpiringViewModel(License license)            
        {
            _daysLeft = license.MaintenanceDaysLeft;
            Commands = new CommandViewModel[] { new RenewCommandViewModel(), new GoToSiteCommandViewModel() };
        }

        public MaintenanceExpiringViewModel(int daysLeft)
        {
            _daysLeft = daysLeft;
            Commands = new CommandViewModel[] { new RenewCommandViewModel(), new GoToSiteCommandViewModel() };
        }

        public override string InformationHeader
        {
            get { return (_daysLeft <= 0) ? Resources.XtLicenseNotificationWindow_MaintenanceExpiredHeader
                                          : FormatDaysLeft(Resources.XtLicenseNotificationWindow_MaintenanceHeader, _daysLeft); }
        }

        public override string InformationText
        {
            get { return (_daysLeft <= 0) ? Resources.XtLicenseNotificationWindow_MaintenanceExpiredText
                                          : Resources.XtLicenseNotificationWindow_MaintenanceText; }
        }
    }

    /// <summary>
    /// Shows fixed intro resources and never assigns _daysLeft, which keeps its default of 0 but is
    /// not read here.
    /// </summary>
    public class NolicenseViewModel: BaseLicenseNotificationViewModel
    {
        public NolicenseViewModel()
        {
            Commands = new CommandViewModel[] { new TrialCommandViewModel(), new PurchaseCommandViewModel(), new RegisterCommandViewModel() };
        }

        public override string InformationHeader
        {
            get { return Resources.XtLicenseNotificationWindow_IntroHeader; }
        }

        public override string InformationText
        {
            get { return Resources.XtLicenseNotificationWindow_IntroText; }
        }
    }

    /// <summary>
    /// Fixed header and text with no day count, offering the same Renew and GoToSite pair as the
    /// maintenance case.
    /// </summary>
    public sealed class SubscriptionExpiredExtraDaysViewModel : BaseLicenseNotificationViewModel
    {
        public SubscriptionExpiredExtraDaysViewModel()
        {
            Commands = new CommandViewModel[] { new RenewCommandViewModel(), new GoToSiteCommandViewModel() };
        }

        public override string InformationHeader
        {
            get { return Resources.XtLicenseNotificationWindow_SubscriptionExpiredHeader; }
        }

        public override string InformationText
        {
            get { return Resources.XtLicenseNotificationWindow_SubscriptionExtraDaysText; }
        }
    }

    public sealed class SubscriptionExpiringViewModel : BaseLicenseNotificationViewModel
    {
        public SubscriptionExpiringViewModel(License license)            
        {
            // Reads MaintenanceDaysLeft, the same License member that MaintenanceExpiringViewModel
            // uses.
            _daysLeft = license.MaintenanceDaysLeft;

            // The command set is fixed here: a positive count offers Renew, and zero or below
            // offers Purchase instead; GoToSite is second in both cases.
            if (_daysLeft > 0)
                Commands = new CommandViewModel[] { new RenewCommandViewModel(), new GoToSiteCommandViewModel() };
            else
                Commands = new CommandViewModel[] { new PurchaseCommandViewModel(), new GoToSiteCommandViewModel() };
        }

        public SubscriptionExpiringViewModel(int daysLeft)
        {
            _daysLeft = daysLeft;

            if (_daysLeft > 0)
                Commands = new CommandViewModel[] { new RenewCommandViewModel(), new GoToSiteCommandViewModel() };
            else
                Commands = new CommandViewModel[] { new PurchaseCommandViewModel(), new GoToSiteCommandViewModel() };
        }

        public override string InformationHeader
        {
            // Example: 3 days takes the Days24 branch of FormatDaysLeft and places that phrase
            // into the subscription header format.
            get { return (_daysLeft <= 0) ? Resources.XtLicenseNotificationWindow_SubscriptionExpiredHeader
                                          : FormatDaysLeft(Resources.XtLicenseNotificationWindow_SubscriptionHeader, _daysLeft); }
        }

        public override string InformationText
        {
            get { return (_daysLeft <= 0) ? Resources.XtLicenseNotificationWindow_SubscriptionExpiredText
                                          : Resources.XtLicenseNotificationWindow_SubscriptionText; }
        }
    }

    public class TrialExpiringViewModel : BaseLicenseNotificationViewModel
    {
        public TrialExpiringViewModel(License license)            
        {
            _daysLeft = license.DaysLeft;

            // Clamping keeps _daysLeft at zero or above, so an overdue trial is stored as 0 and
            // both getters take their expired branches.
            if (_daysLeft < 0)
                _daysLeft = 0;

            Commands = new CommandViewModel[] { new PurchaseCommandViewModel(), new FreeCommandViewModel(), new RegisterCommandViewModel() };
        }

        public TrialExpiringViewModel(int daysLeft)
        {
            _daysLeft = daysLeft;

            if (_daysLeft < 0)
                _daysLeft = 0;

            // The same three commands are offered whether or not the trial has run out.
            Commands = new CommandViewModel[] { new PurchaseCommandViewModel(), new FreeCommandViewModel(), new RegisterCommandViewModel() };
        }

        public override string InformationHeader
        {
            get { return (_daysLeft <= 0) ? Resources.XtLicenseNotificationWindow_TrialExpiredHeader
                                          : FormatDaysLeft(Resources.XtLicenseNotificationWindow_TrialHeader, _daysLeft); }
        }

        public override string InformationText
        {
            get { return (_daysLeft <= 0) ? Resources.XtLicenseNotificationWindow_TrialExpiredText
                                          : Resources.XtLicenseNotificationWindow_TrialText; }
        }
    }
}
