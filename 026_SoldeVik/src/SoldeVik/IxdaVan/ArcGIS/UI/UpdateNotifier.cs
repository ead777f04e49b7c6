/*
 * Checks the version strings and URLs of an available update, shows an update window, and turns
 * the user's choices into UpdateNotificationResult flags. Any validation failure is logged and
 * returns no flags, without showing a window. The view model carries both versions and both URIs
 * into the window. Its checkbox properties are read after the modal dialog closes. If the user
 * chose to turn off all notifications, that setting is also stored on the update tool singleton.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using SoldeVik.Common.Extensions;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.UI.ViewModel.Utils;
using SoldeVik.IxdaVan.UI.View;
using WorkflowManager = SoldeVik.Utils.AL.ArcGisUtils;

namespace SoldeVik.IxdaVan.ArcGIS.UI;

[ComVisible(true)]
[Guid("7B03FF7C-6F56-4343-977E-B11A9D80D43E")]
[ClassInterface(ClassInterfaceType.None)]
public sealed class UpdateNotifier : IUpdateNotifier
{
    public UpdateNotificationResult Notify(string currentVersion, string newVersion, string whatsNewUrl, string downloadUrl)
    {
        // This stays at no flags whenever the method returns early, so the caller sees no user
        // choice.
        UpdateNotificationResult result = default;

        Version curVer;

        if (!Version.TryParse(currentVersion, out curVer))
        {
            Logger.Error("The current version '{0}' is not a valid version", currentVersion);
            // An unparsable current version falls back to this assembly's version instead of
            // stopping.
            curVer = Assembly.GetExecutingAssembly().GetName().Version;
        }

        Version newVer;

        if (!Version.TryParse(newVersion, out newVer))
        {
            Logger.Error("The new version '{0}' is not a valid version", newVersion);
            return result;
        }

        string cultureName = SoldeVik.Utils.AL.ConfigurationManager.CurrentUiCulture.TwoLetterISOLanguageName;

        Uri whatsNewUri;

        // The two-letter language code is appended directly, so a URL ending in "lang=" with
        // culture "de" ends in "lang=de". The configured URL must therefore end where the code can
        // be added.
        if (Uri.TryCreate(whatsNewUrl + cultureName, UriKind.Absolute, out whatsNewUri) == false)
        {
            Logger.Error("The new version info url '{0}' is not a valid url", whatsNewUrl);
            return result;
        }

        Uri downloadUri;

        if (Uri.TryCreate(downloadUrl + cultureName, UriKind.Absolute, out downloadUri) == false)
        {
            Logger.Error("The new version download url '{0}' is not a valid url", downloadUrl);
            return result;
        }

        // we just need to make sure noting foolish will happen like download link being nothing
        // the version is newer if it goes this far. so the validity is the matter here.

        XtUpdateNotificationVM vm = new XtUpdateNotificationVM(curVer, newVer, whatsNewUri, downloadUri);

        XtUpdateNotificationWindow window = new XtUpdateNotificationWindow() { DataContext = vm };
        if (WorkflowManager.Application is not null)
        {
            WindowInteropHelper intHelper = new WindowInteropHelper(window);
            intHelper.Owner = new(WorkflowManager.Application.hWnd);
        }
        // This blocks until the window closes. Its return value is not used, and only the view
        // model flags are read.
        window.ShowDialog();

        if (vm.DisbaleUpdateNotification)
        {
            // The flags are OR-ed together, so both can be set in one result.
            result |= UpdateNotificationResult.DisableAll;
            var updateNotificationTool = XtSingleton<XtUpdateNotificationTool>.Instance;
            updateNotificationTool.EnableNewVersionCheck = false;
            // Saving the tool keeps the version check turned off after this call returns.
            XtToolCustomizer.Save(updateNotificationTool);
        }

        if (vm.DoNotNotifyAboutThisVersion)
        {
            // This choice is only reported to the caller and is not saved here.
            result |= UpdateNotificationResult.DisableSpecificVersion;
        }

        return result;
    }
}
