// Stand-in for the protection runtime's activation service (the licence server's client). There is
// no licence server here: every activation is refused, as the service not being reached.
using ObriNo.Licensing.Core;

namespace IxdaVan
{
    internal sealed class ActivationService
    {
        internal ActivationInfo Activate(string cdkey, string activationLicense, string version, string proxyHost, int proxyPort)
        {
            return new ActivationInfo { Status = ActivationError.ConnectionFailed };
        }
    }
}
