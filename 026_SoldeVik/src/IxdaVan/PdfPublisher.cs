/*
 * Renders a report into a PDF file with PdfSharp. Publish(Report) creates a document and walks
 * each page and then each item on it, sending every item by template kind to the label, line or
 * map drawing method. Map items are first drawn into an in-memory bitmap by the shared
 * FeatureReportTool, then encoded as PNG and placed as an image. PdfConversions supplies extension
 * methods that turn template rectangles, colors, pens, brushes, fonts and alignments into PdfSharp
 * types. When no path was given, the first Publish call stores a temp-derived path in filePath, so
 * later calls on the same instance write to that same path.
 */
using System;
using System.Drawing;
using System.IO;

using PdfSharp.Drawing;
using PdfSharp.Pdf;

using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.FeatureReport;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;

namespace IxdaVan
{
    internal class ReportPdfPublisher : IReportPublisher
    {
        /// <summary>
        /// Destination of the saved PDF; null or whitespace here makes Publish pick a temporary
        /// path instead.
        /// </summary>
        private string filePath;
        private string fontNameOverride;

        /// <summary>
        /// When non-null, this name replaces every label's own font name; null keeps each template
        /// font's name.
        /// </summary>
        public string FontNameOverride
        {
            get { return fontNameOverride; }
            set { fontNameOverride = value; }
        }

        public ReportPdfPublisher(string filePath)
        {
            this.filePath = filePath;
        }

        public void Publish(Report report)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                // GetTempFileName creates an empty .tmp file; ChangeExtension only rewrites the
                // string, so the PDF is saved under the same name with a .pdf extension.
                filePath = Path.GetTempFileName();
                filePath = Path.ChangeExtension(filePath, ".pdf");
            }

            using (var document = new PdfDocument())
            {
                Publish(report, document);
                // Saving happens only after every page has been drawn; the using block then
                // disposes the document.
                document.Save(filePath);
            }
        }

        /// <summary>
        /// Every report page becomes one PDF page, sized from the report-wide PageWidth and
        /// PageHeight, so all pages share one size.
        /// </summary>
        private void Publish(Report report, PdfDocument document)
        {
            foreach (Page page in report.Pages)
            {
                PdfPage pdfPage = document.AddPage();
                double width = report.PageWidth;
                double height = report.PageHeight;

                // Document, Display and any other unit leave the page at PdfSharp's default size.
                // With Millimeter and 210 by 297, for example, the page gets those millimetre
                // sizes converted to points.
                switch (report.Unit)
                {
                    case SoldeVik.IxdaVan.Tools.FeatureReport.Template.UnitType.Point:
                        pdfPage.Width = XUnit.FromPoint(width);
                        pdfPage.Height = XUnit.FromPoint(height);
                        break;
                    case SoldeVik.IxdaVan.Tools.FeatureReport.Template.UnitType.Inch:
                        pdfPage.Width = XUnit.FromInch(width);
                        pdfPage.Height = XUnit.FromInch(height);
                        break;
                    case SoldeVik.IxdaVan.Tools.FeatureReport.Template.UnitType.Millimeter:
                        pdfPage.Width = XUnit.FromMillimeter(width);
                        pdfPage.Height = XUnit.FromMillimeter(height);
                        break;
                    case SoldeVik.IxdaVan.Tools.FeatureReport.Template.UnitType.Document:
                    case SoldeVik.IxdaVan.Tools.FeatureReport.Template.UnitType.Display:
                    default:
                        break;
                }

                // Disposing the XGraphics at the end of each page ends drawing on it before the
                // next page is added.
                using (var graphics = XGraphics.FromPdfPage(pdfPage))
                {
                    Publish(page, graphics);
                }
            }
        }

        private void Publish(Page page, XGraphics graphics)
        {
            foreach (ReportItem item in page)
            {
                Publish(item, graphics);
            }
        }

        /// <summary>
        /// Items whose template is not a Label, Line or Map are passed over without drawing
        /// anything.
        /// </summary>
        private void Publish(ReportItem reportItem, XGraphics xGraphics)
        {
            var template = reportItem.Template;
            var rect = reportItem.Rect;
            if (template is Label)
            {
                // The cast assumes a label's Value is a string; any other type throws
                // InvalidCastException.
                string value = (string)reportItem.Value;
                Publish(value, rect, template as Label, xGraphics);
            }
            else if (template is Line)
            {
                Publish(rect, template as Line, xGraphics);
            }
            else if (template is Map)
            {
                var features = reportItem.GetFeatures();
                // The map is rasterised at a fixed width of 400 pixels, with the height taken from
                // the item's aspect ratio. A rect 200 wide and 100 high gives a ratio of 0.5 and a
                // 400 by 200 bitmap. A zero width makes the ratio infinite or NaN, so
                // Convert.ToInt32 throws, and a zero height gives h of 0, which Bitmap rejects.
                double ratio = rect.Height / rect.Width;
                int w = 400;
                int h = Convert.ToInt32(w * ratio);
                using (var bitmap = new Bitmap(w, h))
                using (var graphicsPad = System.Drawing.Graphics.FromImage(bitmap))
                {
                    // DrawMap gets a pixel-space rectangle that covers the whole bitmap, not the
                    // item's page rectangle.
                    var rectgle = new Rect { Left = 0, Top = 0, Right = w, Bottom = h };
                    XtSingleton<FeatureReportTool>.Instance.DrawMap(rectgle, template as Map, graphicsPad, 1.0, features);
                    using (var ms = new System.IO.MemoryStream())
                    {
                        bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        // Encoding leaves the stream position at the end, so it is rewound for
                        // XImage to read from the first byte.
                        ms.Seek(0, System.IO.SeekOrigin.Begin);
                        using (var xImage = XImage.FromStream(ms))
                        {
                            // The 400-pixel-wide bitmap is stretched to fill the item's page
                            // rectangle.
                            xGraphics.DrawImage(xImage, rect.ToXRect());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws an optional filled or outlined box and then the text. The box is drawn when either
        /// the brush or the pen converts to non-null, so a fill-only or outline-only box is
        /// possible. The text is top-aligned and placed horizontally by the font's alignment.
        /// </summary>
        private void Publish(string value, Rect xrect, Label label, XGraphics xGraphics)
        {
            var brushx = (label.Brush == null) ? null : label.Brush.ToXBrush();
            var penx = (label.Pen == null) ? null : label.Pen.ToXPen();
            var rectx = xrect.ToXRect();
            if ((brushx != null) || (penx != null))
            {
                xGraphics.DrawRectangle(penx, brushx, rectx);
            }

            var font = label.Font;
            string fontName = FontNameOverride;
            if (fontName == null) { fontName = font.FontName; }
            // The template font's integer Height is used directly as the XFont em size.
            int size = font.Height;
            XFontStyle style = font.ToXFontStyle();
            var xfont = new XFont(fontName, size, style);

            // The text color comes from the font, separate from the label's background brush.
            var brush = new XSolidBrush(font.Color.ToXColor());
            var format = new XStringFormat()
            {
                LineAlignment = XLineAlignment.Near,
                Alignment = font.Alignment.ToXStringAlignment()
            };
            xGraphics.DrawString(value, xfont, brush, rectx, format);
        }

        /// <summary>
        /// The line runs through the rect's center. Horizontal uses Left to Right at CenterY, so a
        /// rect with Left 10, Right 110, Top 0 and Bottom 20 gives (10,10) to (110,10). Vertical
        /// uses Top to Bottom at CenterX.
        /// </summary>
        private void Publish(Rect rect, Line line, XGraphics xGraphics)
        {
            XPoint start = default(XPoint), end = default(XPoint);
            if (line.Horizontal)
            {
                start.X = rect.Left;
                end.X = rect.Right;
                start.Y = end.Y = rect.CenterY;
            }
            else
            {
                start.X = end.X = rect.CenterX;
                start.Y = rect.Top;
                end.Y = rect.Bottom;
            }

            var pen = line.Pen.ToXPen();
            xGraphics.DrawLine(pen, start, end);
        }
    }

    internal static class PdfConversions
    {
        public static PdfSharp.Drawing.XRect ToXRect(this SoldeVik.IxdaVan.Tools.FeatureReport.Template.Rect rect)
        {
            return new PdfSharp.Drawing.XRect(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// "#" strings go through ColorTranslator.FromHtml, and decimal integers are read as
        /// 0xRRGGBB. For example, "16711680" is 0xFF0000, which gives r 255, g 0, b 0. The byte
        /// casts keep only the low 8 bits of each shift, and alpha is dropped. Any other text, a
        /// failed parse, or a null string (whose exception is caught) yields black.
        /// </summary>
        public static PdfSharp.Drawing.XColor ToXColor(this string color)
        {
            try
            {
                if (color.StartsWith("#"))
                {
                    System.Drawing.Color c = System.Drawing.ColorTranslator.FromHtml(color);
                    return XColor.FromArgb(c.R, c.G, c.B);
                }
                else if (int.TryParse(color, out int val))
                {
                    byte r = (byte)(val >> 16);
                    byte g = (byte)(val >> 8);
                    byte b = (byte)val;
                    return XColor.FromArgb(r, g, b);
                }
            }
            catch
            {
            }

            return XColors.Black;
        }

        /// <summary>
        /// PenStyle.Null returns null, meaning no outline. Any other style gives a pen with square
        /// caps and the mapped dash pattern.
        /// </summary>
        public static PdfSharp.Drawing.XPen ToXPen(this SoldeVik.IxdaVan.Tools.FeatureReport.Template.Pen pen)
        {
            var xcolor = pen.Color.ToXColor();
            var width = pen.Width;
            if (pen.Style != SoldeVik.IxdaVan.Tools.FeatureReport.Template.PenStyle.Null)
            {
                return new PdfSharp.Drawing.XPen(xcolor, width)
                {
                    LineCap = PdfSharp.Drawing.XLineCap.Square,
                    DashStyle = pen.Style.ToXDashStyle()
                };
            }

            return null;
        }

        /// <summary>
        /// Styles without a matching case, including solid ones, fall back to a solid line.
        /// </summary>
        public static PdfSharp.Drawing.XDashStyle ToXDashStyle(this SoldeVik.IxdaVan.Tools.FeatureReport.Template.PenStyle style)
        {
            switch (style)
            {
                case SoldeVik.IxdaVan.Tools.FeatureReport.Template.PenStyle.Dot: return PdfSharp.Drawing.XDashStyle.Dot;
                case SoldeVik.IxdaVan.Tools.FeatureReport.Template.PenStyle.Dash: return PdfSharp.Drawing.XDashStyle.Dash;
                case SoldeVik.IxdaVan.Tools.FeatureReport.Template.PenStyle.DashDot: return PdfSharp.Drawing.XDashStyle.DashDot;
                case SoldeVik.IxdaVan.Tools.FeatureReport.Template.PenStyle.DashDotDot: return PdfSharp.Drawing.XDashStyle.DashDotDot;
                default: return PdfSharp.Drawing.XDashStyle.Solid;
            }
        }

        /// <summary>
        /// BrushStyle.Null returns null, meaning no fill. Every other brush style becomes a plain
        /// solid fill in the brush's color.
        /// </summary>
        public static PdfSharp.Drawing.XBrush ToXBrush(this SoldeVik.IxdaVan.Tools.FeatureReport.Template.Brush brush)
        {
            var xcolor = brush.Color.ToXColor();
            if (brush.Style != SoldeVik.IxdaVan.Tools.FeatureReport.Template.BrushStyle.Null)
            {
                return new PdfSharp.Drawing.XSolidBrush(xcolor);
            }
            return null;
        }

        /// <summary>
        /// The four flags are OR-ed onto Regular, so any combination such as bold italic underline
        /// is kept.
        /// </summary>
        public static PdfSharp.Drawing.XFontStyle ToXFontStyle(this SoldeVik.IxdaVan.Tools.FeatureReport.Template.Font font)
        {
            var style = PdfSharp.Drawing.XFontStyle.Regular;
            if (font.Bold) style |= PdfSharp.Drawing.XFontStyle.Bold;
            if (font.Italic) style |= PdfSharp.Drawing.XFontStyle.Italic;
            if (font.Underline) style |= PdfSharp.Drawing.XFontStyle.Underline;
            if (font.Strike) style |= PdfSharp.Drawing.XFontStyle.Strikeout;
            return style;
        }

        /// <summary>
        /// Right maps to Far and Center to Center; Left and any other value map to Near.
        /// </summary>
        public static PdfSharp.Drawing.XStringAlignment ToXStringAlignment(this SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment alignment)
        {
            switch (alignment)
            {
                case SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment.Right: return PdfSharp.Drawing.XStringAlignment.Far;
                case SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment.Center: return PdfSharp.Drawing.XStringAlignment.Center;
                default: return PdfSharp.Drawing.XStringAlignment.Near;
            }
        }
    }
}
