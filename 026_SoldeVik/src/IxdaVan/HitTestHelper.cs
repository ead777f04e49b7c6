/*
 * Wraps WPF hit testing and checks which half of an element a point falls in.
 */
using System.Windows;

namespace IxdaVan
{
    internal static class HitTestHelper
    {
        internal static UIElement HitTest(UIElement element, Point point)
        {
            return element.InputHitTest(point) as UIElement;
        }

        internal static bool IsInUpperHalf(UIElement element, Point point)
        {
            // The element must be a FrameworkElement. For a height of 40, Y 19 counts as upper and
            // Y 20 does not.
            if (point.Y < ((FrameworkElement)element).ActualHeight / 2.0)
            {
                return true;
            }
            return false;
        }
    }
}
