using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// A value converter that converts a collection of validation errors to a validation error severity value.
	/// </summary>
	public sealed class ValidationErrorsToSeverityConverter
		: IMultiValueConverter
	{
		#region Public Methods

		/// <summary>
		/// Converts source values to a value for the binding target.
		/// </summary>
		/// <param name="values">The array of values that the source bindings in the MultiBinding produces.  The value DependencyProperty.UnsetValue indicates that the source binding has no value to provide for conversion.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value.  If the method returns null, the valid null value is used. A return value of DependencyProperty.UnsetValue indicates that the converter did not produce a value, and that the binding will use the <see cref="BindingBase.FallbackValue" /> value if it is available, or else will use the default value. A return value of <see cref="Binding.DoNothing" /> indicates that the binding does not transfer the value or use the <see cref="BindingBase.FallbackValue" /> or the default value.</returns>
		public object Convert(
			object[] values,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			// Starts at the enum default, which is returned when values is null or holds no
			// matching messages.
			var severity = default(ValidationErrorSeverity);

			if(values != null)
			{
				// Only the first bound value that is a collection of validation errors is used;
				// other bindings in the MultiBinding are ignored.
				var validationErrorsCollections = (from e in values.OfType<IEnumerable<ValidationError>>() select e);

				var validationErrorsCollection = validationErrorsCollections.FirstOrDefault();

				// Errors whose content is not an XtViewModelMessage are dropped, so plain string
				// errors never raise the severity.
				var validationErrors = (validationErrorsCollection == null) ? null : validationErrorsCollection.Select(e => e.ErrorContent).OfType<XtViewModelMessage>();

				if(validationErrors != null && validationErrors.Any())
				{
					// Error and Warning are combined with a bitwise OR, so a mix of both yields
					// both flags rather than the higher one alone.
					if(validationErrors.Any(e => e.Severity == XtViewModelMessageSeverity.Error))
						severity |= ValidationErrorSeverity.Error;

					if(validationErrors.Any(e => e.Severity == XtViewModelMessageSeverity.Warning))
						severity |= ValidationErrorSeverity.Warning;
				}
			}

			return severity;
		}

		/// <summary>
		/// Converts a binding target value to the source binding values.
		/// </summary>
		/// <param name="value">The value that the binding target produces.</param>
		/// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// An array of values that have been converted from the target value back to the source values.
		/// </returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// One-way only; the severity cannot be mapped back to errors.
			throw new NotSupportedException();
		}

		#endregion //Public Methods
	}
}
