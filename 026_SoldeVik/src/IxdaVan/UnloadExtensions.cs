/*
 * Runs a callback when a UI element unloads or when its dispatcher starts shutting down, whichever
 * happens first. A private state object keeps the callback, the element and both handler
 * delegates, so whichever handler fires can detach the other. The Unloaded handler is attached
 * only to FrameworkElement instances, while the shutdown handler is attached for any UIElement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IxdaVan
{
    internal static class UnloadExtensions
    {
        public static void RunOnUnloaded(this UIElement elem, Action onUnloadedOrShuttingDownToken)
        {
            UnloadState state = new UnloadState();
            state.UnloadAction = onUnloadedOrShuttingDownToken;
            state.Element = elem;

            // A null element throws here, before any handler is attached.
            if (state.Element == null)
                throw new ArgumentNullException(nameof(elem));

            state.UnloadedHandler = null;
            state.ShutdownHandler = null;
            state.UnloadedHandler = new RoutedEventHandler(state.HandleUnloaded);
            state.ShutdownHandler = new EventHandler(state.HandleShutdownStarted);

            FrameworkElement elem1 = state.Element as FrameworkElement;

            if (elem1 != null)
                elem1.AddHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(state.UnloadedHandler));
            state.Element.Dispatcher.ShutdownStarted += state.ShutdownHandler;
        }

        private sealed class UnloadState
        {
            public Action UnloadAction;

            public RoutedEventHandler UnloadedHandler;

            public UIElement Element;

            public EventHandler ShutdownHandler;

            public UnloadState() { }

            internal void HandleUnloaded(object a, RoutedEventArgs b) {
                // The callback runs before either handler is removed, so an exception from it
                // leaves both subscriptions in place.
                UnloadAction();
                ((UIElement) a).RemoveHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(UnloadedHandler));
                Element.Dispatcher.ShutdownStarted -= ShutdownHandler;
            }

            internal void HandleShutdownStarted(object a, EventArgs b) {
                UnloadAction();
                Element.RemoveHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(UnloadedHandler));
                ((Dispatcher) a).ShutdownStarted -= ShutdownHandler;
            }
        }
    }
}
