/*
 * Describes one WPF element to capture as a screenshot; the element sits in a dependency property,
 * so it can be passed to the constructor, set in code or bound.
 */
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View.Screenshot
{
    public sealed class XtElementScreenshotDescriptor: XtScreenshotDescriptor
    {
        public FrameworkElement Element
        {
            get { return (FrameworkElement) GetValue(ElementProperty); }
            set { SetValue(ElementProperty, value); }
        }

        public static readonly DependencyProperty ElementProperty =
            DependencyProperty.Register("Element", typeof (FrameworkElement), typeof (XtElementScreenshotDescriptor));

        public XtElementScreenshotDescriptor()
        { }

        public XtElementScreenshotDescriptor(FrameworkElement element)
        {
            Element = element;
        }
    }
}
