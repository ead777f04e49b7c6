/*
 * Gives COM callers one method that activates a CD key through the licensing client and returns
 * the license code with a status. An empty host, or a host whose port is outside 1 to 65535, falls
 * back to the client's default service. Activation errors are logged and their own code is
 * returned, while any other exception or a null license gives Unknown.
 */
using System;
using System.Runtime.InteropServices;

using ObriNo.Licensing.Core;
using SoldeVik.Common.Properties;
using SoldeVik.Utils.Logging;
using LicenseActivationResult = ObriNo.Licensing.Core.ActivationError;


namespace SoldeVik.Common.Licensing
{
	/// <summary>
	/// Requests a license key for a CD key from the activation service.
	/// <para><b>Note:</b> LicenseActivation class is made to be accessible from outside (unmanaged code).</para>
	/// </summary>
	[Guid("411E3989-505F-48D9-B1B1-0B0857D8008F")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public sealed class LicenseActivation : ILicenseActivation
	{
		#region ILicenseActivation Members

		public LicenseActivationResult GetLicenseKey(string cdkey, string host, int port, out string licenseKey)
		{
			if (cdkey == null) throw new ArgumentNullException("cdkey");

			// On every path except success, the out value stays null, so callers must check the
			// result before using licenseKey.
			licenseKey = null;
			try
			{
				ObriNo.Licensing.Core.License license;
				if (string.IsNullOrEmpty(host))
				{
					license = ActivationServiceClient.Activate(cdkey, Resources.AssemblyFileVersion);
				}
				else
				{
					// For example, port 0 or 70000 ignores the given host and uses the default
					// activation overload.
					if (port > 0 && port <= 65535)
						license = ActivationServiceClient.Activate(cdkey, Resources.AssemblyFileVersion, host, port);
					else
						license = ActivationServiceClient.Activate(cdkey, Resources.AssemblyFileVersion);
				}
				if (license != null)
				{
					licenseKey = license.LicenseCode;
					return LicenseActivationResult.OK;
				}
			}
			catch (ActivationException ex)
			{
				Logger.Error(ex, "Err in LicenseActivation, GetLicenseKey");
				return ex.ActivationError;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Err in LicenseActivation, GetLicenseKey");
			}

			return LicenseActivationResult.Unknown;
		}

		#endregion
	}
}
