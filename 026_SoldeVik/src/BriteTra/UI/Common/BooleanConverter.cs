/*
 * Maps a bool to one of two values of type T for WPF bindings and maps back by comparing against
 * TrueValue. The converters derived from it here choose the pair by setting TrueValue and
 * FalseValue in their constructors.
 */
namespace BriteTra.UI.Common
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Data;

    public abstract partial class BooleanConverter<T> : IValueConverter
    {
        T trueValue;
        T falseValue;

        protected BooleanConverter() { }

        public T TrueValue
        {
            get { return trueValue; }
            set { trueValue = value; }
        }

        public T FalseValue
        {
            get { return falseValue; }
            set { falseValue = value; }
        }

        // Convert is in no file; written as ConvertBack's reverse: true gives TrueValue, anything else FalseValue.
        public virtual System.Object Convert(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value ? TrueValue : FalseValue;
        }

        public virtual System.Object ConvertBack(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns true only for a value of type T equal to TrueValue. Null, another type or
            // any other T returns false, so FalseValue is never compared.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, TrueValue);
        }
    }
}
