/*
 * Provides a settable, animatable vertical offset for any element. When the value changes on a
 * ScrollViewer, the callback scrolls it to that offset; on other elements the value is only
 * stored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SoldeVik.IxdaVan.UI.View
{
    public class ScrollViewerBehavior
    {
        /// <summary>
        /// The default is 0.0, and setting the same value again raises no change callback, so the
        /// viewer is not scrolled again.
        /// </summary>
        public static DependencyProperty VerticalOffsetProperty =
           DependencyProperty.RegisterAttached("VerticalOffset",
           typeof(double), typeof(ScrollViewerBehavior), new UIPropertyMetadata(0.0, OnVerticalOffsetChanged));

        public static void SetVerticalOffset(FrameworkElement target, double value)
        {
            target.SetValue(VerticalOffsetProperty, value);
        }


        public static double GetVerticalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(VerticalOffsetProperty);
        }


        private static void OnVerticalOffsetChanged(DependencyObject target,
                                                    DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
        }
    }
}
