/*
 * Where a license is kept; Undefined is the default zero value.
 */
namespace ObriNo.Licensing.Core;

public enum LicenseStorage
{
    Undefined,
    Memory,
    Local,
    Global
}
