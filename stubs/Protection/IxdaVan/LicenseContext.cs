// Stand-in for the protection runtime's licence context (called by part 026's licence class): the product's
// protection information and the global id its licences carry. No protection runtime is here, so no licence
// is installed: the context's protection holds none.
using System;
using ObriNo.Licensing.Core;

namespace IxdaVan
{
    internal sealed class LicenseContext
    {
        internal static LicenseContext Instance { get; } = new LicenseContext();

        internal ProtectionInfo Info { get; } = new ProtectionInfo();

        internal Guid GlobalId { get; } = Guid.Empty;
    }
}
