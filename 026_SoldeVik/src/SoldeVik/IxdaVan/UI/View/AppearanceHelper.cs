/*
 * Registers an attached boolean property, default false, that inherits down the element tree, so a
 * value set on a container is seen by its descendants unless they set their own.
 */
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public static class AppearanceHelper
    {
        public static readonly DependencyProperty LaysOnAccentProperty = DependencyProperty.RegisterAttached(global::IxdaVan.StringLookup.Decrypt("", 58210), typeof(bool), typeof(AppearanceHelper), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetLaysOnAccent(FrameworkElement element)
        {
            return (bool)element.GetValue(LaysOnAccentProperty);
        }

        public static void SetLaysOnAccent(FrameworkElement element, bool value)
        {
            element.SetValue(LaysOnAccentProperty, value);
        }
    }
}
