// Stand-in for the protection runtime's loader (called by part 026): the runtime instance, the
// offset of a native value past its tag, and the count of native handles that keep it loaded.
using System.Threading;

namespace IxdaVan
{
    internal static class ResourceLoader
    {
        private static int references;

        internal static ProtectionRuntime Instance { get; } = new ProtectionRuntime();

        /// <summary>
        /// A native variant holds its tag in the first 4 bytes and its value 8 bytes in.
        /// </summary>
        internal static int BuildId
        {
            get { return 8; }
        }

        internal static void AddReference()
        {
            Interlocked.Increment(ref references);
        }

        internal static void ReleaseReference()
        {
            Interlocked.Decrement(ref references);
        }
    }
}
