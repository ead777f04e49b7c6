/*
 * Draws a drop-position marker over a list element: a red line along its top or bottom edge, with
 * a white shadow and a small arrow-like mark at each end. IsAboveElement picks the edge and is
 * read each time OnRender runs. The adorner joins its adorner layer as soon as it is constructed.
 * Show asks the layer to refresh it and makes it visible, while Remove only collapses it and
 * leaves it in the layer.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
    public class ListBoxAdorner : Adorner
    {
        #region Fields

        /// <summary>
        /// Layer this adorner was added to in the constructor; Show refreshes the adorned element
        /// through it.
        /// </summary>
        private AdornerLayer m_AdornerLayer;

        private bool m_isAboveElement;

        #endregion

        #region Properties

        /// <summary>
        /// True draws at the top edge, false at the bottom; the setter requests no redraw, so
        /// ListBoxAdornerManager sets it before calling Show.
        /// </summary>
        public bool IsAboveElement
        {
            get
            {
                return this.m_isAboveElement;
            }
            set
            {
                this.m_isAboveElement = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Adding to the layer here lets the adorner render before Show is called, since nothing
        /// collapses it first.
        /// </summary>
        public ListBoxAdorner(UIElement adornedElement, 
                              AdornerLayer adornerLayer) 
            : base(adornedElement)
        {
            this.m_AdornerLayer = adornerLayer;
            this.m_AdornerLayer.Add(this);
        }

        #endregion

        #region Methods

        internal void Show()
        {
            // Refresh the layer's adorners for this element first so the current marker position
            // is drawn.
            this.m_AdornerLayer.Update(this.AdornedElement);
            this.Visibility = System.Windows.Visibility.Visible;
        }

        public void Remove()
        { 
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rectangle at the origin, sized by the element's desired size, in the element's own
            // coordinates; for a desired size of 200 by 20, TopLeft is (0,0) and BottomRight is
            // (200,20).
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);

            // The thin white pen draws a shadow 2 units below the line; the thicker red pen draws
            // the line and the end marks.
            Pen shadowPen = new Pen(new SolidColorBrush(Colors.White), 1);
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Red), 2);

            // Top-edge marker; the main line starts 5 units in, where the left mark's point sits.
            if (this.IsAboveElement)
            {
                // Линия.
                drawingContext.DrawLine(
                    shadowPen,
                    new Point(adornedElementRect.TopLeft.X + 5, adornedElementRect.TopLeft.Y + 2),
                    new Point(adornedElementRect.TopRight.X, adornedElementRect.TopRight.Y + 2));

                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.TopLeft.X + 5,
                        adornedElementRect.TopLeft.Y),
                    adornedElementRect.TopRight);

                // Уголок слева вверху.
                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.TopLeft.X,
                        adornedElementRect.TopLeft.Y + 5),
                    new Point(
                        adornedElementRect.TopLeft.X + 5,
                        adornedElementRect.TopLeft.Y));

                // With the segment above, forms a right-pointing mark at the left end: for width
                // 200, (0,5) and (0,-5) both meet at (5,0).
                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.TopLeft.X,
                        adornedElementRect.TopLeft.Y - 5),
                    new Point(
                        adornedElementRect.TopLeft.X + 5,
                        adornedElementRect.TopLeft.Y));

                // Уголок справа вверху.
                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.TopRight.X + 5,
                        adornedElementRect.TopRight.Y + 5),
                    adornedElementRect.TopRight);

                // With the segment above, forms a left-pointing mark reaching 5 units past the
                // right edge: (205,5) and (205,-5) meet at (200,0).
                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.TopRight.X + 5,
                        adornedElementRect.TopRight.Y - 5),
                    adornedElementRect.TopRight);
            }
            else
            {
                // Линия.
                drawingContext.DrawLine(
                    shadowPen,
                    new Point(adornedElementRect.BottomLeft.X + 5, adornedElementRect.BottomLeft.Y + 2),
                    new Point(adornedElementRect.BottomRight.X, adornedElementRect.BottomRight.Y + 2));

                // Same shapes on the bottom edge; for a height of 20, every mark centres on Y =
                // 20.
                drawingContext.DrawLine(
                    renderPen,
                    new Point(adornedElementRect.BottomLeft.X + 5, adornedElementRect.BottomLeft.Y),
                    adornedElementRect.BottomRight);

                // Уголок слева внизу.
                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.BottomLeft.X,
                        adornedElementRect.BottomLeft.Y + 5),
                    new Point(
                        adornedElementRect.BottomLeft.X + 5,
                        adornedElementRect.BottomLeft.Y));

                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.BottomLeft.X,
                        adornedElementRect.BottomLeft.Y - 5),
                    new Point(
                        adornedElementRect.BottomLeft.X + 5,
                        adornedElementRect.BottomLeft.Y));

                // Уголок справа внизу.
                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.BottomRight.X + 5,
                        adornedElementRect.BottomRight.Y + 5),
                    adornedElementRect.BottomRight);

                // Closes the right-end mark at the bottom corner, drawn 5 units beyond the
                // element's right side.
                drawingContext.DrawLine(
                    renderPen,
                    new Point(
                        adornedElementRect.BottomRight.X + 5,
                        adornedElementRect.BottomRight.Y - 5),
                    adornedElementRect.BottomRight);
            }
        }
    }
}
