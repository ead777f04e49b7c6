/*
 * Builds a ProLicense whose verifier rejects a license with no days left before deferring to the
 * base verifier.
 */
using ESRI.ArcGIS.Catalog;
using SoldeVik.Common.Licensing;

namespace IxdaVan
{
    internal sealed class LicenseCheckedApp : ProLicense
    {
        internal LicenseCheckedApp()
            : base(new DaysLeftVerifier())
        {
        }

        private sealed class DaysLeftVerifier : ProLicense.ProLicenseVerifier
        {
            internal override bool VerifyLicense(License license,
                bool silent = false,
                bool force = false)
            {
                // A DaysLeft of 0 or below returns false without calling the base check, so silent
                // and force are ignored then.
                if (license.DaysLeft <= 0)
                {
                    return false;
                }

                return base.VerifyLicense(license, silent, force);
            }
        }
    }
}
