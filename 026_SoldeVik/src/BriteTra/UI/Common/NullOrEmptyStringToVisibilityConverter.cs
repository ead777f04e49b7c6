using System;
using System.Windows;
using System.Windows.Data;

namespace BriteTra.UI.Common
{
    /// <summary>
    /// <see cref="IValueConverter"/> implementation that converts a <see cref="String"/> 
    /// to a <see cref="Visibility"/> value, returning Visible if the value is
    /// <see langword="null"/> or empty, Collapsed otherwise.
    /// </summary>
    [ValueConversion(typeof(String), typeof(Visibility))]
    public sealed class NullOrEmptyStringToVisibilityConverter : NullOrEmptyStringConverter<Visibility>
    {
        /// <summary>
        /// Initializes a new <see cref="NullOrEmptyStringToVisibilityConverter"/> instance, 
        /// setting the default values to use.
        /// </summary>
        public NullOrEmptyStringToVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }
    }
}
