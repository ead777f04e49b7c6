/*
 * A WPF user control that shows text and lets the user edit it in place after a slow second click
 * on an already selected item. Mouse-down on the text block sets a flag when the control is
 * selected, and mouse-up then starts a one-shot WinForms timer. If no double click stops the timer
 * first, its tick sets IsEditing. When IsEditing turns true, a property callback copies Text into
 * OldText, so Escape in the text box can restore it, while Return or losing focus simply ends
 * editing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;


namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for EditableTextBlock.xaml
    /// </summary>
    public partial class EditableTextBlock : UserControl
    {
        #region Properties
        public static readonly DependencyProperty ShowButtonProperty = DependencyProperty.Register(nameof(ShowButton), typeof(bool), typeof(EditableTextBlock), new UIPropertyMetadata(false));
        public static readonly DependencyProperty UseDefaultTextBlockProperty = DependencyProperty.Register(nameof(UseDefaultTextBlock), typeof(bool), typeof(EditableTextBlock), new UIPropertyMetadata(false));
        public static readonly DependencyProperty DefaultTextBlockStyleProperty = DependencyProperty.Register(nameof(DefaultTextBlockStyle ), typeof(Style), typeof(EditableTextBlock), new UIPropertyMetadata(null));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(EditableTextBlock), new PropertyMetadata(""));
        public static readonly DependencyProperty TextTrimming_Property = DependencyProperty.Register(nameof(TextTrimming_), typeof(TextTrimming), typeof(EditableTextBlock), new PropertyMetadata(TextTrimming.None));
        public static readonly DependencyProperty TextWrapping_Property = DependencyProperty.Register(nameof(TextWrapping_), typeof(TextWrapping), typeof(EditableTextBlock), new PropertyMetadata(TextWrapping.NoWrap));
        public static readonly DependencyProperty Foreground_Property = DependencyProperty.Register(nameof(Foreground_), typeof(Brush), typeof(EditableTextBlock), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 0, 0))));
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(true));
        /// <summary>
        /// When IsEditing becomes true on an editable control, the current Text is saved as the
        /// restore point. Turning editing off leaves OldText as it was.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(nameof(IsEditing), typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false,
            (d, e) =>
            {
                var control = d as EditableTextBlock;
                if (control.IsEditable)
                {
                    if ((bool)e.NewValue)
                        control.OldText = control.Text;
                }
            }));
        public bool ShowButton
        {
            get { return (bool)GetValue(ShowButtonProperty); }
            set { SetValue(ShowButtonProperty, value); }
        }
        public bool UseDefaultTextBlock
        {
            get { return (bool)GetValue(UseDefaultTextBlockProperty); }
            set { SetValue(UseDefaultTextBlockProperty, value); }
        }
        public Style DefaultTextBlockStyle
        {
            get { return (Style)GetValue(DefaultTextBlockStyleProperty); }
            set { SetValue(DefaultTextBlockStyleProperty, value); }
        }
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public TextTrimming TextTrimming_
        {
            get { return (TextTrimming)GetValue(TextTrimming_Property); }
            set { SetValue(TextTrimming_Property, value); }
        }
        public TextWrapping TextWrapping_
        {
            get { return (TextWrapping)GetValue(TextWrapping_Property); }
            set { SetValue(TextWrapping_Property, value); }
        }
        public Brush Foreground_
        {
            get { return (Brush)GetValue(Foreground_Property); }
            set { SetValue(Foreground_Property, value); }
        }
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }
        public bool IsEditing
        {
            get
            {
                // The getter reports false whenever IsEditable is false, even if the stored value
                // is true. Bindings read the dependency property directly and so see the stored
                // value.
                return IsEditable && (bool)GetValue(IsEditingProperty);
            }
            set { SetValue(IsEditingProperty, value); }
        }
        /// <summary>
        /// Holds the text captured when editing began, and Escape writes it back to Text.
        /// </summary>
        protected string OldText
        {
            set { _oldText = value; }
            get { return _oldText; }
        }
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected), typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));
        #endregion

        #region Fields
        private System.Windows.Forms.Timer _lastClickTimer;
        /// <summary>
        /// Set on mouse-down and read on the following mouse-up to decide whether that click should
        /// arm the edit timer.
        /// </summary>
        private bool _isSecondClick;
        private string _oldText;
        #endregion

        #region Constructors

        public EditableTextBlock()
        {
            InitializeComponent();
            // --Init double click.
            _lastClickTimer = new System.Windows.Forms.Timer();
            // The wait is twice the system double-click time, so a 500 ms setting gives 1000 ms
            // before editing starts. This leaves room for a double click to cancel it.
            _lastClickTimer.Interval = System.Windows.Forms.SystemInformation.DoubleClickTime * 2;
            _lastClickTimer.Tick += new System.EventHandler(this.LastClickTimerTick);
            // Setting Enabled and then calling Stop leaves the timer idle until a qualifying
            // mouse-up starts it.
            _lastClickTimer.Enabled = true;
            _lastClickTimer.Stop();
            // The control must be focusable to take focus, and a null focus visual style removes
            // the dashed focus rectangle.
            this.Focusable = true;
            this.FocusVisualStyle = null;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Focusing and selecting all as soon as the edit box loads means the user's first
        /// keystroke replaces the whole text.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var txt = sender as TextBox;
            txt.Focus();
            txt.SelectAll();
        }
        /// <summary>
        /// Losing focus commits the edit and keeps whatever was typed.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsEditing = false;
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking the key handled stops Return from reaching parent elements once it has ended
            // editing.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                IsEditing = false;
            }
            else if (e.Key == Key.Escape)
            {
                // Editing ends first and then the saved text is restored, which discards what was
                // typed.
                IsEditing = false;
                Text = _oldText;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A double click cancels a pending edit timer, so a double click alone never starts
        /// editing.
        /// </summary>
        private void TextBlock_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _lastClickTimer.Enabled = false;
            _lastClickTimer.Stop();
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a single click on a control that is already selected counts as the second
                // click. ClickCount 2 stops the timer without touching the flag, and any other
                // case clears the flag.
                if (IsSelected && e.ClickCount == 1)
                {
                    _isSecondClick = true;
                }
                else if (e.ClickCount == 2)
                {
                    _lastClickTimer.Enabled = false;
                    _lastClickTimer.Stop();
                }
                else
                {
                    _isSecondClick = false;
                }
            }
            catch
            {

            }
            finally
            {
                // Left unhandled so the click keeps routing to whatever handles selection above
                // this control.
                e.Handled = false;
            }
        }

        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The timer is restarted rather than continued, so each qualifying release begins
                // the full wait again.
                if (_isSecondClick)
                {
                    if (IsEditable)
                    {
                        if (!IsEditing)
                        {
                            _lastClickTimer.Stop();
                            _lastClickTimer.Enabled = true;
                            _lastClickTimer.Start();
                        }
                    }
                }
            }
            catch
            {

            }
            finally
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// The timer acts as one-shot: it is disabled and stopped on its first tick before editing
        /// is turned on.
        /// </summary>
        private void LastClickTimerTick(object sender, System.EventArgs e)
        {
            var lsTimer = (System.Windows.Forms.Timer)(sender);
            lsTimer.Enabled = false;
            _lastClickTimer.Stop();
            // IsEditable is checked again because it may have changed while the timer was running.
            if (IsEditable)
            {
                IsEditing = true;
            }
        }

        #endregion

        private void TextBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Mouse moves are let through only while the left button is held, which keeps drag
            // selection inside the text box working. All other moves are swallowed.
            switch (e.LeftButton)
            {
                case MouseButtonState.Pressed:
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Cancels a focus move only when the target is the Button named PART_CloseButton found
        /// under the sender, which keeps the text box focused and editing active. Focus moving to
        /// any other element proceeds normally.
        /// </summary>
        private void textBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var newFocus = e.NewFocus as System.Windows.Controls.Button;
            if (newFocus == null)
                return;
            var child = MahApps.Metro.Controls.TreeHelper.FindChild<Button>(sender as DependencyObject, "PART_CloseButton");
            // Handling PreviewLostKeyboardFocus stops the focus change from taking place.
            if (child != null && child == newFocus)
                e.Handled = true;
        }

    }
}
