/*
 * Renders the pages of a Report into 24-bit bitmaps, one per selected page, and keeps them in
 * Images. Publish works out one pixels-per-report-unit factor and passes it through RenderPage and
 * RenderReportItem to the label, line and map drawers, so every coordinate is scaled the same way.
 * Bitmaps pile up across Publish calls until Dispose releases and clears them all.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using IxdaVan;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;

#endregion

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    /// <summary>Converts report to images.</summary>
    public class ImagePublisher : IDisposable, IReportPublisher
    {
        /// <summary>
        /// The publisher owns these bitmaps; after Dispose they are disposed and the list is empty.
        /// </summary>
        private readonly List<Bitmap> _images = new List<Bitmap>();

        private bool _disposed;

        /// <summary>Images.</summary>
        public List<Bitmap> Images => _images;

        /// <summary>Font name used instead of the label fonts.</summary>
        public string FontName { get; set; }

        /// <summary>Scale factor.</summary>
        public double Scale { get; set; }

        /// <summary>Indexes of the pages to publish; all pages when null.</summary>
        public int[] Pages { get; set; }

        /// <summary>Converts the report to images.</summary>
        /// <param name="report">Report.</param>
        public void Publish(Report report)
        {
            var pageWidth = report.PageWidth;
            var pageHeight = report.PageHeight;

            var xtDpi = DpiUtilities.GetScreenDpi();
            var reportDpi = DpiUtilities.GetUnitsPerInch(report.Unit);
            // Pixels per report unit are screen DPI over the unit's units per inch, times Scale:
            // 96 dpi, 48 units per inch and Scale 1.5 give 3, so a 200-unit page is 600 pixels
            // wide. Scale defaults to 0, which gives a zero-size page, so it must be set first.
            var resulution = xtDpi / reportDpi * Scale;
            var width = (int)(pageWidth * resulution);
            var height = (int)(pageHeight * resulution);

            // The index is the page's position in report.Pages; a null Pages keeps every page, and
            // indexes that match no page are skipped.
            foreach (var page in report
                .Pages
                .Where((pageItem, i) => Pages == null || Pages.Contains(i)))
            {
                var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Gray);
                    // The one-pixel inset leaves a gray border around the white page: a 600x400
                    // bitmap gets white from (1,1) over 598x398.
                    var rectangle = new Rectangle(1, 1, bitmap.Width - 2, bitmap.Height - 2);
                    graphics.FillRectangle(Brushes.White, rectangle);
                    RenderPage(page, graphics, resulution);
                }

                _images.Add(bitmap);
            }
        }

        private void RenderPage(Page page, Graphics graphics, double resulution)
        {
            // Items are drawn in list order, so later items paint over earlier ones.
            foreach (var reportItem in page)
                RenderReportItem(reportItem, graphics, resulution);
        }

        private void RenderReportItem(ReportItem reportItem, Graphics graphics, double resulution)
        {
            Rect rect;
            var itemTemplate = reportItem.Template;
            rect = reportItem.Rect;
            // The template's type picks the drawer; templates that are not Label, Line or Map draw
            // nothing.
            if (itemTemplate is Label label)
            {
                // A label's value must be a string or null, or this cast throws.
                var value = (string)reportItem.Value;
                RenderLabel(value, rect, label, graphics, resulution);
                return;
            }

            if (itemTemplate is Line line)
            {
                RenderLine(rect, line, graphics, resulution);
                return;
            }

            if (itemTemplate is Map map)
            {
                var features = reportItem.GetFeatures();
                var featureReportTool = XtSingleton<FeatureReportTool>.Instance;
                // Map drawing goes to the shared FeatureReportTool instance with the same
                // rectangle, factor and features.
                featureReportTool.RenderImageMap(rect, map, graphics, resulution, features);
            }
        }

        private void RenderLabel(string value, Rect rect, Label label, Graphics graphics, double resulution)
        {
            var labelFont = label.Font;
            var alignment = labelFont.Alignment;
            var location = new PointF();
            // The anchor X matches the StringFormat alignment set below, so right-aligned text
            // ends at the right edge and centered text centers on the middle.
            switch (alignment)
            {
                case Alignment.Right:
                    location.X = (float)(rect.Right * resulution);
                    break;
                case Alignment.Center:
                    location.X = (float)(rect.CenterX * resulution);
                    break;
                default:
                    location.X = (float)(rect.Left * resulution);
                    break;
            }

            location.Y = (float)(rect.Top * resulution);

            // A non-null FontName overrides every label's own font.
            var fontName = FontName ?? labelFont.FontName;
            // This Font constructor takes points, so only Scale is applied here, not the
            // pixels-per-unit factor.
            var fontSize = labelFont.Height * Scale;
            var fontStyle = labelFont.ToFontStyle();
            var fontColor = labelFont.Color.ToColor();
            using (var font = new Font(fontName, (float)fontSize, fontStyle))
            using (var brush = new SolidBrush(fontColor))
            using (var format = new StringFormat())
            {
                format.Alignment = alignment.ToStringAlignment();
                graphics.DrawString(value, font, brush, location, format);
            }
        }

        private void RenderLine(Rect rect, Line line, Graphics graphics, double resulution)
        {
            var p1 = new PointF();
            var p2 = new PointF();

            // A horizontal line crosses the rectangle at its vertical center and a vertical one
            // runs down its horizontal center; left 10 and right 50 at factor 2 draw from x 20 to
            // x 100.
            if (line.Horizontal)
            {
                p1.X = (float)(rect.Left * resulution);
                p2.X = (float)(rect.Right * resulution);
                p2.Y = p1.Y = (float)(rect.CenterY * resulution);
            }
            else
            {
                p2.X = p1.X = (float)(rect.CenterX * resulution);
                p1.Y = (float)(rect.Top * resulution);
                p2.Y = (float)(rect.Bottom * resulution);
            }

            using (var pen = line.Pen.ToPen(resulution))
                graphics.DrawLine(pen, p1, p2);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns a second Dispose call into a no-op.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_images != null)
                    {
                        foreach (var bitmap in _images)
                            bitmap.Dispose();

                        _images.Clear();
                    }
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
