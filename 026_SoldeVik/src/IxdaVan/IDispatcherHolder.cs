/*
 * Lets a caller get or set the WPF Dispatcher tied to a model object.
 */
using System.Windows.Threading;

namespace IxdaVan
{
    internal interface IDispatcherHolder
    {
        Dispatcher ModelDispatcher { get; set; }
    }
}
