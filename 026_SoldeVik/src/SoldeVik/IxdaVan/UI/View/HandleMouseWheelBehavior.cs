/*
 * Marks every PreviewMouseWheel on the attached element as handled. Because the paired bubbling
 * MouseWheel shares those event args, the element and anything inside it receive no wheel
 * scrolling.
 */
using System.Windows.Input;
using System.Windows.Interactivity;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class HandleMouseWheelBehavior : Behavior<System.Windows.UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }
    }
}
