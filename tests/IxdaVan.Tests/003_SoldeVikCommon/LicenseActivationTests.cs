using System;
using ObriNo.Licensing.Core;
using SoldeVik.Common.Licensing;
using Xunit;

namespace IxdaVan.Tests.SoldeVikCommon
{
    public class LicenseActivationTests
    {
        [Fact]
        public void ActivationForAnUnmanagedCallerIsRefusedWithTheServiceError()
        {
            ILicenseActivation activation = new LicenseActivation();

            Assert.Equal(ActivationError.ConnectionFailed, activation.GetLicenseKey("CD-KEY", null, 0, out var licenseKey));
            Assert.Null(licenseKey);
            Assert.Equal(ActivationError.ConnectionFailed, activation.GetLicenseKey("CD-KEY", "proxy", 70000, out licenseKey));
            Assert.Null(licenseKey);
            Assert.Throws<ArgumentNullException>(() => activation.GetLicenseKey(null, null, 0, out licenseKey));
        }
    }
}
