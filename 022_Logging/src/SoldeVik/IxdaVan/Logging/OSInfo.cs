/*
 * Reads the host operating system's caption, version, service pack numbers and architecture from
 * WMI's Win32_OperatingSystem class. The first read of Instance runs the query, and the result is
 * cached for the life of the process. Logger uses it to build the OS line of the log file header.
 */
using System;
using System.Management; // requires reference to System.Management.dll

namespace SoldeVik.IxdaVan.Logging
{
    /// <summary>
    /// Provides a read-only information about a host Operating System.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "string encryption")]
    [System.Reflection.Obfuscation(Feature = "renaming")]
    public sealed class OSInfo
    {
        private const string CaptionPropertyName = "Caption";
        private const string VersionPropertyName = "Version";
        private const string BuildNumberPropertyName = "BuildNumber";
        private const string ServicePackMajorPropertyName = "ServicePackMajorVersion";
        private const string ServicePackMinorPropertyName = "ServicePackMinorVersion";
        private const string OSArchitecturePropertyName = "OSArchitecture";

        private static OSInfo _instance;

        private OSInfo()
        {
        }

        public string Caption { get; private set; }

        public string Version { get; private set; }

        public ushort ServicePackMajorVersion { get; private set; }

        public ushort ServicePackMinorVersion { get; private set; }

        public string OSArchitecture { get; private set; }

        public static OSInfo Instance
        {
            get
            {
                // When Create returns null, nothing is cached, so every later read runs the WMI
                // query again. There is no lock, so concurrent first reads may each run the query.
                return _instance ?? (_instance = Create());
            }
        }

        private static OSInfo Create()
        {
            try
            {
                string caption = null, version = null, arch = null;
                ushort spMajor = 0, spMinor = 0;

                // BuildNumber is selected along with the other properties but is not read below.
                using (var query = new ManagementObjectSearcher($"SELECT {string.Join(", ", CaptionPropertyName, VersionPropertyName, BuildNumberPropertyName, ServicePackMajorPropertyName, ServicePackMinorPropertyName, OSArchitecturePropertyName)} FROM Win32_OperatingSystem"))
                {
                    // Only the first returned object is read, then the loop breaks. With no rows,
                    // the result has null strings and zero service pack numbers.
                    foreach (var mo in query.Get())
                    {
                        using (mo)
                        {
                            // Convert.ToString maps a null property to an empty string, which
                            // GetOSInfoString treats as missing.
                            caption = Convert.ToString(mo[CaptionPropertyName]);
                            version = Convert.ToString(mo[VersionPropertyName]);
                            arch = Convert.ToString(mo[OSArchitecturePropertyName]);
                            spMajor = Convert.ToUInt16(mo[ServicePackMajorPropertyName]);
                            spMinor = Convert.ToUInt16(mo[ServicePackMinorPropertyName]);

                            break;
                        }
                    }
                }

                return new OSInfo()
                {
                    Caption = caption,
                    Version = version,
                    OSArchitecture = arch,
                    ServicePackMajorVersion = spMajor,
                    ServicePackMinorVersion = spMinor,
                };
            }
            catch
            {
                // WMI queries don't work on a guest OSes
                return null;
            }
        }
    }
}
