/*
 * Exposes a point attribute as a list of child AttributeViewModels, one per item the model's
 * XtPointInfo enumerates. The list is built on the first read of Value or ToString and then
 * reused. Value cannot be set, and ToString lists each child on its own line, prefixed with this
 * attribute's DisplayName and a dot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class PointAttributeViewModel : AttributeViewModel
    {
        private List<AttributeViewModel> _value;

        public PointAttributeViewModel(IXtAttribute attribute) : base(attribute)
        {
        }

        private XtPointInfo PointInfo
        {
            // The model value must be an XtPointInfo or this cast throws.
            get { return (XtPointInfo)Model.Value; }
        }

        public override object Value
        {
            get
            {
                var localList = _value;
                if (localList == null)
                {
                    LoadValue();
                }

                return _value;
            }
            set { throw new NotSupportedException(); }
        }

        public override string ToString()
        {
            if (_value == null)
            {
                LoadValue();
            }

            return string.Join(Environment.NewLine, _value.Select(x => DisplayName + "." + x.ToString()));
        }

        private void LoadValue()
        {
            _value = PointInfo.Select(x => new AttributeViewModel(x)).ToList();
        }
    }
}
