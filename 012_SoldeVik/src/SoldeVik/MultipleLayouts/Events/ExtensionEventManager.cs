namespace SoldeVik.MultipleLayouts.Events
{
    using System;
    using System.Windows.Forms;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Framework;

    /// <summary>
    /// Manages the EnabledChanged event of IExtensionConfig.
    /// </summary>
    public sealed class ExtensionEventManager : EventManager<IExtensionConfig>
    {
        /// <summary>
        /// The extension state is polled with this timer. It ticks on the UI thread's message loop,
        /// so ticks never run on other threads.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Last observed state; EnabledChanged is raised only when a poll finds a different value.
        /// With the parameterless constructor this starts false, so a first poll that finds the
        /// extension enabled raises the event.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionEventManager"/> class.
        /// </summary>
        public ExtensionEventManager()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionEventManager"/> class.
        /// </summary>
        /// <param name="extensionConfig">The extension config.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="extensionConfig"/> is <see langword="null"/>.
        /// </exception>
        public ExtensionEventManager(IExtensionConfig extensionConfig)
        {
            if (extensionConfig == null)
            {
                throw new ArgumentNullException("extensionConfig");
            }

            Initialize();
            // The current state is recorded before the source is attached, so the first poll
            // reports only a real change, not the initial state.
            _enabled = IsEnabled(extensionConfig);
            ChangeEventSource(extensionConfig);
        }

        #region EnabledChanged

        [NonSerialized]
        private EventHandler<ExtensionEventArgs> _enabledChanged;

        public event EventHandler<ExtensionEventArgs> EnabledChanged
        {
            // Lock-free add: the combine is retried until no other thread has replaced the
            // delegate in between, so concurrent subscriptions are not lost.
            add
            {
                EventHandler<ExtensionEventArgs> originalHandler = _enabledChanged;
                EventHandler<ExtensionEventArgs> assumedHandler;

                do
                {
                    assumedHandler = originalHandler;
                    EventHandler<ExtensionEventArgs> newHandler = (EventHandler<ExtensionEventArgs>)Delegate.Combine(assumedHandler, value);
                    originalHandler = System.Threading.Interlocked.CompareExchange(ref _enabledChanged, newHandler, assumedHandler);
                }
                while (originalHandler != assumedHandler);
            }
            // Same retry loop for removal; removing a handler that was never added leaves the list
            // unchanged.
            remove
            {
                EventHandler<ExtensionEventArgs> originalHandler = _enabledChanged;
                EventHandler<ExtensionEventArgs> assumedHandler;

                do
                {
                    assumedHandler = originalHandler;
                    EventHandler<ExtensionEventArgs> newHandler = (EventHandler<ExtensionEventArgs>)Delegate.Remove(assumedHandler, value);
                    originalHandler = System.Threading.Interlocked.CompareExchange(ref _enabledChanged, newHandler, assumedHandler);
                }
                while (originalHandler != assumedHandler);
            }
        }

        #endregion // EnabledChanged

        /// <summary>
        /// Wires up events
        /// </summary>
        protected override void WireEvents()
        {
            // Wiring means starting the poll; the timer is null once the manager is disposed.
            if (_timer != null)
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// Detach events
        /// </summary>
        protected override void UnwireEvents()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The timer is released only once and only on an explicit dispose; base.Dispose always
            // runs.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_timer != null)
                    {
                        _timer.Dispose();
                        _timer = null;
                    }
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            _timer = new Timer();
            // Poll every 1000 ms, so a change of state is reported up to about a second late.
            _timer.Interval = 1000;
            _timer.Tick += TimerTick;
        }

        /// <summary>
        /// Handles the event that there is a <see cref="Timer.Tick"/>.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void TimerTick(object sender, EventArgs e)
        {
            try
            {
                // Stopping during the check keeps a handler that pumps messages from re-entering
                // this method, and the interval starts again only after the check.
                _timer.Stop();
                IExtensionConfig extensionConfig = EventSource;
                if (extensionConfig != null)
                {
                    bool enabled = IsEnabled(extensionConfig);

                    if (_enabled != enabled)
                    {
                        _enabled = enabled;
                        // The delegate is copied once so that an unsubscription between the null
                        // check and the call cannot leave a null to invoke.
                        EventHandler<ExtensionEventArgs> handler = _enabledChanged;
                        if (handler != null)
                        {
                            // The sender is the extension config, not this manager.
                            handler(extensionConfig, new ExtensionEventArgs(enabled));
                        }
                    }
                }
            }
            finally
            {
                // Restarted even when reading the state or a handler throws, so polling continues;
                // the exception still propagates.
                _timer.Start();
            }
        }

        /// <summary>
        /// Determines whether the specified extension config is enabled.
        /// </summary>
        /// <param name="extensionConfig">The extension config.</param>
        /// <returns>
        ///     <c>true</c> if the specified extension config is enabled; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsEnabled(IExtensionConfig extensionConfig)
        {
            // Any state other than esriESEnabled counts as disabled.
            return extensionConfig.State == esriExtensionState.esriESEnabled;
        }
    }

    /// <summary>
    /// Extension EventArgs
    /// </summary>
    [Serializable]
    public class ExtensionEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionEventArgs"/> class.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c>, Extension Config is enabled.</param>
        public ExtensionEventArgs(bool enabled)
        {
            Enabled = enabled;
        }

        /// <summary>
        /// Gets a value indicating whether the Extension Config is Enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; private set; }
    }
}
