/*
 * Exposes a settable 64-bit Revision number on an object.
 */
namespace IxdaVan
{
    internal interface IRevisioned
    {
        long Revision { get; set; }
    }
}
