/*
 * Gathers diagnostic facts about the running application and its licence, an ArcGIS Desktop
 * installation, and the host system. Each fact comes from one of these sources: the executing
 * assembly, the registry, a PE header on disk, OSInfo, or kernel32 calls. Each getter re-reads its
 * source on every access, and most getters swallow exceptions and return null. The BuildReport
 * methods evaluate those properties into dictionaries keyed by strings from StringLookup.Decrypt,
 * and each one drops rows whose value is empty. Every ArcGIS registry path is built from the
 * release name derived from ArcGisUtils.ArcGisVersion, so when no version is detected those
 * lookups yield null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// The suppression covers the empty catch blocks below, which turn any read failure into a null
    /// result instead of an exception reaching the report builders.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
    internal static class EnvironmentReports
    {
        /// <summary>
        /// Reports licence and executable details. Product, Owner, Company and ComputerHostId
        /// forward to TimeLimitedLicense, ExtraLicenseInfo forwards to MachineIdentity.MachineId,
        /// and the version and directory come from the executing assembly's file.
        /// </summary>
        public static class LicenseReport
        {
            public const string ProductLabel = "Product";
            public const string VersionLabel = "Version";
            public const string InstallDirectoryLabel = "Installation directory";
            public const string UserLabel = "User";
            public const string CompanyLabel = "Company";
            public const string ActivationHostIdLabel = "Activation Host ID";
            public const string ComputerHostIdLabel = "Computer Host ID";

            public static string Product
            {
                get { return TimeLimitedLicense.Product; }
            }

            /// <summary>
            /// Returns null when the assembly has no file location, which is the case for an
            /// assembly loaded from a byte array, or when reading the version resource throws.
            /// </summary>
            public static System.Version ExecutableVersion
            {
                get
                {
                    try
                    {
                        var executingPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

                        if (!string.IsNullOrEmpty(executingPath))
                        {
                            var fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(executingPath);
                            return new System.Version(fvi.ProductMajorPart, fvi.ProductMinorPart, fvi.ProductBuildPart);
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// Returns the folder that holds the executing assembly, or null when Location is empty
            /// or GetDirectoryName throws.
            /// </summary>
            public static string InstallDirectory
            {
                get
                {
                    try
                    {
                        var executingPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

                        if (!string.IsNullOrEmpty(executingPath))
                            return Path.GetDirectoryName(executingPath);
                    }
                    catch { }

                    return null;
                }
            }

            public static string Owner
            {
                get { return TimeLimitedLicense.Owner; }
            }

            public static string Company
            {
                get { return TimeLimitedLicense.Company; }
            }

            public static string ComputerHostId
            {
                get { return TimeLimitedLicense.HostId; }
            }

            public static string ExtraLicenseInfo
            {
                get { return MachineIdentity.MachineId; }
            }

            public static System.Collections.Generic.IReadOnlyDictionary<string, string> BuildReport()
            {
                var appVersion = ExecutableVersion;
                // Version.ToString(n) throws when n exceeds the defined parts, so a version whose
                // Build is undefined (-1) is printed with two parts. A null version gives a null
                // string through the null-conditional operator; for 3.2.15 the result is "3.2.15".
                var appVersionString = appVersion?.ToString(appVersion.Build < 0 ? 2 : 3);

                // Each property is evaluated once here. The lookup keys must all differ, because a
                // duplicate key in a Dictionary collection initializer throws ArgumentException.
                var info = new Dictionary<string, string>
                {
                    { StringLookup.Decrypt("", 63486), Product },
                    { StringLookup.Decrypt("", 60869), appVersionString },
                    { StringLookup.Decrypt("", 61660), InstallDirectory },
                    { StringLookup.Decrypt("", 62725), Owner },
                    { StringLookup.Decrypt("", 58111), Company },
                    { StringLookup.Decrypt("", 58508), ComputerHostId },
                    { StringLookup.Decrypt("", 62408), ExtraLicenseInfo },
                };

                // Removes rows whose value is null or empty, so a fact that could not be read
                // leaves no row at all.
                return info.Where(kv => !string.IsNullOrEmpty(kv.Value)).ToDictionary(kv => kv.Key, kv => kv.Value);
            }
        }

        /// <summary>
        /// Reads ArcGIS Desktop settings from a release-specific key in the 32-bit view of HKLM and
        /// from the toolbox settings under HKCU. It also reads the bitness of an installed
        /// executable, and exposes the results as separate report groups plus a merged report.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        public static class ArcGisReport
        {
            private const string DesktopKeyPath = "Software\\ESRI\\Desktop";
            private const string LicenseKeyPath = "Software\\ESRI\\License";
            private const string EsriKeyPath = "Software\\ESRI";
            private const string ProductNameValue = "ProductName";
            private const string RealVersionValue = "RealVersion";
            private const string BuildNumberValue = "BuildNumber";
            private const string VersionValue = "Version";
            private const string SpBuildValue = "SPBuild";
            private const string InstallDirValue = "InstallDir";
            private const string RuntimeServerPath = "bin64\\RuntimeLocalServer.exe";
            private const string ToolboxSettingsPath = "\\ArcToolbox\\Settings";
            private const string ProductLanguageValue = "ProductLanguage";
            private const string UiLangIdValue = "UILANGID";
            private const string AddOutputsToDisplayValue = "AddOutputsToDisplay";
            private const string OverwriteOutputValue = "OverwriteOutput";
            private const string RunInBackgroundValue = "RunInBackground";
            private const string SoftwareClassValue = "SOFTWARE_CLASS";
            public const string ProductLabel = "Product";
            public const string VersionLabel = "Version";
            public const string ServicePackLabel = "Service pack";
            public const string InstallDirectoryLabel = "Installation directory";
            public const string Is64BitGpLabel = "64bit GP";
            public const string ProductLanguageLabel = "Product language";
            public const string DisplayLanguageLabel = "Display language";
            public const string OutputsToDisplayLabel = "Outputs to display";
            public const string OverwriteOutputLabel = "Overwrite output";
            public const string RunInBackgroundLabel = "Run in background";
            public const string ArcGisLicenseLabel = "ArcGIS license";
            public const string ArcGisExtensionsLabel = "ArcGIS extensions";

            /// <summary>
            /// OpenDesktopKey hands over an open key, and the using block disposes it, so every
            /// getter opens and closes its own handle.
            /// </summary>
            public static string ProductName
            {
                get
                {
                    try
                    {
                        using (var key = OpenDesktopKey())
                        {
                            if (key != null)
                            {
                                var value = key.GetValue(StringLookup.Decrypt("", 58527));
                                if (value != null)
                                    return Convert.ToString(value);
                            }
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// First tries the value read by GetStringValue and returns it unchanged if it parses
            /// as a Version. Otherwise it assembles a version from the separate real-version,
            /// service-pack and user-version values.
            /// </summary>
            public static string ProductVersion
            {
                get
                {
                    try
                    {
                        using (var key = OpenDesktopKey())
                        {
                            if (key != null)
                            {
                                var versionString = GetStringValue(key);
                                System.Version version;
                                if (versionString != null && System.Version.TryParse(versionString, out version))
                                    return version.ToString();

                                // When the real-version value is missing or unparsable,
                                // realVersion stays null, reading its Major throws, and the catch
                                // below turns that into a null result.
                                System.Version realVersion = null;
                                var realVersionValue = key.GetValue(StringLookup.Decrypt("", 60782));
                                if (realVersionValue != null)
                                    System.Version.TryParse(Convert.ToString(realVersionValue), out realVersion);

                                // do the service pack value parsing
                                var spBuildValue = key.GetValue(StringLookup.Decrypt("", 61678));
                                int spBuild;
                                // A missing or non-integer service-pack value becomes -1, which
                                // later means that no revision part is emitted.
                                if (spBuildValue == null || !int.TryParse(Convert.ToString(spBuildValue, CultureInfo.InvariantCulture), out spBuild))
                                    spBuild = -1;

                                System.Version userVersion = null;
                                var userVersionValue = key.GetValue(StringLookup.Decrypt("", 60869));
                                if (userVersionValue != null)
                                    System.Version.TryParse(Convert.ToString(userVersionValue), out userVersion);

                                // decide which version to use
                                var major = realVersion.Major;
                                var minor = realVersion.Minor;
                                var build = Math.Max(realVersion.Build, 0);
                                var revision = userVersion != null ? Math.Max(userVersion.Build, spBuild) : spBuild;
                                var v = revision > -1 ? new System.Version(major, minor, build, revision) : new System.Version(major, minor, build);
                                return v.ToString();
                            }
                        }
                    }
                    catch { }

                    return null;
                }
            }

            
            /// <summary>
            /// Answers only for detected releases below 10.2 and returns null for all later ones.
            /// </summary>
            public static string InstallDirectory
            {
                get
                {
                    string v = null;

                    try
                    {
                        var version = ArcGisUtils.ArcGisVersion;
                        // Traces: 9.3 passes because its major is under 10, 10.1 passes because
                        // its minor is under 2, and 10.2 or 11.0 fail.
                        if (version != null && version.Major <= 10 && (version.Major < 10 || version.Minor < 2))
                        {
                            using (var key = OpenDesktopKey())
                            {
                                if (key != null)
                                    v = GetStringValue(key);
                            }

                            return v;
                        }
                    }
                    catch { }

                    return null;
                }
            }


            /// <summary>
            /// Returns the raw value from the desktop key. Is64BitInstall uses this value as a
            /// directory, and BuildDesktopReport files it under the key id that LicenseReport uses
            /// for its installation directory.
            /// </summary>
            public static string ProductEdition
            {
                get
                {
                    try
                    {
                        using (var key = OpenDesktopKey())
                        {
                            if (key != null)
                            {
                                var value = key.GetValue(StringLookup.Decrypt("", 61445));
                                if (value != null)
                                    return Convert.ToString(value);
                            }
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// Tri-state result: null when the directory is missing, when a header read fails, or
            /// when the machine value is unrecognised; false when the file does not exist; true or
            /// false from the PE machine field otherwise.
            /// </summary>
            public static bool? Is64BitInstall
            {
                get
                {
                    try
                    {
                        var dir = ProductEdition;
                        if (dir != null)
                        {
                            if (Directory.Exists(dir))
                            {
                                var path = Path.Combine(dir, StringLookup.Decrypt("", 57693));
                                if (!string.IsNullOrEmpty(path))
                                {
                                    if (File.Exists(path))
                                    {
                                        using (var stream = File.Open(path, FileMode.Open, FileAccess.Read))
                                        {
                                            if (stream != null && stream.CanSeek)
                                            {
                                                var bytes = new byte[4];

                                                // The DOS header begins with the bytes 'M' 'Z',
                                                // which read as a little-endian UInt16 give 0x5A4D.
                                                if (stream.Read(bytes, 0, 2) == 2 && BitConverter.ToUInt16(bytes, 0) == 0x5A4D)
                                                {
                                                    // Offset 0x3C of the DOS header holds the 32-bit
                                                    // file offset of the PE signature.
                                                    var fileAddressOfNewExeHeader = 0x3C;
                                                    stream.Seek(fileAddressOfNewExeHeader, SeekOrigin.Begin);
                                                    if (stream.Read(bytes, 0, 4) == 4)
                                                    {
                                                        var offset = BitConverter.ToUInt32(bytes, 0);
                                                        stream.Seek(offset, SeekOrigin.Begin);
                                                        // The PE signature 'P' 'E' reads as 0x4550. It is
                                                        // followed by two zero bytes, which the Seek skips,
                                                        // so the next two bytes are the COFF machine field.
                                                        if (stream.Read(bytes, 0, 2) == 2 && BitConverter.ToUInt16(bytes, 0) == 0x4550)
                                                        {
                                                            stream.Seek(2, SeekOrigin.Current);
                                                            if (stream.Read(bytes, 0, 2) == 2)
                                                            {
                                                                var machine = BitConverter.ToUInt32(bytes, 0);
                                                                // Per the PE format, 0x8664 is x64 and 0x0200 is
                                                                // Itanium, both counted as 64-bit, while 0x014C is
                                                                // x86.
                                                                if (machine == 0x0200 || machine == 0x8664)
                                                                    return true;

                                                                if (machine == 0x014C)
                                                                    return false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            return null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        return null;
                                                    }
                                                }
                                                else
                                                {
                                                    return null;
                                                }
                                            }
                                            else
                                            {
                                                return null;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A directory without the file counts as a not-64-bit
                                        // install, unlike an unreadable header, which gives null.
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// The value goes through FormatLanguage, so a numeric LCID is shown together with its
            /// culture name, while other text passes through unchanged.
            /// </summary>
            public static string ProductLanguage
            {
                get
                {
                    try
                    {
                        using (var key = OpenDesktopKey())
                        {
                            if (key != null)
                            {
                                var value = key.GetValue(StringLookup.Decrypt("", 60145));
                                if (value != null)
                                    return FormatLanguage(Convert.ToString(value, CultureInfo.InvariantCulture));
                            }
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// Opens a looked-up HKCU key in the process's default registry view, unlike the
            /// desktop key, which is forced to the 32-bit view.
            /// </summary>
            public static string DisplayLanguage
            {
                get
                {
                    try
                    {
                        using (var key = Registry.CurrentUser.OpenSubKey(StringLookup.Decrypt("", 61102), false))
                        {
                            if (key != null)
                            {
                                var value = key.GetValue(StringLookup.Decrypt("", 62236));
                                if (value != null)
                                    return FormatLanguage(Convert.ToString(value, CultureInfo.InvariantCulture));
                            }
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// These three flags are tri-state: null when the settings key or the value is missing,
            /// or when the value matches neither looked-up text in GetSettingFlag.
            /// </summary>
            public static bool? OutputsToDisplay
            {
                get { return GetSettingFlag(StringLookup.Decrypt("", 57591)); }
            }

            public static bool? OverwriteOutput
            {
                get { return GetSettingFlag(StringLookup.Decrypt("", 60696)); }
            }

            public static bool? RunInBackground
            {
                get { return GetSettingFlag(StringLookup.Decrypt("", 59168)); }
            }

            /// <summary>
            /// Uses the same release name as OpenDesktopKey but appends it to a different looked-up
            /// prefix, again in the 32-bit HKLM view.
            /// </summary>
            public static string ArcGisLicense
            {
                get
                {
                    try
                    {
                        var releaseName = GetReleaseName();
                        if (!string.IsNullOrEmpty(releaseName))
                        {
                            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                            {
                                using (var key = baseKey.OpenSubKey(StringLookup.Decrypt("", 58798) + releaseName, false))
                                {
                                    if (key != null)
                                    {
                                        var value = key.GetValue(StringLookup.Decrypt("", 59605));
                                        if (value != null)
                                            return Convert.ToString(value);
                                    }
                                }
                            }
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// Copies the names from ArcGisUtils into a new list on every access and sorts it with
            /// the default, culture-sensitive string comparer. Exceptions from ArcGisUtils are not
            /// caught here.
            /// </summary>
            public static System.Collections.Generic.IEnumerable<string> ArcGisExtensions
            {
                get
                {
                    var extensions = ArcGisUtils.GetExtensionNames().ToList();
                    extensions.Sort();

                    return extensions;
                }
            }

            /// <summary>
            /// Keeps only the major and minor parts, so 10.8.1 becomes "10.8". This string selects
            /// the release-specific registry subkeys.
            /// </summary>
            private static string GetReleaseName()
            {
                var version = ArcGisUtils.ArcGisVersion;
                if (version != null)
                    return version.ToString(2);

                return null;
            }

            /// <summary>
            /// The caller owns and disposes the key. The invariant culture keeps numeric registry
            /// values formatted the same way on every machine.
            /// </summary>
            private static string GetStringValue(RegistryKey key)
            {
                var value = key.GetValue(StringLookup.Decrypt("", 62948));
                if (value != null)
                    return Convert.ToString(value, CultureInfo.InvariantCulture);

                return null;
            }

            /// <summary>
            /// The caller must dispose the returned key. The subkey has its own handle, so it stays
            /// usable after the using block disposes the base key. Registry32 forces the 32-bit
            /// registry view even in a 64-bit process.
            /// </summary>
            private static RegistryKey OpenDesktopKey()
            {
                try
                {
                    var releaseName = GetReleaseName();
                    if (!string.IsNullOrEmpty(releaseName))
                    {
                        using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                            return baseKey.OpenSubKey(StringLookup.Decrypt("", 59560) + releaseName, false);
                    }
                }
                catch { }

                return null;
            }

            /// <summary>
            /// Builds the same prefix-plus-release path as OpenDesktopKey with a looked-up suffix,
            /// but under HKCU and in the default view. The caller disposes the key.
            /// </summary>
            private static RegistryKey OpenToolboxSettingsKey()
            {
                try
                {
                    var releaseName = GetReleaseName();
                    if (!string.IsNullOrEmpty(releaseName))
                        return Registry.CurrentUser.OpenSubKey(StringLookup.Decrypt("", 59560) + releaseName + StringLookup.Decrypt("", 62717), false);
                }
                catch { }

                return null;
            }

            /// <summary>
            /// The registry value is converted to invariant text and compared with == against the
            /// two looked-up strings, which is an exact, case-sensitive match.
            /// </summary>
            private static bool? GetSettingFlag(string value)
            {
                try
                {
                    using (var key = OpenToolboxSettingsKey())
                    {
                        if (key != null)
                        {
                            var v = key.GetValue(value);
                            if (v != null)
                            {
                                var s = Convert.ToString(v, CultureInfo.InvariantCulture);
                                if (s == StringLookup.Decrypt("", 58718))
                                    return true;
                                if (s == StringLookup.Decrypt("", 61489))
                                    return false;
                            }
                        }
                    }
                }
                catch { }

                return null;
            }

            /// <summary>
            /// Accepts integers with surrounding whitespace. A negative LCID makes GetCultureInfo
            /// throw ArgumentOutOfRangeException, an unknown one throws CultureNotFoundException,
            /// and both fall back to returning the input unchanged. Null, whitespace and
            /// non-numeric input are also returned unchanged.
            /// </summary>
            private static string FormatLanguage(string s)
            {
                if (!string.IsNullOrWhiteSpace(s))
                {
                    try
                    {
                        int lcid;
                        if (int.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, NumberFormatInfo.InvariantInfo, out lcid))
                        {
                            var ci = CultureInfo.GetCultureInfo(lcid);
                            if (ci != null)
                                return string.Format(StringLookup.Decrypt("", 59657), lcid, ci.Name);
                        }
                    }
                    catch (ArgumentOutOfRangeException) { }
                    catch (CultureNotFoundException) { }
                }
                
                return s;
            }

            /// <summary>
            /// Unlike BuildReport, this does not filter, so values may be null. A bool? value
            /// prints as "True" or "False".
            /// </summary>
            public static System.Collections.Generic.IReadOnlyDictionary<string, string> BuildDesktopReport()
            {
                var esri = new Dictionary<string, string>
                {
                    { StringLookup.Decrypt("", 63486), ProductName },
                    { StringLookup.Decrypt("", 60869), ProductVersion },
                    { StringLookup.Decrypt("", 61660), ProductEdition },
                    { StringLookup.Decrypt("", 60749), Is64BitInstall?.ToString() },
                    { StringLookup.Decrypt("", 60356), ProductLanguage },
                    { StringLookup.Decrypt("", 59362), ArcGisLicense },
                    { StringLookup.Decrypt("", 58686), DisplayLanguage },
                };

                return esri;
            }

            /// <summary>
            /// The three toolbox flags, unfiltered; an unknown flag gives a null value.
            /// </summary>
            public static System.Collections.Generic.IReadOnlyDictionary<string, string> BuildFlagsReport()
            {
                var extensions = new Dictionary<string, string>
                {
                    { StringLookup.Decrypt("", 61326), OutputsToDisplay?.ToString() },
                    { StringLookup.Decrypt("", 58098), OverwriteOutput?.ToString() },
                    { StringLookup.Decrypt("", 61696), RunInBackground?.ToString() },
                };

                return extensions;
            }

            public static System.Collections.Generic.IReadOnlyDictionary<string, string> BuildExtensionsReport()
            {
                var extensionNames = ArcGisExtensions;

                // The sorted extension names are joined with newlines into a single value under
                // one key.
                var names = new Dictionary<string, string> { { StringLookup.Decrypt("", 57663), extensionNames == null ? null : string.Join(Environment.NewLine, extensionNames) } };

                return names;
            }

            public static System.Collections.Generic.IReadOnlyDictionary<string, string> BuildReport()
            {
                // After the three groups are merged, ToDictionary throws if two groups share a key
                // whose values are both non-empty, so keys must stay distinct across the groups.
                var info = BuildDesktopReport().Concat(BuildFlagsReport()).Concat(BuildExtensionsReport());
                return info.Where(kv => !string.IsNullOrEmpty(kv.Value)).ToDictionary(kv => kv.Key, kv => kv.Value);
            }
        }

        /// <summary>
        /// Reports the OS, user, locale, .NET, Office, memory and CPU details from OSInfo,
        /// Environment, the registry and kernel32.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        public static class SystemReport
        {
            private const string OfficeKeyPath = "Software\\Microsoft\\Office";
            private const string ProcessorKeyPath = "Hardware\\Description\\System\\CentralProcessor\\0";
            private const string ProcessorNameValue = "ProcessorNameString";
            public const string OsVersionLabel = "OS version";
            public const string ServicePackLabel = "Service pack";
            public const string SystemTypeLabel = "System type";
            public const string UserLabel = "User";
            public const string ComputerLabel = "Computer";
            public const string LocaleLabel = "Locale";
            public const string DotNetVersionLabel = ".NET version";
            public const string OfficeVersionLabel = "MS Office version";
            public const string RamLabel = "RAM";
            public const string CpuLabel = "CPU";

            /// <summary>
            /// Has no try/catch, so an exception from OSInfo propagates out of BuildReport. A
            /// missing caption or version falls back to looked-up text before the looked-up
            /// separator and suffix are added.
            /// </summary>
            public static string OperatingSystem
            {
                get
                {
                    var name = OSInfo.Instance.Caption ?? StringLookup.Decrypt("", 62587);
                    var version = OSInfo.Instance.Version ?? StringLookup.Decrypt("", 59478);
                    return name + StringLookup.Decrypt("", 61936) + version + StringLookup.Decrypt("", 61523);
                }
            }

            public static string ServicePack
            {
                get
                {
                    ushort major = OSInfo.Instance.ServicePackMajorVersion;
                    ushort minor = OSInfo.Instance.ServicePackMinorVersion;
                    // The service-pack numbers go through a looked-up format string and then
                    // through the Version constructor, which throws on text that is not a version.
                    // That exception is not caught here.
                    var version = new System.Version(string.Format(StringLookup.Decrypt("", 63423), major, minor));
                    // Returns null when the parsed version equals a looked-up reference version.
                    if (version == System.Version.Parse(StringLookup.Decrypt("", 59639)))
                        return null;

                    // A parsed 3.0 prints "3" and a parsed 3.1 prints "3.1".
                    return version.ToString(version.Minor == 0 ? 1 : 2);
                }
            }

            /// <summary>
            /// Prefers the OSInfo text and falls back to one of two looked-up strings chosen by
            /// Environment.Is64BitOperatingSystem.
            /// </summary>
            public static string OsArchitecture
            {
                get
                {
                    var value = OSInfo.Instance.OSArchitecture;
                    if (!string.IsNullOrEmpty(value))
                        return value;

                    if (Environment.Is64BitOperatingSystem)
                        return StringLookup.Decrypt("", 63006);

                    return StringLookup.Decrypt("", 60826);
                }
            }

            public static string UserName
            {
                get { return Environment.UserName; }
            }

            public static string MachineName
            {
                get { return Environment.MachineName; }
            }

            /// <summary>
            /// Uses the same looked-up format as FormatLanguage, applied to the system default LCID
            /// from kernel32. Any failure, including an unknown culture, gives null.
            /// </summary>
            public static string Locale
            {
                get
                {
                    try
                    {
                        var lcid = NativeMethods2.GetSystemDefaultLCID();
                        var ci = System.Globalization.CultureInfo.GetCultureInfo(lcid);
                        return string.Format(StringLookup.Decrypt("", 59657), lcid, ci.Name);
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// A missing key gives looked-up fallback text rather than null. Convert.ToInt32 on a
            /// missing value (null) yields 0, which falls into the default case. The release number
            /// is always appended, so an unlisted value is still visible in the output.
            /// </summary>
            public static string DotNetVersion
            {
                get
                {
                    try
                    {
                        using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(StringLookup.Decrypt("", 63491)))
                        {
                            if (key == null)
                                return StringLookup.Decrypt("", 59748);

                            var releaseValue = Convert.ToInt32(key.GetValue(StringLookup.Decrypt("", 57970)));

                            string productName;
                            // Several release values share a single product name, and any release
                            // value not listed maps to the default name.
                            switch (releaseValue)
                            {
                                case 378389:
                                    productName = StringLookup.Decrypt("", 62167);
                                    break;
                                case 378675:
                                case 378758:
                                    productName = StringLookup.Decrypt("", 62416);
                                    break;
                                case 379893:
                                    productName = StringLookup.Decrypt("", 62063);
                                    break;
                                case 393295:
                                case 393297:
                                    productName = StringLookup.Decrypt("", 60087);
                                    break;
                                case 394254:
                                case 394271:
                                    productName = StringLookup.Decrypt("", 62065);
                                    break;
                                case 394802:
                                case 394806:
                                    productName = StringLookup.Decrypt("", 59930);
                                    break;
                                case 460798:
                                case 460805:
                                    productName = StringLookup.Decrypt("", 60416);
                                    break;
                                case 461308:
                                case 461310:
                                    productName = StringLookup.Decrypt("", 62430);
                                    break;
                                case 461808:
                                case 461814:
                                    productName = StringLookup.Decrypt("", 60793);
                                    break;
                                case 528040:
                                case 528049:
                                case 528372:
                                case 528449:
                                    productName = StringLookup.Decrypt("", 57356);
                                    break;
                                default:
                                    productName = StringLookup.Decrypt("", 59931);
                                    break;
                            }

                            return string.Format(StringLookup.Decrypt("", 61608), productName, releaseValue);
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// Scans the subkey names under a looked-up HKCU path and keeps the one with the
            /// highest major that parses as a Version. Version.TryParse needs at least two parts,
            /// so "16" is skipped but "16.0" is not, and on equal majors the first one seen is
            /// kept. For example, "14.0", "Common" and "16.0" give "16.0".
            /// </summary>
            public static string OfficeVersion
            {
                get
                {
                    try
                    {
                        using (var microsoftKey = Registry.CurrentUser.OpenSubKey(StringLookup.Decrypt("", 60016), false))
                        {
                            if (microsoftKey == null)
                                return null;

                            var names = microsoftKey.GetSubKeyNames();
                            
                            System.Version foundVersion = null;
                            for (int i = 0; i < names.Length; ++i)
                            {
                                System.Version v;
                                if (System.Version.TryParse(names[i], out v) && (foundVersion == null || v.Major > foundVersion.Major))
                                    foundVersion = v;
                            }

                            return foundVersion?.ToString();
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// The native call reports kilobytes, and the code divides by 1024 × 1024, so
            /// 16,777,216 KB gives 16.0. A false return from the call gives null.
            /// </summary>
            public static double? TotalMemoryMb
            {
                get
                {
                    try
                    {
                        long memoryInKilobytes;
                        if (NativeMethods2.GetPhysicallyInstalledSystemMemory(out memoryInKilobytes))
                            return memoryInKilobytes / (1024.0 * 1024);
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// Reads the processor name through the default registry view; the null-conditional
            /// operator turns a missing key into a null result.
            /// </summary>
            public static string ProcessorName
            {
                get
                {
                    try
                    {
                        using (var key = Registry.LocalMachine.OpenSubKey(StringLookup.Decrypt("", 58595), false))
                        {
                            var value = key?.GetValue(StringLookup.Decrypt("", 59788));
                            if (value != null)
                                return Convert.ToString(value);
                        }
                    }
                    catch { }

                    return null;
                }
            }

            /// <summary>
            /// Memory is formatted with a looked-up numeric format and suffix. The filter here uses
            /// IsNullOrWhiteSpace, which also drops whitespace-only values that the other reports
            /// keep.
            /// </summary>
            public static System.Collections.Generic.IReadOnlyDictionary<string, string> BuildReport()
            {
                var amount = TotalMemoryMb;

                var os = new Dictionary<string, string>
                {
                    { StringLookup.Decrypt("", 61185), OperatingSystem },
                    { StringLookup.Decrypt("", 58678), ServicePack },
                    { StringLookup.Decrypt("", 61906), OsArchitecture },
                    { StringLookup.Decrypt("", 62725), UserName },
                    { StringLookup.Decrypt("", 59362), MachineName },
                    { StringLookup.Decrypt("", 62885), Locale },
                    { StringLookup.Decrypt("", 58782), DotNetVersion },
                    { StringLookup.Decrypt("", 62689), OfficeVersion },
                    { StringLookup.Decrypt("", 58586), amount != null ? amount.Value.ToString(StringLookup.Decrypt("", 63231)) + StringLookup.Decrypt("", 58763) : null },
                    { StringLookup.Decrypt("", 61810), ProcessorName },
                };

                return os.Where(kv => !string.IsNullOrWhiteSpace(kv.Value)).ToDictionary(kv => kv.Key, kv => kv.Value);
            }

            /// <summary>
            /// Holds the P/Invoke declarations that TotalMemoryMb and Locale call.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
            internal static class NativeMethods2
            {
                /// <summary>
                /// Returns false on failure. SetLastError allows Marshal.GetLastWin32Error to read
                /// the error code right after the call.
                /// </summary>
                [DllImport("kernel32.dll", EntryPoint = "GetPhysicallyInstalledSystemMemory", SetLastError = true, CharSet = CharSet.Auto)]
                [return: MarshalAs(UnmanagedType.Bool)]
                public static extern bool GetPhysicallyInstalledSystemMemory([Out] out long lpTotalMemoryInKilobytes);

                /// <summary>
                /// Returns the numeric LCID that Locale turns into a culture name.
                /// </summary>
                [DllImport("kernel32.dll", EntryPoint = "GetSystemDefaultLCID", SetLastError = true, CharSet = CharSet.Auto)]
                public static extern int GetSystemDefaultLCID();
            }
        }
    }
}
