/*
 * Routed event data with a Cancel flag that handlers can set and the raiser can read afterwards.
 * The constructors pass straight through to RoutedEventArgs.
 */
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs()
            : base()
        {
        }

        public CancelRoutedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }

        public CancelRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        public bool Cancel
        {
            get;
            set;
        }
    }
}
