/*
 * Turns a license status value into a matching notification view model and shows it in a modal
 * XtLicenseNotificationWindow. The first Show overload picks the view model, and the second
 * displays and disposes it. When the ArcGIS application is available, it owns the window. The
 * boolean result tells whether the status was handled, not what the user clicked.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.UI.ViewModel.Utils;
using SoldeVik.IxdaVan.UI.View;
using WorkflowManager = SoldeVik.Utils.AL.ArcGisUtils;

namespace SoldeVik.IxdaVan.ArcGIS.UI;

[ComVisible(true)]
[Guid("970cbfd8-11b5-495c-b14b-a29d560c9773")]
[ClassInterface(ClassInterfaceType.None)]
public sealed class LicenseNotificationDialog : ILicenseNotificationDialog
{
    /// <summary>
    /// This shows the license notification that fits the given license status.
    /// </summary>
    /// <param name="licenseStatus">This tells us what should we show to the user.</param>
    public bool Show(global::IxdaVan.ExportFormat licenseStatus)
    {
        BaseLicenseNotificationViewModel vm = null;
        // Every status that needs license data reads it from the time-limited license.
        License license = License.TimeLimitedLicense;

        switch (licenseStatus)
        {
            case global::IxdaVan.ExportFormat.NoLicense:
                vm = new NolicenseViewModel();
                break;
            case global::IxdaVan.ExportFormat.TrialWillExpire:
            case global::IxdaVan.ExportFormat.Trial:
                vm = new TrialExpiringViewModel(license);
                break;
            case global::IxdaVan.ExportFormat.MaintenanceExpiring:
            case global::IxdaVan.ExportFormat.MaintenanceExpired:
                vm = new MaintenanceExpiringViewModel(license);
                break;
            case global::IxdaVan.ExportFormat.SubscriptionExpiring:
                vm = new SubscriptionExpiringViewModel(license);
                break;
            case global::IxdaVan.ExportFormat.SubscriptionInExtraPeriod:
                TimeSpan ts = license.ExtraTimeLeft;
                // If 2 days remain, the extra-days view is shown. At zero or negative time, the
                // expiring view is shown instead.
                if (ts.TotalSeconds > 0 /* This MUST be greater than zero */)
                {
                    vm = new SubscriptionExpiredExtraDaysViewModel();
                }
                else
                {
                    vm = new SubscriptionExpiringViewModel(license);
                }
                break;
            case global::IxdaVan.ExportFormat.ComponentNotLicensed:
                vm = new ComponentNotLicensedViewModel();
                break;
            case global::IxdaVan.ExportFormat.LicenseOK:
                // A valid license counts as handled without showing any window.
                return true;
            default:
                break;
        }

        // Status values not listed above leave vm null, so nothing is shown and false is returned.
        if (vm is null)
            return false;

        // The dialog's own result is dropped, so true only means a window was displayed.
        Show(vm);
        return true;
    }

    /// <summary>
    /// This is the one to show a specific XtLicenseNotificationWindow with a customized VM
    /// </summary>
    /// <param name="licNotifyVM"></param>
    public bool Show(BaseLicenseNotificationViewModel licNotifyVM)
    {
        // The view model is disposed once the window closes, so callers must not reuse it
        // afterwards.
        using (licNotifyVM)
        {
            XtLicenseNotificationWindow licWin = new XtLicenseNotificationWindow() { DataContext = licNotifyVM };
            if (WorkflowManager.Application is not null)
            {
                WindowInteropHelper intHelper = new WindowInteropHelper(licWin);
                // Setting the host's window handle as owner keeps the dialog above the ArcGIS main
                // window.
                intHelper.Owner = new(WorkflowManager.Application.hWnd);
            }
            // ShowDialog returns a nullable bool, and only an explicit true counts as true.
            return licWin.ShowDialog() == true;
        }
    }
}
