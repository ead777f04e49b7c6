using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// A value converter implementation that converts a visibility value to a boolean value.
	/// </summary>
	[ValueConversion(typeof(Visibility), typeof(bool))]
	public partial class VisibilityToBooleanConverter
		: IValueConverter
	{
		#region Public Methods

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
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{ return ((value is Visibility == false)) ? Binding.DoNothing : (Visibility)value == Visibility.Visible; }

		#endregion //Public Methods
	}
}
