/*
 * Toggles the selections manager dockable window and keeps its helpers in step with the window's
 * visibility. OnCreate builds a 30-second timer and an extension event manager, replacing any
 * earlier pair. The Checked getter doubles as a visibility watcher: when visibility changes, it
 * starts or stops the timer and initialises or destroys the event manager. While the window is
 * visible, each tick rechecks the time-limited license and passes the result to the window's view
 * model, and turning the extension off hides the window.
 */
using ESRI.ArcGIS.Framework;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SoldeVik.Common.EventManagers;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SelectionsManagerCmd")]
    [Guid("DB1136D6-71B2-4F4E-8283-E4A8C80229B3")]
    public sealed class SelectionsManagerCmd : SoldeVikPaidCommand
    {
        /// <summary>
        /// Also used by the multi-item menu as its statistics key.
        /// </summary>
        public const string _NAME = "SelectionsManager";

        public SelectionsManagerCmd()
        {
            _name = "SelectionsManager";
            _caption = Resource.SelectionsManager_Caption;
            _message = Resource.SelectionsManager_Message;
            _toolTip = Resource.SelectionsManager_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);
        }

        private ExtensionEventManager _extensionManager;
        private Timer _timer;
        /// <summary>
        /// Last visibility seen by Checked. It starts false, so the first poll that finds the
        /// window visible counts as a change.
        /// </summary>
        private bool _previousCheckedValue;

        /// <summary>
        /// get the checked state of the tool
        /// </summary>
        public override bool Checked
        {
            get
            {
                IDockableWindow window = ArcGisUtils.FindDockableWindow(Application, global::IxdaVan.ComIdentifiers.ResourceLabels.HeaderLabel);
                bool isChecked = (window == null) ? false : window.IsVisible();

                // The side effects run only on a visibility transition, not on every poll.
                if (_previousCheckedValue != isChecked)
                {
                    _previousCheckedValue = isChecked;

                    if (isChecked)
                    {
                        if (_timer != null) _timer.Start();

                        // Re-initialises only a manager that was torn down while the window was
                        // hidden.
                        if (_extensionManager != null && !_extensionManager.enabled)
                            _extensionManager.InitOnCommandCheckedPropertyRequest();
                    }
                    else
                    {
                        if (_timer != null) _timer.Stop();

                        if (_extensionManager != null && _extensionManager.enabled)
                            _extensionManager.Destroy();
                    }
                }
                return isChecked;
            }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Stops, unhooks and disposes any existing timer and event manager before creating new
        /// ones, so a repeated OnCreate does not leave duplicate Tick or EnabledChanged handlers.
        /// </summary>
        protected override void OnCreate()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= timer_Tick;
                _timer.Dispose();
            }
            // The timer is created stopped; Checked starts it once the window is seen visible.
            _timer = new Timer() { Interval = 30 * 1000 };//30 sec
            _timer.Tick += timer_Tick;
            // Failures here are only logged, which can leave the event manager null; Checked and
            // the handlers test it for null.
            try
            {
                if (_extensionManager != null)
                {
                    _extensionManager.Destroy();
                    _extensionManager.EnabledChanged -= ExtensionEnabledChanged;
                    _extensionManager.Dispose();
                }
                _extensionManager = new ExtensionEventManager(IxdaVanExtensionHelper.ExtensionConfig);
                _extensionManager.InitOnCommandCreateEvent();
                _extensionManager.EnabledChanged += ExtensionEnabledChanged;
                
            }
            catch (System.Exception e)
            {
                Logger.Error(e, "OnCreate");
            }
        }

        protected override void DoExecute()
        {
            IDockableWindow dockableWindow = ArcGisUtils.FindDockableWindow(Application, global::IxdaVan.ComIdentifiers.ResourceLabels.HeaderLabel);
            bool visible = dockableWindow != null && dockableWindow.IsVisible();
            // Before a hidden window is shown, its view model redisplays so the content is
            // current.
            if (!visible)
            {
                var viewModel = FindWindowViewModel(dockableWindow);
                if (viewModel != null)
                    viewModel.UpdateVisibleForm(null); //NOTE: may not be the case, when visible form and data context are different ...
            }

            // Toggles the window: it shows the window when hidden and hides it when visible.
            dockableWindow.Show(!visible);

            // Only opening is counted; closing adds nothing.
            if (dockableWindow.IsVisible())
                global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Open, 1);
        }

        /// <summary>
        /// Returns null when there is no window, when the window hosts another control, or when the
        /// view has another data context.
        /// </summary>
        private static SelectionsManagerViewModel FindWindowViewModel(IDockableWindow dockableWindow)
        {
            var view = dockableWindow == null ? null : dockableWindow.UserData as SelectionsManagerView;
            return view == null ? null : view.DataContext as SelectionsManagerViewModel;
        }

        /// <summary>
        /// Acts only on a switch to disabled, hiding a visible window; re-enabling does not reopen
        /// it.
        /// </summary>
        private void ExtensionEnabledChanged(object sender, global::SoldeVik.Common.EventManagers.ExtensionEventArgs e)
        {
            if (e.Enabled == false)
            {
                var window = ArcGisUtils.FindDockableWindow(Application, global::IxdaVan.ComIdentifiers.ResourceLabels.HeaderLabel);
                if (window != null && window.IsVisible())
                {
                    window.Show(false);
                }
            }
        }

        /// <summary>
        /// The timer is stopped while the check runs and restarted in finally, so each 30-second
        /// wait starts after the previous check ends, even when the window is hidden or the check
        /// throws.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            var timer = sender as Timer;
            if (timer != null) timer.Stop();
            
            try
            {
                var window = ArcGisUtils.FindDockableWindow(Application, global::IxdaVan.ComIdentifiers.ResourceLabels.HeaderLabel);
                if (window == null || !window.IsVisible()) return;

                var viewModel = FindWindowViewModel(window);
                // The result replaces IsLicenseGood on every tick while the window is visible.
                if (viewModel != null)
                    viewModel.IsLicenseGood = License.TimeLimitedLicense.Check(false, true);
            }
            finally
            {
                if (timer != null) timer.Start();
            }
        }
    }
}
