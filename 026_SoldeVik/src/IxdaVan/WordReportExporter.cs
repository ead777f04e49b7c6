/*
 * Converts a feature report into a Word .docx file built with the Open XML SDK. The public Publish
 * creates the package and the document root, then hands a Body to a chain of private Publish
 * overloads: report, then page, then item, then a label, line or map renderer. Every item becomes
 * an anchored floating drawing placed in absolute page coordinates, so pages are paragraphs that
 * serve only as containers. Report units are scaled by 20 for section geometry in twips and by
 * 12700 for drawing geometry in EMU. One counter on the instance gives each drawing its docPr id,
 * so ids keep rising across repeated Publish calls on the same exporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Office2010.Word.Drawing;
using DocumentFormat.OpenXml.Office2010.Word.DrawingShape;

using SoldeVik.IxdaVan.Core.Utilities;
using A = DocumentFormat.OpenXml.Drawing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using WD = DocumentFormat.OpenXml.Wordprocessing;
using Template = SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using System.Drawing;
using SoldeVik.IxdaVan.Tools.FeatureReport;

namespace IxdaVan
{
    /// <summary>
    /// Implements IReportPublisher by writing the report to a .docx file; an instance keeps its
    /// target path and a docPr id counter between calls.
    /// </summary>
    class WordReportExporter : IReportPublisher
    {
        #region Fields

        /// <summary>
        /// Target path; when it is null or whitespace, the first Publish replaces it with a
        /// temporary .docx path, and later calls reuse that path.
        /// </summary>
        private string docFile;
        /// <summary>
        /// Next docPr id handed out by CreateDocProperties; it starts at 1 and is never reset, so
        /// ids stay distinct across every drawing this instance writes.
        /// </summary>
        private uint docPrOrder = 1;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the path only; no file is touched until Publish runs.
        /// </summary>
        public WordReportExporter(string file)
        {
            this.docFile = file;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates (overwriting) the .docx at docFile and fills it from the report; the using block
        /// disposes the package, which flushes it to disk.
        /// </summary>
        public void Publish(SoldeVik.IxdaVan.Tools.FeatureReport.Report report)
        {
            // Falls back to a temporary file so a caller without a path still gets output, and the
            // chosen path stays in docFile where it can be read afterwards.
            if (String.IsNullOrWhiteSpace(this.docFile))
            {
                this.docFile = Path.GetTempFileName();
                // GetTempFileName creates an empty .tmp file; ChangeExtension only alters the
                // string, so the .docx is created as a separate file beside it.
                this.docFile = Path.ChangeExtension(this.docFile, ".docx");
            }

            // The third argument turns on autosave, so changes are written to the package when it
            // is disposed.
            using (WordprocessingDocument word = WordprocessingDocument.Create(this.docFile, WordprocessingDocumentType.Document, true))
            {
                MainDocumentPart mainPart = word.AddMainDocumentPart();

                // The root declares the prefixes the drawing markup uses, including wps for the
                // text box and line shapes, so the saved XML resolves them at the root.
                WD.Document document = new WD.Document();
                document.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
                document.AddNamespaceDeclaration("cx2", "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex");
                document.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
                document.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
                document.AddNamespaceDeclaration("cx", "http://schemas.microsoft.com/office/drawing/2014/chartex");
                document.AddNamespaceDeclaration("cx4", "http://schemas.microsoft.com/office/drawing/2016/5/10/chartex");
                document.AddNamespaceDeclaration("cx1", "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex");
                document.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");
                document.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
                document.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
                document.AddNamespaceDeclaration("cx3", "http://schemas.microsoft.com/office/drawing/2016/5/9/chartex");
                document.AddNamespaceDeclaration("cx5", "http://schemas.microsoft.com/office/drawing/2016/5/11/chartex");
                document.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
                document.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
                document.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                document.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
                document.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
                document.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
                document.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
                document.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                document.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
                document.AddNamespaceDeclaration("mo", "http://schemas.microsoft.com/office/mac/office/2008/main");
                document.AddNamespaceDeclaration("wpsCustomData", "http://www.wps.cn/officeDocument/2013/wpsCustomData");
                // Marks the newer Office namespaces as ignorable so a consumer that does not know
                // them can skip their content under markup-compatibility rules instead of
                // rejecting the file.
                document.MCAttributes = new MarkupCompatibilityAttributes()
                {
                    Ignorable = "w14 w15 wpc cx cx1 cx2 cx3 cx4 cx5 wpi wp14 wpg"
                };
                var body = new Body();
                // The body is filled completely, including its final section properties, before it
                // is attached to the document and saved into the main part.
                Publish(report, body, mainPart);
                document.Append(body);
                document.Save(mainPart);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes one paragraph per page and then a single SectionProperties that sets page size
        /// and margins for the whole document.
        /// </summary>
        private void Publish(Report report, Body body, MainDocumentPart mainPart)
        {
            List<Page> pages = report.Pages;
            int count = pages.Count;

            // Each page's drawings all anchor to that page's paragraph; because positions are
            // relative to the page, the paragraph's text flow does not move them.
            for (int index = 0; index < count; index++)
            {
                Paragraph paragraph = new Paragraph();
                this.Publish(pages[index], paragraph, mainPart);

                // A page break is added to every page except the last, so the document has no
                // empty trailing page; with three pages, breaks follow pages 0 and 1 only.
                if (index < count - 1)
                {
                    Break brk = new Break()
                    {
                        Type = BreakValues.Page
                    };
                    Run run = new Run(brk);
                    // The break run is appended after the drawing runs, so the page's anchors stay
                    // on the page before the break.
                    paragraph.Append(run);
                }

                body.Append(paragraph);
            }

            // Multiplies report units by 20 to get twips, which treats one report unit as a point;
            // a page width of 595 becomes 11900 twips.
            int twipsFactor = 20;

            SectionProperties sectionProperties = new SectionProperties();
            PageSize pageSize = new PageSize()
            {
                Width = Convert.ToUInt32(report.PageWidth * twipsFactor),
                Height = Convert.ToUInt32(report.PageHeight * twipsFactor)
            };
            sectionProperties.Append(pageSize);

            // Left and right margins use unsigned values while top and bottom use signed ones,
            // matching the types of these Open XML properties; header and footer distances are
            // fixed at 708 twips whatever the report says.
            PageMargin pm = new PageMargin()
            {
                Left = Convert.ToUInt32(report.MarginLeft * twipsFactor),
                Top = Convert.ToInt32(report.MarginTop * twipsFactor),
                Right = Convert.ToUInt32(report.MarginRight * twipsFactor),
                Bottom = Convert.ToInt32(report.MarginBottom * twipsFactor),
                Header = 708,
                Footer = 708,
                Gutter = 0
            };
            sectionProperties.Append(pm);

            // Column spacing of 720 twips and a line pitch of 360 are fixed values, independent of
            // the report.
            Columns columns = new Columns()
            {
                Space = "720"
            };
            sectionProperties.Append(columns);

            DocGrid dg = new DocGrid()
            {
                LinePitch = 360
            };
            sectionProperties.Append(dg);

            // The section properties are appended last, after all page paragraphs, which is where
            // Word reads the final section's settings.
            body.Append(sectionProperties);
        }

        /// <summary>
        /// Renders every item of the page into the same paragraph, in enumeration order; later
        /// items get larger docPr ids.
        /// </summary>
        private void Publish(Page page, Paragraph paragraph, MainDocumentPart mainPart)
        {
            foreach(ReportItem reportItem in page)
            {
               this.Publish(reportItem, paragraph, mainPart);
            }
        }

        /// <summary>
        /// Dispatches on the template's runtime type; an item whose template is not a Label, Line
        /// or Map adds nothing to the document.
        /// </summary>
        private void Publish(ReportItem reportItem, Paragraph parent, MainDocumentPart mainPart)
        {            
            // 12700 EMU per unit, consistent with the 20 twips per unit above, since both describe
            // a point; 100 units become 1,270,000 EMU.
            int factor = 12700;
            Template.Rect itemRect = reportItem.Rect;
            Template.ItemTemplate itemTemplate = reportItem.Template;
            Template.Label label;
            if ((label = itemTemplate as Template.Label) != null) // Label
            {
                // The item's value is cast directly to string for labels; a value of another type
                // makes the cast throw.
                string clearValue = (string)reportItem.Value;
                this.Publish(clearValue, itemRect, label, parent, factor);
                return;
            }

            Template.Line line;
            if ((line = itemTemplate as Template.Line) != null) // Line
            {
                this.Publish(itemRect, line, parent, factor);
                return;
            }
                               
            Template.Map map;
            if ((map = itemTemplate as Template.Map) != null) // Map
            {
                ReportFeature[] features = reportItem.GetFeatures();
                
                // Ratio of height to width, used to size the bitmap with the rectangle's aspect
                // ratio; despite its name it is not a height.
                double height = itemRect.Height / itemRect.Width;
                int bwidth = 600;
                // The bitmap is always 600 pixels wide; a rect of 200 by 100 units gives a ratio
                // of 0.5 and a 600 by 300 bitmap.
                int bheight = Convert.ToInt32(bwidth * height);
                using (Bitmap bitmap = new Bitmap(bwidth, bheight))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The map is drawn into a rectangle in bitmap pixel coordinates, not report
                    // units, so the drawing fills the whole image.
                    var brect = new Template.Rect()
                    {
                        Left = 0,
                        Top = 0,
                        Right = bwidth,
                        Bottom = bheight
                    };
                    XtSingleton<FeatureReportTool>.Instance.DrawMap(brect, map, g, 1.0, features);

                    // The PNG is stored as an image part of the main part, and the returned
                    // relationship id is what the picture's blip refers to.
                    string imagepart = OpenXmlExtensions.AddPngImage(mainPart, bitmap);
                    // The picture is built while the bitmap is still alive; the image data has
                    // already been copied into the package, so disposing the bitmap afterwards
                    // does not affect it.
                    this.Publish(itemRect, map, parent, imagepart, factor);
                }
                return;
            }
        }

        /// <summary>
        /// Builds a floating text box (a wps shape) that holds the label's text in one run
        /// formatted from the label font, positioned at itemRect on the page.
        /// </summary>
        private void Publish(string text, Template.Rect itemRect, Template.Label label, Paragraph parent, int factor)
        {          
            // The shape's size in EMU; the same size goes into the anchor extent via SetPosition,
            // and the two should agree.
            long eWidth = Convert.ToInt64(itemRect.Width * factor);
            long eHeight = Convert.ToInt64(itemRect.Height * factor);

            var graphic = new DocumentFormat.OpenXml.Drawing.Graphic();
            graphic.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");

            var nvPr = new NonVisualDrawingShapeProperties();
            nvPr.TextBox = true;

            // The shape's own offset is zero because placement is done by the anchor's
            // page-relative position, not by the transform.
            var transform2d = CreateTransform2D(0, 0, eWidth, eHeight);

            var shapeProperties = new ShapeProperties(
                new A.PresetGeometry() { Preset = A.ShapeTypeValues.Rectangle }) // specify what form it takes 
            {
                Transform2D = transform2d
            };

            // Fill is added only when a brush exists and its style is not None; otherwise the
            // rectangle has no fill element.
            if (label.Brush != null)
            {
                if (label.Brush.Style != Template.BrushStyle.None)
                {
                    var fill = OpenXmlExtensions.ToSolidFill(label.Brush);
                    shapeProperties.Append(fill);
                }
            }

            // The outline follows the same rule as the fill: only a non-null pen whose style is
            // not None produces one, converted with the EMU factor.
            var pen = label.Pen;
            if (pen != null)
            {
                if (pen.Style != Template.PenStyle.None)
                {
                    var outline = OpenXmlExtensions.ToOutline(pen, factor);
                    shapeProperties.Append(outline);
                }
            }

            var textBoxContentBlock = new TextBoxContent();

            string fontFamilyVal = label.Font.FontName;
            var rFonts = new RunFonts() { Ascii = fontFamilyVal, HighAnsi = fontFamilyVal, ComplexScript = fontFamilyVal };
            // Word font sizes are in half-points, so a font height of 10 becomes "20".
            var fontSize = new FontSize() { Val = Convert.ToString(label.Font.Height * 2) };
            var fontColor = new WD.Color() { Val = OpenXmlExtensions.NormalizeColor(label.Font.Color) };

            // The font, size and color elements are appended first, then the optional bold,
            // italic, strike and underline flags in that order.
            RunProperties rPropertiesB = new RunProperties();
            rPropertiesB.Append(rFonts, fontSize, fontColor);

            if (label.Font.Bold)
            {
                rPropertiesB.Append(new Bold());
            }

            if (label.Font.Italic)
            {
                rPropertiesB.Append(new Italic());
            }

            if(label.Font.Strike)
            {
                rPropertiesB.Append(new Strike());
            }

            if(label.Font.Underline)
            {
                rPropertiesB.Append(new Underline() { Val = UnderlineValues.Single });
            }

            Text textElaborationB = new Text { Text = text };

            var paragraphProperties = new ParagraphProperties()
            {
                Justification = OpenXmlExtensions.ToJustification(label.Font.Alignment)
            };
            var paragraphTextBox = new Paragraph(paragraphProperties,
                new DocumentFormat.OpenXml.Wordprocessing.Run(rPropertiesB, textElaborationB));

            // No auto-fit, zero insets and overflow in both directions keep the box exactly at the
            // report rectangle and let text spill past it rather than resize it.
            var bodyProperties = new TextBodyProperties(
                new A.NoAutoFit())
            {
                Rotation = 0,
                UseParagraphSpacing = false,
                VerticalOverflow = A.TextVerticalOverflowValues.Overflow,
                HorizontalOverflow = A.TextHorizontalOverflowValues.Overflow,
                Vertical = A.TextVerticalValues.Horizontal,
                Wrap = A.TextWrappingValues.Square,
                LeftInset = 0,
                TopInset = 0,
                RightInset = 0,
                BottomInset = 0,
                ColumnCount = 1,
                ColumnSpacing = 0,
                RightToLeftColumns = false,
                FromWordArt = false,
                Anchor = A.TextAnchoringTypeValues.Top,
                AnchorCenter = false,
                ForceAntiAlias = false,
                CompatibleLineSpacing = true,
                PresetTextWrap = new A.PresetTextWrap()
                {
                    Preset = A.TextShapeValues.TextNoShape,
                    AdjustValueList = new A.AdjustValueList()
                }
            };

            textBoxContentBlock.Append(paragraphTextBox);

            var textBoxInfo = new TextBoxInfo2(textBoxContentBlock);
            // The shape's children are given in the order non-visual properties, shape properties,
            // text box, body properties.
            var textBoxShape = new WordprocessingShape(nvPr, shapeProperties, textBoxInfo, bodyProperties);

            var graphicData = new DocumentFormat.OpenXml.Drawing.GraphicData(textBoxShape)
            {
                Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape"
            };

            graphic.Append(graphicData);

            // Anchor children have to follow the schema order: position and extent from
            // SetPosition, then wrap, then docPr, then graphic; appending them in another order
            // produces invalid markup.
            Anchor anchor = CreateAnchor(factor);

            SetPosition(anchor, itemRect, factor);
            // WrapNone lets the shape float over text without pushing anything.
            anchor.Append(new WrapNone());
            anchor.Append(this.CreateDocProperties(""));
            anchor.Append(graphic);

            // The drawing sits inside a markup-compatibility Choice that requires the wps
            // namespace, which is declared on the document root.
            var alternateContent = new AlternateContent(
                new AlternateContentChoice(
                    new Drawing(anchor)
                )
                {
                    Requires = "wps"
                }
            );

            var run = new DocumentFormat.OpenXml.Wordprocessing.Run(alternateContent);

            parent.Append(run);
        }

        /// <summary>
        /// Draws a straight line centered in itemRect: horizontal lines run across its full width
        /// at its vertical center, vertical lines run its full height at its horizontal center.
        /// </summary>
        private void Publish(Template.Rect itemRect, Template.Line line, Paragraph parent, int factor)
        {
            var graphic = new DocumentFormat.OpenXml.Drawing.Graphic();
            graphic.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");

            Anchor anchor = CreateAnchor(factor);            
            var rectLine = new Template.Rect();      

            // For a horizontal line, Top equals Bottom, so the line rect has zero height; a rect
            // from (10,20) to (110,40) gives a line from (10,30) to (110,30).
            bool isHorizontal = line.Horizontal;
            if(isHorizontal)
            {
                rectLine.Left = itemRect.Left;
                rectLine.Top = itemRect.CenterY;
                rectLine.Right = itemRect.Left + itemRect.Width;
                rectLine.Bottom = itemRect.CenterY;
            }
            else
            {
                rectLine.Left = itemRect.CenterX;
                rectLine.Top = itemRect.Top;
                rectLine.Right = itemRect.CenterX;
                rectLine.Bottom = itemRect.Top + itemRect.Height;
            }           
            // The anchor gets the line rect, so one extent dimension is zero and the shape is
            // placed at the line's start point.
            SetPosition(anchor, rectLine, factor);

            long offsetX = 0;
            long offsetY = 0;

            // One of these is always zero, matching the degenerate rect chosen above.
            long eWidth = Convert.ToInt64(rectLine.Width * factor);
            long eHeight = Convert.ToInt64(rectLine.Height * factor);

            var transform2d = CreateTransform2D(offsetX, offsetY, eWidth, eHeight);

            var shapeProperties = new ShapeProperties(
                new A.PresetGeometry() { Preset = A.ShapeTypeValues.Line }) // specify what form it takes 
            {
                Transform2D = transform2d
            };

            // Unlike labels, the pen is used without a null or None check; the outline defines how
            // the line looks.
            var outline = OpenXmlExtensions.ToOutline(line.Pen, factor);
            shapeProperties.Append(outline);

            // The style points at theme entries: line style 1, no fill or effect (index 0), minor
            // font, all tinted with Accent1 and Text1; the explicit outline above sets the line's
            // own appearance.
            var shapeStyle = new ShapeStyle();
            shapeStyle.LineReference = new A.LineReference()
            {
                Index = (UInt32Value)1U
            };
            shapeStyle.LineReference.SchemeColor = new A.SchemeColor()
            {
                Val = A.SchemeColorValues.Accent1
            };
            shapeStyle.FillReference = new A.FillReference()
            {
                Index = (UInt32Value)0U
            };
            shapeStyle.FillReference.SchemeColor = new A.SchemeColor()
            {
                Val = A.SchemeColorValues.Accent1
            };
            shapeStyle.EffectReference = new A.EffectReference()
            {
                Index = (UInt32Value)0U
            };
            shapeStyle.EffectReference.SchemeColor = new A.SchemeColor()
            {
                Val = A.SchemeColorValues.Accent1
            };
            shapeStyle.FontReference = new A.FontReference()
            {
                Index = A.FontCollectionIndexValues.Minor
            };
            shapeStyle.FontReference.SchemeColor = new A.SchemeColor()
            {
                Val = A.SchemeColorValues.Text1
            };

            // A connector non-visual property set plus an empty body-properties element make the
            // shape a plain line with no text.
            var lineShape = new WordprocessingShape(
                new NonVisualConnectorProperties(),
                shapeProperties, shapeStyle, new TextBodyProperties());

            var graphicData = new DocumentFormat.OpenXml.Drawing.GraphicData(lineShape)
            {
                Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape"
            };

            graphic.Append(graphicData);

            // Wrap, docPr and graphic follow SetPosition, keeping the anchor's child order valid.
            anchor.Append(new WrapNone());
            anchor.Append(this.CreateDocProperties(""));
            anchor.Append(graphic);

            // Like labels, the line is wrapped in a Choice requiring wps.
            var alternateContent = new AlternateContent(
                new AlternateContentChoice(
                    new Drawing(anchor)
                )
                {
                    Requires = "wps"
                }
            );

            var run = new DocumentFormat.OpenXml.Wordprocessing.Run(alternateContent);

            parent.Append(run);
        }

        /// <summary>
        /// Places the PNG referenced by relationID as an anchored picture stretched over itemRect;
        /// unlike the shapes, it is a plain picture and is not wrapped in alternate content.
        /// </summary>
        private void Publish(Template.Rect itemRect, Template.Map map, Paragraph parent,
            string relationID, int factor)
        {
            var anchor = CreateAnchor(factor);
            SetPosition(anchor, itemRect, factor);

            var graphic = new DocumentFormat.OpenXml.Drawing.Graphic();
            graphic.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");

            var pic = new PIC.Picture();
            pic.AddNamespaceDeclaration("pic", "http://schemas.openxmlformats.org/drawingml/2006/picture");

            // The picture's non-visual id is fixed at 1 with an empty name; the drawing's
            // document-level id comes from CreateDocProperties instead.
            var nvPicProperties = new PIC.NonVisualPictureProperties();
            nvPicProperties.Append(new PIC.NonVisualDrawingProperties()
            {
                Id = (UInt32Value)1U,
                Name = ""
            });
            nvPicProperties.Append(new PIC.NonVisualPictureDrawingProperties());
            pic.Append(nvPicProperties);

            var drawingShape = new A.Blip();
            drawingShape.Embed = relationID;

            // Stretch with a FillRectangle scales the 600-pixel bitmap to whatever extent the
            // picture has, so the bitmap's resolution does not affect its size on the page.
            var blipFill = new PIC.BlipFill(
                drawingShape,
                new A.Stretch(
                    new A.FillRectangle()));
            pic.Append(blipFill);

            long eWidth = Convert.ToInt64(itemRect.Width * factor);
            long eHeight = Convert.ToInt64(itemRect.Height * factor);

            var shapeProperties = new PIC.ShapeProperties(
                new A.PresetGeometry() { Preset = A.ShapeTypeValues.Rectangle }) // specify what form it takes 
            {
                Transform2D = CreateTransform2D(0, 0, eWidth, eHeight)
            };
            pic.Append(shapeProperties);

            var graphicData = new DocumentFormat.OpenXml.Drawing.GraphicData(pic)
            {
                Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture"
            };
            graphic.Append(graphicData);

            anchor.Append(new WrapNone());
            anchor.Append(this.CreateDocProperties(""));

            anchor.Append(graphic);

            // Relative width and height of 0 against the margin come after the graphic, as the
            // schema orders them, and the absolute extent set by SetPosition is the size that
            // applies.
            RelativeWidth relativeWidth = new RelativeWidth()
            {
                ObjectId = SizeRelativeHorizontallyValues.Margin,
                PercentageWidth = new PercentageWidth("0")
            };

            RelativeHeight relativeHeight = new RelativeHeight()
            {
                RelativeFrom = SizeRelativeVerticallyValues.Margin,
                PercentageHeight = new PercentageHeight("0")
            };
           
            anchor.Append(relativeWidth);
            anchor.Append(relativeHeight);

            var run = new DocumentFormat.OpenXml.Wordprocessing.Run(new Drawing(anchor));

            parent.Append(run);
        }

        /// <summary>Create anchor</summary>
        /// <param name="factor">Export factor</param>
        /// <returns>Anchor</returns>
        private static Anchor CreateAnchor(int factor)
        {
            // Left and right wrap distances are 9 units each (114300 EMU at the usual factor); top
            // and bottom are zero.
            Anchor anchor = new Anchor()
            {
                DistanceFromTop = 0U,
                DistanceFromBottom = 0U,
                DistanceFromLeft = Convert.ToUInt32(9 * factor),
                DistanceFromRight = Convert.ToUInt32(9 * factor),
                SimplePos = false,
                RelativeHeight = 1U,
                BehindDoc = false,
                Locked = false,
                LayoutInCell = true,
                AllowOverlap = true
            };

            SimplePosition simplePosition = new SimplePosition()
            {
                X = 0,
                Y = 0
            };

            anchor.SimplePosition = simplePosition;

            return anchor;
        }

        /// <summary>Set position anchor</summary>
        /// <param name="anchor">Anchor</param>
        /// <param name="rect">Rectangle</param>
        /// <param name="factor">Export factor</param>
        private static void SetPosition(Anchor anchor, Template.Rect rect, int factor)
        {
            // Offsets are measured from the page's top-left corner, not from the margins or the
            // paragraph; Left 72 at factor 12700 becomes 914400 EMU.
            var horizontalPosition = new HorizontalPosition()
            {
                RelativeFrom = HorizontalRelativePositionValues.Page
            };
            var posOffsetH = new PositionOffset();
            long offsetX = Convert.ToInt64(rect.Left * factor);
            posOffsetH.Text = offsetX.ToString();
            horizontalPosition.PositionOffset = posOffsetH;

            var verticalPosition = new VerticalPosition()
            {
                RelativeFrom = VerticalRelativePositionValues.Page
            };
            var posOffsetV = new PositionOffset();

            long offsetY = Convert.ToInt64(rect.Top * factor);
            posOffsetV.Text = offsetY.ToString();
            verticalPosition.PositionOffset = posOffsetV;

            var extent = OpenXmlExtensions.ToExtent(rect, factor);

            // Appends position H, position V and extent together, so this call must come before
            // any wrap, docPr or graphic on the same anchor.
            anchor.Append(horizontalPosition, verticalPosition, extent);
        }        

        /// <summary>
        /// Create Doc Properties
        /// </summary>
        private DocProperties CreateDocProperties(string name = "")
        {
            // Takes the current counter value and then increments it, so successive drawings get
            // ids 1, 2, 3 and so on.
            DocProperties docProperties = new DocProperties()
            {
                Id = (UInt32Value)docPrOrder++,
                Name = name
            };

            return docProperties;
        }

        /// <summary>
        /// Builds the shape transform from an offset and a size in EMU; every caller here passes a
        /// zero offset because the anchor does the positioning.
        /// </summary>
        private static A.Transform2D CreateTransform2D(long offsetX, long offsetY, long extendsWidth,
            long extendsHeight)
        {
            var transform2d = new A.Transform2D(
                    new DocumentFormat.OpenXml.Drawing.Offset()
                    {
                        X = offsetX,
                        Y = offsetY
                    },   //specify the offset position on page. 
                    new A.Extents()
                    {
                        Cx = extendsWidth,
                        Cy = extendsHeight
                    } //specify the with and height. 
                );

            return transform2d;
        }

        #endregion
    }
}
