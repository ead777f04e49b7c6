using System;
using System.Windows.Data;

namespace BriteTra.UI.Common
{
    /// <summary>
    /// <see cref="IValueConverter"/> implementation that converts a <see cref="String"/> 
    /// to a <see cref="Boolean"/> value, returning true if the value is
    /// <see langword="null"/> or empty, false otherwise.
    /// </summary>
    [ValueConversion(typeof(String), typeof(Boolean))]
    public sealed class NullOrEmptyStringToBooleanConverter : NullOrEmptyStringConverter<Boolean>
    {
        /// <summary>
        /// Initializes a new <see cref="NullOrEmptyStringToBooleanConverter"/> instance, 
        /// setting the default values to use.
        /// </summary>
        public NullOrEmptyStringToBooleanConverter()
        {
            TrueValue = true;
            FalseValue = false;
        }
    }
}
