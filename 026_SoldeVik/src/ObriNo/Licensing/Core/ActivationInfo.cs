/*
 * Activation result: a status and, on OK, the license bytes.
 */
namespace ObriNo.Licensing.Core
{
    public class ActivationInfo
    {
        public ActivationError Status { get; set; }
        public byte[] LicenseData { get; set; }
    }
}
