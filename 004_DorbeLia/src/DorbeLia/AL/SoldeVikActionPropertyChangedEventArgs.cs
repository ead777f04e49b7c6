using System;

namespace DorbeLia.AL
{
    /// <summary>
    /// Describes data passed in SoldeVikAction or decended class property changed event.
    /// </summary>
    public class SoldeVikActionPropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// All fields are readonly, so an instance is immutable once built.
        /// </summary>
        private readonly SoldeVikAction _action;
        private readonly Object _newValue;
        private readonly Object _oldValue;
        private readonly SoldeVikActionPropertyType _type;

        /// <summary>
        /// action must be non-null. Old and new values may be null and arrive boxed for value
        /// types, for example bool for Enabled and long for RaiseCount.
        /// </summary>
        public SoldeVikActionPropertyChangedEventArgs(SoldeVikActionPropertyType type, SoldeVikAction action, Object oldValue, Object newValue)
        {
            if (action == null)
                throw new ArgumentNullException("info");

            _type = type;
            _action = action;
            _oldValue = oldValue;
            _newValue = newValue;
        }

        /// <summary>
        /// The SoldeVikAction or derived type that sent the event.
        /// </summary>
        public SoldeVikAction Action
        {
            get { return _action; }
        }

        /// <summary>
        /// The old value of the property that changed.
        /// </summary>
        public Object OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// The new value of the property that changed.
        /// </summary>
        public Object NewValue
        {
            get { return _newValue; }
        }

        /// <summary>
        /// The property type that changed.
        /// </summary>
        public SoldeVikActionPropertyType Type
        {
            get { return _type; }
        }
    }
}
