/*
 * Outcome codes of a license activation attempt; OK is 0 and so the default value.
 */
namespace ObriNo.Licensing.Core
{
    public enum ActivationError
    {
        OK,
        CDKeyNotFound,
        CDKeyOrUserBlocked,
        MaintenanceExpired,
        ActivationNumberExceeded,
        IPBlocked,
        VersionNotFound,
        ShippingClientNotDefined,
        HostIDRequired,
        ConnectionFailed,
        Unknown
    }
}
