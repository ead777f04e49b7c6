namespace BriteTra.Selections
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  internal static class CustomExpander
  {
    /// <summary>
    /// AttachedPropertyKey for the ActualWidth of an Expander. This is a dependency property that other classes can bind to.
    /// </summary>
    private static readonly DependencyPropertyKey ActualWidthPropertyKey = DependencyProperty.RegisterAttachedReadOnly("ActualWidth", typeof(double), typeof(CustomExpander), new FrameworkPropertyMetadata((double)0));
    /// <summary>
    /// AttachedProperty key for the MinWidth of an Expander. This is a dependency property that other classes can bind to.
    /// </summary>
    private static readonly DependencyPropertyKey ActualMinWidthPropertyKey = DependencyProperty.RegisterAttachedReadOnly("ActualMinWidth", typeof(double), typeof(CustomExpander), new FrameworkPropertyMetadata((double)0));
    /// <summary>
    /// A DependencyProperty for storing the ColumnDefinition of an expander. You are required to use this in a horizontal expander
    /// contained in a horizontal grid.
    /// </summary>
    public static readonly DependencyProperty ColumnDefinitionProperty = DependencyProperty.RegisterAttached("ColumnDefinition", typeof(ColumnDefinition), typeof(CustomExpander), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ColumnDefinitionPropertyChanged)));
    /// <summary>
    /// Dependency Property on an expander for storing the minimum width of its column while collapsed.
    /// </summary>
    public static readonly DependencyProperty CollapsedMinWidthProperty = DependencyProperty.RegisterAttached("InitialMinWidth", typeof(double), typeof(CustomExpander), new PropertyMetadata((double)0));
    /// <summary>
    /// A dependency property for storing a FrameworkElement that we should resize when the expander state changes.
    /// Its width is adjusted by the difference between the expanded and collapsed column widths.
    /// </summary>
    public static readonly DependencyProperty TargetElementProperty = DependencyProperty.RegisterAttached("ResizableElement", typeof(FrameworkElement), typeof(CustomExpander), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ResizableElementPropertyChanged)));
    /// <summary>
    /// Attaches the expanded and collapsed handlers once a ColumnDefinition is set.
    /// </summary>
    private static void ColumnDefinitionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var expander = (Expander)d;
      if (e.NewValue != null)
      {
        expander.AddHandler(Expander.ExpandedEvent, new RoutedEventHandler(Expanded));
        expander.AddHandler(Expander.CollapsedEvent, new RoutedEventHandler(Collapsed));
      }
    }

    public static ColumnDefinition GetColumnDefinition(DependencyObject o)
    {
      return ((ColumnDefinition)(o.GetValue(ColumnDefinitionProperty)));
    }

    public static void SetColumnDefinition(DependencyObject o, ColumnDefinition value)
    {
      o.SetValue(ColumnDefinitionProperty, value);
    }

    public static FrameworkElement GetTargetElement(DependencyObject o)
    {
      return (FrameworkElement)(o.GetValue(TargetElementProperty));
    }

    public static void SetTargetElement(DependencyObject o, FrameworkElement value)
    {
      o.SetValue(TargetElementProperty, value);
    }

    private static void ResizableElementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }


    public static double GetCollapsedMinWidth(DependencyObject o)
    {
      return (double)o.GetValue(CollapsedMinWidthProperty);
    }

    public static void SetCollapsedMinWidth(DependencyObject o, double value)
    {
      o.SetValue(CollapsedMinWidthProperty, value);
    }

    private static void Expanded(object sender, RoutedEventArgs e)
    {
      var current = GetColumnDefinition((DependencyObject)sender);
      var resizableElement = GetTargetElement((DependencyObject)sender);
      current.MinWidth = GetMinWidth((DependencyObject)sender);
      resizableElement.Width = resizableElement.Width + (GetActualWidth((DependencyObject)sender) - current.ActualWidth);
      current.Width = new GridLength(GetActualWidth((DependencyObject)sender));
    }

    private static void Collapsed(object sender, RoutedEventArgs e)
    {
      var current = GetColumnDefinition((DependencyObject)sender);
      var resizableElement = GetTargetElement((DependencyObject)sender);
      SetActualWidth((DependencyObject)sender, current.ActualWidth);
      SetActualMinWidth((DependencyObject)sender, current.MinWidth);
      SetActualWidthGridUnitType((DependencyObject)sender, current.Width.GridUnitType);
      current.Width = GridLength.Auto;
      current.MinWidth = GetCollapsedMinWidth((DependencyObject)sender);
      resizableElement.Width = Math.Max(resizableElement.Width - GetActualWidth((DependencyObject)sender) + current.MinWidth, 0);
    }

    #region Actual Dimension Properties

    /// <summary>
    /// Returns the ActualWidth of an Expander
    /// </summary>
    /// <param name="d">This dependency property can only be retrieved on an expander</param>
    /// <returns>The width of the ColumnDefinition that was stored when the expander was last collapsed.</returns>
    public static double GetActualWidth(DependencyObject d)
    {
      if (d == null)
      {
        throw new ArgumentNullException("d");
      }

      return ((double)d.GetValue(ActualWidthProperty));
    }

    /// <summary>
    /// Sets the Expander.ActualWidth property.
    /// </summary>
    private static void SetActualWidth(DependencyObject d, double value)
    {
      if (d == null)
      {
        throw new ArgumentNullException("d");
      }
      d.SetValue(ActualWidthPropertyKey, value);
    }

    /// <summary>
    /// Returns the ActualMinWidth of an Expander
    /// </summary>
    /// <param name="d">This dependency property can only be retrieved on an expander
    /// </param>
    /// <returns>The MinWidth of the ColumnDefinition that was stored when the expander was last collapsed.</returns>
    public static double GetMinWidth(DependencyObject d)
    {
      if (d == null)
      {
        throw new ArgumentNullException("d");
      }

      return ((double)d.GetValue(MinWidthProperty));
    }

    /// <summary>
    /// Sets the Expander.ActualMinWidth property.
    /// </summary>
    private static void SetActualMinWidth(DependencyObject d, double value)
    {
      if (d == null)
      {
        throw new ArgumentNullException("d");
      }
      d.SetValue(ActualMinWidthPropertyKey, value);
    }

    /// <summary>
    /// AttachedPropertyKey for the GridUnitType of an Expander. Classes can bind to the readonly dependency property.
    /// </summary>
    private static readonly DependencyPropertyKey ActualWidthGridUnitTypePropertyKey = DependencyProperty.RegisterAttachedReadOnly("ActualWidthGridUnitType", typeof(GridUnitType), typeof(CustomExpander), new FrameworkPropertyMetadata(GridUnitType.Auto));

    /// <summary>
    /// Returns the GridUnitType of the column width recorded when the expander was last collapsed.
    /// </summary>
    /// <param name="d">This dependency property can only be retrieved on an expander</param>
    /// <returns>The last recorded GridUnitType of the ColumnDefinition.Width of the expander.</returns>
    public static GridUnitType GetWidthUnitType(DependencyObject d)
    {
      if (d == null)
      {
        throw new ArgumentNullException("d");
      }

      return ((GridUnitType)d.GetValue(WidthUnitTypeProperty));
    }

    /// <summary>
    /// Sets the Expander.ActualWidthGridUnitType property.
    /// </summary>
    private static void SetActualWidthGridUnitType(DependencyObject d, GridUnitType value)
    {
      if (d == null)
      {
        throw new ArgumentNullException("d");
      }
      d.SetValue(ActualWidthGridUnitTypePropertyKey, value);
    }
    #endregion

    /// <summary>
    /// Identifies the GridUnitType dependency property
    /// </summary>
    public static readonly DependencyProperty WidthUnitTypeProperty = ActualWidthGridUnitTypePropertyKey.DependencyProperty;
    /// <summary>
    /// Identifies a dependency property that holds the ActualWidth of an Expander Control.
    /// </summary>
    public static readonly DependencyProperty ActualWidthProperty = ActualWidthPropertyKey.DependencyProperty;
    /// <summary>
    /// Identifies a dependency property that holds the MinWidth of an Expander Control.
    /// </summary>
    public static readonly DependencyProperty MinWidthProperty = ActualMinWidthPropertyKey.DependencyProperty;
  }
}
