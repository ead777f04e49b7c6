/*
 * Renders a XAML document to a PNG: Convert parses the stream into a FrameworkElement, lays it out
 * at the rounded requested size, has RenderToBitmap paint it through a VisualBrush into a bitmap,
 * and encodes that bitmap into the output stream. When parsing fails or the root is not a
 * FrameworkElement, nothing is written and the final length check raises TimeoutException. A
 * disposed output stream at save or check time is treated as a finished request and ignored.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class XamlToPngConverter
    {
        public enum ScaleTO
        {
            TargetSize = 2,
            OriginalSize = 1
        }

        public void Convert(
            Stream xamlInput,
            double width, double height, double dpiX, double dpiY, ScaleTO thisScale,
            Stream pngOutput)
        {
            try
            {
                // Math.Round rounds halves to even, so 99.6 becomes 100 and 100.5 also becomes
                // 100.
                width = Math.Round(width);
                height = Math.Round(height);

                FrameworkElement myElement = null;
                try
                {
                    myElement = XamlReader.Load(xamlInput) as FrameworkElement;
                }
                catch (XamlParseException)
                {
                }
                if (myElement != null)
                {
                    Size mySize = new Size(width, height);
                    Rect myRect = new Rect(mySize);

                    // The element is not in a visual tree, so layout must be run by hand here or
                    // it renders without a size.
                    myElement.Measure(mySize);
                    myElement.Arrange(myRect);

                    BitmapSource myBitmapSource = RenderToBitmap(
                        myElement, width, height, dpiX, dpiY, thisScale);

                    PngBitmapEncoder myPngEncoder = new PngBitmapEncoder();
                    try
                    {
                        myPngEncoder.Frames.Add(BitmapFrame.Create(myBitmapSource));
                        myPngEncoder.Save(pngOutput);
                    }
                    catch (ObjectDisposedException)
                    {
                        // Swallow this exception as it just tells
                        // us that the request is complete.
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            try
            {
                // Reading Length requires a seekable stream, and zero bytes means nothing was
                // encoded.
                if (pngOutput.Length == 0)
                {
                    // Length will throw if the stream has been disposed.
                    // It will be disposed if the response is done.
                    throw new TimeoutException();
                }
            }
            catch (ObjectDisposedException)
            {
                // Swallow this exception as it just tells us that
                // the request is complete.
            }
        }

        public BitmapSource RenderToBitmap(FrameworkElement target, double width, double height, double dpiX, double dpiY, ScaleTO thisScale)
        {
            Rect bounds;
            switch (thisScale)
            {
                case ScaleTO.OriginalSize:
                    // Uses the extent of the element's rendered content, so the drawing keeps its
                    // natural size.
                    bounds = VisualTreeHelper.GetDescendantBounds(target);
                    break;
                case ScaleTO.TargetSize:
                    bounds = new Rect(0, 0, width, height);
                    break;
                default:
                    throw new ArgumentException(string.Format("Invalid value for thisScale: {0}", thisScale.ToString()));
            }

            // Pixel size comes from the element's own Width and Height, not from the width and
            // height arguments; Pbgra32 keeps transparency.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(
                (int)target.Width, (int)target.Height, dpiX, dpiY, PixelFormats.Pbgra32);

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext context = drawingVisual.RenderOpen())
            {
                VisualBrush visualBrush = new VisualBrush(target);
                // The brush fills a rectangle of the chosen size at the origin, so the content is
                // stretched to fit it.
                context.DrawRectangle(
                    visualBrush,
                    null,
                    new Rect(new Point(), bounds.Size));
            }

            bitmap.Render(drawingVisual);

            return bitmap;
        }
    }
}
