/*
 * A content control that pairs a templated button with a popup and keeps three states in step: the
 * IsPopupOpen property, the popup's IsOpen, and the checked state of a toggle button.
 * OnApplyTemplate finds the two parts and attaches handlers to them. Loaded finds the host window
 * and watches its mouse presses so that clicks outside the popup close it. Opening goes through
 * OnIsPopupOpenChanged, which can clamp MaxHeight, captures the mouse and queues focus into the
 * content. The _disablePopupReopen flag links the mouse-down handlers with Popup_Closed and
 * Button_Click, so a click on the button while the popup is open closes it and does not reopen it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// The template is expected to supply these two named parts. OnApplyTemplate looks them up with
    /// an `as` cast, so a part of the wrong type counts as absent.
    /// </summary>
    [TemplatePart(Name = PART_Button, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
    public class PopupButton : ContentControl
    {
        #region Members

        protected const string PART_Popup = "PART_Popup";
        protected const string PART_Button = "PART_Button";

        private ButtonBase _button;
        private Popup _popup;
        /// <summary>
        /// Set when a left press lands on the button while a StaysOpen=false popup is open.
        /// Popup_Closed then leaves IsPopupOpen true, so the button's own Click can toggle it to
        /// false instead of reopening. Only Button_MouseLeave clears it.
        /// </summary>
        private bool _disablePopupReopen;
        /// <summary>
        /// The host window found at each Loaded. It is the source for Window_PreviewMouseDown and
        /// the fallback presentation source in SetMaxSize.
        /// </summary>
        private Window _window;

        public event EventHandler PopupOpened;
        public event EventHandler PopupClosed;

        /// <summary>
        /// Native focus call for a window handle. After opening, it gives the popup's own HWND
        /// keyboard focus alongside the WPF Focus call.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetFocus(IntPtr hWnd);

        #endregion

        #region DependencyProperties

        public static readonly DependencyProperty ElementToFocusOnCloseProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 62393),
            typeof (FrameworkElement),
            typeof (PopupButton),
            new FrameworkPropertyMetadata((FrameworkElement)null));

        /// <summary>
        /// Two-way by default, so a bound view-model flag opens and closes the popup. The coerce
        /// callback makes the effective value false while the control is disabled, and
        /// OnIsPopupOpenChanged reacts to the effective value.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 62364),
            typeof (bool),
            typeof (PopupButton),
            new FrameworkPropertyMetadata(
                false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnIsPopupOpenChanged,
                OnCoerceIsPopupOpen));

        public static readonly DependencyProperty InterceptMouseWheelWhenOpenedProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 58766),
            typeof (bool),
            typeof (PopupButton),
            new PropertyMetadata(false));

        public static readonly DependencyProperty CloseByEscapeProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 60683),
            typeof(bool),
            typeof(PopupButton),
            new PropertyMetadata(false));

        /// <summary>
        /// Changes are pushed onto the button part through OnButtonStyleChanged. If the part does
        /// not exist yet, the new style is not copied there by this callback.
        /// </summary>
        public static readonly DependencyProperty ButtonStyleProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 59792),
            typeof (Style),
            typeof (PopupButton),
            new FrameworkPropertyMetadata(
                (Style)null,
                FrameworkPropertyMetadataOptions.AffectsMeasure,
                (d, e) =>
                {
                    PopupButton popupBtn = d as PopupButton;
                    popupBtn?.OnButtonStyleChanged();
                }));

        public static readonly DependencyProperty ButtonContentProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 62387),
            typeof(object),
            typeof(PopupButton),
            new FrameworkPropertyMetadata((object)null));

        public static readonly DependencyProperty ButtonContentStringFormatProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 58572),
            typeof(string),
            typeof(PopupButton),
            new FrameworkPropertyMetadata((string)null));

        public static readonly DependencyProperty ButtonContentTemplateProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 57791), 
            typeof(DataTemplate), 
            typeof(PopupButton),
            new FrameworkPropertyMetadata((DataTemplate)null));

        public static readonly DependencyProperty ButtonContentTemplateSelectorProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 58665),
            typeof(DataTemplateSelector), 
            typeof(PopupButton),
            new FrameworkPropertyMetadata((DataTemplateSelector)null));

        /// <summary>
        /// Works like ButtonStyle but targets the popup part through OnPopupStyleChanged.
        /// </summary>
        public static readonly DependencyProperty PopupStyleProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 58832),
            typeof(Style),
            typeof(PopupButton),
            new FrameworkPropertyMetadata(
                (Style)null,
                FrameworkPropertyMetadataOptions.AffectsMeasure,
                (d, e) =>
                {
                    PopupButton popupBtn = d as PopupButton;
                    popupBtn?.OnPopupStyleChanged();
                }));

        public static readonly DependencyProperty AutoSetMaxSizeProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 63648),
            typeof(bool),
            typeof(PopupButton),
            new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true. While true, opening saves the popup's MaxHeight into _maxHeight and
        /// closing restores it.
        /// </summary>
        public static readonly DependencyProperty SaveMaxHeightProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 57665),
            typeof(bool),
            typeof(PopupButton),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IgnoreSystemDropAlignmentProperty = DependencyProperty.Register(
            global::IxdaVan.StringLookup.Decrypt("", 58658),
            typeof(bool),
            typeof(PopupButton),
            new PropertyMetadata(false));

        #endregion

        /// <summary>
        /// Holds the popup's MaxHeight from just before the last open, so closing can undo the
        /// clamp to the content height.
        /// </summary>
        double _maxHeight = 0.0;

        static PopupButton()
        {
            // Re-runs the IsPopupOpen coercion whenever IsEnabled changes, so disabling the
            // control forces the effective value to false and enabling it restores the stored
            // value.
            UIElement.IsEnabledProperty.OverrideMetadata(
                typeof(PopupButton),
                new UIPropertyMetadata(OnIsEnabledChanged));
            // Makes the theme lookup use PopupButton's own default style, which supplies the
            // template with the two parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupButton), new FrameworkPropertyMetadata(typeof(PopupButton)));
        }

        public PopupButton()
        {
            // These handlers subscribe to and unsubscribe from the host window's PreviewMouseDown
            // on each load and unload.
            Loaded += new RoutedEventHandler(PopupButton_Loaded);
            Unloaded += new RoutedEventHandler(PopupButton_Unloaded);
        }

        internal ButtonBase Button { get { return _button; } }

        internal Popup Popup { get { return _popup; } }

        #region public property definition

        /// <summary>
        /// The element which has the focused loaded when the popup closed.
        /// If the value is null the focus will not be effected
        /// </summary>
        [DefaultValue(null)]
        [Bindable(true)]
        public FrameworkElement ElementToFocusOnClose
        {
            get { return (FrameworkElement)GetValue(ElementToFocusOnCloseProperty); }
            set { SetValue(ElementToFocusOnCloseProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the Popup is visible on screen or not.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        public bool IsPopupOpen
        {
            get { return Convert.ToBoolean(GetValue(IsPopupOpenProperty)); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the mouse wheel should be intercepted when the popup is open.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        public bool InterceptMouseWheelWhenOpened
        {
            get { return (bool)GetValue(InterceptMouseWheelWhenOpenedProperty); }
            set { SetValue(InterceptMouseWheelWhenOpenedProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the popup will close when pressing the ESC button
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        public bool CloseByEscape
        {
            get { return (bool)GetValue(CloseByEscapeProperty); }
            set { SetValue(CloseByEscapeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Button style.
        /// </summary>
        [Bindable(true)]
        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the button's Content
        /// </summary>
        [Bindable(true)]
        public object ButtonContent
        {
            get { return (object)GetValue(ButtonContentProperty); }
            set { SetValue(ButtonContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the button's Content string format
        /// </summary>
        [Bindable(true)]
        public string ButtonContentStringFormat
        {
            get { return (string)GetValue(ButtonContentStringFormatProperty); }
            set { SetValue(ButtonContentStringFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the button's ContentTemplate
        /// </summary>
        [Bindable(true)]
        public DataTemplate ButtonContentTemplate
        {
            get { return (DataTemplate)GetValue(ButtonContentTemplateProperty); }
            set { SetValue(ButtonContentTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the button's ContentTemplateSelector
        /// </summary>
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataTemplateSelector ButtonContentTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ButtonContentTemplateSelectorProperty); }
            set { SetValue(ButtonContentTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Popup style.
        /// </summary>
        [Bindable(true)]
        public Style PopupStyle
        {
            get { return (Style)GetValue(PopupStyleProperty); }
            set { SetValue(PopupStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the Popup's max height and width should 
        /// be set automatically so that the Popup doesn't appear off-screen.
        /// </summary>
        [Bindable(true)]
        public bool AutoSetMaxSize
        {
            get { return (bool)GetValue(AutoSetMaxSizeProperty); }
            set { SetValue(AutoSetMaxSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the Popup controls has to save it's own maxheight value.
        /// If set to false maxheight will be set by outside.
        /// When set to true, autosetting of maxheight will still affect.
        /// </summary>
        [Bindable(true)]
        public bool SaveMaxHeight
        {
            get { return (bool)GetValue(SaveMaxHeightProperty); }
            set { SetValue(SaveMaxHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the popup has to ignore DropAlignment system setting
        /// </summary>
        [Bindable(true)]
        public bool IgnoreSystemDropAlignment
        {
            get { return (bool)GetValue(IgnoreSystemDropAlignmentProperty); }
            set { SetValue(IgnoreSystemDropAlignmentProperty, value); }
        }

        #endregion public property definition

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Detaches from the parts of a previous template before new ones are found, so a
            // re-templated control does not keep reacting to old parts. Removal with fresh
            // delegates works because delegates compare by target and method.
            if (_button != null)
            {
                _button.RemoveHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(Button_MouseLeave));
                _button.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Button_Click));
            }

            _button = this.GetTemplateChild(PART_Button) as ButtonBase;
            if (_button != null)
            {
                // The final true (handledEventsToo) makes these handlers run even when an inner
                // element has already marked the event handled.
                _button.AddHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(Button_MouseLeave), true);
                _button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Button_Click), true);
            }

            if (_popup != null)
            {
                _popup.RemoveHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(Popup_PreviewMouseLeftButtonDown));
                _popup.RemoveHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(Popup_MouseWheel));
                _popup.RemoveHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(Popup_PreviewKeyDown));
                _popup.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Popup_ChildButtonClick));
                _popup.RemoveHandler(UIElement.LostMouseCaptureEvent, new MouseEventHandler(Popup_LostMouseCapture));
                _popup.Closed -= new EventHandler(Popup_Closed);
                _popup.RemoveHandler(UIElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(Popup_LostKeyboardFocus));
                _popup.Opened -= new EventHandler(Popup_Opened);
            }

            // The same detach, find and attach sequence is used for the popup part.
            _popup = this.GetTemplateChild(PART_Popup) as Popup;

            if (_popup != null)
            {
                _popup.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(Popup_PreviewMouseLeftButtonDown), true);
                _popup.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(Popup_MouseWheel), true);
                _popup.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(Popup_PreviewKeyDown), true);
                _popup.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Popup_ChildButtonClick), true);
                _popup.AddHandler(UIElement.LostMouseCaptureEvent, new MouseEventHandler(Popup_LostMouseCapture), true);
                // Brings a freshly templated popup into line with the current property value,
                // which may have been set before the template existed.
                _popup.IsOpen = IsPopupOpen;
                _popup.Closed += new EventHandler(Popup_Closed);
                _popup.AddHandler(UIElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(Popup_LostKeyboardFocus), true);
                _popup.Opened += new EventHandler(Popup_Opened);

                // _window is only set in Loaded. Before loading, the Loaded handler applies the
                // size limit instead.
                if ((this.IsLoaded == true) && (AutoSetMaxSize))
                    SetMaxSize(_popup, _window);
            }
        }

        /// <summary>
        /// Keyboard toggle for the control itself. Space or Return flips IsPopupOpen, which then
        /// drives the popup through OnIsPopupOpenChanged.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            ButtonBase clckButton = this.Button;
            if (clckButton == null)
                return;
            // A hover-mode button toggles on mouse enter, so keys are ignored for it.
            if (clckButton.ClickMode == ClickMode.Hover)
                return;
            if (e.Key == Key.Space)
            {
                // Alt without Control skips the toggle. For example, Alt+Space masks to Alt and
                // returns, while Ctrl+Alt+Space masks to Alt|Control and still toggles. The toggle
                // is also skipped while the button holds the mouse, or when the key came from a
                // child and not from this control.
                if (((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control)) == ModifierKeys.Alt) ||
                    (clckButton.IsMouseCaptured || (e.OriginalSource != this)))
                    return;
                IsPopupOpen = !IsPopupOpen;
                e.Handled = true;
            }            
            else if (e.Key == Key.Return)
            {
                // Return toggles only if the button part opts in through
                // KeyboardNavigation.AcceptsReturn, and only when the key was raised on this
                // control itself.
                if ((bool)clckButton.GetValue(KeyboardNavigation.AcceptsReturnProperty) &&
                    (e.OriginalSource == this))
                {
                    IsPopupOpen = !IsPopupOpen;
                    e.Handled = true;
                }
            }
        }

        protected override void OnAccessKey(AccessKeyEventArgs e)
        {
            // When several elements share the access key, the base handling moves focus between
            // them. A unique access key toggles the popup directly.
            if (e.IsMultiple)
            {
                base.OnAccessKey(e);
                return;
            }
            IsPopupOpen = !IsPopupOpen;
        }

        protected virtual void OnPopupOpened(EventArgs e)
        {
            if (PopupOpened == null) //if it is null return;
                return;
            PopupOpened(this, e);
        }

        protected virtual void OnPopupClosed(EventArgs e)
        {
            if (PopupClosed == null) //if it is null return;
                return;
            PopupClosed(this, e);
        }

        /// <summary>
        /// Copies ButtonStyle onto the button part. Derived classes can override this to apply the
        /// style differently.
        /// </summary>
        protected virtual void OnButtonStyleChanged()
        {
            if (Button != null)
                Button.Style = ButtonStyle;
        }

        protected virtual void OnPopupStyleChanged()
        {
            if (Popup != null)
                Popup.Style = PopupStyle;
        }

        private static void SetMaxSize(Popup popup, Window window)
        {
            // WPF's default MaxHeight and MaxWidth are positive infinity. Only a dimension still
            // at that default is filled in, so explicit limits are kept.
            bool heightIsDefault = Double.IsInfinity(popup.MaxHeight);
            bool widthIsDefault = Double.IsInfinity(popup.MaxWidth);
            if (heightIsDefault || widthIsDefault)
            {
                // The popup's own source is tried first. If the popup is not yet shown, the host
                // window's source identifies the screen instead.
                var source = (HwndSource)PresentationSource.FromVisual(popup);
                if (source == null && window != null)
                    source = (HwndSource)PresentationSource.FromVisual(window);
                System.Windows.Size size = new System.Windows.Size();
                if (source != null)
                {
                    // The bounds of the whole monitor, in device pixels, for the monitor that
                    // holds the window handle.
                    System.Drawing.Rectangle screen = System.Windows.Forms.Screen.FromHandle(source.Handle).Bounds;
                    System.Windows.Media.Matrix transformFromDevice = source.CompositionTarget.TransformFromDevice;
                    // Converts device pixels to WPF units. For example, a 1920x1080 monitor at
                    // 150% scaling gives 1280x720.
                    size = (System.Windows.Size)transformFromDevice.Transform(new Point(screen.Width, screen.Height));
                }
                else
                {
                    // Without any presentation source, the primary work area is used. It is
                    // already in WPF units, so no transform is needed.
                    Rect workArea = SystemParameters.WorkArea;
                    size = workArea.Size;
                }
                if (Double.IsInfinity(popup.MaxHeight) == true)
                    popup.MaxHeight = size.Height;
                if (Double.IsInfinity(popup.MaxWidth) == true)
                    popup.MaxWidth = size.Width;
            }
        }

        /// <summary>
        /// Fires on IsEnabled changes through the metadata override in the static constructor.
        /// </summary>
        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PopupButton)d).CoerceValue(IsPopupOpenProperty);
        }

        private static void OnIsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupButton popupBtn = d as PopupButton;
            // Forwards to the virtual instance method so derived classes can react to open and
            // close transitions.
            popupBtn?.OnIsPopupOpenChanged((bool)e.OldValue, (bool)e.NewValue);
            return;
        }

        private static object OnCoerceIsPopupOpen(DependencyObject d, object baseValue)
        {
            if (((PopupButton)d).IsEnabled == false)
            {
                /* Disabled controls shouldn't be allowed to be open. But since this is a CoerceValue handler, 
                 * we shouldn't force IsPopupOpen to false because this could result in a modification of base.LocalValue 
                 * which could break binding.
               */
                return false;
            }

            // While enabled, the requested value passes through unchanged.
            return baseValue;
        }

        private void PopupButton_Loaded(object sender, RoutedEventArgs e)
        {
            PopupButton popup = this;
            // Re-resolved on every load, because the control may be moved into another window
            // between loads.
            popup._window = Window.GetWindow(this);
            if ((AutoSetMaxSize) && (Popup != null))
                SetMaxSize(Popup, _window);

            // Subscribed here and removed in Unloaded, so the window does not keep calling a
            // control that is out of the tree.
            if (_window != null)
                _window.PreviewMouseDown += new MouseButtonEventHandler(Window_PreviewMouseDown);
        }

        private void PopupButton_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_window != null)
                _window.PreviewMouseDown -= new MouseButtonEventHandler(Window_PreviewMouseDown);
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Popup popup = Popup;
            // Acts only for a light-dismiss popup that is open, and only when the press missed the
            // popup content. A null hit test means the point is outside the content.
            if ((popup != null) && (popup.StaysOpen == false) && (IsPopupOpen == true) &&
                (popup.Child.InputHitTest(e.GetPosition(popup.Child)) == null))
            {
                // A press elsewhere, or a non-left press on the button, closes the popup. A left
                // press on the button only sets the flag, so the button's Click does the closing
                // and the popup does not close and reopen.
                if (Button == null || (Button.InputHitTest(e.GetPosition(Button)) == null) ||
                    (e.ChangedButton != MouseButton.Left))
                    IsPopupOpen = false;
                else
                    _disablePopupReopen = true;
            }
        }

        protected virtual void OnIsPopupOpenChanged(bool oldValue, bool newValue)
        {
            // RadioButton is excluded, so only plain toggle buttons mirror the popup state in
            // IsChecked. The comparison avoids writing an unchanged value.
            if ((Button is RadioButton) == false && Button is ToggleButton)
            {
                bool? isChecked = ((ToggleButton)Button).IsChecked;
                // Only change the checked state when it differs from the popup state
                if (isChecked != newValue)
                    ((ToggleButton)Button).IsChecked = newValue;
            }

            // The check on Popup.IsOpen stops a loop when the change came from the popup itself,
            // for example through Popup_Closed.
            if ((Popup != null) && (Popup.IsOpen != newValue))
            {
                Popup.IsOpen = newValue;
                if (newValue == true)
                {
                    FrameworkElement popupElm = Popup.Child as FrameworkElement;
                    if ((popupElm != null) && (SaveMaxHeight == true))
                    {
                        // Clamps MaxHeight to the content's current ActualHeight. For example,
                        // with a saved MaxHeight of 600 and content 250 high, the popup is limited
                        // to 250 while open and gets 600 back on close.
                        _maxHeight = Popup.MaxHeight;
                        Popup.MaxHeight = (popupElm.ActualHeight);
                    }
                    // SubTree capture routes mouse input to the popup and its descendants, so
                    // presses outside the content reach the popup's handlers.
                    Mouse.Capture(Popup, CaptureMode.SubTree);

                    // Deferred to Input priority so the popup has opened and laid out before focus
                    // is moved into it.
                    Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)delegate
                    {
                        var element = Content as UIElement;
                        if (element == null)
                        {
                            // When Content is not itself a UIElement, the first UIElement inside
                            // the first ContentPresenter of this control is used.
                            var presenter = TreeHelper.FindChildren<ContentPresenter>(this, true).FirstOrDefault();
                            if (presenter != null)
                                element = TreeHelper.FindChildren<UIElement>(presenter, true).FirstOrDefault();
                        }

                        // Prefers the element itself if it is focusable. Otherwise it takes its
                        // first child that is both focusable and visible.
                        var firstFocusableChild = element != null && element.Focusable
                            ? element
                            : (element != null
                                ? TreeHelper.FindChildren<UIElement>(element, false).FirstOrDefault(x => x.Focusable && x.IsVisible)
                                : null);

                        if (firstFocusableChild != null)
                        {
                            firstFocusableChild.Focus();
                            // WPF focus alone does not move native focus to the popup's separate
                            // window. This call gives that HWND focus so key input reaches it.
                            SetFocus(((HwndSource) PresentationSource.FromVisual(firstFocusableChild)).Handle);
                        }
                        else if (element is Selector selector)
                        {
                            // With no focusable child, a Selector focuses the container of its
                            // selected item. If nothing is selected, focus is left as it is.
                            if (selector.SelectedItem != null)
                            {
                                var container = selector.ItemContainerGenerator.ContainerFromItem(selector.SelectedItem) as UIElement;
                                container?.Focus();
                            }
                        }

                    });
                }
                else if (SaveMaxHeight == true)
                {
                    // Undoes the clamp from opening by restoring the MaxHeight saved in
                    // _maxHeight.
                    Popup.MaxHeight = _maxHeight;
                }
            }
        }

        private void FixPlacement()
        {
            // Acts only when both IgnoreSystemDropAlignment and the system's right-aligned menu
            // setting are true. In that case Left and Right placements are swapped.
            if ((IgnoreSystemDropAlignment == false) || (SystemParameters.MenuDropAlignment == false))
                return;

            Popup popup = Popup;
            // This runs on both open and close, so a Left placement shows as Right while open and
            // is Left again after closing. Other placement modes are not changed.
            switch (popup.Placement)
            {
                case PlacementMode.Left:
                    popup.Placement = PlacementMode.Right;
                    break;
                case PlacementMode.Right:
                    popup.Placement = PlacementMode.Left;
                    break;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Every click flips the state. Together with _disablePopupReopen, a click on the
            // button while the popup is open ends with the popup closed.
            if (IsPopupOpen == false)
            {
                IsPopupOpen = true;
            }
            else
            {
                IsPopupOpen = false;
                // Restores the height right away as well, in case the property change did not
                // reach the popup branch of OnIsPopupOpenChanged.
                if (SaveMaxHeight == true)
                    Popup.MaxHeight = _maxHeight;
            }
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the button ends the press sequence that set the flag, so a later popup close
            // can again reset IsPopupOpen.
            _disablePopupReopen = false;
        }

        private void Popup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Popup popup = sender as Popup;
            if ((popup != null) && (popup.StaysOpen == false))
            {
                // Under mouse capture, presses on the button arrive at the popup. This path sets
                // the same flag as Window_PreviewMouseDown.
                if ((Button != null) && (Button.InputHitTest(e.GetPosition(Button)) != null))
                {
                    _disablePopupReopen = true;
                }
            }
        }

        private void Popup_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Popup popup = sender as Popup;
            // Ignores focus moving into a context menu, so menus opened from popup content keep
            // focus.
            if ((popup != null) && (popup.IsOpen == true) && !(e.NewFocus is ContextMenu))
            {
                var oldFocus = e.OldFocus as DependencyObject;

                // Acts only when focus has left the popup entirely and came from inside its
                // content.
                if ((popup.IsKeyboardFocusWithin == false) &&
                    (popup.Child.IsAncestorOf(oldFocus) == true))
                {
                    IInputElement focusable = null;

                    if (oldFocus != null)
                    {
                        // Pulls keyboard focus back to the element its old focus scope remembers,
                        // which keeps focus inside the open popup.
                        focusable = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(oldFocus));
                    }

                    if (focusable != null)
                    {
                        e.KeyboardDevice.Focus(focusable);
                    }
                }
            }
        }
        
        private void Popup_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Popup popup = sender as Popup;
            // Marking the wheel event handled stops it from routing further, so outer scroll hosts
            // do not scroll while the popup is open.
            if ((popup != null) && (popup.IsOpen == true) && (InterceptMouseWheelWhenOpened == true))
            {
                e.Handled = true;
            }
        }

        private void Popup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Popup popup = sender as Popup;
            // Escape closes the popup only if CloseByEscape is set. The check on popup.IsOpen
            // makes a second Escape fall through to other handlers.
            if ((popup != null) && (popup.IsOpen == true) && (e.Key == Key.Escape) && (CloseByEscape == true))
            {
                IsPopupOpen = false;
                if (popup != null)
                {
                    // Releases the capture taken at open, so mouse input returns to normal.
                    popup.ReleaseMouseCapture();
                    e.Handled = true;
                }
                // Returns keyboard focus to this control.
                this.Focus();
            }
        }

        private void Popup_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // Acts only when capture moved to an element inside the popup, such as a button taking
            // capture for a click.
            bool isMouseCapturedWithin = ((Popup)sender).IsMouseCaptureWithin;
            if (isMouseCapturedWithin == true)
            {
                // Captured here is the element that now holds capture, not the one that lost it.
                var oldMouseCaptured = e.MouseDevice.Captured as DependencyObject;

                if (oldMouseCaptured != null)
                {
                    ButtonBase btn = oldMouseCaptured as ButtonBase;
                    // When the capturing element is not itself a button, the nearest ButtonBase
                    // ancestor is used instead.
                    if ((oldMouseCaptured is ButtonBase) == false)
                        btn = TreeHelper.TryFindParent<ButtonBase>(oldMouseCaptured);

                    if (btn != null)
                    {
                        // If that button sits inside a Selector, focus moves to the container of
                        // the selected item. Nothing happens when nothing is selected or the
                        // container is disabled.
                        var selector = TreeHelper.TryFindParent<Selector>(btn);
                        if (selector != null)
                        {
                            var currentSelectedItem = selector.SelectedItem;
                            if (currentSelectedItem != null)
                            {
                                var myListBoxItem = selector.ItemContainerGenerator.ContainerFromItem(currentSelectedItem) as UIElement;
                                if (myListBoxItem != null)
                                {
                                    if (myListBoxItem.IsEnabled == true)
                                    {
                                        myListBoxItem.Focus();
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        private void Popup_ChildButtonClick(object sender, RoutedEventArgs e)
        {
            Popup popup = sender as Popup;
            // A button inside the popup usually releases capture after its click. This handler
            // takes capture back for the popup and restores keyboard focus inside it.
            if (popup == null)
                return;

            // Return if button click event was not triggered from child if the popup
            bool clickedFromChild = popup.Child.IsAncestorOf((DependencyObject)e.OriginalSource);
            if (clickedFromChild == false)
                return;

            // Capture mouse to popup
            if (Mouse.Captured == null)
            {
                Mouse.Capture(popup, CaptureMode.SubTree);
            }

            // Transfer focus from original source to element with focus in popup
            var element = e.OriginalSource as UIElement;
            if (element != null)
            {
                var focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(element));
                if (focusedElement != null)
                {
                    var frameworkElement = focusedElement as FrameworkElement;
                    // When the focused element's context menu is open, focus is left alone so the
                    // menu stays usable.
                    if ((frameworkElement != null) && (frameworkElement.ContextMenu != null) && (frameworkElement.ContextMenu.IsOpen))
                        return;

                    Keyboard.Focus(focusedElement);
                }
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Applies the Left and Right swap for the open popup, then raises PopupOpened.
            FixPlacement();
            OnPopupOpened(EventArgs.Empty);
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // The popup may close itself, for example on light dismiss, so IsPopupOpen is brought
            // back to false. This is skipped while a press on the button is in progress, so
            // Button_Click can do the toggle.
            if (_disablePopupReopen == false)
            {
                IsPopupOpen = false;
            }

            // Focus moves only when an element is set. A null value leaves focus where it is.
            if (ElementToFocusOnClose != null)
                Keyboard.Focus(ElementToFocusOnClose);

            // Swaps the placement back, then raises PopupClosed.
            FixPlacement();
            OnPopupClosed(EventArgs.Empty);
        }
    }
}
