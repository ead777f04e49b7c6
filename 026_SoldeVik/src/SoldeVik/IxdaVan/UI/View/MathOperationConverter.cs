/*
 * Applies the operation chosen by Operation between a bound number and the converter parameter,
 * and undoes it when writing back. Convert computes value op parameter, and ConvertBack applies
 * the inverse with the same parameter: with Addition and 2.5, 10 becomes 12.5 and 12.5 returns to
 * 10. Both methods compute in double and then convert to targetType. Both return UnsetValue for
 * rejected input or an unknown Operation.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
	public class MathOperationConverter : IValueConverter
	{
		public MathOperation Operation { get; set; }

		/// <summary>
		///  "value" is the constant.
		///  "parameter" is a single value.
		/// </summary>
		public Object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Value and targetType must be primitive types such as int or double, which excludes
			// decimal and string. The parameter may also be a string, as XAML passes it.
			if (value == null || !value.GetType().IsPrimitive ||
					parameter == null || (!parameter.GetType().IsPrimitive && parameter.GetType() != typeof(string))
					|| !targetType.IsPrimitive)
				return DependencyProperty.UnsetValue;

			// Convert reads its inputs with the invariant culture, while ConvertBack uses the
			// binding culture.
			double constant = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
			MathOperation mathOp = Operation;
			double incremental = System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
			double newValue;
			switch (mathOp)
			{
				case MathOperation.Addition:
					newValue = constant + incremental;
					break;
				case MathOperation.Division:
					newValue = constant / incremental;
					break;
				case MathOperation.Multiplication:
					newValue = constant * incremental;
					break;
				case MathOperation.Subtraction:
					newValue = constant - incremental;
					break;
				default:
					return DependencyProperty.UnsetValue;
			}
			// For an integer target, ChangeType rounds to the nearest value with ties to even, so
			// 12.5 gives 12. An infinite result, such as division by a zero parameter, throws
			// OverflowException.
			return System.Convert.ChangeType(newValue, targetType, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null || !value.GetType().IsPrimitive ||
					parameter == null || (!parameter.GetType().IsPrimitive && parameter.GetType() != typeof(string))
					|| !targetType.IsPrimitive)
				return DependencyProperty.UnsetValue;

			double sum = System.Convert.ToDouble(value, culture);
			MathOperation mathOp = Operation;
			double incremental = System.Convert.ToDouble(parameter, culture);
			double newValue;
			switch (mathOp)
			{
                case MathOperation.Addition:
                    newValue = sum - incremental;
                    break;
                case MathOperation.Division:
                    newValue = sum * incremental;
                    break;
                case MathOperation.Multiplication:
                    newValue = sum / incremental;
                    break;
                case MathOperation.Subtraction:
                    newValue = sum + incremental;
                    break;
				default:
					return DependencyProperty.UnsetValue;
			}
			return System.Convert.ChangeType(newValue, targetType, culture);
		}

	}
}
