/*
 * Defines two attached properties for windows. Setting Title rewrites the window's Title as the
 * given value, a dash and the application name from resources. Header is a plain element reference
 * with no change callback, read through GetHeader to find a window's header element.
 */
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View{
    public static class WindowHelper
    {

        // Public Static Member Functions:
        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static string GetTitle(DependencyObject obj)
        {
            return (string)obj.GetValue(TitleProperty);
        }

        public static void SetTitle(DependencyObject obj, string value)
        {
            obj.SetValue(TitleProperty, value);
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached("Title", typeof(string), typeof(WindowHelper), new UIPropertyMetadata(OnTitleChanged));

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static FrameworkElement GetHeader(DependencyObject obj)
        {
            return (FrameworkElement)obj.GetValue(HeaderProperty);
        }

        public static void SetHeader(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(HeaderProperty, value);
        }

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached("Header", typeof(FrameworkElement), typeof(WindowHelper), new PropertyMetadata(null as System.Windows.PropertyChangedCallback));

        // Private Static Member Functions:
        private static void OnTitleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var window = obj as Window;
            if (window == null)
                return;

            // For example, a Title of "Settings" becomes "Settings - " followed by the resource
            // name. A null value yields just " - " and the name, and non-Window targets are
            // ignored.
            window.Title = string.Format("{0} - {1}", args.NewValue, SoldeVik.IxdaVan.UI.Properties.Resources.IxdaVanName);
        }
    }
}
