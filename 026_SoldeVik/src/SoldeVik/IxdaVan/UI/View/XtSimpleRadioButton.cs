/*
 * A radio button tied to one enum value. Setting Option fills Content and ToolTip from that
 * value's display name and description. Option and ValuePath together rebuild a two-way IsChecked
 * binding, which compares the source property at ValuePath with Option through
 * EnumToBooleanConverter.
 */
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Resources;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class XtSimpleRadioButton : System.Windows.Controls.RadioButton
    {
        private object _option;
        private string _valuePath;

        [Browsable(true)]
        public string ValuePath
        {
            get { return _valuePath; }
            set
            {
                // Returning early on an unchanged path avoids rebuilding an identical binding.
                if (value == _valuePath) return;

                _valuePath = value;

                UpdateIsCheckedBinding();
            }
        }

        public object Option
        {
            get { return _option; }
            set
            {
                if (value == _option) return;

                _option = value;

                // The value's runtime type is passed as the enum type, so Option is expected to be
                // an enum member, and a null value throws at GetType.
                var enumType = value.GetType();
                
                ToolTip = ReflectionUtils.GetEnumDescription(enumType, _option);
                Content = ReflectionUtils.GetEnumDisplayName(enumType, _option);

                UpdateIsCheckedBinding();

            }
        }

        private void UpdateIsCheckedBinding()
        {
            // Until both pieces are set there is nothing to compare, so any earlier binding is
            // removed instead.
            if(string.IsNullOrEmpty(ValuePath) || Option == null)
            {
                BindingOperations.ClearBinding(this, IsCheckedProperty);
            return;
            }

            // With PropertyChanged, the converted result goes back to the source as soon as the
            // button's checked state changes.
            var binding = new Binding(ValuePath)
            {
                Converter = new EnumToBooleanConverter(), 
                ConverterParameter = Option, 
                Mode = BindingMode.TwoWay, 
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            BindingOperations.SetBinding(this, IsCheckedProperty, binding);
        }
    }
}
