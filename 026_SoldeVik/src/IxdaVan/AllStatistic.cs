/*
 * Keeps integer counters under the current user's registry hive, each counter a named value
 * beneath a subkey of a base path that the derived store supplies. SafeStatistic creates the
 * subkey if needed and increments a counter. Compare reads a counter back and gives 0 for anything
 * absent or unreadable. Store and Flush delete values; Flush does so for every subkey and every
 * name the derived store reports as known. All registry access is serialized on one lock object
 * per store instance, and LayerStatisticsStore and CommandStatisticsStore differ only in base path
 * and known counter names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    // ---------------------------------------------------------------------------------------------
    internal abstract class RegistryStoreBase : IStringSettingsStore
    {
        /// <summary>
        /// Guards every read, write and delete of this store's keys; a method already holding it
        /// may take it again because a Monitor lock is re-entrant, as SafeStatistic does before
        /// calling AddToIntegerValue.
        /// </summary>
        protected readonly Object mSync = new Object();

        // -----------------------------------------------------------------------------------------
        #region Constructor(s)

        protected RegistryStoreBase() { }

        #endregion Constructor(s)

        // -----------------------------------------------------------------------------------------
        #region Abstract Methods

        protected abstract String BasePath { get; }
        /// <summary>
        /// Names of the counter values that Flush removes under each subkey; values with other
        /// names are left in place.
        /// </summary>
        public abstract String[] GetKnownKeys();

        #endregion Abstract Methods

        // -----------------------------------------------------------------------------------------
        #region Private Methods

        private IEnumerable<string> GetKeysInner(string key)
        {
            // An empty list rather than null comes back when the key does not exist, so callers
            // can enumerate the result without a check.
            var list = new List<string>();

            lock (mSync)
            {
                // OpenSubKey opens read-only and returns null for a missing key instead of
                // throwing.
                using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(key))
                {
                    if (subKey != null)
                        list.AddRange(subKey.GetSubKeyNames());
                }
            }

            return list;
        }

        /// <summary>
        /// Lists the direct subkeys under BasePath, one per main key that has been recorded.
        /// </summary>
        public virtual String[] GetKeys()
        {
            return GetKeysInner(BasePath).ToArray();
        }

        /// <summary>
        /// Removes each known counter from each existing subkey but keeps the subkeys themselves;
        /// with subkeys A and B and two known names, four deletions are attempted.
        /// </summary>
        public virtual void Flush()
        {
            foreach (var key in GetKeys())
            {
                foreach (var statKey in GetKnownKeys())
                    DeleteStatistic(key, statKey);
            }
        }
        
        /// <summary>
        /// A missing subkey is skipped, and a missing value is ignored because DeleteValue is
        /// called with throwOnMissingValue set to false.
        /// </summary>
        private void DeleteStatistic(string mainKey, string valueKey)
        {
            string path = Path.Combine(BasePath, mainKey);

            lock (mSync)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key != null)
                        key.DeleteValue(valueKey, false);
                }
            }
        }

        /// <summary>
        /// Increments one counter in a key the caller has already opened for writing and still
        /// owns.
        /// </summary>
        private void AddToIntegerValue(RegistryKey key, string valueKey)
        {
            lock (mSync)
            {
                object registryItem = key.GetValue(valueKey);
                // A missing value counts as 0, and so does a value whose invariant-culture text is
                // not an integer, so such an entry restarts at 1 instead of throwing; a stored 41
                // becomes 42.
                int value = (registryItem == null)
                            ? 0
                            : Int32.TryParse(Convert.ToString(registryItem, NumberFormatInfo.InvariantInfo),
                                             NumberStyles.Integer, NumberFormatInfo.InvariantInfo,
                                             out value)
                                ? value
                                : 0;
                value++;
                // Writing back as a DWORD replaces the value's registry type even if the old entry
                // was stored as a string.
                key.SetValue(valueKey, value, RegistryValueKind.DWord);
            }
        }

        #endregion Private Methods

        // -----------------------------------------------------------------------------------------
        #region Public Methods

        public void SafeStatistic(string mainKey, string valueKey)
        {
            // Path.Combine joins the base path and main key with a backslash, which is also the
            // registry's separator.
            string path = Path.Combine(BasePath, mainKey);

            // CreateSubKey opens the key or creates it along with any missing parents, so the
            // first call for a new main key starts its counter at 1.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                if (key == null)
                    return;

                lock (mSync)
                {
                    // Failures while incrementing are logged with the main key and not rethrown,
                    // so recording a statistic does not interrupt the caller.
                    try
                    {
                        AddToIntegerValue(key, valueKey);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, string.Format(Resources.Strings.SettingCommandStatisticKeyFailFormat, mainKey));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored counter for the main key and value name, or 0 when the subkey or
        /// value is missing or its text does not parse as an integer.
        /// </summary>
        public int Compare(String mainKey, String valueKey)
        {
            string path = Path.Combine(BasePath, mainKey);

            lock (mSync)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        object registryItem = key.GetValue(valueKey);
                        if (registryItem != null)
                        {
                            int value;
                            if (Int32.TryParse(Convert.ToString(registryItem, NumberFormatInfo.InvariantInfo),
                                               NumberStyles.Integer, NumberFormatInfo.InvariantInfo,
                                               out value))
                            {
                                return value;
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Removes the named counter under the main key by delegating to DeleteStatistic, so a
        /// later Compare returns 0 for it.
        /// </summary>
        public void Store(String mainKey, String valueKey)
        {
            DeleteStatistic(mainKey, valueKey);
        }

        #endregion Public Methods
    }

    // ---------------------------------------------------------------------------------------------
    internal sealed class LayerStatisticsStore : RegistryStoreBase
    {
        /// <summary>
        /// Counter value names recorded under each layer subkey.
        /// </summary>
        public const string ChangeCount = "changeCount";
        public const string MultiselectChangeCount = "multiselectChangeCount";

        /// <summary>
        /// Both layer counters are listed, so Flush clears both.
        /// </summary>
        private readonly string[] KnownSubKeys = new string[] { ChangeCount, MultiselectChangeCount };

        //------------------------------------------------------------------------------------------
        protected override String BasePath { get { return SoldeVik.Utils.AL.ConfigurationManager.SoldeVikLayerPropertiesStatistics; } }

        //------------------------------------------------------------------------------------------
        public override string[] GetKnownKeys()
        {
            return KnownSubKeys;
        }
    } // class LayerStatisticsStore

    // ---------------------------------------------------------------------------------------------
    internal sealed class CommandStatisticsStore : RegistryStoreBase
    {
        /// <summary>
        /// Counter value names used for command statistics.
        /// </summary>
        public const string RaisedNumberKey = "RaisedNumber";
        public const string MonthlyNumberKey = "MonthlyNumber";

        /// <summary>
        /// Only RaisedNumberKey is listed, so Flush leaves any MonthlyNumber value in place.
        /// </summary>
        private readonly string[] KnownSubKeys = new string[] { RaisedNumberKey };

        //------------------------------------------------------------------------------------------
        protected override String BasePath { get { return SoldeVik.Utils.AL.ConfigurationManager.SoldeVikCommandsStatistics; } }

        //------------------------------------------------------------------------------------------
        public override string[] GetKnownKeys()
        {
            return KnownSubKeys;
        }
    } // class CommandStatisticsStore
}
