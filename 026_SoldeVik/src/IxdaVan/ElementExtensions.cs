using System;
using System.Windows;
using System.Windows.Threading;

namespace IxdaVan {

    /// <summary>
    /// Extension methods for the UI elements
    /// </summary>
    internal static class ElementExtensions {

        /// <summary>
        /// Runs an action once, when the UI element is unloaded or its dispatcher starts shutting down
        /// </summary>
        /// <param name="element">UI element getting the handlers added</param>
        /// <param name="action">Action that is to be taken once the element is unloaded or the UI thread is shut down</param>
        public static void RunUntilUnloaded(this UIElement element, Action action) {
            if (element == null)
                throw new ArgumentNullException("element");

            RoutedEventHandler unloadedHandler = null;
            EventHandler shutdownHandler = null;

            unloadedHandler = delegate(object sender, RoutedEventArgs e) {
                action();

                //   Let go of both handlers
                ((UIElement)sender).RemoveHandler(FrameworkElement.UnloadedEvent, unloadedHandler);
                element.Dispatcher.ShutdownStarted -= shutdownHandler;
            };

            shutdownHandler = delegate(object sender, EventArgs e) {
                action();

                //   Let go of both handlers
                element.RemoveHandler(FrameworkElement.UnloadedEvent, unloadedHandler);
                ((Dispatcher)sender).ShutdownStarted -= shutdownHandler;
            };

            FrameworkElement frameworkElement = element as FrameworkElement;
            if (frameworkElement != null) {
                frameworkElement.AddHandler(FrameworkElement.UnloadedEvent, unloadedHandler);
            }

            element.Dispatcher.ShutdownStarted += shutdownHandler;
        }
    }
}
