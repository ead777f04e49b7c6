// Stand-in for the client of the licence server's activation service that LicenseActivation (part 003) calls. It asks
// the protection runtime's activation service (IxdaVan/ActivationService.cs), which always refuses, and hands the
// refusal on as the ActivationException its callers catch: no licence is ever opened here.
namespace ObriNo.Licensing.Core
{
    internal static class ActivationServiceClient
    {
        internal static License Activate(string cdkey, string version)
        {
            return Activate(cdkey, version, null, 0);
        }

        internal static License Activate(string cdkey, string version, string host, int port)
        {
            var activationInfo = new global::IxdaVan.ActivationService().Activate(cdkey, null, version, host, port);
            throw new ActivationException(activationInfo.Status);
        }
    }
}
