// Stand-in for the protection runtime's licence store (called by part 026's licence and activator): it keeps
// the records installed into it and the time stamps stored under a key. It opens no licence from data (there
// is no runtime to read one) and finds none on the licence server, which is not reached.
using System;
using System.Collections.Generic;
using ObriNo.Licensing.Core;

namespace IxdaVan
{
    internal sealed class LicenseBackend
    {
        private static readonly Dictionary<string, DateTime> timestamps = new Dictionary<string, DateTime>();

        private readonly List<ILicenseRecord> installed = new List<ILicenseRecord>();

        internal static LicenseBackend Instance { get; } = new LicenseBackend();

        internal static bool IsExpired(string key, TimeSpan period)
        {
            return !timestamps.TryGetValue(key, out var stored) || DateTime.UtcNow - stored > period;
        }

        internal static void StoreTimestamp(string key)
        {
            timestamps[key] = DateTime.UtcNow;
        }

        internal int GetCurrentMachineTick()
        {
            return Environment.MachineName.GetHashCode();
        }

        internal void Install(byte[] data, ILicenseRecord record, LicenseMode mode)
        {
            installed.Add(record);
        }

        internal void Remove(byte[] data, ILicenseRecord record)
        {
            installed.Remove(record);
        }

        internal License Open(byte[] data, ProtectionInfo protection)
        {
            throw new ActivationException(ActivationError.Unknown);
        }

        internal ProductLicense[] FindLicenses(string cdkey, string proxyHost, int proxyPort)
        {
            throw new ActivationException(ActivationError.ConnectionFailed);
        }
    }
}
