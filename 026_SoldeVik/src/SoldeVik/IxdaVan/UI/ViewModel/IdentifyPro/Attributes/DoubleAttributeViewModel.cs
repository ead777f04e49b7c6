/*
 * Presents a numeric attribute whose Minimum and Maximum come from the model's range, or from the
 * full double range when there is none. After the base refresh it re-announces both bounds and
 * marks the value as an error when it lies outside the range.
 */
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
	public class DoubleAttributeViewModel : AttributeViewModel, INumericAttribute
	{
		public DoubleAttributeViewModel(IXtAttribute attribute)
			: base(attribute)
		{}

		public override void Refresh()
		{
			base.Refresh();
			// Raised after the base refresh so the bounds follow a model whose range may have
			// changed.
			OnPropertyChanged("Maximum", "Minimum");
		}

		public double Maximum
		{
			get { return Model.HasRange ? System.Convert.ToDouble(Model.Range.MaxValue) : double.MaxValue; }
		}

		public double Minimum
		{
			get { return Model.HasRange ? System.Convert.ToDouble(Model.Range.MinValue) : double.MinValue; }
		}

		protected override void Validate()
		{
			ClearValueErrors();
			// A null value only clears old errors.
			if (Value == null) return;
			var v = System.Convert.ToDouble(Value);
			if (Model.HasRange)
			{
				var max = System.Convert.ToDouble(Model.Range.MaxValue);
				var min = System.Convert.ToDouble(Model.Range.MinValue);
				// Bounds are inclusive: with range 0 to 10, the value 10 passes and 12.5 sets the
				// error.
				if (v < min || v > max)
					SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfRangeDomain);
			}
			else
			{
				var max = double.MaxValue;
				var min = double.MinValue;
				if (v < min || v > max)
					SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfTypeDomain);
			}
		}
	}
}
