using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace BriteTra.UI.Common
{
    /// <summary>
    /// Base class defining an <see cref="IValueConverter"/> for converting 
    /// null and empty <see cref="string"/>s to the specified <c>T</c> type.
    /// </summary>
    /// <typeparam name="T">
    /// The type to convert to.
    /// </typeparam>
    /// <remarks>
    /// <note type="implementnotes">
    /// Remember to include a type constraint when subclassing <see cref="NullOrEmptyStringConverter{T}"/>
    /// as well as a <see cref="ValueConversionAttribute"/>. This is required to allow WPF to use this value
    /// converter.
    /// A good place to put a type constraint is on the constructor for the subclass.
    /// </note>
    /// </remarks>
    public abstract class NullOrEmptyStringConverter<T> : IValueConverter
    {
        private bool _allowNullValue;
        private bool _allowEmptyValue;
        private T _trueValue;
        private T _falseValue;

        protected NullOrEmptyStringConverter()
        {
            AllowEmptyValue = true;
            AllowNullValue = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether a <see langword="null"/> value converts to <see cref="TrueValue"/>.
        /// </summary>
        /// <remarks>
        /// Set this property in a XAML declaration to return a different converted value when
        /// the value to convert is a <see langword="null"/> value.
        /// </remarks>
        public bool AllowNullValue
        {
            get { return _allowNullValue; }
            set { _allowNullValue = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an empty value converts to <see cref="TrueValue"/>.
        /// </summary>
        /// <remarks>
        /// Set this property in a XAML declaration to return a different converted value when
        /// the value to convert is empty.
        /// </remarks>
        public bool AllowEmptyValue
        {
            get { return _allowEmptyValue; }
            set { _allowEmptyValue = value; }
        }

        /// <summary>
        /// Returns the converted value when the value to be converted is <see langword="null"/>
        /// or empty, as permitted by <see cref="AllowNullValue"/> and <see cref="AllowEmptyValue"/>.
        /// </summary>
        /// <remarks>
        /// Set this property in a XAML declaration to return a different converted value when
        /// the value to convert is a <see langword="null"/> or empty value.
        /// </remarks>
        public T TrueValue
        {
            get { return _trueValue; }
            set { _trueValue = value; }
        }

        /// <summary>
        /// Returns the converted value in all other cases.
        /// </summary>
        /// <remarks>
        /// Set this property in a XAML declaration to return a different converted value when
        /// the value to convert is not a permitted <see langword="null"/> or empty value.
        /// </remarks>
        public T FalseValue
        {
            get { return _falseValue; }
            set { _falseValue = value; }
        }

        ///<summary>
        /// Returns <see cref="TrueValue"/> if a <see langword="null"/> or empty string value is being converted, 
        /// as permitted by the <see cref="AllowNullValue"/> and <see cref="AllowEmptyValue"/> properties, 
        /// <see cref="FalseValue"/> otherwise.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The <see cref="T:System.Type"/> expected by the binding target.</param>
        /// <param name="parameter">Value is ignored.</param>
        /// <param name="culture">Value is ignored.</param>
        /// <returns>Returns a value converted from <paramref name="value"/>.</returns>
        public virtual object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var valueAsString = value as String;
            if (AllowEmptyValue && AllowNullValue)
            {
                return String.IsNullOrEmpty(valueAsString) ? TrueValue : FalseValue;
            }

            if (AllowNullValue)
            {
                return valueAsString == null ? TrueValue : FalseValue;
            }

            if (AllowEmptyValue && valueAsString != null)
            {
                return valueAsString.Length == 0 ? TrueValue : FalseValue;
            }

            return FalseValue;
        }

        /// <summary>
        /// Not supported, as there is no straight-forward way of determining the original values converted
        /// from.
        /// </summary>
        /// <param name="value">Value is ignored.</param>
        /// <param name="targetType">Value is ignored.</param>
        /// <param name="parameter">Value is ignored.</param>
        /// <param name="culture">Value is ignored.</param>
        /// <returns><see cref="Binding.DoNothing"/></returns>
        public virtual object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
