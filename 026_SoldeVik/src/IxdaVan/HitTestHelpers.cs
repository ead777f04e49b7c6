/*
 * Finds the UI element under a point and tells whether a point lies in an element's upper half.
 */
using System.Windows;

namespace IxdaVan {
    /// <summary>
    /// Hit-testing helpers for the UI elements
    /// </summary>
    internal static class HitTestHelpers {

        internal static UIElement HitTest(UIElement element, Point point) {
            return element.InputHitTest(point) as UIElement;
        }

        internal static bool IsInUpperHalf(UIElement inputElement, Point location) {
            // The cast requires a FrameworkElement; with ActualHeight 40, any Y below 20 counts as
            // upper.
            if (location.Y < ((FrameworkElement)inputElement).ActualHeight / 2)
                return true;
            return false;
        }
    }
}
