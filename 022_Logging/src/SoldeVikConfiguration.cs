using System;

/// <summary>
/// Contains compile-time constants, used in all SoldeVik solutions.
/// </summary>
internal static class SoldeVikConfiguration
{
    /// <summary>
    /// Contains strings with locale-indepenedent presentation of SoldeVik company name.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "string encryption", Exclude = true)]
    public static readonly string CompanyName = "SoldeVik";

    /// <summary>
    /// Contains strings with locale-indepenedent presentation of SoldeVik product name.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "string encryption", Exclude = true)]
    public static readonly string ProductName = "IxdaVan";

    /// <summary>
    /// Contains version-related compile-time constants.
    /// </summary>
    public static class Version
    {
        /// <summary>
        /// Overall version of run-time part of SoldeVik system, that is complied against specifc runtime version.
        /// </summary>
        public const int Major = 25; // should be a "const" equal to latest 2 digits of year number: 2013 => 13; 2015 => 15, and so on...

        /// <summary>
        /// Version of mostly non-functional aspects of SoldeVik: registry locations, file locations, etc.
        /// </summary>
        public const int Minor = 0;

        /// <summary>
        /// String presentation of SoldeVik version.
        /// </summary>
        public static readonly string VersionString = string.Format("{0}.{1}", Major, Minor);

        /// <summary>
        /// Used to distinct the data of IxdaVan of the same combined version number.
        /// </summary>
        internal static readonly string GlobalId = "d0f8d8d1-7f77-4aa5-a711-d3b348e3f216";
    }

    /// <summary>
    /// Registry-related compile-time constants.
    /// </summary>
    public static class Registry
    {
        /// <summary>
        /// Registry path (relative to HKEY_CURRENT_USER) that contains SoldeVik' preferences and some other information.
        /// </summary>
        public const string SoldeVikRoot = @"Software\SoldeVik\IxdaVan";

        /// <summary>
        /// Path to version-specific SoldeVik statistics root key.
        /// </summary>
        public static readonly string SoldeVikCurrentVersionRoot = $@"{SoldeVikRoot}\{Version.VersionString}";

        /// <summary>
        /// Content generally used in SoldeVik
        /// </summary>
        public static readonly string SoldeVikGeneral = SoldeVikRoot + @"\General";

        /// <summary>
        /// Component data storage
        /// </summary>
        public static readonly string SoldeVikCommon = SoldeVikRoot + @"\Common";

        /// <summary>
        /// Registry path to GUI-related subtree.
        /// </summary>
        public const string SoldeVikGui = SoldeVikRoot + @"\UI\Settings";

        /// <summary>
        /// Registry path to transfer general information.
        /// </summary>
        public const string SoldeVikGeneralConst = SoldeVikRoot + @"\General";

        /// <summary>
        /// Registry path to general statistics-related subtree.
        /// </summary>
        public const string SoldeVikStatisticsRoot = SoldeVikRoot + @"\Statistics";

        /// <summary>
        /// Registry path to commands statistics-related subtree.
        /// </summary>
        public const string SoldeVikCommandsStatistics = SoldeVikStatisticsRoot + @"\Commands";

        /// <summary>
        /// Registry path to command clicks statistics subtree.
        /// </summary>
        public static readonly string SoldeVikClickStatistics = SoldeVikCommandsStatistics;

        /// <summary>
        /// Registry path to Layer Properties command statistics-related subtree.
        /// </summary>
        public const string SoldeVikLayerPropertiesStatistics = SoldeVikCommandsStatistics + @"\LayerProperties";

        /// <summary>
        /// Component data storage
        /// </summary>
        public static readonly string SoldeVikComponents = SoldeVikRoot + @"\Components";

        /// <summary>
        /// Current-version data storage
        /// </summary>
        public static readonly string SoldeVikStatisticsInfo = SoldeVikCurrentVersionRoot + @"\StatisticInfo";
    }

    /// <summary>
    /// AppData folder related constants.
    /// </summary>
    public static class AppData
    {
        /// <summary>
        /// AppData-relative subfolder that contains SoldeVik-specific local application temp data.
        /// </summary>
        public const string SoldeVikLogsFolder = @"SoldeVik\IxdaVan\Logs";
    }
}

/// <summary>
/// Represents an SoldeVik product name.
/// </summary>
[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
[System.Reflection.Obfuscation(Feature = "string encryption", Exclude = true)]
internal sealed partial class IxdaVanductName
{
    /// <summary>
    /// Contains string info about SoldeVik product name.
    /// </summary>
    public const string Value = "IxdaVan";
}
