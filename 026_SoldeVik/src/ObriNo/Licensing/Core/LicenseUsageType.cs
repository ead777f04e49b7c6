/*
 * How a license is used, with None as the explicit zero default.
 */
namespace ObriNo.Licensing.Core;

public enum LicenseUsageType
{
    None = 0,
    Perpetual = 1,
    Subscription = 2,
    Trial = 3
}
