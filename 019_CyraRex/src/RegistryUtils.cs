/*
 * Reads install directories from HKEY_LOCAL_MACHINE for MacroGenerator. Keys are opened read-only,
 * and each method returns null when no key holds a string InstallDir value. Returned paths lose
 * any trailing separator, so callers can append to them or cut fixed parts from them.
 */
using Microsoft.Win32;
using System.IO;

namespace CyraRex
{
    static class RegistryUtils
    {
        internal static string GetArcGISInstallDir()
        {
            // Keys are tried in the listed order, and the first one holding a string InstallDir
            // wins. A missing key or value moves on to the next path.
            foreach (var regPath in new[]{"SOFTWARE\\ESRI\\Desktop10.8",
                                          "SOFTWARE\\ESRI\\Desktop10.7",
                                          "SOFTWARE\\ESRI\\Desktop10.6",
                                          "SOFTWARE\\ESRI\\Desktop10.5",
                                          "SOFTWARE\\ESRI\\Desktop10.4",
                                          "SOFTWARE\\ESRI\\Desktop10.3",
                                          "SOFTWARE\\ESRI\\Desktop10.2",
                                          "SOFTWARE\\ESRI\\Desktop10.1",
                                          "SOFTWARE\\ESRI\\Desktop10.0",
                                          "SOFTWARE\\ESRI\\ArcInfo\\Desktop\\8.0"})
            {
                using (RegistryKey HKLM_ESRI_key = Registry.LocalMachine.OpenSubKey(regPath, false))
                {
                    if (HKLM_ESRI_key == null)
                        continue;
                    // The "as string" cast makes a value of another registry type count as absent.
                    string installDir = HKLM_ESRI_key.GetValue("InstallDir", null) as string;
                    if (installDir == null)
                        continue;
                    return TrimEndDirectorySeparator(installDir);
                }
            }
            return null;
        }
        internal static string GetIxdaVanInstallDir()
        {
            // Only this one fixed key is consulted.
            using (RegistryKey HKLM_ESRI_key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\SoldeVik\\SoldeVik Pro\\25.0\\General", false))
            {
                if (HKLM_ESRI_key != null)
                {
                    string installDir = HKLM_ESRI_key.GetValue("InstallDir", null) as string;
                    if (installDir != null)
                        return TrimEndDirectorySeparator(installDir);
                }
            }
            return null;
        }

        /// <summary>
        /// This function removes the trailing character if it is a backslash '\' or a slash '/'
        /// </summary>
        private static string TrimEndDirectorySeparator(string path)
        {
            // "C:\Tools\" becomes "C:\Tools", and "C:\" becomes "C:". Null and empty input is
            // returned as given.
            if (string.IsNullOrEmpty(path))
                return path;
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
