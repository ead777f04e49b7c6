/*
 * Outcomes of a license activation; OK comes first, so it is the default value 0.
 */
namespace ObriNo.Licensing.Core;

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
