/*
 * Stores a timestamp in a per-user registry value as a whole number of time units since 1970, with
 * TimeSettings choosing UTC or local time and the unit size. Reads, writes and deletes each open
 * the key under one shared lock. CreateSubKey creates the key when it is absent, so even a read
 * leaves the key in place.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace IxdaVan
{
    internal sealed class RegistryTimeStore
    {
        private static readonly object SyncRoot = new object();

        public static DateTime? ReadTimestamp(string registryKey, string key, TimeSettings settings)
        {
            lock (SyncRoot)
            {
                using (var regKey = Registry.CurrentUser.CreateSubKey(registryKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (regKey != null)
                    {
                        int stored;
                        // A missing or non-numeric value gives text that TryParse rejects, which
                        // leaves stored at 0, so the result is 1970 rather than null; null comes
                        // back only when the key could not be opened.
                        int.TryParse(Convert.ToString(regKey.GetValue(key), NumberFormatInfo.InvariantInfo), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out stored);
                        return FromStoredValue(stored, settings);
                    }
                }
            }

            return null;
        }

        public static void WriteTimestamp(string registryKey, string key, DateTime value, TimeSettings settings)
        {
            lock (SyncRoot)
            {
                using (var regKey = Registry.CurrentUser.CreateSubKey(registryKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (regKey != null)
                    {
                        regKey.SetValue(key, ToStoredValue(value, settings), RegistryValueKind.DWord);
                    }
                }
            }
        }

        public static void DeleteTimestamp(string registryKey, string key)
        {
            // Any failure while deleting is swallowed, unlike in reads and writes, and DeleteValue
            // with false also ignores a missing value.
            try
            {
                lock (SyncRoot)
                {
                    using (var regKey = Registry.CurrentUser.CreateSubKey(registryKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        if (regKey != null)
                        {
                            regKey.DeleteValue(key, false);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static int ToStoredValue(DateTime value, TimeSettings settings)
        {
            TimeSpan span;
            if (settings.UseUtc)
            {
                span = value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // The cast applies before the division, so the result is cut to whole units: with
                // 600 seconds per unit, 1,799 seconds gives 2, which reads back as 1,200 seconds.
                // SecondsPerUnit must be nonzero.
                return (int)span.TotalSeconds / settings.SecondsPerUnit;
            }

            span = value.ToLocalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
            return (int)span.TotalSeconds / settings.SecondsPerUnit;
        }

        private static DateTime FromStoredValue(int stored, TimeSettings settings)
        {
            if (settings.UseUtc)
            {
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(stored * settings.SecondsPerUnit);
            }

            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(stored * settings.SecondsPerUnit);
        }
    }
}
