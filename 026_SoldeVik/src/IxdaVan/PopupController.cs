/*
 * Ties a WPF Popup to an anchor element. Setting IsOpen true captures the mouse on the anchor's
 * subtree, and mouse, capture and focus handlers on the anchor later set IsOpen false, asking the
 * anchor's IPopupCloseRules where it implements that interface. The constructor subscribes all
 * handlers and Dispose removes them. Closing on a mouse button-up also needs the pointer to have
 * moved over the popup child since the last open or close, which mouseMovedInPopup tracks. Dispose
 * must be the last call, because it clears both the anchor and the popup references.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IxdaVan
{
    /// <summary>
    /// Opens and closes a popup for an anchor element and keeps the mouse captured while the popup is open.
    /// </summary>
    internal sealed class PopupController : IDisposable, IOpenableResource
    {
        /// <summary>
        /// Set by child_MouseMove and reset on every open and close, so the button-up that ends the
        /// click which opened the popup does not close it unless the pointer first moved over the
        /// popup's child.
        /// </summary>
        private bool mouseMovedInPopup;

        public event EventHandler CloseRequested;
        public event EventHandler CaptureLost;

        /// <summary>
        /// With animate true the popup uses the system combo-box popup animation;
        /// AllowsTransparency is set because WPF only plays popup animations on transparent popups.
        /// </summary>
        public PopupController(Popup popup, FrameworkElement owner, bool animate = true)
        {
            if (null == popup)
                throw new ArgumentNullException(StringLookup.Decrypt("䕯啃啑暎嵔嵰昄嵹슻壒抍慐檎", 62239));
            if (null == owner)
                throw new ArgumentNullException(StringLookup.Decrypt("愲増墧昍噕䙍商啐墲暍昌䉰壒抍慐檎", 61016));

            this.Popup = popup;
            this.AnchorElement = owner;

            Popup.Opened += new EventHandler(popup_Opened);
            Popup.Closed += new EventHandler(popup_Closed);
            Popup.AllowsTransparency = true;
            if (animate)
            {
                Popup.PopupAnimation = SystemParameters.ComboBoxPopupAnimation;
            }

            AnchorElement.PreviewMouseDown += new MouseButtonEventHandler(owner_MouseDown);
            AnchorElement.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(owner_IsKeyboardFocusWithinChanged);
            AnchorElement.MouseLeftButtonUp += new MouseButtonEventHandler(owner_MouseLeftButtonUp);
            AnchorElement.MouseLeftButtonDown += new MouseButtonEventHandler(owner_MouseLeftButtonDown);
            AnchorElement.LostMouseCapture += new MouseEventHandler(owner_LostMouseCapture);
            // The child's MouseMove is hooked only if a child exists at construction; a child set
            // later never sets mouseMovedInPopup.
            if (null != Popup.Child)
            {
                Popup.Child.MouseMove += new MouseEventHandler(child_MouseMove);
            }
        }

        public bool IsOpen
        {
            get
            {
                return Popup.IsOpen;
            }
            set
            {
                if (value)
                {
                    mouseMovedInPopup = false;
                    // Capture is taken before the popup opens, with SubTree mode so elements
                    // inside the anchor's subtree still receive mouse input while the anchor holds
                    // capture.
                    Mouse.Capture(AnchorElement, CaptureMode.SubTree);
                    Popup.IsOpen = true;
                }
                else
                {
                    mouseMovedInPopup = false;
                    // Capture is released only when the anchor holds it, so capture owned by
                    // another element is left untouched.
                    if (Mouse.Captured == AnchorElement)
                    {
                        Mouse.Capture(null);
                    }
                    Popup.IsOpen = false;
                }
            }
        }
        protected FrameworkElement AnchorElement { get; private set; }
        protected Popup Popup { get; private set; }


        #region IDisposable Members

        public void Dispose()
        {
            // Closing first releases capture while AnchorElement is still set; once the references
            // are nulled below, the handlers and IsOpen can no longer be used, so Dispose must
            // come last.
            IsOpen = false;

            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            AnchorElement.PreviewMouseDown -= new MouseButtonEventHandler(owner_MouseDown);
            AnchorElement.IsKeyboardFocusWithinChanged -= new DependencyPropertyChangedEventHandler(owner_IsKeyboardFocusWithinChanged);
            AnchorElement.MouseLeftButtonUp -= new MouseButtonEventHandler(owner_MouseLeftButtonUp);
            AnchorElement.MouseLeftButtonDown -= new MouseButtonEventHandler(owner_MouseLeftButtonDown);
            AnchorElement.LostMouseCapture -= new MouseEventHandler(owner_LostMouseCapture);
            AnchorElement = null;

            if (null != Popup.Child)
            {
                Popup.Child.MouseMove -= new MouseEventHandler(child_MouseMove);
            }
            Popup.Opened -= new EventHandler(popup_Opened);
            Popup.Closed -= new EventHandler(popup_Closed);
            Popup = null;
        }

        #endregion

        #region Events
        protected void OnCloseRequested(EventArgs e)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            EventHandler temp = this.CloseRequested;
            if (null == temp) return;

            temp(this, e);
        }

        protected void OnCaptureLost(EventArgs e)
        {
            EventHandler temp = this.CaptureLost;
            if (null == temp) return;

            temp(this, e);
        }
        #endregion

        #region Input event handlers

        private void popup_Opened(object sender, EventArgs e)
        {
            // Capture is applied again once the popup is actually shown.
            Mouse.Capture(AnchorElement, CaptureMode.SubTree);
            OnCloseRequested(EventArgs.Empty);
        }

        private void popup_Closed(object sender, EventArgs e)
        {
            this.OnCaptureLost(EventArgs.Empty);
        }

        private void owner_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // An anchor without IPopupCloseRules closes on every preview mouse-down; otherwise the
            // rules decide from the element that was clicked.
            IPopupCloseRules temp = sender as IPopupCloseRules;

            if (null == temp || temp.ShouldCloseOnMouseButtonDown(e.OriginalSource as UIElement))
            {
                IsOpen = false;
            }
        }

        private void owner_LostMouseCapture(object sender, MouseEventArgs e)
        {
            IPopupCloseRules temp = sender as IPopupCloseRules;

            // Without rules, capture is taken back on every loss; with rules, only when
            // ShouldRecaptureMouse agrees for the element that raised the loss.
            if (null == temp || temp.ShouldRecaptureMouse((DependencyObject)e.OriginalSource))
            {
                e.MouseDevice.Capture(AnchorElement, CaptureMode.SubTree);
            }
        }

        private void owner_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Every left button-down reaching the anchor is marked handled. Closing needs the
            // anchor to hold capture and to be the original source, which holds for a click on the
            // anchor itself and for a click that capture reroutes to it from outside its subtree.
            e.Handled = true;
            if (Mouse.Captured == AnchorElement && e.OriginalSource == AnchorElement)
            {
                IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the popup on MouseLeftButtonUp once the mouse has moved inside the popup and is no longer over it.
        /// </summary>
        private void owner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The checks run in order: no movement inside the popup, the pointer still over the
            // child, or an already closed popup each return early; past them, sender must
            // implement IPopupCloseRules because it is cast without a check.
            if (!mouseMovedInPopup)
            {
                return;
            }
            if (null != Popup.Child && Popup.Child.IsMouseOver)
            {
                return;
            }
            if (!IsOpen)
            {
                return;
            }
            if (!((IPopupCloseRules)sender).ShouldCloseOnMouseButtonUp(e.OriginalSource as UIElement))
            {
                return;
            }
            IsOpen = false;

            e.Handled = true;
        }

        private void owner_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reacts only when the popup is open and focus has left the anchor entirely, so a
            // focus move between elements inside the anchor is ignored.
            if (!IsOpen || AnchorElement.IsKeyboardFocusWithin)
                return;

            IPopupCloseRules temp = sender as IPopupCloseRules;
            if (null == temp || temp.ShouldCloseOnKeyboardFocusWithinChanged(sender as UIElement))
            {
                IsOpen = false;
            }
        }

        private void child_MouseMove(object sender, MouseEventArgs e)
        {
            mouseMovedInPopup = true;
        }
        #endregion Input event handlers

    }
}
