/*
 * Lets the user drag a scroll viewer's content with the left mouse button. A press inside the
 * viewport records the pointer position and both scroll offsets, captures the mouse and swaps in a
 * scroll-all cursor. Each move while captured scrolls by the pointer's distance from that start.
 * Release restores the saved cursor settings and frees the capture, so the three handlers depend
 * on the press, move, release order through the shared fields.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoldeVik.IxdaVan.UI.View
{
    public class PannableScrollViewerBehavior : BaseElementBehavior<ScrollViewer>
    {
        /// <summary>
        /// These are the pointer position and offsets at press time; each move is measured against
        /// them, not against the previous move.
        /// </summary>
        private Point _initialPosition;
        private double _horizontalOffset;
        private double _verticalOffset;
        private Cursor _cursor;
        private bool _forceCursor;

        protected override void OnCustomAttach()
        {
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
        }

        protected override void OnCustomDetach()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ScrollViewer scrollViewer = AssociatedObject;

            Point point = e.GetPosition(scrollViewer);

            double x = 0;
            double y = 0;
            double w = scrollViewer.ViewportWidth;
            double h = scrollViewer.ViewportHeight;
            // The grab zone runs from the top-left corner across ViewportWidth by ViewportHeight,
            // and a press outside it starts no drag.
            Rect zone = new Rect(x, y, w, h);

            if (zone.Contains(point))
            {
                _initialPosition = point;
                _horizontalOffset = scrollViewer.HorizontalOffset;
                _verticalOffset = scrollViewer.VerticalOffset;
                scrollViewer.CaptureMouse();
                // The previous cursor values are saved before being overridden, so that the
                // release handler can put them back.
                _forceCursor = scrollViewer.ForceCursor;
                _cursor = scrollViewer.Cursor;
                scrollViewer.ForceCursor = true;
                scrollViewer.Cursor = Cursors.ScrollAll;
            }
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            ScrollViewer scrollViewer = AssociatedObject;
            if (scrollViewer.IsMouseCaptured)
            {
                Point point = e.GetPosition(scrollViewer);
                // The offset moves opposite to the pointer: a start X of 100, a current X of 60
                // and a saved offset of 200 give 200 + 40 = 240.
                scrollViewer.ScrollToHorizontalOffset(_horizontalOffset + (_initialPosition.X - point.X));
                scrollViewer.ScrollToVerticalOffset(_verticalOffset + (_initialPosition.Y - point.Y));
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ScrollViewer scrollViewer = AssociatedObject;
            scrollViewer.ForceCursor = _forceCursor;
            scrollViewer.Cursor = _cursor;
            scrollViewer.ReleaseMouseCapture();
        }
    }
}
