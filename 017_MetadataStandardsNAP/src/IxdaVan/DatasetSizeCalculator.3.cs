/*
 * Builds a readable operating system description and writes dataset or layer details into a
 * MetadataDocument. GetOperatingSystemName turns the platform and version numbers from OsInfo into
 * a product name, adds version, build and service pack text, and then appends the ArcGIS version
 * from GetArcGisVersion. WriteDatasetDetails finds the dataset behind the given object, picks an
 * inspector by workspace type, runs Process on it and then copies its results into document
 * elements. WriteLayerDetails sends raster, feature and TIN layers to WriteRasterInfo or
 * WriteDatasetInfo, and at most one of them runs for a given object.
 */
using System;
using System.Globalization;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using MetadataEditor.Common.AL;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal sealed partial class DatasetSizeCalculator : CustomSynchronizer
    {
        private static string GetOperatingSystemName()
        {
            // Get version information about the os.
            var osVersion = OsInfo.OsVersion;
            var platform = OsInfo.PlatformId;

            // Starting empty means that a null platform, or any version that matches no branch,
            // leaves Length at zero and selects the Environment.OSVersion fallback further down.
            var def1 = string.Empty;

            // Determine the platform. Can be VER_PLATFORM_WIN32_NT (Win32 on Windows NT)
            // or VER_PLATFORM_WIN32_WINDOWS (Win32 on Windows 95/98) or
            // VER_PLATFORM_WIN32s (Win32s on Windows 3.1).
            if (platform.HasValue)
            {
                switch (platform.Value)
                {
                    case PlatformID.Win32S:
                        def1 = StringDecryptor.DecodeString("", 59949);
                        break;
                    case PlatformID.Win32Windows:
                        // A version above 4.0, such as 4.10 or 5.0, takes the first string.
                        // Exactly 4.0, or anything lower, takes the second.
                        if (osVersion.Major > 4 || (osVersion.Major == 4 && osVersion.Minor > 0)) def1 = StringDecryptor.DecodeString("", 60536);
                        else def1 = StringDecryptor.DecodeString("", 59176);
                        break;
                    case PlatformID.Win32NT:
                        // A major version of 4 or less, for example 3.51, gets the combined NT
                        // label. Major 5 with a minor of 3 or more, major 6 with a minor of 4 or
                        // more, majors 7 to 9, and major 10 with a nonzero minor all leave def1
                        // empty.
                        if (osVersion.Major <= 4) def1 = "Windows NT version 4.0 or 3.51";
                        else if (osVersion.Major == 5)
                        {
                            if (osVersion.Minor == 0) def1 = "Windows 2000";
                            else if (osVersion.Minor == 1) def1 = "Windows XP";
                            else if (osVersion.Minor == 2)
                            {
                                if (OsInfo.IsWindowsNtFamily) def1 = "Windows 8";
                                else if (OsInfo.ProductType == OsInfo.NTProductType.Workstation &&
                                         OsInfo.CurrentProcessorArchitecture == OsInfo.ProcessorArchitecture.x64) def1 = "Microsoft Windows XP Professional x64 Edition";
                                else
                                    def1 = "Windows Server 2003";
                            }
                        }
                        else if (osVersion.Major == 6)
                        {
                            // Within major 6, each minor version is split by product type. A
                            // workstation gets the client name, and any other product type gets
                            // the server name.
                            if (osVersion.Minor == 0)
                            {
                                if (OsInfo.ProductType == OsInfo.NTProductType.Workstation) def1 = "Windows Vista";
                                else def1 = "Windows Server 2008";
                            }
                            else if (osVersion.Minor == 1)
                            {
                                if (OsInfo.ProductType == OsInfo.NTProductType.Workstation) def1 = "Windows 7";
                                else def1 = "Windows Server 2008 R2";
                            }
                            else if (osVersion.Minor == 2)
                            {
                                if (OsInfo.ProductType == OsInfo.NTProductType.Workstation) def1 = "Windows 8";
                                else def1 = "Windows Server 2012";
                            }
                            else if (osVersion.Minor == 3)
                            {
                                if (OsInfo.ProductType == OsInfo.NTProductType.Workstation) def1 = "Windows 8.1";
                                else def1 = "Windows Server 2012 R2";
                            }
                        }
                        else if (osVersion.Major == 10)
                        {
                            // Windows 10
                            if (osVersion.Minor == 0)
                            {
                                if (OsInfo.ProductType == OsInfo.NTProductType.Workstation) def1 = "Windows 10";
                                else def1 = "Windows Server Technical Preview";
                            }
                        }
                        break;
                }
            }

            // Version, build and service pack text are added only when a product name was found.
            // Otherwise the runtime's own version string is used instead.
            if (def1.Length > 0)
            {
                var versionText = string.Format(StringDecryptor.DecodeString("", 58657), osVersion.Major, osVersion.Minor);
                // On Win32Windows only the low 16 bits of Build are kept. For example, 0x040A0BB8
                // becomes 0x0BB8, which is 3000.
                var build = platform == PlatformID.Win32Windows ? osVersion.Build & 0xFFFF : osVersion.Build;
                var buildText = string.Format(StringDecryptor.DecodeString("", 58893), build);
                // The two endings differ only in what follows the build text: one suffix when
                // there is no service pack name, or the service pack name after another separator.
                if (string.IsNullOrEmpty(OsInfo.ServicePackName))
                    def1 = def1 + versionText + StringDecryptor.DecodeString("", 61613) + buildText + StringDecryptor.DecodeString("", 62154);
                else
                    def1 = def1 + versionText + StringDecryptor.DecodeString("", 61613) + buildText + StringDecryptor.DecodeString("", 59849) + OsInfo.ServicePackName;
            }
            else
            {
                def1 = Environment.OSVersion.VersionString;
            }

            var arcGisVersion = GetArcGisVersion();
            // ToString(2) keeps only major and minor, so 10.8.1 becomes "10.8". A major version of
            // 0 skips the suffix entirely.
            if (arcGisVersion.Major > 0) def1 = def1 + StringDecryptor.DecodeString("", 61146) + arcGisVersion.ToString(2);

            return def1;
        }

        private static Version GetArcGisVersion()
        {
            return ArcGisUtils.ArcGisVersion;
        }

        private static void WriteDatasetDetails(object e, MetadataDocument x)
        {
            var map = e as IMap;
            // A map gets a fixed pair of element values. Execution then continues, so these values
            // are kept only if no dataset is resolved later.
            if (map != null)
            {
                x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 61571), StringDecryptor.DecodeString("", 59186));
                x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 57891), StringDecryptor.DecodeString("", 57396));
            }

            var ds = e as IDataset;
            // If e is not itself a dataset, a TIN layer's dataset is tried. If neither is found,
            // nothing beyond the map values is written.
            if (ds == null)
            {
                var l = e as ITinLayer;
                if (l != null) ds = l.Dataset as IDataset;
            }
            if (ds == null) return;

            DatasetInspector stat;
            // Only file system, local database and remote database workspaces get an inspector.
            // Any other workspace type returns before any dataset value is written.
            switch (ds.Workspace.Type)
            {
                case esriWorkspaceType.esriFileSystemWorkspace: stat = new DispatchSynchronizer(); break;
                case esriWorkspaceType.esriLocalDatabaseWorkspace: stat = new FolderSynchronizer(); break;
                case esriWorkspaceType.esriRemoteDatabaseWorkspace: stat = new DatabaseSynchronizer(); break;
                default: stat = null; break;
            }
            if (stat == null) return;
            // Process has to run before SecondaryName and Ratio are read, because those values
            // come from the inspection.
            stat.Process(ds);

            // This writes to the same element as the map branch, so a dataset result replaces the
            // value set there.
            x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 61571), stat.SecondaryName);
            x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 57891), StringDecryptor.DecodeString("", 57396));
            // Ratio is written only when it is positive. It is rounded to three decimals and
            // formatted with the invariant culture so the separator is always a period, for
            // example 0.12345 becomes "0.123".
            if (stat.Ratio > 0d)
                x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 57653), Math.Round(stat.Ratio, 3).ToString(NumberFormatInfo.InvariantInfo));
        }

        private static void WriteLayerDetails(object e, MetadataDocument x)
        {
            // Raster layers are handled first and are not passed through LayerChecker. Feature and
            // TIN layers are used only when IsLayerValid accepts them with the flag set to true.
            var il2 = e as IRasterLayer;
            if (il2 != null) {
                WriteRasterInfo(il2, x);
                return;
            }
            var fc2 = e as IFeatureLayer;
            if (fc2 != null && LayerChecker.IsLayerValid((ILayer)fc2, true)) {
                WriteDatasetInfo(fc2.FeatureClass as IDataset, x);
                return;
            }
            var ac = e as ITinLayer;
            if (ac != null && LayerChecker.IsLayerValid((ILayer)ac, true)) WriteDatasetInfo(ac.Dataset as IDataset, x);
        }
    }
}
