/*
 * Keeps per-command usage counters in the registry, using one subkey per name under the statistics
 * commands key. Each subkey holds two integer values named by CountValueName and TotalValueName.
 * TryRecord increments both and logs any failure instead of rethrowing it, and ReadCount and
 * ReadTotal return the stored values.
 */
using System;
using SoldeVik.Common;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    sealed class UsageCounter
    {
        /// <summary>
        /// Public and not readonly, so reassigning it redirects every later read and write.
        /// </summary>
        public static string CountValueName = StringLookup.Decrypt("", 58572);
        public static string TotalValueName = StringLookup.Decrypt("", 63633);
        public static void TryRecord(string message)
        {
            // A failure while recording is logged together with the message and does not reach the
            // caller.
            try { Record(message); }
            catch (Exception ex)
            {
                Logger.Error(ex, StringLookup.Decrypt("", 60602), new object[] { message });
            }
        }

        public static Int32 ReadCount(string type)
        {
            // Builds the same key path that Record uses, so a name read here matches the one
            // written there.
            RegistryInt sessions = new RegistryInt( ProductPaths.AppInfo.StatisticsCommandsKey + StringLookup.Decrypt("", 63417) + type, CountValueName, 0);
            return (sessions.Value);
        }
        public static Int32 ReadTotal(string type)
        {
            RegistryInt executions = new RegistryInt( ProductPaths.AppInfo.StatisticsCommandsKey + StringLookup.Decrypt("", 63417) + type, TotalValueName, 0);
            return (executions.Value);
        }

        private static void Record(string message)
        {
            RegistryInt sessions = new RegistryInt( ProductPaths.AppInfo.StatisticsCommandsKey + StringLookup.Decrypt("", 63417) + message, CountValueName, 0);
            sessions++;//'Increment
            RegistryInt executions = new RegistryInt( ProductPaths.AppInfo.StatisticsCommandsKey + StringLookup.Decrypt("", 63417) + message, TotalValueName, 0);
            executions++;//'Increment
        }
    }
}
