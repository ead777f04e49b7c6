using System;
using System.Globalization;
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
