/*
 * Exposes a 32-bit integer attribute: Maximum and Minimum give the attribute's range or the Int32
 * limits, Validate compares the current value with the range bounds, and Refresh re-announces the
 * bounds after the base refresh.
 */
using System;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class Int32AttributeViewModel : AttributeViewModel, INumericAttribute
    {
        public Int32AttributeViewModel(IRefreshable parent, IXtAttribute attribute)
            : base(parent, attribute) { }

        public override void Refresh()
        {
            base.Refresh();

            // Maximum and Minimum derive from Model.Range, so a refresh must notify listeners of
            // both.
            OnPropertyChanged("Maximum", "Minimum");
        }

        public double Maximum
        {
            get { return (Model.HasRange) ? Convert.ToInt32(Model.Range.MaxValue) : Int32.MaxValue; }
        }

        public double Minimum
        {
            get { return (Model.HasRange) ? Convert.ToInt32(Model.Range.MinValue) : Int32.MinValue; }
        }

        protected override void Validate()
        {
            // Clearing first means a value brought back into range loses its earlier error.
            ClearValueErrors();

            if (Value != null)
            {
                Int32 valueInt32 = Convert.ToInt32(Value);

                if (Model.HasRange)
                {
                    Int32 minDomainBound = Convert.ToInt32(Model.Range.MinValue);
                    Int32 maxDomainBound = Convert.ToInt32(Model.Range.MaxValue);

                    // Both bounds are inclusive: with a range of -5 to 5, the values -5 and 5 pass
                    // and 6 sets the out-of-range error.
                    if (valueInt32 < minDomainBound || valueInt32 > maxDomainBound)
                    {
                        SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfRangeDomain);
                    }
                }
                else
                {
                    if (valueInt32 < Int32.MinValue || valueInt32 > Int32.MaxValue)
                    {
                        SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfTypeDomain);
                    }
                }
            }
        }
    }
}
