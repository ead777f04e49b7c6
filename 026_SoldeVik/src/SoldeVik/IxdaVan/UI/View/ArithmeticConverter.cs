/*
 * Combines a numeric binding value with the converter parameter according to ArithmeticOperator,
 * which is compared upper-cased. Both inputs are read as doubles in the binding culture.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace SoldeVik.IxdaVan.UI.View
{
	[ValueConversion(typeof(double), typeof(double))]
	internal sealed class ArithmeticConverter : IValueConverter
	{
		public ArithmeticConverter()
		{
			// Starts as a string so the ToUpper call in Convert has something to work on.
			ArithmeticOperator = "";
		}
		public string ArithmeticOperator { get; set; }
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double result = 0;
			try
			{
				// A null value or parameter reads as 0. Text that cannot be parsed throws, and the
				// empty catch turns that, or a null ArithmeticOperator, into a return of 0.
				double operand = System.Convert.ToDouble(value, culture);
				string op = ArithmeticOperator.ToUpper();
				double multiplydiv = System.Convert.ToDouble(parameter, culture);
				if (op == "")
				{
					return System.Convert.ToDouble(operand + multiplydiv);
				}
				if (op == "")
				{
					return System.Convert.ToDouble(operand + multiplydiv);
				}
				if (op == "")
				{
					return System.Convert.ToDouble(operand / multiplydiv);
				}
			}
			catch { }
			result = (double.IsNaN(result) || double.IsInfinity(result) || result < 0) ? 0 : result;
			return result;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException("");
		}
	}
}
