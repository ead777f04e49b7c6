/*
 * Two license states; Active is 0 and therefore the default.
 */
namespace ObriNo.Licensing.Core
{
    public enum LicenseState
    {
        Active,
        Inactive
    }
}
