/*
 * Captures WPF elements as 96-dpi Pbgra32 bitmaps, laid over a background brush. The element
 * overload renders the element once, then renders that bitmap again over a filled rectangle in a
 * second pass, since the first render is transparent wherever the element paints nothing. The
 * descriptor overload resolves a background brush and captures either one element or a group. For
 * a group, it stacks the member captures side by side or top to bottom in WithRenderTargetBitmap.
 * DefaultBackgroundBrush supplies the fill whenever no brush has been set.
 */
using System.Linq;

namespace SoldeVik.IxdaVan.UI.View.Screenshot {
    public static class XtScreenshot {
        public static System.Windows.Media.Imaging.RenderTargetBitmap Take(
            System.Windows.FrameworkElement element,
            XtScreenshot.Parameters parameters = null
        ) {
            // A null argument gets a fresh instance, so nothing is shared with other callers on
            // this path.
            if (parameters == null) {
                parameters = new XtScreenshot.Parameters();
            }
            System.Windows.Controls.ScrollViewer scrollViewer;
            scrollViewer = element as System.Windows.Controls.ScrollViewer;
            // With ExpandScrollViewer set, the viewer's content is captured at its full laid-out
            // size rather than only the visible viewport. A null Content then ends in the
            // ArgumentNullException below.
            if (scrollViewer != null && parameters.ExpandScrollViewer) {
                element = scrollViewer.Content as System.Windows.FrameworkElement;
            }
            if (element == null) {
                throw new System.ArgumentNullException("element");
            }
            // Hidden and Collapsed elements both yield null rather than an empty bitmap.
            if (element.Visibility != System.Windows.Visibility.Visible) {
                return null;
            }
            System.Windows.Size layoutSize
                = new System.Windows.Size(element.ActualWidth, element.ActualHeight);
            // At 96 dpi one device-independent unit is one pixel, so the layout size is just
            // rounded. For example, 100.4 becomes 100, while 0.4 becomes 0 and the method returns
            // null.
            int pixelWidth = (int)System.Math.Round(layoutSize.Width);
            int pixelHeight = (int)System.Math.Round(layoutSize.Height);
            if (pixelWidth == 0 || pixelHeight == 0) {
                return null;
            }
            double verticalOffset = 0;
            // This runs whenever the element was a ScrollViewer, even if ExpandScrollViewer is
            // false. The viewer is scrolled to the top and laid out so the capture starts at
            // offset 0; the saved offset is put back after rendering.
            if (scrollViewer != null) {
                verticalOffset = scrollViewer.VerticalOffset;
                scrollViewer.ScrollToVerticalOffset(0);
                scrollViewer.UpdateLayout();
            }
            System.Windows.Media.Imaging.RenderTargetBitmap renderTargetBitmap
                = new System.Windows.Media.Imaging.RenderTargetBitmap(
                    pixelWidth,
                    pixelHeight,
                    96,
                    96,
                    System.Windows.Media.PixelFormats.Pbgra32
                );
            renderTargetBitmap.Render((System.Windows.Media.Visual)element);
            if (scrollViewer != null) {
                scrollViewer.ScrollToVerticalOffset(verticalOffset);
                scrollViewer.UpdateLayout();
            }
            System.Windows.Media.DrawingVisual drawingVisual
                = new System.Windows.Media.DrawingVisual();
            System.Windows.Media.DrawingContext drawingContext = drawingVisual.RenderOpen();
            try {
                // The rectangle starts at the origin and has the element's unrounded layout size,
                // so the background and image fill the same area.
                System.Windows.Rect rect = new System.Windows.Rect(layoutSize);
                if (parameters.DrawBackground) {
                    drawingContext.DrawRectangle(
                        parameters.BackgroundBrush ?? DefaultBackgroundBrush,
                        null,
                        rect
                    );
                }
                drawingContext.DrawImage(renderTargetBitmap, rect);
            } finally {
                if (drawingContext != null) {
                    drawingContext.Close();
                }
            }
            System.Windows.Media.Imaging.RenderTargetBitmap result
                = new System.Windows.Media.Imaging.RenderTargetBitmap(
                    pixelWidth,
                    pixelHeight,
                    96,
                    96,
                    System.Windows.Media.PixelFormats.Pbgra32
                );
            result.Render(drawingVisual);
            return result;
        }
        /// <summary>
        /// Resolves the brush from the descriptor's own Background first, then from
        /// BackgroundGetter. The brush is written onto the parameters object, which is the shared
        /// Parameters.Default when none is passed.
        /// </summary>
        public static System.Windows.Media.Imaging.RenderTargetBitmap Take(XtScreenshotDescriptor screenshotDescriptor,
            XtScreenshot.Parameters parameters = null) {
            if (parameters == null) {
                parameters = Parameters.Default;
            }
            if (screenshotDescriptor != null) {
                parameters.BackgroundBrush = screenshotDescriptor.Background
                    ?? (screenshotDescriptor.BackgroundGetter != null
                        ? screenshotDescriptor.BackgroundGetter()
                        : null);
            }
            XtElementScreenshotDescriptor xtElementScreenshotDescriptor
                = screenshotDescriptor as XtElementScreenshotDescriptor;
            if (xtElementScreenshotDescriptor != null) {
                return Take(xtElementScreenshotDescriptor.Element, parameters);
            }
            XtElementScreenshotDescriptorsGroup xtElementScreenshotDescriptorsGroup
                = screenshotDescriptor as XtElementScreenshotDescriptorsGroup;
            // Descriptors that are neither a single element nor a group are rejected.
            if (xtElementScreenshotDescriptorsGroup == null) {
                throw new System.NotSupportedException();
            }
            // Members get their own background only when the group defines none. Otherwise they
            // are captured transparent, and the group brush is drawn once beneath the whole
            // composite.
            XtScreenshot.Parameters elementParameters = new XtScreenshot.Parameters {
                DrawBackground = screenshotDescriptor.Background == null
                    && screenshotDescriptor.BackgroundGetter == null
            };
            // Captures that came back null (hidden or zero-sized) are dropped, so they take no
            // space in the layout.
            System.Collections.Generic.List<XtScreenshot.RenderedItem> items
                = xtElementScreenshotDescriptorsGroup.Elements
                    .Select(e => new XtScreenshot.RenderedItem {
                        Bitmap = Take(e, elementParameters),
                        Alignment = e.HorizontalAlignment
                    })
                    .Where(s => s.Bitmap != null)
                    .ToList();
            return WithRenderTargetBitmap(
                items,
                xtElementScreenshotDescriptorsGroup.Orientation,
                parameters
            );
        }
        /// <summary>
        /// Composes the captures into one bitmap. Vertical stacks them top to bottom; any other
        /// orientation places them left to right. An empty source makes Enumerable.Max throw
        /// InvalidOperationException.
        /// </summary>
        private static System.Windows.Media.Imaging.RenderTargetBitmap WithRenderTargetBitmap(
            System.Collections.Generic.IEnumerable<XtScreenshot.RenderedItem> source,
            System.Windows.Controls.Orientation orientation,
            XtScreenshot.Parameters parameters = null
        ) {
            if (source == null) {
                throw new System.ArgumentNullException("source");
            }
            if (parameters == null) {
                parameters = XtScreenshot.Parameters.Default;
            }
            // The stacking axis sums sizes and the other axis takes the maximum. For example,
            // vertical captures of 100×20 and 60×30 give a 100×50 result.
            int width = orientation != System.Windows.Controls.Orientation.Vertical
                ? (int)System.Math.Round(source.Sum(s => s.Bitmap.Width))
                : (int)System.Math.Round(source.Max(s => s.Bitmap.Width));
            int height = orientation != System.Windows.Controls.Orientation.Vertical
                ? (int)System.Math.Round(source.Max(s => s.Bitmap.Height))
                : (int)System.Math.Round(source.Sum(s => s.Bitmap.Height));
            System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
            using (System.Windows.Media.DrawingContext content = drawingVisual.RenderOpen()) {
                if (parameters.DrawBackground) {
                    content.DrawRectangle(
                        parameters.BackgroundBrush ?? DefaultBackgroundBrush,
                        null,
                        new System.Windows.Rect(0, 0, width, height)
                    );
                }
                double left = 0;
                double top = 0;
                // Each capture starts at the running offset, which then advances along the
                // stacking axis only.
                foreach (XtScreenshot.RenderedItem e in source) {
                    // Alignment matters only when stacking vertically; in a horizontal row it is
                    // ignored and top stays 0. Left is reset for each item, so earlier positions
                    // don't carry over. In the 100-wide example, a 60-wide Center item sits at
                    // left 20 and a Right item at left 40.
                    if (orientation == System.Windows.Controls.Orientation.Vertical) {
                        switch (e.Alignment) {
                            case System.Windows.HorizontalAlignment.Left:
                            // Stretch is treated as Left because the capture is not resized to
                            // fill the width.
                            case System.Windows.HorizontalAlignment.Stretch:
                                left = 0;
                                break;
                            case System.Windows.HorizontalAlignment.Center:
                                left = (width - e.Bitmap.Width) / 2;
                                break;
                            case System.Windows.HorizontalAlignment.Right:
                                left = width - e.Bitmap.Width;
                                break;
                        }
                    }
                    content.DrawImage(
                        e.Bitmap,
                        new System.Windows.Rect(
                            left,
                            top,
                            e.Bitmap.Width,
                            e.Bitmap.Height
                        )
                    );
                    left += orientation == System.Windows.Controls.Orientation.Vertical
                        ? 0
                        : e.Bitmap.Width;
                    top += orientation == System.Windows.Controls.Orientation.Vertical
                        ? e.Bitmap.Height
                        : 0;
                }
            }
            System.Windows.Media.Imaging.RenderTargetBitmap result
                = new System.Windows.Media.Imaging.RenderTargetBitmap(
                    width,
                    height,
                    96,
                    96,
                    System.Windows.Media.PixelFormats.Pbgra32
                );
            result.Render(drawingVisual);
            return result;
        }
        /// <summary>
        /// Read on every access, so it follows the color scheme current at capture time.
        /// </summary>
        private static System.Windows.Media.Brush DefaultBackgroundBrush {
            get {
                return SoldeVik.IxdaVan.UI.Common.ColorSchemeResources.GetBrush(
                    SoldeVik.IxdaVan.UI.Common.XtUIManager.CurrentColorScheme,
                    SoldeVik.IxdaVan.UI.Common.ColorSchemeBrush
                        .XtWindowWorkAreaBackgroundBrush
                );
            }
        }
        /// <summary>
        /// Capture options; a new instance both expands ScrollViewers and draws a background.
        /// </summary>
        public sealed class Parameters {
            public Parameters() {
                ExpandScrollViewer = true;
                DrawBackground = true;
            }
            public System.Windows.Media.Brush BackgroundBrush { get; set; }
            public bool DrawBackground { get; set; }
            public bool ExpandScrollViewer { get; set; }
            /// <summary>
            /// One shared, mutable instance; assigning its properties affects every later call that
            /// falls back to Default.
            /// </summary>
            public static readonly XtScreenshot.Parameters Default
                = new XtScreenshot.Parameters();
        }
        /// <summary>
        /// Pairs a capture with the horizontal alignment used when captures are stacked vertically.
        /// </summary>
        private sealed class RenderedItem {
            public System.Windows.Media.Imaging.RenderTargetBitmap Bitmap { get; set; }
            public System.Windows.HorizontalAlignment Alignment { get; set; }
        }
    }
}
