using System.Runtime.InteropServices;
using ObriNo.Licensing.Core;
using LicenseActivationResult = ObriNo.Licensing.Core.ActivationError;

namespace SoldeVik.Common.Licensing
{
	/// <summary>
	/// What <see cref="LicenseActivation"/> offers to unmanaged callers: a licence key for a CD key, or the reason
	/// the activation service refused it. Written from its implementer; the first commit holds no such interface.
	/// </summary>
	[ComVisible(true)]
	public interface ILicenseActivation
	{
		LicenseActivationResult GetLicenseKey(string cdkey, string host, int port, out string licenseKey);
	}
}
