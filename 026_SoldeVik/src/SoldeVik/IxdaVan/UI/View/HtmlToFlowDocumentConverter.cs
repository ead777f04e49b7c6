/*
 * Renders an HTML string as a FlowDocument. The text is first converted to XAML markup and then
 * parsed with XamlReader. Every Hyperlink found by walking the result's logical tree is then wired
 * to a handler that opens absolute http and https links in an external process. Null or whitespace
 * input gives an empty document.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Common.MarkupConverter;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class HtmlToFlowDocumentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Starting with an empty document means blank input and parse failures both return an
            // empty document rather than null.
            object flowDocument = new FlowDocument();
            if (!string.IsNullOrWhiteSpace((string) value))
            {
                var html = HtmlToXamlConverter.ConvertHtmlToXaml((string) value, true);
                try
                {
                    // A parse error is logged and swallowed, leaving the empty document. A root of
                    // another type is returned unchanged, and its hyperlinks are not subscribed.
                    flowDocument = XamlReader.Parse(html);
                }
                catch (Exception exc) { Logger.Error(exc, "XamlReader error"); }
                if (flowDocument is FlowDocument)
                    SubscribeToAllHyperlinks((FlowDocument) flowDocument);
            }
            return flowDocument;
        }

        private void SubscribeToAllHyperlinks(FlowDocument flowDocument)
        {
            if (flowDocument == null)
                return;

            foreach (var hyperlink in GetVisuals(flowDocument).OfType<Hyperlink>())
                hyperlink.RequestNavigate += LinkRequestNavigate;
        }

        /// <summary>
        /// Walks the logical tree depth-first in pre-order. OfType drops children that are not
        /// DependencyObjects, such as plain strings.
        /// </summary>
        private static IEnumerable<DependencyObject> GetVisuals(DependencyObject root)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;
                foreach (var descendants in GetVisuals(child))
                    yield return descendants;
            }
        }

        private void LinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            var uri = e.Uri;
            if (uri != null && uri.IsAbsoluteUri &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
            }
            // The event is marked handled in every case, so relative links and links with other
            // schemes do nothing at all.
            e.Handled = true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
