/*
 * Pushes a named dependency property's binding to its source when the element loses focus. It does
 * so only for validating bindings whose effective trigger is LostFocus and whose effective mode
 * writes to the source. The property is resolved once at attach from BoundPropertyName; a blank or
 * unknown name leaves it null, and the handler then does nothing.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View{
    sealed internal class UpdateBindingValidationOnLostFocusBehavior
        : BaseElementBehavior<FrameworkElement>
    {
        // Properties:
        public string BoundPropertyName
        {
            get;
            set;
        }

        // Protected Member Functions:
        protected override void OnCustomAttach()
        {
            if (!string.IsNullOrWhiteSpace(BoundPropertyName))
            {
                var dpDescriptor = DependencyPropertyDescriptor.FromName(BoundPropertyName, AssociatedObject.GetType(),
                AssociatedObject.GetType(), true);
                if (dpDescriptor != null)
                    _dp = dpDescriptor.DependencyProperty;
            }

            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        }

        protected override void OnCustomDetach()
        {
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
        }

        // Private Member Functions:
        private DependencyProperty _dp;

        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_dp == null)
                return;

            if (!BindingOperations.IsDataBound(AssociatedObject, _dp))
                return;

            var binding = BindingOperations.GetBinding(AssociatedObject, _dp);
            if (binding == null)
                return;

            if (!(binding.ValidatesOnDataErrors || binding.ValidatesOnExceptions ||
                  binding.ValidatesOnNotifyDataErrors))
                return;

            var updateSourceTrigger = binding.UpdateSourceTrigger;
            var mode = binding.Mode;
            // Default trigger and mode are resolved from the property's framework metadata. For
            // example, TextBox.Text with both left at Default resolves to LostFocus and TwoWay.
            if (updateSourceTrigger == UpdateSourceTrigger.Default || mode == BindingMode.Default)
            {
                var metaData = _dp.GetMetadata(AssociatedObject) as FrameworkPropertyMetadata;
                if (metaData != null)
                {
                    if (updateSourceTrigger == UpdateSourceTrigger.Default)
                        updateSourceTrigger = metaData.DefaultUpdateSourceTrigger;

                    if (mode == BindingMode.Default)
                    {
                        // If the metadata does not bind two-way by default, the mode stays Default
                        // and the mode check below returns.
                        if (metaData.BindsTwoWayByDefault)
                            mode = BindingMode.TwoWay;
                    }
                }
            }

            if (updateSourceTrigger != UpdateSourceTrigger.LostFocus)
                return;

            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)
                return;

            var be = BindingOperations.GetBindingExpression(AssociatedObject, _dp);
            // UpdateSource writes the current value to the source, which runs the binding's
            // validation.
            if (be != null)
                be.UpdateSource();
        }
    }
}
