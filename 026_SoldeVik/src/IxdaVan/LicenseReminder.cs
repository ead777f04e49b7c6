/*
 * Decides whether a license-expiry reminder is due and records when the last one was shown, using
 * per-user registry values as its only memory between runs. IsLicenseValid filters out missing,
 * flagged, registered, unsupported or free licenses. It then picks the days-left count and
 * threshold array for the license's usage type and hands them to the name-based CheckVersionDate.
 * That method compares the days left with the thresholds and the stored timestamp: it writes a new
 * timestamp through WriteLastReminder whenever it returns true, and clears it once the days left
 * exceed every threshold. Timestamps are kept as 10-minute units since the Unix epoch, and every
 * registry access in the class is serialized on one lock.
 */
using System;
using System.Linq;
using System.Threading;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;
using License = SoldeVik.Common.Licensing.License;
using ConfigurationManager = SoldeVik.Utils.AL.ConfigurationManager;
using ObriNo.Licensing.Core;

namespace IxdaVan
{
    /// <summary>
    /// Instances hold only the threshold arrays, the subkey path and the lock; reminder history is
    /// persisted in the registry.
    /// </summary>
    internal sealed class LicenseReminder
    {
        /// <summary>
        /// Days-left values for the trial reminder. With one value, Min and Max are both 5, so
        /// CheckVersionDate has no middle band: above 5 the stored timestamp is cleared, and from 5
        /// down to 1 a reminder is due once per day.
        /// </summary>
        internal int[] shortThresholds = new[] { 5 };
        /// <summary>
        /// Order is irrelevant because only Min, Max and the largest value not above the days left
        /// are used. With 30 and 7, a reminder is due on the day 30 days are left, then daily from
        /// 7 down to 1. Days 29 to 8 produce none unless no timestamp is stored yet.
        /// </summary>
        internal int[] maintenanceThresholds = new[] { 30, 7 };
        /// <summary>
        /// Same shape as the maintenance array, but used together with the subscription's
        /// extra-days count, which keeps daily reminders going after the days left reach zero.
        /// </summary>
        internal int[] subscriptionThresholds = new[] { 30, 7 };
        /// <summary>
        /// Registry subkey path searched under both hives by CheckRealLicensePresence.
        /// </summary>
        private readonly string RegFile = StringLookup.Decrypt("PIWEBAK{JGERCFH}<75699(3=6", 62247);

        #region Public Members

        /// <summary>
        /// Returns true only when a reminder should be shown now, not whether the license is valid;
        /// every filtering step and any exception yields false.
        /// </summary>
        public bool IsLicenseValid()
        {
            try
            {
                var xtlics = License.TimeLimitedLicense;

                if (xtlics == null)
                    return false;
                if (xtlics.Lic == null)
                    return false;
                // A stored flag value of 1 under the reminders key suppresses reminders entirely.
                if (IsFlagOK())
                    return false;
                // A registry marker of 1 or more also suppresses them; CheckRealLicensePresence
                // decides which hive's value counts.
                if (CheckRealLicensePresence(StringLookup.Decrypt("WS_MRCSC", 57375)))
                    return false;

                // Only Single, Trial and Corporate license types can produce a reminder.
                if (xtlics.Lic.Type != LicenseType.Single
                    && xtlics.Lic.Type != LicenseType.Trial
                    && xtlics.Lic.Type != LicenseType.Corporate)
                    return false;

                if (xtlics.Free)
                    return false;

                // Each usage type pairs a days-left figure with its own threshold array, reminder
                // value name and expiry date; the expiry date feeds the post-expiry rule in
                // CheckVersionDate.
                var ut = License.TimeLimitedLicense.Lic.UsageType;
                switch (ut)
                {
                    case LicenseUsageType.Trial:
                    {
                        if (CheckRealLicensePresence(StringLookup.Decrypt("", 63309)))
                            return false;

                        var d = xtlics.DaysLeft;
                        // Trials count days to the license expiration rather than to maintenance
                        // expiry, and pass no extra days.
                        return CheckVersionDate(StringLookup.Decrypt("UIMT[BJWL_RI{JGERCFH[W_IDQ]TPUITTL]EML]IX[_]B\\I]^M", 59390),
                            shortThresholds, d, 0, xtlics.ExpirationDate);
                    }

                    case LicenseUsageType.Perpetual:
                    {
                        if (CheckRealLicensePresence(StringLookup.Decrypt("", 59873)))
                            return false;

                        var d2 = xtlics.MaintenanceDaysLeft;
                        return CheckVersionDate(StringLookup.Decrypt("VV_BKV]^L]T[PC^M", 63577),
                            maintenanceThresholds, d2, 0, xtlics.MaintenanceExpirationDate);
                    }

                    case LicenseUsageType.Subscription:
                    {
                        if (CheckRealLicensePresence(StringLookup.Decrypt("", 63097)))
                            return false;

                        var d = xtlics.MaintenanceDaysLeft;
                        var extra = xtlics.ExtraDaysCount;
                        // While ExtraDaysCount is positive and the days left are zero or less, the
                        // daily reminder continues instead of the single post-expiry one.
                        var res = CheckVersionDate(StringLookup.Decrypt("KTLO[UI_]B]]UIMT[BJWL_R", 61942),
                            subscriptionThresholds, d, extra, xtlics.MaintenanceExpirationDate);
                        return res;
                    }

                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and treated as no reminder. This includes the
                // InvalidOperationException that Max and Min throw on an empty threshold array.
                Logger.Error(e);
            }
            return false;
        }
        
        /// <summary>
        /// Drives CheckVersionDate through descending days-left sequences for all three reminder
        /// names against a fixed reference date, discarding the results. Its only effect is the
        /// registry values it writes and clears. Each step calls CheckVersionDate twice, so the
        /// second call sees any timestamp the first just wrote.
        /// </summary>
        public void SimulateReminderHistory()
        {
            int y = 2019;
            int m = 1;
            int d = 30;

            var verDate = new DateTime(y, m, d);

            var trialName = StringLookup.Decrypt("UIMT[BJWL_RI{JGERCFH[W_IDQ]TPUITTL]EML]IX[_]B\\I]^M", 59390);
            var maintenanceName = StringLookup.Decrypt("VV_BKV]^L]T[PC^M", 63577);
            var subscriptionName = StringLookup.Decrypt("KTLO[UI_]B]]UIMT[BJWL_R", 61942);

            for (int i = 31; i > -5; i--)
            {
                // Backdating the stored timestamp before each step makes the first call see an
                // earlier reminder. In the daily band it returns true and stores the current time,
                // so the second call returns false.
                WriteLastReminder(trialName, DateTime.UtcNow.AddDays(-2));
                CheckVersionDate(trialName, shortThresholds, i, 0, verDate);
                CheckVersionDate(trialName, shortThresholds, i, 0, verDate);
            }

            // Without a reset, these calls reuse the timestamp left by the loop above. At zero or
            // below with no extra days, the post-expiry rule gives false unless that timestamp is
            // earlier than both today and the reference date.
            for (int i = 0; i > -5; i--)
            {
                CheckVersionDate(trialName, shortThresholds, i, 0, verDate);
                CheckVersionDate(trialName, shortThresholds, i, 0, verDate);
            }

            for (int i = 31; i > -5; i--)
            {
                WriteLastReminder(maintenanceName, DateTime.UtcNow.AddDays(-5));
                CheckVersionDate(maintenanceName, maintenanceThresholds, i, 0, verDate);
                CheckVersionDate(maintenanceName, maintenanceThresholds, i, 0, verDate);
            }

            for (int i = 2; i > -5; i--)
            {
                CheckVersionDate(maintenanceName, maintenanceThresholds, i, 0, verDate);
                CheckVersionDate(maintenanceName, maintenanceThresholds, i, 0, verDate);
            }

            for (int i = 31; i > -5; i--)
            {
                WriteLastReminder(subscriptionName, DateTime.UtcNow.AddDays(-2));
                CheckVersionDate(subscriptionName, subscriptionThresholds, i, 0, verDate);
                CheckVersionDate(subscriptionName, subscriptionThresholds, i, 0, verDate);
            }

            for (int i = 14; i > -5; i--)
            {
                WriteLastReminder(subscriptionName, DateTime.UtcNow.AddDays(-3));
                // Days left stay at zero and the loop index becomes the extra-days count. This
                // exercises the extra-days branch until the count turns non-positive and the
                // post-expiry rule takes over.
                CheckVersionDate(subscriptionName, subscriptionThresholds, 0, i, verDate);
                CheckVersionDate(subscriptionName, subscriptionThresholds, 0, i, verDate);
            }

            for (int i = 3; i > -5; i--)
            {
                CheckVersionDate(subscriptionName, subscriptionThresholds, i, 0, verDate);
                CheckVersionDate(subscriptionName, subscriptionThresholds, i, 0, verDate);
            }

            for (int i = 5; i > -5; i--)
            {
                CheckVersionDate(subscriptionName, subscriptionThresholds, 0, i, verDate);
                CheckVersionDate(subscriptionName, subscriptionThresholds, 0, i, verDate);
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// One lock shared by every registry reader and writer in the class.
        /// </summary>
        private readonly object syncLock = new object();
        /// <summary>
        /// diff is the days left. Above the largest threshold, the timestamp is cleared. From 1 to
        /// the smallest threshold, or at zero or below with extra days, a reminder is due once per
        /// day. Between the smallest and largest threshold, a reminder is due only on a day that
        /// equals a threshold. At zero or below without extra days, a reminder comes once after
        /// expiry. With no stored timestamp, every band but the first returns true at once. Each
        /// true result stores the current UTC time first.
        /// </summary>
        private bool CheckVersionDate(string flName, int[] days, int diff, int extraDays = 0, DateTime? lastUsedDate = null)
        {
            // Example with 30 and 7: diff 45 deletes the stored value, so the countdown starts
            // again with no timestamp.
            if (diff > days.Max())
            {
                ClearLastReminder(flName);
                return false;
            }

            if (0 < diff && diff <= days.Min())
            {
                var lf = ReadLastReminder(flName);
                if (lf == null)
                {
                    WriteLastReminder(flName, DateTime.UtcNow);
                    return true;
                }

                // Passing diff as both arguments reduces the helper to a not-already-today check.
                if (CheckVersionDate(lf.Value, diff, diff))
                {
                    WriteLastReminder(flName, DateTime.UtcNow);
                    return true;
                }
            }
            else if (diff <= 0 && extraDays > 0)
            {
                var lf = ReadLastReminder(flName);
                if (lf == null)
                {
                    WriteLastReminder(flName, DateTime.UtcNow);
                    return true;
                }

                if (CheckVersionDate(lf.Value, diff, diff))
                {
                    WriteLastReminder(flName, DateTime.UtcNow);
                    return true;
                }
            }
            else if (diff <= 0 && extraDays <= 0)
            {
                // Here lastUsedDate is the expiry date supplied by the caller, not a stored
                // timestamp.
                var lastUsedDate0 = ReadLastReminder(flName);
                if (lastUsedDate0 == null)
                {
                    WriteLastReminder(flName, DateTime.UtcNow);
                    return true;
                }
                var lastUsedDateDay = DateTimeUtilities.StartOfDay(DateTime.UtcNow);
                lastUsedDate0 = DateTimeUtilities.StartOfDay(lastUsedDate0.Value);
                if (lastUsedDate0 == lastUsedDateDay)
                    return false;

                if (lastUsedDate == null)
                    return false;

                var verDay = DateTimeUtilities.StartOfDay(lastUsedDate.Value);
                // A reminder recorded on the expiry day itself counts as the post-expiry one.
                if (lastUsedDate0 == verDay)
                    return false;

                // Example: expiry day E, last reminder on E minus 3, today E plus 1. The stored
                // day is earlier than both today and E, so one reminder is given and today's time
                // is stored. From then on the stored day is after E, and this branch returns
                // false.
                if (lastUsedDate0 < lastUsedDateDay && lastUsedDate0 < verDay)
                {
                    WriteLastReminder(flName, DateTime.UtcNow);
                    return true;
                }
            }
            else
            {
                var lf = ReadLastReminder(flName);
                if (lf == null)
                {
                    WriteLastReminder(flName, DateTime.UtcNow);
                    return true;
                }

                // Largest threshold not above diff; in this band at least the smallest threshold
                // qualifies. With 30 and 7, diff 30 gives 30 and the helper returns true; diff 20
                // gives 7, and 20 minus 7 is positive, so the result is false.
                var daysAgo2 = days.Where(k => k <= diff).Max();
                if (CheckVersionDate(lf.Value, diff, daysAgo2))
                {
                    WriteLastReminder(flName, DateTime.UtcNow);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false if val falls on the same day as now. Otherwise it returns true exactly
        /// when diff is not greater than daysAgo, since today plus diff minus daysAgo is compared
        /// with today.
        /// </summary>
        private bool CheckVersionDate(DateTime val, int diff, int daysAgo)
        {
            var today = DateTimeUtilities.StartOfDay(DateTime.UtcNow);
            var lastUsedDate = DateTimeUtilities.StartOfDay(val);
            if (lastUsedDate == today)
                return false;

            var max = today.AddDays(diff - daysAgo);
            return today >= max;
        }

        /// <summary>
        /// Reads the stored reminder time for a value name, creating the reminders key if it is
        /// absent. A value that does not parse as an integer leaves val at 0 and returns the epoch
        /// rather than null; callers then see a very old reminder.
        /// </summary>
        public DateTime? ReadLastReminder(string flName)
        {
            object tat = syncLock;
            var iat = false;
            try
            {
                // Passing the flag by ref lets the finally block release only a lock that was
                // actually taken.
                Monitor.Enter(tat, ref iat);
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ConfigurationManager.SoldeVikReminders, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key == null) 
                        return null;
                    var flVal = key.GetValue(flName);
                    if (flVal == null)
                        return null;
                    int val;
                    int.TryParse(Convert.ToString(flVal, System.Globalization.NumberFormatInfo.InvariantInfo), System.Globalization.NumberStyles.Integer,
                        System.Globalization.NumberFormatInfo.InvariantInfo, out val);

                    var sd = TicksToDate(val);
                    return sd;
                }
            }
            finally 
            {
                if (iat) Monitor.Exit(tat);
            }
        }

        /// <summary>
        /// True only when the flag value parses to exactly 1; a missing key or value gives false.
        /// The key is opened read-only, so unlike the reminder readers this never creates it.
        /// </summary>
        private bool IsFlagOK()
        {
            object tat = syncLock;
            var iat = false;
            try
            {
                Monitor.Enter(tat, ref iat);
                {
                    using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConfigurationManager.SoldeVikReminders, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        if (key != null)
                        {
                            var flVal = key.GetValue(StringLookup.Decrypt("WS_MRCSC", 57375));
                            if (flVal == null)
                                return false;
                            {
                                int val;
                                int.TryParse(Convert.ToString(flVal, System.Globalization.NumberFormatInfo.InvariantInfo), System.Globalization.NumberStyles.Integer,
                                        System.Globalization.NumberFormatInfo.InvariantInfo, out val);
                                return val == 1;                                   
                            }
                        }
                    }
                }
                return false;
            }
            finally 
            {
                if (iat) Monitor.Exit(tat);
            }
        }

        /// <summary>
        /// Looks under the RegFile subkey in the 32-bit registry view, current user first, then
        /// local machine. The first hive holding the named value decides: 1 or more gives true, so
        /// a 0 there returns false without checking the other hive. Any exception yields false.
        /// </summary>
        private bool CheckRealLicensePresence(string lickey)
        {
            int regKeyCaseCounter = default(int);
            object regLockObj = syncLock;
            var regLockTaken = false;
            try
            {
                Monitor.Enter(regLockObj, ref regLockTaken);
                try
                {
                    using (var regKeyLm = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32))
                    using (var regKeyCu = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry32))
                    {
                        {
                            Microsoft.Win32.RegistryKey[] regKeys = new[] { regKeyCu, regKeyLm };
                            for (; regKeyCaseCounter < regKeys.Length; regKeyCaseCounter++)
                            {
                                using (var key = regKeys[regKeyCaseCounter].OpenSubKey(RegFile, 
                                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree))
                                {
                                    if (key == null)
                                        continue;

                                    var flVal = key.GetValue(lickey);
                                    if (flVal == null)
                                        continue;

                                    int val;
                                    int.TryParse(Convert.ToString(flVal, 
                                        System.Globalization.NumberFormatInfo.InvariantInfo), 
                                        System.Globalization.NumberStyles.Integer,
                                        System.Globalization.NumberFormatInfo.InvariantInfo, out val);

                                    return val >= 1;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }
            finally 
            {
                if (regLockTaken) Monitor.Exit(regLockObj);
            }
        }
        
        /// <summary>
        /// Stores dt as a DWORD in 10-minute units, creating the reminders key if needed.
        /// ReadLastReminder later returns this value truncated to that unit.
        /// </summary>
        public void WriteLastReminder(string flName, DateTime dt)
        {
            object tat = syncLock;
            var iat = false;
            try
            {
                Monitor.Enter(tat, ref iat);
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ConfigurationManager.SoldeVikReminders, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key != null)
                        key.SetValue(flName, DateToTicks(dt), Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            finally 
            {
                if (iat) Monitor.Exit(tat);
            }
        }

        /// <summary>
        /// The false argument makes DeleteValue ignore a missing value, and any other exception is
        /// swallowed, so clearing never fails the caller.
        /// </summary>
        public void ClearLastReminder(string flName)
        {
            try
            {
                object tat = syncLock;
                var iat = false;
                try
                {
                    Monitor.Enter(tat, ref iat);
                    using (var key = Microsoft.Win32.Registry.CurrentUser.
                        CreateSubKey(ConfigurationManager.SoldeVikReminders,
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        if (key != null)
                            key.DeleteValue(flName, false);
                    }
                }
                finally 
                {
                    if (iat) Monitor.Exit(tat);
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// The cast binds to TotalSeconds before the division, so the result is whole 10-minute
        /// units since the Unix epoch, truncated toward zero. One hour after the epoch gives 3600 /
        /// 600 = 6.
        /// </summary>
        private int DateToTicks(DateTime dt)
        {
            var ep = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (int)(dt.ToUniversalTime() - ep).TotalSeconds / 600;
        }

        /// <summary>
        /// Inverse of DateToTicks: 6 gives the epoch plus 3600 seconds. Precision below ten minutes
        /// is lost on the round trip.
        /// </summary>
        private DateTime TicksToDate(int tics)
        {
            var ep = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return ep.AddSeconds(tics * 600);
        }
        #endregion
    }
}
