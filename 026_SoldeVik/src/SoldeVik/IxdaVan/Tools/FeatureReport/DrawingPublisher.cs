/*
 * Renders a report's pages into a WPF DrawingContext. Publish(Report) relies on the
 * DrawingContext, Scale, Pages and UseBackground properties being set first. It builds one factor
 * from the screen DPI, the report's units per inch, the view's UIScale and Scale, then walks the
 * pages and their items. Each item is dispatched by template type to a line, label or map
 * renderer. Maps are painted into a GDI+ bitmap by FeatureReportTool and placed as an image.
 * GetSize computes the page size with the same factor so callers can size the target surface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;
using Bitmap = System.Drawing.Bitmap;
using Graphics = System.Drawing.Graphics;
using Brush = System.Windows.Media.Brush;
using Pen = System.Windows.Media.Pen;

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    public class DrawingPublisher : global::IxdaVan.IReportPublisher
    {
        /// <summary>
        /// Publish(Report) draws into this context, and it is not checked for null.
        /// </summary>
        public DrawingContext DrawingContext { get; set; }
        /// <summary>
        /// When true, each page first gets a gray rectangle with a white one inset by 1 on every
        /// side, leaving a 1-unit gray border.
        /// </summary>
        public bool UseBackground { get; set; } = true;
        /// <summary>
        /// Extra multiplier applied on top of the unit-to-device factor. Left unset it is 0, which
        /// scales every drawn size to zero.
        /// </summary>
        public double Scale { get; set; }
        /// <summary>
        /// Zero-based indexes of the pages to draw; null draws every page.
        /// </summary>
        public int[] Pages { get; set; }

        /// <summary>
        /// The factor is DPI / units per inch / UIScale * scale. For example, at 96 DPI with points
        /// (72), UIScale 1 and scale 1, a page 612 wide gives 612 * 96 / 72 = 816. Convert.ToInt32
        /// rounds rather than truncates.
        /// </summary>
        public static Size GetSize(Report report, double scale)
        {
            var pageWidth = report.PageWidth;
            var pageHeight = report.PageHeight;
            var dpiTarget = DpiUtilities.GetScreenDpi();
            var unitMultiplier = DpiUtilities.GetUnitsPerInch(report.Unit);
            var num = dpiTarget / unitMultiplier / XtSingleton<XtBehaviorTool>.Instance.View.UIScale * scale;
            var d1 = Convert.ToInt32((pageWidth * num));
            var d2 = Convert.ToInt32((pageHeight * num));
            return new Size(d1, d2);
        }

        public void Publish(Report report)
        {
            Publish(report, DrawingContext);
        }

        void Publish(Report report, DrawingContext drawingContext)
        {
            IEnumerable<Page> pages = report.Pages;
            var pageWidth = report.PageWidth;
            var pageHeight = report.PageHeight;
            var dpiTarget = DpiUtilities.GetScreenDpi();
            var unitMultiplier = DpiUtilities.GetUnitsPerInch(report.Unit);
            // This is the same factor as in GetSize but without Scale, which is applied separately
            // to the page size and to the item factor.
            var num = dpiTarget / unitMultiplier / XtSingleton<XtBehaviorTool>.Instance.View.UIScale;
            var num1 = Convert.ToInt32((pageWidth * num * Scale));
            var num2 = Convert.ToInt32((pageHeight * num * Scale));
            if (Pages != null)
            {
                // The index overload of Where filters by page position, and ToList evaluates the
                // filter once.
                pages = pages.Where( ( p, index ) => Pages.Contains( index ) ).ToList();
            }
            // This combined factor is passed to every item, so item rects stay in report units
            // until drawn.
            var num3 = num * Scale;
            foreach (var item in pages)
            {
                if (UseBackground)
                {
                    // Every page is drawn at the same origin, with no offset between pages.
                    drawingContext.DrawRectangle(Brushes.Gray, null, new System.Windows.Rect(0.0, 0.0, num1, num2));
                    drawingContext.DrawRectangle(Brushes.White, null, new System.Windows.Rect(1.0, 1.0, ((num1 - 2)), ((num2 - 2))));
                }
                Publish(item, drawingContext, num3);
            }
        }


        void Publish(Page page, DrawingContext drawingContext, double scale)
        {
            foreach ( var reportItem in page )
            {
                Publish( reportItem, drawingContext, scale );
            }
        }

        /// <summary>
        /// Templates are tried in the order Line, Label, Map, and any other template draws nothing.
        /// For a label, the item's Value is cast directly to string.
        /// </summary>
        void Publish(ReportItem reportItem, DrawingContext drawingContext, double scale)
        {
            var template = reportItem.Template;
            var rect = reportItem.Rect;
            SoldeVik.IxdaVan.Tools.FeatureReport.Template.Line line = template as SoldeVik.IxdaVan.Tools.FeatureReport.Template.Line;
            if ( line != null )
            {
                Publish( rect, line, drawingContext, scale );
                return;
            }
            Label label = template as Label;
            if ( label != null )
            {
                var value = (string) reportItem.Value;
                Publish( value, rect, label, drawingContext, scale );
                return;
            }
            var map = template as Map;
            if ( map == null )
            {
                return;
            }
            var reportFeatureArray = reportItem.GetFeatures();
            var x1 = rect.Left * scale;
            var y = rect.Top * scale;
            // The bitmap size is truncated to whole pixels, while its position below is rounded.
            var num2 = (int) (rect.Width * scale);
            var num3 = (int) (rect.Height * scale);
            using ( var bitmap = new Bitmap( num2, num3, System.Drawing.Imaging.PixelFormat.Format24bppRgb ) )
            {
                using ( var graphics = Graphics.FromImage( bitmap ) )
                {
                    // The map is painted in bitmap-local coordinates from 0,0 at scale 1.0,
                    // because the outer scale is already in the bitmap's pixel size.
                    var rect1 = new SoldeVik.IxdaVan.Tools.FeatureReport.Template.Rect
                    {
                        Left = 0.0,
                        Top = 0.0,
                        Right = num2,
                        Bottom = num3
                    };
                    XtSingleton<FeatureReportTool>.Instance.acuf( rect1, map, graphics, 1.0, reportFeatureArray );
                    // The destination uses the bitmap's own width and height, so the image is
                    // drawn 1:1 at the rounded top-left.
                    var rect2 = new System.Windows.Rect( System.Math.Round( x1 ), System.Math.Round( y ),
                        bitmap.Width, bitmap.Height );
                    // The bitmap is converted before the using blocks dispose the Graphics and the
                    // bitmap.
                    drawingContext.DrawImage( BitmapUtilities.ToBitmapSource( bitmap ), rect2 );
                }
            }
        }

        void Publish(SoldeVik.IxdaVan.Tools.FeatureReport.Template.Rect rect, SoldeVik.IxdaVan.Tools.FeatureReport.Template.Line line, DrawingContext drawingContext, double scale)
        {
            var point1 = new System.Windows.Point();
            var point2 = new System.Windows.Point();
            // A horizontal line runs left to right through the rect's vertical centre. Otherwise
            // the line runs top to bottom through its horizontal centre.
            if ( line.Horizontal )
            {
                point1.X = rect.Left * scale;
                point2.X = rect.Right * scale;
                point2.Y = ( point1.Y = rect.CenterY * scale );
            }
            else
            {
                point2.X = ( point1.X = rect.CenterX * scale );
                point1.Y = rect.Top * scale;
                point2.Y = rect.Bottom * scale;
            }
            var pen = line.Pen.ToWpfPen( scale );
            drawingContext.DrawLine( pen, point1, point2 );
        }

        void Publish(string text, SoldeVik.IxdaVan.Tools.FeatureReport.Template.Rect rect, Label template, DrawingContext drawingContext, double scale)
        {
            Brush brush = null;
            if ( template.Brush != null )
            {
                brush = template.Brush.ToWpfBrush();
            }
            // The outline pen is built at half scale, so a label border is half as thick as a line
            // pen of the same width.
            Pen pen = (template.Pen != null) ? template.Pen.ToWpfPen( scale / 2.0 ) : null;
            Brush brush2 = brush;
            var rect2 = new System.Windows.Rect( rect.Left * scale, rect.Top * scale, rect.Width * scale,
                rect.Height * scale );
            // The background rectangle is drawn only when there is a fill or an outline.
            if ( brush2 != null || pen != null )
            {
                drawingContext.DrawRectangle( brush2, pen, rect2 );
            }
            SoldeVik.IxdaVan.Tools.FeatureReport.Template.Font font = template.Font;
            var point = new System.Windows.Point();
            var alignment = font.Alignment;
            // The anchor X follows the alignment, because centred or right-aligned FormattedText
            // is laid out around, or ending at, the origin's X.
            switch ( alignment )
            {
                case SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment.Center:
                    point.X = rect.CenterX * scale;
                    break;
                case SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment.Right:
                    point.X = rect.Right * scale;
                    break;
                default:
                    point.X = rect.Left * scale;
                    break;
            }
            // Text starts at the rect's top edge and is not centred vertically.
            point.Y = (rect.Top * scale);
            var family = new FontFamily( font.FontName );
            var fontStyle = font.Italic ? FontStyles.Italic : FontStyles.Normal;
            // Bold maps to SemiBold rather than Bold.
            var fontWeight = font.Bold ? FontWeights.SemiBold : FontWeights.Normal;
            FontStretch normal = FontStretches.Normal;
            var typeface = new Typeface( family, fontStyle, fontWeight, normal );
            var solidColorBrush = new SolidColorBrush( font.Color.ParseColor() );
            // The font height is scaled by the same factor to give the em size in device units.
            var formattedText = new FormattedText( text, System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, typeface, font.Height * scale, solidColorBrush )
            {
                TextAlignment = font.Alignment.ToTextAlignment()
            };
            // Underline and strike can both apply to the same text.
            TextDecorationCollection textDecorations = new TextDecorationCollection();
            if ( font.Underline )
            {
                textDecorations.Add( TextDecorations.Underline );
            }
            if ( font.Strike )
            {
                textDecorations.Add( TextDecorations.Strikethrough );
            }
            formattedText.SetTextDecorations( textDecorations );
            drawingContext.DrawText( formattedText, point );
        }
    }
}
