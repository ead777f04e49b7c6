// Stand-in for the protection runtime's hidden-string class (IxdaVan.j): its strings are plain names, never
// the hidden text.
namespace IxdaVan
{
    internal static class j
    {
        internal static class k
        {
            internal static readonly string ir = "ir";
        }
    }
}
