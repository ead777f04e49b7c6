using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
  // <summary>
  // Provides attached properties to implement Drag'n'Drop operations.
  // </summary>
  public static class DragAndDropService
  {
    /// <summary>
    /// The point where a mouse button was pressed.
    /// </summary>
    private static Point? mouseDownPos;

    /// <summary>
    /// The target under the mouse pointer.
    /// </summary>
    private static DependencyObject mouseDownTarget;

    /// <summary>
    /// The original drag source
    /// </summary>
    private static DependencyObject initiator;

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetActivateOnDrag"/> and <see cref="SetActivateOnDrag"/>.
    // </summary>
    public static readonly DependencyProperty ActivateOnDragProperty =
      DependencyProperty.RegisterAttached("ActivateOnDrag", typeof (bool), typeof (DragAndDropService),
        new FrameworkPropertyMetadata(false));

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetBringIntoViewOnDrag"/> and <see cref="SetBringIntoViewOnDrag"/>.
    // </summary>
    public static readonly DependencyProperty BringIntoViewOnDragProperty =
      DependencyProperty.RegisterAttached("BringIntoViewOnDrag", typeof (bool), typeof (DragAndDropService),
        new FrameworkPropertyMetadata(false));

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetDragOverStatus"/> and <see cref="SetDragOverStatus"/>.
    // </summary>
    public static readonly DependencyProperty DragOverStatusProperty =
      DependencyProperty.RegisterAttached("DragOverStatus", typeof (DragDropEffects), typeof (DragAndDropService),
        new FrameworkPropertyMetadata(DragDropEffects.None));

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetDragSource"/> and <see cref="SetDragSource"/>.
    // </summary>
    public static readonly DependencyProperty DragSourceProperty =
      DependencyProperty.RegisterAttached("DragSource", typeof (IDragSource), typeof (DragAndDropService),
        new FrameworkPropertyMetadata((object) null, OnAttachDragSource));

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetDropContextMenues"/> and <see cref="SetDropContextMenues"/>.
    // </summary>
    public static readonly DependencyProperty DropContextMenuesProperty =
      DependencyProperty.RegisterAttached("DropContextMenues", typeof (MenuCollection), typeof (DragAndDropService),
        new PropertyMetadata(null));

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetDragStatus"/> and <see cref="SetDragStatus"/>.
    // </summary>
    public static readonly DependencyProperty DragStatusProperty =
      DependencyProperty.RegisterAttached("DragStatus", typeof (DragDropEffects), typeof (DragAndDropService),
        new FrameworkPropertyMetadata(DragDropEffects.None));

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetDropTarget"/> and <see cref="SetDropTarget"/>.
    // </summary>
    public static readonly DependencyProperty DropTargetProperty =
      DependencyProperty.RegisterAttached("DropTarget", typeof (IDropTarget), typeof (DragAndDropService),
        new FrameworkPropertyMetadata((object) null, OnAttachDropTarget));

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetAdornerManager"/> and <see cref="SetAdornerManager"/>.
    // </summary>
    public static readonly DependencyProperty AdornerManagerProperty =
      DependencyProperty.RegisterAttached("AdornerManager", typeof (ListBoxAdornerManager), typeof (DragAndDropService),
        new PropertyMetadata(null));

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetIsDragged"/> and <see cref="SetIsDragged"/>.
    // </summary>
    public static readonly DependencyProperty IsDraggedProperty =
      DependencyProperty.RegisterAttached("IsDragged", typeof (bool), typeof (DragAndDropService),
        new FrameworkPropertyMetadata(false));

    private static readonly TimeSpan StartDragScrollTimeSpan = TimeSpan.FromMilliseconds((double) 75);
    private static readonly TimeSpan DragScrollTimeSpan = TimeSpan.FromMilliseconds((double) 25);

    // <summary>
    // <see cref="DependencyProperty"/> for the attached property accessed by the 
    // <see cref="GetEnableAutoScroll"/> and <see cref="SetEnableAutoScroll"/>.
    // </summary>
    public static readonly DependencyProperty EnableAutoScrollProperty =
      DependencyProperty.RegisterAttached("EnableAutoScroll", typeof (bool), typeof (DragAndDropService),
        new FrameworkPropertyMetadata(false, OnAttachEnableAutoScroll));

    private static readonly DependencyProperty AutoScrollDataProperty =
      DependencyProperty.RegisterAttached("AutoScrollData", typeof (AutoScroller), typeof (DragAndDropService),
        new FrameworkPropertyMetadata(null, OnAttachAutoScrollData));

    // <summary>
    // Identifies the <see cref="ShowInsertAdornerProperty"/> attached property.
    // </summary>
    public static readonly DependencyProperty ShowInsertAdornerProperty =
      DependencyProperty.RegisterAttached("ShowInsertAdorner", typeof (bool), typeof (DragAndDropService),
        new PropertyMetadata(false));

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [AttachedPropertyBrowsableForType(typeof (UIElement))]
    public static bool GetActivateOnDrag(DependencyObject element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (bool) element.GetValue(ActivateOnDragProperty);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public static void SetActivateOnDrag(DependencyObject element, bool value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(ActivateOnDragProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [AttachedPropertyBrowsableForType(typeof (FrameworkElement))]
    public static bool GetBringIntoViewOnDrag(DependencyObject element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (bool) element.GetValue(BringIntoViewOnDragProperty);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public static void SetBringIntoViewOnDrag(DependencyObject element, bool value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(BringIntoViewOnDragProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [AttachedPropertyBrowsableForType(typeof (UIElement))]
    public static DragDropEffects GetDragOverStatus(DependencyObject element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (DragDropEffects) element.GetValue(DragOverStatusProperty);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public static void SetDragOverStatus(DependencyObject element, DragDropEffects value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(DragOverStatusProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [AttachedPropertyBrowsableForType(typeof (UIElement))]
    public static IDragSource GetDragSource(DependencyObject element)
    {
      if (element == null)
      {
        return null;
      }

      return (IDragSource) element.GetValue(DragSourceProperty);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public static void SetDragSource(DependencyObject element, IDragSource value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(DragSourceProperty, value);
    }

    private static void OnAttachDragSource(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      UIElement element = (UIElement) d;

      if (e.NewValue != null)
      {
        OnAttachedDragSource(element);
      }
      else
      {
        OnDetachDragSource(element);
      }
    }

    public static MenuCollection GetDropContextMenues(DependencyObject obj)
    {
      return (MenuCollection) obj.GetValue(DropContextMenuesProperty);
    }

    public static void SetDropContextMenues(DependencyObject obj, MenuCollection value)
    {
      obj.SetValue(DropContextMenuesProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [AttachedPropertyBrowsableForType(typeof (UIElement))]
    public static DragDropEffects GetDragStatus(DependencyObject element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (DragDropEffects) element.GetValue(DragStatusProperty);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public static void SetDragStatus(DependencyObject element, DragDropEffects value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(DragStatusProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [AttachedPropertyBrowsableForType(typeof (UIElement))]
    public static IDropTarget GetDropTarget(DependencyObject element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (IDropTarget) element.GetValue(DropTargetProperty);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public static void SetDropTarget(DependencyObject element, IDropTarget value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(DropTargetProperty, value);
    }

    private static void OnAttachDropTarget(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      UIElement element = (UIElement) d;

      if (e.NewValue != null)
      {
        OnAttachedDropTarget(element);
      }
      else
      {
        OnDetachDropTarget(element);
      }
    }

    public static ListBoxAdornerManager GetAdornerManager(DependencyObject obj)
    {
      return (ListBoxAdornerManager) obj.GetValue(AdornerManagerProperty);
    }

    public static void SetAdornerManager(DependencyObject obj, ListBoxAdornerManager value)
    {
      obj.SetValue(AdornerManagerProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [AttachedPropertyBrowsableForType(typeof (UIElement))]
    public static bool GetIsDragged(DependencyObject element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (bool) element.GetValue(IsDraggedProperty);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public static void SetIsDragged(DependencyObject element, bool value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(IsDraggedProperty, value);
    }

    public static bool GetEnableAutoScroll(UIElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (bool) element.GetValue(EnableAutoScrollProperty);
    }

    public static void SetEnableAutoScroll(UIElement element, bool value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(EnableAutoScrollProperty, value);
    }

    private static void OnAttachEnableAutoScroll(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      UIElement element = d as UIElement;

      if (element != null)
      {
        SetAutoScrollData(element, (bool)e.NewValue ? new AutoScroller(element) : null);
      }
    }

    private static AutoScroller GetAutoScrollData(UIElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      return (AutoScroller)element.GetValue(AutoScrollDataProperty);
    }

    private static void SetAutoScrollData(UIElement element, AutoScroller value)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      element.SetValue(AutoScrollDataProperty, value);
    }

    private static void OnAttachAutoScrollData(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      IDisposable oldValue = e.OldValue as IDisposable;

      if (oldValue != null)
      {
        oldValue.Dispose();
      }
    }

    // <summary>
    // Searches the visual children of an element, depth first, for the first one of the given type.
    // </summary>
    private static T FindVisualDescendant<T>(this DependencyObject element) where T : class
    {
      if (element == null)
      {
        return null;
      }

      T result = null;

      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(element, i);

        if (child == null)
        {
          continue;
        }

        result = child as T;

        if (result != null)
        {
          return result;
        }

        result = FindVisualDescendant<T>(child);

        if (result != null)
        {
          return result;
        }
      }

      return result;
    }

    private static TAncestorType FindAncestor<TAncestorType>(this Visual obj) where TAncestorType : DependencyObject
    {
      return FindAncestor<TAncestorType, DependencyObject>(obj, GetParent);
    }

    private static TAncestorType FindAncestor<TAncestorType, TElementType>(this TElementType obj, Func<TElementType, TElementType> parentEvaluator) where TAncestorType : class
    {
      return FindAncestor(obj, parentEvaluator, ancestor => ancestor is TAncestorType) as TAncestorType;
    }

    private static object FindAncestor<TElementType>(this TElementType obj, Func<TElementType, TElementType> parentEvaluator, Func<TElementType, bool> ancestorSelector)
    {
      TElementType current = parentEvaluator(obj);

      while (current != null)
      {
        if (ancestorSelector(current))
        {
          return current;
        }

        current = parentEvaluator(current);
      }

      return null;
    }

    // <summary>
    // Gets the visual parent of an element, falling back to its logical parent.
    // </summary>
    private static DependencyObject GetParent(this DependencyObject element)
    {
      if (element == null)
      {
        return null;
      }

      if (element is Visual)
      {
        return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
      }

      return LogicalTreeHelper.GetParent(element);
    }

    private static DependencyObject FindCommonAncestor(this DependencyObject first, DependencyObject second)
    {
      return FindCommonAncestor<DependencyObject>(first, second, GetParent);
    }

    private static T FindCommonAncestor<T>(this T first, T second, Func<T, T> parentEvaluator) where T : DependencyObject
    {
      if (first == null || second == null)
      {
        return default(T);
      }

      HashSet<T> ancestors = new HashSet<T>();

      for (first = parentEvaluator(first); first != null; first = parentEvaluator(first))
      {
        ancestors.Add(first);
      }

      for (second = parentEvaluator(second); second != null; second = parentEvaluator(second))
      {
        if (ancestors.Contains(second))
        {
          return second;
        }
      }

      return default(T);
    }

    public static bool GetShowInsertAdorner(DependencyObject obj)
    {
      return (bool) obj.GetValue(ShowInsertAdornerProperty);
    }

    public static void SetShowInsertAdorner(DependencyObject obj, bool value)
    {
      obj.SetValue(ShowInsertAdornerProperty, value);
    }

    // <summary>
    // Picks the first non-null dragged value, preferring a non-string value over a string one.
    // </summary>
    public static object GetBestDraggedDataObject(DragEventArgs e)
    {
      DraggedData draggedData = GetDraggedData(e);
      object best = null;

      foreach (KeyValuePair<string, object> pair in ((IDraggedData) draggedData).Values)
      {
        object value = pair.Value;

        if (value == null)
        {
          continue;
        }

        if (best == null)
        {
          best = value;
          continue;
        }

        if (best is string && !(value is string))
        {
          best = value;
          break;
        }
      }

      return best;
    }

    private class AutoScroller : IDisposable
    {
      private readonly UIElement _parent;
      private ScrollContentPresenter _scrollContent;
      private DispatcherTimer _timer;
      private ScrollDirection _direction;

      public AutoScroller(UIElement parent)
      {
        _parent = parent;
        Init();
      }

      private ScrollDirection Direction
      {
        get { return _direction; }
        set
        {
          if (_direction != value)
          {
            _direction = value;

            TimerStop();

            if (_direction != ScrollDirection.None)
            {
              TimerStart();
            }
          }
        }
      }

      public void Dispose()
      {
        Uninit();
      }

      private void Init()
      {
        _parent.PreviewDragOver += OnParentPreviewDragOver;
        _parent.AddHandler(DragDropStateManager.IsDragDropOverChangedEvent, new RoutedEventHandler(OnIsDragDropOverChanged));
      }

      private void Uninit()
      {
        _parent.PreviewDragOver -= OnParentPreviewDragOver;
        _parent.RemoveHandler(DragDropStateManager.IsDragDropOverChangedEvent, new RoutedEventHandler(OnIsDragDropOverChanged));
      }

      private void OnParentPreviewDragOver(object sender, DragEventArgs e)
      {
        if (_scrollContent != null)
        {
          Direction = CalculateDirection(_scrollContent, e.GetPosition(_scrollContent));
        }
      }

      private void OnIsDragDropOverChanged(object sender, RoutedEventArgs e)
      {
        bool value = DragDropStateManager.GetIsDragDropOver(_parent);

        if (value)
        {
          _scrollContent = FindScrollContent(_parent);
          return;
        }

        _scrollContent = null;

        Direction = ScrollDirection.None;
      }

      private void TimerStop()
      {
        if (_timer != null)
        {
          _timer.Stop();
        }

        _timer = null;
      }

      private void TimerStart()
      {
        TimerStop();

        DispatcherTimer timer = new DispatcherTimer(StartDragScrollTimeSpan, DispatcherPriority.Input, OnStartTimerTick, _parent.Dispatcher);

        _timer = timer;
        timer.Start();
      }

      private void OnStartTimerTick(object sender, EventArgs e)
      {
        TimerStop();

        DispatcherTimer timer = new DispatcherTimer(DragScrollTimeSpan, DispatcherPriority.Input, OnScrollTimerTick, _parent.Dispatcher);

        _timer = timer;
        timer.Start();
      }

      private void OnScrollTimerTick(object sender, EventArgs e)
      {
        ScrollViewer scrollOwner = FindScrollViewer(_scrollContent);

        if (scrollOwner == null)
        {
          return;
        }

        switch (Direction)
        {
          case ScrollDirection.Left:
            scrollOwner.LineLeft();
            break;
          case ScrollDirection.Right:
            scrollOwner.LineRight();
            break;
          case ScrollDirection.Up:
            scrollOwner.LineUp();
            break;
          case ScrollDirection.Down:
            scrollOwner.LineDown();
            break;
        }
      }

      private static ScrollContentPresenter FindScrollContent(UIElement element)
      {
        ScrollContentPresenter result = element as ScrollContentPresenter;

        if (result == null)
        {
          result = FindVisualDescendant<ScrollContentPresenter>(element);
        }

        return result;
      }

      private static ScrollViewer FindScrollViewer(ScrollContentPresenter scrollContent)
      {
        ScrollViewer result = scrollContent.ScrollOwner;

        if (result == null)
        {
          result = FindAncestor<ScrollViewer>(scrollContent);
        }

        return result;
      }

      private static ScrollDirection CalculateDirection(ScrollContentPresenter scrollContent, Point position)
      {
        double _x = 0;
        double _y = 0;
        double width = scrollContent.ActualWidth;
        double height = scrollContent.ActualHeight;
        Rect bounds = new Rect(_x, _y, width, height);

        if (bounds.Contains(position))
        {
          const double delta = 20;

          if (position.Y <= delta)
          {
            return ScrollDirection.Up;
          }

          if (position.Y >= bounds.Height - delta)
          {
            return ScrollDirection.Down;
          }

          if (position.X <= delta)
          {
            return ScrollDirection.Left;
          }

          if (position.X >= bounds.Width - delta)
          {
            return ScrollDirection.Right;
          }
        }

        return ScrollDirection.None;
      }

      internal enum ScrollDirection
      {
        None,
        Left,
        Right,
        Up,
        Down
      }
    }

    public static class DragDropStateManager
    {
      // <summary>
      // <see cref="RoutedEvent"/> for the attached event fired when <see cref="IsDragDropOverProperty"/> changes.
      // </summary>
      public static readonly RoutedEvent IsDragDropOverChangedEvent =
        EventManager.RegisterRoutedEvent("IsDragDropOverChanged", RoutingStrategy.Direct, typeof (RoutedEventHandler),
          typeof (DragDropStateManager));

      /// <summary>
      /// <see cref="DependencyPropertyKey"/> used to register the dependency property <see cref="IsDragDropOverProperty"/>.
      /// </summary>
      private static readonly DependencyPropertyKey IsDragDropOverPropertyKey =
        DependencyProperty.RegisterAttachedReadOnly("IsDragDropOver", typeof (bool), typeof (DragDropStateManager),
          new FrameworkPropertyMetadata(false));

      // <summary>
      // <see cref="DependencyProperty"/> for the attached property accessed by the 
      // <see cref="GetIsDragDropOver"/> accessor.
      // </summary>
      public static readonly DependencyProperty IsDragDropOverProperty = IsDragDropOverPropertyKey.DependencyProperty;

      /// <summary>
      /// Gets the value of <see cref="IsDragDropOverProperty"/> associated with a specified element.
      /// </summary>
      public static bool GetIsDragDropOver(DependencyObject element)
      {
        if (element == null)
        {
          throw new ArgumentNullException("element");
        }

        return (bool) element.GetValue(IsDragDropOverProperty);
      }

      private static void SetIsDragDropOver(DependencyObject element, bool value)
      {
        if (element == null)
        {
          throw new ArgumentNullException("element");
        }

        element.SetValue(IsDragDropOverPropertyKey, value);
      }

      /// <summary>
      /// <see cref="DependencyPropertyKey"/> used to register the dependency property <see cref="IsDragDropDirectlyOverProperty"/>.
      /// </summary>
      private static readonly DependencyPropertyKey IsDragDropDirectlyOverPropertyKey =
        DependencyProperty.RegisterAttachedReadOnly("IsDragDropDirectlyOver", typeof (bool), typeof (DragDropStateManager),
          new FrameworkPropertyMetadata(false));

      // <summary>
      // <see cref="DependencyProperty"/> for the attached property accessed by the 
      // <see cref="GetIsDragDropDirectlyOver"/> accessor.
      // </summary>
      public static readonly DependencyProperty IsDragDropDirectlyOverProperty = IsDragDropDirectlyOverPropertyKey.DependencyProperty;

      /// <summary>
      /// Gets the value of <see cref="IsDragDropDirectlyOverProperty"/> associated with a specified element.
      /// </summary>
      public static bool GetIsDragDropDirectlyOver(DependencyObject element)
      {
        if (element == null)
        {
          throw new ArgumentNullException("element");
        }

        return (bool) element.GetValue(IsDragDropDirectlyOverProperty);
      }

      private static void SetIsDragDropDirectlyOver(DependencyObject element, bool value)
      {
        if (element == null)
        {
          throw new ArgumentNullException("element");
        }

        element.SetValue(IsDragDropDirectlyOverPropertyKey, value);
      }

      private static DependencyObject currentElement;
      private static DispatcherOperation resetIsDragDropDirectlyOverOperation;

      static DragDropStateManager()
      {
        EventManager.RegisterClassHandler(typeof (ContentElement), DragDrop.PreviewDragEnterEvent,
          new DragEventHandler(OnPreviewDragEnter));
        EventManager.RegisterClassHandler(typeof (ContentElement), DragDrop.PreviewDragLeaveEvent,
          new DragEventHandler(OnPreviewDragLeave));
        EventManager.RegisterClassHandler(typeof (ContentElement), DragDrop.PreviewDropEvent,
          new DragEventHandler(OnPreviewDrop));
        EventManager.RegisterClassHandler(typeof (UIElement), DragDrop.PreviewDragEnterEvent,
          new DragEventHandler(OnPreviewDragEnter));
        EventManager.RegisterClassHandler(typeof (UIElement), DragDrop.PreviewDragLeaveEvent,
          new DragEventHandler(OnPreviewDragLeave));
        EventManager.RegisterClassHandler(typeof (UIElement), DragDrop.PreviewDropEvent,
          new DragEventHandler(OnPreviewDrop));
      }

      private static void OnPreviewDragEnter(object sender, DragEventArgs e)
      {
        if (!ReferenceEquals(sender, e.OriginalSource))
        {
          return;
        }

        DependencyObject element = (DependencyObject) e.OriginalSource;

        SetIsDragDropDirectlyOver(element);

        if (resetIsDragDropDirectlyOverOperation == null)
        {
          return;
        }

        resetIsDragDropDirectlyOverOperation.Abort();

        resetIsDragDropDirectlyOverOperation = null;
      }

      private static void OnPreviewDragLeave(object sender, DragEventArgs e)
      {
        if (!ReferenceEquals(sender, e.OriginalSource))
        {
          return;
        }

        if (resetIsDragDropDirectlyOverOperation != null)
        {
          return;
        }

        Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        resetIsDragDropDirectlyOverOperation =
          dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => SetIsDragDropDirectlyOver(null)));
      }

      private static void OnPreviewDrop(object sender, DragEventArgs e)
      {
        if (!ReferenceEquals(sender, e.OriginalSource))
        {
          return;
        }

        SetIsDragDropDirectlyOver(null);
      }

      private static void SetIsDragDropDirectlyOver(DependencyObject element)
      {
        if (ReferenceEquals(element, currentElement))
        {
          return;
        }

        DependencyObject commonAncestor = null;

        if (currentElement != null && element != null)
        {
          commonAncestor = FindCommonAncestor(currentElement, element);
        }

        SetIsDragDropOver(currentElement, commonAncestor, false);

        currentElement = element;

        SetIsDragDropOver(currentElement, commonAncestor, true);
      }

      private static void SetIsDragDropOver(DependencyObject element, DependencyObject ancestor, bool value)
      {
        if (element == null)
        {
          return;
        }

        SetIsDragDropDirectlyOver(element, value);

        while (element != null && element != ancestor)
        {
          SetIsDragDropOver(element, value);

          IInputElement inputElement = element as IInputElement;

          if (inputElement != null)
          {
            inputElement.RaiseEvent(new RoutedEventArgs(IsDragDropOverChangedEvent));
          }

          element = GetParent(element);
        }
      }
    }

    // <summary>
    // Obtains the <see cref="IDraggedData"/> associated to the current drag operation.
    // </summary>
    // <param name="e">The <see cref="DragEventArgs"/> containing information about the event.</param>
    // <returns>The <see cref="IDraggedData"/> associated to the current drag operation.</returns>
    private static DraggedData GetDraggedData(DragEventArgs e)
    {
      var result = new DraggedData();
      foreach (var format in e.Data.GetFormats(false))
        try
        {
          result.Values[format] = e.Data.GetData(format);
        }
        catch (Exception ex)
        {
          result.Values[format] = null;
          result.Exceptions[format] = ex;
        }

      return result;
    }

    // <summary>
    // Called when the associated object receives a drag enter notification.
    // </summary>
    // <param name="sender">The object on which the drop target has been attached.</param>
    // <param name="e">EventArgs containing data about the drop operation.</param>
    private static void OnDragEnter(object sender, DragEventArgs e)
    {
      // mark the event as handled
      e.Handled = true;

      // get the objects involved in the operation
      DependencyObject obj = (DependencyObject)sender;

      // get the ListBoxAdornerManager
      ListBoxAdornerManager manager = GetAdornerManager(obj);

      if (manager == null)
      {
        // set up a new ListBoxAdornerManager
        manager = new ListBoxAdornerManager(AdornerLayer.GetAdornerLayer(sender as Visual));
        SetAdornerManager(obj, manager);
      }
    }

    // <summary>
    // Called when the associated object receives a drag leave notification.
    // </summary>
    // <param name="sender">The object on which the drop target has been attached.</param>
    // <param name="e">EventArgs containing data about the drop operation.</param>
    private static void OnDragLeave(object sender, DragEventArgs e)
    {
      DependencyObject obj = (DependencyObject) sender;

      // clear the drag over status
      SetDragOverStatus(obj, DragDropEffects.None);

      // remove the insert adorner
      ListBoxAdornerManager manager = GetAdornerManager(obj);

      if (manager != null)
      {
        manager.RemoveAdorner();
      }

      // indicate that the event was handled
      e.Handled = true;
    }

    // <summary>
    // Called when the associated object receives a drag over notification.
    // </summary>
    // <param name="sender">The object on which the drop target has been attached.</param>
    // <param name="e">EventArgs containing data about the drop operation.</param>
    private static void OnDragOver(object sender, DragEventArgs e)
    {
      // get the objects involved in the operation
      DependencyObject obj = (DependencyObject) sender;

      // determine the drop effects
      IDropTarget dropHandler = GetDropTarget(obj);
      DraggedData draggedData = GetDraggedData(e);
      DragDropEffects dropEffects = dropHandler.GetDropEffects(draggedData);

      e.Effects = dropEffects;

      // report the effects to the drag source and the target
      if (initiator != null)
      {
        SetDragStatus(initiator, dropEffects);
      }

      SetDragOverStatus(obj, dropEffects);

      // indicate that the event was handled
      e.Handled = true;

      if (GetShowInsertAdorner(obj))
      {
        ListBoxAdornerManager manager = GetAdornerManager(obj);

        if (manager != null)
        {
          IInputElement inputElement = sender as IInputElement;
          FrameworkElement frameworkElement = sender as FrameworkElement;

          if (inputElement != null && frameworkElement != null)
          {
            Point position = e.GetPosition(inputElement);

            // skip the edges of the element
            if (Math.Abs(position.Y - frameworkElement.ActualHeight) > 5 && position.Y > 5)
            {
              while (obj != null && GetDropTarget(obj) == null)
              {
                obj = VisualTreeHelper.GetParent(obj);
              }

              if (obj == null || GetDropTarget(obj) == null)
              {
                return;
              }

              bool upperHalf = global::IxdaVan.HitTestHelpers.IsInUpperHalf(obj as UIElement, e.GetPosition(obj as IInputElement));
              manager.UpdateAdorner(obj as UIElement, upperHalf);
            }
          }
        }
      }

      if (GetActivateOnDrag(obj))
      {
        Window window = Window.GetWindow(obj);

        if (window != null && !window.IsActive)
        {
          window.Activate();
        }
      }

      if (GetBringIntoViewOnDrag(obj))
      {
        FrameworkElement frameworkElement = obj as FrameworkElement;

        if (frameworkElement != null)
        {
          frameworkElement.BringIntoView();
        }
      }
    }

    // <summary>
    // Called when the associated object receives a drop notification.
    // </summary>
    // <param name="sender">The object on which the drop target has been attached.</param>
    // <param name="e">EventArgs containing data about the drop operation.</param>
    private static void OnDrop(object sender, DragEventArgs e)
    {
      // get the objects involved in the operation
      DependencyObject obj = (DependencyObject) sender;
      DraggedData draggedData = GetDraggedData(e);
      
      // get the drop handler
      IDropTarget dropHandler = GetDropTarget(obj);

      // get the manager
      ListBoxAdornerManager manager = GetAdornerManager(obj);

      if (manager != null)
      {
        manager.RemoveAdorner();
      }

      // flag the event as being handled
      e.Handled = true;

      // get the context menu
      ContextMenu menu = null;

      // get the drop context menues
      var contextMenues = GetDropContextMenues(obj);

      if (contextMenues != null)
      {
        var menuName = dropHandler.GetDropMenuName(draggedData);

        if (!string.IsNullOrEmpty(menuName))
          menu = contextMenues.FirstOrDefault(m => m.Name == menuName);
      }
      
      // check for valid menu
      if (menu != null)
      {
        // set up the menu
        if (obj is UIElement)
        {
          menu.DataContext = new DragAndDropData(draggedData, (UIElement)obj);
          menu.PlacementTarget = obj.TryFindParent<Window>() ?? (UIElement)obj;
          menu.IsOpen = true;

          ResetDragDropState(initiator);
          return;
        }
      }

      // determine the drop position
      bool upperHalf = global::IxdaVan.HitTestHelpers.IsInUpperHalf(obj as UIElement, e.GetPosition(obj as IInputElement));

      // determine the drop operation
      ControlDroping controlKeys = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) ? ControlDroping.Copy : ControlDroping.Move;

      // fire the drop event
      dropHandler.Drop(draggedData, controlKeys, upperHalf);

      // clear the drag over status
      SetDragOverStatus(obj, DragDropEffects.None);

      // reset the drag state of the source control
      ResetDragDropState(initiator);
    }

    // <summary>
    // Called when the associated object has detached drop support.
    // </summary>
    // <param name="element">The element that was a drop target.</param>
    private static void OnDetachDropTarget(UIElement element)
    {
      element.DragOver -= OnDragOver;
      element.DragEnter -= OnDragEnter;
      element.DragLeave -= OnDragLeave;
      element.Drop -= OnDrop;
      element.AllowDrop = false;
    }

    // <summary>
    // Called when the associated object has attached drop support.
    // </summary>
    // <param name="element">The element that becomes a drop target.</param>
    private static void OnAttachedDropTarget(UIElement element)
    {
      element.DragOver += OnDragOver;
      element.DragEnter += OnDragEnter;
      element.DragLeave += OnDragLeave;
      element.Drop += OnDrop;
      element.AllowDrop = true;
      global::IxdaVan.ElementExtensions.RunUntilUnloaded(element, () => OnDetachDropTarget(element));
    }

    // <summary>
    // Called when the associated object has attached drag support.
    // </summary>
    // <param name="element">The element that becomes a drag source.</param>
    private static void OnAttachedDragSource(UIElement element)
    {
      element.PreviewMouseMove += new MouseEventHandler(OnPreviewMouseMove);
      element.PreviewMouseUp += new MouseButtonEventHandler(OnPreviewMouseUp);
      element.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
      element.QueryContinueDrag += new QueryContinueDragEventHandler(OnQueryContinueDrag);
      global::IxdaVan.ElementExtensions.RunUntilUnloaded(element, () => OnDetachDragSource(element));
    }

    // <summary>
    // Called when the associated object has detached drag support.
    // </summary>
    // <param name="element">The element that was a drag source.</param>
    private static void OnDetachDragSource(UIElement element)
    {
      element.PreviewMouseMove -= new MouseEventHandler(OnPreviewMouseMove);
      element.PreviewMouseUp -= new MouseButtonEventHandler(OnPreviewMouseUp);
      element.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
      element.QueryContinueDrag -= new QueryContinueDragEventHandler(OnQueryContinueDrag);
    }

    // <summary>
    // Called when a drag operation continues.
    // </summary>
    // <param name="sender">Source object (MouseDown).</param>
    // <param name="e">EventArgs containing data about the mouse operation.</param>
    private static void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
      int mouseButtonState = (int)(e.KeyStates & DragDropKeyStates.LeftMouseButton);
      
      if (mouseButtonState == 0)
      {
        DependencyObject element = sender as DependencyObject;

        if (!(sender is DependencyObject))
        {
          element = initiator;
        }

        ResetDragDropState(element);
      }
    }

    // <summary>
    // Called when a drag operation is given feedback.
    // </summary>
    // <param name="sender">Source object (MouseDown).</param>
    // <param name="e">EventArgs containing data about the mouse operation.</param>
    private static void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
    {
      DependencyObject obj = initiator;

      if (obj != null)
      {
        DragDropEffects dragDropEffects = FilterEffects(e.Effects);
        SetDragStatus(initiator, dragDropEffects);
      }
    }

    // <summary>
    // Called when a mouse gets pressed on the associated object.
    // </summary>
    // <param name="sender">Source object (MouseDown).</param>
    // <param name="e">EventArgs containing data about the mouse operation.</param>
    private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // get the mouse down position
        Point mouseDown = e.GetPosition((IInputElement)e.OriginalSource);

        mouseDownPos = ((Visual)e.OriginalSource).PointToScreen(mouseDown);
        mouseDownTarget = e.OriginalSource as DependencyObject;
      }
      catch
      {
        mouseDownPos = null;
        mouseDownTarget = null;
      }
    }

    // <summary>
    // Called when a mouse gets released on the associated object.
    // </summary>
    // <param name="sender">Source object (MouseDown).</param>
    // <param name="e">EventArgs containing data about the mouse operation.</param>
    private static void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      mouseDownPos = null;
      mouseDownTarget = null;

      ResetDragDropState(initiator);
    }

    // <summary>
    // Determines whether the mouse has moved far enough from the press position to start a drag.
    // </summary>
    // <param name="e">EventArgs containing data about the mouse operation.</param>
    private static bool MouseMovedFar(MouseEventArgs e)
    {
      if (!mouseDownPos.HasValue)
      {
        return false;
      }

      Point position;

      try
      {
        // if the directsource is not visible, this will break.
        position = e.GetPosition((IInputElement)e.OriginalSource);
        position = ((Visual)e.OriginalSource).PointToScreen(position);
      }
      catch
      {
        return false;
      }

      Vector vector = mouseDownPos.GetValueOrDefault() - position;

      if (Math.Abs(vector.X) <= SystemParameters.MinimumHorizontalDragDistance)
      {
        return Math.Abs(vector.Y) > SystemParameters.MinimumVerticalDragDistance;
      }

      return true;
    }

    // <summary>
    // Called when the mouse is moved.
    // </summary>
    // <param name="sender">Source object (MouseDown).</param>
    // <param name="e">EventArgs containing data about the mouse operation.</param>
    private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
    {
      if (e.LeftButton != MouseButtonState.Pressed)
      {
        return;
      }

      try
      {
        if (!MouseMovedFar(e))
        {
          return;
        }

        if (mouseDownTarget == null)
        {
          return;
        }

        // walk up from the pressed element to the drag source
        DependencyObject source = mouseDownTarget;
        IDragSource dragSource = null;

        while (source != null && (dragSource = GetDragSource(source)) == null)
        {
          // bail out if the user is trying to do a text-drag with a text-box as source.
          if (source is TextBox)
          {
            return;
          }

          source = VisualTreeHelper.GetParent(source);
        }

        if (source == null || dragSource == null)
        {
          return;
        }

        // get the object data at the requested position
        var data = source.GetValue(FrameworkElement.DataContextProperty);

        // get the valid drag effects for the data object
        var effects = FilterEffects(dragSource.GetDragEffects(data));

        // test for valid drag operation
        if (effects == DragDropEffects.None)
          return;

        // test for items somehow marked as dragged
        if (GetIsDragged(source))
          return;

        // mark the item as being dragged
        DoDrag(source);

        // execute the D&D operation
        DragDrop.DoDragDrop(source, PrepareDataObject(dragSource, data), effects);
      }
      catch
      {
        return;
      }
      finally
      {
        e.Handled = false;
      }
    }

    // <summary>
    // Clears the IsDragged and DragStatus properties.
    // </summary>
    // <param name="element">A dependency object on which to clear the IsDragged property.</param>
    private static void ResetDragDropState(DependencyObject element)
    {
      if (element == null)
      {
        return;
      }

      SetIsDragged(element, false);

      if (initiator != null)
      {
        SetDragStatus(initiator, DragDropEffects.None);
      }

      // clear the initiator
      initiator = null;
    }

    // <summary>
    // Performs drag visual operations.
    // </summary>
    // <param name="element">Dependency object on which to apply the visual operations.</param>
    private static void DoDrag(DependencyObject element)
    {
      // mark the dependency object as being dragged
      SetIsDragged(element, true);

      // remember the source for feedback
      initiator = element;
    }

    // <summary>
    // Prepares the given data object for a drag operation.
    // </summary>
    // <param name="dragSource">The handler for the drag operations.</param>
    // <param name="data">The data that will be dragged.</param>
    // <returns>A prepared data object that can be used with DoDragDrop.</returns>
    private static object PrepareDataObject(IDragSource dragSource, object data)
    {
      IDictionary<string, object> dictionary = dragSource.GetData(data);

      DataObject result = new DataObject();

      if (dictionary != null)
      {
        using (IEnumerator<KeyValuePair<string, object>> enumerator = dictionary.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            KeyValuePair<string, object> current = enumerator.Current;

            IsTypeSerializable(current.Value);

            result.SetData(current.Key, current.Value);
          }
        }
      }

      return result;
    }

    [DebuggerStepThrough]
    private static bool IsTypeSerializable(object value)
    {
      try
      {
        return value.GetType().IsSerializable;
      }
      catch (Exception) { }

      return false;
    }

    // <summary>
    // Filters the specified dragdropeffects.
    // </summary>
    // <param name="effects">The dragdropeffects to filter.</param>
    // <returns>Filtered dragdropeffects.</returns>
    private static DragDropEffects FilterEffects(DragDropEffects effects)
    {
      return effects;
    }
  }
}
