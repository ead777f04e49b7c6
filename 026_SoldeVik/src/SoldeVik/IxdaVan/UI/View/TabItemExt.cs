/*
 * Declares an IsLoading flag that can be attached to any UI element and appears in the designer
 * for tab items. It only stores a boolean, false by default, and triggers no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public static class TabItemExt
    {
        /// <summary>
        /// Returns property's value.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TabItem))]
        public static bool GetIsLoading(UIElement element)
        {
            // Calling this with a null element throws, since GetValue is called on it directly.
            return (bool)element.GetValue(IsLoadingProperty);
        }


        /// <summary>
        /// Sets property's value.
        /// </summary>
        public static void SetIsLoading(UIElement element, bool value)
        {
            element.SetValue(IsLoadingProperty, value);
        }


        /// <summary>
        /// For plain using.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.RegisterAttached("IsLoading", typeof(bool), typeof(TabItemExt), new PropertyMetadata(false));

    }
}
