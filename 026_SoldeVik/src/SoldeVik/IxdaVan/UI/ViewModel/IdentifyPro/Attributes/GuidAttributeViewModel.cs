/*
 * Checks a GUID attribute: Validate clears earlier errors and accepts null. Otherwise it requires
 * the value's text to parse with Guid.TryParseExact against a single fixed format, setting the
 * invalid-format error when it does not.
 */
using System;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class GuidAttributeViewModel : AttributeViewModel
    {
        public GuidAttributeViewModel(IXtAttribute attribute) : base(attribute)
        {
        }

        protected override void Validate()
        {
            ClearValueErrors();
            if (global::IxdaVan.ObjectChecks.IsNullValue(Value))
            {
                return;
            }

            bool flag = !Guid.TryParseExact(Value.ToString(), global::IxdaVan.StringLookup.Decrypt("\u18F0\u4624\u149DӭٶԪ\u05FFܷՃצ", 59038), out Guid _);
            if (flag)
            {
                SetValueErrors(IdentifyProResources.IdentifyPro_Attributes_Error_InvalidGuidFormat);
            }
        }
    }
}
