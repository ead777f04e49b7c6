/*
 * Attaches to a button and opens the button's own ContextMenu when it is clicked or, for a
 * ToggleButton without ForceOpenOnClick, when it is checked, closing the menu again when it is
 * unchecked. Each opening goes through SetupAndOpen, which copies this behavior's placement
 * target, placement mode and offsets onto the menu and subscribes to its Opened and Closed events;
 * the Closed handler removes both again, so each opening holds one pair of handlers. Opened and
 * Closed write the menu's IsOpen into IsChecked so the toggle state follows the menu, including
 * when it is dismissed by clicking elsewhere. ForceOpenOnClick is read separately in attach,
 * detach and sync, so it must keep one value across them for the subscriptions to match.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Displays a context menu when the button is clicked.
    /// </summary>
    internal sealed class ButtonContextMenuBehavior : BaseElementBehavior<ButtonBase>
    {
        #region Dependency Properties

        /// <summary>
        /// These four fields come from AddOwner on the ContextMenuService properties in the static
        /// constructor, so they share those properties' identity and value type.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty;
        public static readonly DependencyProperty PlacementTargetProperty;
        public static readonly DependencyProperty HorizontalOffsetProperty;
        public static readonly DependencyProperty VerticalOffsetProperty;

        static ButtonContextMenuBehavior()
        {
            // There is no change callback because the values are only read at opening time, in
            // SetupAndOpen, not pushed to the menu when they change.
            PlacementProperty = ContextMenuService.PlacementProperty.AddOwner(typeof(ButtonContextMenuBehavior),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));
            PlacementTargetProperty = ContextMenuService.PlacementTargetProperty.AddOwner(typeof(ButtonContextMenuBehavior),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));
            // Offsets default to 0.0 for this owner, so the menu is placed right at the target
            // unless they are set.
            HorizontalOffsetProperty = ContextMenuService.HorizontalOffsetProperty.AddOwner(typeof(ButtonContextMenuBehavior),
                new FrameworkPropertyMetadata(0.0));
            VerticalOffsetProperty = ContextMenuService.VerticalOffsetProperty.AddOwner(typeof(ButtonContextMenuBehavior),
                new FrameworkPropertyMetadata(0.0));
        }

        [Bindable(true)]
        [Category("Layout")]
        public PlacementMode Placement
        {
            get { return (PlacementMode)GetValue(PlacementProperty); }
            set { SetValue(PlacementProperty, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Layout")]
        [Bindable(true)]
        public UIElement PlacementTarget
        {
            // Null is allowed here; SetupAndOpen then uses the button itself as the target.
            get { return (UIElement)GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); }
        }

        [Bindable(true)]
        [Category("Layout")]
        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        [Bindable(true)]
        [Category("Layout")]
        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        /// <summary>
        /// This is an ordinary CLR property, so it can be set directly but cannot be a binding
        /// target; its value at attach time decides which events are subscribed.
        /// </summary>
        [Bindable(true)]
        public bool ForceOpenOnClick { get; set; }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        protected override void OnCustomAttach()
        {
            var toggleButton = AssociatedObject as ToggleButton;

            // For a ToggleButton, Checked and Unchecked drive the menu so that IsChecked and menu
            // visibility move together; any other ButtonBase, or a toggle with ForceOpenOnClick,
            // opens on Click only.
            if (toggleButton != null && !ForceOpenOnClick)
            {
                toggleButton.Unchecked += ToggleButton_Unchecked;
                toggleButton.Checked += ToggleButton_Checked;
            }
            else
            {
                AssociatedObject.Click += AssociatedObject_Click;
            }
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        protected override void OnCustomDetach()
        {
            var toggleButton = AssociatedObject as ToggleButton;

            // The same test as in OnCustomAttach, so the handlers removed are the ones that were
            // added as long as ForceOpenOnClick has not changed meanwhile.
            if (toggleButton != null && !ForceOpenOnClick)
            {
                toggleButton.Checked -= ToggleButton_Checked;
                toggleButton.Unchecked -= ToggleButton_Unchecked;
            }
            else
            {

                AssociatedObject.Click -= AssociatedObject_Click;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the ToggleButton.Checked event to display the context menu.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            SetupAndOpen();
        }

        /// <summary>
        /// Handles the ToggleButton.Unchecked event to hide the context menu.
        /// </summary>
        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Nothing happens when the button has no ContextMenu.
            var contextMenu = AssociatedObject.ContextMenu;

            if (contextMenu != null)
                contextMenu.IsOpen = false;
        }

        /// <summary>
        /// Handles the Button.Click event to display the context menu.
        /// </summary>
        private void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            SetupAndOpen();
        }

        /// <summary>
        /// Handles the ContextMenu.Opened event to synchronize the toggle button state.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // After an opening triggered by Checked, IsChecked is already true, so this assignment
            // raises no second Checked event.
            UpdateIsCheckedProperty((ContextMenu)sender);
        }

        /// <summary>
        /// Handles the ContextMenu.Closed event to synchronize the toggle button state.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            // Removing the handlers here pairs with the subscriptions in SetupAndOpen, so repeated
            // openings do not stack handlers.
            var contextMenu = (ContextMenu)sender;

            contextMenu.Opened -= ContextMenu_Opened;
            contextMenu.Closed -= ContextMenu_Closed;

            // The menu is closed at this point, so IsChecked becomes false; the resulting
            // Unchecked sets IsOpen to false again, which changes nothing on a closed menu.
            UpdateIsCheckedProperty(contextMenu);
        }

        /// <summary>
        /// Displays the context menu.
        /// </summary>
        private void SetupAndOpen()
        {
            var contenxtMenu = AssociatedObject.ContextMenu;

            if (contenxtMenu != null)
            {
                // Subscribed before IsOpen is set, so the Opened event of this very opening is
                // caught.
                contenxtMenu.Opened += ContextMenu_Opened;
                contenxtMenu.Closed += ContextMenu_Closed;

                // Without a PlacementTarget the menu is positioned relative to the button that was
                // clicked.
                contenxtMenu.PlacementTarget = PlacementTarget ?? AssociatedObject;
                contenxtMenu.Placement = Placement;
                contenxtMenu.HorizontalOffset = HorizontalOffset;
                contenxtMenu.VerticalOffset = VerticalOffset;
                contenxtMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Updates the IsChecked property of the toggle button if the associated object is a toggle button.
        /// </summary>
        private void UpdateIsCheckedProperty(ContextMenu contextMenu)
        {
            var toggleButton = AssociatedObject as ToggleButton;

            if (toggleButton != null && !ForceOpenOnClick)
            {
                // A toggle with ForceOpenOnClick is left alone here, and its IsChecked follows
                // only its own click handling.
                toggleButton.IsChecked = contextMenu.IsOpen;
            }
        }

        #endregion
    }
}
