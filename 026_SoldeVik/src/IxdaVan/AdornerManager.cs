/*
 * Draws a red-and-white marker along the top or bottom edge of one element at a time, using a WPF
 * adorner layer. AdornerManager keeps the current SelectionAdorner. ApplySelection swaps it for a
 * new adorner on the shared layer and shows it, and HideAdorner collapses it. Each adorner adds
 * itself to the layer that was given to the manager.
 */
using System.Windows;
using System.Windows.Documents;

namespace IxdaVan
{
    internal class SelectionAdorner : Adorner
    {
        private AdornerLayer adornerLayer;

        /// <summary>
        /// Chooses which edge OnRender marks: true for the top, false for the bottom.
        /// </summary>
        private bool isSelected;

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
            }
        }

        public SelectionAdorner(UIElement adornedElement, AdornerLayer layer)
            : base(adornedElement)
        {
            adornerLayer = layer;
            // Every adorner is placed on the layer as soon as it is built, so Show and Hide only
            // change its visibility.
            adornerLayer.Add(this);
        }

        internal void Show()
        {
            // Asks the layer to refresh the adorners of this element, so the marker is redrawn
            // with the current IsSelected value.
            adornerLayer.Update(base.AdornedElement);
            base.Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            base.Visibility = Visibility.Collapsed;
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            // The rect sits at the origin and takes its size from DesiredSize, so coordinates are
            // relative to the element's top-left corner; for example, a 100x30 element gives
            // TopRight (100,0) and BottomLeft (0,30).
            Rect rect = new Rect(base.AdornedElement.DesiredSize);
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), 1.0);
            System.Windows.Media.Pen pen2 = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red), 2.0);
            if (isSelected)
            {
                drawingContext.DrawLine(pen, new Point(rect.TopLeft.X + 5.0, rect.TopLeft.Y + 2.0), new Point(rect.TopRight.X, rect.TopRight.Y + 2.0));
                drawingContext.DrawLine(pen2, new Point(rect.TopLeft.X + 5.0, rect.TopLeft.Y), rect.TopRight);
                drawingContext.DrawLine(pen2, new Point(rect.TopLeft.X, rect.TopLeft.Y + 5.0), new Point(rect.TopLeft.X + 5.0, rect.TopLeft.Y));
                drawingContext.DrawLine(pen2, new Point(rect.TopLeft.X, rect.TopLeft.Y - 5.0), new Point(rect.TopLeft.X + 5.0, rect.TopLeft.Y));
                drawingContext.DrawLine(pen2, new Point(rect.TopRight.X + 5.0, rect.TopRight.Y + 5.0), rect.TopRight);
                drawingContext.DrawLine(pen2, new Point(rect.TopRight.X + 5.0, rect.TopRight.Y - 5.0), rect.TopRight);
                return;
            }
            // The same shape, drawn on the bottom edge when the flag is false.
            drawingContext.DrawLine(pen, new Point(rect.BottomLeft.X + 5.0, rect.BottomLeft.Y + 2.0), new Point(rect.BottomRight.X, rect.BottomRight.Y + 2.0));
            drawingContext.DrawLine(pen2, new Point(rect.BottomLeft.X + 5.0, rect.BottomLeft.Y), rect.BottomRight);
            drawingContext.DrawLine(pen2, new Point(rect.BottomLeft.X, rect.BottomLeft.Y + 5.0), new Point(rect.BottomLeft.X + 5.0, rect.BottomLeft.Y));
            drawingContext.DrawLine(pen2, new Point(rect.BottomLeft.X, rect.BottomLeft.Y - 5.0), new Point(rect.BottomLeft.X + 5.0, rect.BottomLeft.Y));
            drawingContext.DrawLine(pen2, new Point(rect.BottomRight.X + 5.0, rect.BottomRight.Y + 5.0), rect.BottomRight);
            drawingContext.DrawLine(pen2, new Point(rect.BottomRight.X + 5.0, rect.BottomRight.Y - 5.0), rect.BottomRight);
        }
    }

    public class AdornerManager
    {
        private AdornerLayer adornerLayer;

        private SelectionAdorner adorner;

        private bool isHidden;

        internal AdornerManager(AdornerLayer layer)
        {
            adornerLayer = layer;
        }

        /// <summary>
        /// Returns early only when the current adorner is visible, on the same element and holds
        /// the same flag; in any other case it builds a fresh adorner.
        /// </summary>
        internal void ApplySelection(UIElement element, bool selected)
        {
            if (adorner != null && !isHidden && adorner.AdornedElement == element && adorner.IsSelected == selected)
            {
                return;
            }
            // Collapses the previous marker so that two markers are never visible together.
            HideAdorner();
            adorner = new SelectionAdorner(element, adornerLayer);
            adorner.IsSelected = selected;
            adorner.Show();
            isHidden = false;
        }

        internal void HideAdorner()
        {
            // Before the first ApplySelection there is nothing to hide; once isHidden is set, the
            // next ApplySelection rebuilds even for the same element and flag.
            if (adorner != null)
            {
                adorner.Hide();
                isHidden = true;
            }
        }
    }
}
