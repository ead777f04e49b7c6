/*
 * Exposes a 16-bit integer attribute for editing. Values are stored through the base class as
 * Int16 but read back widened to Int32. Maximum and Minimum give the attribute's range, or the
 * Int16 limits when there is none, and Validate checks the current value against that range.
 */
using System;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class Int16AttributeViewModel : AttributeViewModel, INumericAttribute
    {
        public Int16AttributeViewModel(IRefreshable parent, IXtAttribute attribute)
            : base(parent, attribute) { }

        public override object Value
        {
            // Returns a boxed Int32 rather than the stored Int16, and null stays null.
            get { return (base.Value != null) ? (object)Convert.ToInt32(base.Value) : null; }
            set
            {
                if (value != null)
                {
                    // Input that Convert.ToInt16 rejects, such as 40000 or non-numeric text, is
                    // dropped and the previous value is kept.
                    try { base.Value = Convert.ToInt16(value); }
                    catch { }
                }
                else
                {
                    base.Value = value;
                }
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            // Both bounds read Model.Range, so they are re-announced after every refresh.
            OnPropertyChanged("Maximum", "Minimum");
        }

        public double Maximum
        {
            get { return (Model.HasRange) ? Convert.ToInt16(Model.Range.MaxValue) : Int16.MaxValue; }
        }

        public double Minimum
        {
            get { return (Model.HasRange) ? Convert.ToInt16(Model.Range.MinValue) : Int16.MinValue; }
        }

        protected override void Validate()
        {
            // Errors from an earlier check are cleared first, so a corrected value no longer
            // reports them.
            ClearValueErrors();

            if (Value != null)
            {
                Int16 valueInt16 = Convert.ToInt16(Value);

                if (Model.HasRange)
                {
                    Int16 minDomainBound = Convert.ToInt16(Model.Range.MinValue);
                    Int16 maxDomainBound = Convert.ToInt16(Model.Range.MaxValue);

                    // Both bounds are inclusive: with a range of 1 to 10, the values 1 and 10 pass
                    // and 12 sets the out-of-range error.
                    if (valueInt16 < minDomainBound || valueInt16 > maxDomainBound)
                    {
                        SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfRangeDomain);
                    }
                }
                else
                {
                    if (valueInt16 < Int16.MinValue || valueInt16 > Int16.MaxValue)
                    {
                        SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfTypeDomain);
                    }
                }
            }
        }
    }
}
