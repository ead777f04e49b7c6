/*
 * Protection details with scheme data, installed licenses, and a way to open license bytes.
 */
using System.Collections.Generic;

using System.Diagnostics;





namespace ObriNo.Licensing.Core

{
/// <summary>
/// InstalledLicenses starts as an empty list rather than null.
/// </summary>
public class ProtectionInfo : ProtectionPublic { public byte[] LicenseSchemeData { get; private set; } public LicenseScheme LicenseScheme { [DebuggerHidden] get; } public IEnumerable<License> InstalledLicenses { get; } = new List<License>();
    /// <summary>
    /// Hands the bytes and this protection to the backend's shared instance, which builds the
    /// License.
    /// </summary>
    public License OpenLicense(byte[] data) { return global::IxdaVan.LicenseBackend.Instance.Open(data, this); } }

}
