namespace SoldeVik.Common.Licensing
{
    /// <summary>
    /// The suite's time-limited licence (<see cref="License.TimeLimitedLicense"/>): the licence's own check, which
    /// <see cref="IxdaVan.LicenseCheckedApp"/> narrows to licences with days left.
    /// </summary>
    internal class ProLicense : License
    {
        internal ProLicense()
            : this(new ProLicenseVerifier())
        {
        }

        protected ProLicense(Verifier verifier)
            : base(verifier)
        {
        }

        protected class ProLicenseVerifier : Verifier
        {
        }
    }
}
