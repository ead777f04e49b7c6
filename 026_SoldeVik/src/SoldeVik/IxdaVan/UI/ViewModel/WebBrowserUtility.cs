/*
 * Defines an attached WebContent string property that, when set on a WebBrowser, renders the
 * string as the browser's page through NavigateToString, so markup can bind HTML text to a browser
 * control.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public static class WebBrowserUtility
    {
        public static readonly DependencyProperty WebContentProperty =
            DependencyProperty.RegisterAttached("WebContent", typeof(string), typeof(WebBrowserUtility),
                                                new UIPropertyMetadata(null, WebContentPropertyChanged));

        public static string GetWebContent(DependencyObject obj)
        {
            return (string)obj.GetValue(WebContentProperty);
        }

        public static void SetWebContent(DependencyObject obj, string value)
        {
            obj.SetValue(WebContentProperty, value);
        }

        /// <summary>
        /// Null or empty values are ignored, so the current page stays shown. Because of the cast,
        /// the property may only be set on a WebBrowser; any other element throws
        /// InvalidCastException.
        /// </summary>
        public static void WebContentPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = (WebBrowser)o;
            if (!string.IsNullOrEmpty(e.NewValue as string))
            {
                webBrowser.NavigateToString((string)e.NewValue);
            }
        }
    }
}
