/*
 * Draws a grip pattern of filled squares in the element's Foreground brush. The width is split
 * into five equal columns, and squares are placed in columns 1 and 3 on every even row. For
 * example, a width of 10 and a height of 9 give a square size of 2 and 4 rows (9/2 truncated), so
 * squares are drawn at x=2 and x=6 on rows 0 and 2.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.UI.View
{
    public class DragMarker : FrameworkElement
    {
        /// <summary>
        /// Shares the inherited Control.Foreground property, so a brush set on a parent container
        /// reaches this element.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty = Control.ForegroundProperty.AddOwner(typeof(DragMarker));

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Brush brush = Foreground;
            double width;

            width = this.ActualWidth / 5;

            // Truncation drops a partial row at the bottom, so no square is cut off.
            var numberOfRects = (int)(this.ActualHeight / width);

            for (var rowIndex = 0; rowIndex < numberOfRects; rowIndex++)
            {
                if (rowIndex % 2 == 0)
                {
                    drawingContext.DrawRectangle(brush, null, new Rect(width, rowIndex * width, width, width));
                    drawingContext.DrawRectangle(brush, null, new Rect(width * 3, rowIndex * width, width, width));
                }
            }
        }
    }
}
