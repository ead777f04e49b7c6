using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Utils.Logging;

namespace DorbeLia.AL
{
    /// <summary>
    /// Provides access to an IxdaVan action.
    /// </summary>
    [Serializable]
    public class SoldeVikAction : IDisposable
    {
        #region DLL Entry Points

        /// <summary>
        /// Both entry points take a BSTR holding the action name and return the count as a
        /// pointer-sized value. A missing DLL or export throws at call time, and the callers catch
        /// it.
        /// </summary>
        [DllImport("IxdaVan.dll")]
        private static extern IntPtr GetCountValue(IntPtr pActionName);

        [DllImport("IxdaVan.dll")]
        private static extern IntPtr GetMonthlyCountValue(IntPtr pActionName);

        #endregion

        #region Private Fields
        /// <summary>
        /// These are not serialized. Field initializers do not run on deserialization, so on a
        /// deserialized instance these are null until set again.
        /// </summary>
        [NonSerialized] private ICommand _command;
        [NonSerialized] private Action _soldevikCommand;

        private string _caption;
        private string _description;
        private bool _isFavorite;
        /// <summary>
        /// Icons are serialized with the action, and Dispose disposes them, so this instance owns
        /// the bitmaps it is given.
        /// </summary>
        private Bitmap _largeIcon;
        private string _name;
        private Bitmap _smallIcon;
        private string _tooltip;

        [field: NonSerialized] private event EventHandler<SoldeVikActionPropertyChangedEventArgs> _propertyChanged;
        [NonSerialized] private readonly object _propertyChangedSynchronizer = new object();

        private bool _enabled;
        /// <summary>
        /// Last count seen by Update, used only to detect a change. It starts at zero, so a nonzero
        /// count raises an event on the first Update.
        /// </summary>
        private long _raiseCount;

        #endregion

        /// <summary>
        /// Sent when the property of an SoldeVikAction or decended class is changed.
        /// </summary>
        public event EventHandler<SoldeVikActionPropertyChangedEventArgs> PropertyChanged
        {
            add
            {
                lock (_propertyChangedSynchronizer)
                {
                    // Removing before adding keeps each handler subscribed at most once, so a
                    // repeated += does not double its notifications.
                    _propertyChanged = (EventHandler<SoldeVikActionPropertyChangedEventArgs>)Delegate.RemoveAll(_propertyChanged, value);
                    _propertyChanged += value;
                }
            }
            remove
            {
                // RemoveAll drops every copy of the handler.
                lock (_propertyChangedSynchronizer)
                    _propertyChanged = (EventHandler<SoldeVikActionPropertyChangedEventArgs>)Delegate.RemoveAll(_propertyChanged, value);
            }
        }

        #region Properties

        /// <summary>
        /// The caption of the SoldeVikAction.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                // Null is rejected here, but the field is null until first assigned, so the getter
                // can still return null. The same holds for the other string and icon properties.
                if (value == null)
                    throw new ArgumentNullException("value");
                _caption = value;
            }
        }

        /// <summary>
        /// The name of the SoldeVikAction used for unique identification.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _name = value;
            }
        }

        /// <summary>
        /// The descriptive text of the SoldeVikAction.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _description = value;
            }
        }

        /// <summary>
        /// The tooltip text of the SoldeVikAction.
        /// </summary>
        public string ToolTipText
        {
            get { return _tooltip; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _tooltip = value;
            }
        }

        /// <summary>
        /// The small image of the SoldeVikAction.
        /// </summary>
        public Bitmap SmallIcon
        {
            get { return _smallIcon; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _smallIcon = value;
            }
        }

        /// <summary>
        /// The large image of the SoldeVikAction.
        /// </summary>
        public Bitmap LargeIcon
        {
            get { return _largeIcon; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _largeIcon = value;
            }
        }

        /// <summary>
        /// Gets whether or not the action is enabled.
        /// </summary>
        public bool Enabled
        {
            // Read-only; only Update refreshes it from the command.
            get { return _enabled; }
        }

        /// <summary>
        /// Gets the Action delegate for the action.
        /// </summary>
        public Action Action
        {
            get { return _soldevikCommand; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _soldevikCommand = value;
            }
        }

        /// <summary>
        /// Gets the number of times this action has been raised since first use on the current computer.  Returns zero if the IxdaVan
        /// usage logging service is not installed.
        /// </summary>
        public long RaiseCount
        {
            get
            {
                // A new BSTR is allocated for each read and freed in finally, even when the native
                // call throws. Any failure is logged and reported as 0, so it is indistinguishable
                // from a zero count.
                IntPtr pActionName = IntPtr.Zero;
                try
                {
                    pActionName = Marshal.StringToBSTR(_name);
                    IntPtr count = GetCountValue(pActionName);
                    // The native result is pointer-sized, so in a 32-bit process it is limited to
                    // the Int32 range before widening.
                    return count.ToInt64();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error getting raise count for action '{0}'", _name);
                    return 0;
                }
                finally
                {
                    if (pActionName != IntPtr.Zero)
                        Marshal.FreeBSTR(pActionName);
                }
            }
        }

        /// <summary>
        /// Gets the number of times this action has been raised in the current month.  Returns zero if the IxdaVan
        /// usage logging service is not installed.
        /// </summary>
        public long MonthlyRaiseCount
        {
            get
            {
                IntPtr pActionName = IntPtr.Zero;
                try
                {
                    // Same allocate, call and free pattern as RaiseCount, with the same 0 on
                    // failure.
                    pActionName = Marshal.StringToBSTR(_name);
                    IntPtr count = GetMonthlyCountValue(pActionName);
                    return count.ToInt64();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error getting monthly raise count for action '{0}'", _name);
                    return 0;
                }
                finally
                {
                    if (pActionName != IntPtr.Zero)
                        Marshal.FreeBSTR(pActionName);
                }
            }
        }

        /// <summary>
        /// Gets or sets a bool determining whether or not the action is a favorite.
        /// </summary>
        public bool IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                // The event fires only on a real change; assigning the current value is silent.
                if (_isFavorite != value)
                {
                    bool oldValue = _isFavorite;
                    _isFavorite = value;
                    OnPropertyChanged(SoldeVikActionPropertyType.IsFavorite, oldValue, _isFavorite);
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Updates changeable data properties of the instance.  This method was designed for IxdaVan
        /// infrastructure.  One method call updates all data that can change in a given update situation, 
        /// avoiding the need to have several update methods, each called when data changed.
        /// </summary>
        internal void Update()
        {
            bool enabled = _enabled;
            try
            {
                // If _command is null, for example after Dispose or deserialization, the
                // NullReferenceException is caught below and the action reports disabled.
                _enabled = _command.Enabled;
            }
            catch (Exception ex)
            {
                _enabled = false;
                Logger.Error(ex, "Error getting enabled state of action.");
            }

            // update state; notify new state if there is a status change
            if (_enabled != enabled)
            {
                try
                {
                    // OnPropertyChanged already catches handler exceptions; this catch covers
                    // overrides that throw.
                    OnPropertyChanged(SoldeVikActionPropertyType.Enabled, enabled, _enabled);
                }
                catch (Exception ex)
                {
                    // catches exceptions thrown during custom commands that are raised in response to the 
                    // change notification.
                    Logger.Error(ex);
                }
            }

            // Check for a change in raise count
            long oldCount = _raiseCount;
            // Calls into the native library on every Update. A failed read yields 0, so a positive
            // count can appear to drop to 0 and raise a change event.
            _raiseCount = RaiseCount;
            if (oldCount != _raiseCount)
            {
                try
                {
                    OnPropertyChanged(SoldeVikActionPropertyType.RaiseCount, oldCount, _raiseCount);
                }
                catch (Exception ex)
                {
                    // catches exceptions thrown during custom properties change handling
                    Logger.Error(ex);
                }
            }
        }

        #endregion

        #region Property Changed Event Handling

        /// <summary>
        /// Raises the PropertyChanged event after assigning generalized name/value pair of changed data. 
        /// </summary>
        /// <param name="type">The type of change that occured.</param>
        /// <param name="oldValue">The formerly assigned value of the changed property of the SoldeVikAction.</param>
        /// <param name="newValue">The new value of the changed property of the SoldeVikAction.</param>
        protected virtual void OnPropertyChanged(SoldeVikActionPropertyType type, object oldValue, object newValue)
        {
            var arg = new SoldeVikActionPropertyChangedEventArgs(type, this, oldValue, newValue);

            // Copy to a temporary variable to be thread-safe. 
            Delegate[] invocationList = null;

            // Handlers are copied under the lock and invoked outside it. A handler can then
            // subscribe or unsubscribe without contending for the lock.
            lock (_propertyChangedSynchronizer)
            {
                if (_propertyChanged != null)
                    invocationList = _propertyChanged.GetInvocationList();
            }
            if (invocationList == null)
                return;
            foreach (Delegate del in invocationList)
            {
                // Each handler runs in its own try, so one throwing handler does not stop the
                // rest.
                try
                {
                    ((EventHandler<SoldeVikActionPropertyChangedEventArgs>)del)(this, arg);
                }
                catch (Exception ex)
                {
                    // catches exceptions thrown during custom properties change handling
                    Logger.Error(ex);
                }
            }
        }

        #endregion

        #region Disposal

        /// <summary>
        /// Disposes of the LargeIcon, SmallIcon and _command objects.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets whether or not this object is disposed.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes of the LargeIcon, SmallIcon and _command objects.
        /// </summary>
        /// <param name="disposing">
        /// Whether or not this method was called explicitly by a user and not passed back by the GC.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are no-ops.
            if (IsDisposed)
                return;

            // Bitmaps are managed objects and are touched only on the explicit path. From the
            // finalizer they may already have been finalized.
            if (disposing)
            {
                if (_largeIcon != null)
                    _largeIcon.Dispose();
                if (_smallIcon != null)
                    _smallIcon.Dispose();

                _command = null;
                _soldevikCommand = null;
            }

            // Runs on both paths, so no subscriber is notified after disposal.
            lock (_propertyChangedSynchronizer)
                _propertyChanged = null;

            IsDisposed = true;
        }

        /// <summary>
        /// Takes only the non-disposing path, leaving the icons to their own finalizers.
        /// </summary>
        ~SoldeVikAction()
        {
            Dispose(false);
        }
        #endregion
    }
}
