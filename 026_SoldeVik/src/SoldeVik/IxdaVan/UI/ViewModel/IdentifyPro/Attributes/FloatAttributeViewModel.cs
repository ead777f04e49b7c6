/*
 * Presents a numeric attribute stored as single precision: the setter converts any non-null input
 * to float, the getter widens the stored value to double through decimal, and Validate checks the
 * value against the model range. Minimum and Maximum report the range bounds, or the float limits
 * when the model has no range. Refresh adds change notifications for two more property names.
 */
using System;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class FloatAttributeViewModel : AttributeViewModel, INumericAttribute
    {
        public FloatAttributeViewModel(IXtAttribute attribute) : base(attribute)
        {
        }
        public override object Value
        {
            get
            {
                bool num = global::IxdaVan.ObjectChecks.IsNullValue(base.Value);
                if (num)
                {
                    return null;
                }
                // Going through decimal rounds a float to about seven significant digits before
                // widening, so a stored 0.1f reads back as 0.1 rather than 0.100000001490116.
                return Convert.ToDouble(Convert.ToDecimal(base.Value));
            }

            set
            {
                bool flag = !global::IxdaVan.ObjectChecks.IsNullValue(value);
                if (flag)
                {
                    // If the input cannot be converted to float, the exception is caught and
                    // ignored and the previous value stays in place.
                    try
                    {
                        base.Value = Convert.ToSingle(value);
                    }
                    catch
                    {
                    }

                    return;
                }

                // Values that IsNullValue accepts are stored as given, without conversion.
                base.Value = value;
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            OnPropertyChanged(new[]
            {
                global::IxdaVan.StringLookup.Decrypt("\u2C8CK\u1231\u8526Lg-ދө௹୥\u0B7D௿஝\u0B53௭೩", 61024),
                global::IxdaVan.StringLookup.Decrypt("\u2DBFK\u1222\u8509\uF59EӶ೏", 61413)
            });
        }

        public double Maximum
        {
            get
            {
                // The bounds are narrowed to float and then widened to double, so they match the
                // precision Validate compares at.
                return Model.HasRange ? Convert.ToSingle(Model.Range.MaxValue) : float.MaxValue;
            }
        }

        public double Minimum
        {
            get
            {
                return Model.HasRange ? Convert.ToSingle(Model.Range.MinValue) : float.MinValue;
            }
        }

        protected override void Validate()
        {
            ClearValueErrors();
            if (global::IxdaVan.ObjectChecks.IsNullValue(Value))
            {
                return;
            }
            float value = Convert.ToSingle(Value);
            bool has = Model.HasRange;
            if (has)
            {
                float num2 = Convert.ToSingle(Model.Range.MaxValue);
                float num = Convert.ToSingle(Model.Range.MinValue);
                if (value < num || value > num2)
                {
                    SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfRangeDomain);
                }
                return;
            }

            if (value < float.MinValue || value > float.MaxValue)
            {
                SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfTypeDomain);
            }
        }
    }
}
