/*
 * Holds one process-wide instance with a single boolean flag, IsApplicable, and raises
 * PropertyChanged when the flag changes so that bindings can follow it. Instance creates the
 * object lazily, locking on _padlock, and assignments to the flag go through a lock on _padlock2.
 */
using System.ComponentModel;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class ThemeApplicable : INotifyPropertyChanged
    {
        #region Singleton


        private static ThemeApplicable _instance = null;
        private static readonly object _padlock = new object();
        private static readonly object _padlock2 = new object();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The constructor is private, so Instance is the only way to get the object.
        /// </summary>
        private ThemeApplicable()
        {
        }

        public static ThemeApplicable Instance
        {
            get
            {
                // The outer null check skips the lock once the object exists, and the inner check
                // stops a second construction when two threads both pass the first check.
                if (_instance == null)
                {
                    lock (_padlock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ThemeApplicable();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion Instance properties

        private bool _IsApplicable;
        public bool IsApplicable
        {
            get
            {
                return _IsApplicable;
            }
            set
            {
                // Assigning the current value returns early, so no change notification is raised.
                if (value == _IsApplicable)
                {
                    return;
                }
                lock (_padlock2)
                {
                    _IsApplicable = value;
                    OnPropertyChanged("IsApplicable");
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that it cannot become null between the check and
            // the call if the last subscriber detaches.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
