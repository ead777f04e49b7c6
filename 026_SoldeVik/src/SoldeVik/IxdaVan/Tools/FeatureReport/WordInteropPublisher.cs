/*
 * Renders a report into a new Word document through late-bound dynamic calls. The public Publish
 * gets an application object from WordApplicationFactory.adbp, makes it visible and passes it to a
 * second overload. That overload sizes the pages, builds one anchor paragraph per report page, and
 * hands each page with its anchor to a third overload. The third overload turns each item into a
 * floating shape (a text box, a line or a map picture) placed relative to the page, with static
 * helpers copying pen, brush and font settings through OfficeValueConverter.adbq.
 */
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using System;
using System.IO;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.Tools.FeatureReport {
    internal class WordInteropPublisher : global::IxdaVan.IReportPublisher {
        public void Publish(Report report) {
            dynamic app = null;
            app = global::IxdaVan.WordApplicationFactory.adbp();
            app.Visible = true;
            Publish(report, app);
        }
        private void Publish(Report report, dynamic app) {
            // Page size comes from the report while all margins are zero; the report's own margins
            // are applied only after every page's shapes have been placed.
            double height = report.PageWidth;
            double width = report.PageHeight;
            dynamic doc = app.Documents.Add(missing, missing, missing, missing);
            doc.Activate();
            doc.PageSetup.PageWidth = (float)height;
            doc.PageSetup.PageHeight = (float)width;
            doc.PageSetup.TopMargin = 0;
            doc.PageSetup.BottomMargin = 0;
            doc.PageSetup.RightMargin = 0;
            doc.PageSetup.LeftMargin = 0;
            dynamic selection = app.Selection;
            // Types count+1 paragraph marks, then inserts a break into each of paragraphs 1 to
            // count-1. For three pages, four marks are typed and breaks go into paragraphs 1 and
            // 2.
            int count = report.Pages.Count;
            for (int index = 0; index < count; index++) {
                selection.TypeParagraph();
            }
            selection.TypeParagraph();
            dynamic paragraphs = doc.Paragraphs;
            for (int index = 1; index < count; index++) {
                paragraphs.Item(index).Range.InsertBreak(missing);
            }
            // Pages take paragraphs in order by 1-based index, so page n is anchored to paragraph
            // n.
            int i = 1;
            foreach (Page page in report.Pages) {
                dynamic anchor = paragraphs.Item(i++).Range;
                Publish(page, doc, anchor);
            }
            doc.PageSetup.LeftMargin = (float)report.MarginLeft;
            doc.PageSetup.TopMargin = (float)report.MarginTop;
            doc.PageSetup.RightMargin = (float)report.MarginRight;
            doc.PageSetup.BottomMargin = (float)report.MarginBottom;
        }
        private void Publish(Page page, dynamic doc, dynamic anchor) {
            // Each item's shape is anchored to the page's paragraph but then moved to absolute
            // page coordinates from its rect.
            foreach (ReportItem item in page) {
                ReportItem i = item;
                dynamic selection = doc.ActiveWindow.Selection;
                dynamic shapes = doc.Shapes;
                Rect rect = i.Rect;
                ItemTemplate template = i.Template;
                if (template is Label label) {
                    string text = (string)i.Value;
                    // The first argument, 1, is the horizontal text orientation; the text box
                    // starts empty.
                    dynamic shape = shapes.AddLabel(1, (float)rect.Left, (float)rect.Top, (float)rect.Width,
                        (float)rect.Height, anchor);
                    SetShapePosition(shape, (float)rect.Left, (float)rect.Top);
                    ApplyPen(shape, label.Pen);
                    ApplyBrush(shape, label.Brush);
                    // Inner margins are cleared so the text begins at the rect's own edge.
                    dynamic textFrame2 = shape.TextFrame2;
                    textFrame2.MarginLeft = 0;
                    textFrame2.MarginTop = 0;
                    textFrame2.MarginRight = 0;
                    textFrame2.MarginBottom = 0;
                    dynamic textRange = textFrame2.TextRange;
                    // The font is set on the empty text range first; then the range is selected
                    // and the item value is typed through the window selection, and EndKey leaves
                    // the selection after it.
                    ApplyFont(textRange, label.Font);
                    textRange.Select();
                    selection.TypeText(text);
                    selection.EndKey(missing, missing);
                } else if (template is Line line) {
                    double left = rect.Left;
                    double right = rect.Right;
                    double bottom = rect.Bottom;
                    double top = rect.Top;
                    float x1, x2, y1, y2;
                    // A line runs through the middle of its rect. With left 10, right 110, top 20
                    // and bottom 30, a horizontal line goes from (10,25) to (110,25) and a
                    // vertical one from (60,20) to (60,30).
                    if (line.Horizontal) {
                        x1 = (float)left;
                        x2 = (float)right;
                        y1 = y2 = (float)((top + bottom) / 2.0);
                    } else {
                        x1 = x2 = (float)((left + right) / 2.0);
                        y1 = (float)top;
                        y2 = (float)bottom;
                    }
                    dynamic shape = shapes.AddLine(x1, y1, x2, y2, anchor);
                    SetShapePosition(shape, x1, y1);
                    ApplyPen(shape, line.Pen);
                } else if (template is Map) {
                    ReportFeature[] features = item.GetFeatures();
                    float x = (float)rect.Left;
                    float y = (float)rect.Top;
                    float w = (float)rect.Width;
                    float h = (float)rect.Height;
                    // The map is drawn into a bitmap 600 pixels wide whose height keeps the rect's
                    // aspect ratio: a 200 by 100 rect gives 600 by 300. A zero width makes the
                    // ratio infinite or NaN, and Convert.ToInt32 then throws.
                    string temp = Path.GetTempFileName();
                    int imageWidth = 600;
                    double imageSizeRatio = rect.Height / rect.Width;
                    int imageHeight = Convert.ToInt32(imageWidth * imageSizeRatio);
                    using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(imageWidth, imageHeight))
                    using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image)) {
                        Rect imageRect = new Rect() {
                            Left = 0,
                            Top = 0,
                            Right = imageWidth,
                            Bottom = imageHeight
                        };
                        // acuf receives the map template, the graphics, a rect covering the whole
                        // bitmap and the item's features.
                        XtSingleton<FeatureReportTool>.Instance.acuf(imageRect, (Map)template, graphics,
                            1, features);
                        image.Save(temp);
                    }
                    // The bitmap is already disposed here. AddPicture embeds the file without
                    // linking and saves it with the document, so the temporary file can be deleted
                    // straight after.
                    dynamic shape = shapes.AddPicture(temp, false, true, x, y, w, h, anchor);
                    SetShapePosition(shape, x, y);
                    File.Delete(temp);
                }
            }
        }

        /// <summary>
        /// A value of 1 for both relative-position properties measures Left and Top from the page
        /// edge, so item coordinates are page coordinates whatever the margins or anchor.
        /// </summary>
        private void SetShapePosition(dynamic shp, float left, float top) {
            shp.RelativeHorizontalPosition = 1;
            shp.RelativeVerticalPosition = 1;
            shp.Left = left;
            shp.Top = top;
        }

        /// <summary>
        /// A null pen leaves the shape's default outline. Colour and dash style go through adbq,
        /// and the width becomes the line weight.
        /// </summary>
        private static void ApplyPen(dynamic shape, Pen pen) {
            if (pen == null)
                return;
            dynamic line = shape.Line;
            line.ForeColor.RGB = global::IxdaVan.OfficeValueConverter.adbq(pen.Color);
            line.Weight = (float)pen.Width;
            line.DashStyle = global::IxdaVan.OfficeValueConverter.adbq(pen.Style);
            line.Visible = pen.Style != PenStyle.Solid;
        }

        /// <summary>
        /// A null brush leaves the shape's default fill.
        /// </summary>
        private static void ApplyBrush(dynamic shape, Brush brush) {
            if (brush == null)
                return;
            dynamic fill = shape.Fill;
            fill.ForeColor.RGB = global::IxdaVan.OfficeValueConverter.adbq(brush.Color);
            fill.Visible = brush.Style != BrushStyle.Solid;
        }

        /// <summary>
        /// A null font leaves the defaults. The underline flag maps to 1 or 0, and the alignment
        /// goes to the range's paragraph format.
        /// </summary>
        private static void ApplyFont(dynamic shape, SoldeVik.IxdaVan.Tools.FeatureReport.Template.Font fontTemplate) {
            if (fontTemplate == null)
                return;
            dynamic font = shape.Font;
            font.Name = fontTemplate.FontName;
            font.Size = (float)fontTemplate.Height;
            font.Color = global::IxdaVan.OfficeValueConverter.adbq(fontTemplate.Color);
            font.Bold = fontTemplate.Bold;
            font.Italic = fontTemplate.Italic;
            font.Underline = fontTemplate.Underline ? 1 : 0;
            font.Strikethrough = fontTemplate.Strike;
            dynamic paragraph = shape.Paragraphs.ParagraphFormat;
            paragraph.Alignment = global::IxdaVan.OfficeValueConverter.adbq(fontTemplate.Alignment);
        }

        /// <summary>
        /// Missing.Value is passed for COM optional arguments that should keep their defaults, as
        /// in Documents.Add and InsertBreak.
        /// </summary>
        private readonly object missing = System.Reflection.Missing.Value;
    }
}
