/*
 * Opens the about-area dialogs and the license install and uninstall actions, each tied to the
 * wrapped WPF window. The dialogs get the native handle of that window as their parent. The
 * license methods hand a callback to TimeLimitedLicense that runs the caller's action on the
 * window's dispatcher thread. Any exception thrown while starting a license action is logged and
 * its message is shown to the user.
 */
using WpfWindowHandler = SoldeVik.IxdaVan.UI.Common.WindowHandler;
using TimeLimitedLicense = SoldeVik.Common.Licensing.License.TimeLimitedLicense;
using System;
using System.Windows;
using System.Windows.Interop;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.UI.View
{
  public class AboutHandler : WpfWindowHandler
  {
    #region Constructor

    public AboutHandler(Window window) : base(window)
    {
      if (window == null)
        throw new ArgumentNullException(nameof(window));
    }
    #endregion

    #region Methods

    public void RequestOpenInfoDialog()
    {
      IntPtr? parentWindowHandle = null;

      var sysInfoWindow = new XtSystemInformationWindow();

      var sysInfoViewModel = new SystemInfoViewModel();

      sysInfoWindow.DataContext = sysInfoViewModel;

      // The Win32 handle of _window is passed with a settings key and the window to
      // GuiSettingsManager.ShowDialog, so the dialog is parented to this window.
      parentWindowHandle = new WindowInteropHelper(_window).Handle;

      GuiSettingsManager.ShowDialog("XtSysInfoWindow", sysInfoWindow, parentWindowHandle);
    }

    public void RequestWhatsNew()
    {
      var currentProcess = new WindowInteropHelper(_window);
      global::IxdaVan.WhatsNewLoader.ShowWhatsNew(currentProcess.Handle);
    }

    public void RequestInstallLicense(Action action)
    {
      try
      {
        // The callback's argument b is ignored. The action runs inline when already on the
        // window's UI thread; otherwise Dispatcher.Invoke blocks the calling thread until the UI
        // thread has run it.
        TimeLimitedLicense.OpenInstallDialog(b =>
        {
          if (_window.Dispatcher.CheckAccess())
            action();
          else
            _window.Dispatcher.Invoke(action);
        });
      }
      catch (Exception ex)
      {
        // Failures are logged under the method name, then the exception message is passed with
        // Resources.IxdaVanName to the base RequestShowMessage.
        Logger.Error(ex, "RequestInstallLicense");
        RequestShowMessage(ex.Message, Resources.IxdaVanName, null, null);
      }
    }

    public void RequestUninstallLicense(Action action)
    {
      try
      {
        // Same dispatcher marshalling and error handling as RequestInstallLicense.
        TimeLimitedLicense.UninstallLicense(b =>
        {
          if (_window.Dispatcher.CheckAccess())
            action();
          else
            _window.Dispatcher.Invoke(action);
        });
      }
      catch (Exception ex)
      {
        Logger.Error(ex, "RequestUninstallLicense");
        RequestShowMessage(ex.Message, Resources.IxdaVanName, null, null);
      }
    }
    #endregion
  }
}
