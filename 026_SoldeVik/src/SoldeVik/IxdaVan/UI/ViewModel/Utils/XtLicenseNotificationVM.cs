/*
 * Supplies header, body text, button caption, visibility and link commands for a license
 * notification window. It chooses between four states from the static time-limited license: no
 * license, free tools only, expired trial, or active trial with days left. The constructor's flag
 * decides whether the free-tools-only state can apply and which permission controls the trial
 * button. Each property reads the license state on every get, and the class raises no change
 * notifications.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.Utils
{
    public sealed class XtLicenseNotificationVM : IDisposable
    {
        #region Fields

        private ICommand _goToFreeTrialCmd;

        private ICommand _goToPurchaseCmd;

        /// <summary>
        /// When true, the free-tools-only header and text are never chosen, and the trial button
        /// follows FreeToolsAllowed instead of PaidToolsAllowed.
        /// </summary>
        private readonly bool _freeLicense;

        #endregion

        #region Constructor

        public XtLicenseNotificationVM(bool freeLicense)
        {
            _freeLicense = freeLicense;
        }

        #endregion

        #region Public Properties

        public string InformationHeader
        {
            get
            {
                // The no-license check must come first because it also covers a null license
                // object, which the later branches dereference.
                if (NoLicenseAvailable)
                    return Properties.Resources.XtLicenseNotificationWindow_IntroHeader;

                else if (!_freeLicense &&
                        SoldeVik.Common.Licensing.License.TimeLimitedLicense.FreeToolsAllowed &&
                        !SoldeVik.Common.Licensing.License.TimeLimitedLicense.PaidToolsAllowed)
                    return Properties.Resources.XtLicenseNotificationWindow_FreeHeader;

                // Zero or negative days select the expired header; for example 3 days left passes
                // 3 to FormatDaysLeft to fill the trial header.
                var daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.DaysLeft;
                if (daysLeft <= 0)
                    return Properties.Resources.XtLicenseNotificationWindow_TrialExpiredHeader;

                else
                    return FormatDaysLeft(Properties.Resources.XtLicenseNotificationWindow_TrialHeader, daysLeft);
            }
        }

        /// <summary>
        /// Follows the same branch order as InformationHeader, but the active-trial text carries no
        /// day count.
        /// </summary>
        public string InformationText
        {
            get
            {
                if (NoLicenseAvailable)
                    return Properties.Resources.XtLicenseNotificationWindow_IntroText;
                else if (!_freeLicense &&
                       SoldeVik.Common.Licensing.License.TimeLimitedLicense.FreeToolsAllowed &&
                       !SoldeVik.Common.Licensing.License.TimeLimitedLicense.PaidToolsAllowed)
                    return Properties.Resources.XtLicenseNotificationWindow_FreeText;

                var daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.DaysLeft;
                if (daysLeft <= 0)
                    return Properties.Resources.XtLicenseNotificationWindow_TrialExpiredText;
                else
                    return Properties.Resources.XtLicenseNotificationWindow_TrialText;
            }
        }

        public string FreeTrialButtonDisplayName
        {
            get
            {
                // With no license the button offers the trial caption; otherwise it shows the free
                // caption.
                return NoLicenseAvailable ?
                       Properties.Resources.XtLicenseNotificationWindow_TrialButton_DisplayName :
                       Properties.Resources.XtLicenseNotificationWindow_FreeButton_DisplayName;
            }
        }

        public ICommand GoToFreeTrialPageCommand
        {
            get
            {
                // The target link is chosen inside the lambda, so it depends on the license state
                // when the command runs, not when it was created.
                if (_goToFreeTrialCmd == null)
                    _goToFreeTrialCmd = new RelayCommand(_ => OnlineResourceHelper.GoTo(NoLicenseAvailable ? global::IxdaVan.HelpLinks.arfu : global::IxdaVan.HelpLinks.arfv));

                return _goToFreeTrialCmd;
            }
        }

        public ICommand GoToPutchasePageCommand
        {
            get
            {
                if (_goToPurchaseCmd == null)
                    _goToPurchaseCmd = new RelayCommand(_ => OnlineResourceHelper.GoTo(global::IxdaVan.HelpLinks.arfw));

                return _goToPurchaseCmd;
            }
        }
        /// <summary>
        /// With no license the button always shows; otherwise the free or paid permission decides,
        /// depending on the constructor flag.
        /// </summary>
        public bool ShowFreeTrialButton
        {
            get
            {
                if (NoLicenseAvailable)
                    return true;

                if (_freeLicense)
                    return SoldeVik.Common.Licensing.License.TimeLimitedLicense.FreeToolsAllowed;

                return SoldeVik.Common.Licensing.License.TimeLimitedLicense.PaidToolsAllowed;
            }
        }

        #endregion

        #region Helpers

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Short-circuits, so Lic is read only when the license object exists.
        /// </summary>
        private bool NoLicenseAvailable =>
            SoldeVik.Common.Licensing.License.TimeLimitedLicense == null ||
            SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic == null;

        /// <summary>
        /// Picks a word form for the count: 1 uses the single-day resource with no number, 2 to 4
        /// use the Days24 form, and any other value uses the general form. For example, 3 gives
        /// Days24 filled with "3" in the current culture, then placed into formatString.
        /// </summary>
        private string FormatDaysLeft(string formatString, int daysLeft)
        {
            var result = string.Empty;
            switch (daysLeft)
            {
                case 1:
                    result = string.Format(formatString, Properties.Resources.XtLicenseNotificationWindow_Days1);
                    break;
                default:
                    if (daysLeft > 1 && daysLeft < 5)
                    {
                        result = string.Format(formatString,
                                               string.Format(Properties.Resources.XtLicenseNotificationWindow_Days24,
                                                             daysLeft.ToString(CultureInfo.CurrentCulture)));
                    }
                    else
                    {
                        result = string.Format(formatString,
                                               string.Format(Properties.Resources.XtLicenseNotificationWindow_Days,
                                                             daysLeft.ToString(CultureInfo.CurrentCulture)));
                    }
                    break;

            }
            return result;
        }

        #endregion
    }
}
