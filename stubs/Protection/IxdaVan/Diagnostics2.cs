// Stand-in for the protection runtime's diagnostic trace (called by part 026's machine identity): it writes nothing.
namespace IxdaVan
{
    internal static class Diagnostics2
    {
        internal static void Log(string message)
        {
        }
    }
}
