/*
 * Disposable resource with a settable IsOpen flag and Opened and Closed events.
 */
using System;

namespace IxdaVan
{
    internal interface IOpenableResource : IDisposable
    {
        bool IsOpen { get; set; }

        event EventHandler Opened;

        event EventHandler Closed;
    }
}
