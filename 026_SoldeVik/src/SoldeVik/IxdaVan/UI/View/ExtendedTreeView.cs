/*
 * Supplies WPF view pieces: a TreeView whose selection can be read through bindable dependency
 * properties, plus value converters for binding data. The converters turn booleans into Visibility
 * values, test for null, coerce values to double or DateTime, and map enum values to radio-button
 * check states. ExtendedTreeView relies on its SelectedItemChanged handler to copy the selection
 * into its own properties, while each converter works on its own, with state held only in its
 * settable properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
    public class ExtendedTreeView : TreeView
    {
        /// <summary>
        /// TreeView.SelectedItem is read-only, so these properties give bindings a place to read
        /// the current selection from.
        /// </summary>
        public static readonly DependencyProperty SelectedItem_Property = DependencyProperty.Register("SelectedItem_", typeof(object), typeof(ExtendedTreeView), new UIPropertyMetadata(null));
        public static readonly DependencyProperty SelectedValue_Property = DependencyProperty.Register("SelectedValue_", typeof(object), typeof(ExtendedTreeView), new UIPropertyMetadata(null));

        public ExtendedTreeView()
            : base()
        {
            this.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(SelectionChanged);
        }

        /// <summary>
        /// Values are copied only when an item is selected, so clearing the selection leaves the
        /// last item and value in place.
        /// </summary>
        private void SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.SelectedItem != null)
            {
                this.SetValue(ExtendedTreeView.SelectedItem_Property, this.SelectedItem);
                this.SetValue(ExtendedTreeView.SelectedValue_Property, this.SelectedValue);
            }
        }

        public object SelectedItem_
        {
            get { return (object)this.GetValue(ExtendedTreeView.SelectedItem_Property); }
            // The setter stores the value only; nothing in this class moves the tree's selection
            // to match it.
            set { this.SetValue(ExtendedTreeView.SelectedItem_Property, value); }
        }
        public object SelectedValue_
        {
            get { return (object)this.GetValue(ExtendedTreeView.SelectedValue_Property); }
            set { this.SetValue(ExtendedTreeView.SelectedValue_Property, value); }
        }
    }

    public abstract partial class BooleanConverter<T> : IValueConverter
    {
        protected BooleanConverter()
        {
        }

        public T TrueValue { get; set; }

        public T FalseValue { get; set; }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns true only when value is a T equal to TrueValue; any other type, including
            // null, gives false.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, TrueValue);
        }
    }
    public class IsNullConverter : IValueConverter
    {
        public IsNullConverter()
        {
            Opposite = false;
        }

        public bool Opposite { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With Opposite false the result is true for null; setting Opposite to true inverts
            // it.
            return Opposite ? value != null : value == null;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }
    }

    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class InverseBooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public InverseBooleanToVisibilityConverter()
        {
            TrueValue = Visibility.Collapsed;
            FalseValue = Visibility.Visible;
        }
    }

    [ValueConversion(typeof(bool?), typeof(bool))]
    public sealed class CheckedToBoolConverter : BooleanConverter<bool>
    {
    }

	[System.Windows.Data.ValueConversion(typeof(object), typeof(double?))]
	public class RangeDomainMaxMinValueConverter : System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Values are converted with the given culture only for double and DateTime targets,
		/// nullable or not; any conversion exception is swallowed and the original value is
		/// returned unchanged, as it is for null and for other target types.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object result;
			if (value != null)
			{
				try
				{
					if (targetType == typeof(double) || targetType == typeof(double?))
					{
						object obj = System.Convert.ChangeType(value, typeof(double), culture);
						result = ((targetType == typeof(double)) ? obj : ((double?)obj));
						return result;
					}
					if (targetType == typeof(DateTime) || targetType == typeof(DateTime?))
					{
						object obj2 = System.Convert.ChangeType(value, typeof(DateTime), culture);
						result = ((targetType == typeof(DateTime)) ? obj2 : ((DateTime?)obj2));
						return result;
					}
				}
				catch (Exception)
				{
				}
			}
			result = value;
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Nullable wrappers are unwrapped to their plain double or DateTime value; anything
			// else passes through untouched.
			double? num = value as double?;
			if (num != null)
			{
				return num.Value;
			}
			DateTime? dateTime = value as DateTime?;
			if (dateTime != null)
			{
				return dateTime.Value;
			}
			return value;
		}
	}

	/// <summary>
    /// Converter for using enum with radio buttons.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // The value must not be null, and the parameter must be the same enum type (for
            // example given through x:Static), since an enum never equals a string.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value.Equals(true))
            {
                return parameter;
            }
            else
            {
                // Returning DoNothing when a button is unchecked stops it from overwriting the
                // source value that the newly checked button has just set.
                return Binding.DoNothing;
            }
        }
    }

    /// <summary>
    /// Inverted converter for using enum with radio buttons.
    /// </summary>
    public class InverseEnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return !value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // With the inverse mapping, an unchecked state (false) is the one that selects the
            // parameter.
            if (value.Equals(false))
            {
                return parameter;
            }
            else
            {
                return Binding.DoNothing;
            }
        }
    }
}
