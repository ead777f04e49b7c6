/*
 * Recolors a slider thumb to show where its display scale range sits against limits taken from
 * parent entries. Setting any of the four attached properties on a Thumb reruns
 * UpdateThumbBackground. That method reads the thumb's DataContext as a TocElement and picks one
 * of three backgrounds: a solid out-of-range brush, a solid in-range brush, or a horizontal
 * gradient that bands both colors. Zero means "no limit" throughout. ScaleBar is a control that
 * only declares tick, scale and range properties for its template to bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager;

namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// All four attached properties share one change handler, so the order in which a style or
  /// binding sets them does not matter. The update waits until both brushes exist and then
  /// recomputes from whatever values are present.
  /// </summary>
  public static class MiddleThumbExtensions
  {
    /// <summary>
    /// Holds the parents' maximum scales; only the largest entry is used.
    /// </summary>
    public static readonly DependencyProperty OutOfParentMaximumScaleValuesProperty =
      DependencyProperty.RegisterAttached("OutOfParentMaximumScaleValues", typeof(IEnumerable<double>), typeof(MiddleThumbExtensions),
              new UIPropertyMetadata((sender, args) => UpdateThumbBackground(sender as Thumb)));
    public static IEnumerable<double> GetOutOfParentMaximumScaleValues(FrameworkElement element)
    { return (IEnumerable<double>)element.GetValue(OutOfParentMaximumScaleValuesProperty); }
    public static void SetOutOfParentMaximumScaleValues(FrameworkElement element, IEnumerable<double> value)
    { element.SetValue(OutOfParentMaximumScaleValuesProperty, value); }

    /// <summary>
    /// Holds the parents' minimum scales; only the smallest entry is used.
    /// </summary>
    public static readonly DependencyProperty OutOfParentMinimumScaleValuesProperty =
      DependencyProperty.RegisterAttached("OutOfParentMinimumScaleValues", typeof(IEnumerable<double>), typeof(MiddleThumbExtensions),
              new UIPropertyMetadata((sender, args) => UpdateThumbBackground(sender as Thumb)));
    public static IEnumerable<double> GetOutOfParentMinimumScaleValues(FrameworkElement element)
    { return (IEnumerable<double>)element.GetValue(OutOfParentMinimumScaleValuesProperty); }
    public static void SetOutOfParentMinimumScaleValues(FrameworkElement element, IEnumerable<double> value)
    { element.SetValue(OutOfParentMinimumScaleValuesProperty, value); }

    public static readonly DependencyProperty OutOfParentScaleBackgroundProperty = 
      DependencyProperty.RegisterAttached("OutOfParentScaleBackground", typeof(Brush), typeof(MiddleThumbExtensions),
              new UIPropertyMetadata((sender, args) => UpdateThumbBackground(sender as Thumb)));
    public static Brush GetOutOfParentScaleBackground(FrameworkElement element)
    { return (Brush)element.GetValue(OutOfParentScaleBackgroundProperty); }
    public static void SetOutOfParentScaleBackground(FrameworkElement element, Brush value)
    { element.SetValue(OutOfParentScaleBackgroundProperty, value); }

    public static readonly DependencyProperty InParentScaleBackgroundProperty =
      DependencyProperty.RegisterAttached("InParentScaleBackground", typeof(Brush), typeof(MiddleThumbExtensions),
              new UIPropertyMetadata((sender, args) => UpdateThumbBackground(sender as Thumb)));
    public static Brush GetInParentScaleBackground(FrameworkElement element)
    { return (Brush)element.GetValue(InParentScaleBackgroundProperty); }
    public static void SetInParentScaleBackground(FrameworkElement element, Brush value)
    { element.SetValue(InParentScaleBackgroundProperty, value); }

    private static void UpdateThumbBackground(Thumb thumb)
    {
      // Nothing is computed until both brushes are set; before that the thumb keeps its current
      // background.
      if (!(GetOutOfParentScaleBackground(thumb) is Brush outOfParentScaleBackground) || !(GetInParentScaleBackground(thumb) is Brush inParentScaleBackground))
        return;

      var maxOutOfParentScales = GetOutOfParentMaximumScaleValues(thumb) ?? Enumerable.Empty<double>();
      var minOutOfParentScales = GetOutOfParentMinimumScaleValues(thumb) ?? Enumerable.Empty<double>();
      // A null or empty collection yields 0 through DefaultIfEmpty, which the rest of the method
      // reads as an absent parent limit.
      var outOfParentScaleMax = maxOutOfParentScales.DefaultIfEmpty().Max();
      var outOfParentScaleMin = minOutOfParentScales.DefaultIfEmpty().Min();

      // The DataContext must be a TocElement; any other type makes this cast throw.
      var tocElement = (TocElement)thumb.DataContext;
      var maxDisplayScale = tocElement.DisplayMaximumScale;
      var minDisplayScale = tocElement.DisplayMinimumScale;
      var scaleRange = tocElement.GlobalScaleRange.Scale;
      // Zero is left unconverted so it stays the no-limit marker instead of turning into a real
      // scale value.
      outOfParentScaleMax = outOfParentScaleMax == 0 ? 0 : scaleRange.ConvertToScaleBase(outOfParentScaleMax);
      outOfParentScaleMin = outOfParentScaleMin == 0 ? 0 : scaleRange.ConvertToScaleBase(outOfParentScaleMin);

      // Any one of these three tests makes the whole thumb out of range, and each test needs its
      // values nonzero. For example, parentRangeEmpty holds when the parents' converted maximum
      // exceeds their minimum, such as 5000 against 2000.
      var minBelowParentMax = outOfParentScaleMax != 0 && minDisplayScale != 0 && minDisplayScale < outOfParentScaleMax;
      var maxAboveParentMin = outOfParentScaleMin != 0 && maxDisplayScale != 0 && maxDisplayScale > outOfParentScaleMin;
      var parentRangeEmpty = outOfParentScaleMax != 0 && outOfParentScaleMin != 0 && outOfParentScaleMax > outOfParentScaleMin;

      if (minBelowParentMax || maxAboveParentMin || parentRangeEmpty)
      {
        thumb.Background = outOfParentScaleBackground;
        return;
      }

      var noParentValues = outOfParentScaleMax == 0 && outOfParentScaleMin == 0;
      var noDisplayValues = maxDisplayScale == 0 && minDisplayScale == 0;
      // The range counts as in range when each display bound lies beyond its matching parent
      // bound, or when either side of that comparison is unset. For example, a display minimum of
      // 1000 with a parent minimum of 800 fails the first clause.
      var inScaleRange = (minDisplayScale < outOfParentScaleMin || outOfParentScaleMin == 0 || minDisplayScale == 0)
                      && (maxDisplayScale > outOfParentScaleMax || outOfParentScaleMax == 0 || maxDisplayScale == 0);

      if (noParentValues || noDisplayValues || inScaleRange)
      {
        thumb.Background = inParentScaleBackground;
        return;
      }

      // Reaching this line means at least one display bound is nonzero, and the gap between the
      // two bounds is the width that gradient offsets are measured against. Example with converted
      // values: parent max 200, parent min 800, display max 100 and display min 1000 give a sum of
      // 900.
      var sum = Math.Abs((minDisplayScale != 0 ? minDisplayScale : tocElement.DisplayMinimumScale) - (maxDisplayScale != 0 ? maxDisplayScale : tocElement.DisplayMaximumScale));

      // Offsets run left to right across the thumb's width, from the display-maximum end to the
      // display-minimum end.
      var gradient = new LinearGradientBrush
       {
        StartPoint = new Point(0, 0),
        EndPoint = new Point(1, 0)
       };

      var stops = gradient.GradientStops;

      // Both brushes must be SolidColorBrush at this point; any other brush type makes these casts
      // throw.
      var outColor = ((SolidColorBrush)outOfParentScaleBackground).Color;
      var inColor = ((SolidColorBrush)inParentScaleBackground).Color;

      if (outOfParentScaleMax != 0 && maxDisplayScale != 0)
      {
        // In the example, start is 100 / 900 ≈ 0.111, so roughly the left ninth shows the
        // out-of-range color. The pair of stops 0.001 apart gives a hard edge instead of a blend.
        stops.Add(new GradientStop(outColor, 0));
        var start = Math.Abs(outOfParentScaleMax - maxDisplayScale) / sum;
        stops.Add(new GradientStop(outColor, start - 0.001));
        stops.Add(new GradientStop(inColor, start));
      }
      else
        stops.Add(new GradientStop(inColor, 0));

      if (outOfParentScaleMin != 0 && minDisplayScale != 0)
      {
        // In the example, end is 1 − 200 / 900 ≈ 0.778, so the out-of-range color returns from
        // there to the right edge. Without this stop, the in-range color runs to the end.
        var end = 1 - Math.Abs(outOfParentScaleMin - minDisplayScale) / sum;
        stops.Add(new GradientStop(inColor, end - 0.001));
        stops.Add(new GradientStop(outColor, end));
      }

      thumb.Background = gradient;
    }
  }

  /// <summary>
  /// Declares that the template should supply an ItemsControl named PART_Ticks. The class never
  /// looks the part up itself, so the properties below take effect only through template bindings.
  /// </summary>
  [TemplatePart(Name = "PART_Ticks", Type = typeof(System.Windows.Controls.ItemsControl))]
  public sealed class ScaleBar : System.Windows.Controls.Control
  { 
    /// <summary>
    /// The default DoubleCollection in the metadata is a single instance shared by every ScaleBar
    /// that never sets its own Ticks.
    /// </summary>
    public static readonly DependencyProperty TicksProperty =
      DependencyProperty.Register("Ticks", typeof(DoubleCollection), typeof(ScaleBar),
            new PropertyMetadata(new DoubleCollection()));
    public DoubleCollection Ticks
    { get { return (DoubleCollection)GetValue(TicksProperty); } set { SetValue(TicksProperty, value); } }

    public static readonly DependencyProperty TickWidthProperty =
      DependencyProperty.Register("TickWidth", typeof(double), typeof(ScaleBar), new PropertyMetadata(1.0));
    [System.ComponentModel.DefaultValue(1.0)]
    public double TickWidth
    {
      get { return (double)GetValue(TickWidthProperty); }
      set { SetValue(TickWidthProperty, value); }
    }

    /// <summary>
    /// No default is given, so the dash array is null until set; TickDashOffset likewise starts at
    /// 0.
    /// </summary>
    public static readonly DependencyProperty TickDashArrayProperty =
      DependencyProperty.Register("TickDashArray", typeof(DoubleCollection), typeof(ScaleBar));
    public DoubleCollection TickDashArray
    { get { return (DoubleCollection)GetValue(TickDashArrayProperty); } set { SetValue(TickDashArrayProperty, value); } }

    public static readonly DependencyProperty TickDashCapProperty =
      DependencyProperty.Register("TickDashCap", typeof(PenLineCap), typeof(ScaleBar), new PropertyMetadata(PenLineCap.Flat));
    [System.ComponentModel.DefaultValue(PenLineCap.Flat)]
    public PenLineCap TickDashCap
    { get { return (PenLineCap)GetValue(TickDashCapProperty); } set { SetValue(TickDashCapProperty, value); } }

    public static readonly DependencyProperty TickDashOffsetProperty =
      DependencyProperty.Register("TickDashOffset", typeof(double), typeof(ScaleBar));
    public double TickDashOffset
    { get { return (double)GetValue(TickDashOffsetProperty); } set { SetValue(TickDashOffsetProperty, value); } }

    public static readonly DependencyProperty TicksBrushProperty =
      DependencyProperty.Register("TicksBrush", typeof(Brush), typeof(ScaleBar), new PropertyMetadata(null));
    public Brush TicksBrush
    { get { return (Brush)GetValue(TicksBrushProperty); } set { SetValue(TicksBrushProperty, value); } }

    /// <summary>
    /// The default LinearScale instance is likewise shared by every ScaleBar that keeps the
    /// default.
    /// </summary>
    public static readonly DependencyProperty ScaleProperty =
      DependencyProperty.Register("Scale", typeof(IScale), typeof(ScaleBar), new PropertyMetadata(new LinearScale()));
    public IScale Scale
    { get { return (IScale)GetValue(ScaleProperty); } set { SetValue(ScaleProperty, value); } }

    /// <summary>
    /// An untouched bar starts with MinimumScale at double.MaxValue, MaximumScale at 1.0 and
    /// MaximumToMinimum true.
    /// </summary>
    public static readonly DependencyProperty MinimumScaleProperty = 
      DependencyProperty.Register("MinimumScale", typeof(double), typeof(ScaleBar), new PropertyMetadata(double.MaxValue));
    [System.ComponentModel.DefaultValue(double.MaxValue)]
    public double MinimumScale
    {
      get { return (double)GetValue(MinimumScaleProperty); }
      set { SetValue(MinimumScaleProperty, value); }
    }

    [System.ComponentModel.DefaultValue(1.0)]
    public static readonly DependencyProperty MaximumScaleProperty = 
      DependencyProperty.Register("MaximumScale", typeof(double), typeof(ScaleBar), new PropertyMetadata(1.0));
    public double MaximumScale
    {
      get { return (double)GetValue(MaximumScaleProperty); }
      set { SetValue(MaximumScaleProperty, value); }
    }

    [System.ComponentModel.DefaultValue(1.0)]
    public static readonly DependencyProperty MaximumToMinimumProperty = 
      DependencyProperty.Register("MaximumToMinimum", typeof(bool), typeof(ScaleBar), new PropertyMetadata(true));
    public bool MaximumToMinimum
    {
      get { return (bool)GetValue(MaximumToMinimumProperty); }
      set { SetValue(MaximumToMinimumProperty, value); }
    }
  }
}
