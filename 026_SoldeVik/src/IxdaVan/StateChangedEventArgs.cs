/*
 * Event data holding one flag, Enabled, taken from the constructor's shouldRefreshView argument
 * and read-only to handlers afterwards.
 */
using System;

namespace IxdaVan
{
    internal class StateChangedEventArgs : EventArgs
    {
        private bool enabled;

        internal StateChangedEventArgs(bool shouldRefreshView)
        {
            Enabled = shouldRefreshView;
        }

        internal bool Enabled
        {
            get { return enabled; }
            private set { enabled = value; }
        }
    }
}
