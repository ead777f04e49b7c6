/*
 * Backs an About screen by exposing version text, licence holder, licence status and maintenance
 * or subscription status as bindable properties. The version comes from the executing assembly,
 * and the other three values are rebuilt from License.TimeLimitedLicense by PopulateLicenseInfo.
 * Most commands add one to a usage counter in StatisticsRegistry for the current user, then either
 * open an online page through OnlineResourceHelper or raise an event for the view to handle. The
 * register and unregister paths pass PopulateLicenseInfo in their events so that the handler can
 * refresh the displayed licence once it has finished. An event with no subscriber is skipped
 * without error.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class AboutViewModel : XtBaseVM
    {
        /// <summary>
        /// The view subscribes to these events to show dialogs or to install and uninstall the
        /// licence, so the view model only raises them and never opens any window itself.
        /// </summary>
        public event InstallLicense RequestInstallLicense;
        public event OpenInfoDialog RequestOpenInfoDialog;
        public event ShowWhatsNew RequestWhatsNew;
        public event ShowMessageBox RequestShowMessage;
        public event InstallLicense RequestUninstallLicense;
        public event ShowYesNoMessageDialog RequestYesNoMessage;

        private bool _canUninstallLicense;
        private string _licenseInfo;
        private string _userAndCompanyName;
        private string _soldevikVersion;
        /// <summary>
        /// Each command field stays null until its property is first read. It is then created once
        /// and the same instance is returned on every later read.
        /// </summary>
        private ICommand _buyCommand;
        private ICommand _getInformatioinCommand;
        private ICommand _registerCommand;
        private ICommand _showWhatsNewCommand;
        private ICommand _mySoldeVikCommand;
        private ICommand _unregisterCommand;
        private ICommand _goToTrialPageCommand;
        private ICommand _goToFreePageCommand;

        public AboutViewModel()
        {
            var mainVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // Filling the licence properties at construction means the screen shows the current
            // licence state without an extra call.
            PopulateLicenseInfo();
            // Only Major, Minor and Build are passed to the format, so for version 5.2.1403.7 the
            // arguments are 5, 2 and 1403, and the revision 7 is not shown.
            SoldeVikVersion = String.Format(Resources.About_Version, mainVersion.Major, mainVersion.Minor, mainVersion.Build);
        }

        public string SoldeVikVersion
        {
            get
            {
                return _soldevikVersion;
            }
            set
            {
                // The setter raises PropertyChanged only when the value really changes, so
                // assigning the same string again causes no rebinding. The other notifying setters
                // follow the same rule.
                if (_soldevikVersion != value)
                {
                    _soldevikVersion = value;
                    OnPropertyChanged(() => SoldeVikVersion);
                }
            }
        }

        public string LicenseInfo
        {
            get
            {
                return _licenseInfo;
            }
            set
            {
                if (_licenseInfo != value)
                {
                    _licenseInfo = value;
                    OnPropertyChanged(() => LicenseInfo);
                }
            }
        }

        /// <summary>
        /// This auto-property does not notify on its own. PopulateLicenseInfo raises its change
        /// notification by hand after it assigns the value.
        /// </summary>
        public string MaintenanceInfo { get; private set; }

        public bool CanUninstallLicense
        {
            get
            {
                return _canUninstallLicense;
            }
            set
            {
                if (_canUninstallLicense != value)
                {
                    _canUninstallLicense = value;
                    OnPropertyChanged(() => CanUninstallLicense);
                }
            }
        }

        public string UserAndCompanyName
        {
            get
            {
                return _userAndCompanyName;
            }
            set
            {
                if (_userAndCompanyName != value)
                {
                    _userAndCompanyName = value;
                    OnPropertyChanged(() => UserAndCompanyName);
                }
            }
        }

        public ICommand BuyCommand
        {
            get
            {
                return _buyCommand ?? (_buyCommand = new RelayCommand(parameter =>
                {
                    // Adds one to the Buy counter stored under the current user name before
                    // opening the purchase page.
                    StatisticsRegistry.IncrementValue(Utils.UserName, StatisticsPropertyType.Buy, 1);
                    Localization2.OnlineResourceHelper.GoTo(HelpLinks.IxdaVanPurchasePage);
                }));
            }
        }

        public ICommand GetInformatioinCommand
        {
            get
            {
                return _getInformatioinCommand ?? (_getInformatioinCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(Utils.UserName, StatisticsPropertyType.SystemInfo, 1);
                    OnRequestOpenInfoDialog();
                }));
            }
        }

        public ICommand GoToTrialPageCommand
        {
            get
            {
                return _goToTrialPageCommand ?? (_goToTrialPageCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(Utils.UserName, StatisticsPropertyType.GoToTrial, 1);
                    Localization2.OnlineResourceHelper.GoTo(HelpLinks.IxdaVanTrialPage);
                }));
            }
        }
        
        public ICommand GoToFreePageCommand
        {
            get
            {
                return _goToFreePageCommand ?? (_goToFreePageCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(Utils.UserName, StatisticsPropertyType.GoToFree, 1);
                    Localization2.OnlineResourceHelper.GoTo(HelpLinks.IxdaVanFreePage);
                }));
            }
        }

        public ICommand ShowWhatsNewCommand
        {
            get
            {
                return _showWhatsNewCommand ?? (_showWhatsNewCommand = new RelayCommand(parameter =>
                {
                    // This command records no statistic, unlike the other page-opening commands.
                    Localization2.OnlineResourceHelper.GoTo(HelpLinks.IxdaVanEarlierVersions);
                }));
            }
        }

        public ICommand MySoldeVikCommand
        {
            get
            {
                return _mySoldeVikCommand ?? (_mySoldeVikCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(Utils.UserName, StatisticsPropertyType.MySoldeVik, 1);
                    Localization2.OnlineResourceHelper.GoTo(HelpLinks.MySoldeVikPage);
                }));
            }
        }

        public ICommand RegisterCommand
        {
            get
            {
                return _registerCommand ?? (_registerCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(Utils.UserName, StatisticsPropertyType.Register, 1);
                    // PopulateLicenseInfo is handed to the install handler so that it can refresh
                    // the licence text after a new licence is registered.
                    OnRequestInstallLicense(PopulateLicenseInfo);
                }));
            }
        }

        public ICommand UnregisterCommand
        {
            get
            {
                // The second RelayCommand argument is the can-execute predicate, so this command
                // is enabled only while CanUninstallLicense is true.
                return _unregisterCommand ?? (_unregisterCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(Utils.UserName, StatisticsPropertyType.Unregister, 1);
                    // Asks for confirmation first. Only the yes action raises the uninstall event
                    // with the refresh callback, and the no action does nothing.
                    OnRequestYesNoMessage(
                                          Resources.About_UninstallLicenseConfirmation,
                                          Resources.IxdaVanName,
                                          p => OnRequestUninstallLicense(PopulateLicenseInfo), p => { }
                                          );
                }, x => CanUninstallLicense));
            }
        }

        private void OnRequestShowMessage(string messageText, string caption)
        {
            // With no subscriber the request is dropped, so the view model works even when no view
            // is attached.
            if (RequestShowMessage == null)
            {
                return;
            }
            RequestShowMessage(messageText, caption);
        }

        private void OnRequestYesNoMessage(string message, string caption, Action<object> yesAction, Action<object> noAction, object parameter = null)
        {
            if (RequestYesNoMessage == null)
            {
                return;
            }
            RequestYesNoMessage(message, caption, yesAction, noAction, parameter);
        }

        private void OnRequestOpenInfoDialog()
        {
            if (RequestOpenInfoDialog == null)
            {
                return;
            }
            RequestOpenInfoDialog();
        }

        private void OnRequestWhatsNew()
        {
            if (RequestWhatsNew == null)
            {
                return;
            }
            RequestWhatsNew();
        }

        private void OnRequestInstallLicense(Action action)
        {
            if (RequestInstallLicense == null)
            {
                return;
            }
            RequestInstallLicense(PopulateLicenseInfo);
        }


        private void OnRequestUninstallLicense(Action action)
        {
            if (RequestUninstallLicense == null)
            {
                return;
            }
            RequestUninstallLicense(PopulateLicenseInfo);
        }

        /// <summary>
        /// Public so that callers can run it again after the licence changes. Each run recomputes
        /// CanUninstallLicense, UserAndCompanyName, MaintenanceInfo and LicenseInfo from the
        /// current licence object.
        /// </summary>
        public void PopulateLicenseInfo()
        {
            var lic = License.TimeLimitedLicense;
            CanUninstallLicense = lic.CanUninstallCurrentLicense();
            // Trimming means a whitespace-only owner or company counts as empty in the checks
            // below, while null stays null.
            var user = lic.Owner == null ? null : lic.Owner.Trim();
            var com = lic.Company == null ? null : lic.Company.Trim();
            if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(com))
            {
                // The comparison ignores case, so owner "abc" with company "ABC" shows just "abc",
                // while "abc" with "def" shows "abc", then the separator resource, then "def".
                if (string.Equals(user, com, StringComparison.OrdinalIgnoreCase))
                {
                    UserAndCompanyName = user;
                }
                else
                {
                    UserAndCompanyName = user + Resources.SeparatorMDLR + com;
                }
            }
            else if (!string.IsNullOrEmpty(user) || !string.IsNullOrEmpty(com))
            {
                // Only one part is non-empty here. In C#, concatenating with null adds nothing, so
                // an empty owner with company "def" yields "def".
                UserAndCompanyName = user + com;
            }
            else
            {
                UserAndCompanyName = string.Empty;
            }

            int daysLeft = lic.DaysLeft;
            // A negative count is raised to 0, so an expired licence is shown with the zero-days
            // wording instead of a negative number.
            if (daysLeft < 0)
            {
                daysLeft = 0;
            }
            string licenseString = lic.Product ?? string.Empty;
            // The days suffix is added only when Lic is set, fewer than 1000 days remain and the
            // product text is non-empty. With 12 days the result is the product name, the
            // SpaceDash resource, then the 12-days text, and with 1000 or more days only the
            // product name is shown.
            if (License.TimeLimitedLicense.Lic != null)
            {
                if (daysLeft >= 0 && daysLeft < 1000 && !string.IsNullOrEmpty(licenseString))
                {
                    // The separator is added only when the product text does not already end with
                    // it, so it never appears twice.
                    if (licenseString.EndsWith(Resources.SpaceDash))
                    {

                    }
                    else
                    {
                        licenseString += Resources.SpaceDash;
                    }
                    licenseString += FormatDaysLeft(daysLeft);
                }
            }

            // Maintenance text is built only for a licence that is not a trial and allows paid
            // tools. Every other case, including a missing expiration date, leaves MaintenanceInfo
            // empty.
            if (License.TimeLimitedLicense.Lic != null && !(lic.Trial || !lic.PaidToolsAllowed))
            {
                DateTime? maintenanceExpirationDate = lic.MaintenanceExpirationDate;
                if (maintenanceExpirationDate != null)
                {
                    int maintenanceDaysLeft = License.TimeLimitedLicense.MaintenanceDaysLeft;
                    maintenanceExpirationDate = License.TimeLimitedLicense.MaintenanceExpirationDate;
                    if (maintenanceExpirationDate != null)
                    {
                        DateTime licenseMaintenanceExpirationDate = License.TimeLimitedLicense.MaintenanceExpirationDate.Value;

                        // A subscription licence uses the subscription wording and any other
                        // licence the maintenance wording. Each picks the expires form when more
                        // than zero days remain and the expired form otherwise, with the date in
                        // the current culture's short format.
                        if (License.TimeLimitedLicense.Subscription)
                        {
                            MaintenanceInfo = string.Format(maintenanceDaysLeft > 0 ? Resources.About_SubscriptionExpiresFormat1 : Resources.About_SubscriptionExpiredFormat1, licenseMaintenanceExpirationDate.ToShortDateString());
                        }
                        else
                        {
                            MaintenanceInfo = string.Format(maintenanceDaysLeft > 0 ? Resources.About_MaintenanceExpiresFormat1 : Resources.About_MaintenanceExpiredFormat1, licenseMaintenanceExpirationDate.ToShortDateString());
                        }
                    }
                    else
                    {
                        MaintenanceInfo = string.Empty;
                    }
                }
                else
                {
                    MaintenanceInfo = string.Empty;
                }
            }
            else
            {
                MaintenanceInfo = string.Empty;
            }
            // Raised by hand because the MaintenanceInfo auto-property cannot notify by itself.
            OnPropertyChanged(() => MaintenanceInfo);
            LicenseInfo = licenseString;
        }

        /// <summary>
        /// Picks one of three resource formats by count. A count of 1 uses the fixed single-day
        /// text, 2 to 4 use the Days24Left format, and 0 or 5 and above use the general format. For
        /// example, 3 gives Days24Left filled with 3, and 0 gives DaysLeft filled with 0.
        /// </summary>
        private string FormatDaysLeft(int daysLeft)
        {
            string daysLeftString = string.Empty;

            switch (daysLeft)
            {
                case 1:
                    daysLeftString = Resources.About_Days1Left;
                    break;
                default:
                    if (daysLeft > 1 && daysLeft < 5)
                    {
                        daysLeftString = string.Format(Resources.About_Days24Left, daysLeft);
                    }
                    else
                    {
                        daysLeftString = string.Format(Resources.About_DaysLeft, daysLeft);
                    }
                    break;
            }

            return daysLeftString;
        }
    }
}
