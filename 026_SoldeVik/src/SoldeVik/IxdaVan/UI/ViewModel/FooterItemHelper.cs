/*
 * Declares an attached boolean property, false by default, that a layout panel sets on its
 * children to flag them as minimized, so their styles or templates can react to it.
 */
using System.Windows;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public static class FooterItemHelper
    {
        public static bool GetIsMinimized(UIElement target)
        {
            return (bool)target.GetValue(IsMinimizedProperty);
        }

        public static void SetIsMinimized(UIElement target, bool value)
        {
            target.SetValue(IsMinimizedProperty, value);
        }

        public static readonly DependencyProperty IsMinimizedProperty =
                           DependencyProperty.RegisterAttached("IsMinimized", typeof(bool), typeof(FooterItemHelper),
                                                  new PropertyMetadata(false));
    }
}
