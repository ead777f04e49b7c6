#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Converts a <see cref="string"/> to a hashtagged <see cref="string"/>
    /// </summary>
    /// <remarks>
    /// Example: If value is "this is a string" the converted value is "#thisisastring"
    /// </remarks>
    /// <seealso cref="IValueConverter" />
    public sealed class StringToHashTagConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return value;

            var stringValue = System.Convert.ToString(value);

            var lowerValue = stringValue;
            if (string.IsNullOrWhiteSpace(lowerValue)) return string.Empty;

            lowerValue = lowerValue.ToLower();

            var separator = new[] {' ', '#'};
            var arr = lowerValue.Split(separator, StringSplitOptions.RemoveEmptyEntries);

            return "#" + string.Join(string.Empty, arr);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <exception cref="NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
