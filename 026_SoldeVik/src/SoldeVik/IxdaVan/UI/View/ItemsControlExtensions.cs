/*
 * Scrolls an items control smoothly to a given item. The item's vertical position is estimated by
 * adding up the heights of the containers before it. A half-second storyboard then animates the
 * ScrollViewerBehavior attached offset, and that property's change callback moves the scroll
 * viewer at each step.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public static class ItemsControlExtensions
    {
        /// <summary>
        /// Scrolls to the value with an animation.
        /// </summary>
        public static void AnimateScrollIntoView(this ScrollViewer scrollViewer, double toValue)
        {
            if (scrollViewer == null)
                throw new ArgumentNullException("scrollViewer");

            // The animation starts from the current offset and eases out over the last fifth of
            // its 500 ms, so the scroll slows as it arrives.
            var animation = new DoubleAnimation()
            {
                From = scrollViewer.VerticalOffset,
                To = toValue,
                DecelerationRatio = .2,
                Duration = TimeSpan.FromMilliseconds(500)
            };

            Storyboard sb = new Storyboard();
            sb.Children.Add(animation);
            Storyboard.SetTarget(animation, scrollViewer);
            // The animation targets the attached VerticalOffset because the scroll viewer's own
            // VerticalOffset has no public setter; each animated value reaches
            // ScrollToVerticalOffset through that property's change callback.
            Storyboard.SetTargetProperty(animation, new PropertyPath(ScrollViewerBehavior.VerticalOffsetProperty));
            sb.Begin();
        }

        /// <summary>
        /// Scrolls <paramref name="itemsControl"/> into the passed <paramref name="obj"/>
        /// </summary>
        /// <exception cref="ArgumentNullException">If <paramref name="itemsControl"/> is null.</exception>
        public static void AnimateScrollIntoObject(this ItemsControl itemsControl, object obj)
        {
            if (itemsControl == null)
                throw new ArgumentNullException("itemsControl");

            // Only the first scroll viewer found under the control is used; if there is none, the
            // method returns without scrolling.
            var scrollPanel = TreeHelper.FindChildren<ScrollViewer>(itemsControl, true);
            var scrollViewer = scrollPanel != null ? scrollPanel.FirstOrDefault() : null;
            if (scrollViewer == null)
                return;

            var itemContainerGenerator = itemsControl.ItemContainerGenerator;
            if (itemContainerGenerator == null)
                return;

            // ContainerFromItem gives null when the item is not in the control or has no generated
            // container, and the method then returns quietly.
            DependencyObject container = itemContainerGenerator.ContainerFromItem(obj);
            if (container == null)
                return;

            int index = itemContainerGenerator.IndexFromContainer(container);
            if (index < 0)
                return;

            // The target offset is the summed ActualHeight of every container above the item:
            // heights 20, 30 and 25 before index 3 give 75. An index whose container is null is
            // dropped by OfType and adds nothing.
            var offset = Enumerable.Range(0, index)
                                   .Select(a => itemContainerGenerator.ContainerFromIndex(a))
                                   .OfType<FrameworkElement>()
                                   .Sum(e => e.ActualHeight);
            scrollViewer.AnimateScrollIntoView(offset);

        }
    }
}
