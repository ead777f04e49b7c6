/*
 * Repeats ProductPaths under other class names, with the same lookup ids, the same format
 * arguments and the same literal paths. Each value here therefore equals its counterpart there,
 * and a change to one needs the same change in the other to keep them equal.
 */
namespace IxdaVan
{
    static class ProductPathsAlt
    {
        public static readonly string BaseFolderNameAlt = StringLookup.Decrypt("", 61686);
        public static readonly string SubFolderNameAlt = StringLookup.Decrypt("", 58550);

        public static class BuildInfoAlt
        {
            public static readonly string VersionString = string.Format(StringLookup.Decrypt("", 63423), 25, 0);
            internal static readonly string BuildLabel = StringLookup.Decrypt("", 60190);
        }

        public static class RegistryPathsAlt
        {
            public const string RootKey = @"Software\SoldeVik\IxdaVan";
            public const string UiSettingsKey = @"Software\SoldeVik\IxdaVan\UI\Settings";
            /// <summary>
            /// Reading BuildInfoAlt.VersionString runs that nested class's initializer before the
            /// concatenation.
            /// </summary>
            public static readonly string VersionKey = StringLookup.Decrypt("", 61851) + BuildInfoAlt.VersionString;
            public static readonly string AdditionalKey1 = StringLookup.Decrypt("", 57478);
            public static readonly string AdditionalKey2 = StringLookup.Decrypt("", 58238);
            public static readonly string AdditionalKey3 = StringLookup.Decrypt("", 59056);
            public const string GeneralKey = @"Software\SoldeVik\IxdaVan\General";
            public static readonly string AdditionalKey4 = StringLookup.Decrypt("", 59023);
            public const string StatisticsKey = @"Software\SoldeVik\IxdaVan\Statistics";
            /// <summary>
            /// This field depends on VersionKey being declared above it. After a reorder it would
            /// see null and keep only the looked-up suffix.
            /// </summary>
            public static readonly string VersionStatisticsKey = VersionKey + StringLookup.Decrypt("", 58946);
            public const string StatisticsCommandsKey = @"Software\SoldeVik\IxdaVan\Statistics\Commands";
            public const string LayerPropertiesStatisticsKey = @"Software\SoldeVik\IxdaVan\Statistics\Commands\LayerProperties";
        }

        public static class LogPathsAlt
        {
            /// <summary>
            /// The path is relative and needs a base directory.
            /// </summary>
            public const string LogsFolder = @"SoldeVik\IxdaVan\Logs";
        }
    }
}
