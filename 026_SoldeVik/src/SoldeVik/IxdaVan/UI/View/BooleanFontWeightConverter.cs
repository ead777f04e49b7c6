using System.Windows;
using System.Windows.Data;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// A boolean to font weight value converter.
	/// </summary>
	[ValueConversion(typeof(bool), typeof(FontWeights))]
	public sealed class BooleanFontWeightConverter
		: BooleanConverter<FontWeight>
	{
		#region Public Constructors

		/// <summary>
		/// Initializes a new BooleanFontWeightConverter.
		/// </summary>
		public BooleanFontWeightConverter()
		{
			// A true flag renders normal weight and a false flag renders bold, so unset items
			// stand out.
			TrueValue = FontWeights.Normal;
			FalseValue = FontWeights.Bold;
		}

		#endregion //Public Constructors
	}
}
