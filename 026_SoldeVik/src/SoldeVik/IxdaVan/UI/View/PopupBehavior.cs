/*
 * A WPF behavior attached to a Popup that governs focus, mouse capture, keys and size. Each time
 * the popup opens, it registers click, key-down and lost-capture handlers plus an outside-press
 * handler. It also remembers which element held mouse capture and can move keyboard focus into the
 * content. On close it removes those handlers and releases capture from the remembered element.
 * Escape can close the popup and refocus Owner, and wheel events can be swallowed. On load it can
 * cap unbounded MaxHeight and MaxWidth at the current screen's size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View {
  internal sealed class PopupBehavior : BaseElementBehavior<Popup> {
    /// <summary>
    /// Holds Mouse.Captured as read when the popup opens; later opens overwrite it. It is restored
    /// as capture in the lost-capture and click handlers and released in Closed.
    /// </summary>
    private IInputElement _capturedElement;

    /// <summary>
    /// Element that gets focus after an Escape close; when it is null, focus is left wherever
    /// closing puts it.
    /// </summary>
    public static readonly DependencyProperty OwnerProperty =
       DependencyProperty.Register(
          nameof(Owner),
          typeof(IInputElement),
          typeof(PopupBehavior),
          new PropertyMetadata(default(IInputElement)));

    public static readonly DependencyProperty CloseByEscapeProperty =
       DependencyProperty.Register(
          nameof(CloseByEscape),
          typeof(bool),
          typeof(PopupBehavior),
          new PropertyMetadata(false));

    public static readonly DependencyProperty FocusOnOpenedProperty =
       DependencyProperty.Register(
          nameof(FocusOnOpened),
          typeof(bool),
          typeof(PopupBehavior),
          new PropertyMetadata(false));

    public static readonly DependencyProperty AutoSetMaxSizeProperty =
       DependencyProperty.Register(
          nameof(AutoSetMaxSize),
          typeof(bool),
          typeof(PopupBehavior),
          new PropertyMetadata(false));

    public static readonly DependencyProperty InterceptMouseWheelWhenOpenedProperty =
       DependencyProperty.Register(
          nameof(InterceptMouseWheelWhenOpened),
          typeof(bool),
          typeof(PopupBehavior),
          new PropertyMetadata(false));

    public IInputElement Owner {
      get { return (IInputElement)GetValue(OwnerProperty); }
      set { SetValue(OwnerProperty, value); }
    }

    public bool CloseByEscape {
      get { return (bool)GetValue(CloseByEscapeProperty); }
      set { SetValue(CloseByEscapeProperty, value); }
    }

    public bool FocusOnOpened {
      get { return (bool)GetValue(FocusOnOpenedProperty); }
      set { SetValue(FocusOnOpenedProperty, value); }
    }

    public bool AutoSetMaxSize {
      get { return (bool)GetValue(AutoSetMaxSizeProperty); }
      set { SetValue(AutoSetMaxSizeProperty, value); }
    }

    public bool InterceptMouseWheelWhenOpened {
      get { return (bool)GetValue(InterceptMouseWheelWhenOpenedProperty); }
      set { SetValue(InterceptMouseWheelWhenOpenedProperty, value); }
    }

    /// <summary>
    /// These handlers stay attached for the behavior's lifetime; the handlers tied to one opening
    /// are added in Opened and removed in Closed.
    /// </summary>
    protected override void OnCustomAttach() {
      AssociatedObject.Loaded += AssociatedObject_Loaded;
      AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
      AssociatedObject.Opened += AssociatedObject_Opened;
      AssociatedObject.Closed += AssociatedObject_Closed;
      AssociatedObject.MouseWheel += AssociatedObject_MouseWheel;
    }

    protected override void OnCustomDetach() {
      AssociatedObject.Loaded -= AssociatedObject_Loaded;
      AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
      AssociatedObject.Opened -= AssociatedObject_Opened;
      AssociatedObject.Closed -= AssociatedObject_Closed;
      AssociatedObject.MouseWheel -= AssociatedObject_MouseWheel;
    }

    private void AssociatedObject_Loaded(object sender, RoutedEventArgs e) {
      SetMaxSize(AssociatedObject);
    }

    private void AssociatedObject_Opened(object sender, System.EventArgs e) {
      // Passing true also delivers clicks that the buttons have already marked handled, which a
      // button click normally is.
      AssociatedObject.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(AssociatedObject_ChildButtonClick), true);
      AssociatedObject.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(AssociatedObject_KeyDown));
      AssociatedObject.AddHandler(UIElement.LostMouseCaptureEvent, new MouseEventHandler(AssociatedObject_LostMouseCapture), true);

      _capturedElement = Mouse.Captured;
      // Raised when a press lands outside the element holding capture; the handler closes the
      // popup.
      Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this.AssociatedObject, AssociatedObject_PreviewMouseDownOutsideCapturedElement);

      if (FocusOnOpened) {
        // Takes the child itself if it is focusable, otherwise the first focusable, visible
        // element that TreeHelper returns under it; a null child yields null.
        var firstFocusableElementInChild = this.AssociatedObject.Child switch {
          UIElement uiElement when uiElement.Focusable => uiElement,
          { } popupChild => TreeHelper.FindChildren<UIElement>(popupChild, false).FirstOrDefault(x => x.Focusable && x.IsVisible),
          _ => null
        };

        if (firstFocusableElementInChild != null) {
          // Focus is queued on the dispatcher instead of set inline, so it runs after this Opened
          // handler has returned.
          this.Dispatcher.BeginInvoke(new Action<IInputElement>(x => Keyboard.Focus(x)), firstFocusableElementInChild);
        }
      }
    }

    /// <summary>
    /// Acts only while capture is still inside the popup and the new capture holder sits inside a
    /// RowExpander. In that case it focuses the container of the enclosing TreeList's selected item
    /// and hands capture back to the saved element. Any other loss of capture is left alone.
    /// </summary>
    private void AssociatedObject_LostMouseCapture(object sender, MouseEventArgs e) {
      var popup = (Popup)sender;
      if (popup.IsMouseCaptureWithin) {
        if (!(e.MouseDevice.Captured is DependencyObject capturedElement)) {
          return;
        }

        var rowExpander = TreeHelper.TryFindParent<RowExpander>(capturedElement);
        if (rowExpander is null) {
          return;
        }

        var treeList = TreeHelper.TryFindParent<TreeList>(rowExpander);
        if (treeList?.SelectedItem is { } selectedItem) {
          if (treeList.ItemContainerGenerator.ContainerFromItem(selectedItem) is UIElement selectedElement) {
            selectedElement.Focus();
          }
        }

        // Capture is restored even when no TreeList, selection or container was found.
        e.MouseDevice.Capture(_capturedElement, CaptureMode.SubTree);
      }
    }

    private void AssociatedObject_PreviewMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e) {
      if (AssociatedObject.IsOpen) {
        // Marking the press handled keeps it from also acting on whatever lies under the pointer.
        AssociatedObject.IsOpen = false;
        e.Handled = true;
      }
    }

    private void AssociatedObject_ChildButtonClick(object sender, RoutedEventArgs e) {
      // Reacts only to clicks raised from inside the popup's content.
      if (AssociatedObject.Child.IsAncestorOf(e.OriginalSource as DependencyObject)) {
        var captured = Mouse.Captured;
        // If the click left nothing captured, capture is taken back with the saved element so
        // outside presses are detected again.
        if (captured is null) {
          Mouse.Capture(_capturedElement, CaptureMode.SubTree);
        }

        if (e.OriginalSource is UIElement child) {
          var focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(child));
          if (focusedElement is null) {
            return;
          }

          // An element with an open context menu is not refocused, so focus stays with that menu.
          if (focusedElement is FrameworkElement element && element.ContextMenu is { } && element.ContextMenu.IsOpen) {
            return;
          }
          Keyboard.Focus(focusedElement);
        }
      }
    }

    private void AssociatedObject_Closed(object sender, System.EventArgs e) {
      // A fresh delegate removes the earlier one because delegate equality compares target and
      // method.
      AssociatedObject.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(AssociatedObject_ChildButtonClick));
      AssociatedObject.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(AssociatedObject_KeyDown));
      AssociatedObject.RemoveHandler(UIElement.LostMouseCaptureEvent, new MouseEventHandler(AssociatedObject_LostMouseCapture));
      Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this.AssociatedObject, AssociatedObject_PreviewMouseDownOutsideCapturedElement);
      // Is null when nothing had capture at opening, and then there is nothing to release.
      if (_capturedElement != null) {
        _capturedElement.ReleaseMouseCapture();
      }
    }

    private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e) {
      var key = e.Key;
      // The handler stays attached while the popup is closed, so the IsOpen check keeps Escape
      // from acting then.
      if ((key == Key.Escape) && this.AssociatedObject.IsOpen && this.CloseByEscape) {
        e.Handled = true;
        AssociatedObject.IsOpen = false;
        if (Owner != null) {
          Owner.Focus();
        }
      }
    }

    private void AssociatedObject_MouseWheel(object sender, MouseWheelEventArgs e) {
      if (AssociatedObject.IsOpen) {
        if (this.InterceptMouseWheelWhenOpened) {
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Registered without handled-events-too, so keys handled earlier never reach here. Arrow, page
    /// and Ctrl+Home/End keys are marked handled so that later handlers on the route ignore them
    /// while the popup is open.
    /// </summary>
    private void AssociatedObject_KeyDown(object sender, KeyEventArgs e) {
      if (this.AssociatedObject.IsOpen) {
        switch (e.Key) {
          case Key.Down:
          case Key.Up:
          case Key.Next:
          case Key.Prior:
            e.Handled = true;
            break;

          default:
            if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control) && (e.Key == Key.Home ||
                e.Key == Key.End)) {
              e.Handled = true;
            }

            break;
        }
      }
    }

    private void SetMaxSize(Popup popup) {
      if (AutoSetMaxSize is false) {
        return;
      }

      // Runs only if at least one limit is unbounded; each infinite limit is then filled on its
      // own, and a finite limit is kept.
      if (double.IsInfinity(popup.MaxHeight) || double.IsInfinity(popup.MaxWidth)) {
        Size maximumSize;
        // The popup often has no presentation source yet, so the hosting window's source is tried
        // next.
        var rootVisual = (HwndSource)PresentationSource.FromVisual(popup);
        if (rootVisual is null) {
          var window = Window.GetWindow(popup);
          if (window is not null) {
            rootVisual = (HwndSource)PresentationSource.FromVisual(window);
          }
        }

        if (rootVisual is not null) {
          // Screen.FromHandle picks the monitor showing that window, and Bounds gives its full
          // pixel size, taskbar included.
          var screenDimensions = System.Windows.Forms.Screen.FromHandle(rootVisual.Handle).Bounds;

          Matrix transformToDevice = rootVisual.CompositionTarget.TransformFromDevice;
          // TransformFromDevice turns pixels into device-independent units; for example, 1920×1080
          // at 150% scaling becomes 1280×720.
          maximumSize = (Size) transformToDevice.Transform(new Point(screenDimensions.Width, screenDimensions.Height));
        } else {
          // Used when no window source is found; it is the primary display's work area.
          maximumSize = SystemParameters.WorkArea.Size;
        }

        if (double.IsInfinity(popup.MaxHeight)) {
          popup.MaxHeight = maximumSize.Height;
        }

        if (double.IsInfinity(popup.MaxWidth)) {
          popup.MaxWidth = maximumSize.Width;
        }
      }
    }
  }
}
