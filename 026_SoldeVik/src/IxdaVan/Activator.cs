/*
 * Turns a CD key or an activation license string into an opened license through an activation
 * service, and looks up the licenses tied to a CD key through a backend. Each public Activate and
 * ActivateByKey overload sets the key argument it does not use to null, and sets the proxy to null
 * and 0 when none is given. It then calls the private Activate. That method sends the request and
 * opens the returned license data through the caller's protection info when the status is OK.
 * Every other status becomes an ActivationException with a fixed message.
 */
using System;

namespace IxdaVan
{
    /// <summary>
    /// Plain property bag for one license entry; nothing here checks the values, so FindLicenses
    /// results carry whatever the backend fills in.
    /// </summary>
    public class ProductLicense
    {
        public string ProductName { get; set; }
        public string ProductKey { get; set; }
        public ObriNo.Licensing.Core.LicenseType Type { get; set; }
        public int Seats { get; set; }
        public string Owner { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
    }

    static class LicenseActivator
    {
        /// <summary>
        /// Fixed English texts used as the exception message; code that needs to branch should use
        /// the exception's Error property, not this text.
        /// </summary>
        private static class ActivationMessages
        {
            public const string ActivationLimitMessage = "Activation number exceeded";
            public const string CdKeyNotFoundMessage = "CDKEY not found";
            public const string CdKeyBlockedMessage = "CDKEY or User blocked";
            public const string IpBlockedMessage = "IP blocked";
            public const string MaintenanceExpiredMessage = "Maintenance expired";
            public const string UnknownErrorMessage = "Unknown error";
            public const string VersionNotFoundMessage = "Version not found";
            public const string ConnectionErrorMessage = "Connection error";
        }

        public static ProductLicense[] FindLicenses(string cdkey)
        {
            // Same lookup without a proxy: the host is null and the port is 0.
            return FindLicenses(cdkey, null, 0);
        }

        public static ProductLicense[] FindLicenses(string cdkey, string proxyHost, int proxyPort)
        {
            // Delegates entirely to the backend singleton and adds no error handling, so its
            // exceptions and results reach the caller unchanged.
            return LicenseBackend.Instance.FindLicenses(cdkey, proxyHost, proxyPort);
        }

        public static ObriNo.Licensing.Core.License Activate(string cdkey, ObriNo.Licensing.Core.ProtectionInfo protectionInfo)
        {
            return Activate(cdkey, null, protectionInfo, null, 0);
        }

        public static ObriNo.Licensing.Core.License Activate(string cdkey, ObriNo.Licensing.Core.ProtectionInfo protectionInfo, string proxyHost, int proxyPort)
        {
            return Activate(cdkey, null, protectionInfo, proxyHost, proxyPort);
        }

        public static ObriNo.Licensing.Core.License ActivateByKey(string activationLicense, ObriNo.Licensing.Core.ProtectionInfo protectionInfo)
        {
            // The CD key is null here, so the service receives only the activation license string.
            return Activate(null, activationLicense, protectionInfo, null, 0);
        }

        public static ObriNo.Licensing.Core.License ActivateByKey(string activationLicense, ObriNo.Licensing.Core.ProtectionInfo protectionInfo, string proxyHost, int proxyPort)
        {
            return Activate(null, activationLicense, protectionInfo, proxyHost, proxyPort);
        }

        static ObriNo.Licensing.Core.License Activate(string cdkey, string activationLicense, ObriNo.Licensing.Core.ProtectionInfo protectionInfo, string proxyHost, int proxyPort)
        {
            // The protection info must be a ProtectionPublic, because its Version is read through
            // a cast; any other implementation fails with InvalidCastException before the service
            // is called.
            var activationInfo = ResourceLoader.Instance.GetActivationService().Activate(cdkey, activationLicense, ((ObriNo.Licensing.Core.ProtectionPublic)protectionInfo).Version, proxyHost, proxyPort);
            var error = activationInfo.Status;

            switch (error)
            {
                case ObriNo.Licensing.Core.ActivationError.OK:
                    // Only this branch returns; the raw license bytes go back to the same
                    // protection info that supplied the version, which turns them into a License.
                    return protectionInfo.OpenLicense(activationInfo.LicenseData);
                case ObriNo.Licensing.Core.ActivationError.ActivationNumberExceeded: 
                    throw new ActivationException(ActivationMessages.ActivationLimitMessage, ObriNo.Licensing.Core.ActivationError.ActivationNumberExceeded);
                case ObriNo.Licensing.Core.ActivationError.CDKeyNotFound: 
                    throw new ActivationException(ActivationMessages.CdKeyNotFoundMessage, ObriNo.Licensing.Core.ActivationError.CDKeyNotFound);
                case ObriNo.Licensing.Core.ActivationError.CDKeyOrUserBlocked: 
                    throw new ActivationException(ActivationMessages.CdKeyBlockedMessage, ObriNo.Licensing.Core.ActivationError.CDKeyOrUserBlocked);
                case ObriNo.Licensing.Core.ActivationError.IPBlocked: 
                    throw new ActivationException(ActivationMessages.IpBlockedMessage, ObriNo.Licensing.Core.ActivationError.IPBlocked);
                case ObriNo.Licensing.Core.ActivationError.MaintenanceExpired:
                    throw new ActivationException(ActivationMessages.MaintenanceExpiredMessage, ObriNo.Licensing.Core.ActivationError.MaintenanceExpired);
                case ObriNo.Licensing.Core.ActivationError.VersionNotFound: 
                    throw new ActivationException(ActivationMessages.VersionNotFoundMessage, ObriNo.Licensing.Core.ActivationError.VersionNotFound);
                case ObriNo.Licensing.Core.ActivationError.ConnectionFailed:
                    throw new ActivationException(ActivationMessages.ConnectionErrorMessage, ObriNo.Licensing.Core.ActivationError.ConnectionFailed);
                // These two statuses have no message of their own and, like any unlisted value,
                // are reported as Unknown, so the caller cannot see the original status.
                case ObriNo.Licensing.Core.ActivationError.ShippingClientNotDefined:
                case ObriNo.Licensing.Core.ActivationError.HostIDRequired:
                default: 
                    throw new ActivationException(ActivationMessages.UnknownErrorMessage, ObriNo.Licensing.Core.ActivationError.Unknown);
            }
        }
    }
}
