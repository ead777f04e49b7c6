/*
 * Validates a date-time attribute against its model: Minimum and Maximum expose the model's range
 * when it has one and the full DateTime span otherwise. Validate clears previous errors, then
 * flags a value outside the model range with the range-domain error. Refresh adds change
 * notifications for two more property names after the base refresh.
 */
using System;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class DateTimeAttributeViewModel : AttributeViewModel, IDateTimeAttribute
    {
        public DateTimeAttributeViewModel(IXtAttribute attribute) : base(attribute)
        {
        }

        public override void Refresh()
        {
            base.Refresh();

            OnPropertyChanged(new[]
            {
                global::IxdaVan.StringLookup.Decrypt("\u2FAEㆸ뒹戨텪\uA034牶ࠞ\u1FFE삾톫τ焻샍", 61024),
                global::IxdaVan.StringLookup.Decrypt("\u2C47ㆺ뒾戹텼\uA038牸\u087B\u1FC0삺톿ό焿샎", 61413)
            });
        }

        public DateTime Maximum
        {
            get
            {
                // Without a model range the widest DateTime is returned; with one, the range
                // bounds are cast to DateTime and must hold that type or the cast throws.
                bool flag = Model.HasRange != true;
                if (flag)
                {
                    return DateTime.MaxValue;
                }

                return (DateTime)Model.Range.MaxValue;
            }
        }

        public DateTime Minimum
        {
            get
            {
                bool flag = Model.HasRange != true;
                if (flag)
                {
                    return DateTime.MinValue;
                }

                return (DateTime)Model.Range.MinValue;
            }
        }

        protected override void Validate()
        {
            ClearValueErrors();
            // A null value is treated as valid and leaves no error.
            if (global::IxdaVan.ObjectChecks.IsNullValue(Value))
            {
                return;
            }

            DateTime value = (DateTime)Value;
            bool has = Model.HasRange;
            if (has)
            {
                DateTime num = (DateTime)Model.Range.MaxValue;
                DateTime num2 = (DateTime)Model.Range.MinValue;
                // Both bounds are inclusive: a value equal to the range's MinValue or MaxValue
                // passes without an error.
                if (value < num2 || value > num)
                {
                    SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfRangeDomain);
                }
                return;
            }

            if (value < DateTime.MinValue || value > DateTime.MaxValue)
            {
                SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_OutOfTypeDomain);
            }
        }
    }
}
