namespace SoldeVik.Common.EventManagers
{
    using System;

    /// <summary>
    /// Provides a collection of structured values for use while handling events with
    /// <see cref="ExtensionEventManager"/>.
    /// </summary>
    [Serializable]
    public class ExtensionEventArgs : EventArgs
    {
        public ExtensionEventArgs(bool? enabled)
        {
            Enabled = enabled;
        }

        public bool? Enabled { get; private set; }
    }
}
