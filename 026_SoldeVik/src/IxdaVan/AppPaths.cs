/*
 * Holds the application's registry key paths, log folder and build strings as static fields, some
 * taken from StringLookup.Decrypt and others given as constants under Software\SoldeVik\IxdaVan.
 * The order of initialization matters. VersionedRootKey reads BuildInfo.VersionText, which causes
 * that nested class to initialize first. VersionedStatisticsKey reads VersionedRootKey from the
 * same class.
 */
using System;

namespace IxdaVan
{
    static class AppPaths
    {
        public static readonly string ProtectedValueA = StringLookup.Decrypt("", 61686);

        public static readonly string ProtectedValueB = StringLookup.Decrypt("", 58550);

        public static class BuildInfo
        {
            /// <summary>
            /// String.Format puts 25 and 0 into the decrypted pattern, and the text that results
            /// depends on which placeholders that pattern holds.
            /// </summary>
            public static readonly string VersionText = String.Format(StringLookup.Decrypt("", 63423),
                                                                25, 0);
            internal static readonly string BuildTag = StringLookup.Decrypt("", 60190);

        } // BuildInfo

        public static class RegistryPaths
        {
           public const string RootKey = "Software\\SoldeVik\\IxdaVan";
           public const string UiSettingsKey = "Software\\SoldeVik\\IxdaVan\\UI\\Settings";

            /// <summary>
            /// Ends with the formatted version text, so this key changes whenever VersionText
            /// changes.
            /// </summary>
            public static readonly string VersionedRootKey = StringLookup.Decrypt("", 61851) + AppPaths.BuildInfo.VersionText;

            public static readonly string ProductKey = StringLookup.Decrypt("", 57478);
            public static readonly string EncodedKeyA = StringLookup.Decrypt("", 58238);
            public static readonly string EncodedKeyB = StringLookup.Decrypt("", 59056);
            public const string GeneralKey = "Software\\SoldeVik\\IxdaVan\\General";
            public static readonly string OptionsKey = StringLookup.Decrypt("", 59023);

            public const string StatisticsKey = "Software\\SoldeVik\\IxdaVan\\Statistics";
            /// <summary>
            /// Declared after VersionedRootKey so that field is already set when this runs; above
            /// it, the concatenation would see null and keep only the suffix.
            /// </summary>
            public static readonly string VersionedStatisticsKey = VersionedRootKey + StringLookup.Decrypt("", 58946);
            public const string CommandStatisticsKey = "Software\\SoldeVik\\IxdaVan\\Statistics\\Commands";
            public const string LayerPropertiesStatisticsKey = "Software\\SoldeVik\\IxdaVan\\Statistics\\Commands\\LayerProperties";
        }

        public static class LogPaths
        {
            /// <summary>
            /// Relative path with no drive or root, so it has to be combined with a base folder
            /// before use.
            /// </summary>
            public const string LogFolder = "SoldeVik\\IxdaVan\\Logs";
        }
    }
}
