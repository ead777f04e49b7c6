/*
 * Kinds of license numbered from 1, so default(LicenseType) matches no named member.
 */
namespace ObriNo.Licensing.Core;

public enum LicenseType
{
    Demo = 1,
    Trial = 2,
    Single = 3,
    Corporate = 4,
    Floating = 5
}
