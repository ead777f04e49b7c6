/*
 * Extension methods that turn report template values (colour strings, pens, brushes, pen styles,
 * alignments) into WPF media types. Every pen and brush conversion reads its colour through
 * ParseColor, so any unreadable colour string turns those pens and brushes black.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using Color = System.Windows.Media.Color;
using Brush = System.Windows.Media.Brush;
using Pen = System.Windows.Media.Pen;
using ReportBrush = SoldeVik.IxdaVan.Tools.FeatureReport.Template.Brush;
using ReportPen = SoldeVik.IxdaVan.Tools.FeatureReport.Template.Pen;

namespace IxdaVan
{
  internal static class WpfConversions
  {
    /// <summary>
    /// Strings that start with the StringLookup prefix go through ColorConverter. Other strings are
    /// read as an integer 0xRRGGBB. Any parse failure or exception yields black.
    /// </summary>
    public static Color ParseColor(this string value)
    {
      try
      {
        if ( value.StartsWith( StringLookup.Decrypt( "", 57634 ) ) )
          return (Color) ColorConverter.ConvertFromString( value );
        var result = 0;
        if ( int.TryParse( value, out result ) )
        {
          // Each byte cast keeps only the low 8 bits after the shift. For example, 0x123456 gives
          // red 0x12, green 0x34 and blue 0x56, and any bits above 24 are dropped.
          byte red = (byte) ((result >> 16));
          byte green = (byte) ((result >> 8));
          byte blue = (byte) result;
          return Color.FromRgb( red, green, blue );
        }
      }
      catch
      {
      }
      return Colors.Black;
    }

    /// <summary>
    /// Thickness is the pen width times scale. A style of 0 returns null, and square caps are used
    /// on the line ends and on the dashes.
    /// </summary>
    public static Pen ToWpfPen(this ReportPen pen, double scale)
    {
      var solidColorBrush = new SolidColorBrush( pen.Color.ParseColor() );
      var num = ((double) pen.Width * scale);
      if ( pen.Style == 0 )
        return null;
      return new Pen()
      {
        Brush = solidColorBrush,
        Thickness = num,
        DashStyle = pen.Style.ToDashStyle(),
        StartLineCap = PenLineCap.Square,
        EndLineCap = PenLineCap.Square,
        DashCap = PenLineCap.Square
      };
    }

    /// <summary>
    /// Opacity is taken from the numeric value of the brush style, not from the colour's alpha.
    /// </summary>
    public static Brush ToWpfBrush(this ReportBrush brush)
    {
      Color color = brush.Color.ParseColor();
      return new SolidColorBrush()
      {
        Color = color,
        Opacity = ((int) brush.Style)
      };
    }

    /// <summary>
    /// Any style other than the four dashed ones, including unlisted values, maps to Solid.
    /// </summary>
    public static DashStyle ToDashStyle(this PenStyle style)
    {
      switch (style)
      {
        case PenStyle.Dot:
          return DashStyles.Dot;
        case PenStyle.Dash:
          return DashStyles.Dash;
        case PenStyle.DashDot:
          return DashStyles.DashDot;
        case PenStyle.DashDotDot:
          return DashStyles.DashDotDot;
        default:
          return DashStyles.Solid;
      }
    }

    public static TextAlignment ToTextAlignment(this SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment alignment)
    {
      switch (alignment)
      {
        case SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment.Left:
          return TextAlignment.Left;
        case SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment.Center:
          return TextAlignment.Center;
        case SoldeVik.IxdaVan.Tools.FeatureReport.Template.Alignment.Right:
          return TextAlignment.Right;
        // Unlisted alignments fall back to Left, as the text position code in DrawingPublisher
        // also does.
        default:
          return TextAlignment.Left;
      }
    }
  }
}
