/*
 * Result of an activation: its status and any license bytes returned.
 */
namespace ObriNo.Licensing.Core

{
public class ActivationInfo { public ActivationError Status { get; set; } public byte[] LicenseData { get; set; } }

}
