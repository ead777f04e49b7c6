using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Where the suite keeps its settings in the registry: a key per <see cref="ConfigurationType"/>.
    /// </summary>
    public static class ConfigurationManager
    {
        public static readonly string SOLDEVIK_GENERAL = SoldeVikConfiguration.Registry.SoldeVikGeneral;

        /// <summary>
        /// The culture that the suite's texts are shown in: the user interface culture in force.
        /// </summary>
        public static CultureInfo CurrentUiCulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        /// <summary>The suite's install folder: the folder its assembly was loaded from.</summary>
        public static readonly string APP_DIRECTORY = Path.GetDirectoryName(typeof(ConfigurationManager).Assembly.Location);

        /// <summary>The culture the suite shows its resources in: the user's.</summary>
        public static CultureInfo CurrentUICulture
        {
            get { return CultureInfo.CurrentUICulture; }
        }

        /// <summary>The value stored under the key in the user's settings of that type and name, else the default.</summary>
        public static object LoadSettings(ConfigurationType type, string name, string key, object defaultValue)
        {
            using (var subkey = OpenRegistrySubkey(Registry.CurrentUser, type, name, false))
                return subkey == null ? defaultValue : subkey.GetValue(key, defaultValue);
        }

        public static object LoadSettings(ConfigurationType type, string name, string key)
        {
            return LoadSettings(type, name, key, null);
        }

        /// <summary>The value stored under the key in the suite's general settings of that name, else the default.</summary>
        public static object LoadSettings(string name, string key, object defaultValue = null)
        {
            return LoadSettings(ConfigurationType.General, name, key, defaultValue);
        }

        /// <summary>The whole number stored under the key in the user's settings of that type and name, else the default.</summary>
        public static int GetInt32ConfigPropertyValue(ConfigurationType type, string name, string key, int defaultValue)
        {
            return Convert.ToInt32(LoadSettings(type, name, key, defaultValue), CultureInfo.InvariantCulture);
        }

        public static void SetInt32ConfigPropertyValue(ConfigurationType type, string name, string key, int value)
        {
            SaveSettings(type, name, key, value);
        }

        public static void SaveSettings(string name, string key, object value)
        {
            SaveSettings(ConfigurationType.General, name, key, value);
        }

        public static void SaveSettings(ConfigurationType type, string name, string key, object value)
        {
            using (var subkey = OpenRegistrySubkey(Registry.CurrentUser, type, name, true))
                subkey.SetValue(key, value);
        }

        /// <summary>The values stored under the keys in the user's settings of that type and name; a key not stored is left out.</summary>
        public static Dictionary<string, object> LoadSettings(ConfigurationType type, string name, string[] keys)
        {
            var settings = new Dictionary<string, object>();
            using (var subkey = OpenRegistrySubkey(Registry.CurrentUser, type, name, false))
                foreach (string key in keys)
                {
                    object value = subkey == null ? null : subkey.GetValue(key);
                    if (value != null)
                        settings[key] = value;
                }
            return settings;
        }

        public static void SaveSettings(ConfigurationType type, string name, IDictionary<string, object> settings)
        {
            using (var subkey = OpenRegistrySubkey(Registry.CurrentUser, type, name, true))
                foreach (var setting in settings)
                    subkey.SetValue(setting.Key, setting.Value);
        }

        public static RegistryKey OpenRegistrySubkey(RegistryKey root, ConfigurationType type, string name, bool writable)
        {
            string path = GetRegistryPath(type) + @"\" + name;
            return writable ? root.CreateSubKey(path) : root.OpenSubKey(path);
        }

        private static string GetRegistryPath(ConfigurationType type)
        {
            switch (type)
            {
                case ConfigurationType.General:
                    return SoldeVikConfiguration.Registry.SoldeVikGeneral;
                case ConfigurationType.Components:
                    return SoldeVikConfiguration.Registry.SoldeVikComponents;
                case ConfigurationType.Gui:
                    return SoldeVikConfiguration.Registry.SoldeVikGui;
                default:
                    return SoldeVikConfiguration.Registry.SoldeVikCurrentVersionRoot;
            }
        }
    }
}
