/*
 * Lets a caller get or replace the CancellationTokenSource an object holds.
 */
using System.Threading;

namespace IxdaVan
{
    internal interface ICancellationHolder
    {
        CancellationTokenSource Token { get; set; }
    }
}
