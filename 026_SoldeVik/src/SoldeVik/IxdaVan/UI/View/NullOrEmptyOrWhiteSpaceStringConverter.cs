/*
 * WPF value converters that map a bound value's null, empty or whitespace status to one of two
 * configured outputs. The generic base works out a yes/no from its check flags and returns
 * TrueValue or FalseValue. The four sealed subclasses only preset those flags and outputs, for
 * Visibility or bool. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Collapses the element for null or whitespace-only text, so "  " is collapsed and "a" is
    /// visible.
    /// </summary>
    [ValueConversion(typeof(string), typeof(System.Windows.Visibility))]
    public sealed class NullOrWhiteSpaceStringToVisibilityConverter : NullOrEmptyOrWhiteSpaceStringConverter<System.Windows.Visibility>
    {
        public NullOrWhiteSpaceStringToVisibilityConverter()
        {
            this.CheckForNull = true;
            this.CheckForNullOrWhiteSpace = true;
            this.TrueValue = System.Windows.Visibility.Collapsed;
            this.FalseValue = System.Windows.Visibility.Visible;
        }
    }

    /// <summary>
    /// Unlike the whitespace variant, "  " here counts as non-empty and stays visible.
    /// </summary>
    [ValueConversion(typeof(string), typeof(Visibility))]
    public sealed class NullOrEmptyStringToVisibilityConverter : NullOrEmptyOrWhiteSpaceStringConverter<Visibility>
    {
        public NullOrEmptyStringToVisibilityConverter()
        {
            this.CheckForNull = true;
            this.CheckForNullOrEmpty = true;
            this.TrueValue = Visibility.Collapsed;
            this.FalseValue = Visibility.Visible;
        }
    }

    /// <summary>
    /// Yields true when the text is null or whitespace only.
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public sealed class NullOrWhiteSpaceStringToBooleanConverter : NullOrEmptyOrWhiteSpaceStringConverter<bool>
    {
        public NullOrWhiteSpaceStringToBooleanConverter()
        {
            this.CheckForNull = true;
            this.CheckForNullOrWhiteSpace = true;
            this.TrueValue = true;
            this.FalseValue = false;
        }
    }

    [ValueConversion(typeof(string), typeof(bool))]
    public sealed class NullOrEmptyStringToBooleanConverter : NullOrEmptyOrWhiteSpaceStringConverter<bool>
    {
        public NullOrEmptyStringToBooleanConverter()
        {
            this.CheckForNull = true;
            this.CheckForNullOrEmpty = true;
            this.TrueValue = true;
            this.FalseValue = false;
        }
    }

    public abstract class NullOrEmptyOrWhiteSpaceStringConverter<TValue> : IValueConverter
    {
        protected NullOrEmptyOrWhiteSpaceStringConverter()
        {
        }

        public TValue TrueValue { get; set; }
        public TValue FalseValue { get; set; }

        /// <summary>
        /// When set, a non-string such as the int 5 is turned into "5" through the culture and
        /// counts as non-blank. Otherwise `as` turns any non-string into null, which counts as
        /// blank.
        /// </summary>
        public bool ForceToString { get; set; }
        public bool CheckForNull { get; set; }
        public bool CheckForNullOrEmpty { get; set; }
        public bool CheckForNullOrWhiteSpace { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? result = null;

            // If both checks are set, the whitespace check wins. With only CheckForNull set, any
            // non-string, null included, gives true.
            if (this.CheckForNullOrWhiteSpace || this.CheckForNullOrEmpty)
            {
                string stringValue = this.ForceToString ? System.Convert.ToString(value, culture) : value as System.String;

                result = this.CheckForNullOrWhiteSpace ? string.IsNullOrWhiteSpace(stringValue) : string.IsNullOrEmpty(stringValue);
            }
            else if (this.CheckForNull)
                result = !(value is System.String);

            // With no check flag set, result stays null and FalseValue is returned.
            return (result == true) ? this.TrueValue : this.FalseValue;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so a TwoWay binding that writes back through this converter fails.
            throw new NotSupportedException();
        }
    }
}
