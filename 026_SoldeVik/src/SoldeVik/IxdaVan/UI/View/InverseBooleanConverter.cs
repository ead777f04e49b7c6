/*
 * Preset of BooleanConverter that maps true to false and false to true.
 */
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
    [ValueConversion(typeof(bool), typeof(bool))]
	public sealed class InverseBooleanConverter : BooleanConverter<bool>
	{
		public InverseBooleanConverter()
		{
			TrueValue = false;
			FalseValue = true;
		}
	}
}
