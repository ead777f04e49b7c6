/*
 * Watches an extension's enabled state by polling IExtensionConfig.State once per second on a
 * Windows Forms timer. EnabledChanged is raised only when the state differs from the last value
 * seen. WireEvents and UnwireEvents start and stop that timer. The polled object is read from the
 * inherited Data property.
 */
namespace SoldeVik.Common.EventManagers
{
    using System;
    using System.Windows.Forms;

    using ESRI.ArcGIS.esriSystem;

    using global::IxdaVan;

    using SoldeVik.IxdaVan.Logging;

    public sealed class ExtensionEventManager : ComEventBridgeBase<IExtensionConfig>
    {
        private Timer _timer;
        private bool? _lastStatus;

        [field: NonSerialized]
        public event EventHandler<ExtensionEventArgs> EnabledChanged;

        public ExtensionEventManager()
        {
            SetupTimer();
        }

        public ExtensionEventManager(IExtensionConfig extensionConfig)
        {
            if (extensionConfig == null)
            {
                throw new ArgumentNullException(nameof(extensionConfig));
            }

            SetupTimer();

            // Seeds the last-seen state so that the first tick raises nothing if the state has not
            // changed.
            _lastStatus = IsEnabled(extensionConfig);

            RaiseEvents(extensionConfig);
        }

        protected override void WireEvents()
        {
            if (_timer == null)
            {
                return;
            }

            _timer.Start();
        }

        protected override void UnwireEvents()
        {
            if (_timer == null)
            {
                return;
            }

            _timer.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (IsDisposed == false && disposing == true)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    // Nulling the timer turns later WireEvents and UnwireEvents calls into no-ops.
                    _timer = null;
                }
            }

            base.Dispose(disposing);
        }

        private void SetupTimer()
        {
            if (_timer != null)
            {
                // Detaches the handler before disposing, so a replaced timer can no longer call
                // OnTimerTick.
                _timer.Tick -= OnTimerTick;
                _timer.Dispose();
                _timer = null;
            }

            _timer = new Timer() { Interval = 1000, };
            _timer.Tick += OnTimerTick;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Stopping first keeps ticks from piling up while handlers run; the finally block
            // restarts the timer unless the bridge is suspended.
            _timer.Stop();

            if (IsSuspended)
            {
                return;
            }

            try
            {
                IExtensionConfig extensionConfig = Data;
                if (extensionConfig == null)
                {
                    return;
                }

                bool? status = IsEnabled(extensionConfig);
                // A failed read gives null, which differs from true or false, so it also raises
                // the event. For example, a last value of true followed by an exception raises
                // null, and a later successful read of true raises again.
                if (_lastStatus != status)
                {
                    _lastStatus = status;
                    var localHandler = EnabledChanged;
                    if (localHandler != null)
                    {
                        // The event's sender is the configuration object, not this manager.
                        localHandler(extensionConfig, new ExtensionEventArgs(status));
                    }
                }
            }
            finally
            {
                if (IsSuspended == false)
                {
                    _timer.Start();
                }
            }
        }

        private static bool? IsEnabled(IExtensionConfig extensionConfig)
        {
            try
            {
                return (extensionConfig.State == esriExtensionState.esriESEnabled);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller treats the null result as an unknown
                // state.
                Logger.Error(ex, $"{nameof(IsEnabled)} failed to retrieve the enable/disable state of the extension");
            }

            return null;
        }
    }
}
