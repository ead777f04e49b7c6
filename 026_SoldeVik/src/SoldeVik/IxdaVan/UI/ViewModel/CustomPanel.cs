/*
 * Panel that lays children out left to right and starts a new row when the next child would pass
 * the available width.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class CustomPanel : Panel
    {
        public int Columns { get; set; }

        public CustomPanel()
        {
        }

        /// <summary>
        /// Reports the computed size only when a dimension is unbounded; otherwise it claims all of
        /// the available space.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size result = CalculateMeasureArrangeSize(availableSize, true);
            if (double.IsInfinity(availableSize.Height) || double.IsInfinity(availableSize.Width))
            {
                return result;
            }
            return availableSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return CalculateMeasureArrangeSize(finalSize, false);
        }

        /// <summary>
        /// Example with width 100, Columns 2 and three children 60 wide and 20 tall: the second and
        /// third children each wrap, giving a result of (60, 40); Columns limits how many wraps
        /// happen, after which a row keeps growing past the width.
        /// </summary>
        private Size CalculateMeasureArrangeSize(Size measure, bool forMeasure)
        {
            // A zero value is written back to the property as 1.
            if (Columns == 0)
            {
                Columns = 1;
            }
            Size items = new Size();
            double x = 0.0;
            int i = 1;
            foreach (UIElement child in this.InternalChildren)
            {
                if (items.Width + child.DesiredSize.Width > measure.Width && Columns >= i)
                {
                    items.Height += x;
                    items.Width = 0;
                    i++;
                }

                if (forMeasure)
                {
                    child.Measure(measure);
                }
                else
                {
                    child.Arrange(new Rect(new Point(items.Height, items.Width), child.DesiredSize));
                }
                items.Width += child.DesiredSize.Width;
                // x holds the tallest child seen so far and is never reset per row, so each wrap
                // adds that overall maximum.
                if (x < child.DesiredSize.Height)
                {
                    x = child.DesiredSize.Height;
                }
            }
            return items;
        }
    }
}
