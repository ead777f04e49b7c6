/*
 * List item that pairs a display name with a decimal separator string. The one-argument
 * constructor takes the separator from the current thread's number format, and the two-argument
 * constructor takes an explicit non-empty one. Separator can be changed until AsReadonly locks the
 * item; each real change raises notifications before and after it, and any set after locking
 * throws.
 */
using System;
using System.Globalization;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class NumberDecimalSeparatorItemViewModel : XtBaseVM
    {
        public NumberDecimalSeparatorItemViewModel(string displayName)
        {
            #region Validation

            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            if (string.IsNullOrWhiteSpace(displayName))
            {
                throw new ArgumentException("The argument '{0}' cannot be empty or only white space.", "displayName");
            }

            #endregion

            // Read once at construction, so a later culture change does not update this item.
            _separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

            this.DisplayName = displayName;
        }

        public NumberDecimalSeparatorItemViewModel(string displayName, string separator)
        {
            #region Validation

            // The separator is checked before the display name, so when both are invalid the
            // separator error is the one thrown.
            if (separator == null)
            {
                throw new ArgumentNullException("separator");
            }

            if (separator.Length == 0)
            {
                throw new ArgumentException("The argument '{0}' cannot be empty.", "separator");
            }

            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            if (string.IsNullOrWhiteSpace(displayName))
            {
                throw new ArgumentException("The argument '{0}' cannot be empty or only white space.", "displayName");
            }

            #endregion

            _separator = separator;

            this.DisplayName = displayName;
        }

        private string _separator;

        public string DisplayName { get; }

        /// <summary>
        /// Starts false and only AsReadonly sets it; there is no way back to writable.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public string Separator
        {
            get { return _separator; }
            set
            {
                if (IsReadOnly)
                {
                    throw new InvalidOperationException("Cannot set property on readonly object " + typeof(NumberDecimalSeparatorItemViewModel).FullName + ".");
                }

                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (value.Length == 0)
                {
                    throw new ArgumentException("The argument '{0}' cannot be empty.", "value");
                }

                // Ordinal comparison: setting the same text again raises no notifications, while
                // "," and "." count as different.
                if (string.Equals(_separator, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Changing is raised while the old value is still stored, and Changed after the
                // new one is in place, so listeners can see both values.
                OnPropertyChanging(() => Separator);
                _separator = value;
                OnPropertyChanged(() => Separator);
            }
        }

        /// <summary>
        /// Returns the same instance so it can be chained at creation, e.g. new
        /// NumberDecimalSeparatorItemViewModel(name, ",").AsReadonly(); a second call changes
        /// nothing and raises no notification.
        /// </summary>
        public NumberDecimalSeparatorItemViewModel AsReadonly()
        {
            if (!IsReadOnly)
            {
                if (IsReadOnly = true)
                {
                    OnPropertyChanged(() => IsReadOnly);
                }
            }
            return this;
        }

        public override string ToString()
        {
            return DisplayName + " " + Separator + " .";
        }

    }
}
