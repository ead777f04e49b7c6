/*
 * Lays its children out in one left-to-right row at their desired sizes, and flags every child as
 * minimized when that row would be wider than the panel. Measuring clears the flag on each child.
 * Arranging sums the full-size widths, sets the flag on all children if the sum exceeds the final
 * width, and measures them again so they can report smaller sizes before they are placed.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class FooterPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            var desiredSize = new Size(0, 0);

            foreach (UIElement uiElement in Children)
            {
                FooterItemHelper.SetIsMinimized(uiElement, false);

                // measure the space required by each UI element (button)
                uiElement.Measure(availableSize);

                desiredSize.Height = System.Math.Max(uiElement.DesiredSize.Height, desiredSize.Height);
                desiredSize.Width += uiElement.DesiredSize.Width;
            }

            return new Size(0, desiredSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var totalDesiredSize = new Size(0, 0);

            foreach (UIElement uiElement in Children)
            {
                totalDesiredSize.Height = System.Math.Max(uiElement.DesiredSize.Height, totalDesiredSize.Height);
                totalDesiredSize.Width += uiElement.DesiredSize.Width;
            }

            foreach (UIElement uiElement in Children)
            {
                // Example: three children 100 wide in a panel 250 wide sum to 300, so all three
                // are minimized; the flag is all-or-nothing.
                FooterItemHelper.SetIsMinimized(uiElement, (totalDesiredSize.Width > finalSize.Width));
                uiElement.Measure(finalSize);
            }

            double startPositionX = 0;
            double startPositionY = 0;
            foreach (UIElement uiElement in Children)
            {
                uiElement.Arrange(new Rect(new Point(startPositionX, startPositionY), uiElement.DesiredSize));
                startPositionX += uiElement.DesiredSize.Width;
            }

            return totalDesiredSize;
        }
    }
}
