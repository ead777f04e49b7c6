/*
 * Hooks a framework element so that XtUIManager styles it once it is initialized and restyles it
 * with the new scheme whenever the static ColorSchemeChanged event fires. When the element is a
 * MetroWindow, it also centers the window's PART_Content content control horizontally after load.
 * Detaching removes all three handlers, which also ends the static event's reference to this
 * behavior.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
    internal sealed class ThemeBehavior : BaseElementBehavior<FrameworkElement>
    {
        protected override void OnCustomAttach()
        {
            AssociatedObject.Initialized += OnInitialized;
            XtUIManager.ColorSchemeChanged += OnColorSchemeChanged;
            // Passing true for handledEventsToo makes the handler run even when another handler
            // has already marked Loaded as handled.
            AssociatedObject.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(OnElementLoaded), true);
        }

        protected override void OnCustomDetach()
        {
            AssociatedObject.Initialized -= OnInitialized;
            XtUIManager.ColorSchemeChanged -= OnColorSchemeChanged;
            // A fresh delegate still removes the earlier one, because delegate equality compares
            // the target and the method.
            AssociatedObject.RemoveHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(OnElementLoaded));
        }

        private void OnInitialized(object sender, EventArgs e)
        {
            XtUIManager.ApplyStyle(AssociatedObject);
        }

        private void OnColorSchemeChanged(object sender, ColorSchemeChangedEventArgs e)
        {
            // Elements that are not yet initialized are skipped here, since OnInitialized applies
            // their style later.
            if (AssociatedObject.IsInitialized)
            {
                XtUIManager.ApplySpecificStyle(AssociatedObject, e.NewColorScheme);
            }
        }

        private void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            MetroWindow metroWindow = AssociatedObject as MetroWindow;
            if (metroWindow == null)
                return;

            // set window content control alignment to center
            var contentControl = TreeHelper.FindChild<ContentControl>(AssociatedObject, "PART_Content");
            // The window template may not contain a PART_Content ContentControl, and in that case
            // nothing is changed.
            if (contentControl != null)
            {
                contentControl.HorizontalAlignment = HorizontalAlignment.Center;
            }
        }
    }
}
