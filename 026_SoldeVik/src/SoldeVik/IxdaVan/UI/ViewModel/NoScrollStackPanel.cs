using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// WPF panel that arranges <see cref="UIElement"/>s regardless whether a scroll bar is visible or not.
    /// </summary>
    /// <remarks>
    /// Derives from the <see cref="StackPanel"/>.
    /// </remarks>
    public sealed class NoScrollStackPanel : StackPanel
    {
        /// <summary>
        /// Determines the amount of space this <see cref="StackPanel"/> needs and provides that information
        /// to Measure().
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var rowSize = new Size();
            var desiredSize = new Size();
            foreach (UIElement uiElement in Children)
            {
                uiElement.Measure(availableSize);

                if (Orientation == Orientation.Horizontal)
                {
                    // height is taken from the element, width grows while the elements fit
                    var elementSize = uiElement.DesiredSize;
                    desiredSize.Height = elementSize.Height;
                    rowSize = uiElement.DesiredSize;
                    if (desiredSize.Width + rowSize.Width > availableSize.Width)
                        continue; // skip objects that don't fit - don't show to avoid scrolling

                    desiredSize.Width += rowSize.Width;
                } else
                {
                    // width is taken from the element, height grows with each element
                    var elementSize = uiElement.DesiredSize;
                    desiredSize.Width = elementSize.Width;
                    desiredSize.Height += elementSize.Height;
                }
            }

            // the elements fit into the size
            return desiredSize;
        }

        /// <summary>
        /// Arranges the content of Panel.
        /// </summary>
        /// <remarks>
        /// Uses the measurements of the children from the call to MeasureOverride()
        /// to control the amount of space allocated to each child visual.
        /// </remarks>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var offset = 0D;
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    offset = 0;
                    var y = 0.0D;
                    foreach (UIElement el in Children)
                    {
                        var req = el.DesiredSize;

                        // offset from previous line doesn't fit
                        if (offset + req.Width > arrangeSize.Width)
                        {
                            // don't show (essentially hides the overflow)
                            el.Arrange(new Rect(0, 0, 0, 0));
                        }
                        else
                        {
                            var element = el as FrameworkElement;
                            if (element != null)
                            {
                                switch (element.VerticalAlignment)
                                {
                                    case VerticalAlignment.Bottom:
                                        y = arrangeSize.Height - req.Height;
                                        break;
                                    case VerticalAlignment.Center:
                                        y = (arrangeSize.Height - req.Height) / 2;
                                        break;
                                    case VerticalAlignment.Stretch:
                                        y = (arrangeSize.Height - req.Height) / 2;
                                        break;
                                }

                                el.Arrange(new Rect(offset, y, req.Width, req.Height));
                            }
                        }

                        offset += el.DesiredSize.Width;
                    }

                    break;
                case Orientation.Vertical:
                    offset = 0;
                    foreach (UIElement el in Children)
                    {
                        var req = el.DesiredSize;

                        // offset from previous line doesn't fit
                        if (offset + req.Height > arrangeSize.Height)
                        {
                            // don't show (essentially hides the overflow)
                            el.Arrange(new Rect(0, 0, 0, 0));
                        }
                        else
                        {
                            el.Arrange(new Rect(0, offset, req.Width, req.Height));
                        }

                        offset += el.DesiredSize.Height;
                    }

                    break;
            }

            return arrangeSize;
        }
    }
}
